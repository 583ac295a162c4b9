using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AdobeColorPicker;
using Xunit;

public class DialogTests
{
    [Fact]
    public void ColorPickerTakesATypedHexCode()
    {
        using (ColorPickerForm form = new ColorPickerForm(Color.Black, null))
        {
            form.Controls.OfType<TextBox>().Single().Text = "FF8000";
            Assert.Equal(Color.FromArgb(255, 128, 0).ToArgb(), form.PrimaryColor.ToArgb());
            Assert.Equal(128m, form.Controls.OfType<NumericUpDown>().ElementAt(1).Value);
        }
    }
}
