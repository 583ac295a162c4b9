/*
 * Shows a filtered image preview and ties the filter's parameters to six sliders, two check boxes,
 * three color buttons and a brush selector. Assigning Filter gets a FilterInfo from the filter,
 * which labels and sets up each control. Each control's change handler then passes the new value,
 * the preview and the updating flag back through that same FilterInfo. A color can also be sampled
 * from the screen: a pick button sets a flag and captures the mouse, mouse moves show a floating
 * swatch, and the next click reads the display pixel through GDI and stores it in the matching
 * color button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RenleZa {
	public class PreviewForm6: Form {
		private StaticVariables staticVariables;
		private RandomImagesForm randomImagesForm;
		private HelpDelegate helpDelegate;
		private AdobeColorPicker.ColorPickerForm colorPickerForm;

		private IFilter filter;
		private FilterInfo info;

		private Cursor cursorColorPick;
		/// <summary>
		/// Pick-mode flags, one per color button; btnPick_Click sets one and every mouse down
		/// clears all three.
		/// </summary>
		private bool pickColor1 = false;
		private bool pickColor2 = false;
		private bool pickColor3 = false;
		/// <summary>
		/// True only while the Filter setter is initializing controls, so the change events raised
		/// during setup carry that state into the FilterInfo and Utility calls.
		/// </summary>
		private bool updating = false;

		/// <summary>
		/// Creates a device context for the whole display so GetPixel can read any screen point,
		/// including points outside this form; each use is paired with DeleteDC.
		/// </summary>
		[DllImport("gdi32.dll")]
		public extern static IntPtr CreateDC(string strDriver,string strDevice,string strOutput,IntPtr pData);

		[DllImport("gdi32.dll")]
		public extern static bool DeleteDC(IntPtr hdc);

		/// <summary>
		/// Returns a COLORREF with red in the low byte, green in the next and blue in the third
		/// byte.
		/// </summary>
		[DllImport("gdi32.dll")]
		public extern static int GetPixel(IntPtr hdc,int x, int y);

		#region Windows Forms Designer generated code

		private System.Windows.Forms.Panel panel1;
		private Preview preview;
		private RenleZa.Controls.ColorPick colorPick;
		private System.Windows.Forms.Panel panel2;
		private GroupBox groupBox1;
		private Button button3;
		private RenleZa.Controls.ButtonPick btnPick3;
		private RenleZa.Controls.BrushControl brushControl;
		private Label lblColor3;
		private CheckBox checkBox2;
		private CheckBox checkBox1;
		private Label lblColor2;
		private RenleZa.Controls.ButtonPick btnPick2;
		private Button button2;
		private MyTrackbar trackBar3;
		private Label lblColor1;
		private MyTrackbar trackBar2;
		private MyTrackbar trackBar1;
		private RenleZa.Controls.ButtonPick btnPick1;
		private Button button1;
		private MyTrackbar trackBar4;
		private MyTrackbar trackBar5;
		private MyTrackbar trackBar6;	
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
	    private DateTime dateTime = DateTime.Now;

		#endregion

		/// <summary>
		/// colorPick is brought to front so the floating swatch draws above the preview and panels;
		/// one color dialog, starting at black, is shared by all three color buttons.
		/// </summary>
		public PreviewForm6(StaticVariables staticVariables, RandomImagesForm randomImagesForm, HelpDelegate helpDelegate) {
			InitializeComponent();
			new SortTabIndex().Sort(this);
			
			colorPick.BringToFront();
			Utility.SetWindowSize(this, false);

			this.staticVariables = staticVariables;
			this.randomImagesForm = randomImagesForm;
			this.helpDelegate = helpDelegate;
			colorPickerForm = new AdobeColorPicker.ColorPickerForm(Color.Black, staticVariables);
			cursorColorPick = Settings.CURSOR_COLORPICKER;
			colorPick.Visible = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			this.panel1 = new System.Windows.Forms.Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.trackBar6 = new RenleZa.MyTrackbar();
			this.trackBar5 = new RenleZa.MyTrackbar();
			this.trackBar4 = new RenleZa.MyTrackbar();
			this.button3 = new System.Windows.Forms.Button();
			this.btnPick3 = new RenleZa.Controls.ButtonPick();
			this.brushControl = new RenleZa.Controls.BrushControl();
			this.lblColor3 = new System.Windows.Forms.Label();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.lblColor2 = new System.Windows.Forms.Label();
			this.btnPick2 = new RenleZa.Controls.ButtonPick();
			this.button2 = new System.Windows.Forms.Button();
			this.trackBar3 = new RenleZa.MyTrackbar();
			this.lblColor1 = new System.Windows.Forms.Label();
			this.trackBar2 = new RenleZa.MyTrackbar();
			this.trackBar1 = new RenleZa.MyTrackbar();
			this.btnPick1 = new RenleZa.Controls.ButtonPick();
			this.button1 = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.colorPick = new RenleZa.Controls.ColorPick();
			this.preview = new RenleZa.Preview();
			this.panel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.btnPick3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick1)).BeginInit();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.cancelButton);
			this.panel1.Controls.Add(this.okButton);
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(830, 337);
			this.panel1.TabIndex = 1;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(420, 300);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(100, 28);
			this.cancelButton.TabIndex = 126;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(312, 300);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(100, 28);
			this.okButton.TabIndex = 125;
			this.okButton.Text = "OK";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.trackBar6);
			this.groupBox1.Controls.Add(this.trackBar5);
			this.groupBox1.Controls.Add(this.trackBar4);
			this.groupBox1.Controls.Add(this.button3);
			this.groupBox1.Controls.Add(this.btnPick3);
			this.groupBox1.Controls.Add(this.brushControl);
			this.groupBox1.Controls.Add(this.lblColor3);
			this.groupBox1.Controls.Add(this.checkBox2);
			this.groupBox1.Controls.Add(this.checkBox1);
			this.groupBox1.Controls.Add(this.lblColor2);
			this.groupBox1.Controls.Add(this.btnPick2);
			this.groupBox1.Controls.Add(this.button2);
			this.groupBox1.Controls.Add(this.trackBar3);
			this.groupBox1.Controls.Add(this.lblColor1);
			this.groupBox1.Controls.Add(this.trackBar2);
			this.groupBox1.Controls.Add(this.trackBar1);
			this.groupBox1.Controls.Add(this.btnPick1);
			this.groupBox1.Controls.Add(this.button1);
			this.groupBox1.Location = new System.Drawing.Point(10, 5);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(811, 286);
			this.groupBox1.TabIndex = 17;
			this.groupBox1.TabStop = false;
			// 
			// trackBar6
			// 
			this.trackBar6.BackColor = System.Drawing.SystemColors.Control;
			this.trackBar6.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.trackBar6.GradientColor1 = System.Drawing.Color.Black;
			this.trackBar6.GradientColor2 = System.Drawing.Color.White;
			this.trackBar6.Location = new System.Drawing.Point(12, 180);
			this.trackBar6.Name = "trackBar6";
			this.trackBar6.Size = new System.Drawing.Size(684, 28);
			this.trackBar6.TabIndex = 99;
			this.trackBar6.ValueChanged += new System.EventHandler(this.trackBar6_ValueChanged);
			this.trackBar6.SliderMouseUp += new System.EventHandler(this.trackBar6_SliderMouseUp);
			// 
			// trackBar5
			// 
			this.trackBar5.BackColor = System.Drawing.SystemColors.Control;
			this.trackBar5.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.trackBar5.GradientColor1 = System.Drawing.Color.Black;
			this.trackBar5.GradientColor2 = System.Drawing.Color.White;
			this.trackBar5.Location = new System.Drawing.Point(12, 148);
			this.trackBar5.Name = "trackBar5";
			this.trackBar5.Size = new System.Drawing.Size(684, 28);
			this.trackBar5.TabIndex = 98;
			this.trackBar5.ValueChanged += new System.EventHandler(this.trackBar5_ValueChanged);
			this.trackBar5.SliderMouseUp += new System.EventHandler(this.trackBar5_SliderMouseUp);
			// 
			// trackBar4
			// 
			this.trackBar4.BackColor = System.Drawing.SystemColors.Control;
			this.trackBar4.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.trackBar4.GradientColor1 = System.Drawing.Color.Black;
			this.trackBar4.GradientColor2 = System.Drawing.Color.White;
			this.trackBar4.Location = new System.Drawing.Point(12, 115);
			this.trackBar4.Name = "trackBar4";
			this.trackBar4.Size = new System.Drawing.Size(684, 28);
			this.trackBar4.TabIndex = 97;
			this.trackBar4.ValueChanged += new System.EventHandler(this.trackBar4_ValueChanged);
			this.trackBar4.SliderMouseUp += new System.EventHandler(this.trackBar4_SliderMouseUp);
			// 
			// button3
			// 
			this.button3.BackColor = System.Drawing.Color.White;
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button3.Location = new System.Drawing.Point(536, 249);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(28, 28);
			this.button3.TabIndex = 85;
			this.button3.UseVisualStyleBackColor = true;
			this.button3.BackColorChanged += new System.EventHandler(this.button3_BackColorChanged);
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// btnPick3
			// 
			this.btnPick3.BackColor = System.Drawing.Color.Transparent;
			this.btnPick3.Location = new System.Drawing.Point(572, 249);
			this.btnPick3.Margin = new System.Windows.Forms.Padding(4);
			this.btnPick3.Name = "btnPick3";
			this.btnPick3.Size = new System.Drawing.Size(28, 28);
			this.btnPick3.TabIndex = 87;
			this.btnPick3.Click += new System.EventHandler(this.btnPick3_Click);
			// 
			// brushControl
			// 
			this.brushControl.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.brushControl.Invert = false;
			this.brushControl.Location = new System.Drawing.Point(704, 20);
			this.brushControl.Name = "brushControl";
			this.brushControl.SelectedIndex = 0;
			this.brushControl.Size = new System.Drawing.Size(100, 97);
			this.brushControl.TabIndex = 96;
			this.brushControl.ValuesChanged += new System.EventHandler(this.brushControl_ValuesChanged);
			// 
			// lblColor3
			// 
			this.lblColor3.AutoSize = true;
			this.lblColor3.Location = new System.Drawing.Point(604, 254);
			this.lblColor3.Name = "lblColor3";
			this.lblColor3.Size = new System.Drawing.Size(53, 20);
			this.lblColor3.TabIndex = 86;
			this.lblColor3.Text = "Color3";
			// 
			// checkBox2
			// 
			this.checkBox2.AutoSize = true;
			this.checkBox2.Location = new System.Drawing.Point(276, 217);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(101, 24);
			this.checkBox2.TabIndex = 95;
			this.checkBox2.Text = "checkBox2";
			this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
			// 
			// checkBox1
			// 
			this.checkBox1.Location = new System.Drawing.Point(12, 216);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(254, 24);
			this.checkBox1.TabIndex = 94;
			this.checkBox1.Text = "checkBox1";
			this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// lblColor2
			// 
			this.lblColor2.AutoSize = true;
			this.lblColor2.Location = new System.Drawing.Point(348, 254);
			this.lblColor2.Name = "lblColor2";
			this.lblColor2.Size = new System.Drawing.Size(53, 20);
			this.lblColor2.TabIndex = 83;
			this.lblColor2.Text = "Color2";
			// 
			// btnPick2
			// 
			this.btnPick2.BackColor = System.Drawing.Color.Transparent;
			this.btnPick2.Location = new System.Drawing.Point(312, 248);
			this.btnPick2.Margin = new System.Windows.Forms.Padding(4);
			this.btnPick2.Name = "btnPick2";
			this.btnPick2.Size = new System.Drawing.Size(28, 28);
			this.btnPick2.TabIndex = 84;
			this.btnPick2.Click += new System.EventHandler(this.btnPick2_Click);
			// 
			// button2
			// 
			this.button2.BackColor = System.Drawing.Color.White;
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button2.Location = new System.Drawing.Point(276, 248);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(28, 28);
			this.button2.TabIndex = 82;
			this.button2.UseVisualStyleBackColor = true;
			this.button2.BackColorChanged += new System.EventHandler(this.button2_BackColorChanged);
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// trackBar3
			// 
			this.trackBar3.BackColor = System.Drawing.SystemColors.Control;
			this.trackBar3.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.trackBar3.GradientColor1 = System.Drawing.Color.Black;
			this.trackBar3.GradientColor2 = System.Drawing.Color.White;
			this.trackBar3.Location = new System.Drawing.Point(12, 83);
			this.trackBar3.Name = "trackBar3";
			this.trackBar3.Size = new System.Drawing.Size(684, 28);
			this.trackBar3.TabIndex = 14;
			this.trackBar3.ValueChanged += new System.EventHandler(this.trackBar3_ValueChanged);
			this.trackBar3.SliderMouseUp += new System.EventHandler(this.trackBar3_SliderMouseUp);
			// 
			// lblColor1
			// 
			this.lblColor1.AutoSize = true;
			this.lblColor1.Location = new System.Drawing.Point(80, 254);
			this.lblColor1.Name = "lblColor1";
			this.lblColor1.Size = new System.Drawing.Size(53, 20);
			this.lblColor1.TabIndex = 70;
			this.lblColor1.Text = "Color1";
			// 
			// trackBar2
			// 
			this.trackBar2.BackColor = System.Drawing.SystemColors.Control;
			this.trackBar2.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.trackBar2.GradientColor1 = System.Drawing.Color.Black;
			this.trackBar2.GradientColor2 = System.Drawing.Color.White;
			this.trackBar2.Location = new System.Drawing.Point(12, 51);
			this.trackBar2.Name = "trackBar2";
			this.trackBar2.Size = new System.Drawing.Size(684, 28);
			this.trackBar2.TabIndex = 10;
			this.trackBar2.ValueChanged += new System.EventHandler(this.trackBar2_ValueChanged);
			this.trackBar2.SliderMouseUp += new System.EventHandler(this.trackBar2_SliderMouseUp);
			// 
			// trackBar1
			// 
			this.trackBar1.BackColor = System.Drawing.SystemColors.Control;
			this.trackBar1.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.trackBar1.GradientColor1 = System.Drawing.Color.Black;
			this.trackBar1.GradientColor2 = System.Drawing.Color.White;
			this.trackBar1.Location = new System.Drawing.Point(12, 18);
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(684, 28);
			this.trackBar1.TabIndex = 1;
			this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
			this.trackBar1.SliderMouseUp += new System.EventHandler(this.trackBar1_SliderMouseUp);
			// 
			// btnPick1
			// 
			this.btnPick1.BackColor = System.Drawing.Color.Transparent;
			this.btnPick1.Location = new System.Drawing.Point(48, 248);
			this.btnPick1.Margin = new System.Windows.Forms.Padding(4);
			this.btnPick1.Name = "btnPick1";
			this.btnPick1.Size = new System.Drawing.Size(28, 28);
			this.btnPick1.TabIndex = 71;
			this.btnPick1.Click += new System.EventHandler(this.btnPick1_Click);
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.Color.White;
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button1.Location = new System.Drawing.Point(12, 248);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(28, 28);
			this.button1.TabIndex = 69;
			this.button1.UseVisualStyleBackColor = true;
			this.button1.BackColorChanged += new System.EventHandler(this.button1_BackColorChanged);
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 319);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(837, 334);
			this.panel2.TabIndex = 8;
			// 
			// colorPick
			// 
			this.colorPick.BackColor = System.Drawing.SystemColors.Control;
			this.colorPick.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.colorPick.color = 0;
			this.colorPick.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.colorPick.Location = new System.Drawing.Point(224, 128);
			this.colorPick.Name = "colorPick";
			this.colorPick.Size = new System.Drawing.Size(292, 82);
			this.colorPick.TabIndex = 6;
			this.colorPick.Visible = false;
			// 
			// preview
			// 
			this.preview.Cursor = System.Windows.Forms.Cursors.Default;
			this.preview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.preview.Filter = null;
			this.preview.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.preview.Image = null;
			this.preview.Location = new System.Drawing.Point(0, 0);
			this.preview.Name = "preview";
			this.preview.Size = new System.Drawing.Size(837, 319);
			this.preview.TabIndex = 2;
			this.preview.RefreshControls += new RefreshControlsEventHandler(this.preview_RefreshControls);
			this.preview.Help += new System.EventHandler(this.preview_Help);
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			// 
			// PreviewForm6
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 20);
			this.ClientSize = new System.Drawing.Size(837, 653);
			this.Controls.Add(this.colorPick);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.panel2);
			this.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.Name = "PreviewForm6";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "PreviewForm6";
			this.Load += new System.EventHandler(this.PreviewForm45_Load);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PreviewForm45_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PreviewForm45_MouseMove);
			this.Resize += new System.EventHandler(this.PreviewForm45_Resize);
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.btnPick3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick1)).EndInit();
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private void PreviewForm45_Resize(object sender, System.EventArgs e) {
			ResizeForm();
		}

		/// <summary>
		/// Write-only; the image is held and drawn by the preview control.
		/// </summary>
		public Bitmap Image {
			set {preview.Image = value;}
		}

		/// <summary>
		/// The getter reads back from the preview, which holds the same filter the setter stores.
		/// The setter requires a non-null filter because GetFilterInfo is called on it at once. The
		/// preview is given the filter and initialized before any control is set up. All control
		/// setup runs with updating raised and ends with it lowered.
		/// </summary>
		public IFilter Filter {
			get {return preview.Filter;}
			set {
				filter = value;
				info = filter.GetFilterInfo();
				updating = true;
				int lang = staticVariables.language;
				preview.Filter = filter;
				preview.Init(staticVariables, randomImagesForm, true);
				
				brushControl.Language = lang;
				brushControl.SelectedIndex = filter.GetBrushIndex();
				brushControl.Invert = filter.GetBrushInvert();

				cancelButton.Text = LP.Text(lang, LanguageItem.Cancel);
				Text = filter.Name(lang);
				
				info.InitBrushControl(brushControl);
				info.InitIntParameter(1, lang, trackBar1);
				info.InitIntParameter(2, lang, trackBar2);
				info.InitIntParameter(3, lang, trackBar3);
				info.InitIntParameter(4, lang, trackBar4);
				info.InitIntParameter(5, lang, trackBar5);
				info.InitIntParameter(6, lang, trackBar6);
				info.InitBoolParameter(1, lang, checkBox1);
				info.InitBoolParameter(2, lang, checkBox2);
				info.InitColorParameter(1, lang, lblColor1, button1, btnPick1);
				info.InitColorParameter(2, lang, lblColor2, button2, btnPick2);
				info.InitColorParameter(3, lang, lblColor3, button3, btnPick3);

				updating = false;
			}
		}

		private void RefreshFilter() {
			preview.RefreshFilter();
		}

		/// <summary>
		/// Centers the fixed-width parameter panel in the bottom area; with panel2 at 837 wide and
		/// panel1 at 830, panel1 sits at x = 3. Layout is skipped while the window is minimized.
		/// </summary>
		private void ResizeForm() {
			if(WindowState == FormWindowState.Minimized) return;
			panel2.Height = panel1.Height;
			panel1.Location = new Point((panel2.Width - panel1.Width) / 2, 0);
		}

		#region EventHandling

		private void PreviewForm45_Load(object sender, System.EventArgs e) {
			ResizeForm();
		}

		private void preview_RefreshForm(object sender, System.EventArgs e) {
			Refresh();
		}

		private void checkBox1_CheckedChanged(object sender, System.EventArgs e) {
			info.SetBoolParameter(this, preview, updating, 1, checkBox1.Checked);
		}

		private void checkBox2_CheckedChanged(object sender, System.EventArgs e) {
			info.SetBoolParameter(this, preview, updating, 2, checkBox2.Checked);
		}

		/// <summary>
		/// Each slider reports under its own index through two events: the final argument is true
		/// while the value changes and false when the slider is released.
		/// </summary>
		private void trackBar1_ValueChanged(object sender, System.EventArgs e) {
			info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, true);
		}

		private void trackBar1_SliderMouseUp(object sender, System.EventArgs e) {
			info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, false);
		}

		private void trackBar2_ValueChanged(object sender, System.EventArgs e) {
			info.SetIntParameter(this, preview, updating, 2, trackBar2.Value, true);
		}

		private void trackBar2_SliderMouseUp(object sender, System.EventArgs e) {
			info.SetIntParameter(this, preview, updating, 2, trackBar2.Value, false);
		}

		private void trackBar3_ValueChanged(object sender, System.EventArgs e) {
			info.SetIntParameter(this, preview, updating, 3, trackBar3.Value, true);
		}

		private void trackBar3_SliderMouseUp(object sender, System.EventArgs e) {
			info.SetIntParameter(this, preview, updating, 3, trackBar3.Value, false);
		}

		private void trackBar4_ValueChanged(object sender, EventArgs e) {
			info.SetIntParameter(this, preview, updating, 4, trackBar4.Value, true);
        }

		private void trackBar4_SliderMouseUp(object sender, EventArgs e) {
			info.SetIntParameter(this, preview, updating, 4, trackBar4.Value, false);
		}

		private void trackBar5_ValueChanged(object sender, EventArgs e) {
			info.SetIntParameter(this, preview, updating, 5, trackBar5.Value, true);
        }

		private void trackBar5_SliderMouseUp(object sender, EventArgs e) {
			info.SetIntParameter(this, preview, updating, 5, trackBar5.Value, false);
		}

		private void trackBar6_ValueChanged(object sender, EventArgs e) {
			info.SetIntParameter(this, preview, updating, 6, trackBar6.Value, true);
        }

		private void trackBar6_SliderMouseUp(object sender, EventArgs e) {
			info.SetIntParameter(this, preview, updating, 6, trackBar6.Value, false);
		}

		private void button1_Click(object sender, System.EventArgs e) {
			button_Click(button1);
		}
		
		private void button2_Click(object sender, System.EventArgs e) {
			button_Click(button2);
		}

		private void button3_Click(object sender, System.EventArgs e) {
			button_Click(button3);
		}

		/// <summary>
		/// Opens the shared color dialog for this button through Utility; a chosen color reaches
		/// the filter through the button's BackColorChanged handler, not through this method.
		/// </summary>
		private void button_Click(Button button) {
			Utility.SetColor(updating, colorPickerForm, button, staticVariables);
		}

		private void btnPick1_Click(object sender, System.EventArgs e) {
			btnPick_Click(pickColor1, 1);
		}

		private void btnPick2_Click(object sender, System.EventArgs e) {
			btnPick_Click(pickColor2, 2);
		}

		private void btnPick3_Click(object sender, System.EventArgs e) {
			btnPick_Click(pickColor3, 3);
		}

		/// <summary>
		/// The flag value is passed in by copy, so a click while that flag is already set does
		/// nothing. Capturing the mouse sends later moves and clicks to the form even when the
		/// pointer is over child controls or off the window.
		/// </summary>
		private void btnPick_Click(bool pickColor, int index) {
			if(!pickColor) {
				if(index == 1) {
					pickColor1 = true;
				} else if(index == 2) {
					pickColor2 = true;
				} else if(index == 3) {
					pickColor3 = true;
				}

				Capture = true;
				Cursor = cursorColorPick;
			}
		}

		/// <summary>
		/// BackColorChanged is the one path that carries a color into the filter, whether it came
		/// from the dialog or from a screen pick.
		/// </summary>
		private void button1_BackColorChanged(object sender, System.EventArgs e) {
			info.SetColorParameter(this, preview, updating, 1, button1.BackColor);
		}

		private void button2_BackColorChanged(object sender, System.EventArgs e) {
			info.SetColorParameter(this, preview, updating, 2, button2.BackColor);
		}

		private void button3_BackColorChanged(object sender, System.EventArgs e) {
			info.SetColorParameter(this, preview, updating, 3, button3.BackColor);
		}

		/// <summary>
		/// Ignored unless a pick is pending. Any mouse button ends pick mode, but only the left
		/// button samples a color; the flags are checked in the order 1, 2, 3.
		/// </summary>
		private void PreviewForm45_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			if(!pickColor1 && !pickColor2 && !pickColor3) {
				return;
            }

			if(e.Button == MouseButtons.Left) {
				try {
					IntPtr hdc = CreateDC("Display", null, null, IntPtr.Zero);
					Point p = PointToScreen(new Point(e.X, e.Y));
					int pixel = GetPixel(hdc, p.X, p.Y);
					DeleteDC(hdc);
					// Unpacks the COLORREF: for a pixel of 0x00336699, red is 0x99, green 0x66 and
					// blue 0x33.
					Color c = Color.FromArgb((pixel & 0x000000FF), (pixel & 0x0000FF00) >> 8,  (pixel & 0x00FF0000) >> 16);

					if(pickColor1) {
						button1.BackColor = c;
					} else if(pickColor2) {
						button2.BackColor = c;
					} else if(pickColor3) {
						button3.BackColor = c;
					}
				}
				catch(Exception err) {MyMsgBox.ErrorBoxDev(this, err);}
			}

			// Runs even when sampling threw, so pick mode, mouse capture, the cursor and the
			// swatch are always reset after a click.
			pickColor1 = pickColor2 = pickColor3 = false;
			Capture = false;
			Cursor = Cursors.Default;
			colorPick.Visible = false;
		}

		/// <summary>
		/// While a pick is pending, samples the pixel under the pointer and shows it in the swatch.
		/// </summary>
		private void PreviewForm45_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
			if(!pickColor1 && !pickColor2 && !pickColor3) {
				return;
			}

			try {
				IntPtr hdc = CreateDC("Display", null, null, IntPtr.Zero);
				Point p = PointToScreen(new Point(e.X, e.Y));
				int pixel = GetPixel(hdc, p.X, p.Y);
				DeleteDC(hdc);
				// The swatch is placed 16 px right of and below the pointer, and flips to the left
				// or above when it would cross the client edge. With a client width of 837 and a
				// swatch width of 292, a pointer at x = 600 gives 616 > 545, so the swatch goes to
				// 600 - 292 - 16 = 292.
				colorPick.Location = new Point((e.X + 16 > ClientRectangle.Width - colorPick.Width) ? e.X - colorPick.Width - 16 : e.X + 16, (e.Y + 16 > ClientRectangle.Height - colorPick.Height) ? e.Y - colorPick.Height - 20 : e.Y + 16);
				// The raw COLORREF is passed to the swatch without conversion, unlike the click
				// path.
				colorPick.color = pixel;
				colorPick.Visible = true;
			}
			catch(Exception err) {MyMsgBox.ErrorBoxDev(this, err);}
		}

		/// <summary>
		/// Opens help for the filter's effect type only when a help callback was supplied.
		/// </summary>
		private void preview_Help(object sender, System.EventArgs e) {
			if(helpDelegate != null) {
				helpDelegate(filter.GetEffectType());
			}
		}

		private void preview_RefreshControls(object sender, RefreshControlsEventArgs e) {
			// Reassigning the same filter re-runs the whole setter, reloading every control from
			// the filter's current state.
			Filter = Filter;
		}

		/// <summary>
		/// The brush choice is written straight onto the filter rather than through FilterInfo,
		/// then the preview is re-rendered.
		/// </summary>
		private void brushControl_ValuesChanged(object sender, EventArgs e) {
			Refresh();
			Filter.SetBrushIndex(brushControl.SelectedIndex);
			Filter.SetBrushInvert(brushControl.Invert);
			RefreshFilter();
		}

		#endregion
	}
}
