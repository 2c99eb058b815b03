/*
 * Parameter holder for init carrying one byte array exposed as Divisor.
 */
namespace SASEBO_waveform_acquisition.SASEBO
{
    public class RSAParam : SASEBOParam
    {
        public byte[] Divisor { get; private set; }

        public RSAParam(byte[] divisor)
        {
            Divisor = divisor;
        }
    }
}
