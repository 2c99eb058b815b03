// Stand-in for NI-VISA's NationalInstruments.VisaNS assembly, with only the members the program
// calls. It simulates one DSO8104A on a USB address and one more at host localhost; on a lab PC
// the program references NI's assembly instead.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace NationalInstruments.VisaNS
{
    public class VisaException : Exception
    {
        public VisaException(string message) : base(message) { }
    }

    public class ResourceManager
    {
        private static ResourceManager local = new ResourceManager();
        private Dictionary<string, MessageBasedSession> scopes = new Dictionary<string, MessageBasedSession>();

        private ResourceManager()
        {
            foreach (string addr in new[] { "USB0::0x0957::0x9009::SIM00001::0::INSTR", "TCPIP0::localhost::inst0::INSTR" })
                scopes[addr] = new MessageBasedSession();
        }

        public static ResourceManager GetLocalManager()
        {
            return local;
        }

        /// <summary>
        /// VISA expressions: '?' is any one character, '*' repeats the one before it, [ ] is a set.
        /// </summary>
        public string[] FindResources(string expr)
        {
            Regex r = new Regex("^" + expr.Replace("?", ".") + "$", RegexOptions.IgnoreCase);
            return scopes.Keys.Where(a => r.IsMatch(a)).ToArray();
        }

        public MessageBasedSession Open(string addr)
        {
            MessageBasedSession s;
            if (!scopes.TryGetValue(addr, out s))
                throw new VisaException("Insufficient location information or the requested device is not present: " + addr);
            return new MessageBasedSession(s);
        }
    }

    /// <summary>
    /// The simulated scope: a record of 4000 points of which the middle 2000 are displayed,
    /// spread over the ten divisions of :TIMebase:SCALe around :TIMebase:POSition.
    /// </summary>
    public class MessageBasedSession : IDisposable
    {
        private const int POINTS = 4000, DISPLAYED = 2000;
        private Dictionary<string, string> settings = new Dictionary<string, string>();
        private short[] record = new short[POINTS];
        private Random random = new Random();
        private byte[] output = new byte[0];
        private int read;
        private bool disposed;

        public int Timeout { get; set; }

        internal MessageBasedSession() { }

        /// <summary>
        /// Each session opened on an address shares the instrument's settings and record.
        /// </summary>
        internal MessageBasedSession(MessageBasedSession instrument)
        {
            settings = instrument.settings;
            record = instrument.record;
        }

        public void Dispose()
        {
            disposed = true;
        }

        public void Write(string command)
        {
            if (disposed)
                throw new ObjectDisposedException("MessageBasedSession");
            // A new command drops any reply not read yet, as the instrument does.
            output = new byte[0];
            read = 0;
            command = command.Trim();
            string header = command.Split(' ')[0].ToUpperInvariant();
            string value = command.Substring(command.Split(' ')[0].Length).Trim();
            if (header == "*IDN?")
                reply("SIMULATED,DSO8104A,0,1.0\n");
            else if (header == ":OPEREGISTER:EVENT?")
                reply("+8\n");
            else if (header == ":DIGITIZE")
                digitize();
            else if (header == ":WAVEFORM:PREAMBLE?")
                reply(preamble());
            else if (header == ":WAVEFORM:DATA?")
                data(value.Split(','));
            else if (header.EndsWith("?"))
                reply((settings.TryGetValue(header.TrimEnd('?'), out value) ? value : "0") + "\n");
            else if (value.Length > 0)
                settings[header] = value;
        }

        public string Query(string command)
        {
            Write(command);
            return ReadString(output.Length - read);
        }

        public string ReadString(int count)
        {
            return Encoding.ASCII.GetString(ReadByteArray(count));
        }

        public byte[] ReadByteArray(int count)
        {
            if (read + count > output.Length)
                throw new VisaException("Timeout expired before operation completed.");
            byte[] a = new byte[count];
            Array.Copy(output, read, a, 0, count);
            read += count;
            return a;
        }

        private void reply(string s)
        {
            output = Encoding.ASCII.GetBytes(s);
        }

        private double setting(string header)
        {
            string v;
            double d;
            return settings.TryGetValue(header, out v) && double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        /// <summary>
        /// Fields 2, 4, 5, 11 and 12: points, sample interval, first time of the record, displayed
        /// span and displayed start.
        /// </summary>
        private string preamble()
        {
            double scale = setting(":TIMEBASE:SCALE"), position = setting(":TIMEBASE:POSITION");
            double interval = 10 * scale / DISPLAYED, start = position - 5 * scale;
            double[] f = { 2, 2, POINTS, 1, interval, start - (POINTS - DISPLAYED) / 2 * interval, 0, 1, 0, 0, 3, 10 * scale, start, 0 };
            return string.Join(",", f.Select(d => d.ToString("R", CultureInfo.InvariantCulture))) + "\n";
        }

        /// <summary>
        /// Ten rounds of the cipher rising over the noise in the displayed part.
        /// </summary>
        private void digitize()
        {
            for (int i = 0; i < POINTS; i++)
            {
                double burst = (i >= 1500 && i < 2500) ? 12000 * Math.Abs(Math.Sin(Math.PI * (i - 1500) / 100)) : 0;
                record[i] = (short)(burst + random.Next(-500, 500));
            }
        }

        /// <summary>
        /// IEEE 488.2 block: '#', the count of digits, the byte count, then words low byte first.
        /// </summary>
        private void data(string[] range)
        {
            int start = int.Parse(range[0]), count = int.Parse(range[1]);
            string n = (2 * count).ToString();
            byte[] head = Encoding.ASCII.GetBytes("#" + n.Length + n);
            output = new byte[head.Length + 2 * count];
            head.CopyTo(output, 0);
            for (int i = 0; i < count; i++)
            {
                short v = record[start + i];
                output[head.Length + 2 * i] = (byte)v;
                output[head.Length + 2 * i + 1] = (byte)(v >> 8);
            }
        }
    }
}
