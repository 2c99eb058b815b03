using System;
using SASEBO_waveform_acquisition.CipherTool;

namespace SASEBO_waveform_acquisition.SASEBO
{
    /// <summary>
    /// A board; saseboName is the full name of the type whose nested Register enum maps its
    /// registers.
    /// </summary>
    public class Product
    {
        public static readonly Product[] All = {
            new Product("SASEBO-GII", typeof(SASEBO_GII).FullName, new SASEBOCore("AES", 1, typeof(AES)))
        };

        public readonly string name;
        public readonly string saseboName;
        public readonly SASEBOCore[] cores;

        public Product(string name, string saseboName, params SASEBOCore[] cores)
        {
            this.name = name;
            this.saseboName = saseboName;
            this.cores = cores;
        }

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// A cipher core on the board, selected by id; cipher is the software twin that computes the
    /// expected answer, or null.
    /// </summary>
    public class SASEBOCore
    {
        public readonly string name;
        public readonly int id;
        public readonly Type cipher;

        public SASEBOCore(string name, int id, Type cipher)
        {
            this.name = name;
            this.id = id;
            this.cipher = cipher;
        }

        public IBlockCipher createCipher()
        {
            return (cipher != null) ? (IBlockCipher)Activator.CreateInstance(cipher) : null;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public static class SASEBO_GII
    {
        /// <summary>
        /// KEY0, ITEXT0 and OTEXT0 each start 16 bytes.
        /// </summary>
        public enum Register
        {
            CONT = 0x0002,
            IPSEL0 = 0x0004,
            IPSEL1 = 0x0006,
            OUTSEL0 = 0x0008,
            OUTSEL1 = 0x000A,
            MODE = 0x000C,
            KEY0 = 0x0100,
            ITEXT0 = 0x0140,
            OTEXT0 = 0x0180
        }
    }
}
