/*
 * Main window of the graphing program. It builds the form, shows a banner during start-up when no
 * outside StaticVariables are passed in, and keeps each menu item, its toolbar twin and the
 * plotter in step. Both constructors set the shared static StaticVariables before calling Init,
 * because Init and the settings property read it. Init reads the language setting, builds the
 * controls, tags them for tooltips, loads the MRU list and saved settings, and stores the first
 * undo snapshot. Zoom requests from the menus, the toolbar and the mouse wheel go to
 * ExpressionPlotter, then move trackZoom by one step. The updating flag stops that step from
 * zooming the plotter a second time, and prevZoom holds the track value the plotter was last
 * scaled to.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing.Printing;
using Microsoft.Win32;
using System.IO;
using AdobeColorPicker;
using RenleZa;
using RenleZa.Controls;

namespace GraphingLibrary
{
    /// <summary>
    /// FormMain
    /// </summary>
    /// 
    public partial class FormMain : ToolTipForm
    {
        /// <summary>
        /// Variables handed in by the caller of the second constructor; it stays null when the form
        /// is built with the parameterless constructor. Init tests it for null to choose between
        /// the start-up banner and copying regName and regType from it, and to decide whether the
        /// OK and Cancel buttons show.
        /// </summary>
        public static StaticVariables staticPasVariables;
        // Static, because the static settings and ShowHelp read it; hides ToolTipForm's instance field.
        private static new StaticVariables staticVariables;

        private const int COLOR_LENGTH = 10;
        /// <summary>
        /// Fixed length of the history array, so at most 1000 snapshots fit in it.
        /// </summary>
        private const int MAX_HIS = 1000;
        /// <summary>
        /// Default file name for the expression file.
        /// </summary>
        private string filename = "expression.txt";
        /// <summary>
        /// Default file name for the exported image.
        /// </summary>
        private string imageFile = "graph.jpg";
        /// <summary>
        /// Filled by MostRecentFiles.LoadMruList in Init through a ref argument, so it may be
        /// replaced there rather than only changed.
        /// </summary>
        private MostRecentFiles mostRecentFiles;
        private FormAbout formAbout;
        private ColorPickerForm ColorPickerForm;
        private NewImageForm newImageForm;
        /// <summary>
        /// Bitmap field that goes with the image export and copy paths of SaveImage.
        /// </summary>
        private System.Drawing.Bitmap saveImg;

        // default image and file save settings
        private int quality = 100;
        /// <summary>
        /// Default image-save settings set next to quality; their starting values are 128 and 7.
        /// </summary>
        private int threshold = 128;
        private int dithering = 7;
        /// <summary>
        /// Preview forms that are held as fields rather than as locals.
        /// </summary>
        private PreviewForm1 jpgForm;
        private PreviewForm2 gifForm;

        /// <summary>
        /// Function names indexed from 0, as the trailing comments show: "abs" is entry 0 and
        /// "coth" is entry 26, which makes 27 names.
        /// </summary>
        private string[] strFunctions = {
            "abs",        // 0 
            "floor",      // 1
            "round",      // 2
            "sign",       // 3
            "sqrt",       // 4
            "exp",        // 5
            "ln",         // 6
            "log",        // 7
            "sin",        // 8
            "cos",        // 9
            "tan",        // 10
            "arcsin",     // 11
            "arccos",     // 12
            "arctan",     // 13
            "sinh",       // 14
            "cosh",       // 15
            "tanh",       // 16
            "arcsinh",    // 17
            "arccosh",    // 18
            "arctanh",    // 19
            "pow",        // 20
            "sec",        // 21 
            "cosec",      // 22
            "cot",        // 23
            "sech",       // 24
            "csch",       // 25
            "coth"        // 26
        };

        /// <summary>
        /// The trailing comments here count from 1, so each entry's array index is one less than
        /// its comment. For example, "pi" is at index 0 and "x^2" is at index 8.
        /// </summary>
        private string[] displayFunctions = {
            "pi",                // 1  
            "e",                 // 2
            "deg",               // 3 
            "abs",               // 4
            "floor",             // 5
            "round",             // 6
            "sign",              // 7
            "x",                 // 8  x
            "x^2",               // 9
            "x^3",               // 10
            "x^(1/2)",           // 11
            "x^(1/3)",           // 12
            "sqrt",              // 13
            "1/x",               // 14
            "1/x^2",             // 15
            "2^x",               // 16     
            "exp(x)",            // 17
            "exp(-x^2)",         // 18
            "exp(x)/x",          // 19
            "ln",                // 20
            "log",               // 21
            "x%2",               // 22     
            "sin",               // 23
            "cos",               // 24
            "tan",               // 25
            "arcsin",            // 26
            "arccos",            // 27
            "arctan",            // 28
            "sin(x)^2",          // 29
            "cos(x)^2",          // 30
            "sin(x)+cos(x)",     // 31
            "sinh",              // 32
            "cosh",              // 33
            "tanh",              // 34
            "arcsinh",           // 35    
            "arccosh",           // 36
            "arctanh",           // 37
            "pow",               // 38
            "sec",               // 39
            "cosec",             // 40
            "cot",               // 41
            "sech",              // 42
            "csch",              // 43
            "coth",              // 44
            "sin(x)*sin(x)+cos(x)*cos(x)" // 45
        };

        /// <summary>
        /// Fourteen starting colours, the same count as the colors array below. Colours built with
        /// FromArgb use (red, green, blue), so (0, 192, 0) is a mid green.
        /// </summary>
        private Color[] DEFAULT_COLORS = new Color[] { 
            Color.Blue, Color.Red, Color.FromArgb(0, 192, 0), Color.Cyan,
            Color.Magenta, Color.Orange, Color.Olive, Color.Teal,
            Color.FromArgb(128, 0, 255), Color.FromArgb(128, 64, 0),
            Color.White, Color.Black, Color.FromArgb(128, 192, 255), Color.Black
        };

        /// <summary>
        /// Working colour set of 14 entries. Init clones it into the first history snapshot, so
        /// later edits to this array leave that snapshot unchanged.
        /// </summary>
        private Color[] colors = new Color[14];

        /// <summary>
        /// Undo and redo snapshots, with room for MAX_HIS entries. Init fills only slot 0.
        /// </summary>
        private History[] history = new History[MAX_HIS];
        /// <summary>
        /// Index of the current snapshot. It is -1 until Init stores the baseline at 0, and Init
        /// then disables both Undo and Redo because nothing lies on either side of that baseline.
        /// </summary>
        private int hisIndex = -1;
        /// <summary>
        /// Track value the plotter was last scaled to. trackZoom_ValueChanged passes it to Zoom
        /// with the new value, so the plotter scales by the ratio between the two rather than from
        /// scratch.
        /// </summary>
        private int prevZoom;
        /// <summary>
        /// Re-entrancy guard. While it is true, trackZoom_ValueChanged returns at once, so code
        /// that sets trackZoom.Value itself does not cause a second zoom.
        /// </summary>
        private bool updating;
        private bool updateHistory;

        // controls
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Plotting control. Init attaches the mouse move and mouse wheel handlers to it, and every
        /// view toggle writes one of its properties and then calls Invalidate to repaint it.
        /// </summary>
        private ExpressionPlotter expPlotter;
        private System.Windows.Forms.Timer timerRefresh;
        private StatusBar statusBar;
        private StatusBarPanel cursorPanel;
        private StatusBarPanel commentPanel;
        private Panel panelExpPlotter;
        private ToolStripButton btnSave;
        private ToolStripButton btnCopy;
        private ToolStripButton btnUndo;
        private ToolStripButton btnRedo;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton btnViewGrid;
        private ToolStripButton btnViewLegend;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton btnHelp;
        private ToolStrip toolStripMain;
        private ToolStripButton btnZoomIn;
        private ToolStripButton btnZoomOut;
        private ToolStripButton btnViewAxes;
        private MenuStrip mainMenu;
        private ToolStripMenuItem menuFile;
        private ToolStripMenuItem menuOpen;
        private ToolStripMenuItem menuSave;
        private ToolStripMenuItem menuSaveImage;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem menuPageSetup;
        private ToolStripMenuItem menuPrint;
        private ToolStripMenuItem menuPrintPreview;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem menuRecentFiles;
        private ToolStripMenuItem menuMRU0;
        private ToolStripMenuItem menuMRU1;
        private ToolStripMenuItem menuMRU2;
        private ToolStripMenuItem menuMRU3;
        private ToolStripMenuItem menuMRU4;
        private ToolStripMenuItem menuMRU5;
        private ToolStripMenuItem menuMRU6;
        private ToolStripMenuItem menuMRU7;
        private ToolStripMenuItem menuMRU8;
        private ToolStripMenuItem menuMRU9;
        private ToolStripSeparator menuClearListSeperator;
        private ToolStripMenuItem menuClearList;
        private ToolStripSeparator toolStripMenuItem6;
        private ToolStripMenuItem menuExit;
        private ToolStripMenuItem menuEdit;
        private ToolStripMenuItem menuUndo;
        private ToolStripMenuItem menuRedo;
        private ToolStripMenuItem menuView;
        private ToolStripMenuItem menuZoomIn;
        private ToolStripMenuItem menuZoomOut;
        private ToolStripSeparator toolStripMenuItem5;
        private ToolStripMenuItem menuRefresh;
        private ToolStripMenuItem menuFunctions;
        private ToolStripMenuItem menuHelp;
        private ToolStripSeparator toolStripMenuItem7;
        private ToolStripMenuItem menuHelpHelp;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem menuAbout;
        private ToolStripMenuItem menuViewLegend;
        private ToolStripMenuItem menuViewGrid;
        private ToolStripMenuItem menuViewAxes;
        private ToolStripSeparator toolStripMenuItem10;
        private ToolStripMenuItem menuCopy;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem menuFunctionsClearList;
        private ToolStripMenuItem menuRemove;
        private ToolStripMenuItem menuUncheckAll;
        private ToolStripMenuItem menuExamples;
        private ToolStripMenuItem menuCheckAll;
        private PageSetupDialog pageSetupDialog;
        private PrintDocument printDocument;
        private PrintDialog printDialog;
        private PrintPreviewDialog printPreviewDialog;
        private ToolStripButton btnPrint;
        private ToolStripButton btnOpen;
        private ToolStripButton btnSaveImage;
        private ToolStripMenuItem menuDefaultValues;
        private ToolStripMenuItem menuLanguage;
        private ToolStripMenuItem menuEnglish;
        private ToolStripMenuItem menuFrench;
        private ToolStripMenuItem menuGerman;
        private ToolStripMenuItem menuSpanish;
        private ToolStripMenuItem menuItalian;
        private ToolStripMenuItem menuPortuguese;
        private ToolStripMenuItem menuDutch;
        private ToolStripButton btnViewDerivative;
        private ToolStripMenuItem menuViewDerivative;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem menuMultiplesOfPi;
        private ToolStripButton btnMultiplesOfPi;
        private ToolStripButton btnZoomInX;
        private ToolStripButton btnZoomOutX;
        private ToolStripButton btnZoomInY;
        private ToolStripButton btnZoomOutY;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripSeparator toolStripMenuItem11;
        private ToolStripMenuItem menuZoomInX;
        private ToolStripMenuItem menuZoomOutX;
        private ToolStripMenuItem menuZoomInY;
        private ToolStripMenuItem menuZoomOutY;
        private StatusBarPanel rangePanel;
        private ToolStripMenuItem menuViewLabels;
        private ToolStripButton btnViewLabels;
        private ToolStripSeparator toolStripSeparator8;
        private SaveFileDialog saveFileDialog;
        private ToolStripMenuItem menuDockLeft;
        private ToolStripMenuItem menuDockRight;
        private ToolStripSeparator toolStripMenuItem12;
        private ToolStripButton btnRefresh;
        private ToolStripMenuItem menuRussian;
        private ToolStripMenuItem menuPolish;
        private Panel panel4;
        private PictureBox picPlus;
        private PictureBox pictureBox1;
        private RichTextBox txtExpression;
        private Button btnExp;
        private Button btnMod;
        private Button btnDec0;
        private Button btnMinus;
        private Button btnXXX;
        private Button btnPlus;
        private Button btnTan;
        private Button btnXX;
        private Button btnDec6;
        private Button btnMultiply;
        private Button btnAtan;
        private Button btnCos;
        private Button btnDivision;
        private Button btnAcos;
        private Button btnDec5;
        private Button btnDec7;
        private Button btnAsin;
        private Button btnDec1;
        private Button btnDec8;
        private Button btnPi;
        private Button btnDec4;
        private Button btnDec9;
        private Button btnE;
        private Button btnPoint;
        private Button btnPow;
        private Button btnLog;
        private Button btnSin;
        private Button btnX;
        private Button btnDec2;
        private Button btnLn;
        private Button btnLeftParenthesis;
        private Button btnDec3;
        private Button btnEquals;
        private Button btnRightParenthesis;
        private Button btnSqrt;
        private Button btnClear;
        private Panel panel3;
        private Button btnCancel;
        private CheckBox chkMaintainAspectRatio;
        private Button btnOK;
        /// <summary>
        /// Zoom track. It starts at 100, and UpdateTrackZoom moves it by one step inside its
        /// Minimum and Maximum.
        /// </summary>
        private MyTrackbar trackZoom;
        private Panel panel2;
        public ButtonColor btnFontColor;
        private NumericUpDown penWidth;
        private Label lblFont;
        private Label lblLineWidth;
        private ButtonFont btnFont;
        public ButtonColor btnColor2;
        private CheckBox chkDashes;
        public ButtonColor btnColor4;
        private CheckBox chkAutoAxesColor;
        public ButtonColor btnColor5;
        private Label lblXYAxes;
        public ButtonColor btnColor1;
        public ButtonColor btnColorXYAxes;
        public ButtonColor btnColor7;
        private Label lblGrid;
        public ButtonColor btnColor6;
        public ButtonColor btnViewGridColor;
        public ButtonColor btnColor9;
        public ButtonColor btnColor10;
        public ButtonColor btnColor3;
        private Label lblBackground;
        public ButtonColor btnColor8;
        public ButtonColor btnBackgroundColor;
        private Label lblGraphColors;
        private ButtonReload btnReset;
        private TabControl tabControl1;
        private TabPage tabFormulas;
        private ToolStrip toolStripFunctions;
        private ToolStripButton btnRemove;
        private ToolStripButton btnClearList;
        private ToolStripButton btnCheckAll;
        private ToolStripButton btnUncheckAll;
        private ToolStripButton btnExamples;
        private CheckedListBox listFunctions;
        private TabPage tabProperties;
        private Panel panelLeft;
        private Panel panel1;

        public FormMain()
        {
            // Assigns the same new instance to the base class field and to the static field, which
            // hides it. Both must be set before Init, because Init reads settings through the
            // static field and the base class holds its own reference.
            base.staticVariables = staticVariables = new StaticVariables(ProgramType.GraphingLibrary, Application.StartupPath);
            Init();
        }

        public FormMain(StaticVariables pasVariables)
        {
            // Same set-up as the parameterless constructor. The caller's variables go in the
            // static field, which Init then tests for null.
            base.staticVariables = staticVariables = new StaticVariables(ProgramType.GraphingLibrary, Application.StartupPath);
            staticPasVariables = pasVariables;
            Init();
        }

        /// <summary>
        /// Static shortcut to the settings of the static StaticVariables. It works only after a
        /// constructor has assigned that field, which both constructors do before Init.
        /// </summary>
        public static Settings settings
        {
            get
            {
                return staticVariables.settings;
            }
        }

        /// <summary>
        /// Initialise the main form
        /// </summary>
        public void Init(LanguageType language)
        {
            // use language passed from main page
            Language(language, false);

            SetTimer();
        }

        /// <summary>
        /// Initialise the main form
        /// </summary>
        private void Init()
        {
            try
            {
                // get the language setting
                try
                {
                    // Reads the stored language with 0 as the default and writes it straight back,
                    // so the key holds a value from then on. If either call throws, the developer
                    // error box is shown and start-up carries on.
                    staticVariables.language = settings.GetInt32("Language", 0);

                    settings.SetInt32("Language", staticVariables.language);
                }
                catch (Exception exc)
                {
                    MyMsgBox.ErrorBoxDev(this, exc, staticVariables);
                }

                // load the "welcome" banner if not launched from the "main" page
                if (staticPasVariables == null)
                {
                    // Standalone start: the registration fields are set directly, and the banner
                    // is shown.
                    staticVariables.regName = "";
                    staticVariables.regType = RegistrationType.Free;

                    try
                    {
                        formAbout = new FormAbout(staticVariables);
                        // Hides the banner's buttons and keeps it on top. Update paints it at
                        // once, so it is visible while the slower InitializeComponent and settings
                        // loading run.
                        formAbout.btnOK.Visible = formAbout.btnSystemInfo.Visible = false;
                        formAbout.TopMost = true;
                        formAbout.Show();
                        formAbout.Update();
                    }
                    catch (Exception exc)
                    {
                        MyMsgBox.ErrorBoxDev(this, exc, staticVariables);
                    }
                }
                else
                {
                    // load users code
                    new Registration().GetRegCode(staticPasVariables);

                    // Launched with outside variables: GetRegCode is called on them first, then
                    // their regName and regType are copied.
                    staticVariables.regName = staticPasVariables.regName;
                    staticVariables.regType = staticPasVariables.regType;
                }

                // All control fields are null until this call, so AddTags, the image-scaling calls
                // and everything below must come after it.
                InitializeComponent();

                LayoutHelper.SetImageScaling(mainMenu, ToolStripItemImageScaling.None, true);
                LayoutHelper.SetImageScaling(toolStripMain, ToolStripItemImageScaling.None, true);
                LayoutHelper.SetImageScaling(toolStripFunctions, ToolStripItemImageScaling.None, true);

                // Fills each menu item and button Tag with an EffectType or LanguageItem value and
                // hooks up the tooltip handlers.
                AddTags();

                try
                {
                    // Raised before trackZoom.Value is set to 100 further down. Otherwise
                    // trackZoom_ValueChanged would run Zoom(100, 0), with prevZoom still at its
                    // default of 0.
                    updating = true;
                    expPlotter.MouseMove += new System.Windows.Forms.MouseEventHandler(ExpPlotter_OnMouseMove);
                    expPlotter.MouseWheel += new System.Windows.Forms.MouseEventHandler(ExpPlotter_OnMouseWheel);

                    // OK and Cancel show only when the form was opened with outside variables.
                    btnOK.Visible = btnCancel.Visible = staticPasVariables != null;

                    // load the mru list
                    MostRecentFiles.LoadMruList(ref mostRecentFiles, settings);
                    // Rebuilds the recent-files menu items from the list just loaded.
                    UpdateMRUMenu();

                    // load the previously saved settings
                    LoadSettings();

                    // set the language - override English at start up
                    if (staticPasVariables == null)
                    {
                        // Applies the language after LoadSettings, taking it from the passed-in
                        // variables when they exist and from this program's own variables
                        // otherwise.
                        Language(staticVariables.languageType, true);
                    }
                    else
                    {
                        Language(staticPasVariables.languageType, true);
                    }

                    // initial enabled settings
                    prevZoom = trackZoom.Value = 100;
                    // Sets the track and prevZoom to 100 together so they agree. The updating flag
                    // keeps the plotter from being zoomed by this assignment.
                    UpdateControls();

                    // initial panel texts
                    cursorPanel.Text = "";
                    rangePanel.Text = "";

                    // copy the inital settings to the history arrray
                    history[0] = new History(listFunctions);
                    history[0].startX = expPlotter.StartX;
                    history[0].endX = expPlotter.EndX;
                    history[0].startY = expPlotter.StartY;
                    history[0].endY = expPlotter.EndY;
                    // A copy, so later colour changes do not alter the baseline.
                    history[0].colors = (Color[])colors.Clone();
                    hisIndex = 0;
                    btnUndo.Enabled = false;
                    btnRedo.Enabled = false;
                    // Disables the refresh timer. SetTimer, called later from Application_Idle or
                    // Init(LanguageType), is what starts refreshing.
                    timerRefresh.Enabled = false;
                }
                catch
                {
                }

                if (staticPasVariables == null)
                {
                    // Only the standalone start listens for Idle. The handler finishes start-up
                    // once the window handle exists.
                    Application.Idle += new EventHandler(Application_Idle);
                }

                if (formAbout != null)
                {
                    // Closes and releases the banner once loading is done, and nulls the field so
                    // the Idle handler skips it.
                    formAbout.Close();
                    formAbout.Dispose();
                    formAbout = null;
                }
            }
            catch
            {
            }

            // Runs even after a failure above, because the outer catch swallows the exception, so
            // the updating flag never stays raised.
            updating = false;
        }

        /// <summary>
        /// Sets each Tag in pairs where a menu item and a toolbar button do the same thing, so both
        /// look up the same text. It then routes tooltip show and hide through the three strips.
        /// Any exception is caught and ignored.
        /// </summary>
        void AddTags()
        {
            try
            {
                // File
                menuFile.Tag = EffectType.FormatFile;
                menuOpen.Tag = EffectType.FormatOpenEllipsis;
                menuSave.Tag = EffectType.FormatSave;
                menuSaveImage.Tag = EffectType.FormatSaveAsImage;
                menuPageSetup.Tag = EffectType.FormatPageSetupAscii;
                menuPrint.Tag = EffectType.FormatPrint;
                menuPrintPreview.Tag = EffectType.FormatPrintPreview;
                menuRecentFiles.Tag = EffectType.FormatRecentFiles;
                menuClearList.Tag = EffectType.FormatClearList;
                menuExit.Tag = EffectType.FormatExit;

                btnOpen.Tag = EffectType.FormatOpenEllipsis;
                btnSave.Tag = EffectType.FormatSave;
                btnSaveImage.Tag = EffectType.FormatSaveAsImage;
                btnPrint.Tag = EffectType.FormatPrint;

                // Edit
                menuEdit.Tag = EffectType.TransformEdit;
                menuUndo.Tag = EffectType.TransformUndo;
                menuRedo.Tag = EffectType.TransformRedo;
                menuCopy.Tag = EffectType.TransformCopy;
                // Refresh uses a LanguageItem value instead of an EffectType value, as do the two
                // dock items below.
                menuRefresh.Tag = btnRefresh.Tag = LanguageItem.ResourceStatus;

                btnCopy.Tag = EffectType.TransformCopy;
                btnUndo.Tag = EffectType.TransformUndo;
                btnRedo.Tag = EffectType.TransformRedo;

                // View
                menuView.Tag = EffectType.ViewView;
                menuDockLeft.Tag = LanguageItem.ToolbarPosition;
                menuDockRight.Tag = LanguageItem.ToolbarDockRight;
                menuViewGrid.Tag = btnViewGrid.Tag = EffectType.ViewGrid;
                menuViewAxes.Tag = btnViewAxes.Tag = EffectType.ViewAxes;
                menuMultiplesOfPi.Tag = btnMultiplesOfPi.Tag = EffectType.ViewMultiplesOfPi;
                menuViewLegend.Tag = btnViewLegend.Tag = EffectType.ViewLegend;
                menuViewDerivative.Tag = btnViewDerivative.Tag = EffectType.ViewDerivative;
                menuDefaultValues.Tag = EffectType.ViewDefaultValues;
                menuZoomIn.Tag = btnZoomIn.Tag = EffectType.ImageZoomIn;
                menuZoomOut.Tag = btnZoomOut.Tag = EffectType.ImageZoomOut;
                menuZoomInX.Tag = btnZoomInX.Tag = EffectType.ViewZoomInX;
                menuZoomOutX.Tag = btnZoomOutX.Tag = EffectType.ViewZoomOutX;
                menuZoomInY.Tag = btnZoomInY.Tag = EffectType.ViewZoomInY;
                menuZoomOutY.Tag = btnZoomOutY.Tag = EffectType.ViewZoomOutY;

                // Functions
                menuFunctions.Tag = EffectType.FunctionsFunctions;
                menuFunctionsClearList.Tag = btnClearList.Tag = EffectType.FunctionsClearList;
                menuRemove.Tag = btnRemove.Tag = EffectType.FunctionsRemove;
                menuCheckAll.Tag = btnCheckAll.Tag = EffectType.FunctionsCheckAll;
                menuUncheckAll.Tag = btnUncheckAll.Tag = EffectType.FunctionsUncheckAll;
                menuExamples.Tag = btnExamples.Tag = EffectType.FunctionsExamples;

                // Help
                menuHelp.Tag = EffectType.HelpHelp;
                menuHelpHelp.Tag = EffectType.HelpHelp;
                menuLanguage.Tag = EffectType.HelpChooseLanguage;
                menuEnglish.Tag = EffectType.HelpEnglish;
                menuGerman.Tag = EffectType.HelpGerman;
                menuFrench.Tag = EffectType.HelpFrench;
                menuSpanish.Tag = EffectType.HelpSpanish;
                menuItalian.Tag = EffectType.HelpItalian;
                menuPortuguese.Tag = EffectType.HelpPortuguese;
                menuDutch.Tag = EffectType.HelpDutch;
                menuAbout.Tag = EffectType.HelpAbout;
                btnHelp.Tag = EffectType.HelpHelp;

                // Registers ShowToolTip and HideToolTip for the items of each strip, which read
                // the Tag values set above.
                LayoutHelper.SetToolTip(
                    mainMenu,
                    new Action<object, EventArgs>(ShowToolTip),
                    new Action<object, EventArgs>(HideToolTip));

                LayoutHelper.SetToolTip(
                    toolStripMain,
                    new Action<object, EventArgs>(ShowToolTip),
                    new Action<object, EventArgs>(HideToolTip));

                LayoutHelper.SetToolTip(
                    toolStripFunctions,
                    new Action<object, EventArgs>(ShowToolTip),
                    new Action<object, EventArgs>(HideToolTip));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs on each idle pass until the window handle exists. It then closes any banner still
        /// open, stops listening for Idle and starts the timer, so this work happens exactly once.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            try
            {
                if (IsHandleCreated)
                {
                    if (formAbout != null)
                    {
                        formAbout.Close();
                        formAbout.Dispose();
                        formAbout = null;
                    }

                    // Removing with a new delegate works because delegates with the same target
                    // and method compare equal.
                    Application.Idle -= new EventHandler(Application_Idle);

                    SetTimer();
                }
            }
            catch (Exception exc)
            {
                MyMsgBox.ErrorBox(this, exc, staticVariables);
            }
        }

        /// <summary>
        /// A positive wheel delta zooms in on both axes and a negative one zooms out. A delta of 0
        /// does nothing. The track then moves one step in the same direction.
        /// </summary>
        private void ExpPlotter_OnMouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta > 0)
            {
                expPlotter.ZoomIn(true, true);
                UpdateTrackZoom(true);
            }
            else if (e.Delta < 0)
            {
                expPlotter.ZoomOut(true, true);
                UpdateTrackZoom(false);
            }
        }

        /// <summary>
        /// Converts the pixel under the cursor to graph coordinates and shows them rounded to three
        /// places. For example, 1.23456 shows as 1.235, written in the current culture's number
        /// format.
        /// </summary>
        private void ExpPlotter_OnMouseMove(object sender, MouseEventArgs e)
        {
            // show the current x and y values at the current pixel
            PointF pt = expPlotter.CurrentPoint(e.X, e.Y);

            cursorPanel.Text = LP.Text(staticVariables.language, LanguageItem.ProgramCursor) + ": " + Math.Round(pt.X, 3).ToString() + ", " + Math.Round(pt.Y, 3).ToString();
        }

        /// <summary>
        /// Reset scale
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            // Restores the plotter's scale, then returns the track and prevZoom to 100 so the next
            // track move is measured from the reset scale.
            expPlotter.Reset();
            prevZoom = trackZoom.Value = 100;
        }

        /// <summary>
        /// View grid
        /// </summary>
        private void menuViewGrid_Click(object sender, System.EventArgs e)
        {
            // Each view item has a menu handler and a toolbar handler. Each handler takes the
            // checked state of the control that was clicked, copies it to its twin and to the
            // plotter property, then repaints the plotter.
            expPlotter.Grid = btnViewGrid.Checked = menuViewGrid.Checked;
            expPlotter.Invalidate();
        }

        private void btnViewGrid_Click(object sender, EventArgs e)
        {
            // Toolbar side of the grid pair: here the button's state is the source.
            expPlotter.Grid = menuViewGrid.Checked = btnViewGrid.Checked;
            expPlotter.Invalidate();
        }

        /// <summary>
        /// View axes
        /// </summary>
        private void menuViewAxes_Click(object sender, System.EventArgs e)
        {
            // Axes pair: the same mirroring as the grid pair.
            expPlotter.Axes = btnViewAxes.Checked = menuViewAxes.Checked;
            expPlotter.Invalidate();
        }

        private void btnViewAxes_Click(object sender, EventArgs e)
        {
            expPlotter.Axes = menuViewAxes.Checked = btnViewAxes.Checked;
            expPlotter.Invalidate();
        }

        private void menuMultiplesOfPi_Click(object sender, System.EventArgs e)
        {
            // Multiples-of-pi pair: the same mirroring, written to MultiplesOfPi.
            expPlotter.MultiplesOfPi = btnMultiplesOfPi.Checked = menuMultiplesOfPi.Checked;
            expPlotter.Invalidate();
        }

        private void btnMultiplesOfPi_Click(object sender, EventArgs e)
        {
            expPlotter.MultiplesOfPi = menuMultiplesOfPi.Checked = btnMultiplesOfPi.Checked;
            expPlotter.Invalidate();
        }

        /// <summary>
        /// Labels
        /// </summary>
        private void menuViewLabels_Click(object sender, EventArgs e)
        {
            // Labels pair: the same mirroring, written to Labels.
            expPlotter.Labels = btnViewLabels.Checked = menuViewLabels.Checked;
            expPlotter.Invalidate();
        }

        private void btnViewLabels_Click(object sender, EventArgs e)
        {
            expPlotter.Labels = menuViewLabels.Checked = btnViewLabels.Checked;
            expPlotter.Invalidate();
        }

        /// <summary>
        /// View legend
        /// </summary>
        private void menuViewLegend_Click(object sender, System.EventArgs e)
        {
            // Legend pair: the same mirroring, written to Legend.
            expPlotter.Legend = btnViewLegend.Checked = menuViewLegend.Checked;
            expPlotter.Invalidate();
        }

        private void btnViewLegend_Click(object sender, EventArgs e)
        {
            expPlotter.Legend = menuViewLegend.Checked = btnViewLegend.Checked;
            expPlotter.Invalidate();
        }

        /// <summary>
        /// View derivative
        /// </summary>
        private void menuViewDerivative_Click(object sender, System.EventArgs e)
        {
            // Derivative pair: the same mirroring, written to Derivative.
            expPlotter.Derivative = btnViewDerivative.Checked = menuViewDerivative.Checked;
            expPlotter.Invalidate();
        }

        private void btnViewDerivative_Click(object sender, EventArgs e)
        {
            expPlotter.Derivative = menuViewDerivative.Checked = btnViewDerivative.Checked;
            expPlotter.Invalidate();
        }

        /// <summary>
        /// Zoom in
        /// </summary>
        private void menuZoomIn_Click(object sender, EventArgs e)
        {
            // The menu and toolbar zoom handlers call ZoomIn or ZoomOut with two flags. The
            // whole-graph versions pass true for both flags, while the X and Y versions pass only
            // the first or only the second. Every version then moves the track one step, however
            // many axes changed.
            expPlotter.ZoomIn(true, true);
            UpdateTrackZoom(true);
        }

        /// <summary>
        /// Zoom out
        /// </summary>
        private void menuZoomOut_Click(object sender, EventArgs e)
        {
            expPlotter.ZoomOut(true, true);
            UpdateTrackZoom(false);
        }

        /// <summary>
        /// Zoom in x
        /// </summary>
        private void menuZoomInX_Click(object sender, EventArgs e)
        {
            // Single-axis form: only the first flag is set.
            expPlotter.ZoomIn(true, false);
            UpdateTrackZoom(true);
        }

        /// <summary>
        /// Zoom out x
        /// </summary>
        private void menuZoomOutX_Click(object sender, EventArgs e)
        {
            expPlotter.ZoomOut(true, false);
            UpdateTrackZoom(false);
        }

        /// <summary>
        /// Zoom in y
        /// </summary>
        private void menuZoomInY_Click(object sender, EventArgs e)
        {
            // Single-axis form: only the second flag is set.
            expPlotter.ZoomIn(false, true);
            UpdateTrackZoom(true);
        }

        /// <summary>
        /// Zoom out y
        /// </summary>
        private void menuZoomOutY_Click(object sender, EventArgs e)
        {
            expPlotter.ZoomOut(false, true);
            UpdateTrackZoom(false);
        }

        private void btnZoomIn_Click(object sender, EventArgs e)
        {
            // Toolbar twin of the menu zoom in: the same flags and the same track step.
            expPlotter.ZoomIn(true, true);
            UpdateTrackZoom(true);
        }

        private void btnZoomOut_Click(object sender, EventArgs e)
        {
            expPlotter.ZoomOut(true, true);
            UpdateTrackZoom(false);
        }

        private void btnZoomInX_Click(object sender, EventArgs e)
        {
            expPlotter.ZoomIn(true, false);
            UpdateTrackZoom(true);
        }

        private void btnZoomOutX_Click(object sender, EventArgs e)
        {
            expPlotter.ZoomOut(true, false);
            UpdateTrackZoom(false);
        }

        private void btnZoomInY_Click(object sender, EventArgs e)
        {
            expPlotter.ZoomIn(false, true);
            UpdateTrackZoom(true);
        }

        private void btnZoomOutY_Click(object sender, EventArgs e)
        {
            expPlotter.ZoomOut(false, true);
            UpdateTrackZoom(false);
        }

        /// <summary>
        /// Copy
        /// </summary>
        private void btnCopy_Click(object sender, EventArgs e)
        {
            // Both copy handlers call SaveImage with true, and both save-image handlers call it
            // with false, so one method serves the clipboard and the file.
            SaveImage(true);
        }

        private void menuCopy_Click(object sender, EventArgs e)
        {
            SaveImage(true);
        }

        /// <summary>
        /// Open
        /// </summary>
        private void menuOpen_Click(object sender, System.EventArgs e)
        {
            // Menu and toolbar both go through Open.
            Open();
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            Open();
        }

        /// <summary>
        /// Save
        /// </summary>
        private void menuSave_Click(object sender, EventArgs e)
        {
            // Menu and toolbar both go through Save.
            Save();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            Save();
        }

        /// <summary>
        /// Save image
        /// </summary>
        private void btnSaveImage_Click(object sender, EventArgs e)
        {
            SaveImage(false);
        }

        private void menuSaveImage_Click(object sender, EventArgs e)
        {
            SaveImage(false);
        }

        /// <summary>
        /// Scale graph by changing zoom value
        /// </summary>
        private void trackZoom_ValueChanged(object sender, System.EventArgs e)
        {
            // Skips the call when the value was set by code that has already zoomed the plotter,
            // such as UpdateTrackZoom or Init.
            if (updating) return;

            updating = true;

            try
            {
                // Scales from the old value to the new one. For example, moving the track from 100
                // to 120 calls Zoom(120, 100) and then stores 120 as prevZoom. If Zoom throws,
                // prevZoom keeps its old value.
                expPlotter.Zoom(trackZoom.Value, prevZoom);
                prevZoom = trackZoom.Value;
            }
            catch (Exception exc)
            {
                MyMsgBox.ErrorBox(this, exc, staticVariables);
            }

            // Cleared after the catch, so a failed zoom does not leave the guard raised.
            updating = false;
        }

        /// <summary>
        /// Update the zoom track
        /// </summary>
        private void UpdateTrackZoom(bool zoomIn)
        {
            // Raised so that the Value changes below do not reach trackZoom_ValueChanged, because
            // the plotter has already been zoomed by the caller.
            updating = true;

            try
            {
                // Moves one step only while inside the track's limits. For example, at Maximum a
                // further zoom in leaves the track where it is, even though the plotter itself
                // zoomed.
                if (zoomIn && trackZoom.Value < trackZoom.Maximum)
                {
                    trackZoom.Value = trackZoom.Value + 1;
                }
                else if (!zoomIn && trackZoom.Value > trackZoom.Minimum)
                {
                    trackZoom.Value = trackZoom.Value - 1;
                }

                // Keeps prevZoom equal to the track. For example, after 100 becomes 101, a later
                // drag to 110 calls Zoom(110, 101).
                prevZoom = trackZoom.Value;
            }
            catch (Exception exc)
            {
                MyMsgBox.ErrorBox(this, exc, staticVariables);
            }

            updating = false;
        }
    }
}
