/*
 * Holds the data of one image layer, which can be a vector, raster, graphics-path, polygon, circle
 * or placed-bitmap layer. Each constructor fills only the fields its kind uses and leaves the rest
 * at their defaults, so readers must check layerInfoType or test for null before using a field.
 * Selection gives the layer's position and falls back to the bitmap size when no size was stored.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RenleZa
{
    //Infos of layer
    public class LayerInfo
    {
        /// <summary>
        /// Tells which group of fields is meaningful; the vector, raster, path, polygon and circle
        /// constructors set it.
        /// </summary>
        public LayerInfoType layerInfoType;
        public Bitmap bm;	//Image
        public float angle;		//Rotation angle
        public GraphicsPath path;	//Graphic path
        public PointF[] points;		//Points of polygon
        public bool curve;
        public TextTool textTool;
        public Shape shape;
        public MCShape mcShape;
        public MCGradient mcGradient;

        /// <summary>
        /// Stays all-zero for path, polygon and circle layers, since their constructors never
        /// assign it.
        /// </summary>
        private RectangleF rect = new RectangleF(0, 0, 0, 0);			//Position

        //Position of layer
        public RectangleF Selection
        {
            // Fills in a missing size lazily: if width or height is zero and a bitmap exists, the
            // stored rectangle takes the bitmap size and keeps it for later calls, while X and Y
            // stay as they were. Example: rect (5, 7, 0, 0) with a 640×480 bitmap becomes (5, 7,
            // 640, 480). With no bitmap the zero-sized rect is returned as it is.
            get
            {
                if (rect.Width == 0 || rect.Height == 0)
                {
                    if (bm != null)
                    {
                        rect.Width = bm.Width;
                        rect.Height = bm.Height;
                    }
                }

                return rect;
            }
        }

        public string name = string.Empty; //String for the name of the Layer
        public int opacity = 100;
        public RectangleF circle = new RectangleF(0, 0, 0, 0);
        public Color color = Color.White;

        //Constructor for vector layer
        public LayerInfo(
            TextTool aTextTool,
            Shape aShape,
            MCShape aMCShape,
            MCGradient aMCGradient,
            RectangleF rect,
            string name
        )
        {
            layerInfoType = LayerInfoType.Vector;
            // Each tool argument is optional. For a non-null one the layer keeps a new instance
            // built from it rather than the caller's object, and a null one leaves the field null.
            if (aTextTool != null)
            {
                textTool = new TextTool(aTextTool);
            }
            if (aShape != null)
            {
                shape = new Shape(aShape);
            }
            if (aMCShape != null)
            {
                mcShape = new MCShape(aMCShape);
            }
            if (aMCGradient != null)
            {
                mcGradient = new MCGradient(aMCGradient);
            }
            this.rect = rect;
            this.name = name;
        }

        //Constructor for raster layer
        public LayerInfo(Bitmap bm, string name, int opacity = 100)
        {
            layerInfoType = LayerInfoType.Raster;
            this.bm = bm;
            // Reads bm.Width, so a null bitmap throws here; the layer starts at the origin with
            // the bitmap's size.
            this.rect = new RectangleF(0, 0, bm.Width, bm.Height);
            this.name = name;
            this.opacity = opacity;
        }

        //Constructor for Graphics-path layer
        public LayerInfo(
            GraphicsPath path,
            Color color,
            bool curve,
            string name
        )
        {
            layerInfoType = LayerInfoType.GraphicsPath;
            this.path = path;
            this.color = color;
            this.curve = curve;
            this.name = name;
        }

        //Constructor for polygon layer
        public LayerInfo(
            PointF[] points,
            Color color,
            bool curve,
            string name
        )
        {
            layerInfoType = LayerInfoType.Polygon;
            this.points = points;
            this.color = color;
            this.curve = curve;
            this.name = name;
        }

        //Constructor for circle layer
        public LayerInfo(RectangleF circle, Color color, string name)
        {
            layerInfoType = LayerInfoType.Circle;
            this.circle = circle;
            this.color = color;
            this.name = name;
        }

        //Constructor of bitmap layer and angle
        public LayerInfo(
            Bitmap bm,
            string name,
            int x,
            int y,
            float angle = 0,
            int opacity = 100
        )
        {
            // Shared setup for the placed-bitmap constructors, which then set the position
            // themselves from the given coordinates.
            SetLayerInfo(bm, name, angle, opacity);
            rect = new RectangleF(x, y, bm.Width, bm.Height);
        }

        public LayerInfo(Bitmap bm, string name, Rectangle rect, float angle = 0)
        {
            SetLayerInfo(bm, name, angle, 100);
            this.rect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        }

        //Konstruktor von Bitmap-Layer und Winkel
        public LayerInfo(
            Bitmap bm,
            string name,
            int x,
            int y,
            int w,
            int h,
            float angle
        )
        {
            SetLayerInfo(bm, name, angle, 100);
            // The size comes from w and h rather than from the bitmap, so the stored rect can
            // differ from bm's dimensions.
            rect = new RectangleF(x, y, w, h);
        }

        /// <summary>
        /// Assigns only the bitmap, name, angle and opacity and leaves rect and the type untouched,
        /// so calling it on an existing layer keeps its old position.
        /// </summary>
        public void SetLayerInfo(Bitmap bm, string name, float angle, int opacity)
        {
            this.bm = bm;
            this.name = name;
            this.angle = angle;
            this.opacity = opacity;
        }
    }
}
