/*
 * Edits a multi-stop gradient (MCGradient) through a strip of stops, a colour picker, an opacity
 * trackbar and a position drop-down. Each edit is written into the gradient object held by the
 * control, and RefreshFilter is raised so the owner can redraw. Handlers do nothing until the
 * Filter setter has supplied a gradient, because each one returns while mcGradient is null. The
 * updating flag is shared by the handlers. Code that pushes gradient values into the child
 * controls sets it first, so the change events those writes fire return early instead of writing
 * the same values back into the gradient.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RenleZa.Controls
{

    public class GradientControl : ToolTipControl
    {
        /// <summary>
        /// Public field holding the gradient being edited. The Filter setter stores the caller's
        /// object here by cast, so edits made through this control change that same object.
        /// </summary>
        public MCGradient mcGradient;
        /// <summary>
        /// True while the control itself is writing gradient values into child controls. Change
        /// handlers that check it return without writing back.
        /// </summary>
        private bool updating;

        private IContainer components;
        private GroupBox groupBoxColorStops;
        private Label lblColor;
        private Button btnDelete;
        private Label lblPercentage;
        private ComboBox cmbPosition;
        private Label lblPosition;
        private CheckBox chkAlternating;
        private ButtonReload btnResetPositions;
        private Label lblResetPositions;
        private ColorBlendPicker colorBlendPicker;
        private ButtonRandomColors btnRandomColors;
        private Label lblRandomColors;
        private ButtonReverse btnReverseColors;
        private Label lblReverseColors;
        private MyTrackbar trackOpacity;
        private ColorAndPicker colorAndPicker;

        public event EventHandler RefreshFilter;
        public event EventHandler ColorCount_Changed;
        public event EventHandler Random_Colors;

        public GradientControl()
        {
            InitializeComponent();

            updating = true;
            try
            {
                cmbPosition.Items.Clear();
                // Fills 1001 entries from "0.0" to "100.0" in steps of one tenth, so list index i
                // stands for a gradient position of i / 1000. For example, index 255 shows "25.5"
                // and means 0.255. Invariant formatting keeps the decimal point the same in every
                // culture.
                for (int i = 0; i <= 1000; i++)
                    cmbPosition.Items.Add((i / 10f).ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));

                cmbPosition.SelectedIndex = 0;
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }

            // Each icon-only button carries its description item in Tag before SetToolTip wires
            // the show and hide handlers to it.
            btnResetPositions.Tag = LanguageItem.DESC_ResetPositions;
            btnRandomColors.Tag = LanguageItem.DESC_RandomColors;
            btnReverseColors.Tag = LanguageItem.DESC_ReverseColors;
            LayoutHelper.SetToolTip(btnResetPositions, ShowToolTip, HideToolTip);
            LayoutHelper.SetToolTip(btnRandomColors, ShowToolTip, HideToolTip);
            LayoutHelper.SetToolTip(btnReverseColors, ShowToolTip, HideToolTip);

            updating = false;
        }

        /// <summary>
        /// Localises the captions and initialises the child pickers. The trackbar gets a range of 0
        /// to 100 and starts at 100. staticVariables is not declared in this class, so it comes
        /// from the base class.
        /// </summary>
        public void Init(StaticVariables staticVariables)
        {
            this.staticVariables = staticVariables;
            int languageIndex = staticVariables.language;

            colorAndPicker.Init(staticVariables);
            colorBlendPicker.Init(staticVariables);
            groupBoxColorStops.Text = LP.Text(languageIndex, LanguageItem.ColorStops);
            lblColor.Text = LP.Text(languageIndex, LanguageItem.Color);
            trackOpacity.Init(languageIndex, LanguageItem.Opacity, 0, 100, 100);
            lblPosition.Text = LP.Text(languageIndex, LanguageItem.Position);
            btnDelete.Text = LP.Text(languageIndex, LanguageItem.Delete);
            lblResetPositions.Text = LP.Text(languageIndex, LanguageItem.ResetPositions);
            chkAlternating.Text = LP.Text(languageIndex, LanguageItem.AlternatingColors);
            lblRandomColors.Text = LP.Text(languageIndex, LanguageItem.RandomColors);
            lblReverseColors.Text = LP.Text(languageIndex, LanguageItem.ReverseColors);
        }

        /// <summary>
        /// The getter returns the current gradient, or null before the first set. The setter
        /// ignores null and casts any other value to MCGradient, so a different IFilter type
        /// throws. It then syncs the pickers while updating is set, so their change events do not
        /// write back.
        /// </summary>
        public IFilter Filter
        {
            get { return mcGradient; }
            set
            {
                if (value == null)
                    return;

                updating = true;
                mcGradient = (MCGradient)value;
                colorBlendPicker.Filter = mcGradient;
                chkAlternating.Checked = mcGradient.Alternating;
                int selectedIndex = colorBlendPicker.SelectedIndex;
                colorAndPicker.Color = mcGradient.GetColor(selectedIndex);
                // The first and last stops are the fixed ends of the gradient, so the position
                // controls are shown only for inner stops. With 4 stops, indices 1 and 2 show
                // them, while 0 and 3 hide them.
                bool visible = cmbPosition.Visible = lblPercentage.Visible = selectedIndex != 0 && selectedIndex != mcGradient.Count - 1;
                lblPosition.Visible = visible;
                updating = false;
            }
        }

        /// <summary>
        /// Sets the stop count, then clamps the selection to stay a valid index. With index 4
        /// selected, shrinking to 3 stops moves the selection to 2. The no-argument IndexChanged
        /// refresh then reloads colour, opacity and position for that stop before the strip
        /// repaints and RefreshFilter is raised.
        /// </summary>
        public int ColorCount
        {
            set
            {
                if (mcGradient == null)
                    return;

                mcGradient.Count = value;
                colorBlendPicker.SelectedIndex = Math.Min(colorBlendPicker.SelectedIndex, mcGradient.Count - 1);
                colorBlendPicker_IndexChanged();
                colorBlendPicker.Invalidate();
                Utility.RaiseEvent(this, RefreshFilter);
            }
        }

        /// <summary>
        /// Writes the colour chosen in the colour picker into the selected stop, then repaints the
        /// strip so the new colour appears there.
        /// </summary>
        private void colorAndPicker_ColorChanged(object sender, EventArgs e)
        {
            if (updating || mcGradient == null)
                return;

            Cursor = Cursors.WaitCursor;
            try
            {
                mcGradient.SetColor(colorBlendPicker.SelectedIndex, colorAndPicker.Color);
                colorBlendPicker.Invalidate();
                Utility.RaiseEvent(this, RefreshFilter);
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Runs when the strip reports a colour change. It reads the stop's colour from the
        /// gradient into the colour picker, the opposite direction to colorAndPicker_ColorChanged.
        /// </summary>
        private void colorBlendPicker_ColorChanged(object sender, EventArgs e)
        {
            if (updating || mcGradient == null)
                return;

            Cursor = Cursors.WaitCursor;
            try
            {
                updating = true;
                colorAndPicker.Color = mcGradient.GetColor(colorBlendPicker.SelectedIndex);
                Utility.RaiseEvent(this, RefreshFilter);
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            // This handler sets updating before the colorAndPicker.Color write above. The reset
            // clears that flag again.
            updating = false;
            Cursor = Cursors.Default;
        }

        private void colorBlendPicker_IndexChanged(object sender, EventArgs e)
        {
            colorBlendPicker_IndexChanged();
        }

        /// <summary>
        /// Mirrors a stop dragged in the strip into the drop-down. A position of 0.4567 truncates
        /// to index 456 ("45.6") and is clamped to 0..1000. updating stops the drop-down's own
        /// handler from writing the truncated value back into the gradient.
        /// </summary>
        private void colorBlendPicker_PositionChanged(object sender, EventArgs e)
        {
            if (updating || mcGradient == null)
                return;

            updating = true;
            try
            {
                cmbPosition.SelectedIndex = Utility.Clamp((int)(colorBlendPicker.GetPosition() * 1000), 0, cmbPosition.Items.Count - 1);
                Utility.RaiseEvent(this, RefreshFilter);
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            updating = false;
        }

        /// <summary>
        /// Shared refresh after the selection changes, called by the IndexChanged event, ColorCount
        /// and btnDelete_Click. It loads the stop's colour, its opacity from COLOR_OPACITY at the
        /// same index and, for inner stops, its position. It does not test updating first, so
        /// callers may already hold the flag, and it clears the flag on exit.
        /// </summary>
        private void colorBlendPicker_IndexChanged()
        {
            if (mcGradient == null)
                return;

            updating = true;
            try
            {
                int selectedIndex = colorBlendPicker.SelectedIndex;
                colorAndPicker.Color = mcGradient.GetColor(selectedIndex);
                trackOpacity.Value = mcGradient.COLOR_OPACITY[selectedIndex];
                bool visible;
                if (selectedIndex == 0 || selectedIndex == mcGradient.Count - 1)
                {
                    lblPosition.Visible = cmbPosition.Visible = lblPercentage.Visible = visible = false;
                }
                else
                {
                    // Maps the stored position to a list index in the same way as the drag
                    // handler. A position of 0.25 gives index 250.
                    cmbPosition.SelectedIndex = Utility.Clamp((int)(mcGradient.GetPosition(selectedIndex) * 1000), 0, cmbPosition.Items.Count - 1);
                    lblPosition.Visible = cmbPosition.Visible = lblPercentage.Visible = visible = true;
                }
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            updating = false;
        }

        /// <summary>
        /// Applies the trackbar value, 0 to 100 as set in Init, as the selected stop's opacity and
        /// repaints the strip.
        /// </summary>
        private void trackOpacity_ValueChanged(object sender, EventArgs e)
        {
            if (updating || mcGradient == null)
                return;
            try
            {
                mcGradient.SetOpacity(colorBlendPicker.SelectedIndex, trackOpacity.Value);
                colorBlendPicker.Invalidate();
                Utility.RaiseEvent(this, RefreshFilter);
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            updating = false;
        }

        /// <summary>
        /// Converts the list index back to a 0..1 position, so index 725 gives 0.725. The position
        /// is stored in the gradient and the stop's marker in the strip is moved to match. End
        /// stops are skipped, matching the hidden position controls.
        /// </summary>
        private void cmbPosition_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (updating || mcGradient == null)
                return;

            try
            {
                int selectedIndex = colorBlendPicker.SelectedIndex;
                if (selectedIndex != 0 && selectedIndex != mcGradient.Count - 1)
                {
                    float position = cmbPosition.SelectedIndex / 1000f;
                    mcGradient.SetPosition(selectedIndex, position);
                    colorBlendPicker.SetPosition(position);
                    colorBlendPicker.Invalidate();
                    Utility.RaiseEvent(this, RefreshFilter);
                }
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            updating = false;
        }

        /// <summary>
        /// Removes the selected stop only when DeleteStop reports success, then pulls the selection
        /// back inside the new count. Deleting index 3 of 4 stops leaves 3 stops with index 2
        /// selected. ColorCount_Changed is raised here rather than RefreshFilter.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (mcGradient == null)
                return;

            updating = true;
            try
            {
                if (mcGradient.DeleteStop(colorBlendPicker.SelectedIndex))
                {
                    if (colorBlendPicker.SelectedIndex >= mcGradient.Count)
                        colorBlendPicker.SelectedIndex = mcGradient.Count - 1;
                    colorBlendPicker_IndexChanged();
                    colorBlendPicker.Invalidate();
                    Utility.RaiseEvent(this, ColorCount_Changed);
                }
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            updating = false;
        }

        /// <summary>
        /// Asks the gradient to respace its stop positions and repaints the strip. The position
        /// drop-down is not reloaded here.
        /// </summary>
        private void btnResetPositions_Click(object sender, EventArgs e)
        {
            if (updating || mcGradient == null)
                return;

            Cursor = Cursors.WaitCursor;
            try
            {
                mcGradient.ResetPositions();
                colorBlendPicker.Invalidate();
                Utility.RaiseEvent(this, RefreshFilter);
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Stores the alternating setting, then reads the selected stop's colour again, because
        /// GetColor is queried after the mode has changed.
        /// </summary>
        private void chkAlternating_CheckedChanged(object sender, EventArgs e)
        {
            if (updating || mcGradient == null)
                return;

            Cursor = Cursors.WaitCursor;
            try
            {
                updating = true;
                mcGradient.Alternating = chkAlternating.Checked;
                colorAndPicker.Color = mcGradient.GetColor(colorBlendPicker.SelectedIndex);
                colorBlendPicker.Invalidate();
                Utility.RaiseEvent(this, RefreshFilter);
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            updating = false;
            Cursor = Cursors.Default;
        }

        private void btnRandomColors_Click(object sender, EventArgs e)
        {
            if (mcGradient == null)
                return;

            Cursor = Cursors.WaitCursor;
            try
            {
                RandomColors();
                Utility.RaiseEvent(this, Random_Colors);
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Public so an owner can randomise without the button. It reloads the colour picker and
        /// repaints the strip but raises no event itself, while the click handler raises
        /// Random_Colors after calling it.
        /// </summary>
        public void RandomColors()
        {
            try
            {
                updating = true;
                mcGradient.RandomColors();
                colorAndPicker.Color = mcGradient.GetColor(colorBlendPicker.SelectedIndex);
                colorBlendPicker.Invalidate();
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            updating = false;
        }

        /// <summary>
        /// Reverses the stop colours, then reloads the selected stop's colour from the reordered
        /// gradient.
        /// </summary>
        private void btnReverseColors_Click(object sender, EventArgs e)
        {
            if (mcGradient == null)
                return;

            Cursor = Cursors.WaitCursor;
            try
            {
                updating = true;
                mcGradient.ReverseColors();
                colorAndPicker.Color = mcGradient.GetColor(colorBlendPicker.SelectedIndex);
                colorBlendPicker.Invalidate();
                Utility.RaiseEvent(this, RefreshFilter);
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            updating = false;
            Cursor = Cursors.Default;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The blend strip spans the top, the per-stop editors sit in the group box below it, and
        /// the three icon buttons with their labels form the bottom row. Every event handler of the
        /// control is attached here.
        /// </summary>
        private void InitializeComponent()
        {
            groupBoxColorStops = new GroupBox();
            trackOpacity = new MyTrackbar();
            colorAndPicker = new ColorAndPicker();
            lblColor = new Label();
            btnDelete = new Button();
            lblPercentage = new Label();
            cmbPosition = new ComboBox();
            lblPosition = new Label();
            chkAlternating = new CheckBox();
            lblResetPositions = new Label();
            lblRandomColors = new Label();
            lblReverseColors = new Label();
            btnReverseColors = new ButtonReverse();
            btnResetPositions = new ButtonReload();
            btnRandomColors = new ButtonRandomColors();
            colorBlendPicker = new ColorBlendPicker();
            groupBoxColorStops.SuspendLayout();
            ((ISupportInitialize)btnReverseColors).BeginInit();
            ((ISupportInitialize)btnResetPositions).BeginInit();
            ((ISupportInitialize)btnRandomColors).BeginInit();
            SuspendLayout();

            groupBoxColorStops.Controls.Add(trackOpacity);
            groupBoxColorStops.Controls.Add(colorAndPicker);
            groupBoxColorStops.Controls.Add(lblColor);
            groupBoxColorStops.Controls.Add(btnDelete);
            groupBoxColorStops.Controls.Add(lblPercentage);
            groupBoxColorStops.Controls.Add(cmbPosition);
            groupBoxColorStops.Controls.Add(lblPosition);
            groupBoxColorStops.Location = new Point(0, 68);
            groupBoxColorStops.Margin = new Padding(4, 5, 4, 5);
            groupBoxColorStops.Name = "groupBoxColorStops";
            groupBoxColorStops.Padding = new Padding(4, 5, 4, 5);
            groupBoxColorStops.Size = new Size(869, 70);
            groupBoxColorStops.TabIndex = 129;
            groupBoxColorStops.TabStop = false;
            groupBoxColorStops.Text = "Color Stops";

            trackOpacity.BackColor = SystemColors.Control;
            trackOpacity.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            trackOpacity.GradientColor1 = Color.Black;
            trackOpacity.GradientColor2 = Color.White;
            trackOpacity.Location = new Point(156, 28);
            trackOpacity.Margin = new Padding(4, 5, 4, 5);
            trackOpacity.Name = "trackOpacity";
            trackOpacity.Size = new Size(395, 32);
            trackOpacity.TabIndex = 123;
            trackOpacity.Value = 100;
            trackOpacity.ValueChanged += trackOpacity_ValueChanged;

            colorAndPicker.Color = Color.White;
            colorAndPicker.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            colorAndPicker.Location = new Point(72, 28);
            colorAndPicker.Margin = new Padding(5, 8, 5, 8);
            colorAndPicker.Name = "colorAndPicker";
            colorAndPicker.Size = new Size(72, 32);
            colorAndPicker.TabIndex = 122;
            colorAndPicker.ColorChanged += colorAndPicker_ColorChanged;

            lblColor.AutoSize = true;
            lblColor.Location = new Point(8, 32);
            lblColor.Margin = new Padding(4, 0, 4, 0);
            lblColor.Name = "lblColor";
            lblColor.Size = new Size(45, 20);
            lblColor.TabIndex = 100;
            lblColor.Text = "Color";

            btnDelete.Location = new Point(752, 28);
            btnDelete.Margin = new Padding(4, 5, 4, 5);
            btnDelete.Name = "btnDelete";
            btnDelete.Size = new Size(107, 28);
            btnDelete.TabIndex = 121;
            btnDelete.Text = "Delete";
            btnDelete.Click += btnDelete_Click;

            lblPercentage.AutoSize = true;
            lblPercentage.Location = new Point(720, 32);
            lblPercentage.Margin = new Padding(4, 0, 4, 0);
            lblPercentage.Name = "lblPercentage";
            lblPercentage.Size = new Size(21, 20);
            lblPercentage.TabIndex = 120;
            lblPercentage.Text = "%";

            cmbPosition.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbPosition.Location = new Point(644, 28);
            cmbPosition.Margin = new Padding(4, 5, 4, 5);
            cmbPosition.Name = "cmbPosition";
            cmbPosition.Size = new Size(68, 28);
            cmbPosition.TabIndex = 119;
            cmbPosition.SelectedIndexChanged += cmbPosition_SelectedIndexChanged;

            lblPosition.Location = new Point(564, 32);
            lblPosition.Margin = new Padding(4, 0, 4, 0);
            lblPosition.Name = "lblPosition";
            lblPosition.Size = new Size(75, 20);
            lblPosition.TabIndex = 118;
            lblPosition.Text = "Position";
            lblPosition.TextAlign = ContentAlignment.TopRight;

            chkAlternating.AutoSize = true;
            chkAlternating.Location = new Point(208, 150);
            chkAlternating.Margin = new Padding(4, 5, 4, 5);
            chkAlternating.Name = "chkAlternating";
            chkAlternating.Size = new Size(151, 24);
            chkAlternating.TabIndex = 128;
            chkAlternating.Text = "Alternating Colors";
            chkAlternating.UseVisualStyleBackColor = true;
            chkAlternating.CheckedChanged += chkAlternating_CheckedChanged;

            lblResetPositions.AutoSize = true;
            lblResetPositions.Location = new Point(36, 152);
            lblResetPositions.Margin = new Padding(4, 0, 4, 0);
            lblResetPositions.Name = "lblResetPositions";
            lblResetPositions.Size = new Size(107, 20);
            lblResetPositions.TabIndex = 127;
            lblResetPositions.Text = "Reset Positions";

            lblRandomColors.AutoSize = true;
            lblRandomColors.Location = new Point(468, 152);
            lblRandomColors.Margin = new Padding(4, 0, 4, 0);
            lblRandomColors.Name = "lblRandomColors";
            lblRandomColors.Size = new Size(111, 20);
            lblRandomColors.TabIndex = 124;
            lblRandomColors.Text = "Random Colors";

            lblReverseColors.AutoSize = true;
            lblReverseColors.Location = new Point(690, 150);
            lblReverseColors.Margin = new Padding(4, 0, 4, 0);
            lblReverseColors.Name = "lblReverseColors";
            lblReverseColors.Size = new Size(106, 20);
            lblReverseColors.TabIndex = 131;
            lblReverseColors.Text = "Reverse Colors";

            btnReverseColors.Location = new Point(656, 148);
            btnReverseColors.Name = "btnReverseColors";
            btnReverseColors.Size = new Size(28, 28);
            btnReverseColors.TabIndex = 0;
            btnReverseColors.Click += btnReverseColors_Click;

            btnResetPositions.Location = new Point(0, 148);
            btnResetPositions.Name = "btnResetPositions";
            btnResetPositions.Size = new Size(28, 28);
            btnResetPositions.TabIndex = 132;
            btnResetPositions.Click += btnResetPositions_Click;

            btnRandomColors.Location = new Point(432, 148);
            btnRandomColors.Name = "btnRandomColors";
            btnRandomColors.Size = new Size(28, 28);
            btnRandomColors.TabIndex = 132;
            btnRandomColors.Click += btnRandomColors_Click;

            colorBlendPicker.Location = new Point(0, 0);
            colorBlendPicker.Margin = new Padding(4, 5, 4, 5);
            colorBlendPicker.Name = "colorBlendPicker";
            colorBlendPicker.SelectedIndex = 0;
            colorBlendPicker.Size = new Size(869, 64);
            colorBlendPicker.TabIndex = 125;
            colorBlendPicker.ColorChanged += colorBlendPicker_ColorChanged;
            colorBlendPicker.PositionChanged += colorBlendPicker_PositionChanged;
            colorBlendPicker.IndexChanged += colorBlendPicker_IndexChanged;

            Controls.Add(btnReverseColors);
            Controls.Add(lblReverseColors);
            Controls.Add(groupBoxColorStops);
            Controls.Add(chkAlternating);
            Controls.Add(btnResetPositions);
            Controls.Add(lblResetPositions);
            Controls.Add(colorBlendPicker);
            Controls.Add(btnRandomColors);
            Controls.Add(lblRandomColors);
            Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            Margin = new Padding(4, 5, 4, 5);
            Name = "GradientControl";
            Size = new Size(876, 185);
            groupBoxColorStops.ResumeLayout(false);
            groupBoxColorStops.PerformLayout();
            ((ISupportInitialize)btnReverseColors).EndInit();
            ((ISupportInitialize)btnResetPositions).EndInit();
            ((ISupportInitialize)btnRandomColors).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
