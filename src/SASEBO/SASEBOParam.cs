namespace SASEBO_waveform_acquisition.SASEBO
{
    /// <summary>
    /// Extra parameter of init for cores that need more than a key.
    /// </summary>
    public abstract class SASEBOParam
    {
    }
}
