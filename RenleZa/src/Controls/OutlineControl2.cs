/*
 * A WinForms panel that edits the outline settings of whichever object it is bound to, a TextTool
 * or a Shape, with TextTool winning wherever both are set. Assigning TextFilter or ShapeFilter
 * copies the object's outline flag, autosize, round edges, count, size and colors into the
 * controls. The user handlers write changes back into the bound object and raise RefreshPreview.
 * The shared updating flag keeps control changes made by code from re-entering those handlers.
 * Colors move between the object, row 0 of colorPicker, the zero-based cmbColor index and
 * btnColor5's background.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RenleZa.Controls
{
    public class OutlineControl2 : UserControl
    {
				/// <summary>
				/// Built once with the control and handed to Utility.SetColor on every color button
				/// click.
				/// </summary>
				private AdobeColorPicker.ColorPickerForm colorPickerForm = new AdobeColorPicker.ColorPickerForm(Color.Black, null);

        /// <summary>
        /// Raised through RefreshFilter after a handler has changed the bound object.
        /// </summary>
        public event EventHandler RefreshPreview;

        private StaticVariables staticVariables;
				private HelpDelegate helpDelegate;

        private Button btnOutlineTool;
        private CheckBox chkOutlineAutosize;
        private CheckBox chkOutline;
        private MyTrackbar trackOutlineSize;
        private ColorPicker colorPicker;
        private MyTrackbar trackOutlineCount;
        private Label lblColors;
        private Button btnColor5;
        private ButtonPick btnPick5;
        private ButtonRandom btnRandom;
        private ComboBox cmbColor;
        private Label lblRandom;
        private Label lblColor;

        public TextTool textTool;
				public Shape shape;
        /// <summary>
        /// While true, every user handler except cmbColor_SelectedIndexChanged returns at once, so
        /// assignments made by code to checkboxes, sliders or btnColor5 are not echoed back into
        /// the object.
        /// </summary>
        private bool updating;
        /// <summary>
        /// Only stored here and handed to OutlineForm when the advanced dialog opens.
        /// </summary>
        private Bitmap previewImage;
        private CheckBox chkRoundEdge;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Raised after the advanced dialog is accepted and textTool or shape has been replaced by
		/// the edited copy.
		/// </summary>
		public event EventHandler RefreshForm;
		public event EventHandler UpdateTextColor;
		public event EventHandler Disable3D;
		public event EventHandler btnPick_Click;

        /// <summary>
        /// The combo lists "1" up to MAX_COLORS, so SelectedIndex is the zero-based color index:
        /// item "1" at index 0 edits color 0.
        /// </summary>
        public OutlineControl2()
        {
						InitializeComponent();
						
            new SortTabIndex().Sort(this);

            trackOutlineCount.Minimum = TextTool.MIN_COLORS;
            trackOutlineCount.Maximum = TextTool.MAX_COLORS;

            trackOutlineSize.Minimum = 1;
            trackOutlineSize.Maximum = 200;

            for (int i = 1; i < TextTool.MAX_COLORS + 1; i++)
                cmbColor.Items.Add(i.ToString());
            cmbColor.SelectedIndex = 0;
        }

        /// <summary>
        /// Keeps staticVariables and helpDelegate for the color picker dialog and OutlineForm, then
        /// applies localized texts for the chosen language.
        /// </summary>
        public void Init(StaticVariables staticVariables, HelpDelegate helpDelegate)
        {
						this.staticVariables = staticVariables;
						this.helpDelegate = helpDelegate;

            int language = staticVariables.language;

            colorPicker.Init(staticVariables);
            trackOutlineCount.Init(language, LanguageItem.Count);
            trackOutlineSize.Init(language, LanguageItem.Width);

            btnOutlineTool.Text = LP.Text(language, LanguageItem.Advanced);
            chkOutlineAutosize.Text = LP.Text(language, LanguageItem.AutoSize);
            chkOutline.Text = LP.Text(language, LanguageItem.OutlineTool);
            lblColors.Text = LP.Text(language, LanguageItem.Colors);
            lblRandom.Text = LP.Text(language, LanguageItem.Random);
            lblColor.Text = LP.Text(language, LanguageItem.Color);
            chkRoundEdge.Text = LP.Text(language, LanguageItem.RoundEdges);
        }

				/// <summary>
				/// Disposes only the designer container; colorPickerForm and previewImage are not
				/// touched here.
				/// </summary>
				protected override void Dispose(bool disposing)
				{
						if (disposing && (components != null))
						{
								components.Dispose();
						}
						base.Dispose(disposing);
				}

				/// <summary>
				/// Designer layout: the three full-width controls are stretched later by
				/// OutlineControl2_Resize, and each slider reacts only on SliderMouseUp, not while
				/// it is being dragged.
				/// </summary>
				private void InitializeComponent()
				{
            this.btnOutlineTool = new System.Windows.Forms.Button();
            this.chkOutlineAutosize = new System.Windows.Forms.CheckBox();
            this.chkOutline = new System.Windows.Forms.CheckBox();
            this.lblColors = new System.Windows.Forms.Label();
            this.btnColor5 = new System.Windows.Forms.Button();
            this.cmbColor = new System.Windows.Forms.ComboBox();
            this.lblRandom = new System.Windows.Forms.Label();
            this.lblColor = new System.Windows.Forms.Label();
            this.chkRoundEdge = new System.Windows.Forms.CheckBox();
            this.trackOutlineSize = new RenleZa.MyTrackbar();
            this.colorPicker = new RenleZa.Controls.ColorPicker();
            this.trackOutlineCount = new RenleZa.MyTrackbar();
            this.btnPick5 = new RenleZa.Controls.ButtonPick();
            this.btnRandom = new RenleZa.Controls.ButtonRandom();
            ((System.ComponentModel.ISupportInitialize)(this.btnPick5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRandom)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOutlineTool
            // 
            this.btnOutlineTool.Location = new System.Drawing.Point(0, 280);
            this.btnOutlineTool.Name = "btnOutlineTool";
            this.btnOutlineTool.Size = new System.Drawing.Size(140, 28);
            this.btnOutlineTool.TabIndex = 132;
            this.btnOutlineTool.Text = "Advanced";
            this.btnOutlineTool.Click += new System.EventHandler(this.btnOutlineTool_Click);
            // 
            // chkOutlineAutosize
            // 
            this.chkOutlineAutosize.AutoSize = true;
            this.chkOutlineAutosize.Location = new System.Drawing.Point(0, 96);
            this.chkOutlineAutosize.Name = "chkOutlineAutosize";
            this.chkOutlineAutosize.Size = new System.Drawing.Size(90, 24);
            this.chkOutlineAutosize.TabIndex = 131;
            this.chkOutlineAutosize.Text = "AutoSize";
            this.chkOutlineAutosize.CheckedChanged += new System.EventHandler(this.chkOutlineAutosize_CheckedChanged);
            // 
            // chkOutline
            // 
            this.chkOutline.AutoSize = true;
            this.chkOutline.Location = new System.Drawing.Point(0, 0);
            this.chkOutline.Name = "chkOutline";
            this.chkOutline.Size = new System.Drawing.Size(112, 24);
            this.chkOutline.TabIndex = 130;
            this.chkOutline.Text = "Outline Tool";
            this.chkOutline.CheckedChanged += new System.EventHandler(this.chkOutline_CheckedChanged);
            // 
            // lblColors
            // 
            this.lblColors.AutoSize = true;
            this.lblColors.Location = new System.Drawing.Point(0, 156);
            this.lblColors.Name = "lblColors";
            this.lblColors.Size = new System.Drawing.Size(51, 20);
            this.lblColors.TabIndex = 123;
            this.lblColors.Text = "Colors";
            // 
            // btnColor5
            // 
            this.btnColor5.BackColor = System.Drawing.Color.White;
            this.btnColor5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnColor5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnColor5.Location = new System.Drawing.Point(128, 212);
            this.btnColor5.Name = "btnColor5";
            this.btnColor5.Size = new System.Drawing.Size(28, 28);
            this.btnColor5.TabIndex = 125;
            this.btnColor5.UseVisualStyleBackColor = true;
            this.btnColor5.BackColorChanged += new System.EventHandler(this.btnColor5_BackColorChanged);
            this.btnColor5.Click += new System.EventHandler(this.btnColor5_Click);
            // 
            // cmbColor
            // 
            this.cmbColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbColor.Location = new System.Drawing.Point(64, 212);
            this.cmbColor.Name = "cmbColor";
            this.cmbColor.Size = new System.Drawing.Size(56, 28);
            this.cmbColor.TabIndex = 124;
            this.cmbColor.SelectedIndexChanged += new System.EventHandler(this.cmbColor_SelectedIndexChanged);
            // 
            // lblRandom
            // 
            this.lblRandom.AutoSize = true;
            this.lblRandom.Location = new System.Drawing.Point(0, 248);
            this.lblRandom.Name = "lblRandom";
            this.lblRandom.Size = new System.Drawing.Size(65, 20);
            this.lblRandom.TabIndex = 122;
            this.lblRandom.Text = "Random";
            // 
            // lblColor
            // 
            this.lblColor.AutoSize = true;
            this.lblColor.Location = new System.Drawing.Point(0, 216);
            this.lblColor.Name = "lblColor";
            this.lblColor.Size = new System.Drawing.Size(45, 20);
            this.lblColor.TabIndex = 126;
            this.lblColor.Text = "Color";
            // 
            // chkRoundEdge
            // 
            this.chkRoundEdge.AutoSize = true;
            this.chkRoundEdge.Location = new System.Drawing.Point(0, 128);
            this.chkRoundEdge.Name = "chkRoundEdge";
            this.chkRoundEdge.Size = new System.Drawing.Size(118, 24);
            this.chkRoundEdge.TabIndex = 133;
            this.chkRoundEdge.Text = "Round edges";
            this.chkRoundEdge.CheckedChanged += new System.EventHandler(this.chkRoundEdge_CheckedChanged);
            // 
            // trackOutlineSize
            // 
            this.trackOutlineSize.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineSize.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineSize.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineSize.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineSize.Location = new System.Drawing.Point(0, 60);
            this.trackOutlineSize.Name = "trackOutlineSize";
            this.trackOutlineSize.Size = new System.Drawing.Size(192, 28);
            this.trackOutlineSize.TabIndex = 128;
            this.trackOutlineSize.Value = 1;
            this.trackOutlineSize.SliderMouseUp += new System.EventHandler(this.trackOutlineSize_SliderMouseUp);
            // 
            // colorPicker
            // 
            this.colorPicker.Location = new System.Drawing.Point(0, 180);
            this.colorPicker.Name = "colorPicker";
            this.colorPicker.Size = new System.Drawing.Size(192, 24);
            this.colorPicker.TabIndex = 119;
            this.colorPicker.ValuesChanged += new System.EventHandler(this.colorPicker_ValuesChanged);
            // 
            // trackOutlineCount
            // 
            this.trackOutlineCount.BackColor = System.Drawing.SystemColors.Control;
            this.trackOutlineCount.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackOutlineCount.GradientColor1 = System.Drawing.Color.Black;
            this.trackOutlineCount.GradientColor2 = System.Drawing.Color.White;
            this.trackOutlineCount.Location = new System.Drawing.Point(0, 28);
            this.trackOutlineCount.Name = "trackOutlineCount";
            this.trackOutlineCount.Size = new System.Drawing.Size(192, 28);
            this.trackOutlineCount.TabIndex = 118;
            this.trackOutlineCount.SliderMouseUp += new System.EventHandler(this.trackOutlineCount_SliderMouseUp);
            // 
            // btnPick5
            // 
            this.btnPick5.Location = new System.Drawing.Point(164, 212);
            this.btnPick5.Margin = new System.Windows.Forms.Padding(4);
            this.btnPick5.Name = "btnPick5";
            this.btnPick5.Size = new System.Drawing.Size(28, 28);
            this.btnPick5.TabIndex = 127;
            this.btnPick5.Click += new System.EventHandler(this.btnPick5_Click);
            // 
            // btnRandom
            // 
            this.btnRandom.Location = new System.Drawing.Point(164, 244);
            this.btnRandom.Name = "btnRandomColors";
            this.btnRandom.Size = new System.Drawing.Size(28, 28);
            this.btnRandom.TabIndex = 134;
            this.btnRandom.Click += new System.EventHandler(this.btnRandomColors_Click);
            // 
            // OutlineControl2
            // 
            this.Controls.Add(this.chkRoundEdge);
            this.Controls.Add(this.btnOutlineTool);
            this.Controls.Add(this.chkOutlineAutosize);
            this.Controls.Add(this.chkOutline);
            this.Controls.Add(this.trackOutlineSize);
            this.Controls.Add(this.colorPicker);
            this.Controls.Add(this.trackOutlineCount);
            this.Controls.Add(this.btnColor5);
            this.Controls.Add(this.btnPick5);
            this.Controls.Add(this.btnRandom);
            this.Controls.Add(this.cmbColor);
            this.Controls.Add(this.lblRandom);
            this.Controls.Add(this.lblColor);
            this.Controls.Add(this.lblColors);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "OutlineControl2";
            this.Size = new System.Drawing.Size(200, 325);
            this.Resize += new System.EventHandler(this.OutlineControl2_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.btnPick5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRandom)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

				}

        /// <summary>
        /// Write-only; the bitmap is kept just to seed OutlineForm's preview.
        /// </summary>
        public Bitmap Image
        {
            set
            {
                this.previewImage = value;
            }
        }

        /// <summary>
        /// A null value is ignored and the previous binding stays, and shape is not cleared here.
        /// The picker becomes a single row (H = 1) with one cell per outline color. UpdateColors
        /// clears updating on its own exit, so the flag is already false before the final reset.
        /// Exceptions are shown rather than thrown.
        /// </summary>
        public TextTool TextFilter
        {
            get
            {
                return textTool;
            }
            set
            {
                if (value != null)
                {
                    updating = true;
                    try
                    {
                        this.textTool = value;

                        this.chkOutline.Checked = textTool.Outline;
                        this.chkOutlineAutosize.Checked = textTool.OutlineAutosize;
                        this.chkRoundEdge.Checked = textTool.OutlineRoundEdge;
                        this.trackOutlineCount.Value = colorPicker.W = textTool.OutlineCount;
                        this.trackOutlineSize.Value = textTool.OutlineSize;
                        colorPicker.H = 1;

                        UpdateColors();
                    }
                    catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
                    updating = false;
                }
            }
        }

				/// <summary>
				/// Same loading as TextFilter but reading from a Shape; the int cast drops any
				/// fractional part of OutlineSize for the slider.
				/// </summary>
				public Shape ShapeFilter
				{
						get
						{
								return shape;
						}
						set
						{
								if (value != null)
								{
										updating = true;
										try
										{
												this.shape = value;

												this.chkOutline.Checked = shape.Outline;
												this.chkOutlineAutosize.Checked = shape.OutlineAutosize;
												this.chkRoundEdge.Checked = shape.OutlineRoundEdge;
												this.trackOutlineCount.Value = colorPicker.W = shape.OutlineCount;
												this.trackOutlineSize.Value = (int)shape.OutlineSize;
												colorPicker.H = 1;

												UpdateColors();
										}
										catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
										updating = false;
								}
						}
				}



        private void RefreshFilter()
        {
            Utility.RaiseEvent(this, RefreshPreview);
        }
		
        /// <summary>
        /// OutlineForm edits a copy, so cancelling leaves the bound object's other settings as they
        /// were. Outline on and autosize off are written to both the checkboxes and the object
        /// before copying, and that change stays even on cancel.
        /// </summary>
        private void btnOutlineTool_Click(object sender, EventArgs e)
        {
					Cursor savedCursor = this.Cursor;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                updating = true;

                this.chkOutline.Checked = true;
                this.chkOutlineAutosize.Checked = false;

								OutlineForm outlineForm = new OutlineForm(staticVariables, helpDelegate);
                outlineForm.Image = previewImage;
								TextTool tempTextTool = null;
								Shape tempShape = null;
                if (textTool != null)
                {
                    textTool.Outline = true;
                    textTool.OutlineAutosize = false;
                    tempTextTool = new TextTool(textTool);
                    outlineForm.TextFilter = tempTextTool;
                }
								else if (shape != null)
								{
										shape.Outline = true;
										shape.OutlineAutosize = false;
										tempShape = new Shape(shape);
										outlineForm.ShapeFilter = tempShape;
								}

                // The wait cursor is dropped before the modal dialog so the user does not see it
                // while editing.
                this.Cursor = savedCursor;

                // On OK the old object is disposed and the field now points at the copy, so any
                // holder of the old reference has a disposed object; RefreshForm lets the owner
                // read the new one. On cancel the copy is disposed instead.
                if (outlineForm.ShowDialog() == DialogResult.OK)
                {
                    if (textTool != null)
                    {
                        textTool.Dispose();
                        textTool = tempTextTool;
                    }
										else if (shape != null)
										{
												shape.Dispose();
												shape = tempShape;
										}
                    Utility.RaiseEvent(this, RefreshForm);
                }
                else
                {
                    if (tempTextTool != null)
                        tempTextTool.Dispose();
										if (tempShape != null)
												tempShape.Dispose();
								}

                outlineForm.Dispose();
                outlineForm = null;
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            updating = false;
            this.Cursor = savedCursor;
        }

        /// <summary>
        /// The previous updating value is restored rather than cleared, so a caller already inside
        /// an update keeps its guard and the checkbox handler does not run.
        /// </summary>
        public bool Outline_Checked
        {
            get { return this.chkOutline.Checked; }
            set
            {
                bool updatingSaved = updating;
                updating = true;
                try
                {
                    chkOutline.Checked = value;
                }
                catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
                updating = updatingSaved;
            }
        }

        /// <summary>
        /// The setter raises btnColor5_BackColorChanged, which writes the color into the bound
        /// object at the combo's index unless updating is set.
        /// </summary>
        public Color Color5
        {
            get { return btnColor5.BackColor; }
            set { btnColor5.BackColor = value; }
        }

        /// <summary>
        /// Turning the outline on also switches off 3D on the object (and glow for text) and raises
        /// Disable3D; turning it off only clears Outline.
        /// </summary>
        private void chkOutline_CheckedChanged(object sender, EventArgs e)
        {
            if (updating)
                return;

            try
            {
							if (textTool != null)
							{
									textTool.Outline = chkOutline.Checked;
									if (textTool.Outline)
									{
											try
											{
													Utility.RaiseEvent(this, Disable3D);
													textTool.D3Effect = false;
													textTool.GlowEffect = false;
											}
											catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
									}
							}
							else if (shape != null)
							{
									shape.Outline = chkOutline.Checked;
									if (shape.Outline)
									{
											try
											{
													Utility.RaiseEvent(this, Disable3D);
													shape.D3Effect = false;
											}
											catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
									}
							}

							RefreshFilter();
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
        }

        private void trackOutlineCount_SliderMouseUp(object sender, EventArgs e)
        {
            if (updating)
                return;

            // Skips the work when the slider ends where it started, so a click without a move does
            // not refresh the preview.
            if ((textTool != null && textTool.OutlineCount == trackOutlineCount.Value)
							|| (shape != null && shape.OutlineCount == trackOutlineCount.Value))
                return;

            this.Cursor = Cursors.WaitCursor;

            try
            {
                updating = true;

                this.chkOutline.Checked = true;
                // Resizes the picker row to the new count before UpdateColors refills it, e.g.
                // count 3 gives cells 0 to 2.
                this.colorPicker.W = trackOutlineCount.Value;

                if (textTool != null)
                {
                    textTool.Outline = true;
                    textTool.OutlineCount = trackOutlineCount.Value;
                }
								else if (shape != null)
								{
										shape.Outline = true;
										shape.OutlineCount = trackOutlineCount.Value;
								}

                // UpdateColors clears updating on exit, so RefreshFilter runs with the flag
                // already false.
                UpdateColors();
                RefreshFilter();
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }

            this.Cursor = Cursors.Default;
            updating = false;
        }

        /// <summary>
        /// An explicit width turns autosize off in both the checkbox and the object, because the
        /// two settings compete.
        /// </summary>
        private void trackOutlineSize_SliderMouseUp(object sender, EventArgs e)
        {
            if (updating)
                return;

            if ((textTool != null && textTool.OutlineSize == trackOutlineSize.Value)
							|| (shape != null && shape.OutlineSize == trackOutlineSize.Value))
                return;

            this.Cursor = Cursors.WaitCursor;

            try
            {
                updating = true;

                this.chkOutline.Checked = true;
                this.chkOutlineAutosize.Checked = false;

                if (textTool != null)
                {
                    textTool.Outline = true;
                    textTool.OutlineAutosize = false;
                    textTool.OutlineSize = trackOutlineSize.Value;
                }
								else if (shape != null)
								{
										shape.Outline = true;
										shape.OutlineAutosize = false;
										shape.OutlineSize = trackOutlineSize.Value;
								}

                RefreshFilter();
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }

            this.Cursor = Cursors.Default;
            updating = false;
        }

        /// <summary>
        /// Any autosize change also forces the outline on in the checkbox and the object.
        /// </summary>
        private void chkOutlineAutosize_CheckedChanged(object sender, EventArgs e)
        {
            if (updating)
                return;

            this.Cursor = Cursors.WaitCursor;

            try
            {
                updating = true;

                this.chkOutline.Checked = true;

                if (textTool != null)
                {
                    textTool.Outline = true;
                    textTool.OutlineAutosize = chkOutlineAutosize.Checked;
                }
								else if (shape != null)
								{
										shape.Outline = true;
										shape.OutlineAutosize = chkOutlineAutosize.Checked;
								}

                RefreshFilter();
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }

            updating = false;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Like autosize, changing round edges forces the outline on.
        /// </summary>
        private void chkRoundEdge_CheckedChanged(object sender, EventArgs e)
        {
            if (updating)
                return;

            this.Cursor = Cursors.WaitCursor;

            try
            {
                updating = true;

                this.chkOutline.Checked = true;

                if (textTool != null)
                {
                    textTool.Outline = true;
                    textTool.OutlineRoundEdge = chkRoundEdge.Checked;
                }
								else if (shape != null)
								{
										shape.Outline = true;
										shape.OutlineRoundEdge = chkRoundEdge.Checked;
								}
								RefreshFilter();
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }

            updating = false;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// CX is the clicked cell, which is also the color index; CY is always 0 because the picker
        /// has one row. Updating is not raised first, so syncing the combo below can fire its own
        /// handler.
        /// </summary>
        private void colorPicker_ValuesChanged(object sender, EventArgs e)
        {
            if (updating)
                return;

            this.Cursor = Cursors.WaitCursor;

            try
            {
							if (textTool != null)
							   textTool.SetColor(colorPicker.CX, colorPicker.GetColor(colorPicker.CX, colorPicker.CY));
							else if (shape != null)
								shape.SetColor(colorPicker.CX, colorPicker.GetColor(colorPicker.CX, colorPicker.CY));

                // If the index changes, cmbColor_SelectedIndexChanged copies the new color into
                // btnColor5 with updating true, so BackColorChanged does not write it back a
                // second time.
                cmbColor.SelectedIndex = colorPicker.CX;
							 
                RefreshFilter();
            }
						catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }

            updating = false;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Has no updating guard and ends by setting updating to false unconditionally, which also
        /// clears the flag for any caller that had set it.
        /// </summary>
        private void cmbColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                updating = true;

                if (textTool != null)
                {
                    btnColor5.BackColor = textTool.GetColor(cmbColor.SelectedIndex);
                }
								else if (shape != null)
								{
										btnColor5.BackColor = shape.GetColor(cmbColor.SelectedIndex);
								}
						}
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }

            updating = false;
        }

        /// <summary>
        /// Randomizes only the colors; count and size stay as they are.
        /// </summary>
        private void btnRandomColors_Click(object sender, EventArgs e)
        {
            if (updating)
                return;

            this.Cursor = Cursors.WaitCursor;

            try
            {
                updating = true;

                this.chkOutline.Checked = true;

                if (textTool != null)
                {
                    textTool.Outline = true;
                    textTool.RandomColors();
                }
								else if (shape != null)
								{
										shape.Outline = true;
										shape.RandomColors();
								}

                UpdateColors();
                RefreshFilter();
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }

            updating = false;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Fills picker cells 0 to OutlineCount-1 of row 0 from the object, then mirrors the
        /// combo's color into btnColor5 with updating set so that write is not echoed back. The
        /// flag is left false on exit whatever the caller had. UpdateTextColor is raised only for
        /// text.
        /// </summary>
        private void UpdateColors()
        {
						try
						{
								if (textTool != null)
								{
										for (int y = 0; y < textTool.OutlineCount; y++)
												colorPicker.SetColor(textTool.GetColor(y), y, 0);

										updating = true;
										btnColor5.BackColor = textTool.GetColor(cmbColor.SelectedIndex);

									 Utility.RaiseEvent(this, UpdateTextColor);
								}
								else if (shape != null)
								{
										for (int y = 0; y < shape.OutlineCount; y++)
												colorPicker.SetColor(shape.GetColor(y), y, 0);

										updating = true;
										btnColor5.BackColor = shape.GetColor(cmbColor.SelectedIndex);
								}

                colorPicker.RefreshColorPicker();
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            updating = false;
        }

        /// <summary>
        /// Reads the color back from the object after storing it, so the picker shows what the
        /// object actually kept.
        /// </summary>
        private void btnColor5_BackColorChanged(object sender, EventArgs e)
        {
            if (updating)
                return;

            this.Cursor = Cursors.WaitCursor;

            try
            {
                int y = cmbColor.SelectedIndex;
							 
							 if (textTool != null)
							 {
									 textTool.SetColor(y, btnColor5.BackColor);
									 colorPicker.SetColor(textTool.GetColor(y), y, 0);
							 }
							 else if (shape != null)
							 {
									 shape.SetColor(y, btnColor5.BackColor);
									 colorPicker.SetColor(shape.GetColor(y), y, 0);
							 }

							 colorPicker.RefreshColorPicker();
              RefreshFilter();
            }
						catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }

            this.Cursor = Cursors.Default;
        }

        private void btnColor5_Click(object sender, EventArgs e)
        {
            button_Click(btnColor5);
        }

        /// <summary>
        /// Hands the current updating state, the shared dialog form and the button to
        /// Utility.SetColor.
        /// </summary>
        private void button_Click(Button button)
        {
					Utility.SetColor(updating, colorPickerForm, button, staticVariables);
        }

        /// <summary>
        /// Only a bound TextTool is randomized; for a Shape the controls are just reloaded from it
        /// unchanged.
        /// </summary>
        public void RandomValues()
        {
            try
            {
                if (textTool != null)
                {
                    updating = true;

										Random random = new Random();

										textTool.Outline = this.chkOutline.Checked = true;

                    // Count is 1 plus a second roll whose bound depends on the parity of the
                    // first: first roll 42 (even) and second roll 2 give count 3 for the object,
                    // slider and picker.
                    int x = this.colorPicker.W = this.trackOutlineCount.Value = 1 + (Utility.Rand(random, 100) % 2 == 0 ? Utility.Rand(random, 4) : Utility.Rand(random, 8));
                    this.textTool.OutlineCount = x;

                    // Size is 1 plus a roll bounded by the square root of the text size, clamped
                    // to 1 and the slider maximum: TextSize 100 gives a bound of 10, and roll 4
                    // gives size 5.
                    x = this.trackOutlineSize.Value = Math.Min(trackOutlineSize.Maximum, Math.Max(1, 1 + Utility.Rand(random, (int)Math.Sqrt(this.textTool.TextSize))));
                    this.textTool.OutlineSize = x;

                    // Autosize is on when the roll is a multiple of 3, e.g. 27 turns it on and 28
                    // leaves it off.
                    this.textTool.OutlineAutosize = this.chkOutlineAutosize.Checked = Utility.Rand(random, 100) % 3 == 0;

                    this.textTool.RandomColors();

                    UpdateColors();
                }
								else if (shape != null)
								{
										ShapeFilter = shape;
								}
						}
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
            updating = false;
        }

				private void btnPick5_Click(object sender, EventArgs e)
				{
						Utility.RaiseEvent(this, btnPick_Click);
				}

				/// <summary>
				/// Stretches the sliders and picker to the right edge with a 4-pixel margin: client
				/// width 200 with Left 0 gives width 196.
				/// </summary>
				private void OutlineControl2_Resize(object sender, EventArgs e)
				{
						trackOutlineCount.Width = ClientRectangle.Width - trackOutlineCount.Left - 4;
						trackOutlineSize.Width = ClientRectangle.Width - trackOutlineSize.Left - 4;
						colorPicker.Width = ClientRectangle.Width - colorPicker.Left - 4;
				}
		}

}
