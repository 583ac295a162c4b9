/*
 * Edits a private clone of a GDI+ Pen through a side panel of controls, while penControl1 shows a
 * live preview that draws with that same clone. Init clones the caller's pen, loads every control
 * from it with the updating flag raised, then calls SetPen once. After that, each control's change
 * handler calls SetPen, which rebuilds the clone's properties from all controls and repaints the
 * preview. The Random and Reset buttons follow the same pattern: raise updating, bulk-assign the
 * controls, clear updating, then call SetPen once. Gap and stitch colours are applied to the
 * preview only, never to the pen, so callers read them from the public pickers and check boxes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using RenleZa.Controls;

namespace RenleZa {
	/// <summary>
	/// Summary description for PenForm.
	/// </summary>
	public class PenForm : System.Windows.Forms.Form {
	
		#region Controls

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button helpButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Label lblLineColor;
		private MyTrackbar trackWidth;
		private System.Windows.Forms.GroupBox groupBoxDashedLines;
		private System.Windows.Forms.RadioButton radioCustom;
		private System.Windows.Forms.RadioButton radioPresetValues;
		private PenControl penControl1;
		private System.Windows.Forms.GroupBox groupBoxJoin;
		private System.Windows.Forms.ComboBox cmbDashStyle;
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
		private System.Windows.Forms.ComboBox cmbLineJoin;
		private System.Windows.Forms.ComboBox cmbDashCap;
		private System.Windows.Forms.NumericUpDown upDownDP2;
		private System.Windows.Forms.NumericUpDown upDownDP1;
		private System.Windows.Forms.NumericUpDown upDownDP6;
		private System.Windows.Forms.NumericUpDown upDownDP5;
		private System.Windows.Forms.NumericUpDown upDownDP4;
		private System.Windows.Forms.NumericUpDown upDownDP3;
		private System.Windows.Forms.Label lblDashCap;
		private System.Windows.Forms.Label lblGap3;
		private System.Windows.Forms.Label lblGap2;
		private System.Windows.Forms.Label lblGap1;
		private System.Windows.Forms.Label lblDash3;
		private System.Windows.Forms.Label lblDash2;
		private System.Windows.Forms.Label lblDash1;
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Unlike the other controls these are public, because gap colour, gap use, stitch colour
		/// and stitching are held only here and on the preview, not on pen.
		/// </summary>
		public RenleZa.Controls.ColorAndPicker colorAndPicker1;
		public System.Windows.Forms.CheckBox chkGapColor;
		public RenleZa.Controls.ColorAndPicker colorAndPicker2;
		public System.Windows.Forms.CheckBox chkStitch;
		public RenleZa.Controls.ColorAndPicker colorAndPicker3;
		private System.Windows.Forms.Button btnRandom;
		private System.Windows.Forms.Button btnReload;

		#endregion controls
	
		/// <summary>
		/// Supplies the current language and is passed to each colour picker's Init; it is stored
		/// by the constructor and read from Init onward.
		/// </summary>
		private StaticVariables staticVariables;
		/// <summary>
		/// May be null; helpButton_Click checks it before calling.
		/// </summary>
		private HelpDelegate helpDelegate;
		
		/// <summary>
		/// We clone this and update it, but don't touch the
		/// original.  The calling program will handle updating
		/// the original.
		/// </summary>
		public Pen pen = null;

		/// <summary>
		/// Set to true whilst updating fields, don't need updating.
		/// </summary>
		private bool updating = false;
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null)
				components.Dispose();
			
			base.Dispose(disposing);
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PenForm));
      this.helpButton = new System.Windows.Forms.Button();
      this.cancelButton = new System.Windows.Forms.Button();
      this.okButton = new System.Windows.Forms.Button();
      this.lblLineColor = new System.Windows.Forms.Label();
      this.groupBoxDashedLines = new System.Windows.Forms.GroupBox();
      this.colorAndPicker3 = new RenleZa.Controls.ColorAndPicker();
      this.chkStitch = new System.Windows.Forms.CheckBox();
      this.chkGapColor = new System.Windows.Forms.CheckBox();
      this.colorAndPicker2 = new RenleZa.Controls.ColorAndPicker();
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
      this.btnReload = new System.Windows.Forms.Button();
      this.btnRandom = new System.Windows.Forms.Button();
      this.colorAndPicker1 = new RenleZa.Controls.ColorAndPicker();
      this.trackWidth = new MyTrackbar();
      this.penControl1 = new RenleZa.Controls.PenControl();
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
      this.SuspendLayout();
      // 
      // helpButton
      // 
      this.helpButton.ForeColor = System.Drawing.SystemColors.ControlText;
      this.helpButton.Location = new System.Drawing.Point(228, 536);
      this.helpButton.Name = "helpButton";
      this.helpButton.Size = new System.Drawing.Size(80, 23);
      this.helpButton.TabIndex = 67;
      this.helpButton.Text = "Help";
      this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
      // 
      // cancelButton
      // 
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.ForeColor = System.Drawing.SystemColors.ControlText;
      this.cancelButton.Location = new System.Drawing.Point(140, 536);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(80, 23);
      this.cancelButton.TabIndex = 66;
      this.cancelButton.Text = "Cancel";
      // 
      // okButton
      // 
      this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.okButton.ForeColor = System.Drawing.SystemColors.ControlText;
      this.okButton.Location = new System.Drawing.Point(52, 536);
      this.okButton.Name = "okButton";
      this.okButton.Size = new System.Drawing.Size(80, 23);
      this.okButton.TabIndex = 65;
      this.okButton.Text = "OK";
      // 
      // lblLineColor
      // 
      this.lblLineColor.AutoSize = true;
      this.lblLineColor.Location = new System.Drawing.Point(68, 12);
      this.lblLineColor.Name = "lblLineColor";
      this.lblLineColor.Size = new System.Drawing.Size(54, 13);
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
      this.groupBoxDashedLines.Location = new System.Drawing.Point(8, 168);
      this.groupBoxDashedLines.Name = "groupBoxDashedLines";
      this.groupBoxDashedLines.Size = new System.Drawing.Size(344, 184);
      this.groupBoxDashedLines.TabIndex = 135;
      this.groupBoxDashedLines.TabStop = false;
      this.groupBoxDashedLines.Text = "Dotted or dashed lines";
      // 
      // colorAndPicker3
      // 
      this.colorAndPicker3.Color = System.Drawing.Color.Silver;
      this.colorAndPicker3.Location = new System.Drawing.Point(12, 152);
      this.colorAndPicker3.Name = "colorAndPicker3";
      this.colorAndPicker3.Size = new System.Drawing.Size(52, 24);
      this.colorAndPicker3.TabIndex = 145;
      this.colorAndPicker3.ColorChanged += new System.EventHandler(this.colorAndPicker3_ColorChanged);
      // 
      // chkStitch
      // 
      this.chkStitch.AutoSize = true;
      this.chkStitch.Location = new System.Drawing.Point(72, 156);
      this.chkStitch.Name = "chkStitch";
      this.chkStitch.Size = new System.Drawing.Size(67, 17);
      this.chkStitch.TabIndex = 144;
      this.chkStitch.Text = "Stitching";
      this.chkStitch.UseVisualStyleBackColor = false;
      this.chkStitch.CheckedChanged += new System.EventHandler(this.chkStitch_CheckedChanged);
      // 
      // chkGapColor
      // 
      this.chkGapColor.AutoSize = true;
      this.chkGapColor.Location = new System.Drawing.Point(72, 128);
      this.chkGapColor.Name = "chkGapColor";
      this.chkGapColor.Size = new System.Drawing.Size(73, 17);
      this.chkGapColor.TabIndex = 137;
      this.chkGapColor.Text = "Gap Color";
      this.chkGapColor.UseVisualStyleBackColor = false;
      this.chkGapColor.CheckedChanged += new System.EventHandler(this.chkGapColor_CheckedChanged);
      // 
      // colorAndPicker2
      // 
      this.colorAndPicker2.Color = System.Drawing.Color.White;
      this.colorAndPicker2.Location = new System.Drawing.Point(12, 124);
      this.colorAndPicker2.Name = "colorAndPicker2";
      this.colorAndPicker2.Size = new System.Drawing.Size(52, 24);
      this.colorAndPicker2.TabIndex = 143;
      this.colorAndPicker2.ColorChanged += new System.EventHandler(this.colorAndPicker2_ColorChanged);
      // 
      // lblGap3
      // 
      this.lblGap3.AutoSize = true;
      this.lblGap3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
      this.lblGap3.Location = new System.Drawing.Point(276, 100);
      this.lblGap3.Name = "lblGap3";
      this.lblGap3.Size = new System.Drawing.Size(25, 13);
      this.lblGap3.TabIndex = 141;
      this.lblGap3.Text = "gap";
      // 
      // lblGap2
      // 
      this.lblGap2.AutoSize = true;
      this.lblGap2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
      this.lblGap2.Location = new System.Drawing.Point(172, 100);
      this.lblGap2.Name = "lblGap2";
      this.lblGap2.Size = new System.Drawing.Size(25, 13);
      this.lblGap2.TabIndex = 140;
      this.lblGap2.Text = "gap";
      // 
      // lblGap1
      // 
      this.lblGap1.AutoSize = true;
      this.lblGap1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
      this.lblGap1.Location = new System.Drawing.Point(68, 100);
      this.lblGap1.Name = "lblGap1";
      this.lblGap1.Size = new System.Drawing.Size(25, 13);
      this.lblGap1.TabIndex = 139;
      this.lblGap1.Text = "gap";
      // 
      // lblDash3
      // 
      this.lblDash3.AutoSize = true;
      this.lblDash3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
      this.lblDash3.Location = new System.Drawing.Point(224, 100);
      this.lblDash3.Name = "lblDash3";
      this.lblDash3.Size = new System.Drawing.Size(30, 13);
      this.lblDash3.TabIndex = 138;
      this.lblDash3.Text = "dash";
      // 
      // lblDash2
      // 
      this.lblDash2.AutoSize = true;
      this.lblDash2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
      this.lblDash2.Location = new System.Drawing.Point(120, 100);
      this.lblDash2.Name = "lblDash2";
      this.lblDash2.Size = new System.Drawing.Size(30, 13);
      this.lblDash2.TabIndex = 137;
      this.lblDash2.Text = "dash";
      // 
      // lblDash1
      // 
      this.lblDash1.AutoSize = true;
      this.lblDash1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
      this.lblDash1.Location = new System.Drawing.Point(16, 100);
      this.lblDash1.Name = "lblDash1";
      this.lblDash1.Size = new System.Drawing.Size(30, 13);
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
      this.upDownDP6.Location = new System.Drawing.Point(272, 76);
      this.upDownDP6.Name = "upDownDP6";
      this.upDownDP6.Size = new System.Drawing.Size(44, 20);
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
      this.upDownDP5.Location = new System.Drawing.Point(220, 76);
      this.upDownDP5.Name = "upDownDP5";
      this.upDownDP5.Size = new System.Drawing.Size(44, 20);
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
      this.upDownDP4.Location = new System.Drawing.Point(168, 76);
      this.upDownDP4.Name = "upDownDP4";
      this.upDownDP4.Size = new System.Drawing.Size(44, 20);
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
      this.upDownDP3.Location = new System.Drawing.Point(116, 76);
      this.upDownDP3.Name = "upDownDP3";
      this.upDownDP3.Size = new System.Drawing.Size(44, 20);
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
      this.upDownDP2.Location = new System.Drawing.Point(64, 76);
      this.upDownDP2.Name = "upDownDP2";
      this.upDownDP2.Size = new System.Drawing.Size(44, 20);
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
      this.upDownDP1.Location = new System.Drawing.Point(12, 76);
      this.upDownDP1.Name = "upDownDP1";
      this.upDownDP1.Size = new System.Drawing.Size(44, 20);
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
      this.radioCustom.Location = new System.Drawing.Point(12, 48);
      this.radioCustom.Name = "radioCustom";
      this.radioCustom.Size = new System.Drawing.Size(109, 17);
      this.radioCustom.TabIndex = 126;
      this.radioCustom.TabStop = true;
      this.radioCustom.Text = "Custom Line Style";
      this.radioCustom.UseVisualStyleBackColor = false;
      this.radioCustom.CheckedChanged += new System.EventHandler(this.radioCustom_CheckedChanged);
      // 
      // radioPresetValues
      // 
      this.radioPresetValues.AutoSize = true;
      this.radioPresetValues.Location = new System.Drawing.Point(12, 20);
      this.radioPresetValues.Name = "radioPresetValues";
      this.radioPresetValues.Size = new System.Drawing.Size(90, 17);
      this.radioPresetValues.TabIndex = 125;
      this.radioPresetValues.TabStop = true;
      this.radioPresetValues.Text = "Preset Values";
      this.radioPresetValues.UseVisualStyleBackColor = false;
      this.radioPresetValues.CheckedChanged += new System.EventHandler(this.radioPreset_CheckedChanged);
      // 
      // cmbDashStyle
      // 
      this.cmbDashStyle.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.cmbDashStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbDashStyle.IntegralHeight = false;
      this.cmbDashStyle.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4"});
      this.cmbDashStyle.ItemHeight = 19;
      this.cmbDashStyle.Location = new System.Drawing.Point(216, 16);
      this.cmbDashStyle.Name = "cmbDashStyle";
      this.cmbDashStyle.Size = new System.Drawing.Size(120, 25);
      this.cmbDashStyle.TabIndex = 116;
      this.cmbDashStyle.DrawItem += new DrawItemEventHandler(this.cmbDashStyle_DrawItem);
      this.cmbDashStyle.SelectedIndexChanged += new System.EventHandler(this.cmbDashStyle_SelectedIndexChanged);
      // 
      // lblDashCap
      // 
      this.lblDashCap.AutoSize = true;
      this.lblDashCap.Location = new System.Drawing.Point(12, 84);
      this.lblDashCap.Name = "lblDashCap";
      this.lblDashCap.Size = new System.Drawing.Size(54, 13);
      this.lblDashCap.TabIndex = 135;
      this.lblDashCap.Text = "Dash Cap";
      // 
      // cmbDashCap
      // 
      this.cmbDashCap.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.cmbDashCap.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbDashCap.IntegralHeight = false;
      this.cmbDashCap.Items.AddRange(new object[] {
            "0",
            "1",
            "2"});
      this.cmbDashCap.ItemHeight = 19;
      this.cmbDashCap.Location = new System.Drawing.Point(216, 80);
      this.cmbDashCap.Name = "cmbDashCap";
      this.cmbDashCap.Size = new System.Drawing.Size(120, 25);
      this.cmbDashCap.TabIndex = 97;
      this.cmbDashCap.DrawItem += new DrawItemEventHandler(this.cmbDashCap_DrawItem);
      this.cmbDashCap.SelectedIndexChanged += new System.EventHandler(this.cmbDashCap_SelectedIndexChanged);
      // 
      // groupBoxJoin
      // 
      this.groupBoxJoin.Controls.Add(this.lblMiterLimit);
      this.groupBoxJoin.Controls.Add(this.upDownMiterLimit);
      this.groupBoxJoin.Controls.Add(this.cmbLineJoin);
      this.groupBoxJoin.Location = new System.Drawing.Point(8, 64);
      this.groupBoxJoin.Name = "groupBoxJoin";
      this.groupBoxJoin.Size = new System.Drawing.Size(344, 96);
      this.groupBoxJoin.TabIndex = 136;
      this.groupBoxJoin.TabStop = false;
      this.groupBoxJoin.Text = "Join";
      // 
      // lblMiterLimit
      // 
      this.lblMiterLimit.AutoSize = true;
      this.lblMiterLimit.Location = new System.Drawing.Point(168, 20);
      this.lblMiterLimit.Name = "lblMiterLimit";
      this.lblMiterLimit.Size = new System.Drawing.Size(54, 13);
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
      this.upDownMiterLimit.Location = new System.Drawing.Point(168, 40);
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
      this.upDownMiterLimit.Size = new System.Drawing.Size(52, 20);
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
      this.cmbLineJoin.Items.AddRange(new object[] {
            "Miter,",
            "Round,",
            "Bevel"});
      this.cmbLineJoin.ItemHeight = 60;
      this.cmbLineJoin.Location = new System.Drawing.Point(12, 20);
      this.cmbLineJoin.Name = "cmbLineJoin";
      this.cmbLineJoin.Size = new System.Drawing.Size(88, 66);
      this.cmbLineJoin.TabIndex = 98;
      this.cmbLineJoin.DrawItem += new DrawItemEventHandler(this.cmbLineJoin_DrawItem);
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
      this.groupBoxCaps.Location = new System.Drawing.Point(8, 360);
      this.groupBoxCaps.Name = "groupBoxCaps";
      this.groupBoxCaps.Size = new System.Drawing.Size(344, 112);
      this.groupBoxCaps.TabIndex = 139;
      this.groupBoxCaps.TabStop = false;
      this.groupBoxCaps.Text = "Caps";
      // 
      // lblEndCap
      // 
      this.lblEndCap.AutoSize = true;
      this.lblEndCap.Location = new System.Drawing.Point(12, 52);
      this.lblEndCap.Name = "lblEndCap";
      this.lblEndCap.Size = new System.Drawing.Size(48, 13);
      this.lblEndCap.TabIndex = 136;
      this.lblEndCap.Text = "End Cap";
      // 
      // lblStartCap
      // 
      this.lblStartCap.AutoSize = true;
      this.lblStartCap.Location = new System.Drawing.Point(12, 20);
      this.lblStartCap.Name = "lblStartCap";
      this.lblStartCap.Size = new System.Drawing.Size(51, 13);
      this.lblStartCap.TabIndex = 135;
      this.lblStartCap.Text = "Start Cap";
      // 
      // cmbEndCap
      // 
      this.cmbEndCap.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.cmbEndCap.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbEndCap.IntegralHeight = false;
      this.cmbEndCap.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6"});
      this.cmbEndCap.ItemHeight = 19;
      this.cmbEndCap.Location = new System.Drawing.Point(216, 48);
      this.cmbEndCap.Name = "cmbEndCap";
      this.cmbEndCap.Size = new System.Drawing.Size(120, 25);
      this.cmbEndCap.TabIndex = 95;
      this.cmbEndCap.DrawItem += new DrawItemEventHandler(this.cmbEndCap_DrawItem);
      this.cmbEndCap.SelectedIndexChanged += new System.EventHandler(this.cmbEndCap_SelectedIndexChanged);
      // 
      // cmbStartCap
      // 
      this.cmbStartCap.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.cmbStartCap.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbStartCap.IntegralHeight = false;
      this.cmbStartCap.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6"});
      this.cmbStartCap.ItemHeight = 19;
      this.cmbStartCap.Location = new System.Drawing.Point(216, 16);
      this.cmbStartCap.Name = "cmbStartCap";
      this.cmbStartCap.Size = new System.Drawing.Size(120, 25);
      this.cmbStartCap.TabIndex = 92;
      this.cmbStartCap.DrawItem += new DrawItemEventHandler(this.cmbStartCap_DrawItem);
      this.cmbStartCap.SelectedIndexChanged += new System.EventHandler(this.cmbStartCap_SelectedIndexChanged);
      // 
      // groupBoxLineAlignment
      // 
      this.groupBoxLineAlignment.Controls.Add(this.radioLineInset);
      this.groupBoxLineAlignment.Controls.Add(this.radioLineCenter);
      this.groupBoxLineAlignment.Location = new System.Drawing.Point(8, 480);
      this.groupBoxLineAlignment.Name = "groupBoxLineAlignment";
      this.groupBoxLineAlignment.Size = new System.Drawing.Size(344, 48);
      this.groupBoxLineAlignment.TabIndex = 140;
      this.groupBoxLineAlignment.TabStop = false;
      this.groupBoxLineAlignment.Text = "Line Alignment";
      // 
      // radioLineInset
      // 
      this.radioLineInset.AutoSize = true;
      this.radioLineInset.Location = new System.Drawing.Point(172, 20);
      this.radioLineInset.Name = "radioLineInset";
      this.radioLineInset.Size = new System.Drawing.Size(48, 17);
      this.radioLineInset.TabIndex = 137;
      this.radioLineInset.Text = "Inset";
      this.radioLineInset.UseVisualStyleBackColor = false;
      this.radioLineInset.CheckedChanged += new System.EventHandler(this.radioLineInset_CheckedChanged);
      // 
      // radioLineCenter
      // 
      this.radioLineCenter.AutoSize = true;
      this.radioLineCenter.Checked = true;
      this.radioLineCenter.Location = new System.Drawing.Point(12, 20);
      this.radioLineCenter.Name = "radioLineCenter";
      this.radioLineCenter.Size = new System.Drawing.Size(56, 17);
      this.radioLineCenter.TabIndex = 136;
      this.radioLineCenter.TabStop = true;
      this.radioLineCenter.Text = "Center";
      this.radioLineCenter.UseVisualStyleBackColor = false;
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
      this.panel1.Location = new System.Drawing.Point(432, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(360, 566);
      this.panel1.TabIndex = 141;
      // 
      // btnReload
      // 
      this.btnReload.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.btnReload.Image = ((System.Drawing.Image)(resources.GetObject("btnReload.Image")));
      this.btnReload.Location = new System.Drawing.Point(300, 8);
      this.btnReload.Name = "btnReload";
      this.btnReload.Size = new System.Drawing.Size(22, 22);
      this.btnReload.TabIndex = 142;
      this.btnReload.Click += new System.EventHandler(this.btnReload_Click);
      // 
      // btnRandom
      // 
      this.btnRandom.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.btnRandom.Image = ((System.Drawing.Image)(resources.GetObject("btnRandom.Image")));
      this.btnRandom.Location = new System.Drawing.Point(328, 8);
      this.btnRandom.Name = "btnRandom";
      this.btnRandom.Size = new System.Drawing.Size(22, 22);
      this.btnRandom.TabIndex = 141;
      this.btnRandom.Click += new System.EventHandler(this.btnRandom_Click);
      // 
      // colorAndPicker1
      // 
      this.colorAndPicker1.Color = System.Drawing.Color.Black;
      this.colorAndPicker1.Location = new System.Drawing.Point(8, 8);
      this.colorAndPicker1.Name = "colorAndPicker1";
      this.colorAndPicker1.Size = new System.Drawing.Size(52, 24);
      this.colorAndPicker1.TabIndex = 129;
      this.colorAndPicker1.ColorChanged += new System.EventHandler(this.colorAndPicker1_ColorChanged);
      // 
      // trackWidth
      // 
      this.trackWidth.GradientColor1 = System.Drawing.Color.Black;
      this.trackWidth.GradientColor2 = System.Drawing.Color.White;
      this.trackWidth.Location = new System.Drawing.Point(8, 36);
      this.trackWidth.Maximum = 1000;
      this.trackWidth.Minimum = 1;
      this.trackWidth.Name = "trackWidth";
      this.trackWidth.Size = new System.Drawing.Size(344, 24);
      this.trackWidth.TabIndex = 134;
      this.trackWidth.Value = 1;
      this.trackWidth.ValueChanged += new System.EventHandler(this.trackWidth_ValueChanged);
      // 
      // penControl1
      // 
      this.penControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.penControl1.Location = new System.Drawing.Point(0, 0);
      this.penControl1.Name = "penControl1";
      this.penControl1.Size = new System.Drawing.Size(432, 566);
      this.penControl1.TabIndex = 0;
      this.penControl1.Text = "penControl1";
      // 
      // PenForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(792, 566);
      this.Controls.Add(this.penControl1);
      this.Controls.Add(this.panel1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "PenForm";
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
      this.ResumeLayout(false);

    }
		#endregion

		#region language
		// Manage changes in language.
		private int language = -1;
		#endregion language

		/// <summary>
		/// Constructor
		/// </summary>
		public PenForm(	StaticVariables     staticVariables,
						HelpDelegate       helpDelegate) {
			// Creates the controls first, because the tab sorting, icon and window-size calls
			// below operate on them.
			InitializeComponent();

			new SortTabIndex().Sort(this);
	
			Utility.GetIcon(staticVariables, this, EffectType.LineStyle);
			Utility.SetWindowSize(this, false);
			
			// Init reads this field, so the form must be constructed before Init is called.
			this.staticVariables = staticVariables;
			this.helpDelegate = helpDelegate;
		}

		/// <summary>
		/// Initialization
		/// </summary>
		public void Init(BrushPen brushPen, bool antialias) {
			// Unpacks the BrushPen into the full overload; the BrushPen's pen is cloned there, not
			// edited.
			Init(brushPen.pen, brushPen.Color, brushPen.GapColor, brushPen.StitchColor, brushPen.UseGapColor, brushPen.Stitch, antialias);
		}
		
		/// <summary>
		/// Loads the dialog from a pen and its companion colours; two separate try blocks mean a
		/// localization failure is reported but the controls are still loaded.
		/// </summary>
		public void Init(Pen aPen, Color foreColor, Color backColor, Color stitchColor, bool useGapColor, bool stitch, bool antialias) {
			// Every control assignment below fires a change handler; with this flag set, SetPen
			// returns at once instead of writing a half-loaded state into the pen.
			updating = true;

			try {
				// On a repeated Init the previous clone is released before it is replaced.
				if (pen != null)
					pen.Dispose();
				
				// All edits go to this clone; aPen itself is only read afterwards.
				pen = (Pen)aPen.Clone();

				colorAndPicker1.Init(staticVariables);
				colorAndPicker2.Init(staticVariables);
				colorAndPicker3.Init(staticVariables);

				// Localize

				if (language != staticVariables.language) {
					
					// The field starts at -1, so the first Init always localizes; later calls redo
					// it only when the language has changed.
					language = staticVariables.language;			// localization

					helpButton.Text          = LP.Text(language, LanguageItem.Help);
					cancelButton.Text        = LP.Text(language, LanguageItem.Cancel);
					lblLineColor.Text        = LP.Text(language, LanguageItem.LineColor);
					trackWidth.Init(language, LanguageItem.LineWidth);

					groupBoxJoin.Text        = LP.Text(language, LanguageItem.LineJoin);
					lblMiterLimit.Text       = LP.Text(language, LanguageItem.MiterLimit);
					// Replacing the items clears the selection, so index 0 is set here; the pen's
					// real join is selected further down.
					cmbLineJoin.Items.Clear();
					cmbLineJoin.Items.AddRange(new object[] {
						LP.Text(language, LanguageItem.LineJoinMiter), 
						LP.Text(language, LanguageItem.LineJoinRound), 
						LP.Text(language, LanguageItem.LineJoinBevel)});
					cmbLineJoin.SelectedIndex = 0;

					groupBoxDashedLines.Text = LP.Text(language, LanguageItem.DashedLines);
					radioPresetValues.Text   = LP.Text(language, LanguageItem.PresetValues);
					radioCustom.Text         = LP.Text(language, LanguageItem.CustomLineStyle);
					lblDash1.Text            = lblDash2.Text   = lblDash3.Text   = LP.Text(language, LanguageItem.Dash);
					lblGap1.Text             = lblGap2.Text    = lblGap3.Text    = LP.Text(language, LanguageItem.Gap);
					chkGapColor.Text         = LP.Text(language, LanguageItem.GapColor);
					chkStitch.Text           = LP.Text(language, LanguageItem.Stitching);
					
						
					groupBoxCaps.Text        = LP.Text(language, LanguageItem.Caps);
					lblDashCap.Text          = LP.Text(language, LanguageItem.DashCap);
					lblStartCap.Text         = LP.Text(language, LanguageItem.StartCap);
					lblEndCap.Text           = LP.Text(language, LanguageItem.EndCap);

					groupBoxLineAlignment.Text = LP.Text(language, LanguageItem.LineAlignment);
					radioLineCenter.Text     = LP.Text(language, LanguageItem.LineCenter);
					radioLineInset.Text      = LP.Text(language, LanguageItem.LineInset);
					
					this.Text                = LP.Name(language, EffectType.LineStyle);
				}

			} catch (System.Exception exc) {
				// Reports the exception and continues, so the second block still fills the
				// controls.
				MyMsgBox.ErrorBoxDev(exc);
			}

			try {
				// The preview holds the same Pen object that SetPen mutates, which is why SetPen
				// only needs to invalidate it.
				penControl1.Pen				 = pen;
				penControl1.Antialias        = antialias;

				colorAndPicker1.Color        = foreColor;
				colorAndPicker2.Color        = backColor;
				chkGapColor.Checked          = useGapColor;
				colorAndPicker3.Color        = stitchColor;
				chkStitch.Checked			 = stitch;

				// The cast truncates the float width, so 2.7 becomes 2; the trackbar accepts 1 to
				// 1000, and an out-of-range value throws into the catch below.
				trackWidth.Value = (int) pen.Width;

				if (pen.DashStyle == DashStyle.Custom) {
					
					// Custom settings.

					try {
						// The pattern is read from aPen rather than the clone, and at most six
						// entries are copied; any extra entries are dropped by the break.
						if (aPen.DashPattern != null) {
							// All boxes are zeroed first because SetPen treats zero as unused; a
							// shorter pattern, such as two entries, leaves boxes 3 to 6 at zero.
							upDownDP1.Value = upDownDP2.Value = upDownDP3.Value = upDownDP4.Value = upDownDP5.Value = upDownDP6.Value = 0;

							for (int j = 0; j < aPen.DashPattern.Length; j++) {
								if (j == 0) upDownDP1.Value = (decimal) aPen.DashPattern[j];
								else if (j == 1) upDownDP2.Value = (decimal) aPen.DashPattern[j];
								else if (j == 2) upDownDP3.Value = (decimal) aPen.DashPattern[j];
								else if (j == 3) upDownDP4.Value = (decimal) aPen.DashPattern[j];
								else if (j == 4) upDownDP5.Value = (decimal) aPen.DashPattern[j];
								else if (j == 5) upDownDP6.Value = (decimal) aPen.DashPattern[j];
								else break;
							}
						}
					} catch {}
					
					radioCustom.Checked					   = true;
					// In custom mode the preset combo is ignored by SetPen, so it is parked at
					// index 0.
					cmbDashStyle.SelectedIndex = 0;

				} else {
					
					// Preset values.

					radioPresetValues.Checked              = true;
					// Converts the DashStyle into the combo index that is used to draw that style.
					cmbDashStyle.SelectedIndex             = MyGraphics.GetDashStyle(pen.DashStyle);
				}
				
				cmbStartCap.SelectedIndex = MyGraphics.GetLineCap(pen.StartCap);
				cmbEndCap.SelectedIndex = MyGraphics.GetLineCap(pen.EndCap);
				cmbDashCap.SelectedIndex = MyGraphics.GetDashCap(pen.DashCap);
				cmbLineJoin.SelectedIndex = MyGraphics.GetLineJoin(pen.LineJoin);
				upDownMiterLimit.Value = (decimal) pen.MiterLimit;

				// Any alignment other than Center or Inset is shown as Center, and the final
				// SetPen then writes Center back into the pen.
				if (pen.Alignment == PenAlignment.Center) {
					radioLineCenter.Checked = true;
				} else if (pen.Alignment == PenAlignment.Inset) {
					radioLineInset.Checked = true;
				} else {
					radioLineCenter.Checked = true;
				}

			} catch (System.Exception exc) {
				MyMsgBox.ErrorBoxDev(exc);
			}

			// Clearing the flag before the single SetPen makes the pen match the controls exactly,
			// including the truncated width.
			updating = false;
			SetPen();
		}

		private void helpButton_Click(object sender, EventArgs e) {
			if (helpDelegate != null) helpDelegate(EffectType.LineStyle);
		}

		private void cmbDashStyle_DrawItem(object sender, DrawItemEventArgs e) {
			// The index is -1 when nothing is being drawn, for example when the combo is empty.
			if (e.Index < 0) return;
			try {
				Rectangle r = e.Bounds;
				using (SolidBrush brush = new SolidBrush(Color.White)) {
					// Non-focused items use window colours; the focused item uses highlight
					// colours, and the brush colour is then reused for the sample line.
					if ((e.State & DrawItemState.Focus) == 0) {
						brush.Color = SystemColors.Window;			
						e.Graphics.FillRectangle(brush,r);
						brush.Color = SystemColors.WindowText;
					} else {
						brush.Color = SystemColors.Highlight;
						e.Graphics.FillRectangle(brush,r);
						brush.Color = SystemColors.HighlightText;
					}
				
					// Each item draws a 7-pixel sample of its dash style across the item, with 8
					// pixels of margin on each side.
					Pen tempPen = new Pen(brush.Color, 7);
					tempPen.DashStyle = MyGraphics.GetDashStyle(e.Index);
					e.Graphics.DrawLine(tempPen,new Point (r.X + 8,r.Y +r.Height/2),new Point(r.X + r.Width - 8 , r.Y + r.Height/2));
					tempPen.Dispose();
				}
			} catch (System.Exception exc) {
				MyMsgBox.ErrorBoxDev(exc);
			}
		}

		private void cmbLineJoin_DrawItem(object sender, DrawItemEventArgs e) {
			Rectangle r = e.Bounds;
			try {
				using (SolidBrush brush = new SolidBrush(Color.White)) {
					if ((e.State & DrawItemState.Focus) == 0) {
						brush.Color = SystemColors.Window;			
						e.Graphics.FillRectangle(brush,r);
						brush.Color = Color.Black;
					} else {
						brush.Color = SystemColors.Highlight;
						e.Graphics.FillRectangle(brush,r);
						brush.Color = SystemColors.HighlightText;
					}
					// A 24-pixel pen makes the join shape visible; smoothing is turned off for
					// mitred joins.
					Pen tempPen = new Pen(brush.Color, 24);
					tempPen.LineJoin = MyGraphics.GetLineJoin(e.Index);
					e.Graphics.SmoothingMode = (tempPen.LineJoin == LineJoin.Miter || tempPen.LineJoin == LineJoin.MiterClipped) ? SmoothingMode.None : SmoothingMode.AntiAlias;
					int pad = 20;
					Point[] points = new Point[3];
					// With the 60-pixel item height and a pad of 20, the corner runs from (X+20,
					// Y+50) up to (X+20, Y+20) and then right to (X+Width-10, Y+20).
					points[0] = new Point(r.X + pad, r.Y + r.Height  -(pad/2));
					points[1] = new Point(r.X + pad, r.Y + pad);
					points[2] = new Point(r.X + r.Width - (pad/2),r.Y + pad);
					
					e.Graphics.DrawLines(tempPen,points);
					tempPen.Dispose();
				}
			} catch (System.Exception exc) {
				MyMsgBox.ErrorBoxDev(exc);
			}
		}

		private void cmbStartCap_DrawItem(object sender, DrawItemEventArgs e) { cmbCap_DrawItem(sender, e, true); }
		private void cmbEndCap_DrawItem(object sender, DrawItemEventArgs e) { cmbCap_DrawItem(sender, e, false); }

		/// <summary>
		/// Shared painter for both cap combos; the sample pairs the item's cap with the cap
		/// currently chosen in the other combo, so both ends of the line appear in the preview.
		/// </summary>
		private void cmbCap_DrawItem(object sender, DrawItemEventArgs e, bool start) {
			Rectangle r = e.Bounds;
			try {
				using (SolidBrush brush = new SolidBrush(Color.White)) {
					if ((e.State & DrawItemState.Focus) == 0) {
						brush.Color = SystemColors.Window;			
						e.Graphics.FillRectangle(brush,r);
						brush.Color = Color.Black;
					} else {
						brush.Color = SystemColors.Highlight;
						e.Graphics.FillRectangle(brush,r);
						brush.Color = SystemColors.HighlightText;
					}
				
					Pen tempPen = new Pen(brush.Color, 7);
					if (start) {
						tempPen.StartCap = MyGraphics.GetLineCap(e.Index);
						tempPen.EndCap = MyGraphics.GetLineCap(cmbEndCap.SelectedIndex);
						// Only the start-cap list switches smoothing off, for the Flat and
						// SquareAnchor caps; the end-cap list always antialiases.
						e.Graphics.SmoothingMode = (tempPen.StartCap == LineCap.Flat || tempPen.StartCap == LineCap.SquareAnchor) ? SmoothingMode.None : SmoothingMode.AntiAlias;
					} else {
						tempPen.StartCap = MyGraphics.GetLineCap(cmbStartCap.SelectedIndex);
						tempPen.EndCap = MyGraphics.GetLineCap(e.Index);
						e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
					}
					e.Graphics.DrawLine(tempPen,new Point (r.X + 8,r.Y +r.Height/2),new Point(r.X + r.Width - 8 , r.Y + r.Height/2));
					tempPen.Dispose();
				}
			} catch (System.Exception exc) {
				MyMsgBox.ErrorBoxDev(exc);
			}
		}

		private void cmbDashCap_DrawItem(object sender, DrawItemEventArgs e) {
			Rectangle r = e.Bounds;
			try {
				using (SolidBrush brush = new SolidBrush(Color.White)) {
					if ((e.State & DrawItemState.Focus) == 0) {
						brush.Color = SystemColors.Window;			
						e.Graphics.FillRectangle(brush,r);
						brush.Color = Color.Black;
					} else {
						brush.Color = SystemColors.Highlight;
						e.Graphics.FillRectangle(brush,r);
						brush.Color = SystemColors.HighlightText;
					}
				
					Pen tempPen = new Pen(brush.Color, 7);
					// The sample puts the line cap that GetLineCap returns for this index on both
					// ends of the line, while SetPen maps the same index through GetDashCap.
					tempPen.StartCap = tempPen.EndCap = MyGraphics.GetLineCap(e.Index);
					e.Graphics.SmoothingMode = tempPen.StartCap == LineCap.Flat ? SmoothingMode.None : SmoothingMode.AntiAlias;
					e.Graphics.DrawLine(tempPen,new Point (r.X + 8,r.Y +r.Height/2),new Point(r.X + r.Width - 8 , r.Y + r.Height/2));
					tempPen.Dispose();
				}
			} catch (System.Exception exc) {
				MyMsgBox.ErrorBoxDev(exc);
			}
		}

		private void trackWidth_ValueChanged(object sender, EventArgs e) {
			SetPen();
		}

		/// <summary>
		/// Switching modes unchecks one radio and checks the other, so SetPen runs once for each of
		/// them.
		/// </summary>
		private void radioPreset_CheckedChanged(object sender, EventArgs e) {
			SetPen();
		}
		private void cmbDashStyle_SelectedIndexChanged(object sender, EventArgs e) {
			// The preset combo affects the pen only in preset mode; the six up-downs are likewise
			// gated on custom mode.
			if (radioPresetValues.Checked) {
				SetPen();
			}
		}

		private void radioCustom_CheckedChanged(object sender, EventArgs e) {
			SetPen();
		}

		private void upDownDP1_ValueChanged(object sender, EventArgs e) {
			if (radioCustom.Checked) {
				SetPen();
			}
		}

		private void upDownDP2_ValueChanged(object sender, EventArgs e) {
			if (radioCustom.Checked) {
				SetPen();
			}
		}

		private void upDownDP3_ValueChanged(object sender, EventArgs e) {
			if (radioCustom.Checked) {
				SetPen();
			}
		}

		private void upDownDP4_ValueChanged(object sender, EventArgs e) {
			if (radioCustom.Checked) {
				SetPen();
			}
		}

		private void upDownDP5_ValueChanged(object sender, EventArgs e) {
			if (radioCustom.Checked) {
				SetPen();
			}
		}

		private void upDownDP6_ValueChanged(object sender, EventArgs e) {
			if (radioCustom.Checked) {
				SetPen();
			}
		}

		private void SetCustomDashStyle() {
			SetPen();
		}

		private void cmbLineJoin_SelectedIndexChanged(object sender, EventArgs e) {
			SetPen();
		}
		private void upDownMiterLimit_ValueChanged(object sender, EventArgs e) {
			SetPen();
		}

		private void cmbStartCap_SelectedIndexChanged(object sender, EventArgs e) {
			SetPen();
		}
		private void cmbEndCap_SelectedIndexChanged(object sender, EventArgs e) {
			SetPen();
		}
		private void cmbDashCap_SelectedIndexChanged(object sender, EventArgs e) {
			SetPen();
		}

		private void radioLineCenter_CheckedChanged(object sender, EventArgs e) {
			SetPen();
		}

		private void radioLineInset_CheckedChanged(object sender, EventArgs e) {
			SetPen();
		}

		private void colorAndPicker1_ColorChanged(object sender, EventArgs e) {
			SetPen();
		}

		private void chkGapColor_CheckedChanged(object sender, EventArgs e) {
			SetPen();
		}

		private void chkStitch_CheckedChanged(object sender, EventArgs e) {
			SetPen();
		}

		private void colorAndPicker2_ColorChanged(object sender, EventArgs e) {
			SetPen();
		}

		private void colorAndPicker3_ColorChanged(object sender, EventArgs e) {
			SetPen();
		}

		// Set the pen properties from the UI

		private void SetPen() {
			// Bulk loaders raise this flag and call SetPen themselves once they finish.
			if (updating)
				return;

			try {
				// Before Init, pen is null; the resulting exception is caught below and the
				// preview is still invalidated.
				pen.Color = colorAndPicker1.Color;
				
				pen.Width = (float) trackWidth.Value;
				pen.LineJoin = MyGraphics.GetLineJoin(cmbLineJoin.SelectedIndex);
				pen.MiterLimit = (float) upDownMiterLimit.Value;

				// The miter limit applies only to mitred joins, so its label and box are hidden
				// for Round and Bevel.
				lblMiterLimit.Visible = upDownMiterLimit.Visible = (pen.LineJoin == LineJoin.Miter || pen.LineJoin == LineJoin.MiterClipped);

				if (radioPresetValues.Checked) {
					pen.DashStyle = MyGraphics.GetDashStyle(cmbDashStyle.SelectedIndex);
				}

				if (radioCustom.Checked) {
					try {
						// Nonzero boxes are packed in order, so the values 4, 1, 0, 2, 0, 1 give
						// the pattern {4, 1, 2, 1}.
						int    k = 0;
						float[] a = new float[6];
						if (upDownDP1.Value > 0) a[k++] = (float) upDownDP1.Value;
						if (upDownDP2.Value > 0) a[k++] = (float) upDownDP2.Value;
						if (upDownDP3.Value > 0) a[k++] = (float) upDownDP3.Value;
						if (upDownDP4.Value > 0) a[k++] = (float) upDownDP4.Value;
						if (upDownDP5.Value > 0) a[k++] = (float) upDownDP5.Value;
						if (upDownDP6.Value > 0) a[k++] = (float) upDownDP6.Value;

						// If every box is zero, k is 0 and the pattern is empty; if the pen
						// rejects it, the inner catch reports the error and the rest of SetPen
						// still runs.
						float[] b = new float[k];
						for (int j = 0; j < b.Length; j++)
							b[j] = a[j];
                        
						pen.DashStyle = DashStyle.Custom;
						pen.DashPattern = b;
                                                              
						penControl1.Invalidate();
					} catch(System.Exception exc) {
						MyMsgBox.ErrorBoxDev(exc);
					}
				}

				// These four settings affect only the preview drawing and are not stored on pen.
				penControl1.GapColor = colorAndPicker2.Color;
				penControl1.UseGapColor = chkGapColor.Checked;

				penControl1.StitchColor = colorAndPicker3.Color;
				penControl1.Stitch = chkStitch.Checked;
					
				pen.StartCap = MyGraphics.GetLineCap(cmbStartCap.SelectedIndex);
				pen.EndCap = MyGraphics.GetLineCap(cmbEndCap.SelectedIndex);
				pen.DashCap = MyGraphics.GetDashCap(cmbDashCap.SelectedIndex);

				// The two radios are exclusive, so at most one of these assignments applies; if
				// neither is checked, the alignment stays as it was.
				if (radioLineCenter.Checked) {
					pen.Alignment = PenAlignment.Center;
				}
				
				if (radioLineInset.Checked) {
					pen.Alignment = PenAlignment.Inset;
				}

			} catch (System.Exception exc) {
				MyMsgBox.ErrorBoxDev(exc);
			}
			
			// Runs even after a caught error, so the preview always repaints with whatever was
			// applied.
			penControl1.Invalidate();
		}

		private void btnRandom_Click(object sender, EventArgs e) {
			updating = true;
			try {
				// A new Random is created on each click.
				Random random = new Random();
				colorAndPicker1.Color        = ColorSpace.PMS.RandomColor(random, false);
				// Widths are drawn from a smaller range when stitching is on.
				trackWidth.Value = Utility.Rand(random, 1, chkStitch.Checked ? 11 : 21);
				cmbLineJoin.SelectedIndex    = Utility.Rand(random, cmbLineJoin.Items.Count);
				// The random integer is shifted by 10 and divided by ten to give one decimal
				// place; for example, 35 becomes 45 / 10 = 4.5.
				upDownMiterLimit.Value       = (decimal) (Utility.Rand(random, 91)+10)/10m;

				// Always switches to preset mode, so the custom dash boxes are never randomized.
				radioPresetValues.Checked = true;
				// Index 0 is picked whenever the first roll exceeds 50; otherwise any index, 0
				// included, can come up.
				cmbDashStyle.SelectedIndex = Utility.Rand(random, 100) > 50 ? 0 : Utility.Rand(random, cmbDashStyle.Items.Count);

				colorAndPicker2.Color      = ColorSpace.PMS.RandomColor(random, false);
				chkGapColor.Checked          = Utility.Rand(random, 100) > 50;

				// The stitch colour changes, but the stitching check box keeps its current state.
				colorAndPicker3.Color      = ColorSpace.PMS.RandomColor(random, false);

				// Half the time all three caps reset to index 0; otherwise each cap independently
				// gets index 0 or a random index.
				if (Utility.Rand(random, 100) > 50) {
					cmbStartCap.SelectedIndex   = 0;
					cmbEndCap.SelectedIndex     = 0;
					cmbDashCap.SelectedIndex    = 0;
				} else {
					cmbStartCap.SelectedIndex   = Utility.Rand(random, 100) > 50 ? 0 : Utility.Rand(random, cmbStartCap.Items.Count);
					cmbEndCap.SelectedIndex     = Utility.Rand(random, 100) > 50 ? 0 : Utility.Rand(random, cmbEndCap.Items.Count);
					cmbDashCap.SelectedIndex    = Utility.Rand(random, 100) > 50 ? 0 : Utility.Rand(random, cmbDashCap.Items.Count);
				}

				radioLineCenter.Checked = true;

			} catch (System.Exception exc) {
				MyMsgBox.ErrorBoxDev(exc);
			}

			updating = false;
			SetPen();
		}

		private void btnReload_Click(object sender, EventArgs e) {
			// Restores the values the designer sets (black, width 1, miter limit 10, index 0 in
			// every combo, centre alignment); the stitch settings and custom dash boxes are left
			// unchanged.
			updating = true;
			try {
				colorAndPicker1.Color        = Color.Black;
				trackWidth.Value = 1;
				cmbLineJoin.SelectedIndex    = 0;
				upDownMiterLimit.Value       = 10;

				radioPresetValues.Checked = true;
				cmbDashStyle.SelectedIndex = 0;

				colorAndPicker2.Color      = Color.White;
				chkGapColor.Checked          = false;

				cmbStartCap.SelectedIndex   = 0;
				cmbEndCap.SelectedIndex     = 0;
				cmbDashCap.SelectedIndex    = 0;

				radioLineCenter.Checked = true;

			} catch (System.Exception exc) {
				MyMsgBox.ErrorBoxDev(exc);
			}

			// As in Init, the flag is cleared before the single SetPen that writes the restored
			// values into the pen.
			updating = false;
			SetPen();
		}

	} // PenForm

} // namespace RenleZa
