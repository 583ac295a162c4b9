namespace RenleZa {
    partial class RandomImagesForm {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RandomImagesForm));
            this.btnClose = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.txtOutputFolder = new System.Windows.Forms.TextBox();
            this.cmbOutputFormat = new System.Windows.Forms.ComboBox();
            this.lblOutputFormat = new System.Windows.Forms.Label();
            this.lblFile = new System.Windows.Forms.Label();
            this.lblOutputFolder = new System.Windows.Forms.Label();
            this.txtSequence = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panelDst = new System.Windows.Forms.Panel();
            this.picDst = new PreviewPicture();
            this.panelSrc = new System.Windows.Forms.Panel();
            this.picSrc = new PreviewPicture();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.btnStop = new System.Windows.Forms.Button();
            this.timerConvert = new System.Windows.Forms.Timer(this.components);
            this.button5 = new System.Windows.Forms.Button();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lblName = new System.Windows.Forms.Label();
            this.cmbCount = new System.Windows.Forms.ComboBox();
            this.lblCount = new System.Windows.Forms.Label();
            this.btnOutputFolder = new RenleZa.Controls.ButtonFolder();
            this.trackDitheringLevel = new MyTrackbar();
            this.trackQuality = new MyTrackbar();
            this.trackTransparencyThreshold = new MyTrackbar();
            this.chkRandomColors = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelDst.SuspendLayout();
            this.panelSrc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnOutputFolder)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnClose.Location = new System.Drawing.Point(476, 612);
            this.btnClose.Margin = new System.Windows.Forms.Padding(4);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(140, 32);
            this.btnClose.TabIndex = 66;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // btnStart
            // 
            this.btnStart.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnStart.Image = ((System.Drawing.Image)(resources.GetObject("btnStart.Image")));
            this.btnStart.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnStart.Location = new System.Drawing.Point(188, 612);
            this.btnStart.Margin = new System.Windows.Forms.Padding(4);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(140, 32);
            this.btnStart.TabIndex = 65;
            this.btnStart.Text = "Start";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // txtOutputFolder
            // 
            this.txtOutputFolder.Location = new System.Drawing.Point(160, 12);
            this.txtOutputFolder.Margin = new System.Windows.Forms.Padding(4);
            this.txtOutputFolder.Name = "txtOutputFolder";
            this.txtOutputFolder.ReadOnly = true;
            this.txtOutputFolder.Size = new System.Drawing.Size(592, 27);
            this.txtOutputFolder.TabIndex = 82;
            this.txtOutputFolder.Text = "C:\\";
            this.txtOutputFolder.Click += new System.EventHandler(this.txtOutputFolder_Click);
            // 
            // cmbOutputFormat
            // 
            this.cmbOutputFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOutputFormat.Location = new System.Drawing.Point(160, 120);
            this.cmbOutputFormat.Margin = new System.Windows.Forms.Padding(4);
            this.cmbOutputFormat.Name = "cmbOutputFormat";
            this.cmbOutputFormat.Size = new System.Drawing.Size(276, 28);
            this.cmbOutputFormat.TabIndex = 87;
            this.cmbOutputFormat.SelectedIndexChanged += new System.EventHandler(this.cmbOutputFormat_SelectedIndexChanged);
            // 
            // lblOutputFormat
            // 
            this.lblOutputFormat.AutoSize = true;
            this.lblOutputFormat.Location = new System.Drawing.Point(12, 124);
            this.lblOutputFormat.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblOutputFormat.Name = "lblOutputFormat";
            this.lblOutputFormat.Size = new System.Drawing.Size(89, 20);
            this.lblOutputFormat.TabIndex = 86;
            this.lblOutputFormat.Text = "Files of type";
            // 
            // lblFile
            // 
            this.lblFile.AutoSize = true;
            this.lblFile.Location = new System.Drawing.Point(448, 88);
            this.lblFile.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFile.Name = "lblFile";
            this.lblFile.Size = new System.Drawing.Size(84, 20);
            this.lblFile.TabIndex = 91;
            this.lblFile.Text = "Image1.jpg";
            // 
            // lblOutputFolder
            // 
            this.lblOutputFolder.AutoSize = true;
            this.lblOutputFolder.Location = new System.Drawing.Point(12, 16);
            this.lblOutputFolder.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblOutputFolder.Name = "lblOutputFolder";
            this.lblOutputFolder.Size = new System.Drawing.Size(51, 20);
            this.lblOutputFolder.TabIndex = 81;
            this.lblOutputFolder.Text = "Folder";
            // 
            // txtSequence
            // 
            this.txtSequence.Location = new System.Drawing.Point(160, 84);
            this.txtSequence.Margin = new System.Windows.Forms.Padding(4);
            this.txtSequence.Name = "txtSequence";
            this.txtSequence.Size = new System.Drawing.Size(276, 27);
            this.txtSequence.TabIndex = 89;
            this.txtSequence.Text = "Image";
            this.txtSequence.TextChanged += new System.EventHandler(this.txtSequence_TextChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(388, 391);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(25, 25);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 135;
            this.pictureBox1.TabStop = false;
            // 
            // panelDst
            // 
            this.panelDst.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelDst.Controls.Add(this.picDst);
            this.panelDst.Location = new System.Drawing.Point(428, 236);
            this.panelDst.Margin = new System.Windows.Forms.Padding(4);
            this.panelDst.Name = "panelDst";
            this.panelDst.Size = new System.Drawing.Size(362, 334);
            this.panelDst.TabIndex = 134;
            // 
            // picDst
            // 
            this.picDst.Image = null;
            this.picDst.Location = new System.Drawing.Point(16, 15);
            this.picDst.Margin = new System.Windows.Forms.Padding(4);
            this.picDst.Name = "picDst";
            this.picDst.Size = new System.Drawing.Size(187, 172);
            this.picDst.TabIndex = 98;
            // 
            // panelSrc
            // 
            this.panelSrc.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelSrc.Controls.Add(this.picSrc);
            this.panelSrc.Location = new System.Drawing.Point(12, 236);
            this.panelSrc.Margin = new System.Windows.Forms.Padding(4);
            this.panelSrc.Name = "panelSrc";
            this.panelSrc.Size = new System.Drawing.Size(362, 334);
            this.panelSrc.TabIndex = 133;
            // 
            // picSrc
            // 
            this.picSrc.Image = null;
            this.picSrc.Location = new System.Drawing.Point(16, 15);
            this.picSrc.Margin = new System.Windows.Forms.Padding(4);
            this.picSrc.Name = "picSrc";
            this.picSrc.Size = new System.Drawing.Size(187, 172);
            this.picSrc.TabIndex = 97;
            // 
            // btnStop
            // 
            this.btnStop.Enabled = false;
            this.btnStop.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnStop.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnStop.Location = new System.Drawing.Point(332, 612);
            this.btnStop.Margin = new System.Windows.Forms.Padding(4);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(140, 32);
            this.btnStop.TabIndex = 69;
            this.btnStop.Text = "Stop";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // timerConvert
            // 
            this.timerConvert.Interval = 10;
            this.timerConvert.Tick += new System.EventHandler(this.timerConvert_Tick);
            // 
            // button5
            // 
            this.button5.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.button5.Image = ((System.Drawing.Image)(resources.GetObject("button5.Image")));
            this.button5.Location = new System.Drawing.Point(248, 104);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(20, 20);
            this.button5.TabIndex = 132;
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(12, 104);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(106, 18);
            this.radioButton1.TabIndex = 5;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "Rotate by angle";
            this.radioButton1.UseVisualStyleBackColor = true;
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Checked = true;
            this.radioButton2.Location = new System.Drawing.Point(12, 20);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(114, 18);
            this.radioButton2.TabIndex = 0;
            this.radioButton2.TabStop = true;
            this.radioButton2.Text = "Rotate Clockwise";
            this.radioButton2.UseVisualStyleBackColor = true;
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Location = new System.Drawing.Point(12, 48);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(125, 18);
            this.radioButton3.TabIndex = 4;
            this.radioButton3.TabStop = true;
            this.radioButton3.Text = "Rotate 180 degrees";
            this.radioButton3.UseVisualStyleBackColor = true;
            // 
            // radioButton4
            // 
            this.radioButton4.AutoSize = true;
            this.radioButton4.Location = new System.Drawing.Point(12, 76);
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.Size = new System.Drawing.Size(150, 18);
            this.radioButton4.TabIndex = 2;
            this.radioButton4.TabStop = true;
            this.radioButton4.Text = "Rotate Counterclockwise";
            this.radioButton4.UseVisualStyleBackColor = true;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 580);
            this.progressBar.Margin = new System.Windows.Forms.Padding(4);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(780, 23);
            this.progressBar.TabIndex = 136;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(12, 88);
            this.lblName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(49, 20);
            this.lblName.TabIndex = 90;
            this.lblName.Text = "Name";
            // 
            // cmbCount
            // 
            this.cmbCount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCount.Location = new System.Drawing.Point(160, 48);
            this.cmbCount.Margin = new System.Windows.Forms.Padding(4);
            this.cmbCount.Name = "cmbCount";
            this.cmbCount.Size = new System.Drawing.Size(276, 28);
            this.cmbCount.TabIndex = 138;
            this.cmbCount.SelectedIndexChanged += new System.EventHandler(this.cmbCount_SelectedIndexChanged);
            // 
            // lblCount
            // 
            this.lblCount.AutoSize = true;
            this.lblCount.Location = new System.Drawing.Point(12, 52);
            this.lblCount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(48, 20);
            this.lblCount.TabIndex = 137;
            this.lblCount.Text = "Count";
            // 
            // btnOutputFolder
            // 
            this.btnOutputFolder.BackColor = System.Drawing.Color.Transparent;
            this.btnOutputFolder.Location = new System.Drawing.Point(760, 12);
            this.btnOutputFolder.Name = "btnOutputFolder";
            this.btnOutputFolder.Size = new System.Drawing.Size(28, 28);
            this.btnOutputFolder.TabIndex = 0;
            this.btnOutputFolder.Click += new System.EventHandler(this.btnOutputFolder_Click);
            // 
            // trackDitheringLevel
            // 
            this.trackDitheringLevel.BackColor = System.Drawing.SystemColors.Control;
            this.trackDitheringLevel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackDitheringLevel.GradientColor1 = System.Drawing.Color.Black;
            this.trackDitheringLevel.GradientColor2 = System.Drawing.Color.White;
            this.trackDitheringLevel.Location = new System.Drawing.Point(11, 197);
            this.trackDitheringLevel.Margin = new System.Windows.Forms.Padding(4);
            this.trackDitheringLevel.Maximum = 8;
            this.trackDitheringLevel.Name = "trackDitheringLevel";
            this.trackDitheringLevel.Size = new System.Drawing.Size(777, 30);
            this.trackDitheringLevel.TabIndex = 110;
            this.trackDitheringLevel.Value = 7;
            // 
            // trackQuality
            // 
            this.trackQuality.BackColor = System.Drawing.SystemColors.Control;
            this.trackQuality.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackQuality.GradientColor1 = System.Drawing.Color.Black;
            this.trackQuality.GradientColor2 = System.Drawing.Color.White;
            this.trackQuality.Location = new System.Drawing.Point(448, 120);
            this.trackQuality.Margin = new System.Windows.Forms.Padding(4);
            this.trackQuality.Name = "trackQuality";
            this.trackQuality.Size = new System.Drawing.Size(340, 32);
            this.trackQuality.TabIndex = 95;
            this.trackQuality.Value = 100;
            // 
            // trackTransparencyThreshold
            // 
            this.trackTransparencyThreshold.BackColor = System.Drawing.SystemColors.Control;
            this.trackTransparencyThreshold.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackTransparencyThreshold.GradientColor1 = System.Drawing.Color.Black;
            this.trackTransparencyThreshold.GradientColor2 = System.Drawing.Color.White;
            this.trackTransparencyThreshold.Location = new System.Drawing.Point(12, 160);
            this.trackTransparencyThreshold.Margin = new System.Windows.Forms.Padding(4);
            this.trackTransparencyThreshold.Maximum = 255;
            this.trackTransparencyThreshold.Name = "trackTransparencyThreshold";
            this.trackTransparencyThreshold.Size = new System.Drawing.Size(776, 30);
            this.trackTransparencyThreshold.TabIndex = 108;
            this.trackTransparencyThreshold.Value = 128;
            // 
            // chkRandomColors
            // 
            this.chkRandomColors.AutoSize = true;
            this.chkRandomColors.Location = new System.Drawing.Point(448, 52);
            this.chkRandomColors.Name = "chkRandomColors";
            this.chkRandomColors.Size = new System.Drawing.Size(182, 24);
            this.chkRandomColors.TabIndex = 139;
            this.chkRandomColors.Text = "Randomize colors only";
            this.chkRandomColors.UseVisualStyleBackColor = true;
            // 
            // RandomImagesForm
            // 
            this.ClientSize = new System.Drawing.Size(802, 655);
            this.Controls.Add(this.chkRandomColors);
            this.Controls.Add(this.cmbCount);
            this.Controls.Add(this.lblCount);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnOutputFolder);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.txtOutputFolder);
            this.Controls.Add(this.cmbOutputFormat);
            this.Controls.Add(this.lblOutputFormat);
            this.Controls.Add(this.lblFile);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblOutputFolder);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.txtSequence);
            this.Controls.Add(this.panelDst);
            this.Controls.Add(this.panelSrc);
            this.Controls.Add(this.trackDitheringLevel);
            this.Controls.Add(this.trackQuality);
            this.Controls.Add(this.trackTransparencyThreshold);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RandomImagesForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Random Images To File";
            this.Load += new System.EventHandler(this.RandomImagesForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelDst.ResumeLayout(false);
            this.panelSrc.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnOutputFolder)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.TextBox txtOutputFolder;
        private System.Windows.Forms.Label lblOutputFolder;
        public System.Windows.Forms.ComboBox cmbOutputFormat;
        private System.Windows.Forms.Label lblOutputFormat;
        private System.Windows.Forms.Label lblFile;
        private System.Windows.Forms.TextBox txtSequence;
        private MyTrackbar trackQuality;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Timer timerConvert;
        private MyTrackbar trackDitheringLevel;
        private MyTrackbar trackTransparencyThreshold;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panelDst;
        private System.Windows.Forms.Panel panelSrc;
        private RenleZa.Controls.ButtonFolder btnOutputFolder;
        private PreviewPicture picDst;
        private PreviewPicture picSrc;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.RadioButton radioButton4;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label lblName;
        public System.Windows.Forms.ComboBox cmbCount;
        private System.Windows.Forms.Label lblCount;
        private System.Windows.Forms.CheckBox chkRandomColors;
    }
}
