/*
 * Drives the example program's entry point end to end. Input writes a 90x60 orange PNG under a
 * fresh temp name, and Main is called with an effect name, an input path and an output path. The
 * tests expect return code 0 and an output image of the input's size on success, and 1 with no
 * output file on failure.
 */
using System.Drawing;
using System.IO;
using RenleZa;
using Xunit;

public class ExampleTests
{
    private static string Input()
    {
        string file = Path.Combine(Path.GetTempPath(), "example_" + Path.GetRandomFileName() + ".png");
        using (Bitmap bmp = MyImage.NewImage(90, 60, Color.Orange, 96, 96))
            bmp.Save(file);
        return file;
    }

    [Fact]
    public void AppliesTheEffectAndSavesAnImageOfTheInputSize()
    {
        // Path.ChangeExtension replaces only ".png", so the output lands beside the input as
        // example_<random>.out.png.
        string input = Input(), output = Path.ChangeExtension(input, ".out.png");
        Assert.Equal(0, Example.Program.Main(new[] { "Pixelate", input, output }));
        using (Bitmap dst = MyImage.FromFile(output))
            Assert.Equal(new Size(90, 60), dst.Size);
    }

    [Fact]
    public void UnknownEffectAndMissingInputAreErrors()
    {
        string input = Input(), output = Path.ChangeExtension(input, ".out.png");
        Assert.Equal(1, Example.Program.Main(new[] { "NoSuchEffect", input, output }));
        Assert.Equal(1, Example.Program.Main(new[] { "Pixelate", input + ".missing", output }));
        Assert.False(File.Exists(output));
    }
}
