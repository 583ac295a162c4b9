using AdobeColorPicker;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenleZa.Controls
{
    /// <summary>
    /// A colour swatch and an eyedropper. Clicking the swatch opens the colour dialog; the
    /// eyedropper captures the mouse and takes the colour of the screen pixel clicked next.
    /// </summary>
    public class ColorAndPicker : UserControl
    {
        private ButtonColor swatch = new ButtonColor();
        private ButtonPick pick = new ButtonPick();
        private StaticVariables staticVariables;
        private ColorPickerForm colorPickerForm;
        private bool picking;

        public event EventHandler ColorChanged;

        public ColorAndPicker()
        {
            swatch.Location = new Point(2, 2);
            swatch.BackColor = Color.White;
            pick.Location = new Point(36, 2);
            swatch.Click += swatch_Click;
            pick.Click += pick_Click;
            Controls.Add(swatch);
            Controls.Add(pick);
        }

        public void Init(StaticVariables staticVariables)
        {
            this.staticVariables = staticVariables;
        }

        /// <summary>Setting the colour raises ColorChanged.</summary>
        public Color Color
        {
            get { return swatch.BackColor; }
            set
            {
                swatch.BackColor = value;
                ColorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void swatch_Click(object sender, EventArgs e)
        {
            if (colorPickerForm == null)
                colorPickerForm = new ColorPickerForm(Color, staticVariables);
            else
                colorPickerForm.Init(staticVariables, Color);
            if (colorPickerForm.ShowDialog(this) == DialogResult.OK)
                Color = colorPickerForm.PrimaryColor;
        }

        private void pick_Click(object sender, EventArgs e)
        {
            picking = Capture = true;
            Cursor = Settings.CURSOR_COLORPICKER;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!picking)
                return;
            picking = Capture = false;
            Cursor = Cursors.Default;
            if (e.Button != MouseButtons.Left)
                return;
            using (Bitmap bm = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(bm))
                    g.CopyFromScreen(PointToScreen(e.Location), Point.Empty, new Size(1, 1));
                Color = bm.GetPixel(0, 0);
            }
        }
    }
}
