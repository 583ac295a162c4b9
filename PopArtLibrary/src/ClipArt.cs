/*
 * Renders one clip-art shape, chosen by index from a list of ClipArtItem paths, as a blurred
 * bevel. The bevel is filled with a solid color, a gradient or a tiled image, and can have a
 * background fill and a blurred drop shadow. Settings come from random generation, a '#'-separated
 * string, XML or another instance, and they pass through the same properties, several of which
 * clamp or derive values. Apply clones the source bitmap and hands its Graphics to Draw. Draw
 * either outlines the shape for the selection effect or sizes and centres it and calls DrawBevel.
 * DrawBevel builds blurred masks off-screen, mixes them per pixel with the fill colors, then
 * paints the result through the shape path.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Filter that draws a clip-art shape; the shape is chosen by clipIndex from clipArtItems, and
    /// the fill, background and shadow follow the fields below.
    /// </summary>
    public class ClipArt : Filter
    {
        /// <summary>
        /// Shape list. The copy constructor assigns the same list reference, so clones share it.
        /// Drawing reads clipArtItems[clipIndex].gp, so the list must be non-null and non-empty
        /// before Draw or GetGraphicsPath runs.
        /// </summary>
        public List<ClipArtItem> clipArtItems;
        /// <summary>
        /// Raw index into clipArtItems; the ClipArtIndex property clamps it, but the drawing
        /// methods read this field directly.
        /// </summary>
        public int clipIndex;
        private bool stretchClipArt;
        /// <summary>
        /// Brush chosen per Draw call; it is either imgBrush1 (kept) or a brush created in Draw and
        /// disposed there.
        /// </summary>
        private Brush brush1;
        private int width;
        private int height;
        private int blur;
        private bool flipX;
        private bool flipY;
        private bool background;
        private bool useGradient1;
        private bool useGradient2;
        private bool shadow;
        private int shadowX;
        private int shadowY;
        private Color shadowColor;
        private int shadowStrength;
        private int shadowBlur;
        private bool useImage1;
        private Bitmap image1;
        /// <summary>
        /// Tiling brush built from image1 by the Image1 setter; Draw and DrawBevel use it only
        /// while useImage1 is also true.
        /// </summary>
        private TextureBrush imgBrush1;
        public MCGradient mcGradient1 = new MCGradient();
        public MCGradient mcGradient2 = new MCGradient();
        private string imageName1 = "";
        /// <summary>
        /// Scale percentage from the last ScaleFilter call, reset to 100 by ScaleBack.
        /// </summary>
        private float scalefilter = 100f;
        /// <summary>
        /// Shadow offsets saved by ScaleFilter so ScaleBack can restore the unscaled values.
        /// </summary>
        private int orgShadowX;
        private int orgShadowY;
        /// <summary>
        /// Pens for the selection outline; Init gives both a 4-on, 4-off dash pattern, and only
        /// blackPen is drawn with it.
        /// </summary>
        private System.Drawing.Pen whitePen = new System.Drawing.Pen(System.Drawing.Color.White);
        private System.Drawing.Pen blackPen = new System.Drawing.Pen(System.Drawing.Color.Black);

        /// <summary>
        /// Resets every setting to its default; OpenCSV and both constructors call it first, so
        /// fields not overwritten afterwards keep these values.
        /// </summary>
        public override void Init()
        {
            effectType = EffectType.BegoniaBevel;

            Width = 100;
            Height = 100;
            Blur = 20;

            FlipX = false;
            FlipY = false;

            Opacity = 100;

            Background = true;

            // Shadow
            Shadow = false;
            // Defaults: shadow offset 10,10 pixels, half strength, blur 25; shadowColor is set on
            // the field, so its alpha stays opaque rather than being derived from strength.
            ShadowX = 10;
            ShadowY = 10;
            shadowColor = Color.Gray;
            ShadowStrength = 50;
            ShadowBlur = 25;

            blackPen.DashStyle = whitePen.DashStyle = DashStyle.Custom;
            blackPen.DashPattern = whitePen.DashPattern = new float[2] { 4, 4 };
        }

        /// <summary>
        /// Returns a new ClipArt built by the copy constructor with the same effect type and
        /// settings.
        /// </summary>
        public override IFilter Clone()
        {
            return new ClipArt(effectType, this);
        }

        public override int PresetCount()
        {
            return 0;
        }

        /// <summary>
        /// Despite the name, the argument is the settings string itself, not a path. It has
        /// '#'-separated fields in a fixed order: twelve required fields, then optional trailing
        /// ones read only while fields remain. A parse failure or too few required fields throws;
        /// the error goes to MyMsgBox.ErrorBoxDev, and the fields parsed before it keep their new
        /// values.
        /// </summary>
        public override void OpenCSV(String file)
        {
            Init();
            try
            {
                // Empty or invalid input leaves the Init defaults in place.
                if ( !Utility.ValidString(file) ) return;

                int i = 0;
                String[] sa = file.Split(new char[1] { '#' });
                Width = int.Parse(sa[i++]);
                Height = int.Parse(sa[i++]);
                Blur = int.Parse(sa[i++]);
                Opacity = int.Parse(sa[i++]);

                Color1 = FilterIO.StringToColor(sa[i++]);  // color
                Color2 = FilterIO.StringToColor(sa[i++]);
                Color4 = FilterIO.StringToColor(sa[i++]);
                Background = bool.Parse(sa[i++]);   // Background
                UseGradient1 = bool.Parse(sa[i++]);
                UseGradient2 = bool.Parse(sa[i++]);
                GradientColor1.OpenCSV(sa[i++]);
                GradientColor2.OpenCSV(sa[i++]);

                if (i < sa.Length) ShadowX = int.Parse(sa[i++]);
                if (i < sa.Length) ShadowY = int.Parse(sa[i++]);
                if (i < sa.Length) ShadowStrength = int.Parse(sa[i++]);
                if (i < sa.Length) ShadowBlur = int.Parse(sa[i++]);
                if (i < sa.Length) Shadow = bool.Parse(sa[i++]);
                if (i < sa.Length) ShadowColor = FilterIO.StringToColor(sa[i++]);
                if (i < sa.Length) imageName1 = sa[i++];
                // Loading the image sets useImage1 to true on success, so the stored UseImage1
                // flag on the next line is read afterwards and overrides it.
                if (imageName1.Length != 0) Image1 = imageName1;
                if (i < sa.Length) UseImage1 = bool.Parse(sa[i++]);
                // The name is matched against the "fontFamily character" strings of clipArtItems;
                // an unmatched name leaves the index unchanged.
                if (i < sa.Length) ClipArtName = sa[i++];

                if (i < sa.Length) FlipX = bool.Parse(sa[i++]);
                if (i < sa.Length) FlipY = bool.Parse(sa[i++]);
                if (i < sa.Length) StretchClipArt = bool.Parse(sa[i++]);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Reads or writes all settings through the same ref calls, with save choosing the
        /// direction, so the element and attribute names must stay in step for both. UseImage1 and
        /// Image1 appear under both "ForeGround" and "Image1"; on load the "Image1" element is read
        /// last.
        /// </summary>
        public override void SetXML(bool save, XmlDocument xmlDoc, XmlElement xmlCustomData)
        {
            XmlElement xmlElement = null;
            xmlElement = XML.GetElement(save, xmlDoc, xmlCustomData, "Style");
            XML.SetInt(save, xmlDoc, xmlElement, "Width", ref width);
            XML.SetInt(save, xmlDoc, xmlElement, "Height", ref height);
            XML.SetInt(save, xmlDoc, xmlElement, "Blur", ref blur);
            XML.SetInt(save, xmlDoc, xmlElement, "Opacity", ref opacity);
            
            xmlElement = XML.GetElement(save, xmlDoc, xmlCustomData, "ForeGround");
            XML.SetBool(save, xmlDoc, xmlElement, "UseGradient1", ref useGradient1);
            XML.SetFilter(save, xmlDoc, xmlElement, "MCGradient1", mcGradient1);
            XML.SetBool(save, xmlDoc, xmlElement, "UseGradient2", ref useGradient2);
            XML.SetFilter(save, xmlDoc, xmlElement, "MCGradient2", mcGradient2);
            XML.SetBool(save, xmlDoc, xmlElement, "UseImage1", ref useImage1);
            XML.SetString(save, xmlDoc, xmlElement, "Image1", ref imageName1, imageName1, null, null);

            xmlElement = XML.GetElement(save, xmlDoc, xmlCustomData, "Background");
            XML.SetBool(save, xmlDoc, xmlElement, "Background", ref background);

            xmlElement = XML.GetElement(save, xmlDoc, xmlCustomData, "Shadow");
            XML.SetBool(save, xmlDoc, xmlElement, "Shadow", ref shadow);
            XML.SetInt(save, xmlDoc, xmlElement, "ShadowX", ref shadowX);
            XML.SetInt(save, xmlDoc, xmlElement, "ShadowY", ref shadowY);
            XML.SetInt(save, xmlDoc, xmlElement, "ShadowStrength", ref shadowStrength);
            XML.SetInt(save, xmlDoc, xmlElement, "ShadowBlur", ref shadowBlur);
            XML.SetColor(save, xmlDoc, xmlElement, "ShadowColor", ref shadowColor);

            xmlElement = XML.GetElement(save, xmlDoc, xmlCustomData, "Image1");
            XML.SetBool(save, xmlDoc, xmlElement, "UseImage1", ref useImage1);
            XML.SetString(save, xmlDoc, xmlElement, "Image1", ref imageName1, imageName1, null, null);

            xmlElement = XML.GetElement(save, xmlDoc, xmlCustomData, "ClipArt");
            // The clip art is stored by name rather than index, so a saved document still finds
            // the shape if the list order changes.
            string val = ClipArtName;
            XML.SetString(save, xmlDoc, xmlElement, "ClipArtName", ref val, val, null, null);
            XML.SetBool(save, xmlDoc, xmlElement, "FlipX", ref flipX);
            XML.SetBool(save, xmlDoc, xmlElement, "FlipY", ref flipY);
            XML.SetBool(save, xmlDoc, xmlElement, "StretchClipArt", ref stretchClipArt);
            
            // After loading, values read straight into fields are pushed back through the setters.
            // This reloads the image bitmap and brush, and turns the stored name back into a clip
            // index.
            if ( !save )
            {
                Blur = blur;
                Opacity = opacity;
                if ( useImage1 )
                    Image1 = imageName1;
                ClipArtName = val;
            }
	    }

        /// <summary>
        /// Reports 24 parameter slots for the effect browser.
        /// </summary>
        public override int GetParamCount() { return 24; }

        /// <summary>
        /// Any index re-randomizes the whole filter through RandomValues at the browser image size.
        /// </summary>
        public override void SetParam(int index)
        {
            RandomValues(Settings.EFFECT_BROWSER_IMG_SIZE);
        }

        /// <summary>
        /// Randomizes the filter first, then returns a name that depends only on language and
        /// effectType.
        /// </summary>
        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return LP.Name(language, effectType);
        }

        /// <summary>
        /// Scales the shadow offsets by aScale percent for rendering at another size; for example
        /// ShadowX 10 with aScale 50 becomes 5. The originals are saved first, so ScaleBack must
        /// follow before scaling again, or the saved values will already be scaled.
        /// </summary>
        public override void ScaleFilter(float aScale, int par1)
        {
            scalefilter = aScale;
            orgShadowX = ShadowX;
            orgShadowY = ShadowY;
            try
            {
                if ( ShadowX != 0 )
                    ShadowX = (int)(ShadowX * aScale / 100);

                if ( ShadowY != 0 )
                    ShadowY = (int)(ShadowY * aScale / 100);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        public override void ScaleBack()
        {
            scalefilter = 100f;
            ShadowX = orgShadowX;
            ShadowY = orgShadowY;
        }        

        /// <summary>
        /// Full randomization, including shape choice and shadow; w is passed on but not used in
        /// the body shown.
        /// </summary>
        public void RandomValues(int w)
        {
            RandomValues(true, w);
        }

        /// <summary>
        /// With all set to false, the shape index and shadow settings are kept, and size, blur,
        /// background, colors and gradients are re-randomized. An empty clipArtItems list with all
        /// set to true lets Utility.Rand decide the index, and later drawing then fails.
        /// </summary>
        public void RandomValues(bool all, int w)
        {
            try
            {
                if (all) 
                    clipIndex = Utility.Rand(rand, clipArtItems.Count);

                Width = 80;
                // Stretched shapes get a height from 50 upward in steps of 10; unstretched shapes
                // stay square at Width.
                if (StretchClipArt)
                    Height = 50 + 10 * Utility.Rand(rand, 6);
                else
                    Height = Width;

                Blur = Utility.Rand(rand, 41);

                if (all)
                {
                    // Shadow is on only when the random pick is 0.
                    Shadow = Utility.Rand(rand, 2) != 0 ? false : true;
                    ShadowX = Utility.Rand(rand, -20, +41);
                    // Unless the pick from Utility.Rand(rand, 3) is 0, the shadow falls diagonally
                    // with ShadowY equal to ShadowX.
                    ShadowY = Utility.Rand(rand, 3) != 0 ? ShadowX : Utility.Rand(rand, -20, 41);
                    // Assigned before ShadowStrength below, so its alpha uses the strength already
                    // in place, not the new one.
                    ShadowColor = Color.Black;
                    ShadowStrength = Utility.Rand(rand, 20, 61);
                    ShadowBlur = Utility.Rand(rand, 61);
                }

                Background = Utility.Rand(rand, 2) == 0;
                Color1 = ColorSpace.PMS.RandomColor(rand, false);
                Color2 = ColorSpace.PMS.RandomColor(rand, false);

                UseGradient1 = Utility.Rand(rand, 2) == 0;
                UseGradient2 = Utility.Rand(rand, 3) == 0;
                if (UseGradient1)
                    mcGradient1.RandomValues();
                if (UseGradient2)
                    mcGradient2.RandomValues();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// The list must be assigned before Init and RandomValues, because RandomValues picks an
        /// index from it.
        /// </summary>
        public ClipArt(EffectType effectType, List<ClipArtItem> items)
        {
            clipArtItems = items;
            Init();
            this.effectType = effectType;
            RandomValues(0);
        }

        /// <summary>
        /// Copies settings from another instance. The image is reloaded from its file name instead
        /// of sharing the bitmap. clipArtItems is assigned before ClipArtIndex so the index is
        /// clamped against the right list.
        /// </summary>
        public ClipArt(EffectType effectType, ClipArt clipArt)
        {
            Init();

            this.effectType = effectType;
            Width = clipArt.Width;
            Height = clipArt.Height;
            Blur = clipArt.Blur;
            Color1 = clipArt.Color1;
            Color2 = clipArt.Color2;
            Color4 = clipArt.Color4;
            Background = clipArt.Background;
            Opacity = clipArt.Opacity;

            Shadow = clipArt.Shadow;
            ShadowX = clipArt.ShadowX;
            ShadowY = clipArt.ShadowY;
            // ShadowColor's setter derives alpha from the current shadowStrength, which at this
            // point is still the Init value of 50.
            ShadowColor = clipArt.ShadowColor;
            ShadowStrength = clipArt.ShadowStrength;
            ShadowBlur = clipArt.ShadowBlur;

            UseGradient1 = clipArt.UseGradient1;
            UseGradient2 = clipArt.UseGradient2;
            // The setter disposes the Init gradient and stores a new MCGradient built from the
            // source's gradient.
            GradientColor1 = clipArt.GradientColor1;
            GradientColor2 = clipArt.GradientColor2;

            imageName1 = clipArt.Image1;
            if (imageName1.Length != 0) Image1 = imageName1;
            UseImage1 = clipArt.UseImage1;

            clipArtItems = clipArt.clipArtItems;
            ClipArtIndex = clipArt.ClipArtIndex;

            StretchClipArt = clipArt.StretchClipArt;
            FlipX = clipArt.FlipX;
            FlipY = clipArt.FlipY;
        }

        public bool UseGradient1
        {
            get { return useGradient1; }
            set { useGradient1 = value; }
        }

        public bool UseGradient2
        {
            get { return useGradient2; }
            set { useGradient2 = value; }
        }

        /// <summary>
        /// The setter disposes the current gradient before storing a new MCGradient constructed
        /// from value.
        /// </summary>
        public MCGradient GradientColor1
        {
            get { return mcGradient1; }
            set
            {
                if (mcGradient1 != null)
                {
                    mcGradient1.Dispose();
                    mcGradient1 = null;
                }
                mcGradient1 = new MCGradient(value);
            }
        }

        public MCGradient GradientColor2
        {
            get { return mcGradient2; }
            set
            {
                if (mcGradient2 != null)
                {
                    mcGradient2.Dispose();
                    mcGradient2 = null;
                }
                mcGradient2 = new MCGradient(value);
            }
        }

        public bool UseImage1
        {
            get { return useImage1; }
            set { useImage1 = value; }
        }

        /// <summary>
        /// Setting a file name disposes the old bitmap, loads the new one and, on success, rebuilds
        /// imgBrush1, stores the name and sets useImage1 to true. If loading returns null, the old
        /// name and brush are left in place. If loading throws, the brush is released, the name is
        /// cleared and useImage1 goes false.
        /// </summary>
        public string Image1
        {
            get { return imageName1; }
            set
            {
                try
                {
                    Utility.DisposeImage(ref image1);
                    image1 = MyImage.FromFile(value);
                    if (image1 != null)
                    {
                        if (imgBrush1 != null) imgBrush1.Dispose();
                        imgBrush1 = new TextureBrush(image1);
                        imageName1 = value;
                        useImage1 = true;
                    }
                }
                catch
                {
                    if (imgBrush1 != null)
                    {
                        imgBrush1.Dispose();
                        imgBrush1 = null;
                    }
                    imageName1 = "";
                    useImage1 = false;
                }
            }
        }

        /// <summary>
        /// Clamps clipIndex into 0..Count-1 on both get and set, storing the clamped value; for
        /// example 12 with 5 items gives 4 and -3 gives 0. With an empty list, Count-1 is -1, so
        /// the index becomes -1.
        /// </summary>
        public int ClipArtIndex
        {
            get
            {
                clipIndex = Math.Max(0, clipIndex);
                if ( clipArtItems != null )
                    clipIndex = Math.Min(clipIndex, clipArtItems.Count - 1);

                return clipIndex;
            }
            set
            {
                clipIndex = Math.Max(0, value);
                if ( clipArtItems != null )
                    clipIndex = Math.Min(clipIndex, clipArtItems.Count - 1);
            }
        }

        public bool StretchClipArt
        {
            get { return stretchClipArt; }
            set { stretchClipArt = value; }
        }

        /// <summary>
        /// The name is "fontFamily character" of the current item, or "" when there is no list or
        /// the index is out of range.
        /// </summary>
        public string ClipArtName
        {
            get
            {
                if (clipArtItems != null && ClipArtIndex >= 0 && ClipArtIndex < clipArtItems.Count)
                    return clipArtItems[ClipArtIndex].fontFamily + " " + clipArtItems[ClipArtIndex].character;
                else
                    return "";
            }

            set
            {
                // Takes the first item whose composed name matches exactly; if none matches, the
                // current index stays.
                if (clipArtItems != null)
                    for (int i = 0; i < clipArtItems.Count; i++)
                        if (clipArtItems[i].fontFamily + " " + clipArtItems[i].character == value)
                        {
                            ClipArtIndex = i;
                            break;
                        }
            }
        }

        /// <summary>
        /// Percent of the layout width used by the shape; values outside 0..100 are ignored and the
        /// old value kept.
        /// </summary>
        public int Width
        {
            get { return width; }
            set 
            {
                if (value >= 0 && value <= 100)
                    width = value;
            }
        }

        public int Height
        {
            get { return height; }
            set
            {
                if (value >= 0 && value <= 100)
                    height = value; 
            }
        }

        /// <summary>
        /// Bevel softness in 0..100; out-of-range values are ignored. DrawBevel caps its effect on
        /// bevel size at 60.
        /// </summary>
        public int Blur
        {
            get { return blur; }
            set
            {
                if (value >= 0 && value <= 100)
                    blur = value;
            }
        }

        public bool FlipX
        {
            get { return flipX; }
            set { flipX = value; }
        }

        public bool FlipY
        {
            get { return flipY; }
            set { flipY = value; }
        }

        public bool Background
        {
            get { return background; }
            set { background = value; }
        }

        public int Opacity
        {
            get { return opacity; }
            set { opacity = value; }
        }

        /// <summary>
        /// Green is moved by one on every set, up by one unless it is 255, then down by one; for
        /// example (10,255,0) is stored as (10,254,0).
        /// </summary>
        public override Color Color4
        {
            get { return info.Color4; }
            set
            {
                info.Color4 = Color.FromArgb(value.R, value.G < 255 ? value.G + 1 : value.G - 1, value.B);
            }
        }

        public bool Shadow
        {
            get { return shadow; }
            set { shadow = value; }
        }

        public int ShadowX
        {
            get { return shadowX; }
            set { shadowX = value; }
        }

        public int ShadowY
        {
            get { return shadowY; }
            set { shadowY = value; }
        }

        public int ShadowStrength
        {
            get { return shadowStrength; }
            set { shadowStrength = value; }
        }

        public int ShadowBlur
        {
            get { return shadowBlur; }
            set { shadowBlur = value; }
        }

        /// <summary>
        /// Alpha comes from shadowStrength at assignment time, not later: strength 50 gives alpha
        /// 127. Set ShadowStrength first to get a matching alpha.
        /// </summary>
        public Color ShadowColor
        {
            get { return shadowColor; }
            set
            {
                shadowColor = Color.FromArgb((int)(shadowStrength * 255.0 / 100.0), value.R, value.G, value.B);
            }
        }

        /// <summary>
        /// Returns a new bitmap; the source is untouched and the caller owns the result.
        /// </summary>
        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap destImg = (Bitmap)srcImg.Clone();
            Graphics g = Graphics.FromImage(destImg);

            Draw(g, new RectangleF(0, 0, destImg.Width, destImg.Height));

            g.Dispose();
            g = null;
            return destImg;
        }
        
        /// <summary>
        /// The selection effect draws only a dashed outline of the shape; other effect types render
        /// the full bevel.
        /// </summary>
        public void Draw(Graphics g, RectangleF layoutRectangle)
        {
            if (effectType == EffectType.SelectionRipple)
            {
                DrawSelection(g, layoutRectangle);
                return;
            }

            Draw(g, layoutRectangle, null, 0);
        }

        /// <summary>
        /// Draws the unflipped, unrotated shape twice, a solid white line under the black dashed
        /// pen, so the outline shows on both light and dark pixels. The caller's smoothing mode is
        /// restored even if drawing fails.
        /// </summary>
        private void DrawSelection(Graphics g, RectangleF layoutRectangle)
        {
            SmoothingMode oldSmoothingMode = g.SmoothingMode;

            try
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                GraphicsPath gpath = ShapeProvider.GetGraphicsPath(clipArtItems[clipIndex].gp, layoutRectangle.X, layoutRectangle.Y, layoutRectangle.Width, layoutRectangle.Height, 0, false, false, stretchClipArt);
                g.DrawPath(System.Drawing.Pens.White, gpath);
                g.DrawPath(blackPen, gpath);
                gpath.Dispose();
                gpath = null;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }

            g.SmoothingMode = oldSmoothingMode;
        }

        /// <summary>
        /// Fill priority is a loaded image with useImage1 set, then gradient 1, then solid Color1.
        /// The background, if enabled, fills the whole layout rectangle before the shape is drawn.
        /// The path and rotation arguments are not used here.
        /// </summary>
        public override void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle)
        {
            SmoothingMode oldSmoothingMode = g.SmoothingMode;

            try
            {
                if (useImage1 && imgBrush1 != null)
                    brush1 = imgBrush1;
                else if (useGradient1)
                    brush1 = mcGradient1.GetGradientBrush(layoutRectangle);
                else
                    brush1 = new SolidBrush(info.Color1);
                
                Brush brush2;
                if (background)
                {
                    if (useGradient2)
                        brush2 = mcGradient2.GetGradientBrush(layoutRectangle);
                    else
                        brush2 = new SolidBrush(info.Color2);

                    g.FillRectangle(brush2, layoutRectangle);
                    brush2.Dispose();
                }

                g.SmoothingMode = SmoothingMode.AntiAlias;

                SolidBrush solidBrush = new SolidBrush(shadowColor);
                float px = layoutRectangle.X;
                float py = layoutRectangle.Y;
                float sx = layoutRectangle.Width;
                float sy = layoutRectangle.Height;
                // Scales the shape box by Width and Height percent and centres it; for example a
                // 200-wide layout at Width 80 gives sx 160 and px moved right by 20.
                if (Width != 100) sx = sx * Width / 100;
                px += (layoutRectangle.Width - sx) / 2;
                if (Height != 100) sy = sy * Height / 100;
                py += (layoutRectangle.Height - sy) / 2;

                DrawBevel(g, px, py, sx, sy);

                // Only brushes created in this call are disposed; imgBrush1 belongs to the filter
                // and is reused.
                if (brush1 != null && brush1 != imgBrush1)
                {
                    brush1.Dispose();
                    brush1 = null;
                }

                solidBrush.Dispose();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }

            g.SmoothingMode = oldSmoothingMode;
        }

        /// <summary>
        /// Returns the current shape scaled into rect with rotation and flips; the caller disposes
        /// the path. The list must contain clipIndex.
        /// </summary>
        public GraphicsPath GetGraphicsPath(RectangleF rect, double angle)
        {
            return ShapeProvider.GetGraphicsPath(clipArtItems[clipIndex].gp, rect.X, rect.Y, rect.Width, rect.Height, angle, flipX, flipY, stretchClipArt);
        }

        /// <summary>
        /// Works in local coordinates at the origin and moves to px,py only for the final fill. The
        /// path is inset by bevelsize on each side; for example sx=sy=160 with blur 20 gives 160/80
        /// = 2 pixels. Because blur is capped at 60, the divisor stays between 40 and 100.
        /// </summary>
        unsafe void DrawBevel(Graphics g, float px, float py, float sx, float sy)
        {
            Color oldColor1 = Color1;
            Bitmap bmp;

            float bevelsize = Math.Min(sx, sy) / (100 - Math.Min(60, blur));

            GraphicsPath gpath = ShapeProvider.GetGraphicsPath(clipArtItems[clipIndex].gp, bevelsize, bevelsize, sx - 2 * bevelsize, sy - 2 * bevelsize, 0, flipX, flipY, stretchClipArt);

            int bsx = (int)sx;
            int bsy = (int)sy;
            Graphics srcGraphics;
            GaussianBlur gaussianBlur;
            Bitmap tempBitmap;

            // shadow fill
            if (shadow)
            {
                bsx += 2 * shadowBlur;
                bsy += 2 * shadowBlur;

                tempBitmap = MyImage.NewImage(g, bsx, bsy);
                srcGraphics = Graphics.FromImage(tempBitmap);
                srcGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                // Stronger shadows are darker and more opaque; strength 50 gives gray level 32 at
                // alpha 127.
                int dim = 64 - 64 * shadowStrength / 100;
                SolidBrush brush = new SolidBrush(Color.FromArgb(255 * shadowStrength / 100, dim, dim, dim));
                srcGraphics.TranslateTransform(shadowBlur, shadowBlur);
                srcGraphics.FillPath(brush, gpath);
                brush.Dispose();
                srcGraphics.Dispose(); srcGraphics = null;

                // Blur radius grows with shadowBlur; 25 gives 5 + 75/2 = 42 with integer division.
                gaussianBlur = new GaussianBlur(5 + 3 * shadowBlur / 2);
                Bitmap tempBitmap2 = gaussianBlur.Apply(tempBitmap);
                gaussianBlur.Dispose();
                Utility.DisposeImage(ref tempBitmap);

                // Draws the shadow back by the margin so the shape lands exactly at the shadow
                // offset from px,py.
                g.DrawImage(tempBitmap2, new Rectangle((int)(px + shadowX - shadowBlur), (int)(py + shadowY - shadowBlur), bsx, bsy), 0, 0, bsx, bsy, GraphicsUnit.Pixel);
                Utility.DisposeImage(ref tempBitmap2);

                // Restores the unpadded size so the bevel bitmaps match the shape box.
                bsx = (int)sx;
                bsy = (int)sy;
            }

            // first fill
            Bitmap tempBitmap1 = MyImage.NewImage(g, bsx, bsy, Color.Black);
            srcGraphics = Graphics.FromImage(tempBitmap1);
            srcGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            srcGraphics.FillPath(Brushes.White, gpath);
            srcGraphics.Dispose(); srcGraphics = null;
            gpath.Dispose(); gpath = null;

            // Radius is the Blur setting plus a tenth of the smaller side, capped at 80; 160x160
            // with blur 20 gives 36.
            gaussianBlur = new GaussianBlur(blur + Math.Min(80, Math.Min(bsx, bsy) / 10));
            Bitmap tempBitmap2 = gaussianBlur.Apply(tempBitmap1);
            Utility.DisposeImage(ref tempBitmap1);
            gaussianBlur.Dispose();

            // Divisor for the shading: a mask value of 224 leaves the fill color unchanged, and
            // brighter mask values lighten it.
            int dimm = 224;
            bmp = MyImage.NewImage(g, bsx, bsy);
            // gradient overlay
            if (useGradient1 || useImage1 && imgBrush1 != null)
            {
                Bitmap tempBitmap9 = null;
                if (useGradient1)
                    tempBitmap9 = mcGradient1.Apply(bmp);
                else if (useImage1 && imgBrush1 != null)
                {
                    tempBitmap9 = MyImage.NewImage(g, bsx, bsy);
                    srcGraphics = Graphics.FromImage(tempBitmap9);

                    srcGraphics.FillRectangle(imgBrush1, 0, 0, bsx, bsy);

                    srcGraphics.Dispose();
                    srcGraphics = null;
                }
                // With neither a gradient bitmap nor an image bitmap there is nothing to shade,
                // and the bevel is not drawn.
                if (tempBitmap9 == null) return;

                BitmapData bmData0 = tempBitmap9.LockBits(new Rectangle(0, 0, bsx, bsy), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                BitmapData bmData = Utility.LockBits(bmp, bsx, bsy, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                BitmapData bmData2 = tempBitmap2.LockBits(new Rectangle(0, 0, bsx, bsy), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

                // Row padding skipped after each row; it is applied to all three pointers, so the
                // bitmaps must have the same size and format, giving the same stride.
                int nOffset = bmData.Stride - bsx * 4;
                byte* p0 = (byte*)bmData0.Scan0.ToPointer();
                byte* p = (byte*)bmData.Scan0.ToPointer();
                byte* p2 = (byte*)bmData2.Scan0.ToPointer();

                int backd = 32;
                for (int j = 0; j < bsy; j++)
                {
                    for (int i = 0; i < bsx; i++)
                    {
                        // Each channel is max(32, mask) times the fill channel over 224, capped at
                        // 255. For example mask 255 with fill 200 gives 227, and mask 0 with fill
                        // 200 gives 28, so even the flat interior keeps some of the fill color.
                        p[R] = (byte)Math.Min(255, Math.Max(backd, p2[R]) * p0[R] / dimm);
                        p[G] = (byte)Math.Min(255, Math.Max(backd, p2[G]) * p0[G] / dimm);
                        p[B] = (byte)Math.Min(255, Math.Max(backd, p2[B]) * p0[B] / dimm);

                        // Fully opaque; the shape's outline comes from the path used to fill with
                        // this bitmap, not from alpha.
                        p[A] = 255;

                        p0 += 4;
                        p += 4;
                        p2 += 4;
                    }

                    p0 += nOffset;
                    p += nOffset;
                    p2 += nOffset;
                }

                Utility.UnlockBits(tempBitmap9, bmData0);
                Utility.UnlockBits(bmp, bmData);
                Utility.UnlockBits(tempBitmap2, bmData2);

                Utility.DisposeImage(ref tempBitmap9);
                Utility.DisposeImage(ref tempBitmap2);
            }
            else
            {
                BitmapData bmData = Utility.LockBits(bmp, bsx, bsy, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                BitmapData bmData2 = tempBitmap2.LockBits(new Rectangle(0, 0, bsx, bsy), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

                int nOffset = bmData.Stride - bsx * 4;
                byte* p = (byte*)bmData.Scan0.ToPointer();
                byte* p2 = (byte*)bmData2.Scan0.ToPointer();

                int backd = 32;
                for (int j = 0; j < bsy; j++)
                {
                    for (int i = 0; i < bsx; i++)
                    {
                        // Same shading as the gradient branch, using the solid Color1 captured at
                        // the start of the method in place of a per-pixel fill.
                        p[R] = (byte)Math.Min(255, Math.Max(backd, p2[R]) * oldColor1.R / dimm);
                        p[G] = (byte)Math.Min(255, Math.Max(backd, p2[G]) * oldColor1.G / dimm);
                        p[B] = (byte)Math.Min(255, Math.Max(backd, p2[B]) * oldColor1.B / dimm);

                        p[A] = 255;

                        p += 4;
                        p2 += 4;
                    }

                    p += nOffset;
                    p2 += nOffset;
                }

                bmp.UnlockBits(bmData);
                Utility.UnlockBits(tempBitmap2, bmData2);

                Utility.DisposeImage(ref tempBitmap2);
            }

            // The shaded bitmap becomes a texture painted through the shape. The path is offset by
            // bevelsize right and bevelsize/4 down compared with the mask path; with bevelsize 2
            // that is 2 pixels and 0.5 pixels.
            TextureBrush textureBrush = new TextureBrush(bmp);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            gpath = ShapeProvider.GetGraphicsPath(clipArtItems[clipIndex].gp, 2 * bevelsize, bevelsize + bevelsize / 4, sx - 2 * bevelsize, sy - 2 * bevelsize, 0, flipX, flipY, stretchClipArt);
            // Moves to the shape box for the fill only, then undoes the move so the caller's
            // transform is left as it was.
            g.TranslateTransform(px, py);
            g.FillPath(textureBrush, gpath);
            g.TranslateTransform(-px, -py);

            gpath.Dispose(); gpath = null;
            textureBrush.Dispose();
            Utility.DisposeImage(ref bmp);
        }
    }

}
