/*
 * A dialog that pairs a preview control with a fixed set of generic parameter widgets: one
 * trackbar, three checkboxes, two color buttons, three lists and a brush control. Assigning Filter
 * hands the filter to the preview, fetches its FilterInfo and lets that info label and configure
 * every widget while updating is raised. After that, each widget's change event forwards its new
 * value, a parameter index, the preview and the updating flag to the same FilterInfo. Colors come
 * either from a shared picker dialog or from sampling a screen pixel through GDI while the form
 * holds mouse capture. The handlers read info and filter, so Filter must be assigned before the
 * user can interact.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AdobeColorPicker;
using RenleZa.Controls;

namespace RenleZa
{
    /// <summary>
    /// Screen that be in control of the preview and help with setting the filter.
    /// </summary>
    public class PreviewForm1 : Form
    {
        private StaticVariables staticVariables;
        private RandomImagesForm randomImagesForm;
        private HelpDelegate helpDelegate;

        /// <summary>
        /// Created once in the constructor, starting at black, and reused by button_Click for both
        /// color buttons.
        /// </summary>
        private ColorPickerForm colorPickerForm;

        /// <summary>
        /// The IFilter that is being controled by the filter window.
        /// </summary>
        private IFilter filter;
        /// <summary>
        /// The FilterInfo of the current filter, fetched in the Filter setter. Every parameter
        /// handler calls through it, so it stays null until Filter has been assigned.
        /// </summary>
        private FilterInfo info;

        private Cursor cursorColorPick;
        /// <summary>
        /// While either flag is true, the form's MouseMove and MouseDown handlers sample screen
        /// pixels. MouseDown clears both flags, and if both happen to be set, the sampled color
        /// goes to button1.
        /// </summary>
        private bool pickColor1;
        private bool pickColor2;

        /// <summary>
        /// The flag is not checked in this class. It is handed to each Set*Parameter call and to
        /// Utility.SetColor, which decide what to do with it.
        /// </summary>
        private bool updating;    // stops exectution of the setfilter stuff when the properties are being set. The function SetFilter is called at the end.

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private RenleZa.Preview preview;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label lblColor1;
        private RenleZa.Controls.ButtonPick btnPick1;
        private System.Windows.Forms.Label lblColor2;
        private RenleZa.Controls.ButtonPick btnPick2;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label lblList1;
        private System.Windows.Forms.ComboBox cmbList1;
        private RenleZa.MyTrackbar trackBar1;
        private RenleZa.Controls.BrushControl brushControl;
        private System.Windows.Forms.CheckBox checkBox2;
        private RenleZa.Controls.ColorPick colorPick;
        private System.Windows.Forms.ComboBox cmbList2;
        private System.Windows.Forms.ComboBox cmbList3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblList3;
        private System.Windows.Forms.Label lblList2;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.Button btnOKExportAsLayers;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Constructor of the window.
        /// </summary>
        /// <param name="staticVariables"></param>
        public PreviewForm1(StaticVariables staticVariables, RandomImagesForm randomImagesForm, HelpDelegate helpDelegate)
        {
            InitializeComponent();

            new SortTabIndex().Sort(this);     // this sorts the tabstops dynamically
            // colorPick is added to Controls before the preview and the panels. Bringing it to the
            // front keeps the floating pixel readout drawn over them when MouseMove shows it.
            colorPick.BringToFront();

            Utility.SetWindowSize(this, false);

            this.staticVariables = staticVariables;
            this.randomImagesForm = randomImagesForm;
            this.helpDelegate = helpDelegate;

            colorPickerForm = new ColorPickerForm(Color.Black, staticVariables);

            cursorColorPick = Settings.CURSOR_COLORPICKER;

            colorPick.Visible = false;

            cmbList1.Items.Clear();
            cmbList2.Items.Clear();
            cmbList3.Items.Clear();
        } // PreviewForm1()

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        } // Dispose()

        /// <summary>
        /// Several controls share one spot: button2, cmbList3 and checkBox3 all sit at (376, 96),
        /// and button1 and cmbList2 at (12, 96). A filter's layout can therefore use the same slot
        /// for a color, a list or a bool parameter. The trackbar has two handlers, one for value
        /// changes and one for slider release.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnOKExportAsLayers = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.lblList2 = new System.Windows.Forms.Label();
            this.lblList3 = new System.Windows.Forms.Label();
            this.cmbList3 = new System.Windows.Forms.ComboBox();
            this.lblColor1 = new System.Windows.Forms.Label();
            this.cmbList2 = new System.Windows.Forms.ComboBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.trackBar1 = new RenleZa.MyTrackbar();
            this.cmbList1 = new System.Windows.Forms.ComboBox();
            this.lblColor2 = new System.Windows.Forms.Label();
            this.btnPick2 = new RenleZa.Controls.ButtonPick();
            this.button2 = new System.Windows.Forms.Button();
            this.btnPick1 = new RenleZa.Controls.ButtonPick();
            this.button1 = new System.Windows.Forms.Button();
            this.lblList1 = new System.Windows.Forms.Label();
            this.brushControl = new RenleZa.Controls.BrushControl();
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
            this.panel1.Size = new System.Drawing.Size(830, 184);
            this.panel1.TabIndex = 1;
            // 
            // btnOKExportAsLayers
            // 
            this.btnOKExportAsLayers.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnOKExportAsLayers.Location = new System.Drawing.Point(312, 148);
            this.btnOKExportAsLayers.Name = "btnOKExportAsLayers";
            this.btnOKExportAsLayers.Size = new System.Drawing.Size(200, 28);
            this.btnOKExportAsLayers.TabIndex = 118;
            this.btnOKExportAsLayers.Text = "OK + Export as Layers";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(516, 148);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(100, 28);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(208, 148);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(100, 28);
            this.okButton.TabIndex = 7;
            this.okButton.Text = "OK";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBox1);
            this.groupBox1.Controls.Add(this.checkBox3);
            this.groupBox1.Controls.Add(this.lblList2);
            this.groupBox1.Controls.Add(this.lblList3);
            this.groupBox1.Controls.Add(this.cmbList3);
            this.groupBox1.Controls.Add(this.lblColor1);
            this.groupBox1.Controls.Add(this.cmbList2);
            this.groupBox1.Controls.Add(this.checkBox2);
            this.groupBox1.Controls.Add(this.trackBar1);
            this.groupBox1.Controls.Add(this.cmbList1);
            this.groupBox1.Controls.Add(this.lblColor2);
            this.groupBox1.Controls.Add(this.btnPick2);
            this.groupBox1.Controls.Add(this.button2);
            this.groupBox1.Controls.Add(this.btnPick1);
            this.groupBox1.Controls.Add(this.button1);
            this.groupBox1.Controls.Add(this.lblList1);
            this.groupBox1.Controls.Add(this.brushControl);
            this.groupBox1.Location = new System.Drawing.Point(10, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(811, 135);
            this.groupBox1.TabIndex = 13;
            this.groupBox1.TabStop = false;
            // 
            // checkBox1
            // 
            this.checkBox1.Location = new System.Drawing.Point(12, 60);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(360, 23);
            this.checkBox1.TabIndex = 0;
            this.checkBox1.Text = "checkBox1";
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // checkBox3
            // 
            this.checkBox3.Location = new System.Drawing.Point(376, 96);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(317, 23);
            this.checkBox3.TabIndex = 110;
            this.checkBox3.Text = "checkBox3";
            this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
            // 
            // lblList2
            // 
            this.lblList2.AutoSize = true;
            this.lblList2.Location = new System.Drawing.Point(84, 100);
            this.lblList2.Name = "lblList2";
            this.lblList2.Size = new System.Drawing.Size(56, 20);
            this.lblList2.TabIndex = 109;
            this.lblList2.Text = "lblList2";
            // 
            // lblList3
            // 
            this.lblList3.AutoSize = true;
            this.lblList3.Location = new System.Drawing.Point(452, 100);
            this.lblList3.Name = "lblList3";
            this.lblList3.Size = new System.Drawing.Size(56, 20);
            this.lblList3.TabIndex = 108;
            this.lblList3.Text = "lblList3";
            // 
            // cmbList3
            // 
            this.cmbList3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbList3.Location = new System.Drawing.Point(376, 96);
            this.cmbList3.Name = "cmbList3";
            this.cmbList3.Size = new System.Drawing.Size(67, 28);
            this.cmbList3.TabIndex = 106;
            this.cmbList3.SelectedIndexChanged += new System.EventHandler(this.cmbList3_SelectedIndexChanged);
            // 
            // lblColor1
            // 
            this.lblColor1.AutoSize = true;
            this.lblColor1.Location = new System.Drawing.Point(88, 100);
            this.lblColor1.Name = "lblColor1";
            this.lblColor1.Size = new System.Drawing.Size(53, 20);
            this.lblColor1.TabIndex = 66;
            this.lblColor1.Text = "Color1";
            // 
            // cmbList2
            // 
            this.cmbList2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbList2.Location = new System.Drawing.Point(12, 96);
            this.cmbList2.Name = "cmbList2";
            this.cmbList2.Size = new System.Drawing.Size(67, 28);
            this.cmbList2.TabIndex = 107;
            this.cmbList2.SelectedIndexChanged += new System.EventHandler(this.cmbList2_SelectedIndexChanged);
            // 
            // checkBox2
            // 
            this.checkBox2.Location = new System.Drawing.Point(376, 60);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(317, 23);
            this.checkBox2.TabIndex = 105;
            this.checkBox2.Text = "checkBox2";
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // trackBar1
            // 
            this.trackBar1.BackColor = System.Drawing.SystemColors.Control;
            this.trackBar1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackBar1.GradientColor1 = System.Drawing.Color.Black;
            this.trackBar1.GradientColor2 = System.Drawing.Color.White;
            this.trackBar1.Location = new System.Drawing.Point(12, 20);
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(684, 28);
            this.trackBar1.TabIndex = 104;
            this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
            this.trackBar1.SliderMouseUp += new System.EventHandler(this.trackBar1_SliderMouseUp);
            // 
            // cmbList1
            // 
            this.cmbList1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbList1.Location = new System.Drawing.Point(152, 57);
            this.cmbList1.Name = "cmbList1";
            this.cmbList1.Size = new System.Drawing.Size(216, 28);
            this.cmbList1.TabIndex = 74;
            this.cmbList1.SelectedIndexChanged += new System.EventHandler(this.cmbList1_SelectedIndexChanged);
            // 
            // lblColor2
            // 
            this.lblColor2.AutoSize = true;
            this.lblColor2.Location = new System.Drawing.Point(453, 102);
            this.lblColor2.Name = "lblColor2";
            this.lblColor2.Size = new System.Drawing.Size(53, 20);
            this.lblColor2.TabIndex = 103;
            this.lblColor2.Text = "Color2";
            // 
            // btnPick2
            // 
            this.btnPick2.BackColor = System.Drawing.Color.Transparent;
            this.btnPick2.Location = new System.Drawing.Point(412, 96);
            this.btnPick2.Name = "btnPick2";
            this.btnPick2.Size = new System.Drawing.Size(28, 28);
            this.btnPick2.TabIndex = 102;
            this.btnPick2.Click += new System.EventHandler(this.btnPick2_Click);
            // 
            // button2
            // 
            this.button2.BackColor = System.Drawing.Color.White;
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button2.Location = new System.Drawing.Point(376, 96);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(28, 28);
            this.button2.TabIndex = 101;
            this.button2.UseVisualStyleBackColor = true;
            this.button2.BackColorChanged += new System.EventHandler(this.button2_BackColorChanged);
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // btnPick1
            // 
            this.btnPick1.BackColor = System.Drawing.Color.Transparent;
            this.btnPick1.Location = new System.Drawing.Point(44, 96);
            this.btnPick1.Name = "btnPick1";
            this.btnPick1.Size = new System.Drawing.Size(28, 28);
            this.btnPick1.TabIndex = 67;
            this.btnPick1.Click += new System.EventHandler(this.btnPick1_Click);
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.Black;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Location = new System.Drawing.Point(12, 96);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(28, 28);
            this.button1.TabIndex = 65;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.BackColorChanged += new System.EventHandler(this.button1_BackColorChanged);
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // lblList1
            // 
            this.lblList1.AutoSize = true;
            this.lblList1.Location = new System.Drawing.Point(8, 60);
            this.lblList1.Name = "lblList1";
            this.lblList1.Size = new System.Drawing.Size(56, 20);
            this.lblList1.TabIndex = 62;
            this.lblList1.Text = "lblList1";
            // 
            // brushControl
            // 
            this.brushControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.brushControl.Invert = false;
            this.brushControl.Location = new System.Drawing.Point(704, 20);
            this.brushControl.Name = "brushControl";
            this.brushControl.SelectedIndex = 0;
            this.brushControl.Size = new System.Drawing.Size(100, 97);
            this.brushControl.TabIndex = 14;
            this.brushControl.ValuesChanged += new System.EventHandler(this.brushControl_ValuesChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 428);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(842, 186);
            this.panel2.TabIndex = 7;
            // 
            // colorPick
            // 
            this.colorPick.BackColor = System.Drawing.SystemColors.Control;
            this.colorPick.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.colorPick.color = 0;
            this.colorPick.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.colorPick.Location = new System.Drawing.Point(461, 115);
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
            this.preview.Size = new System.Drawing.Size(842, 428);
            this.preview.TabIndex = 2;
            this.preview.RefreshControls += new RefreshControlsEventHandler(this.preview_RefreshControls);
            this.preview.Help += new System.EventHandler(this.preview_Help);
            this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
            // 
            // PreviewForm1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(7, 20);
            this.ClientSize = new System.Drawing.Size(842, 614);
            this.Controls.Add(this.colorPick);
            this.Controls.Add(this.preview);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "PreviewForm1";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PreviewForm1";
            this.Load += new System.EventHandler(this.PreviewForm1_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PreviewForm1_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PreviewForm1_MouseMove);
            this.Resize += new System.EventHandler(this.PreviewForm1_Resize);
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void PreviewForm1_Resize(object sender, EventArgs e)
        {
            ResizeForm();
        }

        /// <summary>
        /// Sets the image on the preview control.
        /// </summary>
        public Bitmap Image
        {
            // Write-only; the bitmap goes straight to the preview control and is not kept here.
            set {
                preview.Image = value;
            }
        } // Image()

        /// <summary>
        ///  Getter/setter for the filter.  The setter will update the display
        ///  based on the new filter properties.
        /// </summary>
        public IFilter Filter {
            // Returns the preview's filter. The setter assigns the same object to both the field
            // and the preview, so the two agree after any assignment.
            get {
                return preview.Filter;
            }

            set
            {
                filter = value;
                // The info is always taken from the new filter. Passing null throws here, before
                // updating is raised.
                info = filter.GetFilterInfo();

                updating = true;            // stops exectution of the setfilter stuff when the properties are being set. The function SetFilter is called at the end.
                int lang = staticVariables.language;

                // The preview receives the filter before Init runs, so Init works against the new
                // filter.
                preview.Filter = filter;
                preview.Init(staticVariables, randomImagesForm, true);

                brushControl.Language = lang;
                // Brush index and invert are read back from the filter, so the control shows the
                // filter's stored state rather than the previous filter's.
                brushControl.SelectedIndex = filter.GetBrushIndex();
                brushControl.Invert = filter.GetBrushInvert();

                cancelButton.Text = LP.Text(lang, LanguageItem.Cancel);
                Text = filter.Name(lang);

                // The indexes 1 to 3 passed to each Init call match the indexes the change
                // handlers below pass to the Set calls, which ties each widget to one filter
                // parameter.
                info.InitBrushControl(brushControl);
                info.InitExportButton(panel1, okButton, cancelButton, btnOKExportAsLayers, lang, staticVariables.isCollage);
                info.InitIntParameter(1, lang, trackBar1);
                info.InitBoolParameter(1, lang, checkBox1);
                info.InitBoolParameter(2, lang, checkBox2);
                info.InitBoolParameter(3, lang, checkBox3);
                info.InitColorParameter(1, lang, lblColor1, button1, btnPick1);
                info.InitColorParameter(2, lang, lblColor2, button2, btnPick2);
                info.InitListParameter(1, lang, lblList1, cmbList1);
                info.InitListParameter(2, lang, lblList2, cmbList2);
                info.InitListParameter(3, lang, lblList3, cmbList3);
                // Runs after the list init, so the gradient labels follow cmbList1's selection as
                // the filter set it.
                SetGradientType();

                // Cleared only after every Init call. Any change event raised by those calls
                // therefore reached FilterInfo with updating still true.
                updating = false;
            }
        } // Filter()

        /// <summary>
        /// Function to resize the form.
        /// </summary>
        private void ResizeForm()
        {
            // Skipped when minimized. Otherwise panel2, docked at the bottom, takes panel1's
            // height, and the preview, docked to fill, gets the rest. panel1 is then centered
            // horizontally. For example, with panel2 842 wide and panel1 830 wide, panel1 goes to
            // x = (842 - 830) / 2 = 6.
            if (WindowState == FormWindowState.Minimized)
                return;

            // positioning panel2 dependingly of panel1's height
            panel2.Height = panel1.Height;

            // positioning panel1 in the middle with panel2 
            panel1.Location = new Point((panel2.Width - panel1.Width) / 2, 0);

        } // ResizeForm()

        /// <summary>
        /// Form load event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviewForm1_Load(object sender, EventArgs e)
        {
            // Lays out the panels once at load, so they are sized and centered before any resize.
            ResizeForm();

        } // PreviewForm1_Load()

        /// <summary>
        /// This event is called there the preview control ask the window to refresh.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void preview_RefreshForm(object sender, EventArgs e)
        {
            Refresh();
        } // preview_RefreshForm()

        /// <summary>
        /// Checkbox 1 event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // Each checkbox handler passes the form, the preview, the updating flag, its parameter
            // index and the new state. What the preview then shows is left to FilterInfo.
            info.SetBoolParameter(this, preview, updating, 1, checkBox1.Checked);
        } // checkBox1_CheckedChanged()

        /// <summary>
        /// Checkbox 2 event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern as checkBox1, for bool parameter 2.
            info.SetBoolParameter(this, preview, updating, 2, checkBox2.Checked);
        }

        /// <summary>
        /// Checkbox 3 event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBox3_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern, for bool parameter 3.
            info.SetBoolParameter(this, preview, updating, 3, checkBox3.Checked);
        }

        /// <summary>
        /// TrackBar1 event, the value was changed, the progress bar is still moving.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void trackBar1_ValueChanged(object sender, EventArgs e)
        {
            // Passes true while the slider is still moving. The release handler below sends the
            // same value with false, so FilterInfo can tell dragging apart from the final value.
            info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, true);
        } // trackBar1_ValueChanged()

        /// <summary>
        /// Trackbar mouseup event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void trackBar1_SliderMouseUp(object sender, EventArgs e)
        {
            // Raised on release; the only difference from the ValueChanged call is the final
            // false.
            info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, false);

        } // trackBar1_SliderMouseUp()

        /// <summary>
        /// Event is called when the color in colorpicker1 changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_BackColorChanged(object sender, EventArgs e)
        {
            // Colors reach the filter through this event. PreviewForm1_MouseDown assigns
            // button1.BackColor after a screen pick, and that assignment lands here.
            info.SetColorParameter(this, preview, updating, 1, button1.BackColor);
        } // button1_BackColorChanged()

        /// <summary>
        /// Event is called when the color in colorpicker2 changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button2_BackColorChanged(object sender, EventArgs e)
        {
            info.SetColorParameter(this, preview, updating, 2, button2.BackColor);
        } // button2_BackColorChanged()

        /// <summary>
        /// Event is called when the selection in cmbList1 changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbList1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SetGradientType runs after the parameter is stored, so the gradient labels follow
            // the newly chosen shape.
            info.SetListParameter(this, preview, updating, 1, cmbList1.SelectedIndex);
            SetGradientType();
        } // cmbList1_SelectedIndexChanged()

        /// <summary>
        /// Event is called when the selection in cmbList2 changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbList2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // List parameter 2; no label update follows, unlike cmbList1.
            info.SetListParameter(this, preview, updating, 2, cmbList2.SelectedIndex);
        } // cmbList2_SelectedIndexChanged()

        /// <summary>
        /// Event is called when the selection in cmbList3 changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbList3_SelectedIndexChanged(object sender, EventArgs e)
        {
            // List parameter 3.
            info.SetListParameter(this, preview, updating, 3, cmbList3.SelectedIndex);
        } // cmbList3_SelectedIndexChanged()

        /// <summary>
        /// Button1 was clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            button_Click(button1);
        }

        /// <summary>
        /// Button2 was clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button2_Click(object sender, EventArgs e)
        {
            button_Click(button2);
        }

        private void button_Click(Button button)
        {
            // Both color buttons share the one picker dialog. updating is passed along so
            // Utility.SetColor gets the same flag as the other parameter paths.
            Utility.SetColor(updating, colorPickerForm, button, staticVariables);
        } // button_Click()

        /// <summary>
        /// Together with the two imports below, this opens a display device context, reads one
        /// pixel from it, then releases it.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateDC(string strDriver, string strDevice, string strOutput, IntPtr pData);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        /// <summary>
        /// GetPixel returns a Win32 COLORREF with red in the low byte, then green, then blue.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int GetPixel(IntPtr hdc, int x, int y);

        /// <summary>
        /// Stops picking the color from the screen and set the selected color.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviewForm1_MouseDown(object sender, MouseEventArgs e)
        {
            // Ordinary clicks on the form do nothing unless a screen pick is active.
            if (!pickColor1 && !pickColor2)
                return;

            // Any other mouse button skips sampling, but the reset at the end still runs, which
            // cancels the pick.
            if (e.Button == MouseButtons.Left)
            {
                try
                {
                    // A DC for the whole display needs screen coordinates, so the client point
                    // from the event is converted first.
                    IntPtr screenGrabber = CreateDC("Display", null, null, IntPtr.Zero);
                    Point point = PointToScreen(new Point(e.X, e.Y));
                    int pixelColor = GetPixel(screenGrabber, point.X, point.Y);
                    DeleteDC(screenGrabber);
                    // Unpacks the COLORREF into an opaque Color. For example, 0x00332211 gives red
                    // 0x11, green 0x22 and blue 0x33.
                    var color = Color.FromArgb(
                        pixelColor & 0x000000FF,
                        (pixelColor & 0x0000FF00) >> 8,
                        (pixelColor & 0x00FF0000) >> 16
                    );


                    // pickColor1 is checked first, so if both flags were set, only button1
                    // changes.
                    if (pickColor1)
                    {
                        button1.BackColor = color;
                    }
                    else if (pickColor2)
                    {
                        button2.BackColor = color;
                    }

                }
                catch (Exception ex)
                {
                    // The error is reported, but execution continues to the reset below, so pick
                    // mode still ends.
                    MyMsgBox.ErrorBoxDev(this, ex);
                }
            }

            // The reset runs after any button and after an exception: both flags go false, capture
            // is released, the cursor returns to default and the readout is hidden.
            pickColor1 = pickColor2 = false;
            Capture = false;
            Cursor = Cursors.Default;
            colorPick.Visible = false;

        } // PreviewForm1_MouseDown()

        /// <summary>
        /// A button was clicked to pick a color from the screen. Shows the color.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviewForm1_MouseMove(object sender, MouseEventArgs e)
        {
            // The readout only tracks the mouse during a screen pick.
            if (!pickColor1 && !pickColor2)
                return;

            try
            {
                IntPtr screenGrabber = CreateDC("Display", null, null, IntPtr.Zero);
                Point point = PointToScreen(new Point(e.X, e.Y));
                int pixelColor = GetPixel(screenGrabber, point.X, point.Y);
                DeleteDC(screenGrabber);

                // The readout sits 16 pixels right and below the cursor and flips to the other
                // side when it would overflow the client area. For example, with a client 842 ×
                // 614 and the readout 292 × 82, a cursor at x = 600 gives 616 > 550, so x = 600 -
                // 292 - 16 = 292. A cursor at y = 560 gives 576 > 532, so y = 560 - 82 - 20 = 458.
                colorPick.Location = new Point(e.X + 16 > this.ClientRectangle.Width - colorPick.Width ? e.X - colorPick.Width - 16 : e.X + 16, e.Y + 16 > this.ClientRectangle.Height - colorPick.Height ? e.Y - colorPick.Height - 20 : e.Y + 16);
                // The raw COLORREF is handed over undecoded, unlike in MouseDown.
                colorPick.color = pixelColor;

                colorPick.Visible = true;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        } // PreviewForm1_MouseMove()

        /// <summary>
        /// The buttonPick for button1 was clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPick1_Click(object sender, EventArgs e)
        {
            // Passes the current flag, so a second click while this pick is active changes
            // nothing.
            btnPick_Click(pickColor1, 1);
        }

        /// <summary>
        /// The buttonPick for button2 was clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPick2_Click(object sender, EventArgs e)
        {
            btnPick_Click(pickColor2, 2);
        }

        /// <summary>
        /// Sets the mouse cursor for picking a color from the screen.
        /// </summary>
        /// <param name="pickColor"></param>
        /// <param name="index"></param>
        private void btnPick_Click(bool pickColor, int index)
        {
            // A new pick starts only if this slot is not already picking.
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

                // With capture set, the form receives mouse events even over child controls or
                // outside its bounds. That lets MouseMove and MouseDown above sample pixels
                // anywhere on screen.
                Capture = true;
                Cursor = cursorColorPick;
            }

        } // btnPick_Click()

        /// <summary>
        /// Sets the text of the label for the two colors of the gradient in relation to the picked index.
        /// </summary>
        private void SetGradientType()
        {
            // Only the two gradient effect types relabel anything; other filters keep the labels
            // their FilterInfo set.
            EffectType effect = filter.GetEffectType();

            if (effect != EffectType.Gradient && effect != EffectType.TransparencyGradient)
                return;

            try
            {
                string firstLabel = "";
                string secondLabel = "";
                int lang = staticVariables.language;

                // Indexes 2 and 3 produce the same labels. Any other index, including -1 for no
                // selection, leaves both labels as empty strings.
                if (cmbList1.SelectedIndex == 0)
                {
                    firstLabel = LP.Text(lang, LanguageItem.Left);
                    secondLabel = LP.Text(lang, LanguageItem.Right);
                }
                else if (cmbList1.SelectedIndex == 1)
                {
                    firstLabel = LP.Text(lang, LanguageItem.RightLeft);
                    secondLabel = LP.Text(lang, LanguageItem.Middle);
                }
                else if (cmbList1.SelectedIndex == 2)
                {
                    firstLabel = LP.Text(lang, LanguageItem.Surround);
                    secondLabel = LP.Text(lang, LanguageItem.Center);
                }
                else if (cmbList1.SelectedIndex == 3)
                {
                    firstLabel = LP.Text(lang, LanguageItem.Surround);
                    secondLabel = LP.Text(lang, LanguageItem.Center);
                }


                // A Gradient names its ends on the color labels. A TransparencyGradient names them
                // on the labels of lists 2 and 3 instead.
                if (effect == EffectType.Gradient)
                {
                    lblColor1.Text = firstLabel;
                    lblColor2.Text = secondLabel;
                }
                else if (effect == EffectType.TransparencyGradient)
                {
                    lblList2.Text = firstLabel;
                    lblList3.Text = secondLabel;
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// The BrushControl changed values.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void brushControl_ValuesChanged(object sender, EventArgs e)
        {
            // Repaints first, then stores brush index and invert on the filter through the Filter
            // property, which is the preview's filter, and then has the preview refresh with them.
            Refresh();

            Filter.SetBrushIndex(brushControl.SelectedIndex);
            Filter.SetBrushInvert(brushControl.Invert);

            preview.RefreshFilter();
        }

        private void preview_Help(object sender, EventArgs e)
        {
            // Nothing happens when no delegate was supplied; otherwise the current filter's effect
            // type is passed on.
            if (helpDelegate != null)
                helpDelegate(filter.GetEffectType());
        }

        private void preview_RefreshControls(object sender, RefreshControlsEventArgs e)
        {
            // Assigning the filter to itself reruns the whole setter, which re-fetches info and
            // reinitializes every widget from the filter's current state.
            Filter = Filter;
        }
    } // PreviewForm1
}
