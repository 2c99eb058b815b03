/*
 * Mode codes; SASEBO.init writes the member's integer value to the MODE register.
 */
namespace SASEBO_waveform_acquisition.SASEBO
{
    public enum Mode
    {
        Encrypt = 0,
        Decrypt = 1,
        RSA_LB = 0x10000,
        RSA_RB = 0x10008,
        RSA_LBC = 0x10010,
        RSA_RBC = 0x10018,
        RSA_MPL = 0x10020,
        RSA_MJR = 0x10028,
        RSA_CRT = 0x10040
    }
}
