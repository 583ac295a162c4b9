/*
 * Generates a batch of randomized variants of one source image and saves each one as a numbered
 * file. Init receives the source bitmap and filter and localizes the texts. The Start button
 * checks the folder and arms timerConvert, and each tick calls Convert, which randomizes the
 * filter, applies it, previews the result and saves it. The fields index, globalIndex, count, stop
 * and doNext are shared between the button handlers and the tick, and Stop returns the controls to
 * their idle state.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RenleZa.Properties;

namespace RenleZa {
    public partial class RandomImagesForm : Form {
        #region Variables
        // Liste des objets
        StaticVariables staticVariables;
        /// <summary>
        /// dstImg holds the latest filter output and is disposed when a newer result replaces it or
        /// when Close is clicked; srcImg is never disposed here.
        /// </summary>
        private Bitmap srcImg, dstImg;
        private IFilter filter;
        /// <summary>
        /// Starting at -1 makes the first Init load every localized text, unless
        /// staticVariables.language is also -1.
        /// </summary>
        private int language = -1;
        /// <summary>
        /// doNext is cleared for the duration of a tick, so ticks that fire while a modal message
        /// box is pumping messages do nothing.
        /// </summary>
        private bool stop, drawWatermark = true, doNext = true;
        private string[] outputformat;
        /// <summary>
        /// index counts the images of the current run, and globalIndex numbers the files across
        /// runs until the next Init, so a second run does not reuse the first run's names; count is
        /// -1 until Count reads it from the combo.
        /// </summary>
        private int index, globalIndex, count = -1;
        private string[] forbidden = { "<", ">", ":", "\"", "/", "\\", "|", "?", "*" };
        #endregion

        #region Constructor
        public RandomImagesForm(StaticVariables staticVariables) {
            InitializeComponent();
            new SortTabIndex().Sort(this);
            Utility.GetIcon(this, Resources.random_images);
            this.staticVariables = staticVariables;
            try {
                drawWatermark = (staticVariables.regType == RegistrationType.NONE);
               
                cmbCount.Items.Clear();
                // i from 1 to 9 gives 10 to 90, and i from 10 to 19 gives 100 to 1000, for 19
                // items; index 9 selects 100.
                for (int i = 1; i < 20; i++) cmbCount.Items.Add(i < 10 ? 10 * i : 100 * (i - 9));
                cmbCount.SelectedIndex = 9;

                // Array order must match the combo items, because Convert and SetSequence take the
                // extension by SelectedIndex.
                outputformat = new string[] { "jpg", "png", "gif", "webp", "bmp", "tif" };
                cmbOutputFormat.Items.Clear();
                cmbOutputFormat.Items.Add("JPG (*.jpg)");
                cmbOutputFormat.Items.Add("PNG (*.png)");
                cmbOutputFormat.Items.Add("GIF (*.gif)");
                cmbOutputFormat.Items.Add("WEBP (*.webp)");
                cmbOutputFormat.Items.Add("BMP (*.bmp)");
                cmbOutputFormat.Items.Add("TIF (*.tif, *.tiff)");
                cmbOutputFormat.SelectedIndex = 0;
            }
            catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Form_Load
        /// </summary>
        private void RandomImagesForm_Load(object sender, EventArgs e) {
            SetSequence();
        }
        #endregion

        #region Init
        /// <summary>
        /// Init
        /// </summary>
        public void Init(Bitmap srcImg, IFilter filter) {
            try {
                this.srcImg = srcImg;
                this.filter = filter;
                Utility.FitPicture(panelSrc, picSrc, srcImg);
                picDst.Image = null;
                globalIndex = 0;
                txtSequence.Text = GetSaveFileName(filter.Name(staticVariables.language));
                // Texts are reassigned only when the language has changed since the previous Init.
                if (language != staticVariables.language) {
                    language = staticVariables.language;
                    btnStart.Text = LP.Text(language, LanguageItem.BatchStart); ;
                    btnStop.Text = LP.Text(language, LanguageItem.BatchStop);

                    btnClose.Text = LP.Text(language, LanguageItem.Close);
                    lblCount.Text = LP.Text(language, LanguageItem.Count);
                    chkRandomColors.Text= LP.Text(language, LanguageItem.RandomColors);
                    lblName.Text = LP.Text(language, LanguageItem.Name);
                    lblOutputFolder.Text = LP.Text(language, LanguageItem.Folder);
                    trackQuality.Init(language, LanguageItem.Quality);
                    trackTransparencyThreshold.Init(language, LanguageItem.TransparencyThreshold);
                    trackDitheringLevel.Init(language, LanguageItem.DitheringLevel);
                    btnOutputFolder.Text = LP.Text(language, LanguageItem.Browse);
                }
                Text = LP.Name(language, EffectType.PWRandomImagesToFile);
            }
            catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }
        #endregion

        #region Accessors
        public string OutputFolder {
            get { return txtOutputFolder.Text; }
            set { txtOutputFolder.Text = value; }
        }

        public int Count {
            get {
                // The value is parsed once from the combo text and cached;
                // cmbCount_SelectedIndexChanged resets it to -1. With no selection it returns 0,
                // so a run ends on its first tick.
                if (count < 0) count = cmbCount.SelectedIndex < 0 ? 0 : int.Parse(cmbCount.Text);
                return count;
            }
        }
        #endregion
        
        /// <summary>
        /// For each forbidden character, a spaced form such as " / " becomes a single "-" before
        /// the bare character is replaced, so "Red / Blue" becomes "Red-Blue" and "a:b" becomes
        /// "a-b".
        /// </summary>
        private string GetSaveFileName(string fileName) {
            string result = fileName;
            // http://support.microsoft.com/kb/177506/EN-US/
            foreach (string f in forbidden) {
                result = result.Replace(" " + f + " ", "-");
                result = result.Replace(f, "-");
            }
            return result;
        }

        #region Browse
        private void btnOutputFolder_Click(object sender, EventArgs e) {
            SetOutputFolder();
        }

        private void txtOutputFolder_Click(object sender, EventArgs e) {
            SetOutputFolder();
        }

        private void SetOutputFolder() {
            try {
                // The dialog opens at the current folder, and the folder changes only when the
                // user confirms with OK.
                folderBrowserDialog1.SelectedPath = txtOutputFolder.Text;
                if (folderBrowserDialog1.ShowDialog() == DialogResult.OK) OutputFolder = folderBrowserDialog1.SelectedPath;
            }
            catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }
        #endregion

        #region timerConvert
        private void btnStart_Click(object sender, EventArgs e) {
            try {
                if (!Directory.Exists(OutputFolder)) {
                    MyMsgBox.ErrorBox(this, LanguageItem.MSG_DESTINATION_FOLDER_DOES_NOT_EXIST, staticVariables);
                    return;
                }
                Cursor = Cursors.WaitCursor;

                // Resetting index restarts the run's progress, but globalIndex keeps counting, so
                // file numbers continue from the previous run.
                index = 0;
                progressBar.Minimum = 0;
                progressBar.Maximum = Count;
                progressBar.Value = 0;
                // Start and Close stay disabled until Stop re-enables them.
                btnStart.Enabled = btnClose.Enabled = false;
                btnStop.Enabled = true;
                stop = false;
                doNext = true;
                timerConvert.Enabled = true;
            }
            catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        private void btnStop_Click(object sender, EventArgs e) {
            stop = true;
        }

        private void timerConvert_Tick(object sender, EventArgs e) {
            try {
                if (!doNext) return;
                doNext = false;

                // Reached either when the user pressed Stop or when all Count images are done;
                // finished runs end without asking.
                if (stop || index >= Count) {
                    Cursor = Cursors.Default;
                    bool isTrue = true;
                    // If the user stopped part way and answers No, stop is cleared and the same
                    // tick goes on to convert the next image.
                    if(stop && index<Count && MyMsgBox.AskYesNo(this, LP.Text(language, LanguageItem.MSG_BATCH_CANCEL), staticVariables) == DialogResult.No) isTrue = false;
                    if (isTrue) {
                        Stop();
                        return;
                    }
                    timerConvert.Enabled = true;
                    stop = false;
                    Cursor = Cursors.WaitCursor;
                }
                // doNext is set again only after Convert returns; after an exception it stays
                // false until the next Start resets it.
                Convert();
                doNext = true;
            }
            catch (Exception ex) {
                Stop();
                MyMsgBox.ErrorBoxDev(this, ex, staticVariables);
            }
        }
        #endregion

        #region Convert
        /// <summary>
        /// Convert
        /// </summary>
        private void Convert() {
            // With an invalid source it returns before the counters move, so index does not
            // advance on that tick.
            if (!Utility.ValidBitmap(srcImg)) return;
            try {
                // Counters increase before the name is built, so with sequence "Image", PNG and a
                // first globalIndex of 1, the file is "Image1.png".
                index++; globalIndex++;
                string extension = outputformat[cmbOutputFormat.SelectedIndex];
                string strfile = string.Format("{0}{1}.{2}", GetSaveFileName(txtSequence.Text), globalIndex, extension);
                string outputFileName = System.IO.Path.Combine(OutputFolder, strfile);

                // Random colors take precedence over every parameter randomization below.
                if (chkRandomColors.Checked) {
                    filter.RandomColors();
                }
                else if (filter.GetEffectType() == EffectType.Shape || filter.GetEffectType() == EffectType.Shape1 || filter.GetEffectType() == EffectType.ClipArt1) {
                    // If the cast fails, nothing is randomized for this image and the filter is
                    // applied with its current values.
                    Shape shape = filter as Shape;
                        if (shape != null) { 
                        shape.RandomValues(srcImg.Width);
                        shape.Background = true;
                    }
                }
                else if (filter.GetEffectType() == EffectType.MCShape) {
                    MCShape shape = filter as MCShape;
                    if (shape != null) { 
                        shape.RandomValues(srcImg.Width, false);
                        shape.Background = true;
                    }
                }
                else if (filter.GetEffectType() == EffectType.ClipArt2) {
                    ClipArt shape = filter as ClipArt;
                    if (shape != null) shape.RandomValues(srcImg.Width);
                }
                else {
                    filter.RandomValues();
                }

                // The previous result is kept so it can be restored if Apply returns null, and it
                // is disposed only after a new result exists.
                Bitmap tmpImg = dstImg;
                dstImg = filter.Apply(srcImg);
                if (dstImg != null){
                    lblFile.Text = strfile;
                    progressBar.Value = Utility.Clamp(index, progressBar.Minimum, progressBar.Maximum);
                    Utility.FitPicture(panelDst, picDst, dstImg);
                    picDst.Refresh();
                    if (drawWatermark) Watermarker.Draw(dstImg);

                    // A failed save ends the run through Stop; the tick still sets doNext, but the
                    // timer is already disabled.
                    if (MyImage.Save(staticVariables, dstImg, outputFileName, extension.ToUpper(), trackQuality.Value, trackTransparencyThreshold.Value, trackDitheringLevel.Value) == false) {
                        Stop();
                    }
                }
                if (dstImg == null) dstImg = tmpImg;
                else Utility.DisposeImage(ref tmpImg);
            }
            catch (Exception ex) {
                Stop();
                MyMsgBox.ErrorBoxDev(this, ex, staticVariables);
            }
        }

        /// <summary>
        /// Stop does not clear the stop flag; btnStart_Click resets it before the next run.
        /// </summary>
        private void Stop() {
            timerConvert.Enabled = false;
            btnStart.Enabled = btnClose.Enabled = true; btnStop.Enabled = false;
            progressBar.Value = progressBar.Minimum;
            Cursor = Cursors.Default;
        }

        private void SetSequence() {
            if (cmbOutputFormat.SelectedIndex >= 0) {
                string extension = outputformat[cmbOutputFormat.SelectedIndex];
                // Shows the name the last file of a run would get, using Count as the number, such
                // as "Image100.jpg".
                lblFile.Text = string.Format("{0}{1}.{2}", GetSaveFileName(txtSequence.Text), Count, extension);
            }
        }

        private void cmbOutputFormat_SelectedIndexChanged(object sender, EventArgs e) {
            // The quality slider is shown only for JPG (index 0), and the transparency and
            // dithering sliders only for GIF (index 2).
            if (cmbOutputFormat.SelectedIndex == 0) {
                trackQuality.Visible = true;
            }
            else {
                trackQuality.Visible = false;
            }
            if (cmbOutputFormat.SelectedIndex == 2) {
                trackTransparencyThreshold.Visible = trackDitheringLevel.Visible = true;
            }
            else {
                trackTransparencyThreshold.Visible = trackDitheringLevel.Visible = false;
            }
            SetSequence();
        }
        #endregion

        #region Close
        private void cancelButton_Click(object sender, EventArgs e) {
            try {
                // The picture is cleared before the bitmap is disposed, so the control never
                // paints a disposed image.
                if (dstImg != null) {
                    picDst.Image = null;
                    Utility.DisposeImage(ref dstImg);
                }
            }
            catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            Close();
        }
        #endregion

        #region Other Controls
        private void txtSequence_TextChanged(object sender, EventArgs e) {
            SetSequence();
        }

        private void cmbCount_SelectedIndexChanged(object sender, EventArgs e) {
            // Invalidates the cached count so Count reads the new selection.
            count = -1;
            SetSequence();
        }
        #endregion

    }
}
