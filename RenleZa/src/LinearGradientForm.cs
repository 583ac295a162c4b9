/*
 * Runs a dialog for editing a linear gradient filter, with a live preview above and the gradient,
 * colour-count and opacity controls in a bottom panel. Init must run before Filter is assigned,
 * because the Filter setter reads the language from staticVariables. The setter loads the filter's
 * values into the controls while the updating flag is set, then hands the filter to the preview
 * and redraws it. Control events write their values back into the shared filter and call
 * RefreshFilter. ResizeForm centres the group box and buttons whenever the form loads or is
 * resized.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenleZa
{
    public class LinearGradientForm : Form
    {
        /// <summary>
        /// Supplies the language for every text lookup; it is set only by Init.
        /// </summary>
        private StaticVariables staticVariables;
        private HelpDelegate helpDelegate;

        #region Variables
        /// <summary>
        /// Is the filter being edited, shared by reference with gradientControl and the preview.
        /// The Filter setter casts to MCGradient, so any other IFilter throws InvalidCastException.
        /// </summary>
        public MCGradient filter;
        /// <summary>
        /// Is true while code pushes filter values into controls, so the trackbar and opacity
        /// handlers return early instead of writing them back or redrawing.
        /// </summary>
        private bool updating;
        #endregion

        private Preview preview;
        private RenleZa.Controls.ColorPick colorPick;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private RenleZa.Controls.GradientControl gradientControl;
        private MyTrackbar trackColorCount;
        private System.Windows.Forms.Label lblOpacity;
        private System.Windows.Forms.ComboBox cmbOpacity;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.ComponentModel.Container components = null;

        #region Windows Form Designer generated code

        public LinearGradientForm()
        {
            // Required for Windows Form Designer support
            InitializeComponent();

            new SortTabIndex().Sort(this);

            // Keeps the hidden colour picker above the preview and the panel for when it is shown.
            colorPick.BringToFront();

            Utility.SetWindowSize(this, false);

            #region Init
            colorPick.Visible = false;

            // Adds 101 entries from 0 to 100, so SelectedIndex equals the opacity value; index 40
            // means opacity 40.
            for (int i = 0; i <= 100; i++)
            {
                cmbOpacity.Items.Add(i.ToString());
            }
            #endregion
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.gradientControl = new RenleZa.Controls.GradientControl();
            this.trackColorCount = new RenleZa.MyTrackbar();
            this.lblOpacity = new System.Windows.Forms.Label();
            this.cmbOpacity = new System.Windows.Forms.ComboBox();
            this.colorPick = new RenleZa.Controls.ColorPick();
            this.preview = new RenleZa.Preview();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cancelButton);
            this.panel1.Controls.Add(this.okButton);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 364);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(947, 293);
            this.panel1.TabIndex = 8;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(476, 252);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(100, 28);
            this.cancelButton.TabIndex = 10;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(372, 252);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(100, 28);
            this.okButton.TabIndex = 9;
            this.okButton.Text = "OK";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.gradientControl);
            this.groupBox1.Controls.Add(this.trackColorCount);
            this.groupBox1.Controls.Add(this.lblOpacity);
            this.groupBox1.Controls.Add(this.cmbOpacity);
            this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox1.Location = new System.Drawing.Point(32, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(896, 244);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            // 
            // gradientControl
            // 
            this.gradientControl.Filter = null;
            this.gradientControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gradientControl.Location = new System.Drawing.Point(8, 60);
            this.gradientControl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.gradientControl.Name = "gradientControl";
            this.gradientControl.Size = new System.Drawing.Size(882, 180);
            this.gradientControl.TabIndex = 9;
            this.gradientControl.RefreshFilter += new System.EventHandler(this.gradientControl_RefreshFilter);
            this.gradientControl.ColorCount_Changed += new System.EventHandler(this.gradientControl_ColorCount_Changed);
            this.gradientControl.Random_Colors += new System.EventHandler(this.gradientControl_Random_Colors);
            // 
            // trackColorCount
            // 
            this.trackColorCount.BackColor = System.Drawing.SystemColors.Control;
            this.trackColorCount.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackColorCount.GradientColor1 = System.Drawing.Color.Black;
            this.trackColorCount.GradientColor2 = System.Drawing.Color.White;
            this.trackColorCount.Location = new System.Drawing.Point(8, 24);
            this.trackColorCount.Name = "trackColorCount";
            this.trackColorCount.Size = new System.Drawing.Size(575, 28);
            this.trackColorCount.TabIndex = 1;
            this.trackColorCount.SliderMouseUp += new System.EventHandler(this.trackColorCount_SliderMouseUp);
            // 
            // lblOpacity
            // 
            this.lblOpacity.Location = new System.Drawing.Point(592, 24);
            this.lblOpacity.Name = "lblOpacity";
            this.lblOpacity.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblOpacity.Size = new System.Drawing.Size(120, 24);
            this.lblOpacity.TabIndex = 82;
            this.lblOpacity.Text = "Opacity";
            // 
            // cmbOpacity
            // 
            this.cmbOpacity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOpacity.Location = new System.Drawing.Point(812, 24);
            this.cmbOpacity.Name = "cmbOpacity";
            this.cmbOpacity.Size = new System.Drawing.Size(77, 28);
            this.cmbOpacity.TabIndex = 83;
            this.cmbOpacity.SelectedIndexChanged += new System.EventHandler(this.cmbOpacity_SelectedIndexChanged);
            // 
            // colorPick
            // 
            this.colorPick.BackColor = System.Drawing.SystemColors.Control;
            this.colorPick.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.colorPick.color = 0;
            this.colorPick.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.colorPick.Location = new System.Drawing.Point(557, 175);
            this.colorPick.Name = "colorPick";
            this.colorPick.Size = new System.Drawing.Size(292, 82);
            this.colorPick.TabIndex = 6;
            this.colorPick.Visible = false;
            // 
            // preview
            // 
            this.preview.Cursor = System.Windows.Forms.Cursors.Default;
            this.preview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.preview.Filter = null;
            this.preview.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.preview.Image = null;
            this.preview.Location = new System.Drawing.Point(0, 0);
            this.preview.Name = "preview";
            this.preview.Size = new System.Drawing.Size(947, 364);
            this.preview.TabIndex = 2;
            this.preview.RefreshControls += new RefreshControlsEventHandler(this.preview_RefreshControls);
            this.preview.Help += new System.EventHandler(this.preview_Help);
            this.preview.RandomValues += new System.EventHandler(this.preview_RandomValues);
            this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
            // 
            // LinearGradientForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(7, 20);
            this.ClientSize = new System.Drawing.Size(947, 657);
            this.Controls.Add(this.colorPick);
            this.Controls.Add(this.preview);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "LinearGradientForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Linear Gradient";
            this.Load += new System.EventHandler(this.LinearGradientForm_Load);
            this.Resize += new System.EventHandler(this.LinearGradientForm_Resize);
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Init Language
        /// <summary>
        /// Must be called before Filter is set, since the setter needs staticVariables.language for
        /// the title.
        /// </summary>
        public void Init(StaticVariables staticVariables, RandomImagesForm randomImagesForm, HelpDelegate helpDelegate)
        {
            this.staticVariables = staticVariables;
            this.helpDelegate = helpDelegate;

            this.gradientControl.Init(staticVariables);

            cancelButton.Text = LP.Text(staticVariables.language, LanguageItem.Cancel);

            // Preview
            preview.Init(staticVariables, randomImagesForm, true);

            // MyTrackbar
            trackColorCount.Init(staticVariables.language, LanguageItem.Count);

            // Label
            lblOpacity.Text = LP.Text(staticVariables.language, LanguageItem.Opacity);
        }
        #endregion

        // -----------------------------------------------------------------
        // MCGradient Filter
        // -----------------------------------------------------------------
        #region LinearGradientForm Resize/Load

        private void LinearGradientForm_Resize(object sender, EventArgs e)
        {
            ResizeForm();
        }
        #endregion

        #region Properties

        public Bitmap Image
        {
            get
            {
                return preview.Image;
            }
            set
            {
                preview.Image = value;
            }
        }

        public IFilter Filter
        {
            get
            {
                return filter;
            }
            set
            {
                // Is set before the controls change, because assigning cmbOpacity.SelectedIndex
                // raises SelectedIndexChanged, which would otherwise write back and redraw.
                updating = true;

                // Filter/Text, Image
                filter = (MCGradient)value;

                // Filter
                gradientControl.Filter = filter;
                Text = filter.Name(staticVariables.language);

                // Opacity
                cmbOpacity.SelectedIndex = filter.Opacity;

                // Count
                trackColorCount.Minimum = MCGradient.MIN_COLORS;
                // Minimum and Maximum are set before Value so the count falls inside the
                // trackbar's range.
                trackColorCount.Maximum = MCGradient.MAX_COLORS;
                trackColorCount.Value = filter.Count;


                updating = false;

                // Hands the filter to the preview only after updating is cleared, so RefreshFilter
                // draws it once with every control in sync.
                preview.Filter = value;

                RefreshFilter();
            }
        }
        #endregion

        #region Refresh filter
        private void RefreshFilter()
        {
            preview.RefreshFilter();
        }
        #endregion

        #region ResizeForm()
        private void ResizeForm()
        {
            // A minimized form has an empty client area, which would produce meaningless
            // positions.
            if (WindowState == FormWindowState.Minimized)
            {
                return;
            }

            Rectangle rect = panel1.ClientRectangle;

            int x = rect.Width / 2;

            groupBox1.Top = rect.Y;
            groupBox1.Left = x - groupBox1.Width / 2;

            okButton.Left = x - okButton.Width - 4;
            cancelButton.Left = x + 4;
            // Centres the buttons vertically in the space below the group box. With a panel height
            // of 293, a group box height of 244 and a button height of 28, the offset is
            // (293-244-28)/2=10 and the top is 254. With a width of 947, x=473, so OK sits at 369
            // and Cancel at 477.
            okButton.Top = cancelButton.Top = groupBox1.Bottom + (rect.Height - groupBox1.Height - okButton.Height) / 2;
        }
        #endregion

        private void LinearGradientForm_Load(object sender, EventArgs e)
        {
            ResizeForm();
        }

        // --------------------------------------------------------------
        // Toolbar Handling
        // --------------------------------------------------------------
        #region ToolbarStrip Handling
        #region Random
        private void preview_RandomValues(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            updating = true;

            try
            {
                // After the random values are drawn, the gradient type and angle are forced back,
                // so this form always shows a linear gradient at angle 0.
                filter.RandomValues();

                filter.GradientType = GradientType.Linear;
                filter.Angle = 0;

                // Syncs the trackbar with the new random count while updating is set.
                trackColorCount.Value = filter.Count;

                gradientControl.RandomColors();

                RefreshFilter();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }

            // Is reached after the catch as well, so a failure does not leave the handlers blocked
            // or the wait cursor showing.
            updating = false;

            Cursor = Cursors.Default;
        }
        #endregion

        #region RefreshControls()
        private void preview_RefreshControls(object sender, RefreshControlsEventArgs e)
        {
            // Reassigning the same filter reruns the setter, which reloads every control from the
            // filter's current values and redraws the preview.
            Filter = Filter;
            ResizeForm();
        }
        #endregion

        #region RefreshForm()
        private void preview_RefreshForm(object sender, EventArgs e)
        {
            Refresh();
        }
        #endregion
        #endregion

        #region Help
        private void preview_Help(object sender, EventArgs e)
        {
            // kann es vorkommen, dass MCFractalEditGradient benutzt wird??? Can EditGradient used from FractalForm (MCFractalEditGradient is used), true Task#40-IndexOutOfRangeExcepetion
            filter.SetEffectType();
            // SetEffectType runs first so that GetEffectType reports the current type. A
            // FractalEditGradient type opens the MCGradient help instead.
            helpDelegate?.Invoke(filter.GetEffectType() == EffectType.FractalEditGradient ? EffectType.MCGradient : filter.GetEffectType());
        }
        #endregion

        #region Events
        #region trackColorCount_SliderMouseUp
        private void trackColorCount_SliderMouseUp(object sender, EventArgs e)
        {
            // Skips the change made while the setter or the random handler loads values.
            if (updating)
            {
                return;
            }

            Cursor = Cursors.WaitCursor;

            try
            {
                gradientControl.ColorCount = trackColorCount.Value;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }

            Cursor = Cursors.Default;
        }
        #endregion

        #region cmbOpacity_SelectedIndexChanged
        private void cmbOpacity_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (updating)
            {
                return;
            }

            Cursor = Cursors.WaitCursor;

            try
            {
                // Uses the index directly as the opacity, from 0 to 100.
                filter.Opacity = cmbOpacity.SelectedIndex;

                RefreshFilter();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }

            Cursor = Cursors.Default;
        }
        #endregion

        #region EditGradient
        #region RefreshFilter()
        private void gradientControl_RefreshFilter(object sender, EventArgs e)
        {
            RefreshFilter();
        }

        #endregion

        #region ColorCount_Changed
        private void gradientControl_ColorCount_Changed(object sender, EventArgs e)
        {
            updating = true;

            try
            {
                // Updates the trackbar under the updating flag so the new count is not sent back
                // into gradientControl.
                trackColorCount.Value = filter.Count;
                RefreshFilter();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }

            updating = false;
        }
        #endregion

        #region Random_Colors
        private void gradientControl_Random_Colors(object sender, EventArgs e)
        {
            RefreshFilter();
        }
        #endregion

        #endregion
        #endregion
    }
}
