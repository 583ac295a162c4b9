/*
 * Dialog for editing the up-to-four colors of a BasicWarhol filter with a live preview. Each color
 * row has a swatch button, whose BackColor is pushed into the filter by its BackColorChanged
 * handler, and a pick button that captures the mouse so the next left click samples a screen pixel
 * into that swatch. Init must run before use, then Filter must be set. Code that copies filter
 * colors into swatches raises updating so the change handlers don't write them back.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;

using RenleZa;
using Controls = RenleZa.Controls;

namespace PopArtLibrary {
	public class WarholForm : Form {
		StaticVariables staticVariables;
		HelpDelegate helpDelegate;
 		AdobeColorPicker.ColorPickerForm colorPickerForm;
		Cursor cursorColorPick;
		/// <summary>
		/// Pick-mode flags, one per swatch; a pick button sets one, and any mouse down on the form
		/// clears all four.
		/// </summary>
		bool pickColor1 = false, pickColor2 = false, pickColor3 = false, pickColor4 = false;
		BasicWarhol filter;
		/// <summary>
		/// True while the form itself copies filter colors into the swatches;
		/// button_BackColorChanged then returns without touching the filter.
		/// </summary>
		bool updating;
		Panel panel1;
		Button cancelButton;
		Button okButton;
		Preview preview;
		Label lblColor2;
		Label lblColor1;
		Controls.ColorPick colorPick;
		Label lblColor4;
		Label lblColor3;
		Controls.ButtonPick btnPick1;
		Controls.ButtonPick btnPick2;
		Controls.ButtonPick btnPick3;
		Controls.ButtonPick btnPick4;
		public Button button1;
		public Button button2;
		public Button button3;
		public Button button4;
		Button btnReset;
		Panel panel2;
		System.ComponentModel.Container components;
		/// <summary>
		/// A display DC from CreateDC must be released with DeleteDC; GetPixel returns a COLORREF
		/// laid out as 0x00BBGGRR.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateDC(string strDriver, string strDevice, string strOutput, IntPtr pData);
		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);
		[DllImport("gdi32.dll")]
		public static extern int GetPixel(IntPtr hdc, int x, int y);

		public WarholForm() {
			InitializeComponent();
			new SortTabIndex().Sort(this);
			// Raised above the preview so the pixel tooltip floats over it during pick mode.
			colorPick.BringToFront();
			Utility.SetWindowSize(this, 800, 600);
			cursorColorPick = Settings.CURSOR_COLORPICKER;
			colorPick.Visible = false;
			preview.InitHistory(true, false); }

		#region Dispose
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(components != null)
					components.Dispose(); }
			base.Dispose(disposing); }
		#endregion

		#region Windows generated
		void InitializeComponent() {
			panel1 = new Panel();
			lblColor4 = new Label();
			lblColor3 = new Label();
			btnPick4 = new Controls.ButtonPick();
			btnPick3 = new Controls.ButtonPick();
			button4 = new Button();
			lblColor2 = new Label();
			lblColor1 = new Label();
			btnPick2 = new Controls.ButtonPick();
			button2 = new Button();
			button3 = new Button();
			btnPick1 = new Controls.ButtonPick();
			button1 = new Button();
			cancelButton = new Button();
			okButton = new Button();
			btnReset = new Button();
			colorPick = new Controls.ColorPick();
			preview = new Preview();
			panel2 = new Panel();
			panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)btnPick4).BeginInit();
			((System.ComponentModel.ISupportInitialize)btnPick3).BeginInit();
			((System.ComponentModel.ISupportInitialize)btnPick2).BeginInit();
			((System.ComponentModel.ISupportInitialize)btnPick1).BeginInit();
			panel2.SuspendLayout();
			SuspendLayout();
			// 
			// panel1
			// 
			panel1.Controls.Add(cancelButton);
			panel1.Controls.Add(lblColor4);
			panel1.Controls.Add(btnReset);
			panel1.Controls.Add(okButton);
			panel1.Controls.Add(lblColor3);
			panel1.Controls.Add(btnPick4);
			panel1.Controls.Add(btnPick3);
			panel1.Controls.Add(button4);
			panel1.Controls.Add(lblColor2);
			panel1.Controls.Add(lblColor1);
			panel1.Controls.Add(btnPick2);
			panel1.Controls.Add(button2);
			panel1.Controls.Add(button3);
			panel1.Controls.Add(btnPick1);
			panel1.Controls.Add(button1);
			panel1.Location = new Point(130, 0);
			panel1.Name = "panel1";
			panel1.Size = new Size(451, 124);
			panel1.TabIndex = 1;
			// 
			// lblColor4
			// 
			lblColor4.AutoSize = true;
			lblColor4.Location = new Point(184, 48);
			lblColor4.Name = "lblColor4";
			lblColor4.Size = new Size(53, 20);
			lblColor4.TabIndex = 105;
			lblColor4.Text = "Color4";
			// 
			// lblColor3
			// 
			lblColor3.AutoSize = true;
			lblColor3.Location = new Point(184, 12);
			lblColor3.Name = "lblColor3";
			lblColor3.Size = new Size(53, 20);
			lblColor3.TabIndex = 109;
			lblColor3.Text = "Color3";
			// 
			// btnPick4
			// 
			btnPick4.Location = new Point(284, 44);
			btnPick4.Name = "btnPick4";
			btnPick4.Size = new Size(28, 28);
			btnPick4.TabIndex = 106;
			btnPick4.Click += new System.EventHandler(btnPick4_Click);
			// 
			// btnPick3
			// 
			btnPick3.Location = new Point(284, 8);
			btnPick3.Name = "btnPick3";
			btnPick3.Size = new Size(28, 28);
			btnPick3.TabIndex = 108;
			btnPick3.Click += new System.EventHandler(btnPick3_Click);
			// 
			// button4
			// 
			button4.BackColor = Color.White;
			button4.FlatStyle = FlatStyle.Flat;
			button4.Location = new Point(248, 44);
			button4.Name = "button4";
			button4.Size = new Size(28, 28);
			button4.TabIndex = 104;
			button4.UseVisualStyleBackColor = true;
			button4.Click += new System.EventHandler(button4_Click);
			button4.BackColorChanged += new System.EventHandler(button4_BackColorChanged);
			// 
			// lblColor2
			// 
			lblColor2.AutoSize = true;
			lblColor2.Location = new Point(12, 48);
			lblColor2.Name = "lblColor2";
			lblColor2.Size = new Size(53, 20);
			lblColor2.TabIndex = 66;
			lblColor2.Text = "Color2";
			// 
			// lblColor1
			// 
			lblColor1.AutoSize = true;
			lblColor1.Location = new Point(12, 12);
			lblColor1.Name = "lblColor1";
			lblColor1.Size = new Size(53, 20);
			lblColor1.TabIndex = 103;
			lblColor1.Text = "Color1";
			// 
			// btnPick2
			// 
			btnPick2.Location = new Point(116, 44);
			btnPick2.Name = "btnPick2";
			btnPick2.Size = new Size(28, 28);
			btnPick2.TabIndex = 102;
			btnPick2.Click += new System.EventHandler(btnPick2_Click);
			// 
			// button2
			// 
			button2.BackColor = Color.White;
			button2.FlatStyle = FlatStyle.Flat;
			button2.Location = new Point(80, 44);
			button2.Name = "button2";
			button2.Size = new Size(28, 28);
			button2.TabIndex = 101;
			button2.UseVisualStyleBackColor = true;
			button2.Click += new System.EventHandler(button2_Click);
			button2.BackColorChanged += new System.EventHandler(button2_BackColorChanged);
			// 
			// button3
			// 
			button3.BackColor = Color.White;
			button3.FlatStyle = FlatStyle.Flat;
			button3.Location = new Point(248, 8);
			button3.Name = "button3";
			button3.Size = new Size(28, 28);
			button3.TabIndex = 107;
			button3.UseVisualStyleBackColor = true;
			button3.Click += new System.EventHandler(button3_Click);
			button3.BackColorChanged += new System.EventHandler(button3_BackColorChanged);
			// 
			// btnPick1
			// 
			btnPick1.Location = new Point(116, 8);
			btnPick1.Name = "btnPick1";
			btnPick1.Size = new Size(28, 28);
			btnPick1.TabIndex = 67;
			btnPick1.Click += new System.EventHandler(btnPick1_Click);
			// 
			// button1
			// 
			button1.BackColor = Color.White;
			button1.FlatStyle = FlatStyle.Flat;
			button1.Location = new Point(80, 8);
			button1.Name = "button1";
			button1.Size = new Size(28, 28);
			button1.TabIndex = 65;
			button1.UseVisualStyleBackColor = true;
			button1.Click += new System.EventHandler(button1_Click);
			button1.BackColorChanged += new System.EventHandler(button1_BackColorChanged);
			// 
			// cancelButton
			// 
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new Point(228, 88);
			cancelButton.Name = "cancelButton";
			cancelButton.Size = new Size(100, 28);
			cancelButton.TabIndex = 8;
			cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			okButton.DialogResult = DialogResult.OK;
			okButton.Location = new Point(120, 88);
			okButton.Name = "okButton";
			okButton.Size = new Size(100, 28);
			okButton.TabIndex = 7;
			okButton.Text = "OK";
			// 
			// btnReset
			// 
			btnReset.Location = new Point(340, 44);
			btnReset.Name = "btnReset";
			btnReset.Size = new Size(100, 28);
			btnReset.TabIndex = 110;
			btnReset.Text = "Reset";
			btnReset.Click += new System.EventHandler(btnReset_Click);
			// 
			// colorPick
			// 
			colorPick.BackColor = SystemColors.Control;
			colorPick.BorderStyle = BorderStyle.FixedSingle;
			colorPick.color = 0;
			colorPick.Font = new Font("Segoe UI", 9F,FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			colorPick.Location = new Point(204, 124);
			colorPick.Name = "colorPick";
			colorPick.Size = new Size(292, 82);
			colorPick.TabIndex = 6;
			colorPick.Visible = false;
			// 
			// preview
			// 
			preview.Cursor = Cursors.Default;
			preview.Dock = DockStyle.Fill;
			preview.Filter = null;
			preview.Font = new Font("Segoe UI", 9F,FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			preview.Image = null;
			preview.Location = new Point(0, 0);
			preview.Name = "preview";
			preview.Size = new Size(784, 436);
			preview.TabIndex = 2;
			preview.Help += new System.EventHandler(preview_Help);
			preview.RandomValues += new System.EventHandler(preview_RandomValues);
			preview.RefreshForm += new System.EventHandler(preview_RefreshForm);
			preview.RefreshControls += new RefreshControlsEventHandler(preview_RefreshControls);
			// 
			// panel2
			// 
			panel2.Controls.Add(panel1);
			panel2.Dock = DockStyle.Bottom;
			panel2.Location = new Point(0, 436);
			panel2.Name = "panel2";
			panel2.Size = new Size(784, 126);
			panel2.TabIndex = 67;
			// 
			// WarholForm
			// 
			AutoScaleBaseSize = new Size(7, 20);
			ClientSize = new Size(784, 562);
			Controls.Add(colorPick);
			Controls.Add(preview);
			Controls.Add(panel2);
			Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			Name = "WarholForm";
			ShowIcon = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Custom Colors";
			Load += new System.EventHandler(WarholForm_Load);
			Resize += new System.EventHandler(WarholForm_Resize);
			MouseDown += new MouseEventHandler(WarholForm_MouseDown);
			MouseMove += new MouseEventHandler(WarholForm_MouseMove);
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)btnPick4).EndInit();
			((System.ComponentModel.ISupportInitialize)btnPick3).EndInit();
			((System.ComponentModel.ISupportInitialize)btnPick2).EndInit();
			((System.ComponentModel.ISupportInitialize)btnPick1).EndInit();
			panel2.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion

		void WarholForm_Resize(object sender, System.EventArgs e) {
			ResizeForm(); }

		/// <summary>
		/// Must run before any swatch is clicked: it creates the color picker, seeded with black,
		/// that button_Click uses and stores the staticVariables passed there. Labels read as the
		/// localized color word followed by 1 to 4.
		/// </summary>
		public void Init(StaticVariables staticVariables,
				HelpDelegate helpDelegate) {
			this.staticVariables = staticVariables;
			this.helpDelegate = helpDelegate;
			colorPickerForm = new AdobeColorPicker.ColorPickerForm(Color.Black, staticVariables);
			int language = staticVariables.language;
			cancelButton.Text = LP.Text(language, LanguageItem.cancel_item);
			preview.Init(staticVariables, null, true);
			btnReset.Text  = LP.Text(language, LanguageItem.reset_item);
			lblColor1.Text = LP.Text(language, LanguageItem.color_item)+"1";
			lblColor2.Text = LP.Text(language, LanguageItem.color_item)+"2";
			lblColor3.Text = LP.Text(language, LanguageItem.color_item)+"3";
			lblColor4.Text = LP.Text(language, LanguageItem.color_item)+"4";
			Text = LP.Text(language, LanguageItem.custom_colors_item); }

		public Bitmap Image {
			set { preview.Image = value; } }

		public IFilter Filter {
			get { return filter; }
			// Accepts only a BasicWarhol; another type throws on the cast and is reported by the
			// catch. Rows are shown up to ColorCount, so a count of 2 shows rows 1 and 2 and hides
			// 3 and 4; only visible rows are loaded through GetColor's 1-based index. updating is
			// cleared after the catch, so it is reset even when loading fails.
			set {
				updating = true;
				try {
					filter = (BasicWarhol)value;
					filter.width = filter.height = 1;
					updating = true;
					button1.Visible = btnPick1.Visible = lblColor1.Visible =
						filter.ColorCount >= 1;
					button2.Visible = btnPick2.Visible = lblColor2.Visible =
						filter.ColorCount >= 2;
					button3.Visible = btnPick3.Visible = lblColor3.Visible =
						filter.ColorCount >= 3;
					button4.Visible = btnPick4.Visible = lblColor4.Visible =
						filter.ColorCount >= 4;
					if(filter.ColorCount >= 1)
						button1.BackColor = filter.GetColor(1);
					if(filter.ColorCount >= 2)
						button2.BackColor = filter.GetColor(2);
					if(filter.ColorCount >= 3)
						button3.BackColor = filter.GetColor(3);
					if(filter.ColorCount >= 4)
						button4.BackColor = filter.GetColor(4);
					preview.Filter = value;
					RefreshFilter(); }
				catch(Exception ex) {
					MyMsgBox.ErrorBoxDev(this, ex); }
				updating = false; } }

		void RefreshFilter() {
			SetCheckBoxes();
			preview.RefreshFilter(); }

		void ResizeForm() {
			// Centers panel1 inside panel2, e.g. (784 - 451) / 2 = 166; minimized windows are
			// skipped.
			if(WindowState == FormWindowState.Minimized)
				return;
			panel1.Left = (panel2.Width - panel1.Width) / 2; }

		void WarholForm_Load(object sender, System.EventArgs e) {
			ResizeForm(); }

		void preview_RandomValues(object sender, System.EventArgs e) {
			Cursor = Cursors.WaitCursor;
			// Loads the randomized colors into the swatches under updating, so the filter gets one
			// refresh instead of a SetColor per swatch.
			updating = true;
			try {
				filter.RandomColors();
				SetCheckBoxes();
				if(filter.ColorCount >= 1)
					button1.BackColor = filter.GetColor(1);
				if(filter.ColorCount >= 2)
					button2.BackColor = filter.GetColor(2);
				if(filter.ColorCount >= 3)
					button3.BackColor = filter.GetColor(3);
				if(filter.ColorCount >= 4)
					button4.BackColor = filter.GetColor(4);
				RefreshFilter(); }
			catch(Exception ex) {
				MyMsgBox.ErrorBoxDev(this, ex); }
			updating = false;
			Cursor = Cursors.Default; }

		void preview_RefreshForm(object sender, System.EventArgs e) {
			Refresh(); }

		void preview_Help(object sender, System.EventArgs e) {
			// Help is skipped when Init received a null delegate.
			if(helpDelegate != null)
				helpDelegate.Invoke(EffectType.MIXING_LIGHTENING_custom_colors); }

		void button1_Click(object sender, System.EventArgs e) {
			button_Click(button1); }

		void button2_Click(object sender, System.EventArgs e) {
			button_Click(button2); }

		void button3_Click(object sender, System.EventArgs e) {
			button_Click(button3); }

		void button4_Click(object sender, System.EventArgs e) {
			button_Click(button4); }

		void button_Click(Button button) {
			Utility.SetColor(updating, colorPickerForm, button, staticVariables); }

		void button1_BackColorChanged(object sender, System.EventArgs e) {
			button_BackColorChanged(button1, 1); }

		void button2_BackColorChanged(object sender, System.EventArgs e) {
			button_BackColorChanged(button2, 2); }

		void button3_BackColorChanged(object sender, System.EventArgs e) {
			button_BackColorChanged(button3, 3); }

		void button4_BackColorChanged(object sender, System.EventArgs e) {
			button_BackColorChanged(button4, 4); }

		void button_BackColorChanged(Button button, int index) {
			// Only user-driven changes pass this check; they write the swatch color into the
			// filter at the 1-based index and re-render.
			if(updating)
				return;
			Cursor = Cursors.WaitCursor;
			try {
				filter.SetColor(index, button.BackColor);
				RefreshFilter(); }
			catch(Exception ex) {
				MyMsgBox.ErrorBoxDev(this, ex); }
			Cursor = Cursors.Default; }

		void WarholForm_MouseDown(object sender, MouseEventArgs e) {
			if(!pickColor1 && !pickColor2 && !pickColor3 && !pickColor4)
				return;
			// Only a left click samples; any other button just leaves pick mode. Setting a
			// swatch's BackColor fires its BackColorChanged, which pushes the color into the
			// filter.
			if(e.Button == MouseButtons.Left) {
				try {
					IntPtr hScreenDC = CreateDC("Display", null, null, IntPtr.Zero);
					Point screenPoint = PointToScreen(new Point(e.X, e.Y));
					int color = GetPixel(hScreenDC, screenPoint.X, screenPoint.Y);
					DeleteDC(hScreenDC);
					// Unpacks the COLORREF with red in the low byte: 0x00336699 gives red 0x99,
					// green 0x66, blue 0x33.
					Color pixelColor = Color.FromArgb(
						color & 0x000000FF, (color & 0x0000FF00) >> 8,
						(color & 0x00FF0000) >> 16);
					// Only the first active flag in order 1 to 4 receives the color.
					if(pickColor1)
						button1.BackColor = pixelColor;
					else if(pickColor2)
						button2.BackColor = pixelColor;
					else if(pickColor3)
						button3.BackColor = pixelColor;
					else if(pickColor4)
						button4.BackColor = pixelColor; }
				catch(Exception ex) {
					MyMsgBox.ErrorBoxDev(this, ex); } }
			// Pick mode ends after every mouse down, releasing the capture taken in btnPick_Click.
			pickColor1 = pickColor2 = pickColor3 = pickColor4 = false;
			Capture = false;
			Cursor = Cursors.Default;
			colorPick.Visible = false; }

		void WarholForm_MouseMove(object sender, MouseEventArgs e) {
			if(!pickColor1 && !pickColor2 && !pickColor3 && !pickColor4)
				return;
			try {
				IntPtr hScreenDC = CreateDC("Display", null, null, IntPtr.Zero);
				Point screenPoint = PointToScreen(new Point(e.X, e.Y));
				int color = GetPixel(hScreenDC, screenPoint.X, screenPoint.Y);
				DeleteDC(hScreenDC);
				// The tooltip sits 16 pixels right of and below the cursor and flips to the other
				// side where it would pass the client edge: with width 784 and a 292-wide tooltip,
				// e.X = 500 gives 516 > 492, so Left = 500 - 292 - 16 = 192.
				colorPick.Location = new Point(
				  e.X + 16 > ClientRectangle.Width - colorPick.Width ? e.X - colorPick.Width - 16 : e.X + 16,
				  e.Y + 16 > ClientRectangle.Height - colorPick.Height ? e.Y - colorPick.Height - 20 : e.Y + 16);
				// colorPick receives the raw COLORREF, not a converted Color.
				colorPick.color = color;
				colorPick.Visible = true; }
			catch(Exception ex) {
				MyMsgBox.ErrorBoxDev(this, ex); } }

		void btnPick1_Click(object sender, EventArgs e) {
			btnPick_Click(ref pickColor1); }

		void btnPick2_Click(object sender, EventArgs e) {
			btnPick_Click(ref pickColor2); }

		void btnPick3_Click(object sender, EventArgs e) {
			btnPick_Click(ref pickColor3); }

		void btnPick4_Click(object sender, EventArgs e) {
			btnPick_Click(ref pickColor4); }

		/// <summary>
		/// Capturing the mouse routes later moves and clicks to the form's handlers even over the
		/// preview; clicking again while the same flag is set changes nothing.
		/// </summary>
		void btnPick_Click(ref bool pickColor) {
			if(!pickColor) {
				pickColor = true;
				Capture = true;
				Cursor = cursorColorPick; } }

		void preview_RefreshControls(object sender, RefreshControlsEventArgs e) {
			// Reassigning the filter reruns the setter, resyncing row visibility and swatch colors
			// from the filter.
			Filter = Filter; }

		private void btnReset_Click(object sender, EventArgs e) {
			Reset(); }

		void Reset() {
			Cursor = Cursors.WaitCursor;
			// Restores the filter's initial colors; like preview_RandomValues, it loads the
			// swatches under updating and refreshes once.
			updating = true;
			try {
				filter.InitColors();
				SetCheckBoxes();
				if(filter.ColorCount >= 1)
					button1.BackColor = filter.GetColor(1);
				if(filter.ColorCount >= 2)
					button2.BackColor = filter.GetColor(2);
				if(filter.ColorCount >= 3)
					button3.BackColor = filter.GetColor(3);
				if(filter.ColorCount >= 4)
					button4.BackColor = filter.GetColor(4);
				RefreshFilter(); }
			catch(Exception ex) {
				MyMsgBox.ErrorBoxDev(this, ex); }
			updating = false;
			Cursor = Cursors.Default; }

		void SetCheckBoxes() {
			try {
				// Checks exactly the entry equal to filter.Index over indices 0 to COLOR_COUNT -
				// 1; these start at 0, while the color calls use 1 to 4.
				BasicWarhol filter = (BasicWarhol)this.filter;
				for(int i = 0; i < BasicWarhol.COLOR_COUNT; i++)
					filter.Checked(i, i == filter.Index); }
			catch(Exception ex) {
				MyMsgBox.ErrorBoxDev(this, ex); } }
		}
	}
