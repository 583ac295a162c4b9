using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenleZa.Controls
{
    /// <summary>
    /// Picks the brush mask an effect is painted through: index 0 is no brush, index i is mask
    /// i - 1 of Settings.GetMaskFile, shown as a thumbnail. Invert swaps the masked parts.
    /// </summary>
    public class BrushControl : UserControl
    {
        private static int maskCount = -1;
        private ComboBox cmbBrush = new ComboBox();
        private PictureBox picMask = new PictureBox();
        private CheckBox chkInvert = new CheckBox();
        private int language = -1;

        public event EventHandler ValuesChanged;

        /// <summary>The number of brush masks, counted once.</summary>
        public static int MaskCount
        {
            get
            {
                if (maskCount < 0)
                    for (maskCount = 0; maskCount < 100; maskCount++)
                        using (Bitmap bm = Settings.GetMaskFile(maskCount))
                            if (bm == null)
                                break;
                return maskCount;
            }
        }

        public BrushControl()
        {
            cmbBrush.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbBrush.Dock = DockStyle.Top;
            picMask.Dock = DockStyle.Fill;
            picMask.SizeMode = PictureBoxSizeMode.Zoom;
            chkInvert.Dock = DockStyle.Bottom;
            Controls.Add(picMask);
            Controls.Add(chkInvert);
            Controls.Add(cmbBrush);
            Language = 0;
            cmbBrush.SelectedIndexChanged += (s, e) => { ShowMask(); ValuesChanged?.Invoke(this, EventArgs.Empty); };
            chkInvert.CheckedChanged += (s, e) => ValuesChanged?.Invoke(this, EventArgs.Empty);
        }

        public int Language
        {
            set
            {
                if (value == language)
                    return;
                language = value;
                int index = Math.Max(0, cmbBrush.SelectedIndex);
                cmbBrush.Items.Clear();
                cmbBrush.Items.Add(LP.Text(language, LanguageItem.None));
                for (int i = 1; i <= MaskCount; i++)
                    cmbBrush.Items.Add(LP.Text(language, LanguageItem.Brushes) + " " + i);
                cmbBrush.SelectedIndex = Math.Min(index, maskCount);
                chkInvert.Text = LP.Text(language, LanguageItem.Invert);
            }
        }

        public int SelectedIndex
        {
            get { return cmbBrush.SelectedIndex; }
            set { cmbBrush.SelectedIndex = Math.Max(0, Math.Min(value, maskCount)); }
        }

        public bool Invert
        {
            get { return chkInvert.Checked; }
            set { chkInvert.Checked = value; }
        }

        private void ShowMask()
        {
            Image old = picMask.Image;
            picMask.Image = cmbBrush.SelectedIndex > 0 ? Settings.GetMaskFile(cmbBrush.SelectedIndex - 1) : null;
            if (old != null)
                old.Dispose();
            chkInvert.Enabled = cmbBrush.SelectedIndex > 0;
        }
    }
}
