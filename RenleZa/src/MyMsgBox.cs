/*
 * Shows Windows Forms message boxes and writes exception details to a log file. Every dialog
 * helper ends in ShowMessageBox, which picks the title (staticVariables.settings.NAME_VERSION when
 * a StaticVariables is given, otherwise "Error" or "Info" by icon) and shows the box with or
 * without an owner window. The overloads differ only in how they build the text: a plain message,
 * an exception's Message, or the string from LP.Text(staticVariables.language, item), with
 * placeholder replacement, joined by Environment.NewLine. Each helper wraps its work in a
 * try/catch that discards any exception, so void helpers return quietly and DialogResult helpers
 * return a fixed default. ErrorBoxDev shows no dialog and only appends to a daily log when logging
 * is enabled.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace RenleZa
{
    public static class MyMsgBox
    {
        #region ERROR BOX ALL VERSIONS

        /// <summary>
        /// Base error overload that the other ErrorBox variants reach after composing their text;
        /// it uses an OK button and the Error icon.
        /// </summary>
        public static void ErrorBox(IWin32Window parent, String message, StaticVariables staticVariables)
        {
            try
            {
                ShowMessageBox(parent, message, staticVariables, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Only e.Message is shown, not the exception type or stack trace; a null e throws inside
        /// the try, so nothing is shown.
        /// </summary>
        public static void ErrorBox(IWin32Window parent, Exception e, StaticVariables staticVariables)
        {
            try
            {
                ErrorBox(parent, e.Message, staticVariables);
            }
            catch
            {
            }
        }
        public static void ErrorBox(IWin32Window parent, LanguageItem item, StaticVariables staticVariables)
        {
            try
            {
                ErrorBox(parent, LP.Text(staticVariables.language, item), staticVariables);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Replace swaps every occurrence of oldvalue for newValue, e.g. text "Cannot read
        /// &lt;x&gt;" with oldvalue "&lt;x&gt;" and newValue "a.png" becomes "Cannot read a.png";
        /// an empty oldvalue makes Replace throw, and the catch then drops the box.
        /// </summary>
        public static void ErrorBox(IWin32Window parent, LanguageItem item, String oldvalue, String newValue, StaticVariables staticVariables)
        {
            try
            {
                ErrorBox(parent, LP.Text(staticVariables.language, item).Replace(oldvalue, newValue), staticVariables);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Order of the text is the replaced LP.Text string first, then the exception message on
        /// its own line.
        /// </summary>
        public static void ErrorBox(IWin32Window parent, Exception e, LanguageItem item, String oldvalue, String newValue, StaticVariables staticVariables)
        {
            try
            {
                ErrorBox(parent, LP.Text(staticVariables.language, item).Replace(oldvalue, newValue) + Environment.NewLine + e.Message, staticVariables);
            }
            catch
            {
            }
        }
        /// <summary>
        /// The caller's message comes first and the exception message follows on a new line.
        /// </summary>
        public static void ErrorBox(IWin32Window parent, Exception e, String message, StaticVariables staticVariables)
        {
            try
            {
                ErrorBox(parent, message + Environment.NewLine + e.Message, staticVariables);
            }
            catch
            {
            }
        }
        public static void ErrorBox(IWin32Window parent, Exception e, LanguageItem item, StaticVariables staticVariables)
        {
            try
            {
                ErrorBox(parent, LP.Text(staticVariables.language, item) + Environment.NewLine + e.Message, staticVariables);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Fills the "&lt;foldername&gt;" token of the MSG_NO_IMAGES text with the given folder
        /// name.
        /// </summary>
        public static void ErrorBoxNoImages(IWin32Window parent, String foldername, StaticVariables staticVariables)
        {
            try
            {
                ErrorBox(parent, LP.Text(staticVariables.language, LanguageItem.MSG_NO_IMAGES).Replace("<foldername>", foldername), staticVariables);
            }
            catch
            {
            }
        }
        /// <summary>
        /// The "&lt;filename&gt;" token of the MSG_SAVE_FAILED text gets the file name, and the
        /// exception message is added on a second line.
        /// </summary>
        public static void ErrorBoxSave(IWin32Window parent, Exception e, String filename, StaticVariables staticVariables)
        {
            try
            {
                ErrorBox(parent, LP.Text(staticVariables.language, LanguageItem.MSG_SAVE_FAILED).Replace("<filename>", filename) +
                                        Environment.NewLine + e.Message, staticVariables);
            }
            catch
            {
            }
        }
        public static void ErrorBoxOpen(IWin32Window parent, Exception e, String filename, StaticVariables staticVariables)
        {
            try
            {
                ErrorBox(parent, LP.Text(staticVariables.language, LanguageItem.MSG_OPEN_FAILED).Replace("<filename>", filename) +
                                       Environment.NewLine + e.Message, staticVariables);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same text as the other ErrorBoxOpen, without the exception detail line.
        /// </summary>
        public static void ErrorBoxOpen(IWin32Window parent, String filename, StaticVariables staticVariables)
        {
            try
            {
                ErrorBox(parent, LP.Text(staticVariables.language, LanguageItem.MSG_OPEN_FAILED).Replace("<filename>", filename), staticVariables);
            }
            catch
            {
            }
        }
        #endregion

        #region INFO BOX ALL VERSIONS

        /// <summary>
        /// Base information overload: OK button and Information icon, the result is ignored.
        /// </summary>
        public static void InfoBox(IWin32Window parent, String message, StaticVariables staticVariables)
        {
            try
            {
                ShowMessageBox(parent, message, staticVariables, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch
            {
            }
        }

        public static void InfoBox(IWin32Window parent, LanguageItem item, StaticVariables staticVariables)
        {
            try
            {
                InfoBox(parent, LP.Text(staticVariables.language, item), staticVariables);
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// Returns the user's choice; if showing the box throws, the method falls through and
        /// returns OK.
        /// </summary>
        public static DialogResult ErrorBoxOKCancel(IWin32Window parent, String message, StaticVariables staticVariables)
        {
            try
            {
                return ShowMessageBox(parent, message, staticVariables, MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
            }
            catch
            {
            }
            // Fallback reached only after an exception, so a failed dialog counts as OK for the
            // caller.
            return DialogResult.OK;
        }

        public static DialogResult InfoBoxOKCancel(IWin32Window parent, String message, StaticVariables staticVariables)
        {
            try
            {
                return ShowMessageBox(parent, message, staticVariables, MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
            }
            catch
            {
            }
            return DialogResult.OK;
        }

        /// <summary>
        /// Question icon with OK and Cancel; the caller must check for DialogResult.OK itself.
        /// </summary>
        public static DialogResult AskOKCancel(IWin32Window parent, String question, StaticVariables staticVariables)
        {
            try
            {
                return ShowMessageBox(parent, question, staticVariables, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            }
            catch
            {
            }
            return DialogResult.OK;
        }

        public static DialogResult AskYesNo(IWin32Window parent, String question, StaticVariables staticVariables)
        {
            try
            {
                return ShowMessageBox(parent, question, staticVariables, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            }
            catch
            {
            }
            // On failure the answer defaults to Yes rather than No.
            return DialogResult.Yes;
        }
        public static DialogResult AskYesNoCancel(IWin32Window parent, String question, StaticVariables staticVariables)
        {
            try
            {
                return ShowMessageBox(parent, question, staticVariables, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            }
            catch
            {
            }
            // Same Yes fallback as AskYesNo, so a failed dialog is never reported as Cancel.
            return DialogResult.Yes;
        }

        /// <summary>
        /// Central display routine; the title depends only on staticVariables and icon, and a null
        /// staticVariables with an icon other than Error or Information leaves the title empty.
        /// </summary>
        public static DialogResult ShowMessageBox(IWin32Window owner, string text, StaticVariables staticVariables, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            try
            {
                String title = "";
                if (staticVariables == null)
                {
                    if (icon == MessageBoxIcon.Error)
                    {
                        title = "Error";
                    }
                    else if (icon == MessageBoxIcon.Information)
                    {
                        title = "Info";
                    }
                }
                else
                {
                    // With a StaticVariables given, every box gets the same title regardless of
                    // icon.
                    title = staticVariables.settings.NAME_VERSION;
                }

                // A null owner calls the overload without an owner window instead of passing null
                // through.
                if (owner == null)
                {
                    return MessageBox.Show(text, title, buttons, icon);
                }

                return MessageBox.Show(owner, text, title, buttons, icon);

            }
            catch
            {
            }
            // Reached only when something inside the try threw, e.g. a null settings on
            // staticVariables.
            return DialogResult.OK;
        }

        #region ERROR DEV BOX ALL VERSIONS

        /// <summary>
        /// Both short overloads pass a null StaticVariables, so the logging check below fails and
        /// they do nothing.
        /// </summary>
        public static void ErrorBoxDev(Exception e)
        {
            ErrorBoxDev(null, e, null);
        }

        public static void ErrorBoxDev(IWin32Window parent, Exception e)
        {
            ErrorBoxDev(parent, e, null);
        }

        /// <summary>
        /// Writes only when staticVariables is non-null and its logging flag is true; any failure
        /// while writing is discarded.
        /// </summary>
        public static void ErrorBoxDev(IWin32Window parent, Exception e, StaticVariables staticVariables)
        {
            try
            {
                // Dev version, log errors to file
                if (staticVariables != null && staticVariables.logging)
                {
                    DateTime now = DateTime.Now;
                    // One file per day under Utility.ApplicationDataPath(settings): the name is
                    // "paslog_" plus the eight-digit yyyyMMdd stamp plus ".txt", and AppendText
                    // creates the file if it does not exist and otherwise adds to its end.
                    using (StreamWriter sw = File.AppendText(Path.Combine(Utility.ApplicationDataPath(staticVariables.settings), "paslog_" + now.ToString("yyyyMMdd") + ".txt")))
                    {
                        // Each entry starts with a second-resolution timestamp line, followed by
                        // the exception's ToString output and its StackTrace.
                        sw.WriteLine(now.ToString("yyyy-MM-dd HH:mm:ss"));
                        sw.WriteLine("Error: " + e.ToString());
                        sw.WriteLine("StackTrace: " + e.StackTrace);
                        sw.Close();
                    }
                }
            }
            catch
            {
            }

        }
        #endregion

    }
}
