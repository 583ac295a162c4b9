/*
 * Checks the expression parser and the plotter. Parsed text must be valid and evaluate to within
 * nine decimals. Malformed text must be refused and evaluate to NaN. Apply must colour the pixel
 * that a curve point maps to. Zooming must raise both ScaleChanged and HistoryChanged, while
 * SetScale raises only ScaleChanged.
 */
using System;
using System.Drawing;
using GraphingLibrary;
using Xunit;

public class GraphingTests
{
    /// <summary>
    /// Worked values: at x=2, 2+3*4-1 = 13; at x=3, -(3^2) gives exp(-9) ≈ 1.234e-4, whereas (-3)^2
    /// would give exp(9); EXP(1)-e cancels, so deg*180 = pi means deg is pi/180; -1%2 is expected
    /// as 1, unlike C#'s -1; pow(2) = 10^2 = 100.
    /// </summary>
    [Theory]
    [InlineData("2+3*x^2-sin(pi/2)", 2, 13)]   // precedence, function, constant
    [InlineData("exp(-x^2)", 3, 1.2340980408667956e-4)] // unary minus binds looser than ^
    [InlineData("EXP(1)-e+deg*180", 0, Math.PI)] // e apart from exp, case, deg
    [InlineData("x%2", -1, 1)]                  // modulo repeats for negative x
    [InlineData("pow(x)", 2, 100)]              // one-argument pow is 10^x
    public void ExpressionEvaluates(string text, double x, double expected)
    {
        Expression exp = new Expression(text);
        Assert.True(exp.IsValid);
        // For doubles, the third argument of Assert.Equal is a precision: both values are rounded
        // to 9 decimals before they are compared.
        Assert.Equal(expected, exp.Evaluate(x), 9);
    }

    [Theory]
    [InlineData("sin(x")]
    [InlineData("2x")]
    [InlineData("foo(x)")]
    [InlineData("x+")]
    [InlineData("sin x")]
    public void InvalidExpressionIsRefused(string text)
    {
        Expression exp = new Expression(text);
        Assert.False(exp.IsValid);
        Assert.True(double.IsNaN(exp.Evaluate(1)));
    }

    [Fact]
    public void ApplyPlotsTheCurveInItsColour()
    {
        ExpressionPlotter plotter = new ExpressionPlotter { PenWidth = 3 };
        plotter.AddExpression(new Expression("sin(x)"), Color.Red, true);
        using (Bitmap bm = new Bitmap(200, 200))
        {
            plotter.Apply(bm);
            // Range -10..10 on both axes: world (1.6, sin 1.6 = 1.0) is pixel (116, 90); (1.6, -5) is (116, 150).
            Assert.Equal(Color.Red.ToArgb(), bm.GetPixel(116, 90).ToArgb());
            // The test expects white away from the curve, so the background is white; the 3 px pen
            // lets the curve cover (116, 90) despite rounding.
            Assert.Equal(Color.White.ToArgb(), bm.GetPixel(116, 150).ToArgb());
        }
    }

    [Fact]
    public void ZoomChangesTheRangeAndSetScaleRestoresIt()
    {
        ExpressionPlotter plotter = new ExpressionPlotter();
        // A snapshot of the range before zooming, which SetScale later restores. ZoomIn(true,
        // false) is expected to narrow X only, leaving EndY unchanged.
        History stored = new History(plotter.StartX, plotter.EndX, plotter.StartY, plotter.EndY);
        int scaleChanged = 0, historyChanged = 0;
        plotter.ScaleChanged += (s, e) => scaleChanged++;
        plotter.HistoryChanged += (s, e) => historyChanged++;

        plotter.ZoomIn(true, false);
        Assert.True(plotter.EndX - plotter.StartX < stored.endX - stored.startX);
        Assert.Equal(stored.endY, plotter.EndY);
        Assert.Equal(1, scaleChanged);
        Assert.Equal(1, historyChanged);

        // Restoring the range raises ScaleChanged again but adds no history entry, so
        // historyChanged stays at 1.
        plotter.SetScale(stored);
        Assert.Equal(stored.startX, plotter.StartX);
        Assert.Equal(stored.endX, plotter.EndX);
        Assert.Equal(2, scaleChanged);
        Assert.Equal(1, historyChanged);
    }
}
