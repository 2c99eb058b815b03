/*
 * Main window for one acquisition run. Picking a product fills its cores, Search fills the scope
 * list from VISA, and picking a scope makes it the target and puts it in the property grid. Start
 * builds the key, board and Controller from the controls and hands the run to the worker, whose
 * progress and completion events the form follows.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SASEBO_waveform_acquisition.Oscilloscope;
using SASEBO_waveform_acquisition.SASEBO;

namespace SASEBO_waveform_acquisition
{
    /// <summary>
    /// Finds and sets up the scope, picks the board, and runs the traces on the worker while the
    /// wave display shows each one.
    /// </summary>
    public partial class MainForm : Form
    {
        private WaveDraw waveDraw;
        private VisaOscilloscope scope;
        private Controller controller;
        private WaveStore store;
        private string notes;
        private int traces, failed;

        public MainForm()
        {
            InitializeComponent();
            waveDraw = new WaveDraw(pictureBox);
            // Added after the designer's own handler, so each trace is counted in
            // worker_ProgressChanged before WaveDraw draws it.
            worker.ProgressChanged += waveDraw.drawData;
            productBox.Items.AddRange(Product.All);
            // Setting the index raises productBox_SelectedIndexChanged, which fills coreBox; an
            // empty Product.All would throw here.
            productBox.SelectedIndex = 0;
            modeBox.Items.AddRange(new object[] { Mode.Encrypt, Mode.Decrypt });
            modeBox.SelectedIndex = 0;
        }

        private void productBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            coreBox.Items.Clear();
            coreBox.Items.AddRange(((Product)productBox.SelectedItem).cores);
            coreBox.SelectedIndex = 0;
        }

        private void searchButton_Click(object sender, EventArgs e)
        {
            try
            {
                // An unknown host throws; the list is rebuilt afterwards either way, from whatever
                // List then holds.
                VisaOscilloscope.refreshScopeList(hostBox.Text.Trim());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Search");
            }
            scopeList.Items.Clear();
            scopeList.Items.AddRange(VisaOscilloscope.List.Keys.ToArray());
            if (scopeList.Items.Count > 0)
                scopeList.SelectedIndex = 0;
        }

        private void scopeList_SelectedIndexChanged(object sender, EventArgs e)
        {
            scope = (scopeList.SelectedItem != null) ? VisaOscilloscope.List[(string)scopeList.SelectedItem] : null;
            // init reports the settings it sent through notice, which must be set by then.
            if (scope != null)
                scope.notice = showStatus;
            propertyGrid.SelectedObject = scope;
        }

        private void showStatus(XRanges x, double xoffset, YRanges y, double yoffset)
        {
            // BeginInvoke posts the label update to the UI thread, so notice can be raised off it;
            // enum names lose their leading underscore, e.g. _500ns shows as 500ns.
            BeginInvoke((MethodInvoker)delegate
            {
                statusLabel.Text = string.Format("X: {0}/div, offset {1} s    Y: {2}/div, offset {3} V",
                    x.ToString().TrimStart('_'), xoffset, y.ToString().TrimStart('_'), yoffset);
            });
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (scope != null)
                    scope.save();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Save");
            }
        }

        private void startButton_Click(object sender, EventArgs e)
        {
            ISASEBO sasebo = null;
            try
            {
                if (scope == null)
                    throw new SASEBOException("Search and select an oscilloscope first.");
                // SecretKey throws SASEBOException unless the text is sixteen hex bytes, before
                // any board is opened.
                SecretKey key = new SecretKey(keyBox.Text);
                sasebo = new SASEBO.SASEBO((Product)productBox.SelectedItem, portBox.Text);
                controller = new Controller(scope, sasebo, (SASEBOCore)coreBox.SelectedItem, (Mode)modeBox.SelectedItem, key);
                waveDraw.setOscilloscopeSpec(scope);
                // The worker reads these fields rather than the controls, which belong to the UI
                // thread.
                notes = notesBox.Text;
                traces = (int)tracesBox.Value;
                failed = 0;
                store = new WaveStore();
                // Stays disabled until worker_RunWorkerCompleted, so no second run starts while
                // this one is going.
                startButton.Enabled = false;
                worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                // The board is let go again, so the next Start can open it.
                if (sasebo != null)
                    sasebo.Dispose();
                MessageBox.Show(ex.Message, "Start");
            }
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                controller.run(traces, store, worker);
            }
            finally
            {
                // Runs even if run throws, so the store is closed and the board released; the
                // exception then reaches RunWorkerCompleted as e.Error.
                store.stop();
                store.Dispose();
                controller.Sasebo.Dispose();
            }
            // Reached only after run returns normally.
            store.writeEnvInfo(controller, notes);
            store.writeVisaOscilloscope(scope);
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Trace t = (Trace)e.UserState;
            // validate fails only when the board's output and the expected answer are both present
            // and differ.
            if (!t.validate())
                failed++;
            // index counts from zero: after the third of three traces this reads 3 / 3.
            progressLabel.Text = string.Format("{0} / {1} traces, {2} failed", t.index + 1, traces, failed);
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            startButton.Enabled = true;
            if (e.Error != null)
                MessageBox.Show(e.Error.Message, "Run");
        }
    }
}
