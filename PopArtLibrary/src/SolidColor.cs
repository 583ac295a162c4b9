/*
 * Fills a rectangle, or a path when one is given, using the first brush that applies. A texture
 * brush is used when image use is on and the brush exists, a solid Color1 brush when Bool1 is set,
 * and otherwise a hatch brush in Color1 and Color2 whose style is the HatchStyle at index List1.
 * Opacity becomes the alpha of the solid and hatch colours. Settings come from a CSV string, XML,
 * a copy or constructor arguments. Setting Image loads the file and turns image use on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using RenleZa;

namespace PopArtLibrary
{
    public class SolidColor : Filter
    {
        private bool useImage = false;
        private Bitmap image = null;
        private TextureBrush imgBrush = null;

        public override void Init()
        {
            effectType = EffectType.SOLID_COLOR;

            List<string> slist = new List<string>();
            int solidIndex = 0;
            // solidIndex is the list position of BackwardDiagonal, which becomes the default
            // hatch. hatchItems and the shown names are filled in one order, so a List1 index
            // means the same style in both.
            foreach (HatchStyle hatchStyle in Enum.GetValues(typeof(HatchStyle)))
            {
                if (hatchStyle == HatchStyle.BackwardDiagonal) { solidIndex = hatchItems.Count; }
                hatchItems.Add(hatchStyle);
                slist.Add(hatchStyle.ToString());
            }

            info.Initialize(effectType, false, true, true, null, null, new BoolParameter(LanguageItem.BrushWithLines, false, LanguageItem.BrushWithLines_hover), null,
                new ColorParameter(LanguageItem.Brush1, Color.Black, LanguageItem.BrushColor1_title),
                new ColorParameter(LanguageItem.Brush2, Color.White, LanguageItem.BrushColor2_title),
                new ListParameter(LanguageItem.Hatches, solidIndex, LanguageItem.HatchesDescription_title, "",
                        slist.ToArray()
                    ));

            UseImage = false;
            this.opacity = 100;
        }

        public override IFilter Clone()
        {
            return (new SolidColor(this));
        }

        public override void OpenCSV(string file)
        {
            // Init resets every setting first, so fields missing from the string keep their
            // defaults.
            Init();
            try
            {
                if (!Utility.ValidString(file)) { return; }

                // The fields are Color1, Color2, hatch style name, opacity and Bool1, then
                // optionally an image file name and a use-image flag. A missing required field
                // throws and is reported below, and fields read before it stay set.
                string[] strs = filterIO.Split(file);
                int count = 0;

                info.Color1 = FilterIO.StringToColor(strs[count++]);
                info.Color2 = FilterIO.StringToColor(strs[count++]);
                this.hatchStyle = MyGraphics.GetHatchStyle(strs[count++]);
                this.opacity = Int32.Parse(strs[count++]);
                info.Bool1 = Boolean.Parse(strs[count++]);
                if (count < strs.Length) { imageName = strs[count++]; }
                // Loading the image turns image use on; a trailing flag read next can turn it off
                // again.
                if (imageName.Length != 0) { Image = imageName; }
                if (count < strs.Length) { useImage = Boolean.Parse(strs[count++]); }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        #region "For Drawable Objects"

        List<HatchStyle> hatchItems = new List<HatchStyle>();
        string imageName = "";

        public override void SetXML(bool save, XmlDocument xmlDoc, XmlElement xmlCustomData)
        {
            XML.SetBool(save, xmlDoc, xmlCustomData, "UseImage", ref useImage);
            XML.SetString(save, xmlDoc, xmlCustomData, "Image", ref imageName, imageName);

            // When loading, the image is reloaded from the stored name only if image use was
            // stored as on, which rebuilds the texture brush.
            if (!save && useImage) { this.Image = imageName; }
        }

        /// <summary>
        /// Constructor
        /// It initializes the settings.
        /// Brush set during instantiation
        /// </summary>
        public SolidColor()
        {
            Init();
        }
        public SolidColor(Color foreColor, Color backColor, HatchStyle hatchStyle, bool solid)
        {
            Init();
            info.Bool1 = solid;
            info.Color1 = foreColor;
            info.Color2 = backColor;
            // The style is set through the property after Init so that it is turned into its List1
            // index.
            this.hatchStyle = hatchStyle;
        }
        public SolidColor(SolidColor solidColor)
        {
            Init();
            info.Bool1 = solidColor.info.Bool1;
            info.Color1 = solidColor.info.Color1;
            info.Color2 = solidColor.info.Color2;
            info.List1 = solidColor.info.List1;
            this.opacity = solidColor.opacity;
            this.imageName = solidColor.Image;
            // Reloading by name gives the copy its own bitmap and texture brush. UseImage is
            // copied afterwards because loading forces it on.
            if (imageName.Length != 0) { Image = imageName; }
            this.UseImage = solidColor.UseImage;
        }

        /// <summary>
        /// Opacity property
        /// Gets and sets the opacity of the brush.
        /// </summary>
        public int Opacity
        {
            get { return this.opacity; }
            set { this.opacity = Utility.Clamp(value, 0, 100); }
        }

        /// <summary>
        /// Hatch Style
        /// </summary>
        public HatchStyle hatchStyle
        {
            get
            {
                // An out-of-range index, such as -1 after a style not in the list was set, falls
                // back to BackwardDiagonal.
                if (info.List1 >= 0 && info.List1 < hatchItems.Count)
                {
                    return hatchItems[info.List1];
                }
                return HatchStyle.BackwardDiagonal;
            }
            set
            {
                if (info.List1 >= 0 && info.List1 < hatchItems.Count)
                {
                    // IndexOf stores the first position holding the style, or -1 if it is absent;
                    // the index is only replaced while the current one is valid.
                    info.List1 = hatchItems.IndexOf(value);
                }
            }
        }
        /// <summary>
        /// UseImage
        /// </summary>
        public bool UseImage
        {
            get { return this.useImage; }
            set { this.useImage = value; }
        }

        /// <summary>
        /// Image
        /// </summary>
        public string Image
        {
            get { return imageName; }
            set
            {
                try
                {
                    // The old bitmap is released before loading. On success the texture brush is
                    // rebuilt around the new bitmap and image use is turned on.
                    Utility.DisposeImage(ref image);
                    image = MyImage.FromFile(value);
                    if (image != null)
                    {
                        if (imgBrush != null) { imgBrush.Dispose(); }
                        imgBrush = new TextureBrush(image);

                        imageName = value;
                        useImage = true;
                    }
                }
                catch
                {
                    // Any load failure drops the brush, clears the name and turns image use off,
                    // so Draw uses the solid or hatch brush instead.
                    if (imgBrush != null)
                    {
                        imgBrush.Dispose();
                        imgBrush = null;
                    }
                    imageName = "";
                    useImage = false;
                }
            }
        }

        /// <summary>
        /// Apply filter - For Drawable Objects - Adds filter to the same srcImg
        /// </summary>
        /// <param name="srcImg"></param>
        /// <returns></returns>
        public override Bitmap Apply(Bitmap srcImg)
        {
            // Drawing happens on a copy that covers the whole bitmap, so srcImg itself is left
            // unchanged.
            Bitmap bmp = (Bitmap)srcImg.Clone();
            Graphics g = Graphics.FromImage(bmp);
            Draw(g, new RectangleF(0, 0, bmp.Width, bmp.Height), null, 0);
            g.Dispose(); g = null;
            return bmp;
        }

        /// <summary>
        /// Fills a shape with a solid color / pattern, Image or texture
        /// </summary>
        /// <param name="g">Graphics object to draw with</param>
        /// <param name="layoutGraphicsPath">layoutGraphicsPath</param>
        /// <param name="layoutRectangle">layoutRectangle</param>
        /// <param name="rotationAngle">rotationAngle</param>
        public override void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle)
        {
            try
            {
                System.Drawing.Brush brush = null;
                bool disposeBrush = true;

                // The texture brush belongs to this filter and is reused across calls, so only
                // brushes created in this call are disposed.
                if (useImage && imgBrush != null)
                {
                    brush = imgBrush;
                    disposeBrush = false;
                }
                else if (info.Bool1)
                {
                    brush = new SolidBrush(Color.FromArgb(
                       MyGraphics.GetAlpha(this.opacity), info.Color1));
                }
                else
                {
                    brush = new HatchBrush(hatchStyle,
                        Color.FromArgb(MyGraphics.GetAlpha(opacity), info.Color1),
                        Color.FromArgb(MyGraphics.GetAlpha(opacity), info.Color2));
                }

                // Without a path the whole layout rectangle is filled; with a path only the path
                // is filled, and the rectangle is not used.
                if (layoutGraphicsPath == null)
                {
                    g.FillRectangle(brush, layoutRectangle);
                }
                else
                {
                    g.FillPath(brush, layoutGraphicsPath);
                }

                if (disposeBrush) { brush.Dispose(); }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        #endregion
    }
}
