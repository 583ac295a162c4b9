using System.Drawing;
using RenleZa;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void ValuesWrittenByOneInstanceAreReadBackByANewOne()
    {
        Settings first = new Settings(ProgramType.WA);
        first.SetInt32("TestInt", 42);
        first.SetString("TestString", "a\tb\nc = d");
        first.SetColor("TestColor", Color.FromArgb(10, 20, 30));
        first.SetBoolean("TestBool", true);
        first.SetString("TestDeleted", "x");
        first.Delete("TestDeleted");

        Settings second = new Settings(ProgramType.WA);
        Assert.Equal(42, second.GetInt32("TestInt", 0));
        Assert.Equal("a\tb\nc = d", second.GetString("TestString"));
        Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), second.GetColor("TestColor", Color.Empty).ToArgb());
        Assert.True(second.GetBoolean("TestBool", false));
        Assert.Null(second.GetString("TestDeleted"));
        Assert.Equal("default", second.GetString("TestDeleted", "default"));
    }
}
