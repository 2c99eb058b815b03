namespace SASEBO_waveform_acquisition
{
    partial class MainForm
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.progressLabel = new System.Windows.Forms.Label();
            this.statusLabel = new System.Windows.Forms.Label();
            this.hostBox = new System.Windows.Forms.TextBox();
            this.searchButton = new System.Windows.Forms.Button();
            this.scopeList = new System.Windows.Forms.ListBox();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.saveButton = new System.Windows.Forms.Button();
            this.portBox = new System.Windows.Forms.TextBox();
            this.productBox = new System.Windows.Forms.ComboBox();
            this.coreBox = new System.Windows.Forms.ComboBox();
            this.modeBox = new System.Windows.Forms.ComboBox();
            this.keyBox = new System.Windows.Forms.TextBox();
            this.tracesBox = new System.Windows.Forms.NumericUpDown();
            this.notesBox = new System.Windows.Forms.TextBox();
            this.startButton = new System.Windows.Forms.Button();
            this.worker = new System.ComponentModel.BackgroundWorker();
            this.hostLabel = new System.Windows.Forms.Label();
            this.portLabel = new System.Windows.Forms.Label();
            this.productLabel = new System.Windows.Forms.Label();
            this.coreLabel = new System.Windows.Forms.Label();
            this.modeLabel = new System.Windows.Forms.Label();
            this.keyLabel = new System.Windows.Forms.Label();
            this.tracesLabel = new System.Windows.Forms.Label();
            this.notesLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tracesBox)).BeginInit();
            this.SuspendLayout();
            //
            // pictureBox
            //
            this.pictureBox.Location = new System.Drawing.Point(12, 12);
            this.pictureBox.Size = new System.Drawing.Size(645, 400);
            //
            // progressLabel
            //
            this.progressLabel.Location = new System.Drawing.Point(12, 420);
            this.progressLabel.Size = new System.Drawing.Size(645, 20);
            this.progressLabel.Text = "Ready.";
            //
            // statusLabel
            //
            this.statusLabel.Location = new System.Drawing.Point(12, 445);
            this.statusLabel.Size = new System.Drawing.Size(645, 20);
            //
            // hostBox
            //
            this.hostBox.Location = new System.Drawing.Point(720, 12);
            this.hostBox.Size = new System.Drawing.Size(180, 20);
            //
            // searchButton
            //
            this.searchButton.Location = new System.Drawing.Point(910, 10);
            this.searchButton.Size = new System.Drawing.Size(78, 23);
            this.searchButton.Text = "Search";
            this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
            //
            // scopeList
            //
            this.scopeList.Location = new System.Drawing.Point(670, 40);
            this.scopeList.Size = new System.Drawing.Size(318, 56);
            this.scopeList.SelectedIndexChanged += new System.EventHandler(this.scopeList_SelectedIndexChanged);
            //
            // propertyGrid
            //
            this.propertyGrid.Location = new System.Drawing.Point(670, 100);
            this.propertyGrid.Size = new System.Drawing.Size(318, 230);
            //
            // saveButton
            //
            this.saveButton.Location = new System.Drawing.Point(910, 335);
            this.saveButton.Size = new System.Drawing.Size(78, 23);
            this.saveButton.Text = "Save";
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            //
            // portBox
            //
            this.portBox.Location = new System.Drawing.Point(740, 367);
            this.portBox.Size = new System.Drawing.Size(248, 20);
            this.portBox.Text = "USB";
            //
            // productBox
            //
            this.productBox.Location = new System.Drawing.Point(740, 394);
            this.productBox.Size = new System.Drawing.Size(248, 21);
            this.productBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.productBox.SelectedIndexChanged += new System.EventHandler(this.productBox_SelectedIndexChanged);
            //
            // coreBox
            //
            this.coreBox.Location = new System.Drawing.Point(740, 421);
            this.coreBox.Size = new System.Drawing.Size(248, 21);
            this.coreBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            //
            // modeBox
            //
            this.modeBox.Location = new System.Drawing.Point(740, 448);
            this.modeBox.Size = new System.Drawing.Size(248, 21);
            this.modeBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            //
            // keyBox
            //
            this.keyBox.Location = new System.Drawing.Point(740, 475);
            this.keyBox.Size = new System.Drawing.Size(248, 20);
            this.keyBox.Text = "2B 7E 15 16 28 AE D2 A6 AB F7 15 88 09 CF 4F 3C";
            //
            // tracesBox
            //
            this.tracesBox.Location = new System.Drawing.Point(740, 502);
            this.tracesBox.Size = new System.Drawing.Size(120, 20);
            this.tracesBox.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.tracesBox.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.tracesBox.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            //
            // notesBox
            //
            this.notesBox.Location = new System.Drawing.Point(12, 490);
            this.notesBox.Size = new System.Drawing.Size(645, 98);
            this.notesBox.Multiline = true;
            //
            // startButton
            //
            this.startButton.Location = new System.Drawing.Point(910, 565);
            this.startButton.Size = new System.Drawing.Size(78, 23);
            this.startButton.Text = "Start";
            this.startButton.Click += new System.EventHandler(this.startButton_Click);
            //
            // hostLabel
            //
            this.hostLabel.Location = new System.Drawing.Point(670, 15);
            this.hostLabel.Size = new System.Drawing.Size(64, 16);
            this.hostLabel.Text = "Host:";
            //
            // portLabel
            //
            this.portLabel.Location = new System.Drawing.Point(670, 370);
            this.portLabel.Size = new System.Drawing.Size(64, 16);
            this.portLabel.Text = "Port:";
            //
            // productLabel
            //
            this.productLabel.Location = new System.Drawing.Point(670, 397);
            this.productLabel.Size = new System.Drawing.Size(64, 16);
            this.productLabel.Text = "Product:";
            //
            // coreLabel
            //
            this.coreLabel.Location = new System.Drawing.Point(670, 424);
            this.coreLabel.Size = new System.Drawing.Size(64, 16);
            this.coreLabel.Text = "Core:";
            //
            // modeLabel
            //
            this.modeLabel.Location = new System.Drawing.Point(670, 451);
            this.modeLabel.Size = new System.Drawing.Size(64, 16);
            this.modeLabel.Text = "Mode:";
            //
            // keyLabel
            //
            this.keyLabel.Location = new System.Drawing.Point(670, 478);
            this.keyLabel.Size = new System.Drawing.Size(64, 16);
            this.keyLabel.Text = "Key:";
            //
            // tracesLabel
            //
            this.tracesLabel.Location = new System.Drawing.Point(670, 505);
            this.tracesLabel.Size = new System.Drawing.Size(64, 16);
            this.tracesLabel.Text = "Traces:";
            //
            // notesLabel
            //
            this.notesLabel.Location = new System.Drawing.Point(12, 472);
            this.notesLabel.Size = new System.Drawing.Size(64, 16);
            this.notesLabel.Text = "Notes:";
            //
            // worker
            //
            this.worker.WorkerReportsProgress = true;
            this.worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.worker_DoWork);
            this.worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.worker_ProgressChanged);
            this.worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.worker_RunWorkerCompleted);
            //
            // MainForm
            //
            this.ClientSize = new System.Drawing.Size(1000, 600);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.progressLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.hostBox);
            this.Controls.Add(this.searchButton);
            this.Controls.Add(this.scopeList);
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.portBox);
            this.Controls.Add(this.productBox);
            this.Controls.Add(this.coreBox);
            this.Controls.Add(this.modeBox);
            this.Controls.Add(this.keyBox);
            this.Controls.Add(this.tracesBox);
            this.Controls.Add(this.notesBox);
            this.Controls.Add(this.startButton);
            this.Controls.Add(this.hostLabel);
            this.Controls.Add(this.portLabel);
            this.Controls.Add(this.productLabel);
            this.Controls.Add(this.coreLabel);
            this.Controls.Add(this.modeLabel);
            this.Controls.Add(this.keyLabel);
            this.Controls.Add(this.tracesLabel);
            this.Controls.Add(this.notesLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.Text = "SASEBO waveform acquisition";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tracesBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        internal System.Windows.Forms.PictureBox pictureBox;
        internal System.Windows.Forms.Label progressLabel;
        internal System.Windows.Forms.Label statusLabel;
        internal System.Windows.Forms.TextBox hostBox;
        internal System.Windows.Forms.Button searchButton;
        internal System.Windows.Forms.ListBox scopeList;
        internal System.Windows.Forms.PropertyGrid propertyGrid;
        internal System.Windows.Forms.Button saveButton;
        internal System.Windows.Forms.TextBox portBox;
        internal System.Windows.Forms.ComboBox productBox;
        internal System.Windows.Forms.ComboBox coreBox;
        internal System.Windows.Forms.ComboBox modeBox;
        internal System.Windows.Forms.TextBox keyBox;
        internal System.Windows.Forms.NumericUpDown tracesBox;
        internal System.Windows.Forms.TextBox notesBox;
        internal System.Windows.Forms.Button startButton;
        internal System.ComponentModel.BackgroundWorker worker;
        internal System.Windows.Forms.Label hostLabel;
        internal System.Windows.Forms.Label portLabel;
        internal System.Windows.Forms.Label productLabel;
        internal System.Windows.Forms.Label coreLabel;
        internal System.Windows.Forms.Label modeLabel;
        internal System.Windows.Forms.Label keyLabel;
        internal System.Windows.Forms.Label tracesLabel;
        internal System.Windows.Forms.Label notesLabel;
    }
}
