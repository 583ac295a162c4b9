/*
 * A WinForms dialog that shows a live preview of an image filter and lets the user tune it through
 * one slider, four check boxes, seven color swatches, one list, a text string with font, and a
 * brush control. Assigning Filter binds the filter to the Preview control and asks the filter's
 * FilterInfo to set up every control. Each control's change handler then sends its value back
 * through that FilterInfo, together with the updating flag. Colors come either from a shared
 * picker dialog or from an eyedropper mode that captures the mouse and reads screen pixels through
 * GDI. Text edits are held back by a one-second timer before being applied.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RenleZa
{
	public class PreviewForm16 : Form
	{
		/// <summary>
		/// Each pickColorN flag arms the eyedropper for color slot N. MouseDown checks the flags in
		/// order 1 to 7, writes the first armed slot and then clears them all. updating is true
		/// only while the Filter setter is configuring controls.
		/// </summary>
		private bool pickColor1 = false, pickColor2 = false, pickColor3 = false, pickColor4 = false, pickColor5 = false, pickColor6 = false, pickColor7 = false, updating;
		private AdobeColorPicker.ColorPickerForm colorPickerForm;
		private IFilter filter;
		private FilterInfo info;
		private StaticVariables staticVariables;
		private RandomImagesForm randomImagesForm;
		/// <summary>
		/// Time of the last text edit. The timer tick waits until more than 1000 ms have passed
		/// since this moment.
		/// </summary>
		private DateTime dateTime = DateTime.Now;
		private Cursor cursorColorPick;
		private HelpDelegate helpDelegate;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button cancelButton;
		private RenleZa.Controls.ColorPick colorPick;
		private Preview preview;
		private MyTrackbar trackBar1;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label lblColor5;
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.Label lblColor3;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Label lblColor4;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Label lblColor2;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Label lblColor1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.CheckBox checkBox1;
		private RenleZa.Controls.ButtonPick btnPick7;
		private System.Windows.Forms.Button button7;
		private RenleZa.Controls.ButtonPick btnPick6;
		private System.Windows.Forms.Button button6;
		private RenleZa.Controls.ButtonPick btnPick5;
		private RenleZa.Controls.ButtonPick btnPick1;
		private RenleZa.Controls.ButtonPick btnPick2;
		private RenleZa.Controls.ButtonPick btnPick4;
		private RenleZa.Controls.ButtonPick btnPick3;
		private System.Windows.Forms.CheckBox checkBox2;
		private System.Windows.Forms.Label lblList1;
		private System.Windows.Forms.Label lblColor7;
		private System.Windows.Forms.Label lblColor6;
		private RenleZa.Controls.BrushControl brushControl;
		private System.Windows.Forms.CheckBox checkBox3;
		private System.Windows.Forms.ComboBox cmbList1;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Timer timerTextBox1;
		private RenleZa.Controls.ButtonFont btnFont;
		private System.Windows.Forms.CheckBox checkBox4;
		private System.Windows.Forms.Button btnOKExportAsLayers;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// colorPick is brought to the front so the eyedropper swatch draws over the preview. A
		/// single picker dialog, starting at black, is created here and reused by every swatch
		/// button.
		/// </summary>
		public PreviewForm16(StaticVariables staticVariables, RandomImagesForm randomImagesForm, HelpDelegate helpDelegate)
		{
			InitializeComponent();
			new SortTabIndex().Sort(this);
			colorPick.BringToFront();
			Utility.SetWindowSize(this, false);
			this.staticVariables = staticVariables;
			this.randomImagesForm = randomImagesForm;
			this.helpDelegate = helpDelegate;
			colorPickerForm = new AdobeColorPicker.ColorPickerForm(Color.Black, staticVariables);
			this.cursorColorPick = Settings.CURSOR_COLORPICKER;
			colorPick.Visible = false;
		}

		/// <summary>
		/// These GDI calls read one screen pixel: a device context for the whole display is
		/// created, sampled once and deleted straight away.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateDC(string strDriver, string strDevice, string strOutput, IntPtr pData);

		[DllImport("gdi32.dll")]
		public static extern Boolean DeleteDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern Int32 GetPixel(IntPtr hdc, Int32 x, Int32 y);

		protected override void Dispose(
		  bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. panel2 is docked to the bottom and holds panel1 with the parameter
		/// controls, preview fills the remaining area, and every event handler below is wired here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnOKExportAsLayers = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.checkBox4 = new System.Windows.Forms.CheckBox();
			this.lblList1 = new System.Windows.Forms.Label();
			this.lblColor7 = new System.Windows.Forms.Label();
			this.checkBox3 = new System.Windows.Forms.CheckBox();
			this.cmbList1 = new System.Windows.Forms.ComboBox();
			this.btnPick7 = new RenleZa.Controls.ButtonPick();
			this.button7 = new System.Windows.Forms.Button();
			this.button4 = new System.Windows.Forms.Button();
			this.btnFont = new RenleZa.Controls.ButtonFont();
			this.brushControl = new RenleZa.Controls.BrushControl();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.btnPick4 = new RenleZa.Controls.ButtonPick();
			this.lblColor4 = new System.Windows.Forms.Label();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.trackBar1 = new RenleZa.MyTrackbar();
			this.btnPick6 = new RenleZa.Controls.ButtonPick();
			this.button6 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.btnPick3 = new RenleZa.Controls.ButtonPick();
			this.lblColor3 = new System.Windows.Forms.Label();
			this.lblColor5 = new System.Windows.Forms.Label();
			this.btnPick5 = new RenleZa.Controls.ButtonPick();
			this.button5 = new System.Windows.Forms.Button();
			this.lblColor2 = new System.Windows.Forms.Label();
			this.btnPick2 = new RenleZa.Controls.ButtonPick();
			this.button2 = new System.Windows.Forms.Button();
			this.lblColor1 = new System.Windows.Forms.Label();
			this.btnPick1 = new RenleZa.Controls.ButtonPick();
			this.button1 = new System.Windows.Forms.Button();
			this.lblColor6 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.timerTextBox1 = new System.Windows.Forms.Timer(this.components);
			this.colorPick = new RenleZa.Controls.ColorPick();
			this.preview = new RenleZa.Preview();
			this.panel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.btnPick7)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnFont)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick6)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick1)).BeginInit();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnOKExportAsLayers);
			this.panel1.Controls.Add(this.cancelButton);
			this.panel1.Controls.Add(this.okButton);
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(830, 212);
			this.panel1.TabIndex = 1;
			// 
			// btnOKExportAsLayers
			// 
			this.btnOKExportAsLayers.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.btnOKExportAsLayers.Location = new System.Drawing.Point(318, 173);
			this.btnOKExportAsLayers.Name = "btnOKExportAsLayers";
			this.btnOKExportAsLayers.Size = new System.Drawing.Size(200, 28);
			this.btnOKExportAsLayers.TabIndex = 123;
			this.btnOKExportAsLayers.Text = "OK + Export as Layers";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(526, 173);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(100, 28);
			this.cancelButton.TabIndex = 122;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(210, 173);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(100, 28);
			this.okButton.TabIndex = 121;
			this.okButton.Text = "OK";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.checkBox4);
			this.groupBox1.Controls.Add(this.lblList1);
			this.groupBox1.Controls.Add(this.lblColor7);
			this.groupBox1.Controls.Add(this.checkBox3);
			this.groupBox1.Controls.Add(this.cmbList1);
			this.groupBox1.Controls.Add(this.btnPick7);
			this.groupBox1.Controls.Add(this.button7);
			this.groupBox1.Controls.Add(this.button4);
			this.groupBox1.Controls.Add(this.btnFont);
			this.groupBox1.Controls.Add(this.brushControl);
			this.groupBox1.Controls.Add(this.textBox1);
			this.groupBox1.Controls.Add(this.btnPick4);
			this.groupBox1.Controls.Add(this.lblColor4);
			this.groupBox1.Controls.Add(this.checkBox2);
			this.groupBox1.Controls.Add(this.checkBox1);
			this.groupBox1.Controls.Add(this.trackBar1);
			this.groupBox1.Controls.Add(this.btnPick6);
			this.groupBox1.Controls.Add(this.button6);
			this.groupBox1.Controls.Add(this.button3);
			this.groupBox1.Controls.Add(this.btnPick3);
			this.groupBox1.Controls.Add(this.lblColor3);
			this.groupBox1.Controls.Add(this.lblColor5);
			this.groupBox1.Controls.Add(this.btnPick5);
			this.groupBox1.Controls.Add(this.button5);
			this.groupBox1.Controls.Add(this.lblColor2);
			this.groupBox1.Controls.Add(this.btnPick2);
			this.groupBox1.Controls.Add(this.button2);
			this.groupBox1.Controls.Add(this.lblColor1);
			this.groupBox1.Controls.Add(this.btnPick1);
			this.groupBox1.Controls.Add(this.button1);
			this.groupBox1.Controls.Add(this.lblColor6);
			this.groupBox1.Location = new System.Drawing.Point(8, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(816, 161);
			this.groupBox1.TabIndex = 17;
			this.groupBox1.TabStop = false;
			// 
			// checkBox4
			// 
			this.checkBox4.Location = new System.Drawing.Point(472, 88);
			this.checkBox4.Name = "checkBox4";
			this.checkBox4.Size = new System.Drawing.Size(231, 23);
			this.checkBox4.TabIndex = 151;
			this.checkBox4.Text = "checkBox4";
			this.checkBox4.CheckedChanged += new System.EventHandler(this.checkBox4_CheckedChanged);
			// 
			// lblList1
			// 
			this.lblList1.Location = new System.Drawing.Point(372, 124);
			this.lblList1.Name = "lblList1";
			this.lblList1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.lblList1.Size = new System.Drawing.Size(164, 24);
			this.lblList1.TabIndex = 149;
			this.lblList1.Text = "lblList1";
			// 
			// lblColor7
			// 
			this.lblColor7.AutoSize = true;
			this.lblColor7.Location = new System.Drawing.Point(704, 124);
			this.lblColor7.Name = "lblColor7";
			this.lblColor7.Size = new System.Drawing.Size(53, 20);
			this.lblColor7.TabIndex = 95;
			this.lblColor7.Text = "Color7";
			// 
			// checkBox3
			// 
			this.checkBox3.Location = new System.Drawing.Point(470, 55);
			this.checkBox3.Name = "checkBox3";
			this.checkBox3.Size = new System.Drawing.Size(231, 23);
			this.checkBox3.TabIndex = 97;
			this.checkBox3.Text = "checkBox3";
			this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
			// 
			// cmbList1
			// 
			this.cmbList1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbList1.Location = new System.Drawing.Point(544, 120);
			this.cmbList1.Name = "cmbList1";
			this.cmbList1.Size = new System.Drawing.Size(210, 28);
			this.cmbList1.TabIndex = 150;
			this.cmbList1.SelectedIndexChanged += new System.EventHandler(this.cmbList1_SelectedIndexChanged);
			// 
			// btnPick7
			// 
			this.btnPick7.BackColor = System.Drawing.Color.Transparent;
			this.btnPick7.Location = new System.Drawing.Point(668, 120);
			this.btnPick7.Margin = new System.Windows.Forms.Padding(4);
			this.btnPick7.Name = "btnPick7";
			this.btnPick7.Size = new System.Drawing.Size(28, 28);
			this.btnPick7.TabIndex = 96;
			this.btnPick7.Click += new System.EventHandler(this.btnPick7_Click);
			// 
			// button7
			// 
			this.button7.BackColor = System.Drawing.Color.White;
			this.button7.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button7.Location = new System.Drawing.Point(636, 120);
			this.button7.Name = "button7";
			this.button7.Size = new System.Drawing.Size(28, 28);
			this.button7.TabIndex = 94;
			this.button7.UseVisualStyleBackColor = true;
			this.button7.BackColorChanged += new System.EventHandler(this.button7_BackColorChanged);
			this.button7.Click += new System.EventHandler(this.button7_Click);
			// 
			// button4
			// 
			this.button4.BackColor = System.Drawing.Color.White;
			this.button4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button4.Location = new System.Drawing.Point(236, 120);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(28, 28);
			this.button4.TabIndex = 88;
			this.button4.UseVisualStyleBackColor = true;
			this.button4.BackColorChanged += new System.EventHandler(this.button4_BackColorChanged);
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// btnFont
			// 
			this.btnFont.BackColor = System.Drawing.Color.Transparent;
			this.btnFont.Location = new System.Drawing.Point(722, 119);
			this.btnFont.Name = "btnFont";
			this.btnFont.Size = new System.Drawing.Size(28, 28);
			this.btnFont.TabIndex = 152;
			this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
			// 
			// brushControl
			// 
			this.brushControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.brushControl.Invert = false;
			this.brushControl.Location = new System.Drawing.Point(708, 20);
			this.brushControl.Name = "brushControl";
			this.brushControl.SelectedIndex = 0;
			this.brushControl.Size = new System.Drawing.Size(100, 94);
			this.brushControl.TabIndex = 96;
			this.brushControl.ValuesChanged += new System.EventHandler(this.brushControl_ValuesChanged);
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(472, 120);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(245, 27);
			this.textBox1.TabIndex = 98;
			this.textBox1.Text = "Your Text";
			this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
			// 
			// btnPick4
			// 
			this.btnPick4.BackColor = System.Drawing.Color.Transparent;
			this.btnPick4.Location = new System.Drawing.Point(272, 120);
			this.btnPick4.Name = "btnPick4";
			this.btnPick4.Size = new System.Drawing.Size(28, 28);
			this.btnPick4.TabIndex = 152;
			this.btnPick4.Click += new System.EventHandler(this.btnPick4_Click);
			// 
			// lblColor4
			// 
			this.lblColor4.AutoSize = true;
			this.lblColor4.Location = new System.Drawing.Point(305, 124);
			this.lblColor4.Name = "lblColor4";
			this.lblColor4.Size = new System.Drawing.Size(53, 20);
			this.lblColor4.TabIndex = 89;
			this.lblColor4.Text = "Color4";
			// 
			// checkBox2
			// 
			this.checkBox2.Location = new System.Drawing.Point(236, 55);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(226, 23);
			this.checkBox2.TabIndex = 95;
			this.checkBox2.Text = "checkBox2";
			this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
			// 
			// checkBox1
			// 
			this.checkBox1.Location = new System.Drawing.Point(8, 55);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(220, 23);
			this.checkBox1.TabIndex = 94;
			this.checkBox1.Text = "checkBox1";
			this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// trackBar1
			// 
			this.trackBar1.BackColor = System.Drawing.SystemColors.Control;
			this.trackBar1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.trackBar1.GradientColor1 = System.Drawing.Color.Black;
			this.trackBar1.GradientColor2 = System.Drawing.Color.White;
			this.trackBar1.Location = new System.Drawing.Point(12, 18);
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(684, 28);
			this.trackBar1.TabIndex = 1;
			this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
			this.trackBar1.SliderMouseUp += new System.EventHandler(this.trackBar1_SliderMouseUp);
			// 
			// btnPick6
			// 
			this.btnPick6.BackColor = System.Drawing.Color.Transparent;
			this.btnPick6.Location = new System.Drawing.Point(500, 120);
			this.btnPick6.Margin = new System.Windows.Forms.Padding(4);
			this.btnPick6.Name = "btnPick6";
			this.btnPick6.Size = new System.Drawing.Size(28, 28);
			this.btnPick6.TabIndex = 148;
			this.btnPick6.Click += new System.EventHandler(this.btnPick6_Click);
			// 
			// button6
			// 
			this.button6.BackColor = System.Drawing.Color.White;
			this.button6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button6.Location = new System.Drawing.Point(468, 120);
			this.button6.Name = "button6";
			this.button6.Size = new System.Drawing.Size(28, 28);
			this.button6.TabIndex = 146;
			this.button6.UseVisualStyleBackColor = true;
			this.button6.BackColorChanged += new System.EventHandler(this.button6_BackColorChanged);
			this.button6.Click += new System.EventHandler(this.button6_Click);
			// 
			// button3
			// 
			this.button3.BackColor = System.Drawing.Color.White;
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button3.Location = new System.Drawing.Point(236, 84);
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
			this.btnPick3.Location = new System.Drawing.Point(272, 84);
			this.btnPick3.Name = "btnPick3";
			this.btnPick3.Size = new System.Drawing.Size(28, 28);
			this.btnPick3.TabIndex = 153;
			this.btnPick3.Click += new System.EventHandler(this.btnPick3_Click);
			// 
			// lblColor3
			// 
			this.lblColor3.AutoSize = true;
			this.lblColor3.Location = new System.Drawing.Point(305, 88);
			this.lblColor3.Name = "lblColor3";
			this.lblColor3.Size = new System.Drawing.Size(53, 20);
			this.lblColor3.TabIndex = 86;
			this.lblColor3.Text = "Color3";
			// 
			// lblColor5
			// 
			this.lblColor5.AutoSize = true;
			this.lblColor5.Location = new System.Drawing.Point(536, 88);
			this.lblColor5.Name = "lblColor5";
			this.lblColor5.Size = new System.Drawing.Size(53, 20);
			this.lblColor5.TabIndex = 92;
			this.lblColor5.Text = "Color5";
			// 
			// btnPick5
			// 
			this.btnPick5.BackColor = System.Drawing.Color.Transparent;
			this.btnPick5.Location = new System.Drawing.Point(500, 84);
			this.btnPick5.Margin = new System.Windows.Forms.Padding(4);
			this.btnPick5.Name = "btnPick5";
			this.btnPick5.Size = new System.Drawing.Size(28, 28);
			this.btnPick5.TabIndex = 93;
			this.btnPick5.Click += new System.EventHandler(this.btnPick5_Click);
			// 
			// button5
			// 
			this.button5.BackColor = System.Drawing.Color.White;
			this.button5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button5.Location = new System.Drawing.Point(468, 84);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(28, 28);
			this.button5.TabIndex = 91;
			this.button5.UseVisualStyleBackColor = true;
			this.button5.BackColorChanged += new System.EventHandler(this.button5_BackColorChanged);
			this.button5.Click += new System.EventHandler(this.button5_Click);
			// 
			// lblColor2
			// 
			this.lblColor2.AutoSize = true;
			this.lblColor2.Location = new System.Drawing.Point(80, 124);
			this.lblColor2.Name = "lblColor2";
			this.lblColor2.Size = new System.Drawing.Size(53, 20);
			this.lblColor2.TabIndex = 83;
			this.lblColor2.Text = "Color2";
			// 
			// btnPick2
			// 
			this.btnPick2.BackColor = System.Drawing.Color.Transparent;
			this.btnPick2.Location = new System.Drawing.Point(44, 120);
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
			this.button2.Location = new System.Drawing.Point(8, 120);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(28, 28);
			this.button2.TabIndex = 82;
			this.button2.UseVisualStyleBackColor = true;
			this.button2.BackColorChanged += new System.EventHandler(this.button2_BackColorChanged);
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// lblColor1
			// 
			this.lblColor1.AutoSize = true;
			this.lblColor1.Location = new System.Drawing.Point(80, 88);
			this.lblColor1.Name = "lblColor1";
			this.lblColor1.Size = new System.Drawing.Size(53, 20);
			this.lblColor1.TabIndex = 70;
			this.lblColor1.Text = "Color1";
			// 
			// btnPick1
			// 
			this.btnPick1.BackColor = System.Drawing.Color.Transparent;
			this.btnPick1.Location = new System.Drawing.Point(44, 84);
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
			this.button1.Location = new System.Drawing.Point(8, 84);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(28, 28);
			this.button1.TabIndex = 69;
			this.button1.UseVisualStyleBackColor = true;
			this.button1.BackColorChanged += new System.EventHandler(this.button1_BackColorChanged);
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// lblColor6
			// 
			this.lblColor6.AutoSize = true;
			this.lblColor6.Location = new System.Drawing.Point(536, 124);
			this.lblColor6.Name = "lblColor6";
			this.lblColor6.Size = new System.Drawing.Size(53, 20);
			this.lblColor6.TabIndex = 147;
			this.lblColor6.Text = "Color6";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 353);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(868, 210);
			this.panel2.TabIndex = 8;
			// 
			// timerTextBox1
			// 
			this.timerTextBox1.Interval = 1000;
			this.timerTextBox1.Tick += new System.EventHandler(this.timerTextBox1_Tick);
			// 
			// colorPick
			// 
			this.colorPick.BackColor = System.Drawing.SystemColors.Control;
			this.colorPick.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.colorPick.color = 0;
			this.colorPick.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.colorPick.Location = new System.Drawing.Point(312, 140);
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
			this.preview.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.preview.Image = null;
			this.preview.Location = new System.Drawing.Point(0, 0);
			this.preview.Name = "preview";
			this.preview.Size = new System.Drawing.Size(868, 353);
			this.preview.TabIndex = 2;
			this.preview.RefreshControls += new RenleZa.RefreshControlsEventHandler(this.preview_RefreshControls);
			this.preview.Help += new System.EventHandler(this.preview_Help);
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			// 
			// PreviewForm16
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 20);
			this.ClientSize = new System.Drawing.Size(868, 563);
			this.Controls.Add(this.colorPick);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.panel2);
			this.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.Name = "PreviewForm16";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "PreviewForm16";
			this.Load += new System.EventHandler(this.PreviewForm16_Load);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PreviewForm16_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PreviewForm16_MouseMove);
			this.Resize += new System.EventHandler(this.PreviewForm16_Resize);
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.btnPick7)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnFont)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick6)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPick1)).EndInit();
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void PreviewForm16_Resize(object sender, EventArgs e)
		{
			ResizeForm();
		}

		/// <summary>
		/// Write-only, and it simply hands the bitmap to the preview control.
		/// </summary>
		public Bitmap Image
		{
			set
			{
				preview.Image = value;
			}
		}

		/// <summary>
		/// The getter reads the filter back from the preview. The setter stores the filter itself
		/// and is also what the RefreshControls handler reruns.
		/// </summary>
		public IFilter Filter
		{
			get
			{
				return preview.Filter;
			}
			set
			{
				filter = value;
				info = filter.GetFilterInfo();
				// Set before any Init call touches a control, so every change handler fired during
				// setup passes true.
				updating = true;
				int language = staticVariables.language;
				preview.Filter = filter;
				preview.Init(staticVariables, randomImagesForm, true);
				brushControl.Language = language;
				brushControl.SelectedIndex = filter.GetBrushIndex();
				brushControl.Invert = filter.GetBrushInvert();
				cancelButton.Text = LP.Text(language, LanguageItem.Cancel);
				this.Text = filter.Name(language);
				info.InitBrushControl(brushControl);
				info.InitExportButton(panel1, okButton, cancelButton, btnOKExportAsLayers, language, staticVariables.isCollage);
				info.InitIntParameter(1, language, trackBar1);
				info.InitBoolParameter(1, language, checkBox1);
				info.InitBoolParameter(2, language, checkBox2);
				info.InitBoolParameter(3, language, checkBox3);
				info.InitBoolParameter(4, language, checkBox4);
				info.InitColorParameter(1, language, lblColor1, button1, btnPick1);
				info.InitColorParameter(2, language, lblColor2, button2, btnPick2);
				info.InitColorParameter(3, language, lblColor3, button3, btnPick3);
				info.InitColorParameter(4, language, lblColor4, button4, btnPick4);
				info.InitColorParameter(5, language, lblColor5, button5, btnPick5);
				info.InitColorParameter(6, language, lblColor6, button6, btnPick6);
				info.InitColorParameter(7, language, lblColor7, button7, btnPick7);
				info.InitListParameter(1, language, lblList1, cmbList1);
				info.InitStringParameter(language, textBox1, btnFont);
				// If InitStringParameter changed textBox1, its TextChanged has started the timer;
				// stopping it here drops that pending apply.
				timerTextBox1.Stop();
				updating = false;
			}
		}

		/// <summary>
		/// Skipped while minimized. Otherwise it centers panel1 horizontally inside panel2: for
		/// example, a width of 868 with a panel of 830 gives x = 19.
		/// </summary>
		private void ResizeForm()
		{
			if (WindowState == FormWindowState.Minimized) return;

			panel2.Height = panel1.Height;
			panel1.Location = new Point((panel2.Width - panel1.Width) / 2, 0);
		}

		private void PreviewForm16_Load(object sender, EventArgs e)
		{
			ResizeForm();
			// Only the TetrisPen effect gets an extra filter refresh once the form has loaded.
			if (filter != null && filter.GetEffectType() == EffectType.TetrisPen)
			{
				preview.RefreshFilter();
			}
		}

		private void preview_RefreshForm(object sender, EventArgs e)
		{
			this.Refresh();
		}

		/// <summary>
		/// The four check box handlers forward their state as bool parameters 1 to 4.
		/// </summary>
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

		private void checkBox4_CheckedChanged(object sender, EventArgs e)
		{
			info.SetBoolParameter(this, preview, updating, 4, checkBox4.Checked);
		}

		/// <summary>
		/// ValueChanged sends every value with true, and SliderMouseUp sends the final value with
		/// false, so FilterInfo sees the released value twice with different flags.
		/// </summary>
		private void trackBar1_ValueChanged(object sender, EventArgs e)
		{
			info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, true);
		}

		private void trackBar1_SliderMouseUp(object sender, EventArgs e)
		{
			info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, false);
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

		private void button4_Click(object sender, EventArgs e)
		{
			button_Click(button4);
		}

		private void button5_Click(object sender, EventArgs e)
		{
			button_Click(button5);
		}

		private void button6_Click(object sender, EventArgs e)
		{
			button_Click(button6);
		}

		private void button7_Click(object sender, EventArgs e)
		{
			button_Click(button7);
		}

		/// <summary>
		/// Opens the shared picker for this swatch through Utility.SetColor. A new BackColor then
		/// reaches the filter through the swatch's BackColorChanged handler.
		/// </summary>
		private void button_Click(Button button)
		{
			Utility.SetColor(updating, colorPickerForm, button, staticVariables);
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

		private void btnPick4_Click(object sender, EventArgs e)
		{
			btnPick_Click(pickColor4, 4);
		}

		private void btnPick5_Click(object sender, EventArgs e)
		{
			btnPick_Click(pickColor5, 5);
		}

		private void btnPick6_Click(object sender, EventArgs e)
		{
			btnPick_Click(pickColor6, 6);
		}

		private void btnPick7_Click(object sender, EventArgs e)
		{
			btnPick_Click(pickColor7, 7);
		}

		/// <summary>
		/// Receives a copy of the slot's flag. If that slot is not already armed, it arms it,
		/// captures the mouse so MouseDown and MouseMove reach the form even over child controls,
		/// and switches to the eyedropper cursor.
		/// </summary>
		private void btnPick_Click(bool pickColor, int index)
		{
			if (!pickColor)
			{
				if (index == 1) pickColor1 = true;
				else if (index == 2) pickColor2 = true;
				else if (index == 3) pickColor3 = true;
				else if (index == 4) pickColor4 = true;
				else if (index == 5) pickColor5 = true;
				else if (index == 6) pickColor6 = true;
				else if (index == 7) pickColor7 = true;
				this.Capture = true;
				this.Cursor = cursorColorPick;
			}
		}

		/// <summary>
		/// The BackColorChanged handlers are the route by which both the picker dialog and the
		/// eyedropper deliver a color to FilterInfo as color parameters 1 to 7.
		/// </summary>
		private void button1_BackColorChanged(object sender, EventArgs e)
		{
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

		private void button4_BackColorChanged(object sender, EventArgs e)
		{
			info.SetColorParameter(this, preview, updating, 4, button4.BackColor);
		}

		private void button5_BackColorChanged(object sender, EventArgs e)
		{
			info.SetColorParameter(this, preview, updating, 5, button5.BackColor);
		}

		private void button6_BackColorChanged(object sender, EventArgs e)
		{
			info.SetColorParameter(this, preview, updating, 6, button6.BackColor);
		}

		private void button7_BackColorChanged(object sender, EventArgs e)
		{
			info.SetColorParameter(this, preview, updating, 7, button7.BackColor);
		}

		private void cmbList1_SelectedIndexChanged(object sender, EventArgs e)
		{
			info.SetListParameter(this, preview, updating, 1, cmbList1.SelectedIndex);
		}

		/// <summary>
		/// Each edit records its time and makes sure the timer is running; the string itself is
		/// applied later in the tick handler.
		/// </summary>
		private void textBox1_TextChanged(object sender, EventArgs e)
		{
			dateTime = DateTime.Now;
			timerTextBox1.Start();
		}

		private void btnFont_Click(object sender, EventArgs e)
		{
			info.SetFont(this, preview);
		}

		/// <summary>
		/// Calling Start on a running timer does not restart it, so ticks keep coming every 1000
		/// ms. Edits at 0 and 500 ms, for example, are skipped at the 1000 ms tick because 500 +
		/// 1000 is not earlier than it, and are applied at the 2000 ms tick.
		/// </summary>
		private void timerTextBox1_Tick(object sender, EventArgs e)
		{
			DateTime dt = DateTime.Now;
			if (dateTime.AddMilliseconds(1000) < dt)
			{
				timerTextBox1.Stop();
				dateTime = dt;
				info.SetStringParameter(this, preview, updating, 1, textBox1.Text);
			}
		}

		/// <summary>
		/// Does nothing unless a slot is armed. With the left button, the pixel under the cursor is
		/// sampled and written to the first armed swatch. Any other button cancels the pick without
		/// changing a color. In both cases the eyedropper state is reset afterwards.
		/// </summary>
		private void PreviewForm16_MouseDown(object sender, MouseEventArgs e)
		{
			if (!pickColor1 && !pickColor2 && !pickColor3 && !pickColor4 && !pickColor5 && !pickColor6 && !pickColor7) return;
			if (e.Button == MouseButtons.Left)
			{
				try
				{
					IntPtr hdc = CreateDC("Display", null, null, IntPtr.Zero);
					Point pt = this.PointToScreen(new Point(e.X, e.Y));
					int pixel = GetPixel(hdc, pt.X, pt.Y);
					DeleteDC(hdc);
					// GetPixel returns a COLORREF laid out as 0x00BBGGRR, with red in the low
					// byte. For example, 0x00336699 gives R=0x99, G=0x66 and B=0x33.
					Color pickedColor = Color.FromArgb((pixel & 0x0000FF), (pixel & 0x00FF00) >> 8, (pixel & 0xFF0000) >> 16);
					if (pickColor1) button1.BackColor = pickedColor;
					else if (pickColor2) button2.BackColor = pickedColor;
					else if (pickColor3) button3.BackColor = pickedColor;
					else if (pickColor4) button4.BackColor = pickedColor;
					else if (pickColor5) button5.BackColor = pickedColor;
					else if (pickColor6) button6.BackColor = pickedColor;
					else if (pickColor7) button7.BackColor = pickedColor;
				}
				catch (Exception ex)
				{
					MyMsgBox.ErrorBoxDev(this, ex);
				}
			}
			// Clearing every flag, releasing capture, resetting the cursor and hiding the swatch
			// ends eyedropper mode after a single click.
			pickColor1 = pickColor2 = pickColor3 = pickColor4 = pickColor5 = pickColor6 = pickColor7 = false;
			this.Capture = false;
			this.Cursor = Cursors.Default;
			colorPick.Visible = false;
		}

		/// <summary>
		/// While a slot is armed, this shows the colorPick swatch with the raw pixel value under
		/// the cursor and keeps it beside the pointer.
		/// </summary>
		private void PreviewForm16_MouseMove(object sender, MouseEventArgs e)
		{
			if (!pickColor1 && !pickColor2 && !pickColor3 && !pickColor4 && !pickColor5 && !pickColor6 && !pickColor7) return;
			try
			{
				IntPtr hdc = CreateDC("Display", null, null, IntPtr.Zero);
				Point pt = this.PointToScreen(new Point(e.X, e.Y));
				int pixel = GetPixel(hdc, pt.X, pt.Y);
				DeleteDC(hdc);
				// The swatch sits 16 px right of and below the cursor, and flips to the left or
				// above when it would leave the client area. For example, with a width of 868, a
				// swatch width of 292 and e.X = 600, 616 is greater than 576, so x = 600 - 292 -
				// 16 = 292.
				colorPick.Location = new Point(e.X + 16 > this.ClientRectangle.Width - colorPick.Width ? e.X - colorPick.Width - 16 : e.X + 16, e.Y + 16 > this.ClientRectangle.Height - colorPick.Height ? e.Y - colorPick.Height - 20 : e.Y + 16);
				colorPick.color = pixel;
				colorPick.Visible = true;
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void preview_Help(object sender, EventArgs e)
		{
			// Passes the filter's effect type to the help callback when one was supplied.
			if (helpDelegate != null) helpDelegate(filter.GetEffectType());
		}

		private void preview_RefreshControls(object sender, RefreshControlsEventArgs e)
		{
			// Reassigning Filter to itself reruns the setter, which reinitializes every control
			// from the filter.
			this.Filter = this.Filter;
		}

		/// <summary>
		/// Pushes the brush choice and its invert flag into the filter, then asks the preview to
		/// recompute.
		/// </summary>
		private void brushControl_ValuesChanged(object sender, EventArgs e)
		{
			this.Refresh();
			this.Filter.SetBrushIndex(brushControl.SelectedIndex);
			this.Filter.SetBrushInvert(brushControl.Invert);
			preview.RefreshFilter();
		}
	}
}
