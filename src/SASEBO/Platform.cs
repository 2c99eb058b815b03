/*
 * Drives a board's 16-bit registers over a Communicable port with byte frames: a read sends 0x00
 * and a big-endian address, a write sends 0x01, the address and a big-endian value. Enum members
 * serve as addresses via their integer value. Dispose closes the port.
 */
using System;

namespace SASEBO_waveform_acquisition.SASEBO
{
    public class Platform : IDisposable
    {
        public static readonly int MAX_BUF = 8192;
        /// <summary>
        /// Scratch frame buffer reused by every call, so calls on one instance must not overlap.
        /// </summary>
        private byte[] buf = new byte[MAX_BUF];
        protected Communicable Port { get; set; }

        public Platform() : this("USB") { }

        public Platform(Communicable port)
        {
            Port = port;
            Port.open();
        }

        /// <summary>
        /// Only a name containing "USB" opens an FTDI_USB port; any other string throws
        /// SASEBOException.
        /// </summary>
        public Platform(string port)
        {
            if (port.IndexOf("USB") > -1)
            {
                Port = new FTDI_USB();
                Port.open();
            }
            else
            {
                throw new SASEBOException("Can't open SASEBO interface :" + port);
            }
        }

        public int read(Enum addr)
        {
            return read(Convert.ToInt32(addr));
        }

        public void read(Enum addr, byte[] data)
        {
            read(Convert.ToInt32(addr), data, data.Length);
        }

        public void write(Enum addr, int data)
        {
            write(Convert.ToInt32(addr), data);
        }

        public void write(Enum addr, byte[] data)
        {
            write(Convert.ToInt32(addr), data, data.Length);
        }

        public void Dispose()
        {
            Port.close();
        }

        private int read(int addr)
        {
            buf[0] = 0x00;
            buf[1] = (byte)((addr >> 8) & 0xff);
            buf[2] = (byte)(addr & 0xff);
            Port.write(buf, 3);
            Port.read(buf, 2);
            // Reply is two bytes, high first: 0x12, 0x34 returns 0x1234.
            return ((buf[0] << 8) + buf[1]);
        }

        private void read(int addr, byte[] data, int len)
        {
            var j = 0;
            // One 3-byte read request per register: len 4 at 0x0100 sends requests for 0x0100 and
            // 0x0102 (6 bytes), then reads 4 reply bytes into data.
            for (var i = 0; i < len; )
            {
                buf[j] = 0x00;
                buf[j + 1] = (byte)((addr + i >> 8) & 0xff);
                buf[j + 2] = (byte)(addr + i & 0xff);
                i += 2;
                j += 3;
            }
            Port.write(buf, j);
            Port.read(data, len);
        }

        private void write(int addr, int data)
        {
            buf[0] = 0x01;
            buf[1] = (byte)((addr >> 8) & 0xff);
            buf[2] = (byte)(addr & 0xff);
            buf[3] = (byte)((data >> 8) & 0xff);
            buf[4] = (byte)(data & 0xff);
            Port.write(buf, 5);
        }

        private void write(int addr, byte[] data, int len)
        {
            var j = 0;
            // Each pair of data bytes becomes one 5-byte write frame at address addr+i.
            for (var i = 0; i < len;)
            {
                buf[j] = 0x01;
                buf[j + 1] = (byte)((addr + i >> 8) & 0xff);
                buf[j + 2] = (byte)(addr + i & 0xff);
                buf[j + 3] = data[i];
                buf[j + 4] = data[i + 1];
                i += 2;
                j += 5;
            }
            Port.write(buf, j);
        }
    }
}
