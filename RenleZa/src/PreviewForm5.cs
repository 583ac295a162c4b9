/*
 * Shows one filter in a live preview and edits its parameters in a dialog. Assigning Filter loads
 * five integer sliders, two checkboxes, three color swatches and a brush selector through the
 * filter's FilterInfo. Each control's change handler passes the new value back through that same
 * FilterInfo, along with the preview and the updating flag. A color comes either from the shared
 * picker dialog or from a screen pixel. A pick button arms a flag and captures the mouse, mouse
 * moves show a floating sample, and the next mouse-down writes the color into the matching swatch,
 * whose BackColorChanged handler forwards it.
 */
#region Using directives

using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AdobeColorPicker;
using RenleZa.Controls;

#endregion

namespace RenleZa
{
    public class PreviewForm5 : Form
    {
        /// <summary>
        /// Shared application state; its language value selects the text for every localized
        /// control label.
        /// </summary>
        private readonly StaticVariables staticVariables;
        private readonly RandomImagesForm randomImagesForm;
        private readonly HelpDelegate helpDelegate;
        private ColorPickerForm colorPickerForm;
        /// <summary>
        /// Kept alongside preview.Filter so help and re-initialization can reach the filter; both
        /// are assigned together in the Filter setter.
        /// </summary>
        private IFilter filter;
        /// <summary>
        /// Describes the filter's parameters; it initializes the controls and receives every edited
        /// value.
        /// </summary>
        private FilterInfo info;

        private Cursor cursorColorPick;

        /// <summary>
        /// At most one of these three flags is meant to be set between a pick-button click and the
        /// next mouse-down; each marks which swatch receives the sampled color.
        /// </summary>
        private bool pickColor1;
        private bool pickColor2;
        private bool pickColor3;
        /// <summary>
        /// True only while the Filter setter populates controls, so change events raised during
        /// that load pass true to the Set*Parameter calls.
        /// </summary>
        private bool updating;

        private Panel panel1;
        private Preview preview;
        private ColorPick colorPick;
        private Panel panel2;
        private GroupBox groupBox1;
        private Button button3;
        private ButtonPick btnPick3;
        private BrushControl brushControl;
        private Label lblColor3;
        private CheckBox checkBox2;
        private CheckBox checkBox1;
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
        private MyTrackbar trackBar5;
        private Button cancelButton;
        private Button okButton;

        /// <summary>
        /// Opening a device context on the "Display" driver lets GetPixel read the screen in screen
        /// coordinates; each context is released with DeleteDC right after one read.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateDC(string strDriver, string strDevice, string strOutput, IntPtr pData);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        /// <summary>
        /// Returns a Win32 COLORREF packed as 0x00BBGGRR, with red in the low byte.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int GetPixel(IntPtr hdc, int x, int y);

        private System.ComponentModel.Container components;

        private DateTime dateTime = DateTime.Now;

        /// <summary>
        /// InitializeComponent must run first because every later line uses the controls it
        /// creates. BringToFront keeps the floating sample above the docked preview. One
        /// ColorPickerForm is created here and reused for all three swatches.
        /// </summary>
        public PreviewForm5(StaticVariables staticVariables, RandomImagesForm randomImagesForm, HelpDelegate helpDelegate)
        {
            InitializeComponent();
            new SortTabIndex().Sort(this);
            this.colorPick.BringToFront();
            Utility.SetWindowSize(this, false);
            this.staticVariables = staticVariables;
            this.randomImagesForm = randomImagesForm;
            this.helpDelegate = helpDelegate;
            this.colorPickerForm = new ColorPickerForm(Color.Black, staticVariables);
            this.cursorColorPick = Settings.CURSOR_COLORPICKER;
            this.colorPick.Visible = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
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

            this.panel1.Controls.Add(this.cancelButton);
            this.panel1.Controls.Add(this.okButton);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(830, 304);
            this.panel1.TabIndex = 1;

            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(420, 268);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(100, 28);
            this.cancelButton.TabIndex = 124;
            this.cancelButton.Text = "Cancel";

            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(312, 268);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(100, 28);
            this.okButton.TabIndex = 123;
            this.okButton.Text = "OK";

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
            this.groupBox1.Size = new System.Drawing.Size(811, 253);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;

            this.trackBar5.BackColor = System.Drawing.SystemColors.Control;
            this.trackBar5.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackBar5.GradientColor1 = System.Drawing.Color.Black;
            this.trackBar5.GradientColor2 = System.Drawing.Color.White;
            this.trackBar5.Location = new System.Drawing.Point(12, 148);
            this.trackBar5.Name = "trackBar5";
            this.trackBar5.Size = new System.Drawing.Size(684, 28);
            this.trackBar5.TabIndex = 98;
            this.trackBar5.ValueChanged += new System.EventHandler(this.trackBar5_ValueChanged);
            this.trackBar5.SliderMouseUp += new System.EventHandler(this.trackBar5_SliderMouseUp);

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

            this.button3.BackColor = System.Drawing.Color.White;
            this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button3.Location = new System.Drawing.Point(532, 216);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(28, 28);
            this.button3.TabIndex = 85;
            this.button3.UseVisualStyleBackColor = true;
            this.button3.BackColorChanged += new System.EventHandler(this.button3_BackColorChanged);
            this.button3.Click += new System.EventHandler(this.button3_Click);

            this.btnPick3.BackColor = System.Drawing.Color.Transparent;
            this.btnPick3.Location = new System.Drawing.Point(568, 216);
            this.btnPick3.Margin = new System.Windows.Forms.Padding(4);
            this.btnPick3.Name = "btnPick3";
            this.btnPick3.Size = new System.Drawing.Size(28, 28);
            this.btnPick3.TabIndex = 87;
            this.btnPick3.Click += new System.EventHandler(this.btnPick3_Click);

            this.brushControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.brushControl.Invert = false;
            this.brushControl.Location = new System.Drawing.Point(706, 14);
            this.brushControl.Name = "brushControl";
            this.brushControl.SelectedIndex = 0;
            this.brushControl.Size = new System.Drawing.Size(100, 101);
            this.brushControl.TabIndex = 96;
            this.brushControl.ValuesChanged += new System.EventHandler(this.brushControl_ValuesChanged);

            this.lblColor3.AutoSize = true;
            this.lblColor3.Location = new System.Drawing.Point(604, 220);
            this.lblColor3.Name = "lblColor3";
            this.lblColor3.Size = new System.Drawing.Size(53, 20);
            this.lblColor3.TabIndex = 86;
            this.lblColor3.Text = "Color3";

            this.checkBox2.Location = new System.Drawing.Point(268, 184);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(288, 23);
            this.checkBox2.TabIndex = 95;
            this.checkBox2.Text = "checkBox2";
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);

            this.checkBox1.Location = new System.Drawing.Point(12, 185);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(248, 23);
            this.checkBox1.TabIndex = 94;
            this.checkBox1.Text = "checkBox1";
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);

            this.lblColor2.AutoSize = true;
            this.lblColor2.Location = new System.Drawing.Point(340, 220);
            this.lblColor2.Name = "lblColor2";
            this.lblColor2.Size = new System.Drawing.Size(53, 20);
            this.lblColor2.TabIndex = 83;
            this.lblColor2.Text = "Color2";

            this.btnPick2.BackColor = System.Drawing.Color.Transparent;
            this.btnPick2.Location = new System.Drawing.Point(304, 216);
            this.btnPick2.Margin = new System.Windows.Forms.Padding(4);
            this.btnPick2.Name = "btnPick2";
            this.btnPick2.Size = new System.Drawing.Size(28, 28);
            this.btnPick2.TabIndex = 84;
            this.btnPick2.Click += new System.EventHandler(this.btnPick2_Click);

            this.button2.BackColor = System.Drawing.Color.White;
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button2.Location = new System.Drawing.Point(268, 216);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(28, 28);
            this.button2.TabIndex = 82;
            this.button2.UseVisualStyleBackColor = true;
            this.button2.BackColorChanged += new System.EventHandler(this.button2_BackColorChanged);
            this.button2.Click += new System.EventHandler(this.button2_Click);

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

            this.lblColor1.AutoSize = true;
            this.lblColor1.Location = new System.Drawing.Point(84, 220);
            this.lblColor1.Name = "lblColor1";
            this.lblColor1.Size = new System.Drawing.Size(53, 20);
            this.lblColor1.TabIndex = 70;
            this.lblColor1.Text = "Color1";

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

            this.btnPick1.BackColor = System.Drawing.Color.Transparent;
            this.btnPick1.Location = new System.Drawing.Point(48, 216);
            this.btnPick1.Margin = new System.Windows.Forms.Padding(4);
            this.btnPick1.Name = "btnPick1";
            this.btnPick1.Size = new System.Drawing.Size(28, 28);
            this.btnPick1.TabIndex = 71;
            this.btnPick1.Click += new System.EventHandler(this.btnPick1_Click);

            this.button1.BackColor = System.Drawing.Color.White;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Location = new System.Drawing.Point(12, 216);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(28, 28);
            this.button1.TabIndex = 69;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.BackColorChanged += new System.EventHandler(this.button1_BackColorChanged);
            this.button1.Click += new System.EventHandler(this.button1_Click);

            this.panel2.Controls.Add(this.panel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 280);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(843, 302);
            this.panel2.TabIndex = 8;

            this.colorPick.BackColor = System.Drawing.SystemColors.Control;
            this.colorPick.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.colorPick.color = 0;
            this.colorPick.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.colorPick.Location = new System.Drawing.Point(196, 104);
            this.colorPick.Name = "colorPick";
            this.colorPick.Size = new System.Drawing.Size(292, 82);
            this.colorPick.TabIndex = 6;
            this.colorPick.Visible = false;

            this.preview.Cursor = System.Windows.Forms.Cursors.Default;
            this.preview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.preview.Filter = null;
            this.preview.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.preview.Image = null;
            this.preview.Location = new System.Drawing.Point(0, 0);
            this.preview.Name = "preview";
            this.preview.Size = new System.Drawing.Size(843, 280);
            this.preview.TabIndex = 2;
            this.preview.RefreshControls += new RenleZa.RefreshControlsEventHandler(this.preview_RefreshControls);
            this.preview.Help += new System.EventHandler(this.preview_Help);
            this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);

            this.AutoScaleBaseSize = new System.Drawing.Size(7, 20);
            this.ClientSize = new System.Drawing.Size(843, 582);
            this.Controls.Add(this.colorPick);
            this.Controls.Add(this.preview);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "PreviewForm5";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PreviewForm5";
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

        private void PreviewForm45_Resize(object sender, EventArgs e)
        {
            this.ResizeForm();
        }

        /// <summary>
        /// Write-only; the bitmap goes straight to the preview control.
        /// </summary>
        public Bitmap Image
        {
            set
            {
                this.preview.Image = value;
            }
        }

        /// <summary>
        /// The getter reads back the filter stored in the preview, which the setter assigns from
        /// the same value. The setter calls GetFilterInfo on its argument, so a null value throws a
        /// NullReferenceException.
        /// </summary>
        public IFilter Filter
        {
            get
            {
                return this.preview.Filter;
            }
            set
            {
                this.filter = value;
                this.info = this.filter.GetFilterInfo();
                // Raised before any control is touched, so events fired by the Init calls below
                // all see updating as true; it is cleared only after the last control is loaded.
                this.updating = true;
                int language = this.staticVariables.language;
                // The preview receives the filter before Init so that it can initialize with the
                // filter already in place.
                this.preview.Filter = this.filter;
                this.preview.Init(this.staticVariables, this.randomImagesForm, true);
                this.brushControl.Language = language;
                this.brushControl.SelectedIndex = this.filter.GetBrushIndex();
                this.brushControl.Invert = this.filter.GetBrushInvert();
                this.cancelButton.Text = LP.Text(language, LanguageItem.Cancel);
                this.Text = this.filter.Name(language);
                this.info.InitBrushControl(this.brushControl);
                this.info.InitIntParameter(1, language, this.trackBar1);
                this.info.InitIntParameter(2, language, this.trackBar2);
                this.info.InitIntParameter(3, language, this.trackBar3);
                this.info.InitIntParameter(4, language, this.trackBar4);
                this.info.InitIntParameter(5, language, this.trackBar5);
                this.info.InitBoolParameter(1, language, this.checkBox1);
                this.info.InitBoolParameter(2, language, this.checkBox2);
                this.info.InitColorParameter(1, language, this.lblColor1, this.button1, this.btnPick1);
                this.info.InitColorParameter(2, language, this.lblColor2, this.button2, this.btnPick2);
                this.info.InitColorParameter(3, language, this.lblColor3, this.button3, this.btnPick3);
                this.updating = false;
            }
        }

        /// <summary>
        /// Panel2 is docked to the bottom and only its height is matched here. Panel1 is centered
        /// inside it; for example, with a width of 843 and a panel width of 830, panel1 sits at x =
        /// 6. A narrower window gives a negative x and clips both edges.
        /// </summary>
        private void ResizeForm()
        {
            // A minimized form is skipped so its collapsed size does not reposition the panels.
            if (this.WindowState == FormWindowState.Minimized)
            {
                return;
            }
            this.panel2.Height = this.panel1.Height;
            this.panel1.Location = new Point((this.panel2.Width - this.panel1.Width) / 2, 0);
        }

        private void PreviewForm45_Load(object sender, EventArgs e)
        {
            this.ResizeForm();
        }

        private void preview_RefreshForm(object sender, EventArgs e)
        {
            this.Refresh();
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            this.info.SetBoolParameter(this, this.preview, this.updating, 1, this.checkBox1.Checked);
        }

        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            this.info.SetBoolParameter(this, this.preview, this.updating, 2, this.checkBox2.Checked);
        }

        /// <summary>
        /// ValueChanged passes true as the last argument, and SliderMouseUp passes false for the
        /// same parameter. The FilterInfo therefore hears about a drag both while it moves and once
        /// more on release.
        /// </summary>
        private void trackBar1_ValueChanged(object sender, EventArgs e)
        {
            this.info.SetIntParameter(this, this.preview, this.updating, 1, this.trackBar1.Value, true);
        }

        private void trackBar1_SliderMouseUp(object sender, EventArgs e)
        {
            this.info.SetIntParameter(this, this.preview, this.updating, 1, this.trackBar1.Value, false);
        }

        private void trackBar2_ValueChanged(object sender, EventArgs e)
        {
            this.info.SetIntParameter(this, this.preview, this.updating, 2, this.trackBar2.Value, true);
        }

        private void trackBar2_SliderMouseUp(object sender, EventArgs e)
        {
            this.info.SetIntParameter(this, this.preview, this.updating, 2, this.trackBar2.Value, false);
        }

        private void trackBar3_ValueChanged(object sender, EventArgs e)
        {
            this.info.SetIntParameter(this, this.preview, this.updating, 3, this.trackBar3.Value, true);
        }

        private void trackBar3_SliderMouseUp(object sender, EventArgs e)
        {
            this.info.SetIntParameter(this, this.preview, this.updating, 3, this.trackBar3.Value, false);
        }

        private void trackBar4_ValueChanged(object sender, EventArgs e)
        {
            this.info.SetIntParameter(this, this.preview, this.updating, 4, this.trackBar4.Value, true);
        }

        private void trackBar4_SliderMouseUp(object sender, EventArgs e)
        {
            this.info.SetIntParameter(this, this.preview, this.updating, 4, this.trackBar4.Value, false);
        }

        private void trackBar5_ValueChanged(object sender, EventArgs e)
        {
            this.info.SetIntParameter(this, this.preview, this.updating, 5, this.trackBar5.Value, true);
        }

        private void trackBar5_SliderMouseUp(object sender, EventArgs e)
        {
            this.info.SetIntParameter(this, this.preview, this.updating, 5, this.trackBar5.Value, false);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.button_Click(this.button1);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.button_Click(this.button2);
        }

        private void button3_Click(object sender, EventArgs e)
        {
            this.button_Click(this.button3);
        }

        /// <summary>
        /// Opens the shared color dialog for the given swatch; any resulting BackColor change
        /// reaches the filter through that swatch's BackColorChanged handler.
        /// </summary>
        private void button_Click(Button button)
        {
            Utility.SetColor(this.updating, this.colorPickerForm, button, this.staticVariables);
        }

        /// <summary>
        /// The current flag is passed by value, so btnPick_Click can only read it and sets the
        /// field itself by index.
        /// </summary>
        private void btnPick1_Click(object sender, EventArgs e)
        {
            this.btnPick_Click(this.pickColor1, 1);
        }

        private void btnPick2_Click(object sender, EventArgs e)
        {
            this.btnPick_Click(this.pickColor2, 2);
        }

        private void btnPick3_Click(object sender, EventArgs e)
        {
            this.btnPick_Click(this.pickColor3, 3);
        }

        /// <summary>
        /// A click on an already-armed pick does nothing. Otherwise the flag is armed and the mouse
        /// is captured, so the form receives the next move and click even outside its client area.
        /// </summary>
        private void btnPick_Click(bool pickColor, int index)
        {
            if (!pickColor)
            {
                if (index == 1)
                {
                    this.pickColor1 = true;
                }
                else if (index == 2)
                {
                    this.pickColor2 = true;
                }
                else if (index == 3)
                {
                    this.pickColor3 = true;
                }
                this.Capture = true;
                this.Cursor = this.cursorColorPick;
            }
        }

        /// <summary>
        /// Fires for both the dialog and screen-pixel paths. Because WinForms raises
        /// BackColorChanged only when the color actually differs, re-picking the current color
        /// sends nothing.
        /// </summary>
        private void button1_BackColorChanged(object sender, EventArgs e)
        {
            this.info.SetColorParameter(this, this.preview, this.updating, 1, this.button1.BackColor);
        }

        private void button2_BackColorChanged(object sender, EventArgs e)
        {
            this.info.SetColorParameter(this, this.preview, this.updating, 2, this.button2.BackColor);
        }

        private void button3_BackColorChanged(object sender, EventArgs e)
        {
            this.info.SetColorParameter(this, this.preview, this.updating, 3, this.button3.BackColor);
        }

        /// <summary>
        /// Returns at once unless a pick is armed. Only the left button samples a color, while any
        /// other button cancels the pick. Either way, the cleanup at the end disarms all three
        /// flags, releases capture, restores the cursor and hides the sample.
        /// </summary>
        private void PreviewForm45_MouseDown(object sender, MouseEventArgs e)
        {
            if (!this.pickColor1 && !this.pickColor2 && !this.pickColor3)
            {
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                try
                {
                    IntPtr dc = CreateDC("Display", null, null, IntPtr.Zero);
                    Point screenPoint = this.PointToScreen(new Point(e.X, e.Y));
                    int pixel = GetPixel(dc, screenPoint.X, screenPoint.Y);
                    DeleteDC(dc);
                    // Unpacks the COLORREF into RGB. For example, 0x00336699 gives R=0x99, G=0x66
                    // and B=0x33.
                    Color color = Color.FromArgb(pixel & 0xFF, (pixel & 0xFF00) >> 8, (pixel & 0xFF0000) >> 16);
                    // If more than one flag were set, swatch 1 wins, then 2, then 3.
                    if (this.pickColor1)
                    {
                        this.button1.BackColor = color;
                    }
                    else if (this.pickColor2)
                    {
                        this.button2.BackColor = color;
                    }
                    else if (this.pickColor3)
                    {
                        this.button3.BackColor = color;
                    }
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(this, ex);
                }
            }
            this.pickColor3 = false;
            this.pickColor2 = false;
            this.pickColor1 = false;
            this.Capture = false;
            this.Cursor = Cursors.Default;
            this.colorPick.Visible = false;
        }

        /// <summary>
        /// Runs only while a pick is armed and shows the pixel under the cursor in the floating
        /// sample.
        /// </summary>
        private void PreviewForm45_MouseMove(object sender, MouseEventArgs e)
        {
            if (!this.pickColor1 && !this.pickColor2 && !this.pickColor3)
            {
                return;
            }
            try
            {
                IntPtr dc = CreateDC("Display", null, null, IntPtr.Zero);
                Point screenPoint = this.PointToScreen(new Point(e.X, e.Y));
                int pixel = GetPixel(dc, screenPoint.X, screenPoint.Y);
                DeleteDC(dc);
                // Places the sample 16 px right of and below the cursor, flipping it to the other
                // side when it would overflow the client area. For example, with a width of 843, a
                // sample width of 292 and e.X = 600, 616 exceeds 551, so x = 600 − 292 − 16 = 292.
                // Vertically, the flip subtracts 20 instead of 16.
                this.colorPick.Location = new Point((e.X + 16) > (this.ClientRectangle.Width - this.colorPick.Width) ? (e.X - this.colorPick.Width - 16) : (e.X + 16), (e.Y + 16) > (this.ClientRectangle.Height - this.colorPick.Height) ? (e.Y - this.colorPick.Height - 20) : (e.Y + 16));
                // Receives the raw COLORREF, not a converted Color.
                this.colorPick.color = pixel;
                this.colorPick.Visible = true;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Asks for help on the current filter's effect type, but only when a help callback was
        /// supplied.
        /// </summary>
        private void preview_Help(object sender, EventArgs e)
        {
            if (this.helpDelegate != null)
            {
                this.helpDelegate.Invoke(this.filter.GetEffectType());
            }
        }

        /// <summary>
        /// Reassigning Filter to itself reruns the setter, which reloads every control from the
        /// filter with updating held true.
        /// </summary>
        private void preview_RefreshControls(object sender, RefreshControlsEventArgs e)
        {
            this.Filter = this.Filter;
        }

        /// <summary>
        /// The brush selection and inversion are written into the filter first, and then the
        /// preview recomputes it through RefreshFilter.
        /// </summary>
        private void brushControl_ValuesChanged(object sender, EventArgs e)
        {
            this.Refresh();
            this.Filter.SetBrushIndex(this.brushControl.SelectedIndex);
            this.Filter.SetBrushInvert(this.brushControl.Invert);
            this.RefreshFilter();
        }

        private void RefreshFilter()
        {
            this.preview.RefreshFilter();
        }
    }
}
