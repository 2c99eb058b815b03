/*
 * Wraps the platform AES as an IBlockCipher: ECB with no padding is fixed once, setKey loads the
 * key, and each call builds a fresh transform.
 */
using System.Security.Cryptography;

namespace SASEBO_waveform_acquisition.CipherTool
{
    /// <summary>
    /// AES-128 on one block at a time: ECB without padding.
    /// </summary>
    public class AES : IBlockCipher
    {
        private Aes aes = Aes.Create();

        public AES()
        {
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.None;
        }

        public void setKey(byte[] key)
        {
            aes.Key = key;
        }

        public byte[] encrypt(byte[] pt)
        {
            // Without padding, the input length must be a whole number of 16-byte blocks, or
            // TransformFinalBlock throws.
            using (ICryptoTransform t = aes.CreateEncryptor())
                return t.TransformFinalBlock(pt, 0, pt.Length);
        }

        public byte[] decrypt(byte[] ct)
        {
            using (ICryptoTransform t = aes.CreateDecryptor())
                return t.TransformFinalBlock(ct, 0, ct.Length);
        }
    }
}
