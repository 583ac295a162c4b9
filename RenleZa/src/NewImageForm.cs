/*
 * Collects the size, resolution, background color and transparency for a new image and exposes the
 * result through ImageWidth, ImageHeight, ImageColor and ImageResolution. The pixel counts
 * imageWidth and imageHeight are the single source of truth: typed text is converted into them by
 * UpdateSize, presets compute them from physical sizes and the current resolution, and
 * UpdateSizeBoxes writes them back in the chosen unit. UpdateMemory then refreshes the memory
 * labels and the scaled preview. The shared updating flag is set around every programmatic write
 * to boxes or combos, so the change events those writes raise return early instead of feeding
 * values back. The preset list is empty until Init fills it.
 */
using RenleZa.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;

namespace RenleZa {
  public class NewImageForm : Form {
    private StaticVariables staticVariables;
    private HelpDelegate helpDelegate;

    private const int DEFAULT_FACTOR = 1;
    private const int DEFAULT_PERCENTAGE = 100;
    private int imageWidth, imageHeight;
    private float pixelPerInch;
    private float pixelPerCm;
    /// <summary>
    /// Re-entrancy guard: while true, the text, unit, preset and orientation handlers skip their
    /// work, so code can set control values without triggering recalculation.
    /// </summary>
    private bool updating;

    /// <summary>
    /// Localizes all texts and rebuilds the three combos only when the shared language differs from
    /// the cached one. The field starts at -1, so normally the first call fills them. The guard
    /// stays raised throughout, so restoring SelectedIndex after each rebuild does not run
    /// SetPresetSize or UpdateSizeBoxes.
    /// </summary>
    public void Init() {
      updating = true;
      try {
        colorAndPicker.Init(staticVariables);
        if (language != staticVariables.language) {
          language = staticVariables.language;

          lblWidth.Text = LP.Text(language, LanguageItem.Width);
          lblWidth2.Text = LP.Text(language, LanguageItem.Width);
          lblHeight.Text = LP.Text(language, LanguageItem.Height);
          lblHeight2.Text = LP.Text(language, LanguageItem.Height);
          helpButton.Text = LP.Text(language, LanguageItem.Help);
          cancelButton.Text = LP.Text(language, LanguageItem.Cancel);
          groupBoxSizeInPixels.Text = LP.Text(language, LanguageItem.SizeInPixelsMemory);
          lblMemory.Text = LP.Text(language, LanguageItem.Memory);
          groupBoxSize.Text = LP.Text(language, LanguageItem.Size);
          chkTransparent.Text = LP.Text(language, LanguageItem.Transparent);
          lblColor.Text = LP.Text(language, LanguageItem.Color);
          lblPresetSize.Text = LP.Text(language, LanguageItem.PresetSize);
          lblResolution.Text = LP.Text(language, LanguageItem.Resolution);
          groupOrientation.Text = LP.Text(language, LanguageItem.Orientation);
          radioLandscape.Text = LP.Text(language, LanguageItem.OrientationLandscape);
          radioPortrait.Text = LP.Text(language, LanguageItem.OrientationPortrait);

          // Combo unit
          int index = Math.Max(0, cmbUnit.SelectedIndex);
          cmbUnit.Items.Clear();
          cmbUnit.Items.AddRange(new object[] {
            LP.Text(language, LanguageItem.Pixel),
            LP.Text(language, LanguageItem.Inch),
            LP.Text(language, LanguageItem.Centimeter)});
          cmbUnit.SelectedIndex = index;
          // Combo Pixels per unit
          index = Math.Max(0, cmbPixelsPerUnit.SelectedIndex);
          cmbPixelsPerUnit.Items.Clear();
          cmbPixelsPerUnit.Items.AddRange(new object[] {
            LP.Text(language, LanguageItem.PixelsPerInch),
            LP.Text(language, LanguageItem.PixelsPerCentimeter)});
          cmbPixelsPerUnit.SelectedIndex = index;
          // Combo Preset
          index = Math.Max(0, cmbPresetSize.SelectedIndex);
          cmbPresetSize.Items.Clear();
          // Index 0 is the blank "no preset" entry, and the order below (10 pixel sizes, 9 A
          // sizes, 8 business cards, 10 postcards) is what SetPresetSize relies on to map an index
          // back to its table. For example, 1 to 10 are pixel sizes and 28 to 37 are postcards.
          cmbPresetSize.Items.Add("");
          // Its three suffixes are appended only to the first three business card entries, as the
          // cc < italianString.Length check below shows.
          string[] italianString = new string[] { LP.Text(language, LanguageItem.BCItaly), LP.Text(language, LanguageItem.BCAustralia), LP.Text(language, LanguageItem.Japan) };
          for (int cc = 0; cc < presetWidth.Length; cc++)
            cmbPresetSize.Items.Add(presetWidth[cc].ToString() + " × " + presetHeight[cc].ToString() + " px");
          for (int cc = 0; cc < aNames.Length; cc++)
            cmbPresetSize.Items.Add(aNames[cc]);
          for (int cc = 0; cc < businessCardNames.Length; cc++)
            cmbPresetSize.Items.Add(LP.Text(language, LanguageItem.BusinessCard) + " " + businessCardNames[cc] + (cc < italianString.Length ? " (" + italianString[cc] + ")" : ""));
          for (int cc = 0; cc < postcardNames.Length; cc++)
            cmbPresetSize.Items.Add(LP.Text(language, LanguageItem.Postcard) + " " + postcardNames[cc]);
          cmbPresetSize.SelectedIndex = index;
        }

        groupBoxSizeInPixels.Visible = groupBoxSize.Visible = true;
        Text = LP.Name(language, EffectType.FileNew);
        panel1.BackColor = staticVariables.bgColor;
        Utility.GetIcon(staticVariables, this, EffectType.FileNew);
      } catch { }
      updating = false;
    }

    public int ImageWidth {
      get { return imageWidth; }
    }

    public int ImageHeight {
      get { return imageHeight; }
    }

    public Color ImageColor {
      // Transparent keeps the picked RGB but forces alpha to 0.
      get { return chkTransparent.Checked ? Color.FromArgb(0, colorAndPicker.Color.R, colorAndPicker.Color.G, colorAndPicker.Color.B) : colorAndPicker.Color; }
    }

    /// <summary>
    /// Kept in sync by SetResolution even when the user enters pixels per centimeter.
    /// </summary>
    public float ImageResolution { // Pixel per inch
      get { return pixelPerInch; }
    }

    private System.Windows.Forms.Label lblWidth;
    private System.Windows.Forms.TextBox widthBox;
    private System.Windows.Forms.Label lblHeight;
    private System.Windows.Forms.TextBox heightBox;
    private System.Windows.Forms.Button helpButton;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.GroupBox groupBoxSizeInPixels;
    private System.Windows.Forms.GroupBox groupBoxSize;
    private System.Windows.Forms.Label lblWidth2;
    private System.Windows.Forms.Label lblHeight2;
    private Label lblColor;
    private PreviewPicture picNewImage;
    private Label label3;
    private Label lblMemory;
    private Label label5;
    private Label label4;
    private Label lblResolution;
    private PictureBox pictureBox10;
    private ComboBox cmbPixelsPerUnit;
    private ComboBox cmbUnit;
    private CheckBox chkTransparent;
    private Panel panel1;
    private Label lblPresetSize;
    private ComboBox cmbPresetSize;
    private GroupBox groupBox2;
    private Controls.ColorAndPicker colorAndPicker;
    private Controls.FloatControl floatControlResolution;
    private GroupBox groupOrientation;
    private PictureBox picLandscape;
    private PictureBox picPortrait;
    private RadioButton radioPortrait;
    private RadioButton radioLandscape;
    private System.ComponentModel.Container components;
    private int language = -1;

    private string[] aNames = new string[] { "A0  84.1 × 118.9 cm", "A1  59.4 × 84.1 cm", "A2  42.0 × 59.4 cm", "A3  29.7 × 42.0 cm", "A4  21.0 × 29.7 cm",
      "A5  14.8 × 21.0 cm", "A6  10.5 × 14.8 cm", "A7  7.4 × 10.5 cm", "A8  5.2 × 7.4 cm" };
    /// <summary>
    /// The labels' "mm" or "inch" text decides in SetPresetSize which table scale applies.
    /// </summary>
    private string[] businessCardNames = new string[] { "85 × 55 mm", "90 × 55 mm", "91 × 55 mm", "85.60 × 53.98 mm (Credit card)", "74 × 52 mm (A8)",
      "3.5 × 2 inch (U.S. Standard)", "3.5 × 1.5 inch (Slim)", "2 × 2 inch (Square)" };
    private string[] postcardNames = new string[] { "297 × 210 mm (A4)", "210 × 148 mm (A5)", "148 × 105 mm (A6)", "148 × 100 mm", "6 × 4 inch",
      "6 × 4.25 inch", "7 × 5 inch", "8.5 × 5.5 inch", "9 × 6 inch", "11 × 6 inch" };
    private int[] presetWidth = new int[] { 16, 24, 32, 64, 100, 640, 800, 800, 1024, 1600 };
    private int[] presetHeight = new int[] { 16, 24, 32, 64, 100, 480, 600, 800, 768, 1200 };
    /// <summary>
    /// A sizes in millimeters, portrait order, converted with pixelPerCm / 10.
    /// </summary>
    private int[] aWidth = new int[] { 841, 594, 420, 297, 210, 148, 105, 74, 52 };
    private int[] aHeight = new int[] { 1189, 841, 594, 420, 297, 210, 148, 105, 74 };
    /// <summary>
    /// Millimeter cards are stored in hundredths of a millimeter (8500 = 85.00 mm, divided by 1000
    /// with pixelPerCm), and inch cards in tenths of an inch (35 = 3.5 inch, divided by 10 with
    /// pixelPerInch).
    /// </summary>
    private int[] businessCardWidth = new int[] { 8500, 9000, 9100, 8560, 7400, 35, 35, 20 };
    private int[] businessCardHeight = new int[] { 5500, 5500, 5500, 5398, 5200, 20, 15, 20 };
    /// <summary>
    /// Millimeter postcards are in whole millimeters (divided by 10 with pixelPerCm), and inch
    /// postcards in hundredths (600 = 6 inch, divided by 100 with pixelPerInch).
    /// </summary>
    private int[] postcardWidth = new int[] { 297, 210, 148, 148, 600, 600, 700, 850, 900, 1100 };
    private int[] postcardHeight = new int[] { 210, 148, 105, 100, 400, 425, 500, 550, 600, 600 };

    private LayerBackGround layerBackGround = new LayerBackGround();

    /// <summary>
    /// Starts at 1024 × 768 pixels and 180 pixels per inch, with the guard raised so filling the
    /// boxes does not run the TextChanged handlers.
    /// </summary>
    public NewImageForm(StaticVariables staticVariables, HelpDelegate helpDelegate) {
      InitializeComponent();
      new SortTabIndex().Sort(this);
      Utility.GetIcon(staticVariables, this, EffectType.FileNew);
      
      this.staticVariables = staticVariables;
      this.helpDelegate = helpDelegate;
      updating = true;
      try {
        imageWidth = 1024;
        imageHeight = 768;
        widthBox.Text = imageWidth.ToString();
        heightBox.Text = imageHeight.ToString();
        colorAndPicker.Color = Color.White;
        floatControlResolution.SetMinMax(1, 1000);
        floatControlResolution.Value = 180;
        // Both resolution fields are set directly instead of through SetResolution, whose branch
        // depends on cmbPixelsPerUnit, which has no selection before Init. This gives 180 / 2.54 ≈
        // 70.87 pixels per centimeter.
        pixelPerInch = 180;
        pixelPerCm = pixelPerInch/2.54f;
        UpdateMemory();
        } catch { }
      updating = false;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if(components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(NewImageForm));
      this.lblWidth = new System.Windows.Forms.Label();
      this.widthBox = new System.Windows.Forms.TextBox();
      this.lblHeight = new System.Windows.Forms.Label();
      this.heightBox = new System.Windows.Forms.TextBox();
      this.helpButton = new System.Windows.Forms.Button();
      this.cancelButton = new System.Windows.Forms.Button();
      this.okButton = new System.Windows.Forms.Button();
      this.groupBoxSizeInPixels = new System.Windows.Forms.GroupBox();
      this.label3 = new System.Windows.Forms.Label();
      this.lblMemory = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.groupBoxSize = new System.Windows.Forms.GroupBox();
      this.groupOrientation = new System.Windows.Forms.GroupBox();
      this.picLandscape = new System.Windows.Forms.PictureBox();
      this.picPortrait = new System.Windows.Forms.PictureBox();
      this.radioPortrait = new System.Windows.Forms.RadioButton();
      this.radioLandscape = new System.Windows.Forms.RadioButton();
      this.panel1 = new System.Windows.Forms.Panel();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.chkTransparent = new System.Windows.Forms.CheckBox();
      this.lblHeight2 = new System.Windows.Forms.Label();
      this.lblColor = new System.Windows.Forms.Label();
      this.cmbPixelsPerUnit = new System.Windows.Forms.ComboBox();
      this.lblResolution = new System.Windows.Forms.Label();
      this.pictureBox10 = new System.Windows.Forms.PictureBox();
      this.cmbUnit = new System.Windows.Forms.ComboBox();
      this.lblWidth2 = new System.Windows.Forms.Label();
      this.lblPresetSize = new System.Windows.Forms.Label();
      this.cmbPresetSize = new System.Windows.Forms.ComboBox();
      this.picNewImage = new PreviewPicture();
      this.colorAndPicker = new RenleZa.Controls.ColorAndPicker();
      this.floatControlResolution = new RenleZa.Controls.FloatControl();
      this.groupBoxSizeInPixels.SuspendLayout();
      this.groupBoxSize.SuspendLayout();
      this.groupOrientation.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.picLandscape)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.picPortrait)).BeginInit();
      this.panel1.SuspendLayout();
      this.groupBox2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).BeginInit();
      this.SuspendLayout();
      // 
      // lblWidth
      // 
      this.lblWidth.AutoSize = true;
      this.lblWidth.Location = new System.Drawing.Point(14, 28);
      this.lblWidth.Name = "lblWidth";
      this.lblWidth.Size = new System.Drawing.Size(49, 20);
      this.lblWidth.TabIndex = 3;
      this.lblWidth.Text = "Width";
      // 
      // widthBox
      // 
      this.widthBox.Location = new System.Drawing.Point(91, 27);
      this.widthBox.MaxLength = 8;
      this.widthBox.Name = "widthBox";
      this.widthBox.Size = new System.Drawing.Size(66, 27);
      this.widthBox.TabIndex = 4;
      this.widthBox.TextChanged += new System.EventHandler(this.widthBox_TextChanged);
      // 
      // lblHeight
      // 
      this.lblHeight.AutoSize = true;
      this.lblHeight.Location = new System.Drawing.Point(254, 28);
      this.lblHeight.Name = "lblHeight";
      this.lblHeight.Size = new System.Drawing.Size(54, 20);
      this.lblHeight.TabIndex = 5;
      this.lblHeight.Text = "Height";
      // 
      // heightBox
      // 
      this.heightBox.Location = new System.Drawing.Point(91, 60);
      this.heightBox.MaxLength = 8;
      this.heightBox.Name = "heightBox";
      this.heightBox.Size = new System.Drawing.Size(66, 27);
      this.heightBox.TabIndex = 6;
      this.heightBox.TextChanged += new System.EventHandler(this.heightBox_TextChanged);
      // 
      // helpButton
      // 
      this.helpButton.ForeColor = System.Drawing.SystemColors.ControlText;
      this.helpButton.Location = new System.Drawing.Point(412, 516);
      this.helpButton.Name = "helpButton";
      this.helpButton.Size = new System.Drawing.Size(96, 28);
      this.helpButton.TabIndex = 60;
      this.helpButton.Text = "Help";
      this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
      // 
      // cancelButton
      // 
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.ForeColor = System.Drawing.SystemColors.ControlText;
      this.cancelButton.Location = new System.Drawing.Point(307, 516);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(97, 28);
      this.cancelButton.TabIndex = 59;
      this.cancelButton.Text = "Cancel";
      // 
      // okButton
      // 
      this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.okButton.ForeColor = System.Drawing.SystemColors.ControlText;
      this.okButton.Location = new System.Drawing.Point(204, 516);
      this.okButton.Name = "okButton";
      this.okButton.Size = new System.Drawing.Size(96, 28);
      this.okButton.TabIndex = 58;
      this.okButton.Text = "OK";
      // 
      // groupBoxSizeInPixels
      // 
      this.groupBoxSizeInPixels.Controls.Add(this.label3);
      this.groupBoxSizeInPixels.Controls.Add(this.lblMemory);
      this.groupBoxSizeInPixels.Controls.Add(this.lblWidth);
      this.groupBoxSizeInPixels.Controls.Add(this.lblHeight);
      this.groupBoxSizeInPixels.Controls.Add(this.label5);
      this.groupBoxSizeInPixels.Controls.Add(this.label4);
      this.groupBoxSizeInPixels.Location = new System.Drawing.Point(8, 8);
      this.groupBoxSizeInPixels.Name = "groupBoxSizeInPixels";
      this.groupBoxSizeInPixels.Size = new System.Drawing.Size(694, 84);
      this.groupBoxSizeInPixels.TabIndex = 61;
      this.groupBoxSizeInPixels.TabStop = false;
      this.groupBoxSizeInPixels.Text = "Size in pixels / Memory";
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.ForeColor = System.Drawing.SystemColors.ControlText;
      this.label3.Location = new System.Drawing.Point(14, 51);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(50, 20);
      this.label3.TabIndex = 65;
      this.label3.Text = "label3";
      // 
      // lblMemory
      // 
      this.lblMemory.AutoSize = true;
      this.lblMemory.Location = new System.Drawing.Point(475, 28);
      this.lblMemory.Name = "lblMemory";
      this.lblMemory.Size = new System.Drawing.Size(64, 20);
      this.lblMemory.TabIndex = 64;
      this.lblMemory.Text = "Memory";
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
      this.label5.Location = new System.Drawing.Point(475, 51);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(50, 20);
      this.label5.TabIndex = 63;
      this.label5.Text = "label5";
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.ForeColor = System.Drawing.SystemColors.ControlText;
      this.label4.Location = new System.Drawing.Point(254, 51);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(50, 20);
      this.label4.TabIndex = 62;
      this.label4.Text = "label4";
      // 
      // groupBoxSize
      // 
      this.groupBoxSize.Controls.Add(this.groupOrientation);
      this.groupBoxSize.Controls.Add(this.panel1);
      this.groupBoxSize.Controls.Add(this.groupBox2);
      this.groupBoxSize.Controls.Add(this.lblPresetSize);
      this.groupBoxSize.Controls.Add(this.cmbPresetSize);
      this.groupBoxSize.Location = new System.Drawing.Point(10, 102);
      this.groupBoxSize.Name = "groupBoxSize";
      this.groupBoxSize.Size = new System.Drawing.Size(694, 394);
      this.groupBoxSize.TabIndex = 62;
      this.groupBoxSize.TabStop = false;
      this.groupBoxSize.Text = "Size";
      // 
      // groupOrientation
      // 
      this.groupOrientation.Controls.Add(this.picLandscape);
      this.groupOrientation.Controls.Add(this.picPortrait);
      this.groupOrientation.Controls.Add(this.radioPortrait);
      this.groupOrientation.Controls.Add(this.radioLandscape);
      this.groupOrientation.Location = new System.Drawing.Point(12, 284);
      this.groupOrientation.Name = "groupOrientation";
      this.groupOrientation.Size = new System.Drawing.Size(317, 96);
      this.groupOrientation.TabIndex = 79;
      this.groupOrientation.TabStop = false;
      this.groupOrientation.Text = "Orientation";
      // 
      // picLandscape
      // 
      this.picLandscape.Image = ((System.Drawing.Image)(resources.GetObject("picLandscape.Image")));
      this.picLandscape.Location = new System.Drawing.Point(8, 60);
      this.picLandscape.Name = "picLandscape";
      this.picLandscape.Size = new System.Drawing.Size(24, 24);
      this.picLandscape.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.picLandscape.TabIndex = 85;
      this.picLandscape.TabStop = false;
      this.picLandscape.Click += new System.EventHandler(this.picLandscape_Click);
      // 
      // picPortrait
      // 
      this.picPortrait.Image = ((System.Drawing.Image)(resources.GetObject("picPortrait.Image")));
      this.picPortrait.Location = new System.Drawing.Point(8, 28);
      this.picPortrait.Name = "picPortrait";
      this.picPortrait.Size = new System.Drawing.Size(24, 24);
      this.picPortrait.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.picPortrait.TabIndex = 82;
      this.picPortrait.TabStop = false;
      this.picPortrait.Click += new System.EventHandler(this.picPortrait_Click);
      // 
      // radioPortrait
      // 
      this.radioPortrait.AutoSize = true;
      this.radioPortrait.Location = new System.Drawing.Point(49, 28);
      this.radioPortrait.Name = "radioPortrait";
      this.radioPortrait.Size = new System.Drawing.Size(78, 24);
      this.radioPortrait.TabIndex = 83;
      this.radioPortrait.Text = "Portrait";
      this.radioPortrait.UseVisualStyleBackColor = true;
      this.radioPortrait.CheckedChanged += new System.EventHandler(this.radioPortrait_CheckedChanged);
      // 
      // radioLandscape
      // 
      this.radioLandscape.AutoSize = true;
      this.radioLandscape.Checked = true;
      this.radioLandscape.Location = new System.Drawing.Point(48, 60);
      this.radioLandscape.Name = "radioLandscape";
      this.radioLandscape.Size = new System.Drawing.Size(100, 24);
      this.radioLandscape.TabIndex = 84;
      this.radioLandscape.TabStop = true;
      this.radioLandscape.Text = "Landscape";
      this.radioLandscape.UseVisualStyleBackColor = true;
      this.radioLandscape.CheckedChanged += new System.EventHandler(this.radioLandscape_CheckedChanged);
      // 
      // panel1
      // 
      this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(153)))), ((int)(((byte)(174)))));
      this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panel1.Controls.Add(this.picNewImage);
      this.panel1.Location = new System.Drawing.Point(344, 24);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(336, 324);
      this.panel1.TabIndex = 77;
      // 
      // groupBox2
      // 
      this.groupBox2.Controls.Add(this.colorAndPicker);
      this.groupBox2.Controls.Add(this.chkTransparent);
      this.groupBox2.Controls.Add(this.floatControlResolution);
      this.groupBox2.Controls.Add(this.lblHeight2);
      this.groupBox2.Controls.Add(this.lblColor);
      this.groupBox2.Controls.Add(this.cmbPixelsPerUnit);
      this.groupBox2.Controls.Add(this.lblResolution);
      this.groupBox2.Controls.Add(this.heightBox);
      this.groupBox2.Controls.Add(this.pictureBox10);
      this.groupBox2.Controls.Add(this.cmbUnit);
      this.groupBox2.Controls.Add(this.lblWidth2);
      this.groupBox2.Controls.Add(this.widthBox);
      this.groupBox2.Location = new System.Drawing.Point(12, 24);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Size = new System.Drawing.Size(316, 192);
      this.groupBox2.TabIndex = 78;
      this.groupBox2.TabStop = false;
      // 
      // chkTransparent
      // 
      this.chkTransparent.AutoSize = true;
      this.chkTransparent.Location = new System.Drawing.Point(140, 160);
      this.chkTransparent.Name = "chkTransparent";
      this.chkTransparent.Size = new System.Drawing.Size(108, 24);
      this.chkTransparent.TabIndex = 79;
      this.chkTransparent.Text = "Transparent";
      this.chkTransparent.CheckedChanged += new System.EventHandler(this.chkTransparent_CheckedChanged);
      // 
      // lblHeight2
      // 
      this.lblHeight2.AutoSize = true;
      this.lblHeight2.Location = new System.Drawing.Point(12, 60);
      this.lblHeight2.Name = "lblHeight2";
      this.lblHeight2.Size = new System.Drawing.Size(54, 20);
      this.lblHeight2.TabIndex = 5;
      this.lblHeight2.Text = "Height";
      // 
      // lblColor
      // 
      this.lblColor.AutoSize = true;
      this.lblColor.Location = new System.Drawing.Point(12, 160);
      this.lblColor.Name = "lblColor";
      this.lblColor.Size = new System.Drawing.Size(45, 20);
      this.lblColor.TabIndex = 68;
      this.lblColor.Text = "Color";
      // 
      // cmbPixelsPerUnit
      // 
      this.cmbPixelsPerUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbPixelsPerUnit.Items.AddRange(new object[] {
            "Pixels per inch",
            "Pixels per centimeter"});
      this.cmbPixelsPerUnit.Location = new System.Drawing.Point(168, 116);
      this.cmbPixelsPerUnit.Name = "cmbPixelsPerUnit";
      this.cmbPixelsPerUnit.Size = new System.Drawing.Size(140, 28);
      this.cmbPixelsPerUnit.TabIndex = 74;
      this.cmbPixelsPerUnit.SelectedIndexChanged += new System.EventHandler(this.cmbPixelsPerUnit_SelectedIndexChanged);
      // 
      // lblResolution
      // 
      this.lblResolution.AutoSize = true;
      this.lblResolution.Location = new System.Drawing.Point(12, 92);
      this.lblResolution.Name = "lblResolution";
      this.lblResolution.Size = new System.Drawing.Size(79, 20);
      this.lblResolution.TabIndex = 73;
      this.lblResolution.Text = "Resolution";
      // 
      // pictureBox10
      // 
      this.pictureBox10.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox10.Image")));
      this.pictureBox10.Location = new System.Drawing.Point(164, 32);
      this.pictureBox10.Name = "pictureBox10";
      this.pictureBox10.Size = new System.Drawing.Size(12, 50);
      this.pictureBox10.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.pictureBox10.TabIndex = 72;
      this.pictureBox10.TabStop = false;
      // 
      // cmbUnit
      // 
      this.cmbUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbUnit.Items.AddRange(new object[] {
            "Pixel",
            "Inch",
            "Centimeter"});
      this.cmbUnit.Location = new System.Drawing.Point(184, 44);
      this.cmbUnit.Name = "cmbUnit";
      this.cmbUnit.Size = new System.Drawing.Size(124, 28);
      this.cmbUnit.TabIndex = 69;
      this.cmbUnit.SelectedIndexChanged += new System.EventHandler(this.cmbUnit_SelectedIndexChanged);
      // 
      // lblWidth2
      // 
      this.lblWidth2.AutoSize = true;
      this.lblWidth2.Location = new System.Drawing.Point(12, 28);
      this.lblWidth2.Name = "lblWidth2";
      this.lblWidth2.Size = new System.Drawing.Size(49, 20);
      this.lblWidth2.TabIndex = 3;
      this.lblWidth2.Text = "Width";
      // 
      // lblPresetSize
      // 
      this.lblPresetSize.AutoSize = true;
      this.lblPresetSize.Location = new System.Drawing.Point(12, 224);
      this.lblPresetSize.Name = "lblPresetSize";
      this.lblPresetSize.Size = new System.Drawing.Size(80, 20);
      this.lblPresetSize.TabIndex = 63;
      this.lblPresetSize.Text = "Preset Size";
      // 
      // cmbPresetSize
      // 
      this.cmbPresetSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbPresetSize.DropDownWidth = 540;
      this.cmbPresetSize.Location = new System.Drawing.Point(12, 248);
      this.cmbPresetSize.MaxDropDownItems = 16;
      this.cmbPresetSize.Name = "cmbPresetSize";
      this.cmbPresetSize.Size = new System.Drawing.Size(317, 28);
      this.cmbPresetSize.TabIndex = 76;
      this.cmbPresetSize.SelectedIndexChanged += new System.EventHandler(this.cmbPresetSize_SelectedIndexChanged);
      // 
      // picNewImage
      // 
      this.picNewImage.BackColor = System.Drawing.Color.White;
      this.picNewImage.Image = null;
      this.picNewImage.Location = new System.Drawing.Point(66, 60);
      this.picNewImage.Name = "picNewImage";
      this.picNewImage.Size = new System.Drawing.Size(77, 74);
      this.picNewImage.TabIndex = 2;
      // 
      // colorAndPicker
      // 
      this.colorAndPicker.Color = System.Drawing.Color.White;
      this.colorAndPicker.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.colorAndPicker.Location = new System.Drawing.Point(68, 156);
      this.colorAndPicker.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.colorAndPicker.Name = "colorAndPicker";
      this.colorAndPicker.Size = new System.Drawing.Size(68, 32);
      this.colorAndPicker.TabIndex = 119;
      this.colorAndPicker.ColorChanged += new System.EventHandler(this.colorAndPicker_ColorChanged);
      // 
      // floatControlResolution
      // 
      this.floatControlResolution.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.floatControlResolution.Location = new System.Drawing.Point(12, 116);
      this.floatControlResolution.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.floatControlResolution.Name = "floatControlResolution";
      this.floatControlResolution.Size = new System.Drawing.Size(150, 32);
      this.floatControlResolution.TabIndex = 68;
      this.floatControlResolution.Value = 0F;
      this.floatControlResolution.ValueChanged += new System.EventHandler(this.floatControlResolution_ValueChanged);
      // 
      // NewImageForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(7, 20);
      this.ClientSize = new System.Drawing.Size(712, 553);
      this.Controls.Add(this.groupBoxSize);
      this.Controls.Add(this.helpButton);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.okButton);
      this.Controls.Add(this.groupBoxSizeInPixels);
      this.Font = new System.Drawing.Font("Segoe UI", 9F);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.Name = "NewImageForm";
      this.ShowIcon = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "New Image";
      this.groupBoxSizeInPixels.ResumeLayout(false);
      this.groupBoxSizeInPixels.PerformLayout();
      this.groupBoxSize.ResumeLayout(false);
      this.groupBoxSize.PerformLayout();
      this.groupOrientation.ResumeLayout(false);
      this.groupOrientation.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.picLandscape)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.picPortrait)).EndInit();
      this.panel1.ResumeLayout(false);
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Reparses both boxes, because a width edit in inches or centimeters needs the height too.
    /// Parsing is invariant, so the decimal separator must be '.', and an empty or unparsable box
    /// ends in the error box. Clearing the preset raises SetPresetSize, which returns at index 0.
    /// </summary>
    private void widthBox_TextChanged(object sender, System.EventArgs e) {
      if (updating)
        return;
      try {
        float width = float.Parse(widthBox.Text, NumberFormatInfo.InvariantInfo);
        float height = float.Parse(heightBox.Text, NumberFormatInfo.InvariantInfo);
        UpdateSize(width, height);
        UpdateMemory();
        cmbPresetSize.SelectedIndex = 0;
        } catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
      }

    /// <summary>
    /// Mirrors widthBox_TextChanged for the height box.
    /// </summary>
    private void heightBox_TextChanged(object sender, System.EventArgs e) {
      if (updating)
        return;
      try {
        float width = float.Parse(widthBox.Text, NumberFormatInfo.InvariantInfo);
        float height = float.Parse(heightBox.Text, NumberFormatInfo.InvariantInfo);
        UpdateSize(width, height);
        UpdateMemory();
        cmbPresetSize.SelectedIndex = 0;
        } catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
      }

    private void helpButton_Click(object sender, System.EventArgs e) {
      if(helpDelegate != null)
        helpDelegate(EffectType.FileNew);
      }

    private void cmbUnit_SelectedIndexChanged(object sender, EventArgs e) {
      UpdateSizeBoxes();
      }

    /// <summary>
    /// Rewrites both boxes from the pixel counts in the current unit, rounded to 2 decimals.
    /// Example at 180 ppi: 1024 × 768 pixels shows as 5.69 × 4.27 inches, or 14.45 × 10.84 cm. The
    /// guard keeps the resulting TextChanged events from reparsing the rounded text and resetting
    /// the preset.
    /// </summary>
    private void UpdateSizeBoxes() {
      if (updating)
        return;
      updating = true;
      try {
        if(cmbUnit.SelectedIndex == 0) {
          widthBox.Text = imageWidth.ToString();
          heightBox.Text = imageHeight.ToString();
          } else if(cmbUnit.SelectedIndex == 1) {
          widthBox.Text = Math.Round(imageWidth/pixelPerInch, 2).ToString(NumberFormatInfo.InvariantInfo);
          heightBox.Text = Math.Round(imageHeight/pixelPerInch, 2).ToString(NumberFormatInfo.InvariantInfo);
          } else if(cmbUnit.SelectedIndex == 2) {
          widthBox.Text = Math.Round(imageWidth/pixelPerCm, 2).ToString(NumberFormatInfo.InvariantInfo);
          heightBox.Text = Math.Round(imageHeight/pixelPerCm, 2).ToString(NumberFormatInfo.InvariantInfo);
          }
        } catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
      updating = false;
      }

    /// <summary>
    /// Truncates instead of rounding, so 5.69 inch at 180 ppi gives 1024.2, which becomes 1024. The
    /// result is clamped to 1..10000 pixels, so 0 or negative input becomes 1. With no unit
    /// selected, only the clamp runs on the old values.
    /// </summary>
    private void UpdateSize(float width, float height) {
      if (cmbUnit.SelectedIndex == 0) {
        imageWidth = (int)width;
        imageHeight = (int)height;
      } else if (cmbUnit.SelectedIndex == 1) {
        imageWidth = (int)(width * pixelPerInch);
        imageHeight = (int)(height * pixelPerInch);
      } else if (cmbUnit.SelectedIndex == 2) {
        imageWidth = (int)(width * pixelPerCm);
        imageHeight = (int)(height * pixelPerCm);
      }
      imageWidth = Math.Max(1, Math.Min(10000, imageWidth));
      imageHeight = Math.Max(1, Math.Min(10000, imageHeight));
      }

    private void UpdateMemory() {
      try {
        UpdatePanelImage();
        // Assumes 4 bytes per pixel: 1024 × 768 × 4 / 1048576 = 3.0 Mb. The 10000 clamp keeps the
        // int product within range.
        float mem = imageWidth*imageHeight*4f/(1024f*1024f); // Mb
        mem = (float)Math.Round(mem, 2);
        label3.Text = imageWidth.ToString() + " Pixels";
        label4.Text = imageHeight.ToString() + " Pixels";
        label5.Text = mem.ToString() + " Mb";
        } catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
      }

    private void cmbPresetSize_SelectedIndexChanged(object sender, EventArgs e) {
      SetPresetSize();
      }

    /// <summary>
    /// Computes pixel sizes from the selected preset using the current resolution. For example,
    /// index 15 falls in the A range (above 10, not above 19), so 15 - 10 - 1 = 4 selects A4. At
    /// 70.87 px/cm that gives 1488 × 2104, truncated. This path does not apply UpdateSize's
    /// 1..10000 clamp.
    /// </summary>
    private void SetPresetSize() {
      if (updating || cmbPresetSize.SelectedIndex == 0)
        return;
      try {
        int w = 0, h = 0;
        if (cmbPresetSize.SelectedIndex > presetWidth.Length+aWidth.Length+businessCardWidth.Length) { // Postcards
          int index = cmbPresetSize.SelectedIndex - presetWidth.Length - aWidth.Length - businessCardWidth.Length - 1;
          if (cmbPresetSize.SelectedItem.ToString().Contains("mm")) {   // Millimeters
            w = (int)(postcardWidth[index] * pixelPerCm / 10f);
            h = (int)(postcardHeight[index] * pixelPerCm / 10f);
            } else {                                                      // Inches
            w = (int)(postcardWidth[index] * pixelPerInch / 100f);
            h = (int)(postcardHeight[index] * pixelPerInch / 100f);
            }
          } else if (cmbPresetSize.SelectedIndex > presetWidth.Length+aWidth.Length) { // Business cards
          int index = cmbPresetSize.SelectedIndex - presetWidth.Length - aWidth.Length - 1;
          if (cmbPresetSize.SelectedItem.ToString().Contains("mm")) {   // Millimeters
            w = (int)(businessCardWidth[index]*pixelPerCm/1000f);
            h = (int)(businessCardHeight[index]*pixelPerCm/1000f);
            } else {                                                      // Inches
            w = (int)(businessCardWidth[index]*pixelPerInch/10f);
            h = (int)(businessCardHeight[index]*pixelPerInch/10f);
            }
          } else if (cmbPresetSize.SelectedIndex > presetWidth.Length) { // A0 - A8
          int index = cmbPresetSize.SelectedIndex - presetWidth.Length-1;
          w = (int)(aWidth[index]*pixelPerCm/10f);
          h = (int)(aHeight[index]*pixelPerCm/10f);
          } else if(cmbPresetSize.SelectedIndex > 0) { // Digital pictures
          w = presetWidth[cmbPresetSize.SelectedIndex - 1];
          h = presetHeight[cmbPresetSize.SelectedIndex - 1];
          } else {
          return;
          }
          // Each preset is reduced to a short side a and a long side b, so the orientation radios
          // alone decide which one becomes the width.
          int a = w > h ? h : w;
          int b = w > h ? w : h;
        if (radioPortrait.Checked) {
          imageWidth = a; imageHeight = b;
          } else {
          imageWidth = b; imageHeight = a;
          }
        // The guarded box rewrite keeps the TextChanged handlers from resetting the preset just
        // chosen.
        UpdateSizeBoxes();
        UpdateMemory();
      } catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
      }

    private void floatControlResolution_ValueChanged(object sender, EventArgs e) {
      SetResolution();
      }

    private void cmbPixelsPerUnit_SelectedIndexChanged(object sender, EventArgs e) {
      SetResolution();
      }

    /// <summary>
    /// Reads the control's value as per inch or per centimeter depending on the combo, and derives
    /// the other value with 2.54. Switching the combo reinterprets the same number, so 180 per inch
    /// becomes 180 per centimeter, or 457.2 per inch. Pixel counts stay fixed; only the displayed
    /// physical size changes.
    /// </summary>
    private void SetResolution() {
      if (cmbPixelsPerUnit.SelectedIndex == 0) {
        pixelPerInch = floatControlResolution.Value;
        pixelPerCm = pixelPerInch / 2.54f;
        } else {
        pixelPerCm = floatControlResolution.Value;
        pixelPerInch = pixelPerCm * 2.54f;
        }
      // A preset's pixel size was computed at the old resolution, so the preset is cleared unless
      // this runs during setup.
      if (!updating)
        cmbPresetSize.SelectedIndex = 0;
      UpdateSizeBoxes();
      }

    private void colorAndPicker_ColorChanged(object sender, System.EventArgs e) {
      picNewImage.BackColor = colorAndPicker.Color;
      picNewImage.Invalidate();
      }

    private void chkTransparent_CheckedChanged(object sender, EventArgs e) {
      picNewImage.Invalidate();
    }

    /// <summary>
    /// Fits the preview into panel1 keeping the aspect ratio, limiting only the longer side and
    /// centering the result. For example, with a client width of 334, an image of 1024 × 768 gives
    /// 334 × 250 using integer math. Images smaller than the panel are shown at their real pixel
    /// size.
    /// </summary>
    private void UpdatePanelImage() {
      try { 
      int w = imageWidth;
      int h = imageHeight;
      if (w > h) {
        if (w > panel1.ClientRectangle.Width) {
          w = panel1.ClientRectangle.Width;
          h = w*imageHeight/imageWidth;
          }
        } else {
        if (h > panel1.ClientRectangle.Height) {
          h = panel1.ClientRectangle.Height;
          w = h*imageWidth/imageHeight;
          }
        }
      picNewImage.Width = w;
      picNewImage.Height = h;
      picNewImage.Location = new Point((panel1.ClientRectangle.Width-w)/2, (panel1.ClientRectangle.Height-h)/2);
      } catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
      }

    private void panelImage_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
      if (chkTransparent.Checked) { // Background pattern
        layerBackGround.Draw(e.Graphics, picNewImage.ClientRectangle, (GraphicsPath)null, 0);
      } else {
        e.Graphics.Clear(colorAndPicker.Color);
      }
      }

    private void picLandscape_Click(object sender, EventArgs e) {
      // Checking the radio raises its CheckedChanged, so the icon behaves like the radio itself.
      radioLandscape.Checked = true;
      }

    private void picPortrait_Click(object sender, EventArgs e) {
      radioPortrait.Checked = true;
      }

    private void radioLandscape_CheckedChanged(object sender, EventArgs e) {
      PortraitLandscape();
      }

    private void radioPortrait_CheckedChanged(object sender, EventArgs e) {
      PortraitLandscape();
      }

    /// <summary>
    /// Choosing an orientation raises CheckedChanged on both radios, so this runs twice per switch.
    /// Without a preset it swaps the sides, and the early return makes the second call a no-op once
    /// they match: for example, 1024 × 768 with Portrait becomes 768 × 1024, and a square stays
    /// unchanged. With a preset it recomputes the size, which gives the same result each time.
    /// </summary>
    private void PortraitLandscape() {
      if (updating)
        return;
      if(cmbPresetSize.SelectedIndex <= 0) { // No preset then invert
      try { 
        int width = imageWidth;
        int height = imageHeight;
        if(radioLandscape.Checked && width >= height || radioPortrait.Checked && height >= width)
          return;
        imageWidth = height;
        imageHeight = width;
        UpdateSizeBoxes();
        UpdateMemory();
        } catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
      } else {
      SetPresetSize();
      }
    }
  }
}
