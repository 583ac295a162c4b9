/*
 * A size editor that holds one target size in pixels and shows it in pixels, percent of the
 * original, inches or centimetres, picked with cmbUnit. NewSize reads the two boxes, applies the
 * aspect-ratio lock and converts to pixels; SetSize converts the stored pixel size back into the
 * current unit, sets each box's maximum and refreshes the pixel read-out. Both methods use the
 * shared updating flag, so box changes they make themselves do not start another round. SetParams
 * must be called with an original size and resolution before percent, inch and centimetre values
 * mean anything.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RenleZa.Controls
{
    public class PixelInchCmControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Language the texts were last built for; Init only rebuilds labels and unit items when
        /// staticVariables.language differs from it.
        /// </summary>
        private int language = -1;
        private StaticVariables staticVariables;

        private const float DEFAULT_PERCENTAGE = 100;
        private float horizontalResolution = 180;
        private float verticalResolution = 180;
        private const int MIN_SIZE = 1;

        /// <summary>
        /// Pixel cap for either side; SetParams derives the percent, inch and centimetre caps from
        /// it, so every unit has the same limit in pixels.
        /// </summary>
        private float MAX_PIXELS = 10000;
        private int orgWidth;
        private int orgHeight;
        /// <summary>
        /// The target size in pixels, kept as float so repeated unit changes do not lose fractions;
        /// the boxes only show this value in the chosen unit.
        /// </summary>
        private float newWidth;
        private float newHeight;
        private float MAX_W_PER = 10000;
        private float MAX_H_PER = 10000;
        private float MAX_W_INCH = 10000;
        private float MAX_H_INCH = 10000;
        private float MAX_W_CM = 10000;
        private float MAX_H_CM = 10000;
        /// <summary>
        /// Re-entry guard: while set, NewSize and SetSize return at once, so a box value written by
        /// code does not start another recalculation.
        /// </summary>
        private bool updating;

        public event EventHandler ValueChanged;

        public PixelInchCmControl()
        {
            InitializeComponent();
            new SortTabIndex().Sort(this);
            floatTextBoxWidth.SetParams(MIN_SIZE, MAX_PIXELS, 1);
            floatTextBoxWidth.Value = 1;
            floatTextBoxHeight.SetParams(MIN_SIZE, MAX_PIXELS, 1);
            floatTextBoxHeight.Value = 1;
        }

        public void Init(StaticVariables staticVariables)
        {
            this.staticVariables = staticVariables;
            if (language != staticVariables.language)
            {
                language = staticVariables.language;
                lblWidth.Text = LP.Text(language, LanguageItem.Width);
                lblHeight.Text = LP.Text(language, LanguageItem.Height);
                chkKeepAspectRatio.Text = LP.Text(language, LanguageItem.KeepAspectRatio);
                lblNewSize.Text = "";
                // Clearing and refilling the items fires SelectedIndexChanged; with updating set,
                // SetSize ignores it.
                updating = true;

                try
                {
                    int index = cmbUnit.SelectedIndex;
                    cmbUnit.Items.Clear();
                    cmbUnit.Items.AddRange(new object[] {
                        LP.Text(language, LanguageItem.Pixel),
                        "%",
                        LP.Text(language, LanguageItem.Inch),
                        LP.Text(language, LanguageItem.Centimeter)});
                    // The item order is fixed (0 pixel, 1 percent, 2 inch, 3 centimetre), so the
                    // old index still picks the same unit after a language change; with no earlier
                    // choice (-1) pixels are selected.
                    cmbUnit.SelectedIndex = index < 0 ? 0 : index;
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(this, ex);
                }

                updating = false;
            }
        }

        public int NewWidth
        {
            // Truncates toward zero, so 533.9 pixels gives 533.
            get { return (int)newWidth; }
        }

        public int NewHeight
        {
            get { return (int)newHeight; }
        }

        public Size PixelSize
        {
            get { return new Size(NewWidth, NewHeight); }
        }

        public bool KeepAspectRatio
        {
            get { return chkKeepAspectRatio.Checked; }
            set { chkKeepAspectRatio.Checked = value; }
        }

        /// <summary>
        /// Uses the bitmap's pixel size and its stored horizontal and vertical DPI as the original.
        /// </summary>
        public void SetParams(Bitmap bm, bool reset)
        {
            SetParams(bm.Width, bm.Height, bm.HorizontalResolution, bm.VerticalResolution, reset);
        }

        public void SetParams(int w, int h, float hRes, float vRes, bool reset)
        {
            try
            {
                // Read before orgWidth and orgHeight are overwritten, so it tells whether an
                // original existed before this call.
                bool noOriginal = orgWidth == 0 || orgHeight == 0;
                orgWidth = w;
                orgHeight = h;
                horizontalResolution = hRes;
                verticalResolution = vRes;
                // A 100% box means the original size, so the percent cap is the pixel cap over the
                // original; for an original 2000 pixels wide that is 10000 * 100 / 2000 = 500%.
                MAX_W_PER = MAX_PIXELS * DEFAULT_PERCENTAGE / orgWidth;
                MAX_H_PER = MAX_PIXELS * DEFAULT_PERCENTAGE / orgHeight;
                MAX_W_INCH = PixelCmInch.ConvertSize(MAX_PIXELS, horizontalResolution, SizeConversionType.PixelToInch);
                MAX_H_INCH = PixelCmInch.ConvertSize(MAX_PIXELS, verticalResolution, SizeConversionType.PixelToInch);
                MAX_W_CM = PixelCmInch.ConvertSize(MAX_PIXELS, horizontalResolution, SizeConversionType.PixelToCentimeter);
                MAX_H_CM = PixelCmInch.ConvertSize(MAX_PIXELS, verticalResolution, SizeConversionType.PixelToCentimeter);

                try
                {
                    // A reset, no original yet, or a size of zero not yet set, starts from the original size in
                    // pixels; otherwise the values in the boxes are reinterpreted against the new
                    // original and resolution.
                    if (reset || noOriginal || newWidth == 0 || newHeight == 0)
                    {
                        newWidth = orgWidth;
                        newHeight = orgHeight;
                        cmbUnit.SelectedIndex = 0;
                    }
                    else
                    {
                        // Treats the width box as the changed one: with the lock on, height is
                        // recomputed from width, then both are converted to pixels with the new
                        // original and resolution, without raising ValueChanged.
                        NewSize(true, false);
                    }

                    // Writes both boxes and their caps for the current unit, which also shows the
                    // new pixel size in the label.
                    SetSize(true, true);
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(this, ex);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        private void floatTextBoxWidth_ValueChanged(object sender, EventArgs e)
        {
            // Width typed by the user: the pixel size is recomputed and only the height box is
            // rewritten, so the box being edited is left alone.
            NewSize(true, true);
            SetSize(false, true);
        }

        private void floatTextBoxHeight_ValueChanged(object sender, EventArgs e)
        {
            NewSize(false, true);
            SetSize(true, false);
        }

        /// <summary>
        /// Only turning the lock on acts: height is brought in line with the current width; turning
        /// it off keeps both values.
        /// </summary>
        private void chkKeepAspectRatio_CheckedChanged(object sender, EventArgs e)
        {
            if (chkKeepAspectRatio.Checked)
            {
                NewSize(true, true);
                SetSize(true, true);
            }
        }

        private void cmbUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The boxes still hold values in the previous unit, so only SetSize runs; it
            // re-expresses the stored pixel size in the new unit.
            SetSize(true, true);
        }

        /// <summary>
        /// Converts the box values into newWidth and newHeight; widthChanged tells which side the
        /// aspect-ratio lock keeps and which one it recomputes.
        /// </summary>
        private void NewSize(bool widthChanged, bool raiseEvent)
        {
            if (updating)
                return;
            updating = true;

            try
            {
                if (chkKeepAspectRatio.Checked)
                {
                    // In percent mode keeping the ratio just means both sides take the same
                    // percentage.
                    if (cmbUnit.SelectedIndex == 1)
                    {
                        if (!widthChanged)
                            floatTextBoxWidth.Value = floatTextBoxHeight.Value;
                        else
                            floatTextBoxHeight.Value = floatTextBoxWidth.Value;
                    }
                    else
                    {
                        // Other units scale by the original ratio; with an 800×600 original, a
                        // width of 400 gives a height of 400 * 600 / 800 = 300.
                        if (!widthChanged)
                            floatTextBoxWidth.Value = floatTextBoxHeight.Value * orgWidth / orgHeight;
                        else
                            floatTextBoxHeight.Value = floatTextBoxWidth.Value * orgHeight / orgWidth;
                    }
                }

                if (cmbUnit.SelectedIndex == 1)
                {
                    // Percent of the original side: 50 on an 800 pixel wide original gives 400
                    // pixels.
                    newWidth = floatTextBoxWidth.Value * orgWidth / DEFAULT_PERCENTAGE;
                    newHeight = floatTextBoxHeight.Value * orgHeight / DEFAULT_PERCENTAGE;
                }
                else if (cmbUnit.SelectedIndex == 2)
                {
                    newWidth = PixelCmInch.ConvertSize(floatTextBoxWidth.Value, horizontalResolution,
                        SizeConversionType.InchToPixel);
                    newHeight = PixelCmInch.ConvertSize(floatTextBoxHeight.Value, verticalResolution,
                        SizeConversionType.InchToPixel);
                }
                else if (cmbUnit.SelectedIndex == 3)
                {
                    newWidth = PixelCmInch.ConvertSize(floatTextBoxWidth.Value, horizontalResolution,
                        SizeConversionType.CentimeterToPixel);
                    newHeight = PixelCmInch.ConvertSize(floatTextBoxHeight.Value, verticalResolution,
                        SizeConversionType.CentimeterToPixel);
                }
                else
                {
                    newWidth = floatTextBoxWidth.Value;
                    newHeight = floatTextBoxHeight.Value;
                }

                // False when called from SetParams, so loading a new original does not notify
                // listeners.
                if (raiseEvent)
                {
                    Utility.RaiseEvent(this, ValueChanged);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }

            updating = false;
        }

        /// <summary>
        /// Writes the stored pixel size into the chosen boxes in the current unit and sets both
        /// caps for that unit; setWidth and setHeight let a caller skip the box the user is typing
        /// in.
        /// </summary>
        private void SetSize(bool setWidth, bool setHeight)
        {
            if (updating)
                return;
            updating = true;

            try
            {
                if (cmbUnit.SelectedIndex == 1)
                {
                    if (setWidth)
                        floatTextBoxWidth.Value = newWidth * DEFAULT_PERCENTAGE / orgWidth;
                    if (setHeight)
                        floatTextBoxHeight.Value = newHeight * DEFAULT_PERCENTAGE / orgHeight;

                    // Caps are set on every call, not only when a value is written, so a unit
                    // change always brings the limits of the new unit.
                    floatTextBoxWidth.Max = MAX_W_PER;
                    floatTextBoxHeight.Max = MAX_H_PER;
                }
                else if (cmbUnit.SelectedIndex == 2)
                {
                    if (setWidth)
                        floatTextBoxWidth.Value = PixelCmInch.ConvertSize(newWidth, horizontalResolution, SizeConversionType.PixelToInch);
                    if (setHeight)
                        floatTextBoxHeight.Value = PixelCmInch.ConvertSize(newHeight, verticalResolution, SizeConversionType.PixelToInch);

                    floatTextBoxWidth.Max = MAX_W_INCH;
                    floatTextBoxHeight.Max = MAX_H_INCH;
                }
                else if (cmbUnit.SelectedIndex == 3)
                {
                    if (setWidth)
                        floatTextBoxWidth.Value = PixelCmInch.ConvertSize(newWidth, horizontalResolution, SizeConversionType.PixelToCentimeter);
                    if (setHeight)
                        floatTextBoxHeight.Value = PixelCmInch.ConvertSize(newHeight, verticalResolution, SizeConversionType.PixelToCentimeter);

                    floatTextBoxWidth.Max = MAX_W_CM;
                    floatTextBoxHeight.Max = MAX_H_CM;
                }
                else
                {
                    if (setWidth)
                        floatTextBoxWidth.Value = newWidth;
                    if (setHeight)
                        floatTextBoxHeight.Value = newHeight;

                    floatTextBoxWidth.Max = MAX_PIXELS;
                    floatTextBoxHeight.Max = MAX_PIXELS;
                }

                // The read-out always shows truncated pixels, whatever unit the boxes use.
                lblNewSize.Text = LP.Text(language, LanguageItem.NewSize) + ": " + ((int)newWidth) + " × " + ((int)newHeight) +
                    " " + LP.Text(language, LanguageItem.Pixels);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }

            updating = false;
        }

        # region Auto-generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PixelInchCmControl));
            this.pictureBox10 = new System.Windows.Forms.PictureBox();
            this.cmbUnit = new System.Windows.Forms.ComboBox();
            this.lblWidth = new System.Windows.Forms.Label();
            this.lblHeight = new System.Windows.Forms.Label();
            this.chkKeepAspectRatio = new System.Windows.Forms.CheckBox();
            this.lblNewSize = new System.Windows.Forms.Label();
            this.floatTextBoxWidth = new RenleZa.Controls.FloatTextBox();
            this.floatTextBoxHeight = new RenleZa.Controls.FloatTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox10
            // 
            this.pictureBox10.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox10.Image")));
            this.pictureBox10.Location = new System.Drawing.Point(168, 16);
            this.pictureBox10.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.pictureBox10.Name = "pictureBox10";
            this.pictureBox10.Size = new System.Drawing.Size(12, 50);
            this.pictureBox10.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox10.TabIndex = 138;
            this.pictureBox10.TabStop = false;
            // 
            // cmbUnit
            // 
            this.cmbUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUnit.Items.AddRange(new object[] {
            "Inch",
            "Centimeter",
            "Pixel"});
            this.cmbUnit.Location = new System.Drawing.Point(188, 29);
            this.cmbUnit.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cmbUnit.Name = "cmbUnit";
            this.cmbUnit.Size = new System.Drawing.Size(132, 28);
            this.cmbUnit.TabIndex = 135;
            this.cmbUnit.SelectedIndexChanged += new System.EventHandler(this.cmbUnit_SelectedIndexChanged);
            // 
            // lblWidth
            // 
            this.lblWidth.AutoSize = true;
            this.lblWidth.Location = new System.Drawing.Point(0, 8);
            this.lblWidth.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(49, 20);
            this.lblWidth.TabIndex = 132;
            this.lblWidth.Text = "Width";
            // 
            // lblHeight
            // 
            this.lblHeight.AutoSize = true;
            this.lblHeight.Location = new System.Drawing.Point(0, 48);
            this.lblHeight.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new System.Drawing.Size(54, 20);
            this.lblHeight.TabIndex = 133;
            this.lblHeight.Text = "Height";
            // 
            // chkKeepAspectRatio
            // 
            this.chkKeepAspectRatio.AutoSize = true;
            this.chkKeepAspectRatio.Checked = true;
            this.chkKeepAspectRatio.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkKeepAspectRatio.Location = new System.Drawing.Point(4, 80);
            this.chkKeepAspectRatio.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chkKeepAspectRatio.Name = "chkKeepAspectRatio";
            this.chkKeepAspectRatio.Size = new System.Drawing.Size(147, 24);
            this.chkKeepAspectRatio.TabIndex = 134;
            this.chkKeepAspectRatio.Text = "Keep aspect ratio";
            this.chkKeepAspectRatio.CheckedChanged += new System.EventHandler(this.chkKeepAspectRatio_CheckedChanged);
            // 
            // lblNewSize
            // 
            this.lblNewSize.AutoSize = true;
            this.lblNewSize.Location = new System.Drawing.Point(4, 112);
            this.lblNewSize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblNewSize.Name = "lblNewSize";
            this.lblNewSize.Size = new System.Drawing.Size(181, 20);
            this.lblNewSize.TabIndex = 140;
            this.lblNewSize.Text = "New Size: 800 x 600 Pixels";
            // 
            // floatTextBoxWidth
            // 
            this.floatTextBoxWidth.BackColor = System.Drawing.Color.Transparent;
            this.floatTextBoxWidth.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.floatTextBoxWidth.Location = new System.Drawing.Point(92, 4);
            this.floatTextBoxWidth.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.floatTextBoxWidth.Name = "floatTextBoxWidth";
            this.floatTextBoxWidth.Size = new System.Drawing.Size(75, 32);
            this.floatTextBoxWidth.TabIndex = 137;
            this.floatTextBoxWidth.Value = 0F;
            this.floatTextBoxWidth.ValueChanged += new System.EventHandler(this.floatTextBoxWidth_ValueChanged);
            // 
            // floatTextBoxHeight
            // 
            this.floatTextBoxHeight.BackColor = System.Drawing.Color.Transparent;
            this.floatTextBoxHeight.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.floatTextBoxHeight.Location = new System.Drawing.Point(92, 44);
            this.floatTextBoxHeight.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.floatTextBoxHeight.Name = "floatTextBoxHeight";
            this.floatTextBoxHeight.Size = new System.Drawing.Size(75, 32);
            this.floatTextBoxHeight.TabIndex = 136;
            this.floatTextBoxHeight.Value = 0F;
            this.floatTextBoxHeight.ValueChanged += new System.EventHandler(this.floatTextBoxHeight_ValueChanged);
            // 
            // PixelInchCmControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.lblNewSize);
            this.Controls.Add(this.pictureBox10);
            this.Controls.Add(this.floatTextBoxWidth);
            this.Controls.Add(this.floatTextBoxHeight);
            this.Controls.Add(this.cmbUnit);
            this.Controls.Add(this.lblWidth);
            this.Controls.Add(this.lblHeight);
            this.Controls.Add(this.chkKeepAspectRatio);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "PixelInchCmControl";
            this.Size = new System.Drawing.Size(326, 138);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox10;
        private FloatTextBox floatTextBoxWidth;
        private FloatTextBox floatTextBoxHeight;
        private System.Windows.Forms.ComboBox cmbUnit;
        private System.Windows.Forms.Label lblWidth;
        private System.Windows.Forms.Label lblHeight;
        private System.Windows.Forms.CheckBox chkKeepAspectRatio;
        private System.Windows.Forms.Label lblNewSize;

        # endregion
    }
}
