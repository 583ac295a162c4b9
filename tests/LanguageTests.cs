/*
 * Checks the static and instance lookups of LP against fixed expected strings. It covers effect
 * names per language index, with English expected for index 0 and for an index past the ten
 * languages. It also covers item texts, which are the item's name split into words in every
 * language, and preview indices per effect type.
 */
using System.Linq;
using RenleZa;
using Xunit;

public class LanguageTests
{
    [Fact]
    public void NamePicksTheLanguageColumnAndFallsBackToEnglish()
    {
        Assert.Equal("Helderheid", LP.Name(1, EffectType.Brightness));
        Assert.Equal("明度", LP.Name(9, EffectType.Brightness));
        Assert.Equal("Brightness", LP.Name(0, EffectType.Brightness));
        // 42 lies beyond indices 0..9, which the ISO codes below cover, and is expected to give
        // English as index 0 does.
        Assert.Equal("Brightness", LP.Name(42, EffectType.Brightness));
    }

    [Fact]
    public void TextIsTheSplitItemNameInEveryLanguage()
    {
        Assert.Equal("Maintain Aspect Ratio", LP.Text(0, LanguageItem.MaintainAspectRatio));
        Assert.Equal("Maintain Aspect Ratio", LP.Text(9, LanguageItem.MaintainAspectRatio));
        Assert.Equal("Are You Sure", LP.Text(3, LanguageItem.MSG_ARE_YOU_SURE));
        Assert.Equal("Color", LP.Text(0, LanguageItem.Color)); // an item with aliases keeps its own name
        var lp = new LP(1);
        // The instance built with index 1 must agree with the static call given the same index.
        Assert.Equal(LP.Text(1, LanguageItem.MaintainAspectRatio), lp.Text(LanguageItem.MaintainAspectRatio));
        Assert.Equal("Helderheid", lp.Name(EffectType.Brightness));
        // Assert.Equal on two sequences compares them element by element, so index i must give the
        // i-th code: 0 gives en and 9 gives ja.
        Assert.Equal("en nl de fr es pt it ru pl ja".Split(' '), Enumerable.Range(0, 10).Select(i => LP.Text(i, LanguageItem.ISOLanguage)));
    }

    [Fact]
    public void OnlyFilterEffectsAndDialogToolsHaveAPreviewForm()
    {
        // The trailing comments name why 0 is expected; a non-zero value selects a preview form,
        // here 1 for Whisky3 and 16 for TetrisPen.
        Assert.Equal(1, LP.GetPreviewIndex(EffectType.Whisky3));
        Assert.Equal(0, LP.GetPreviewIndex(EffectType.Whisky));          // submenu
        Assert.Equal(0, LP.GetPreviewIndex(EffectType.RepeatLastAction)); // Effects menu command
        Assert.Equal(0, LP.GetPreviewIndex(EffectType.FileNew));
        Assert.Equal(16, LP.GetPreviewIndex(EffectType.TetrisPen));
    }
}
