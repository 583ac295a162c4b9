/*
 * Edits a list of colour palettes in a modal dialog. Init receives a MyPaletteList and a starting
 * index, keeps the list by reference, copies it into a snapshot and fills every control, while the
 * constructor only builds and styles the form. The list box holds bare indices and paints each
 * palette itself. Picking one loads its colours into the grid, its name into the text box and its
 * count into the trackbar and strip, and the grid, name box and trackbar write edits straight into
 * the live list. Buttons that add, load, reload, reorder or remove palettes finish in
 * UpdatePaletteList, most edits raise the public updateList flag, and any close other than OK
 * copies the snapshot back and restores the starting index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RenleZa;
using RenleZa.Controls;

namespace AdobeColorPicker
{
    /// <include file='Help/helpdocs.xml' path='helpdocs/class[@name="PalettesForm"]/docs/*'/>
    public class PalettesForm : ToolTipForm
    {
        /// <summary>
        /// Optional help handler given to the constructor; btnHelp_Click passes it
        /// EffectType.ColorPalettes.
        /// </summary>
        HelpDelegate helpDelegate;
        private System.ComponentModel.Container components;
        private Button btnOK;
        private ListBox listPalettes;
        /// <summary>
        /// Language code copied from staticVariables in Init and used for the texts set there. It
        /// stays -1 until Init runs, and later handlers read staticVariables.language directly.
        /// </summary>
        int language = -1;
        private OpenFileDialog openFileDialog;
        private SaveFileDialog saveFileDialog;
        private ToolStrip toolStripMain;
        private ToolStripButton btnNew;
        private ToolStripButton btnSaveAll;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton btnOpenASE;
        private ToolStripButton btnSaveASE;
        private ToolStripSeparator sepUndoRedo;
        private ToolStripButton btnReload;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton btnRandom;
        /// <summary>
        /// Colour picker shared by all swatch clicks. It is created on the first click in
        /// dataGridColors_CellClick and reused afterwards, so it stays null until then.
        /// </summary>
        ColorPickerForm colorPickerForm;
        private ToolStripButton btnHelp;
        private Button btnCancel;
        /// <summary>
        /// The clone is a separate snapshot filled in Init. Cancel copies it back over paletteList,
        /// so later edits must change only paletteList.
        /// </summary>
        ColorSpace.MyPaletteList paletteList, clone = new ColorSpace.MyPaletteList();
        /// <summary>
        /// Index into paletteList of the palette being edited. currentPalette reads it on every
        /// access, and UpdatePaletteList clamps it to the list's range before selecting it in the
        /// list box. It is -1 until Init, and it is public, so its final value can be read after
        /// the dialog closes.
        /// </summary>
        public int selectedIndex = -1;
        /// <summary>
        /// The index given to Init. PalettesForm_FormClosing copies it back into selectedIndex on
        /// any close other than OK.
        /// </summary>
        public int orgSelectedIndex = -1;
        private Label lblPaletteCount;
        private MyTrackbar trackColorCount;
        private GroupBox groupBox1;
        private TextBox txtPaletteName;
        private Label lblPaletteName;
        /// <include file='Help/helpdocs.xml' path='helpdocs/class[@name="PalettesForm"]/docs/*'/>                
        public bool updateList;
        private ToolStripButton btnOpenAll;
        private ToolStripSeparator toolStripSeparator2;
        private ColorPaletteLinear colorPaletteLinear;
        private CheckBox chkMonochromatic;
        private GroupBox groupBox2;
        private Label lblMoveDown;
        private Label lblMoveUp;
        private Label lblRemove;
        private ButtonMoveDown btnMoveDown;
        private ButtonMoveUp btnMoveUp;
        private ButtonDelete btnRemove;
        private DataGridView dataGridColors;
        private DataGridViewTextBoxColumn ColumnColor;
        private DataGridViewTextBoxColumn ColumnHex;
        private DataGridViewTextBoxColumn ColumnR;
        private DataGridViewTextBoxColumn ColumnG;
        private DataGridViewTextBoxColumn ColumnB;
        private DataGridViewTextBoxColumn ColumnName;
        /// <include file='Help/helpdocs.xml' path='helpdocs/class[@name="PalettesForm"]/docs/*'/>        
        public PalettesForm(StaticVariables staticVariables, HelpDelegate helpDelegate)
        {
            this.staticVariables = staticVariables;
            this.helpDelegate = helpDelegate;
            InitializeComponent();
            // Tab order is recomputed after the designer has created the controls.
            new SortTabIndex().Sort(this);
            Utility.GetIcon(staticVariables, this, EffectType.ColorPalettes);
            this.toolStripMain.Renderer = new FlatToolStripRenderer();
            // The help button shows only when a help handler was supplied. btnHelp_Click checks
            // the delegate again.
            btnHelp.Visible = helpDelegate != null;
        }
        /// <include file='Help/helpdocs.xml' path='helpdocs/class[@name="PalettesForm"]/docs/*'/>        
        public void Init(ColorSpace.MyPaletteList list, int listIndex)
        {
            // Init must run before the form is shown, because the constructor sets neither the
            // palette list nor the translated texts.
            language = staticVariables.language;
            this.colorPaletteLinear.Init(true, staticVariables);

            // Each toolbar button is tagged with its EffectType before the toolstrip is handed to
            // LayoutHelper below.
            btnNew.Tag = EffectType.NewColorPalette;
            btnOpenAll.Tag = EffectType.OpenColorPalettes;
            btnSaveAll.Tag = EffectType.SaveAllColorPalettes;
            btnOpenASE.Tag = EffectType.OpenASE;
            btnSaveASE.Tag = EffectType.SaveASE;
            btnReload.Tag = EffectType.ReloadColorPalettes;
            btnRandom.Tag = EffectType.RandomColorPalette;
            btnHelp.Tag = btnHelp.Tag = EffectType.PWHelp;

            this.btnCancel.Text = LP.Text(language, LanguageItem.Cancel);
            // The colour count runs from 1 to 100 in steps of 1.
            trackColorCount.Init(language, LanguageItem.ColorCount, 1, 100, 1);
            lblPaletteName.Text = LP.Text(language, LanguageItem.PaletteName);

            chkMonochromatic.Text = LP.Text(language, LanguageItem.Monochromatic);

            this.lblMoveUp.Text = LP.Name(language, EffectType.MovePaletteUp);
            this.lblMoveDown.Text = LP.Name(language, EffectType.MovePaletteDown);
            this.lblRemove.Text = LP.Name(language, EffectType.RemovePalette);

            // Placeholder text. The UpdatePaletteList call at the end of Init replaces it with the
            // real count, or 0 for a null list.
            lblPaletteCount.Text = LP.Text(language, LanguageItem.TotalNumberOfPalettes) + ": 0";
            ColumnColor.HeaderText = LP.Text(language, LanguageItem.Color);
            ColumnName.HeaderText = LP.Text(language, LanguageItem.Name);
            this.Text = LP.Name(language, EffectType.ColorPalettes);
            LayoutHelper.SetLanguage(this.toolStripMain, staticVariables);
            // Tooltips are wired after the language is set, so they show the translated texts.
            LayoutHelper.SetToolTip(toolStripMain, ShowToolTip, HideToolTip);
            // The list is stored by reference, not copied, so every edit made in this form lands
            // in the caller's list at once; only the snapshot in clone allows undoing them.
            this.paletteList = list;
            if (this.paletteList != null)
            {
                // The snapshot is taken only when a list was passed. With null, the clone stays
                // empty.
                this.clone.Populate(this.paletteList);
            }
            // The starting index is kept apart so Cancel can restore the selection with the
            // palettes.
            this.selectedIndex = this.orgSelectedIndex = listIndex;
            // Passing false fills the list without marking it as updated.
            UpdatePaletteList(false);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout: creates the controls, wires the event handlers used below and
        /// places everything on a fixed 955 by 638 client area. Several texts here are English
        /// defaults that Init replaces with translated ones. The grid's six columns are added in
        /// the same order in which UpdateColorsAndNames fills its cells.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PalettesForm));
            this.btnOK = new System.Windows.Forms.Button();
            this.listPalettes = new System.Windows.Forms.ListBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.btnNew = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnOpenAll = new System.Windows.Forms.ToolStripButton();
            this.btnSaveAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnOpenASE = new System.Windows.Forms.ToolStripButton();
            this.btnSaveASE = new System.Windows.Forms.ToolStripButton();
            this.sepUndoRedo = new System.Windows.Forms.ToolStripSeparator();
            this.btnReload = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.btnRandom = new System.Windows.Forms.ToolStripButton();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblPaletteCount = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkMonochromatic = new System.Windows.Forms.CheckBox();
            this.lblPaletteName = new System.Windows.Forms.Label();
            this.txtPaletteName = new System.Windows.Forms.TextBox();
            this.dataGridColors = new System.Windows.Forms.DataGridView();
            this.ColumnColor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnHex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnR = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnG = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnB = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblRemove = new System.Windows.Forms.Label();
            this.lblMoveDown = new System.Windows.Forms.Label();
            this.lblMoveUp = new System.Windows.Forms.Label();
            this.btnMoveUp = new RenleZa.Controls.ButtonMoveUp();
            this.btnMoveDown = new RenleZa.Controls.ButtonMoveDown();
            this.btnRemove = new RenleZa.Controls.ButtonDelete();
            this.colorPaletteLinear = new RenleZa.Controls.ColorPaletteLinear();
            this.trackColorCount = new RenleZa.MyTrackbar();
            this.toolStripMain.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridColors)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnMoveUp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMoveDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemove)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.BackColor = System.Drawing.SystemColors.Control;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(740, 600);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 28);
            this.btnOK.TabIndex = 26;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // listPalettes
            // 
            this.listPalettes.Dock = System.Windows.Forms.DockStyle.Left;
            this.listPalettes.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listPalettes.FormattingEnabled = true;
            this.listPalettes.IntegralHeight = false;
            this.listPalettes.ItemHeight = 22;
            this.listPalettes.Location = new System.Drawing.Point(0, 31);
            this.listPalettes.Name = "listPalettes";
            this.listPalettes.Size = new System.Drawing.Size(336, 607);
            this.listPalettes.TabIndex = 149;
            this.listPalettes.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listPalettes_DrawItem);
            this.listPalettes.SelectedIndexChanged += new System.EventHandler(this.listPalettes_SelectedIndexChanged);
            // 
            // toolStripMain
            // 
            this.toolStripMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnNew,
            this.toolStripSeparator1,
            this.btnOpenAll,
            this.btnSaveAll,
            this.toolStripSeparator2,
            this.btnOpenASE,
            this.btnSaveASE,
            this.sepUndoRedo,
            this.btnReload,
            this.toolStripSeparator3,
            this.btnRandom,
            this.btnHelp});
            this.toolStripMain.Location = new System.Drawing.Point(0, 0);
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripMain.Size = new System.Drawing.Size(955, 31);
            this.toolStripMain.TabIndex = 165;
            this.toolStripMain.Text = "toolStrip1";
            // 
            // btnNew
            // 
            this.btnNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnNew.Image = ((System.Drawing.Image)(resources.GetObject("btnNew.Image")));
            this.btnNew.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(29, 28);
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // btnOpenAll
            // 
            this.btnOpenAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnOpenAll.Image = ((System.Drawing.Image)(resources.GetObject("btnOpenAll.Image")));
            this.btnOpenAll.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnOpenAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnOpenAll.Name = "btnOpenAll";
            this.btnOpenAll.Size = new System.Drawing.Size(29, 28);
            this.btnOpenAll.Click += new System.EventHandler(this.btnOpenAll_Click);
            // 
            // btnSaveAll
            // 
            this.btnSaveAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnSaveAll.Image = ((System.Drawing.Image)(resources.GetObject("btnSaveAll.Image")));
            this.btnSaveAll.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnSaveAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSaveAll.Name = "btnSaveAll";
            this.btnSaveAll.Size = new System.Drawing.Size(29, 28);
            this.btnSaveAll.Click += new System.EventHandler(this.btnSaveAll_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 31);
            // 
            // btnOpenASE
            // 
            this.btnOpenASE.Image = ((System.Drawing.Image)(resources.GetObject("btnOpenASE.Image")));
            this.btnOpenASE.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnOpenASE.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnOpenASE.Name = "btnOpenASE";
            this.btnOpenASE.Size = new System.Drawing.Size(63, 28);
            this.btnOpenASE.Text = "ASE";
            this.btnOpenASE.Click += new System.EventHandler(this.btnOpenASE_Click);
            // 
            // btnSaveASE
            // 
            this.btnSaveASE.Image = ((System.Drawing.Image)(resources.GetObject("btnSaveASE.Image")));
            this.btnSaveASE.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnSaveASE.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSaveASE.Name = "btnSaveASE";
            this.btnSaveASE.Size = new System.Drawing.Size(63, 28);
            this.btnSaveASE.Text = "ASE";
            this.btnSaveASE.Click += new System.EventHandler(this.btnSaveASE_Click);
            // 
            // sepUndoRedo
            // 
            this.sepUndoRedo.Name = "sepUndoRedo";
            this.sepUndoRedo.Size = new System.Drawing.Size(6, 31);
            // 
            // btnReload
            // 
            this.btnReload.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnReload.Image = ((System.Drawing.Image)(resources.GetObject("btnReload.Image")));
            this.btnReload.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnReload.Name = "btnReload";
            this.btnReload.Size = new System.Drawing.Size(29, 28);
            this.btnReload.Click += new System.EventHandler(this.btnReload_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 31);
            // 
            // btnRandom
            // 
            this.btnRandom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnRandom.Image = ((System.Drawing.Image)(resources.GetObject("btnRandom.Image")));
            this.btnRandom.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnRandom.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRandom.Name = "btnRandom";
            this.btnRandom.Size = new System.Drawing.Size(29, 28);
            this.btnRandom.Click += new System.EventHandler(this.btnRandom_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnHelp.Image = ((System.Drawing.Image)(resources.GetObject("btnHelp.Image")));
            this.btnHelp.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(29, 28);
            this.btnHelp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(844, 600);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 28);
            this.btnCancel.TabIndex = 27;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblPaletteCount
            // 
            this.lblPaletteCount.AutoSize = true;
            this.lblPaletteCount.Location = new System.Drawing.Point(352, 604);
            this.lblPaletteCount.Name = "lblPaletteCount";
            this.lblPaletteCount.Size = new System.Drawing.Size(187, 20);
            this.lblPaletteCount.TabIndex = 166;
            this.lblPaletteCount.Tag = "jjj";
            this.lblPaletteCount.Text = "Total number of palettes: 0";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkMonochromatic);
            this.groupBox1.Controls.Add(this.trackColorCount);
            this.groupBox1.Controls.Add(this.lblPaletteName);
            this.groupBox1.Controls.Add(this.txtPaletteName);
            this.groupBox1.Location = new System.Drawing.Point(346, 374);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(600, 115);
            this.groupBox1.TabIndex = 168;
            this.groupBox1.TabStop = false;
            // 
            // chkMonochromatic
            // 
            this.chkMonochromatic.Location = new System.Drawing.Point(416, 80);
            this.chkMonochromatic.Name = "chkMonochromatic";
            this.chkMonochromatic.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkMonochromatic.Size = new System.Drawing.Size(175, 23);
            this.chkMonochromatic.TabIndex = 171;
            this.chkMonochromatic.Text = "Monochromatic";
            this.chkMonochromatic.UseVisualStyleBackColor = true;
            this.chkMonochromatic.CheckedChanged += new System.EventHandler(this.chkMonochromatic_CheckedChanged);
            // 
            // lblPaletteName
            // 
            this.lblPaletteName.AutoSize = true;
            this.lblPaletteName.Location = new System.Drawing.Point(10, 23);
            this.lblPaletteName.Name = "lblPaletteName";
            this.lblPaletteName.Size = new System.Drawing.Size(95, 20);
            this.lblPaletteName.TabIndex = 170;
            this.lblPaletteName.Text = "Palette name";
            // 
            // txtPaletteName
            // 
            this.txtPaletteName.Location = new System.Drawing.Point(10, 46);
            this.txtPaletteName.Name = "txtPaletteName";
            this.txtPaletteName.Size = new System.Drawing.Size(580, 27);
            this.txtPaletteName.TabIndex = 169;
            this.txtPaletteName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // dataGridColors
            // 
            this.dataGridColors.AllowUserToAddRows = false;
            this.dataGridColors.AllowUserToDeleteRows = false;
            this.dataGridColors.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridColors.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridColors.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnColor,
            this.ColumnHex,
            this.ColumnR,
            this.ColumnG,
            this.ColumnB,
            this.ColumnName});
            this.dataGridColors.Location = new System.Drawing.Point(346, 162);
            this.dataGridColors.MultiSelect = false;
            this.dataGridColors.Name = "dataGridColors";
            this.dataGridColors.RowHeadersVisible = false;
            this.dataGridColors.RowHeadersWidth = 51;
            this.dataGridColors.Size = new System.Drawing.Size(600, 207);
            this.dataGridColors.TabIndex = 174;
            this.dataGridColors.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridColors_CellClick);
            this.dataGridColors.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridColors_CellValueChanged);
            this.dataGridColors.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridColors_ColumnHeaderMouseClick);
            // 
            // ColumnColor
            // 
            this.ColumnColor.HeaderText = "Color";
            this.ColumnColor.MinimumWidth = 6;
            this.ColumnColor.Name = "ColumnColor";
            this.ColumnColor.ReadOnly = true;
            this.ColumnColor.Width = 70;
            // 
            // ColumnHex
            // 
            this.ColumnHex.HeaderText = "Hex";
            this.ColumnHex.MinimumWidth = 6;
            this.ColumnHex.Name = "ColumnHex";
            this.ColumnHex.Width = 70;
            // 
            // ColumnR
            // 
            this.ColumnR.HeaderText = "R";
            this.ColumnR.MinimumWidth = 6;
            this.ColumnR.Name = "ColumnR";
            this.ColumnR.Width = 35;
            // 
            // ColumnG
            // 
            this.ColumnG.HeaderText = "G";
            this.ColumnG.MinimumWidth = 6;
            this.ColumnG.Name = "ColumnG";
            this.ColumnG.Width = 35;
            // 
            // ColumnB
            // 
            this.ColumnB.HeaderText = "B";
            this.ColumnB.MinimumWidth = 6;
            this.ColumnB.Name = "ColumnB";
            this.ColumnB.Width = 35;
            // 
            // ColumnName
            // 
            this.ColumnName.HeaderText = "Name";
            this.ColumnName.MinimumWidth = 6;
            this.ColumnName.Name = "ColumnName";
            this.ColumnName.Width = 230;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnMoveUp);
            this.groupBox2.Controls.Add(this.lblRemove);
            this.groupBox2.Controls.Add(this.lblMoveDown);
            this.groupBox2.Controls.Add(this.btnMoveDown);
            this.groupBox2.Controls.Add(this.btnRemove);
            this.groupBox2.Controls.Add(this.lblMoveUp);
            this.groupBox2.Location = new System.Drawing.Point(346, 494);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(598, 94);
            this.groupBox2.TabIndex = 175;
            this.groupBox2.TabStop = false;
            // 
            // lblRemove
            // 
            this.lblRemove.AutoSize = true;
            this.lblRemove.Location = new System.Drawing.Point(332, 32);
            this.lblRemove.Name = "lblRemove";
            this.lblRemove.Size = new System.Drawing.Size(114, 20);
            this.lblRemove.TabIndex = 165;
            this.lblRemove.Text = "Remove palette";
            // 
            // lblMoveDown
            // 
            this.lblMoveDown.AutoSize = true;
            this.lblMoveDown.Location = new System.Drawing.Point(48, 60);
            this.lblMoveDown.Name = "lblMoveDown";
            this.lblMoveDown.Size = new System.Drawing.Size(138, 20);
            this.lblMoveDown.TabIndex = 164;
            this.lblMoveDown.Text = "Move palette down";
            // 
            // lblMoveUp
            // 
            this.lblMoveUp.AutoSize = true;
            this.lblMoveUp.Location = new System.Drawing.Point(48, 28);
            this.lblMoveUp.Name = "lblMoveUp";
            this.lblMoveUp.Size = new System.Drawing.Size(118, 20);
            this.lblMoveUp.TabIndex = 163;
            this.lblMoveUp.Text = "Move palette up";
            // 
            // btnMoveUp
            // 
            this.btnMoveUp.Location = new System.Drawing.Point(12, 24);
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.Size = new System.Drawing.Size(28, 28);
            this.btnMoveUp.TabIndex = 0;
            this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
            // 
            // btnMoveDown
            // 
            this.btnMoveDown.Location = new System.Drawing.Point(12, 56);
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Size = new System.Drawing.Size(28, 28);
            this.btnMoveDown.TabIndex = 166;
            this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(296, 28);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(28, 28);
            this.btnRemove.TabIndex = 166;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // colorPaletteLinear
            // 
            this.colorPaletteLinear.Location = new System.Drawing.Point(346, 37);
            this.colorPaletteLinear.Name = "colorPaletteLinear";
            this.colorPaletteLinear.Palette = null;
            this.colorPaletteLinear.Size = new System.Drawing.Size(600, 115);
            this.colorPaletteLinear.TabIndex = 171;
            this.colorPaletteLinear.Text = "colorPaletteLinear1";
            this.colorPaletteLinear.PaletteChanged += new System.EventHandler(this.colorPaletteLinear_PaletteChanged);
            // 
            // trackColorCount
            // 
            this.trackColorCount.BackColor = System.Drawing.SystemColors.Control;
            this.trackColorCount.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackColorCount.GradientColor1 = System.Drawing.Color.Black;
            this.trackColorCount.GradientColor2 = System.Drawing.Color.White;
            this.trackColorCount.Location = new System.Drawing.Point(10, 78);
            this.trackColorCount.Minimum = 1;
            this.trackColorCount.Name = "trackColorCount";
            this.trackColorCount.Size = new System.Drawing.Size(398, 28);
            this.trackColorCount.TabIndex = 167;
            this.trackColorCount.ValueChanged += new System.EventHandler(this.trackColorCount_ValueChanged);
            this.trackColorCount.SliderMouseUp += new System.EventHandler(this.trackColorCount_SliderMouseUp);
            // 
            // PalettesForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(7, 20);
            this.ClientSize = new System.Drawing.Size(955, 638);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.dataGridColors);
            this.Controls.Add(this.colorPaletteLinear);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblPaletteCount);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.listPalettes);
            this.Controls.Add(this.toolStripMain);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PalettesForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Color Palettes";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PalettesForm_FormClosing);
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridColors)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnMoveUp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMoveDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemove)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Cache behind currentPalette. Only its getter assigns it, and nothing sets it back to
        /// null.
        /// </summary>
        ColorSpace.MyPalette _currentPalette;
        /// <summary>
        /// Re-reads the palette at selectedIndex on every access, so code that changes
        /// selectedIndex sees the new palette on its next read without any extra refresh.
        /// </summary>
        ColorSpace.MyPalette currentPalette
        {
            get
            {
                // Only a valid index refreshes the cache. With a null or empty list or an
                // out-of-range index, this returns whatever palette was fetched last, or null if
                // none was.
                if (paletteList != null && paletteList.Count > 0 && this.selectedIndex >= 0 && this.selectedIndex < paletteList.Count)
                {
                    _currentPalette = paletteList.GetPalette(selectedIndex);
                }
                return _currentPalette;
            }
        }
        private void btnHelp_Click(object sender, EventArgs e)
        {
            if (helpDelegate != null)
            {
                helpDelegate(EffectType.ColorPalettes);
            }
        }
        /// <summary>
        /// Owner-draw handler. The item values are ignored and e.Index alone picks the palette to
        /// paint, so the list box must hold one item per palette in the same order. A failure shows
        /// the developer error box instead of breaking the paint.
        /// </summary>
        private void listPalettes_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                if (paletteList == null)
                {
                    return;
                }
                ColorSpace.MyPalette palette = paletteList.GetPalette(e.Index);

                if (palette != null)
                {
                    Rectangle r = e.Bounds;
                    // One pixel is taken off the height so adjacent palettes in the 22-pixel rows
                    // stay visibly apart.
                    RenleZa.Controls.ColorPaletteLinear.PaintPalette(e.Graphics, new Rectangle(r.X, r.Y, r.Width, r.Height - 1), palette);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(null, ex);
            }
        }
        /// <summary>
        /// Reads one ASE file into a single palette and inserts it into the live list. A null
        /// result from ASEFile.Open leaves the list as it was.
        /// </summary>
        private void btnOpenASE_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.paletteList != null)
                {
                    // The filter is set on every click because openFileDialog is shared with
                    // btnOpenAll_Click, which sets an XML filter.
                    openFileDialog.Filter = "Adobe Swatch Exchange (*.ase)|*.ase";
                    if (this.openFileDialog.ShowDialog() == DialogResult.OK && this.openFileDialog.FileName.Length > 0)
                    {
                        ColorSpace.MyPalette myPalette = ColorSpace.ASEFile.Open(this.openFileDialog.FileName, staticVariables);
                        if (myPalette != null)
                        {
                            paletteList.InsertPalette(myPalette);
                            // Selects the first entry. UpdatePaletteList then clamps the index and
                            // refreshes the editors.
                            this.selectedIndex = 0;
                            UpdatePaletteList(true);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }
        /// <summary>
        /// Writes only the palette selected in the list box to one ASE file. With an empty or null
        /// list no dialog is shown.
        /// </summary>
        private void btnSaveASE_Click(object sender, EventArgs e)
        {
            if (this.paletteList != null && paletteList.Count > 0)
            {
                saveFileDialog.Filter = "Adobe Swatch Exchange (*.ase)|*.ase";
                if (this.saveFileDialog.ShowDialog() == DialogResult.OK && this.saveFileDialog.FileName.Length > 0)
                {
                    // Saves the palette selected in the list box. UpdatePaletteList keeps that in
                    // step with selectedIndex.
                    ColorSpace.ASEFile.Save(this.saveFileDialog.FileName, paletteList.GetPalette(this.listPalettes.SelectedIndex), staticVariables);
                }
            }
        }
        /// <summary>
        /// Loads palettes from an XML file into the live list through OpenXML, then selects index 0
        /// and rebuilds the list box and editors.
        /// </summary>
        private void btnOpenAll_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.paletteList != null)
                {
                    this.openFileDialog.Filter = "XML (*.xml)|*.xml";
                    // The confirmation is asked only after a file is chosen. Cancelling either
                    // dialog leaves the list untouched.
                    if (this.openFileDialog.ShowDialog() == DialogResult.OK && this.openFileDialog.FileName.Length > 0 && MessageBox.Show(this, LP.Text(this.staticVariables.language, LanguageItem.MSG_ARE_YOU_SURE), this.staticVariables.settings.NAME_VERSION, MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        paletteList.OpenXML(openFileDialog.FileName, staticVariables);
                        this.selectedIndex = 0;
                        UpdatePaletteList(true);
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }
        /// <summary>
        /// Writes the whole list, not just the selected palette, to one XML file. An empty list is
        /// not offered for saving.
        /// </summary>
        private void btnSaveAll_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.paletteList != null && paletteList.Count > 0)
                {
                    saveFileDialog.Filter = "XML (*.xml)|*.xml";
                    if (this.saveFileDialog.ShowDialog() == DialogResult.OK && this.saveFileDialog.FileName.Length > 0)
                    {
                        paletteList.SaveXML(saveFileDialog.FileName, staticVariables);
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }
        private void listPalettes_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Returns early when the selection already matches the field, as when
                // UpdatePaletteList sets the list's SelectedIndex itself. The monochromatic box
                // and the editors are then left alone.
                if (selectedIndex == listPalettes.SelectedIndex)
                {
                    return;
                }
                // The box is cleared before the count is loaded for the new palette. That way a
                // ValueChanged raised by setting the trackbar cannot rebuild the newly selected
                // palette as shades of its first colour.
                chkMonochromatic.Checked = false;
                this.selectedIndex = listPalettes.SelectedIndex;
                // The loading steps match those at the end of UpdatePaletteList: grid first, then
                // name, count and strip.
                if (this.paletteList != null && currentPalette != null)
                {
                    UpdateColorsAndNames();
                    // Setting the name box raises txtName_TextChanged, which writes the same name
                    // back into the palette.
                    txtPaletteName.Text = currentPalette.Groupname;
                    // Setting the trackbar can raise trackColorCount_ValueChanged, which writes
                    // the same count back and refills the grid a second time.
                    trackColorCount.Value = currentPalette.Count;
                    colorPaletteLinear.Palette = currentPalette;
                    colorPaletteLinear.Invalidate();
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(null, ex);
            }
        }
        /// <summary>
        /// Applies a new trackbar value as the colour count of the current palette. In
        /// monochromatic mode the shades are rebuilt at once for the new count.
        /// </summary>
        private void trackColorCount_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (currentPalette == null)
                {
                    return;
                }
                // The trackbar range set in Init limits the colour count to 1–100.
                currentPalette.Count = trackColorCount.Value;
                if (chkMonochromatic.Checked)
                {
                    // Changing the count in monochromatic mode regenerates all shades from the
                    // first colour, so the shades stay evenly spaced for the new count.
                    SetMonochromaticPalette(currentPalette, currentPalette.AllColors[0]);
                }
                // The grid is refilled because its row count follows the palette's count: lowering
                // the trackbar from 8 to 5 leaves 5 rows.
                UpdateColorsAndNames();
                colorPaletteLinear.Invalidate();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(null, ex);
            }
        }
        /// <summary>
        /// Asks first and reloads only on OK. With a null list the question is still shown, but
        /// nothing changes. After Reload the selection returns to index 0.
        /// </summary>
        private void btnReload_Click(object sender, EventArgs e)
        {
            try
            {
                if (MessageBox.Show(this, LP.Text(this.staticVariables.language, LanguageItem.MSG_ARE_YOU_SURE), this.staticVariables.settings.NAME_VERSION, MessageBoxButtons.OKCancel) == DialogResult.OK && paletteList != null)
                {
                    this.paletteList.Reload();
                    this.selectedIndex = 0;
                    UpdatePaletteList(true);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(null, ex);
            }
        }
        private void btnNew_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.paletteList != null)
                {
                    // The new palette starts as five even greys from black to white, under the
                    // default name, which UpdatePaletteList then puts in the text box.
                    this.paletteList.InsertPalette(new Color[] {Color.Black, Color.FromArgb(64, 64, 64), Color.FromArgb(128, 128, 128), Color.FromArgb(192, 192, 192), Color.White}, ColorSpace.MyPalette.DefaultPaletteName());
                    this.selectedIndex = 0;
                    UpdatePaletteList(true);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(null, ex);
            }
        }
        /// <summary>
        /// Writes the name into the current palette on every keystroke. updateList is not raised,
        /// and the list box is not repainted.
        /// </summary>
        private void txtName_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (currentPalette == null)
                {
                    return;
                }
                currentPalette.Groupname = txtPaletteName.Text;

            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(null, ex);
            }
        }
        private void trackColorCount_SliderMouseUp(object sender, EventArgs e)
        {
            // Releasing the slider rebuilds the whole list, so the list thumbnails show the new
            // count. ValueChanged alone refreshes only the grid and the strip.
            UpdatePaletteList(true);
        }
        private void btnRemove_Click(object sender, EventArgs e)
        {
            try
            {
                // Removes the palette at selectedIndex, which UpdatePaletteList has kept within
                // range. The count check prevents removal from an empty list.
                if (paletteList != null && paletteList.Count > 0)
                {
                    // The selection is clamped in UpdatePaletteList, so removing the last palette
                    // moves the selection to the one before it.
                    paletteList.RemoveAt(this.selectedIndex);
                    UpdatePaletteList(true);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(null, ex);
            }
        }
        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            try
            {
                // Index 0 cannot move up, and fewer than two palettes gives nothing to swap.
                if (paletteList != null && paletteList.Count > 1 && selectedIndex > 0)
                {
                    this.paletteList.Swap(this.selectedIndex, this.selectedIndex - 1);
                    // The selection follows the moved palette.
                    this.selectedIndex--;
                    UpdatePaletteList(true);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(null, ex);
            }
        }
        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            try
            {
                // Compared against the list box's item count, which UpdatePaletteList keeps equal
                // to paletteList.Count.
                if (paletteList != null && paletteList.Count > 1 && selectedIndex < listPalettes.Items.Count - 1)
                {
                    // Example: with 3 palettes and index 1 selected, palettes 1 and 2 swap and the
                    // selection becomes 2. That is the last index, so a further click does
                    // nothing.
                    this.paletteList.Swap(this.selectedIndex, this.selectedIndex + 1);
                    this.selectedIndex++;
                    UpdatePaletteList(true);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(null, ex);
            }
        }
        /// <summary>
        /// Rebuilds the list box from paletteList, clamps and applies the selection, updates the
        /// count label and reloads the editors for currentPalette. Init passes false. The buttons
        /// that add, load, reload, reorder or remove palettes, and the trackbar's mouse-up, pass
        /// true to raise updateList.
        /// </summary>
        private void UpdatePaletteList(bool listChanged)
        {
            try
            {
                listPalettes.Items.Clear();
                if (this.paletteList != null)
                {
                    for (int i = 0; i < this.paletteList.Count; i++)
                    {
                        // Items are only indices. listPalettes_DrawItem looks up and paints the
                        // palette for each index, so the items must stay in step with paletteList.
                        listPalettes.Items.Add(i);
                    }
                    // Keeps the selection inside the rebuilt list. Removing the last of 3 palettes
                    // (index 2) leaves 2 items, so the index clamps to 1.
                    this.selectedIndex = Utility.Clamp(this.selectedIndex, 0, listPalettes.Items.Count - 1);
                    listPalettes.SelectedIndex = this.selectedIndex;
                    // The count label and the list are rebuilt together, so they always show the
                    // same number of palettes.
                    lblPaletteCount.Text = LP.Text(staticVariables.language, LanguageItem.TotalNumberOfPalettes) + ": " + paletteList.Count.ToString();
                }
                else
                {
                    lblPaletteCount.Text = LP.Text(staticVariables.language, LanguageItem.TotalNumberOfPalettes) + ": 0";
                }
                // The editors are loaded here rather than through the selection handler, because
                // that handler returns early when the list box's index equals selectedIndex, which
                // it does just after the assignment above.
                if (currentPalette != null)
                {
                    UpdateColorsAndNames();
                    txtPaletteName.Text = currentPalette.Groupname;
                    trackColorCount.Value = currentPalette.Count;
                    colorPaletteLinear.Palette = currentPalette;
                    colorPaletteLinear.Invalidate();
                }
                if (listChanged)
                {
                    // updateList is only ever set to true in this class and never reset here.
                    updateList = true;
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(null, ex);
            }
        }
        private void btnRandom_Click(object sender, EventArgs e)
        {
            try
            {
                // Works on the list box selection and checks it against the item count, so nothing
                // happens while no palette is selected and SelectedIndex is -1.
                int index = listPalettes.SelectedIndex;

                if (paletteList != null && index >= 0 && index < listPalettes.Items.Count)
                {
                    ColorSpace.MyPalette palette = paletteList.GetPalette(index);
                    if (palette != null)
                    {
                        int colorCount = palette.Count;
                        if (colorCount > 0)
                        {
                            // A new generator on each click, shared by every colour in this run.
                            Random r = new Random();
                            if (chkMonochromatic.Checked)
                            {
                                // In monochromatic mode, only one random base colour is drawn, and
                                // the shades are derived from it.
                                SetMonochromaticPalette(palette, ColorSpace.PMS.RandomColor(r, false));
                            }
                            else
                            {
                                // Example: a 5-colour palette gets 5 fresh colours from the one
                                // generator, and the count itself does not change.
                                for (int i = 0; i < colorCount; i++)
                                {
                                    // Each colour is replaced independently. The names are kept.
                                    palette.AllColors[i] = ColorSpace.PMS.RandomColor(r, false);
                                }
                            }
                            UpdateColorsAndNames();
                            // The list thumbnails, the strip and the grid all show the new
                            // colours. updateList is raised here directly because
                            // UpdatePaletteList is not called.
                            listPalettes.Invalidate();
                            colorPaletteLinear.Invalidate();
                            updateList = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closing restores the snapshot (PalettesForm_FormClosing).
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        private void PalettesForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Every close but OK cancels, the Cancel button and the title bar alike.
            try
            {
                if (this.DialogResult != DialogResult.OK)
                {
                    if (this.paletteList != null)
                    {
                        // Restores every palette from the snapshot taken in Init, which undoes
                        // inserts, removals, reorders and colour edits alike.
                        paletteList.Populate(this.clone);
                    }
                    // Restored even when the list is null, so after any non-OK close selectedIndex
                    // again holds the index given to Init.
                    this.selectedIndex = this.orgSelectedIndex;
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
        /// <summary>
        /// Handles a change reported by the linear strip. In monochromatic mode the strip's
        /// selected colour becomes the base for every shade, so changing that colour recolours the
        /// whole palette.
        /// </summary>
        private void colorPaletteLinear_PaletteChanged(object sender, EventArgs e)
        {
            try
            {
                if (currentPalette == null)
                {
                    return;
                }
                // A ColorIndex of -1 means no colour in the strip is selected, so there is no base
                // colour to build shades from.
                if (chkMonochromatic.Checked && colorPaletteLinear.ColorIndex != -1)
                {
                    // Example: with the third colour selected in the strip, that colour's hue and
                    // saturation set every shade, including the third one itself.
                    SetMonochromaticPalette(currentPalette, currentPalette.AllColors[colorPaletteLinear.ColorIndex]);
                    colorPaletteLinear.Invalidate();
                }
                // Runs in both modes, so the grid and the list thumbnails show whatever the strip
                // changed.
                UpdateColorsAndNames();
                listPalettes.Invalidate();
                updateList = true;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
        /// <summary>
        /// Refills the grid with one row per colour of currentPalette, up to its Count, and
        /// replaces all existing rows. Without a current palette it does nothing, which leaves the
        /// old rows in place.
        /// </summary>
        private void UpdateColorsAndNames()
        {
            try
            {
                if (currentPalette == null)
                {
                    return;
                }
                dataGridColors.Rows.Clear();
                for (int i = 0; i < currentPalette.Count; i++)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    DataGridViewCell cell = new DataGridViewTextBoxCell();
                    // The swatch cell holds no text. Its colour is carried only by the style, and
                    // SelectionBackColor matches it so a selected row still shows the real colour.
                    cell.Value = "";
                    // The cells must be added in column order: 0 swatch, 1 hex, 2 R, 3 G, 4 B, 5
                    // name. The edit and header-click handlers read cells by these positions.
                    cell.Style.BackColor = currentPalette.AllColors[i];
                    cell.Style.SelectionBackColor = currentPalette.AllColors[i];
                    row.Cells.Add(cell);
                    cell = new DataGridViewTextBoxCell();
                    // Uses Color2HEX, the same converter SetColor compares against, so an
                    // unchanged colour yields identical hex text and SetColor leaves that cell
                    // alone.
                    cell.Value = ColorSpace.ColorSpaceConverter.Color2HEX(currentPalette.AllColors[i]);
                    row.Cells.Add(cell);
                    cell = new DataGridViewTextBoxCell();
                    cell.Value = currentPalette.AllColors[i].R.ToString();
                    row.Cells.Add(cell);
                    cell = new DataGridViewTextBoxCell();
                    cell.Value = currentPalette.AllColors[i].G.ToString();
                    row.Cells.Add(cell);
                    cell = new DataGridViewTextBoxCell();
                    cell.Value = currentPalette.AllColors[i].B.ToString();
                    row.Cells.Add(cell);
                    cell = new DataGridViewTextBoxCell();
                    // Names is indexed with the same i as AllColors, so it must also hold at least
                    // Count entries.
                    cell.Value = currentPalette.Names[i];
                    row.Cells.Add(cell);

                    dataGridColors.Rows.Add(row);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
        /// <summary>
        /// Copies an edit made in the grid back into the palette: column 1 is read as hex, columns
        /// 2 to 4 as R, G and B, and column 5 as the colour's name.
        /// </summary>
        private void dataGridColors_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Column 0 is skipped because it is read-only and its Value is always the empty
                // string set in UpdateColorsAndNames.
                if (currentPalette == null || e.ColumnIndex == 0)
                {
                    return;
                }
                // Cells filled in code always hold strings, which this cast relies on.
                string newValue = (string)dataGridColors.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                // Surrounding spaces are dropped, so ' ff0000 ' is read as ff0000, and a cell
                // holding only spaces counts as empty.
                newValue = newValue.Trim();
                if (e.ColumnIndex == 1 && newValue.Length > 0)//hex
                {
                    try
                    {
                        // Any all-zero entry is mapped to black here because the next branch drops
                        // a conversion result of pure black. A non-zero hex string that converts
                        // to black therefore leaves the colour unchanged.
                        if (newValue == "0" || newValue == "00" || newValue == "000" || newValue == "0000" || newValue == "00000" || newValue == "000000")
                        {
                            SetColor(Color.Black, e.RowIndex);
                        }
                        else
                        {
                            Color color = ColorSpace.ColorSpaceConverter.HEX2Color(newValue);
                            // A result of pure black is taken as a failed conversion and ignored.
                            if (color.R != 0 || color.G != 0 || color.B != 0)
                            {
                                SetColor(color, e.RowIndex);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MyMsgBox.ErrorBoxDev(ex);
                    }
                }
                else if (e.ColumnIndex == 2 || e.ColumnIndex == 3 || e.ColumnIndex == 4)
                {
                    // An emptied R, G or B cell is ignored. The colour stays as it was, and the
                    // cell keeps its empty text until the grid is refilled.
                    if (newValue.Length > 0)
                    {
                        try
                        {
                            // All three of R, G and B are read from the row, not just the edited
                            // cell. Non-numeric text makes Int32.Parse throw, and a value outside
                            // 0–255 makes Color.FromArgb throw. Both are caught below, and the
                            // palette colour is kept.
                            Color color = Color.FromArgb(
                                Int32.Parse((string)dataGridColors.Rows[e.RowIndex].Cells[2].Value),
                                Int32.Parse((string)dataGridColors.Rows[e.RowIndex].Cells[3].Value),
                                Int32.Parse((string)dataGridColors.Rows[e.RowIndex].Cells[4].Value));
                            // SetColor rewrites only the cells whose text differs. Typing 007 into
                            // R stores 7, and the R cell is rewritten as 7. The event raised by
                            // that rewrite parses 7 again and finds nothing left to change.
                            SetColor(color, e.RowIndex);
                        }
                        catch (Exception ex)
                        {
                            MyMsgBox.ErrorBoxDev(ex);
                        }
                    }
                }
                else if (e.ColumnIndex == 5)
                {
                    // A name edit changes only the name and does not mark the list as updated.
                    currentPalette.SetColorName(e.RowIndex, newValue);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
        /// <summary>
        /// Opens the colour picker for a click on a swatch cell. Header clicks, with RowIndex -1,
        /// and clicks in other columns are ignored.
        /// </summary>
        private void dataGridColors_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (currentPalette != null)
                {
                    if (e.ColumnIndex == 0 && e.RowIndex >= 0)
                    {
                        // The picker form is created once and reused, with Init loading the
                        // clicked colour on later clicks.
                        Color staticColor = currentPalette.AllColors[e.RowIndex];
                        if (colorPickerForm == null)
                        {
                            colorPickerForm = new ColorPickerForm(staticColor, staticVariables);
                        }
                        else
                        {
                            colorPickerForm.Init(staticVariables, staticColor);
                        }
                        // The palette changes only when the picker closes with OK.
                        if (colorPickerForm.ShowDialog() == DialogResult.OK)
                        {
                            Color newColor = colorPickerForm.PrimaryColor;
                            // Only RGB is compared, so a change in alpha alone is not applied.
                            if (newColor.R != staticColor.R || newColor.G != staticColor.G || newColor.B != staticColor.B)
                            {
                                SetColor(newColor, e.RowIndex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
        /// <summary>
        /// Applies one new colour to the current palette and the grid, then repaints the strip and
        /// the list and raises updateList. Called for hex and RGB edits and for colours chosen in
        /// the picker.
        /// </summary>
        private void SetColor(Color newColor, int rowIndex)
        {
            try
            {
                // In monochromatic mode, editing any row rebuilds every shade from the new colour
                // and refills the whole grid, so rowIndex is not used. Otherwise only the edited
                // row's cells are updated in place.
                if (chkMonochromatic.Checked)
                {
                    SetMonochromaticPalette(currentPalette, newColor);
                    UpdateColorsAndNames();
                }
                else
                {
                    // The swatch's BackColor is set as well as the palette colour, because
                    // dataGridColors_ColumnHeaderMouseClick reads colours back from this cell's
                    // style.
                    DataGridViewCell cell = dataGridColors.Rows[rowIndex].Cells[0];
                    cell.Style.BackColor = newColor;
                    cell.Style.SelectionBackColor = newColor;
                    currentPalette.AllColors[rowIndex] = newColor;
                    // Each cell is written only when its text differs: Mono raises CellValueChanged
                    // on every write, and its handler calls SetColor again.
                    string[] texts = { ColorSpace.ColorSpaceConverter.Color2HEX(newColor), newColor.R.ToString(), newColor.G.ToString(), newColor.B.ToString() };
                    // Cells 1 to 4 hold hex, R, G and B, and texts[i - 1] lines up with them.
                    for (int i = 1; i <= 4; i++)
                    {
                        if ((string)dataGridColors.Rows[rowIndex].Cells[i].Value != texts[i - 1])
                        {
                            dataGridColors.Rows[rowIndex].Cells[i].Value = texts[i - 1];
                        }
                    }
                }
                colorPaletteLinear.Invalidate();
                listPalettes.Invalidate();
                updateList = true;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
        /// <summary>
        /// Also runs when listPalettes_SelectedIndexChanged clears the box before loading another
        /// palette, and then falls through without effect. With no current palette, ticking the box
        /// changes nothing either.
        /// </summary>
        private void chkMonochromatic_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (currentPalette != null)
                {
                    if (chkMonochromatic.Checked)
                    {
                        if (currentPalette.Count > 0)
                        {
                            // Turning monochromatic on rebuilds the palette from its first colour.
                            // Turning it off changes no colours.
                            SetMonochromaticPalette(currentPalette, currentPalette.AllColors[0]);
                            UpdateColorsAndNames();
                            listPalettes.Invalidate();
                            colorPaletteLinear.Invalidate();
                            updateList = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
        /// <summary>
        /// Overwrites every colour of the palette with shades of one hue and leaves the names as
        /// they are. Example: a red base with 2 colours gives brightness 0.5 and 1.0, a dark red
        /// and a full red, whatever the base's own brightness was.
        /// </summary>
        private void SetMonochromaticPalette(ColorSpace.MyPalette myPalette, Color baseColor)
        {
            try
            {
                if (myPalette != null)
                {
                    // An empty palette is left as it is, which avoids dividing by a zero count
                    // below.
                    int count = myPalette.Count;
                    if (count > 0)
                    {
                        ColorSpace.HSB hsb = ColorSpace.ColorSpaceConverter.RGB2HSB(baseColor);

                        for (int i = 0; i < count; i++)
                        {
                            // Hue and saturation come from the base colour, and its brightness is
                            // dropped. Brightness steps evenly up to full, so with 4 colours the
                            // shades get brightness 0.25, 0.5, 0.75 and 1.0. The first shade is
                            // never zero brightness.
                            myPalette.AllColors[i] = ColorSpace.ColorSpaceConverter.HSB2RGB(hsb.H, hsb.S, ((double)(i + 1) / count));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
        /// <summary>
        /// Mirrors the grid's row order into the palette after a header click, so the palette
        /// follows the grid's order.
        /// </summary>
        private void dataGridColors_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (currentPalette != null)
                {
                    // Row i of the grid is copied to colour i, so the loop relies on the grid
                    // holding exactly Count rows, as UpdateColorsAndNames builds it.
                    for (int i = 0; i < dataGridColors.Rows.Count; i++)
                    {
                        // The colour is read back from the swatch cell's BackColor and the name
                        // from column 5, in the grid's current row order. This copies any row
                        // reordering done by the grid back into the palette.
                        currentPalette.AllColors[i] = dataGridColors.Rows[i].Cells[0].Style.BackColor;
                        currentPalette.SetColorName(i, (string)dataGridColors.Rows[i].Cells[5].Value);
                    }
                    listPalettes.Invalidate();
                    colorPaletteLinear.Invalidate();
                    updateList = true;
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
    }
}
