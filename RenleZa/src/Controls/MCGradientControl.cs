/*
 * Shows a small preview swatch of a gradient and opens a modal editor form when the swatch is
 * clicked. SetGradient builds a new MCGradient from the incoming one, and GetGradient returns the
 * control's own object. Init, SetGradient, RandomValues and an accepted dialog each call SetImage
 * to redraw the swatch. The editor form is handed the live gradient, so a backup is built before
 * the dialog and swapped back in when the dialog is not accepted.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RenleZa.Controls
{
    public class MCGradientControl : UserControl
    {
        #region Class Level Declarations
        /// <summary>
        /// Starts as a default gradient, so SetImage and the click handler have something to work
        /// with before SetGradient is called.
        /// </summary>
        private MCGradient mcGradient = new MCGradient();

        private StaticVariables staticVariables;
        private HelpDelegate helpDelegate;
        private MCGradientForm mcGradientForm;
        private IContainer components;
        private PictureBox picGradient;
        public event EventHandler MCGradientChanged;
        #endregion

        public MCGradientControl()
        {
            InitializeComponent();
            new SortTabIndex().Sort(this);
            picGradient.Size = new Size(28, 28);
        }

        public void Init(StaticVariables staticVariables, HelpDelegate helpDelegate)
        {
            this.staticVariables = staticVariables;
            this.helpDelegate = helpDelegate;
            SetImage();
        }

        public MCGradient GetGradient()
        {
            return mcGradient;
        }

        /// <summary>
        /// Null is ignored and the current gradient stays in place. Otherwise a new MCGradient is
        /// built from the argument.
        /// </summary>
        public void SetGradient(MCGradient gradient)
        {
            if (gradient != null)
            {
                mcGradient = new MCGradient(gradient);
                SetImage();
            }
        }

        /// <summary>
        /// Uses 3 stops when Utility.Rand(rand, 5) returns 0 and 2 stops otherwise. Gradient type 2
        /// or 0 is chosen by the same test, then the colours are randomised and the swatch redrawn.
        /// </summary>
        public void RandomValues(Random rand)
        {
            try
            {
                mcGradient.Count = Utility.Rand(rand, 5) == 0 ? 3 : 2;
                mcGradient.GradientType = (GradientType)(Utility.Rand(rand, 5) == 0 ? 2 : 0);
                mcGradient.RandomColors();
                SetImage();
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
        }

        /// <summary>
        /// Renders onto a new bitmap two pixels smaller than the box in each direction, which
        /// matches the one-pixel FixedSingle border. The previous image is kept aside and disposed
        /// only after the new one is assigned, and the source bitmap passed to Apply is disposed as
        /// well.
        /// </summary>
        private void SetImage()
        {
            try
            {
                Image imageGradient = picGradient.Image;
                Bitmap newImage = MyImage.NewImage(picGradient.Width - 2, picGradient.Height - 2, Color.White, 180, 180);
                picGradient.Image = mcGradient.Apply(newImage);
                Utility.DisposeImage(ref newImage);
                Utility.DisposeImage(ref imageGradient);
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
        }

        // ###### CUSTOM EVENT HANDLERS ######
        #region Custom Event Handlers
        private void picGradient_Click(object sender, EventArgs e)
        {
            // The form is created on the first click and reused afterwards. The cursor goes back
            // to oldCursor before ShowDialog, so the wait cursor does not stay up while the user
            // edits. On OK the edited gradient is kept, the backup is disposed and
            // MCGradientChanged is raised. Otherwise the edited gradient is disposed and the
            // backup takes its place.
            Cursor oldCursor = Cursor;
            try
            {
                Refresh();
                Cursor = Cursors.WaitCursor;
                if (mcGradientForm == null)
                {
                    mcGradientForm = new MCGradientForm();
                }
                mcGradientForm.Init(staticVariables, null, helpDelegate);
                if (mcGradientForm.Image == null)
                {
                    mcGradientForm.Image = MyImage.NewImage(400, 400, Color.White, 180, 180);
                }
                mcGradientForm.Filter = mcGradient;
                MCGradient mcGradientBackup = new MCGradient(mcGradient);
                Cursor = oldCursor;
                if (mcGradientForm.ShowDialog() == DialogResult.OK)
                {
                    SetImage();
                    mcGradientBackup.Dispose();
                    mcGradientBackup = null;
                    Utility.RaiseEvent(this, MCGradientChanged);
                }
                else
                {
                    mcGradient.Dispose();
                    mcGradient = mcGradientBackup;
                }
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            Cursor = oldCursor;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            picGradient = new PictureBox();
            ((ISupportInitialize)picGradient).BeginInit();
            SuspendLayout();

            picGradient.BorderStyle = BorderStyle.FixedSingle;
            picGradient.Location = new Point(0, 0);
            picGradient.Name = "picGradient";
            picGradient.Size = new Size(28, 28);
            picGradient.TabIndex = 135;
            picGradient.TabStop = false;
            picGradient.Click += picGradient_Click;

            Controls.Add(picGradient);
            Name = "MCGradientControl";
            Size = new Size(32, 32);
            ((ISupportInitialize)picGradient).EndInit();
            ResumeLayout(false);
        }
    }
}
