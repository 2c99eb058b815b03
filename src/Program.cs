using System;
using System.IO;
using System.Windows.Forms;

namespace SASEBO_waveform_acquisition
{
    static class Program
    {
        /// <summary>
        /// Scope settings and the runs' folders go here, below the working directory.
        /// </summary>
        public const string DATA_DIR = "data";

        [STAThread]
        static void Main()
        {
            Directory.CreateDirectory(DATA_DIR);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
