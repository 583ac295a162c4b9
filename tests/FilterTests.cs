using System.Drawing;
using RenleZa;
using Xunit;

public class FilterTests
{
    private static Bitmap Gray()
    {
        Bitmap bm = new Bitmap(8, 6);
        // Mid grey lets noise move each channel either way.
        using (Graphics g = Graphics.FromImage(bm)) g.Clear(Color.FromArgb(128, 128, 128));
        return bm;
    }

    /// <summary>
    /// Only a's size is walked, so b must be at least as large.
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
        // Noise is random, so the test asserts only that some pixel changed, never which one.
        Bitmap dst = filter.Apply(src);
        Assert.Equal(src.Size, dst.Size);
        Assert.False(SamePixels(src, dst));
    }

    [Fact]
    public void ApplyBrushWithOpacityZeroLeavesTheSource()
    {
        AddNoise filter = new AddNoise(200, false);
        // At opacity 0 none of the effect is blended in.
        filter.Opacity = 0;
        Bitmap src = Gray();
        Assert.True(SamePixels(src, filter.Apply(src)));
    }

    [Fact]
    public void SaveThenOpenRestoresParameters()
    {
        IFilter saved = new AddNoise(77, true);
        IFilter opened = new AddNoise();
        // Open returns 2 for text written by Save and 1 for the older pipe-separated form.
        Assert.Equal(2, opened.Open(saved.Save()));
        Assert.Equal(77, opened.GetFilterInfo().Int1);
        Assert.True(opened.GetFilterInfo().Bool1);
    }

    [Fact]
    public void LegacyTextOpensWithResultOne()
    {
        IFilter filter = new AddNoise();
        // The legacy fields are read in order as Int1, then Bool1.
        Assert.Equal(1, filter.Open("55|True"));
        Assert.Equal(55, filter.GetFilterInfo().Int1);
        Assert.True(filter.GetFilterInfo().Bool1);
    }

    [Fact]
    public void InitializeNullsHoldTheirSlots()
    {
        FilterInfo info = new FilterInfo();
        // A null entry keeps its index: entry 1 becomes Bool2, and slot 2, past the given array,
        // is null as well.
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
        // This gives two entries, 10 then 20. One Undo reaches the first, and one Redo reaches the
        // last.
        info.AddToHistory(filter.Save(), null);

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
        // Both flag bits must survive the round trip, not just one.
        saved.GetFilterInfo().fontStyle = FontStyle.Bold | FontStyle.Italic;
        IFilter opened = new AddNoise();
        Assert.Equal(2, opened.Open(saved.Save()));
        Assert.Equal(FontStyle.Bold | FontStyle.Italic, opened.GetFilterInfo().fontStyle);
    }
}
