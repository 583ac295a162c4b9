/*
 * Dialog that edits one filter's settings next to a live preview, with a drop-down that shows each
 * clip-art item as its filled shape. Assigning Filter fills every control from the filter's
 * FilterInfo while `updating` is set. Afterwards each control event passes its new value to a
 * matching info.Set*Parameter call along with that flag. Screen colour picking runs in three
 * steps: a pick button arms a flag and captures the mouse, mouse moves show a sample under the
 * cursor, and a mouse down reads that screen pixel into a colour button. The button's
 * BackColorChanged event then reports the colour to the filter.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using RenleZa;
using AdobeColorPicker;

namespace PopArtLibrary
{
    public class MazeFromClipArtForm : Form
    {
        private StaticVariables staticVariables;
        private RandomImagesForm randomImagesForm;
        private HelpDelegate helpDelegate;
        private ColorPickerForm colorPickerForm;
        private IFilter filter;
        private FilterInfo info;
        private Cursor cursorColorPick;
        /// <summary>
        /// Armed by btnPick_Click. MouseDown checks them in order 1 to 5 and always clears all five
        /// together.
        /// </summary>
        private bool pickColor1;
        private bool pickColor2;
        private bool pickColor3;
        private bool pickColor4;
        private bool pickColor5;
        /// <summary>
        /// True while the Filter setter loads controls from info, so that their change events do
        /// not write values back. DrawItem and the clip-art selection handler also skip their work
        /// while it is set.
        /// </summary>
        private bool updating;
        /// <summary>
        /// Set the first time info asks for a maximized window, so later Filter assignments never
        /// force the window state again.
        /// </summary>
        private bool maximized;
        public List<ClipArtItem> clipArtItems;
        private Panel panel1;
        private Button cancelButton;
        private Button okButton;
        private Preview preview;
        private GroupBox groupBox1;
        private RenleZa.Controls.ColorPick colorPick;
        private Panel panel2;
        private Label lblColor5;
        private RenleZa.Controls.ButtonPick btnPick5;
        private Button button5;
        private Label lblColor4;
        private RenleZa.Controls.ButtonPick btnPick4;
        private Button button4;
        private Label lblColor3;
        private RenleZa.Controls.ButtonPick btnPick3;
        private Button button3;
        private Label lblColor2;
        private RenleZa.Controls.ButtonPick btnPick2;
        private Button button2;
        private Label lblColor1;
        private RenleZa.Controls.ButtonPick btnPick1;
        private Button button1;
        private CheckBox checkBox2;
        private CheckBox checkBox1;
        private CheckBox checkBox3;
        private ComboBox cmbList1;
        private Label lblList1;
        private MyTrackbar trackBar2;
        private MyTrackbar trackBar1;
        private Button btnOKExportAsLayers;
        private ComboBox listClipArt;

        private DateTime dateTime = DateTime.Now;

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateDC(string strDriver, string strDevice,
            string strOutput, IntPtr pData);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        /// <summary>
        /// Returns a COLORREF laid out as 0x00BBGGRR, with red in the lowest byte.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int GetPixel(IntPtr hdc, int x, int y);

        public MazeFromClipArtForm(StaticVariables staticVariables, RandomImagesForm randomImagesForm, HelpDelegate helpDelegate
            ,List<ClipArtItem> clipArtItems)
        {
            InitializeComponent();
            new SortTabIndex().Sort(this);
            colorPick.BringToFront();
            Utility.SetWindowSize(this, false);
            this.staticVariables = staticVariables;
            this.randomImagesForm = randomImagesForm;
            this.helpDelegate = helpDelegate;
            this.colorPickerForm = new ColorPickerForm(Color.Black, staticVariables);
            this.cursorColorPick = Settings.CURSOR_COLORPICKER;
            this.colorPick.Visible = false;

            this.clipArtItems = clipArtItems;
            // Each entry is just its index as text. listClipArt_DrawItem uses that index to paint
            // clipArtItems[index], so the list and clipArtItems must stay the same length and
            // order.
            listClipArt.Items.Clear();
            for (int i = 0; i < clipArtItems.Count; i++)
            {
                listClipArt.Items.Add(i.ToString());
            }
            // Setting index 0 needs at least one item, so an empty clipArtItems throws here. It
            // fires SelectedIndexChanged before info exists, which is why that handler checks for
            // null.
            listClipArt.SelectedIndex = 0;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnOKExportAsLayers = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.listClipArt = new System.Windows.Forms.ComboBox();
            this.trackBar2 = new RenleZa.MyTrackbar();
            this.trackBar1 = new RenleZa.MyTrackbar();
            this.cmbList1 = new System.Windows.Forms.ComboBox();
            this.lblList1 = new System.Windows.Forms.Label();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.button3 = new System.Windows.Forms.Button();
            this.btnPick3 = new RenleZa.Controls.ButtonPick();
            this.lblColor3 = new System.Windows.Forms.Label();
            this.lblColor5 = new System.Windows.Forms.Label();
            this.btnPick5 = new RenleZa.Controls.ButtonPick();
            this.button5 = new System.Windows.Forms.Button();
            this.lblColor4 = new System.Windows.Forms.Label();
            this.btnPick4 = new RenleZa.Controls.ButtonPick();
            this.button4 = new System.Windows.Forms.Button();
            this.lblColor2 = new System.Windows.Forms.Label();
            this.btnPick2 = new RenleZa.Controls.ButtonPick();
            this.button2 = new System.Windows.Forms.Button();
            this.lblColor1 = new System.Windows.Forms.Label();
            this.btnPick1 = new RenleZa.Controls.ButtonPick();
            this.button1 = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.colorPick = new RenleZa.Controls.ColorPick();
            this.preview = new RenleZa.Preview();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnOKExportAsLayers);
            this.panel1.Controls.Add(this.cancelButton);
            this.panel1.Controls.Add(this.okButton);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Location = new System.Drawing.Point(0, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(830, 244);
            this.panel1.TabIndex = 1;
            // 
            // btnOKExportAsLayers
            // 
            this.btnOKExportAsLayers.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnOKExportAsLayers.Location = new System.Drawing.Point(308, 208);
            this.btnOKExportAsLayers.Name = "btnOKExportAsLayers";
            this.btnOKExportAsLayers.Size = new System.Drawing.Size(200, 28);
            this.btnOKExportAsLayers.TabIndex = 120;
            this.btnOKExportAsLayers.Text = "OK + Export as Layers";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(512, 208);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(100, 28);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(204, 208);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(100, 28);
            this.okButton.TabIndex = 7;
            this.okButton.Text = "OK";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.listClipArt);
            this.groupBox1.Controls.Add(this.trackBar2);
            this.groupBox1.Controls.Add(this.trackBar1);
            this.groupBox1.Controls.Add(this.cmbList1);
            this.groupBox1.Controls.Add(this.lblList1);
            this.groupBox1.Controls.Add(this.checkBox3);
            this.groupBox1.Controls.Add(this.checkBox2);
            this.groupBox1.Controls.Add(this.checkBox1);
            this.groupBox1.Controls.Add(this.button3);
            this.groupBox1.Controls.Add(this.btnPick3);
            this.groupBox1.Controls.Add(this.lblColor3);
            this.groupBox1.Controls.Add(this.lblColor5);
            this.groupBox1.Controls.Add(this.btnPick5);
            this.groupBox1.Controls.Add(this.button5);
            this.groupBox1.Controls.Add(this.lblColor4);
            this.groupBox1.Controls.Add(this.btnPick4);
            this.groupBox1.Controls.Add(this.button4);
            this.groupBox1.Controls.Add(this.lblColor2);
            this.groupBox1.Controls.Add(this.btnPick2);
            this.groupBox1.Controls.Add(this.button2);
            this.groupBox1.Controls.Add(this.lblColor1);
            this.groupBox1.Controls.Add(this.btnPick1);
            this.groupBox1.Controls.Add(this.button1);
            this.groupBox1.Location = new System.Drawing.Point(10, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(811, 193);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            // 
            // listClipArt
            // 
            this.listClipArt.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listClipArt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.listClipArt.IntegralHeight = false;
            this.listClipArt.ItemHeight = 80;
            this.listClipArt.Location = new System.Drawing.Point(672, 18);
            this.listClipArt.Name = "listClipArt";
            this.listClipArt.Size = new System.Drawing.Size(127, 86);
            this.listClipArt.TabIndex = 155;
            this.listClipArt.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listClipArt_DrawItem);
            this.listClipArt.SelectedIndexChanged += new System.EventHandler(this.listClipArt_SelectedIndexChanged);
            // 
            // trackBar2
            // 
            this.trackBar2.BackColor = System.Drawing.SystemColors.Control;
            this.trackBar2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackBar2.GradientColor1 = Color.Black;
            this.trackBar2.GradientColor2 = Color.White;
            this.trackBar2.Location = new System.Drawing.Point(10, 51);
            this.trackBar2.Name = "trackBar2";
            this.trackBar2.Size = new System.Drawing.Size(652, 28);
            this.trackBar2.TabIndex = 154;
            this.trackBar2.ValueChanged += new System.EventHandler(this.trackBar2_ValueChanged);
            this.trackBar2.SliderMouseUp += new System.EventHandler(this.trackBar2_SliderMouseUp);
            // 
            // trackBar1
            // 
            this.trackBar1.BackColor = System.Drawing.SystemColors.Control;
            this.trackBar1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackBar1.GradientColor1 = Color.Black;
            this.trackBar1.GradientColor2 = Color.White;
            this.trackBar1.Location = new System.Drawing.Point(10, 18);
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(652, 28);
            this.trackBar1.TabIndex = 153;
            this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
            this.trackBar1.SliderMouseUp += new System.EventHandler(this.trackBar1_SliderMouseUp);
            // 
            // cmbList1
            // 
            this.cmbList1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbList1.Location = new System.Drawing.Point(544, 156);
            this.cmbList1.Name = "cmbList1";
            this.cmbList1.Size = new System.Drawing.Size(260, 28);
            this.cmbList1.TabIndex = 152;
            this.cmbList1.SelectedIndexChanged += new System.EventHandler(this.cmbList1_SelectedIndexChanged);
            // 
            // lblList1
            // 
            this.lblList1.AutoSize = true;
            this.lblList1.Location = new System.Drawing.Point(471, 162);
            this.lblList1.Name = "lblList1";
            this.lblList1.Size = new System.Drawing.Size(56, 20);
            this.lblList1.TabIndex = 151;
            this.lblList1.Text = "lblList1";
            // 
            // checkBox3
            // 
            this.checkBox3.Location = new System.Drawing.Point(470, 88);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(192, 23);
            this.checkBox3.TabIndex = 97;
            this.checkBox3.Text = "checkBox3";
            this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
            // 
            // checkBox2
            // 
            this.checkBox2.Location = new System.Drawing.Point(236, 88);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(221, 23);
            this.checkBox2.TabIndex = 95;
            this.checkBox2.Text = "checkBox2";
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // checkBox1
            // 
            this.checkBox1.Location = new System.Drawing.Point(12, 88);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(220, 23);
            this.checkBox1.TabIndex = 94;
            this.checkBox1.Text = "checkBox1";
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // button3
            // 
            this.button3.BackColor = System.Drawing.Color.White;
            this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button3.Location = new System.Drawing.Point(236, 118);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(28, 28);
            this.button3.TabIndex = 85;
            this.button3.UseVisualStyleBackColor = true;
            this.button3.BackColorChanged += new System.EventHandler(this.button3_BackColorChanged);
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // btnPick3
            // 
            this.btnPick3.Location = new System.Drawing.Point(270, 118);
            this.btnPick3.Name = "btnPick3";
            this.btnPick3.Size = new System.Drawing.Size(28, 28);
            this.btnPick3.TabIndex = 87;
            this.btnPick3.Click += new System.EventHandler(this.btnPick3_Click);
            // 
            // lblColor3
            // 
            this.lblColor3.AutoSize = true;
            this.lblColor3.Location = new System.Drawing.Point(303, 123);
            this.lblColor3.Name = "lblColor3";
            this.lblColor3.Size = new System.Drawing.Size(53, 20);
            this.lblColor3.TabIndex = 86;
            this.lblColor3.Text = "Color3";
            // 
            // lblColor5
            // 
            this.lblColor5.AutoSize = true;
            this.lblColor5.Location = new System.Drawing.Point(540, 124);
            this.lblColor5.Name = "lblColor5";
            this.lblColor5.Size = new System.Drawing.Size(53, 20);
            this.lblColor5.TabIndex = 92;
            this.lblColor5.Text = "Color5";
            // 
            // btnPick5
            // 
            this.btnPick5.Location = new System.Drawing.Point(504, 120);
            this.btnPick5.Name = "btnPick5";
            this.btnPick5.Size = new System.Drawing.Size(28, 28);
            this.btnPick5.TabIndex = 93;
            this.btnPick5.Click += new System.EventHandler(this.btnPick5_Click);
            // 
            // button5
            // 
            this.button5.BackColor = System.Drawing.Color.White;
            this.button5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button5.Location = new System.Drawing.Point(470, 120);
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
            this.lblColor4.Location = new System.Drawing.Point(303, 160);
            this.lblColor4.Name = "lblColor4";
            this.lblColor4.Size = new System.Drawing.Size(53, 20);
            this.lblColor4.TabIndex = 89;
            this.lblColor4.Text = "Color4";
            // 
            // btnPick4
            // 
            this.btnPick4.Location = new System.Drawing.Point(270, 155);
            this.btnPick4.Name = "btnPick4";
            this.btnPick4.Size = new System.Drawing.Size(28, 28);
            this.btnPick4.TabIndex = 90;
            this.btnPick4.Click += new System.EventHandler(this.btnPick4_Click);
            // 
            // button4
            // 
            this.button4.BackColor = System.Drawing.Color.White;
            this.button4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button4.Location = new System.Drawing.Point(236, 155);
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
            this.lblColor2.Location = new System.Drawing.Point(80, 160);
            this.lblColor2.Name = "lblColor2";
            this.lblColor2.Size = new System.Drawing.Size(53, 20);
            this.lblColor2.TabIndex = 83;
            this.lblColor2.Text = "Color2";
            // 
            // btnPick2
            // 
            this.btnPick2.Location = new System.Drawing.Point(45, 155);
            this.btnPick2.Name = "btnPick2";
            this.btnPick2.Size = new System.Drawing.Size(28, 28);
            this.btnPick2.TabIndex = 84;
            this.btnPick2.Click += new System.EventHandler(this.btnPick2_Click);
            // 
            // button2
            // 
            this.button2.BackColor = System.Drawing.Color.White;
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button2.Location = new System.Drawing.Point(12, 155);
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
            this.lblColor1.Location = new System.Drawing.Point(80, 125);
            this.lblColor1.Name = "lblColor1";
            this.lblColor1.Size = new System.Drawing.Size(53, 20);
            this.lblColor1.TabIndex = 70;
            this.lblColor1.Text = "Color1";
            // 
            // btnPick1
            // 
            this.btnPick1.Location = new System.Drawing.Point(44, 120);
            this.btnPick1.Name = "btnPick1";
            this.btnPick1.Size = new System.Drawing.Size(28, 28);
            this.btnPick1.TabIndex = 71;
            this.btnPick1.Click += new System.EventHandler(this.btnPick1_Click);
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.White;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Location = new System.Drawing.Point(12, 120);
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
            this.panel2.Location = new System.Drawing.Point(0, 314);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(833, 248);
            this.panel2.TabIndex = 8;
            // 
            // colorPick
            // 
            this.colorPick.BackColor = System.Drawing.SystemColors.Control;
            this.colorPick.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.colorPick.color = 0;
            this.colorPick.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.colorPick.Location = new System.Drawing.Point(260, 124);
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
            this.preview.Size = new System.Drawing.Size(833, 314);
            this.preview.TabIndex = 2;
            this.preview.RefreshControls += new RenleZa.RefreshControlsEventHandler(this.preview_RefreshControls);
            this.preview.Help += new System.EventHandler(this.preview_Help);
            this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
            // 
            // MazeFromClipArtForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(7, 20);
            this.ClientSize = new System.Drawing.Size(833, 562);
            this.Controls.Add(this.colorPick);
            this.Controls.Add(this.preview);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "MazeFromClipArtForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MazeFromClipArtForm";
            this.Load += new System.EventHandler(this.MazeFromClipArtForm_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MazeFromClipArtForm_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MazeFromClipArtForm_MouseMove);
            this.Resize += new System.EventHandler(this.MazeFromClipArtForm_Resize);
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnPick3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick1)).EndInit();
            this.ResumeLayout(false);

        }

        private void MazeFromClipArtForm_Resize(object sender, EventArgs e)
        {
            ResizeForm();
        }

        public Bitmap Image
        {
            set { preview.Image = value; }
        }

        public IFilter Filter
        {
            get
            {
                return preview.Filter;
            }
            set
            {
                this.filter = value;
                this.info = filter.GetFilterInfo();
                // Raised before any Init* call, because those calls set control values and fire
                // their change handlers. Those handlers pass `updating` on and must not treat the
                // loaded values as user edits.
                updating = true;
                int langIndex = staticVariables.language;
                this.preview.Filter = filter;
                this.preview.Init(staticVariables, randomImagesForm, true);
                this.cancelButton.Text = LP.Text(langIndex, LanguageItem.CANCEL);
                this.Text = filter.Name(langIndex);
                info.InitExportButton(panel1, okButton, cancelButton, btnOKExportAsLayers, langIndex, staticVariables.isCollage);
                info.InitIntParameter(1, langIndex, trackBar1);
                info.InitIntParameter(2, langIndex, trackBar2);
                // Maps the stored third int parameter onto a valid list index. For example, Int3 =
                // 7 with 5 items selects 4.
                listClipArt.SelectedIndex = Utility.Clamp(info.Int3, 0, clipArtItems.Count - 1);
                // DrawItem returns early while `updating` is true, so this queues a repaint that
                // runs after the flag is cleared.
                listClipArt.Invalidate();
                info.InitBoolParameter(1, langIndex, checkBox1);
                info.InitBoolParameter(2, langIndex, checkBox2);
                info.InitBoolParameter(3, langIndex, checkBox3);
                info.InitColorParameter(1, langIndex, lblColor1, button1, btnPick1);
                info.InitColorParameter(2, langIndex, lblColor2, button2, btnPick2);
                info.InitColorParameter(3, langIndex, lblColor3, button3, btnPick3);
                info.InitColorParameter(4, langIndex, lblColor4, button4, btnPick4);
                info.InitColorParameter(5, langIndex, lblColor5, button5, btnPick5);
                info.InitListParameter(1, langIndex, lblList1, cmbList1);
                updating = false;
                if (info.Maximized && !maximized)
                {
                    this.WindowState = FormWindowState.Maximized;
                    maximized = true;
                }
            }
        }

        private void ResizeForm()
        {
            // Skipped when minimized, because the panel sizes then would not reflect the real
            // window.
            if (this.WindowState == FormWindowState.Minimized)
            {
                return;
            }
            panel2.Height = panel1.Height;
            // Centres panel1 horizontally; for example, panel2 width 833 and panel1 width 830 give
            // x = 1.
            panel1.Location = new Point((panel2.Width - panel1.Width) / 2, 0);
        }

        private void MazeFromClipArtForm_Load(object sender, EventArgs e)
        {
            ResizeForm();
        }

        private void preview_RefreshForm(object sender, EventArgs e)
        {
            this.Refresh();
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            info.SetBoolParameter(this, preview, updating, 1,
                checkBox1.Checked);
        }

        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            info.SetBoolParameter(this, preview, updating, 2,
                checkBox2.Checked);
        }

        private void checkBox3_CheckedChanged(object sender, EventArgs e)
        {
            info.SetBoolParameter(this, preview, updating, 3,
                checkBox3.Checked);
        }

        private void trackBar1_ValueChanged(object sender, EventArgs e)
        {
            // The ValueChanged and SliderMouseUp handlers send the same parameter index. They
            // differ only in the last argument: true here and false on mouse release.
            info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, true);
        }

        private void trackBar2_ValueChanged(object sender, EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 2, trackBar2.Value, true);
        }

        private void trackBar1_SliderMouseUp(object sender, EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, false);
        }

        private void trackBar2_SliderMouseUp(object sender, EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 2, trackBar2.Value, false);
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

        private void button_Click(Button button)
        {
            // Utility.SetColor takes `updating` and the shared colorPickerForm. Any colour change
            // it makes reaches the filter through the button's BackColorChanged handler.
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

        /// <summary>
        /// `pickColor` is a copy of the flag, used only to check whether this slot is already
        /// armed. The real field is chosen by `index`.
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
                else if (index == 4)
                {
                    pickColor4 = true;
                }
                else if (index == 5)
                {
                    pickColor5 = true;
                }
                // Capture sends all later mouse events to the form, even over child controls or
                // outside the window, until MouseDown releases it.
                this.Capture = true;
                this.Cursor = cursorColorPick;
            }
        }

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

        private void cmbList1_SelectedIndexChanged(object sender, EventArgs e)
        {
            info.SetListParameter(this, preview, updating, 1, cmbList1.SelectedIndex);
        }

        private void MazeFromClipArtForm_MouseDown(object sender, MouseEventArgs e)
        {
            if (!pickColor1 && !pickColor2 && !pickColor3 && !pickColor4 && !pickColor5)
            {
                return;
            }
            // Only a left click reads a pixel. Any other button falls through to the reset below,
            // which cancels picking without changing a colour.
            if (e.Button == MouseButtons.Left)
            {
                try
                {
                    // The "Display" device context covers the whole screen, so the pixel is read
                    // at screen coordinates. The context is deleted right after the single read.
                    IntPtr hDC = CreateDC("Display", null, null, IntPtr.Zero);
                    Point pt = PointToScreen(new Point(e.X, e.Y));
                    int i = GetPixel(hDC, pt.X, pt.Y);
                    DeleteDC(hDC);
                    // Unpacks the 0x00BBGGRR value: for i = 0x00336699 this gives R = 0x99, G =
                    // 0x66, B = 0x33.
                    Color color = Color.FromArgb(i & 0xff, (i & 0xff00) >> 8, (i & 0xff0000) >> 16);
                    if (pickColor1)
                    {
                        // Setting BackColor raises button1_BackColorChanged, which is how the
                        // picked colour reaches info.SetColorParameter.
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
                    else if (pickColor4)
                    {
                        button4.BackColor = color;
                    }
                    else if (pickColor5)
                    {
                        button5.BackColor = color;
                    }
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(this, ex);
                }
            }

            // Runs for every armed mouse down, whether a colour was read, the read failed, or
            // another button was pressed. It ends pick mode and hides the sample.
            pickColor1 = pickColor2 = pickColor3 = pickColor4 = pickColor5 = false;
            this.Capture = false;
            this.Cursor = Cursors.Default;
            colorPick.Visible = false;
        }

        private void MazeFromClipArtForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (!pickColor1 && !pickColor2 && !pickColor3 && !pickColor4 && !pickColor5)
            {
                return;
            }

            try
            {
                IntPtr hDC = CreateDC("Display", null, null, IntPtr.Zero);
                Point pt = PointToScreen(new Point(e.X, e.Y));
                int i = GetPixel(hDC, pt.X, pt.Y);
                DeleteDC(hDC);
                // Places the sample 16 px right of and below the cursor, and flips it to the other
                // side when it would leave the client area. With client 833×562, sample 292×82 and
                // cursor (600, 500): 616 > 541 gives x = 292, and 516 > 480 gives y = 398.
                colorPick.Location = new Point(
                    e.X + 16 > ClientRectangle.Width - colorPick.Width ? e.X - colorPick.Width - 16 : e.X + 16,
                    e.Y + 16 > ClientRectangle.Height - colorPick.Height ? e.Y - colorPick.Height - 20 : e.Y + 16);
                // The raw COLORREF goes to the sample control unconverted, unlike MouseDown, which
                // builds a Color from it.
                colorPick.color = i;
                colorPick.Visible = true;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        private void preview_Help(object sender, EventArgs e)
        {
            if (helpDelegate != null)
            {
                // Sends the current filter's effect type to the help callback. No callback means
                // help is ignored.
                helpDelegate(filter.GetEffectType());
            }
        }

        private void preview_RefreshControls(object sender, RefreshControlsEventArgs e)
        {
            // Re-assigning the same filter reruns the whole setter, so every control is reloaded
            // from info under the `updating` guard.
            Filter = Filter;
        }

        private void listClipArt_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Null during the constructor's first selection. `updating` is set while the Filter
            // setter selects the stored item, so only user choices are written.
            if (info == null || updating)
            {
                return;
            }

            // The chosen clip-art index is stored as int parameter 3, the value the Filter setter
            // reads back through info.Int3.
            info.SetIntParameter(this, preview, updating, 3, listClipArt.SelectedIndex, false);
        }

        private void listClipArt_DrawItem(object sender, DrawItemEventArgs e)
        {
            DrawItem(e.Graphics, e.Bounds, e.Index);
        }

        private void DrawItem(Graphics g, Rectangle rect, int index)
        {
            // Skips painting while controls are loading; the Invalidate in the Filter setter
            // repaints afterwards.
            if (updating)
            {
                return;
            }

            try
            {
                // The background is filled without anti-aliasing. Smoothing is switched on only
                // for the shape.
                g.SmoothingMode = SmoothingMode.None;
                g.FillRectangle(Brushes.White, rect);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                SolidBrush sbItem = new SolidBrush(clipArtItems[index].color);
                // Insets the shape by 3 px and shrinks it by 7 px on each axis. For example, an 80
                // px high item draws a shape 73 px high starting 3 px down.
                GraphicsPath gpItem = ShapeProvider.GetGraphicsPath(clipArtItems[index].gp, rect.X + 3, rect.Y + 3, rect.Width - 7, rect.Height - 7, 0);
                g.FillPath(sbItem, gpItem);
                // The brush and path are made anew for each item drawn, so both are disposed
                // straight away.
                gpItem.Dispose(); gpItem = null;
                sbItem.Dispose(); sbItem = null;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }
    }
}
