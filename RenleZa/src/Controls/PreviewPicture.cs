/*
 * Draws a bitmap in a custom double-buffered control. It can draw it over a layer background
 * pattern, then overlays text-tool output, a watermark for free registrations and a single-line
 * border. Init supplies the shared settings and background color, and the watermark check needs
 * them. In Normal size mode, the control's own Location picks the visible rectangle, and a tile
 * map built on first use draws the image. In every other mode, or when the tile map reports it did
 * not draw, the image is stretched into the rectangle with bilinear interpolation. Setting Image
 * discards the tile map, so it is rebuilt from the new bitmap at the next paint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace RenleZa.Controls
{
    public class PreviewPicture : System.Windows.Forms.Control
    {
        #region Designer Code

        private System.ComponentModel.IContainer components = null;
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #endregion


        private StaticVariables staticVariables;
        private System.Drawing.Bitmap image;



        public PreviewPicture()
        {
            InitializeComponent();
            new RenleZa.Controls.SortTabIndex().Sort(this);
            // UserPaint with AllPaintingInWmPaint and OptimizedDoubleBuffer lets OnPaint draw
            // everything off-screen with no separate background erase, and ResizeRedraw repaints
            // the whole control whenever its size changes.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }


        public void Init(StaticVariables staticVariables)
        {
            this.staticVariables = staticVariables;
            // OnPaint clears with this color before drawing anything else.
            this.BackColor = staticVariables.bgColor;
        }



        public Bitmap Image
        {
            get
            {
                return image;
            }

            set
            {
                image = value;
                // The tile map was cut from the previous bitmap, so it is released and cleared
                // here, and OnPaint rebuilds it from the new image when needed.
                if (tileMap != null)
                {
                    tileMap.Dispose(); // don't be forget do this!
                    tileMap = null;
                }
            }
        }



        /// <summary>
        /// Only Normal gets its own path in OnPaint; every other value stretches the image to fill
        /// the client area.
        /// </summary>
        PictureBoxSizeMode sizeMode = PictureBoxSizeMode.StretchImage;
        [DefaultValue(PictureBoxSizeMode.StretchImage)]
        public System.Windows.Forms.PictureBoxSizeMode SizeMode
        {
            get
            {
                return sizeMode;
            }

            set
            {
                sizeMode = value;
            }
        }



        BorderStyle		borderStyle;
        [DefaultValue(BorderStyle.None)]
        public BorderStyle BorderStyle
        {
            get
            {
                return borderStyle;
            }

            set
            {
                borderStyle = value;
            }
        }



        /// <summary>
        /// Size of the enclosing area, used to cap the visible rectangle's extent in Normal mode;
        /// Rectangle.Empty means no cap.
        /// </summary>
        Rectangle parentRect = Rectangle.Empty;
        public Rectangle parentRectangle
        {
            set
            {
                parentRect = value;
            }
        }



        LayerBackGround layerBackGround = new LayerBackGround(8);
        bool drawLayerBackground = true;
        [DefaultValue(true)]
        public bool DrawLayerBackground
        {
            get
            {
                return drawLayerBackground;
            }

            set
            {
                drawLayerBackground = value;
            }
        }



        /// <summary>
        /// While true, OnPaint skips the text tool overlay.
        /// </summary>
        public bool			tracking;
        TileMap				tileMap;
        public TextTool			textTool;



        /// <summary>
        /// True when no valid bitmap is set or the image fits the client area in both dimensions;
        /// for example a 300x200 image in a 400x250 client is small, while a 500x200 image is not.
        /// </summary>
        public bool IsSmallImage
        {
            get
            {
                if (!Utility.ValidBitmap(image))
                    return true;

                Rectangle rect = ClientRectangle;

                if (image.Width <= rect.Width && image.Height <= rect.Height)
                    return true;

                return false;
            }
        }



        protected override void OnPaint(PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;

            try
            {
                g.Clear(this.BackColor);

                if (!Utility.ValidBitmap(image))
                    return;

                RectangleF rect = ClientRectangle;

                int imgWidth = 0;
                int imgHeight = 0;

                // Reading the size can throw; if it does, painting stops after the background
                // clear.
                try
                {
                    imgWidth = image.Width;
                    imgHeight = image.Height;
                }
                catch
                {
                    return;
                }

                bool handledDraw = false;

		if (sizeMode == PictureBoxSizeMode.Normal)
                {
                    int x2, y2;

                    // A coordinate of zero or less means the control sits that far past its
                    // parent's edge, so the visible part of the image starts at its negation.
                    int x = Location.X;
                    int y = Location.Y;

                    // With both coordinates positive, the client rectangle is kept. Otherwise each
                    // offset axis starts at the negated offset, and its extent is the image size
                    // plus the offset, capped by parentRect. For example x = -50 with a
                    // 400-pixel-wide image and parent width 300 gives x2 = min(300, 350) = 300, so
                    // the rectangle starts at 50 with width 300.
                    if (x > 0)
                    {
                        if (y > 0)
                        {
                            if (drawLayerBackground)
                                layerBackGround.Draw(g, rect, null);
                        }
                        else
                        {
                            y2 = imgHeight + y;
                            if (parentRect != Rectangle.Empty)
                                y2 = Math.Min(parentRect.Height, y2);

                            rect = new Rectangle(0, -y, imgWidth, y2);

                            if (drawLayerBackground)
                                layerBackGround.Draw(g, rect, null);
                        }
                    }
                    else
                    {
                        if (y > 0)
                        {
                            x2 = imgWidth + x;
                            if (parentRect != Rectangle.Empty)
                                x2 = Math.Min(parentRect.Width, x2);

                            rect = new Rectangle(-x, 0, x2, imgHeight);

                            if (drawLayerBackground)
                                layerBackGround.Draw(g, rect, null);
                        }
                        else
                        {
                            x2 = imgWidth + x;
                            if (parentRect != Rectangle.Empty)
                                x2 = Math.Min(parentRect.Width, x2);

                            y2 = imgHeight + y;
                            if (parentRect != Rectangle.Empty)
                                y2 = Math.Min(parentRect.Height, y2);

                            rect = new Rectangle(-x, -y, x2, y2);

                            if (drawLayerBackground)
                                layerBackGround.Draw(g, rect, null);
                        }
                    }

                    g.Save();

                    // The tile map is built once per bitmap and reused across paints until Image
                    // is reassigned.
                    if (tileMap == null)
                    {
                        tileMap = new TileMap();
                        tileMap.CreateTiles(image);
                    }

                    // Drawing is clipped to the visible rectangle, and the result of Draw decides
                    // whether the stretched fallback below still runs.
                    g.Clip = new Region(rect);
                    handledDraw = tileMap.Draw(false, g, image, rect, ClientRectangle, 100);
                    g.ResetClip();
                }

                // In non-Normal modes rect is still the full client area here; in Normal mode it
                // is the visible rectangle computed above.
                if (!handledDraw)
                {
                    g.InterpolationMode = InterpolationMode.Bilinear;

                    if (drawLayerBackground)
                        layerBackGround.Draw(g, rect, null);

                    g.DrawImage(image, Utility.GetIntRectangle(rect), 0, 0, imgWidth, imgHeight, GraphicsUnit.Pixel);
                }


                if (textTool != null && !tracking)
		{
		    if (sizeMode == PictureBoxSizeMode.Normal) 
			textTool.Draw(g, rect, null);
		    else
		    {
			// Scales the text overlay by the displayed width as a percentage of the image width; a
			// 200-pixel-wide area showing an 800-pixel image gives 25. ScaleBack then restores the
			// text tool's own scale.
			textTool.ScaleFilter(100 * rect.Width / imgWidth, 1);
			textTool.Draw(g, rect, null);
			textTool.ScaleBack();
		    }
		}
            }
            catch (Exception ex)
            {
                // Errors here are reported without ending the paint, so the watermark and border
                // below are still drawn.
                MyMsgBox.ErrorBoxDev(this, ex);
            }


            try
            {
                // Drawn only after Init has supplied settings, and only for the free registration
                // type.
                if (staticVariables != null && staticVariables.regType == Watermarker.RegisterType.Free)
                    Watermarker.Draw(g, ClientRectangle.Width, ClientRectangle.Height);


                if (borderStyle == BorderStyle.FixedSingle)
                {
                    Rectangle rect = ClientRectangle;
                    // Width and height are reduced by one so the right and bottom border lines
                    // fall inside the client area.
                    g.DrawRectangle(Pens.Black, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }
    }
}
