using System;
using System.ComponentModel;
using SASEBO_waveform_acquisition.CipherTool;
using SASEBO_waveform_acquisition.SASEBO;

namespace SASEBO_waveform_acquisition
{
    /// <summary>
    /// One run of traces: the board computes each random input while the scope captures it, and
    /// the software cipher gives the answer the board's output is checked against.
    /// </summary>
    public class Controller
    {
        public Oscilloscope.Oscilloscope Inst { get; private set; }
        public ISASEBO Sasebo { get; private set; }
        public Mode OpMode { get; private set; }
        public IBlockCipher Cipher { get; private set; }
        public Key Key { get; private set; }
        private SASEBOCore core;
        private Random random = new Random();

        public Controller(Oscilloscope.Oscilloscope inst, ISASEBO sasebo, SASEBOCore core, Mode mode, Key key)
        {
            Inst = inst;
            Sasebo = sasebo;
            this.core = core;
            OpMode = mode;
            Key = key;
            Cipher = core.createCipher();
            if (Cipher != null && key != null)
                Cipher.setKey(key.ToByte());
        }

        /// <summary>
        /// Each trace goes to the store and, as UserState, to the worker's ProgressChanged.
        /// </summary>
        public void run(int num, WaveStore store, BackgroundWorker worker)
        {
            Sasebo.init(core, OpMode, Key);
            Inst.init();
            Inst.activate();
            for (int i = 0; i < num; i++)
            {
                Trace t = new Trace();
                t.index = i;
                t.text_in = new byte[16];
                random.NextBytes(t.text_in);
                Inst.acquire();
                t.text_out = Sasebo.execute(t.text_in);
                t.waveform = Inst.collect();
                if (Cipher != null)
                    t.ans = (OpMode == Mode.Decrypt) ? Cipher.decrypt(t.text_in) : Cipher.encrypt(t.text_in);
                store.put(t);
                worker.ReportProgress(100 * (i + 1) / num, t);
            }
        }
    }
}
