/*
 * Shows the clip-art fonts kept by ClipArtIO as a list of family names and edits that store
 * through ClipArtIO. The constructor only lays out and wires controls. Init must run before each
 * showing, to set the texts in staticVariables.language, clear Reload and fill the list. Every
 * edit goes through Change, which runs the ClipArtIO call, sets Reload and rebuilds the list from
 * GetFonts. Deleting, moving and recolouring name the font by its selected text.
 */
using AdobeColorPicker;
using RenleZa.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace RenleZa
{
    /// <summary>
    /// Organises the clip-art fonts that ClipArtIO keeps in Clipart.xml: add a font with a
    /// display colour, delete, move up or down, change the colour, or restore the shipped list.
    /// Reload tells the caller that the list changed.
    /// </summary>
    public class FormOrganizeClipArt : Form
    {
        private StaticVariables staticVariables;
        private ClipArtIO clipArtIO;
        private ListBox listFonts = new ListBox();
        private Button btnAdd = new Button(), btnColor = new Button(), btnRestore = new Button(), btnClose = new Button();
        private ButtonMoveUp btnMoveUp = new ButtonMoveUp();
        private ButtonMoveDown btnMoveDown = new ButtonMoveDown();
        private ButtonDelete btnDelete = new ButtonDelete();
        private ColorPickerForm colorPickerForm;

        /// <summary>
        /// Set by any edit and left set until Init runs again, so the caller can read it after the
        /// dialog closes.
        /// </summary>
        public bool Reload;

        public FormOrganizeClipArt(StaticVariables staticVariables, HelpDelegate helpDelegate)
        {
            this.staticVariables = staticVariables;
            clipArtIO = new ClipArtIO(staticVariables);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 330);
            listFonts.Bounds = new Rectangle(12, 12, 260, 306);
            btnMoveUp.Location = new Point(284, 12);
            btnMoveDown.Location = new Point(318, 12);
            btnDelete.Location = new Point(352, 12);
            Button[] buttons = { btnAdd, btnColor, btnRestore, btnClose };
            for (int i = 0; i < buttons.Length; i++)
                buttons[i].Bounds = new Rectangle(284, 52 + 36 * i, 124, 28);
            btnClose.Top = 290;
            btnClose.DialogResult = DialogResult.OK;
            // Close and Escape both end the dialog with OK.
            CancelButton = btnClose;
            Controls.AddRange(new Control[] { listFonts, btnMoveUp, btnMoveDown, btnDelete, btnAdd, btnColor, btnRestore, btnClose });
            btnAdd.Click += btnAdd_Click;
            btnColor.Click += btnColor_Click;
            btnDelete.Click += (s, e) => Change(() => clipArtIO.Remove(SelectedFont));
            btnMoveUp.Click += (s, e) => Move(true);
            btnMoveDown.Click += (s, e) => Move(false);
            btnRestore.Click += (s, e) => Change(() => clipArtIO.Restore());
            HelpRequested += (s, e) => helpDelegate?.Invoke(EffectType.AddClipArt);
        }

        public void Init()
        {
            int language = staticVariables.language;
            Text = LP.Text(language, LanguageItem.ClipArt);
            btnAdd.Text = LP.Text(language, LanguageItem.Add);
            btnColor.Text = LP.Text(language, LanguageItem.Color);
            btnRestore.Text = LP.Text(language, LanguageItem.Restore);
            btnClose.Text = LP.Text(language, LanguageItem.Close);
            Reload = false;
            LoadFonts();
        }

        private string SelectedFont
        {
            // Empty string when nothing is selected, and ClipArtIO calls receive that as the name.
            get { return listFonts.SelectedIndex < 0 ? "" : (string)listFonts.SelectedItem; }
        }

        private void LoadFonts()
        {
            listFonts.Items.Clear();
            XmlNodeList fonts = clipArtIO.GetFonts();
            if (fonts == null)
                return;
            foreach (XmlNode font in fonts)
                if (font["FontFamily"] != null)
                    listFonts.Items.Add(font["FontFamily"].InnerText);
        }

        private void Change(Action action)
        {
            action();
            Reload = true;
            LoadFonts();
        }

        private void Move(bool up)
        {
            // The index is read before Change, because LoadFonts clears the items and with them
            // the selection. Only a move that ClipArtIO reports as done reselects the item at its
            // new place, so moving index 3 up selects 2.
            int index = listFonts.SelectedIndex;
            if (index >= 0 && clipArtIO.Move(SelectedFont, up))
            {
                // The move is already stored, so an empty action just sets Reload and reloads the
                // list.
                Change(() => { });
                listFonts.SelectedIndex = index + (up ? -1 : 1);
            }
        }

        private bool PickColor(ref Color color)
        {
            // One picker is kept for the form's life and re-initialised with the current colour on
            // later calls.
            if (colorPickerForm == null)
                colorPickerForm = new ColorPickerForm(color, staticVariables);
            else
                colorPickerForm.Init(staticVariables, color);
            if (colorPickerForm.ShowDialog(this) != DialogResult.OK)
                return false;
            // The colour is replaced only on OK. On cancel it stays as passed, and false tells the
            // caller to change nothing.
            color = colorPickerForm.PrimaryColor;
            return true;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            using (FontDialog fontDialog = new FontDialog())
            {
                Color color = Color.Black;
                // A font is added only when both the font dialog and the colour picker end with
                // OK. The picker starts at black.
                if (fontDialog.ShowDialog(this) == DialogResult.OK && PickColor(ref color))
                    Change(() => clipArtIO.Save(fontDialog.Font, color, null, null));
            }
        }

        private void btnColor_Click(object sender, EventArgs e)
        {
            if (listFonts.SelectedIndex < 0)
                return;
            Color color = Color.Black;
            XmlNode font = clipArtIO.GetFonts()[listFonts.SelectedIndex];
            // XML.SetColor works on the selected node's DisplayColor with color passed by
            // reference, and the result is the picker's starting colour.
            XML.SetColor(false, font.OwnerDocument, font, "DisplayColor", ref color, Color.Black);
            if (PickColor(ref color))
                Change(() => clipArtIO.ReplaceColor(SelectedFont, color));
        }
    }
}
