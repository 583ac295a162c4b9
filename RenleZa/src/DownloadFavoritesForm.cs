/*
 * Lets the user upload the current effect's favorites to a server, download shared favorites from
 * it, or both, from a dialog with two checkboxes. The OK handler drives the sequence.
 * SaveFavorites1 builds the upload address and form body into save_uri and postData, GetFavorites
 * downloads and merges the remote list into info, and SaveFavorites2 posts the prepared body.
 * EncodeDecode swaps markup-like characters for bracketed tokens on the way out and restores them
 * on the way in. Network failures are written to lblStatus, which keeps the dialog open until the
 * next OK click.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace RenleZa
{
    public class DownloadFavoritesForm : System.Windows.Forms.Form
    {
        private StaticVariables staticVariables;
        private EffectType effectType;
        private FilterInfo info;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        public System.Windows.Forms.CheckBox chkUploadFavorites;
        private System.Windows.Forms.ProgressBar progressBar;
        public System.Windows.Forms.CheckBox chkDownloadFavorites;
        private System.Windows.Forms.Label lblStatus;
        /// <summary>
        /// Stays -1 until Init copies the current language from staticVariables.
        /// </summary>
        private int language = -1;
        /// <summary>
        /// Set by SaveFavorites1 and read by SaveFavorites2. An empty value means no upload will be
        /// sent.
        /// </summary>
        private string save_uri = "";
        private string postData = "";

        public DownloadFavoritesForm(StaticVariables staticVariables, EffectType effectType, FilterInfo info)
        {
            this.InitializeComponent();
            new SortTabIndex().Sort(this);
            this.staticVariables = staticVariables;
            this.effectType = effectType;
            this.info = info;
        }

        /// <summary>
        /// Must run before the dialog is shown, because the designer leaves text in lblStatus and
        /// okButton_Click treats any non-empty status as a finished run and closes at once.
        /// </summary>
        public void Init()
        {
            this.language = staticVariables.language;
            this.chkUploadFavorites.Text = LP.Text(language, LanguageItem.UploadFavorites);
            this.chkDownloadFavorites.Text = LP.Text(language, LanguageItem.DownloadFavorites);
            this.cancelButton.Text = LP.Text(language, LanguageItem.Cancel);
            this.Text = LP.Name(language, EffectType.OptionsDownloadFavorites);
            this.lblStatus.Text = "";
            this.progressBar.Visible = false;
        }

        private void okButton_Click(object sender, System.EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // A non-empty status means a previous click already reported a failure; this click
                // closes the dialog and returns at once, and the status must be cleared by
                // Init before reuse.
                if (this.lblStatus.Text != "")
                {
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                    this.Cursor = Cursors.Default;
                    this.Close();
                    return;
                }
                // Both buffers are cleared so a repeated click does not append a second copy of
                // the favorites to the body.
                save_uri = "";
                postData = "";
                if (!this.chkUploadFavorites.Checked && !this.chkDownloadFavorites.Checked)
                    return;
                this.progressBar.Minimum = 0;
                // The default of 3 covers the three steps of GetFavorites. Uploading adds one step
                // in SaveFavorites1 and three in SaveFavorites2, giving 7.
                this.progressBar.Maximum = 3;
                this.progressBar.Step = 1;
                this.progressBar.Value = 0;
                this.progressBar.Visible = true;
                // The body is built before the download runs, so favorites merged in by
                // GetFavorites are not part of this upload.
                if (this.chkUploadFavorites.Checked && this.info.favorites.Count > 0)
                {
                    this.progressBar.Maximum = 7;
                    this.SaveFavorites1();
                }
                if (this.chkDownloadFavorites.Checked)
                    this.GetFavorites();
                // save_uri is non-empty only if SaveFavorites1 ran and did not fail, so a failed
                // body build skips the POST.
                if (save_uri.Length > 0)
                    this.SaveFavorites2();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex, staticVariables);
            }
            this.progressBar.Value = 0;
            this.progressBar.Visible = false;
            this.Cursor = Cursors.Default;
            // An empty status means every step succeeded, so the dialog closes. Otherwise it stays
            // open to show the message.
            if (this.lblStatus.Text == "")
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
        }

        private void SaveFavorites1()
        {
            if (this.info.favorites.Count == 0)
                return;
            try
            {
                Utility.PerformStep(this.progressBar);
                save_uri = this.staticVariables.settings.FavoritesServer + "/UploadFavorite.aspx?etype=" + this.effectType.ToString();
                for (int index = 0; index < this.info.favorites.Count; ++index)
                {
                    string str = this.EncodeDecode(this.info.favorites[index].serializedFilter, true);
                    // Numbers each favorite as a separate form field. For example, two favorites
                    // give "params0=A&params1=B", where A and B are the encoded serialized
                    // filters.
                    postData = postData + (index > 0 ? "&" : "") + "params" + index.ToString() + "=" + str;
                }
            }
            catch (Exception ex)
            {
                this.save_uri = "";
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Only a reply whose trimmed text begins with "0" counts as success. Any other reply, or
        /// any exception, puts the upload-failed message in lblStatus.
        /// </summary>
        private void SaveFavorites2()
        {
            if (this.info.favorites.Count == 0)
                return;
            try
            {
                Utility.PerformStep(this.progressBar);
                HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(this.save_uri);
                httpWebRequest.Method = "POST";
                byte[] bytes = Encoding.UTF8.GetBytes(postData);
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                httpWebRequest.ContentLength = (long)bytes.Length;
                Stream requestStream = httpWebRequest.GetRequestStream();
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Close();
                HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse();
                Stream responseStream = response.GetResponseStream();
                Utility.PerformStep(this.progressBar);
                // ContentLength is -1 when the server sends no length, which keeps the 8192-byte
                // default. A length of 20000 gives a 20000-byte buffer, and 100000 is capped at
                // 65536. The loop reads until the stream ends either way, so the size only sets
                // the chunking.
                int count = (int)response.ContentLength;
                int length = 8192;
                if (count > length)
                    length = count > 65536 ? 65536 : count;
                byte[] buffer = new byte[length];
                StringBuilder stringBuilder = new StringBuilder(length);
                while ((count = responseStream.Read(buffer, 0, buffer.Length)) != 0)
                    stringBuilder.Append(Encoding.UTF8.GetString(buffer, 0, count));
                Utility.PerformStep(this.progressBar);
                if (!stringBuilder.ToString().Trim().StartsWith("0"))
                    this.lblStatus.Text = LP.Text(this.staticVariables.language, LanguageItem.MSG_UPLOAD_FAVORITES_FAILED);
            }
            catch (Exception ex)
            {
                this.lblStatus.Text = LP.Text(this.staticVariables.language, LanguageItem.MSG_UPLOAD_FAVORITES_FAILED) + ": " + ex.Message;
            }
        }

        /// <summary>
        /// Fetches the effect's list as a text file with one favorite per CRLF-separated line, and
        /// adds each one to info as a favorite.
        /// </summary>
        private void GetFavorites()
        {
            try
            {
                Utility.PerformStep(this.progressBar);
                HttpWebResponse response = (HttpWebResponse)((HttpWebRequest)HttpWebRequest.Create(this.staticVariables.settings.FavoritesServer + "/Favorites/" + this.effectType.ToString() + ".txt")).GetResponse();
                StringBuilder stringBuilder;
                using (Stream responseStream = response.GetResponseStream())
                {
                    Utility.PerformStep(this.progressBar);
                    int count = (int)response.ContentLength;
                    int length = 8192;
                    if (count > length)
                        length = count > 65536 ? 65536 : count;
                    byte[] numArray = new byte[length];
                    stringBuilder = new StringBuilder(length);
                    while ((count = responseStream.Read(numArray, 0, numArray.Length)) != 0)
                        stringBuilder.Append(Encoding.UTF8.GetString(numArray, 0, count));
                }
                Utility.PerformStep(this.progressBar);
                // Trimming first drops a trailing line break that would otherwise produce an empty
                // last line.
                foreach (string input in Regex.Split(stringBuilder.ToString().Trim(), "\r\n"))
                {
                    // The first 15 characters of each line are skipped. A shorter line, including
                    // the single empty line an empty reply yields, makes Substring throw, and the
                    // general catch reports a download failure.
                    string text = this.EncodeDecode(input.Substring(15), false);
                    this.info.AddToFavorites(true, text, null);
                }
            }
            catch (WebException ex)
            {
                // A 404 means the server has no list for this effect. It returns without setting a
                // status, so the run still counts as successful.
                if (ex.Message.Contains("404"))
                    return;
                this.lblStatus.Text = LP.Text(this.staticVariables.language, LanguageItem.MSG_DOWNLOAD_FAVORITES_FAILED) + ": " + ex.Message;
            }
            catch (Exception ex)
            {
                this.lblStatus.Text = LP.Text(this.staticVariables.language, LanguageItem.MSG_DOWNLOAD_FAVORITES_FAILED) + ": " + ex.Message;
            }
        }

        /// <summary>
        /// Encoding replaces each of the seven characters with its bracketed token, and decoding
        /// reverses the mapping. For example, "a/b" becomes "a[slash]b" and back. Any exception is
        /// swallowed, returning the text replaced so far, or the input unchanged.
        /// </summary>
        private string EncodeDecode(string text, bool encode)
        {
            string str = text;
            try
            {
                string[] strArray1 = new string[7]
                {
          "[gt]",
          "[lt]",
          "[slash]",
          "[bslash]",
          "[amp]",
          "[quot]",
          "[apos]"
                };
                string[] strArray2 = new string[7]
                {
          ">",
          "<",
          "/",
          "\\",
          "&",
          "\"",
          "'"
                };
                // Each pass works on the whole string in table order. Decoding a token restores a
                // character that no later pass turns back into a token.
                if (encode)
                {
                    for (int index = 0; index < strArray1.Length; ++index)
                        str = str.Replace(strArray2[index], strArray1[index]);
                }
                else
                {
                    for (int index = 0; index < strArray1.Length; ++index)
                        str = str.Replace(strArray1[index], strArray2[index]);
                }
            }
            catch
            {
            }
            return str;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The initial lblStatus text set here is cleared by Init.
        /// </summary>
        private void InitializeComponent()
        {
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.chkUploadFavorites = new System.Windows.Forms.CheckBox();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.chkDownloadFavorites = new System.Windows.Forms.CheckBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cancelButton.Location = new System.Drawing.Point(248, 256);
            this.cancelButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(100, 28);
            this.cancelButton.TabIndex = 69;
            this.cancelButton.Text = "Cancel";
            this.okButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.okButton.Location = new System.Drawing.Point(140, 256);
            this.okButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(100, 28);
            this.okButton.TabIndex = 68;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.chkUploadFavorites.AutoSize = true;
            this.chkUploadFavorites.Checked = true;
            this.chkUploadFavorites.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUploadFavorites.Location = new System.Drawing.Point(12, 72);
            this.chkUploadFavorites.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chkUploadFavorites.Name = "chkUploadFavorites";
            this.chkUploadFavorites.Size = new System.Drawing.Size(197, 24);
            this.chkUploadFavorites.TabIndex = 138;
            this.chkUploadFavorites.Text = "Upload my own favorites";
            this.chkUploadFavorites.UseVisualStyleBackColor = true;
            this.progressBar.Location = new System.Drawing.Point(12, 116);
            this.progressBar.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(456, 27);
            this.progressBar.TabIndex = 139;
            this.chkDownloadFavorites.AutoSize = true;
            this.chkDownloadFavorites.Checked = true;
            this.chkDownloadFavorites.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDownloadFavorites.Location = new System.Drawing.Point(12, 28);
            this.chkDownloadFavorites.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chkDownloadFavorites.Name = "chkDownloadFavorites";
            this.chkDownloadFavorites.Size = new System.Drawing.Size(162, 24);
            this.chkDownloadFavorites.TabIndex = 140;
            this.chkDownloadFavorites.Text = "Download Favorites";
            this.chkDownloadFavorites.UseVisualStyleBackColor = true;
            this.lblStatus.ForeColor = System.Drawing.Color.Navy;
            this.lblStatus.Location = new System.Drawing.Point(12, 164);
            this.lblStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(456, 72);
            this.lblStatus.TabIndex = 141;
            this.lblStatus.Text = "The remote server returned an error: (404) Not Found.";
            this.ClientSize = new System.Drawing.Size(482, 294);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.chkDownloadFavorites);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.chkUploadFavorites);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Font = new System.Drawing.Font("Segoe UI", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DownloadFavoritesForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Download Favorites";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
