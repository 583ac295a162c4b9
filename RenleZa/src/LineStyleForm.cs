/*
 * Lets the user edit a GDI+ pen's color, width, join and miter limit, preset or custom dash
 * pattern, caps and alignment, and also set a gap color and stitching shown in the preview. Init
 * clones the caller's pen and loads every control while the updating flag is set, then calls
 * SetPen once. After that, each control's change handler calls SetPen, which reads all controls
 * back into the clone and repaints the preview control that shares it. The owner-drawn combo boxes
 * paint a sample line for each item, using the same MyGraphics index mappings that SetPen uses.
 * The random and reset buttons change many controls under the same flag and finish with one
 * SetPen.
 */
using RenleZa.Controls;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace RenleZa
{
	/// <summary>
	/// 線のスタイルを設定するフォームです。
	/// </summary>
	public class LineStyleForm : ToolTipForm
	{
		//#################################################################################################
		// 初期化
		//#################################################################################################
		#region
		private  HelpDelegate helpDelegate = null;
		/// <summary>
		/// The pen being edited. It is null until the first Init, and after that SetPen keeps it
		/// matching the controls, so its state after the dialog closes is whatever the controls
		/// last held.
		/// </summary>
		public Pen pen;
		/// <summary>
		/// While true, SetPen returns at once, so the many control events raised during a bulk
		/// update do not rebuild the pen midway; each bulk update clears it and then calls SetPen
		/// once.
		/// </summary>
		bool updating;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button helpButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Label lblLineColor;
		private MyTrackbar trackWidth;
		private System.Windows.Forms.GroupBox groupBoxDashedLines;
		private System.Windows.Forms.ComboBox cmbDashStyle;
		private System.Windows.Forms.GroupBox groupBoxJoin;
		private System.Windows.Forms.ComboBox cmbLineJoin;
		private System.Windows.Forms.RadioButton radioCustom;
		private System.Windows.Forms.RadioButton radioPresetValues;
		private RenleZa.Controls.PenControl penControl1;
		private System.Windows.Forms.NumericUpDown upDownMiterLimit;
		private System.Windows.Forms.Label lblMiterLimit;
		private System.Windows.Forms.GroupBox groupBoxCaps;
		private System.Windows.Forms.Label lblStartCap;
		private System.Windows.Forms.ComboBox cmbEndCap;
		private System.Windows.Forms.ComboBox cmbStartCap;
		private System.Windows.Forms.Label lblEndCap;
		private System.Windows.Forms.GroupBox groupBoxLineAlignment;
		private System.Windows.Forms.RadioButton radioLineCenter;
		private System.Windows.Forms.RadioButton radioLineInset;
		private System.Windows.Forms.NumericUpDown upDownDP2;
		private System.Windows.Forms.NumericUpDown upDownDP1;
		private System.Windows.Forms.NumericUpDown upDownDP6;
		private System.Windows.Forms.NumericUpDown upDownDP5;
		private System.Windows.Forms.NumericUpDown upDownDP4;
		private System.Windows.Forms.NumericUpDown upDownDP3;
		private System.Windows.Forms.Label lblDashCap;
		private System.Windows.Forms.ComboBox cmbDashCap;
		private System.Windows.Forms.Label lblGap3;
		private System.Windows.Forms.Label lblGap2;
		private System.Windows.Forms.Label lblGap1;
		private System.Windows.Forms.Label lblDash3;
		private System.Windows.Forms.Label lblDash2;
		private System.Windows.Forms.Label lblDash1;
		private System.Windows.Forms.Panel panel1;
		public System.Windows.Forms.CheckBox chkGapColor;
		public Controls.ColorAndPicker colorAndPicker1;
		public Controls.ColorAndPicker colorAndPicker2;
		private ButtonRandom btnRandom;
		private ButtonReload btnReload;
		public System.Windows.Forms.CheckBox chkStitch;
		public Controls.ColorAndPicker colorAndPicker3;
		/// <summary>
		/// Starts at -1 so that the first Init, with any non-negative language, loads every text.
		/// Later calls rebuild the texts only when the language changes.
		/// </summary>
		int language = -1;

		/// <summary>
		/// Only builds the layout, icon and tooltips. Init must be called before the form is shown,
		/// because SetPen and the preview both rely on the pen it creates.
		/// </summary>
		public LineStyleForm(StaticVariables staticVariables, HelpDelegate helpDelegate)
		{
			InitializeComponent();
			new SortTabIndex().Sort(this);
			Utility.GetIcon(this, Properties.Resources.line_style);
			Utility.SetWindowSize(this, false);

			// Kept for Init, which passes it to the color pickers and compares its language with
			// the cached one.
			this.staticVariables = staticVariables;
			this.helpDelegate = helpDelegate;
			// The tags hold the language items that ShowToolTip displays for these icon buttons.
			btnReload.Tag = LanguageItem.DESC_ResetDefaultValues;
			btnRandom.Tag = LanguageItem.RandomValues;
			LayoutHelper.SetToolTip(btnReload, ShowToolTip, HideToolTip);
			LayoutHelper.SetToolTip(btnRandom, ShowToolTip, HideToolTip);
		}
		#endregion
		//#################################################################################################

		public void Init(BrushPen brushPen, bool antialias)
		{
			// Unpacks a BrushPen into the full overload.
			Init(brushPen.pen, brushPen.Color, brushPen.GapColor, brushPen.StitchColor, brushPen.UseGapColor, brushPen.Stitch, antialias);
		}
		/// <summary>
		/// Can be called again on the same form. Each call replaces the clone and reloads the
		/// values, but the texts are reloaded only when the language has changed.
		/// </summary>
		public void Init(Pen aPen, Color foreColor, Color backColor, Color stitchColor, bool useGapColor, bool stitch, bool antialias)
		{
			// Set before any control is touched, so that control events raised by the language and
			// value changes below do not call SetPen early.
			updating = true;
			try
			{
				// Null only on the first call, when there is no earlier clone to release.
				if (this.pen != null)
				{
					this.pen.Dispose();
				}

				// The dialog edits its own clone, so the caller's pen is untouched until it reads
				// this.pen back. The previous clone is disposed above because the form owns it.
				this.pen = (Pen)aPen.Clone();

				// The pickers are initialised on every call, not only when the language changes.
				colorAndPicker1.Init(staticVariables);
				colorAndPicker2.Init(staticVariables);
				colorAndPicker3.Init(staticVariables);

				if (language != staticVariables.language)
				{
					language = staticVariables.language;

					helpButton.Text = LP.Text(language, LanguageItem.Help);
					cancelButton.Text = LP.Text(language, LanguageItem.Cancel);

					lblLineColor.Text = LP.Text(language, LanguageItem.LineColor);
					trackWidth.Init(language, LanguageItem.LineWidth);

					groupBoxJoin.Text = LP.Text(language, LanguageItem.LineJoin);
					lblMiterLimit.Text = LP.Text(language, LanguageItem.MiterLimit);
					cmbLineJoin.Items.Clear();
					cmbLineJoin.Items.AddRange(new object[]
					{
						LP.Text(language, LanguageItem.LineJoinMiter),
						LP.Text(language, LanguageItem.LineJoinRound),
						LP.Text(language, LanguageItem.LineJoinBevel)});
					// Clearing the items resets the selection to -1, so index 0 is set here to
					// keep a valid selection. The pen's own join is applied further down.
					cmbLineJoin.SelectedIndex = 0;

					groupBoxDashedLines.Text = LP.Text(language, LanguageItem.DashedLines);
					radioPresetValues.Text = LP.Text(language, LanguageItem.PresetValues);
					radioCustom.Text = LP.Text(language, LanguageItem.CustomLineStyle);

					// One text is shared by the three dash labels, and another by the three gap
					// labels.
					lblDash1.Text = lblDash2.Text = lblDash3.Text = LP.Text(language, LanguageItem.Dash);
					lblGap1.Text = lblGap2.Text = lblGap3.Text = LP.Text(language, LanguageItem.Gap);
					chkGapColor.Text = LP.Text(language, LanguageItem.GapColor);
					chkStitch.Text = LP.Text(language, LanguageItem.Stitching);

					groupBoxCaps.Text = LP.Text(language, LanguageItem.Caps);
					lblDashCap.Text = LP.Text(language, LanguageItem.DashCap);
					lblStartCap.Text = LP.Text(language, LanguageItem.StartCap);
					lblEndCap.Text = LP.Text(language, LanguageItem.EndCap);

					groupBoxLineAlignment.Text = LP.Text(language, LanguageItem.LineAlignment);
					radioLineCenter.Text = LP.Text(language, LanguageItem.LineCenter);
					radioLineInset.Text = LP.Text(language, LanguageItem.LineInset);

					// The window title comes from the effect's name, not from a language item.
					Text = LP.Name(language, EffectType.LineStyle);
				}
			}
			catch (Exception ex)
			{
				// A failure here is reported, and the values below are still loaded.
				MyMsgBox.ErrorBoxDev(ex);
			}

			try
			{
				// The preview is given the same pen object that SetPen edits, so later changes
				// only need an Invalidate, not a new assignment.
				penControl1.Pen = this.pen;
				penControl1.Antialias = antialias;

				// These assignments raise ColorChanged and CheckedChanged, but SetPen returns
				// early because updating is still true.
				colorAndPicker1.Color = foreColor;
				colorAndPicker2.Color = backColor;
				chkGapColor.Checked = useGapColor;
				colorAndPicker3.Color = stitchColor;
				chkStitch.Checked = stitch;
				// The trackbar holds whole numbers, so a fractional width is truncated, for
				// example 2.5 to 2. SetPen then writes the whole number back into the pen.
				trackWidth.Value = (int)this.pen.Width;

				if (this.pen.DashStyle == DashStyle.Custom)
				{
					try
					{
						// The pattern is read from the caller's pen. A custom style with no
						// pattern leaves the six fields at their current values.
						if (aPen.DashPattern != null)
						{
							// All six are cleared first, so a pattern shorter than six leaves the
							// remaining fields at 0, which SetPen skips.
							upDownDP1.Value = upDownDP2.Value = upDownDP3.Value = upDownDP4.Value
							= upDownDP5.Value = upDownDP6.Value = 0;
							for (int i = 0; i < aPen.DashPattern.Length; i++)
							{
								if (i == 0)
								{
									upDownDP1.Value = (decimal)aPen.DashPattern[i];
								}
								else if (i == 1)
								{
									upDownDP2.Value = (decimal)aPen.DashPattern[i];
								}
								else if (i == 2)
								{
									upDownDP3.Value = (decimal)aPen.DashPattern[i];
								}
								else if (i == 3)
								{
									upDownDP4.Value = (decimal)aPen.DashPattern[i];
								}
								else if (i == 4)
								{
									upDownDP5.Value = (decimal)aPen.DashPattern[i];
								}
								else if (i == 5)
								{
									upDownDP6.Value = (decimal)aPen.DashPattern[i];
									// Only the first six entries fit the fields, so a longer
									// pattern is cut to six when SetPen rebuilds it.
									break;
								}
							}
						}
					}
					catch
					{
					}
					radioCustom.Checked = true;
					// Index 0 is chosen so the preset list still has a valid selection if the user
					// switches back to presets.
					cmbDashStyle.SelectedIndex = 0;
				}
				else
				{
					radioPresetValues.Checked = true;
					// Maps the pen's dash style to a combo index through MyGraphics. The combo has
					// five items, so the mapping must stay within 0 to 4.
					cmbDashStyle.SelectedIndex = MyGraphics.GetDashStyle(this.pen.DashStyle);
				}
				
				// Each combo index comes from the same MyGraphics mapping that SetPen later uses
				// to convert it back to a pen value.
				cmbStartCap.SelectedIndex = MyGraphics.GetLineCap(this.pen.StartCap);
				cmbEndCap.SelectedIndex = MyGraphics.GetLineCap(this.pen.EndCap);
				cmbDashCap.SelectedIndex = MyGraphics.GetDashCap(this.pen.DashCap);
				cmbLineJoin.SelectedIndex = MyGraphics.GetLineJoin(this.pen.LineJoin);
				upDownMiterLimit.Value = (decimal)this.pen.MiterLimit;
				if (this.pen.Alignment == PenAlignment.Center)
				{
					radioLineCenter.Checked = true;
				}
				else if (this.pen.Alignment == PenAlignment.Inset)
				{
					radioLineInset.Checked = true;
				}
				else
				{
					// Alignments other than Center and Inset, such as Outset, are shown as Center.
					// The SetPen call at the end then writes Center into the pen.
					radioLineCenter.Checked = true;
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}

			// Both blocks above catch their own exceptions, so this reset is always reached and a
			// failed load cannot leave SetPen switched off.
			updating = false;
			// This single pass writes the control state into the pen, so the clone is normalised
			// to what the controls can express.
			SetPen();
		}

		/// <summary>
		/// Nothing happens if the form was built without a help delegate.
		/// </summary>
		private void helpButton_Click(object sender, EventArgs e)
		{
			if (helpDelegate != null)
			{			// ヘルプを表示
				helpDelegate(EffectType.LineStyle);
			}
		}
		//#################################################################################################

		/// <summary>
		/// 破線スタイルのコンボボックスを描く
		/// </summary>
		private void cmbDashStyle_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			// -1 is raised when there is no item to paint, for example when nothing is selected.
			if (e.Index < 0)
			{
				return;
			}
			try
			{
				Rectangle iRect = e.Bounds;

				using (SolidBrush brush = new SolidBrush(System.Drawing.Color.White))
				{
					// The focused item is filled with the highlight color. The sample line then
					// takes the matching text color, so it stays visible on either background.
					if ((e.State & System.Windows.Forms.DrawItemState.Focus) == 0)
					{
						brush.Color = System.Drawing.SystemColors.Window;
						e.Graphics.FillRectangle(brush, iRect);

						brush.Color = System.Drawing.SystemColors.WindowText;
					}
					else
					{
						brush.Color = System.Drawing.SystemColors.Highlight;
						e.Graphics.FillRectangle(brush, iRect);

						brush.Color = System.Drawing.SystemColors.HighlightText;
					}


					//Draw pen on ComboBox

					Pen aPen = new Pen(brush.Color, 7);
					// The item index is the dash style index, so the five placeholder items in the
					// designer must match the MyGraphics mapping in count and order.
					aPen.DashStyle = MyGraphics.GetDashStyle(e.Index);
					e.Graphics.DrawLine(aPen, new Point(iRect.X + 8, iRect.Y + iRect.Height / 2),
						new Point(iRect.X + iRect.Width - 8, iRect.Y + iRect.Height / 2));
					aPen.Dispose();

				}

			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

        /// <summary>
        /// 線の継ぎ目のコンボボックスを描く
        /// </summary>
        private void cmbLineJoin_DrawItem(object sender, DrawItemEventArgs e)
		{
            Rectangle iRect = e.Bounds;

            try
			{
                using (SolidBrush brush = new SolidBrush(Color.White))
				{
					if ((e.State & DrawItemState.Focus) == 0)
					{
						brush.Color = System.Drawing.SystemColors.Window;
						e.Graphics.FillRectangle(brush, iRect);

						// Unfocused join and cap samples are drawn in plain black, unlike the
						// dash-style combo, which uses the system window text color.
						brush.Color = Color.Black;
					}
					else
					{
						brush.Color = System.Drawing.SystemColors.Highlight;
						e.Graphics.FillRectangle(brush, iRect);

						brush.Color = System.Drawing.SystemColors.HighlightText;
					}

					// Draw pen on ComboBox
					Pen aPen = new Pen(brush.Color, 24);
					// The 24-pixel pen makes the corner large enough in the 60-pixel-high items to
					// show the difference between the three joins.
					aPen.LineJoin = MyGraphics.GetLineJoin(e.Index);
					e.Graphics.SmoothingMode = (aPen.LineJoin == LineJoin.Miter || aPen.LineJoin == LineJoin.MiterClipped) ?
						SmoothingMode.HighQuality : SmoothingMode.AntiAlias;
					// m is the margin, in pixels, around the corner sample. In a 60-pixel item the
					// vertical leg runs from Y+50 up to the corner at Y+20, and the horizontal leg
					// runs to 10 pixels short of the right edge.
					int m = 20;
					Point[] polyPoints = new Point[3];
					polyPoints[0] = new Point(iRect.X + m, iRect.Y + iRect.Height - m / 2);
					polyPoints[1] = new Point(iRect.X + m, iRect.Y + m);
					polyPoints[2] = new Point(iRect.X + iRect.Width - m / 2, iRect.Y + m);

					e.Graphics.DrawLines(aPen, polyPoints);
					aPen.Dispose();


				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}

		}

		private void cmbStartCap_DrawItem(object sender, DrawItemEventArgs e)
		{
			cmbCap_DrawItem(sender, e, true);
		}

		private void cmbEndCap_DrawItem(object sender, DrawItemEventArgs e)
		{
			cmbCap_DrawItem(sender, e, false);
		}

		/// <summary>
		/// Shared painter for the start and end cap combos. The start flag tells which end of the
		/// sample line takes the cap of the item being drawn.
		/// </summary>
		private void cmbCap_DrawItem(object sender, DrawItemEventArgs e, bool start)
		{
			Rectangle iRect = e.Bounds;
			try
			{

				using (SolidBrush brush = new SolidBrush(Color.White))
				{
					if ((e.State & DrawItemState.Focus) == 0)
					{
						brush.Color = System.Drawing.SystemColors.Window;
						e.Graphics.FillRectangle(brush, iRect);

						brush.Color = Color.Black;
					}
					else
					{
						brush.Color = System.Drawing.SystemColors.Highlight;
						e.Graphics.FillRectangle(brush, iRect);

						brush.Color = System.Drawing.SystemColors.HighlightText;
					}

					//Draw pen on ComboBox
					Pen p = new Pen(brush.Color, 7);

					// While the start combo is painted, each item's cap goes on the left end of
					// the sample.
					if (start)
					{
						p.StartCap = MyGraphics.GetLineCap(e.Index);
						// The other end takes the cap chosen in the other combo, so the sample
						// shows both caps together.
						p.EndCap = MyGraphics.GetLineCap(cmbEndCap.SelectedIndex);
						e.Graphics.SmoothingMode = (p.StartCap == LineCap.Flat || p.StartCap == LineCap.SquareAnchor) ?
							SmoothingMode.HighQuality : SmoothingMode.AntiAlias;
					}
					else
					{
						// While the end combo is painted, the left end shows the cap currently
						// chosen in the start combo, and the right end shows the item's cap.
						p.StartCap = MyGraphics.GetLineCap(cmbStartCap.SelectedIndex);
						p.EndCap = MyGraphics.GetLineCap(e.Index);
						e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
					}
					e.Graphics.DrawLine(p, new Point(iRect.X + 8, iRect.Y + iRect.Height / 2),
						new Point(iRect.X + iRect.Width - 8, iRect.Y + iRect.Height / 2));
					p.Dispose();
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		private void cmbDashCap_DrawItem(object sender, DrawItemEventArgs e)
		{
			Rectangle iRect = e.Bounds;
			try
			{

				using (SolidBrush brush = new SolidBrush(Color.White))
				{
					if ((e.State & DrawItemState.Focus) == 0)
					{
						brush.Color = System.Drawing.SystemColors.Window;
						e.Graphics.FillRectangle(brush, iRect);

						brush.Color = Color.Black;
					}
					else
					{
						brush.Color = System.Drawing.SystemColors.Highlight;
						e.Graphics.FillRectangle(brush, iRect);

						brush.Color = System.Drawing.SystemColors.HighlightText;
					}

					// Both ends of the sample get the same cap, so each item shows one shape on
					// both ends of the line.
					Pen p = new Pen(brush.Color, 7);

					//Draw pen on ComboBox
					p.StartCap = p.EndCap = MyGraphics.GetLineCap(e.Index);
					e.Graphics.SmoothingMode = (p.StartCap == LineCap.Flat) ? SmoothingMode.HighQuality : SmoothingMode.AntiAlias;
					e.Graphics.DrawLine(p, new Point(iRect.X + 8, iRect.Y + iRect.Height / 2),
						new Point(iRect.X + iRect.Width - 8, iRect.Y + iRect.Height / 2));
					p.Dispose();

				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}

		}


		/// <summary>
		/// Like every handler below, this rebuilds the whole pen from all the controls, not only
		/// the property that changed.
		/// </summary>
		private void trackWidth_ValueChanged(object sender, System.EventArgs e)
		{
			SetPen();
		}

		/// <summary>
		/// Switching between preset and custom raises CheckedChanged on both radio buttons, so
		/// SetPen runs twice. Each run reads the full control state.
		/// </summary>
		private void radioPreset_CheckedChanged(object sender, System.EventArgs e)
		{
			SetPen();
		}

		private void cmbDashStyle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// In custom mode the pattern comes from the up-downs, so a change of preset is
			// ignored.
			if (radioPresetValues.Checked)
			{
				SetPen();
			}
		}

		private void radioCustom_CheckedChanged(object sender, System.EventArgs e)
		{
			SetPen();
		}

		private void upDownDP1_ValueChanged(object sender, System.EventArgs e)
		{
			// In preset mode the custom fields do not affect the pen.
			if (radioCustom.Checked)
			{
				SetPen();
			}
		}

		private void upDownDP2_ValueChanged(object sender, System.EventArgs e)
		{
			if (radioCustom.Checked)
			{
				SetPen();
			}
		}

		private void upDownDP3_ValueChanged(object sender, System.EventArgs e)
		{
			if (radioCustom.Checked)
			{
				SetPen();
			}

		}

		private void upDownDP4_ValueChanged(object sender, System.EventArgs e)
		{
			if (radioCustom.Checked)
			{
				SetPen();
			}
		}

		private void upDownDP5_ValueChanged(object sender, System.EventArgs e)
		{
			if (radioCustom.Checked)
			{
				SetPen();
			}
		}

		private void upDownDP6_ValueChanged(object sender, System.EventArgs e)
		{
			if (radioCustom.Checked)
			{
				SetPen();
			}

		}

		private void SetCustomDashStyle()
		{
			SetPen();
		}


		private void cmbLineJoin_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetPen();
		}

		private void upDownMiterLimit_ValueChanged(object sender, System.EventArgs e)
		{
			SetPen();
		}

		private void cmbStartCap_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetPen();
		}

		private void cmbEndCap_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetPen();
		}

		private void cmbDashCap_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetPen();
		}

		private void radioLineCenter_CheckedChanged(object sender, System.EventArgs e)
		{
			SetPen();
		}

		private void radioLineInset_CheckedChanged(object sender, System.EventArgs e)
		{
			SetPen();
		}

		private void colorAndPicker1_ColorChanged(object sender, System.EventArgs e)
		{
			SetPen();
		}

		private void chkGapColor_CheckedChanged(object sender, System.EventArgs e)
		{
			SetPen();
		}

		private void chkStitch_CheckedChanged(object sender, EventArgs e)
		{
			SetPen();
		}

		private void colorAndPicker2_ColorChanged(object sender, System.EventArgs e)
		{
			SetPen();
		}

		private void colorAndPicker3_ColorChanged(object sender, EventArgs e)
		{
			SetPen();
		}

		/// <summary>
		/// Writes the full control state into the pen in one pass and then repaints the preview.
		/// While updating is true it does nothing, which lets bulk updates run it just once at the
		/// end.
		/// </summary>
		private void SetPen()
		{
			if (updating)
			{
				return;
			}
			try
			{
				pen.Color = colorAndPicker1.Color;
				// The trackbar range of 1 to 1000 keeps the width whole and at least 1.
				pen.Width = (int)trackWidth.Value;
				pen.LineJoin = MyGraphics.GetLineJoin(cmbLineJoin.SelectedIndex);
				// The up-down limits the miter limit to 1 through 500, in steps of 0.1.
				pen.MiterLimit = (float)upDownMiterLimit.Value;

				// The miter limit only matters for miter joins, so its controls are hidden for the
				// others.
				lblMiterLimit.Visible = upDownMiterLimit.Visible =
					(pen.LineJoin == LineJoin.Miter || pen.LineJoin == LineJoin.MiterClipped) ? true : false;
					
				// The preset index goes through the same MyGraphics mapping that Init used to pick
				// it.
				if (radioPresetValues.Checked)
				{
					pen.DashStyle = MyGraphics.GetDashStyle(cmbDashStyle.SelectedIndex);
				}
				// The two radio buttons are exclusive. If neither is checked, the dash style is
				// left as it is.
				if (radioCustom.Checked)
				{
					try
					{
						int count = 0;
						// Six slots, one per up-down, so count can reach at most 6 and the array
						// cannot overflow.
						float[] list = new float[6];
						// Only positive values are used. Each field that is zero is skipped, and
						// the next positive one moves into its place.
						if (upDownDP1.Value > 0)
						{
							list[count++] = (float)upDownDP1.Value;
						}
						if (upDownDP2.Value > 0)
						{
							list[count++] = (float)upDownDP2.Value;
						}
						if (upDownDP3.Value > 0)
						{
							list[count++] = (float)upDownDP3.Value;
						}
						if (upDownDP4.Value > 0)
						{
							list[count++] = (float)upDownDP4.Value;
						}
						if (upDownDP5.Value > 0)
						{
							list[count++] = (float)upDownDP5.Value;
						}
						if (upDownDP6.Value > 0)
						{
							list[count++] = (float)upDownDP6.Value;
						}
						// Zero entries are dropped and the rest are packed together, so later
						// values change role. For example, dash 4, gap 0, dash 2 gives {4, 2}, and
						// the 2 is then drawn as a gap.
						float[] dashPattern = new float[count];

						for (int i = 0; i < dashPattern.Length; i++)
						{
							dashPattern[i] = list[i];
						}
						pen.DashStyle = DashStyle.Custom;
						pen.DashPattern = dashPattern;
						penControl1.Invalidate();
					}
					catch (Exception ex)
					{
						MyMsgBox.ErrorBoxDev(ex);
					}
				}

				// Gap and stitch settings are not pen properties; they go only to the preview.
				// Callers read them from the public check boxes and pickers.
				penControl1.GapColor = colorAndPicker2.Color;
				penControl1.UseGapColor = chkGapColor.Checked;
				penControl1.StitchColor = colorAndPicker3.Color;
				penControl1.Stitch = chkStitch.Checked;

				// The item text in these combos is never shown, because DrawItem paints a sample
				// for each index. The item order must match the index mapping in MyGraphics.
				pen.StartCap = MyGraphics.GetLineCap(cmbStartCap.SelectedIndex);
				pen.EndCap = MyGraphics.GetLineCap(cmbEndCap.SelectedIndex);
				pen.DashCap = MyGraphics.GetDashCap(cmbDashCap.SelectedIndex);
				// If neither alignment radio is checked, the pen keeps its current alignment.
				if (radioLineCenter.Checked)
				{
					pen.Alignment = PenAlignment.Center;
				}
				if (radioLineInset.Checked)
				{
					pen.Alignment = PenAlignment.Inset;
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
			// Outside the try, so the preview repaints even after an error.
			penControl1.Invalidate();
		}


		//#################################################################################################
		// ボタン
		//#################################################################################################
		#region
		private void btnRandom_Click(object sender, System.EventArgs e)
		{
			updating = true;
			try
			{
				// A new generator is made on each click, so consecutive clicks give different
				// results.
				Random rand = new Random();
				// A random pen color. The false argument is passed through to the color space
				// helper unchanged.
				colorAndPicker1.Color = ColorSpace.PMS.RandomColor(rand, false);
				// A narrower width range is used while stitching is on.
				trackWidth.Value = Utility.Rand(rand, 1, chkStitch.Checked ? 11 : 21);

				cmbLineJoin.SelectedIndex = Utility.Rand(rand, cmbLineJoin.Items.Count);
				// This gives the limit in tenths above 1; for example, a draw of 45 gives 5.5.
				upDownMiterLimit.Value = 1 + (decimal)Utility.Rand(rand, 91) / 10;

				// Random settings always use preset dash styles, never custom patterns.
				radioPresetValues.Checked = true;
				// A draw above 50 picks the first style; otherwise any entry, including the first,
				// may be chosen.
				cmbDashStyle.SelectedIndex = Utility.Rand(rand, 100) > 50 ? 0 : Utility.Rand(rand, cmbDashStyle.Items.Count);

				colorAndPicker2.Color = ColorSpace.PMS.RandomColor(rand, false);
				// Turns the gap color on or off with roughly even odds. A draw of exactly 50
				// counts as off.
				chkGapColor.Checked = Utility.Rand(rand, 100) > 50 ? true : false;
				colorAndPicker3.Color = ColorSpace.PMS.RandomColor(rand, false);


				// About half the time all three caps use the first entry together; otherwise each
				// cap is drawn separately.
				if (Utility.Rand(rand, 100) > 50)
				{
					cmbStartCap.SelectedIndex = 0;
					cmbEndCap.SelectedIndex = 0;
					cmbDashCap.SelectedIndex = 0;
				}
				else
				{
					cmbStartCap.SelectedIndex = Utility.Rand(rand, 100) > 50 ? 0 : Utility.Rand(rand, cmbStartCap.Items.Count);
					cmbEndCap.SelectedIndex = Utility.Rand(rand, 100) > 50 ? 0 : Utility.Rand(rand, cmbEndCap.Items.Count);
					cmbDashCap.SelectedIndex = Utility.Rand(rand, 100) > 50 ? 0 : Utility.Rand(rand, cmbDashCap.Items.Count);
				}
				
				// Alignment is always reset to Center, so random settings never produce an inset
				// line.
				radioLineCenter.Checked = true;
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
			// Cleared outside the try, so SetPen runs even if one of the assignments above failed
			// partway.
			updating = false;
			SetPen();
		}

		/// <summary>
		/// Restores fixed defaults: black, width 1, the first join, a miter limit of 10, the first
		/// preset dash, a white gap color turned off, the first caps, and Center alignment.
		/// </summary>
		private void btnReload_Click(object sender, EventArgs e)
		{
			updating = true;
			try
			{
				colorAndPicker1.Color = System.Drawing.Color.Black;
				trackWidth.Value = 1;
				cmbLineJoin.SelectedIndex = 0;
				// 10 is also the value the designer gives this up-down, so a reset matches a
				// freshly built form.
				upDownMiterLimit.Value = 10;
				radioPresetValues.Checked = true;
				cmbDashStyle.SelectedIndex = 0;

				colorAndPicker2.Color = System.Drawing.Color.White;
				chkGapColor.Checked = false;

				cmbStartCap.SelectedIndex = 0;
				cmbEndCap.SelectedIndex = 0;
				cmbDashCap.SelectedIndex = 0;
				radioLineCenter.Checked = true;
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}

			// Cleared outside the try for the same reason as in the random handler, so the reset
			// values always reach the pen.
			updating = false;
			SetPen();
		}

		#endregion
		//##############################################################################


		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the designer component container is released here.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.helpButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.lblLineColor = new System.Windows.Forms.Label();
			this.groupBoxDashedLines = new System.Windows.Forms.GroupBox();
			this.chkStitch = new System.Windows.Forms.CheckBox();
			this.chkGapColor = new System.Windows.Forms.CheckBox();
			this.lblGap3 = new System.Windows.Forms.Label();
			this.lblGap2 = new System.Windows.Forms.Label();
			this.lblGap1 = new System.Windows.Forms.Label();
			this.lblDash3 = new System.Windows.Forms.Label();
			this.lblDash2 = new System.Windows.Forms.Label();
			this.lblDash1 = new System.Windows.Forms.Label();
			this.upDownDP6 = new System.Windows.Forms.NumericUpDown();
			this.upDownDP5 = new System.Windows.Forms.NumericUpDown();
			this.upDownDP4 = new System.Windows.Forms.NumericUpDown();
			this.upDownDP3 = new System.Windows.Forms.NumericUpDown();
			this.upDownDP2 = new System.Windows.Forms.NumericUpDown();
			this.upDownDP1 = new System.Windows.Forms.NumericUpDown();
			this.radioCustom = new System.Windows.Forms.RadioButton();
			this.radioPresetValues = new System.Windows.Forms.RadioButton();
			this.cmbDashStyle = new System.Windows.Forms.ComboBox();
			this.lblDashCap = new System.Windows.Forms.Label();
			this.cmbDashCap = new System.Windows.Forms.ComboBox();
			this.groupBoxJoin = new System.Windows.Forms.GroupBox();
			this.lblMiterLimit = new System.Windows.Forms.Label();
			this.upDownMiterLimit = new System.Windows.Forms.NumericUpDown();
			this.cmbLineJoin = new System.Windows.Forms.ComboBox();
			this.groupBoxCaps = new System.Windows.Forms.GroupBox();
			this.lblEndCap = new System.Windows.Forms.Label();
			this.lblStartCap = new System.Windows.Forms.Label();
			this.cmbEndCap = new System.Windows.Forms.ComboBox();
			this.cmbStartCap = new System.Windows.Forms.ComboBox();
			this.groupBoxLineAlignment = new System.Windows.Forms.GroupBox();
			this.radioLineInset = new System.Windows.Forms.RadioButton();
			this.radioLineCenter = new System.Windows.Forms.RadioButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.penControl1 = new RenleZa.Controls.PenControl();
			this.btnReload = new RenleZa.Controls.ButtonReload();
			this.btnRandom = new RenleZa.Controls.ButtonRandom();
			this.colorAndPicker1 = new RenleZa.Controls.ColorAndPicker();
			this.trackWidth = new RenleZa.MyTrackbar();
			this.colorAndPicker3 = new RenleZa.Controls.ColorAndPicker();
			this.colorAndPicker2 = new RenleZa.Controls.ColorAndPicker();
			this.groupBoxDashedLines.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.upDownDP6)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.upDownDP5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.upDownDP4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.upDownDP3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.upDownDP2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.upDownDP1)).BeginInit();
			this.groupBoxJoin.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.upDownMiterLimit)).BeginInit();
			this.groupBoxCaps.SuspendLayout();
			this.groupBoxLineAlignment.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.btnReload)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnRandom)).BeginInit();
			this.SuspendLayout();
			// 
			// helpButton
			// 
			this.helpButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.helpButton.Location = new System.Drawing.Point(300, 672);
			this.helpButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.helpButton.Name = "helpButton";
			this.helpButton.Size = new System.Drawing.Size(107, 32);
			this.helpButton.TabIndex = 67;
			this.helpButton.Text = "Help";
			this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cancelButton.Location = new System.Drawing.Point(183, 672);
			this.cancelButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(107, 32);
			this.cancelButton.TabIndex = 66;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.okButton.Location = new System.Drawing.Point(65, 672);
			this.okButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(107, 32);
			this.okButton.TabIndex = 65;
			this.okButton.Text = "OK";
			// 
			// lblLineColor
			// 
			this.lblLineColor.AutoSize = true;
			this.lblLineColor.Location = new System.Drawing.Point(91, 19);
			this.lblLineColor.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblLineColor.Name = "lblLineColor";
			this.lblLineColor.Size = new System.Drawing.Size(61, 15);
			this.lblLineColor.TabIndex = 128;
			this.lblLineColor.Text = "Line Color";
			// 
			// groupBoxDashedLines
			// 
			this.groupBoxDashedLines.Controls.Add(this.colorAndPicker3);
			this.groupBoxDashedLines.Controls.Add(this.chkStitch);
			this.groupBoxDashedLines.Controls.Add(this.chkGapColor);
			this.groupBoxDashedLines.Controls.Add(this.colorAndPicker2);
			this.groupBoxDashedLines.Controls.Add(this.lblGap3);
			this.groupBoxDashedLines.Controls.Add(this.lblGap2);
			this.groupBoxDashedLines.Controls.Add(this.lblGap1);
			this.groupBoxDashedLines.Controls.Add(this.lblDash3);
			this.groupBoxDashedLines.Controls.Add(this.lblDash2);
			this.groupBoxDashedLines.Controls.Add(this.lblDash1);
			this.groupBoxDashedLines.Controls.Add(this.upDownDP6);
			this.groupBoxDashedLines.Controls.Add(this.upDownDP5);
			this.groupBoxDashedLines.Controls.Add(this.upDownDP4);
			this.groupBoxDashedLines.Controls.Add(this.upDownDP3);
			this.groupBoxDashedLines.Controls.Add(this.upDownDP2);
			this.groupBoxDashedLines.Controls.Add(this.upDownDP1);
			this.groupBoxDashedLines.Controls.Add(this.radioCustom);
			this.groupBoxDashedLines.Controls.Add(this.radioPresetValues);
			this.groupBoxDashedLines.Controls.Add(this.cmbDashStyle);
			this.groupBoxDashedLines.Location = new System.Drawing.Point(11, 200);
			this.groupBoxDashedLines.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.groupBoxDashedLines.Name = "groupBoxDashedLines";
			this.groupBoxDashedLines.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.groupBoxDashedLines.Size = new System.Drawing.Size(459, 260);
			this.groupBoxDashedLines.TabIndex = 135;
			this.groupBoxDashedLines.TabStop = false;
			this.groupBoxDashedLines.Text = "Dotted or dashed lines";
			// 
			// chkStitch
			// 
			this.chkStitch.AutoSize = true;
			this.chkStitch.Location = new System.Drawing.Point(88, 216);
			this.chkStitch.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.chkStitch.Name = "chkStitch";
			this.chkStitch.Size = new System.Drawing.Size(73, 19);
			this.chkStitch.TabIndex = 144;
			this.chkStitch.Text = "Stitching";
			this.chkStitch.UseVisualStyleBackColor = true;
			this.chkStitch.CheckedChanged += new System.EventHandler(this.chkStitch_CheckedChanged);
			// 
			// chkGapColor
			// 
			this.chkGapColor.AutoSize = true;
			this.chkGapColor.Location = new System.Drawing.Point(88, 180);
			this.chkGapColor.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.chkGapColor.Name = "chkGapColor";
			this.chkGapColor.Size = new System.Drawing.Size(79, 19);
			this.chkGapColor.TabIndex = 137;
			this.chkGapColor.Text = "Gap Color";
			this.chkGapColor.UseVisualStyleBackColor = true;
			this.chkGapColor.CheckedChanged += new System.EventHandler(this.chkGapColor_CheckedChanged);
			// 
			// lblGap3
			// 
			this.lblGap3.AutoSize = true;
			this.lblGap3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lblGap3.Location = new System.Drawing.Point(352, 136);
			this.lblGap3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblGap3.Name = "lblGap3";
			this.lblGap3.Size = new System.Drawing.Size(27, 15);
			this.lblGap3.TabIndex = 141;
			this.lblGap3.Text = "gap";
			// 
			// lblGap2
			// 
			this.lblGap2.AutoSize = true;
			this.lblGap2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lblGap2.Location = new System.Drawing.Point(216, 136);
			this.lblGap2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblGap2.Name = "lblGap2";
			this.lblGap2.Size = new System.Drawing.Size(27, 15);
			this.lblGap2.TabIndex = 140;
			this.lblGap2.Text = "gap";
			// 
			// lblGap1
			// 
			this.lblGap1.AutoSize = true;
			this.lblGap1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lblGap1.Location = new System.Drawing.Point(80, 136);
			this.lblGap1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblGap1.Name = "lblGap1";
			this.lblGap1.Size = new System.Drawing.Size(27, 15);
			this.lblGap1.TabIndex = 139;
			this.lblGap1.Text = "gap";
			// 
			// lblDash3
			// 
			this.lblDash3.AutoSize = true;
			this.lblDash3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lblDash3.Location = new System.Drawing.Point(284, 136);
			this.lblDash3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblDash3.Name = "lblDash3";
			this.lblDash3.Size = new System.Drawing.Size(32, 15);
			this.lblDash3.TabIndex = 138;
			this.lblDash3.Text = "dash";
			// 
			// lblDash2
			// 
			this.lblDash2.AutoSize = true;
			this.lblDash2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lblDash2.Location = new System.Drawing.Point(148, 136);
			this.lblDash2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblDash2.Name = "lblDash2";
			this.lblDash2.Size = new System.Drawing.Size(32, 15);
			this.lblDash2.TabIndex = 137;
			this.lblDash2.Text = "dash";
			// 
			// lblDash1
			// 
			this.lblDash1.AutoSize = true;
			this.lblDash1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lblDash1.Location = new System.Drawing.Point(12, 136);
			this.lblDash1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblDash1.Name = "lblDash1";
			this.lblDash1.Size = new System.Drawing.Size(32, 15);
			this.lblDash1.TabIndex = 136;
			this.lblDash1.Text = "dash";
			// 
			// upDownDP6
			// 
			this.upDownDP6.DecimalPlaces = 1;
			this.upDownDP6.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.upDownDP6.Location = new System.Drawing.Point(352, 104);
			this.upDownDP6.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.upDownDP6.Name = "upDownDP6";
			this.upDownDP6.Size = new System.Drawing.Size(59, 23);
			this.upDownDP6.TabIndex = 133;
			this.upDownDP6.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.upDownDP6.ValueChanged += new System.EventHandler(this.upDownDP6_ValueChanged);
			// 
			// upDownDP5
			// 
			this.upDownDP5.DecimalPlaces = 1;
			this.upDownDP5.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.upDownDP5.Location = new System.Drawing.Point(284, 104);
			this.upDownDP5.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.upDownDP5.Name = "upDownDP5";
			this.upDownDP5.Size = new System.Drawing.Size(59, 23);
			this.upDownDP5.TabIndex = 132;
			this.upDownDP5.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.upDownDP5.ValueChanged += new System.EventHandler(this.upDownDP5_ValueChanged);
			// 
			// upDownDP4
			// 
			this.upDownDP4.DecimalPlaces = 1;
			this.upDownDP4.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.upDownDP4.Location = new System.Drawing.Point(216, 104);
			this.upDownDP4.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.upDownDP4.Name = "upDownDP4";
			this.upDownDP4.Size = new System.Drawing.Size(59, 23);
			this.upDownDP4.TabIndex = 131;
			this.upDownDP4.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.upDownDP4.ValueChanged += new System.EventHandler(this.upDownDP4_ValueChanged);
			// 
			// upDownDP3
			// 
			this.upDownDP3.DecimalPlaces = 1;
			this.upDownDP3.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.upDownDP3.Location = new System.Drawing.Point(148, 104);
			this.upDownDP3.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.upDownDP3.Name = "upDownDP3";
			this.upDownDP3.Size = new System.Drawing.Size(59, 23);
			this.upDownDP3.TabIndex = 130;
			this.upDownDP3.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.upDownDP3.ValueChanged += new System.EventHandler(this.upDownDP3_ValueChanged);
			// 
			// upDownDP2
			// 
			this.upDownDP2.DecimalPlaces = 1;
			this.upDownDP2.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.upDownDP2.Location = new System.Drawing.Point(80, 104);
			this.upDownDP2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.upDownDP2.Name = "upDownDP2";
			this.upDownDP2.Size = new System.Drawing.Size(59, 23);
			this.upDownDP2.TabIndex = 129;
			this.upDownDP2.Value = new decimal(new int[] {
            10,
            0,
            0,
            65536});
			this.upDownDP2.ValueChanged += new System.EventHandler(this.upDownDP2_ValueChanged);
			// 
			// upDownDP1
			// 
			this.upDownDP1.DecimalPlaces = 1;
			this.upDownDP1.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.upDownDP1.Location = new System.Drawing.Point(12, 104);
			this.upDownDP1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.upDownDP1.Name = "upDownDP1";
			this.upDownDP1.Size = new System.Drawing.Size(59, 23);
			this.upDownDP1.TabIndex = 128;
			this.upDownDP1.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
			this.upDownDP1.ValueChanged += new System.EventHandler(this.upDownDP1_ValueChanged);
			// 
			// radioCustom
			// 
			this.radioCustom.AutoSize = true;
			this.radioCustom.Location = new System.Drawing.Point(12, 68);
			this.radioCustom.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.radioCustom.Name = "radioCustom";
			this.radioCustom.Size = new System.Drawing.Size(120, 19);
			this.radioCustom.TabIndex = 126;
			this.radioCustom.TabStop = true;
			this.radioCustom.Text = "Custom Line Style";
			this.radioCustom.UseVisualStyleBackColor = true;
			this.radioCustom.CheckedChanged += new System.EventHandler(this.radioCustom_CheckedChanged);
			// 
			// radioPresetValues
			// 
			this.radioPresetValues.AutoSize = true;
			this.radioPresetValues.Location = new System.Drawing.Point(12, 32);
			this.radioPresetValues.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.radioPresetValues.Name = "radioPresetValues";
			this.radioPresetValues.Size = new System.Drawing.Size(93, 19);
			this.radioPresetValues.TabIndex = 125;
			this.radioPresetValues.TabStop = true;
			this.radioPresetValues.Text = "Preset Values";
			this.radioPresetValues.UseVisualStyleBackColor = true;
			this.radioPresetValues.CheckedChanged += new System.EventHandler(this.radioPreset_CheckedChanged);
			// 
			// cmbDashStyle
			// 
			this.cmbDashStyle.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbDashStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDashStyle.IntegralHeight = false;
			this.cmbDashStyle.ItemHeight = 19;
			this.cmbDashStyle.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4"});
			this.cmbDashStyle.Location = new System.Drawing.Point(288, 32);
			this.cmbDashStyle.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.cmbDashStyle.Name = "cmbDashStyle";
			this.cmbDashStyle.Size = new System.Drawing.Size(159, 25);
			this.cmbDashStyle.TabIndex = 116;
			this.cmbDashStyle.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbDashStyle_DrawItem);
			this.cmbDashStyle.SelectedIndexChanged += new System.EventHandler(this.cmbDashStyle_SelectedIndexChanged);
			// 
			// lblDashCap
			// 
			this.lblDashCap.AutoSize = true;
			this.lblDashCap.Location = new System.Drawing.Point(12, 96);
			this.lblDashCap.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblDashCap.Name = "lblDashCap";
			this.lblDashCap.Size = new System.Drawing.Size(57, 15);
			this.lblDashCap.TabIndex = 135;
			this.lblDashCap.Text = "Dash Cap";
			// 
			// cmbDashCap
			// 
			this.cmbDashCap.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbDashCap.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDashCap.IntegralHeight = false;
			this.cmbDashCap.ItemHeight = 19;
			this.cmbDashCap.Items.AddRange(new object[] {
            "0",
            "1",
            "2"});
			this.cmbDashCap.Location = new System.Drawing.Point(288, 92);
			this.cmbDashCap.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.cmbDashCap.Name = "cmbDashCap";
			this.cmbDashCap.Size = new System.Drawing.Size(159, 25);
			this.cmbDashCap.TabIndex = 97;
			this.cmbDashCap.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbDashCap_DrawItem);
			this.cmbDashCap.SelectedIndexChanged += new System.EventHandler(this.cmbDashCap_SelectedIndexChanged);
			// 
			// groupBoxJoin
			// 
			this.groupBoxJoin.Controls.Add(this.lblMiterLimit);
			this.groupBoxJoin.Controls.Add(this.upDownMiterLimit);
			this.groupBoxJoin.Controls.Add(this.cmbLineJoin);
			this.groupBoxJoin.Location = new System.Drawing.Point(11, 88);
			this.groupBoxJoin.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.groupBoxJoin.Name = "groupBoxJoin";
			this.groupBoxJoin.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.groupBoxJoin.Size = new System.Drawing.Size(459, 105);
			this.groupBoxJoin.TabIndex = 136;
			this.groupBoxJoin.TabStop = false;
			this.groupBoxJoin.Text = "Join";
			// 
			// lblMiterLimit
			// 
			this.lblMiterLimit.AutoSize = true;
			this.lblMiterLimit.Location = new System.Drawing.Point(284, 26);
			this.lblMiterLimit.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblMiterLimit.Name = "lblMiterLimit";
			this.lblMiterLimit.Size = new System.Drawing.Size(65, 15);
			this.lblMiterLimit.TabIndex = 134;
			this.lblMiterLimit.Text = "Miter Limit";
			// 
			// upDownMiterLimit
			// 
			this.upDownMiterLimit.DecimalPlaces = 1;
			this.upDownMiterLimit.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.upDownMiterLimit.Location = new System.Drawing.Point(284, 56);
			this.upDownMiterLimit.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.upDownMiterLimit.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
			this.upDownMiterLimit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.upDownMiterLimit.Name = "upDownMiterLimit";
			this.upDownMiterLimit.Size = new System.Drawing.Size(69, 23);
			this.upDownMiterLimit.TabIndex = 127;
			this.upDownMiterLimit.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.upDownMiterLimit.ValueChanged += new System.EventHandler(this.upDownMiterLimit_ValueChanged);
			// 
			// cmbLineJoin
			// 
			this.cmbLineJoin.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbLineJoin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLineJoin.IntegralHeight = false;
			this.cmbLineJoin.ItemHeight = 60;
			this.cmbLineJoin.Items.AddRange(new object[] {
            "Miter,",
            "Round,",
            "Bevel"});
			this.cmbLineJoin.Location = new System.Drawing.Point(16, 28);
			this.cmbLineJoin.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.cmbLineJoin.Name = "cmbLineJoin";
			this.cmbLineJoin.Size = new System.Drawing.Size(116, 66);
			this.cmbLineJoin.TabIndex = 98;
			this.cmbLineJoin.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbLineJoin_DrawItem);
			this.cmbLineJoin.SelectedIndexChanged += new System.EventHandler(this.cmbLineJoin_SelectedIndexChanged);
			// 
			// groupBoxCaps
			// 
			this.groupBoxCaps.Controls.Add(this.lblEndCap);
			this.groupBoxCaps.Controls.Add(this.lblStartCap);
			this.groupBoxCaps.Controls.Add(this.cmbEndCap);
			this.groupBoxCaps.Controls.Add(this.cmbDashCap);
			this.groupBoxCaps.Controls.Add(this.lblDashCap);
			this.groupBoxCaps.Controls.Add(this.cmbStartCap);
			this.groupBoxCaps.Location = new System.Drawing.Point(11, 464);
			this.groupBoxCaps.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.groupBoxCaps.Name = "groupBoxCaps";
			this.groupBoxCaps.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.groupBoxCaps.Size = new System.Drawing.Size(459, 128);
			this.groupBoxCaps.TabIndex = 139;
			this.groupBoxCaps.TabStop = false;
			this.groupBoxCaps.Text = "Caps";
			// 
			// lblEndCap
			// 
			this.lblEndCap.AutoSize = true;
			this.lblEndCap.Location = new System.Drawing.Point(12, 64);
			this.lblEndCap.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblEndCap.Name = "lblEndCap";
			this.lblEndCap.Size = new System.Drawing.Size(51, 15);
			this.lblEndCap.TabIndex = 136;
			this.lblEndCap.Text = "End Cap";
			// 
			// lblStartCap
			// 
			this.lblStartCap.AutoSize = true;
			this.lblStartCap.Location = new System.Drawing.Point(12, 30);
			this.lblStartCap.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblStartCap.Name = "lblStartCap";
			this.lblStartCap.Size = new System.Drawing.Size(55, 15);
			this.lblStartCap.TabIndex = 135;
			this.lblStartCap.Text = "Start Cap";
			// 
			// cmbEndCap
			// 
			this.cmbEndCap.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbEndCap.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbEndCap.IntegralHeight = false;
			this.cmbEndCap.ItemHeight = 19;
			this.cmbEndCap.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6"});
			this.cmbEndCap.Location = new System.Drawing.Point(288, 60);
			this.cmbEndCap.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.cmbEndCap.Name = "cmbEndCap";
			this.cmbEndCap.Size = new System.Drawing.Size(159, 25);
			this.cmbEndCap.TabIndex = 95;
			this.cmbEndCap.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbEndCap_DrawItem);
			this.cmbEndCap.SelectedIndexChanged += new System.EventHandler(this.cmbEndCap_SelectedIndexChanged);
			// 
			// cmbStartCap
			// 
			this.cmbStartCap.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbStartCap.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbStartCap.IntegralHeight = false;
			this.cmbStartCap.ItemHeight = 19;
			this.cmbStartCap.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6"});
			this.cmbStartCap.Location = new System.Drawing.Point(288, 28);
			this.cmbStartCap.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.cmbStartCap.Name = "cmbStartCap";
			this.cmbStartCap.Size = new System.Drawing.Size(159, 25);
			this.cmbStartCap.TabIndex = 92;
			this.cmbStartCap.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbStartCap_DrawItem);
			this.cmbStartCap.SelectedIndexChanged += new System.EventHandler(this.cmbStartCap_SelectedIndexChanged);
			// 
			// groupBoxLineAlignment
			// 
			this.groupBoxLineAlignment.Controls.Add(this.radioLineInset);
			this.groupBoxLineAlignment.Controls.Add(this.radioLineCenter);
			this.groupBoxLineAlignment.Location = new System.Drawing.Point(11, 596);
			this.groupBoxLineAlignment.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.groupBoxLineAlignment.Name = "groupBoxLineAlignment";
			this.groupBoxLineAlignment.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.groupBoxLineAlignment.Size = new System.Drawing.Size(459, 68);
			this.groupBoxLineAlignment.TabIndex = 140;
			this.groupBoxLineAlignment.TabStop = false;
			this.groupBoxLineAlignment.Text = "Line Alignment";
			// 
			// radioLineInset
			// 
			this.radioLineInset.AutoSize = true;
			this.radioLineInset.Location = new System.Drawing.Point(229, 31);
			this.radioLineInset.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.radioLineInset.Name = "radioLineInset";
			this.radioLineInset.Size = new System.Drawing.Size(50, 19);
			this.radioLineInset.TabIndex = 137;
			this.radioLineInset.Text = "Inset";
			this.radioLineInset.UseVisualStyleBackColor = true;
			this.radioLineInset.CheckedChanged += new System.EventHandler(this.radioLineInset_CheckedChanged);
			// 
			// radioLineCenter
			// 
			this.radioLineCenter.AutoSize = true;
			this.radioLineCenter.Checked = true;
			this.radioLineCenter.Location = new System.Drawing.Point(12, 31);
			this.radioLineCenter.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.radioLineCenter.Name = "radioLineCenter";
			this.radioLineCenter.Size = new System.Drawing.Size(60, 19);
			this.radioLineCenter.TabIndex = 136;
			this.radioLineCenter.TabStop = true;
			this.radioLineCenter.Text = "Center";
			this.radioLineCenter.UseVisualStyleBackColor = true;
			this.radioLineCenter.CheckedChanged += new System.EventHandler(this.radioLineCenter_CheckedChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnReload);
			this.panel1.Controls.Add(this.btnRandom);
			this.panel1.Controls.Add(this.colorAndPicker1);
			this.panel1.Controls.Add(this.groupBoxLineAlignment);
			this.panel1.Controls.Add(this.helpButton);
			this.panel1.Controls.Add(this.cancelButton);
			this.panel1.Controls.Add(this.okButton);
			this.panel1.Controls.Add(this.groupBoxCaps);
			this.panel1.Controls.Add(this.trackWidth);
			this.panel1.Controls.Add(this.lblLineColor);
			this.panel1.Controls.Add(this.groupBoxJoin);
			this.panel1.Controls.Add(this.groupBoxDashedLines);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel1.Location = new System.Drawing.Point(576, 0);
			this.panel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(480, 715);
			this.panel1.TabIndex = 141;
			// 
			// penControl1
			// 
			this.penControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.penControl1.Location = new System.Drawing.Point(0, 0);
			this.penControl1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.penControl1.Name = "penControl1";
			this.penControl1.Size = new System.Drawing.Size(576, 715);
			this.penControl1.TabIndex = 0;
			this.penControl1.Text = "penControl1";
			// 
			// btnReload
			// 
			this.btnReload.Location = new System.Drawing.Point(404, 12);
			this.btnReload.Name = "btnReload";
			this.btnReload.Size = new System.Drawing.Size(28, 28);
			this.btnReload.TabIndex = 0;
			this.btnReload.Click += new System.EventHandler(this.btnReload_Click);
			// 
			// btnRandom
			// 
			this.btnRandom.Location = new System.Drawing.Point(440, 12);
			this.btnRandom.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.btnRandom.Name = "btnRandom";
			this.btnRandom.Size = new System.Drawing.Size(28, 28);
			this.btnRandom.TabIndex = 141;
			this.btnRandom.Click += new System.EventHandler(this.btnRandom_Click);
			// 
			// colorAndPicker1
			// 
			this.colorAndPicker1.Color = System.Drawing.Color.Black;
			this.colorAndPicker1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.colorAndPicker1.Location = new System.Drawing.Point(11, 12);
			this.colorAndPicker1.Margin = new System.Windows.Forms.Padding(7, 8, 7, 8);
			this.colorAndPicker1.Name = "colorAndPicker1";
			this.colorAndPicker1.Size = new System.Drawing.Size(69, 32);
			this.colorAndPicker1.TabIndex = 129;
			this.colorAndPicker1.ColorChanged += new System.EventHandler(this.colorAndPicker1_ColorChanged);
			// 
			// trackWidth
			// 
			this.trackWidth.BackColor = System.Drawing.SystemColors.Control;
			this.trackWidth.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.trackWidth.GradientColor1 = System.Drawing.Color.Black;
			this.trackWidth.GradientColor2 = System.Drawing.Color.White;
			this.trackWidth.Location = new System.Drawing.Point(12, 52);
			this.trackWidth.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.trackWidth.Maximum = 1000;
			this.trackWidth.Minimum = 1;
			this.trackWidth.Name = "trackWidth";
			this.trackWidth.Size = new System.Drawing.Size(460, 32);
			this.trackWidth.TabIndex = 134;
			this.trackWidth.Value = 1;
			this.trackWidth.ValueChanged += new System.EventHandler(this.trackWidth_ValueChanged);
			// 
			// colorAndPicker3
			// 
			this.colorAndPicker3.Color = System.Drawing.Color.Silver;
			this.colorAndPicker3.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.colorAndPicker3.Location = new System.Drawing.Point(12, 212);
			this.colorAndPicker3.Margin = new System.Windows.Forms.Padding(7, 8, 7, 8);
			this.colorAndPicker3.Name = "colorAndPicker3";
			this.colorAndPicker3.Size = new System.Drawing.Size(64, 32);
			this.colorAndPicker3.TabIndex = 145;
			this.colorAndPicker3.ColorChanged += new System.EventHandler(this.colorAndPicker3_ColorChanged);
			// 
			// colorAndPicker2
			// 
			this.colorAndPicker2.Color = System.Drawing.Color.White;
			this.colorAndPicker2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.colorAndPicker2.Location = new System.Drawing.Point(12, 172);
			this.colorAndPicker2.Margin = new System.Windows.Forms.Padding(7, 8, 7, 8);
			this.colorAndPicker2.Name = "colorAndPicker2";
			this.colorAndPicker2.Size = new System.Drawing.Size(64, 33);
			this.colorAndPicker2.TabIndex = 143;
			this.colorAndPicker2.ColorChanged += new System.EventHandler(this.colorAndPicker2_ColorChanged);
			// 
			// LineStyleForm
			// 
			this.ClientSize = new System.Drawing.Size(1056, 715);
			this.Controls.Add(this.penControl1);
			this.Controls.Add(this.panel1);
			this.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.Name = "LineStyleForm";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Line Style";
			this.groupBoxDashedLines.ResumeLayout(false);
			this.groupBoxDashedLines.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.upDownDP6)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.upDownDP5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.upDownDP4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.upDownDP3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.upDownDP2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.upDownDP1)).EndInit();
			this.groupBoxJoin.ResumeLayout(false);
			this.groupBoxJoin.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.upDownMiterLimit)).EndInit();
			this.groupBoxCaps.ResumeLayout(false);
			this.groupBoxCaps.PerformLayout();
			this.groupBoxLineAlignment.ResumeLayout(false);
			this.groupBoxLineAlignment.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.btnReload)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnRandom)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
