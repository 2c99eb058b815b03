/*
 * Cipher contract: set a key, then encrypt or decrypt byte arrays.
 */
namespace SASEBO_waveform_acquisition.CipherTool
{
    public interface IBlockCipher
    {
        void setKey(byte[] key);
        byte[] encrypt(byte[] pt);
        byte[] decrypt(byte[] ct);
    }
}
