using System;
using System.Text.RegularExpressions;

namespace SASEBO_waveform_acquisition.SASEBO
{
    /// <summary>
    /// The 16-byte key written to KEY0, typed as hex with or without spaces.
    /// </summary>
    public class SecretKey : Key
    {
        private byte[] key;

        public SecretKey(string hex)
        {
            hex = Regex.Replace(hex, @"\s", "");
            if (!Regex.IsMatch(hex, "^[0-9A-Fa-f]{32}$"))
                throw new SASEBOException("The key must be 16 bytes in hex: " + hex);
            key = new byte[16];
            for (int i = 0; i < key.Length; i++)
                key[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
        }

        public int Length { get { return key.Length; } }

        public byte[] ToByte()
        {
            return key;
        }
    }
}
