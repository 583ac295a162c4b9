/*
 * Keeps the chosen colour in two linked forms: the three numeric boxes, which PrimaryColor reads,
 * and the hue, sat and bri fields, which place the markers and drive the painting. A click or drag
 * on the field or hue strip changes the HSB fields and converts them with FromHsb. Typing in a box
 * or the hex text recomputes the HSB fields from RGB instead. Each path ends in ShowColor, which
 * writes the other controls while the updating flag keeps their change handlers quiet, then
 * repaints all three panels.
 */
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace AdobeColorPicker
{
    /// <summary>
    /// Modal colour dialog: a saturation/brightness field for the current hue, a hue strip, the
    /// new and the old colour, RGB values and a hex code. PrimaryColor is the chosen colour.
    /// </summary>
    public class ColorPickerForm : Form
    {
        /// <summary>
        /// Pixel size of the square field and the height of the hue strip; positions across them
        /// map onto the full saturation, brightness or hue range.
        /// </summary>
        private const int FIELD = 256;
        private Panel field = new Panel(), hueBar = new Panel(), swatch = new Panel();
        private NumericUpDown[] rgb = new NumericUpDown[3];
        private TextBox txtHex = new TextBox();
        private Button btnOK = new Button(), btnCancel = new Button();
        /// <summary>
        /// Hue in degrees [0, 360), saturation and brightness in [0, 1]; kept apart from the boxes
        /// so dragging to black or grey keeps the hue and saturation that the RGB values would
        /// lose.
        /// </summary>
        private float hue, sat, bri;
        private Color oldColor;
        /// <summary>
        /// True while code writes the controls, so the change handlers those writes raise return at
        /// once instead of feeding back.
        /// </summary>
        private bool updating;

        public ColorPickerForm(Color color, StaticVariables staticVariables)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(FIELD + 200, FIELD + 20);
            field.SetBounds(10, 10, FIELD, FIELD);
            hueBar.SetBounds(FIELD + 20, 10, 24, FIELD);
            swatch.SetBounds(FIELD + 56, 10, 130, 60);
            Controls.AddRange(new Control[] { field, hueBar, swatch });
            string[] names = { "R", "G", "B" };
            for (int i = 0; i < 3; i++)
            {
                Controls.Add(new Label { Text = names[i], Bounds = new Rectangle(FIELD + 56, 84 + 30 * i, 20, 24) });
                rgb[i] = new NumericUpDown { Maximum = 255, Bounds = new Rectangle(FIELD + 80, 82 + 30 * i, 70, 24) };
                rgb[i].ValueChanged += rgb_ValueChanged;
                Controls.Add(rgb[i]);
            }
            Controls.Add(new Label { Text = "#", Bounds = new Rectangle(FIELD + 56, 176, 20, 24) });
            txtHex.Bounds = new Rectangle(FIELD + 80, 174, 70, 24);
            txtHex.TextChanged += txtHex_TextChanged;
            btnOK.Bounds = new Rectangle(FIELD + 56, FIELD - 50, 130, 28);
            btnCancel.Bounds = new Rectangle(FIELD + 56, FIELD - 16, 130, 28);
            btnOK.DialogResult = DialogResult.OK;
            btnCancel.DialogResult = DialogResult.Cancel;
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { txtHex, btnOK, btnCancel });
            field.Paint += field_Paint;
            hueBar.Paint += hueBar_Paint;
            swatch.Paint += swatch_Paint;
            field.MouseDown += field_Mouse;
            field.MouseMove += field_Mouse;
            hueBar.MouseDown += hueBar_Mouse;
            hueBar.MouseMove += hueBar_Mouse;
            Init(staticVariables, color);
        }

        public void Init(StaticVariables staticVariables)
        {
            int language = staticVariables == null ? 0 : staticVariables.language;
            Text = LP.Text(language, LanguageItem.Color);
            btnCancel.Text = LP.Text(language, LanguageItem.Cancel);
            btnOK.Text = "OK";
        }

        public void Init(StaticVariables staticVariables, Color color)
        {
            Init(staticVariables);
            PrimaryColor = color;
        }

        /// <summary>Setting it also makes it the old colour shown for comparison.</summary>
        public Color PrimaryColor
        {
            // The boxes hold the stored colour; the result is always opaque.
            get { return Color.FromArgb((int)rgb[0].Value, (int)rgb[1].Value, (int)rgb[2].Value); }
            set
            {
                oldColor = value;
                hue = value.GetHue();
                int max = Math.Max(value.R, Math.Max(value.G, value.B)), min = Math.Min(value.R, Math.Min(value.G, value.B));
                // HSB saturation; black (max 0) gets 0 instead of a division by zero. For (255,
                // 128, 0): max 255, min 0, sat 1, bri 1, and GetHue gives about 30.
                sat = max == 0 ? 0 : (max - min) / (float)max;
                bri = max / 255f;
                ShowColor(value, null);
            }
        }

        /// <summary>HSB (hue 0-360, saturation and brightness 0-1) to RGB.</summary>
        private static Color FromHsb(float h, float s, float b)
        {
            // c is the chroma, x the middle component for the hue's sector, m the amount added to
            // all three. For h 30, s 1, b 1: c 1, x 0.5, m 0, giving (255, 128, 0).
            float c = b * s, x = c * (1 - Math.Abs(h / 60 % 2 - 1)), m = b - c;
            float[] v = h < 60 ? new[] { c, x, 0 } : h < 120 ? new[] { x, c, 0 } : h < 180 ? new[] { 0, c, x } :
                h < 240 ? new[] { 0, x, c } : h < 300 ? new[] { x, 0, c } : new[] { c, 0, x };
            return Color.FromArgb((int)Math.Round((v[0] + m) * 255), (int)Math.Round((v[1] + m) * 255), (int)Math.Round((v[2] + m) * 255));
        }

        // Writes the colour to the controls except the one being edited.
        private void ShowColor(Color color, Control source)
        {
            // Each Value or Text write raises its change event; the flag makes those handlers
            // return.
            updating = true;
            if (source != rgb[0])
            {
                rgb[0].Value = color.R; rgb[1].Value = color.G; rgb[2].Value = color.B;
            }
            if (source != txtHex)
                txtHex.Text = string.Format("{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
            updating = false;
            field.Invalidate(); hueBar.Invalidate(); swatch.Invalidate();
        }

        private void rgb_ValueChanged(object sender, EventArgs e)
        {
            if (updating) return;
            Color c = PrimaryColor;
            hue = c.GetHue();
            int max = Math.Max(c.R, Math.Max(c.G, c.B)), min = Math.Min(c.R, Math.Min(c.G, c.B));
            sat = max == 0 ? 0 : (max - min) / (float)max;
            bri = max / 255f;
            // Every box passes rgb[0], since ShowColor compares only with that one; a null sender
            // means the hex handler called, so the text being typed is left untouched.
            ShowColor(c, sender == null ? (Control)txtHex : rgb[0]);
        }

        private void txtHex_TextChanged(object sender, EventArgs e)
        {
            int value;
            // Only a full six-digit code is taken, so partial typing is ignored.
            if (updating || txtHex.Text.Length != 6 || !int.TryParse(txtHex.Text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value)) return;
            Color c = Color.FromArgb(value >> 16, (value >> 8) & 0xFF, value & 0xFF);
            updating = true;
            // Written under the flag so the three box changes do not each recompute; the call
            // below does it once.
            rgb[0].Value = c.R; rgb[1].Value = c.G; rgb[2].Value = c.B;
            updating = false;
            rgb_ValueChanged(null, EventArgs.Empty);
        }

        private void field_Mouse(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            // Clamped so a drag past an edge pins to 0 or 1; X 128 gives sat about 0.5, and Y 0
            // gives bri 1, so the top is brightest.
            sat = Math.Max(0, Math.Min(1, e.X / (float)(FIELD - 1)));
            bri = 1 - Math.Max(0, Math.Min(1, e.Y / (float)(FIELD - 1)));
            ShowColor(FromHsb(hue, sat, bri), null);
        }

        private void hueBar_Mouse(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            // Hue grows downward: Y 128 gives 180. The clamp holds it below 360 when dragging
            // beyond the strip.
            hue = Math.Max(0, Math.Min(359.9f, 360f * e.Y / FIELD));
            ShowColor(FromHsb(hue, sat, bri), null);
        }

        private void field_Paint(object sender, PaintEventArgs e)
        {
            Rectangle r = field.ClientRectangle;
            // Three layers: the pure hue, white fading out to the right, and black fading in
            // towards the bottom, so the top right is the pure hue and the bottom edge black.
            using (SolidBrush b = new SolidBrush(FromHsb(hue, 1, 1)))
                e.Graphics.FillRectangle(b, r);
            using (LinearGradientBrush white = new LinearGradientBrush(r, Color.White, Color.FromArgb(0, Color.White), 0f))
                e.Graphics.FillRectangle(white, r);
            using (LinearGradientBrush black = new LinearGradientBrush(r, Color.FromArgb(0, Color.Black), Color.Black, 90f))
                e.Graphics.FillRectangle(black, r);
            int x = (int)(sat * (FIELD - 1)), y = (int)((1 - bri) * (FIELD - 1));
            // Black marker on the bright upper half, white on the dark lower half.
            e.Graphics.DrawEllipse(bri > 0.5f ? Pens.Black : Pens.White, x - 5, y - 5, 10, 10);
        }

        private void hueBar_Paint(object sender, PaintEventArgs e)
        {
            Rectangle r = hueBar.ClientRectangle;
            using (LinearGradientBrush b = new LinearGradientBrush(r, Color.Red, Color.Red, 90f))
            {
                // Seven stops from hue 0 to 360 in steps of 60; the modulo makes the last stop red
                // again. They replace the two colours given to the brush.
                ColorBlend blend = new ColorBlend(7);
                for (int i = 0; i < 7; i++)
                {
                    blend.Colors[i] = FromHsb(i * 60 % 360, 1, 1);
                    blend.Positions[i] = i / 6f;
                }
                b.InterpolationColors = blend;
                e.Graphics.FillRectangle(b, r);
            }
            // Same Y scale as hueBar_Mouse; the marker is 5 pixels tall around it.
            int y = (int)(hue / 360 * FIELD);
            e.Graphics.DrawRectangle(Pens.Black, 0, y - 2, r.Width - 1, 4);
        }

        private void swatch_Paint(object sender, PaintEventArgs e)
        {
            // Upper half the new colour, lower half the one last set through PrimaryColor.
            int h = swatch.Height / 2;
            using (SolidBrush b = new SolidBrush(PrimaryColor))
                e.Graphics.FillRectangle(b, 0, 0, swatch.Width, h);
            using (SolidBrush b = new SolidBrush(oldColor))
                e.Graphics.FillRectangle(b, 0, h, swatch.Width, swatch.Height - h);
        }
    }
}
