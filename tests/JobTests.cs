/*
 * End-to-end xUnit tests that drive the form and its classes the way a user would: the window's
 * first picture, scope discovery, saved scope settings, port checks, and a full run whose output
 * files are checked against the platform AES. Parallel runs are turned off because the tests share
 * the static VisaOscilloscope.List and Program.DATA_DIR.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using NationalInstruments.VisaNS;
using SASEBO_waveform_acquisition.Oscilloscope;
using SASEBO_waveform_acquisition.SASEBO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SASEBO_waveform_acquisition.Tests
{
    /// <summary>
    /// One test a job, through the stand-ins in stubs/.
    /// </summary>
    public class JobTests
    {
        public JobTests()
        {
            // xUnit builds a new instance per test, so the data folder exists before each one;
            // creating an existing folder does nothing.
            Directory.CreateDirectory(Program.DATA_DIR);
        }

        [Fact]
        public void WindowOpensWithTheGrid()
        {
            using (MainForm form = new MainForm())
            {
                Bitmap grid = (Bitmap)form.pictureBox.Image;
                // The grid is drawn into the picture box when the form is built: a black
                // background with a gray pixel somewhere in the column a tenth of the way across.
                Assert.Equal(Color.Black.ToArgb(), grid.GetPixel(1, 1).ToArgb());
                Assert.Contains(Enumerable.Range(0, grid.Height), y => grid.GetPixel(grid.Width / 10, y).ToArgb() == Color.Gray.ToArgb());
            }
        }

        [Fact]
        public void FindsTheUsbScopeAndOneByHostName()
        {
            VisaOscilloscope.refreshScopeList("");
            // An empty host finds only the USB scope, built as a DSO8104A.
            Assert.StartsWith("USB0::", VisaOscilloscope.List.Keys.Single());
            Assert.IsType<DSO8104A>(VisaOscilloscope.List.Values.Single());

            VisaOscilloscope.refreshScopeList("localhost");
            // With a host name, the network address built from it is added beside the USB scope.
            Assert.Equal(2, VisaOscilloscope.List.Count);
            Assert.Contains("TCPIP0::localhost::inst0::INSTR", VisaOscilloscope.List.Keys);

            // An unreachable host throws VisaException naming that host.
            Assert.Contains("nohost", Assert.Throws<VisaException>(() => VisaOscilloscope.refreshScopeList("nohost")).Message);
        }

        [Fact]
        public void SavedSettingsAreLoadedByANewInstance()
        {
            VisaOscilloscope.refreshScopeList("");
            VisaOscilloscope scope = VisaOscilloscope.List.Values.Single();
            scope.XRange = XRanges._2us;
            scope.XOffset = 2.5e-7;
            scope.YRange = YRanges._20mV;
            scope.Wait = 30;
            scope.BWLimit = true;
            scope.save();

            // A new instance at the same address reads back what save wrote, down to the whole
            // Config.
            VisaOscilloscope loaded = new DSO8104A(scope.Addr);
            Assert.Equal(XRanges._2us, loaded.XRange);
            Assert.Equal(2.5e-7, loaded.XOffset);
            Assert.Equal(YRanges._20mV, loaded.YRange);
            Assert.Equal(30, loaded.Wait);
            Assert.True(loaded.BWLimit);
            Assert.Equal(scope.Config, loaded.Config);
        }

        [Fact]
        public void PortWithoutUsbIsRefused()
        {
            Assert.Equal("Can't open SASEBO interface :COM1",
                Assert.Throws<SASEBOException>(() => new SASEBO.SASEBO(Product.All[0], "COM1")).Message);
        }

        [Theory]
        [InlineData(Mode.Encrypt)]
        [InlineData(Mode.Decrypt)]
        public void RunRecordsTracesTheBoardComputedWithTheKey(Mode mode)
        {
            // BackgroundWorker posts its progress and completion events through this context, so
            // they run on this thread when DoEvents pumps them.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // Folders that exist before the run, so the one the run creates can be told apart
            // afterwards.
            string[] before = Directory.GetDirectories(Program.DATA_DIR);
            using (MainForm form = new MainForm())
            {
                form.Show();
                form.searchButton.PerformClick();
                form.modeBox.SelectedItem = mode;
                form.tracesBox.Value = 3;
                form.startButton.PerformClick();
                // Waits until worker_RunWorkerCompleted enables Start again.
                do
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                } while (!form.startButton.Enabled);
                Assert.Equal("3 / 3 traces, 0 failed", form.progressLabel.Text);

                string folder = Directory.GetDirectories(Program.DATA_DIR).Except(before).Single();
                byte[] key = new SecretKey(form.keyBox.Text).ToByte();
                string[] text_in = File.ReadAllLines(Path.Combine(folder, "text_in.txt"));
                string[] text_out = File.ReadAllLines(Path.Combine(folder, "text_out.txt"));
                Assert.Equal(3, text_in.Length);
                Assert.Equal(3, text_out.Length);
                using (Aes aes = Aes.Create())
                {
                    aes.Mode = CipherMode.ECB;
                    aes.Padding = PaddingMode.None;
                    for (int i = 0; i < 3; i++)
                    {
                        // In Decrypt mode the board turns text_in into text_out, so the check runs
                        // backwards: encrypting text_out must give text_in.
                        byte[] pt = bytes(mode == Mode.Encrypt ? text_in[i] : text_out[i]);
                        string ct = mode == Mode.Encrypt ? text_out[i] : text_in[i];
                        Assert.Equal(bytes(ct), aes.CreateEncryptor(key, null).TransformFinalBlock(pt, 0, 16));
                    }
                }

                XElement info = XElement.Load(Path.Combine(folder, "info.xml"));
                int points = (int)info.Element("NumPoint");
                Assert.Equal(3, (int)info.Element("NumTrace"));
                Assert.Equal("SASEBO-GII /w AES (" + mode + ")", (string)info.Element("Module"));
                string[] waves = File.ReadAllLines(Path.Combine(folder, "wave.txt"));
                Assert.Equal(3, waves.Length);
                float[] wave = waves[0].Trim().Split(' ').Select(float.Parse).ToArray();
                Assert.Equal(points, wave.Length);
                Assert.Contains(wave, v => v < 0);
                // Four bytes per sample, e.g. 3 traces of 1000 points make 12000 bytes.
                Assert.Equal(3 * points * 4, new FileInfo(Path.Combine(folder, "wave.data")).Length);
                Assert.Contains("num_trace: 3", File.ReadAllText(Path.Combine(folder, "info.txt")));
                // Each key byte is written followed by a space, hence the trailing one.
                Assert.Equal(form.keyBox.Text + " ", File.ReadAllLines(Path.Combine(folder, "key.txt"))[0]);
                // Scope settings are saved in a file named after the address, with colons replaced
                // by underscores.
                Assert.True(File.Exists(Path.Combine(folder, VisaOscilloscope.List.Keys.Single().Replace(":", "_"))));
            }
        }

        private static byte[] bytes(string hex)
        {
            // Parses space-separated hex bytes, e.g. "2B 7E" gives { 0x2B, 0x7E }.
            return hex.Trim().Split(' ').Select(b => Convert.ToByte(b, 16)).ToArray();
        }
    }
}
