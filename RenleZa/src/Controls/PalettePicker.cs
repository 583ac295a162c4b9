/*
 * Shows one color, given as a packed 0x00BBGGRR integer, as a swatch with RGB, HSB and CMYK
 * figures, and collects picked colors into a palette strip of up to 20 entries. The color property
 * unpacks the integer through GetColor, then passes the result to the colorspace converters to
 * fill the labels. PaletteColor uses the same unpacking to write into the shared palette object,
 * and keeps its Count and the count label in step with the private counter. Until Init is called,
 * language stays -1 when the count label text is built.
 */
using System.Drawing;

namespace RenleZa.Controls
{
    /// <summary>
    /// picks a color up and shows it in RGB, HSB and CMYK values
    /// </summary>
    public class PalettePicker : System.Windows.Forms.UserControl
    {
        #region "local vars"
        /// <summary>
        /// Holds the last value given to the color property, in its packed integer form and not
        /// converted.
        /// </summary>
        private int cr = 0;
        private System.Windows.Forms.Label lblK;
        private System.Windows.Forms.Label lblY;
        private System.Windows.Forms.Label lblM;
        private System.Windows.Forms.Label lblC;
        private System.Windows.Forms.Label lblL;
        private System.Windows.Forms.Label lblS;
        private System.Windows.Forms.Label lblB;
        private System.Windows.Forms.Label lblG;
        private System.Windows.Forms.Label lblCMYK;
        private System.ComponentModel.Container components = null;
        private ColorPaletteLinear colorPaletteLinear;
        /// <summary>
        /// Sets the palette capacity: the counter in PaletteColor wraps back to 1 once it would
        /// pass this many colors.
        /// </summary>
        private const int MAX_COLORS = 20;
        #endregion

        #region "windows form designer generated code"

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// creates the control and attaches the palette to the palette strip.
        /// </summary>
        /// -----------------------------------------------------------------------------

        public PalettePicker() : base()
        {

            // this call is required by the windows form designer.
            InitializeComponent();
            //let the tab indexes follow the order of the controls in the controls lists
            SortTabIndex sortTabIndex1 = new SortTabIndex();
            // Sorting works on the controls that InitializeComponent has created and added, so it
            // has to come after that call.
            sortTabIndex1.Sort(this);
            // InitializeComponent sets Palette to null, so the palette is attached only
            // afterwards. Field initializers run before the constructor body, so myPalette already
            // exists here.
            colorPaletteLinear.Palette = myPalette;


        }
        /// <summary>
        /// Holds the single palette object shared by the strip, PaletteColor and Init. It starts
        /// with one white entry.
        /// </summary>
        ColorSpace.MyPalette myPalette = new ColorSpace.MyPalette(new System.Drawing.Color[] { System.Drawing.Color.White }, "Palette");
        /// -----------------------------------------------------------------------------
        /// <summary>
        /// loads the language and optionally resets the palette color count
        /// </summary>
        /// <param name="language"></param>
        /// <param name="reset"></param>
        /// -----------------------------------------------------------------------------
        public void Init(int language, bool reset = false)
        {
            this.language = language;
            // After a reset the next PaletteColor call writes slot 0 again, even when replace is
            // true, because count is 0.
            if (reset)
                count = 0;
            myPalette.Count = count;
            lblCount.Text = LP.Text(language, LanguageItem.Count) + ": " + count.ToString();
        }


        /// -----------------------------------------------------------------------------
        /// <summary>
        /// UserControl overrides dispose to clean up the component list.
        /// </summary>
        /// -----------------------------------------------------------------------------

        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on explicit disposal and not on a finalizer
            // pass.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblRGB = new System.Windows.Forms.Label();
            this.lblB = new System.Windows.Forms.Label();
            this.picColor = new System.Windows.Forms.PictureBox();
            this.lblG = new System.Windows.Forms.Label();
            this.lblCMYK = new System.Windows.Forms.Label();
            this.lblR = new System.Windows.Forms.Label();
            this.lblC = new System.Windows.Forms.Label();
            this.lblHSB = new System.Windows.Forms.Label();
            this.lblM = new System.Windows.Forms.Label();
            this.lblL = new System.Windows.Forms.Label();
            this.lblY = new System.Windows.Forms.Label();
            this.lblS = new System.Windows.Forms.Label();
            this.lblK = new System.Windows.Forms.Label();
            this.lblH = new System.Windows.Forms.Label();
            this.lblCount = new System.Windows.Forms.Label();
            this.colorPaletteLinear = new RenleZa.Controls.ColorPaletteLinear();
            ((System.ComponentModel.ISupportInitialize)(this.picColor)).BeginInit();
            this.SuspendLayout();
            // 
            // lblRGB
            // 
            this.lblRGB.AutoSize = true;
            this.lblRGB.Location = new System.Drawing.Point(88, 8);
            this.lblRGB.Name = "lblRGB";
            this.lblRGB.Size = new System.Drawing.Size(37, 20);
            this.lblRGB.TabIndex = 13;
            this.lblRGB.Text = "RGB";
            // 
            // lblB
            // 
            this.lblB.AutoSize = true;
            this.lblB.ForeColor = System.Drawing.Color.Navy;
            this.lblB.Location = new System.Drawing.Point(212, 8);
            this.lblB.Name = "lblB";
            this.lblB.Size = new System.Drawing.Size(33, 20);
            this.lblB.TabIndex = 17;
            this.lblB.Text = "255";
            // 
            // picColor
            // 
            this.picColor.BackColor = System.Drawing.Color.White;
            this.picColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picColor.Location = new System.Drawing.Point(4, 4);
            this.picColor.Name = "picColor";
            this.picColor.Size = new System.Drawing.Size(72, 72);
            this.picColor.TabIndex = 3;
            this.picColor.TabStop = false;
            // 
            // lblG
            // 
            this.lblG.AutoSize = true;
            this.lblG.ForeColor = System.Drawing.Color.Navy;
            this.lblG.Location = new System.Drawing.Point(172, 8);
            this.lblG.Name = "lblG";
            this.lblG.Size = new System.Drawing.Size(33, 20);
            this.lblG.TabIndex = 16;
            this.lblG.Text = "255";
            // 
            // lblCMYK
            // 
            this.lblCMYK.AutoSize = true;
            this.lblCMYK.Location = new System.Drawing.Point(80, 56);
            this.lblCMYK.Name = "lblCMYK";
            this.lblCMYK.Size = new System.Drawing.Size(48, 20);
            this.lblCMYK.TabIndex = 14;
            this.lblCMYK.Text = "CMYK";
            // 
            // lblR
            // 
            this.lblR.AutoSize = true;
            this.lblR.ForeColor = System.Drawing.Color.Navy;
            this.lblR.Location = new System.Drawing.Point(132, 8);
            this.lblR.Name = "lblR";
            this.lblR.Size = new System.Drawing.Size(33, 20);
            this.lblR.TabIndex = 4;
            this.lblR.Text = "255";
            // 
            // lblC
            // 
            this.lblC.AutoSize = true;
            this.lblC.ForeColor = System.Drawing.Color.Navy;
            this.lblC.Location = new System.Drawing.Point(132, 56);
            this.lblC.Name = "lblC";
            this.lblC.Size = new System.Drawing.Size(33, 20);
            this.lblC.TabIndex = 20;
            this.lblC.Text = "100";
            // 
            // lblHSB
            // 
            this.lblHSB.AutoSize = true;
            this.lblHSB.Location = new System.Drawing.Point(88, 32);
            this.lblHSB.Name = "lblHSB";
            this.lblHSB.Size = new System.Drawing.Size(37, 20);
            this.lblHSB.TabIndex = 12;
            this.lblHSB.Text = "HSB";
            // 
            // lblM
            // 
            this.lblM.AutoSize = true;
            this.lblM.ForeColor = System.Drawing.Color.Navy;
            this.lblM.Location = new System.Drawing.Point(172, 56);
            this.lblM.Name = "lblM";
            this.lblM.Size = new System.Drawing.Size(33, 20);
            this.lblM.TabIndex = 21;
            this.lblM.Text = "100";
            // 
            // lblL
            // 
            this.lblL.AutoSize = true;
            this.lblL.ForeColor = System.Drawing.Color.Navy;
            this.lblL.Location = new System.Drawing.Point(212, 32);
            this.lblL.Name = "lblL";
            this.lblL.Size = new System.Drawing.Size(33, 20);
            this.lblL.TabIndex = 19;
            this.lblL.Text = "100";
            // 
            // lblY
            // 
            this.lblY.AutoSize = true;
            this.lblY.ForeColor = System.Drawing.Color.Navy;
            this.lblY.Location = new System.Drawing.Point(212, 56);
            this.lblY.Name = "lblY";
            this.lblY.Size = new System.Drawing.Size(33, 20);
            this.lblY.TabIndex = 22;
            this.lblY.Text = "100";
            // 
            // lblS
            // 
            this.lblS.AutoSize = true;
            this.lblS.ForeColor = System.Drawing.Color.Navy;
            this.lblS.Location = new System.Drawing.Point(172, 32);
            this.lblS.Name = "lblS";
            this.lblS.Size = new System.Drawing.Size(33, 20);
            this.lblS.TabIndex = 18;
            this.lblS.Text = "100";
            // 
            // lblK
            // 
            this.lblK.AutoSize = true;
            this.lblK.ForeColor = System.Drawing.Color.Navy;
            this.lblK.Location = new System.Drawing.Point(252, 56);
            this.lblK.Name = "lblK";
            this.lblK.Size = new System.Drawing.Size(33, 20);
            this.lblK.TabIndex = 23;
            this.lblK.Text = "100";
            // 
            // lblH
            // 
            this.lblH.AutoSize = true;
            this.lblH.ForeColor = System.Drawing.Color.Navy;
            this.lblH.Location = new System.Drawing.Point(132, 32);
            this.lblH.Name = "lblH";
            this.lblH.Size = new System.Drawing.Size(33, 20);
            this.lblH.TabIndex = 7;
            this.lblH.Text = "100";
            // 
            // lblCount
            // 
            this.lblCount.AutoSize = true;
            this.lblCount.Location = new System.Drawing.Point(4, 120);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(51, 20);
            this.lblCount.TabIndex = 188;
            this.lblCount.Text = "Count:";
            // 
            // colorPaletteLinear
            // 
            this.colorPaletteLinear.Cursor = System.Windows.Forms.Cursors.Default;
            this.colorPaletteLinear.Location = new System.Drawing.Point(4, 84);
            this.colorPaletteLinear.Name = "colorPaletteLinear";
            this.colorPaletteLinear.Palette = null;
            this.colorPaletteLinear.Size = new System.Drawing.Size(280, 32);
            this.colorPaletteLinear.TabIndex = 187;
            this.colorPaletteLinear.Text = "colorPaletteLinear1";
            // 
            // PalettePicker
            // 
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lblCount);
            this.Controls.Add(this.colorPaletteLinear);
            this.Controls.Add(this.picColor);
            this.Controls.Add(this.lblH);
            this.Controls.Add(this.lblK);
            this.Controls.Add(this.lblS);
            this.Controls.Add(this.lblY);
            this.Controls.Add(this.lblL);
            this.Controls.Add(this.lblRGB);
            this.Controls.Add(this.lblM);
            this.Controls.Add(this.lblB);
            this.Controls.Add(this.lblHSB);
            this.Controls.Add(this.lblC);
            this.Controls.Add(this.lblG);
            this.Controls.Add(this.lblR);
            this.Controls.Add(this.lblCMYK);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "PalettePicker";
            this.Size = new System.Drawing.Size(292, 148);
            this.Load += new System.EventHandler(this.PalettePicker_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picColor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label lblR;
        private System.Windows.Forms.Label lblHSB;
        private System.Windows.Forms.Label lblRGB;
        private System.Windows.Forms.Label lblH;
        private System.Windows.Forms.PictureBox picColor;

        public int Language
        {
            set
            {
            }
        }

        public System.Drawing.Color[] Colors
        {
            get
            {
                return myPalette.AllColors;
            }
        }


        /// -----------------------------------------------------------------------------
        /// <summary>
        /// adds the color to the palette, or replaces the last palette color
        /// </summary>
        /// <param name="color"></param>
        /// <param name="replace"></param>
        /// -----------------------------------------------------------------------------
        public void PaletteColor(int color, bool replace)
        {
            // A color is appended unless replace is asked for and there is something to replace.
            // With count 5 and replace true, slot 4 is overwritten. With count 20 and replace
            // false, count goes to 21, wraps to 1, and slot 0 is overwritten.
            if (!replace || count == 0)
            {
                count++;
                if (count == MAX_COLORS + 1)
                {
                    count = 1;
                }
            }
            // The slot index is count - 1, so the first color lands at 0 and the twentieth at 19.
            myPalette.SetColor(count - 1, GetColor(color));
            // After a wrap this drops the visible palette length back to 1, even though later
            // slots still hold earlier colors.
            myPalette.Count = count;
            lblCount.Text = LP.Text(language, LanguageItem.Count) + ": " + count.ToString();
            colorPaletteLinear.Refresh();
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// sets the current color, and converts it to the other colorspaces to 
        /// update the display
        /// </summary>
        /// -----------------------------------------------------------------------------
        public int color
        {
            get { return cr; }
            set
            {
                // The raw integer is stored before conversion, so the getter returns exactly what
                // was set.
                cr = value;
                System.Drawing.Color color = GetColor(cr);
                picColor.BackColor = color;

                #region "rgb"
                lblR.Text = color.R.ToString();
                lblG.Text = color.G.ToString();
                lblB.Text = color.B.ToString();
                #endregion
                #region "hsb"

                ColorSpace.HSB c5 = ColorSpace.ColorSpaceConverter.RGB2HSB(color);
                // Hue is scaled by 360 and the other two values by 100. Math.Round rounds halves
                // to even by default, so 12.5 shows as 12. A hue of 0.5 shows as 180.
                lblH.Text = System.Math.Round(c5.H * 360d).ToString();
                lblS.Text = System.Math.Round(c5.S * 100d).ToString();
                lblL.Text = System.Math.Round(c5.B * 100d).ToString();
                #endregion
                #region "cmyk"

                ColorSpace.CMYK c3 = ColorSpace.ColorSpaceConverter.RGB2CMYK(color);
                // Each CMYK component is scaled by 100 and rounded the same way, giving whole
                // percentages.
                lblC.Text = System.Math.Round(c3.C * 100d).ToString();
                lblM.Text = System.Math.Round(c3.M * 100d).ToString();
                lblY.Text = System.Math.Round(c3.Y * 100d).ToString();
                lblK.Text = System.Math.Round(c3.K * 100d).ToString();
                #endregion
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// converts a win32 color value (0x00BBGGRR) to a GDI+ color struct
        /// </summary>
        /// <remarks>
        /// alpha is 255, making it suitable for comparing 
        /// </remarks>
        /// -----------------------------------------------------------------------------
        private System.Drawing.Color GetColor(int cr)
        {
            try
            {
                // The low byte is red, the next byte green and the third blue, and the top byte is
                // ignored. For example, 0x0000FF80 gives R 128, G 255, B 0, with alpha 255.
                return System.Drawing.Color.FromArgb(cr & 0xFF, (cr & 0xFF00) >> 8, (cr & 0xFF0000) >> 16);
            }
            catch
            {
            }
            // Black is returned only if the conversion above throws.
            return System.Drawing.Color.Black;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// sets the background color and the fixed size of the component
        /// </summary>
        /// -----------------------------------------------------------------------------
        private void PalettePicker_Load(object sender, System.EventArgs e)
        {
            this.BackColor = System.Drawing.SystemColors.Control;
            // Resizing here overrides any size the parent set before the control loaded.
            this.Size = new System.Drawing.Size(292, 148);
        }
        private System.Windows.Forms.Label lblCount;
        private int count;
        /// <summary>
        /// Stays at -1 until Init stores a language.
        /// </summary>
        private int language = -1;
    }
}
