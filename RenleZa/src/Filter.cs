using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;

namespace RenleZa
{
    /// <summary>
    /// Base of every effect. The constructor only creates info, rand and layerInfo; each effect
    /// calls its own Init, which sets effectType and fills info through Initialize.
    /// </summary>
    public abstract class Filter : IFilter
    {
        // Byte offsets of the channels in a 32 bpp pixel.
        protected const int B = 0, G = 1, R = 2, A = 3;

        public FilterInfo info = new FilterInfo();
        protected Random rand = new Random();
        protected EffectType effectType;
        protected List<LayerInfo> layerInfo = new List<LayerInfo>();
        public bool exportLayers, isPreview, isOnline;
        public string serverPath = "";
        // The effect's own drawing opacity (vector effects); the blend strength of ApplyBrush is Opacity.
        public int opacity = 100;
        protected int frameWidth, frameHeight;
        protected ShapeType frameShapeType;
        protected int brushIndex;
        protected bool brushInvert, isSelection;
        protected SolidBrush shadowBrush = new SolidBrush(Color.Black);
        protected FilterIO filterIO = new FilterIO();

        public int Opacity
        {
            get { return info.Opacity; }
            set { info.Opacity = value; }
        }
        public virtual Color Color1 { get { return info.Color1; } set { info.Color1 = value; } }
        public virtual Color Color2 { get { return info.Color2; } set { info.Color2 = value; } }
        public virtual Color Color3 { get { return info.Color3; } set { info.Color3 = value; } }
        public virtual Color Color4 { get { return info.Color4; } set { info.Color4 = value; } }

        #region Virtuals with default bodies
        public virtual void Init() { }
        public virtual Bitmap Apply(Bitmap src) { return (Bitmap)src.Clone(); }
        public virtual Bitmap Apply(Bitmap src, LanguageType language) { return Apply(src); }
        public virtual void Apply(Bitmap srcImg, Bitmap orgImg) { }
        public virtual Bitmap Apply(Bitmap src1, Bitmap src2, int par1, int par2) { return Apply(src1); }

        /// <summary>
        /// Replaces img by the result and disposes the old image.
        /// </summary>
        public virtual void Apply(ref Bitmap img)
        {
            Bitmap dst = Apply(img);
            if (dst != null && dst != img)
            {
                img.Dispose();
                img = dst;
            }
        }
        public virtual IFilter Clone() { return Clone((IFilter)MemberwiseClone()); }
        public virtual int GetParamCount() { return 0; }
        public virtual void SetParam(int index) { }
        public virtual string GetParamName(int language, int index) { return ""; }
        public virtual int GetParamMainIndex() { return 0; }
        public virtual void RandomValues() { info.RandomValues(rand); }
        public virtual void RandomColors() { info.RandomColors(rand, false); }
        public virtual void Dispose() { }
        public virtual void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle) { }
        public virtual void SetXML(bool save, XmlDocument xmlDoc, XmlElement xmlCustomData) { }
        // A legacy "|" text; effects with their own preset format override this.
        public virtual void OpenCSV(string s) { info.Open(s); }
        public virtual void OpenCSV(int preset) { }
        public virtual int PresetCount() { return 0; }
        public virtual void ScaleFilter(float scale, int par1) { }
        public virtual void ScaleBack() { }
        // Centered and BLACK_PLUS are the overrides, so the other brush kind is the default.
        public virtual EffectBrushType GetEffectBrushType() { return EffectBrushType.OnCanvas; }
        public virtual void SetClipArtItems(List<ClipArtItem> clipArtItems, int index) { }
        public virtual List<LayerInfo> GetLayerInfo(int language) { return layerInfo; }
        public virtual void SetEffectType(EffectType effectType) { this.effectType = effectType; }
        public virtual void AfterOpen() { }
        #endregion

        #region IFilter
        public FilterInfo GetFilterInfo() { return info; }
        public EffectType GetEffectType() { return effectType; }
        public string Name(int language) { return LP.Name(language, effectType); }
        public void DefaultValues() { Init(); }
        public int GetBrushIndex() { return brushIndex; }
        public bool GetBrushInvert() { return brushInvert; }
        public void SetBrushIndex(int index) { brushIndex = index; }
        public void SetBrushInvert(bool invert) { brushInvert = invert; }
        public void IsPreview(bool preview) { isPreview = preview; }
        public void ServerPath(string path) { serverPath = path; }
        public void ExportLayers(bool export) { exportLayers = export; }

        /// <summary>
        /// Init reads isOnline (online limits), so a change re-runs it.
        /// </summary>
        public void IsOnline(bool online)
        {
            if (isOnline == online) return;
            isOnline = online;
            Init();
        }

        public void Undo()
        {
            if (info.CanUndo) Open(info.history[--info.HistoryIndex].serializedFilter);
        }

        public void Redo()
        {
            if (info.CanRedo) Open(info.history[++info.HistoryIndex].serializedFilter);
        }
        #endregion

        #region Save and open
        public virtual string Save()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", null, null));
            xmlDoc.AppendChild(SaveXml(xmlDoc));
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Reads the XML of Save or a legacy "|" text. Returns 2 for XML, 1 for the legacy form
        /// (the caller re-saves it) and 0 when nothing could be read.
        /// </summary>
        public virtual int Open(string s)
        {
            try
            {
                if (string.IsNullOrEmpty(s)) return 0;
                if (!s.TrimStart().StartsWith("<"))
                {
                    OpenCSV(s);
                    return 1;
                }
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(s);
                OpenXml(xmlDoc, xmlDoc.DocumentElement);
                return 2;
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
            return 0;
        }

        public bool OpenFile(string path)
        {
            try
            {
                return Open(File.ReadAllText(path)) != 0;
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
            return false;
        }

        public XmlElement SaveXml(XmlDocument xmlDoc)
        {
            XmlElement xmlFilter = XML.CreateElement(xmlDoc, "Filter");
            XML.SetAttribute(xmlFilter, "name", effectType.ToString());
            SetXml(true, xmlDoc, xmlFilter);
            return xmlFilter;
        }

        public void OpenXml(XmlDocument xmlDoc, XmlElement xmlFilter)
        {
            SetXml(false, xmlDoc, xmlFilter);
            AfterOpen();
        }

        /// <summary>
        /// FilterData (info's values, then BaseData) and CustomData (the effect's SetXML).
        /// </summary>
        private void SetXml(bool save, XmlDocument xmlDoc, XmlElement xmlFilter)
        {
            XmlElement xmlData = XML.GetElement(save, xmlDoc, xmlFilter, "FilterData");
            info.SetXml(save, xmlDoc, xmlData);
            XmlElement xmlBase = XML.GetElement(save, xmlDoc, xmlData, "BaseData");
            int o = Opacity;
            XML.SetInt(save, xmlDoc, xmlBase, "Opacity", ref o);
            Opacity = o;
            XML.SetInt(save, xmlDoc, xmlBase, "FrameWidth", ref frameWidth);
            XML.SetInt(save, xmlDoc, xmlBase, "FrameHeight", ref frameHeight);
            XML.SetEnum(save, xmlDoc, xmlBase, "FrameShapeType", ref frameShapeType);
            XML.SetInt(save, xmlDoc, xmlBase, "BrushIndex", ref brushIndex);
            XML.SetBool(save, xmlDoc, xmlBase, "BrushInvert", ref brushInvert);
            SetXML(save, xmlDoc, XML.GetElement(save, xmlDoc, xmlFilter, "CustomData"));
        }
        #endregion

        #region Helpers for effects
        /// <summary>
        /// Copies this filter's settings deep into fresh (a new instance of the same effect).
        /// </summary>
        protected IFilter Clone(IFilter fresh)
        {
            Filter f = (Filter)fresh;
            f.info = info.Clone();
            f.rand = new Random();
            f.layerInfo = new List<LayerInfo>();
            f.shadowBrush = new SolidBrush(shadowBrush.Color);
            f.effectType = effectType;
            f.exportLayers = exportLayers; f.isPreview = isPreview; f.isOnline = isOnline; f.serverPath = serverPath;
            f.opacity = opacity; f.frameWidth = frameWidth; f.frameHeight = frameHeight; f.frameShapeType = frameShapeType;
            f.brushIndex = brushIndex; f.brushInvert = brushInvert; f.isSelection = isSelection;
            return f;
        }

        /// <summary>
        /// Blends dst (the effect's result, changed in place and returned) over src through the
        /// brush mask and Opacity: opacity 0 gives src back. Results of another size are returned as they are.
        /// </summary>
        public Bitmap ApplyBrush(Bitmap src, Bitmap dst)
        {
            // Brush 0 is none; brush i is mask i - 1, as BrushControl and Flags count them.
            Bitmap mask = brushIndex > 0 ? Settings.GetMaskFile(brushIndex - 1) : null;
            Blend(src, dst, mask);
            if (mask != null) mask.Dispose();
            return dst;
        }

        protected void ApplyOpacity(Bitmap src, Bitmap dst)
        {
            Blend(src, dst, null);
        }

        private unsafe void Blend(Bitmap src, Bitmap dst, Bitmap mask)
        {
            int o = Math.Max(0, Math.Min(100, Opacity));
            if (src == null || dst == null || src == dst || src.Size != dst.Size || (o == 100 && mask == null)) return;
            int w = dst.Width, h = dst.Height;
            Bitmap m = null;
            if (mask != null)
            {
                m = new Bitmap(w, h, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(m)) g.DrawImage(mask, 0, 0, w, h);
            }
            Rectangle r = new Rectangle(0, 0, w, h);
            BitmapData sd = src.LockBits(r, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            BitmapData dd = dst.LockBits(r, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData md = m == null ? null : m.LockBits(r, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < h; y++)
            {
                byte* s = (byte*)sd.Scan0 + y * sd.Stride, d = (byte*)dd.Scan0 + y * dd.Stride;
                byte* mp = md == null ? null : (byte*)md.Scan0 + y * md.Stride;
                for (int x = 0; x < w; x++, s += 4, d += 4)
                {
                    // a runs from 0 (source) to 25500 (result).
                    int a = o * 255;
                    if (mp != null)
                    {
                        a = o * (brushInvert ? 255 - mp[R] : mp[R]);
                        mp += 4;
                    }
                    for (int c = 0; c < 4; c++) d[c] = (byte)(s[c] + (d[c] - s[c]) * a / 25500);
                }
            }
            src.UnlockBits(sd);
            dst.UnlockBits(dd);
            if (m != null)
            {
                m.UnlockBits(md);
                m.Dispose();
            }
        }

        /// <summary>
        /// Bilinear sample of src at (x, y), clamped to the image, written to the 4 bytes at dst.
        /// </summary>
        public static unsafe void ClampBilinear(int w, int h, double x, double y, byte* dst, byte* src, int stride)
        {
            x = Math.Max(0, Math.Min(w - 1, x));
            y = Math.Max(0, Math.Min(h - 1, y));
            int x0 = (int)x, y0 = (int)y, x1 = Math.Min(x0 + 1, w - 1), y1 = Math.Min(y0 + 1, h - 1);
            double fx = x - x0, fy = y - y0;
            byte* p00 = src + y0 * stride + x0 * 4, p10 = src + y0 * stride + x1 * 4;
            byte* p01 = src + y1 * stride + x0 * 4, p11 = src + y1 * stride + x1 * 4;
            for (int c = 0; c < 4; c++)
                dst[c] = (byte)((p00[c] * (1 - fx) + p10[c] * fx) * (1 - fy) + (p01[c] * (1 - fx) + p11[c] * fx) * fy + 0.5);
        }

        /// <summary>
        /// Bicubic (Catmull-Rom) sample of src at (x, y); pixels outside the image repeat the edge.
        /// </summary>
        public static unsafe void ClampBicubic(int w, int h, double x, double y, byte* dst, byte* src, int stride)
        {
            int ix = (int)Math.Floor(x), iy = (int)Math.Floor(y);
            double* wx = stackalloc double[4], wy = stackalloc double[4];
            CubicWeights(x - ix, wx);
            CubicWeights(y - iy, wy);
            for (int c = 0; c < 4; c++)
            {
                double sum = 0;
                for (int j = 0; j < 4; j++)
                {
                    byte* row = src + Math.Max(0, Math.Min(h - 1, iy + j - 1)) * stride;
                    for (int i = 0; i < 4; i++)
                        sum += row[Math.Max(0, Math.Min(w - 1, ix + i - 1)) * 4 + c] * wx[i] * wy[j];
                }
                dst[c] = (byte)Math.Max(0, Math.Min(255, sum + 0.5));
            }
        }

        private static unsafe void CubicWeights(double t, double* w)
        {
            w[0] = ((-t + 2) * t - 1) * t / 2;
            w[1] = ((3 * t - 5) * t * t + 2) / 2;
            w[2] = ((-3 * t + 4) * t + 1) * t / 2;
            w[3] = (t - 1) * t * t / 2;
        }

        /// <summary>
        /// Runs apply on src turned by angle degrees (on a canvas that holds every angle), turns the
        /// result back and crops it to the size of src.
        /// </summary>
        protected Bitmap RotateEffect(Func<Bitmap, Bitmap> apply, Bitmap src, int angle)
        {
            if (angle % 360 == 0) return apply(src);
            int w = src.Width, h = src.Height, d = (int)Math.Ceiling(Math.Sqrt((double)w * w + (double)h * h));
            Bitmap big = new Bitmap(d, d, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(big))
            {
                g.TranslateTransform(d / 2f, d / 2f);
                g.RotateTransform(angle);
                g.DrawImage(src, -w / 2f, -h / 2f, w, h);
            }
            Bitmap res = apply(big), dst = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(dst))
            {
                g.TranslateTransform(w / 2f, h / 2f);
                g.RotateTransform(-angle);
                g.DrawImage(res, -res.Width / 2f, -res.Height / 2f, res.Width, res.Height);
            }
            if (res != big) res.Dispose();
            big.Dispose();
            return dst;
        }

        /// <summary>
        /// serverPath (or the effect assembly's folder) joined with a relative path written with
        /// "\\" separators.
        /// </summary>
        protected string FullPath(string path)
        {
            string root = string.IsNullOrEmpty(serverPath) ? Path.GetDirectoryName(GetType().Assembly.Location) : serverPath;
            return Path.Combine(root, path.Replace('\\', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Paints a border of fw (left, right) and fh (top, bottom) pixels round a w x h canvas.
        /// </summary>
        protected void DrawFrame(Graphics g, Color color, int w, int h, int fw, int fh)
        {
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.FillRectangle(brush, 0, 0, w, fh);
                g.FillRectangle(brush, 0, h - fh, w, fh);
                g.FillRectangle(brush, 0, 0, fw, h);
                g.FillRectangle(brush, w - fw, 0, fw, h);
            }
        }

        /// <summary>
        /// Draws the source centred on the (larger) result canvas.
        /// </summary>
        protected void DrawOrgImage(Graphics g, Bitmap src, Bitmap dst)
        {
            g.DrawImage(src, (dst.Width - src.Width) / 2, (dst.Height - src.Height) / 2, src.Width, src.Height);
        }

        /// <summary>
        /// Makes sure the first count colour slots exist.
        /// </summary>
        protected void CheckColor(int count)
        {
            for (int i = 0; i < count; i++)
                if (info.colorPar[i] == null) info.colorPar[i] = new ColorParameter(Color.White);
        }
        #endregion
    }
}
