using RenleZa.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace RenleZa
{
    /// <summary>
    /// Binds the parameters to the controls of the preview forms. Init* shows the control of a
    /// slot (1-based) with the parameter's name, range and value, or hides it when the slot is
    /// empty or hidden; Set* stores a control's new value and refreshes the preview, except while
    /// the form is updating its controls.
    /// </summary>
    public partial class FilterInfo
    {
        private static bool Shown(FilterParameter p, params Control[] controls)
        {
            bool visible = p != null && !p.Hide;
            foreach (Control c in controls)
                c.Visible = visible;
            return visible;
        }

        public void InitIntParameter(int slot, int language, MyTrackbar trackBar)
        {
            IntParameter p = intPar[slot - 1];
            if (!Shown(p, trackBar))
                return;
            trackBar.Minimum = p.Minimum;
            trackBar.Maximum = p.Maximum;
            trackBar.Value = p.Value;
            trackBar.IsGradient = p.IsGradient;
            trackBar.GradientColor1 = p.GradientColor1;
            trackBar.GradientColor2 = p.GradientColor2;
            trackBar.Init(language, p.Name, p.Unit);
        }

        public void InitBoolParameter(int slot, int language, CheckBox checkBox)
        {
            BoolParameter p = boolPar[slot - 1];
            if (!Shown(p, checkBox))
                return;
            checkBox.Text = p.GetName(language);
            checkBox.Checked = p.Value;
        }

        public void InitColorParameter(int slot, int language, Label label, Button button, ButtonPick buttonPick)
        {
            ColorParameter p = colorPar[slot - 1];
            if (!Shown(p, label, button, buttonPick))
                return;
            label.Text = p.GetName(language);
            button.BackColor = p.Value;
        }

        /// <summary>The combo box lists the items, effect names or strings, or else the numbers of the range.</summary>
        public void InitListParameter(int slot, int language, Label label, ComboBox comboBox)
        {
            ListParameter p = listPar[slot - 1];
            if (!Shown(p, label, comboBox))
                return;
            label.Text = p.GetName(language);
            comboBox.Items.Clear();
            for (int i = p.Minimum; i < p.Maximum; i++)
                comboBox.Items.Add(p.Items != null ? LP.Text(language, p.Items[i]) : p.Types != null ? LP.Name(language, p.Types[i])
                    : p.StringItems != null ? p.StringItems[i] : i + p.Unit);
            comboBox.SelectedIndex = p.Value - p.Minimum;
        }

        public void InitStringParameter(int language, TextBox textBox, ButtonFont buttonFont)
        {
            StringParameter p = stringPar[0];
            if (Shown(p, textBox, buttonFont))
                textBox.Text = p.Value;
        }

        /// <summary>The brush control is shown only when there are brush masks to pick from.</summary>
        public void InitBrushControl(BrushControl brushControl)
        {
            brushControl.Visible = BrushControl.MaskCount > 0;
        }

        /// <summary>
        /// The "OK + Export as layers" button is shown for effects that export layers, except in
        /// a collage; the visible buttons are centred in the panel.
        /// </summary>
        public void InitExportButton(Panel panel, Button okButton, Button cancelButton, Button exportButton, int language, bool isCollage)
        {
            exportButton.Visible = ExportAsLayers && !isCollage;
            exportButton.Text = okButton.Text + " + " + LP.Text(language, LanguageItem.ExportAsLayers);
            Button[] buttons = exportButton.Visible ? new[] { okButton, exportButton, cancelButton } : new[] { okButton, cancelButton };
            int x = panel.Width;
            foreach (Button b in buttons)
                x -= b.Width + 4;
            x = (x + 4) / 2;
            foreach (Button b in buttons)
            {
                b.Left = x;
                x += b.Width + 4;
            }
        }

        /// <summary>
        /// While the slider is dragged the preview follows without history; on release the
        /// result is added to the history.
        /// </summary>
        public void SetIntParameter(Form form, Preview preview, bool updating, int slot, int value, bool sliding)
        {
            if (updating)
                return;
            intPar[slot - 1].Value = value;
            Refresh(form, preview, !sliding);
        }

        public void SetBoolParameter(Form form, Preview preview, bool updating, int slot, bool value)
        {
            if (updating)
                return;
            boolPar[slot - 1].Value = value;
            Refresh(form, preview, true);
        }

        public void SetColorParameter(Form form, Preview preview, bool updating, int slot, Color value)
        {
            if (updating)
                return;
            colorPar[slot - 1].Value = value;
            Refresh(form, preview, true);
        }

        /// <summary>index is the combo box index, counted from the list's Minimum.</summary>
        public void SetListParameter(Form form, Preview preview, bool updating, int slot, int index)
        {
            if (updating || index < 0)
                return;
            listPar[slot - 1].Value = listPar[slot - 1].Minimum + index;
            Refresh(form, preview, true);
        }

        public void SetStringParameter(Form form, Preview preview, bool updating, int slot, string value)
        {
            if (updating)
                return;
            stringPar[slot - 1].Value = value;
            Refresh(form, preview, true);
        }

        /// <summary>Picks the font of the text parameter in the font dialog.</summary>
        public void SetFont(Form form, Preview preview)
        {
            using (FontDialog fontDialog = new FontDialog())
            {
                fontDialog.Font = new Font(familyName, emSize, fontStyle);
                if (fontDialog.ShowDialog(form) != DialogResult.OK)
                    return;
                familyName = fontDialog.Font.FontFamily.Name;
                emSize = fontDialog.Font.Size;
                fontStyle = fontDialog.Font.Style;
            }
            Refresh(form, preview, true);
        }

        private static void Refresh(Form form, Preview preview, bool addToHistory)
        {
            form.Cursor = Cursors.WaitCursor;
            preview.RefreshFilter(addToHistory, addToHistory);
            form.Cursor = Cursors.Default;
        }
    }
}
