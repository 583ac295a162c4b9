/*
 * Models an editable shape that repeats a pattern count times around a centre point. The shape can
 * be a regular polygon, a star, a cross, or a custom outline built from two, three or four rings
 * of points. Each ring point is described by a radius factor times r and an angle in degrees, and
 * GetPoints turns these into coordinates. The cached points array is rebuilt by the constructors,
 * the Count and Angle setters, MoveResize and XML loading, while SetPoint only changes the ring
 * parameters. Equals and SymmetricShapeIO cover the same full set of fields.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Xml;

namespace RenleZa
{
    public class SymmetricShape
    {
        public ShapeType shapeType;
        private int count; // The number of sides
        private bool curve;
        public PointF pcenter;
        private float r;
        /// <summary>
        /// Added to every start angle in radians so that angle 0 points straight up when y grows
        /// downward, as in System.Drawing. cos(3π/2) = 0 and sin(3π/2) = -1, which puts the first
        /// vertex directly above the centre.
        /// </summary>
        private double angle0 = 3 * Math.PI / 2;
        /// <summary>
        /// Overall rotation in degrees. GetPoints reads it only for the polygon, star and cross
        /// types; the ring types use their own angle fields, which the Angle setter shifts along
        /// with it.
        /// </summary>
        private double angle1;
        public PointF[] points;

        /// <summary>
        /// Inner radius factors for the star (fs) and the cross (fc), as fractions of r; SetPoint
        /// keeps them between 1/r and 1.
        /// </summary>
        private double fs;
        private double fc;
        /// <summary>
        /// Radius factors and angles for NSidedShape1: f11 with angle2 places the first point of
        /// each repetition, and f12 with angle3 places the second.
        /// </summary>
        private double f11;
        private double f12;
        private double angle2;
        private double angle3;

        /// <summary>
        /// Radius factors and angles for NSidedShape2, one pair per point of each repetition: f21
        /// with angle4, f22 with angle5, f23 with angle6.
        /// </summary>
        private double f21;
        private double f22;
        private double f23;
        private double angle4;
        private double angle5;
        private double angle6;

        /// <summary>
        /// Radius factors and angles for the four-point outline. GetPoints draws it for every type
        /// not matched earlier, and SetPoint edits it for NSidedShape3: f31 with angle7 through f34
        /// with angle10.
        /// </summary>
        private double f31;
        private double f32;
        private double f33;
        private double f34;
        private double angle7;
        private double angle8;
        private double angle9;
        private double angle10;

        /// <summary>
        /// Setting Count rebuilds points at once. No range check is made; with 0, GetPoints returns
        /// an empty array for every type.
        /// </summary>
        public int Count
        {
            get => count;
            set { 
                count = value; 
                points = GetPoints(pcenter, r); 
            }
        }

        /// <summary>
        /// Shifts every ring angle by the same delta, which keeps their offsets from angle1.
        /// Turning from 10 to 40 adds 30 to each, so an angle5 of 46 becomes 76. Points are rebuilt
        /// afterwards.
        /// </summary>
        public double Angle
        {
            get { return angle1; }
            set
            {
                double d = value - angle1;
                angle2 += d; angle3 += d; angle4 += d; angle5 += d; angle6 += d;
                angle7 += d; angle8 += d; angle9 += d; angle10 += d; angle1 = value;
                points = GetPoints(pcenter, r);
            }
        }

        public bool Curve { get => curve; set => curve = value; }

        public SymmetricShape Clone()
        {
            return new SymmetricShape(this);
        }

        /// <summary>
        /// Copies every field and then calls GetPoints, so the copy gets its own points array
        /// rather than sharing the source's.
        /// </summary>
        public SymmetricShape(SymmetricShape symmetricShape)
        {
            shapeType = symmetricShape.shapeType;
            count = symmetricShape.Count;
            curve = symmetricShape.Curve;
            pcenter = symmetricShape.pcenter;
            r = symmetricShape.r;
            angle0 = symmetricShape.angle0;
            angle1 = symmetricShape.angle1;
            fs = symmetricShape.fs;
            fc = symmetricShape.fc;
            f11 = symmetricShape.f11;
            f12 = symmetricShape.f12;
            angle2 = symmetricShape.angle2;
            angle3 = symmetricShape.angle3;
            f21 = symmetricShape.f21;
            f22 = symmetricShape.f22;
            f23 = symmetricShape.f23;
            angle4 = symmetricShape.angle4;
            angle5 = symmetricShape.angle5;
            angle6 = symmetricShape.angle6;
            f31 = symmetricShape.f31;
            f32 = symmetricShape.f32;
            f33 = symmetricShape.f33;
            f34 = symmetricShape.f34;
            angle7 = symmetricShape.angle7;
            angle8 = symmetricShape.angle8;
            angle9 = symmetricShape.angle9;
            angle10 = symmetricShape.angle10;
            points = GetPoints(pcenter, r);
        }

        /// <summary>
        /// Every field must match exactly, with floats compared by !=. The points arrays are
        /// compared element by element, so two shapes with separate arrays of equal coordinates
        /// compare equal.
        /// </summary>
        public bool Equals(SymmetricShape aSymmetricShape)
        {
            // Any exception during the comparison is reported through MyMsgBox.ErrorBoxDev, and
            // the shapes are then treated as unequal.
            try
            {
                if (aSymmetricShape == null)
                {
                    return false;
                }
                if (shapeType != aSymmetricShape.shapeType)
                {
                    return false;
                }
                if (count != aSymmetricShape.count)
                {
                    return false;
                }
                if (curve != aSymmetricShape.curve)
                {
                    return false;
                }
                if (!pcenter.Equals(aSymmetricShape.pcenter))
                {
                    return false;
                }
                if (r != aSymmetricShape.r)
                {
                    return false;
                }
                if (angle0 != aSymmetricShape.angle0)
                {
                    return false;
                }
                if (angle1 != aSymmetricShape.angle1)
                {
                    return false;
                }
                // Two null arrays count as equal, and one null against one non-null counts as
                // unequal. Otherwise SequenceEqual compares corresponding PointF values and fails
                // when the lengths differ.
                if (points == null ? aSymmetricShape.points != null : (aSymmetricShape.points == null || !points.SequenceEqual(aSymmetricShape.points)))
                {
                    return false;
                }
                if (fs != aSymmetricShape.fs)
                {
                    return false;
                }
                if (fc != aSymmetricShape.fc)
                {
                    return false;
                }
                if (f11 != aSymmetricShape.f11)
                {
                    return false;
                }
                if (f12 != aSymmetricShape.f12)
                {
                    return false;
                }
                if (angle2 != aSymmetricShape.angle2)
                {
                    return false;
                }
                if (angle3 != aSymmetricShape.angle3)
                {
                    return false;
                }
                if (f21 != aSymmetricShape.f21)
                {
                    return false;
                }
                if (f22 != aSymmetricShape.f22)
                {
                    return false;
                }
                if (f23 != aSymmetricShape.f23)
                {
                    return false;
                }
                if (angle4 != aSymmetricShape.angle4)
                {
                    return false;
                }
                if (angle5 != aSymmetricShape.angle5)
                {
                    return false;
                }
                if (angle6 != aSymmetricShape.angle6)
                {
                    return false;
                }
                if (f31 != aSymmetricShape.f31)
                {
                    return false;
                }
                if (f32 != aSymmetricShape.f32)
                {
                    return false;
                }
                if (f33 != aSymmetricShape.f33)
                {
                    return false;
                }
                if (f34 != aSymmetricShape.f34)
                {
                    return false;
                }
                if (angle7 != aSymmetricShape.angle7)
                {
                    return false;
                }
                if (angle8 != aSymmetricShape.angle8)
                {
                    return false;
                }
                if (angle9 != aSymmetricShape.angle9)
                {
                    return false;
                }
                if (angle10 != aSymmetricShape.angle10)
                {
                    return false;
                }
                return true;
            }
            catch (Exception err)
            {
                MyMsgBox.ErrorBoxDev(err);
            }
            return false;
        }

        /// <summary>
        /// Handles both saving and loading. With save true, it creates a new element named name in
        /// xmlDoc and the XML helpers write each field into it. With save false, xmlNode must be an
        /// XmlElement, and the same calls read values back into the fields through ref, so any
        /// field listed here is both saved and loaded.
        /// </summary>
        public XmlElement SymmetricShapeIO(bool save, XmlDocument xmlDoc, XmlNode xmlNode, string name)
        {
            // Stays null if creating the element or casting xmlNode throws; that null is returned
            // after the error is reported.
            XmlElement xmlElement = null;
            try
            {
                if (save)
                {
                    xmlElement = xmlDoc.CreateElement(string.Empty, name, string.Empty);
                }
                else
                {
                    xmlElement = (XmlElement)xmlNode;
                }

                // The enum is stored as its name, with NSidedPolygon passed as the default. On
                // load the string is parsed ignoring case; a name not in ShapeType throws, and the
                // catch below reports it.
                string value = Enum.GetName(typeof(ShapeType), shapeType);
                XML.SetString(save, xmlDoc, xmlElement, "ShapeType", ref value, "NSidedPolygon");
                if (!save)
                {
                    shapeType = (ShapeType)Enum.Parse(typeof(ShapeType), value, true);
                }

                // Each helper receives a default value after the ref field. Keep these element
                // names unchanged so that earlier saved files still load.
                XML.SetInt(save, xmlDoc, xmlElement, "Count", ref count, 5);
                XML.SetBool(save, xmlDoc, xmlElement, "Curve", ref curve, false);
                XML.SetPointF(save, xmlDoc, xmlElement, "Center", ref pcenter, new PointF(100, 100), 4);
                XML.SetFloat(save, xmlDoc, xmlElement, "R", ref r, 20.0f, 4);
                XML.SetDouble(save, xmlDoc, xmlElement, "Angle0", ref angle0, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "Angle1", ref angle1, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "Fs", ref fs, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "Fc", ref fc, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "F11", ref f11, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "F12", ref f12, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "Angle2", ref angle2, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "Angle3", ref angle3, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "F21", ref f21, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "F22", ref f22, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "F23", ref f23, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "Angle4", ref angle4, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "Angle5", ref angle5, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "Angle6", ref angle6, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "F31", ref f31, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "F32", ref f32, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "F33", ref f33, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "F34", ref f34, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "Angle7", ref angle7, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "Angle8", ref angle8, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "Angle9", ref angle9, 0);
                XML.SetDouble(save, xmlDoc, xmlElement, "Angle10", ref angle10, 0);

                // points is not stored in XML, so after loading it is rebuilt from the loaded
                // centre, radius and ring values.
                if (!save)
                {
                    points = GetPoints(pcenter, r);
                }
            }
            catch (Exception err)
            {
                MyMsgBox.ErrorBoxDev(err);
            }
            return xmlElement;
        }

        /// <summary>
        /// Builds a shape inscribed in rect and spreads the ring angles around a. 180 / count and
        /// 60 / count are integer divisions: with count 5 and a = 0, angle5 and angle6 become 21
        /// and 51, and angle7 to angle10 become -17, -12, 12 and 17. count must not be 0 here,
        /// since integer division by zero throws.
        /// </summary>
        public SymmetricShape(ShapeType type, int sideCount, RectangleF rect, double a, bool c)
        {
            shapeType = type;
            count = sideCount;
            curve = c;
            angle1 = a;
            angle2 = angle1;
            angle3 = angle1;
            angle4 = angle1;
            angle5 = angle1 + 180 / count - 15;
            angle6 = angle1 + 180 / count + 15;
            angle7 = angle1 - 60 / count - 5;
            angle8 = angle1 - 60 / count;
            angle9 = angle1 + 60 / count;
            angle10 = angle1 + 60 / count + 5;

            pcenter = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
            // The radius fits the shorter side and is at least 2, so a 100 × 60 rect gives r = 30
            // with the centre at the rect's middle.
            r = Math.Max(2, Math.Min(rect.Width / 2, rect.Height / 2));
            fs = fc = 0.6;
            f11 = 1; f12 = 0.5; f21 = 1; f22 = f23 = 0.6; f32 = f33 = 1; f31 = f34 = 0.8;

            points = GetPoints(pcenter, r);
        }

        /// <summary>
        /// Recentres and resizes to rect without touching the ring factors or angles, then rebuilds
        /// points. The minimum radius here is 1.
        /// </summary>
        public void MoveResize(RectangleF rect)
        {
            pcenter = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
            r = Math.Max(1, Math.Min(rect.Width / 2, rect.Height / 2));
            points = GetPoints(pcenter, r);
        }

        /// <summary>
        /// Computes points for another rectangle without changing this shape's centre, radius or
        /// cached points. Returns null when rect has no width or height.
        /// </summary>
        public PointF[] ScalePoints(RectangleF rect)
        {
            if (rect.Width == 0 || rect.Height == 0)
            {
                return null;
            }
            PointF pc = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
            float radius = Math.Max(1, Math.Min(rect.Width / 2, rect.Height / 2));
            return GetPoints(pc, radius);
        }

        /// <summary>
        /// Angles are converted from degrees to radians and offset by angle0. Each of the count
        /// repetitions is rotated by stepAngle = 2π / count, so count 5 steps by 72 degrees. Points
        /// are interleaved by repetition: with k points per repetition, repetition i occupies
        /// indices k·i to k·i + k - 1.
        /// </summary>
        public PointF[] GetPoints(PointF pc, float radius)
        {
            PointF[] p;
            double startAngle = angle1 * Math.PI / 180 + angle0;
            double stepAngle = 2 * Math.PI / count;
            // One vertex per repetition, on the circle of the given radius.
            if (shapeType == ShapeType.NSidedPolygon)
            {
                p = new PointF[count];
                for (int i = 0; i < count; i++)
                {
                    p[i] = new PointF((float)(pc.X + radius * Math.Cos(startAngle)), (float)(pc.Y + radius * Math.Sin(startAngle)));
                    startAngle += stepAngle;
                }
            }
            else if (shapeType == ShapeType.NPointedStar)
            {
                // Two points per repetition: an inner point at fs · radius on the step angle, then
                // an outer tip at full radius half a step later. With count 5, radius 100 and fs
                // 0.6, inner points sit 60 from the centre and each tip falls 36 degrees past its
                // inner point.
                p = new PointF[2 * count];
                double r0 = fs * radius;
                double halfAngle = stepAngle / 2;
                for (int i = 0; i < count; i++)
                {
                    p[2 * i] = new PointF((float)(pc.X + r0 * Math.Cos(startAngle)), (float)(pc.Y + r0 * Math.Sin(startAngle)));
                    p[2 * i + 1] = new PointF((float)(pc.X + radius * Math.Cos(startAngle + halfAngle)), (float)(pc.Y + radius * Math.Sin(startAngle + halfAngle)));
                    startAngle += stepAngle;
                }
            }
            else if (shapeType == ShapeType.NPointedCross)
            {
                p = new PointF[3 * count];
                double r0 = fc * radius;
                double halfAngle = stepAngle / 2;
                // Each arm's two outer corners sit at halfAngle ± angle. Since radius · sin(angle)
                // = r0 · sin(π / count), they lie as far from the arm's centre line as the
                // neighbouring inner corners, which gives arms with parallel sides. With fc 0.6
                // and count 4, angle is asin(0.6 · 0.707), about 25 degrees.
                double angle = Math.Asin(r0 / radius * Math.Sin(Math.PI / count));
                for (int i = 0; i < count; i++)
                {
                    p[3 * i] = new PointF((float)(pc.X + r0 * Math.Cos(startAngle)), (float)(pc.Y + r0 * Math.Sin(startAngle)));
                    p[3 * i + 1] = new PointF(pc.X + radius * (float)Math.Cos(startAngle + halfAngle - angle), pc.Y + radius * (float)Math.Sin(startAngle + halfAngle - angle));
                    p[3 * i + 2] = new PointF(pc.X + radius * (float)Math.Cos(startAngle + halfAngle + angle), pc.Y + radius * (float)Math.Sin(startAngle + halfAngle + angle));
                    startAngle += stepAngle;
                }
            }
            else if (shapeType == ShapeType.NSidedShape1)
            {
                p = new PointF[2 * count];
                double r0 = f11 * radius;
                double r1 = f12 * radius;
                // Unlike the three types above, the ring types ignore angle1 here and start from
                // their own angle fields, which already include any rotation.
                double startAngle2 = angle2 * Math.PI / 180 + angle0;
                double startAngle3 = angle3 * Math.PI / 180 + angle0;
                for (int i = 0; i < count; i++)
                {
                    p[2 * i] = new PointF((float)(pc.X + r0 * Math.Cos(startAngle2)), (float)(pc.Y + r0 * Math.Sin(startAngle2)));
                    p[2 * i + 1] = new PointF((float)(pc.X + r1 * Math.Cos(startAngle3)), (float)(pc.Y + r1 * Math.Sin(startAngle3)));
                    startAngle2 += stepAngle;
                    startAngle3 += stepAngle;
                }
            }
            else if (shapeType == ShapeType.NSidedShape2)
            {
                p = new PointF[3 * count];
                double r0 = f21 * radius;
                double r1 = f22 * radius;
                double r2 = f23 * radius;
                double startAngle4 = angle4 * Math.PI / 180 + angle0;
                double startAngle5 = angle5 * Math.PI / 180 + angle0;
                double startAngle6 = angle6 * Math.PI / 180 + angle0;
                for (int i = 0; i < count; i++)
                {
                    p[3 * i] = new PointF((float)(pc.X + r0 * Math.Cos(startAngle4)), (float)(pc.Y + r0 * Math.Sin(startAngle4)));
                    p[3 * i + 1] = new PointF((float)(pc.X + r1 * Math.Cos(startAngle5)), (float)(pc.Y + r1 * Math.Sin(startAngle5)));
                    p[3 * i + 2] = new PointF((float)(pc.X + r2 * Math.Cos(startAngle6)), (float)(pc.Y + r2 * Math.Sin(startAngle6)));
                    startAngle4 += stepAngle;
                    startAngle5 += stepAngle;
                    startAngle6 += stepAngle;
                }
            }
            else
            {
                // Any other type falls through to here and produces four points per repetition
                // from f31 to f34 and angle7 to angle10.
                p = new PointF[4 * count];
                double r0 = f31 * radius;
                double r1 = f32 * radius;
                double r2 = f33 * radius;
                double r3 = f34 * radius;
                double startAngle7 = angle7 * Math.PI / 180 + angle0;
                double startAngle8 = angle8 * Math.PI / 180 + angle0;
                double startAngle9 = angle9 * Math.PI / 180 + angle0;
                double startAngle10 = angle10 * Math.PI / 180 + angle0;
                for (int i = 0; i < count; i++)
                {
                    p[4 * i] = new PointF((float)(pc.X + r0 * Math.Cos(startAngle7)), (float)(pc.Y + r0 * Math.Sin(startAngle7)));
                    p[4 * i + 1] = new PointF((float)(pc.X + r1 * Math.Cos(startAngle8)), (float)(pc.Y + r1 * Math.Sin(startAngle8)));
                    p[4 * i + 2] = new PointF((float)(pc.X + r2 * Math.Cos(startAngle9)), (float)(pc.Y + r2 * Math.Sin(startAngle9)));
                    p[4 * i + 3] = new PointF((float)(pc.X + r3 * Math.Cos(startAngle10)), (float)(pc.Y + r3 * Math.Sin(startAngle10)));
                    startAngle7 += stepAngle;
                    startAngle8 += stepAngle;
                    startAngle9 += stepAngle;
                    startAngle10 += stepAngle;
                }
            }
            return p;
        }

        /// <summary>
        /// A square of side 2r around the centre, even when the shape was built from a wider rect.
        /// A 100 × 60 rect at the origin gives (20, 0, 60, 60).
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                return new RectangleF(pcenter.X - r, pcenter.Y - r, 2 * r, 2 * r);
            }
        }

        public bool IsPoint(PointF point, int index, int d)
        {
            return IsPoint(point.X, point.Y, index, d);
        }

        /// <summary>
        /// Hit test for a handle: true when the point lies strictly inside the square of half-size
        /// d around points[index]. With d = 4, the point must be less than 4 pixels away on each
        /// axis. index must lie within points; only a null or empty array is checked.
        /// </summary>
        public bool IsPoint(float px, float py, int index, int d)
        {
            if (points == null || points.Length == 0)
            {
                return false;
            }
            PointF p = points[index];
            if (px > p.X - d && px < p.X + d && py > p.Y - d && py < p.Y + d)
            {
                return true;
            }
            return false;
        }

        public void SetPoint(PointF p, int index)
        {
            SetPoint(p.X, p.Y, index);
        }

        /// <summary>
        /// Moves a handle and stores the result as a radius factor and an angle in the frame
        /// GetPoints uses. points is not rebuilt here, so the cached coordinates stay as they were
        /// until something recomputes them.
        /// </summary>
        public void SetPoint(float x, float y, int index)
        {
            // sideCount 點數不能調整
            if (shapeType == ShapeType.NSidedPolygon)
            {
                return;
            }
            // 調整半徑和角度
            double r1 = Math.Max(1, Math.Min(r, (float)Math.Sqrt((x - pcenter.X) * (x - pcenter.X) + (y - pcenter.Y) * (y - pcenter.Y)))) / r;
            double angle = Math.Atan2(y - pcenter.Y, x - pcenter.X);
            // Removing angle0 and converting to degrees matches how GetPoints adds it back. A
            // point straight above the centre gives atan2 = -π/2, and -π/2 - 3π/2 = -2π, which is
            // -360 degrees, the same direction as 0.
            angle = (angle - angle0) * 180 / Math.PI;

            // index picks a ring parameter pair counting from 1; an index outside the listed
            // values changes nothing.
            if (shapeType == ShapeType.NPointedStar && index == 1)
            {
                fs = r1;
                // angle 角度不用調整
            }
            else if (shapeType == ShapeType.NPointedCross && index == 1)
            {
                fc = r1;
                // angle 角度不用調整
            }
            else if (shapeType == ShapeType.NSidedShape1)
            {
                // For NSidedShape1, index 1 controls the first point of every repetition and index
                // 2 the second, matching p[2·i] and p[2·i + 1] in GetPoints.
                if (index == 1)
                {
                    f11 = r1;
                    angle2 = angle;
                }
                if (index == 2)
                {
                    f12 = r1;
                    angle3 = angle;
                }
            }
            else if (shapeType == ShapeType.NSidedShape2)
            {
                if (index == 1)
                {
                    f21 = r1;
                    angle4 = angle;
                }
                if (index == 2)
                {
                    f22 = r1;
                    angle5 = angle;
                }
                if (index == 3)
                {
                    f23 = r1;
                    angle6 = angle;
                }
            }
            else if (shapeType == ShapeType.NSidedShape3)
            {
                if (index == 1)
                {
                    f31 = r1;
                    angle7 = angle;
                }
                if (index == 2)
                {
                    f32 = r1;
                    angle8 = angle;
                }
                if (index == 3)
                {
                    f33 = r1;
                    angle9 = angle;
                }
                if (index == 4)
                {
                    f34 = r1;
                    angle10 = angle;
                }
            }
        }
    }
}
