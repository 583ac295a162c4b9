/*
 * Edits the settings of a multi-color gradient filter and shows the result in a live preview. The
 * Filter setter loads the filter's values into the combo boxes and trackbars while the updating
 * flag is set, so their change handlers do not write those values back. After that, each handler
 * writes one value into the filter and asks the preview to refresh. The gradient type combo
 * decides which controls are visible. The gradient color editor and the preview raise events that
 * the form answers by re-syncing its controls or refreshing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RenleZa
{
    public class MCGradientForm : Form
    {
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        public static extern IntPtr CreateDC(string strDriver, string strDevice, string strOutput, IntPtr pData);
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        public static extern int GetPixel(IntPtr hdc, int x, int y);

        private AdobeColorPicker.ColorPickerForm colorPickerForm = new AdobeColorPicker.ColorPickerForm(Color.Black, null);
        /// <summary>
        /// Reused by cmbMethod_DrawItem to paint each shape entry. Every property it depends on is
        /// reset before each draw, so no state carries over from one item to the next.
        /// </summary>
        private Shape shape = new Shape();

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private Preview preview;
        private System.Windows.Forms.ComboBox cmbMode;
        private System.Windows.Forms.Label lblType;
        private MyTrackbar trackAngle;
        private MyTrackbar trackColorCount;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblOpacity;
        private System.Windows.Forms.ComboBox cmbOpacity;
        private System.Windows.Forms.ComboBox cmbMethod;
        private MyTrackbar trackY;
        private MyTrackbar trackX;
        private System.Windows.Forms.Panel panel1;
        private RenleZa.Controls.GradientControl gradientControl;

        /// <summary>
        /// Set by Init. The Filter setter reads its language field, so Init must run before Filter
        /// is assigned, or the setter throws a NullReferenceException.
        /// </summary>
        private StaticVariables staticVariables;
        /// <summary>
        /// May be null; preview_Help checks it before calling.
        /// </summary>
        private HelpDelegate helpDelegate;

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.gradientControl = new RenleZa.Controls.GradientControl();
            this.trackY = new RenleZa.MyTrackbar();
            this.trackX = new RenleZa.MyTrackbar();
            this.trackColorCount = new RenleZa.MyTrackbar();
            this.trackAngle = new RenleZa.MyTrackbar();
            this.lblType = new System.Windows.Forms.Label();
            this.cmbMode = new System.Windows.Forms.ComboBox();
            this.lblOpacity = new System.Windows.Forms.Label();
            this.cmbOpacity = new System.Windows.Forms.ComboBox();
            this.cmbMethod = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.preview = new RenleZa.Preview();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(452, 288);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(100, 28);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(348, 288);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(100, 28);
            this.okButton.TabIndex = 7;
            this.okButton.Text = "OK";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.gradientControl);
            this.groupBox1.Controls.Add(this.trackY);
            this.groupBox1.Controls.Add(this.trackX);
            this.groupBox1.Controls.Add(this.trackColorCount);
            this.groupBox1.Controls.Add(this.trackAngle);
            this.groupBox1.Controls.Add(this.lblType);
            this.groupBox1.Controls.Add(this.cmbMode);
            this.groupBox1.Controls.Add(this.lblOpacity);
            this.groupBox1.Controls.Add(this.cmbOpacity);
            this.groupBox1.Controls.Add(this.cmbMethod);
            this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox1.Location = new System.Drawing.Point(8, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(892, 280);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            // 
            // gradientControl
            // 
            this.gradientControl.Filter = null;
            this.gradientControl.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.gradientControl.Location = new System.Drawing.Point(10, 93);
            this.gradientControl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.gradientControl.Name = "gradientControl";
            this.gradientControl.Size = new System.Drawing.Size(876, 179);
            this.gradientControl.TabIndex = 116;
            this.gradientControl.RefreshFilter += new System.EventHandler(this.gradientControl_RefreshFilter);
            this.gradientControl.ColorCount_Changed += new System.EventHandler(this.gradientControl_ColorCount_Changed);
            this.gradientControl.Random_Colors += new System.EventHandler(this.gradientControl_Random_Colors);
            // 
            // trackY
            // 
            this.trackY.BackColor = System.Drawing.SystemColors.Control;
            this.trackY.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.trackY.GradientColor1 = System.Drawing.Color.Black;
            this.trackY.GradientColor2 = System.Drawing.Color.White;
            this.trackY.Location = new System.Drawing.Point(514, 57);
            this.trackY.Name = "trackY";
            this.trackY.Size = new System.Drawing.Size(280, 28);
            this.trackY.TabIndex = 115;
            this.trackY.Value = 50;
            this.trackY.ValueChanged += new System.EventHandler(this.trackY_ValueChanged);
            // 
            // trackX
            // 
            this.trackX.BackColor = System.Drawing.SystemColors.Control;
            this.trackX.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.trackX.GradientColor1 = System.Drawing.Color.Black;
            this.trackX.GradientColor2 = System.Drawing.Color.White;
            this.trackX.Location = new System.Drawing.Point(514, 25);
            this.trackX.Name = "trackX";
            this.trackX.Size = new System.Drawing.Size(280, 28);
            this.trackX.TabIndex = 114;
            this.trackX.Value = 50;
            this.trackX.ValueChanged += new System.EventHandler(this.trackX_ValueChanged);
            // 
            // trackColorCount
            // 
            this.trackColorCount.BackColor = System.Drawing.SystemColors.Control;
            this.trackColorCount.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.trackColorCount.GradientColor1 = System.Drawing.Color.Black;
            this.trackColorCount.GradientColor2 = System.Drawing.Color.White;
            this.trackColorCount.Location = new System.Drawing.Point(224, 28);
            this.trackColorCount.Name = "trackColorCount";
            this.trackColorCount.Size = new System.Drawing.Size(280, 28);
            this.trackColorCount.TabIndex = 1;
            this.trackColorCount.ValueChanged += new System.EventHandler(this.trackColorCount_ValueChanged);
            // 
            // trackAngle
            // 
            this.trackAngle.BackColor = System.Drawing.SystemColors.Control;
            this.trackAngle.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.trackAngle.GradientColor1 = System.Drawing.Color.Black;
            this.trackAngle.GradientColor2 = System.Drawing.Color.White;
            this.trackAngle.Location = new System.Drawing.Point(224, 60);
            this.trackAngle.Name = "trackAngle";
            this.trackAngle.Size = new System.Drawing.Size(280, 28);
            this.trackAngle.TabIndex = 13;
            this.trackAngle.ValueChanged += new System.EventHandler(this.trackAngle_ValueChanged);
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.Location = new System.Drawing.Point(12, 28);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(40, 20);
            this.lblType.TabIndex = 78;
            this.lblType.Text = "Type";
            // 
            // cmbMode
            // 
            this.cmbMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMode.Location = new System.Drawing.Point(116, 27);
            this.cmbMode.Name = "cmbMode";
            this.cmbMode.Size = new System.Drawing.Size(100, 28);
            this.cmbMode.TabIndex = 77;
            this.cmbMode.SelectedIndexChanged += new System.EventHandler(this.cmbMode_SelectedIndexChanged);
            // 
            // lblOpacity
            // 
            this.lblOpacity.AutoSize = true;
            this.lblOpacity.Location = new System.Drawing.Point(12, 60);
            this.lblOpacity.Name = "lblOpacity";
            this.lblOpacity.Size = new System.Drawing.Size(60, 20);
            this.lblOpacity.TabIndex = 82;
            this.lblOpacity.Text = "Opacity";
            // 
            // cmbOpacity
            // 
            this.cmbOpacity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOpacity.Location = new System.Drawing.Point(116, 60);
            this.cmbOpacity.Name = "cmbOpacity";
            this.cmbOpacity.Size = new System.Drawing.Size(100, 28);
            this.cmbOpacity.TabIndex = 83;
            this.cmbOpacity.SelectedIndexChanged += new System.EventHandler(this.cmbOpacity_SelectedIndexChanged);
            // 
            // cmbMethod
            // 
            this.cmbMethod.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMethod.IntegralHeight = false;
            this.cmbMethod.ItemHeight = 44;
            this.cmbMethod.Location = new System.Drawing.Point(804, 28);
            this.cmbMethod.MaxDropDownItems = 4;
            this.cmbMethod.Name = "cmbMethod";
            this.cmbMethod.Size = new System.Drawing.Size(77, 50);
            this.cmbMethod.TabIndex = 85;
            this.cmbMethod.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbMethod_DrawItem);
            this.cmbMethod.SelectedIndexChanged += new System.EventHandler(this.cmbMethod_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cancelButton);
            this.panel1.Controls.Add(this.okButton);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 292);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(950, 326);
            this.panel1.TabIndex = 7;
            // 
            // preview
            // 
            this.preview.Cursor = System.Windows.Forms.Cursors.Default;
            this.preview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.preview.Filter = null;
            this.preview.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.preview.Image = null;
            this.preview.Location = new System.Drawing.Point(0, 0);
            this.preview.Name = "preview";
            this.preview.Size = new System.Drawing.Size(950, 292);
            this.preview.TabIndex = 2;
            this.preview.RefreshControls += new RenleZa.RefreshControlsEventHandler(this.preview_RefreshControls);
            this.preview.Help += new System.EventHandler(this.preview_Help);
            this.preview.RandomValues += new System.EventHandler(this.preview_RandomValues);
            this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
            // 
            // MCGradientForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(7, 20);
            this.ClientSize = new System.Drawing.Size(950, 618);
            this.Controls.Add(this.preview);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "MCGradientForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Multi Color Gradient";
            this.Load += new System.EventHandler(this.MCGradientForm_Load);
            this.Resize += new System.EventHandler(this.MCGradientForm_Resize);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        #region Constructor, Init
        /// <summary>
        /// cmbMethod gets one numeric item per SHAPE_TYPE entry; the items are only indices, and
        /// cmbMethod_DrawItem paints the actual shapes. cmbOpacity gets 101 items, 0 to 100, so its
        /// selected index equals the opacity value.
        /// </summary>
        public MCGradientForm() {
            InitializeComponent();
            new SortTabIndex().Sort(this);

            Utility.SetWindowSize(this, false);

            // filter is still null here, and the selection handlers would dereference it, so
            // updating must be true while items are selected.
            updating = true;
            try {
                cmbMethod.Items.Clear();
                for (int i = 0; i < MCGradient.SHAPE_TYPE.Length; i++) {
                    cmbMethod.Items.Add(i.ToString());
                }
                cmbMethod.SelectedIndex = 0;

                cmbOpacity.Items.Clear();
                for (int i = 0; i <= 100; i++) {
                    cmbOpacity.Items.Add(i.ToString());
                }
                // Index 100 is the last item, meaning full opacity.
                cmbOpacity.SelectedIndex = 100;
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }

            updating = false;
        }

        /// <summary>
        /// Must be called before Filter is assigned. The cmbMode items are added in the order
        /// linear, radial, square, shape. SetGradientType relies on that order when it maps indices
        /// 0 to 3 onto gradient types.
        /// </summary>
        public void Init(StaticVariables staticVariables, RandomImagesForm randomImagesForm, HelpDelegate helpDelegate) {
            this.staticVariables = staticVariables;
            this.helpDelegate = helpDelegate;

            int n = staticVariables.language;

            gradientControl.Init(staticVariables);

            cancelButton.Text = LP.Text(n, LanguageItem.Cancel);

            preview.Init(staticVariables, randomImagesForm, true);

            trackX.Init(n, LanguageItem.X);
            trackY.Init(n, LanguageItem.Y);
            trackColorCount.Init(n, LanguageItem.Count);
            trackAngle.Init(n, LanguageItem.Angle);

            this.lblType.Text = LP.Text(n, LanguageItem.GradientType1);
            this.lblOpacity.Text = LP.Text(n, LanguageItem.Opacity);

            cmbMode.Items.Clear();
            cmbMode.Items.Add(LP.Text(n, LanguageItem.GradientLinear));
            cmbMode.Items.Add(LP.Text(n, LanguageItem.GradientRadial));
            cmbMode.Items.Add(LP.Text(n, LanguageItem.GradientSquare));
            cmbMode.Items.Add(LP.Text(n, LanguageItem.GradientShape));
        }
        #endregion

        private void MCGradientForm_Resize(object sender, System.EventArgs e) {
            ResizeForm();
        }

        #region Properties
        public Bitmap Image {
            get {
                return preview.Image;
            }
            set {
                preview.Image = value;
            }
        }

        /// <summary>
        /// The setter casts to MCGradient, so any other IFilter throws InvalidCastException. Every
        /// control assignment happens under updating so that no handler writes back or refreshes.
        /// SetGradientType then writes the type chosen by cmbMode back into the filter and sets
        /// control visibility.
        /// </summary>
        public IFilter Filter {
            get {
                return filter;
            }
            set {
                updating = true;

                this.filter = (MCGradient)value;
                gradientControl.Filter = filter;

                this.Text = filter.Name(staticVariables.language);

                cmbMethod.SelectedIndex = filter.ShapeTypeIndex;
                cmbMode.SelectedIndex = filter.GetGradientIndex();
                cmbOpacity.SelectedIndex = filter.Opacity;
                SetGradientType();

                trackColorCount.Minimum = MCGradient.MIN_COLORS;
                trackColorCount.Maximum = MCGradient.MAX_COLORS;
                trackColorCount.Value = filter.Count;

                trackAngle.Minimum = 0;
                trackAngle.Maximum = 360;
                trackAngle.Value = filter.Angle;

                trackX.Minimum = 0;
                trackX.Maximum = 100;
                trackX.Value = filter.X;

                trackY.Minimum = 0;
                trackY.Maximum = 100;
                trackY.Value = filter.Y;

                // updating is cleared before the preview receives the filter. That leaves exactly
                // one refresh, the one issued at the end of the setter.
                updating = false;
                preview.Filter = value;
                RefreshFilter();
            }
        }
        #endregion

        #region Functions
        private void RefreshFilter() {
            preview.RefreshFilter();
        }

        /// <summary>
        /// Centers the group box horizontally in panel1 and places OK and Cancel 8 px apart around
        /// the center. The buttons are also centered vertically in the space below the group box.
        /// Example: with a panel 950 wide and 326 high, n = 475, the group box left edge is 475 -
        /// 446 = 29, OK is at 371 and Cancel at 479. Their top is 280 + (326 - 280 - 28) / 2 = 289.
        /// </summary>
        private void ResizeForm() {
            // Layout is skipped while minimized; the Resize event on restore runs it again.
            if (this.WindowState == System.Windows.Forms.FormWindowState.Minimized) {
                return;
            }

            Rectangle rect = panel1.ClientRectangle;
            int n = rect.Width / 2;

            int y = rect.Y;

            groupBox1.Top = y;
            groupBox1.Left = n - groupBox1.Width / 2;

            okButton.Left = n - okButton.Width - 4;
            cancelButton.Left = n + 4;
            okButton.Top = cancelButton.Top = groupBox1.Bottom + (rect.Height - groupBox1.Height - okButton.Height) / 2;
        }
        #endregion

        /// <summary>
        /// Null until the Filter setter runs. Every handler that passes the updating check
        /// dereferences it.
        /// </summary>
        private MCGradient filter = null;

        /// <summary>
        /// Guard flag: while true, the control change handlers return at once. This stops
        /// programmatic control updates from writing into the filter or triggering refreshes.
        /// </summary>
        private bool updating = false;

        #region Preview
        private void MCGradientForm_Load(object sender, System.EventArgs e) {
            ResizeForm();
        }

        /// <summary>
        /// Lets the filter pick random values, then copies them back into the controls under
        /// updating. Only a single refresh runs, at the end. cmbOpacity and cmbMethod are not
        /// re-synced here. Any exception is shown and swallowed, so the flag and cursor are always
        /// restored afterwards.
        /// </summary>
        private void preview_RandomValues(object sender, System.EventArgs e) {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            updating = true;
            try {
                filter.RandomValues();

                cmbMode.SelectedIndex = filter.GetGradientIndex();
                SetGradientType();

                trackColorCount.Value = filter.Count;
                trackAngle.Value = filter.Angle;
                trackX.Value = filter.X;
                trackY.Value = filter.Y;

                gradientControl.RandomColors();
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }

            updating = false;
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        private void preview_RefreshControls(object sender, RefreshControlsEventArgs e) {
            // Re-running the setter reloads every control from the filter's current values and
            // refreshes the preview.
            Filter = Filter;
            ResizeForm();
        }

        private void preview_RefreshForm(object sender, System.EventArgs e) {
            this.Refresh();
        }

        private void preview_Help(object sender, System.EventArgs e) {
            if (helpDelegate != null) {
                helpDelegate(EffectType.MCGradient);
            }
        }
        #endregion

        /// <summary>
        /// Maps the cmbMode index to a GradientType and toggles controls. Linear shows only the
        /// angle. Radial and square show X and Y. Shape shows X, Y and the shape picker. With no
        /// selection (index -1), the else branch shows X and Y but leaves the filter's type
        /// unchanged.
        /// </summary>
        private void SetGradientType() {
            if (cmbMode.SelectedIndex == 0) {
                filter.GradientType = GradientType.Linear;
                trackAngle.Visible = true;
                // The chained assignment hides all three controls at once.
                trackY.Visible = cmbMethod.Visible = trackX.Visible = false;
            } else {
                trackAngle.Visible = false;
                trackY.Visible = trackX.Visible = true;

                if (cmbMode.SelectedIndex == 1) {
                    filter.GradientType = GradientType.Radial;
                    cmbMethod.Visible = false;
                } else if (cmbMode.SelectedIndex == 2) {
                    filter.GradientType = GradientType.Square;
                    cmbMethod.Visible = false;
                } else if (cmbMode.SelectedIndex == 3) {
                    filter.GradientType = GradientType.Polygon;
                    cmbMethod.Visible = true;
                }
            }

            // Repaints the form so the visibility changes appear immediately.
            this.Refresh();
        }

        private void cmbMode_SelectedIndexChanged(object sender, System.EventArgs e) {
            if (updating) {
                return;
            }

            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            try {
                SetGradientType();
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }

            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        private void trackAngle_ValueChanged(object sender, System.EventArgs e) {
            if (updating) {
                return;
            }

            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            try {
                filter.Angle = trackAngle.Value;

                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }

            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Only passes the count to the gradient control. Unlike the other handlers, it does not
        /// call RefreshFilter here.
        /// </summary>
        private void trackColorCount_ValueChanged(object sender, System.EventArgs e) {
            if (updating) {
                return;
            }

            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            try {
                gradientControl.ColorCount = trackColorCount.Value;
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }

            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        private void cmbOpacity_SelectedIndexChanged(object sender, System.EventArgs e) {
            if (updating) {
                return;
            }

            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            try {
                // The index is used directly as the opacity value, 0 to 100, because the items
                // were filled in that order.
                filter.Opacity = cmbOpacity.SelectedIndex;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }

            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Paints one shape entry. The background uses the highlight color while the item has
        /// focus. The shape is drawn into a square inset by 2 px and sized by the item height: with
        /// ItemHeight 44 that is 40 by 40.
        /// </summary>
        private void cmbMethod_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e) {
            // The index is -1 when there is no item to draw.
            if (e.Index < 0) {
                return;
            }

            try {
                Rectangle rect = e.Bounds;
                using (var b = new SolidBrush(Color.White)) {
                    if ((e.State & DrawItemState.Focus) == 0) {
                        b.Color = SystemColors.Window;
                        e.Graphics.FillRectangle(b, rect);
                    } else {
                        b.Color = SystemColors.Highlight;
                        e.Graphics.FillRectangle(b, rect);
                    }
                }

                shape.Type = MCGradient.SHAPE_TYPE[e.Index];
                shape.Count = 1;
                shape.Angle = 0;
                shape.Curve = shape.Background = shape.FillOut = false;
                shape.Width = shape.Height = 70;
                shape.Color1 = Color.Gray;
                shape.BorderColor = Color.Gray;
                shape.Border = false;
                shape.BorderWidth = 1;

                Rectangle r = new Rectangle(rect.X + 2, rect.Y + 2, rect.Height - 4, rect.Height - 4);
                shape.Draw(e.Graphics, r);
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Selecting a shape forces the polygon type. cmbMode is moved to the matching entry under
        /// updating, so its handler does not run a second refresh. Visibility already matches,
        /// because cmbMethod is only shown in shape mode.
        /// </summary>
        private void cmbMethod_SelectedIndexChanged(object sender, System.EventArgs e) {
            if (updating) {
                return;
            }

            try {
                filter.ShapeType = MCGradient.SHAPE_TYPE[cmbMethod.SelectedIndex];
                updating = true;
                filter.GradientType = GradientType.Polygon;
                cmbMode.SelectedIndex = filter.GetGradientIndex();
                updating = false;

                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        private void trackX_ValueChanged(object sender, System.EventArgs e) {
            if (updating) {
                return;
            }

            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            try {
                // X and Y range from 0 to 100, as set in the Filter setter.
                filter.X = trackX.Value;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }

            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        private void trackY_ValueChanged(object sender, System.EventArgs e) {
            if (updating) {
                return;
            }

            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            try {
                filter.Y = trackY.Value;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }

            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        #region GradientControl Events
        private void gradientControl_RefreshFilter(object sender, EventArgs e) {
            RefreshFilter();
        }

        /// <summary>
        /// Copies the editor's new count into the trackbar under updating. Otherwise
        /// trackColorCount_ValueChanged would push the same count back into the gradient control.
        /// </summary>
        private void gradientControl_ColorCount_Changed(object sender, EventArgs e) {
            updating = true;

            try {
                trackColorCount.Value = filter.Count;
                RefreshFilter();
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(this, ex);
            }

            updating = false;
        }

        /// <summary>
        /// The editor has already changed the colors; only the preview needs refreshing.
        /// </summary>
        private void gradientControl_Random_Colors(object sender, EventArgs e) {
            RefreshFilter();
        }
        #endregion
    }
}
