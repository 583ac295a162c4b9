/*
 * A WinForms panel that edits outline settings on a TextTool or a Shape: on/off, autosize, round
 * edges, colour count, width and the individual colours. The TextFilter and ShapeFilter setters
 * load the filter into the child controls with the updating flag set, so the change handlers
 * return instead of writing back. When the user changes a control, most handlers write the new
 * value into the filter, force outline on and raise RefreshPreview through RefreshFilter. Colours
 * are held in three places: the filter's colour list, a one-row ColorPicker, and btnColor5, which
 * shows the colour selected in cmbColor. UpdateColors copies the filter's colours to both views.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RenleZa;

namespace RenleZa.Controls
{
	/// <summary>
	/// Outline settings panel. It edits whichever of textTool or shape is set, and textTool wins
	/// when both are set.
	/// </summary>
	public class OutlineControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Null until Init runs. It is passed to colorPicker, to OutlineForm and to
		/// Utility.SetColor.
		/// </summary>
		private StaticVariables staticVariables;
		/// <summary>
		/// Used only to build the OutlineForm dialog.
		/// </summary>
		private HelpDelegate helpDelegate;

		/// <summary>
		/// Public and also assigned by the TextFilter setter and the Advanced dialog. Every handler
		/// tests this field before shape.
		/// </summary>
		public TextTool textTool;
		public Shape shape;

		/// <summary>
		/// A single dialog created with the control and reused for every btnColor5 click through
		/// Utility.SetColor.
		/// </summary>
		AdobeColorPicker.ColorPickerForm colorPickerForm = new AdobeColorPicker.ColorPickerForm(Color.Black, null);

		/// <summary>
		/// Set while the control changes its own child controls, so their change handlers return
		/// instead of writing back into the filter.
		/// </summary>
		private bool updating;

		/// <summary>
		/// Write-only through the Image property. It is handed to OutlineForm so the dialog can
		/// show a preview.
		/// </summary>
		private Bitmap previewImage;

		private System.Windows.Forms.Button btnOutlineTool;
		private System.Windows.Forms.CheckBox chkOutlineAutosize;
		public System.Windows.Forms.CheckBox chkOutline;
		private RenleZa.MyTrackbar trackOutlineSize;
		private Controls.ColorPicker colorPicker;
		private RenleZa.MyTrackbar trackOutlineCount;
		private System.Windows.Forms.Label lblColors;
		public System.Windows.Forms.Button btnColor5;
		private Controls.ButtonPick btnPick5;
		private Controls.ButtonRandomColors btnRandomColors;
		private System.Windows.Forms.ComboBox cmbColor;
		private System.Windows.Forms.Label lblRandom;
		private System.Windows.Forms.Label lblColor;
		private System.Windows.Forms.CheckBox chkRoundEdge;

		/// <summary>
		/// Raised only through RefreshFilter, after a control has changed the filter.
		/// </summary>
		public event System.EventHandler RefreshPreview;
		/// <summary>
		/// Raised only after the Advanced dialog closes with OK and the edited copy has replaced
		/// the filter.
		/// </summary>
		public event System.EventHandler RefreshForm;
		/// <summary>
		/// Raised only by the text path of UpdateColors.
		/// </summary>
		public event System.EventHandler UpdateTextColor;
		/// <summary>
		/// Raised before the 3D flag is cleared, so listeners hear of it first.
		/// </summary>
		public event System.EventHandler Disable3D;
		/// <summary>
		/// Forwarded from btnPick5 with this control as sender.
		/// </summary>
		public event System.EventHandler btnPick_Click;

		private System.ComponentModel.Container components;

		public OutlineControl()
		{
			InitializeComponent();

			//// sort tab index
			new SortTabIndex().Sort(this);

			#region Init colors
			// The count range comes from TextTool constants and applies to shapes as well.
			trackOutlineCount.Minimum = TextTool.MIN_COLORS;
			trackOutlineCount.Maximum = TextTool.MAX_COLORS;

			// RandomValues clamps the width it draws to this maximum.
			trackOutlineSize.Minimum = 1;
			trackOutlineSize.Maximum = 200;

			// Combo entries run from "1" to MAX_COLORS, so SelectedIndex i selects outline colour
			// i.
			for(int iColor = 1; iColor < TextTool.MAX_COLORS + 1; iColor++)
				cmbColor.Items.Add(iColor.ToString());
				
			// This raises cmbColor_SelectedIndexChanged. No filter is set yet, so the handler only
			// sets and clears the flag.
			cmbColor.SelectedIndex = 0;
			#endregion

		}
		/// <summary>
		/// Must be called before the Advanced button is used, because the dialog is built from
		/// staticVariables and helpDelegate.
		/// </summary>
		public void Init(StaticVariables staticVariables, HelpDelegate helpDelegate)
		{
			// Both references must be set before the Advanced button or btnColor5 is used.
			this.staticVariables = staticVariables;
			this.helpDelegate = helpDelegate;

			// Language
			int language = staticVariables.language;

			// The picker receives staticVariables before any colours are loaded into it.
			colorPicker.Init(staticVariables);

			// Each trackbar gets its caption from the language and the item passed to it.
			trackOutlineCount.Init(language, LanguageItem.Count);
			trackOutlineSize.Init(language, LanguageItem.Width);

			btnOutlineTool.Text = LP.Text(language, LanguageItem.Advanced);
			chkOutlineAutosize.Text = LP.Text(language, LanguageItem.AutoSize);
			chkOutline.Text = LP.Name(language, EffectType.Outline);
			lblColors.Text = LP.Text(language, LanguageItem.Colors);
			lblRandom.Text = LP.Text(language, LanguageItem.Random);
			lblColor.Text = LP.Text(language, LanguageItem.Color);
			chkRoundEdge.Text = LP.Text(language, LanguageItem.RoundEdges);
		}
		/// <summary>
		/// Disposes the designer container only when disposing is true, then always disposes the
		/// base control.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// The trackbars are wired to SliderMouseUp, not to value changes, so filter writes happen
		/// only when the mouse is released.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOutlineTool = new System.Windows.Forms.Button();
			this.chkOutlineAutosize = new System.Windows.Forms.CheckBox();
			this.chkOutline = new System.Windows.Forms.CheckBox();
			this.lblColors = new System.Windows.Forms.Label();
			this.btnColor5 = new System.Windows.Forms.Button();
			this.btnPick5 = new Controls.ButtonPick();
			this.btnRandomColors = new Controls.ButtonRandomColors();
			this.cmbColor = new System.Windows.Forms.ComboBox();
			this.lblRandom = new System.Windows.Forms.Label();
			this.lblColor = new System.Windows.Forms.Label();
			this.chkRoundEdge = new System.Windows.Forms.CheckBox();
			this.trackOutlineSize = new RenleZa.MyTrackbar();
			this.colorPicker = new Controls.ColorPicker();
			this.trackOutlineCount = new RenleZa.MyTrackbar();
			((System.ComponentModel.ISupportInitialize)(this.btnPick5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnRandomColors)).BeginInit();
			this.SuspendLayout();
			// 
			// btnOutlineTool
			// 
			this.btnOutlineTool.Location = new System.Drawing.Point(8, 36);
			this.btnOutlineTool.Name = "btnOutlineTool";
			this.btnOutlineTool.Size = new System.Drawing.Size(124, 28);
			this.btnOutlineTool.TabIndex = 132;
			this.btnOutlineTool.Text = "Advanced";
			this.btnOutlineTool.Click += new System.EventHandler(this.btnOutlineTool_Click);
			// 
			// chkOutlineAutosize
			// 
			this.chkOutlineAutosize.AutoSize = true;
			this.chkOutlineAutosize.Location = new System.Drawing.Point(604, 4);
			this.chkOutlineAutosize.Name = "chkOutlineAutosize";
			this.chkOutlineAutosize.Size = new System.Drawing.Size(90, 24);
			this.chkOutlineAutosize.TabIndex = 131;
			this.chkOutlineAutosize.Text = "AutoSize";
			this.chkOutlineAutosize.CheckedChanged += new System.EventHandler(this.chkOutlineAutosize_CheckedChanged);
			// 
			// chkOutline
			// 
			this.chkOutline.Location = new System.Drawing.Point(8, 4);
			this.chkOutline.Name = "chkOutline";
			this.chkOutline.Size = new System.Drawing.Size(92, 24);
			this.chkOutline.TabIndex = 130;
			this.chkOutline.Text = "Outline Tool";
			this.chkOutline.CheckedChanged += new System.EventHandler(this.chkOutline_CheckedChanged);
			// 
			// lblColors
			// 
			this.lblColors.AutoSize = true;
			this.lblColors.Location = new System.Drawing.Point(152, 40);
			this.lblColors.Name = "lblColors";
			this.lblColors.Size = new System.Drawing.Size(51, 20);
			this.lblColors.TabIndex = 123;
			this.lblColors.Text = "Colors";
			this.lblColors.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// btnColor5
			// 
			this.btnColor5.BackColor = System.Drawing.Color.White;
			this.btnColor5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnColor5.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnColor5.Location = new System.Drawing.Point(660, 36);
			this.btnColor5.Name = "btnColor5";
			this.btnColor5.Size = new System.Drawing.Size(28, 28);
			this.btnColor5.TabIndex = 125;
			this.btnColor5.UseVisualStyleBackColor = true;
			this.btnColor5.BackColorChanged += new System.EventHandler(this.btnColor5_BackColorChanged);
			this.btnColor5.Click += new System.EventHandler(this.btnColor5_Click);
			// 
			// btnPick5
			// 
			this.btnPick5.Location = new System.Drawing.Point(692, 36);
			this.btnPick5.Name = "btnPick5";
			this.btnPick5.Size = new System.Drawing.Size(28, 28);
			this.btnPick5.TabIndex = 127;
			this.btnPick5.Click += new System.EventHandler(this.btnPick5_Click);
			// 
			// btnRandomColors
			// 
			this.btnRandomColors.Location = new System.Drawing.Point(824, 36);
			this.btnRandomColors.Name = "btnRandomColors";
			this.btnRandomColors.Size = new System.Drawing.Size(28, 28);
			this.btnRandomColors.TabIndex = 134;
			this.btnRandomColors.Click += new System.EventHandler(this.btnRandomColors_Click);
			// 
			// cmbColor
			// 
			this.cmbColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbColor.Location = new System.Drawing.Point(604, 36);
			this.cmbColor.Name = "cmbColor";
			this.cmbColor.Size = new System.Drawing.Size(48, 28);
			this.cmbColor.TabIndex = 124;
			this.cmbColor.SelectedIndexChanged += new System.EventHandler(this.cmbColor_SelectedIndexChanged);
			// 
			// lblRandom
			// 
			this.lblRandom.AutoSize = true;
			this.lblRandom.Location = new System.Drawing.Point(752, 40);
			this.lblRandom.Name = "lblRandom";
			this.lblRandom.Size = new System.Drawing.Size(65, 20);
			this.lblRandom.TabIndex = 122;
			this.lblRandom.Text = "Random";
			this.lblRandom.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblColor
			// 
			this.lblColor.AutoSize = true;
			this.lblColor.Location = new System.Drawing.Point(548, 40);
			this.lblColor.Name = "lblColor";
			this.lblColor.Size = new System.Drawing.Size(45, 20);
			this.lblColor.TabIndex = 126;
			this.lblColor.Text = "Color";
			this.lblColor.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// chkRoundEdge
			// 
			this.chkRoundEdge.AutoSize = true;
			this.chkRoundEdge.Location = new System.Drawing.Point(732, 4);
			this.chkRoundEdge.Name = "chkRoundEdge";
			this.chkRoundEdge.Size = new System.Drawing.Size(118, 24);
			this.chkRoundEdge.TabIndex = 133;
			this.chkRoundEdge.Text = "Round edges";
			this.chkRoundEdge.CheckedChanged += new System.EventHandler(this.chkRoundEdge_CheckedChanged);
			// 
			// trackOutlineSize
			// 
			this.trackOutlineSize.BackColor = System.Drawing.SystemColors.Control;
			this.trackOutlineSize.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.trackOutlineSize.GradientColor1 = System.Drawing.Color.Black;
			this.trackOutlineSize.GradientColor2 = System.Drawing.Color.White;
			this.trackOutlineSize.Location = new System.Drawing.Point(352, 4);
			this.trackOutlineSize.Name = "trackOutlineSize";
			this.trackOutlineSize.Size = new System.Drawing.Size(240, 26);
			this.trackOutlineSize.TabIndex = 128;
			this.trackOutlineSize.Value = 1;
			this.trackOutlineSize.SliderMouseUp += new System.EventHandler(this.trackOutlineSize_SliderMouseUp);
			// 
			// colorPicker
			// 
			this.colorPicker.Location = new System.Drawing.Point(220, 36);
			this.colorPicker.Name = "colorPicker";
			this.colorPicker.Size = new System.Drawing.Size(308, 28);
			this.colorPicker.TabIndex = 119;
			this.colorPicker.ValuesChanged += new System.EventHandler(this.colorPicker_ValuesChanged);
			// 
			// trackOutlineCount
			// 
			this.trackOutlineCount.BackColor = System.Drawing.SystemColors.Control;
			this.trackOutlineCount.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.trackOutlineCount.GradientColor1 = System.Drawing.Color.Black;
			this.trackOutlineCount.GradientColor2 = System.Drawing.Color.White;
			this.trackOutlineCount.Location = new System.Drawing.Point(108, 4);
			this.trackOutlineCount.Name = "trackOutlineCount";
			this.trackOutlineCount.Size = new System.Drawing.Size(240, 26);
			this.trackOutlineCount.TabIndex = 118;
			this.trackOutlineCount.SliderMouseUp += new System.EventHandler(this.trackOutlineCount_SliderMouseUp);
			// 
			// OutlineControl
			// 
			this.Controls.Add(this.chkRoundEdge);
			this.Controls.Add(this.btnOutlineTool);
			this.Controls.Add(this.chkOutlineAutosize);
			this.Controls.Add(this.chkOutline);
			this.Controls.Add(this.trackOutlineSize);
			this.Controls.Add(this.colorPicker);
			this.Controls.Add(this.trackOutlineCount);
			this.Controls.Add(this.lblColors);
			this.Controls.Add(this.btnColor5);
			this.Controls.Add(this.btnPick5);
			this.Controls.Add(this.btnRandomColors);
			this.Controls.Add(this.cmbColor);
			this.Controls.Add(this.lblRandom);
			this.Controls.Add(this.lblColor);
			this.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.Name = "OutlineControl";
			this.Size = new System.Drawing.Size(859, 69);
			((System.ComponentModel.ISupportInitialize)(this.btnPick5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnRandomColors)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Properties

		/// <summary>
		/// No getter, so other code cannot read the preview back from this control.
		/// </summary>
		public Bitmap Image {set{previewImage = value;}}

		public TextTool TextFilter
		{
			get {return textTool;}
			set
			{
				// A null value leaves both the current filter and the controls unchanged.
				if(value == null) return;
				// The previous flag is restored rather than cleared, so a caller that already set
				// updating stays protected.
				bool updatingPrev = updating;
				updating = true;
				try
				{	
					// The shape field is not cleared here. Because textTool is tested first, text
					// takes over.
					textTool = value;
					
					chkOutline.Checked = textTool.Outline;
					chkOutlineAutosize.Checked = textTool.OutlineAutosize;
					chkRoundEdge.Checked = textTool.OutlineRoundEdge;

					// The colour picker shows one row with one cell per outline colour.
					trackOutlineCount.Value = colorPicker.W = textTool.OutlineCount;
					trackOutlineSize.Value = textTool.OutlineSize;
					// The picker shows one row, so column index equals the colour index.
					colorPicker.H = 1;

					// UpdateColors clears updating when it returns. The next line after the
					// try/catch puts back the value saved before.
					UpdateColors();
				}
				catch(Exception ex){MyMsgBox.ErrorBoxDev(this, ex);}
				updating = updatingPrev;
				
			}
		}
		
		public Shape ShapeFilter
		{
			get {return shape;}
			set
			{
				// Same null rule as TextFilter. The textTool field is not cleared, so a text
				// filter that is already set still wins.
				if(value == null) return;
				bool updatingPrev = updating;
				updating = true;
				try
				{	
					shape = value;
					
					chkOutline.Checked = shape.Outline;
					chkOutlineAutosize.Checked = shape.OutlineAutosize;
					chkRoundEdge.Checked = shape.OutlineRoundEdge;

					trackOutlineCount.Value = colorPicker.W = shape.OutlineCount;
					// The size is cast to int because the slider holds integers.
					trackOutlineSize.Value = (int)shape.OutlineSize;
					colorPicker.H = 1;

					UpdateColors();
				}
				catch(Exception ex){MyMsgBox.ErrorBoxDev(this, ex);}
				updating = updatingPrev;
				
			}
		}
		#endregion

		/// <summary>
		/// The one place that raises RefreshPreview, so every edit notifies listeners the same way.
		/// </summary>
		private void RefreshFilter()
		{
			Utility.RaiseEvent(this, RefreshPreview);
		}

		/// <summary>
		/// The dialog works on a copy. OK disposes the old filter and keeps the copy; Cancel
		/// disposes the copy. Either way outline is left on and autosize off.
		/// </summary>
		private void btnOutlineTool_Click(object sender, System.EventArgs e)
		{
			Cursor oldCursor = Cursor;

			try{
				Cursor = Cursors.WaitCursor;

				// The flag stays set for the whole dialog, so the checkbox changes below do not
				// reach their handlers. The filter fields are set directly instead.
				updating = true;

				chkOutline.Checked = true;
				chkOutlineAutosize.Checked = false;

				OutlineForm outlineForm = new OutlineForm(staticVariables, helpDelegate);

				outlineForm.Image = previewImage;

				TextTool textToolTmp = null;
				Shape shapeTmp = null;
				if(textTool != null)
				{
					textTool.Outline = true;
					textTool.OutlineAutosize = false;
			
					// The dialog gets a copy, so Cancel leaves the live filter as it was apart
					// from the outline and autosize flags set just above.
					textToolTmp = new TextTool(textTool);

					outlineForm.TextFilter = textToolTmp;
				}
				else if(shape != null)
				{
					shape.Outline = true;
					shape.OutlineAutosize = false;
			
					shapeTmp = new Shape(shape);

					outlineForm.ShapeFilter = shapeTmp;
				}
				// The normal cursor is restored before the modal dialog opens, so the dialog does
				// not show the wait cursor.
				Cursor = oldCursor;

				// After OK, the child controls are not reloaded from the new filter here.
				// Listeners are told through RefreshForm instead.
				if(outlineForm.ShowDialog() == DialogResult.OK)
				{
			
					if(textTool != null)
					{
						textTool.Dispose();
						textTool = textToolTmp;
					}
					else if(shape != null)
					{
						shape.Dispose();
						shape = shapeTmp;
					}

					Utility.RaiseEvent(this, RefreshForm);
				}
				else
				{
					if(textToolTmp != null) textToolTmp.Dispose();
					if(shapeTmp != null) shapeTmp.Dispose();
				}

				// The dialog is disposed on both OK and Cancel. If neither filter is set, it opens
				// with none, and OK only raises RefreshForm.
				outlineForm.Dispose();
				outlineForm = null;
			}
			catch(Exception ex){MyMsgBox.ErrorBoxDev(this, ex);}	
	
			// Runs after the catch as well, so an exception cannot leave the flag set or the wait
			// cursor showing.
			updating = false;
			Cursor = oldCursor;
		}

		private void chkOutline_CheckedChanged(object sender, System.EventArgs e)
		{
			if(updating) return;
			updating = true;

			try
			{
				if(textTool != null)
				{
					textTool.Outline = chkOutline.Checked;
					// Turning outline on switches off 3D, and also glow for text, after telling
					// listeners through Disable3D.
					if(textTool.Outline)
					{
						try
						{
							Utility.RaiseEvent(this, Disable3D);

							textTool.D3Effect = false;
							textTool.GlowEffect = false;

						}
						catch(Exception ex){MyMsgBox.ErrorBoxDev(this, ex);}
					}
				}
				else if(shape != null)
				{
					shape.Outline = chkOutline.Checked;
					if(shape.Outline)
					{
						try
						{
							Utility.RaiseEvent(this, Disable3D);

							shape.D3Effect = false;
						}
						catch(Exception ex){MyMsgBox.ErrorBoxDev(this, ex);}
					}
				}
				// Runs whether outline was turned on or off. Turning it off changes only the
				// Outline flag.
				RefreshFilter();
			}
			catch(Exception ex){MyMsgBox.ErrorBoxDev(this, ex);}
		
			updating = false;
		}

		private void trackOutlineCount_SliderMouseUp(object sender, System.EventArgs e)
		{
			if(updating)return;
			
			// 마우스 오버만 해도 발생하므로 이전 상황을 체크해서 블러 등록을 막는다.
			if((textTool != null && textTool.OutlineCount == trackOutlineCount.Value) ||
				(shape != null && shape.OutlineCount == trackOutlineCount.Value)) return;

			// Reached only when neither filter is set or the value really changed. The cursor is
			// restored to Default, not to the previous cursor.
			Cursor = Cursors.WaitCursor;

			try
			{
				updating = true;

				// With the flag set, this only updates the checkbox. The filter's Outline flag is
				// written separately below.
				chkOutline.Checked = true;

				// The width is set before UpdateColors, so its loop fills every cell of the new
				// width.
				colorPicker.W = trackOutlineCount.Value;
				
				if(textTool != null)
				{	
					textTool.Outline = true;
					textTool.OutlineCount = trackOutlineCount.Value;
				}
				else if(shape != null)
				{	
					shape.Outline = true;
					shape.OutlineCount = trackOutlineCount.Value;
				}

				UpdateColors();
				
				RefreshFilter();
			}
			catch(Exception ex){MyMsgBox.ErrorBoxDev(this, ex);}
			
			Cursor = Cursors.Default;
			updating = false;
		}

		private void trackOutlineSize_SliderMouseUp(object sender, System.EventArgs e)
		{
			if(updating)return;
			
			// 마우스 오버만 해도 발생하므로 이전 상황을 체크해서 블러 등록을 막는다.
			if((textTool != null && textTool.OutlineSize == trackOutlineSize.Value) ||
				(shape != null && shape.OutlineSize == trackOutlineSize.Value)) return;

			Cursor = Cursors.WaitCursor;

			try
			{
				updating = true;
				chkOutline.Checked = true;
				// A fixed width from the slider turns autosize off.
				chkOutlineAutosize.Checked = false;

				if(textTool != null)
				{	
					textTool.Outline = true;
					textTool.OutlineAutosize = false;
					textTool.OutlineSize = trackOutlineSize.Value;
				}
				else if(shape != null)
				{	
					shape.Outline = true;
					shape.OutlineAutosize = false;
					shape.OutlineSize = trackOutlineSize.Value;
				}
				
				RefreshFilter();
			}
			catch(Exception ex){MyMsgBox.ErrorBoxDev(this, ex);}
			
			Cursor = Cursors.Default;
			updating = false;
		}

		private void chkOutlineAutosize_CheckedChanged(object sender, System.EventArgs e)
		{	
			if(updating)	return;

			Cursor = Cursors.WaitCursor;

			try
			{
				updating = true;
				// Both checking and unchecking autosize turn outline on.
				chkOutline.Checked = true;

				if(textTool != null)
				{	
					textTool.Outline = true;
					textTool.OutlineAutosize = chkOutlineAutosize.Checked;
				}
				else if(shape != null)
				{	
					shape.Outline = true;
					shape.OutlineAutosize = chkOutlineAutosize.Checked;
				}
					
				RefreshFilter();
			}
			catch(Exception ex){MyMsgBox.ErrorBoxDev(this, ex);}
			updating = false;

			Cursor = Cursors.Default;
		}
		
		private void chkRoundEdge_CheckedChanged(object sender, System.EventArgs e)
		{
			if(updating)	return;

			Cursor = Cursors.WaitCursor;

			try
			{
				updating = true;
				// Changing round edges also forces outline on, whichever way the box goes.
				chkOutline.Checked = true;

				if(textTool != null)
				{	
					textTool.Outline = true;
					textTool.OutlineRoundEdge = chkRoundEdge.Checked;
				}
				else if(shape != null)
				{	
					shape.Outline = true;
					shape.OutlineRoundEdge = chkRoundEdge.Checked;
				}
					
				RefreshFilter();
			}
			catch(Exception ex){MyMsgBox.ErrorBoxDev(this, ex);}
			updating = false;
			Cursor = Cursors.Default;
		}

	
		private void colorPicker_ValuesChanged(object sender, System.EventArgs e)
		{
			// Unlike the other handlers, this one does not set the flag itself, yet it clears it
			// before returning.
			if(updating)return;

			Cursor = Cursors.WaitCursor;

			try
			{
				// The picked cell's column is the colour index. For example, clicking column 2
				// sets filter colour 2 to that cell's colour.
				if(textTool != null) textTool.SetColor(colorPicker.CX, colorPicker.GetColor(colorPicker.CX, colorPicker.CY));				
				else if(shape != null) shape.SetColor(colorPicker.CX, colorPicker.GetColor(colorPicker.CX, colorPicker.CY));				
				// Keeps the combo in step with the picked cell. CX must stay below the MAX_COLORS
				// combo entries.
				cmbColor.SelectedIndex = colorPicker.CX;

				RefreshFilter();
			}
			catch(Exception ex){MyMsgBox.ErrorBoxDev(this, ex);}

			updating = false;
			Cursor = Cursors.Default;
		}

		private void cmbColor_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// This runs regardless of the flag and always leaves it false on exit.
			try
			{
				// Setting btnColor5.BackColor raises BackColorChanged, and the flag stops that
				// from writing the same colour back into the filter.
				updating = true;
				if(textTool != null) btnColor5.BackColor = textTool.GetColor(cmbColor.SelectedIndex);
				else if(shape != null) btnColor5.BackColor = shape.GetColor(cmbColor.SelectedIndex);				
			}
			catch(Exception ex){MyMsgBox.ErrorBoxDev(this, ex);}
			
			updating = false;
		}

		private void btnRandomColors_Click(object sender, System.EventArgs e)
		{
			// The filter redraws its own colours, and UpdateColors then copies them into the
			// picker and the button.
			if(updating)return;

			Cursor = Cursors.WaitCursor;

			try
			{
				updating = true;
				
				chkOutline.Checked = true;

				if(textTool != null)
				{	
					textTool.Outline = true;
					textTool.RandomColors();
				}
				else if(shape != null)
				{	
					shape.Outline = true;
					shape.RandomColors();
				}				
						
				UpdateColors();

				RefreshFilter();
			}
			catch(Exception ex){MyMsgBox.ErrorBoxDev(this, ex);}		

			updating = false;
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Copies the first OutlineCount colours into row 0 of the picker and shows the selected
		/// one on btnColor5. Only text raises UpdateTextColor.
		/// </summary>
		private void UpdateColors()
		{
			try
			{
				if(textTool != null)
				{
					// Only the first OutlineCount cells are written. Callers set colorPicker.W to
					// that count first.
					for(int ix = 0; ix < textTool.OutlineCount; ix++)
						colorPicker.SetColor(textTool.GetColor(ix), ix, 0);

					// Set so that the BackColor assignment below makes btnColor5_BackColorChanged
					// return without writing back.
					updating = true;
					btnColor5.BackColor = textTool.GetColor(cmbColor.SelectedIndex);

					Utility.RaiseEvent(this, UpdateTextColor);
				}
				else if(shape != null)
				{
					for(int ix = 0; ix < shape.OutlineCount; ix++)
						colorPicker.SetColor(shape.GetColor(ix), ix, 0);

					updating = true;
					btnColor5.BackColor = shape.GetColor(cmbColor.SelectedIndex);
				}
				
				// The picker is repainted once, after all cells are written.
				colorPicker.RefreshColorPicker();
			}
			catch(Exception ex){MyMsgBox.ErrorBoxDev(this, ex);}
			// Cleared whatever its value was on entry. TextFilter and ShapeFilter restore their
			// own saved value afterwards.
			updating = false;

		}

		/// <summary>
		/// The user's colour goes into the filter first and is then read back, so the picker shows
		/// what the filter actually stored.
		/// </summary>
		private void btnColor5_BackColorChanged(object sender, System.EventArgs e)
		{
			if(updating)return;
			
			Cursor = Cursors.WaitCursor;

			try
			{
				// The colour goes to whichever index the combo shows. Unlike the other handlers,
				// this one does not force outline on.
				int curIndex = cmbColor.SelectedIndex;
				if(textTool != null)
				{
					textTool.SetColor(curIndex, btnColor5.BackColor);				
					colorPicker.SetColor(textTool.GetColor(curIndex), curIndex, 0);
				}
				else if(shape != null)
				{
					shape.SetColor(curIndex, btnColor5.BackColor);				
					colorPicker.SetColor(shape.GetColor(curIndex), curIndex, 0);
				}

				colorPicker.RefreshColorPicker();

				RefreshFilter();
			}
			catch(Exception ex){MyMsgBox.ErrorBoxDev(this, ex);}
			
			Cursor = Cursors.Default;
		}
		private void btnColor5_Click(object sender, System.EventArgs e)
		{
			// Utility.SetColor receives the flag and the shared dialog. Any change it makes to
			// btnColor5.BackColor is stored in the filter by btnColor5_BackColorChanged.
			button_Click(btnColor5);
		}
		private void button_Click(Button button)
		{
			Utility.SetColor(updating, colorPickerForm, button, staticVariables);
		}

		/// <summary>
		/// Only the text path randomizes. The shape path only reloads the controls from the current
		/// shape.
		/// </summary>
		public void RandomValues()
		{
			try
			{
				if(textTool != null)
				{
					updating = true;
					// A new Random is created on each call.
					Random rand = new Random();

					textTool.Outline = chkOutline.Checked = true;

					// A draw's parity chooses between two ranges for the colour count, and the
					// result is written to the slider, the picker width and the filter.
					colorPicker.W = trackOutlineCount.Value =
						1 + ((Utility.Rand(rand, 100)%2 == 0)?Utility.Rand(rand, 4):Utility.Rand(rand, 8));
						// The filter's count is read from the slider, so it holds the same value
						// the slider kept.
						textTool.OutlineCount = trackOutlineCount.Value;

					// Width grows with the square root of the text size and is clamped to between
					// 1 and the slider maximum (200). Example: TextSize 100 gives 1 + Rand(rand,
					// 10).
					trackOutlineSize.Value = textTool.OutlineSize =
						Math.Min(trackOutlineSize.Maximum, Math.Max(1, 1 + Utility.Rand(rand, (int)Math.Sqrt(textTool.TextSize))));
				
					// Autosize is turned on when the draw is divisible by 3.
					textTool.OutlineAutosize = chkOutlineAutosize.Checked = Utility.Rand(rand, 100)%3 == 0;
					// The colours are redrawn after the count is set, and UpdateColors then copies
					// them to the picker and clears the flag.
					textTool.RandomColors();
				
					UpdateColors();
				}
				else if(shape != null)
				{
					// Assigning the current shape back through the setter reloads every control
					// from it.
					ShapeFilter = shape;
				}
			}
			catch(Exception ex){MyMsgBox.ErrorBoxDev(this, ex);}
			// Cleared again here, because an exception from the text path could skip UpdateColors.
			updating = false;
		}

		private void btnPick5_Click(object sender, System.EventArgs e)
		{
			// This control only forwards the click; the pick itself is handled by whoever
			// subscribes to btnPick_Click.
			Utility.RaiseEvent(this, btnPick_Click);
		}
	}
}
