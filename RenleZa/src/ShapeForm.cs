/*
 * Edits one Shape filter in a dialog with a live preview, for either a pattern of shapes or a
 * piece of clip art. The Filter setter loads the filter into every control while the shared
 * updating flag is raised, so no change handler runs during the load. After that, each handler
 * writes its control's value straight into the filter and calls RefreshFilter, which redraws the
 * preview, the selected-item box and the item list. Handlers that change a second control raise
 * updating themselves, so that control's own handler does not echo the value back. Screen colour
 * picking uses the pickColor flags together with mouse capture, and the mouse-move and mouse-down
 * handlers sample the pixel under the cursor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RenleZa.Controls;

namespace RenleZa {
    /// <summary>
    /// Dialog that edits a Shape filter, which is either a shape pattern or clip art, with a live
    /// preview. Every control writes straight into the filter and refreshes the preview.
    /// </summary>
    public class ShapeForm : ToolTipForm {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Draws the image with the filter applied. Its RefreshControls, Help, RandomValues and
        /// RefreshForm events are handled further down in this class.
        /// </summary>
        private Preview preview;
        private MyTrackbar trackCount;
        /// <summary>
        /// button1, button2 and button3 are colour swatches for Color1, Color2 and Color3. Their
        /// BackColor is the value the BackColorChanged handlers copy into the filter.
        /// </summary>
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label lblColor2;
        private System.Windows.Forms.Label lblColor1;
        private System.Windows.Forms.CheckBox chkAntialias;
        private System.Windows.Forms.CheckBox chkFillOut;
        private System.Windows.Forms.Label lblOpacity;
        private System.Windows.Forms.ComboBox cmbOpacity;
        private System.Windows.Forms.Button button2;
        private MyTrackbar trackAngle;
        private MyTrackbar trackWidth;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox chkGradient3;
        private System.Windows.Forms.PictureBox picGradient3;
        private System.Windows.Forms.CheckBox chkGradient2;
        private System.Windows.Forms.PictureBox picGradient2;
        private System.Windows.Forms.CheckBox chkGradient1;
        private System.Windows.Forms.PictureBox picGradient1;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.CheckBox chkBackground;
        private System.Windows.Forms.CheckBox chkCurve;
        private System.Windows.Forms.CheckBox chkAlternating;
        private MyTrackbar trackHeight;
        private System.Windows.Forms.CheckBox chkSymmetric;
        private System.Windows.Forms.Button btnShadow;
        private System.Windows.Forms.CheckBox chkShadow;
        private System.Windows.Forms.Label lblShadowOpacity;
        private System.Windows.Forms.TabPage tabPageShadow;
        private System.Windows.Forms.ComboBox cmbShadowOpacity;
        private System.Windows.Forms.Panel panel3;
        /// <summary>
        /// Owner-drawn, multi-column list of thumbnails that stays hidden until picMethod or
        /// btnExpand is clicked. Each item's text is a number: a clip art index, or a SHAPE_TYPE
        /// index for shapes.
        /// </summary>
        private System.Windows.Forms.ListBox listMethod;
        /// <summary>
        /// Shows only the currently selected list item. A click on it toggles the list.
        /// </summary>
        private System.Windows.Forms.PictureBox picMethod;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.CheckBox chkShift;
        private System.Windows.Forms.TabPage tabPageD3Effect;
        private System.Windows.Forms.CheckBox chkD3Effect;
        private System.Windows.Forms.TabPage tabPageOutlineTool;
        /// <summary>
        /// trackD3Y and trackD3X write to the filter on SliderMouseUp, not on ValueChanged, so the
        /// 3D offset is applied only when the slider is released.
        /// </summary>
        private MyTrackbar trackD3Y;
        private System.Windows.Forms.TabControl tabControlEffects;
        private MyTrackbar trackD3X;
        private MyTrackbar trackShadowX;
        private MyTrackbar trackShadowY;
        private System.Windows.Forms.TabPage tabPageGeneral;
        private System.Windows.Forms.CheckBox chkFill;
        private System.Windows.Forms.Button btnBorderColor;
        private System.Windows.Forms.CheckBox chkBorder;
        private MyTrackbar trackBorderWidth;
        private System.Windows.Forms.Label lblShadowColor;
        /// <summary>
        /// Edits the outline settings of the same filter. It reports back through the
        /// RefreshPreview, RefreshForm, Disable3D and btnPick_Click events.
        /// </summary>
        private RenleZa.Controls.OutlineControl outlineControl;
        /// <summary>
        /// Floating readout that follows the cursor during a screen colour pick. It is hidden again
        /// on the next mouse-down.
        /// </summary>
        private RenleZa.Controls.ColorPick colorPick;
        private System.Windows.Forms.CheckBox chkImage2;
        private RenleZa.Controls.ButtonFolder btnOpen2;
        private System.Windows.Forms.CheckBox chkImage1;
        private RenleZa.Controls.ButtonFolder btnOpen1;
        /// <summary>
        /// txtImage2 and txtImage1 are hidden and read-only. They only hold the texture file paths
        /// loaded from the filter or chosen in OpenFile.
        /// </summary>
        private System.Windows.Forms.TextBox txtImage2;
        private System.Windows.Forms.TextBox txtImage1;
        private System.Windows.Forms.Button btnExpand;
        private System.Windows.Forms.TabPage tabPageFlip;
        private System.Windows.Forms.CheckBox chkFlipVertical;
        private System.Windows.Forms.CheckBox chkFlipHorizontal;
        private System.Windows.Forms.Label lblRandom;
        private RenleZa.Controls.ButtonRandom btnRandom;
        private RenleZa.Controls.ButtonClipArt btnClipArt;
        private System.Windows.Forms.Label lblAddClipArt;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblLineStyle;
        private RenleZa.Controls.ButtonLineStyle btnLineStyle;
        private System.Windows.Forms.Button btnGapColor;
        /// <summary>
        /// Pick button placed next to the gap colour swatch. Its click handler sets pickColor8.
        /// </summary>
        private RenleZa.Controls.ButtonPick btnPick7;
        private RenleZa.Controls.ButtonPick btnPick2;
        private RenleZa.Controls.ButtonPick btnPick1;
        private RenleZa.Controls.ButtonPick btnPick3;
        private RenleZa.Controls.ButtonPick btnPick6;
        private RenleZa.Controls.ButtonPick btnPick5;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;

        /// <summary>
        /// Passed on to preview.Init and to the gradient editor's Init.
        /// </summary>
        private RandomImagesForm randomImagesForm;
        /// <summary>
        /// Called from preview_Help with ClipArt or Shape as the effect type, and passed to the
        /// sub-dialogs and the outline control.
        /// </summary>
        private HelpDelegate helpDelegate;
        /// <summary>
        /// Created on the first Organize Clip Art click and reused after that.
        /// </summary>
        private FormOrganizeClipArt formOrganizeClipArt;
        /// <summary>
        /// Cursor shown from the moment a pick button is pressed until the next mouse-down on the
        /// form.
        /// </summary>
        private System.Windows.Forms.Cursor cursorColorPick;
        /// <summary>
        /// pickColor1 to pickColor8 each mark a pending screen pick for one colour target.
        /// MouseDown tests them in the order 1, 2, 3, 5, 6, 7, 8 and writes the sample to the first
        /// one that is set.
        /// </summary>
        private bool pickColor1;
        private bool pickColor2;
        private bool pickColor3;
        private bool pickColor4;
        private bool pickColor5;
        private bool pickColor6;
        private bool pickColor7;
        private bool pickColor8;
        /// <summary>
        /// Gradient editor, created on first use and shared by all three gradient slots.
        /// </summary>
        private MCGradientForm mcGradientForm;
        /// <summary>
        /// 28-pixel temporary image created in the Filter setter. Every gradient swatch is made by
        /// applying a gradient to it, so RandomValues, cmbOpacity and picGradient_Click depend on a
        /// filter having been loaded.
        /// </summary>
        private Bitmap imgDummy;
        /// <summary>
        /// imgGradient1 to imgGradient3 hold the swatch bitmaps shown in picGradient1 to
        /// picGradient3.
        /// </summary>
        private Bitmap imgGradient1;
        private Bitmap imgGradient2;
        private Bitmap imgGradient3;
        /// <summary>
        /// The Shape being edited. Every handler writes into this object directly, and DrawItem
        /// changes it briefly to paint thumbnails.
        /// </summary>
        private Shape filter;
        /// <summary>
        /// Invoked after the clip art organiser asks for a reload. When it is null, the Organize
        /// Clip Art label and button are hidden.
        /// </summary>
        private LoadClipartDelegate loadClipartDelegate;
        /// <summary>
        /// While true, every change handler returns at once. It is raised during loads and
        /// randomisation, and inside handlers that set a second control.
        /// </summary>
        private bool updating;
        /// <summary>
        /// Line style dialog, created on the first click and reused after that.
        /// </summary>
        private LineStyleForm penForm;

        /// <summary>
        /// With the "Display" driver, CreateDC returns a device context for the whole screen.
        /// GetPixel reads one pixel of it as a COLORREF, and DeleteDC releases the context again.
        /// The mouse handlers use all three for colour picking.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateDC(string strDriver, string strDevice, string strOutput, IntPtr pData);
        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern int GetPixel(IntPtr hdc, int x, int y);

        /// <summary>
        /// Disposes the designer container when disposing is true and the container exists, then
        /// lets the base form dispose the rest.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. listMethod is docked to fill panel2 and starts hidden, so showing it
        /// covers the controls panel. Every trackbar starts with Minimum 1, and the constructor
        /// replaces those ranges. The lblAddClipArt label shares btnClipArt_Click, and the two 3D
        /// sliders are wired to SliderMouseUp instead of ValueChanged.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShapeForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.tabControlEffects = new System.Windows.Forms.TabControl();
            this.tabPageGeneral = new System.Windows.Forms.TabPage();
            this.btnGapColor = new System.Windows.Forms.Button();
            this.lblLineStyle = new System.Windows.Forms.Label();
            this.chkFill = new System.Windows.Forms.CheckBox();
            this.btnBorderColor = new System.Windows.Forms.Button();
            this.chkBorder = new System.Windows.Forms.CheckBox();
            this.cmbOpacity = new System.Windows.Forms.ComboBox();
            this.chkCurve = new System.Windows.Forms.CheckBox();
            this.chkAntialias = new System.Windows.Forms.CheckBox();
            this.chkShift = new System.Windows.Forms.CheckBox();
            this.lblOpacity = new System.Windows.Forms.Label();
            this.chkAlternating = new System.Windows.Forms.CheckBox();
            this.chkFillOut = new System.Windows.Forms.CheckBox();
            this.tabPageFlip = new System.Windows.Forms.TabPage();
            this.chkFlipVertical = new System.Windows.Forms.CheckBox();
            this.chkFlipHorizontal = new System.Windows.Forms.CheckBox();
            this.tabPageOutlineTool = new System.Windows.Forms.TabPage();
            this.tabPageD3Effect = new System.Windows.Forms.TabPage();
            this.chkD3Effect = new System.Windows.Forms.CheckBox();
            this.tabPageShadow = new System.Windows.Forms.TabPage();
            this.lblShadowColor = new System.Windows.Forms.Label();
            this.btnShadow = new System.Windows.Forms.Button();
            this.chkShadow = new System.Windows.Forms.CheckBox();
            this.lblShadowOpacity = new System.Windows.Forms.Label();
            this.cmbShadowOpacity = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblAddClipArt = new System.Windows.Forms.Label();
            this.lblRandom = new System.Windows.Forms.Label();
            this.chkImage2 = new System.Windows.Forms.CheckBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblColor1 = new System.Windows.Forms.Label();
            this.chkGradient1 = new System.Windows.Forms.CheckBox();
            this.picGradient1 = new System.Windows.Forms.PictureBox();
            this.button1 = new System.Windows.Forms.Button();
            this.picGradient3 = new System.Windows.Forms.PictureBox();
            this.button3 = new System.Windows.Forms.Button();
            this.chkGradient3 = new System.Windows.Forms.CheckBox();
            this.button2 = new System.Windows.Forms.Button();
            this.chkGradient2 = new System.Windows.Forms.CheckBox();
            this.picGradient2 = new System.Windows.Forms.PictureBox();
            this.lblColor2 = new System.Windows.Forms.Label();
            this.chkSymmetric = new System.Windows.Forms.CheckBox();
            this.chkImage1 = new System.Windows.Forms.CheckBox();
            this.txtImage2 = new System.Windows.Forms.TextBox();
            this.txtImage1 = new System.Windows.Forms.TextBox();
            this.chkBackground = new System.Windows.Forms.CheckBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btnExpand = new System.Windows.Forms.Button();
            this.picMethod = new System.Windows.Forms.PictureBox();
            this.listMethod = new System.Windows.Forms.ListBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.colorPick = new RenleZa.Controls.ColorPick();
            this.preview = new RenleZa.Preview();
            this.btnPick7 = new RenleZa.Controls.ButtonPick();
            this.btnLineStyle = new RenleZa.Controls.ButtonLineStyle();
            this.btnPick5 = new RenleZa.Controls.ButtonPick();
            this.trackBorderWidth = new RenleZa.MyTrackbar();
            this.outlineControl = new RenleZa.Controls.OutlineControl();
            this.trackD3Y = new RenleZa.MyTrackbar();
            this.trackD3X = new RenleZa.MyTrackbar();
            this.btnPick6 = new RenleZa.Controls.ButtonPick();
            this.trackShadowX = new RenleZa.MyTrackbar();
            this.trackShadowY = new RenleZa.MyTrackbar();
            this.trackAngle = new RenleZa.MyTrackbar();
            this.trackHeight = new RenleZa.MyTrackbar();
            this.trackCount = new RenleZa.MyTrackbar();
            this.trackWidth = new RenleZa.MyTrackbar();
            this.btnOpen2 = new RenleZa.Controls.ButtonFolder();
            this.btnOpen1 = new RenleZa.Controls.ButtonFolder();
            this.btnClipArt = new RenleZa.Controls.ButtonClipArt();
            this.btnRandom = new RenleZa.Controls.ButtonRandom();
            this.btnPick1 = new RenleZa.Controls.ButtonPick();
            this.btnPick3 = new RenleZa.Controls.ButtonPick();
            this.btnPick2 = new RenleZa.Controls.ButtonPick();
            this.panel1.SuspendLayout();
            this.tabControlEffects.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.tabPageFlip.SuspendLayout();
            this.tabPageOutlineTool.SuspendLayout();
            this.tabPageD3Effect.SuspendLayout();
            this.tabPageShadow.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picGradient1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picGradient3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picGradient2)).BeginInit();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMethod)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnLineStyle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnOpen2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnOpen1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnClipArt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRandom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick2)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cancelButton);
            this.panel1.Controls.Add(this.okButton);
            this.panel1.Controls.Add(this.tabControlEffects);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Location = new System.Drawing.Point(0, 80);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(950, 320);
            this.panel1.TabIndex = 1;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(480, 284);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(100, 28);
            this.cancelButton.TabIndex = 128;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(372, 284);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(100, 28);
            this.okButton.TabIndex = 127;
            this.okButton.Text = "OK";
            // 
            // tabControlEffects
            // 
            this.tabControlEffects.Controls.Add(this.tabPageGeneral);
            this.tabControlEffects.Controls.Add(this.tabPageFlip);
            this.tabControlEffects.Controls.Add(this.tabPageOutlineTool);
            this.tabControlEffects.Controls.Add(this.tabPageD3Effect);
            this.tabControlEffects.Controls.Add(this.tabPageShadow);
            this.tabControlEffects.Location = new System.Drawing.Point(10, 164);
            this.tabControlEffects.Name = "tabControlEffects";
            this.tabControlEffects.SelectedIndex = 0;
            this.tabControlEffects.Size = new System.Drawing.Size(931, 111);
            this.tabControlEffects.TabIndex = 62;
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.Controls.Add(this.btnGapColor);
            this.tabPageGeneral.Controls.Add(this.btnPick7);
            this.tabPageGeneral.Controls.Add(this.lblLineStyle);
            this.tabPageGeneral.Controls.Add(this.btnLineStyle);
            this.tabPageGeneral.Controls.Add(this.chkFill);
            this.tabPageGeneral.Controls.Add(this.btnBorderColor);
            this.tabPageGeneral.Controls.Add(this.btnPick5);
            this.tabPageGeneral.Controls.Add(this.chkBorder);
            this.tabPageGeneral.Controls.Add(this.trackBorderWidth);
            this.tabPageGeneral.Controls.Add(this.cmbOpacity);
            this.tabPageGeneral.Controls.Add(this.chkCurve);
            this.tabPageGeneral.Controls.Add(this.chkAntialias);
            this.tabPageGeneral.Controls.Add(this.chkShift);
            this.tabPageGeneral.Controls.Add(this.lblOpacity);
            this.tabPageGeneral.Controls.Add(this.chkAlternating);
            this.tabPageGeneral.Controls.Add(this.chkFillOut);
            this.tabPageGeneral.Location = new System.Drawing.Point(4, 29);
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.Size = new System.Drawing.Size(923, 78);
            this.tabPageGeneral.TabIndex = 5;
            this.tabPageGeneral.Text = "General";
            this.tabPageGeneral.UseVisualStyleBackColor = true;
            // 
            // btnGapColor
            // 
            this.btnGapColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGapColor.Location = new System.Drawing.Point(184, 40);
            this.btnGapColor.Name = "btnGapColor";
            this.btnGapColor.Size = new System.Drawing.Size(28, 28);
            this.btnGapColor.TabIndex = 134;
            this.btnGapColor.BackColorChanged += new System.EventHandler(this.btnGapColor_BackColorChanged);
            this.btnGapColor.Click += new System.EventHandler(this.btnGapColor_Click);
            // 
            // lblLineStyle
            // 
            this.lblLineStyle.AutoSize = true;
            this.lblLineStyle.Location = new System.Drawing.Point(614, 44);
            this.lblLineStyle.Name = "lblLineStyle";
            this.lblLineStyle.Size = new System.Drawing.Size(72, 20);
            this.lblLineStyle.TabIndex = 133;
            this.lblLineStyle.Text = "Line Style";
            // 
            // chkFill
            // 
            this.chkFill.AutoSize = true;
            this.chkFill.Location = new System.Drawing.Point(758, 44);
            this.chkFill.Name = "chkFill";
            this.chkFill.Size = new System.Drawing.Size(50, 24);
            this.chkFill.TabIndex = 131;
            this.chkFill.Text = "Fill";
            this.chkFill.CheckedChanged += new System.EventHandler(this.chkFill_CheckedChanged);
            // 
            // btnBorderColor
            // 
            this.btnBorderColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBorderColor.Location = new System.Drawing.Point(112, 40);
            this.btnBorderColor.Name = "btnBorderColor";
            this.btnBorderColor.Size = new System.Drawing.Size(28, 28);
            this.btnBorderColor.TabIndex = 124;
            this.btnBorderColor.BackColorChanged += new System.EventHandler(this.btnBorderColor_BackColorChanged);
            this.btnBorderColor.Click += new System.EventHandler(this.btnBorderColor_Click);
            // 
            // chkBorder
            // 
            this.chkBorder.Location = new System.Drawing.Point(8, 44);
            this.chkBorder.Name = "chkBorder";
            this.chkBorder.Size = new System.Drawing.Size(100, 23);
            this.chkBorder.TabIndex = 128;
            this.chkBorder.Text = "Outline";
            this.chkBorder.CheckedChanged += new System.EventHandler(this.chkBorder_CheckedChanged);
            // 
            // cmbOpacity
            // 
            this.cmbOpacity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOpacity.Location = new System.Drawing.Point(856, 8);
            this.cmbOpacity.Name = "cmbOpacity";
            this.cmbOpacity.Size = new System.Drawing.Size(58, 28);
            this.cmbOpacity.TabIndex = 81;
            this.cmbOpacity.SelectedIndexChanged += new System.EventHandler(this.cmbOpacity_SelectedIndexChanged);
            // 
            // chkCurve
            // 
            this.chkCurve.Location = new System.Drawing.Point(472, 12);
            this.chkCurve.Name = "chkCurve";
            this.chkCurve.Size = new System.Drawing.Size(180, 23);
            this.chkCurve.TabIndex = 91;
            this.chkCurve.Text = "Closed Curve";
            this.chkCurve.CheckedChanged += new System.EventHandler(this.chkCurve_CheckedChanged);
            // 
            // chkAntialias
            // 
            this.chkAntialias.Location = new System.Drawing.Point(656, 12);
            this.chkAntialias.Name = "chkAntialias";
            this.chkAntialias.Size = new System.Drawing.Size(112, 23);
            this.chkAntialias.TabIndex = 74;
            this.chkAntialias.Text = "Antialias";
            this.chkAntialias.CheckedChanged += new System.EventHandler(this.chkAntialias_CheckedChanged);
            // 
            // chkShift
            // 
            this.chkShift.Location = new System.Drawing.Point(184, 12);
            this.chkShift.Name = "chkShift";
            this.chkShift.Size = new System.Drawing.Size(128, 23);
            this.chkShift.TabIndex = 93;
            this.chkShift.Text = "Shift";
            this.chkShift.CheckedChanged += new System.EventHandler(this.chkShift_CheckedChanged);
            // 
            // lblOpacity
            // 
            this.lblOpacity.Location = new System.Drawing.Point(772, 12);
            this.lblOpacity.Name = "lblOpacity";
            this.lblOpacity.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblOpacity.Size = new System.Drawing.Size(82, 24);
            this.lblOpacity.TabIndex = 80;
            this.lblOpacity.Text = "Opacity";
            // 
            // chkAlternating
            // 
            this.chkAlternating.Location = new System.Drawing.Point(316, 12);
            this.chkAlternating.Name = "chkAlternating";
            this.chkAlternating.Size = new System.Drawing.Size(148, 23);
            this.chkAlternating.TabIndex = 92;
            this.chkAlternating.Text = "Alternating";
            this.chkAlternating.CheckedChanged += new System.EventHandler(this.chkAlternating_CheckedChanged);
            // 
            // chkFillOut
            // 
            this.chkFillOut.Location = new System.Drawing.Point(8, 12);
            this.chkFillOut.Name = "chkFillOut";
            this.chkFillOut.Size = new System.Drawing.Size(148, 23);
            this.chkFillOut.TabIndex = 75;
            this.chkFillOut.Text = "Fill out";
            this.chkFillOut.CheckedChanged += new System.EventHandler(this.chkFillOut_CheckedChanged);
            // 
            // tabPageFlip
            // 
            this.tabPageFlip.Controls.Add(this.chkFlipVertical);
            this.tabPageFlip.Controls.Add(this.chkFlipHorizontal);
            this.tabPageFlip.Location = new System.Drawing.Point(4, 25);
            this.tabPageFlip.Name = "tabPageFlip";
            this.tabPageFlip.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageFlip.Size = new System.Drawing.Size(923, 82);
            this.tabPageFlip.TabIndex = 6;
            this.tabPageFlip.Text = "Flip";
            this.tabPageFlip.UseVisualStyleBackColor = true;
            // 
            // chkFlipVertical
            // 
            this.chkFlipVertical.AutoSize = true;
            this.chkFlipVertical.Location = new System.Drawing.Point(8, 40);
            this.chkFlipVertical.Name = "chkFlipVertical";
            this.chkFlipVertical.Size = new System.Drawing.Size(107, 24);
            this.chkFlipVertical.TabIndex = 105;
            this.chkFlipVertical.Text = "Flip vertical";
            this.chkFlipVertical.CheckedChanged += new System.EventHandler(this.chkFlipVertical_CheckedChanged);
            // 
            // chkFlipHorizontal
            // 
            this.chkFlipHorizontal.AutoSize = true;
            this.chkFlipHorizontal.Location = new System.Drawing.Point(8, 12);
            this.chkFlipHorizontal.Name = "chkFlipHorizontal";
            this.chkFlipHorizontal.Size = new System.Drawing.Size(126, 24);
            this.chkFlipHorizontal.TabIndex = 104;
            this.chkFlipHorizontal.Text = "Flip horizontal";
            this.chkFlipHorizontal.CheckedChanged += new System.EventHandler(this.chkFlipHorizontal_CheckedChanged);
            // 
            // tabPageOutlineTool
            // 
            this.tabPageOutlineTool.Controls.Add(this.outlineControl);
            this.tabPageOutlineTool.Location = new System.Drawing.Point(4, 25);
            this.tabPageOutlineTool.Name = "tabPageOutlineTool";
            this.tabPageOutlineTool.Size = new System.Drawing.Size(923, 82);
            this.tabPageOutlineTool.TabIndex = 4;
            this.tabPageOutlineTool.Text = "Outline Tool";
            this.tabPageOutlineTool.UseVisualStyleBackColor = true;
            // 
            // tabPageD3Effect
            // 
            this.tabPageD3Effect.Controls.Add(this.trackD3Y);
            this.tabPageD3Effect.Controls.Add(this.chkD3Effect);
            this.tabPageD3Effect.Controls.Add(this.trackD3X);
            this.tabPageD3Effect.Location = new System.Drawing.Point(4, 25);
            this.tabPageD3Effect.Name = "tabPageD3Effect";
            this.tabPageD3Effect.Size = new System.Drawing.Size(923, 82);
            this.tabPageD3Effect.TabIndex = 3;
            this.tabPageD3Effect.Text = "3D Effect";
            this.tabPageD3Effect.UseVisualStyleBackColor = true;
            // 
            // chkD3Effect
            // 
            this.chkD3Effect.Location = new System.Drawing.Point(8, 12);
            this.chkD3Effect.Name = "chkD3Effect";
            this.chkD3Effect.Size = new System.Drawing.Size(112, 23);
            this.chkD3Effect.TabIndex = 120;
            this.chkD3Effect.Text = "3D Effect";
            this.chkD3Effect.CheckedChanged += new System.EventHandler(this.chkD3Effect_CheckedChanged);
            // 
            // tabPageShadow
            // 
            this.tabPageShadow.Controls.Add(this.lblShadowColor);
            this.tabPageShadow.Controls.Add(this.btnShadow);
            this.tabPageShadow.Controls.Add(this.chkShadow);
            this.tabPageShadow.Controls.Add(this.lblShadowOpacity);
            this.tabPageShadow.Controls.Add(this.cmbShadowOpacity);
            this.tabPageShadow.Controls.Add(this.btnPick6);
            this.tabPageShadow.Controls.Add(this.trackShadowX);
            this.tabPageShadow.Controls.Add(this.trackShadowY);
            this.tabPageShadow.Location = new System.Drawing.Point(4, 25);
            this.tabPageShadow.Name = "tabPageShadow";
            this.tabPageShadow.Size = new System.Drawing.Size(923, 82);
            this.tabPageShadow.TabIndex = 2;
            this.tabPageShadow.Text = "Shadow";
            this.tabPageShadow.UseVisualStyleBackColor = true;
            // 
            // lblShadowColor
            // 
            this.lblShadowColor.AutoSize = true;
            this.lblShadowColor.Location = new System.Drawing.Point(13, 49);
            this.lblShadowColor.Name = "lblShadowColor";
            this.lblShadowColor.Size = new System.Drawing.Size(45, 20);
            this.lblShadowColor.TabIndex = 118;
            this.lblShadowColor.Text = "Color";
            // 
            // btnShadow
            // 
            this.btnShadow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnShadow.Location = new System.Drawing.Point(70, 44);
            this.btnShadow.Name = "btnShadow";
            this.btnShadow.Size = new System.Drawing.Size(28, 28);
            this.btnShadow.TabIndex = 101;
            this.btnShadow.BackColorChanged += new System.EventHandler(this.btnShadow_BackColorChanged);
            this.btnShadow.Click += new System.EventHandler(this.btnShadow_Click);
            // 
            // chkShadow
            // 
            this.chkShadow.AutoSize = true;
            this.chkShadow.Location = new System.Drawing.Point(8, 12);
            this.chkShadow.Name = "chkShadow";
            this.chkShadow.Size = new System.Drawing.Size(84, 24);
            this.chkShadow.TabIndex = 106;
            this.chkShadow.Text = "Shadow";
            this.chkShadow.CheckedChanged += new System.EventHandler(this.chkShadow_CheckedChanged);
            // 
            // lblShadowOpacity
            // 
            this.lblShadowOpacity.Location = new System.Drawing.Point(148, 48);
            this.lblShadowOpacity.Name = "lblShadowOpacity";
            this.lblShadowOpacity.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblShadowOpacity.Size = new System.Drawing.Size(85, 24);
            this.lblShadowOpacity.TabIndex = 109;
            this.lblShadowOpacity.Text = "Opacity";
            // 
            // cmbShadowOpacity
            // 
            this.cmbShadowOpacity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbShadowOpacity.Location = new System.Drawing.Point(236, 44);
            this.cmbShadowOpacity.Name = "cmbShadowOpacity";
            this.cmbShadowOpacity.Size = new System.Drawing.Size(63, 28);
            this.cmbShadowOpacity.TabIndex = 110;
            this.cmbShadowOpacity.SelectedIndexChanged += new System.EventHandler(this.cmbShadowOpacity_SelectedIndexChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.trackAngle);
            this.groupBox2.Controls.Add(this.trackHeight);
            this.groupBox2.Controls.Add(this.trackCount);
            this.groupBox2.Controls.Add(this.trackWidth);
            this.groupBox2.Controls.Add(this.btnOpen2);
            this.groupBox2.Controls.Add(this.btnOpen1);
            this.groupBox2.Controls.Add(this.lblAddClipArt);
            this.groupBox2.Controls.Add(this.btnClipArt);
            this.groupBox2.Controls.Add(this.lblRandom);
            this.groupBox2.Controls.Add(this.btnRandom);
            this.groupBox2.Controls.Add(this.chkImage2);
            this.groupBox2.Controls.Add(this.pictureBox1);
            this.groupBox2.Controls.Add(this.lblColor1);
            this.groupBox2.Controls.Add(this.btnPick1);
            this.groupBox2.Controls.Add(this.chkGradient1);
            this.groupBox2.Controls.Add(this.picGradient1);
            this.groupBox2.Controls.Add(this.button1);
            this.groupBox2.Controls.Add(this.picGradient3);
            this.groupBox2.Controls.Add(this.button3);
            this.groupBox2.Controls.Add(this.btnPick3);
            this.groupBox2.Controls.Add(this.chkGradient3);
            this.groupBox2.Controls.Add(this.button2);
            this.groupBox2.Controls.Add(this.chkGradient2);
            this.groupBox2.Controls.Add(this.picGradient2);
            this.groupBox2.Controls.Add(this.btnPick2);
            this.groupBox2.Controls.Add(this.lblColor2);
            this.groupBox2.Controls.Add(this.chkSymmetric);
            this.groupBox2.Controls.Add(this.chkImage1);
            this.groupBox2.Controls.Add(this.txtImage2);
            this.groupBox2.Controls.Add(this.txtImage1);
            this.groupBox2.Controls.Add(this.chkBackground);
            this.groupBox2.Location = new System.Drawing.Point(173, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(768, 155);
            this.groupBox2.TabIndex = 12;
            this.groupBox2.TabStop = false;
            // 
            // lblAddClipArt
            // 
            this.lblAddClipArt.AutoSize = true;
            this.lblAddClipArt.Location = new System.Drawing.Point(592, 24);
            this.lblAddClipArt.Name = "lblAddClipArt";
            this.lblAddClipArt.Size = new System.Drawing.Size(123, 20);
            this.lblAddClipArt.TabIndex = 123;
            this.lblAddClipArt.Text = "Organize Clip Art";
            this.lblAddClipArt.Click += new System.EventHandler(this.btnClipArt_Click);
            // 
            // lblRandom
            // 
            this.lblRandom.Location = new System.Drawing.Point(388, 24);
            this.lblRandom.Name = "lblRandom";
            this.lblRandom.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblRandom.Size = new System.Drawing.Size(137, 19);
            this.lblRandom.TabIndex = 122;
            this.lblRandom.Text = "Randomize Style";
            this.lblRandom.Click += new System.EventHandler(this.lblRandom_Click);
            // 
            // chkImage2
            // 
            this.chkImage2.Location = new System.Drawing.Point(641, 88);
            this.chkImage2.Name = "chkImage2";
            this.chkImage2.Size = new System.Drawing.Size(82, 24);
            this.chkImage2.TabIndex = 119;
            this.chkImage2.Text = "Texture";
            this.chkImage2.CheckedChanged += new System.EventHandler(this.chkImage2_CheckedChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::RenleZa.Properties.Resources._lock;
            this.pictureBox1.Location = new System.Drawing.Point(356, 64);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(24, 24);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 113;
            this.pictureBox1.TabStop = false;
            // 
            // lblColor1
            // 
            this.lblColor1.Location = new System.Drawing.Point(420, 56);
            this.lblColor1.Name = "lblColor1";
            this.lblColor1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblColor1.Size = new System.Drawing.Size(76, 21);
            this.lblColor1.TabIndex = 70;
            this.lblColor1.Text = "Color1";
            // 
            // chkGradient1
            // 
            this.chkGradient1.Location = new System.Drawing.Point(569, 57);
            this.chkGradient1.Name = "chkGradient1";
            this.chkGradient1.Size = new System.Drawing.Size(19, 18);
            this.chkGradient1.TabIndex = 107;
            this.chkGradient1.CheckedChanged += new System.EventHandler(this.chkGradient1_CheckedChanged);
            // 
            // picGradient1
            // 
            this.picGradient1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picGradient1.Location = new System.Drawing.Point(592, 52);
            this.picGradient1.Name = "picGradient1";
            this.picGradient1.Size = new System.Drawing.Size(28, 28);
            this.picGradient1.TabIndex = 108;
            this.picGradient1.TabStop = false;
            this.picGradient1.Click += new System.EventHandler(this.picGradient1_Click);
            // 
            // button1
            // 
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Location = new System.Drawing.Point(500, 52);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(28, 28);
            this.button1.TabIndex = 66;
            this.button1.BackColorChanged += new System.EventHandler(this.button1_BackColorChanged);
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // picGradient3
            // 
            this.picGradient3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picGradient3.Location = new System.Drawing.Point(592, 116);
            this.picGradient3.Name = "picGradient3";
            this.picGradient3.Size = new System.Drawing.Size(28, 28);
            this.picGradient3.TabIndex = 112;
            this.picGradient3.TabStop = false;
            this.picGradient3.Click += new System.EventHandler(this.picGradient3_Click);
            // 
            // button3
            // 
            this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button3.Location = new System.Drawing.Point(500, 116);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(28, 28);
            this.button3.TabIndex = 103;
            this.button3.BackColorChanged += new System.EventHandler(this.button3_BackColorChanged);
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // chkGradient3
            // 
            this.chkGradient3.Location = new System.Drawing.Point(569, 121);
            this.chkGradient3.Name = "chkGradient3";
            this.chkGradient3.Size = new System.Drawing.Size(19, 19);
            this.chkGradient3.TabIndex = 111;
            this.chkGradient3.CheckedChanged += new System.EventHandler(this.chkGradient3_CheckedChanged);
            // 
            // button2
            // 
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button2.Location = new System.Drawing.Point(500, 84);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(28, 28);
            this.button2.TabIndex = 69;
            this.button2.BackColorChanged += new System.EventHandler(this.button2_BackColorChanged);
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // chkGradient2
            // 
            this.chkGradient2.Location = new System.Drawing.Point(569, 89);
            this.chkGradient2.Name = "chkGradient2";
            this.chkGradient2.Size = new System.Drawing.Size(19, 19);
            this.chkGradient2.TabIndex = 109;
            this.chkGradient2.CheckedChanged += new System.EventHandler(this.chkGradient2_CheckedChanged);
            // 
            // picGradient2
            // 
            this.picGradient2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picGradient2.Location = new System.Drawing.Point(592, 84);
            this.picGradient2.Name = "picGradient2";
            this.picGradient2.Size = new System.Drawing.Size(28, 28);
            this.picGradient2.TabIndex = 110;
            this.picGradient2.TabStop = false;
            this.picGradient2.Click += new System.EventHandler(this.picGradient2_Click);
            // 
            // lblColor2
            // 
            this.lblColor2.Location = new System.Drawing.Point(419, 86);
            this.lblColor2.Name = "lblColor2";
            this.lblColor2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblColor2.Size = new System.Drawing.Size(76, 21);
            this.lblColor2.TabIndex = 67;
            this.lblColor2.Text = "Color2";
            // 
            // chkSymmetric
            // 
            this.chkSymmetric.Checked = true;
            this.chkSymmetric.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSymmetric.Location = new System.Drawing.Point(384, 68);
            this.chkSymmetric.Name = "chkSymmetric";
            this.chkSymmetric.Size = new System.Drawing.Size(19, 17);
            this.chkSymmetric.TabIndex = 100;
            this.chkSymmetric.CheckedChanged += new System.EventHandler(this.chkSymmetric_CheckedChanged);
            // 
            // chkImage1
            // 
            this.chkImage1.Location = new System.Drawing.Point(641, 56);
            this.chkImage1.Name = "chkImage1";
            this.chkImage1.Size = new System.Drawing.Size(82, 23);
            this.chkImage1.TabIndex = 117;
            this.chkImage1.Text = "Texture";
            this.chkImage1.CheckedChanged += new System.EventHandler(this.chkImage1_CheckedChanged);
            // 
            // txtImage2
            // 
            this.txtImage2.Location = new System.Drawing.Point(728, 116);
            this.txtImage2.Name = "txtImage2";
            this.txtImage2.ReadOnly = true;
            this.txtImage2.Size = new System.Drawing.Size(29, 27);
            this.txtImage2.TabIndex = 120;
            this.txtImage2.Visible = false;
            // 
            // txtImage1
            // 
            this.txtImage1.Location = new System.Drawing.Point(692, 116);
            this.txtImage1.Name = "txtImage1";
            this.txtImage1.ReadOnly = true;
            this.txtImage1.Size = new System.Drawing.Size(29, 27);
            this.txtImage1.TabIndex = 118;
            this.txtImage1.Visible = false;
            // 
            // chkBackground
            // 
            this.chkBackground.Location = new System.Drawing.Point(379, 118);
            this.chkBackground.Name = "chkBackground";
            this.chkBackground.Size = new System.Drawing.Size(116, 24);
            this.chkBackground.TabIndex = 105;
            this.chkBackground.Text = "Background";
            this.chkBackground.CheckedChanged += new System.EventHandler(this.chkBackground_CheckedChanged);
            // 
            // panel3
            // 
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel3.Controls.Add(this.btnExpand);
            this.panel3.Controls.Add(this.picMethod);
            this.panel3.Location = new System.Drawing.Point(10, 14);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(153, 129);
            this.panel3.TabIndex = 63;
            // 
            // btnExpand
            // 
            this.btnExpand.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnExpand.Image = ((System.Drawing.Image)(resources.GetObject("btnExpand.Image")));
            this.btnExpand.Location = new System.Drawing.Point(132, 0);
            this.btnExpand.Name = "btnExpand";
            this.btnExpand.Size = new System.Drawing.Size(19, 127);
            this.btnExpand.TabIndex = 7;
            this.btnExpand.Click += new System.EventHandler(this.btnExpand_Click);
            // 
            // picMethod
            // 
            this.picMethod.BackColor = System.Drawing.Color.White;
            this.picMethod.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picMethod.Location = new System.Drawing.Point(0, 0);
            this.picMethod.Name = "picMethod";
            this.picMethod.Size = new System.Drawing.Size(151, 127);
            this.picMethod.TabIndex = 9;
            this.picMethod.TabStop = false;
            this.picMethod.Click += new System.EventHandler(this.picMethod_Click);
            this.picMethod.Paint += new System.Windows.Forms.PaintEventHandler(this.picMethod_Paint);
            // 
            // listMethod
            // 
            this.listMethod.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listMethod.ColumnWidth = 80;
            this.listMethod.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listMethod.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listMethod.HorizontalScrollbar = true;
            this.listMethod.IntegralHeight = false;
            this.listMethod.ItemHeight = 80;
            this.listMethod.Location = new System.Drawing.Point(0, 0);
            this.listMethod.MultiColumn = true;
            this.listMethod.Name = "listMethod";
            this.listMethod.ScrollAlwaysVisible = true;
            this.listMethod.Size = new System.Drawing.Size(992, 401);
            this.listMethod.TabIndex = 62;
            this.listMethod.Visible = false;
            this.listMethod.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listMethod_DrawItem);
            this.listMethod.SelectedIndexChanged += new System.EventHandler(this.listMethod_SelectedIndexChanged);
            this.listMethod.SizeChanged += new System.EventHandler(this.listMethod_SizeChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Controls.Add(this.listMethod);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 245);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(992, 401);
            this.panel2.TabIndex = 63;
            // 
            // colorPick
            // 
            this.colorPick.BackColor = System.Drawing.SystemColors.Control;
            this.colorPick.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.colorPick.color = 0;
            this.colorPick.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.colorPick.Location = new System.Drawing.Point(566, 74);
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
            this.preview.Size = new System.Drawing.Size(992, 245);
            this.preview.TabIndex = 2;
            this.preview.RefreshControls += new RefreshControlsEventHandler(this.preview_RefreshControls);
            this.preview.Help += new System.EventHandler(this.preview_Help);
            this.preview.RandomValues += new System.EventHandler(this.preview_RandomValues);
            this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
            // 
            // btnPick7
            // 
            this.btnPick7.BackColor = Color.Transparent;
            this.btnPick7.Location = new System.Drawing.Point(216, 40);
            this.btnPick7.Margin = new System.Windows.Forms.Padding(4);
            this.btnPick7.Name = "btnPick7";
            this.btnPick7.Size = new System.Drawing.Size(28, 28);
            this.btnPick7.TabIndex = 135;
            this.btnPick7.Click += new System.EventHandler(this.btnPick7_Click);
            // 
            // btnLineStyle
            // 
            this.btnLineStyle.BackColor = Color.Transparent;
            this.btnLineStyle.Location = new System.Drawing.Point(582, 40);
            this.btnLineStyle.Name = "btnLineStyle";
            this.btnLineStyle.Size = new System.Drawing.Size(28, 28);
            this.btnLineStyle.TabIndex = 136;
            this.btnLineStyle.Click += new System.EventHandler(this.btnPen_Click);
            // 
            // btnPick5
            // 
            this.btnPick5.BackColor = Color.Transparent;
            this.btnPick5.Location = new System.Drawing.Point(144, 40);
            this.btnPick5.Margin = new System.Windows.Forms.Padding(4);
            this.btnPick5.Name = "btnPick5";
            this.btnPick5.Size = new System.Drawing.Size(28, 28);
            this.btnPick5.TabIndex = 126;
            this.btnPick5.Click += new System.EventHandler(this.btnPick5_Click);
            // 
            // trackBorderWidth
            // 
            this.trackBorderWidth.BackColor = System.Drawing.SystemColors.Control;
            this.trackBorderWidth.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackBorderWidth.GradientColor1 = System.Drawing.Color.Black;
            this.trackBorderWidth.GradientColor2 = System.Drawing.Color.White;
            this.trackBorderWidth.Location = new System.Drawing.Point(258, 40);
            this.trackBorderWidth.Minimum = 1;
            this.trackBorderWidth.Name = "trackBorderWidth";
            this.trackBorderWidth.Size = new System.Drawing.Size(312, 28);
            this.trackBorderWidth.TabIndex = 127;
            this.trackBorderWidth.Value = 1;
            this.trackBorderWidth.ValueChanged += new System.EventHandler(this.trackBorderWidth_ValueChanged);
            // 
            // outlineControl
            // 
            this.outlineControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.outlineControl.Location = new System.Drawing.Point(4, 4);
            this.outlineControl.Name = "outlineControl";
            this.outlineControl.ShapeFilter = null;
            this.outlineControl.Size = new System.Drawing.Size(912, 69);
            this.outlineControl.TabIndex = 112;
            this.outlineControl.TextFilter = null;
            this.outlineControl.RefreshPreview += new System.EventHandler(this.outlineControl_RefreshPreview);
            this.outlineControl.RefreshForm += new System.EventHandler(this.outlineControl_RefreshForm);
            this.outlineControl.Disable3D += new System.EventHandler(this.outlineControl_Disable3D);
            this.outlineControl.btnPick_Click += new System.EventHandler(this.outlineControl_btnPick_Click);
            // 
            // trackD3Y
            // 
            this.trackD3Y.BackColor = System.Drawing.SystemColors.Control;
            this.trackD3Y.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackD3Y.GradientColor1 = System.Drawing.Color.Black;
            this.trackD3Y.GradientColor2 = System.Drawing.Color.White;
            this.trackD3Y.Location = new System.Drawing.Point(124, 40);
            this.trackD3Y.Minimum = 1;
            this.trackD3Y.Name = "trackD3Y";
            this.trackD3Y.Size = new System.Drawing.Size(355, 28);
            this.trackD3Y.TabIndex = 125;
            this.trackD3Y.Value = 1;
            this.trackD3Y.SliderMouseUp += new System.EventHandler(this.trackD3Y_SliderMouseUp);
            // 
            // trackD3X
            // 
            this.trackD3X.BackColor = System.Drawing.SystemColors.Control;
            this.trackD3X.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackD3X.GradientColor1 = System.Drawing.Color.Black;
            this.trackD3X.GradientColor2 = System.Drawing.Color.White;
            this.trackD3X.Location = new System.Drawing.Point(124, 8);
            this.trackD3X.Minimum = 1;
            this.trackD3X.Name = "trackD3X";
            this.trackD3X.Size = new System.Drawing.Size(355, 28);
            this.trackD3X.TabIndex = 124;
            this.trackD3X.Value = 1;
            this.trackD3X.SliderMouseUp += new System.EventHandler(this.trackD3X_SliderMouseUp);
            // 
            // btnPick6
            // 
            this.btnPick6.BackColor = Color.Transparent;
            this.btnPick6.Location = new System.Drawing.Point(104, 44);
            this.btnPick6.Margin = new System.Windows.Forms.Padding(4);
            this.btnPick6.Name = "btnPick6";
            this.btnPick6.Size = new System.Drawing.Size(28, 28);
            this.btnPick6.TabIndex = 102;
            this.btnPick6.Click += new System.EventHandler(this.btnPick6_Click);
            // 
            // trackShadowX
            // 
            this.trackShadowX.BackColor = System.Drawing.SystemColors.Control;
            this.trackShadowX.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackShadowX.GradientColor1 = System.Drawing.Color.Black;
            this.trackShadowX.GradientColor2 = System.Drawing.Color.White;
            this.trackShadowX.Location = new System.Drawing.Point(344, 8);
            this.trackShadowX.Minimum = 1;
            this.trackShadowX.Name = "trackShadowX";
            this.trackShadowX.Size = new System.Drawing.Size(317, 28);
            this.trackShadowX.TabIndex = 103;
            this.trackShadowX.Value = 3;
            this.trackShadowX.ValueChanged += new System.EventHandler(this.trackShadowX_ValueChanged);
            // 
            // trackShadowY
            // 
            this.trackShadowY.BackColor = System.Drawing.SystemColors.Control;
            this.trackShadowY.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackShadowY.GradientColor1 = System.Drawing.Color.Black;
            this.trackShadowY.GradientColor2 = System.Drawing.Color.White;
            this.trackShadowY.Location = new System.Drawing.Point(344, 40);
            this.trackShadowY.Minimum = 1;
            this.trackShadowY.Name = "trackShadowY";
            this.trackShadowY.Size = new System.Drawing.Size(317, 28);
            this.trackShadowY.TabIndex = 107;
            this.trackShadowY.Value = 3;
            this.trackShadowY.ValueChanged += new System.EventHandler(this.trackShadowY_ValueChanged);
            // 
            // trackAngle
            // 
            this.trackAngle.BackColor = System.Drawing.SystemColors.Control;
            this.trackAngle.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackAngle.GradientColor1 = System.Drawing.Color.Black;
            this.trackAngle.GradientColor2 = System.Drawing.Color.White;
            this.trackAngle.Location = new System.Drawing.Point(8, 116);
            this.trackAngle.Minimum = 1;
            this.trackAngle.Name = "trackAngle";
            this.trackAngle.Size = new System.Drawing.Size(344, 28);
            this.trackAngle.TabIndex = 86;
            this.trackAngle.Value = 1;
            this.trackAngle.ValueChanged += new System.EventHandler(this.trackAngle_ValueChanged);
            // 
            // trackHeight
            // 
            this.trackHeight.BackColor = System.Drawing.SystemColors.Control;
            this.trackHeight.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackHeight.GradientColor1 = System.Drawing.Color.Black;
            this.trackHeight.GradientColor2 = System.Drawing.Color.White;
            this.trackHeight.Location = new System.Drawing.Point(8, 84);
            this.trackHeight.Minimum = 1;
            this.trackHeight.Name = "trackHeight";
            this.trackHeight.Size = new System.Drawing.Size(344, 28);
            this.trackHeight.TabIndex = 92;
            this.trackHeight.Value = 1;
            this.trackHeight.ValueChanged += new System.EventHandler(this.trackHeight_ValueChanged);
            // 
            // trackCount
            // 
            this.trackCount.BackColor = System.Drawing.SystemColors.Control;
            this.trackCount.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackCount.GradientColor1 = System.Drawing.Color.Black;
            this.trackCount.GradientColor2 = System.Drawing.Color.White;
            this.trackCount.Location = new System.Drawing.Point(8, 20);
            this.trackCount.Minimum = 1;
            this.trackCount.Name = "trackCount";
            this.trackCount.Size = new System.Drawing.Size(344, 28);
            this.trackCount.TabIndex = 1;
            this.trackCount.Value = 1;
            this.trackCount.ValueChanged += new System.EventHandler(this.trackCount_ValueChanged);
            // 
            // trackWidth
            // 
            this.trackWidth.BackColor = System.Drawing.SystemColors.Control;
            this.trackWidth.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackWidth.GradientColor1 = System.Drawing.Color.Black;
            this.trackWidth.GradientColor2 = System.Drawing.Color.White;
            this.trackWidth.Location = new System.Drawing.Point(8, 52);
            this.trackWidth.Minimum = 1;
            this.trackWidth.Name = "trackWidth";
            this.trackWidth.Size = new System.Drawing.Size(344, 28);
            this.trackWidth.TabIndex = 89;
            this.trackWidth.Value = 1;
            this.trackWidth.ValueChanged += new System.EventHandler(this.trackWidth_ValueChanged);
            // 
            // btnOpen2
            // 
            this.btnOpen2.BackColor = Color.Transparent;
            this.btnOpen2.Location = new System.Drawing.Point(730, 86);
            this.btnOpen2.Name = "btnOpen2";
            this.btnOpen2.Size = new System.Drawing.Size(28, 28);
            this.btnOpen2.TabIndex = 93;
            this.btnOpen2.Click += new System.EventHandler(this.btnOpen2_Click);
            // 
            // btnOpen1
            // 
            this.btnOpen1.BackColor = Color.Transparent;
            this.btnOpen1.Location = new System.Drawing.Point(730, 54);
            this.btnOpen1.Name = "btnOpen1";
            this.btnOpen1.Size = new System.Drawing.Size(28, 28);
            this.btnOpen1.TabIndex = 94;
            this.btnOpen1.Click += new System.EventHandler(this.btnOpen1_Click);
            // 
            // btnClipArt
            // 
            this.btnClipArt.BackColor = Color.Transparent;
            this.btnClipArt.Location = new System.Drawing.Point(730, 22);
            this.btnClipArt.Name = "btnClipArt";
            this.btnClipArt.Size = new System.Drawing.Size(28, 28);
            this.btnClipArt.TabIndex = 124;
            this.btnClipArt.Click += new System.EventHandler(this.btnClipArt_Click);
            // 
            // btnRandom
            // 
            this.btnRandom.BackColor = Color.Transparent;
            this.btnRandom.Location = new System.Drawing.Point(532, 20);
            this.btnRandom.Name = "btnRandom";
            this.btnRandom.Size = new System.Drawing.Size(28, 28);
            this.btnRandom.TabIndex = 125;
            this.btnRandom.Click += new System.EventHandler(this.btnRandom_Click);
            // 
            // btnPick1
            // 
            this.btnPick1.BackColor = Color.Transparent;
            this.btnPick1.Location = new System.Drawing.Point(532, 52);
            this.btnPick1.Margin = new System.Windows.Forms.Padding(4);
            this.btnPick1.Name = "btnPick1";
            this.btnPick1.Size = new System.Drawing.Size(28, 28);
            this.btnPick1.TabIndex = 72;
            this.btnPick1.Click += new System.EventHandler(this.btnPick1_Click);
            // 
            // btnPick3
            // 
            this.btnPick3.BackColor = Color.Transparent;
            this.btnPick3.Location = new System.Drawing.Point(532, 116);
            this.btnPick3.Margin = new System.Windows.Forms.Padding(4);
            this.btnPick3.Name = "btnPick3";
            this.btnPick3.Size = new System.Drawing.Size(28, 28);
            this.btnPick3.TabIndex = 104;
            this.btnPick3.Click += new System.EventHandler(this.btnPick3_Click);
            // 
            // btnPick2
            // 
            this.btnPick2.BackColor = Color.Transparent;
            this.btnPick2.Location = new System.Drawing.Point(532, 84);
            this.btnPick2.Margin = new System.Windows.Forms.Padding(4);
            this.btnPick2.Name = "btnPick2";
            this.btnPick2.Size = new System.Drawing.Size(28, 28);
            this.btnPick2.TabIndex = 73;
            this.btnPick2.Click += new System.EventHandler(this.btnPick2_Click);
            // 
            // ShapeForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(7, 20);
            this.ClientSize = new System.Drawing.Size(992, 646);
            this.Controls.Add(this.colorPick);
            this.Controls.Add(this.preview);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "ShapeForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Shape";
            this.Load += new System.EventHandler(this.ShapeForm_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ShapeForm_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ShapeForm_MouseMove);
            this.Resize += new System.EventHandler(this.ShapeForm_Resize);
            this.panel1.ResumeLayout(false);
            this.tabControlEffects.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            this.tabPageGeneral.PerformLayout();
            this.tabPageFlip.ResumeLayout(false);
            this.tabPageFlip.PerformLayout();
            this.tabPageOutlineTool.ResumeLayout(false);
            this.tabPageD3Effect.ResumeLayout(false);
            this.tabPageShadow.ResumeLayout(false);
            this.tabPageShadow.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picGradient1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picGradient3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picGradient2)).EndInit();
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picMethod)).EndInit();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnPick7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnLineStyle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnOpen2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnOpen1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnClipArt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRandom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick2)).EndInit();
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Language index that the control texts were last built for. Init compares it with
        /// staticVariables.language.
        /// </summary>
        private int language = -1;
        /// <summary>
        /// A single colour dialog, started at black, shared by all six swatch buttons through
        /// button_Click.
        /// </summary>
        private AdobeColorPicker.ColorPickerForm colorPickerForm = new AdobeColorPicker.ColorPickerForm(Color.Black, null);

        /// <summary>
        /// Builds the layout, stores the shared dependencies and sets control ranges and opacity
        /// items. It does not load a filter; that happens later through the Filter setter.
        /// </summary>
        public ShapeForm(StaticVariables staticVariables, RandomImagesForm randomImagesForm, HelpDelegate helpDelegate, LoadClipartDelegate loadClipartDelegate) {
            InitializeComponent();
            new SortTabIndex().Sort(this);
            // Brought to the front so the floating colour readout draws over the preview and
            // panel2 while a pick is running.
            colorPick.BringToFront();
            Utility.SetWindowSize(this, false);

            this.staticVariables = staticVariables;
            this.randomImagesForm = randomImagesForm;
            this.helpDelegate = helpDelegate;
            this.loadClipartDelegate = loadClipartDelegate;

            try {
                // Effectに送り込む必要があり、Init前にやる
                outlineControl.Init(staticVariables, helpDelegate);
                Utility.InitTabControl(tabControlEffects);

                // The pick cursor is fetched once here and reused for every pick.
                cursorColorPick = Settings.CURSOR_COLORPICKER;
                colorPick.Visible = false;

                // These ranges replace the Minimum of 1 set in InitializeComponent. The shadow
                // offsets go from -200 to 200 and the 3D offsets from -1000 to 1000.
                trackCount.Minimum = 0;
                trackCount.Maximum = 200;

                trackAngle.Minimum = 0;
                trackAngle.Maximum = 360;

                trackWidth.Minimum = 0;
                trackWidth.Maximum = 100;

                trackBorderWidth.Minimum = 0;
                trackBorderWidth.Maximum = 400;

                trackHeight.Minimum = 0;
                trackHeight.Maximum = 100;

                trackShadowX.Minimum = -200;
                trackShadowX.Maximum = 200;

                trackShadowY.Minimum = -200;
                trackShadowY.Maximum = 200;

                trackD3X.Minimum = -1000;
                trackD3X.Maximum = 1000;

                trackD3Y.Minimum = -1000;
                trackD3Y.Maximum = 1000;

                // Adds the 101 texts from 0 to 100 to both opacity combos in the same order.
                for (int i = 0; i <= 100; i++) {
                    cmbOpacity.Items.Add(i.ToString());
                    cmbShadowOpacity.Items.Add(i.ToString());
                }

                // The thumbnail list stays hidden until ShowList is called.
                listMethod.Visible = false;

                // Each of these three buttons gets a language item or an effect type in its Tag
                // before its tooltip show and hide handlers are attached.
                btnLineStyle.Tag = LanguageItem.DESC_LineStyle;
                btnRandom.Tag = LanguageItem.RandomizeStyle;
                btnClipArt.Tag = EffectType.OrganizeClipArt;
                LayoutHelper.SetToolTip(btnLineStyle, ShowToolTip, HideToolTip);
                LayoutHelper.SetToolTip(btnRandom, ShowToolTip, HideToolTip);
                LayoutHelper.SetToolTip(btnClipArt, ShowToolTip, HideToolTip);
            } catch (Exception e) {
                // An error during setup is shown in the developer error box. The constructor still
                // completes, so the dialog can open partly set up.
                MyMsgBox.ErrorBoxDev(this, e);
            }
        }

        /// <summary>
        /// Every resize re-centres the controls panel.
        /// </summary>
        private void ShapeForm_Resize(object sender, EventArgs e) {
            ResizeForm();
        }

        /// <summary>
        /// The controls panel is given panel1's height and centred across the width; the preview
        /// fills the rest. For example, 992 wide minus 950 gives x = 21. Nothing is done when
        /// minimised.
        /// </summary>
        private void ResizeForm() {
            if (WindowState == FormWindowState.Minimized) return;

            // panel2 is docked to the bottom, so giving it panel1's height leaves the rest of the
            // client area to the fill-docked preview.
            panel2.Height = panel1.Height;
            panel1.Location = new Point((panel2.ClientRectangle.Width - panel1.Width) / 2, 0);
        }

        /// <summary>
        /// Safe to call more than once. The preview and the outline control are re-initialised on
        /// every call.
        /// </summary>
        public void Init() {
            preview.Init(staticVariables, randomImagesForm, true);
            outlineControl.Init(staticVariables, helpDelegate);

            // language starts at -1, so the first call always sets the texts. Later calls set them
            // only after the language changes.
            if (language != this.staticVariables.language) {
                language = this.staticVariables.language;

                cancelButton.Text = LP.Text(language, LanguageItem.Cancel);
                tabPageGeneral.Text = LP.Text(language, LanguageItem.General);
                tabPageFlip.Text = LP.Text(language, LanguageItem.Flip);
                tabPageOutlineTool.Text = LP.Name(language, EffectType.OutlineTool);
                tabPageD3Effect.Text = LP.Text(language, LanguageItem.D3Effect);
                tabPageShadow.Text = LP.Text(language, LanguageItem.Shadow);

                // Each trackbar's Init gets the language and the item for its label. Both width
                // sliders use the same Width text.
                trackCount.Init(language, LanguageItem.Count);
                trackWidth.Init(language, LanguageItem.Width);
                trackHeight.Init(language, LanguageItem.Height);
                trackAngle.Init(language, LanguageItem.Angle);
                trackBorderWidth.Init(language, LanguageItem.Width);
                trackD3X.Init(language, LanguageItem.X);
                trackD3Y.Init(language, LanguageItem.Y);

                lblColor1.Text = LP.Text(language, LanguageItem.Color1);
                lblColor2.Text = LP.Text(language, LanguageItem.Color2);
                chkFill.Text = LP.Text(language, LanguageItem.Fill);
                chkBorder.Text = LP.Text(language, LanguageItem.Outline);
                lblLineStyle.Text = LP.Text(language, LanguageItem.LineStyle);
                chkCurve.Text = LP.Text(language, LanguageItem.ClosedCurve);
                chkAntialias.Text = LP.Text(language, LanguageItem.Antialias);
                chkShift.Text = LP.Text(language, LanguageItem.Shift_WW);
                lblOpacity.Text = LP.Text(language, LanguageItem.Opacity);
                chkAlternating.Text = LP.Text(language, LanguageItem.Alternating);
                chkFillOut.Text = LP.Text(language, LanguageItem.FillOut);

                chkFlipVertical.Text = LP.Name(language, EffectType.FlipVertical);
                chkFlipHorizontal.Text = LP.Name(language, EffectType.FlipHorizontal);
                chkD3Effect.Text = LP.Text(language, LanguageItem.D3Effect);
                lblShadowColor.Text = LP.Text(language, LanguageItem.Color);
                lblAddClipArt.Text = LP.Name(language, EffectType.OrganizeClipArt);
                lblRandom.Text = LP.Text(language, LanguageItem.RandomizeStyle);
                chkBackground.Text = LP.Text(language, LanguageItem.Background);
                chkImage1.Text = LP.Text(language, LanguageItem.Texture);
                chkImage2.Text = LP.Text(language, LanguageItem.Texture);

                // The shadow texts and slider labels are set in the same language pass as the
                // rest.
                chkShadow.Text = LP.Text(language, LanguageItem.Shadow);
                lblShadowOpacity.Text = LP.Text(language, LanguageItem.Opacity);
                trackShadowX.Init(language, LanguageItem.X);
                trackShadowY.Init(language, LanguageItem.Y);
            }
        }

        /// <summary>
        /// Gets or sets the image the filter is previewed on. The getter simply returns the
        /// preview's image.
        /// </summary>
        public Bitmap Image {
            get => preview.Image;
            set {
                preview.Image = value;
                // A new image is shown at 100 % zoom, and the outline control is given the same
                // bitmap.
                preview.Zoom100();
                outlineControl.Image = value;
            }
        }

        /// <summary>
        /// Gets the Shape being edited; setting it loads every control from the filter.
        /// preview_RefreshControls and outlineControl_RefreshForm also call this setter to reload
        /// the controls after the filter changes outside this dialog.
        /// </summary>
        public IFilter Filter {
            get => filter;
            set {
                // Setting control values below would fire their change handlers. The updating flag
                // makes them return, so loading never writes back into the filter or refreshes
                // halfway through.
                updating = true;

                try {
                    // Only Shape filters are accepted here; any other IFilter makes the cast
                    // throw.
                    filter = (Shape)value;

                    // The Organize Clip Art controls show only for clip art and only when there is
                    // a reload delegate.
                    lblAddClipArt.Visible = btnClipArt.Visible = filter.ClipArt && loadClipartDelegate != null;

                    // The list is hidden and emptied so it can be rebuilt for the new filter.
                    listMethod.Visible = false;
                    listMethod.Items.Clear();
                    if (filter.ClipArt) {
                        // One item per clip art entry, with the text of its own index, so a list
                        // position is also a ClipArtIndex.
                        for (int i = 0; i < filter.clipArtItems.Count; i++){
                            listMethod.Items.Add(i.ToString());
                        }
                        // Set while updating is true, so listMethod_SelectedIndexChanged returns
                        // instead of toggling the list.
                        listMethod.SelectedIndex = filter.ClipArtIndex;
                    } else {
                        // index stays -1 while the filter's current type has not been found among
                        // the listed items.
                        int index = -1;
                        // With SingleShape, only shape types are listed, so a list position may
                        // differ from the SHAPE_TYPE index. Each item therefore stores the
                        // SHAPE_TYPE index as text, and the handlers read it back with int.Parse.
                        for (int i = 0; i < filter.SHAPE_TYPE.Length; i++) {
                            // Every type is listed when SingleShape is false. Otherwise only types
                            // that ShapeProvider.IsShape accepts are listed. For example, if types
                            // 0, 3 and 7 are shapes and ShapeTypeIndex is 7, the list holds "0",
                            // "3", "7" and index becomes 2.
                            if (!filter.SingleShape || (filter.SingleShape && ShapeProvider.IsShape(filter.SHAPE_TYPE[i]))) {
                                listMethod.Items.Add(i.ToString());
                                // Records the list position of the current type, not its
                                // SHAPE_TYPE index.
                                if (filter.ShapeTypeIndex == i) index = listMethod.Items.Count - 1;
                            }
                        }

                        if (filter.SingleShape) {
                            // The filter's current type is not among the listed single shapes. A
                            // random listed one is picked and written back, so list and filter
                            // agree.
                            if (index == -1) {
                                Random random = new Random();
                                listMethod.SelectedIndex = Utility.Rand(random, listMethod.Items.Count);
                                filter.ShapeTypeIndex = int.Parse(listMethod.SelectedItem.ToString());
                            } else {
                                listMethod.SelectedIndex = index;
                            }
                        } else {
                            // Without SingleShape every type is listed in order, so the list
                            // position equals ShapeTypeIndex.
                            listMethod.SelectedIndex = filter.ShapeTypeIndex;
                        }
                    }

                    // Clip art has no 3D page and gets a Flip page instead, so D3Effect is forced
                    // off. Shapes show the 3D page and hide Flip.
                    if (filter.ClipArt) {
                        this.Text = LP.Name(staticVariables.language, EffectType.ClipArt1);
                        // The pages are cleared and added again in a fixed order for each kind of
                        // filter.
                        tabControlEffects.TabPages.Clear();
                        tabControlEffects.TabPages.Add(tabPageGeneral);
                        tabControlEffects.TabPages.Add(tabPageFlip);
                        tabControlEffects.TabPages.Add(tabPageOutlineTool);
                        tabControlEffects.TabPages.Add(tabPageShadow);

                        chkFlipHorizontal.Checked = filter.FlipX;
                        chkFlipVertical.Checked = filter.FlipY;
                        // Closed Curve applies only to shapes, so it is hidden for clip art.
                        chkCurve.Visible = false;
                        filter.D3Effect = false;
                    } else {
                        this.Text = filter.SingleShape ? LP.Name(staticVariables.language, EffectType.Shape1) : LP.Name(staticVariables.language, EffectType.Shape);
                        tabControlEffects.TabPages.Clear();
                        tabControlEffects.TabPages.Add(tabPageGeneral);
                        tabControlEffects.TabPages.Add(tabPageOutlineTool);
                        tabControlEffects.TabPages.Add(tabPageD3Effect);
                        tabControlEffects.TabPages.Add(tabPageShadow);

                        chkCurve.Visible = true;
                        chkCurve.Checked = filter.Curve;
                        chkD3Effect.Checked = filter.D3Effect;
                        // The 3D sliders are loaded only for shapes, since clip art has no 3D
                        // page.
                        trackD3X.Value = filter.D3X;
                        trackD3Y.Value = filter.D3Y;
                    }

                    // Count, Angle, Width and Height are loaded for both kinds of filter.
                    trackCount.Value = filter.Count;
                    trackAngle.Value = filter.Angle;
                    trackWidth.Value = filter.Width;
                    trackHeight.Value = filter.Height;

                    // Each BackColor assignment raises BackColorChanged. The handlers return here
                    // because updating is true.
                    button1.BackColor = filter.Color1;
                    button2.BackColor = filter.Color2;
                    button3.BackColor = filter.Color3;
                    btnBorderColor.BackColor = filter.BorderColor;
                    btnGapColor.BackColor = filter.GapColor;
                    btnShadow.BackColor = filter.ShadowColor;

                    chkAntialias.Checked = filter.Antialias;
                    chkAlternating.Checked = filter.Alternating;
                    chkShift.Checked = filter.Shift;
                    chkFillOut.Checked = filter.FillOut;
                    // Each combo item i holds the text of i, from 0 to 100, so SelectedIndex
                    // equals the opacity value itself.
                    cmbOpacity.SelectedIndex = filter.Opacity;

                    // 28 px matches the 28×28 gradient swatch boxes. Each gradient is applied to
                    // this image to make its swatch.
                    imgDummy = MyImage.TempImage(28);

                    chkGradient1.Checked = filter.UseGradient1;
                    imgGradient1 = filter.mcGradient1.Apply(imgDummy);
                    picGradient1.Image = imgGradient1;

                    chkGradient2.Checked = filter.UseGradient2;
                    imgGradient2 = filter.mcGradient2.Apply(imgDummy);
                    picGradient2.Image = imgGradient2;

                    chkGradient3.Checked = filter.UseGradient3;
                    imgGradient3 = filter.mcGradient3.Apply(imgDummy);
                    picGradient3.Image = imgGradient3;

                    // In SingleShape mode the count slider and the Fill out, Shift and Alternating
                    // boxes are hidden. The second colour label also reads D3Color instead of
                    // Color2.
                    trackCount.Visible = !filter.SingleShape;
                    lblColor2.Text = filter.SingleShape ? LP.Text(staticVariables.language, LanguageItem.D3Color) : LP.Text(staticVariables.language, LanguageItem.Color2);
                    chkFillOut.Visible = chkShift.Visible = chkAlternating.Visible = !filter.SingleShape;

                    // General
                    chkBackground.Checked = filter.Background;
                    chkBorder.Checked = filter.Border;
                    // The float BorderWidth is truncated for the integer slider, so 2.7 shows as
                    // 2.
                    trackBorderWidth.Value = (int)filter.BorderWidth;
                    chkFill.Checked = filter.Fill;

                    // Shadow
                    chkShadow.Checked = filter.Shadow;
                    trackShadowX.Value = filter.ShadowX;
                    trackShadowY.Value = filter.ShadowY;
                    cmbShadowOpacity.SelectedIndex = filter.ShadowOpacity;

                    // The outline control edits the same filter object as this dialog.
                    outlineControl.ShapeFilter = filter;

                    chkImage1.Checked = filter.UseImage1;
                    txtImage1.Text = filter.Image1;

                    chkImage2.Checked = filter.UseImage2;
                    txtImage2.Text = filter.Image2;

                    // The preview is given the filter only after every control is loaded, and the
                    // RefreshFilter that follows draws it.
                    preview.Filter = filter;

                    RefreshFilter();
                } catch (Exception ex) {
                    MyMsgBox.ErrorBoxDev(this, ex);
                }
                // The catch does not rethrow, so this line is reached even after an error and the
                // handlers work again.
                updating = false;
            }
        }

        /// <summary>
        /// The first layout is done once the form loads.
        /// </summary>
        private void ShapeForm_Load(object sender, EventArgs e) {
            ResizeForm();
        }

        /// <summary>
        /// A random request from the preview randomises everything, including the shape or clip art
        /// choice.
        /// </summary>
        private void preview_RandomValues(object sender, EventArgs e) {
            RandomValues(true);
        }

        /// <summary>
        /// Randomises the filter and then copies every value back into the controls with updating
        /// raised, so no handler writes a value back. The wait cursor stays on for the whole pass.
        /// </summary>
        private void RandomValues(bool all) {
            this.Cursor = Cursors.WaitCursor;
            updating = true;
            try {
                // The random size is bounded by the shorter side of the image. With all=false, as
                // from the Randomize Style button, the shape type is kept.
                filter.RandomValues(all, Math.Min(preview.ImageSize.Width, preview.ImageSize.Height));
                if (all) {
                    // The list selection follows the new choice. For SingleShape a random listed
                    // shape is picked and written back, the same way the Filter setter does it.
                    if (filter.ClipArt) {
                        listMethod.SelectedIndex = filter.ClipArtIndex;
                    } else if (filter.SingleShape) {
                        Random random = new Random();
                        listMethod.SelectedIndex = Utility.Rand(random, listMethod.Items.Count);
                        filter.ShapeTypeIndex = int.Parse(listMethod.SelectedItem.ToString());
                    } else {
                        listMethod.SelectedIndex = filter.ShapeTypeIndex;
                    }
                }

                // The D3X and D3Y sliders and the Flip boxes are not set in this pass.
                trackCount.Value = filter.Count;
                trackAngle.Value = filter.Angle;

                trackHeight.Value = filter.Height;
                // Symmetric is checked only when the random width and height are equal. updating
                // is true here, so its handler does not force them equal.
                chkSymmetric.Checked = filter.Width == filter.Height;
                // Width is set after chkSymmetric. Even with updating raised, the order leaves
                // both sliders showing the filter's own values.
                trackWidth.Value = filter.Width;
                chkCurve.Checked = filter.Curve;

                button1.BackColor = filter.Color1;
                button2.BackColor = filter.Color2;
                button3.BackColor = filter.Color3;

                chkBorder.Checked = filter.Border;
                btnBorderColor.BackColor = filter.BorderColor;
                btnGapColor.BackColor = filter.GapColor;
                trackBorderWidth.Value = (int)filter.BorderWidth;
                chkD3Effect.Checked = filter.D3Effect;

                chkBackground.Checked = filter.Background;
                chkFill.Checked = filter.Fill;

                chkAntialias.Checked = filter.Antialias;
                chkAlternating.Checked = filter.Alternating;
                chkShift.Checked = filter.Shift;
                chkFillOut.Checked = filter.FillOut;
                cmbOpacity.SelectedIndex = filter.Opacity;

                chkGradient1.Checked = filter.UseGradient1;
                imgGradient1 = filter.mcGradient1.Apply(imgDummy);
                picGradient1.Image = imgGradient1;

                chkGradient2.Checked = filter.UseGradient2;
                imgGradient2 = filter.mcGradient2.Apply(imgDummy);
                picGradient2.Image = imgGradient2;

                chkGradient3.Checked = filter.UseGradient3;
                imgGradient3 = filter.mcGradient3.Apply(imgDummy);
                picGradient3.Image = imgGradient3;

                // When a gradient is now on for slot 1 or 2, the matching texture is switched off
                // and the swatch is rebuilt.
                if (filter.UseGradient1) {
                    filter.UseImage1 = chkImage1.Checked = false;
                    if (imgGradient1 != null) {
                        imgGradient1.Dispose();
                        imgGradient1 = null;
                    }
                    imgGradient1 = filter.mcGradient1.Apply(imgDummy);
                    if (imgGradient1 != null) picGradient1.Image = imgGradient1;
                }

                if (filter.UseGradient2) {
                    filter.UseImage2 = chkImage2.Checked = false;

                    if (imgGradient2 != null) {
                        imgGradient2.Dispose();
                        imgGradient2 = null;
                    }
                    imgGradient2 = filter.mcGradient2.Apply(imgDummy);
                    if (imgGradient2 != null) picGradient2.Image = imgGradient2;
                }

                // Slot 3 has no texture, so only its swatch is rebuilt.
                if (filter.UseGradient3) {
                    if (imgGradient3 != null) {
                        imgGradient3.Dispose();
                        imgGradient3 = null;
                    }
                    imgGradient3 = filter.mcGradient3.Apply(imgDummy);
                    if (imgGradient3 != null) picGradient3.Image = imgGradient3;
                }

                chkShadow.Checked = filter.Shadow;
                trackShadowX.Value = filter.ShadowX;
                trackShadowY.Value = filter.ShadowY;
                btnShadow.BackColor = filter.ShadowColor;
                cmbShadowOpacity.SelectedIndex = filter.ShadowOpacity;

                // The outline control randomises its own settings on the same filter.
                outlineControl.RandomValues();

                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            // Cleared after the catch, so an error during randomisation does not leave every
            // handler blocked.
            updating = false;
            this.Cursor = Cursors.Default;
        }

        private void preview_RefreshControls(object sender, RefreshControlsEventArgs e) {
            // Assigning Filter to itself runs the setter again, which reloads every control from
            // the filter.
            this.Filter = this.Filter;
            // Reloading can show or hide controls and pages, so the layout is calculated again.
            ResizeForm();
        }

        /// <summary>
        /// Control.Refresh invalidates the form and repaints it at once.
        /// </summary>
        private void preview_RefreshForm(object sender, EventArgs e) {
            this.Refresh();
        }

        /// <summary>
        /// Opens help for clip art or shape, depending on the loaded filter.
        /// </summary>
        private void preview_Help(object sender, EventArgs e) {
            if (helpDelegate != null) helpDelegate((filter.ClipArt ? EffectType.ClipArt : EffectType.Shape));
        }

        /// <summary>
        /// This handler shows the pattern most handlers below follow: return while updating, write
        /// the control value into the filter, call RefreshFilter, show the wait cursor while doing
        /// so, and report any error in the developer box.
        /// </summary>
        private void trackCount_ValueChanged(object sender, EventArgs e) {
            if (updating) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                // The slider range set in the constructor is 0 to 200.
                filter.Count = trackCount.Value;
                // A count of 0 turns the background on. A count of 1 turns FillOut off, and any
                // higher count turns it on.
                if (filter.Count == 0) {
                    filter.Background = chkBackground.Checked = true;
                } else if (filter.Count == 1) {
                    filter.FillOut = chkFillOut.Checked = false;
                } else {
                    filter.FillOut = chkFillOut.Checked = true;
                }

                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// The slider range is 0 to 360.
        /// </summary>
        private void trackAngle_ValueChanged(object sender, EventArgs e) {
            if (updating) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                filter.Angle = trackAngle.Value;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// For example, moving the width slider to 40 with Symmetric ticked sets Width and Height
        /// to 40 and moves the height slider without running its handler.
        /// </summary>
        private void trackWidth_ValueChanged(object sender, EventArgs e) {
            if (updating) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                filter.Width = trackWidth.Value;
                // updating is raised so that setting trackHeight does not run its own handler and
                // write the value back here. The flag is cleared at the end of the method.
                if (chkSymmetric.Checked) {
                    updating = true;
                    filter.Height = trackHeight.Value = filter.Width;
                }
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            // The handler returned early if updating was already true, so clearing it here puts
            // back the state it had on entry.
            updating = false;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// All the work is done by SetBorderWidth, which also enforces the outline-on and fill
        /// rules.
        /// </summary>
        private void trackBorderWidth_ValueChanged(object sender, EventArgs e) {
            if (updating) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                SetBorderWidth();
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            updating = false;
            this.Cursor = Cursors.Default;
        }

        private void SetBorderWidth() {
            // The previous flag is kept and restored, not cleared. btnPen_Click calls this while
            // updating is already true and depends on it staying true.
            bool tmpUpdating = updating;
            updating = true;
            try {
                // The integer slider value, from 0 to 400, goes into the float BorderWidth.
                filter.BorderWidth = trackBorderWidth.Value;
                // Setting a width also switches the outline on.
                if (!chkBorder.Checked) filter.Border = chkBorder.Checked = true;

                // A zero-width outline with no fill would draw nothing, so fill is switched on.
                // chkFill_CheckedChanged keeps the same rule from the other side.
                if (!filter.Fill && filter.BorderWidth == 0.0f) {
                    updating = true;
                    filter.Fill = chkFill.Checked = true;
                }
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            updating = tmpUpdating;
        }

        /// <summary>
        /// Height has a slider range of 0 to 100, the same as width.
        /// </summary>
        private void trackHeight_ValueChanged(object sender, EventArgs e) {
            if (updating) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                filter.Height = trackHeight.Value;
                if (chkSymmetric.Checked) {
                    // This mirrors trackWidth_ValueChanged: the flag stops the width handler from
                    // echoing the value back.
                    updating = true;
                    filter.Width = trackWidth.Value = filter.Height;
                }
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            updating = false;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// The shadow X and Y offsets range from -200 to 200 and are applied on every value change.
        /// </summary>
        private void trackShadowX_ValueChanged(object sender, EventArgs e) {
            if (updating) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                filter.ShadowX = trackShadowX.Value;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        private void trackShadowY_ValueChanged(object sender, EventArgs e) {
            if (updating) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                filter.ShadowY = trackShadowY.Value;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// The six click handlers below all open the shared colour dialog on their own swatch:
        /// button1 to button3 for Color1 to Color3, then the border, gap and shadow colours.
        /// </summary>
        private void button1_Click(object sender, EventArgs e) {
            button_Click(button1);
        }

        private void button2_Click(object sender, EventArgs e) {
            button_Click(button2);
        }

        private void button3_Click(object sender, EventArgs e) {
            button_Click(button3);
        }

        private void btnBorderColor_Click(object sender, EventArgs e) {
            button_Click(btnBorderColor);
        }

        private void btnGapColor_Click(object sender, EventArgs e) {
            button_Click(btnGapColor);
        }

        private void btnShadow_Click(object sender, EventArgs e) {
            button_Click(btnShadow);
        }

        /// <summary>
        /// The current updating state is passed in, and the colour dialog result is written to the
        /// button's BackColor. The BackColorChanged handlers then copy it into the filter.
        /// </summary>
        private void button_Click(Button button) {
            Utility.SetColor(updating, colorPickerForm, button, this.staticVariables);
        }

        private void ShapeForm_MouseDown(object sender, MouseEventArgs e) {
            // Returns unless a pick is pending, so ordinary clicks on the form do nothing.
            if (!(pickColor1 || pickColor2 || pickColor3 || pickColor4 || pickColor5 || pickColor6 || pickColor7 || pickColor8)) return;

            if (e.Button == MouseButtons.Left) {
                try {
                    // The "Display" device context covers the whole screen, so the sample uses
                    // screen coordinates. That is why the mouse point is passed through
                    // PointToScreen first. The DC is created and deleted around each single
                    // sample.
                    IntPtr hdc = CreateDC("Display", null, null, IntPtr.Zero);
                    Point point = PointToScreen(new Point(e.X, e.Y));
                    int color = GetPixel(hdc, point.X, point.Y);
                    DeleteDC(hdc);

                    // GetPixel returns a COLORREF laid out as 0x00BBGGRR, so red is the low byte
                    // and blue the third. For example, 0x00336699 becomes R=0x99, G=0x66, B=0x33.
                    // FromArgb with three arguments makes the colour fully opaque.
                    Color c = Color.FromArgb(color & 0xff, (color & 0xff00) >> 8, (color & 0xff0000) >> 16);

                    // Only the first pending flag in this order is served, and all flags are
                    // cleared below anyway.
                    if (pickColor1) {
                        button1.BackColor = c;
                    } else if (pickColor2) {
                        button2.BackColor = c;
                    } else if (pickColor3) {
                        button3.BackColor = c;
                    } else if (pickColor5) {
                        btnBorderColor.BackColor = c;
                    } else if (pickColor6) {
                        btnShadow.BackColor = c;
                    } else if (pickColor7) {
                        // pickColor7 targets the outline control's colour button, so the sample
                        // goes to outlineControl.btnColor5.
                        outlineControl.btnColor5.BackColor = c;
                    } else if (pickColor8) {
                        btnGapColor.BackColor = c;
                    }
                } catch (Exception ex) {
                    MyMsgBox.ErrorBoxDev(this, ex);
                }
            }

            // Any mouse-down ends pick mode, whichever button was pressed. Only a left click
            // stores a colour, so another button just cancels. Capture, the cursor and the
            // floating colour box are all reset here.
            pickColor1 = pickColor2 = pickColor3 = pickColor4 = pickColor5 = pickColor6 = pickColor7 = pickColor8 = false;
            Capture = false;
            this.Cursor = Cursors.Default;
            colorPick.Visible = false;
        }

        /// <summary>
        /// While a pick is pending, each mouse move samples the screen pixel under the cursor and
        /// shows it in the floating readout. Nothing is written to the filter until the mouse-down.
        /// </summary>
        private void ShapeForm_MouseMove(object sender, MouseEventArgs e) {
            if (!(pickColor1 || pickColor2 || pickColor3 || pickColor4 || pickColor5 || pickColor6 || pickColor7 || pickColor8)) return;

            try {
                // A new screen DC is created and deleted on every move event.
                IntPtr hdc = CreateDC("Display", null, null, IntPtr.Zero);
                Point point = PointToScreen(new Point(e.X, e.Y));
                int color = GetPixel(hdc, point.X, point.Y);
                DeleteDC(hdc);

                // The colour box sits 16 px below and to the right of the cursor, and flips to the
                // other side when it would leave the client area. For example, with client width
                // 992 and box width 292, any e.X above 684 puts the box at e.X - 308.
                colorPick.Location = new Point(
                    (e.X + 16) > (this.ClientRectangle.Width - colorPick.Width) ? (e.X - colorPick.Width - 16) : e.X + 16,
                    (e.Y + 16) > (this.ClientRectangle.Height - colorPick.Height) ? (e.Y - colorPick.Height - 20) : e.Y + 16);
                // The readout is given the raw COLORREF value, without the byte swap that
                // MouseDown does.
                colorPick.color = color;
                colorPick.Visible = true;
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Each pick button passes its flag by ref, so btnPick_Click can set the field itself.
        /// </summary>
        private void btnPick1_Click(object sender, EventArgs e) {
            btnPick_Click(ref pickColor1);
        }

        private void btnPick2_Click(object sender, EventArgs e) {
            btnPick_Click(ref pickColor2);
        }

        private void btnPick3_Click(object sender, EventArgs e) {
            btnPick_Click(ref pickColor3);
        }

        private void btnPick4_Click(object sender, EventArgs e) {
            btnPick_Click(ref pickColor4);
        }

        private void btnPick5_Click(object sender, EventArgs e) {
            btnPick_Click(ref pickColor5);
        }

        private void btnPick6_Click(object sender, EventArgs e) {
            btnPick_Click(ref pickColor6);
        }

        private void btnPick7_Click(object sender, EventArgs e) {
            // This button sits next to the gap colour, so it drives pickColor8. pickColor7 belongs
            // to the outline control's picker, which MouseDown routes to outlineControl.btnColor5.
            btnPick_Click(ref pickColor8);
        }

        private void outlineControl_btnPick_Click(object sender, EventArgs e) {
            btnPick_Click(ref pickColor7);
        }

        private void btnPick_Click(ref bool pickColor) {
            if (!pickColor) {
                pickColor = true;
                // Capturing the mouse sends every move and click to the form, even over child
                // controls. That is what lets ShapeForm_MouseMove and ShapeForm_MouseDown sample
                // any point. A second click while a pick is already active changes nothing.
                Capture = true;
                this.Cursor = cursorColorPick;
            }
        }

        /// <summary>
        /// Runs both after the colour dialog and after a screen pick, since both only set
        /// BackColor. The five handlers that follow use the same pattern for their own colours.
        /// </summary>
        private void button1_BackColorChanged(object sender, EventArgs e) {
            if (updating) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                filter.Color1 = button1.BackColor;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        private void button2_BackColorChanged(object sender, EventArgs e) {
            if (updating) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                filter.Color2 = button2.BackColor;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        private void button3_BackColorChanged(object sender, EventArgs e) {
            if (updating) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                filter.Color3 = button3.BackColor;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        private void btnBorderColor_BackColorChanged(object sender, EventArgs e) {
            if (updating) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                filter.BorderColor = btnBorderColor.BackColor;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        private void btnGapColor_BackColorChanged(object sender, EventArgs e) {
            if (updating) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                filter.GapColor = btnGapColor.BackColor;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        private void btnShadow_BackColorChanged(object sender, EventArgs e) {
            if (updating) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                filter.ShadowColor = btnShadow.BackColor;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Antialias is also handed to the line style dialog when it opens.
        /// </summary>
        private void chkAntialias_CheckedChanged(object sender, EventArgs e) {
            if (updating) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                filter.Antialias = chkAntialias.Checked;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        private void chkFillOut_CheckedChanged(object sender, EventArgs e) {
            if (updating) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                filter.FillOut = chkFillOut.Checked;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        private void cmbOpacity_SelectedIndexChanged(object sender, EventArgs e) {
            if (updating) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                // Opacity is set first and the colours are then read back from the filter. This
                // keeps the swatch buttons and gradient previews in line with the filter's stored
                // colours.
                filter.Opacity = cmbOpacity.SelectedIndex;
                button1.BackColor = filter.Color1;
                button2.BackColor = filter.Color2;
                button3.BackColor = filter.Color3;
                btnBorderColor.BackColor = filter.BorderColor;
                btnGapColor.BackColor = filter.GapColor;

                // All three swatches are rebuilt, because the gradients are read again after the
                // opacity change.
                imgGradient1 = filter.mcGradient1.Apply(imgDummy);
                picGradient1.Image = imgGradient1;
                imgGradient2 = filter.mcGradient2.Apply(imgDummy);
                picGradient2.Image = imgGradient2;
                imgGradient3 = filter.mcGradient3.Apply(imgDummy);
                picGradient3.Image = imgGradient3;

                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Mirrors the rule in SetBorderWidth. For example, with BorderWidth 0, unticking Fill sets
        /// the width and the slider to 1; the slider's handler does not run because updating is
        /// raised.
        /// </summary>
        private void chkFill_CheckedChanged(object sender, EventArgs e) {
            if (updating) return;

            try {
                filter.Fill = chkFill.Checked;
                // Turning fill off while the outline width is 0 sets the width to 1, so the shape
                // stays visible.
                if (!filter.Fill && filter.BorderWidth == 0.0f) {
                    updating = true;
                    filter.BorderWidth = trackBorderWidth.Value = 1;
                }
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            // The flag may have been raised only inside the if, so it is cleared unconditionally.
            updating = false;
        }

        /// <summary>
        /// Shift and Alternating are hidden in SingleShape mode but still write to the filter when
        /// changed.
        /// </summary>
        private void chkShift_CheckedChanged(object sender, EventArgs e) {
            if (updating) return;

            try {
                filter.Shift = chkShift.Checked;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        private void chkAlternating_CheckedChanged(object sender, EventArgs e) {
            if (updating) return;

            try {
                filter.Alternating = chkAlternating.Checked;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        private void chkGradient1_CheckedChanged(object sender, EventArgs e) {
            if (updating) return;

            try {
                filter.UseGradient1 = chkGradient1.Checked;
                if (filter.UseGradient1) {
                    updating = true;
                    // A gradient and a texture cannot both be used for the same colour slot, so
                    // choosing one clears the other. Slot 3 has no texture, so chkGradient3 clears
                    // nothing.
                    filter.UseImage1 = chkImage1.Checked = false;
                }
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            // Cleared here because the if raised it before changing chkImage1.
            updating = false;
        }

        private void chkGradient2_CheckedChanged(object sender, EventArgs e) {
            if (updating) return;

            try {
                filter.UseGradient2 = chkGradient2.Checked;
                if (filter.UseGradient2) {
                    updating = true;
                    filter.UseImage2 = chkImage2.Checked = false;
                }
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            updating = false;
        }

        /// <summary>
        /// Turning gradient 3 on clears nothing else, since slot 3 has no texture.
        /// </summary>
        private void chkGradient3_CheckedChanged(object sender, EventArgs e) {
            if (updating) return;

            try {
                filter.UseGradient3 = chkGradient3.Checked;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Each swatch click passes its slot number, its box, its current swatch bitmap and its
        /// checkbox.
        /// </summary>
        private void picGradient1_Click(object sender, EventArgs e) {
            picGradient_Click(1, picGradient1, imgGradient1, chkGradient1);
        }

        private void picGradient2_Click(object sender, EventArgs e) {
            picGradient_Click(2, picGradient2, imgGradient2, chkGradient2);
        }

        private void picGradient3_Click(object sender, EventArgs e) {
            picGradient_Click(3, picGradient3, imgGradient3, chkGradient3);
        }

        /// <summary>
        /// Opens the gradient editor for one slot, on the current preview image. updating is raised
        /// for the whole call, so ticking the slot's checkbox below does not run its handler. The
        /// original cursor is saved at the start and put back at the end.
        /// </summary>
        private void picGradient_Click(int index, PictureBox picGradient, Bitmap imgGradient, CheckBox chkGradient) {
            Cursor cursor = this.Cursor;

            updating = true;
            try {
                // The form is repainted before the wait cursor shows and the editor is prepared.
                this.Refresh();
                this.Cursor = Cursors.WaitCursor;
                if (mcGradientForm == null) mcGradientForm = new MCGradientForm();
                // The editor is initialised again on every open, even though it is created only
                // once.
                mcGradientForm.Init(staticVariables, randomImagesForm, helpDelegate);
                mcGradientForm.Image = preview.Image;
                // The editor is given the gradient of the chosen slot.
                if (index == 1 ) {
                    mcGradientForm.Filter = filter.GradientColor1;
                } else if (index == 2) {
                    mcGradientForm.Filter = filter.GradientColor2;
                } else if (index == 3) {
                    mcGradientForm.Filter = filter.GradientColor3;
                }
                // A copy of the gradient is taken before the dialog opens. It is what a Cancel
                // puts back into the filter.
                MCGradient backup = new MCGradient((MCGradient)mcGradientForm.Filter);

                this.Cursor = cursor;
                // On OK, the dialog's gradient is stored and the gradient is switched on for that
                // slot. The swatch is then rebuilt from the 28 px dummy image.
                if (mcGradientForm.ShowDialog() == DialogResult.OK) {
                    if (imgGradient != null) {
                        imgGradient.Dispose();
                        imgGradient = null;
                    }
                    if (index == 1) {
                        // The edited gradient replaces the slot's gradient and is switched on. The
                        // swatch is then rebuilt from mcGradient1, mcGradient2 or mcGradient3.
                        filter.GradientColor1 = (MCGradient)mcGradientForm.Filter;
                        filter.UseGradient1 = true;
                        imgGradient = filter.mcGradient1.Apply(imgDummy);
                    } else if (index == 2) {
                        filter.GradientColor2 = (MCGradient)mcGradientForm.Filter;
                        filter.UseGradient2 = true;
                        imgGradient = filter.mcGradient2.Apply(imgDummy);
                    } else if (index == 3) {
                        filter.GradientColor3 = (MCGradient)mcGradientForm.Filter;
                        filter.UseGradient3 = true;
                        imgGradient = filter.mcGradient3.Apply(imgDummy);
                    }
                    if (imgGradient != null) picGradient.Image = imgGradient;
                    // The checkbox is ticked under updating, so only the filter change above takes
                    // effect.
                    chkGradient.Checked = true;
                    RefreshFilter();
                } else {
                    if (index == 1) {
                        filter.GradientColor1 = backup;
                    } else if (index == 2) {
                        filter.GradientColor2 = backup;
                    } else if (index == 3) {
                        filter.GradientColor3 = backup;
                    }
                }
                if (backup != null) {
                    backup.Dispose();
                    backup = null;
                }
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            updating = false;
            // The saved cursor is put back, not always the default one.
            this.Cursor = cursor;
        }

        /// <summary>
        /// Background is also switched on by trackCount when the count reaches 0.
        /// </summary>
        private void chkBackground_CheckedChanged(object sender, EventArgs e) {
            if (updating) return;

            try {
                filter.Background = chkBackground.Checked;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        private void chkBorder_CheckedChanged(object sender, EventArgs e) {
            if (updating) return;

            try {
                filter.Border = chkBorder.Checked;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Closed Curve is only visible for shapes.
        /// </summary>
        private void chkCurve_CheckedChanged(object sender, EventArgs e) {
            if (updating) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                filter.Curve = chkCurve.Checked;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Paints one item for both listMethod and picMethod. With drawList true and clip art, a
        /// flat list cell is drawn. Every other case draws the real filter scaled down, with the
        /// item's type or clip art index swapped in for the moment.
        /// </summary>
        private void DrawItem(Graphics graphics, Rectangle rect, int index, bool drawList) {
            // While controls are being loaded, the filter may be only half set up, so nothing is
            // painted. Index -1 arrives when the list has no selection.
            if (updating || index == -1) return;

            try {
                if (filter.ClipArt && drawList) {
                    graphics.SmoothingMode = SmoothingMode.None;
                    graphics.FillRectangle(Brushes.DarkGray, rect);
                    // The whole cell is filled dark grey first and then the inner area one pixel
                    // smaller, which leaves a one-pixel grey line on the right and bottom edges.
                    graphics.FillRectangle(index == listMethod.SelectedIndex ? SystemBrushes.Highlight : Brushes.White, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    // In the list, the selected clip art is drawn white on the highlight colour.
                    // Other items are drawn in their own colour on white.
                    using (SolidBrush brush = new SolidBrush(filter.clipArtItems[index].color)) {
                        // The path is fitted inside the cell with a 3-pixel inset. For example, a
                        // 200-pixel cell gives a 193-pixel box starting 3 pixels in.
                        GraphicsPath gp = ShapeProvider.GetGraphicsPath(filter.clipArtItems[index].gp, rect.X + 3, rect.Y + 3, rect.Width - 7, rect.Height - 7, 0);
                        graphics.FillPath(index == listMethod.SelectedIndex ? Brushes.White : brush, gp);
                        gp.Dispose();
                        gp = null;
                    }
                } else {
                    // The fields that are changed for the thumbnail are saved here first.
                    int count = filter.Count;
                    int angle = filter.Angle;
                    bool shift = filter.Shift;
                    int width = filter.Width;
                    int height = filter.Height;
                    ShapeType type = filter.Type;

                    // The filter is changed temporarily to draw a thumbnail and restored
                    // afterwards. It is scaled to the cell size, clip art is forced to a fixed
                    // size with no angle, and the count is capped at 20. For example, with an 80
                    // px cell and client width 992, the scale is 100*80/496 = 16, using integer
                    // division.
                    filter.ScaleFilter(100 * rect.Width / (ClientRectangle.Width / 2), filter.ClipArt ? 1 : 2);
                    if (filter.ClipArt) {
                        filter.Angle = 0;
                        filter.Shift = false;
                        filter.Width = filter.Height = 90;
                        filter.ClipArtIndex = index;
                    } else {
                        // The list text is the SHAPE_TYPE index, which differs from the list
                        // position in SingleShape mode.
                        filter.ShapeTypeIndex = int.Parse(listMethod.Items[index].ToString());
                        // Types that are not single shapes get at least 8 items, so the pattern
                        // can still be seen in a thumbnail.
                        if (!ShapeProvider.IsShape(filter.Type) && filter.Count < 8) filter.Count = 8;
                    }
                    if (filter.Count > 20) filter.Count = 20;

                    // Both sides of the thumbnail use rect.Height, so the drawn area is square
                    // even in a wider box.
                    RectangleF r = new RectangleF(rect.X + 2, rect.Y + 2, rect.Height - 4, rect.Height - 4);
                    System.Drawing.Region region = new System.Drawing.Region(r);
                    // The clip keeps the drawing inside the thumbnail square.
                    graphics.Clip = region;
                    filter.Draw(graphics, r);
                    // Every field changed above is put back here. Otherwise drawing a list cell
                    // would change the effect the preview applies.
                    filter.Count = count;
                    filter.Angle = angle;
                    filter.Shift = shift;
                    filter.Width = width;
                    filter.Height = height;
                    filter.Type = type;
                    // ScaleBack undoes the ScaleFilter call made above.
                    filter.ScaleBack();
                }
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// This redraws the preview, the selected-shape box and the open list, all from the current
        /// filter.
        /// </summary>
        private void RefreshFilter() {
            preview.RefreshFilter();
            picMethod.Invalidate();
            listMethod.Invalidate();
        }

        private void chkSymmetric_CheckedChanged(object sender, EventArgs e) {
            // Only ticking the box on acts, and only when Width and Height differ. Unticking does
            // nothing.
            if (updating || !chkSymmetric.Checked || filter.Width == filter.Height) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                // For example, Width 30 and Height 50 become 30 by 30, and the height slider
                // follows.
                filter.Height = trackHeight.Value = filter.Width;
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        private void chkD3Effect_CheckedChanged(object sender, EventArgs e) {
            if (updating) return;

            try {
                filter.D3Effect = chkD3Effect.Checked;
                if (filter.D3Effect) {
                    // The 3D effect and the outline tool are not used together, so turning 3D on
                    // clears the outline.
                    filter.Outline = outlineControl.chkOutline.Checked = false;
                }
                RefreshFilter();
           } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        private void chkShadow_CheckedChanged(object sender, EventArgs e) {
            if (updating) return;

            try {
                filter.Shadow = chkShadow.Checked;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// The shadow colour is read back after the opacity changes, so its swatch shows the
        /// filter's stored colour.
        /// </summary>
        private void cmbShadowOpacity_SelectedIndexChanged(object sender, EventArgs e) {
            if (updating) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                filter.ShadowOpacity = cmbShadowOpacity.SelectedIndex;
                btnShadow.BackColor = filter.ShadowColor;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Clicking the selected-item box and clicking the expand button both toggle the list.
        /// </summary>
        private void picMethod_Click(object sender, EventArgs e) {
            ShowList();
        }

        private void btnExpand_Click(object sender, EventArgs e) {
            ShowList();
        }

        private void ShowList() {
            if (!listMethod.Visible) {
                // Bringing the list to the front makes it cover the controls panel inside panel2,
                // and focus lets the keyboard move the selection.
                listMethod.BringToFront();
                listMethod.Visible = true;
                listMethod.Focus();
            } else {
                listMethod.Visible = false;
            }
        }

        private void listMethod_SelectedIndexChanged(object sender, EventArgs e) {
            if (updating) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                if (filter.ClipArt) {
                    // For clip art the list position is the index; for shapes the item text is
                    // parsed, since the position can differ from the type index.
                    filter.ClipArtIndex = listMethod.SelectedIndex;
                } else {
                    filter.ShapeTypeIndex = int.Parse(listMethod.SelectedItem.ToString());
                }
                // The list is visible when a pick is made, so this toggle hides it again.
                ShowList();
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// The selected item is drawn here with drawList false, so clip art also goes through the
        /// scaled filter path instead of the list cell style.
        /// </summary>
        private void picMethod_Paint(object sender, PaintEventArgs e) {
            // Draws the current list selection into the area being painted.
            DrawItem(e.Graphics, e.ClipRectangle, listMethod.SelectedIndex, false);
        }

        /// <summary>
        /// The list is owner-drawn, so every cell is painted by DrawItem.
        /// </summary>
        private void listMethod_DrawItem(object sender, DrawItemEventArgs e) {
            DrawItem(e.Graphics, e.Bounds, e.Index, true);
        }

        /// <summary>
        /// The filter is updated only when the slider is released, not on every ValueChanged. It is
        /// skipped when the value has not changed.
        /// </summary>
        private void trackD3X_SliderMouseUp(object sender, EventArgs e) {
            if (updating) return;
            if (filter.D3X == trackD3X.Value) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                filter.D3X = trackD3X.Value;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        private void trackD3Y_SliderMouseUp(object sender, EventArgs e) {
            if (updating) return;
            // Same as the X slider: the value is applied only on release and only when it differs
            // from the filter.
            if (filter.D3Y == trackD3Y.Value) return;

            this.Cursor = Cursors.WaitCursor;
            try {
                filter.D3Y = trackD3Y.Value;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// The outline control has already changed the filter, so only a redraw is needed.
        /// </summary>
        private void outlineControl_RefreshPreview(object sender, EventArgs e) {
            RefreshFilter();
        }

        private void outlineControl_RefreshForm(object sender, EventArgs e) {
            // The outline control's shape becomes this dialog's filter, and every control is
            // reloaded from it.
            this.Filter = outlineControl.shape;
        }

        private void outlineControl_Disable3D(object sender, EventArgs e) {
            // The 3D box is unchecked without running its handler. The caller's updating state is
            // restored rather than cleared.
            bool tmpUpdating = updating;
            updating = true;
            try {
                chkD3Effect.Checked = false;
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            updating = tmpUpdating;
        }

        /// <summary>
        /// Texture 1 and texture 2 share OpenFile, told apart by the index.
        /// </summary>
        private void btnOpen1_Click(object sender, EventArgs e) {
            OpenFile(1);
        }

        private void btnOpen2_Click(object sender, EventArgs e) {
            OpenFile(2);
        }

        private void OpenFile(int index) {
            // Returns while updating, like the other handlers.
            if (updating) return;
            try {
                // The dialog starts from the slot's current path.
                string fileName = Utility.OpenFile(index == 1 ? filter.Image1 : filter.Image2);
                // Utility.OpenFile gives an empty string when no file is chosen.
                if (fileName != "") {
                    // The form is repainted before the wait cursor shows and the file loads.
                    this.Refresh();
                    this.Cursor = Cursors.WaitCursor;
                    try {
                        if (index == 1) {
                            filter.Image1 = fileName;
                            // The checkbox follows the UseImage1 that the filter reports after the
                            // path is assigned. If the texture is now on, the gradient for that
                            // slot is turned off.
                            chkImage1.Checked = filter.UseImage1;
                            txtImage1.Text = filter.Image1;

                            if (filter.UseImage1) filter.UseGradient1 = chkGradient1.Checked = false;
                        } else if (index == 2) {
                            filter.Image2 = fileName;
                            chkImage2.Checked = filter.UseImage2;
                            txtImage2.Text = filter.Image2;

                            if (filter.UseImage2) filter.UseGradient2 = chkGradient2.Checked = false;
                        }

                        RefreshFilter();
                    } catch (Exception exOpen) {
                        // A failure while assigning or loading the chosen file is shown in an
                        // error box that names the file, separately from other errors.
                        MyMsgBox.ErrorBoxOpen(this, exOpen, fileName, staticVariables);
                    }
                }
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            // The cursor is reset even when no file was chosen.
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Same rule as in OpenFile: switching a texture on turns off the gradient for its slot,
        /// with updating raised so the gradient handler stays quiet.
        /// </summary>
        private void chkImage1_CheckedChanged(object sender, EventArgs e) {
            if (updating) return;

            try {
                filter.UseImage1 = chkImage1.Checked;
                if (filter.UseImage1) {
                    updating = true;
                    // This is the texture side of the same rule: a texture clears the gradient for
                    // its slot.
                    filter.UseGradient1 = chkGradient1.Checked = false;
                }
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            updating = false;
        }

        /// <summary>
        /// Slot 2 follows the same texture-over-gradient rule as slot 1.
        /// </summary>
        private void chkImage2_CheckedChanged(object sender, EventArgs e) {
            if (updating) return;

            try {
                filter.UseImage2 = chkImage2.Checked;
                if (filter.UseImage2) {
                    updating = true;
                    filter.UseGradient2 = chkGradient2.Checked = false;
                }
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            updating = false;
        }

        /// <summary>
        /// The Flip page is only added for clip art, so these two handlers act only for clip art
        /// filters.
        /// </summary>
        private void chkFlipHorizontal_CheckedChanged(object sender, EventArgs e) {
            if (updating) return;

            try {
                filter.FlipX = chkFlipHorizontal.Checked;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        private void chkFlipVertical_CheckedChanged(object sender, EventArgs e) {
            if (updating) return;

            try {
                filter.FlipY = chkFlipVertical.Checked;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Randomize Style keeps the shape type or clip art choice, and the label next to the
        /// button does the same.
        /// </summary>
        private void btnRandom_Click(object sender, EventArgs e) {
            RandomValues(false);
        }

        private void lblRandom_Click(object sender, EventArgs e) {
            RandomValues(false);
        }

        /// <summary>
        /// Opens the clip art organiser. When it reports a reload and a delegate is present, the
        /// clip art is loaded again and the list is rebuilt.
        /// </summary>
        private void btnClipArt_Click(object sender, EventArgs e) {
            try {
                if (formOrganizeClipArt == null) formOrganizeClipArt = new FormOrganizeClipArt(staticVariables, helpDelegate);
                formOrganizeClipArt.Init();
                formOrganizeClipArt.ShowDialog();
                if (formOrganizeClipArt.Reload && loadClipartDelegate != null) {
                    this.Refresh();
                    this.Cursor = Cursors.WaitCursor;
                    loadClipartDelegate();
                    // Raised before the list is rebuilt, so setting SelectedIndex does not run the
                    // selection handler.
                    updating = true;
                    listMethod.Items.Clear();
                    // After clip art is reloaded, the list is rebuilt with one entry per item and
                    // the filter's clip art index is selected again.
                    for (int i = 0; i < filter.clipArtItems.Count; i++) {
                        listMethod.Items.Add(i.ToString());
                    }
                    listMethod.SelectedIndex = filter.ClipArtIndex;
                    RefreshFilter();
                }
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            // Cleared after the catch, whether or not a reload happened.
            updating = false;
            this.Cursor = Cursors.Default;
        }

        protected override void OnClosing(CancelEventArgs e) {
            // While the shape list covers the dialog, a close request only hides the list and the
            // form stays open.
            if (listMethod.Visible) {
                listMethod.Visible = false;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Opens the line style dialog on the filter's current pen. On OK, the pen, the colours,
        /// the gap and stitch options and the border width are copied into the filter under
        /// updating.
        /// </summary>
        private void btnPen_Click(object sender, EventArgs e) {
            try {
                if (penForm == null) penForm = new LineStyleForm(staticVariables, helpDelegate);

                // The dialog starts from the filter's brushPen and the current Antialias box.
                penForm.Init(filter.brushPen, chkAntialias.Checked);
                if (penForm.ShowDialog() == DialogResult.OK) {
                    this.Cursor = Cursors.WaitCursor;
                    updating = true;
                    try {
                        BrushPen brushPen = filter.brushPen;
                        // The filter's previous pen is disposed before the clone replaces it.
                        if (brushPen.pen != null) brushPen.pen.Dispose();
                        // The pen is cloned so the filter keeps its own copy and the dialog can
                        // keep using its pen. Round joins get round caps; other joins get flat
                        // caps.
                        brushPen.pen = (Pen)penForm.pen.Clone();
                        brushPen.pen.StartCap = brushPen.pen.EndCap = brushPen.pen.LineJoin == LineJoin.Round ? LineCap.Round : LineCap.Flat;
                        // Each colour is written to the filter and its swatch together.
                        // BackColorChanged returns because updating is raised.
                        filter.BorderColor = btnBorderColor.BackColor = penForm.colorAndPicker1.Color;
                        filter.GapColor = btnGapColor.BackColor = penForm.colorAndPicker2.Color;
                        brushPen.UseGapColor = penForm.chkGapColor.Checked;
                        brushPen.Stitch = penForm.chkStitch.Checked;
                        brushPen.StitchColor = penForm.colorAndPicker3.Color;
                        // Because updating is true here, trackBorderWidth's handler does not run,
                        // so SetBorderWidth is called directly. The width is truncated to an int,
                        // so 2.5 becomes 2.
                        trackBorderWidth.Value = (int)penForm.pen.Width;
                        SetBorderWidth();
                        RefreshFilter();
                    } catch (Exception exSetPen) {
                        MyMsgBox.ErrorBoxDev(this, exSetPen);
                    }
                }
            } catch (Exception exPen) {
                MyMsgBox.ErrorBoxDev(this, exPen);
            }
            // Cleared whether OK or Cancel was chosen.
            updating = false;
            this.Cursor = Cursors.Default;
        }

        private void listMethod_SizeChanged(object sender, EventArgs e) {
            // The list holds two rows of square cells that fill its height. For example, a client
            // height of 401 gives cells of 200.
            listMethod.ItemHeight = listMethod.ColumnWidth = listMethod.ClientRectangle.Height / 2;
        }
    }
}
