/*
 * Drives the graphing window through its own controls, reached by reflection on private fields,
 * and checks the function list, the plotter range, the undo history, the clipboard, recent files,
 * saved settings, the language and printing. Each test gets a shown form with a cleared list, and
 * the static constructor points settings storage at a temp folder before any form exists. Click
 * raises a control's click, Pump lets timers and idle handlers run, and AnswerDialog closes the
 * modal dialogs that a click would otherwise block on.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GraphingLibrary;
using Xunit;

/// <summary>
/// The graphing window's jobs, driven through its controls. The form keeps its settings between runs,
/// so each test starts from a cleared list.
/// </summary>
public class FormMainTests : IDisposable
{
    private readonly FormMain form;

    /// <summary>
    /// A static constructor runs before the first instance is made, so the variable is set before
    /// any FormMain loads its settings.
    /// </summary>
    static FormMainTests()
    {
        // The user's own graphing settings stay untouched: Mono keeps application data under XDG_CONFIG_HOME.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "graphing-tests"));
    }

    public FormMainTests()
    {
        form = new FormMain();
        form.Show();
        // Pumping before the click lets the shown form handle its queued messages and timer ticks,
        // and pumping after it lets the cleared list be drawn.
        Pump();
        Click("btnClearList");
        Pump();
    }

    public void Dispose()
    {
        form.Close();
        form.Dispose();
    }

    /// <summary>
    /// A misspelt name makes GetField return null and the call throw, and a field of another type
    /// fails the cast.
    /// </summary>
    private T Get<T>(string field) => (T)typeof(FormMain).GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

    private void Click(string field)
    {
        // Tool strip items have PerformClick, while other controls get their protected OnClick
        // invoked, which raises Click as a real click would.
        object control = Get<object>(field);
        if (control is ToolStripItem item) item.PerformClick();
        else typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
    }

    private CheckedListBox List => Get<CheckedListBox>("listFunctions");

    private ExpressionPlotter Plotter => Get<ExpressionPlotter>("expPlotter");

    /// <summary>
    /// Runs the message loop long enough for the refresh timer to redraw, with the idle event that
    /// Application.Run would raise.
    /// </summary>
    private static void Pump()
    {
        // Elapsed time bounds the loop rather than a message count, so timer ticks due within 400
        // ms are handled; DoEvents raises no Idle event by itself.
        Stopwatch watch = Stopwatch.StartNew();
        while (watch.ElapsedMilliseconds < 400) Application.DoEvents();
        Application.RaiseIdle(EventArgs.Empty);
    }

    /// <summary>
    /// Closes the next dialog that opens with the given result and returns the texts of its controls.
    /// </summary>
    private static Func<string> AnswerDialog(DialogResult result)
    {
        string texts = null;
        // This timer ticks on the UI thread, and keeps ticking inside the modal dialog's own
        // message loop, so it can close the dialog while the click that opened it still waits.
        Timer timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
            if (dialog == null) return;
            timer.Stop();
            // A dialog titled Size holding OK and Cancel gives Size|OK|Cancel, and only top-level
            // controls count. Setting DialogResult closes the modal form; until then the returned
            // function gives null.
            texts = dialog.Text + "|" + string.Join("|", dialog.Controls.Cast<Control>().Select(c => c.Text));
            dialog.DialogResult = result;
        };
        timer.Start();
        return () => texts;
    }

    private void Type(string text)
    {
        Get<RichTextBox>("txtExpression").Text = text;
        Click("btnEquals");
        Pump();
    }

    [Fact]
    public void TypedExpressionIsAddedToTheListAndPlotted()
    {
        Bitmap empty = new Bitmap(100, 100), plotted = new Bitmap(100, 100);
        Plotter.Apply(empty);
        Type("x^2");
        Plotter.Apply(plotted);

        Assert.Equal(new[] { "x^2" }, List.Items.Cast<string>());
        Assert.True(List.GetItemChecked(0));
        Assert.Contains(Enumerable.Range(0, 100), y => empty.GetPixel(50, y) != plotted.GetPixel(50, y));
    }

    [Fact]
    public void KeypadBuildsTheExpressionWithImpliedMultiplication()
    {
        // No key types the * between 2 and x, yet the list entry must contain it.
        foreach (string key in new[] { "btnClear", "btnDec2", "btnX", "btnXX", "btnPlus", "btnSin", "btnX" }) Click(key);
        Click("btnEquals");

        Assert.Equal("2*x^2+sin(x)", List.Items[0]);
    }

    [Fact]
    public void InvalidExpressionIsRefusedWithItsMessage()
    {
        // The answer is set up before typing, because the equals click opens a modal message that
        // blocks until it is answered.
        Func<string> message = AnswerDialog(DialogResult.No);
        Type("2*foo(x)");

        Assert.NotNull(message());
        Assert.Empty(List.Items);
        Assert.Equal("2*foo(x)", Get<RichTextBox>("txtExpression").Text);
    }

    [Fact]
    public void ExamplesCheckUncheckRemoveAndClear()
    {
        Click("menuExamples");
        Assert.Equal(45, List.Items.Count);
        Assert.Single(List.CheckedItems);
        Click("menuCheckAll");
        Assert.Equal(45, List.CheckedItems.Count);
        Click("btnUncheckAll");
        Assert.Empty(List.CheckedItems);
        List.SelectedIndex = 0;
        Click("menuRemove");
        Assert.Equal("e", List.Items[0]);
        Click("menuFunctionsClearList");
        Assert.Empty(List.Items);
    }

    [Fact]
    public void UndoRestoresWhatEachStepChangedAndRedoReappliesIt()
    {
        Type("x");
        Click("btnZoomIn");
        Type("x^3");
        // Steps revert in order: the button removes x^3, then the menu undoes the zoom so EndX is
        // back at 10, and redo reapplies both the same way.
        Click("btnUndo");
        Assert.Equal(new[] { "x" }, List.Items.Cast<string>());
        Click("menuUndo");
        Assert.Equal(10, Plotter.EndX);
        Click("menuRedo");
        Assert.True(Plotter.EndX < 10);
        Click("btnRedo");
        Assert.Equal(new[] { "x", "x^3" }, List.Items.Cast<string>());
        // The menu's Redo stays enabled at the newest step, where it must do nothing.
        Click("menuRedo");
        Click("btnUndo");
        Assert.Equal(new[] { "x" }, List.Items.Cast<string>());
    }

    [Fact]
    public void CopyPutsTheImageOnTheClipboardAndACancelledSizeCopiesNothing()
    {
        Type("x");
        // OK to the size dialog copies the image, while Cancel must leave the text put on the
        // clipboard in between.
        Func<string> size = AnswerDialog(DialogResult.OK);
        Click("menuCopy");
        Assert.NotNull(size());
        Assert.True(Clipboard.ContainsImage());
        Clipboard.SetText("kept");
        size = AnswerDialog(DialogResult.Cancel);
        Click("btnCopy");
        Assert.NotNull(size());
        Assert.Equal("kept", Clipboard.GetText());
    }

    [Fact]
    public void OpenedFileIsOfferedAmongTheRecentFiles()
    {
        string path = Path.Combine(Path.GetTempPath(), "graphing-test.txt");
        File.WriteAllText(path, "x^4\nignored\n");
        // The private overload is picked by its string and bool parameters; of the file's two
        // lines, only x^4 reaches the list.
        typeof(FormMain).GetMethod("Open", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(string), typeof(bool) }, null)
            .Invoke(form, new object[] { path, true });
        Assert.Equal(new[] { "x^4" }, List.Items.Cast<string>());

        Click("btnClearList");
        // The first recent-file item is titled with the full path, and clicking it reloads the
        // file into the cleared list.
        ToolStripMenuItem recent = Get<ToolStripMenuItem>("menuMRU0");
        Assert.Equal(path, recent.Text);
        recent.PerformClick();
        Assert.Equal(new[] { "x^4" }, List.Items.Cast<string>());
    }

    [Fact]
    public void ZoomButtonsTrackBarAndResetChangeTheRange()
    {
        Click("btnZoomIn");
        Assert.True(Plotter.EndX < 10);
        // One zoom-in step moves the trackbar from its reset value of 100 to 101.
        Assert.Equal(101, Get<RenleZa.MyTrackbar>("trackZoom").Value);
        Assert.StartsWith("X:  [" + Math.Round(Plotter.StartX, 2), Get<StatusBarPanel>("rangePanel").Text);

        float endY = Plotter.EndY;
        Click("menuZoomOutY");
        Assert.True(Plotter.EndY > endY);
        Click("btnUndo");
        Assert.Equal(endY, Plotter.EndY);

        MethodInfo wheel = typeof(Control).GetMethod("OnMouseWheel", BindingFlags.NonPublic | BindingFlags.Instance);
        wheel.Invoke(Plotter, new object[] { new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120) });
        Assert.Equal(99, Get<RenleZa.MyTrackbar>("trackZoom").Value);
        float width = Plotter.EndX - Plotter.StartX;
        // Pressing the trackbar's private minus picture widens the X range by a factor of 1.2,
        // checked to three decimals.
        object minus = typeof(RenleZa.MyTrackbar).GetField("picMin", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<RenleZa.MyTrackbar>("trackZoom"));
        typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(minus, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
        Assert.Equal(width * 1.2, Plotter.EndX - Plotter.StartX, 3);

        Click("btnReset");
        Assert.Equal(10, Plotter.EndX);
        Assert.Equal(100, Get<RenleZa.MyTrackbar>("trackZoom").Value);
    }

    [Fact]
    public void ViewToggleKeepsMenuButtonAndPlotterInStep()
    {
        bool grid = Plotter.Grid;
        Click("btnViewGrid");
        Assert.Equal(!grid, Plotter.Grid);
        Assert.Equal(!grid, Get<ToolStripMenuItem>("menuViewGrid").Checked);
        Click("menuViewGrid");
        Assert.Equal(grid, Get<ToolStripButton>("btnViewGrid").Checked);
    }

    [Fact]
    public void DefaultValuesAndDockingAreApplied()
    {
        Get<NumericUpDown>("penWidth").Value = 7;
        Click("menuDockRight");
        // Default values reset the pen width and colour but leave the docking chosen before them.
        Click("menuDefaultValues");
        Pump();

        Assert.Equal(2, Plotter.PenWidth);
        Assert.Equal(Color.Blue.ToArgb(), Get<Control>("btnColor1").BackColor.ToArgb());
        Assert.Equal(DockStyle.Right, Get<Panel>("panelLeft").Dock);
        // Settings persist between runs, so the dock goes back to the left for later tests.
        Click("menuDockLeft");
    }

    [Fact]
    public void SettingsAreKeptBetweenRuns()
    {
        Type("x^5");
        Get<NumericUpDown>("penWidth").Value = 4;
        form.Close();

        using (FormMain second = new FormMain())
        {
            FieldInfo list = typeof(FormMain).GetField("listFunctions", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal(new[] { "x^5" }, ((CheckedListBox)list.GetValue(second)).Items.Cast<string>());
            Assert.Equal(4, ((NumericUpDown)typeof(FormMain).GetField("penWidth", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(second)).Value);
        }
    }

    [Fact]
    public void LanguageSwitchChangesTheMenuTexts()
    {
        Click("menuGerman");
        Assert.Equal("Datei", Get<ToolStripMenuItem>("menuFile").Text);
        Assert.True(Get<ToolStripMenuItem>("menuGerman").Checked);
        Click("menuEnglish");
        Assert.Equal("File", Get<ToolStripMenuItem>("menuFile").Text);
    }

    [Fact]
    public void PrintedPageShowsTheGraph()
    {
        // No printer need be installed: the page event is raised on a bitmap, as a print controller would.
        Bitmap Print()
        {
            // 850 by 1100 px is a letter page at 100 dpi, and the margin rectangle leaves 100 px,
            // one inch, on each side.
            Bitmap page = new Bitmap(850, 1100);
            using (Graphics g = Graphics.FromImage(page))
            {
                typeof(PrintDocument).GetMethod("OnPrintPage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Get<PrintDocument>("printDocument"),
                    new object[] { new PrintPageEventArgs(g, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), null) });
            }
            return page;
        }
        Bitmap empty = Print();
        Type("sin(x)");
        Bitmap plotted = Print();

        // Range(100, 900) covers rows 100 to 999, the full height of the margin rectangle, at
        // column 300 inside it; (50, 50) lies in the margin and must not change.
        Assert.Contains(Enumerable.Range(100, 900), y => empty.GetPixel(300, y) != plotted.GetPixel(300, y));
        Assert.Equal(empty.GetPixel(50, 50), plotted.GetPixel(50, 50));
    }

    [Fact]
    public void HostReadsTheGraphAsAFilter()
    {
        Type("x");
        using (Bitmap src = new Bitmap(64, 48))
        using (Bitmap graph = form.Filter.Apply(src))
        {
            Assert.Equal(src.Size, graph.Size);
            // y = x runs through the centre
            Assert.NotEqual(Color.White.ToArgb(), graph.GetPixel(32, 24).ToArgb());
        }
    }

    [Fact]
    public void AboutBoxShowsTheUnregisteredState()
    {
        Func<string> about = AnswerDialog(DialogResult.OK);
        Click("menuAbout");
        Assert.Contains("Unregistered", about());
    }
}
