/*
 * Shows a filter-settings dialog: a Preview control fills the top, and a centred bottom panel
 * holds four sliders, two check boxes, two colour swatches with screen-pick buttons, a brush
 * selector and the dialog-result buttons. Assigning Filter fetches the filter's FilterInfo, which
 * labels and configures every control. After that, each control event is forwarded to FilterInfo
 * together with the form, the preview and the updating flag. The screen colour picker captures the
 * mouse, reads desktop pixels through GDI while the mouse moves, and commits a colour to a swatch
 * on the next click. Filter must be assigned before the user can touch any control, because every
 * handler reads info.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Web;
using System.Management;
using RenleZa;

namespace RenleZa
{
    public class PreviewForm4 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shared program state; its language drives all localized text and isCollage is passed to
        /// the export-button setup.
        /// </summary>
        private StaticVariables staticVariables;
        private RandomImagesForm randomImagesForm;
        /// <summary>
        /// Called with the filter's effect type when the preview raises Help; it may be null, in
        /// which case Help does nothing.
        /// </summary>
        private HelpDelegate helpDelegate;
        /// <summary>
        /// A single picker dialog, created once with black as its start colour and reused by both
        /// colour swatches.
        /// </summary>
        private AdobeColorPicker.ColorPickerForm colorPickerForm;
        /// <summary>
        /// Kept alongside preview.Filter so that Help can ask for the effect type; info is derived
        /// from it each time Filter is assigned.
        /// </summary>
        private IFilter filter;
        private FilterInfo info;

        //
        // Color Picker
        //
        private System.Windows.Forms.Cursor cursorColorPick;
        /// <summary>
        /// True from a click on btnPick1 until the next mouse-down on the form; while either pick
        /// flag is set, mouse moves show the live colour under the cursor.
        /// </summary>
        private bool pickColor1;
        private bool pickColor2;
        /// <summary>
        /// Set to true for the whole body of the Filter setter, so that every change handler raised
        /// while the controls are being initialized passes true to FilterInfo instead of false.
        /// </summary>
        private bool updating;

        private System.Windows.Forms.Panel panel1;
        private Preview preview;
        private RenleZa.Controls.ColorPick colorPick;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox groupBox1;
        private RenleZa.Controls.BrushControl brushControl;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label lblColor2;
        private RenleZa.Controls.ButtonPick btnPick2;
        private System.Windows.Forms.Button button2;
        private MyTrackbar trackBar3;
        private System.Windows.Forms.Label lblColor1;
        private MyTrackbar trackBar2;
        private MyTrackbar trackBar1;
        private RenleZa.Controls.ButtonPick btnPick1;
        private System.Windows.Forms.Button button1;
        private MyTrackbar trackBar4;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.Button btnOKExportAsLayers;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        //===========================================================
        // Constructors
        //===========================================================
        public PreviewForm4(StaticVariables staticVariables, RandomImagesForm randomImagesForm, HelpDelegate helpDelegate)
        {
            // Controls must exist before the tab order is sorted and before colorPick is raised or
            // hidden.
            InitializeComponent();
            SortTabIndex stabIndex = new SortTabIndex();
            stabIndex.Sort(this);
            // The colour readout floats over the preview, so it must sit first in the z-order;
            // otherwise the docked preview would paint over it.
            this.colorPick.BringToFront();
            Utility.SetWindowSize(this, false);
            this.staticVariables = staticVariables;
            this.randomImagesForm = randomImagesForm;
            this.helpDelegate = helpDelegate;
            this.colorPickerForm = new AdobeColorPicker.ColorPickerForm(Color.Black, staticVariables);
            this.cursorColorPick = Settings.CURSOR_COLORPICKER;
            this.colorPick.Visible = false;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released here, and only on an explicit dispose, not
            // during finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.btnOKExportAsLayers = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.trackBar4 = new RenleZa.MyTrackbar();
            this.brushControl = new RenleZa.Controls.BrushControl();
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
            this.panel1.Size = new System.Drawing.Size(830, 240);
            this.panel1.TabIndex = 1;
            // 
            // btnOKExportAsLayers
            // 
            this.btnOKExportAsLayers.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnOKExportAsLayers.Location = new System.Drawing.Point(320, 200);
            this.btnOKExportAsLayers.Name = "btnOKExportAsLayers";
            this.btnOKExportAsLayers.Size = new System.Drawing.Size(200, 28);
            this.btnOKExportAsLayers.TabIndex = 123;
            this.btnOKExportAsLayers.Text = "OK + Export as Layers";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(528, 200);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(100, 28);
            this.cancelButton.TabIndex = 122;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(212, 200);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(100, 28);
            this.okButton.TabIndex = 121;
            this.okButton.Text = "OK";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBox2);
            this.groupBox1.Controls.Add(this.trackBar4);
            this.groupBox1.Controls.Add(this.brushControl);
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
            this.groupBox1.Size = new System.Drawing.Size(811, 189);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            // 
            // checkBox2
            // 
            this.checkBox2.Location = new System.Drawing.Point(536, 156);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(264, 23);
            this.checkBox2.TabIndex = 98;
            this.checkBox2.Text = "checkBox2";
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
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
            // brushControl
            // 
            this.brushControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.brushControl.Invert = false;
            this.brushControl.Location = new System.Drawing.Point(706, 14);
            this.brushControl.Name = "brushControl";
            this.brushControl.SelectedIndex = 0;
            this.brushControl.Size = new System.Drawing.Size(100, 97);
            this.brushControl.TabIndex = 96;
            this.brushControl.ValuesChanged += new System.EventHandler(this.brushControl_ValuesChanged);
            // 
            // checkBox1
            // 
            this.checkBox1.Location = new System.Drawing.Point(12, 156);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(252, 23);
            this.checkBox1.TabIndex = 94;
            this.checkBox1.Text = "checkBox1";
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // lblColor2
            // 
            this.lblColor2.AutoSize = true;
            this.lblColor2.Location = new System.Drawing.Point(605, 157);
            this.lblColor2.Name = "lblColor2";
            this.lblColor2.Size = new System.Drawing.Size(53, 20);
            this.lblColor2.TabIndex = 83;
            this.lblColor2.Text = "Color2";
            // 
            // btnPick2
            // 
            this.btnPick2.BackColor = System.Drawing.Color.Transparent;
            this.btnPick2.Location = new System.Drawing.Point(571, 152);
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
            this.button2.Location = new System.Drawing.Point(538, 152);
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
            this.lblColor1.Location = new System.Drawing.Point(341, 157);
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
            this.btnPick1.Location = new System.Drawing.Point(305, 152);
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
            this.button1.Location = new System.Drawing.Point(272, 152);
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
            this.panel2.Location = new System.Drawing.Point(0, 337);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(847, 237);
            this.panel2.TabIndex = 8;
            // 
            // colorPick
            // 
            this.colorPick.BackColor = System.Drawing.SystemColors.Control;
            this.colorPick.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.colorPick.color = 0;
            this.colorPick.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.colorPick.Location = new System.Drawing.Point(336, 124);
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
            this.preview.Size = new System.Drawing.Size(847, 337);
            this.preview.TabIndex = 2;
            this.preview.RefreshControls += new RefreshControlsEventHandler(this.preview_RefreshControls);
            this.preview.Help += new System.EventHandler(this.preview_Help);
            this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
            // 
            // PreviewForm4
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(7, 20);
            this.ClientSize = new System.Drawing.Size(847, 574);
            this.Controls.Add(this.colorPick);
            this.Controls.Add(this.preview);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Segoe UI", 9.0F);
            this.Name = "PreviewForm4";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PreviewForm4";
            this.Load += new System.EventHandler(this.PreviewForm4_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PreviewForm4_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PreviewForm4_MouseMove);
            this.Resize += new System.EventHandler(this.PreviewForm4_Resize);
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        //===========================================================
        // PreviewForm4_Resize
        //===========================================================
        private void PreviewForm4_Resize(object sender, System.EventArgs e)
        {
            // Re-centres the button panel whenever the window size changes.
            ResizeForm();
        }

        //===========================================================
        // Image
        //===========================================================
        public Bitmap Image
        {
            // Write-only: the bitmap goes straight to the preview, and this form keeps no copy of
            // it.
            set { preview.Image = value; }
        }

        //===========================================================
        // Filter
        //===========================================================
        public IFilter Filter
        {
            // Returns the preview's filter rather than the private field; the two match once the
            // setter has run.
            get { return preview.Filter; }
            // Value must not be null, because GetFilterInfo is called on it at once. Assigning the
            // current filter again rebuilds every control from its state, which is how
            // preview_RefreshControls works.
            set 
            {
                this.filter = value;
                this.info = filter.GetFilterInfo();
                updating = true;
                int language = staticVariables.language;
                preview.Filter = filter;
                // The preview is initialized only after it has received the filter, so that Init
                // can use it.
                preview.Init(staticVariables, randomImagesForm, true);
                brushControl.Language = language;
                // Brush index and invert are pushed into the brush control before InitBrushControl
                // runs, so that method starts from the filter's stored brush values.
                brushControl.SelectedIndex = filter.GetBrushIndex();
                brushControl.Invert = filter.GetBrushInvert();
                cancelButton.Text = LP.Text(language, LanguageItem.Cancel);
                this.Text = filter.Name(language);

                this.info.InitBrushControl(brushControl);                
                // FilterInfo lays out the OK, Cancel and Export buttons inside panel1, and can use
                // isCollage to change how the export button is set up.
                this.info.InitExportButton(this.panel1, okButton, cancelButton, btnOKExportAsLayers, language, staticVariables.isCollage);
                // Parameter slots are numbered from 1; each slider, check box and colour trio is
                // bound to the same slot number that its change handler later sends to FilterInfo.
                this.info.InitIntParameter(1, language, trackBar1);
                this.info.InitIntParameter(2, language, trackBar2);
                this.info.InitIntParameter(3, language, trackBar3);
                this.info.InitIntParameter(4, language, trackBar4);
                this.info.InitBoolParameter(1, language, checkBox1);
                this.info.InitBoolParameter(2, language, checkBox2);
                this.info.InitColorParameter(1, language, lblColor1, button1, btnPick1);
                this.info.InitColorParameter(2, language, lblColor2, button2, btnPick2);                 

                // Cleared only after all controls are set, so that later user edits reach
                // FilterInfo with updating false.
                updating = false;
            }
        }

        //===========================================================
        // ResizeForm
        //===========================================================
        private void ResizeForm()
        {
            // When minimized the client area collapses, so centring would give a meaningless
            // offset.
            if (this.WindowState == FormWindowState.Minimized)
            {
                return;
            }
            panel2.Height = panel1.Height;
            // Centres panel1 horizontally: with panel2 at 847 wide and panel1 at 830, x = (847 -
            // 830) / 2 = 8.
            panel1.Location = new Point((this.panel2.Width - panel1.Width) / 2, 0);
        }

        //===========================================================
        // PreviewForm4_Load
        //===========================================================
        private void PreviewForm4_Load(object sender, System.EventArgs e)
        {
            // Runs the same layout as Resize, so the panel is centred before the form first
            // appears.
            ResizeForm();
        }

        //===========================================================
        // preview_RefreshForm
        //===========================================================        
        private void preview_RefreshForm(object sender, System.EventArgs e)
        {
            this.Refresh();
        }

        //===========================================================
        // checkBox1_CheckedChanged
        //===========================================================        
        private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
        {
            // Check box handlers send the slot number and new state; FilterInfo decides how the
            // preview reacts.
            info.SetBoolParameter(this, preview, updating, 1, checkBox1.Checked);
        }

        //===========================================================
        // checkBox2_CheckedChanged
        //===========================================================        
        private void checkBox2_CheckedChanged(object sender, System.EventArgs e)
        {
            info.SetBoolParameter(this, preview, updating, 2, checkBox2.Checked);
        }

        //===========================================================
        // trackBar1_ValueChanged
        //===========================================================        
        private void trackBar1_ValueChanged(object sender, System.EventArgs e)
        {
            // ValueChanged passes true as the last argument while the slider is dragging; the
            // matching SliderMouseUp handler sends the same value with false once the drag ends.
            info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, true);
        }

        //===========================================================
        // trackBar1_SliderMouseUp
        //===========================================================        
        private void trackBar1_SliderMouseUp(object sender, System.EventArgs e)
        {
            // Final value after the drag ends, sent with false in place of ValueChanged's true.
            info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, false);
        }

        //===========================================================
        // trackBar2_ValueChanged
        //===========================================================
        private void trackBar2_ValueChanged(object sender, System.EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 2, trackBar2.Value, true);
        }

        //===========================================================
        // trackBar2_SliderMouseUp
        //===========================================================
        private void trackBar2_SliderMouseUp(object sender, System.EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 2, trackBar2.Value, false);
        }

        //===========================================================
        // trackBar3_ValueChanged
        //===========================================================
        private void trackBar3_ValueChanged(object sender, System.EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 3, trackBar3.Value, true);
        }

        //===========================================================
        // trackBar3_SliderMouseUp
        //===========================================================
        private void trackBar3_SliderMouseUp(object sender, System.EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 3, trackBar3.Value, false);
        }

        //===========================================================
        // trackBar4_ValueChanged
        //===========================================================
        private void trackBar4_ValueChanged(object sender, System.EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 4, trackBar4.Value, true);
        }

        //===========================================================
        // trackBar4_SliderMouseUp
        //===========================================================
        private void trackBar4_SliderMouseUp(object sender, System.EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 4, trackBar4.Value, false);
        }

        //===========================================================
        // button1_Click
        //===========================================================
        private void button1_Click(object sender, System.EventArgs e)
        {
            // Both swatches share button_Click, which edits the clicked button's BackColor through
            // the shared picker dialog.
            button_Click(button1);
        }

        //===========================================================
        // button2_Click
        //===========================================================
        private void button2_Click(object sender, System.EventArgs e)
        {
            button_Click(button2);
        }

        //===========================================================
        // button_Click
        //===========================================================
        private void button_Click(System.Windows.Forms.Button button)
        {
            // Any colour the picker applies to the button's BackColor raises BackColorChanged,
            // which then forwards that colour to FilterInfo.
            Utility.SetColor(updating, colorPickerForm, button, staticVariables);
        }

        //===========================================================
        // btnPick1_Click
        //===========================================================
        private void btnPick1_Click(object sender, System.EventArgs e)
        {
            // The flag is passed by value, so btnPick_Click only reads it and sets the field
            // itself by index.
            btnPick_Click(pickColor1, 1);
        }

        //===========================================================
        // btnPick2_Click
        //===========================================================
        private void btnPick2_Click(object sender, System.EventArgs e)
        {
            btnPick_Click(pickColor2, 2);
        }

        //===========================================================
        // btnPick_Click
        //===========================================================
        private void btnPick_Click(bool pickColor, int index)
        {
            // If that target is already in pick mode, a second click does nothing. Otherwise the
            // form captures the mouse so that moves and clicks outside its bounds still arrive
            // here.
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
                // Capture sends later mouse moves and presses to the form itself, which is where
                // the pick handlers listen.
                Capture = true;
                Cursor = cursorColorPick;
            }
        }

        //===========================================================
        // button1_BackColorChanged
        //===========================================================
        private void button1_BackColorChanged(object sender, System.EventArgs e)
        {
            // Fires for every BackColor assignment, whether from the picker dialog or from a
            // screen pick, so both routes update the filter the same way.
            info.SetColorParameter(this, preview, updating, 1, button1.BackColor);
        }

        //===========================================================
        // button2_BackColorChanged
        //===========================================================
        private void button2_BackColorChanged(object sender, System.EventArgs e)
        {
            info.SetColorParameter(this, preview, updating, 2, button2.BackColor);
        }

        //===========================================================
        // PreviewForm4_MouseDown
        //===========================================================
        private void PreviewForm4_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Ordinary clicks on the form are ignored unless a screen pick is pending.
            if (!pickColor1 && !pickColor2)
            {
                return;
            }
            // Only the left button commits a colour; any other button falls through and just
            // cancels pick mode.
            if (e.Button == MouseButtons.Left)
            {
                try
                {
                    // A device context for the whole display lets GetPixel read any point on
                    // screen, not just this window. Mouse coordinates are relative to the form, so
                    // they are converted to screen coordinates first.
                    IntPtr dcDesk = PreviewForm4.CreateDC("Display", null, null, IntPtr.Zero);
                    Point pos = this.PointToScreen(new Point(e.X, e.Y));
                    uint clr = (uint)PreviewForm4.GetPixel(dcDesk, pos.X, pos.Y);
                    PreviewForm4.DeleteDC(dcDesk);
                    // GetPixel returns 0x00BBGGRR, with red in the low byte. For example
                    // 0x00336699 gives R = 0x99 = 153, G = 0x66 = 102 and B = 0x33 = 51.
                    Color c = Color.FromArgb((int)(clr & 0x000000FF), (int)(clr & 0x0000FF00) >> 8, (int)(clr & 0x00FF0000) >> 16);

                    // Colour 1 takes priority if both flags are somehow set; assigning BackColor
                    // raises BackColorChanged, which updates the filter.
                    if (pickColor1)
                    {
                        button1.BackColor = c;
                    }
                    else if (pickColor2)
                    {
                        button2.BackColor = c;
                    }
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(this, ex);
                }
            }
            // Pick mode always ends here, whether the pick succeeded, failed or was cancelled: the
            // flags are cleared, capture is released, the cursor is restored and the readout is
            // hidden.
            pickColor1 = pickColor2 = false;
            Capture = false;
            this.Cursor = Cursors.Default;
            colorPick.Visible = false;
        }

        //===========================================================
        // PreviewForm4_MouseMove
        //===========================================================
        private void PreviewForm4_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Without a pending pick, mouse moves over the form need no work.
            if (!pickColor1 && !pickColor2)
            {
                return;
            }
            try
            {
                // Opens and releases a display DC on every move, so no GDI handle is held between
                // events.
                IntPtr dcDesk = PreviewForm4.CreateDC("Display", null, null, IntPtr.Zero);
                Point pos = this.PointToScreen(new Point(e.X, e.Y));
                Int32 clr = PreviewForm4.GetPixel(dcDesk, pos.X, pos.Y);
                PreviewForm4.DeleteDC(dcDesk);

                // The readout sits 16 px right of and below the cursor, and flips to the other
                // side near an edge. With client width 847 and readout width 292, at e.X = 600:
                // 616 > 555, so x = 600 - 292 - 16 = 292. With height 574 and readout height 82,
                // at e.Y = 500: 516 > 492, so y = 500 - 82 - 20 = 398.
                colorPick.Location = new Point(e.X + 16 > this.ClientRectangle.Width - colorPick.Width ? e.X - colorPick.Width - 16 : e.X + 16, 
                    e.Y + 16 > this.ClientRectangle.Height - colorPick.Height ? e.Y - colorPick.Height - 20 : e.Y + 16);
                // The raw COLORREF is handed to the readout unchanged; the channel split is done
                // only on mouse-down.
                colorPick.color = clr;
                colorPick.Visible = true;
            }
            catch (Exception ex)
            {
                // An error is reported, but pick mode stays active so the next move can try again.
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// GDI creates a device context; with the "Display" driver and null device and output it
        /// covers the whole screen.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateDC(string strDriver, string strDevice, string strOutput, IntPtr pData);

        /// <summary>
        /// Releases a device context made by CreateDC; both pick handlers call it straight after
        /// reading the pixel.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        /// <summary>
        /// Returns the pixel's COLORREF as an int.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int GetPixel(IntPtr hdc, int x, int y);

        private DateTime dateTime = DateTime.Now;

        //===========================================================
        // preview_Help
        //===========================================================
        private void preview_Help(object sender, EventArgs e)
        {
            // A null delegate means no help is offered; the effect type comes from the stored
            // filter field.
            if (helpDelegate != null)
            {
                helpDelegate(filter.GetEffectType());
            }
        }

        //===========================================================
        // preview_RefreshControls
        //===========================================================
        private void preview_RefreshControls(object sender, RefreshControlsEventArgs e)
        {
            // Assigning the filter to itself re-runs the whole setter, so every control is
            // reloaded from the filter's current values with updating held true.
            this.Filter = Filter;
        }

        //===========================================================
        // brushControl_ValuesChanged
        //===========================================================
        private void brushControl_ValuesChanged(object sender, EventArgs e)
        {
            // The form is repainted before the filter receives the new brush settings.
            this.Refresh();
            Filter.SetBrushIndex(brushControl.SelectedIndex);
            Filter.SetBrushInvert(brushControl.Invert);
            // The preview is re-rendered only after both brush settings have been written, so it
            // never shows a half-applied brush.
            preview.RefreshFilter();
        }
    }
}
