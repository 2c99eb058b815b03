/*
 * Key contract exposing a length and the key as bytes.
 */
namespace SASEBO_waveform_acquisition.SASEBO
{
    public interface Key
    {
        int Length { get; }
        byte[] ToByte();
    }
}
