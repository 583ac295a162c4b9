using System;
using System.Drawing;
using System.Windows.Forms;
using RenleZa;

namespace GraphingLibrary
{
    /// <summary>
    /// The About box, also shown without its buttons as the start-up banner: program name, version and
    /// registration state.
    /// </summary>
    public class FormAbout : Form
    {
        /// <summary>
        /// Public so a caller can hide the buttons when the box serves as the start-up banner.
        /// </summary>
        public Button btnOK;
        public Button btnSystemInfo;
        private Label lblLoading;

        public FormAbout(StaticVariables staticVariables)
        {
            Label lblName = new Label { Text = "Pribero Graphing 3.0", Font = new Font(FontFamily.GenericSansSerif, 16f, FontStyle.Bold), AutoSize = true, Location = new Point(16, 16) };
            // No key can register this program, so a standalone run always shows "Unregistered".
            Label lblRegistration = new Label
            {
                Text = staticVariables.regType == RegistrationType.Free ? "Unregistered" : "Licensed to " + staticVariables.regName,
                AutoSize = true,
                Location = new Point(18, 60)
            };
            lblLoading = new Label { Text = "Loading...", AutoSize = true, Location = new Point(18, 88) };
            btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(256, 120), Size = new Size(80, 28) };
            // It has no DialogResult, so clicking it shows the info box without closing the modal
            // About box.
            btnSystemInfo = new Button { Text = "System Info", Location = new Point(160, 120), Size = new Size(90, 28) };
            btnSystemInfo.Click += btnSystemInfo_Click;

            Controls.AddRange(new Control[] { lblName, lblRegistration, lblLoading, btnOK, btnSystemInfo });
            // Enter presses OK, and its DialogResult.OK closes the box when it is shown modally.
            AcceptButton = btnOK;
            ClientSize = new Size(352, 162);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            // The title comes from the language table, while the name label keeps its fixed text.
            Text = LP.Name(staticVariables.language, EffectType.HelpAboutPriberoGraphing);
        }

        /// <summary>
        /// The banner's progress line; the About box clears it.
        /// </summary>
        public string Loading
        {
            get { return lblLoading.Text; }
            set { lblLoading.Text = value; }
        }

        private void btnSystemInfo_Click(object sender, EventArgs e)
        {
            // Type.GetType returns null for a type it cannot find, so "(Mono)" appears only under
            // Mono. WorkingSet64 is in bytes, and shifting by 20 gives whole megabytes: 52,428,800
            // >> 20 = 50.
            MessageBox.Show(this, "OS: " + Environment.OSVersion + "\nRuntime: " + Environment.Version + (Type.GetType("Mono.Runtime") != null ? " (Mono)" : "")
                + "\n64-bit process: " + Environment.Is64BitProcess + "\nProcessors: " + Environment.ProcessorCount
                + "\nMemory in use: " + (System.Diagnostics.Process.GetCurrentProcess().WorkingSet64 >> 20) + " MB", btnSystemInfo.Text);
        }
    }
}
