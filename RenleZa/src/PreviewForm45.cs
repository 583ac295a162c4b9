/*
 * A dialog that edits one filter's parameters and shows the result live in a preview pane. Setting
 * Filter fills four sliders, two check boxes, five color buttons, one list and a text box from the
 * filter's FilterInfo, with updating raised for the whole fill. Each control's event then sends
 * its value back through a FilterInfo setter, together with the preview and the updating flag.
 * Color buttons open a shared picker dialog, while pick buttons capture the mouse so that the next
 * left click samples a screen pixel through GDI. Text edits are held back by a one-second timer
 * before they are applied.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using AdobeColorPicker;
using RenleZa.Controls;

namespace RenleZa {
    public class PreviewForm45 : Form {
        private StaticVariables staticVariables;
        private RandomImagesForm randomImagesForm;
        private HelpDelegate helpDelegate;
        private ColorPickerForm colorPickerForm;
        /// <summary>
        /// Kept next to preview.Filter so the Help handler can ask it for its effect type.
        /// </summary>
        private IFilter filter;
        /// <summary>
        /// Taken from the filter in the Filter setter and used by every control handler.
        /// </summary>
        private FilterInfo info;
        private Cursor cursorColorPick;
        /// <summary>
        /// Time of the last text edit, which the timer tick compares against.
        /// </summary>
        private DateTime dateTime = DateTime.Now;
        /// <summary>
        /// Armed by the pick buttons. MouseDown tests them in order 1 to 5, writes to the first one
        /// set, and then clears all of them.
        /// </summary>
        private bool pickColor1, pickColor2, pickColor3, pickColor4, pickColor5;
        /// <summary>
        /// True only while the Filter setter loads the controls; it is passed to every parameter
        /// setter.
        /// </summary>
        private bool updating;
        private Panel panel1;
        private Preview preview;
        private ColorPick colorPick;
        private Panel panel2;
        private GroupBox groupBox1;
        private ComboBox cmbList1;
        private Label lblList1;
        private Button button3;
        private ButtonPick btnPick3;
        private BrushControl brushControl;
        private Label lblColor3;
        private CheckBox checkBox2;
        private CheckBox checkBox1;
        private Label lblColor5;
        private ButtonPick btnPick5;
        private Button button5;
        private Label lblColor4;
        private ButtonPick btnPick4;
        private Button button4;
        private Label lblColor2;
        private ButtonPick btnPick2;
        private Button button2;
        private MyTrackbar trackBar3;
        private Label lblColor1;
        private MyTrackbar trackBar2;
        private MyTrackbar trackBar1;
        private ButtonPick btnPick1;
        private Button button1;
        private MyTrackbar trackBar4;
        private ButtonFont btnFont;
        private TextBox textBox1;
        private Timer timerTextBox1;
        private Button cancelButton;
        private Button okButton;
        private IContainer components;

        /// <summary>
        /// CreateDC, GetPixel and DeleteDC are used together to read the color of a single screen
        /// pixel under the mouse.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateDC(String strDriver, String strDevice, String strOutput, IntPtr pData);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern int GetPixel(IntPtr hdc, int x, int y);

        /// <summary>
        /// InitializeComponent must run first because every later step uses its controls. A single
        /// ColorPickerForm is created here and reused by all five color buttons.
        /// </summary>
        public PreviewForm45(StaticVariables staticVariables, RandomImagesForm randomImagesForm, HelpDelegate helpDelegate) {
            InitializeComponent();
            new SortTabIndex().Sort(this);
            // Keeps the floating pixel sample above the preview and the bottom panel when it is
            // shown during picking.
            colorPick.BringToFront();
            Utility.SetWindowSize(this, false);
            this.staticVariables = staticVariables;
            this.randomImagesForm = randomImagesForm;
            this.helpDelegate = helpDelegate;
            colorPickerForm = new ColorPickerForm(Color.Black, staticVariables);
            cursorColorPick = Settings.CURSOR_COLORPICKER;
            colorPick.Visible = false;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnFont = new RenleZa.Controls.ButtonFont();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.cmbList1 = new System.Windows.Forms.ComboBox();
            this.trackBar4 = new RenleZa.MyTrackbar();
            this.lblList1 = new System.Windows.Forms.Label();
            this.button3 = new System.Windows.Forms.Button();
            this.btnPick3 = new RenleZa.Controls.ButtonPick();
            this.brushControl = new RenleZa.Controls.BrushControl();
            this.lblColor3 = new System.Windows.Forms.Label();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.lblColor5 = new System.Windows.Forms.Label();
            this.btnPick5 = new RenleZa.Controls.ButtonPick();
            this.button5 = new System.Windows.Forms.Button();
            this.lblColor4 = new System.Windows.Forms.Label();
            this.btnPick4 = new RenleZa.Controls.ButtonPick();
            this.button4 = new System.Windows.Forms.Button();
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
            this.timerTextBox1 = new System.Windows.Forms.Timer(this.components);
            this.colorPick = new RenleZa.Controls.ColorPick();
            this.preview = new RenleZa.Preview();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnFont)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick4)).BeginInit();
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
            this.panel1.Size = new System.Drawing.Size(832, 282);
            this.panel1.TabIndex = 1;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(420, 244);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(100, 28);
            this.cancelButton.TabIndex = 122;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(312, 244);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(100, 28);
            this.okButton.TabIndex = 121;
            this.okButton.Text = "OK";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnFont);
            this.groupBox1.Controls.Add(this.textBox1);
            this.groupBox1.Controls.Add(this.cmbList1);
            this.groupBox1.Controls.Add(this.trackBar4);
            this.groupBox1.Controls.Add(this.lblList1);
            this.groupBox1.Controls.Add(this.button3);
            this.groupBox1.Controls.Add(this.btnPick3);
            this.groupBox1.Controls.Add(this.brushControl);
            this.groupBox1.Controls.Add(this.lblColor3);
            this.groupBox1.Controls.Add(this.checkBox2);
            this.groupBox1.Controls.Add(this.checkBox1);
            this.groupBox1.Controls.Add(this.lblColor5);
            this.groupBox1.Controls.Add(this.btnPick5);
            this.groupBox1.Controls.Add(this.button5);
            this.groupBox1.Controls.Add(this.lblColor4);
            this.groupBox1.Controls.Add(this.btnPick4);
            this.groupBox1.Controls.Add(this.button4);
            this.groupBox1.Controls.Add(this.lblColor2);
            this.groupBox1.Controls.Add(this.btnPick2);
            this.groupBox1.Controls.Add(this.button2);
            this.groupBox1.Controls.Add(this.trackBar3);
            this.groupBox1.Controls.Add(this.lblColor1);
            this.groupBox1.Controls.Add(this.trackBar2);
            this.groupBox1.Controls.Add(this.trackBar1);
            this.groupBox1.Controls.Add(this.btnPick1);
            this.groupBox1.Controls.Add(this.button1);
            this.groupBox1.Location = new System.Drawing.Point(10, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(811, 227);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            // 
            // btnFont
            // 
            this.btnFont.BackColor = System.Drawing.Color.Transparent;
            this.btnFont.Location = new System.Drawing.Point(773, 189);
            this.btnFont.Name = "btnFont";
            this.btnFont.Size = new System.Drawing.Size(28, 28);
            this.btnFont.TabIndex = 0;
            this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(540, 188);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(230, 27);
            this.textBox1.TabIndex = 147;
            this.textBox1.Text = "Your Text";
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // cmbList1
            // 
            this.cmbList1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbList1.Location = new System.Drawing.Point(12, 188);
            this.cmbList1.Name = "cmbList1";
            this.cmbList1.Size = new System.Drawing.Size(163, 28);
            this.cmbList1.TabIndex = 76;
            this.cmbList1.SelectedIndexChanged += new System.EventHandler(this.cmbList1_SelectedIndexChanged);
            // 
            // trackBar4
            // 
            this.trackBar4.BackColor = System.Drawing.SystemColors.Control;
            this.trackBar4.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackBar4.GradientColor1 = System.Drawing.Color.Black;
            this.trackBar4.GradientColor2 = System.Drawing.Color.White;
            this.trackBar4.Location = new System.Drawing.Point(12, 115);
            this.trackBar4.Name = "trackBar4";
            this.trackBar4.Size = new System.Drawing.Size(684, 28);
            this.trackBar4.TabIndex = 97;
            this.trackBar4.ValueChanged += new System.EventHandler(this.trackBar4_ValueChanged);
            this.trackBar4.SliderMouseUp += new System.EventHandler(this.trackBar4_SliderMouseUp);
            // 
            // lblList1
            // 
            this.lblList1.AutoSize = true;
            this.lblList1.Location = new System.Drawing.Point(184, 194);
            this.lblList1.Name = "lblList1";
            this.lblList1.Size = new System.Drawing.Size(56, 20);
            this.lblList1.TabIndex = 75;
            this.lblList1.Text = "lblList1";
            // 
            // button3
            // 
            this.button3.BackColor = System.Drawing.Color.White;
            this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button3.Location = new System.Drawing.Point(12, 189);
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
            this.btnPick3.Location = new System.Drawing.Point(45, 189);
            this.btnPick3.Margin = new System.Windows.Forms.Padding(4);
            this.btnPick3.Name = "btnPick3";
            this.btnPick3.Size = new System.Drawing.Size(28, 28);
            this.btnPick3.TabIndex = 87;
            this.btnPick3.Click += new System.EventHandler(this.btnPick3_Click);
            // 
            // brushControl
            // 
            this.brushControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.brushControl.Invert = false;
            this.brushControl.Location = new System.Drawing.Point(706, 14);
            this.brushControl.Name = "brushControl";
            this.brushControl.SelectedIndex = 0;
            this.brushControl.Size = new System.Drawing.Size(114, 97);
            this.brushControl.TabIndex = 96;
            this.brushControl.ValuesChanged += new System.EventHandler(this.brushControl_ValuesChanged);
            // 
            // lblColor3
            // 
            this.lblColor3.AutoSize = true;
            this.lblColor3.Location = new System.Drawing.Point(79, 194);
            this.lblColor3.Name = "lblColor3";
            this.lblColor3.Size = new System.Drawing.Size(53, 20);
            this.lblColor3.TabIndex = 86;
            this.lblColor3.Text = "Color3";
            // 
            // checkBox2
            // 
            this.checkBox2.Location = new System.Drawing.Point(540, 192);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(211, 24);
            this.checkBox2.TabIndex = 95;
            this.checkBox2.Text = "checkBox2";
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // checkBox1
            // 
            this.checkBox1.Location = new System.Drawing.Point(538, 152);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(211, 24);
            this.checkBox1.TabIndex = 94;
            this.checkBox1.Text = "checkBox1";
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // lblColor5
            // 
            this.lblColor5.AutoSize = true;
            this.lblColor5.Location = new System.Drawing.Point(610, 194);
            this.lblColor5.Name = "lblColor5";
            this.lblColor5.Size = new System.Drawing.Size(53, 20);
            this.lblColor5.TabIndex = 92;
            this.lblColor5.Text = "Color5";
            // 
            // btnPick5
            // 
            this.btnPick5.BackColor = System.Drawing.Color.Transparent;
            this.btnPick5.Location = new System.Drawing.Point(571, 189);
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
            this.button5.Location = new System.Drawing.Point(538, 189);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(28, 28);
            this.button5.TabIndex = 91;
            this.button5.UseVisualStyleBackColor = true;
            this.button5.BackColorChanged += new System.EventHandler(this.button5_BackColorChanged);
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // lblColor4
            // 
            this.lblColor4.AutoSize = true;
            this.lblColor4.Location = new System.Drawing.Point(339, 194);
            this.lblColor4.Name = "lblColor4";
            this.lblColor4.Size = new System.Drawing.Size(53, 20);
            this.lblColor4.TabIndex = 89;
            this.lblColor4.Text = "Color4";
            // 
            // btnPick4
            // 
            this.btnPick4.BackColor = System.Drawing.Color.Transparent;
            this.btnPick4.Location = new System.Drawing.Point(305, 189);
            this.btnPick4.Name = "btnPick4";
            this.btnPick4.Size = new System.Drawing.Size(28, 28);
            this.btnPick4.TabIndex = 149;
            this.btnPick4.Click += new System.EventHandler(this.btnPick4_Click);
            // 
            // button4
            // 
            this.button4.BackColor = System.Drawing.Color.White;
            this.button4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button4.Location = new System.Drawing.Point(272, 189);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(28, 28);
            this.button4.TabIndex = 88;
            this.button4.UseVisualStyleBackColor = true;
            this.button4.BackColorChanged += new System.EventHandler(this.button4_BackColorChanged);
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // lblColor2
            // 
            this.lblColor2.AutoSize = true;
            this.lblColor2.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.lblColor2.Location = new System.Drawing.Point(339, 157);
            this.lblColor2.Name = "lblColor2";
            this.lblColor2.Size = new System.Drawing.Size(53, 20);
            this.lblColor2.TabIndex = 83;
            this.lblColor2.Text = "Color2";
            // 
            // btnPick2
            // 
            this.btnPick2.BackColor = System.Drawing.Color.Transparent;
            this.btnPick2.Location = new System.Drawing.Point(305, 152);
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
            this.button2.Location = new System.Drawing.Point(272, 152);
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
            this.trackBar3.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
            this.lblColor1.Location = new System.Drawing.Point(82, 157);
            this.lblColor1.Name = "lblColor1";
            this.lblColor1.Size = new System.Drawing.Size(53, 20);
            this.lblColor1.TabIndex = 70;
            this.lblColor1.Text = "Color1";
            // 
            // trackBar2
            // 
            this.trackBar2.BackColor = System.Drawing.SystemColors.Control;
            this.trackBar2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
            // btnPick1
            // 
            this.btnPick1.BackColor = System.Drawing.Color.Transparent;
            this.btnPick1.Location = new System.Drawing.Point(48, 152);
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
            this.button1.Location = new System.Drawing.Point(12, 152);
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
            this.panel2.Location = new System.Drawing.Point(0, 332);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(848, 279);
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
            this.colorPick.Location = new System.Drawing.Point(427, 157);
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
            this.preview.Size = new System.Drawing.Size(848, 332);
            this.preview.TabIndex = 2;
            this.preview.RefreshControls += new RenleZa.RefreshControlsEventHandler(this.preview_RefreshControls);
            this.preview.Help += new System.EventHandler(this.preview_Help);
            this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
            // 
            // PreviewForm45
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(7, 20);
            this.ClientSize = new System.Drawing.Size(848, 611);
            this.Controls.Add(this.colorPick);
            this.Controls.Add(this.preview);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "PreviewForm45";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PreviewForm45";
            this.Load += new System.EventHandler(this.PreviewForm45_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PreviewForm45_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PreviewForm45_MouseMove);
            this.Resize += new System.EventHandler(this.PreviewForm45_Resize);
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnFont)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void PreviewForm45_Resize(object sender, EventArgs e) {
            ResizeForm();
        }

        /// <summary>
        /// Write only; the bitmap is passed straight to the preview control.
        /// </summary>
        public Bitmap Image {
            set {
                preview.Image = value;
            }
        }
        /// <summary>
        /// The getter reads the filter back from the preview. The setter rebuilds every control,
        /// which lets preview_RefreshControls reload them by assigning the filter to itself.
        /// </summary>
        public IFilter Filter {
            get {
                return preview.Filter;
            }
            set {
                filter = value;
                info = filter.GetFilterInfo();
                // Raised before any Init call, because filling a control fires its change event
                // and that event reaches the Set methods.
                updating = true;
                int language = staticVariables.language;
                preview.Filter = filter;
                // The preview must hold the filter and be initialized before the parameter
                // controls are filled.
                preview.Init(staticVariables, randomImagesForm, true);
                brushControl.Language = language;
                brushControl.SelectedIndex = filter.GetBrushIndex();
                brushControl.Invert = filter.GetBrushInvert();
                cancelButton.Text = LP.Text(language, LanguageItem.Cancel);
                Text = filter.Name(language);
                info.InitBrushControl(brushControl);
                info.InitIntParameter(1, language, trackBar1);
                info.InitIntParameter(2, language, trackBar2);
                info.InitIntParameter(3, language, trackBar3);
                info.InitIntParameter(4, language, trackBar4);
                info.InitBoolParameter(1, language, checkBox1);
                info.InitBoolParameter(2, language, checkBox2);
                info.InitColorParameter(1, language, lblColor1, button1, btnPick1);
                info.InitColorParameter(2, language, lblColor2, button2, btnPick2);
                info.InitColorParameter(3, language, lblColor3, button3, btnPick3);
                info.InitColorParameter(4, language, lblColor4, button4, btnPick4);
                info.InitColorParameter(5, language, lblColor5, button5, btnPick5);
                info.InitListParameter(1, language, lblList1, cmbList1);
                info.InitStringParameter(language, textBox1, btnFont);
                // Filling the text box fires TextChanged, which starts the debounce timer.
                // Stopping it here keeps the loaded text from being applied later as if the user
                // had typed it.
                timerTextBox1.Stop();
                updating = false;
            }
        }
        /// <summary>
        /// Skipped when minimized. The bottom panel is matched to the height of the inner panel,
        /// and the inner panel is centered: with panel2 848 wide and panel1 832 wide, x = (848 -
        /// 832) / 2 = 8.
        /// </summary>
        private void ResizeForm() {
            if (WindowState == FormWindowState.Minimized)
                return;
            panel2.Height = panel1.Height;
            panel1.Location = new Point((panel2.Width - panel1.Width) / 2, 0);
        }
        private void PreviewForm45_Load(object sender, EventArgs e) {
            ResizeForm();
        }
        private void preview_RefreshForm(object sender, EventArgs e) {
            Refresh();
        }
        private void checkBox1_CheckedChanged(object sender, EventArgs e) {
            info.SetBoolParameter(this, preview, updating, 1, checkBox1.Checked);
        }
        private void checkBox2_CheckedChanged(object sender, EventArgs e) {
            info.SetBoolParameter(this, preview, updating, 2, checkBox2.Checked);
        }
        /// <summary>
        /// ValueChanged passes true and SliderMouseUp passes false, so FilterInfo can tell a drag
        /// in progress from the final release. Sliders 2 to 4 follow the same pattern.
        /// </summary>
        private void trackBar1_ValueChanged(object sender, EventArgs e) {
            info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, true);
        }
        private void trackBar1_SliderMouseUp(object sender, EventArgs e) {
            info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, false);
        }
        private void trackBar2_ValueChanged(object sender, EventArgs e) {
            info.SetIntParameter(this, preview, updating, 2, trackBar2.Value, true);
        }
        private void trackBar2_SliderMouseUp(object sender, EventArgs e) {
            info.SetIntParameter(this, preview, updating, 2, trackBar2.Value, false);
        }
        private void trackBar3_ValueChanged(object sender, EventArgs e) {
            info.SetIntParameter(this, preview, updating, 3, trackBar3.Value, true);
        }
        private void trackBar3_SliderMouseUp(object sender, EventArgs e) {
            info.SetIntParameter(this, preview, updating, 3, trackBar3.Value, false);
        }
        private void trackBar4_ValueChanged(object sender, EventArgs e) {
            info.SetIntParameter(this, preview, updating, 4, trackBar4.Value, true);
        }
        private void trackBar4_SliderMouseUp(object sender, EventArgs e) {
            info.SetIntParameter(this, preview, updating, 4, trackBar4.Value, false);
        }
        private void button1_Click(object sender, EventArgs e) {
            button_Click(button1);
        }
        private void button2_Click(object sender, EventArgs e) {
            button_Click(button2);
        }
        private void button3_Click(object sender, EventArgs e) {
            button_Click(button3);
        }
        private void button4_Click(object sender, EventArgs e) {
            button_Click(button4);
        }
        private void button5_Click(object sender, EventArgs e) {
            button_Click(button5);
        }
        /// <summary>
        /// Shared by all five color buttons. Utility.SetColor receives the updating flag and the
        /// reused picker form.
        /// </summary>
        private void button_Click(Button button) {
            Utility.SetColor(updating, colorPickerForm, button, staticVariables);
        }
        private void btnPick1_Click(object sender, EventArgs e) {
            btnPick_Click(pickColor1, 1);
        }
        private void btnPick2_Click(object sender, EventArgs e) {
            btnPick_Click(pickColor2, 2);
        }
        private void btnPick3_Click(object sender, EventArgs e) {
            btnPick_Click(pickColor3, 3);
        }
        private void btnPick4_Click(object sender, EventArgs e) {
            btnPick_Click(pickColor4, 4);
        }
        private void btnPick5_Click(object sender, EventArgs e) {
            btnPick_Click(pickColor5, 5);
        }
        /// <summary>
        /// Does nothing if that slot is already armed. Capture routes the next click anywhere to
        /// this form's MouseDown, and the cursor marks that pick mode is on.
        /// </summary>
        private void btnPick_Click(bool pickColor, int index) {
            if (!pickColor) {
                if (index == 1)
                    pickColor1 = true;
                else if (index == 2)
                    pickColor2 = true;
                else if (index == 3)
                    pickColor3 = true;
                else if (index == 4)
                    pickColor4 = true;
                else if (index == 5)
                    pickColor5 = true;
                Capture = true;
                Cursor = cursorColorPick;
            }
        }
        /// <summary>
        /// Both the picker dialog and pixel sampling change a button's BackColor, so this handler
        /// is the one path that sends color 1 to the filter. Colors 2 to 5 work the same way.
        /// </summary>
        private void button1_BackColorChanged(object sender, EventArgs e) {
            info.SetColorParameter(this, preview, updating, 1, button1.BackColor);
        }
        private void button2_BackColorChanged(object sender, EventArgs e) {
            info.SetColorParameter(this, preview, updating, 2, button2.BackColor);
        }
        private void button3_BackColorChanged(object sender, EventArgs e) {
            info.SetColorParameter(this, preview, updating, 3, button3.BackColor);
        }
        private void button4_BackColorChanged(object sender, EventArgs e) {
            info.SetColorParameter(this, preview, updating, 4, button4.BackColor);
        }
        private void button5_BackColorChanged(object sender, EventArgs e) {
            info.SetColorParameter(this, preview, updating, 5, button5.BackColor);
        }
        private void cmbList1_SelectedIndexChanged(object sender, EventArgs e) {
            info.SetListParameter(this, preview, updating, 1, cmbList1.SelectedIndex);
        }
        /// <summary>
        /// Each keystroke moves the last-edit time forward. Start on a timer that is already
        /// running does not reset its interval.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e) {
            dateTime = DateTime.Now;
            timerTextBox1.Start();
        }
        private void btnFont_Click(object sender, EventArgs e) {
            info.SetFont(this, preview);
        }
        /// <summary>
        /// Runs every 1000 ms and applies the text only once more than 1000 ms have passed since
        /// the last edit. For example, with edits at 0 and 800 ms, the tick at 1000 sees 1800 &gt;
        /// 1000 and waits; the tick at 2000 sees 1800 &lt; 2000 and applies the text.
        /// </summary>
        private void timerTextBox1_Tick(object sender, EventArgs e) {
            DateTime now = DateTime.Now;
            if (dateTime.AddMilliseconds(1000) < now) {
                timerTextBox1.Stop();
                dateTime = now;
                info.SetStringParameter(this, preview, updating, 1, textBox1.Text);
            }
        }
        private void PreviewForm45_MouseDown(object sender, MouseEventArgs e) {
            if (pickColor1 || pickColor2 || pickColor3 || pickColor4 || pickColor5) {
                if (e.Button == MouseButtons.Left) {
                    try {
                        // The device context is deleted right after the single read, before the
                        // color is decoded.
                        IntPtr dc = CreateDC("Display", null, null, IntPtr.Zero);
                        Point p = PointToScreen(new Point(e.X, e.Y));
                        int c = GetPixel(dc, p.X, p.Y);
                        DeleteDC(dc);
                        // GetPixel returns red in the low byte, then green, then blue. For
                        // example, 0x00FF8000 gives R = 0x00, G = 0x80 and B = 0xFF.
                        Color color = Color.FromArgb(c & 0x000000FF, (c & 0x0000FF00) >> 8, (c & 0x00FF0000) >> 16);
                        // Setting BackColor fires the matching BackColorChanged handler, which
                        // sends the color to the filter.
                        if (pickColor1)
                            button1.BackColor = color;
                        else if (pickColor2)
                            button2.BackColor = color;
                        else if (pickColor3)
                            button3.BackColor = color;
                        else if (pickColor4)
                            button4.BackColor = color;
                        else if (pickColor5)
                            button5.BackColor = color;
                    }  catch (Exception ex) {
                        MyMsgBox.ErrorBoxDev(this, ex);
                    }
                }
                // Any mouse button ends pick mode, including a right click or a failed read.
                // Capture and the cursor are restored and the sample box is hidden.
                pickColor1 = pickColor2 = pickColor3 = pickColor4 = pickColor5 = false;
                Capture = false;
                Cursor = Cursors.Default;
                colorPick.Visible = false;
            }
        }
        private void PreviewForm45_MouseMove(object sender, MouseEventArgs e) {
            if (pickColor1 || pickColor2 || pickColor3 || pickColor4 || pickColor5) {
                try {
                    IntPtr dc = CreateDC("Display", null, null, IntPtr.Zero);
                    Point p = PointToScreen(new Point(e.X, e.Y));
                    int c = GetPixel(dc, p.X, p.Y);
                    DeleteDC(dc);
                    // The sample box is placed 16 px right of and below the cursor, and flips to
                    // the other side if it would overflow the client area. For example, with a
                    // client width of 848, a box width of 292 and e.X = 600: 616 > 556, so x = 600
                    // - 292 - 16 = 292.
                    colorPick.Location = new Point(
                        e.X + 16 > ClientRectangle.Width - colorPick.Width ? e.X - colorPick.Width - 16 : e.X + 16,
                        e.Y + 16 > ClientRectangle.Height - colorPick.Height ? e.Y - colorPick.Height - 20 : e.Y + 16);
                    // The raw GetPixel value is passed on undecoded, unlike in MouseDown.
                    colorPick.color = c;
                    colorPick.Visible = true;
                } catch (Exception ex) {
                    MyMsgBox.ErrorBoxDev(this, ex);
                }
            }
        }
        /// <summary>
        /// Calls the help delegate only if one was supplied, passing the current filter's effect
        /// type.
        /// </summary>
        private void preview_Help(object sender, EventArgs e) {
            if (helpDelegate != null)
                helpDelegate(filter.GetEffectType());
        }
        private void preview_RefreshControls(object sender, RefreshControlsEventArgs e) {
            // Assigning the filter to itself reruns the setter, which reloads every control from
            // the filter's current values.
            Filter = Filter;
        }
        /// <summary>
        /// The brush index and invert flag are written into the filter before the preview is asked
        /// to recompute.
        /// </summary>
        private void brushControl_ValuesChanged(object sender, EventArgs e) {
            Refresh();
            Filter.SetBrushIndex(brushControl.SelectedIndex);
            Filter.SetBrushInvert(brushControl.Invert);
            preview.RefreshFilter();
        }
    }
}
