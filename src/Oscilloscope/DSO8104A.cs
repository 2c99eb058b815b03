/*
 * Drives a VISA-connected oscilloscope with text commands and returns one captured channel as raw
 * 16-bit sample counts. The constructor sets defaults and the command list, then calls load().
 * activate() sends a trigger and polls the operation register. acquire() starts a digitize and
 * pauses for Wait milliseconds. collect() works out the displayed sample window once, asks for
 * that span of data, and decodes the reply.
 */
using System;
using System.Threading;

namespace SASEBO_waveform_acquisition.Oscilloscope
{
    class DSO8104A : VisaOscilloscope, IHasDisplay
    {
        public int XDisplayedRange { get; set; }
        public int XDisplayedOrigin { get; set; }

        /// <summary>
        /// Cached preamble fields; once set, the displayed window is not recomputed.
        /// </summary>
        string[] preamble;

        public DSO8104A(string expr)
        {
            // These limits match the signed 16-bit range of the WORD data format.
            Addr = expr; YMin = -32768; YMax = 32767;

            Wait = 25;

            XRange = XRanges._1us; YRange = YRanges._5mV;
            YOffset = 1.02;

            TIMEBASE_OFFSET_COMMAND = ":TIMebase:POSition";

            #region コンフィグ
            Config = new string[]{
                ":SYSTem:HEADer OFF",

                ":CHANnel1:INPut DCFifty",
                ":CHANnel1:DISPlay ON",

                ":CHANnel2:DISPLay ON",
                ":CHANnel2:SCALe 1.0",
                ":CHANnel2:POSition 0.0",

                ":TRIGger:MODE EDGE",
                ":TRIGger:EDGE:SOURce CHANnel2",
                ":TRIGger:EDGE:SLOPe NEGative",
                ":TRIGger:LEVel 2.0",
                ":TRIGger:SWEep TRIGgered",

                ":WAVeform:SOURce CHANnel1",
                ":WAVeform:COUPling DCFifty",
                ":WAVeform:FORMat WORD",
                ":WAVeform:BYTeorder LSBFirst",

                ":ACQuire:COMPlete 100",
            };
            #endregion

            load();
        }


        public override void activate()
        {
            mbs.Write("*TRG\n");
            Thread.Sleep(500);
            string ret;
            do
            {
                ret = mbs.Query(":OPERegister:EVENt?\n");
                Console.WriteLine(":OPERegister:EVENt? => " + ret);
            } while (ret.IndexOf("+8") < 0 && ret.IndexOf("+0") < 0);
        }


        public override void acquire()
        {
            mbs.Write(":DIGitize\n");
            
            Thread.Sleep(Wait);
        }

        public override float[] collect()
        {
            waveform_settings();

            mbs.Write(String.Format(":WAVeForm:DATA? {0:D},{1:D}\n", XDisplayedOrigin, XDisplayedRange));
            // The reply begins with a block header, for example "#43200": the second character (4)
            // gives the length of the count, so byteCount is 3200 and the result holds 1600
            // samples.
            int intDigits = Convert.ToInt32(mbs.ReadString(2).Substring(1, 1));
            int byteCount = Convert.ToInt32(mbs.ReadString(intDigits));
            byte[] a = mbs.ReadByteArray(byteCount);
            float[] vals = new float[byteCount / 2];

            int j = 0;
            for (int i = 0; i < byteCount; i += 2)
            {
                // The low byte comes first, as set by LSBFirst.
                short v = (short)((a[i + 1] << 8) + a[i]);
                vals[j++] = v;
            }

            return vals;
        }

        void waveform_settings()
        {
            if (XDisplayedRange == 0 && preamble == null)
            {
                preamble = mbs.Query(":WAVeform:PREamble?\n").Split(',');
                // Dividing time offsets by the per-sample interval gives point indices, for
                // example (1e-6 - 0) / 1e-9 = 1000.
                XDisplayedOrigin = (int)((double.Parse(preamble[12]) - double.Parse(preamble[5])) / double.Parse(preamble[4]));
                int displayedMemoryDepth = (int)(double.Parse(preamble[11]) / double.Parse(preamble[4]));
                int visibleDigitizerPoints = (int)double.Parse(preamble[2]);
                // The window is the smaller of the two point counts.
                XDisplayedRange = (displayedMemoryDepth < visibleDigitizerPoints) ? displayedMemoryDepth : visibleDigitizerPoints;
            }
        }

    }
}
