/*
 * Draws one shape from a shared list of clip-art items onto an image as a shaded, bevelled fill,
 * optionally over a background fill and with a blurred drop shadow. Settings come from
 * randomization in the constructor, from copying another instance, from a '#'-separated string
 * (OpenCSV) or from XML (SetXML). Apply clones the source bitmap and calls Draw, which fills the
 * background, centres a sub-rectangle sized by the Width and Height percentages and hands it to
 * DrawBevel for the shading. ScaleFilter and ScaleBack must be called as a pair, because
 * ScaleFilter saves the unscaled shadow offsets that ScaleBack restores.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Xml;

namespace RenleZa {
    public class ClipArt:Filter {
        /// <summary>
        /// Each item supplies the shape path (gp) and the fontFamily and character that make up its
        /// name; the copy constructor shares this same list object rather than building a new one.
        /// </summary>
        public List<ClipArtItem> clipArtItems;

        /// <summary>
        /// Gradient 1 colours the shape and gradient 2 the background; the GradientColor setters
        /// dispose these and replace them with new instances.
        /// </summary>
        public MCGradient mcGradient1 = new MCGradient();
        public MCGradient mcGradient2 = new MCGradient();

        private string imageName1 = "";

        /// <summary>
        /// Public and writable directly, so it can hold an out-of-range value; ClipArtIndex clamps
        /// it on each read, but the drawing methods index the list with this field directly.
        /// </summary>
        public int clipIndex;
        private bool stretchClipArt;

        /// <summary>
        /// Chosen again on every Draw call; it is disposed after drawing unless it is imgBrush1,
        /// which belongs to the Image1 setter and is reused across draws.
        /// </summary>
        private Brush brush1;
        private int width;
        private int height;
        private int blur;
        private bool flipX;
        private bool flipY;
        private bool background;
        private bool useGradient1, useGradient2;
        private bool shadow;
        private int shadowX;
        private int shadowY;
        private Color shadowColor;
        private int shadowStrength;
        private int shadowBlur;
        private bool useImage1;
        private Bitmap image1;
        private TextureBrush imgBrush1;
        /// <summary>
        /// Unscaled shadow offsets saved by ScaleFilter and written back by ScaleBack.
        /// </summary>
        private int orgShadowX, orgShadowY;

        //used for scaling size by thumbnails
        private float scalefilter = 100;
        /// <summary>
        /// DrawSelection strokes a solid white line and then the dashed blackPen over it, so the
        /// outline alternates black and white.
        /// </summary>
        private Pen whitePen = new Pen(Color.White, 1f);
        private Pen blackPen = new Pen(Color.Black, 1f);

        /// <summary>
        /// Init runs first and sets effectType to ClipArt2, so the requested type is assigned after
        /// it; RandomValues(0) then picks a random item, which needs a non-empty list (failures are
        /// caught and reported there).
        /// </summary>
        public ClipArt(EffectType effectType, List<ClipArtItem> items)
        {
            clipArtItems = items;
            Init();

            this.effectType = effectType;
            RandomValues(0);
        }

        public ClipArt(EffectType effectType, ClipArt clipArt) {
            Init();

            this.effectType=effectType;
            // Width, Height and Blur go through their range-checked setters, so values outside
            // 0..100 leave the Init defaults in place.
            Width=clipArt.Width;
            Height=clipArt.Height;
            Blur=clipArt.Blur;

            Color1=clipArt.Color1;
            Color2=clipArt.Color2;
            Color4 = clipArt.Color4;

            Background=clipArt.Background;
            Opacity = clipArt.Opacity;

            Shadow=clipArt.Shadow;
            ShadowX=clipArt.ShadowX;
            ShadowY=clipArt.ShadowY;
            ShadowColor=clipArt.ShadowColor;
            ShadowStrength=clipArt.ShadowStrength;
            ShadowBlur=clipArt.ShadowBlur;

            UseGradient1=clipArt.UseGradient1;
            UseGradient2=clipArt.UseGradient2;
            GradientColor1=clipArt.GradientColor1;
            GradientColor2=clipArt.GradientColor2;

            // Assigning Image1 loads the file again, giving this copy its own bitmap and texture
            // brush; UseImage1 is copied afterwards because a successful load forces it to true.
            imageName1 = clipArt.Image1;
            if (imageName1.Length > 0) Image1 = imageName1;
            UseImage1 = clipArt.UseImage1;



            // The list is assigned before ClipArtIndex so the index is clamped against the copied
            // list's count.
            clipArtItems = clipArt.clipArtItems;
            ClipArtIndex = clipArt.ClipArtIndex;
            StretchClipArt = clipArt.StretchClipArt;
            FlipX = clipArt.FlipX;
            FlipY = clipArt.FlipY;
        }

        public bool UseGradient1 {
            get { return useGradient1; }
            set { useGradient1=value; }
        }

        public bool UseGradient2 {
            get { return useGradient2; }
            set { useGradient2=value; }
        }

        /// <summary>
        /// The setter constructs a new MCGradient from value after disposing the current one, so
        /// the getter always returns this filter's own instance.
        /// </summary>
        public MCGradient GradientColor1 {
            get { return mcGradient1; }
            set {
                if (mcGradient1 != null) {
                    mcGradient1.Dispose();
                    mcGradient1 = null;
                }
                mcGradient1 = new MCGradient(value);
            }
        }

        public MCGradient GradientColor2 {
            get { return mcGradient2; }
            set {
                if (mcGradient2 != null) {
                    mcGradient2.Dispose();
                    mcGradient2 = null;
                }
                mcGradient2 = new MCGradient(value);
            }
        }

        public bool UseImage1 {
            get { return useImage1; }
            set { useImage1 = value; }
        }

        /// <summary>
        /// Loading disposes the old bitmap first; on success the texture brush is rebuilt and the
        /// image is switched on. On an exception the brush is dropped, the name cleared and
        /// UseImage1 turned off, so Draw and DrawBevel fall back to the gradient or Color1.
        /// </summary>
        public string Image1 {
            get { return imageName1; }
            set {
                try {
                    Utility.DisposeImage(ref image1);
                    image1 = MyImage.FromFile(value);
                    if (image1 != null) {
                        if (imgBrush1 != null) imgBrush1.Dispose();
                        imgBrush1 = new TextureBrush(image1);
                        imageName1 = value;
                        UseImage1=true;
                    }
                }
                catch {
                    if (imgBrush1 != null) {
                        imgBrush1.Dispose();
                        imgBrush1 = null;
                    }
                    imageName1 = "";
                    UseImage1=false;
                }
            }
        }

        /// <summary>
        /// Clamps into 0..Count-1: with 5 items, 9 becomes 4 and -3 becomes 0. With an empty list
        /// Math.Min(0, -1) yields -1. The getter also writes the clamped value back into clipIndex.
        /// </summary>
        public int ClipArtIndex {
            get {
                clipIndex = Math.Max(0, clipIndex);
                if (clipArtItems!=null) clipIndex = Math.Min(clipIndex, clipArtItems.Count - 1);
                return clipIndex;
            }
            set {
                clipIndex = Math.Max(0, value);
                if (clipArtItems!=null) clipIndex = Math.Min(clipIndex, clipArtItems.Count - 1);
            }
        }

        public bool StretchClipArt
        {
            get { return stretchClipArt; }
            set { stretchClipArt = value; }
        }


        /// <summary>
        /// Names are fontFamily, a space and character. The setter does a linear search and takes
        /// the first match; a name not in the list leaves the index unchanged.
        /// </summary>
        public string ClipArtName {
            get {
                if (clipArtItems!=null && ClipArtIndex>=0 && ClipArtIndex<clipArtItems.Count) return clipArtItems[ClipArtIndex].fontFamily + " " + clipArtItems[ClipArtIndex].character;
                return "";
            }
            set {
                if (clipArtItems!=null) {
                    for (int i = 0; i < clipArtItems.Count; i++) {
                        if (clipArtItems[i].fontFamily + " " + clipArtItems[i].character == value) {
                            ClipArtIndex = i;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Percent of the layout rectangle used by Draw; a value outside 0..100 is ignored and the
        /// previous width kept.
        /// </summary>
        public int Width {
            get { return width; }
            set { if (value >= 0 && value <= 100) width = value; }
        }

        public int Height {
            get { return height; }
            set { if (value >= 0 && value <= 100) height = value; }
        }

        /// <summary>
        /// Used in DrawBevel both for the inset scale and for the bevel blur radius.
        /// </summary>
        public int Blur {
            get { return blur; }
            set {
                if (value >= 0 && value <= 100) blur = value;
            }
        }

        public bool FlipX {
            get { return flipX; }
            set { flipX = value; }
        }

        public bool FlipY {
            get { return flipY; }
            set { flipY = value; }
        }

        public bool Background {
            get { return background; }
            set { background = value; }
        }

        /// <summary>
        /// Hides the base Opacity with new, reading and writing the inherited opacity field
        /// directly.
        /// </summary>
        public new int Opacity {
            get { return opacity; }
            set { opacity = value; }
        }

        //do not use color 4
        public override Color Color4 {
            get { return info.Color4; }
            set { info.Color4 = Color.FromArgb(value.R, value.G<255?value.G+1:value.G-1, value.B); }
        }

        public bool Shadow {
            get { return shadow; }
            set { shadow = value; }
        }

        public int ShadowX {
            get { return shadowX; }
            set { shadowX = value; }
        }

        public int ShadowY {
            get { return shadowY; }
            set { shadowY = value; }
        }

        public int ShadowStrength {
            get { return shadowStrength; }
            set { shadowStrength = value; }
        }

        public int ShadowBlur {
            get { return shadowBlur; }
            set { shadowBlur = value; }
        }

        public Color ShadowColor {
            get { return shadowColor; }
            // Alpha comes from ShadowStrength as a percent and the incoming alpha is dropped:
            // strength 50 gives 50*255/100.0 = 127.5, stored as 127.
            set { shadowColor = Color.FromArgb((int)(shadowStrength * 255 / 100.0), value.R, value.G, value.B); }
        }

        /// <summary>
        /// Resets sizes, blur, opacity, background and shadow settings, but not colours, gradients,
        /// image, clip index or StretchClipArt. OpenCSV calls it first, so values missing from a
        /// string keep these defaults. shadowColor is written to the field, bypassing the alpha
        /// computation in ShadowColor.
        /// </summary>
        public override void Init() {
            effectType = EffectType.ClipArt2;
            this.Width = 100;
            this.Height = 100;
            this.Blur = 20;
            this.FlipX = false;
            this.FlipY = false;
            this.Opacity = 100;
            this.Background = true;

            this.Shadow = false;
            this.ShadowX = 10;
            this.ShadowY = 10;
            this.shadowColor = Color.Gray;
            this.ShadowStrength = 50;
            this.ShadowBlur = 25;

            // Dash of 4 and gap of 4, in multiples of the pen width, used by the selection
            // outline.
            float[] pattern = new float[2];
            pattern[0] = 4f;
            pattern[1] = 4f;
            blackPen.DashStyle = whitePen.DashStyle = DashStyle.Custom;
            blackPen.DashPattern = whitePen.DashPattern = pattern;
        }

        public override IFilter Clone() {
            return new ClipArt(effectType, this);
        }

        public override int PresetCount()
        {
            return 0;
        }

        /// <summary>
        /// Reads '#'-separated fields in fixed order. The first twelve must be present and parse,
        /// or an exception stops reading; settings parsed before the failure stay set and the error
        /// is reported. Later fields are each read only while k is below fields.Length, so shorter
        /// strings load with Init defaults for the rest.
        /// </summary>
        public override void  OpenCSV(string file)
        {
            Init();
 	        try
            {
            if(!Utility.ValidString(file)) return;
            int k = 0;
            string[] fields = file.Split('#');
            Width=int.Parse(fields[k++]);
            Height=int.Parse(fields[k++]);
            Blur=int.Parse(fields[k++]);
            Opacity = int.Parse(fields[k++]);
            Color1=FilterIO.StringToColor(fields[k++]);
            Color2=FilterIO.StringToColor(fields[k++]);
            Color4 = FilterIO.StringToColor(fields[k++]);
            Background=bool.Parse(fields[k++]);

            UseGradient1=bool.Parse(fields[k++]);
            UseGradient2=bool.Parse(fields[k++]);
            // Each gradient reads its own field through MCGradient.OpenCSV.
            GradientColor1.OpenCSV(fields[k++]);
            GradientColor2.OpenCSV(fields[k++]);

            if(k<fields.Length) ShadowX=int.Parse(fields[k++]);
            if(k<fields.Length) ShadowY=int.Parse(fields[k++]);
            if(k<fields.Length) ShadowStrength=int.Parse(fields[k++]);
            if(k<fields.Length) ShadowBlur=int.Parse(fields[k++]);
            if (k < fields.Length) Shadow = bool.Parse(fields[k++]);
            // ShadowStrength is read before this, so the colour's alpha is built from the loaded
            // strength.
            if (k < fields.Length) ShadowColor = FilterIO.StringToColor(fields[k++]);

            if(k<fields.Length) imageName1=fields[k++];
            // Going through Image1 loads the bitmap and sets UseImage1 true; the next field, when
            // present, then overrides UseImage1.
            if(imageName1.Length>0) Image1 = imageName1;
            if(k<fields.Length) UseImage1=bool.Parse(fields[k++]);

            // Resolved by name against the current list, so the item is found by name rather than
            // by position.
            if(k<fields.Length) ClipArtName=fields[k++];
            if (k < fields.Length) FlipX = bool.Parse(fields[k++]);
            if (k < fields.Length) FlipY = bool.Parse(fields[k++]);
            if(k<fields.Length) StretchClipArt = bool.Parse(fields[k++]);
            }
 	        catch(Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(ex);
                }
        }

        //for scripting
        public override void SetXML(bool save, XmlDocument xmlDoc, XmlElement xmlCustomData) {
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
            XML.SetString(save, xmlDoc, xmlElement, "Image1", ref imageName1, imageName1);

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
            XML.SetString(save, xmlDoc, xmlElement, "Image1", ref imageName1, imageName1);


            xmlElement = XML.GetElement(save, xmlDoc, xmlCustomData, "ClipArt");
	        // ClipArtName is a property and cannot be passed by ref, so a local carries it; on
	        // load it receives the stored name.
	        string clipName = ClipArtName;
            XML.SetString(save, xmlDoc, xmlElement, "ClipArtName", ref clipName, clipName);
            XML.SetBool(save, xmlDoc, xmlElement, "FlipX", ref flipX);
            XML.SetBool(save, xmlDoc, xmlElement, "FlipY", ref flipY);
            XML.SetBool(save, xmlDoc, xmlElement, "StretchClipArt", ref stretchClipArt);


            // Loading wrote straight into fields, so here the image file is loaded to rebuild
            // image1 and imgBrush1, the clip name is turned into an index, and Blur and Opacity
            // are passed back through their properties.
            if (!save)
            {
	            Blur = blur;
                Opacity = opacity;
                if (useImage1) Image1 = imageName1;
	            ClipArtName=clipName;
            }
        }

        //**********************************  FilterCanvas ***********************//
        public override int GetParamCount()
        {
            return 24;
        }

        /// <summary>
        /// Ignores index and randomizes the whole filter at the effect-browser image size.
        /// </summary>
        public override void SetParam(int index)
        {
            RandomValues(Settings.EFFECT_BROWSER_IMG_SIZE);
        }

        /// <summary>
        /// Calls SetParam first, so asking for a name also re-randomizes the filter's settings; the
        /// name is the localized name of effectType.
        /// </summary>
        public override String GetParamName(int language, int index)
        {
            SetParam(index);
            return (LP.Name(language, effectType));
        }

        /// <summary>
        /// Shadow offsets are scaled by aScale percent: ShadowX 10 at 25 becomes (int)2.5 = 2. The
        /// originals are saved first; calling this twice without ScaleBack would save already
        /// scaled values.
        /// </summary>
        public override void ScaleFilter(float aScale, int par1) {
            scalefilter = aScale;
            orgShadowX = ShadowX;
            orgShadowY = ShadowY;
            try {
                if (ShadowX != 0) ShadowX = (int)(ShadowX * aScale/100f);
                if (ShadowY != 0) ShadowY = (int)(ShadowY * aScale/100f);
            }
            catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        public override void ScaleBack()
        {
            scalefilter = 100;
            ShadowX = orgShadowX;
            ShadowY = orgShadowY;
        }

        /// <summary>
        /// Randomizes everything, including the clip item and the shadow settings.
        /// </summary>
        public void RandomValues(int w) {
            RandomValues(true, w);
        }

        /// <summary>
        /// With all false the clip item and shadow settings are kept. Width is fixed at 80; Height
        /// is 50 plus ten times a random step when stretching, otherwise equal to Width so the
        /// shape keeps its proportions. Any exception, such as a null list, is reported and the
        /// remaining assignments are skipped.
        /// </summary>
        public void RandomValues(bool all, int w)
        {
            try
            {
                if (all) clipIndex = Utility.Rand(rand, clipArtItems.Count);

                this.Width = 80;
                if (StretchClipArt) this.Height = 50 + 10 * Utility.Rand(rand, 6);
                else Height = Width;
                this.Blur = Utility.Rand(rand, 41);

                if (all)
                {
                    this.Shadow = Utility.Rand(rand, 2) == 0;
                    this.ShadowX = Utility.Rand(rand, -20, 41);
                    // When Utility.Rand(rand, 3) returns 0, ShadowY gets its own random offset;
                    // otherwise it copies ShadowX for a diagonal shadow.
                    this.ShadowY = Utility.Rand(rand, 3) == 0? Utility.Rand(rand, -20, 41) : ShadowX;
                    this.ShadowColor = Color.Black;
                    this.ShadowStrength = Utility.Rand(rand,20,61);
                    this.ShadowBlur = Utility.Rand(rand, 61);
                }

                this.Background = Utility.Rand(rand, 2) == 0;
                this.Color1 = ColorSpace.PMS.RandomColor(rand, false);
                this.Color2 = ColorSpace.PMS.RandomColor(rand, false);
                this.UseGradient1 = Utility.Rand(rand, 2) == 0;
                this.UseGradient2 = Utility.Rand(rand, 3) == 0;
                if (UseGradient1) mcGradient1.RandomValues();
                if (UseGradient2) mcGradient2.RandomValues();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Draws onto a clone, so srcImg is left unchanged and the caller owns the returned bitmap.
        /// </summary>
        public override Bitmap Apply(Bitmap srcImg) {
            Bitmap bitmap = (Bitmap)srcImg.Clone();
            Graphics g = Graphics.FromImage(bitmap);
            Draw(g, new RectangleF(0, 0, bitmap.Width, bitmap.Height));
            g.Dispose();
            g = null;
            return bitmap;
        }

        public void Draw(Graphics g, RectangleF layoutRectangle) {
            // The selection type only outlines the shape; every other type renders the full shaded
            // shape.
            if (effectType == EffectType.SelectionClipArt) DrawSelection(g, layoutRectangle);
            else Draw(g, layoutRectangle, null, 0);
        }

        private void DrawSelection(Graphics g, RectangleF layoutRectangle) {
            SmoothingMode sm = g.SmoothingMode;
            try {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // Built without flips and without rotation, filling the whole layout rectangle.
                GraphicsPath path = ShapeProvider.GetGraphicsPath(
                                    clipArtItems[clipIndex].gp,
                                    layoutRectangle.X, layoutRectangle.Y,
                                    layoutRectangle.Width, layoutRectangle.Height,
                                    0,
                                    false, false, stretchClipArt
                                    );
                g.DrawPath(Pens.White, path);
                g.DrawPath(blackPen, path);
                path.Dispose();
                path = null;
            }
            catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(ex);
            }
            // Runs after the catch, so the caller's smoothing mode comes back even when drawing
            // fails.
            g.SmoothingMode = sm;
        }

        public override void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle)
        {
            SmoothingMode mode = g.SmoothingMode;
            try {
                // Priority is image, then gradient 1, then solid Color1; the image brush is used
                // only if it loaded.
                if (useImage1 && imgBrush1!=null) brush1 = imgBrush1;
                else if (useGradient1) brush1 = mcGradient1.GetGradientBrush(layoutRectangle);
                else brush1 = new SolidBrush(info.Color1);

                float x, y, w, h;
                // The background covers the whole layout rectangle, not only the shrunken shape
                // area, and is painted before the shape.
                if (background)
                {
                    Brush brush2;
                    if (useGradient2) brush2 = mcGradient2.GetGradientBrush(layoutRectangle);
                    else brush2 = new SolidBrush(info.Color2);
                    g.FillRectangle(brush2, layoutRectangle);
                    brush2.Dispose();
                }

                g.SmoothingMode = SmoothingMode.AntiAlias;

                SolidBrush shadowColorBrush = new SolidBrush(shadowColor);

                x = layoutRectangle.X;
                y = layoutRectangle.Y;
                w = layoutRectangle.Width;
                h = layoutRectangle.Height;

                // Centres a box scaled by the percentages: a 200x100 rectangle at 0,0 with Width
                // 80 and Height 50 gives w = 160, x = 20, h = 50, y = 25.
                if (Width != 100) w = w * Width / 100f;
                x += (layoutRectangle.Width - w) / 2f;
                if (Height != 100) h = h * Height / 100f;
                y += (layoutRectangle.Height - h) / 2f;

                DrawBevel(g, x, y, w, h);

                // imgBrush1 is owned by the Image1 setter and reused, so only brushes created for
                // this call are disposed.
                if (brush1!=null && brush1!=imgBrush1) {
                    brush1.Dispose();
                    brush1 = null;
                }

                shadowColorBrush.Dispose();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
            g.SmoothingMode = mode;
        }

        /// <summary>
        /// Returns the selected shape fitted to rect, rotated by angle and flipped per FlipX and
        /// FlipY; clipIndex must be a valid list index.
        /// </summary>
        public GraphicsPath GetGraphicsPath(RectangleF rect, double angle) {
            return ShapeProvider.GetGraphicsPath(
                clipArtItems[clipIndex].gp, 
                rect.X, rect.Y,
                rect.Width, rect.Height,
                angle, 
                FlipX, FlipY, stretchClipArt);
        }

        /// <summary>
        /// Renders the shape at (px, py) with size sx by sy. A white-on-black mask of the shape is
        /// blurred into a height map whose brightness falls off toward the edges; multiplying it
        /// with the fill colour, gradient or image gives the bevel shading, which is then used as a
        /// texture to fill the shape path.
        /// </summary>
        private unsafe void DrawBevel(Graphics g, float px, float py, float sx, float sy)
        {
           Color color1 = Color1;
           // Inset unit: with sx 160, sy 50 and blur 20, sc = 50/80 = 0.625. Blur 60 or above
           // stops growing it, giving min(sx, sy)/40.
           float sc = Math.Min(sx, sy) / (100 - Math.Min(60, blur));
            
            // Path in local coordinates, inset by sc on each side so the blurred edge stays inside
            // the bitmap.
            GraphicsPath path = ShapeProvider.GetGraphicsPath(
                                clipArtItems[clipIndex].gp,
                                sc, sc, 
                                sx - 2 * sc,
                                sy - 2 * sc,
                                0,
                                FlipX, FlipY,
                                stretchClipArt
                                );

            int w = (int)sx, h = (int)sy;
            if (shadow)
            {
               // The shadow canvas is padded by shadowBlur on every side so the blur is not
               // clipped at the edges.
               w += 2 * shadowBlur;
               h += 2 * shadowBlur;

               Bitmap bmpShadow = MyImage.NewImage(g, w, h);
               Graphics gShadow = Graphics.FromImage(bmpShadow);
               gShadow.SmoothingMode = SmoothingMode.AntiAlias;
               // Strength sets both darkness and alpha: 50 gives grey level 64 - 32 = 32 and alpha
               // 127.
               int cc = 64 - 64 * shadowStrength/100;
               SolidBrush shadow = new SolidBrush(Color.FromArgb(255*shadowStrength/100, cc, cc, cc)); 
               gShadow.TranslateTransform(shadowBlur, shadowBlur);
               gShadow.FillPath(shadow, path);
               shadow.Dispose();
               gShadow.Dispose();
               // Blur radius grows with ShadowBlur: 25 gives 5 + 75/2 = 42 in integer arithmetic.
               GaussianBlur sblur = new GaussianBlur(5 + 3 * shadowBlur / 2);
               Bitmap bmp = sblur.Apply(bmpShadow);
               sblur.Dispose();
               Utility.DisposeImage(ref bmpShadow);
               // Subtracting shadowBlur removes the padding, so the shadow lands at the shape
               // position plus (shadowX, shadowY).
               g.DrawImage(bmp, new Rectangle((int)(px + shadowX - shadowBlur), (int)(py + shadowY - shadowBlur), w, h), 0, 0, w, h, GraphicsUnit.Pixel);
               Utility.DisposeImage(ref bmp);

               // Back to the unpadded size for the shading bitmaps.
               w = (int)sx;
               h = (int)sy;
            }


            Bitmap bmp1 = MyImage.NewImage(g, w, h, Color.Black);
            Graphics tgg = Graphics.FromImage(bmp1);
            tgg.SmoothingMode = SmoothingMode.AntiAlias;
            tgg.FillPath(Brushes.White, path);
            tgg.Dispose();
            path.Dispose();
            path = null;

            // Radius is Blur plus a tenth of the smaller side, capped at 80: blur 20 on 160x50
            // gives 20 + 5 = 25.
            GaussianBlur gblur = new GaussianBlur(blur + Math.Min(80, Math.Min(w,h) / 10));
            Bitmap bmp2 = gblur.Apply(bmp1);
            Utility.DisposeImage(ref bmp1);
            gblur.Dispose();

            // Divisor 224: a fully white mask pixel (255) with red 200 gives 255*200/224 = 227,
            // while the floor of 32 gives 32*200/224 = 28, so flat areas keep about a seventh of
            // the colour and highlights are clamped to 255.
            int shd = 256 - 32;

            Bitmap tgs = MyImage.NewImage(g, w, h);
            // Gradient takes precedence over the image here; the gradient bitmap is rendered from
            // tgs, a blank w by h bitmap.
            if (useGradient1 || useImage1 && imgBrush1 != null)
            {
                Bitmap tmpb = null;
                if (useGradient1) tmpb = mcGradient1.Apply(tgs);
                else if (useImage1 && imgBrush1 != null)
                {
                    tmpb = MyImage.NewImage(g, w, h);
                    Graphics tmpgraph = Graphics.FromImage(tmpb);
                    tmpgraph.FillRectangle(imgBrush1, 0, 0, w, h);
                    tmpgraph.Dispose();
                }

                if (tmpb == null) return;

                // All three bitmaps are locked as 32bpp ARGB, so bytes run B, G, R, A and index 2
                // is red; with equal width and format they share the row padding computed from
                // dataO.
                BitmapData dataA = tmpb.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                BitmapData dataO = Utility.LockBits(tgs, w, h, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                BitmapData dataB = bmp2.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

                int offset = dataO.Stride - w * 4;
                byte* scanA = (byte*)dataA.Scan0.ToPointer();
                byte* scanO = (byte*)dataO.Scan0.ToPointer();
                byte* scanB = (byte*)dataB.Scan0.ToPointer();

                int shadow = 256 / 8;

                for (int y = 0; y < h; ++y)
                {
                    for (int x = 0; x < w; ++x)
                    {
                        scanO[2] = (byte)Math.Min(255,
                            Math.Max(shadow, scanB[2]) * scanA[2] / shd);
                         
                        scanO[1] = (byte)Math.Min(255,
                            Math.Max(shadow, scanB[1]) * scanA[1] / shd);

                        scanO[0] = (byte)Math.Min(255, 
                            Math.Max(shadow, scanB[0]) * scanA[0] / shd);

                        // Alpha is forced opaque; only the later path fill limits where the colour
                        // appears.
                        scanO[3] = 255;

                        scanA += 4;
                        scanO += 4;
                        scanB += 4;
                    }
                    scanA += offset;
                    scanO += offset;
                    scanB += offset;
                }

                Utility.UnlockBits(tmpb, dataA);
                Utility.UnlockBits(tgs, dataO);
                Utility.UnlockBits(bmp2, dataB);

                Utility.DisposeImage(ref tmpb);
                Utility.DisposeImage(ref bmp2);
            }
            else
            {
                // Solid-colour variant: each channel uses Color1 in place of a pixel from a
                // gradient or image bitmap.
                BitmapData dataO = Utility.LockBits(tgs, w, h, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                BitmapData dataB = bmp2.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

                int offset = dataO.Stride - w * 4;
                byte* scanO = (byte*)dataO.Scan0.ToPointer();
                byte* scanB = (byte*)dataB.Scan0.ToPointer();

                int shadow = 256 / 8;

                for (int y = 0; y < w; ++y)
                {
                    for (int x = 0; x < h; ++x)
                    {
                        scanO[2] = (byte)Math.Min(255,
                            Math.Max(shadow, scanB[2]) * color1.R / shd);
                        scanO[1] = (byte)Math.Min(255,
                           Math.Max(shadow, scanB[1]) * color1.G / shd);
                        scanO[0] = (byte)Math.Min(255,
                           Math.Max(shadow, scanB[0]) * color1.B / shd);
                        scanO[3] = 255;

                        scanO += 4;
                        scanB += 4;
                    }
                    scanO += offset;
                    scanB += offset;
                }

                tgs.UnlockBits(dataO);
                Utility.UnlockBits(bmp2, dataB);

                Utility.DisposeImage(ref bmp2);
            }

            // After translating by (px, py) the texture's origin lines up with the shading
            // bitmap's position at the shape.
            TextureBrush tbrush = new TextureBrush(tgs);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            // Offset by 2*sc across and 1.25*sc down, so this fill sits sc right and sc/4 lower
            // than the mask path.
            GraphicsPath spath  = ShapeProvider.GetGraphicsPath(
                                clipArtItems[clipIndex].gp, 
                                2 * sc,
                                sc + sc/4f, 
                                sx - 2 * sc,
                                sy - 2 * sc,
                                0,
                                FlipX, FlipY,
                                stretchClipArt);
            
            g.TranslateTransform(px, py);
            g.FillPath(tbrush, spath);
            // Undoes the translation so later drawing on g uses the caller's coordinates.
            g.TranslateTransform(-px, -py);
            spath.Dispose();
            spath = null;
            tbrush.Dispose();
            Utility.DisposeImage(ref tgs);
        }
    }
}
