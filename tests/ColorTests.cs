/*
 * xUnit tests for colour handling: RGB round trips through HSL, HSB and CMYK, saving and reopening
 * ASE palettes and XML palette lists, and keeping ColorBlendPicker stops in order while one is
 * dragged. The file tests write fixed names in the temp folder and overwrite them on each run.
 */
using System;
using System.Drawing;
using System.IO;
using ColorSpace;
using RenleZa;
using Xunit;

public class ColorTests
{
    /// <summary>
    /// White, black and grey have no saturation, so the round trips must also survive an undefined
    /// hue.
    /// </summary>
    static readonly Color[] Samples = { Color.FromArgb(255, 128, 0), Color.FromArgb(12, 200, 99), Color.FromArgb(40, 40, 180), Color.White, Color.Black, Color.FromArgb(128, 128, 128) };

    [Fact]
    public void ConversionsRoundTrip()
    {
        foreach (Color c in Samples)
        {
            Assert.Equal(c.ToArgb(), ColorSpaceConverter.HSL2Color(ColorSpaceConverter.RGB2HSL(c)).ToArgb());
            Assert.Equal(c.ToArgb(), ColorSpaceConverter.HSB2RGB(ColorSpaceConverter.RGB2HSB(c)).ToArgb());
            Assert.Equal(c.ToArgb(), ColorSpaceConverter.CMYK2RGB(ColorSpaceConverter.RGB2CMYK(c)).ToArgb());
        }
        HSL orange = ColorSpaceConverter.RGB2HSL(255, 128, 0);
        // HSL hue is in degrees: orange comes out at 30.
        Assert.Equal(30, orange.H, 0);
        // HSB hue is a fraction of the circle: cyan, which is 180 degrees, gives 0.5.
        Assert.Equal(0.5, ColorSpaceConverter.RGB2HSB(Color.FromArgb(0, 255, 255)).H, 3);
    }

    [Fact]
    public void AsePaletteSavesAndReopens()
    {
        string file = Path.Combine(Path.GetTempPath(), "ColorTests.ase");
        ASEFile.Save(file, new MyPalette(Samples, new[] { "orange" }, "Samples"), null);
        byte[] data = File.ReadAllBytes(file);
        // Adobe Swatch Exchange files start with the ASCII signature "ASEF".
        Assert.Equal("ASEF", System.Text.Encoding.ASCII.GetString(data, 0, 4));

        MyPalette opened = ASEFile.Open(file, null);
        Assert.Equal("Samples", opened.Groupname);
        Assert.Equal("orange", opened.GetColorName(0));
        Assert.Equal(Array.ConvertAll(Samples, c => c.ToArgb()), Array.ConvertAll(opened.Colors, c => c.ToArgb()));
        File.WriteAllText(file, "not a swatch file");
        // A file without that format makes Open return null instead of throwing.
        Assert.Null(ASEFile.Open(file, null));
    }

    [Fact]
    public void XmlPaletteListSavesAndReopens()
    {
        MyPaletteList list = new MyPaletteList();
        list.Reload();
        list.InsertPalette(Samples, "Samples");
        string file = Path.Combine(Path.GetTempPath(), "ColorTests.xml");
        list.SaveXML(file, null);

        MyPaletteList opened = new MyPaletteList();
        opened.OpenXML(file, null);
        // Reopening must give back the same number of palettes, each with the same group name and
        // colours in the same order.
        Assert.Equal(list.Count, opened.Count);
        for (int i = 0; i < list.Count; i++)
        {
            Assert.Equal(list.GetPalette(i).Groupname, opened.GetPalette(i).Groupname);
            Assert.Equal(Array.ConvertAll(list.GetPalette(i).Colors, c => c.ToArgb()), Array.ConvertAll(opened.GetPalette(i).Colors, c => c.ToArgb()));
        }
    }

    [Fact]
    public void DraggingAStopPastTwoOthersKeepsTheStopsInOrder()
    {
        MCGradient gradient = new MCGradient();
        gradient.Count = 5;
        Color dragged = gradient.GetColor(1);
        RenleZa.Controls.ColorBlendPicker picker = new RenleZa.Controls.ColorBlendPicker { Filter = gradient, SelectedIndex = 1 };
        // Dragging stop 1 to 0.9 moves it past the two stops after it; the picker must re-sort the
        // stops, select the moved stop at index 3 and carry its colour there.
        picker.SetPosition(0.9f);
        for (int i = 1; i < 5; i++)
            Assert.True(picker.GetPosition(i - 1) <= picker.GetPosition(i));
        Assert.Equal(3, picker.SelectedIndex);
        Assert.Equal(dragged, gradient.GetColor(3));
    }
}
