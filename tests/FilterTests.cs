/*
 * Checks the common filter contract on the noise filter: applying it to a small grey bitmap,
 * saving its parameters as text and opening them again, reading older text, placing parameters in
 * numbered slots, and stepping an undo history. Gray supplies the input and SamePixels compares
 * the results; the pop-art tests use SamePixels too.
 */
using System.Drawing;
using RenleZa;
using Xunit;

public class FilterTests
{
    private static Bitmap Gray()
    {
        // One uniform colour means any pixel the filter alters shows up in the comparison.
        Bitmap bm = new Bitmap(8, 6);
        using (Graphics g = Graphics.FromImage(bm)) g.Clear(Color.FromArgb(128, 128, 128));
        return bm;
    }

    /// <summary>
    /// Walks only a's width and height and never compares the sizes, so b must be at least as large
    /// as a or GetPixel throws.
    /// </summary>
    internal static bool SamePixels(Bitmap a, Bitmap b)
    {
        for (int y = 0; y < a.Height; y++)
            for (int x = 0; x < a.Width; x++)
                if (a.GetPixel(x, y) != b.GetPixel(x, y)) return false;
        return true;
    }

    [Fact]
    public void EffectChangesPixelsAndKeepsSize()
    {
        IFilter filter = new AddNoise(200, false);
        Bitmap src = Gray();
        Bitmap dst = filter.Apply(src);
        Assert.Equal(src.Size, dst.Size);
        Assert.False(SamePixels(src, dst));
    }

    [Fact]
    public void ApplyBrushWithOpacityZeroLeavesTheSource()
    {
        AddNoise filter = new AddNoise(200, false);
        filter.Opacity = 0;
        Bitmap src = Gray();
        Assert.True(SamePixels(src, filter.Apply(src)));
    }

    [Fact]
    public void SaveThenOpenRestoresParameters()
    {
        IFilter saved = new AddNoise(77, true);
        IFilter opened = new AddNoise();
        // Open returns 2 for text written by Save, while the older pipe-separated text below gives
        // 1.
        Assert.Equal(2, opened.Open(saved.Save()));
        Assert.Equal(77, opened.GetFilterInfo().Int1);
        Assert.True(opened.GetFilterInfo().Bool1);
    }

    [Fact]
    public void LegacyTextOpensWithResultOne()
    {
        IFilter filter = new AddNoise();
        Assert.Equal(1, filter.Open("55|True"));
        Assert.Equal(55, filter.GetFilterInfo().Int1);
        Assert.True(filter.GetFilterInfo().Bool1);

        // Each field goes to its own slot, and saved bools that this filter has no slot for are skipped.
        FilterInfoData saved = new FilterInfoData();
        saved.intPar[0] = new IntParameter(LanguageItem.Width, 3, 0, 9);
        saved.intPar[1] = new IntParameter(LanguageItem.Width, 7, 0, 9);
        saved.boolPar[0] = new BoolParameter(true);
        saved.boolPar[1] = new BoolParameter(true);
        saved.colorPar[0] = new ColorParameter(Color.Red);
        FilterInfoData opened = new FilterInfoData();
        opened.intPar[0] = new IntParameter(LanguageItem.Width, 0, 0, 9);
        opened.intPar[1] = new IntParameter(LanguageItem.Width, 0, 0, 9);
        opened.boolPar[0] = new BoolParameter(false);
        // The starting values 0, false and blue all differ from the saved ones, so each assert
        // below proves that its slot was overwritten.
        opened.colorPar[0] = new ColorParameter(Color.Blue);
        opened.Open(saved.Save(), null, false);
        Assert.Equal(new[] { 3, 7 }, new[] { opened.intPar[0].Value, opened.intPar[1].Value });
        Assert.True(opened.boolPar[0].Value);
        Assert.Equal(Color.Red.ToArgb(), opened.colorPar[0].Value.ToArgb());
    }

    [Fact]
    public void InitializeNullsHoldTheirSlots()
    {
        FilterInfo info = new FilterInfo();
        // Position in the array picks the slot: the leading null keeps slot 0 empty, the true
        // parameter lands in slot 1 and reads back as Bool2, and slot 2 gets nothing.
        info.Initialize(EffectType.AddNoise, false, false, true,
            new BoolParameter[] { null, new BoolParameter(true) }, null, new ColorParameter(Color.Red));
        Assert.Null(info.boolPar[0]);
        Assert.True(info.Bool2);
        Assert.Null(info.boolPar[2]);
        Assert.Equal(Color.Red, info.Color1);
    }

    [Fact]
    public void UndoAndRedoStepThroughTheHistory()
    {
        IFilter filter = new AddNoise();
        FilterInfo info = filter.GetFilterInfo();
        info.Int1 = 10;
        info.AddToHistory(filter.Save(), null);
        info.Int1 = 20;
        info.AddToHistory(filter.Save(), null);

        // Two snapshots are recorded, so one Undo reaches the first (Int1 10) and leaves nothing
        // more to undo, and one Redo returns to 20, the newest.
        filter.Undo();
        Assert.Equal(10, info.Int1);
        Assert.False(info.CanUndo);
        filter.Redo();
        Assert.Equal(20, info.Int1);
        Assert.False(info.CanRedo);
    }

    [Fact]
    public void SaveThenOpenKeepsACombinedFontStyle()
    {
        IFilter saved = new AddNoise();
        // Bold with Italic is a combined flag value rather than a single named style, so the round
        // trip must keep both bits.
        saved.GetFilterInfo().fontStyle = FontStyle.Bold | FontStyle.Italic;
        IFilter opened = new AddNoise();
        Assert.Equal(2, opened.Open(saved.Save()));
        Assert.Equal(FontStyle.Bold | FontStyle.Italic, opened.GetFilterInfo().fontStyle);
    }
}
