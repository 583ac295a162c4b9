/*
 * Converts ints, bools, floats, points, rectangles and colors to and from delimited text for a
 * filter's saved settings. Save methods build records by chaining: each wider variant calls a
 * narrower one and appends the field separator and the next value, so fields appear in argument
 * order. Points, rectangles and color channels are joined internally with commas. Reading goes the
 * other way: Split breaks a record into '|' fields, the StringTo* methods parse single fields, and
 * StringToColor(string[], ref int, Color) walks an index so callers can read fields in the order
 * they were saved. Parse errors in the point-array and single-string color readers are reported
 * through MyMsgBox.ErrorBoxDev and fall back to a default value instead of propagating.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace RenleZa
{
    // converting values to /from strings to store in Filter object file

    public class FilterIO
    {
        /// <summary>
        /// Field separator used by every instance Save method; it belongs to each object, so the
        /// char constructor changes it for that object only.
        /// </summary>
        public string SEPERATOR = "|";
        public char[] SEP = new char[] { '|' };
        /// <summary>
        /// Static separator used by Split, shared by all instances; it stays '|' whatever the
        /// constructor was given, so a record saved with a different SEPERATOR does not split apart
        /// by this method.
        /// </summary>
        public static char[] sep = new char[] { '|' };

        /// <summary>
        /// Joins the channels inside one color; because it differs from the field separator, a
        /// whole color survives Split as a single field.
        /// </summary>
        public static string COLOR_SEPERATOR = ",";
        public static char[] COLOR_SEP = new char[] { ',' };

        /// <summary>
        /// Joins the coordinates inside one point or rectangle, so, like a color, a point stays one
        /// '|' field.
        /// </summary>
        public static string POINT_SEPERATOR = ",";
        public static char[] POINT_SEP = new char[] { ',' };

        public FilterIO()
        {
        }

        /// <summary>
        /// Overwrites the character in this instance's own SEP array and rebuilds SEPERATOR from
        /// it, so with ';' SaveInt2(1, 2) gives "1;2".
        /// </summary>
        public FilterIO(char seperator)
        {
            SEP[0] = seperator;
            SEPERATOR = new string(SEP);
        }

        /// <summary>
        /// Returns the '|' fields in order; an empty string yields one empty field rather than
        /// none, and a null string throws.
        /// </summary>
        public string[] Split(string file)
        {
            return (file.Split(sep));
        }

        // not functions since the compiler seems to choose the case with the most arguments

        public string SaveInt1(int int1)
        {
            return (int1.ToString());
        }

        /// <summary>
        /// Each SaveIntN calls SaveInt(N-1) and appends one separator and value, so SaveInt3(1, 2,
        /// 3) gives "1|2|3".
        /// </summary>
        public string SaveInt2(int int1, int int2)
        {
            return (int1.ToString() + SEPERATOR + int2.ToString());
        }

        public string SaveInt3(int int1, int int2, int int3)
        {
            return SaveInt2(int1, int2) + SEPERATOR + int3.ToString();
        }

        public string SaveInt4(int int1, int int2, int int3, int int4)
        {
            return SaveInt3(int1, int2, int3) + SEPERATOR + int4.ToString();
        }

        public string SaveInt5(int int1, int int2, int int3, int int4, int int5)
        {
            return SaveInt4(int1, int2, int3, int4) + SEPERATOR + int5.ToString();
        }

        public string SaveInt6(int int1, int int2, int int3, int int4, int int5, int int6)
        {
            return SaveInt5(int1, int2, int3, int4, int5) + SEPERATOR + int6.ToString();
        }

        public string SaveInt7(int int1, int int2, int int3, int int4, int int5, int int6, int int7)
        {
            return SaveInt6(int1, int2, int3, int4, int5, int6) + SEPERATOR + int7.ToString();
        }

        public string SaveInt8(int int1, int int2, int int3, int int4, int int5, int int6, int int7, int int8)
        {
            return SaveInt7(int1, int2, int3, int4, int5, int6, int7) + SEPERATOR + int8.ToString();
        }

        public string SaveFloat1(float float1, int decimals)
        {
            // float must be invariant locale
            string f = "f" + decimals.ToString();
            // The format "f" plus the digit count gives fixed-point output, e.g. 3.14159 with 2
            // decimals gives "3.14"; the invariant culture keeps the decimal point a '.', which
            // could otherwise be a comma and clash with the ',' point separator.
            return float1.ToString(f, NumberFormatInfo.InvariantInfo);
        }

        public string SavePointF(PointF pointF, int decimals)
        {
            // With zero or fewer decimals the int cast truncates toward zero instead of rounding,
            // so (2.7, -1.9) becomes "2,-1".
            if (decimals > 0)
                return SaveFloat1(pointF.X, decimals) + POINT_SEPERATOR + SaveFloat1(pointF.Y, decimals);
            else return ((int)pointF.X) + POINT_SEPERATOR + ((int)pointF.Y);
        }

        public string SavePointFArray(PointF[] points, int decimals)
        {
            // A null array is written as length 0, so the result is just "0".
            int len = (points == null) ? 0 : points.Length;

            // must at least save the length of the array
            string s = len.ToString();
            // The count comes first, then one field per point; two points with 1 decimal give
            // "2|1.5,2.0|3.0,4.0".
            for (int i = 0; i < len; i++)
                s += SEPERATOR + SavePointF(points[i], decimals);
            return s;
        }

        public string SavePoint(Point p)
        {
            return p.X + POINT_SEPERATOR + p.Y;
        }

        public string SavePoint(int x, int y)
        {
            return x + POINT_SEPERATOR + y;
        }

        public string SavePointArray(Point[] points)
        {
            int len = (points == null) ? 0 : points.Length;

            // must at least save the length of the array
            string s = len.ToString();
            for (int i = 0; i < len; i++)
                s += SEPERATOR + SavePoint(points[i]);
            return s;
        }

        public Point StringToPoint(string point)
        {
            // Splitting into at most two parts leaves further commas in the second part, so
            // "1,2,3" fails in Int32.Parse, and a string without a comma makes pnt[1] out of
            // range; neither exception is caught here.
            string[] pnt = point.Split(POINT_SEP, 2);
            return new Point(Int32.Parse(pnt[0]), Int32.Parse(pnt[1]));
        }

        public PointF StringToPointF(string pointF)
        {
            string[] pntF = pointF.Split(POINT_SEP, 2);
            // Parsed with the invariant culture to match the '.' decimal point written by
            // SaveFloat1.
            return new PointF(Single.Parse(pntF[0], NumberFormatInfo.InvariantInfo),
                              Single.Parse(pntF[1], NumberFormatInfo.InvariantInfo));
        }

        public PointF[] StringToPointFArray(string file)
        {
            PointF[] pnts = null;
            try
            {
                // The string must hold the array record alone: field 0 is the count and the next
                // len fields are points, and any fields after those are ignored.
                string[] f = Split(file);

                if (f.Length == 0)
                    return pnts;

                // get the length
                int i = 0;
                // An empty input splits into one empty field, so this parse throws and the method
                // returns null through the catch.
                int len = Int32.Parse(f[i++]);

                // If the count exceeds the fields present, f[i++] throws; the catch then returns
                // this array with the unread entries left at (0, 0). For example, "2|1.5,2|3,4"
                // gives [(1.5, 2), (3, 4)].
                pnts = new PointF[len];

                for (int l = 0; l < len; l++)
                    pnts[l] = StringToPointF(f[i++]);
            }
            catch (Exception e)
            {
                // After an error the result is null if the count never parsed, otherwise the
                // partly filled array.
                MyMsgBox.ErrorBoxDev(e);
            }
            return pnts;
        }

        public String SaveRectangleF(RectangleF rectangleF)
        {
            // Each value is truncated to int before writing, so fractions are lost: (10.7, 20.2,
            // 30, 40) gives "10,20,30,40".
            return ((int)rectangleF.X) + POINT_SEPERATOR + ((int)rectangleF.Y) + POINT_SEPERATOR +
                   ((int)rectangleF.Width) + POINT_SEPERATOR + ((int)rectangleF.Height);
        }

        public static RectangleF StringToRectangleF(string rectangleF)
        {
            // No exception is caught here: fewer than four comma parts throws
            // IndexOutOfRangeException, and a bad number throws FormatException. The integers
            // written by SaveRectangleF parse as floats.
            string[] rect = rectangleF.Split(POINT_SEP, 4);

            return new RectangleF(Single.Parse(rect[0], NumberFormatInfo.InvariantInfo),
                                  Single.Parse(rect[1], NumberFormatInfo.InvariantInfo),
                                  Single.Parse(rect[2], NumberFormatInfo.InvariantInfo),
                                  Single.Parse(rect[3], NumberFormatInfo.InvariantInfo));
        }

        // not functions since the compiler seems to choose the case with the most arguments
        public string SaveBool1(bool bool1)
        {
            // bool.ToString gives "True" or "False", so saved booleans are in that capitalised
            // form.
            return (bool1.ToString());
        }

        public string SaveBool2(bool bool1, bool bool2)
        {
            // The bool variants chain the same way as the int ones, so SaveBool2(true, false)
            // gives "True|False".
            return (bool1.ToString() + SEPERATOR + bool2.ToString());
        }

        public string SaveBool3(bool bool1, bool bool2, bool bool3)
        {
            return SaveBool2(bool1, bool2) + SEPERATOR + bool3.ToString();
        }

        public string SaveBool4(bool bool1, bool bool2, bool bool3, bool bool4)
        {
            return SaveBool3(bool1, bool2, bool3) + SEPERATOR + bool4.ToString();
        }

        public string SaveBool5(bool bool1, bool bool2, bool bool3, bool bool4, bool bool5)
        {
            return SaveBool4(bool1, bool2, bool3, bool4) + SEPERATOR + bool5.ToString();
        }

        public string SaveInt1Bool1(int int1, bool bool1)
        {
            // Mixed records put all ints first and then the bools, e.g. SaveInt2Bool1(1, 2, true)
            // gives "1|2|True".
            return SaveInt1(int1) + SEPERATOR + SaveBool1(bool1);
        }

        public string SaveInt2Bool1(int int1, int int2, bool bool1)
        {
            return SaveInt2(int1, int2) + SEPERATOR + SaveBool1(bool1);
        }

        public string SaveInt3Bool1(int int1, int int2, int int3, bool bool1)
        {
            return SaveInt3(int1, int2, int3) + SEPERATOR + SaveBool1(bool1);
        }

        public string SaveInt4Bool1(int int1, int int2, int int3, int int4, bool bool1)
        {
            return SaveInt4(int1, int2, int3, int4) + SEPERATOR + SaveBool1(bool1);
        }

        // -- 2

        public string SaveInt1Bool2(int int1, bool bool1, bool bool2)
        {
            return SaveInt1(int1) + SEPERATOR + SaveBool2(bool1, bool2);
        }

        public string SaveInt2Bool2(int int1, int int2, bool bool1, bool bool2)
        {
            return SaveInt2(int1, int2) + SEPERATOR + SaveBool2(bool1, bool2);
        }

        public string SaveInt3Bool2(int int1, int int2, int int3, bool bool1, bool bool2)
        {
            return SaveInt3(int1, int2, int3) + SEPERATOR + SaveBool2(bool1, bool2);
        }

        public string SaveInt4Bool2(int int1, int int2, int int3, int int4, bool bool1, bool bool2)
        {
            return SaveInt4(int1, int2, int3, int4) + SEPERATOR + SaveBool2(bool1, bool2);
        }

        public string SaveInt5Bool2(int int1, int int2, int int3, int int4, int int5, bool bool1,
                                    bool bool2)
        {
            return SaveInt5(int1, int2, int3, int4, int5) + SEPERATOR + SaveBool2(bool1, bool2);
        }

        // -- 3

        public string SaveInt1Bool3(int int1, bool bool1, bool bool2, bool bool3)
        {
            // String concatenation calls ToString on each value, so this builds the same form as
            // chaining: SaveInt1Bool3(5, true, false, true) gives "5|True|False|True".
            return int1 + SEPERATOR + bool1 + SEPERATOR + bool2 + SEPERATOR + bool3;
        }

        // -- 4

        public string SaveInt1Bool4(int int1, bool bool1, bool bool2, bool bool3, bool bool4)
        {
            return int1 + SEPERATOR + bool1 + SEPERATOR + bool2 + SEPERATOR + bool3 + SEPERATOR +
                   bool4;
        }

        // int-color

        public string SaveInt1Color1(int int1, Color color1)
        {
            // Each color is one '|' field after the ints, e.g. SaveInt1Color1(3, Color.Red) gives
            // "3|255,0,0".
            return int1 + SEPERATOR + SaveColor1(color1);
        }

        public string SaveInt2Color1(int int1, int int2, Color color1)
        {
            return SaveInt2(int1, int2) + SEPERATOR + SaveColor1(color1);
        }

        public string SaveInt3Color1(int int1, int int2, int int3, Color color1)
        {
            return SaveInt3(int1, int2, int3) + SEPERATOR + SaveColor1(color1);
        }

        public string SaveInt4Color1(int int1, int int2, int int3, int int4, Color color1)
        {
            return SaveInt4(int1, int2, int3, int4) + SEPERATOR + SaveColor1(color1);
        }

        // 2

        public string SaveInt1Color2(int int1, Color color1, Color color2)
        {
            // Each SaveInt1ColorN step adds one color, so the int always comes first and the
            // colors follow in argument order.
            return SaveInt1Color1(int1, color1) + SEPERATOR + SaveColor1(color2);
        }

        public string SaveInt1Color3(int int1, Color color1, Color color2, Color color3)
        {
            return SaveInt1Color2(int1, color1, color2) + SEPERATOR + SaveColor1(color3);
        }

        public string SaveInt1Color4(int int1, Color color1, Color color2, Color color3, Color color4)
        {
            return SaveInt1Color3(int1, color1, color2, color3) + SEPERATOR + SaveColor1(color4);
        }

        public string SaveInt2Color2(int int1, int int2, Color color1, Color color2)
        {
            return SaveInt2Color1(int1, int2, color1) + SEPERATOR + SaveColor1(color2);
        }

        public string SaveInt3Color2(int int1, int int2, int int3, Color color1, Color color2)
        {
            return SaveInt3Color1(int1, int2, int3, color1) + SEPERATOR + SaveColor1(color2);
        }

        public string SaveInt4Color2(int int1, int int2, int int3, int int4, Color color1, Color color2)
        {
            return SaveInt4Color1(int1, int2, int3, int4, color1) + SEPERATOR + SaveColor1(color2);
        }

        // int-bool-color

        public string SaveInt1Bool1Color1(int int1, bool bool1, Color color1)
        {
            // SaveInt2Bool1Color1(1, 2, true, Color.FromArgb(10, 20, 30)) gives
            // "1|2|True|10,20,30".
            return SaveInt1Bool1(int1, bool1) + SEPERATOR + SaveColor1(color1);
        }

        public string SaveInt2Bool1Color1(int int1, int int2, bool bool1, Color color1)
        {
            return SaveInt2Bool1(int1, int2, bool1) + SEPERATOR + SaveColor1(color1);
        }

        public string SaveInt3Bool1Color1(int int1, int int2, int int3, bool bool1, Color color1)
        {
            return SaveInt3Bool1(int1, int2, int3, bool1) + SEPERATOR + SaveColor1(color1);
        }

        public string SaveInt4Bool1Color1(int int1, int int2, int int3, int int4, bool bool1, Color color1)
        {
            return SaveInt4Bool1(int1, int2, int3, int4, bool1) + SEPERATOR + SaveColor1(color1);
        }

        // 2

        public string SaveInt1Bool1Color2(int int1, bool bool1, Color color1, Color color2)
        {
            return SaveInt1Bool1Color1(int1, bool1, color1) + SEPERATOR + SaveColor1(color2);
        }

        public string SaveInt2Bool1Color2(int int1, int int2, bool bool1, Color color1, Color color2)
        {
            return SaveInt2Bool1Color1(int1, int2, bool1, color1) + SEPERATOR + SaveColor1(color2);
        }

        public string SaveInt3Bool1Color2(int int1, int int2, int int3, bool bool1, Color color1, Color color2)
        {
            return SaveInt3Bool1Color1(int1, int2, int3, bool1, color1) + SEPERATOR +
                   SaveColor1(color2);
        }

        public string SaveInt4Bool1Color2(int int1, int int2, int int3, int int4, bool bool1, Color color1,
                                          Color color2)
        {
            return SaveInt4Bool1Color1(int1, int2, int3, int4, bool1, color1) + SEPERATOR +
                   SaveColor1(color2);
        }

        // int-bool-bool-color

        public string SaveInt1Bool2Color1(int int1, bool bool1, bool bool2, Color color1)
        {
            return SaveInt1Bool2(int1, bool1, bool2) + SEPERATOR + SaveColor1(color1);
        }

        // int-bool-bool-color-color
        public string SaveInt1Bool2Color2(int int1, bool bool1, bool bool2, Color color1, Color color2)
        {
            // SaveColor2 writes the two colors as separate fields, so the layout is the same as
            // appending SaveColor1 twice.
            return SaveInt1Bool2(int1, bool1, bool2) + SEPERATOR + SaveColor2(color1, color2);
        }

        public string SaveInt2Bool2Color2(int int1, int int2, bool bool1, bool bool2, Color color1, Color color2)
        {
            return SaveInt2Bool2(int1, int2, bool1, bool2) + SEPERATOR + SaveColor2(color1, color2);
        }

        public string SaveInt3Bool2Color2(int int1, int int2, int int3, bool bool1, bool bool2, Color color1,
                                          Color color2)
        {
            return SaveInt3Bool2(int1, int2, int3, bool1, bool2) + SEPERATOR + SaveColor2(color1, color2);
        }

        public string SaveInt4Bool2Color2(int int1, int int2, int int3, int int4, bool bool1, bool bool2,
                                          Color color1, Color color2)
        {
            return SaveInt4Bool2(int1, int2, int3, int4, bool1, bool2) + SEPERATOR +
                   SaveColor2(color1, color2);
        }

        public string SaveColor1(Color color1)
        {
            // Opaque colors omit alpha and store "R,G,B"; other colors store alpha first as
            // "A,R,G,B", the order Color.FromArgb takes four ints, so StringToColor can tell the
            // two apart by the part count. For example, FromArgb(128, 10, 20, 30) gives
            // "128,10,20,30".
            if (color1.A == 255)
                return color1.R + COLOR_SEPERATOR + color1.G + COLOR_SEPERATOR + color1.B;
            else
                return color1.A + COLOR_SEPERATOR + color1.R + COLOR_SEPERATOR + color1.G +
                       COLOR_SEPERATOR + color1.B;
        }

        public string SaveColor2(Color color1, Color color2)
        {
            // Colors chain like the other types, so SaveColor3 gives "R,G,B|R,G,B|R,G,B" with
            // alpha added to any color that is not opaque.
            return SaveColor1(color1) + SEPERATOR + SaveColor1(color2);
        }

        public string SaveColor3(Color color1, Color color2, Color color3)
        {
            return SaveColor2(color1, color2) + SEPERATOR + SaveColor1(color3);
        }

        public string SaveColor4(Color color1, Color color2, Color color3, Color color4)
        {
            return SaveColor3(color1, color2, color3) + SEPERATOR + SaveColor1(color4);
        }

        public string SaveColor5(Color color1, Color color2, Color color3, Color color4, Color color5)
        {
            return SaveColor4(color1, color2, color3, color4) + SEPERATOR + SaveColor1(color5);
        }

        public string SaveColor6(Color color1, Color color2, Color color3, Color color4, Color color5, Color color6 )
        {
            return SaveColor5(color1, color2, color3, color4, color5) + SEPERATOR + SaveColor1(color6);
        }

        public string SaveColor7(Color color1, Color color2, Color color3, Color color4, Color color5, Color color6,
                                 Color color7)
        {
            return SaveColor6(color1, color2, color3, color4, color5, color6 ) + SEPERATOR + SaveColor1(color7);
        }

        /// <summary>
        /// Reads field i if it exists and otherwise keeps defaultColor, then always advances i, so
        /// a caller reading several fields in turn stays aligned even when the record ends early.
        /// </summary>
        public Color StringToColor(string[] s, ref int i, Color defaultColor)
        {
            Color c = defaultColor;

            if (i < s.Length)
                c = StringToColor(s[i]);

            ++i;
            return c;
        }


        public static Color StringToColor(string color)
        {
            // The exact strings "0" and "255" return the named Black and White colors before any
            // splitting.
            if (color == "0") return Color.Black;
            if (color == "255") return Color.White;

            try
            {
                string[] c = color.Split(COLOR_SEP);

                // A single number n becomes the opaque gray (n, n, n).
                if (c.Length == 1)
                {
                    int g = Int32.Parse(c[0]);
                    return Color.FromArgb(g, g, g);
                }

                // Two parts, or more than four, match no branch and give White. Parse failures and
                // channel values outside 0 to 255, which Color.FromArgb rejects with an exception,
                // are caught below and also give White.
                if (c.Length == 3) return Color.FromArgb(Int32.Parse(c[0]), Int32.Parse(c[1]), Int32.Parse(c[2]));
                if (c.Length == 4)
                    return Color.FromArgb(Int32.Parse(c[0]), Int32.Parse(c[1]), Int32.Parse(c[2]),
                                          Int32.Parse(c[3]));
            }
            catch (Exception e)
            {
                MyMsgBox.ErrorBoxDev(e);
            }
            return Color.White;
        }

        public static bool IsColor(string color)
        {
            // Returns true only for three or four comma parts, so gray values such as "0" or "128"
            // return false even though StringToColor accepts them.
            string[] c = color.Split(COLOR_SEP);

            if ((c.Length == 3) || (c.Length == 4)) return true;
            return false;
        }
    }
}
