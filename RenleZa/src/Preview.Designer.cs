using System.Windows.Forms;
using System.Drawing;

namespace RenleZa
{
	partial class Preview
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager(typeof(Preview));

			this.toolStripMain = new ToolStrip();

			this.btnOpen = new System.Windows.Forms.ToolStripButton();
			this.btnSave = new System.Windows.Forms.ToolStripButton();

			this.seperatorOpenSave = new System.Windows.Forms.ToolStripSeparator();

			this.btnUndo = new System.Windows.Forms.ToolStripButton();
			this.btnRedo = new System.Windows.Forms.ToolStripButton();

			this.btnReload = new System.Windows.Forms.ToolStripButton();

			this.seperatorReload = new System.Windows.Forms.ToolStripSeparator();

			this.btnActualSize = new System.Windows.Forms.ToolStripButton();
			this.btnFitToWindow = new System.Windows.Forms.ToolStripButton();
			this.cmbFiles = new System.Windows.Forms.ToolStripComboBox();
			this.btnFavorites = new System.Windows.Forms.ToolStripButton();

			this.btnRandom = new System.Windows.Forms.ToolStripButton();
			this.btnRandomColors = new System.Windows.Forms.ToolStripButton();
			this.btnRandomImages = new System.Windows.Forms.ToolStripButton();
			this.btnHelp = new System.Windows.Forms.ToolStripButton();
			this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
			this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
			this.panelScrollBar = new System.Windows.Forms.Panel();
			this.panelImg = new System.Windows.Forms.Panel();
			this.previewPicture = new PreviewPicture();
			this.timerFavorites = new System.Windows.Forms.Timer(this.components);
			this.tabControlFavorites = new System.Windows.Forms.TabControl();
			this.tabPageFavorites = new System.Windows.Forms.TabPage();
			this.listFavorites = new System.Windows.Forms.ListBox();
			this.toolStripFavorites = new ToolStrip();
			this.btnAddToFavorites = new System.Windows.Forms.ToolStripButton();
			this.btnDeleteFavorite = new System.Windows.Forms.ToolStripButton();
			this.btnDeleteAllFavorites = new System.Windows.Forms.ToolStripButton();
			this.btnDownloadFavorites = new System.Windows.Forms.ToolStripButton();
			this.tabPageHistory = new System.Windows.Forms.TabPage();
			this.listHistory = new System.Windows.Forms.ListBox();
			this.toolStripMain.SuspendLayout();
			this.panelImg.SuspendLayout();
			this.tabControlFavorites.SuspendLayout();
			this.tabPageFavorites.SuspendLayout();
			this.toolStripFavorites.SuspendLayout();
			this.tabPageHistory.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStripMain
			// 
			this.toolStripMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripMain.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.toolStripMain.Items.AddRange(new ToolStripItem[]
				{
					this.btnOpen, this.btnSave,
					this.seperatorOpenSave,
					this.btnUndo, this.btnRedo,
					this.btnReload,
					this.seperatorReload,
					this.btnActualSize, this.btnFitToWindow, this.cmbFiles,
					this.btnFavorites,
					this.btnRandom, this.btnRandomColors, this.btnRandomImages, this.btnHelp
				});
			this.toolStripMain.Location = new System.Drawing.Point(0, 0);
			this.toolStripMain.Name = "toolStripMain";
			this.toolStripMain.Size = new System.Drawing.Size(889, 31);
			this.toolStripMain.TabIndex = 136;
			this.toolStripMain.Text = "toolStrip1";
			// 
			// btnOpen
			// 
			this.btnOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnOpen.Image = ((System.Drawing.Image)(resources.GetObject("btnOpen.Image")));
			this.btnOpen.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(29, 28);
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// btnSave
			// 
			this.btnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnSave.Image = ((System.Drawing.Image)(resources.GetObject("btnSave.Image")));
			this.btnSave.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(29, 28);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// seperatorOpenSave
			// 
			this.seperatorOpenSave.Name = "seperatorOpenSave";
			this.seperatorOpenSave.Size = new System.Drawing.Size(6, 31);
			// 
			// btnUndo
			// 
			this.btnUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnUndo.Enabled = false;
			this.btnUndo.Image = ((System.Drawing.Image)(resources.GetObject("btnUndo.Image")));
			this.btnUndo.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnUndo.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnUndo.Name = "btnUndo";
			this.btnUndo.Size = new System.Drawing.Size(29, 28);
			this.btnUndo.Click += new System.EventHandler(this.btnUndo_Click);
			// 
			// btnRedo
			// 
			this.btnRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnRedo.Enabled = false;
			this.btnRedo.Image = ((System.Drawing.Image)(resources.GetObject("btnRedo.Image")));
			this.btnRedo.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnRedo.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnRedo.Name = "btnRedo";
			this.btnRedo.Size = new System.Drawing.Size(29, 28);
			this.btnRedo.Click += new System.EventHandler(this.btnRedo_Click);
			// 
			// btnReload
			// 
			this.btnReload.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnReload.Image = ((System.Drawing.Image)(resources.GetObject("btnReload.Image")));
			this.btnReload.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnReload.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnReload.Name = "btnReload";
			this.btnReload.Size = new System.Drawing.Size(29, 28);
			this.btnReload.Click += new System.EventHandler(this.btnReload_Click);
			// 
			// seperatorReload
			// 
			this.seperatorReload.Name = "seperatorReload";
			this.seperatorReload.Size = new System.Drawing.Size(6, 31);
			// 
			// btnActualSize
			// 
			this.btnActualSize.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnActualSize.Image = ((System.Drawing.Image)(resources.GetObject("btnActualSize.Image")));
			this.btnActualSize.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnActualSize.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnActualSize.Name = "btnActualSize";
			this.btnActualSize.Size = new System.Drawing.Size(29, 28);
			this.btnActualSize.Click += new System.EventHandler(this.btnActualSize_Click);
			// 
			// btnFitToWindow
			// 
			this.btnFitToWindow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnFitToWindow.Image = ((System.Drawing.Image)(resources.GetObject("btnFitToWindow.Image")));
			this.btnFitToWindow.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnFitToWindow.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnFitToWindow.Name = "btnFitToWindow";
			this.btnFitToWindow.Size = new System.Drawing.Size(29, 28);
			this.btnFitToWindow.Click += new System.EventHandler(this.btnFitToWindow_Click);
			// 
			// cmbFiles
			// 
			this.cmbFiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFiles.DropDownWidth = 201;
			this.cmbFiles.MaxDropDownItems = 12;
			this.cmbFiles.Name = "cmbFiles";
			this.cmbFiles.Size = new System.Drawing.Size(187, 31);
			this.cmbFiles.SelectedIndexChanged += new System.EventHandler(this.cmbFiles_SelectedIndexChanged);
			// 
			// btnFavorites
			// 
			this.btnFavorites.Checked = true;
			this.btnFavorites.CheckState = System.Windows.Forms.CheckState.Checked;
			this.btnFavorites.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnFavorites.Image = ((System.Drawing.Image)(resources.GetObject("btnFavorites.Image")));
			this.btnFavorites.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnFavorites.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnFavorites.Name = "btnFavorites";
			this.btnFavorites.Size = new System.Drawing.Size(29, 28);
			this.btnFavorites.Click += new System.EventHandler(this.btnFavorites_Click);
			// 
			// btnRandom
			// 
			this.btnRandom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnRandom.Image = ((System.Drawing.Image)(resources.GetObject("btnRandom.Image")));
			this.btnRandom.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnRandom.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnRandom.Name = "btnRandom";
			this.btnRandom.Size = new System.Drawing.Size(29, 28);
			this.btnRandom.Click += new System.EventHandler(this.btnRandom_Click);
			// 
			// btnRandomColors
			// 
			this.btnRandomColors.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnRandomColors.Image = ((System.Drawing.Image)(resources.GetObject("btnRandomColors.Image")));
			this.btnRandomColors.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnRandomColors.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnRandomColors.Name = "btnRandomColors";
			this.btnRandomColors.Size = new System.Drawing.Size(29, 28);
			this.btnRandomColors.Click += new System.EventHandler(this.btnRandomColors_Click);
			// 
			// btnRandomImages
			// 
			this.btnRandomImages.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnRandomImages.Image = ((System.Drawing.Image)(resources.GetObject("btnRandomImages.Image")));
			this.btnRandomImages.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnRandomImages.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnRandomImages.Name = "btnRandomImages";
			this.btnRandomImages.Size = new System.Drawing.Size(29, 28);
			this.btnRandomImages.Click += new System.EventHandler(this.btnRandomImages_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnHelp.Image = ((System.Drawing.Image)(resources.GetObject("btnHelp.Image")));
			this.btnHelp.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(29, 28);
			this.btnHelp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// vScrollBar1
			// 
			this.vScrollBar1.Location = new System.Drawing.Point(619, 315);
			this.vScrollBar1.Name = "vScrollBar1";
			this.vScrollBar1.Size = new System.Drawing.Size(17, 98);
			this.vScrollBar1.TabIndex = 97;
			this.vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar1_Scroll);
			// 
			// hScrollBar1
			// 
			this.hScrollBar1.Location = new System.Drawing.Point(475, 458);
			this.hScrollBar1.Name = "hScrollBar1";
			this.hScrollBar1.Size = new System.Drawing.Size(107, 17);
			this.hScrollBar1.TabIndex = 98;
			this.hScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar1_Scroll);
			// 
			// panelScrollBar
			// 
			this.panelScrollBar.BackColor = System.Drawing.SystemColors.Control;
			this.panelScrollBar.Location = new System.Drawing.Point(619, 458);
			this.panelScrollBar.Margin = new System.Windows.Forms.Padding(4);
			this.panelScrollBar.Name = "panelScrollBar";
			this.panelScrollBar.Size = new System.Drawing.Size(23, 21);
			this.panelScrollBar.TabIndex = 99;
			// 
			// panelImg
			// 
			this.panelImg.BackColor = System.Drawing.Color.DimGray;
			this.panelImg.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelImg.Controls.Add(this.panelScrollBar);
			this.panelImg.Controls.Add(this.hScrollBar1);
			this.panelImg.Controls.Add(this.vScrollBar1);
			this.panelImg.Controls.Add(this.previewPicture);
			this.panelImg.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelImg.Location = new System.Drawing.Point(176, 31);
			this.panelImg.Margin = new System.Windows.Forms.Padding(4);
			this.panelImg.Name = "panelImg";
			this.panelImg.Size = new System.Drawing.Size(713, 544);
			this.panelImg.TabIndex = 135;
			// 
			// previewPicture
			// 
			this.previewPicture.Image = null;
			this.previewPicture.Location = new System.Drawing.Point(32, 30);
			this.previewPicture.Margin = new System.Windows.Forms.Padding(4);
			this.previewPicture.Name = "previewPicture";
			this.previewPicture.Size = new System.Drawing.Size(187, 172);
			this.previewPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Normal;
			this.previewPicture.TabIndex = 102;
			this.previewPicture.Text = "previewPicture";
			this.previewPicture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.previewPicture_MouseDown);
			this.previewPicture.MouseMove += new System.Windows.Forms.MouseEventHandler(this.previewPicture_MouseMove);
			this.previewPicture.MouseUp += new System.Windows.Forms.MouseEventHandler(this.previewPicture_MouseUp);
			// 
			// timerFavorites
			// 
			this.timerFavorites.Interval = 1000;
			this.timerFavorites.Tick += new System.EventHandler(this.timerFavorites_Tick);
			// 
			// tabControlFavorites
			// 
			this.tabControlFavorites.Controls.Add(this.tabPageFavorites);
			this.tabControlFavorites.Controls.Add(this.tabPageHistory);
			this.tabControlFavorites.Dock = System.Windows.Forms.DockStyle.Left;
			this.tabControlFavorites.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,((byte)(0)));
			this.tabControlFavorites.Location = new System.Drawing.Point(0, 31);
			this.tabControlFavorites.Margin = new System.Windows.Forms.Padding(4);
			this.tabControlFavorites.Name = "tabControlFavorites";
			this.tabControlFavorites.SelectedIndex = 0;
			this.tabControlFavorites.Size = new System.Drawing.Size(176, 544);
			this.tabControlFavorites.TabIndex = 137;
			// 
			// tabPageFavorites
			// 
			this.tabPageFavorites.Controls.Add(this.listFavorites);
			this.tabPageFavorites.Controls.Add(this.toolStripFavorites);
			this.tabPageFavorites.Location = new System.Drawing.Point(4, 29);
			this.tabPageFavorites.Margin = new System.Windows.Forms.Padding(4);
			this.tabPageFavorites.Name = "tabPageFavorites";
			this.tabPageFavorites.Padding = new System.Windows.Forms.Padding(4);
			this.tabPageFavorites.Size = new System.Drawing.Size(168, 511);
			this.tabPageFavorites.TabIndex = 0;
			this.tabPageFavorites.Text = "Favorites";
			this.tabPageFavorites.UseVisualStyleBackColor = true;
			// 
			// listFavorites
			// 
			this.listFavorites.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listFavorites.Cursor = System.Windows.Forms.Cursors.Hand;
			this.listFavorites.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listFavorites.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.listFavorites.IntegralHeight = false;
			this.listFavorites.ItemHeight = 100;
			this.listFavorites.Location = new System.Drawing.Point(4, 35);
			this.listFavorites.Margin = new System.Windows.Forms.Padding(4);
			this.listFavorites.Name = "listFavorites";
			this.listFavorites.Size = new System.Drawing.Size(160, 472);
			this.listFavorites.TabIndex = 89;
			this.listFavorites.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listFavorites_DrawItem);
			this.listFavorites.SelectedIndexChanged += new System.EventHandler(this.listFavorites_SelectedIndexChanged);
			// 
			// toolStripFavorites
			// 
			this.toolStripFavorites.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripFavorites.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.toolStripFavorites.Items.AddRange(new ToolStripItem[]
				{
					this.btnAddToFavorites,
					this.btnDeleteFavorite,
					this.btnDeleteAllFavorites,
					this.btnDownloadFavorites
				});
			this.toolStripFavorites.Location = new System.Drawing.Point(4, 4);
			this.toolStripFavorites.Name = "toolStripFavorites";
			this.toolStripFavorites.Size = new System.Drawing.Size(160, 31);
			this.toolStripFavorites.TabIndex = 90;
			this.toolStripFavorites.Text = "toolStrip1";
			// 
			// btnAddToFavorites
			// 
			this.btnAddToFavorites.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnAddToFavorites.Image = ((System.Drawing.Image)(resources.GetObject("btnAddToFavorites.Image")));
			this.btnAddToFavorites.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnAddToFavorites.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnAddToFavorites.Name = "btnAddToFavorites";
			this.btnAddToFavorites.Size = new System.Drawing.Size(29, 28);
			this.btnAddToFavorites.Click += new System.EventHandler(this.btnAddToFavorites_Click);
			// 
			// btnDeleteFavorite
			// 
			this.btnDeleteFavorite.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnDeleteFavorite.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteFavorite.Image")));
			this.btnDeleteFavorite.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnDeleteFavorite.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnDeleteFavorite.Name = "btnDeleteFavorite";
			this.btnDeleteFavorite.Size = new System.Drawing.Size(29, 28);
			this.btnDeleteFavorite.Click += new System.EventHandler(this.btnDeleteFavorite_Click);
			// 
			// btnDeleteAllFavorites
			// 
			this.btnDeleteAllFavorites.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnDeleteAllFavorites.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteAllFavorites.Image")));
			this.btnDeleteAllFavorites.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnDeleteAllFavorites.Name = "btnDeleteAllFavorites";
			this.btnDeleteAllFavorites.Size = new System.Drawing.Size(29, 28);
			this.btnDeleteAllFavorites.Click += new System.EventHandler(this.btnDeleteAllFavorites_Click);
			// 
			// btnDownloadFavorites
			// 
			this.btnDownloadFavorites.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnDownloadFavorites.Image = ((System.Drawing.Image)(resources.GetObject("btnDownloadFavorites.Image")));
			this.btnDownloadFavorites.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnDownloadFavorites.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnDownloadFavorites.Name = "btnDownloadFavorites";
			this.btnDownloadFavorites.Size = new System.Drawing.Size(29, 28);
			this.btnDownloadFavorites.Click += new System.EventHandler(this.btnDownloadFavorites_Click);
			// 
			// tabPageHistory
			// 
			this.tabPageHistory.Controls.Add(this.listHistory);
			this.tabPageHistory.Location = new System.Drawing.Point(4, 29);
			this.tabPageHistory.Margin = new System.Windows.Forms.Padding(4);
			this.tabPageHistory.Name = "tabPageHistory";
			this.tabPageHistory.Size = new System.Drawing.Size(168, 511);
			this.tabPageHistory.TabIndex = 1;
			this.tabPageHistory.Text = "History";
			this.tabPageHistory.UseVisualStyleBackColor = true;
			// 
			// listHistory
			// 
			this.listHistory.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listHistory.Cursor = System.Windows.Forms.Cursors.Hand;
			this.listHistory.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listHistory.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.listHistory.IntegralHeight = false;
			this.listHistory.ItemHeight = 100;
			this.listHistory.Location = new System.Drawing.Point(0, 0);
			this.listHistory.Margin = new System.Windows.Forms.Padding(4);
			this.listHistory.Name = "listHistory";
			this.listHistory.Size = new System.Drawing.Size(168, 511);
			this.listHistory.TabIndex = 89;
			this.listHistory.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listHistory_DrawItem);
			this.listHistory.SelectedIndexChanged += new System.EventHandler(this.listHistory_SelectedIndexChanged);
			// 
			// Preview
			// 
			this.Controls.Add(this.panelImg);
			this.Controls.Add(this.tabControlFavorites);
			this.Controls.Add(this.toolStripMain);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "Preview";
			this.Size = new System.Drawing.Size(889, 575);
			this.Load += new System.EventHandler(this.Preview_Load);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.Preview_Layout);
			this.Resize += new System.EventHandler(this.Preview_Resize);
			this.toolStripMain.ResumeLayout( false);
			this.toolStripMain.PerformLayout();
			this.panelImg.ResumeLayout(false);
			this.tabControlFavorites.ResumeLayout(false);
			this.tabPageFavorites.ResumeLayout(false);
			this.tabPageFavorites.PerformLayout();
			this.toolStripFavorites.ResumeLayout(false);
			this.toolStripFavorites.PerformLayout();
			this.tabPageHistory.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.ToolStrip toolStripMain;
		private System.Windows.Forms.ToolStripButton btnOpen;
		private System.Windows.Forms.ToolStripButton btnSave;
		private System.Windows.Forms.ToolStripSeparator seperatorOpenSave;
		private System.Windows.Forms.ToolStripButton btnReload;
		private System.Windows.Forms.ToolStripSeparator seperatorReload;
		private System.Windows.Forms.ToolStripButton btnActualSize;
		private System.Windows.Forms.ToolStripButton btnFitToWindow;
		private System.Windows.Forms.ToolStripButton btnRandom;
		private System.Windows.Forms.ToolStripButton btnHelp;
		private System.Windows.Forms.ToolStripComboBox cmbFiles;
		public PreviewPicture previewPicture;
		private System.Windows.Forms.VScrollBar vScrollBar1;
		private System.Windows.Forms.HScrollBar hScrollBar1;
		private System.Windows.Forms.Panel panelScrollBar;
		private System.Windows.Forms.Panel panelImg;
		private System.Windows.Forms.ToolStripButton btnFavorites;
		private System.Windows.Forms.Timer timerFavorites;
		private System.Windows.Forms.TabControl tabControlFavorites;
		private System.Windows.Forms.TabPage tabPageFavorites;
		private System.Windows.Forms.ListBox listFavorites;
		private System.Windows.Forms.ToolStrip toolStripFavorites;
		private System.Windows.Forms.ToolStripButton btnDeleteFavorite;
		private System.Windows.Forms.ToolStripButton btnDeleteAllFavorites;
		private System.Windows.Forms.ToolStripButton btnDownloadFavorites;
		private System.Windows.Forms.ToolStripButton btnUndo;
		private System.Windows.Forms.ToolStripButton btnRedo;
		private System.Windows.Forms.TabPage tabPageHistory;
		private System.Windows.Forms.ListBox listHistory;
		private System.Windows.Forms.ToolStripButton btnAddToFavorites;
		private System.Windows.Forms.ToolStripButton btnRandomColors;
		private System.Windows.Forms.ToolStripButton btnRandomImages;
	} // class Preview
}
