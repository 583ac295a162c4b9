/*
 * Combines a slider with a caption label, a value readout and minus/plus buttons into one control,
 * and forwards most properties to the inner MySlider. The Init overloads set Minimum, Maximum and
 * Value in that order, then decide whether the caption shows. Slider changes come back through the
 * slider's event handlers, which refresh the readout via SetText before re-raising ValueChanged or
 * SliderMouseUp to the host. Divider and Multiplier change only how the readout is formatted,
 * never the stored value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace RenleZa {
    public class MyTrackbar : UserControl {
        /// <summary>
        /// Widest measured width among the names given to the five-argument Init; reset to 0 on
        /// each such call.
        /// </summary>
        private int labelWidth;
        private MySlider mySlider;
        private Label lblName;
        private Label lblValue;
        private PictureBox picPlus;
        private PictureBox picMin;

        public event EventHandler ValueChanged;
        public event EventHandler SliderMouseUp;

        public MyTrackbar() {
            this.InitializeComponent();
            // The caption stays hidden until an Init call supplies a non-blank name.
            new SortTabIndex().Sort(this);
            this.lblName.Visible = false;
        }

        public void Init(string name) {
            // A blank or whitespace-only name hides the caption instead of showing an empty label;
            // name must not be null, since Trim is called on it.
            if (name.Trim().Length == 0) {
                this.lblName.Visible = false;
                return;
            }

            this.lblName.Text = name;
            this.lblName.Visible = true;
        }

        public void Init(int language, LanguageItem languageItem) {
            this.Init(language, languageItem, "");
        }

        public void Init(int language, LanguageItem languageItem, string unit) {
            // A non-empty unit is appended in parentheses, so unit "px" gives the LP.Text result
            // followed by " (px)".
            this.Init(LP.Text(language, languageItem) + (unit == "" ? "" : " (" + unit + ")"));
        }

        public void Init(int language, LanguageItem languageItem, int minimum, int maximum, int value) {
            // The range is assigned before Value so the value is set against the new bounds rather
            // than the old ones.
            this.Minimum = minimum;
            this.Maximum = maximum;
            this.Value = value;
            this.Init(language, languageItem);
        }

        public void Init(string name, int minimum, int maximum, int value) {
            this.Minimum = minimum;
            this.Maximum = maximum;
            this.Value = value;
            this.Init(name);
        }

        public void Init(int minimum, int maximum, int value) {
            this.Minimum = minimum;
            this.Maximum = maximum;
            this.Value = value;
            this.Init("");
        }

        public void Init(string name, int minimum, int maximum, int value, string[] names) {
            this.labelWidth = 0;

            // Empty entries are skipped; for names "A", "", "Longer" measuring 10 and 42 pixels,
            // labelWidth ends at 42.
            for (int i = 0; i < names.Length; i++) {
                if (names[i] != "") {
                    Size size = Fonts.MeasureString(this.lblName.Font, names[i]);
                    if (size.Width > this.labelWidth) {
                        this.labelWidth = size.Width;
                    }
                }
            }

            this.Init(name, minimum, maximum, value);
        }

        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MyTrackbar));
            this.lblName = new Label();
            this.lblValue = new Label();
            this.picPlus = new PictureBox();
            this.picMin = new PictureBox();
            this.mySlider = new MySlider();
            ((ISupportInitialize)(this.picPlus)).BeginInit();
            ((ISupportInitialize)(this.picMin)).BeginInit();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Dock = DockStyle.Left;
            this.lblName.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblName.Location = new Point(0, 0);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(49, 20);
            this.lblName.TabIndex = 5;
            this.lblName.Text = "Name";
            this.lblName.Visible = false;
            // 
            // lblValue
            // 
            this.lblValue.AutoSize = true;
            this.lblValue.Dock = DockStyle.Right;
            this.lblValue.Location = new Point(320, 0);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new Size(33, 20);
            this.lblValue.TabIndex = 6;
            this.lblValue.Text = "100";
            // 
            // picPlus
            // 
            this.picPlus.Dock = DockStyle.Right;
            this.picPlus.Image = ((Image)(resources.GetObject("picPlus.Image")));
            this.picPlus.Location = new Point(296, 0);
            this.picPlus.Name = "picPlus";
            this.picPlus.Size = new Size(24, 28);
            this.picPlus.TabIndex = 7;
            this.picPlus.TabStop = false;
            this.picPlus.MouseDown += new MouseEventHandler(this.picPlus_MouseDown);
            // 
            // picMin
            // 
            this.picMin.Dock = DockStyle.Left;
            this.picMin.Image = ((Image)(resources.GetObject("picMin.Image")));
            this.picMin.Location = new Point(49, 0);
            this.picMin.Name = "picMin";
            this.picMin.Size = new Size(24, 28);
            this.picMin.TabIndex = 8;
            this.picMin.TabStop = false;
            this.picMin.MouseDown += new MouseEventHandler(this.picMin_MouseDown);
            // 
            // mySlider
            // 
            this.mySlider.Dock = DockStyle.Fill;
            this.mySlider.GradientColor1 = Color.Black;
            this.mySlider.GradientColor2 = Color.White;
            this.mySlider.Location = new Point(73, 0);
            this.mySlider.Name = "mySlider";
            this.mySlider.Size = new Size(223, 28);
            this.mySlider.TabIndex = 2;

            this.mySlider.ValueChanged += new EventHandler(this.mySlider_ValueChanged);
            this.mySlider.SliderMouseUp += new EventHandler(this.mySlider_SliderMouseUp);
            this.mySlider.MouseUp += new MouseEventHandler(this.mySlider_MouseUp);
            // 
            // MyTrackbar
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.mySlider);
            this.Controls.Add(this.picMin);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.picPlus);
            this.Controls.Add(this.lblValue);
            this.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "MyTrackbar";
            this.Size = new Size(353, 28);
            this.Load += new EventHandler(this.MyTrackbar_Load);
            ((ISupportInitialize)(this.picPlus)).EndInit();
            ((ISupportInitialize)(this.picMin)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        [DefaultValue(false)]
        public bool IsGradient {
            get {
                return this.mySlider.IsGradient;
            }
            set {
                this.mySlider.IsGradient = value;
            }
        }

        [DefaultValue(false)]
        public bool IsThreshold {
            get {
                return this.mySlider.IsThreshold;
            }
            set {
                this.mySlider.IsThreshold = value;
            }
        }

        public Color GradientColor1 {
            get {
                return this.mySlider.GradientColor1;
            }
            set {
                this.mySlider.GradientColor1 = value;
            }
        }

        public Color GradientColor2 {
            get {
                return this.mySlider.GradientColor2;
            }
            set {
                this.mySlider.GradientColor2 = value;
            }
        }

        [DefaultValue(0)]
        public int Value {
            get {
                return this.mySlider.Value;
            }
            set {
                // Goes through ValueNoEvent rather than Value, and refreshes the readout directly
                // instead of relying on mySlider_ValueChanged.
                this.mySlider.ValueNoEvent = value;
                this.SetText();
            }
        }

        [DefaultValue(0)]
        public int Minimum {
            get {
                return this.mySlider.Minimum;
            }
            set {
                this.mySlider.Minimum = value;
            }
        }

        [DefaultValue(100)]
        public int Maximum {
            get {
                return this.mySlider.Maximum;
            }
            set {
                this.mySlider.Maximum = value;
            }
        }

        private int div = 1;
        [DefaultValue(1)]
        public int Divider {
            get {
                return this.div;
            }
            set {
                this.div = value;
            }
        }

        private int mul = 1;
        [DefaultValue(1)]
        public int Multiplier {
            get {
                return this.mul;
            }
            set {
                this.mul = value;
            }
        }

        /// <summary>
        /// With Divider 1 the readout is Multiplier times Value, e.g. Value 25 and Multiplier 4
        /// show "100"; with any other Divider, Multiplier is ignored and Value / Divider is shown
        /// with one decimal in invariant culture, e.g. 25 / 10 shows "2.5".
        /// </summary>
        private void SetText() {
            this.lblValue.Text = (this.div == 1 ? (this.mul * this.Value).ToString() : ((float)this.Value / (float)this.div).ToString("F1", NumberFormatInfo.InvariantInfo));
        }

        private void mySlider_ValueChanged(object sender, EventArgs e) {
            this.SetText();
            Utility.RaiseEvent(this, this.ValueChanged);
        }

        private void mySlider_SliderMouseUp(object sender, EventArgs e) {
            this.SetText();
            Utility.RaiseEvent(this, this.SliderMouseUp);
        }

        private void MyTrackbar_Load(object sender, EventArgs e) {
            this.SetText();
        }

        /// <summary>
        /// Last value reported by DoSliderMouseUp; starting at -1000 lets the first mouse-up fire
        /// for any slider value other than -1000.
        /// </summary>
        private int oldValue = -1000;
        private void mySlider_MouseUp(object sender, MouseEventArgs e) {
            this.DoSliderMouseUp();
        }

        private void DoSliderMouseUp() {
            // Fires only when a handler is attached and the value differs from the last one
            // reported, so releasing without moving the thumb does not repeat the event.
            if (this.SliderMouseUp != null && this.mySlider.Value != this.oldValue) {
                this.oldValue = this.mySlider.Value;
                Utility.RaiseEvent(this, this.SliderMouseUp);
            }
        }

        private void picMin_MouseDown(object sender, MouseEventArgs e) {
            // Steps through Value rather than ValueNoEvent, then raises SliderMouseUp on every
            // press regardless of oldValue.
            this.mySlider.Value -= 1;
            this.SetText();
            Utility.RaiseEvent(this, this.SliderMouseUp);
        }

        private void picPlus_MouseDown(object sender, MouseEventArgs e) {
            this.mySlider.Value += 1;
            this.SetText();
            Utility.RaiseEvent(this, this.SliderMouseUp);
        }

        /// <summary>
        /// Write-only; the slider gets the same colour so it does not keep a different background.
        /// </summary>
        public Color BackGroundColor {
            set {
                this.BackColor = value;
                this.mySlider.BackColor = value;
            }
        }

        public bool IsSelected {
            set {
                this.mySlider.IsSelected = value;
            }
        }
    }
}
