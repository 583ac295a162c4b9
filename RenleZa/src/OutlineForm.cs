/*
 * Provides a dialog for editing the outlines of the current text or shape filter: how many outline
 * rings there are, a size for each, and a colour for each. The TextFilter or ShapeFilter setter
 * loads a filter into the controls while the updating flag is raised, so the change handlers
 * ignore the values being loaded. Each handler then writes the user's change back to whichever
 * filter is set (textTool is checked before shape), re-syncs the colour strip and swatch, and asks
 * the preview to re-render. A screen-pixel picker mode reads a colour from anywhere on the display
 * into the swatch button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AdobeColorPicker;
using System.Runtime.InteropServices;
using RenleZa.Controls;

namespace RenleZa
{
    public class OutlineForm : Form {
        /// <summary>
        /// These are Win32 GDI imports used by the pixel picker: a display device context is
        /// created, one pixel is read from it, and the context is deleted at once.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateDC(string strDriver, string strDevice, string strOutput , IntPtr pData);
        [DllImport("gdi32.dll")]
        public static extern Boolean DeleteDC(IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern Int32 GetPixel(IntPtr hdc, Int32 x, Int32 y);
        
        /// <summary>
        /// Shared settings; the language and the colour picker setup are read from it in Init.
        /// </summary>
        StaticVariables staticVariables;
        HelpDelegate helpDelegate;
        /// <summary>
        /// Holds -1 until Init copies the language from staticVariables.
        /// </summary>
        int language = -1;
        private Panel panel2;
        Cursor cursorColorPick;
        /// <summary>
        /// True while the pixel-picker mode is active; it is set by btnPick1_Click and cleared by
        /// any mouse-down on the form.
        /// </summary>
        bool pickColor1 = false;
        /// <summary>
        /// A single colour dialog, built when the form is created and reused by every button1
        /// click.
        /// </summary>
        private ColorPickerForm colorPickerForm = new ColorPickerForm(Color.Black, null);
        /// <summary>
        /// Only one of textTool and shape is expected to be in use. Every handler tests textTool
        /// first, so if both are non-null, textTool wins.
        /// </summary>
        public TextTool textTool;
        public Shape shape;
        /// <summary>
        /// Re-entrancy guard. While it is true, handlers return early so that controls can be
        /// filled from the filter without writing back into it.
        /// </summary>
        bool updating;
        private Panel panel1;
        private Button cancelButton;
        private Button okButton;
        private Label label1;
        private Preview preview;
        private ColorPicker colorPicker;
        private Label lblRandomColors;
        private Label label3;
        private GroupBox groupBox2;
        private GroupBox groupBox1;
        private Label label7;
        private ComboBox cmbColor;
        private ButtonPick btnPick1;
        private Button button1;
        private MyTrackbar trackOutlineCount;
        private MyTrackbar trackOutlineSize20;
        private MyTrackbar trackOutlineSize19;
        private MyTrackbar trackOutlineSize18;
        private MyTrackbar trackOutlineSize17;
        private MyTrackbar trackOutlineSize15;
        private MyTrackbar trackOutlineSize14;
        private MyTrackbar trackOutlineSize13;
        private MyTrackbar trackOutlineSize12;
        private MyTrackbar trackOutlineSize10;
        private MyTrackbar trackOutlineSize9;
        private MyTrackbar trackOutlineSize8;
        private MyTrackbar trackOutlineSize7;
        private MyTrackbar trackOutlineSize16;
        private MyTrackbar trackOutlineSize11;
        private MyTrackbar trackOutlineSize6;
        private MyTrackbar trackOutlineSize5;
        private MyTrackbar trackOutlineSize4;
        private MyTrackbar trackOutlineSize3;
        private MyTrackbar trackOutlineSize2;
        private MyTrackbar trackOutlineSize1;
        private CheckBox chkSameSize;
        private ButtonRandomColors btnRandomColors;
        private CheckBox chkAlternatingColors;
        private ColorPick colorPick;
        private System.ComponentModel.Container components;
        
        /// <summary>
        /// Builds the layout, sorts the tab order and keeps the floating colour swatch above the
        /// other controls. It bounds the count slider by TextTool's colour limits, then fills
        /// cmbColor with the labels "1" to "20", where list index i is colour index i.
        /// </summary>
        public OutlineForm(StaticVariables staticVariables, HelpDelegate helpDelegate) {
            InitializeComponent();
            new SortTabIndex().Sort(this);
            colorPick.BringToFront();
            Utility.SetWindowSize(this, false);
            this.staticVariables = staticVariables;
            this.helpDelegate = helpDelegate;
            this.cursorColorPick = Settings.CURSOR_COLORPICKER;
            this.colorPick.Visible = false;
            this.trackOutlineCount.Minimum = TextTool.MIN_COLORS;
            this.trackOutlineCount.Maximum = TextTool.MAX_COLORS;
            cmbColor.Items.Clear();
            for (int i = 1; i <= 20; i++) {
                cmbColor.Items.Add(i.ToString());
            }
            // Selecting index 0 fires cmbColor_SelectedIndexChanged. No filter is set yet, so only
            // the updating flag is toggled.
            cmbColor.SelectedIndex = 0;
            
            Init();
        }
        
        /// <summary>
        /// Applies the current language to the captions and gives each size slider its visible
        /// number, 1 to 20. The slider labelled n edits size index n-1.
        /// </summary>
        private void Init() {
            language = staticVariables.language;
            colorPicker.Init(staticVariables);

            cancelButton.Text = LP.Text(language, LanguageItem.Cancel);

            preview.Init(staticVariables, null, true);

            trackOutlineSize1.Init("1");
            trackOutlineSize2.Init("2");
            trackOutlineSize3.Init("3");
            trackOutlineSize4.Init("4");
            trackOutlineSize5.Init("5");
            trackOutlineSize6.Init("6");
            trackOutlineSize7.Init("7");
            trackOutlineSize8.Init("8");
            trackOutlineSize9.Init("9");
            trackOutlineSize10.Init("10");
            trackOutlineSize11.Init("11");
            trackOutlineSize12.Init("12");
            trackOutlineSize13.Init("13");
            trackOutlineSize14.Init("14");
            trackOutlineSize15.Init("15");
            trackOutlineSize16.Init("16");
            trackOutlineSize17.Init("17");
            trackOutlineSize18.Init("18");
            trackOutlineSize19.Init("19");
            trackOutlineSize20.Init("20");

            groupBox2.Text = LP.Text(language, LanguageItem.Colors);
            chkAlternatingColors.Text = LP.Text(language, LanguageItem.AlternatingColors); 
            label7.Text = LP.Text(language, LanguageItem.Color);
            label3.Text = LP.Text(language, LanguageItem.Colors);
            label1.Text = LP.Text(language, LanguageItem.Count);
            lblRandomColors.Text = LP.Text(language, LanguageItem.RandomColors);
            chkSameSize.Text = LP.Text(language, LanguageItem.SameSize);
            groupBox1.Text = LP.Text(language, LanguageItem.Sizes);
            
            this.Text = LP.Name(language, EffectType.OutlineTool);
        }

        /// <summary>
        /// Disposes the designer component container when called from Dispose(true), then defers to
        /// the base Form.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The size sliders report through SliderMouseUp, so a size reaches the
        /// filter only when the slider is released. The count slider reports on every ValueChanged
        /// instead. The preview's events are wired here, along with the form's own mouse events
        /// used by the pixel picker.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.chkAlternatingColors = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cmbColor = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.trackOutlineCount = new RenleZa.MyTrackbar();
            this.colorPicker = new RenleZa.Controls.ColorPicker();
            this.btnRandomColors = new RenleZa.Controls.ButtonRandomColors();
            this.lblRandomColors = new System.Windows.Forms.Label();
            this.btnPick1 = new RenleZa.Controls.ButtonPick();
            this.button1 = new System.Windows.Forms.Button();
            this.chkSameSize = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.trackOutlineSize20 = new RenleZa.MyTrackbar();
            this.trackOutlineSize19 = new RenleZa.MyTrackbar();
            this.trackOutlineSize18 = new RenleZa.MyTrackbar();
            this.trackOutlineSize17 = new RenleZa.MyTrackbar();
            this.trackOutlineSize15 = new RenleZa.MyTrackbar();
            this.trackOutlineSize14 = new RenleZa.MyTrackbar();
            this.trackOutlineSize13 = new RenleZa.MyTrackbar();
            this.trackOutlineSize12 = new RenleZa.MyTrackbar();
            this.trackOutlineSize10 = new RenleZa.MyTrackbar();
            this.trackOutlineSize9 = new RenleZa.MyTrackbar();
            this.trackOutlineSize8 = new RenleZa.MyTrackbar();
            this.trackOutlineSize7 = new RenleZa.MyTrackbar();
            this.trackOutlineSize16 = new RenleZa.MyTrackbar();
            this.trackOutlineSize11 = new RenleZa.MyTrackbar();
            this.trackOutlineSize6 = new RenleZa.MyTrackbar();
            this.trackOutlineSize5 = new RenleZa.MyTrackbar();
            this.trackOutlineSize4 = new RenleZa.MyTrackbar();
            this.trackOutlineSize3 = new RenleZa.MyTrackbar();
            this.trackOutlineSize2 = new RenleZa.MyTrackbar();
            this.trackOutlineSize1 = new RenleZa.MyTrackbar();
            this.panel2 = new System.Windows.Forms.Panel();
            this.colorPick = new RenleZa.Controls.ColorPick();
            this.preview = new RenleZa.Preview();
            this.panel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnRandomColors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cancelButton);
            this.panel1.Controls.Add(this.okButton);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(869, 342);
            this.panel1.TabIndex = 1;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(436, 304);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(100, 28);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(332, 304);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(100, 28);
            this.okButton.TabIndex = 7;
            this.okButton.Text = "OK";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chkAlternatingColors);  
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.cmbColor);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.trackOutlineCount);
            this.groupBox2.Controls.Add(this.colorPicker);
            this.groupBox2.Controls.Add(this.btnRandomColors);
            this.groupBox2.Controls.Add(this.lblRandomColors);
            this.groupBox2.Controls.Add(this.btnPick1);
            this.groupBox2.Controls.Add(this.button1);
            this.groupBox2.Controls.Add(this.chkSameSize);
            this.groupBox2.Location = new System.Drawing.Point(10, 9);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(854, 93);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Colors";
            // 
            // chkAlternatingColors
            // 
            this.chkAlternatingColors.Location = new System.Drawing.Point(521, 29);
            this.chkAlternatingColors.Name = "chkAlternatingColors";
            this.chkAlternatingColors.Size = new System.Drawing.Size(163, 25);
            this.chkAlternatingColors.TabIndex = 117;
            this.chkAlternatingColors.Text = "Alternance des couleurs";
            this.chkAlternatingColors.CheckedChanged += new System.EventHandler(this.chkAlternatingColors_CheckedChanged);
            //
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(656, 66);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(45, 20);
            this.label7.TabIndex = 100;
            this.label7.Text = "Color";
            // 
            // cmbColor
            // 
            this.cmbColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbColor.Location = new System.Drawing.Point(713, 61);
            this.cmbColor.Name = "cmbColor";
            this.cmbColor.Size = new System.Drawing.Size(58, 28);
            this.cmbColor.TabIndex = 99;
            this.cmbColor.SelectedIndexChanged += new System.EventHandler(this.cmbColor_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 66);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(51, 20);
            this.label3.TabIndex = 37;
            this.label3.Text = "Colors";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 20);
            this.label1.TabIndex = 9;
            this.label1.Text = "Count";
            // 
            // trackOutlineCount
            // 
            this.trackOutlineCount.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineCount.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineCount.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineCount.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineCount.Location = new System.Drawing.Point(84, 28);
            this.trackOutlineCount.Name = "trackOutlineCount";
            this.trackOutlineCount.Size = new System.Drawing.Size(278, 28);
            this.trackOutlineCount.TabIndex = 1;
            this.trackOutlineCount.ValueChanged += new System.EventHandler(this.trackOutlineCount_ValueChanged);
            // 
            // colorPicker
            // 
            this.colorPicker.Location = new System.Drawing.Point(80, 61);
            this.colorPicker.Name = "colorPicker";
            this.colorPicker.Size = new System.Drawing.Size(547, 28);
            this.colorPicker.TabIndex = 3;
            this.colorPicker.ValuesChanged += new System.EventHandler(this.colorPicker_ValuesChanged);
            // 
            // btnRandomColors
            // 
            this.btnRandomColors.BackColor = System.Drawing.Color.Transparent;
            this.btnRandomColors.Location = new System.Drawing.Point(816, 24);
            this.btnRandomColors.Name = "btnRandomColors";
            this.btnRandomColors.Size = new System.Drawing.Size(28, 28);
            this.btnRandomColors.TabIndex = 118;
            this.btnRandomColors.Click += new System.EventHandler(this.btnRandomColors_Click);
            // 
            // lblRandomColors
            // 
            this.lblRandomColors.Location = new System.Drawing.Point(689, 29);
            this.lblRandomColors.Name = "lblRandomColors"; 
            this.lblRandomColors.Size = new System.Drawing.Size(119, 25);
            this.lblRandomColors.TabIndex = 36;
            this.lblRandomColors.Text = "Random Colors";
            this.lblRandomColors.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // btnPick1
            // 
            this.btnPick1.BackColor = System.Drawing.Color.Transparent;
            this.btnPick1.Location = new System.Drawing.Point(816, 60);
            this.btnPick1.Margin = new System.Windows.Forms.Padding(4);
            this.btnPick1.Name = "btnPick1";
            this.btnPick1.Size = new System.Drawing.Size(28, 28);
            this.btnPick1.TabIndex = 100;
            this.btnPick1.Click += new System.EventHandler(this.btnPick1_Click);
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.White;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button1.Location = new System.Drawing.Point(780, 60);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(28, 28);
            this.button1.TabIndex = 99;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.BackColorChanged += new System.EventHandler(this.button1_BackColorChanged);
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // chkSameSize
            // 
            this.chkSameSize.Location = new System.Drawing.Point(382, 29);
            this.chkSameSize.Name = "chkSameSize";
            this.chkSameSize.Size = new System.Drawing.Size(134, 25);
            this.chkSameSize.TabIndex = 96;
            this.chkSameSize.Text = "Same Size";
            this.chkSameSize.CheckedChanged += new System.EventHandler(this.chkSameSize_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.trackOutlineSize20);
            this.groupBox1.Controls.Add(this.trackOutlineSize19);
            this.groupBox1.Controls.Add(this.trackOutlineSize18);
            this.groupBox1.Controls.Add(this.trackOutlineSize17);
            this.groupBox1.Controls.Add(this.trackOutlineSize15);
            this.groupBox1.Controls.Add(this.trackOutlineSize14);
            this.groupBox1.Controls.Add(this.trackOutlineSize13);
            this.groupBox1.Controls.Add(this.trackOutlineSize12);
            this.groupBox1.Controls.Add(this.trackOutlineSize10);
            this.groupBox1.Controls.Add(this.trackOutlineSize9);
            this.groupBox1.Controls.Add(this.trackOutlineSize8);
            this.groupBox1.Controls.Add(this.trackOutlineSize7);
            this.groupBox1.Controls.Add(this.trackOutlineSize16);
            this.groupBox1.Controls.Add(this.trackOutlineSize11);
            this.groupBox1.Controls.Add(this.trackOutlineSize6);
            this.groupBox1.Controls.Add(this.trackOutlineSize5);
            this.groupBox1.Controls.Add(this.trackOutlineSize4);
            this.groupBox1.Controls.Add(this.trackOutlineSize3);
            this.groupBox1.Controls.Add(this.trackOutlineSize2);
            this.groupBox1.Controls.Add(this.trackOutlineSize1);
            this.groupBox1.Location = new System.Drawing.Point(10, 112);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(854, 184);
            this.groupBox1.TabIndex = 101;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Sizes";
            // 
            // trackOutlineSize20
            // 
            this.trackOutlineSize20.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize20.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize20.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize20.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize20.Location = new System.Drawing.Point(643, 148);
            this.trackOutlineSize20.Minimum = 1;
            this.trackOutlineSize20.Name = "trackOutlineSize20";
            this.trackOutlineSize20.Size = new System.Drawing.Size(202, 28);
            this.trackOutlineSize20.TabIndex = 150;
            this.trackOutlineSize20.Value = 1;
            this.trackOutlineSize20.SliderMouseUp += new System.EventHandler(this.trackOutlineSize20_SliderMouseUp);
            // 
            // trackOutlineSize19
            // 
            this.trackOutlineSize19.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize19.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize19.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize19.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize19.Location = new System.Drawing.Point(643, 116);
            this.trackOutlineSize19.Minimum = 1;
            this.trackOutlineSize19.Name = "trackOutlineSize19";
            this.trackOutlineSize19.Size = new System.Drawing.Size(202, 28);
            this.trackOutlineSize19.TabIndex = 148;
            this.trackOutlineSize19.Value = 1;
            this.trackOutlineSize19.SliderMouseUp += new System.EventHandler(this.trackOutlineSize19_SliderMouseUp);
            // 
            // trackOutlineSize18
            // 
            this.trackOutlineSize18.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize18.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize18.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize18.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize18.Location = new System.Drawing.Point(643, 84);
            this.trackOutlineSize18.Minimum = 1;
            this.trackOutlineSize18.Name = "trackOutlineSize18";
            this.trackOutlineSize18.Size = new System.Drawing.Size(202, 28);
            this.trackOutlineSize18.TabIndex = 149;
            this.trackOutlineSize18.Value = 1;
            this.trackOutlineSize18.SliderMouseUp += new System.EventHandler(this.trackOutlineSize18_SliderMouseUp);
            // 
            // trackOutlineSize17
            // 
            this.trackOutlineSize17.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize17.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize17.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize17.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize17.Location = new System.Drawing.Point(643, 52);
            this.trackOutlineSize17.Minimum = 1;
            this.trackOutlineSize17.Name = "trackOutlineSize17";
            this.trackOutlineSize17.Size = new System.Drawing.Size(202, 28);
            this.trackOutlineSize17.TabIndex = 147;
            this.trackOutlineSize17.Value = 1;
            this.trackOutlineSize17.SliderMouseUp += new System.EventHandler(this.trackOutlineSize17_SliderMouseUp);
            // 
            // trackOutlineSize15
            // 
            this.trackOutlineSize15.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize15.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize15.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize15.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize15.Location = new System.Drawing.Point(432, 148);
            this.trackOutlineSize15.Minimum = 1;
            this.trackOutlineSize15.Name = "trackOutlineSize15";
            this.trackOutlineSize15.Size = new System.Drawing.Size(202, 28);
            this.trackOutlineSize15.TabIndex = 142;
            this.trackOutlineSize15.Value = 1;
            this.trackOutlineSize15.SliderMouseUp += new System.EventHandler(this.trackOutlineSize15_SliderMouseUp);
            // 
            // trackOutlineSize14
            // 
            this.trackOutlineSize14.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize14.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize14.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize14.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize14.Location = new System.Drawing.Point(432, 116);
            this.trackOutlineSize14.Minimum = 1;
            this.trackOutlineSize14.Name = "trackOutlineSize14";
            this.trackOutlineSize14.Size = new System.Drawing.Size(202, 28);
            this.trackOutlineSize14.TabIndex = 140;
            this.trackOutlineSize14.Value = 1;
            this.trackOutlineSize14.SliderMouseUp += new System.EventHandler(this.trackOutlineSize14_SliderMouseUp);
            // 
            // trackOutlineSize13
            // 
            this.trackOutlineSize13.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize13.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize13.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize13.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize13.Location = new System.Drawing.Point(432, 84);
            this.trackOutlineSize13.Minimum = 1;
            this.trackOutlineSize13.Name = "trackOutlineSize13";
            this.trackOutlineSize13.Size = new System.Drawing.Size(202, 28);
            this.trackOutlineSize13.TabIndex = 141;
            this.trackOutlineSize13.Value = 1;
            this.trackOutlineSize13.SliderMouseUp += new System.EventHandler(this.trackOutlineSize13_SliderMouseUp);
            // 
            // trackOutlineSize12
            // 
            this.trackOutlineSize12.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize12.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize12.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize12.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize12.Location = new System.Drawing.Point(432, 52);
            this.trackOutlineSize12.Minimum = 1;
            this.trackOutlineSize12.Name = "trackOutlineSize12";
            this.trackOutlineSize12.Size = new System.Drawing.Size(202, 28);
            this.trackOutlineSize12.TabIndex = 139;
            this.trackOutlineSize12.Value = 1;
            this.trackOutlineSize12.SliderMouseUp += new System.EventHandler(this.trackOutlineSize12_SliderMouseUp);
            // 
            // trackOutlineSize10
            // 
            this.trackOutlineSize10.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize10.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize10.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize10.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize10.Location = new System.Drawing.Point(221, 148);
            this.trackOutlineSize10.Minimum = 1;
            this.trackOutlineSize10.Name = "trackOutlineSize10";
            this.trackOutlineSize10.Size = new System.Drawing.Size(202, 28);
            this.trackOutlineSize10.TabIndex = 134;
            this.trackOutlineSize10.Value = 1;
            this.trackOutlineSize10.SliderMouseUp += new System.EventHandler(this.trackOutlineSize10_SliderMouseUp);
            // 
            // trackOutlineSize9
            // 
            this.trackOutlineSize9.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize9.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize9.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize9.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize9.Location = new System.Drawing.Point(221, 116);
            this.trackOutlineSize9.Minimum = 1;
            this.trackOutlineSize9.Name = "trackOutlineSize9";
            this.trackOutlineSize9.Size = new System.Drawing.Size(201, 28);
            this.trackOutlineSize9.TabIndex = 132;
            this.trackOutlineSize9.Value = 1;
            this.trackOutlineSize9.SliderMouseUp += new System.EventHandler(this.trackOutlineSize9_SliderMouseUp);
            // 
            // trackOutlineSize8
            // 
            this.trackOutlineSize8.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize8.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize8.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize8.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize8.Location = new System.Drawing.Point(221, 84);
            this.trackOutlineSize8.Minimum = 1;
            this.trackOutlineSize8.Name = "trackOutlineSize8";
            this.trackOutlineSize8.Size = new System.Drawing.Size(201, 28);
            this.trackOutlineSize8.TabIndex = 133;
            this.trackOutlineSize8.Value = 1;
            this.trackOutlineSize8.SliderMouseUp += new System.EventHandler(this.trackOutlineSize8_SliderMouseUp);
            // 
            // trackOutlineSize7
            // 
            this.trackOutlineSize7.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize7.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize7.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize7.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize7.Location = new System.Drawing.Point(221, 52);
            this.trackOutlineSize7.Minimum = 1;
            this.trackOutlineSize7.Name = "trackOutlineSize7";
            this.trackOutlineSize7.Size = new System.Drawing.Size(202, 28);
            this.trackOutlineSize7.TabIndex = 131;
            this.trackOutlineSize7.Value = 1;
            this.trackOutlineSize7.SliderMouseUp += new System.EventHandler(this.trackOutlineSize7_SliderMouseUp);
            // 
            // trackOutlineSize16
            // 
            this.trackOutlineSize16.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize16.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize16.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize16.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize16.Location = new System.Drawing.Point(643, 20);
            this.trackOutlineSize16.Minimum = 1;
            this.trackOutlineSize16.Name = "trackOutlineSize16";
            this.trackOutlineSize16.Size = new System.Drawing.Size(202, 28);
            this.trackOutlineSize16.TabIndex = 129;
            this.trackOutlineSize16.Value = 1;
            this.trackOutlineSize16.SliderMouseUp += new System.EventHandler(this.trackOutlineSize16_SliderMouseUp);
            // 
            // trackOutlineSize11
            // 
            this.trackOutlineSize11.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize11.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize11.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize11.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize11.Location = new System.Drawing.Point(432, 20);
            this.trackOutlineSize11.Minimum = 1;
            this.trackOutlineSize11.Name = "trackOutlineSize11";
            this.trackOutlineSize11.Size = new System.Drawing.Size(202, 28);
            this.trackOutlineSize11.TabIndex = 127;
            this.trackOutlineSize11.Value = 1;
            this.trackOutlineSize11.SliderMouseUp += new System.EventHandler(this.trackOutlineSize11_SliderMouseUp);
            // 
            // trackOutlineSize6
            // 
            this.trackOutlineSize6.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize6.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize6.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize6.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize6.Location = new System.Drawing.Point(221, 20);
            this.trackOutlineSize6.Minimum = 1;
            this.trackOutlineSize6.Name = "trackOutlineSize6";
            this.trackOutlineSize6.Size = new System.Drawing.Size(201, 28);
            this.trackOutlineSize6.TabIndex = 125;
            this.trackOutlineSize6.Value = 1;
            this.trackOutlineSize6.SliderMouseUp += new System.EventHandler(this.trackOutlineSize6_SliderMouseUp);
            // 
            // trackOutlineSize5
            // 
            this.trackOutlineSize5.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize5.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize5.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize5.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize5.Location = new System.Drawing.Point(10, 148);
            this.trackOutlineSize5.Minimum = 1;
            this.trackOutlineSize5.Name = "trackOutlineSize5";
            this.trackOutlineSize5.Size = new System.Drawing.Size(202, 28);
            this.trackOutlineSize5.TabIndex = 120;
            this.trackOutlineSize5.Value = 1;
            this.trackOutlineSize5.SliderMouseUp += new System.EventHandler(this.trackOutlineSize5_SliderMouseUp);
            // 
            // trackOutlineSize4
            // 
            this.trackOutlineSize4.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize4.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize4.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize4.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize4.Location = new System.Drawing.Point(10, 116);
            this.trackOutlineSize4.Minimum = 1;
            this.trackOutlineSize4.Name = "trackOutlineSize4";
            this.trackOutlineSize4.Size = new System.Drawing.Size(201, 28);
            this.trackOutlineSize4.TabIndex = 118;
            this.trackOutlineSize4.Value = 1;
            this.trackOutlineSize4.SliderMouseUp += new System.EventHandler(this.trackOutlineSize4_SliderMouseUp);
            // 
            // trackOutlineSize3
            // 
            this.trackOutlineSize3.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize3.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize3.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize3.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize3.Location = new System.Drawing.Point(10, 84);
            this.trackOutlineSize3.Minimum = 1;
            this.trackOutlineSize3.Name = "trackOutlineSize3";
            this.trackOutlineSize3.Size = new System.Drawing.Size(201, 28);
            this.trackOutlineSize3.TabIndex = 119;
            this.trackOutlineSize3.Value = 1;
            this.trackOutlineSize3.SliderMouseUp += new System.EventHandler(this.trackOutlineSize3_SliderMouseUp);
            // 
            // trackOutlineSize2
            // 
            this.trackOutlineSize2.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize2.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize2.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize2.Location = new System.Drawing.Point(10, 52);
            this.trackOutlineSize2.Minimum = 1;
            this.trackOutlineSize2.Name = "trackOutlineSize2";
            this.trackOutlineSize2.Size = new System.Drawing.Size(202, 28);
            this.trackOutlineSize2.TabIndex = 93;
            this.trackOutlineSize2.Value = 1;
            this.trackOutlineSize2.SliderMouseUp += new System.EventHandler(this.trackOutlineSize2_SliderMouseUp);
            // 
            // trackOutlineSize1
            // 
            this.trackOutlineSize1.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize1.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize1.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize1.Location = new System.Drawing.Point(10, 20);
            this.trackOutlineSize1.Minimum = 1;
            this.trackOutlineSize1.Name = "trackOutlineSize1";
            this.trackOutlineSize1.Size = new System.Drawing.Size(201, 28);
            this.trackOutlineSize1.TabIndex = 99;
            this.trackOutlineSize1.Value = 1;
            this.trackOutlineSize1.SliderMouseUp += new System.EventHandler(this.trackOutlineSize1_SliderMouseUp);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 267);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(885, 339);
            this.panel2.TabIndex = 7;
            // 
            // colorPick
            // 
            this.colorPick.BackColor = System.Drawing.SystemColors.Control;
            this.colorPick.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.colorPick.color = 0;
            this.colorPick.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.colorPick.Location = new System.Drawing.Point(552, 115);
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
            this.preview.Size = new System.Drawing.Size(885, 267);
            this.preview.TabIndex = 2;
            this.preview.RefreshControls += new RenleZa.RefreshControlsEventHandler(this.preview_RefreshControls);
            this.preview.Help += new System.EventHandler(this.preview_Help);
            this.preview.RandomValues += new System.EventHandler(this.preview_RandomValues);
            this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
            // 
            // OutlineForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(7, 20);
            this.ClientSize = new System.Drawing.Size(885, 606);
            this.Controls.Add(this.colorPick);
            this.Controls.Add(this.preview);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "OutlineForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Outline Tool";
            this.Load += new System.EventHandler(this.OutlineForm_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OutlineForm_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OutlineForm_MouseMove);
            this.Resize += new System.EventHandler(this.OutlineForm_Resize);
            this.panel1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnRandomColors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Re-centres the bottom panel whenever the form is resized.
        /// </summary>
        private void OutlineForm_Resize(object sender, EventArgs e) {
            ResizeForm();
        }

        /// <summary>
        /// Write-only. The bitmap goes straight to the preview, which renders the filter on it.
        /// </summary>
        public Bitmap Image {
            set {
                preview.Image = value;
            }
        }

        /// <summary>
        /// Getter returns textTool, which is null when a shape is being edited.
        /// </summary>
        public IFilter TextFilter {
            get {
                return textTool;
            }
            set {
                // Every control assignment below can raise a change event. The raised flag makes
                // those handlers, and SetSize, return without touching the filter.
                updating = true;
                textTool = (TextTool)value;
                // A chained assignment: the picker width becomes the outline count, giving one
                // colour cell per ring in a single row (H = 1). This is set before UpdateColors
                // writes cells 0 to OutlineCount-1.
                trackOutlineCount.Value = colorPicker.W = textTool.OutlineCount;
                colorPicker.H = 1;
                UpdateColors();
                // All twenty sliders are filled whatever the outline count is. Slider n shows
                // GetSize(n-1).
                trackOutlineSize1.Value = textTool.GetSize(0);
                trackOutlineSize2.Value = textTool.GetSize(1);
                trackOutlineSize3.Value = textTool.GetSize(2);
                trackOutlineSize4.Value = textTool.GetSize(3);
                trackOutlineSize5.Value = textTool.GetSize(4);
                trackOutlineSize6.Value = textTool.GetSize(5);
                trackOutlineSize7.Value = textTool.GetSize(6);
                trackOutlineSize8.Value = textTool.GetSize(7);
                trackOutlineSize9.Value = textTool.GetSize(8);
                trackOutlineSize10.Value = textTool.GetSize(9);
                trackOutlineSize11.Value = textTool.GetSize(10);
                trackOutlineSize12.Value = textTool.GetSize(11);
                trackOutlineSize13.Value = textTool.GetSize(12);
                trackOutlineSize14.Value = textTool.GetSize(13);
                trackOutlineSize15.Value = textTool.GetSize(14);
                trackOutlineSize16.Value = textTool.GetSize(15);
                trackOutlineSize17.Value = textTool.GetSize(16);
                trackOutlineSize18.Value = textTool.GetSize(17);
                trackOutlineSize19.Value = textTool.GetSize(18);
                trackOutlineSize20.Value = textTool.GetSize(19);
                // The flag is cleared before the filter is handed to the preview, so later user
                // edits are handled normally.
                updating = false;
                preview.Filter = value;
                RefreshFilter();
            }
        }

        /// <summary>
        /// Thin wrapper so that every edit path re-renders through the preview in the same way.
        /// </summary>
        private void RefreshFilter() {
            preview.RefreshFilter();
        }

        /// <summary>
        /// Mirror of TextFilter for Shape filters: it loads the count, colours and sizes under the
        /// updating guard, then hands the filter to the preview.
        /// </summary>
        public IFilter ShapeFilter {
            get {
                return shape;
            }
            set {
                updating = true;
                shape = (Shape)value;
                trackOutlineCount.Value = colorPicker.W = shape.OutlineCount;
                colorPicker.H = 1;
                UpdateColors();
                trackOutlineSize1.Value = shape.GetSize(0);
                trackOutlineSize2.Value = shape.GetSize(1);
                trackOutlineSize3.Value = shape.GetSize(2);
                trackOutlineSize4.Value = shape.GetSize(3);
                trackOutlineSize5.Value = shape.GetSize(4);
                trackOutlineSize6.Value = shape.GetSize(5);
                trackOutlineSize7.Value = shape.GetSize(6);
                trackOutlineSize8.Value = shape.GetSize(7);
                trackOutlineSize9.Value = shape.GetSize(8);
                trackOutlineSize10.Value = shape.GetSize(9);
                trackOutlineSize11.Value = shape.GetSize(10);
                trackOutlineSize12.Value = shape.GetSize(11);
                trackOutlineSize13.Value = shape.GetSize(12);
                trackOutlineSize14.Value = shape.GetSize(13);
                trackOutlineSize15.Value = shape.GetSize(14);
                trackOutlineSize16.Value = shape.GetSize(15);
                trackOutlineSize17.Value = shape.GetSize(16);
                trackOutlineSize18.Value = shape.GetSize(17);
                trackOutlineSize19.Value = shape.GetSize(18);
                trackOutlineSize20.Value = shape.GetSize(19);
                updating = false;
                preview.Filter = value;
                RefreshFilter();
            }
        }

        /// <summary>
        /// Centres panel1 horizontally inside panel2. For example, with panel2 at 885 wide and
        /// panel1 at 869, Left = (885 - 869) / 2 = 8. It is skipped while minimised, when the
        /// widths are not meaningful.
        /// </summary>
        private void ResizeForm() {
            if (this.WindowState == FormWindowState.Minimized) { return; }
            panel1.Left = (panel2.Width - panel1.Width) / 2;
        }

        private void OutlineForm_Load(object sender, EventArgs e) {
            ResizeForm();
        }

        /// <summary>
        /// The preview's random-values request is routed to the public RandomValues.
        /// </summary>
        private void preview_RandomValues(object sender, EventArgs e) {
            RandomValues();
        }
         
        /// <summary>
        /// Randomises the alternating flag, the outline count, the sizes and the colours of the
        /// current filter, then reloads it through the matching setter so the controls show the new
        /// values.
        /// </summary>
        public void RandomValues() {
            this.Cursor = Cursors.WaitCursor;
            try {
                Random random = new Random();
                // Roughly one draw in three turns alternating on (a draw divisible by 3). Setting
                // Checked fires chkAlternatingColors_CheckedChanged, and when the box becomes
                // checked that handler recolours the filter before the code below runs.
                chkAlternatingColors.Checked = Utility.Rand(random, 100) % 3 == 0;

                if (textTool != null) {
                    // A parity coin-flip chooses between a small bound (4) and a larger bound
                    // (10). One is added to the draw.
                    textTool.OutlineCount = 1 + ((Utility.Rand(random, 100) % 2 == 0) ? Utility.Rand(random, 4) : Utility.Rand(random, 10));
                    for (int i = 0; i < TextTool.MAX_COLORS; i++) {
                        // Index 0 is always drawn first, so with Same Size checked every later
                        // index copies that fresh value.
                        if (i > 0 && chkSameSize.Checked) {
                            textTool.SetSize(i, textTool.GetSize(0));
                        }
                        else {
                            // The size scales with the text size. For example, TextSize 80 with a
                            // draw product of 6 gives 80 * 6 / 40 = 12 by integer division. The
                            // result is then clamped to at least 1 and at most the slider maximum.
                            textTool.SetSize(i, Math.Min(trackOutlineSize1.Maximum, Math.Max(1, textTool.TextSize * (Utility.Rand(random, 1, 3) * Utility.Rand(random, 4)) / 40)));
                        }
                    }
                    textTool.RandomColors(chkAlternatingColors.Checked);
                    // Reassigning the filter reloads every control from it and re-renders the
                    // preview.
                    TextFilter = textTool;
                } else if (shape != null) {
                    shape.OutlineCount = 1 + ((Utility.Rand(random, 100) % 2 == 0) ? Utility.Rand(random, 4) : Utility.Rand(random, 10));
                    for (int i = 0; i < TextTool.MAX_COLORS; i++) {
                        if (i > 0 && chkSameSize.Checked) {
                            shape.SetSize(i, shape.GetSize(0));
                        } else {
                            // Shapes take a plain size of one plus Rand(random, 20), with no
                            // relation to a text size.
                            shape.SetSize(i, Utility.Rand(random, 20) + 1);
                        }
                    }
                    shape.RandomColors(chkAlternatingColors.Checked);
                    ShapeFilter = shape;
                }
            } catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// The preview asks the form to re-read its filter. The exact runtime type chooses the
        /// setter, so a type derived from TextTool or Shape matches neither branch.
        /// </summary>
        private void preview_RefreshControls(object sender, RefreshControlsEventArgs e) {
            if (preview.Filter.GetType() == typeof(TextTool)) {
                TextFilter = preview.Filter;
            } else if (preview.Filter.GetType() == typeof(Shape)) {
                ShapeFilter = preview.Filter;
            }
            ResizeForm();
        }

        /// <summary>
        /// Repaints the whole form when the preview signals that it needs it.
        /// </summary>
        private void preview_RefreshForm(object sender, EventArgs e) {
            this.Refresh();
        }

        /// <summary>
        /// Recolours the current filter, keeping alternating mode if it is checked, then pushes the
        /// colours into the strip and the swatch and re-renders.
        /// </summary>
        private void btnRandomColors_Click(object sender, EventArgs e) {
            if (updating) return;
            this.Cursor = Cursors.WaitCursor;
            try {
                if (textTool != null) {
                    textTool.RandomColors(chkAlternatingColors.Checked);
                } else if (shape != null) {
                    shape.RandomColors(chkAlternatingColors.Checked);
                }
                UpdateColors();
                RefreshFilter();
            } catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Help is only forwarded when a help delegate was supplied to the constructor.
        /// </summary>
        private void preview_Help(object sender, EventArgs e) {
            if (helpDelegate != null) {
                helpDelegate(EffectType.OutlineTool);
            }
        }

        /// <summary>
        /// Overload 1: writes a colour into the filter at one index.
        /// </summary>
        private void SetColor(int index, Color color) {
            if (textTool != null) {
                textTool.SetColor(index, color);
            } else if (shape != null) {
                shape.SetColor(index, color);
            }
        }

        /// <summary>
        /// Overload 2: copies the filter's colour at index2 onto index1. The alternating logic uses
        /// it to mirror colours 0 and 1.
        /// </summary>
        private void SetColor(int index1, int index2) {
            if (textTool != null) {
                textTool.SetColor(index1, textTool.GetColor(index2));
            } else if (shape != null) {
                shape.SetColor(index1, shape.GetColor(index2));
            }
        }

        /// <summary>
        /// Overload 3: pushes the filter's colour at index into picker cell (index, 0), so the
        /// strip matches the filter.
        /// </summary>
        private void SetColor(int index) {
            if (textTool != null)
            {
                colorPicker.SetColor(textTool.GetColor(index), index, 0);
            }
            else if (shape != null)
            {
                colorPicker.SetColor(shape.GetColor(index), index, 0);
            }
        }

        /// <summary>
        /// Runs when the user edits a cell in the colour strip. CX is the column, which is the
        /// colour index; the picker has one row.
        /// </summary>
        private void colorPicker_ValuesChanged(object sender, EventArgs e) {
            if (updating) return;
            this.Cursor = Cursors.WaitCursor;
            try {
                int i = colorPicker.CX;
                // In alternating mode only colours 0 and 1 matter. For example, editing cell 5
                // (odd) sets colour 1. The loop then gives indices 0, 2, 4 and so on colour 0,
                // gives 1, 3, 5 and so on colour 1, and pushes each one back into the strip.
                if (chkAlternatingColors.Checked) {
                    if (i % 2 == 0) {
                        SetColor(0, colorPicker.GetColor(colorPicker.CX, colorPicker.CY));
                    } else {
                        SetColor(1, colorPicker.GetColor(colorPicker.CX, colorPicker.CY));
                    }
                    for (int j = 0; j < TextTool.MAX_COLORS; j++) {
                        if (j % 2 == 0) {
                            SetColor(j, 0);
                        } else {
                            SetColor(j, 1);
                        }
                        SetColor(j);
                    }

                    colorPicker.RefreshColorPicker();

                } else {
                    // Without alternating mode, only the edited cell's colour is written to the
                    // filter.
                    SetColor(colorPicker.CX, colorPicker.GetColor(colorPicker.CX, colorPicker.CY));
                }

                // Moves the combo box to the edited colour. Its handler then shows that colour on
                // button1.
                cmbColor.SelectedIndex = i;
                RefreshFilter();
            } catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            updating = false;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Copies the filter's colours into the strip for the active rings only, and shows the
        /// colour chosen in the combo box on button1. Raise updating before calling this from a
        /// handler if that button1 change must not be written back.
        /// </summary>
        private void UpdateColors() {
            if (textTool != null) {
                for (int i = 0; i < textTool.OutlineCount; i++) {
                    colorPicker.SetColor(textTool.GetColor(i), i, 0);
                }
                button1.BackColor = textTool.GetColor(cmbColor.SelectedIndex);
            } else if (shape != null) {
                for (int i = 0; i < shape.OutlineCount; i++) {
                    colorPicker.SetColor(shape.GetColor(i), i, 0);
                }
                button1.BackColor = shape.GetColor(cmbColor.SelectedIndex);
            }
            colorPicker.RefreshColorPicker();
        }

        /// <summary>
        /// A new ring count is applied to the filter and to the picker width together, so the strip
        /// has exactly one cell per ring before the colours are copied in.
        /// </summary>
        private void trackOutlineCount_ValueChanged(object sender, EventArgs e) {
            if (updating) return;
            this.Cursor = Cursors.WaitCursor;
            try {
                if (textTool != null) {
                    textTool.OutlineCount = colorPicker.W = trackOutlineCount.Value;
                } else if (shape != null) {
                    shape.OutlineCount = colorPicker.W = trackOutlineCount.Value;
                }
                UpdateColors();
                RefreshFilter();
            } catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Checking the box copies slider 1's size to every colour index. Reassigning the filter
        /// then reloads all the sliders. Unchecking it changes nothing.
        /// </summary>
        private void chkSameSize_CheckedChanged(object sender, EventArgs e) {
            if (updating) return;
            this.Cursor = Cursors.WaitCursor;
            try {
                if (chkSameSize.Checked) {
                    for (int i = 0; i < TextTool.MAX_COLORS; i++) {
                        if (textTool != null) {
                            textTool.SetSize(i, trackOutlineSize1.Value);
                        } else if (shape != null) {
                            shape.SetSize(i, trackOutlineSize1.Value);
                        }
                    }
                    if (textTool != null) {
                        TextFilter = textTool;
                    } else if (shape != null) {
                        ShapeFilter = shape;
                    }
                }
            } catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Opens the shared colour dialog seeded with the swatch's colour. Accepting it changes
        /// BackColor, which fires button1_BackColorChanged to apply the colour.
        /// </summary>
        private void button1_Click(object sender, EventArgs e) {
            if (updating) return;
            try {
                colorPickerForm.Init(staticVariables, button1.BackColor);
                if (colorPickerForm.ShowDialog() == DialogResult.OK) {
                    button1.BackColor = colorPickerForm.PrimaryColor;
                }
            } catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
        }

        /// <summary>
        /// Enters picker mode. Mouse capture sends the following mouse events to the form even when
        /// the pointer is over child controls, and the custom cursor marks the mode.
        /// </summary>
        private void btnPick1_Click(object sender, EventArgs e) {
            if (!pickColor1) {
                pickColor1 = true;
                this.Capture = true;
                this.Cursor = cursorColorPick;
            }
        } 

        /// <summary>
        /// Any mouse button ends picker mode. Only the left button samples a colour first.
        /// </summary>
        private void OutlineForm_MouseDown(object sender, MouseEventArgs e) {
            if (!pickColor1) return;
            if (e.Button == MouseButtons.Left) {
                try {
                    // A device context for the whole display lets GetPixel read screen
                    // coordinates, so the client point is converted to screen space first.
                    IntPtr dc = CreateDC("Display", null, null, IntPtr.Zero);

                    Point p = this.PointToScreen(new Point(e.X, e.Y));
                    Int32 colorref = GetPixel(dc, p.X, p.Y);
                    DeleteDC(dc);
                    // GetPixel returns a COLORREF laid out as 0x00BBGGRR: red is in the low byte
                    // and blue in the third byte, so the channels are unpacked in that order.
                    int b = (colorref & 0x00FF0000) >> 16;
                    int g = (colorref & 0x0000FF00) >> 8;
                    int r = (colorref & 0x000000FF) >> 0;
                    var color = Color.FromArgb(r, g, b);

                    if (pickColor1) {
                        // Setting the swatch colour fires button1_BackColorChanged, which writes
                        // the sampled colour into the filter.
                        this.button1.BackColor = color;
                    } 
                } catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            }
            pickColor1 = false;
            this.Capture = false;
            this.Cursor = Cursors.Default;
            colorPick.Visible = false;
        }

        /// <summary>
        /// While picking, the pixel under the pointer is read and shown in the floating colour
        /// swatch. Each move creates and deletes its own device context.
        /// </summary>
        private void OutlineForm_MouseMove(object sender, MouseEventArgs e) {
            if (!pickColor1) return;
            try {
                IntPtr dc = CreateDC("Display", null, null, IntPtr.Zero); 

                Point p = this.PointToScreen(new Point(e.X, e.Y));
                Int32 colorref = GetPixel(dc, p.X, p.Y);
                DeleteDC(dc);
                // The swatch sits 16 pixels right of and below the pointer, and flips to the other
                // side near an edge. For example, with e.X = 700, a client width of 885 and a
                // swatch width of 292, 716 > 593, so X = 700 - 292 - 16 = 392.
                colorPick.Location = new Point((e.X + 16 > this.ClientRectangle.Width - colorPick.Width) ? e.X - colorPick.Width - 16 : e.X + 16, (e.Y + 16 > this.ClientRectangle.Height - colorPick.Height) ? e.Y - colorPick.Height - 20 : e.Y + 16);
                colorPick.color = colorref;
                colorPick.Visible = true;
            } catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
        }

        /// <summary>
        /// Applies the swatch colour to the colour index chosen in the combo box.
        /// cmbColor_SelectedIndexChanged raises updating, so merely showing a selected colour does
        /// not come back through here.
        /// </summary>
        private void button1_BackColorChanged(object sender, EventArgs e) {
            if (updating) return;
            this.Cursor = Cursors.WaitCursor;
            try {
                int i = cmbColor.SelectedIndex;

                // Alternating mode follows the same even/odd mirroring as
                // colorPicker_ValuesChanged: the chosen index's parity picks whether colour 0 or
                // colour 1 is set.
                if (chkAlternatingColors.Checked) {
                    if (i % 2 == 0) {
                        SetColor(0, button1.BackColor);
                    } else {
                        SetColor(1, button1.BackColor);
                    }
                    for (int j = 0; j < TextTool.MAX_COLORS; j++) {
                        if (j % 2 == 0) {
                            SetColor(j, 0);
                        } else {
                            SetColor(j, 1);
                        }
                        SetColor(j);
                    }
                } else {
                    // Without alternating mode, this writes one filter colour and refreshes the
                    // matching strip cell.
                    SetColor(i, button1.BackColor);
                    SetColor(i);
                }

                colorPicker.RefreshColorPicker();
                RefreshFilter();
            } catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Shows the selected index's colour on button1. The raised flag keeps the resulting
        /// BackColorChanged from writing the same colour back into the filter.
        /// </summary>
        private void cmbColor_SelectedIndexChanged(object sender, EventArgs e) {
            try {
                updating = true;
                if (textTool != null) { 
                    button1.BackColor = textTool.GetColor(cmbColor.SelectedIndex);
                } else if (shape != null) {
                    button1.BackColor = shape.GetColor(cmbColor.SelectedIndex);
                }
            } catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            updating = false;
        }

        /// <summary>
        /// Each slider's release handler passes its zero-based index, which is one less than its
        /// label, to SetSize.
        /// </summary>
        private void trackOutlineSize1_SliderMouseUp(object sender, EventArgs e) {
            SetSize(0, trackOutlineSize1.Value);
        }

        private void trackOutlineSize2_SliderMouseUp(object sender, EventArgs e) {
            SetSize(1, trackOutlineSize2.Value);
        }
        private void trackOutlineSize3_SliderMouseUp(object sender, EventArgs e) {
            SetSize(2, trackOutlineSize3.Value);
        }
        private void trackOutlineSize4_SliderMouseUp(object sender, EventArgs e) {
            SetSize(3, trackOutlineSize4.Value);
        }
        private void trackOutlineSize5_SliderMouseUp(object sender, EventArgs e) {
            SetSize(4, trackOutlineSize5.Value);
        }
        private void trackOutlineSize6_SliderMouseUp(object sender, EventArgs e) {
            SetSize(5, trackOutlineSize6.Value);
        }
        private void trackOutlineSize7_SliderMouseUp(object sender, EventArgs e) {
            SetSize(6, trackOutlineSize7.Value);
        }
        private void trackOutlineSize8_SliderMouseUp(object sender, EventArgs e) {
            SetSize(7, trackOutlineSize8.Value);
        }
        private void trackOutlineSize9_SliderMouseUp(object sender, EventArgs e) {
            SetSize(8, trackOutlineSize9.Value);
        }
        private void trackOutlineSize10_SliderMouseUp(object sender, EventArgs e) {
            SetSize(9, trackOutlineSize10.Value); 
        }
        private void trackOutlineSize11_SliderMouseUp(object sender, EventArgs e) {
            SetSize(10, trackOutlineSize11.Value);
        }
        private void trackOutlineSize12_SliderMouseUp(object sender, EventArgs e) {
            SetSize(11, trackOutlineSize12.Value); 
        }
        private void trackOutlineSize13_SliderMouseUp(object sender, EventArgs e) {
            SetSize(12, trackOutlineSize13.Value);
        }
        private void trackOutlineSize14_SliderMouseUp(object sender, EventArgs e) {
            SetSize(13, trackOutlineSize14.Value);
        }
        private void trackOutlineSize15_SliderMouseUp(object sender, EventArgs e) {
            SetSize(14, trackOutlineSize15.Value);
        }
        private void trackOutlineSize16_SliderMouseUp(object sender, EventArgs e) {
            SetSize(15, trackOutlineSize16.Value);
        }
        private void trackOutlineSize17_SliderMouseUp(object sender, EventArgs e) {
            SetSize(16, trackOutlineSize17.Value);
        }
        private void trackOutlineSize18_SliderMouseUp(object sender, EventArgs e) {
            SetSize(17, trackOutlineSize18.Value);
        }
        private void trackOutlineSize19_SliderMouseUp(object sender, EventArgs e) {
            SetSize(18, trackOutlineSize19.Value);
        }
        private void trackOutlineSize20_SliderMouseUp(object sender, EventArgs e) {
            SetSize(19, trackOutlineSize20.Value);
        }

        /// <summary>
        /// Applies one slider's size. It is ignored while controls are being loaded, and also when
        /// the filter already holds that size, which avoids a needless re-render.
        /// </summary>
        private void SetSize(int index, int size) {
            if (updating) return;
            // The && pairs bind before ||, so each filter's size check runs only if that filter is
            // non-null.
            if (textTool != null && textTool.GetSize(index) == size || shape != null && shape.GetSize(index) == size) return;
            this.Cursor = Cursors.WaitCursor;
            try {
                // With Same Size checked, the released slider's value goes to every index. The
                // filter is then reassigned so all twenty sliders jump to it.
                if (chkSameSize.Checked) {
                    for (int i = 0; i < TextTool.MAX_COLORS; i++) {
                        if (textTool != null) {
                            textTool.SetSize(i, size);
                        } else if (shape != null) {
                            shape.SetSize(i, size);
                        }
                    }
                    if (textTool != null) {
                        TextFilter = textTool;
                    } else if (shape != null) {
                        ShapeFilter = shape;
                    }
                } else {
                    if (textTool != null) {
                        textTool.SetSize(index, size);
                    } else if (shape != null) {
                        shape.SetSize(index, size);
                    }
                    // A single-index change only needs a re-render, because the other sliders
                    // already match.
                    RefreshFilter();
                }
            } catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Turning alternating on draws a fresh alternating palette and reloads the strip. Turning
        /// it off keeps the current colours.
        /// </summary>
        private void chkAlternatingColors_CheckedChanged(object sender, EventArgs e) {
            if (updating) return;
            this.Cursor = Cursors.WaitCursor;
            try {
                if (chkAlternatingColors.Checked) {
                    if (textTool != null) {
                        textTool.RandomColors(true);
                    } else if (shape != null) {
                        shape.RandomColors(true);
                    }
                    UpdateColors();
                    RefreshFilter();
                }
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            this.Cursor = Cursors.Default;
        }
    }
}
