/*
 * Streams captured traces to disk on a background thread in a producer-consumer arrangement. put
 * enqueues a Trace from the caller's thread. The writer thread, started by the constructor,
 * dequeues traces in order and appends each one's input and output bytes as hex lines, its samples
 * as a text line, and its samples as raw binary. All files go in a folder named from the prefix
 * and the local time. stop enqueues a sentinel with index -1 and waits for the queue to drain,
 * after which Dispose flushes and closes the files.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization; 
using SASEBO_waveform_acquisition.Oscilloscope;
using SASEBO_waveform_acquisition.Util;

namespace SASEBO_waveform_acquisition
{
    public struct Trace
    {
        public int index;
        public byte[] text_in;
        public byte[] text_out;
        public byte[] ans;
        public float[] waveform;
        /// <summary>
        /// Returns true when either array is null, since there is nothing to compare. Otherwise it
        /// compares byte by byte over text_out's length: text_out 12 34 against ans 12 35 fails at
        /// the second byte.
        /// </summary>
        public bool validate()
        {
            if(ans == null || text_out == null)
                return true;
            for(int i = 0; i < text_out.Length; i++)
            {
                if(text_out[i] != ans[i])
                    return false;
            }
            return true;
        }
    }

    public class WaveStore : IDisposable
    {
        BlockingQueue<Trace> queue;
        string folder;
        StreamWriter plaintextSt, ciphertextSt, waveformSt;
        BinaryWriter waveformBin;
        System.Threading.Thread thread;
        /// <summary>
        /// The most recent trace taken by the writer thread; writeEnvInfo reads its index and array
        /// sizes.
        /// </summary>
        Trace last;

        public WaveStore() : this("gii") { }
        public WaveStore(string prefix)
        {
            queue = new BlockingQueue<Trace>();

            // The folder name is wf_, the prefix, an underscore and the local time to the second,
            // so stores created in different seconds don't share files.
            folder = Path.Combine(Program.DATA_DIR, "wf_"+prefix+"_"+DateTime.Now.ToString("yyyy_MM_dd_HHmmss"));
            if(!File.Exists(folder))
                Directory.CreateDirectory(folder);

            plaintextSt  = new StreamWriter(Path.Combine(folder, "text_in.txt"), true);
            ciphertextSt = new StreamWriter(Path.Combine(folder, "text_out.txt"), true);
            waveformSt   = new StreamWriter(Path.Combine(folder, "wave.txt"), true);
            waveformBin  = new BinaryWriter(new FileStream(Path.Combine(folder, "wave.data"), FileMode.OpenOrCreate));
            // The writer thread starts only once every output stream is open.
            start();
        }

        public void put(Trace t)
        {
            queue.Enqueue(t);
        }

        private void start()
        {
            thread = new System.Threading.Thread(this.loop);
            thread.Start();
        }

        public void stop()
        {
            // Index -1 marks the end. loop returns when it dequeues this, so every trace put
            // before stop is written first.
            Trace sentinel = new Trace();
            sentinel.index = -1;
            queue.Enqueue(sentinel);
            // Polls every 500 ms. An empty queue means the writer has taken the sentinel, though
            // the thread may not have returned yet.
            while(queue.Count > 0)
                System.Threading.Thread.Sleep(500);

            if(thread.IsAlive)
            {
                Console.WriteLine("close!!");
                thread.Abort();
            }
        }

        private void loop()
        {
            while(true)
            {
                Trace t = queue.Dequeue();
                if(t.index < 0)
                    return;
                else
                    last = t;

                writeInput(t.text_in);
                writeOutput(t.text_out);
                writeWaveform(t.waveform);
                writeWaveformBinary(t.waveform);
            }
        }

        private void writeInput(byte[] input)
        {
            writeText(plaintextSt, input);
        }
        private void writeOutput(byte[] output)
        {
            writeText(ciphertextSt, output);
        }

        private void writeText(StreamWriter s, byte[] text)
        {
            // Each byte becomes two uppercase hex digits and a space, so {0x0A, 0xFF} gives "0A FF
            // ". With one trace per line, line n of text_in.txt and line n of text_out.txt belong
            // to the same trace.
            for(int i = 0; i < text.Length; i++)
            {
                s.Write(text[i].ToString("X2") + " ");
            }
            s.WriteLine();
        }

        private void writeWaveform(float[] waveform)
        {

            for(int i = 0; i < waveform.Length; i++)
            {
                // One trace per line with values separated by spaces; "G9" keeps enough digits to
                // read the float back, with a '.' in any culture.
                waveformSt.Write(waveform[i].ToString("G9", System.Globalization.CultureInfo.InvariantCulture) + " ");
            }
            waveformSt.WriteLine();
        }

        /// <summary>
        /// Samples are written as 4-byte little-endian floats, with no header or separator between
        /// traces. Traces can be split using NumPoint from info.xml.
        /// </summary>
        private void writeWaveformBinary(float[] waveform)
        {
            for(int i = 0; i < waveform.Length; i++)
            {
                waveformBin.Write(waveform[i]);
            }
        }

        /// <summary>
        /// Needs at least one trace already written, since it reads the last trace's arrays.
        /// NumTrace is the last index plus one, which counts indices from 0. KeyLength falls back
        /// to 128 when no key is set, and TextWidth is the input length in bits, so 16 bytes give
        /// 128.
        /// </summary>
        public void writeEnvInfo(Controller c, string notes)
        {
            WaveformInfo info = new WaveformInfo(); {
                info.date = DateTime.Now.ToString();
                info.opr_name = Environment.UserName +"@"+ Environment.UserDomainName;
                info.wave_type = "PowerTrace";
                info.wave_format = last.waveform.GetType().ToString();
                info.instrument = c.Inst.Id;
                info.module_name = c.Sasebo.Lsi +" /w "+ c.Sasebo.Core +" ("+ c.OpMode +")";
                info.cipher_name = (c.Cipher != null) ? c.Cipher.GetType().ToString() : "";
                info.key_length = (c.Key != null) ? c.Key.ToByte().Length * 8 : 128;
                info.text_width = last.text_in.Length * 8;
                info.num_trace = this.last.index + 1;
                info.num_point = last.waveform.Length;
                // CR-LF line breaks in the notes become the literal characters \r\n, so the notes
                // stay on one line in info.txt.
                info.notes = notes.Replace("\r\n", "\\r\\n");
            }
            Console.WriteLine(folder +"\\info.xml");
            using(FileStream fs = new FileStream(folder +"\\info.xml", FileMode.Create)) {
                XmlSerializer serializer = new XmlSerializer(typeof(WaveformInfo));
                System.Xml.XmlTextWriter xmlWriter = new System.Xml.XmlTextWriter(fs, Encoding.UTF8);
                xmlWriter.Formatting = System.Xml.Formatting.Indented;
                xmlWriter.WriteStartDocument();
                serializer.Serialize(xmlWriter, info);
            }
            Console.WriteLine(folder +"\\info.txt");
            using(StreamWriter writer = new StreamWriter(folder +"\\info.txt")) {
                // Writes each public field of WaveformInfo as "name: value", in the order
                // reflection returns them.
                foreach(System.Reflection.FieldInfo f in typeof(WaveformInfo).GetFields())
                    writer.WriteLine(f.Name +": "+ f.GetValue(info));
            }
            writeKey(c.Key);
        }

        private void writeKey(SASEBO.Key key)
        {
            if(key != null)
                using(StreamWriter writer = new StreamWriter(folder +"\\key.txt"))
                {
                    // The key bytes are written as space-separated hex on a single line.
                    for(int i = 0; i < key.Length; i++)
                        writer.Write(key.ToByte()[i].ToString("X2") + " ");
                    writer.WriteLine();
                }
        }


        public void writeVisaOscilloscope(VisaOscilloscope inst)
        {
            // The scope settings file goes into this run's folder, under the same address-based
            // name.
            inst.save(folder);
        }

        public class WaveformInfo
        {   
            [XmlElement("Date")]
            public string date;
            [XmlElement("Operator")]
            public string opr_name;
            [XmlElement("WaveType")]
            public string wave_type;
            [XmlElement("WaveFormat")]
            public string wave_format;
            [XmlElement("Instrument")]
            public string instrument;
            [XmlElement("Module")]
            public string module_name;
            [XmlElement("Cipher")]
            public string cipher_name;
            [XmlElement("KeyLength")]
            public int key_length;
            [XmlElement("TextWidth")]
            public int text_width;
            [XmlElement("NumTrace")]
            public int num_trace;
            [XmlElement("NumPoint")]
            public int num_point;
            [XmlElement("Notes")]
            public string notes;
        }

        /// <summary>
        /// Only flushes and closes the files. Call stop first so the writer thread is no longer
        /// using them.
        /// </summary>
        public void Dispose()
        {
            if(plaintextSt != null) {
                plaintextSt.Flush();
                plaintextSt.Close();
            }
            if(ciphertextSt != null) {
                ciphertextSt.Flush();
                ciphertextSt.Close();
            }
            if(waveformSt != null) {
                waveformSt.Flush();
                waveformSt.Close();
            }
            if(waveformBin != null) {
                waveformBin.Flush();
                waveformBin.Close();
            }
        }
    }
}
