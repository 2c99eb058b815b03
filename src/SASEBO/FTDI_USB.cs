using FTD2XX_NET;

namespace SASEBO_waveform_acquisition.SASEBO
{
    /// <summary>
    /// The board's USB link through the first FTDI device.
    /// </summary>
    public class FTDI_USB : Communicable
    {
        private FTDI ftdi = new FTDI();

        public bool IsOpen { get { return ftdi.IsOpen; } }

        public void open()
        {
            check(ftdi.OpenByIndex(0), "open");
            // A reply that does not come in a second ends the read short, so read throws.
            check(ftdi.SetTimeouts(1000, 1000), "set timeouts of");
        }

        public void close()
        {
            ftdi.Close();
        }

        public void write(byte[] dat, int len)
        {
            uint n = 0;
            check(ftdi.Write(dat, len, ref n), "write to");
            if (n != len)
                throw new SASEBOException(string.Format("Wrote {0} of {1} bytes to the FTDI device", n, len));
        }

        public void read(byte[] dat, int len)
        {
            uint n = 0;
            check(ftdi.Read(dat, (uint)len, ref n), "read from");
            if (n != len)
                throw new SASEBOException(string.Format("Read {0} of {1} bytes from the FTDI device", n, len));
        }

        private void check(FTDI.FT_STATUS status, string what)
        {
            if (status != FTDI.FT_STATUS.FT_OK)
                throw new SASEBOException("Can't " + what + " the FTDI device: " + status);
        }
    }
}
