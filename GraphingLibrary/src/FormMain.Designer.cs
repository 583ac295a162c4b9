using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using RenleZa;
using RenleZa.Controls;

namespace GraphingLibrary
{
    public partial class FormMain
    {
        /// <summary>
        /// Creates and wires the controls declared in FormMain.cs. Texts are English defaults; Language()
        /// replaces the tagged ones.
        /// </summary>
        private void InitializeComponent()
        {
            // No art exists for the tool buttons: each shows its short caption drawn as its image, since
            // LayoutHelper.SetToolTip clears the text of tagged buttons.
            Bitmap Glyph(string text)
            {
                using (Font font = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold))
                {
                    SizeF size = TextRenderer.MeasureText(text, font);
                    Bitmap bm = new Bitmap(Math.Max(22, (int)size.Width + 2), 22);
                    using (Graphics g = Graphics.FromImage(bm))
                    {
                        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                        g.DrawString(text, font, Brushes.Black, (bm.Width - size.Width) / 2, (bm.Height - size.Height) / 2);
                    }
                    return bm;
                }
            }
            ToolStripMenuItem Menu(string name, string text, EventHandler click, params ToolStripItem[] items)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(text) { Name = name };
                if (click != null) item.Click += click;
                item.DropDownItems.AddRange(items);
                return item;
            }
            ToolStripButton Tool(string name, string text, string glyph, EventHandler click)
                => new ToolStripButton(text, Glyph(glyph), click, name) { DisplayStyle = ToolStripItemDisplayStyle.Image };
            ToolStripSeparator Separator(string name) => new ToolStripSeparator { Name = name };
            Button Key(string name, string text, EventHandler click, int column, int row)
            {
                Button button = new Button { Name = name, Text = text, Location = new Point(6 + column * 50, 4 + row * 34), Size = new Size(48, 30), UseVisualStyleBackColor = true };
                button.Click += click;
                panel4.Controls.Add(button);
                return button;
            }
            T Swatch<T>(T button, string name, int x, int y, EventHandler click) where T : Control
            {
                button.Name = name;
                button.Location = new Point(x, y);
                button.Size = new Size(28, 28);
                button.Click += click;
                panel2.Controls.Add(button);
                return button;
            }
            Label Caption(string name, string text, int y)
            {
                Label label = new Label { Name = name, Text = text, AutoSize = true, Location = new Point(8, y) };
                panel2.Controls.Add(label);
                return label;
            }

            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();

            // menus
            this.menuMRU0 = Menu("menuMRU0", "1", menuMRU0_Click);
            this.menuMRU1 = Menu("menuMRU1", "2", menuMRU1_Click);
            this.menuMRU2 = Menu("menuMRU2", "3", menuMRU2_Click);
            this.menuMRU3 = Menu("menuMRU3", "4", menuMRU3_Click);
            this.menuMRU4 = Menu("menuMRU4", "5", menuMRU4_Click);
            this.menuMRU5 = Menu("menuMRU5", "6", menuMRU5_Click);
            this.menuMRU6 = Menu("menuMRU6", "7", menuMRU6_Click);
            this.menuMRU7 = Menu("menuMRU7", "8", menuMRU7_Click);
            this.menuMRU8 = Menu("menuMRU8", "9", menuMRU8_Click);
            this.menuMRU9 = Menu("menuMRU9", "10", menuMRU9_Click);
            this.menuClearListSeperator = Separator("menuClearListSeperator");
            this.menuClearList = Menu("menuClearList", "Clear List", menuClearList_Click);
            this.menuOpen = Menu("menuOpen", "Open...", menuOpen_Click);
            this.menuOpen.ShortcutKeys = Keys.Control | Keys.O;
            this.menuSave = Menu("menuSave", "Save...", menuSave_Click);
            this.menuSave.ShortcutKeys = Keys.Control | Keys.S;
            this.menuSaveImage = Menu("menuSaveImage", "Save As Image...", menuSaveImage_Click);
            this.toolStripMenuItem1 = Separator("toolStripMenuItem1");
            this.menuPageSetup = Menu("menuPageSetup", "Page Setup...", menuPageSetup_Click);
            this.menuPrintPreview = Menu("menuPrintPreview", "Print Preview...", menuPrintPreview_Click);
            this.menuPrint = Menu("menuPrint", "Print...", menuPrint_Click);
            this.menuPrint.ShortcutKeys = Keys.Control | Keys.P;
            this.toolStripMenuItem4 = Separator("toolStripMenuItem4");
            this.menuRecentFiles = Menu("menuRecentFiles", "Recent Files", null, menuMRU0, menuMRU1, menuMRU2, menuMRU3, menuMRU4,
                menuMRU5, menuMRU6, menuMRU7, menuMRU8, menuMRU9, menuClearListSeperator, menuClearList);
            this.toolStripMenuItem6 = Separator("toolStripMenuItem6");
            this.menuExit = Menu("menuExit", "Exit", menuExit_Click);
            this.menuFile = Menu("menuFile", "File", null, menuOpen, menuSave, menuSaveImage, toolStripMenuItem1, menuPageSetup,
                menuPrintPreview, menuPrint, toolStripMenuItem4, menuRecentFiles, toolStripMenuItem6, menuExit);

            this.menuUndo = Menu("menuUndo", "Undo", menuUndo_Click);
            this.menuUndo.ShortcutKeys = Keys.Control | Keys.Z;
            this.menuRedo = Menu("menuRedo", "Redo", menuRedo_Click);
            this.menuRedo.ShortcutKeys = Keys.Control | Keys.Y;
            this.toolStripMenuItem3 = Separator("toolStripMenuItem3");
            this.menuCopy = Menu("menuCopy", "Copy", menuCopy_Click);
            this.menuEdit = Menu("menuEdit", "Edit", null, menuUndo, menuRedo, toolStripMenuItem3, menuCopy);

            this.menuZoomIn = Menu("menuZoomIn", "Zoom In", menuZoomIn_Click);
            this.menuZoomOut = Menu("menuZoomOut", "Zoom Out", menuZoomOut_Click);
            this.toolStripMenuItem11 = Separator("toolStripMenuItem11");
            this.menuZoomInX = Menu("menuZoomInX", "Zoom In X", menuZoomInX_Click);
            this.menuZoomOutX = Menu("menuZoomOutX", "Zoom Out X", menuZoomOutX_Click);
            this.menuZoomInY = Menu("menuZoomInY", "Zoom In Y", menuZoomInY_Click);
            this.menuZoomOutY = Menu("menuZoomOutY", "Zoom Out Y", menuZoomOutY_Click);
            this.toolStripMenuItem5 = Separator("toolStripMenuItem5");
            this.menuViewGrid = Menu("menuViewGrid", "Grid", menuViewGrid_Click);
            this.menuViewAxes = Menu("menuViewAxes", "Axes", menuViewAxes_Click);
            this.menuMultiplesOfPi = Menu("menuMultiplesOfPi", "Multiples of Pi", menuMultiplesOfPi_Click);
            this.menuViewLabels = Menu("menuViewLabels", "Labels", menuViewLabels_Click);
            this.menuViewLegend = Menu("menuViewLegend", "Legend", menuViewLegend_Click);
            this.menuViewDerivative = Menu("menuViewDerivative", "Derivative", menuViewDerivative_Click);
            this.toolStripMenuItem10 = Separator("toolStripMenuItem10");
            this.menuDefaultValues = Menu("menuDefaultValues", "Default Values", menuDefaultValues_Click);
            this.menuDockLeft = Menu("menuDockLeft", "Toolbar Left", menuDockLeft_Click);
            this.menuDockRight = Menu("menuDockRight", "Toolbar Right", menuDockRight_Click);
            this.toolStripMenuItem12 = Separator("toolStripMenuItem12");
            this.menuRefresh = Menu("menuRefresh", "Refresh", menuRefresh_Click);
            this.menuRefresh.ShortcutKeys = Keys.F5;
            this.menuView = Menu("menuView", "View", null, menuZoomIn, menuZoomOut, toolStripMenuItem11, menuZoomInX, menuZoomOutX,
                menuZoomInY, menuZoomOutY, toolStripMenuItem5, menuViewGrid, menuViewAxes, menuMultiplesOfPi, menuViewLabels,
                menuViewLegend, menuViewDerivative, toolStripMenuItem10, menuDefaultValues, menuDockLeft, menuDockRight,
                toolStripMenuItem12, menuRefresh);
            foreach (ToolStripMenuItem item in new[] { menuViewGrid, menuViewAxes, menuMultiplesOfPi, menuViewLabels, menuViewLegend, menuViewDerivative })
            {
                item.CheckOnClick = true;
            }

            this.menuRemove = Menu("menuRemove", "Remove", menuRemove_Click);
            this.menuFunctionsClearList = Menu("menuFunctionsClearList", "Clear List", menuFunctionsClearList_Click);
            this.menuCheckAll = Menu("menuCheckAll", "Check All", menuCheckAll_Click);
            this.menuUncheckAll = Menu("menuUncheckAll", "Uncheck All", menuUncheckAll_Click);
            this.menuExamples = Menu("menuExamples", "Examples", menuExamples_Click);
            this.menuFunctions = Menu("menuFunctions", "Functions", null, menuRemove, menuFunctionsClearList, menuCheckAll, menuUncheckAll, menuExamples);

            this.menuHelpHelp = Menu("menuHelpHelp", "Help", menuHelpHelp_Click);
            this.menuHelpHelp.ShortcutKeys = Keys.F1;
            this.toolStripMenuItem7 = Separator("toolStripMenuItem7");
            this.menuEnglish = Menu("menuEnglish", "English", menuEnglish_Click);
            this.menuDutch = Menu("menuDutch", "Nederlands", menuDutch_Click);
            this.menuGerman = Menu("menuGerman", "Deutsch", menuGerman_Click);
            this.menuFrench = Menu("menuFrench", "Français", menuFrench_Click);
            this.menuSpanish = Menu("menuSpanish", "Español", menuSpanish_Click);
            this.menuPortuguese = Menu("menuPortuguese", "Português", menuPortuguese_Click);
            this.menuItalian = Menu("menuItalian", "Italiano", menuItalian_Click);
            this.menuRussian = Menu("menuRussian", "Русский", menuRussian_Click);
            this.menuPolish = Menu("menuPolish", "Polski", menuPolish_Click);
            this.menuLanguage = Menu("menuLanguage", "Language", null, menuEnglish, menuDutch, menuGerman, menuFrench, menuSpanish,
                menuPortuguese, menuItalian, menuRussian, menuPolish);
            this.toolStripMenuItem2 = Separator("toolStripMenuItem2");
            this.menuAbout = Menu("menuAbout", "About", menuAbout_Click);
            this.menuHelp = Menu("menuHelp", "Help", null, menuHelpHelp, toolStripMenuItem7, menuLanguage, toolStripMenuItem2, menuAbout);

            this.mainMenu = new MenuStrip { Name = "mainMenu" };
            this.mainMenu.Items.AddRange(new ToolStripItem[] { menuFile, menuEdit, menuView, menuFunctions, menuHelp });

            // main tool strip
            this.btnOpen = Tool("btnOpen", "Open", "Open", btnOpen_Click);
            this.btnSave = Tool("btnSave", "Save", "Save", btnSave_Click);
            this.btnSaveImage = Tool("btnSaveImage", "Save As Image", "Image", btnSaveImage_Click);
            this.btnPrint = Tool("btnPrint", "Print", "Print", btnPrint_Click);
            this.toolStripSeparator2 = Separator("toolStripSeparator2");
            this.btnCopy = Tool("btnCopy", "Copy", "Copy", btnCopy_Click);
            this.btnUndo = Tool("btnUndo", "Undo", "Undo", btnUndo_Click);
            this.btnRedo = Tool("btnRedo", "Redo", "Redo", btnRedo_Click);
            this.btnRefresh = Tool("btnRefresh", "Refresh", "Refresh", btnRefresh_Click);
            this.toolStripSeparator3 = Separator("toolStripSeparator3");
            this.btnZoomIn = Tool("btnZoomIn", "Zoom In", "+", btnZoomIn_Click);
            this.btnZoomOut = Tool("btnZoomOut", "Zoom Out", "−", btnZoomOut_Click);
            this.toolStripSeparator7 = Separator("toolStripSeparator7");
            this.btnZoomInX = Tool("btnZoomInX", "Zoom In X", "+X", btnZoomInX_Click);
            this.btnZoomOutX = Tool("btnZoomOutX", "Zoom Out X", "−X", btnZoomOutX_Click);
            this.btnZoomInY = Tool("btnZoomInY", "Zoom In Y", "+Y", btnZoomInY_Click);
            this.btnZoomOutY = Tool("btnZoomOutY", "Zoom Out Y", "−Y", btnZoomOutY_Click);
            this.toolStripSeparator4 = Separator("toolStripSeparator4");
            this.btnViewGrid = Tool("btnViewGrid", "Grid", "Grid", btnViewGrid_Click);
            this.btnViewAxes = Tool("btnViewAxes", "Axes", "Axes", btnViewAxes_Click);
            this.btnMultiplesOfPi = Tool("btnMultiplesOfPi", "Multiples of Pi", "π", btnMultiplesOfPi_Click);
            this.btnViewLabels = Tool("btnViewLabels", "Labels", "Labels", btnViewLabels_Click);
            this.btnViewLegend = Tool("btnViewLegend", "Legend", "Legend", btnViewLegend_Click);
            this.toolStripSeparator6 = Separator("toolStripSeparator6");
            this.btnViewDerivative = Tool("btnViewDerivative", "Derivative", "f '", btnViewDerivative_Click);
            this.toolStripSeparator8 = Separator("toolStripSeparator8");
            this.btnHelp = Tool("btnHelp", "Help", "?", btnHelp_Click);
            foreach (ToolStripButton item in new[] { btnViewGrid, btnViewAxes, btnMultiplesOfPi, btnViewLabels, btnViewLegend, btnViewDerivative })
            {
                item.CheckOnClick = true;
            }
            this.toolStripMain = new ToolStrip { Name = "toolStripMain" };
            this.toolStripMain.Items.AddRange(new ToolStripItem[] { btnOpen, btnSave, btnSaveImage, btnPrint, toolStripSeparator2,
                btnCopy, btnUndo, btnRedo, btnRefresh, toolStripSeparator3, btnZoomIn, btnZoomOut, toolStripSeparator7, btnZoomInX,
                btnZoomOutX, btnZoomInY, btnZoomOutY, toolStripSeparator4, btnViewGrid, btnViewAxes, btnMultiplesOfPi, btnViewLabels,
                btnViewLegend, toolStripSeparator6, btnViewDerivative, toolStripSeparator8, btnHelp });

            // status bar: cursor position, visible range, instructions
            this.cursorPanel = new StatusBarPanel { Name = "cursorPanel", Width = 200 };
            this.rangePanel = new StatusBarPanel { Name = "rangePanel", Width = 320 };
            this.commentPanel = new StatusBarPanel { Name = "commentPanel", AutoSize = StatusBarPanelAutoSize.Spring };
            this.statusBar = new StatusBar { Name = "statusBar", ShowPanels = true };
            this.statusBar.Panels.AddRange(new[] { cursorPanel, rangePanel, commentPanel });

            // expression entry
            this.panel1 = new Panel { Name = "panel1", Dock = DockStyle.Top, Size = new Size(312, 38) }; // sized before the anchored children are added
            this.txtExpression = new RichTextBox { Name = "txtExpression", Multiline = false, Location = new Point(6, 7), Size = new Size(262, 24),
                Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right, Font = new Font(FontFamily.GenericSansSerif, 10f) };
            this.txtExpression.TextChanged += txtExpression_TextChanged;
            this.txtExpression.KeyPress += txtExpression_KeyPress;
            this.picPlus = new PictureBox { Name = "picPlus", Location = new Point(274, 5), Size = new Size(28, 28), Image = Glyph("+"),
                SizeMode = PictureBoxSizeMode.CenterImage, Anchor = AnchorStyles.Top | AnchorStyles.Right, Cursor = Cursors.Hand, BorderStyle = BorderStyle.FixedSingle };
            this.picPlus.Click += picPlus_Click;
            this.pictureBox1 = new PictureBox { Name = "pictureBox1", Dock = DockStyle.Bottom, Height = 1, BackColor = SystemColors.ControlDark };
            this.panel1.Controls.AddRange(new Control[] { txtExpression, picPlus, pictureBox1 });

            // keypad
            this.panel4 = new Panel { Name = "panel4", Dock = DockStyle.Top, Height = 212 };
            this.btnSin = Key("btnSin", "sin", btnSin_Click, 0, 0);
            this.btnCos = Key("btnCos", "cos", btnCos_Click, 1, 0);
            this.btnTan = Key("btnTan", "tan", btnTan_Click, 2, 0);
            this.btnAsin = Key("btnAsin", "asin", btnAsin_Click, 3, 0);
            this.btnAcos = Key("btnAcos", "acos", btnAcos_Click, 4, 0);
            this.btnAtan = Key("btnAtan", "atan", btnAtan_Click, 5, 0);
            this.btnLn = Key("btnLn", "ln", btnLn_Click, 0, 1);
            this.btnLog = Key("btnLog", "log", btnLog_Click, 1, 1);
            this.btnExp = Key("btnExp", "exp", btnExp_Click, 2, 1);
            this.btnSqrt = Key("btnSqrt", "√", btnSqrt_Click, 3, 1);
            this.btnXX = Key("btnXX", "x²", btnXX_Click, 4, 1);
            this.btnXXX = Key("btnXXX", "x³", btnXXX_Click, 5, 1);
            this.btnDec7 = Key("btnDec7", "7", btnDec7_Click, 0, 2);
            this.btnDec8 = Key("btnDec8", "8", btnDec8_Click, 1, 2);
            this.btnDec9 = Key("btnDec9", "9", btnDec9_Click, 2, 2);
            this.btnDivision = Key("btnDivision", "/", btnDivision_Click, 3, 2);
            this.btnLeftParenthesis = Key("btnLeftParenthesis", "(", btnLeftParenthesis_Click, 4, 2);
            this.btnRightParenthesis = Key("btnRightParenthesis", ")", btnRightParenthesis_Click, 5, 2);
            this.btnDec4 = Key("btnDec4", "4", btnDec4_Click, 0, 3);
            this.btnDec5 = Key("btnDec5", "5", btnDec5_Click, 1, 3);
            this.btnDec6 = Key("btnDec6", "6", btnDec6_Click, 2, 3);
            this.btnMultiply = Key("btnMultiply", "*", btnMultiply_Click, 3, 3);
            this.btnPow = Key("btnPow", "^", btnPow_Click, 4, 3);
            this.btnMod = Key("btnMod", "%", btnMod_Click, 5, 3);
            this.btnDec1 = Key("btnDec1", "1", btnDec1_Click, 0, 4);
            this.btnDec2 = Key("btnDec2", "2", btnDec2_Click, 1, 4);
            this.btnDec3 = Key("btnDec3", "3", btnDec3_Click, 2, 4);
            this.btnMinus = Key("btnMinus", "-", btnMinus_Click, 3, 4);
            this.btnPi = Key("btnPi", "π", btnPi_Click, 4, 4);
            this.btnE = Key("btnE", "e", btnE_Click, 5, 4);
            this.btnDec0 = Key("btnDec0", "0", btnDec0_Click, 0, 5);
            this.btnPoint = Key("btnPoint", ".", btnPoint_Click, 1, 5);
            this.btnX = Key("btnX", "x", btnX_Click, 2, 5);
            this.btnPlus = Key("btnPlus", "+", btnPlus_Click, 3, 5);
            this.btnClear = Key("btnClear", "C", btnClear_Click, 4, 5);
            this.btnEquals = Key("btnEquals", "=", btnEquals_Click, 5, 5);

            // zoom, aspect ratio and the OK/Cancel of a hosted form
            this.panel3 = new Panel { Name = "panel3", Dock = DockStyle.Bottom, Height = 72 };
            this.trackZoom = new MyTrackbar { Name = "trackZoom", Location = new Point(4, 4), Size = new Size(264, 28), Minimum = 70, Maximum = 130, Value = 100 };
            this.trackZoom.ValueChanged += trackZoom_ValueChanged;
            this.btnReset = new ButtonReload { Name = "btnReset", Location = new Point(274, 4), Size = new Size(28, 28) };
            this.btnReset.Click += btnReset_Click;
            this.chkMaintainAspectRatio = new CheckBox { Name = "chkMaintainAspectRatio", Text = "Maintain Aspect Ratio", AutoSize = true, Location = new Point(6, 42) };
            this.chkMaintainAspectRatio.CheckedChanged += chkMaintainAspectRatio_CheckedChanged;
            this.btnOK = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(166, 38), Size = new Size(64, 28) };
            this.btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(236, 38), Size = new Size(64, 28) };
            this.panel3.Controls.AddRange(new Control[] { trackZoom, btnReset, chkMaintainAspectRatio, btnOK, btnCancel });

            // function list
            this.btnRemove = Tool("btnRemove", "Remove", "Del", btnRemove_Click);
            this.btnClearList = Tool("btnClearList", "Clear List", "Clear", btnClearList_Click);
            this.btnCheckAll = Tool("btnCheckAll", "Check All", "All", btnCheckAll_Click);
            this.btnUncheckAll = Tool("btnUncheckAll", "Uncheck All", "None", btnUncheckAll_Click);
            this.btnExamples = Tool("btnExamples", "Examples", "Examples", btnExamples_Click);
            this.toolStripFunctions = new ToolStrip { Name = "toolStripFunctions" };
            this.toolStripFunctions.Items.AddRange(new ToolStripItem[] { btnRemove, btnClearList, btnCheckAll, btnUncheckAll, btnExamples });
            this.listFunctions = new CheckedListBox { Name = "listFunctions", Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
            this.listFunctions.ItemCheck += listFunctions_ItemCheck;
            this.listFunctions.SelectedIndexChanged += listFunctions_SelectedIndexChanged;
            this.tabFormulas = new TabPage("Formulas") { Name = "tabFormulas" };
            this.tabFormulas.Controls.AddRange(new Control[] { listFunctions, toolStripFunctions });

            // properties: colours, font, pen
            this.panel2 = new Panel { Name = "panel2", Dock = DockStyle.Fill, AutoScroll = true };
            this.lblGraphColors = Caption("lblGraphColors", "Graph Colors", 8);
            this.btnColor1 = Swatch(new ButtonColor(), "btnColor1", 8, 28, btnColor1_Click);
            this.btnColor2 = Swatch(new ButtonColor(), "btnColor2", 40, 28, btnColor2_Click);
            this.btnColor3 = Swatch(new ButtonColor(), "btnColor3", 72, 28, btnColor3_Click);
            this.btnColor4 = Swatch(new ButtonColor(), "btnColor4", 104, 28, btnColor4_Click);
            this.btnColor5 = Swatch(new ButtonColor(), "btnColor5", 136, 28, btnColor5_Click);
            this.btnColor6 = Swatch(new ButtonColor(), "btnColor6", 8, 60, btnColor6_Click);
            this.btnColor7 = Swatch(new ButtonColor(), "btnColor7", 40, 60, btnColor7_Click);
            this.btnColor8 = Swatch(new ButtonColor(), "btnColor8", 72, 60, btnColor8_Click);
            this.btnColor9 = Swatch(new ButtonColor(), "btnColor9", 104, 60, btnColor9_Click);
            this.btnColor10 = Swatch(new ButtonColor(), "btnColor10", 136, 60, btnColor10_Click);
            this.lblBackground = Caption("lblBackground", "Background", 106);
            this.btnBackgroundColor = Swatch(new ButtonColor(), "btnBackgroundColor", 130, 100, btnBackgroundColor_Click);
            this.lblXYAxes = Caption("lblXYAxes", "XY Axes", 138);
            this.btnColorXYAxes = Swatch(new ButtonColor(), "btnColorXYAxes", 130, 132, btnColorXYAxes_Click);
            this.chkAutoAxesColor = new CheckBox { Name = "chkAutoAxesColor", Text = "Auto", AutoSize = true, Location = new Point(166, 136) };
            this.chkAutoAxesColor.CheckedChanged += chkAutoAxesColor_CheckedChanged;
            this.lblGrid = Caption("lblGrid", "Grid", 170);
            this.btnViewGridColor = Swatch(new ButtonColor(), "btnViewGridColor", 130, 164, btnViewGridColor_Click);
            this.chkDashes = new CheckBox { Name = "chkDashes", Text = "Dashes", AutoSize = true, Location = new Point(166, 168) };
            this.chkDashes.CheckedChanged += chkDashes_CheckedChanged;
            this.lblFont = Caption("lblFont", "Font", 202);
            this.btnFont = Swatch(new ButtonFont(), "btnFont", 130, 196, btnFont_Click);
            this.btnFontColor = Swatch(new ButtonColor(), "btnFontColor", 166, 196, btnFontColor_Click);
            this.lblLineWidth = Caption("lblLineWidth", "Line Width", 234);
            this.penWidth = new NumericUpDown { Name = "penWidth", Location = new Point(130, 230), Size = new Size(60, 24), Minimum = 1, Maximum = 20, Value = 2 };
            this.penWidth.ValueChanged += penWidth_ValueChanged;
            this.panel2.Controls.AddRange(new Control[] { chkAutoAxesColor, chkDashes, penWidth });
            this.tabProperties = new TabPage("Properties") { Name = "tabProperties" };
            this.tabProperties.Controls.Add(panel2);

            this.tabControl1 = new TabControl { Name = "tabControl1", Dock = DockStyle.Fill, SizeMode = TabSizeMode.Fixed, ItemSize = new Size(100, 22) };
            this.tabControl1.TabPages.AddRange(new[] { tabFormulas, tabProperties });

            this.panelLeft = new Panel { Name = "panelLeft", Dock = DockStyle.Left, Width = 312 };
            this.panelLeft.Controls.AddRange(new Control[] { tabControl1, panel3, panel4, panel1 });

            // the graph
            this.expPlotter = new ExpressionPlotter { Name = "expPlotter", Dock = DockStyle.Fill };
            this.expPlotter.Click += expPlotter_Click;
            this.expPlotter.ScaleChanged += expPlotter_ScaleChanged;
            this.expPlotter.HistoryChanged += expPlotter_HistoryChanged;
            this.panelExpPlotter = new Panel { Name = "panelExpPlotter", Dock = DockStyle.Fill, BorderStyle = BorderStyle.Fixed3D };
            this.panelExpPlotter.Controls.Add(expPlotter);

            // redraw shortly after the last change, not at every keystroke
            this.timerRefresh = new System.Windows.Forms.Timer(components) { Interval = 200, Enabled = false };
            this.timerRefresh.Tick += timerRefresh_Tick;

            // printing and dialogs
            this.printDocument = new PrintDocument { DocumentName = "Graph" };
            this.printDocument.PrintPage += printDocument_PrintPage;
            this.pageSetupDialog = new PageSetupDialog();
            this.printDialog = new PrintDialog();
            this.printPreviewDialog = new PrintPreviewDialog();
            this.saveFileDialog = new SaveFileDialog();

            // form; docking runs from the last added control to the first
            this.Controls.AddRange(new Control[] { panelExpPlotter, panelLeft, statusBar, toolStripMain, mainMenu });
            this.MainMenuStrip = mainMenu;
            this.ClientSize = new Size(1024, 720);
            this.MinimumSize = new Size(640, 560);
            this.Name = "FormMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Pribero Graphing 3.0";
            this.FormClosing += FormMain_FormClosing;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
