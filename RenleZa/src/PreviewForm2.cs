/*
 * Shows a filter preview above a fixed bottom panel of generic controls: two trackbars, three
 * checkboxes, three color swatches with screen pickers, one list and a brush control. Assigning
 * Filter has the filter's FilterInfo label, configure and show these controls, with updating set
 * so their change handlers can tell setup from user edits. Each handler forwards its control's
 * value by parameter index to the FilterInfo, together with the form, the preview and the updating
 * flag. Color picking captures the mouse, samples screen pixels through GDI and writes the result
 * into a swatch's BackColor, which then reaches the filter through the swatch's BackColorChanged
 * handler.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using AdobeColorPicker;
using global::RenleZa.Controls;

namespace RenleZa
{
	public class PreviewForm2 : Form
	{
		private StaticVariables staticVariables;
		private RandomImagesForm randomImagesForm;
		private HelpDelegate helpDelegate;
		private ColorPickerForm colorPickerForm;
		
		private Panel panel1;
		private CheckBox checkBox1;
		private Preview preview;
		private MyTrackbar trackBar2;
		private MyTrackbar trackBar1;
		private GroupBox groupBox1;
		private Button button1;
		private Label lblColor1;		
		private ButtonPick btnPick2;
		private Button button2;
		private ButtonPick btnPick1;
		private Label lblColor2;
		private BrushControl brushControl;
		private IFilter filter;
		private FilterInfo info;		
		private CheckBox checkBox2;
		private ColorPick colorPick;
		private Panel panel2;
		private CheckBox checkBox3;
		private ButtonPick btnPick3;
		private Label lblColor3;		
		private Button button3;	
		
		private Cursor cursorColorPick;
		/// <summary>
		/// Each flag marks which swatch the screen picker is filling; btnPick_Click sets one of
		/// them and PreviewForm2_MouseDown clears all three.
		/// </summary>
		private bool pickColor1, pickColor2, pickColor3;

		/// <summary>
		/// True only while the Filter setter runs; every Set*Parameter call receives it so changes
		/// raised by initialization can be told apart from user input.
		/// </summary>
		private bool updating;		
		private ComboBox cmbList1;
		private Label lblList1;
		private Button btnOKExportAsLayers;
		private Button cancelButton;
		private Button okButton;

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateDC(string strDriver, string strDevice, 
		   string strOutput, IntPtr pData);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern int GetPixel(IntPtr hdc, int x, int y);

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PreviewForm2(StaticVariables staticVariables, 
				RandomImagesForm randomImagesForm, HelpDelegate helpDelegate)
		{
			InitializeComponent();
			// Runs after InitializeComponent because the controls must exist before their tab
			// order can be sorted.
			new SortTabIndex().Sort(this);
			colorPick.BringToFront();
			Utility.SetWindowSize(this, false);

			this.staticVariables = staticVariables;
			this.randomImagesForm = randomImagesForm;
			this.helpDelegate = helpDelegate;

			// Created once and reused by every swatch click through button_Click.
			colorPickerForm = new ColorPickerForm(Color.Black, staticVariables);		
			cursorColorPick = Settings.CURSOR_COLORPICKER;
			colorPick.Visible = false;			
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.panel1 = new Panel();
			this.btnOKExportAsLayers = new Button();
			this.cancelButton = new Button();
			this.okButton = new Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.checkBox2 = new CheckBox();
			this.cmbList1 = new ComboBox();
			this.btnPick3 = new global::RenleZa.Controls.ButtonPick();
			this.lblColor3 = new Label();
			this.button3 = new System.Windows.Forms.Button();
			this.checkBox3 = new CheckBox();
			this.brushControl = new BrushControl();
			this.checkBox1 = new CheckBox();
			this.trackBar2 = new MyTrackbar();
			this.btnPick2 = new global::RenleZa.Controls.ButtonPick();
			this.lblColor2 = new Label();
			this.trackBar1 = new MyTrackbar();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.btnPick1 = new global::RenleZa.Controls.ButtonPick();
			this.lblColor1 = new Label();
			this.lblList1 = new Label();
			this.panel2 = new Panel();
			this.colorPick = new ColorPick();
			this.preview = new Preview();
			panel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.btnPick3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick1)).BeginInit();
			panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			panel1.Controls.Add(btnOKExportAsLayers);
			panel1.Controls.Add(cancelButton);
			panel1.Controls.Add(okButton);
			panel1.Controls.Add(this.groupBox1);
			panel1.Location = new Point(0, 0);
			panel1.Name = "panel1";
			panel1.Size = new Size(830, 264);
			panel1.TabIndex = 1;
			// 
			// btnOKExportAsLayers
			// 
			btnOKExportAsLayers.DialogResult = DialogResult.Yes;
			btnOKExportAsLayers.Location = new Point(320, 225);
			btnOKExportAsLayers.Name = "btnOKExportAsLayers";
			btnOKExportAsLayers.Size = new Size(200, 28);
			btnOKExportAsLayers.TabIndex = 120;
			btnOKExportAsLayers.Text = "OK + Export as Layers";
			// 
			// cancelButton
			// 
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new Point(528, 225);
			cancelButton.Name = "cancelButton";
			cancelButton.Size = new Size(100, 28);
			cancelButton.TabIndex = 119;
			cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			okButton.DialogResult = DialogResult.OK;
			okButton.Location = new Point(212, 225);
			okButton.Name = "okButton";
			okButton.Size = new Size(100, 28);
			okButton.TabIndex = 118;
			okButton.Text = "OK";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.checkBox2);
			this.groupBox1.Controls.Add(this.cmbList1);
			this.groupBox1.Controls.Add(this.btnPick3);
			this.groupBox1.Controls.Add(this.lblColor3);
			this.groupBox1.Controls.Add(this.button3);
			this.groupBox1.Controls.Add(this.checkBox3);
			this.groupBox1.Controls.Add(this.brushControl);
			this.groupBox1.Controls.Add(this.checkBox1);
			this.groupBox1.Controls.Add(this.trackBar2);
			this.groupBox1.Controls.Add(this.btnPick2);
			this.groupBox1.Controls.Add(this.lblColor2);
			this.groupBox1.Controls.Add(this.trackBar1);
			this.groupBox1.Controls.Add(this.button2);
			this.groupBox1.Controls.Add(this.button1);
			this.groupBox1.Controls.Add(this.btnPick1);
			this.groupBox1.Controls.Add(this.lblColor1);
			this.groupBox1.Controls.Add(this.lblList1);
			this.groupBox1.Location = new System.Drawing.Point(8, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(810, 211);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			// 
			// checkBox2
			// 
			this.checkBox2.Location = new System.Drawing.Point(12, 152);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(252, 23);
			this.checkBox2.TabIndex = 82;
			this.checkBox2.Text = "checkBox2";
			this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
			// 
			// cmbList1
			// 
			this.cmbList1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbList1.Location = new System.Drawing.Point(588, 148);
			this.cmbList1.Name = "cmbList1";
			this.cmbList1.Size = new System.Drawing.Size(207, 28);
			this.cmbList1.TabIndex = 154;
			this.cmbList1.SelectedIndexChanged += new System.EventHandler(this.cmbList1_SelectedIndexChanged);
			// 
			// btnPick3
			// 
			this.btnPick3.BackColor = System.Drawing.Color.Transparent;
			this.btnPick3.Location = new System.Drawing.Point(500, 88);
			this.btnPick3.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.btnPick3.Name = "btnPick3";
			this.btnPick3.Size = new System.Drawing.Size(28, 28);
			this.btnPick3.TabIndex = 86;
			this.btnPick3.Click += new System.EventHandler(this.btnPick3_Click);
			// 
			// lblColor3
			// 
			this.lblColor3.AutoSize = true;
			this.lblColor3.Location = new System.Drawing.Point(532, 92);
			this.lblColor3.Name = "lblColor3";
			this.lblColor3.Size = new System.Drawing.Size(53, 20);
			this.lblColor3.TabIndex = 85;
			this.lblColor3.Text = "Color3";
			// 
			// button3
			// 
			this.button3.BackColor = System.Drawing.Color.Black;
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button3.Location = new System.Drawing.Point(464, 88);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(28, 28);
			this.button3.TabIndex = 84;
			this.button3.UseVisualStyleBackColor = true;
			this.button3.BackColorChanged += new System.EventHandler(this.button3_BackColorChanged);
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// checkBox3
			// 
			this.checkBox3.AutoSize = true;
			this.checkBox3.Location = new System.Drawing.Point(12, 180);
			this.checkBox3.Name = "checkBox3";
			this.checkBox3.Size = new System.Drawing.Size(101, 24);
			this.checkBox3.TabIndex = 83;
			this.checkBox3.Text = "checkBox3";
			this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
			// 
			// brushControl
			// 
			this.brushControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));			
			this.brushControl.Invert = false;
			this.brushControl.Location = new System.Drawing.Point(704, 24);
			this.brushControl.Name = "brushControl";
			this.brushControl.SelectedIndex = 0;
			this.brushControl.Size = new System.Drawing.Size(100, 94);
			this.brushControl.TabIndex = 81;
			this.brushControl.ValuesChanged += new System.EventHandler(this.brushControl_ValuesChanged);
			// 
			// checkBox1
			// 
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new System.Drawing.Point(12, 124);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(101, 24);
			this.checkBox1.TabIndex = 0;
			this.checkBox1.Text = "checkBox1";
			this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// trackBar2
			// 
			this.trackBar2.BackColor = System.Drawing.SystemColors.Control;
			this.trackBar2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.trackBar2.GradientColor1 = System.Drawing.Color.Black;
			this.trackBar2.GradientColor2 = System.Drawing.Color.White;
			this.trackBar2.Location = new System.Drawing.Point(12, 56);
			this.trackBar2.Name = "trackBar2";
			this.trackBar2.Size = new System.Drawing.Size(684, 28);
			this.trackBar2.TabIndex = 10;
			this.trackBar2.ValueChanged += new System.EventHandler(this.trackBar2_ValueChanged);
			this.trackBar2.SliderMouseUp += new System.EventHandler(this.trackBar2_SliderMouseUp);
			// 
			// btnPick2
			// 
			this.btnPick2.BackColor = System.Drawing.Color.Transparent;
			this.btnPick2.Location = new System.Drawing.Point(284, 88);
			this.btnPick2.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.btnPick2.Name = "btnPick2";
			this.btnPick2.Size = new System.Drawing.Size(28, 28);
			this.btnPick2.TabIndex = 71;
			this.btnPick2.Click += new System.EventHandler(this.btnPick2_Click);
			// 
			// lblColor2
			// 
			this.lblColor2.AutoSize = true;
			this.lblColor2.Location = new System.Drawing.Point(316, 92);
			this.lblColor2.Name = "lblColor2";
			this.lblColor2.Size = new System.Drawing.Size(53, 20);
			this.lblColor2.TabIndex = 70;
			this.lblColor2.Text = "Color2";
			// 
			// trackBar1
			// 
			this.trackBar1.BackColor = System.Drawing.SystemColors.Control;
			this.trackBar1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.trackBar1.GradientColor1 = System.Drawing.Color.Black;
			this.trackBar1.GradientColor2 = System.Drawing.Color.White;
			this.trackBar1.Location = new System.Drawing.Point(12, 24);
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(684, 28);
			this.trackBar1.TabIndex = 1;
			this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
			this.trackBar1.SliderMouseUp += new System.EventHandler(this.trackBar1_SliderMouseUp);
			// 
			// button2
			// 
			this.button2.BackColor = System.Drawing.Color.Black;
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button2.Location = new System.Drawing.Point(248, 88);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(28, 28);
			this.button2.TabIndex = 69;
			this.button2.UseVisualStyleBackColor = true;
			this.button2.BackColorChanged += new System.EventHandler(this.button2_BackColorChanged);
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.Color.Black;
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button1.Location = new System.Drawing.Point(12, 88);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(28, 28);
			this.button1.TabIndex = 66;
			this.button1.UseVisualStyleBackColor = true;
			this.button1.BackColorChanged += new System.EventHandler(this.button1_BackColorChanged);
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// btnPick1
			// 
			this.btnPick1.BackColor = System.Drawing.Color.Transparent;
			this.btnPick1.Location = new System.Drawing.Point(48, 88);
			this.btnPick1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.btnPick1.Name = "btnPick1";
			this.btnPick1.Size = new System.Drawing.Size(28, 28);
			this.btnPick1.TabIndex = 68;
			this.btnPick1.Click += new System.EventHandler(this.btnPick1_Click);
			// 
			// lblColor1
			// 
			this.lblColor1.AutoSize = true;
			this.lblColor1.Location = new System.Drawing.Point(80, 92);
			this.lblColor1.Name = "lblColor1";
			this.lblColor1.Size = new System.Drawing.Size(53, 20);
			this.lblColor1.TabIndex = 67;
			this.lblColor1.Text = "Color1";
			// 
			// lblList1
			// 
			this.lblList1.Location = new System.Drawing.Point(276, 152);
			this.lblList1.Name = "lblList1";
			this.lblList1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.lblList1.Size = new System.Drawing.Size(307, 22);
			this.lblList1.TabIndex = 153;
			this.lblList1.Text = "lblList1";
			// 
			// panel2
			// 
			panel2.Controls.Add(panel1);
			panel2.Dock = DockStyle.Bottom;
			panel2.Location = new Point(0, 342);
			panel2.Name = "panel2";
			panel2.Size = new Size(840, 264);
			panel2.TabIndex = 7;
			// 
			// colorPick
			// 
			this.colorPick.BackColor = System.Drawing.SystemColors.Control;
			this.colorPick.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.colorPick.color = 0;
			this.colorPick.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.colorPick.Location = new System.Drawing.Point(256, 144);
			this.colorPick.Name = "colorPick";
			this.colorPick.Size = new System.Drawing.Size(292, 82);
			this.colorPick.TabIndex = 6;
			this.colorPick.Visible = false;
			// 
			// preview
			// 
			this.preview.Cursor = System.Windows.Forms.Cursors.Default;
			this.preview.Dock = DockStyle.Fill;
			this.preview.Filter = null;
			this.preview.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.preview.Image = null;
			this.preview.Location = new System.Drawing.Point(0, 0);
			this.preview.Name = "preview";
			this.preview.Size = new System.Drawing.Size(840, 342);
			this.preview.TabIndex = 2;
			this.preview.RefreshControls += new RefreshControlsEventHandler(this.preview_RefreshControls);
			this.preview.Help += new System.EventHandler(this.preview_Help);
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			// 
			// PreviewForm2
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 20);
			this.ClientSize = new System.Drawing.Size(840, 606);
			this.Controls.Add(this.colorPick);
			this.Controls.Add(this.preview);
			this.Controls.Add(panel2);
			this.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.Name = "PreviewForm2";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "PreviewForm2";
			this.Load += new System.EventHandler(this.PreviewForm2_Load);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PreviewForm2_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PreviewForm2_MouseMove);
			this.Resize += new System.EventHandler(this.PreviewForm2_Resize);
			panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.btnPick3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick1)).EndInit();
			panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
        #endregion

		private void PreviewForm2_Resize(object sender, EventArgs e)
		{
			ResizeForm();
		}

		/// <summary>
		/// Write-only; the bitmap is handed to the preview control and is not kept here.
		/// </summary>
		public Bitmap Image
		{
			set
			{
				preview.Image = value;
			}
		}

		public IFilter Filter
		{
			get
			{
				// After the setter has run this is the same object as the filter field.
				return preview.Filter;
			}
			set
			{
				filter = value;
				// The FilterInfo is fetched first because every Init call below and every change
				// handler goes through it.
				info = filter.GetFilterInfo();
				updating = true;
				int language = staticVariables.language;

				preview.Filter = filter;
				// Runs after preview.Filter is assigned so the preview initializes with the new
				// filter.
				preview.Init(staticVariables, randomImagesForm, true);
				
				brushControl.Language = language;
				brushControl.SelectedIndex = filter.GetBrushIndex();
				brushControl.Invert = filter.GetBrushInvert();

				this.cancelButton.Text = LP.Text(language, LanguageItem.Cancel);
				this.Text = filter.Name(language);
				
				// Each Init call receives a parameter index and its controls; any change events
				// they raise arrive while updating is still true.
				info.InitBrushControl(brushControl);
				info.InitExportButton(panel1, okButton, cancelButton,
					btnOKExportAsLayers, language, staticVariables.isCollage);
				info.InitIntParameter(1, language, trackBar1);
				info.InitIntParameter(2, language, trackBar2);
				info.InitBoolParameter(1, language, checkBox1);
				info.InitBoolParameter(2, language, checkBox2);
				info.InitBoolParameter(3, language, checkBox3);
				info.InitColorParameter(1, language, lblColor1, button1, btnPick1);
				info.InitColorParameter(2, language, lblColor2, button2, btnPick2);
				info.InitColorParameter(3, language, lblColor3, button3, btnPick3);
				info.InitListParameter(1, language, lblList1, cmbList1);

				// Cleared only at the end, so from here on control changes count as user edits.
				updating = false;
			}
		}

		private void ResizeForm()
		{
			// Layout is skipped while minimized and redone on the next resize.
			if (this.WindowState == FormWindowState.Minimized)
			{
				return;
			}
			panel2.Height = panel1.Height;
			// Centers panel1 horizontally; with panel2 840 wide and panel1 830 wide, panel1 lands
			// at x = 5.
			panel1.Location = new Point((panel2.Width - panel1.Width) / 2, 0);
		}

		private void PreviewForm2_Load(object sender, EventArgs e)
		{
			ResizeForm();
		}

		private void preview_RefreshForm(object sender, EventArgs e)
		{
			this.Refresh();
		}

		private void checkBox1_CheckedChanged(object sender, EventArgs e)
		{
			info.SetBoolParameter(this, preview, updating, 1, checkBox1.Checked);
		}

		private void checkBox2_CheckedChanged(object sender, EventArgs e)
		{
			info.SetBoolParameter(this, preview, updating, 2, checkBox2.Checked);
		}

		private void checkBox3_CheckedChanged(object sender, EventArgs e)
		{
			info.SetBoolParameter(this, preview, updating, 3, checkBox3.Checked);
		}

		private void trackBar1_ValueChanged(object sender, EventArgs e)
		{
			// The last argument is true while the value is changing and false in the mouse-up
			// handler, so the FilterInfo can tell a drag in progress from its release.
			info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, true);
		}

		private void trackBar1_SliderMouseUp(object sender, EventArgs e)
		{
			info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, false);
		}

		private void trackBar2_ValueChanged(object sender, EventArgs e)
		{
			info.SetIntParameter(this, preview, updating, 2, trackBar2.Value, true);
		}

		private void trackBar2_SliderMouseUp(object sender, EventArgs e)
		{
			info.SetIntParameter(this, preview, updating, 2, trackBar2.Value, false);
		}

		private void button1_BackColorChanged(object sender, EventArgs e)
		{
			// Reached both by the color dialog from button_Click and by the screen picker in
			// PreviewForm2_MouseDown, since both only set BackColor.
			info.SetColorParameter(this, preview, updating, 1, button1.BackColor);
		}

		private void button2_BackColorChanged(object sender, EventArgs e)
		{
			info.SetColorParameter(this, preview, updating, 2, button2.BackColor);
		}

		private void button3_BackColorChanged(object sender, EventArgs e)
		{
			info.SetColorParameter(this, preview, updating, 3, button3.BackColor);
		}

		private void button1_Click(object sender, EventArgs e)
		{
			button_Click(button1);
		}

		private void button2_Click(object sender, EventArgs e)
		{
			button_Click(button2);
		}

		private void button3_Click(object sender, EventArgs e)
		{
			button_Click(button3);
		}

		private void button_Click(Button button)
		{
			Utility.SetColor(updating, colorPickerForm, button, staticVariables);
		}

		private void cmbList1_SelectedIndexChanged(object sender, EventArgs e)
		{
			info.SetListParameter(this, preview, updating, 1, cmbList1.SelectedIndex);
		}

		private void PreviewForm2_MouseDown(object sender, MouseEventArgs e)
		{
			// Clicks do nothing here unless a pick button has started pick mode.
			if (!pickColor1 && !pickColor2 && !pickColor3)
			{
				return;
			}
			if (e.Button == MouseButtons.Left)
			{
				try
				{
					// A display device context is created and deleted for each sample.
					IntPtr d = CreateDC("Display", null, null, IntPtr.Zero);
					Point p = this.PointToScreen(new Point(e.X, e.Y));
					int c = GetPixel(d, p.X, p.Y);
					DeleteDC(d);
					// GetPixel returns a COLORREF laid out as 0x00BBGGRR, so 0x00336699 gives red
					// 0x99, green 0x66, blue 0x33.
					Color color = Color.FromArgb(c & 0xFF, (c & 0xFF00) >> 8,
						(c & 0xFF0000) >> 16);
					if (pickColor1)
					{
						button1.BackColor = color;
					}
					else if (pickColor2)
					{
						button2.BackColor = color;
					}
					else if (pickColor3)
					{
						button3.BackColor = color;
					}
				}
				catch (Exception ex)
				{
					MyMsgBox.ErrorBoxDev(this, ex);
				}
			}
			// Any mouse button ends pick mode, but only the left button stores a color.
			pickColor1 = pickColor2 = pickColor3 = false;
			this.Capture = false;
			this.Cursor = Cursors.Default;
			colorPick.Visible = false;
		}

		private void PreviewForm2_MouseMove(object sender, MouseEventArgs e)
		{
			if (!pickColor1 && !pickColor2 && !pickColor3)
			{
				return;
			}
			try
			{
				IntPtr d = CreateDC("Display", null, null, IntPtr.Zero);
				Point p = this.PointToScreen(new Point(e.X, e.Y));
				int c = GetPixel(d, p.X, p.Y);
				DeleteDC(d);
				// The readout sits 16 pixels right of and below the pointer and flips to the other
				// side when it would overflow; with a client width of 840, a readout width of 292
				// and e.X = 600, 616 exceeds 548, so x becomes 292.
				colorPick.Location = new Point(e.X + 16 > this.ClientRectangle.Width - colorPick.Width ?
					e.X - colorPick.Width - 16 : e.X + 16,
					e.Y + 16 > this.ClientRectangle.Height - colorPick.Height ?
					e.Y - colorPick.Height - 20 : e.Y + 16);
				// The raw COLORREF value is passed unconverted.
				colorPick.color = c;
				colorPick.Visible = true;
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void btnPick1_Click(object sender, EventArgs e)
		{
			btnPick_Click(pickColor1, 1);
		}

		private void btnPick2_Click(object sender, EventArgs e)
		{
			btnPick_Click(pickColor2, 2);
		}

		private void btnPick3_Click(object sender, EventArgs e)
		{
			btnPick_Click(pickColor3, 3);
		}

		/// <summary>
		/// Receives the current flag for its index; if that swatch is already in pick mode nothing
		/// changes.
		/// </summary>
		private void btnPick_Click(bool pickColor, int index)
		{
			if (!pickColor)
			{
				if (index == 1)
				{
					pickColor1 = true;
				}
				else if (index == 2)
				{
					pickColor2 = true;
				}
				else if (index == 3)
				{
					pickColor3 = true;
				}
				// Capturing the mouse routes move and down events to this form even while the
				// pointer is over the preview or the panels.
				this.Capture = true;
				this.Cursor = cursorColorPick;
			}
		}

		private void brushControl_ValuesChanged(object sender, EventArgs e)
		{
			this.Refresh();
			// Brush settings are written into the filter held by the preview, then the preview
			// recomputes its image.
			this.Filter.SetBrushIndex(brushControl.SelectedIndex);
			this.Filter.SetBrushInvert(brushControl.Invert);
			preview.RefreshFilter();
		}

		private void preview_Help(object sender, EventArgs e)
		{
			if (helpDelegate != null)
			{
				// The effect type is reported only when a help delegate was supplied.
				helpDelegate(filter.GetEffectType());
			}
		}

		private void preview_RefreshControls(object sender, RefreshControlsEventArgs e)
		{
			// Reassigning the property reruns the whole setter, so every control is set up again
			// from the filter's current state.
			Filter = Filter;
		}
	}
}
