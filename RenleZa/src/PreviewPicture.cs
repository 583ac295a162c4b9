/*
 * A custom-painted control that shows a bitmap at actual size, offset by the control's own
 * Location, or stretched to the client area, with an optional layer background, text overlay,
 * watermark and border. In Normal mode the visible part is computed from Location and parentRect
 * and drawn through a TileMap that is built lazily and dropped whenever Image is replaced. If
 * tiling reports nothing drawn, or in any other mode, the whole bitmap goes through DrawImage.
 * Init supplies the background colour and the StaticVariables used for the watermark check.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace RenleZa
{
    /// <summary>
    /// This control shows a scaled image depending on the current settings passed during initialization.
    /// </summary>
    public class PreviewPicture : Control
    {
        /// <summary>
        /// Only Normal gets special handling in OnPaint; every other mode stretches the image over
        /// the client area.
        /// </summary>
        private PictureBoxSizeMode sizeMode = PictureBoxSizeMode.StretchImage;
        private Bitmap image;
        private BorderStyle borderStyle;
        /// <summary>
        /// While true, OnPaint skips the text overlay.
        /// </summary>
        public bool tracking = false;
        /// <summary>
        /// Empty means no cap; otherwise its width and height cap the drawn area in Normal mode.
        /// </summary>
        private Rectangle parentRect = Rectangle.Empty;
        private bool drawLayerBackground = true;
        private LayerBackGround layerBackGround = new LayerBackGround();
        /// <summary>
        /// Built from image on the first Normal-mode paint and disposed when Image changes, so a
        /// new bitmap gets new tiles.
        /// </summary>
        private TileMap tileMap;
        public TextTool textTool;
        /// <summary>
        /// Null until Init runs; OnPaint then skips the watermark check.
        /// </summary>
        private StaticVariables staticVariables;

		public PreviewPicture()
        {
            InitializeComponent();
            // Styles enable double buffering and a repaint on every resize, since OnPaint clears
            // and redraws everything.
            new SortTabIndex().Sort(this);
            // Prevent the control from flickering when its redrawn
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// Sets BackColor, the colour OnPaint clears to before drawing.
        /// </summary>
        public void Init(StaticVariables staticVariables)
        {
            this.staticVariables = staticVariables;
			BackColor = staticVariables.bgColor;
        }

        /// <summary>
        /// Image for screen, it may be a bigger version of original
        /// </summary>
        public Bitmap Image
        {
            get
            {
                return image;
            }
            set
            {
                // Only the reference is stored; the cached tiles are discarded so the next Normal
                // paint rebuilds them from this bitmap.
                image = value;
                if (tileMap != null)
                {
                    tileMap.Dispose(); tileMap = null;
                }
            }
        }

        [DefaultValue(PictureBoxSizeMode.StretchImage)]
        public PictureBoxSizeMode SizeMode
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

        public Rectangle parentRectangle
        {
            set
            {
                parentRect = value;
            }
        }

        /// <summary>
        /// checks whether image width and height is smaller than control width and height
        /// </summary>
        public bool IsSmallImage
        {
            get
            {
                // An invalid or missing image counts as small. Example: a 300x200 image in a
                // 400x200 client area is small; 401 wide would not be.
                if (!Utility.ValidBitmap(image))
                    return true;
                Rectangle rect = ClientRectangle;
                if ((image.Width <= rect.Width) && (image.Height <= rect.Height))
                    return true;
                else
                    return false;
            }
        }

        // The OnPaint method draws the image to the control.
        protected override void OnPaint(PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;
            try
            {
                g.Clear(BackColor);
                if (!Utility.ValidBitmap(image))
                    return;
                // Draw the resized image to the client rectangle:
                RectangleF destRect = ClientRectangle;
                int imgWidth = 0;
                int imgHeight = 0;
                try
                {
                    imgWidth = image.Width; imgHeight = image.Height;
                }
                catch { return; }
                bool tiled = false;

                // Location acts as a scroll offset: on an axis where it is zero or negative,
                // destRect starts at its negation and its size is capped by parentRect. Example:
                // Location (-50, 10), image 800x600, parent width 400 gives right = min(400, 750)
                // = 400 and destRect (50, 0, 400, 600).
                if (sizeMode == PictureBoxSizeMode.Normal)
                {
                    int tempX = Location.X;
                    int tempY = Location.Y;
                    int right = imgWidth + tempX;
                    int bottom = imgHeight + tempY;

                    if (tempX > 0)
                    {
                        // When both offsets are positive, destRect stays the client rectangle.
                        if (tempY > 0)
                        {
                            if (drawLayerBackground)
                            {
                                layerBackGround.Draw(g, destRect, null, 0);
                            }
                        }
                        else
                        {
                            if (parentRect != Rectangle.Empty)
                                bottom = Math.Min(parentRect.Height, imgHeight + tempY);
                            destRect = new Rectangle(0, -tempY, imgWidth, bottom);
                            if (drawLayerBackground)
                            {
                                layerBackGround.Draw(g, destRect, null, 0);
                            }
                        }
                    }
                    else
                    {
                        if (tempY > 0)
                        {
                            if (parentRect != Rectangle.Empty)
                                right = Math.Min(parentRect.Width, imgWidth + tempX);
                            destRect = new Rectangle(-tempX, 0, right, imgHeight);
                            if (drawLayerBackground)
                            {
                                layerBackGround.Draw(g, destRect, null, 0);
                            }
                        }
                        else
                        {
                            if (parentRect != Rectangle.Empty)
                                right = Math.Min(parentRect.Width, imgWidth + tempX);
                            if (parentRect != Rectangle.Empty)
                                bottom = Math.Min(parentRect.Height, imgHeight + tempY);
                            destRect = new Rectangle(-tempX, -tempY, right, bottom);
                            if (drawLayerBackground)
                            {
                                layerBackGround.Draw(g, destRect, null, 0);
                            }
                        }
                    }
                    g.Save();
                    if (tileMap == null)
                    {
                        tileMap = new TileMap();
                        tileMap.CreateTiles(image);
                    }
                    // Clipped to destRect so only the visible part is painted; ResetClip restores
                    // the full area for the overlays.
                    g.Clip = new System.Drawing.Region(destRect);
                    // Draw reports whether tiling produced output; false falls through to the
                    // plain DrawImage path below.
                    tiled = tileMap.Draw(false, g, image, destRect, ClientRectangle, 100, null, null, false);
                    g.ResetClip();
                }
                // Also the path for every non-Normal mode, where destRect is the whole client
                // area, so the image is stretched with bilinear filtering.
                if (!tiled)
                {
                    g.InterpolationMode = InterpolationMode.Bilinear;
                    if (drawLayerBackground)
                    {
                        layerBackGround.Draw(g, destRect, null, 0);
                    }
                    // The source is the full bitmap in pixels; the destination is rounded through
                    // Utility.GetIntRectangle.
                    g.DrawImage(image, Utility.GetIntRectangle(destRect), 0, 0, imgWidth, imgHeight, GraphicsUnit.Pixel);
                }
                if (textTool != null && !tracking)
                {
                    if (sizeMode == PictureBoxSizeMode.Normal)
                    {
                        ((Filter)textTool).Draw(g, destRect, null, 0);
                    }
                    else
                    {
                        // Scale as a percentage of shown width over image width: 400 px shown for
                        // an 800 px image gives 50. ScaleBack after Draw restores the tool for the
                        // next paint.
                        float scaleFactor = (100.0f * destRect.Width) / imgWidth;
                        textTool.ScaleFilter(scaleFactor, 1);
                        ((Filter)textTool).Draw(g, destRect, null, 0);
                        textTool.ScaleBack();
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            // A separate try, so the watermark and border are still drawn when image painting
            // threw; the early returns above skip them.
            try
            {
                // The watermark is drawn only when Init supplied StaticVariables whose regType is
                // 0.
                if (staticVariables != null && staticVariables.regType == 0)
                    Watermarker.Draw(g, ClientRectangle.Width, ClientRectangle.Height);
                if (borderStyle == BorderStyle.FixedSingle)
                {
                    Rectangle rect = ClientRectangle;
                    // Width and height minus one keep the right and bottom edges inside the client
                    // area.
                    g.DrawRectangle(Pens.Black, new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1));
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Releases the designer container, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
