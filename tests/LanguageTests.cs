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
        Assert.Equal("Brightness", LP.Name(42, EffectType.Brightness));
    }
}
