/// <summary>
/// Shapes drawn by ShapeProvider. Global, as PopArt files such as TemplateItem.cs use it without "using RenleZa". Values are cast from ints (FrameParty, saved CSV data), so append new members only.
/// Order: MCShape.SHAPE_TYPE, then the shapes outside it. The upper-case and Japanese names are aliases callers use.
/// </summary>
public enum ShapeType
{
    AcentricCircles, Pie1, Rays1, InsideCircles1, InsideCircles2, InsideSquares, JamesBond, Stripes1,
    Ellipse, Rectangle, TriangleBottom, RightTriangleBottom, Rhombus, Pentagon, Hexagon, Octagon,
    Capsule, RoundedRectangle1, RoundedRectangle2, RoundedRectangle3, RoundedRectangle4, RoundedRectangle5, Pacman, Crown1,
    Crown2, Dart, Kite, Lightning, SandGlass, ArrowRight, ArrowRightLeft, ArrowQuad,
    ArrowNotched, ArrowPentagon, ArrowChevron, Banner1, Banner2, Spiral1, Spiral2, Spiral3,
    Spiral4, Cross1, BlockCross6_1, BlockCross6_2, BlockCross8_1, BlockCross8_2, BlockCross16_1, BlockCross16_2,
    BlockCross24_1, BlockCross24_2, BlockCross32_1, BlockCross32_2, XFactor, Cross2, Cross3, Cross4,
    Cross5, Cross6, Cross7, Cross8, Star3_1, Star3_2, Star4_1, Star4_2,
    Star5_1, Star5_2, Star6, Star6_Alternating, Star7_1, Star7_2, Star8, Star8_Alternating,
    Star16_1, Star16_2, Star16_Alternating, Star24_1, Star24_2, Star24_Alternating, Star32_1, Star32_2,
    Star32_Alternating, Squares3, Block1, Block2, Block3, Block4, Block5, Block6,
    Block7, Block8, Block9, Block10, Squares1, Squares2, Circles1, Circles2,
    Circles3, Stripes2, NSidedPolygon, NPointedStar, NPointedCross, NSidedShape1, NSidedShape2, NSidedShape3,
    Image, MCShape,
    STRIPES = Stripes1, DOTS = Ellipse, 四角 = Rectangle, Hexagon1 = Hexagon,
    Star = Star5_1, Star1 = Star5_1, FivePointStar = Star5_1, SixPointStar = Star6
}

namespace RenleZa
{
    /// <summary>Lichtenstein fill style; the order is that of the Style list (info.List1).</summary>
    public enum LichStyle { Dots, Solid, Stripes1, Stripes2, DOTS = Dots, SOLID = Solid, STRIPES_LEFT = Stripes1 }

    /// <summary>MCGradient type; the first four follow its GradientType1 list.</summary>
    public enum GradientType { Linear, Radial, Square, Polygon, TwoColor, PathTwoColors, BlackWhite }

    /// <summary>Background fill (Utility.GetBackGroundImage). Solid colour is the default; a texture fills like Image.</summary>
    public enum BackgroundType { Color, Preserve, Gradient, Image, Transparent, Shape, MCShape, TwoColor, Blue, None, Clouds, Solid = Color, SolidColor = Color, Texture = Image }

    /// <summary>The first four follow Utility.GetDirection (0 Up, 1 Down, 2 Left, 3 Right).</summary>
    public enum DirectionType { Up, Down, Left, Right, Horizontal, Vertical, none }

    public enum ColorTransferMode { RGB, Hsb, Rgb = RGB }

    /// <summary>The order is that of Halftone's mode list (info.List1).</summary>
    public enum HalftoneType { Color, Monochrome, Overlay, Pixelate }

    public enum WarpType { None }

    public enum LayerInfoType { Vector, Raster, GraphicsPath, Polygon, Circle }

    /// <summary>Round tip, or a tip shaped by brush factors; the brush files spell each two ways.</summary>
    public enum BrushTipType { Circle, Tip, CircleBrush = Circle, RoundTip = Circle, ROUND = Circle, CalligraphySquareBrush = Tip }

    public enum EffectBrushType { Centered, BLACK_PLUS, OnCanvas }

    public enum FloodModeType { Local, Global }

    public enum TransitionEffect
    {
        HStretch, VStretch, LStripes, RStripes, TStripes, BStripes, DStripes, VLine, HLine, Box, Cross, Corner,
        SlideLeft, SlideRight, SlideTop, SlideBottom, PushLeft, PushRight, PushTop, PushBottom
    }

    /// <summary>
    /// The first seven are MCEscher's List1 slots, in the order of MCEscher's colour presets and MCEscherData;
    /// slot 0 is called Flowers there and EightGroup in MCEscherData.
    /// </summary>
    public enum EscherType { Flowers, Pegasus, Horsemen, Swans, StrongMen, FlyingFish, Birds, Escher, EightGroup = Flowers }

    public enum GalleryWrapType { Mirror, Filler, Resize }

    public enum SizeConversionType { PixelToInch, PixelToCentimeter, InchToPixel, CentimeterToPixel }
}
