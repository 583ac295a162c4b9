/*
 * Drives RenleZa dialogs and controls under xUnit with no real user. Each test builds a form with
 * a fresh StaticVariables, changes its controls the way a user would, and checks the filter,
 * palette, file or list that the change should reach. Find locates controls by name, and Raise
 * fires their protected input handlers, so no mouse or keyboard is needed. Some tests call Show or
 * ShowDialog so that load code and the message loop run. Tests that write files use folders under
 * the temp path and clear or restore them themselves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AdobeColorPicker;
using RenleZa;
using RenleZa.Controls;
using Xunit;

public class DialogTests
{
    /// <summary>
    /// Each call builds its own Settings, but all of them read the same PA settings file, so a
    /// value saved by one test is seen by later ones.
    /// </summary>
    static StaticVariables Sv() { return new StaticVariables(ProgramType.PA, Path.GetTempPath()); }

    static void Raise(Control control, string method, EventArgs e)
    {
        // Reflection calls the protected handler, such as OnMouseDown or OnClick, as if the event
        // had arrived. A misspelt name makes GetMethod return null, and the call then throws a
        // NullReferenceException.
        typeof(Control).GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] { e });
    }

    /// <summary>
    /// Searches all nested controls and takes the first match; if none is found, the [0] index
    /// throws and the test fails.
    /// </summary>
    static T Find<T>(Control parent, string name) where T : Control { return (T)parent.Controls.Find(name, true)[0]; }

    [Fact]
    public void ColorPickerTakesATypedHexCode()
    {
        using (ColorPickerForm form = new ColorPickerForm(Color.Black, null))
        {
            // FF8000 is R 255, G 128, B 0, so the second NumericUpDown should read 128, the middle
            // byte.
            form.Controls.OfType<TextBox>().Single().Text = "FF8000";
            Assert.Equal(Color.FromArgb(255, 128, 0).ToArgb(), form.PrimaryColor.ToArgb());
            Assert.Equal(128m, form.Controls.OfType<NumericUpDown>().ElementAt(1).Value);
        }
    }

    /// <summary>A slider step reaches the filter and the history; Undo in the preview brings the old value back.</summary>
    [Fact]
    public void PreviewFormSliderChangesTheFilterAndUndoRestoresIt()
    {
        Pixelate pixelate = new Pixelate();
        pixelate.Init();
        using (Bitmap bm = new Bitmap(64, 48))
        using (PreviewForm1 form = new PreviewForm1(Sv(), null, null))
        {
            form.Image = bm;
            form.Filter = pixelate;
            form.Show();
            MyTrackbar slider = Find<MyTrackbar>(form, "trackBar1");
            // One left press on the plus picture steps the slider once: Int1 goes from 8 to 9, and
            // the history holds two entries, the start state and the step.
            Raise(Find<PictureBox>(slider, "picPlus"), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Assert.Equal(9, form.Filter.GetFilterInfo().Int1);
            Assert.Equal(2, pixelate.info.history.Count);
            // Undo must restore both the filter value and the slider position, so both are
            // checked.
            Find<ToolStrip>(form, "toolStripMain").Items["btnUndo"].PerformClick();
            Assert.Equal(8, pixelate.info.Int1);
            Assert.Equal(8, slider.Value);
        }
    }

    [Fact]
    public void NewImageFormConvertsASizeTypedInInchesToPixels()
    {
        using (NewImageForm form = new NewImageForm(Sv(), null))
        {
            form.Init();
            // Index 1 of the unit list is taken as inches. 2 by 1.5 must give 360 by 270 pixels,
            // which is 180 pixels per inch.
            Find<ComboBox>(form, "cmbUnit").SelectedIndex = 1;
            Find<TextBox>(form, "widthBox").Text = "2";
            Find<TextBox>(form, "heightBox").Text = "1.5";
            Assert.Equal(360, form.ImageWidth);
            Assert.Equal(270, form.ImageHeight);
        }
    }

    [Fact]
    public void RandomImagesFormWritesTheChosenNumberOfFiles()
    {
        string folder = Path.Combine(Path.GetTempPath(), "RandomImagesTest");
        // Starting from an empty folder means the file count measures only this run.
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        Directory.CreateDirectory(folder);
        Pixelate pixelate = new Pixelate();
        pixelate.Init();
        using (Bitmap bm = new Bitmap(200, 150))
        using (RandomImagesForm form = new RandomImagesForm(Sv()))
        {
            form.Init(bm, pixelate);
            form.OutputFolder = folder;
            // Index 0 of the count list is expected to produce 10 files.
            Find<ComboBox>(form, "cmbCount").SelectedIndex = 0;
            form.Show();
            Button start = Find<Button>(form, "btnStart");
            start.PerformClick();
            // Start stays disabled while the images are made. The loop pumps messages for up to
            // 2000 rounds of 5 ms and stops as soon as Start is enabled again.
            for (int i = 0; i < 2000 && !start.Enabled; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(5); }
            form.Close();
        }
        // The later red check leaves room for JPEG loss: half-transparent red over black gives
        // about R 128 and G 0, well past the 40 margin.
        Assert.Equal(10, Directory.GetFiles(folder, "*.jpg").Length);
        // The program is unregistered, so the files carry the red watermark over the black image.
        using (Bitmap saved = new Bitmap(Directory.GetFiles(folder, "*.jpg")[0]))
            Assert.Contains(Enumerable.Range(0, saved.Width * saved.Height).Select(i => saved.GetPixel(i % saved.Width, i / saved.Width)), c => c.R > c.G + 40);
    }

    [Fact]
    public void ClipArtOrganiserMovesAFontUpInTheUserCopy()
    {
        string startup = Path.Combine(Path.GetTempPath(), "ClipArtTest");
        Directory.CreateDirectory(Path.Combine(startup, "Resources"));
        string shipped = "<Fonts><Font><FontFamily>A</FontFamily></Font><Font><FontFamily>B</FontFamily></Font></Fonts>";
        // The shipped list holds fonts A then B, and Restore resets the user's list from it, so
        // the test starts from A, B.
        File.WriteAllText(Path.Combine(startup, "Resources", "Clipart.xml"), shipped);
        StaticVariables sv = new StaticVariables(ProgramType.PA, startup);
        new ClipArtIO(sv).Restore();
        using (FormOrganizeClipArt form = new FormOrganizeClipArt(sv, null))
        {
            form.Init();
            ListBox list = form.Controls.OfType<ListBox>().Single();
            list.SelectedIndex = 1;
            // Moving the second entry up swaps it with the first and marks the form for reload.
            Raise(form.Controls.OfType<ButtonMoveUp>().Single(), "OnClick", EventArgs.Empty);
            Assert.Equal(new[] { "B", "A" }, list.Items.Cast<string>());
            Assert.True(form.Reload);
        }
        // A fresh ClipArtIO rereads storage: the user's list now starts with B, while the shipped
        // file keeps its exact text.
        Assert.Equal("B", new ClipArtIO(sv).GetFonts()[0]["FontFamily"].InnerText);
        Assert.Equal(shipped, File.ReadAllText(Path.Combine(startup, "Resources", "Clipart.xml")));
        // Restoring again lets a later run start from the shipped order.
        new ClipArtIO(sv).Restore();

        // RenleZa's own shipped list: an added font goes to the user's copy, and Restore empties the list again.
        string own = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Clipart.xml");
        // This is the shipped file's text before the save, which the save must leave unchanged.
        string empty = File.ReadAllText(own);
        sv = new StaticVariables(ProgramType.PA, AppDomain.CurrentDomain.BaseDirectory);
        // Saving one red font must succeed; the organiser should then list exactly that entry, and
        // its Restore button should clear it.
        Assert.True(new ClipArtIO(sv).Save(new Font(FontFamily.GenericSansSerif, 12), Color.Red, null, null));
        Assert.Equal(empty, File.ReadAllText(own));
        using (FormOrganizeClipArt form = new FormOrganizeClipArt(sv, null))
        {
            form.Init();
            Assert.Single(form.Controls.OfType<ListBox>().Single().Items);
            Raise(form.Controls.OfType<Button>().Single(b => b.Text == "Restore"), "OnClick", EventArgs.Empty);
            Assert.Empty(form.Controls.OfType<ListBox>().Single().Items);
        }
    }

    [Fact]
    public void OutlineFormCountStepAddsAnOutlineAndAColourCell()
    {
        Shape shape = new Shape();
        // One press on the outline-count plus must raise both OutlineCount and the colour picker's
        // W by exactly one.
        int count = shape.OutlineCount;
        using (Bitmap bm = new Bitmap(64, 48))
        using (OutlineForm form = new OutlineForm(Sv(), null))
        {
            form.Image = bm;
            form.ShapeFilter = shape;
            Raise(Find<PictureBox>(Find<MyTrackbar>(form, "trackOutlineCount"), "picPlus"), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Assert.Equal(count + 1, shape.OutlineCount);
            Assert.Equal(count + 1, Find<ColorPicker>(form, "colorPicker").W);
        }
    }

    static AdobeColorPicker.PalettesForm OpenPalettes(ColorSpace.MyPaletteList list)
    {
        // Every palette test starts from one palette, MyPal, holding red then blue at index 0. The
        // form is shown so grid and tool-strip events run.
        list.InsertPalette(new[] { Color.Red, Color.Blue }, "MyPal");
        AdobeColorPicker.PalettesForm form = new AdobeColorPicker.PalettesForm(Sv(), null);
        form.Init(list, 0);
        form.Show();
        return form;
    }

    /// <summary>A hex typed in the palette grid sets the swatch and its R/G/B cells, and the edit returns.</summary>
    [Fact]
    public void PalettesFormGridHexEditSetsTheColour()
    {
        ColorSpace.MyPaletteList list = new ColorSpace.MyPaletteList();
        using (AdobeColorPicker.PalettesForm form = OpenPalettes(list))
        {
            DataGridView grid = Find<DataGridView>(form, "dataGridColors");
            // Column 1 takes the hex code; the swatch must become 255,128,0, and cell 3 must show
            // 128, the middle byte.
            grid.Rows[0].Cells[1].Value = "FF8000";
            Assert.Equal(Color.FromArgb(255, 128, 0).ToArgb(), list.GetPalette(0).AllColors[0].ToArgb());
            Assert.Equal("128", grid.Rows[0].Cells[3].Value);
        }
    }

    /// <summary>New adds a palette under the default name and leaves the selected one its own.</summary>
    [Fact]
    public void PalettesFormNewKeepsTheSelectedPalettesName()
    {
        ColorSpace.MyPaletteList list = new ColorSpace.MyPaletteList();
        using (AdobeColorPicker.PalettesForm form = OpenPalettes(list))
        {
            // New must put the added palette at index 0, which moves MyPal to index 1, and the
            // name box must show the added palette's name.
            Find<ToolStrip>(form, "toolStripMain").Items["btnNew"].PerformClick();
            Assert.Equal("MyPal", list.GetPalette(1).Groupname);
            Assert.StartsWith("Palette_", list.GetPalette(0).Groupname);
            Assert.Equal(list.GetPalette(0).Groupname, Find<TextBox>(form, "txtPaletteName").Text);
        }
    }

    /// <summary>Closing by the title bar cancels like Cancel: the palettes are as they were. OK keeps the edit.</summary>
    [Fact]
    public void PalettesFormClosedByItsTitleBarKeepsThePalettes()
    {
        foreach (bool ok in new[] { false, true })
        {
            ColorSpace.MyPaletteList list = new ColorSpace.MyPaletteList();
            list.InsertPalette(new[] { Color.Red, Color.Blue }, "MyPal");
            using (AdobeColorPicker.PalettesForm form = new AdobeColorPicker.PalettesForm(Sv(), null))
            {
                form.Init(list, 0);
                // ShowDialog blocks, so the clicks run from a timer tick inside the modal loop;
                // the timer stops first so the clicks happen only once.
                Timer timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    Find<ToolStrip>(form, "toolStripMain").Items["btnNew"].PerformClick();
                    if (ok) Find<Button>(form, "btnOK").PerformClick();
                    else form.Close();
                };
                timer.Start();
                Assert.Equal(ok ? DialogResult.OK : DialogResult.Cancel, form.ShowDialog());
                // Cancel must leave one palette, and OK must keep the added one, two in all.
                Assert.Equal(ok ? 2 : 1, list.Count);
            }
        }
    }

    /// <summary>Every dialog opens with a filter of its kind.</summary>
    [Fact]
    public void EveryDialogOpens()
    {
        StaticVariables sv = Sv();
        // One bitmap and one context serve every dialog, while each factory builds a new form.
        Bitmap bm = new Bitmap(64, 48);
        Func<IFilter> pixelate = () => { Pixelate p = new Pixelate(); p.Init(); return p; };
        Func<Form>[] forms =
        {
            () => new PreviewForm1(sv, null, null) { Image = bm, Filter = pixelate() },
            () => new PreviewForm2(sv, null, null) { Image = bm, Filter = pixelate() },
            () => new PreviewForm4(sv, null, null) { Image = bm, Filter = pixelate() },
            () => new PreviewForm5(sv, null, null) { Image = bm, Filter = pixelate() },
            () => new PreviewForm6(sv, null, null) { Image = bm, Filter = pixelate() },
            () => new PreviewForm16(sv, null, null) { Image = bm, Filter = pixelate() },
            () => new PreviewForm26(sv, null, null) { Image = bm, Filter = pixelate() },
            () => new PreviewForm45(sv, null, null) { Image = bm, Filter = pixelate() },
            () => new ShapeForm(sv, null, null, null) { Image = bm, Filter = new Shape() },
            () => new OutlineForm(sv, null) { Image = bm, TextFilter = new TextTool() },
            () => { LineStyleForm f = new LineStyleForm(sv, null); f.Init(new BrushPen(), true); return f; },
            () => { PenForm f = new PenForm(sv, null); f.Init(new BrushPen(), true); return f; },
            () => { MCGradientForm f = new MCGradientForm(); f.Init(sv, null, null); f.Image = bm; f.Filter = new MCGradient(); return f; },
            () => { LinearGradientForm f = new LinearGradientForm(); f.Init(sv, null, null); f.Image = bm; f.Filter = new MCGradient(); return f; },
            () => { AdobeColorPicker.PalettesForm f = new AdobeColorPicker.PalettesForm(sv, null); f.Init(new ColorSpace.MyPaletteList(), 0); return f; },
            () => { DownloadFavoritesForm f = new DownloadFavoritesForm(sv, EffectType.Pixelate, pixelate().GetFilterInfo()); f.Init(); return f; },
            () => new RenleZa.NavigateForm { image = bm, W = 64, H = 48, ClientWidth = 32, ClientHeight = 24 },
            () => new EffectSettingsForm(0),
        };
        foreach (Func<Form> create in forms)
            using (Form form = create())
            {
                // Show runs each form's load code and DoEvents lets pending messages run; the type
                // name labels any failure.
                form.Show();
                Application.DoEvents();
                Assert.True(form.Visible, form.GetType().Name);
            }
    }

    [Fact]
    public void FontControlSelectedFamilyIsTheOneShown()
    {
        FontControl fonts = new FontControl();
        for (int i = 0; i < fonts.Items.Count; i++)
        {
            // Each index must select the family whose name is that item's text.
            fonts.SelectedIndex = i;
            Assert.Equal((string)fonts.Items[i], fonts.SelectedFontFamily.Name);
        }
    }
}
