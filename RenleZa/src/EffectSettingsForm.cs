using System.Drawing;
using System.Windows.Forms;

namespace RenleZa
{
    /// <summary>
    /// The one-time note about effect settings, with a check box to stop showing it.
    /// </summary>
    public class EffectSettingsForm : Form
    {
        private CheckBox chkDoNotShow = new CheckBox();

        public EffectSettingsForm(int language)
        {
            Text = LP.Text(language, LanguageItem.EffectSettings);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 130);
            Label label = new Label { Text = Text, Bounds = new Rectangle(12, 12, 336, 40) };
            chkDoNotShow.Text = LP.Text(language, LanguageItem.DoNotShowThisMessage);
            chkDoNotShow.Bounds = new Rectangle(12, 56, 336, 24);
            Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(248, 92, 100, 28) };
            AcceptButton = btnOK;
            Controls.AddRange(new Control[] { label, chkDoNotShow, btnOK });
        }

        public bool ShowThisMessage
        {
            get { return !chkDoNotShow.Checked; }
        }
    }
}
