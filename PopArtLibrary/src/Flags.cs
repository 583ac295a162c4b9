/*
 * Draws national flags with GDI+ from a built-in table of names, stripe colours and band
 * direction, either as a plain effect or, for the PopFlagMask effect type, blended into the
 * picture through a brush mask. Construction runs Init, which fills the table and records where
 * the United States entry sits before registering the flag list whose default is that position.
 * The chosen flag lives in info.List1, which CountryName, Index, SetParam and Draw all read or
 * write. Apply clones or widens the source, has Draw paint the flag over the whole canvas, and for
 * the mask type mixes flag and source pixel by pixel through a cached mask bitmap. Draw paints
 * bands from the table first and then name-specific emblems, with GetUK and GetStar supplying
 * shared pieces.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Besides the country table, the mutable state is the inherited info settings and the cached
    /// mask. Clone goes through the copy constructor, so each copy builds its own table and starts
    /// with an empty mask cache.
    /// </summary>
    public class Flags : Filter
    {
        /// <summary>
        /// Ordered flag table: an entry's position is the value kept in info.List1 and the index of
        /// the matching list item, so inserting or reordering entries changes which flag a stored
        /// index selects. InitCountries appends to it each time Init runs.
        /// </summary>
        public List<Country> countries = new List<Country>();
        /// <summary>
        /// Dark blue used as the UK canton background in GetUK, as the Australia field and as the
        /// base colour of the New Zealand and small UK entries.
        /// </summary>
        private Color uk_blue = Color.FromArgb(0, 32, 128);
        /// <summary>
        /// Brush index whose mask is currently held in bm; starting at -1 means it cannot equal a
        /// real brushIndex, so the first mask Apply loads a fresh mask.
        /// </summary>
        private int prevBrushIndex = -1;
        /// <summary>
        /// Position of the "United States" entry, captured in InitCountries just before it is
        /// added; used as the default list selection and as the fallback in the CountryName setter.
        /// </summary>
        private int usIndex;
        /// <summary>
        /// Mask bitmap from Settings.GetMaskFile, kept between Apply calls and released by Dispose
        /// or when brushIndex changes.
        /// </summary>
        private Bitmap bm;

        /// <summary>
        /// The table must be filled before the parameters are registered, because the ListParameter
        /// default reads usIndex, which only InitCountries sets; in the other order the default
        /// would be 0, the first entry.
        /// </summary>
        public override void Init()
        {
            InitCountries();
            // List item names are copied from the table in order, so list position i always maps
            // to countries[i].
            List<string> list = new List<string>();
            foreach (Country c in countries)
            {
                list.Add(c.Name);
            }
            // The mask effect exposes brush, frame, ratio and two colour settings besides the flag
            // choice; every other effect type exposes only the flag list.
            if (effectType == EffectType.PopFlagMask)
            {
                info.Initialize(effectType, false, true, true,
                    new IntParameter[] {
                        new IntParameter(LanguageItem.BrushSize, LanguageItem.Brush, false) },
                    new BoolParameter[] {
                        new BoolParameter(LanguageItem.Frame, true, LanguageItem.Brush),
                        new BoolParameter(LanguageItem.AdjustRatio, true, LanguageItem.Ratio)},
                    new ColorParameter[] {
                        new ColorParameter(LanguageItem.LeftBorder, Color.Black, LanguageItem.Colors),
                        new ColorParameter(LanguageItem.RightBorder, Color.White, LanguageItem.Text) },
                    new ListParameter[] {
                        new ListParameter(LanguageItem.Flag, usIndex, LanguageItem.Icons, "", list.ToArray()) });
                // Apply asks Settings.GetMaskFile for brushIndex - 1, so this starting value loads
                // mask file 0.
                brushIndex = 1;
            }
            else
            {
                info.Initialize(effectType, false, true, true,
                    new ListParameter[] {
                        new ListParameter(LanguageItem.Flag, usIndex, LanguageItem.Icons, "", list.ToArray()) });
            }
        }

        /// <summary>
        /// Starts on the United States flag; usName already holds its value from the field
        /// initialiser when this body runs.
        /// </summary>
        public Flags(EffectType effectType)
        {
            this.effectType = effectType;
            Init();
            CountryName = usName;
        }

        public Flags(Flags flags)
        {
            this.effectType = flags.effectType;
            // The copy constructor copies the selected index, brush, colours, frame, ratio and
            // threshold settings, taking the effect type from the source.
            Init();
            // Index is copied as a raw number; the copy's table was rebuilt by Init in the same
            // order, so the number selects the same country.
            Index = flags.Index;
            brushIndex = flags.brushIndex;
            info.Int1 = flags.info.Int1;
            info.Bool1 = flags.info.Bool1;
            info.Bool2 = flags.info.Bool2;
            info.Color1 = flags.info.Color1;
            info.Color2 = flags.info.Color2;
        }

        /// <summary>
        /// Selects a flag by exact name; a name not found in the table falls back to the United
        /// States entry through the CountryName setter.
        /// </summary>
        public Flags(EffectType effectType, string country)
        {
            this.effectType = effectType;
            Init();
            CountryName = country;
        }

        public override IFilter Clone()
        {
            return new Flags(this);
        }
        
        /// <summary>
        /// The argument is treated as a country name, not opened as a file: a string accepted by
        /// Utility.ValidString selects the matching flag, or the United States for an unknown name,
        /// and any exception is shown through MyMsgBox.ErrorBoxDev instead of propagating.
        /// </summary>
        public override void OpenCSV(string file)
        {
            try
            {
                if (!Utility.ValidString(file)) return;
                CountryName = file;
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
        }

        /// <summary>
        /// For the mask effect each country gives two parameter steps, one with info.Bool1 on and
        /// one with it off, so the count doubles; SetParam and GetParamName decode the same layout.
        /// </summary>
        public override int GetParamCount()
        {
            if (effectType == EffectType.PopFlagMask) return 2 * Count;
            return Count;
        }

        public override void SetParam(int index)
        {
            if (effectType == EffectType.PopFlagMask)
            {
                // Even indexes switch Bool1 on and odd ones switch it off for the same country:
                // index 5 gives 5 / 2 = 2 (Andorra) and 5 % 2 = 1, so Bool1 becomes false. The
                // index is not range-checked, so callers keep it below GetParamCount.
                CountryName = countries[index / 2].Name;
                info.Bool1 = index % 2 == 0;
            }
            else CountryName = countries[index].Name;
        }

        public override string GetParamName(int language, int index)
        {
            // Uses the same halving as SetParam, so the name returned is the country that SetParam
            // would select for this index.
            if (effectType == EffectType.PopFlagMask) return countries[index / 2].Name;
            return countries[index].Name;
        }

        public override void Dispose()
        {
            // Only the cached mask is released here; bitmaps returned from Apply belong to the
            // caller.
            Utility.DisposeImage(ref bm);
        }

        /// <summary>
        /// Each entry has a name, one to three colours and, with two or three colours, a boolean
        /// that Draw reads as Horizontal (true stacks the bands from top to bottom). Draw paints
        /// bands from these values and then matches the exact Name string for emblems, so a renamed
        /// entry keeps its bands but loses its extra drawing. Single-colour entries get only that
        /// background from the table.
        /// </summary>
        public void InitCountries()
        {
            countries.Add(new Country("Afghanistan", Color.Black, Color.FromArgb(240, 40, 000), Color.FromArgb(000, 135, 064), false));
            countries.Add(new Country("Algeria", Color.FromArgb(000, 148, 000), Color.White, false));
            countries.Add(new Country("Andorra", Color.FromArgb(000, 000, 100), Color.Yellow, Color.Red, false));
            countries.Add(new Country("Argentina", Color.FromArgb(050, 205, 255), Color.White, Color.FromArgb(050, 205, 255), true));
            countries.Add(new Country("Armenia", Color.Red, Color.Blue, Color.FromArgb(255, 148, 008), true));
            countries.Add(new Country("Australia", Color.White));
            countries.Add(new Country("Austria", Color.Red, Color.White, Color.Red, true));
            countries.Add(new Country("Bahamas", Color.FromArgb(006, 105, 139), Color.Yellow, Color.FromArgb(006, 105, 139), true));
            countries.Add(new Country("Bangladesh", Color.FromArgb(024, 118, 066)));
            countries.Add(new Country("Barbados", Color.FromArgb(056, 072, 148), Color.FromArgb(244, 212, 000), Color.FromArgb(056, 072, 148), false));
            countries.Add(new Country("Belgium", Color.Black, Color.Yellow, Color.Red, false));
            countries.Add(new Country("Benin", Color.Yellow, Color.Red, true));
            countries.Add(new Country("Bolivia", Color.Red, Color.Yellow, Color.FromArgb(000, 115, 000), true));
            countries.Add(new Country("Bulgaria", Color.White, Color.FromArgb(032, 128, 000), Color.Red, true));
            countries.Add(new Country("Burkina Faso", Color.Red, Color.Green, true));
            countries.Add(new Country("Cameroon", Color.Green, Color.Red, Color.Yellow, false));
            countries.Add(new Country("Canada", Color.White));
            countries.Add(new Country("Chad", Color.Blue, Color.Yellow, Color.Red, false));
            countries.Add(new Country("Chile", Color.White, Color.Red, true));
            countries.Add(new Country("China", Color.Red));
            countries.Add(new Country("Colombia", Color.FromArgb(255, 222, 000)));
            countries.Add(new Country("Cote D'Ivoire", Color.FromArgb(244, 140, 060), Color.White, Color.FromArgb(050, 156, 016), false));
            countries.Add(new Country("Cuba", Color.FromArgb(033, 082, 181)));
            countries.Add(new Country("Czech Republic", Color.White, Color.Red, true));
            countries.Add(new Country("Denmark", Color.Red));
            countries.Add(new Country("Egypt", Color.Red, Color.White, Color.Black, true));
            countries.Add(new Country("Estonia", Color.FromArgb(000, 100, 174), Color.Black, Color.White, true));
            countries.Add(new Country("Europe", Color.FromArgb(000, 051, 153)));
            countries.Add(new Country("Fiji", Color.FromArgb(000, 204, 255)));
            countries.Add(new Country("Finland", Color.White));
            countries.Add(new Country("France", Color.Blue, Color.White, Color.Red, false));
            countries.Add(new Country("Gabon", Color.FromArgb(008, 140, 000), Color.Yellow, Color.FromArgb(008, 057, 115), true));
            countries.Add(new Country("Germany", Color.Black, Color.Red, Color.FromArgb(255, 204, 000), true));
            countries.Add(new Country("Greece", Color.Blue));
            countries.Add(new Country("Guinea", Color.Red, Color.Yellow, Color.Green, false));
            countries.Add(new Country("Hungary", Color.Red, Color.White, Color.FromArgb(000, 140, 000), true));
            countries.Add(new Country("Iceland", Color.FromArgb(000, 054, 194)));
            countries.Add(new Country("India", Color.FromArgb(255, 099, 000), Color.White, Color.FromArgb(008, 148, 000), true));
            countries.Add(new Country("Indonesia", Color.Red, Color.White, true));
            countries.Add(new Country("Ireland", Color.FromArgb(000, 152, 000), Color.White, Color.FromArgb(255, 099, 000), false));
            countries.Add(new Country("Israel", Color.White));
            countries.Add(new Country("Italy", Color.FromArgb(000, 140, 000), Color.White, Color.Red, false));
            countries.Add(new Country("Jamaica", Color.FromArgb(016, 140, 000)));
            countries.Add(new Country("Japan", Color.White));
            countries.Add(new Country("Jordan", Color.Black, Color.White, Color.FromArgb(041, 107, 000), true));
            countries.Add(new Country("Latvia", Color.FromArgb(164, 020, 071)));
            countries.Add(new Country("Libya", Color.FromArgb(046, 111, 027)));
            countries.Add(new Country("Liechtenstein", Color.FromArgb(100, 090, 165), Color.FromArgb(214, 057, 024), true));
            countries.Add(new Country("Lithuania", Color.FromArgb(255, 214, 000), Color.FromArgb(068, 156, 024), Color.FromArgb(238, 020, 000), true));
            countries.Add(new Country("Luxembourg", Color.Red, Color.White, Color.FromArgb(000, 115, 198), true));
            countries.Add(new Country("Madagascar", Color.Red, Color.Green, true));
            countries.Add(new Country("Mali", Color.Green, Color.Yellow, Color.Red, false));
            countries.Add(new Country("Mexico", Color.FromArgb(000, 140, 040), Color.White, Color.Red, false));
            countries.Add(new Country("Monaco", Color.FromArgb(190, 000, 040), Color.White, true));
            countries.Add(new Country("Netherlands", Color.FromArgb(174, 028, 040), Color.White, Color.FromArgb(033, 070, 139), true));
            // Its base colour is uk_blue so the area around the half-size UK canton matches the
            // canton's own background.
            countries.Add(new Country("New Zealand", uk_blue));
            countries.Add(new Country("Nigeria", Color.FromArgb(024, 132, 000), Color.White, Color.FromArgb(024, 132, 000), false));
            countries.Add(new Country("Norway", Color.FromArgb(186, 012, 047)));
            countries.Add(new Country("Palau", Color.FromArgb(074, 173, 214)));
            countries.Add(new Country("Palestine", Color.Black, Color.White, Color.Green, true));
            countries.Add(new Country("Panama", Color.White));
            countries.Add(new Country("Paraguay", Color.Red, Color.White, Color.Blue, true));
            countries.Add(new Country("Peru", Color.Red, Color.White, Color.Red, false));
            countries.Add(new Country("Poland", Color.White, Color.Red, true));
            countries.Add(new Country("Portugal", Color.Red));
            countries.Add(new Country("Romania", Color.FromArgb(000, 049, 156), Color.FromArgb(255, 222, 000), Color.Red, false));
            countries.Add(new Country("Russian Federation", Color.White, Color.FromArgb(000, 115, 206), Color.Red, true));
            countries.Add(new Country("San Marino", Color.White, Color.FromArgb(000, 115, 198), true));
            countries.Add(new Country("Somalia", Color.FromArgb(057, 140, 214)));
            countries.Add(new Country("South Africa", Color.White));
            countries.Add(new Country("Spain", Color.Red));
            countries.Add(new Country("Sudan", Color.Red, Color.White, Color.Black, true));
            countries.Add(new Country("Suriname", Color.FromArgb(074, 180, 040)));
            countries.Add(new Country("Sweden", Color.FromArgb(003, 099, 150)));
            countries.Add(new Country("Switzerland", Color.Red));
            countries.Add(new Country("Syria", Color.Red, Color.White, Color.Black, true));
            countries.Add(new Country("Thailand", Color.Red));
            countries.Add(new Country("Togo", Color.FromArgb(000, 140, 000)));
            countries.Add(new Country("Tonga", Color.Red));
            countries.Add(new Country("Turkey", Color.Red));
            countries.Add(new Country("Ukraine", Color.FromArgb(082, 214, 255), Color.Yellow, true));
            countries.Add(new Country("United Arab Emirates", Color.FromArgb(000, 135, 006), Color.White, Color.Black, true));
            countries.Add(new Country("United Kingdom", Color.White));
            // Uses the same blue field, with Draw placing a half-width, half-height UK flag in the
            // top-left quarter.
            countries.Add(new Country("United Kingdom (small)", uk_blue));
            // Read before the Add, so it equals the index the next entry receives.
            usIndex = countries.Count;
            countries.Add(new Country(usName, Color.White));
            countries.Add(new Country("Vietnam", Color.Red));
            countries.Add(new Country("Yemen", Color.Red, Color.White, Color.Black, true));
            countries.Add(new Country("Yugoslavia", Color.Blue, Color.White, Color.Red, true));
        }
        
        /// <summary>
        /// Size of the table; valid values for info.List1 run from 0 to Count - 1.
        /// </summary>
        public int Count { get { return countries.Count; } }

        /// <summary>
        /// Name of the default and fallback entry; Draw's "United States" branch compares against
        /// the same literal.
        /// </summary>
        private string usName = "United States";

        public string CountryName
        {
            get
            {
                // An index outside the table, such as -1, or a null entry reports the United
                // States name even though Draw will draw nothing for -1.
                if (info.List1 < 0 || info.List1 >= countries.Count) return usName;
                if (countries[info.List1] == null) return usName;
                return countries[info.List1].Name;
            }

            set
            {
                // Starts from the United States entry and takes the first exact, case-sensitive
                // match, so a null or unknown name leaves the United States selected.
                info.List1 = usIndex;
                for (int i = 0; i < Count; i++) if (countries[i].Name == value) { info.List1 = i; break; }
            }
        }

        /// <summary>
        /// Raw access to the selection with no bounds check; Draw returns early only for -1, so any
        /// other out-of-range value fails inside Draw's try block and is reported there.
        /// </summary>
        public int Index
        {
            get { return info.List1; }

            set { info.List1 = value; }
        }

        /// <summary>
        /// Returns a new bitmap and leaves the source unchanged. Non-mask types get the flag over a
        /// clone and then ApplyBrush; the mask type blends the flag with the source through the
        /// mask and then runs ApplyOpacity.
        /// </summary>
        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            Bitmap newImg = null;
            // With the mask effect and Bool1 on, the canvas is widened to at least square: a 300 x
            // 400 source gives a 400 x 400 canvas, while a 400 x 300 source keeps its size. In
            // every other case the canvas is a same-size clone.
            if (effectType == EffectType.PopFlagMask && info.Bool1)
            {
                newImg = MyImage.NewImage(srcImg, Math.Max(srcImg.Width, srcImg.Height), srcImg.Height);
            }
            else
            {
                newImg = (Bitmap)srcImg.Clone();
            }
            // From here on the canvas size is used, which differs from the source size when the
            // canvas was widened.
            width = newImg.Width;
            height = newImg.Height;

            Graphics g = Graphics.FromImage(newImg);
            // Draw clears the whole surface to the flag, so no cloned source pixels remain; the
            // source comes back only through the mask blend or the ApplyBrush and ApplyOpacity
            // calls, which receive srcImg.
            Draw(g, new RectangleF(0, 0, width, height));
            g.Dispose();
            g = null;
            if (effectType == EffectType.PopFlagMask)
            {
                try
                {
                    // The mask is reloaded only when the brush changed since the last call;
                    // otherwise the cached bm is reused across Apply calls.
                    if (prevBrushIndex != brushIndex)
                    {
                        Utility.DisposeImage(ref bm);
                        prevBrushIndex = brushIndex;
                    }
                    // bm is null on the first call, after Dispose and after a brush change, and
                    // those are the cases that load a mask.
                    if (bm == null) bm = Settings.GetMaskFile(brushIndex - 1);
                    // The mask is scaled to the canvas so all three buffers in the loop share one
                    // size; the scaled copy is disposed after the loop while bm stays cached.
                    Filter resize = new Resize(width, height);
                    Bitmap srcBrush = resize.Apply(bm);
                    resize.Dispose();

                    BitmapData bmData = Utility.LockBits(newImg, width, height);

                    // imgR is what shows through where the mask is dark: the source itself, or
                    // with Bool1 a thresholded copy made from the user's level and two colours.
                    Bitmap imgR = srcImg;
                    if (info.Bool1)
                    {
                        imgR = new Threshold(info.Int1, info.Color1, info.Color2, false, true, info.Bool2, false).Apply(srcImg);
                        // When the canvas was widened, the thresholded copy is centred on a
                        // canvas-sized image filled with Color2: a 300-wide copy on a 400-wide
                        // canvas is drawn at x = (400 - 300) / 2 = 50. The narrower copy is then
                        // disposed and replaced.
                        if (imgR.Width != width)
                        {
                            Bitmap newImgR = MyImage.NewImage(srcImg, width, height, info.Color2);
                            g = Graphics.FromImage(newImgR);
                            g.DrawImage(imgR, (width - imgR.Width) / 2, 0);
                            g.Dispose();
                            g = null;
                            Utility.DisposeImage(ref imgR);
                            imgR = newImgR;
                        }
                    }
                    // imgR and the mask are locked read-only; the mask is locked as 32 bpp ARGB so
                    // every pixel is four bytes in blue, green, red, alpha order like the other
                    // buffers.
                    BitmapData bmDataR = Utility.LockBits(imgR, width, height, ImageLockMode.ReadOnly);
                    BitmapData bmDataBrush = Utility.LockBits(srcBrush, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

                    // Row padding is taken from imgR's lock and applied to all three pointers, so
                    // the loop relies on the three locked buffers having the same stride; with
                    // four bytes per pixel and equal widths the padding is the same.
                    int scanLineR = bmDataR.Stride - width * 4;
                    byte* pR = (byte*)bmDataR.Scan0.ToPointer();
                    byte* p = (byte*)bmData.Scan0.ToPointer();
                    byte* pb = (byte*)bmDataBrush.Scan0.ToPointer();

                    for (int i = 0; i < height; ++i)
                    {
                        for (int j = 0; j < width; ++j)
                        {
                            // For each channel the mask value weights the flag against imgR: 255
                            // keeps the flag (flag 200 gives (0 * pR + 255 * 200) / 255 = 200), 0
                            // shows imgR, and 128 with flag 255 and imgR 0 gives (127 * 0 + 128 *
                            // 255) / 255 = 128. Offsets 2, 1 and 0 are red, green and blue.
                            p[2] = (byte)((((255 - pb[2]) * pR[2]) + (pb[2] * p[2])) / 255);
                            p[1] = (byte)((((255 - pb[1]) * pR[1]) + (pb[1] * p[1])) / 255);
                            p[0] = (byte)((((255 - pb[0]) * pR[0]) + (pb[0] * p[0])) / 255);
                            // Alpha becomes the largest of imgR's alpha and the three mask
                            // channels, so a pixel is opaque where either the revealed image is
                            // opaque or the mask is bright in any channel.
                            p[3] = Math.Max(pR[3], Math.Max(pb[2], Math.Max(pb[1], pb[0])));

                            p += 4;
                            pR += 4;
                            pb += 4;
                        }
                        // After each row the three pointers skip the row padding to reach the
                        // start of the next row.
                        pR += scanLineR;
                        p += scanLineR;
                        pb += scanLineR;
                    }
                    // Each buffer is unlocked on the bitmap it was locked from before anything is
                    // disposed. If anything in this block throws, the error is reported and the
                    // canvas continues to ApplyOpacity with whatever was drawn so far.
                    Utility.UnlockBits(newImg, bmData);
                    Utility.UnlockBits(imgR, bmDataR);
                    Utility.UnlockBits(srcBrush, bmDataBrush);

                    Utility.DisposeImage(ref srcBrush);
                    // The thresholded or recentred copy was created here and is disposed; with
                    // Bool1 off, imgR is the caller's srcImg and is left alone.
                    if (info.Bool1) Utility.DisposeImage(ref imgR);
                }
                catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
            }
            // ApplyOpacity and ApplyBrush come from the Filter base and both receive the original
            // source together with the canvas.
            if (effectType == EffectType.PopFlagMask)
            {
                ApplyOpacity(srcImg, newImg);
                return newImg;
            }
            return ApplyBrush(srcImg, newImg);
        }

        /// <summary>
        /// Passes no clip path and zero rotation, so GetSmoothingMode(0) selects SmoothingMode.None
        /// for the straight edges.
        /// </summary>
        public void Draw(Graphics g, RectangleF layoutRectangle)
        {
            Draw(g, layoutRectangle, null, 0);
        }

        /// <summary>
        /// Edges rotated by a multiple of 45 degrees stay straight or diagonal and are drawn
        /// without antialiasing; other angles are antialiased. 90 gives None, while 30 gives
        /// AntiAlias.
        /// </summary>
        private SmoothingMode GetSmoothingMode(float rotationAngle)
        {
            if (rotationAngle % 45 != 0) return SmoothingMode.AntiAlias;
            else return SmoothingMode.None;
        }

        /// <summary>
        /// Painting order is: clear to Color1, add two or three equal bands from the table, then
        /// draw the emblems of the branch whose name matches exactly. Sizes are fractions of the
        /// layout width and height, so proportions follow the rectangle, and rotation only sets
        /// smoothing and is passed on to star shapes. Exceptions are shown through
        /// MyMsgBox.ErrorBoxDev instead of propagating.
        /// </summary>
        public override void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle)
        {
            // -1 means no selection; the target keeps its current content.
            if (info.List1 == -1) return;
            float x = layoutRectangle.X;
            float y = layoutRectangle.Y;
            float w = layoutRectangle.Width;
            float h = layoutRectangle.Height;
            // A rectangle narrower or shorter than one pixel is skipped.
            if (w < 1 || h < 1) return;

            try
            {
                Country currentCountry = countries[info.List1];

                g.SmoothingMode = GetSmoothingMode(rotationAngle);
                // Clear paints the whole target surface, not just layoutRectangle, so anything
                // outside the rectangle also becomes Color1.
                g.Clear(currentCountry.Color1);

                // Two colours split the flag into halves and three into thirds; Horizontal true
                // gives bands across the full width. Each band gets one extra pixel so float
                // rounding leaves no gap at the far edge: for h = 101 the lower half starts at
                // 50.5 and is 51.5 tall.
                if (currentCountry.Count == 2)
                {
                    SolidBrush sb = new SolidBrush(currentCountry.Color2);
                    if (currentCountry.Horizontal)
                    {
                        g.FillRectangle(sb, x, y + h / 2, w, 1 + h / 2);
                    }
                    else
                    {
                        g.FillRectangle(sb, x + w / 2, y, 1 + w / 2, h);
                    }
                    sb.Dispose();
                }
                else if (currentCountry.Count == 3)
                {
                    SolidBrush sb = new SolidBrush(currentCountry.Color2);
                    SolidBrush sb2 = new SolidBrush(currentCountry.Color3);
                    if (currentCountry.Horizontal)
                    {
                        g.FillRectangle(sb, x, y + h / 3, w, 1 + h / 3);
                        g.FillRectangle(sb2, x, y + h * 2 / 3, w, 1 + h / 3);
                    }
                    else
                    {
                        g.FillRectangle(sb, x + w / 3, y, 1 + w / 3, h);
                        g.FillRectangle(sb2, x + w * 2 / 3, y, 1 + w / 3, h);
                    }
                    sb.Dispose();
                    sb2.Dispose();
                }

                // Australia ignores its table colour, clears to uk_blue and then puts a half-size
                // UK flag in the top-left quarter.
                if (currentCountry.Name == "Australia")
                {
                    g.Clear(uk_blue);
                    Bitmap flag = GetUK(w / 2, h / 2, rotationAngle);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawImage(flag, x, y, w / 2, h / 2);
                    flag.Dispose();

                    Shape s = GetStar();
                    s.Type = ShapeType.SixPointStar;
                    s.Angle = 296;
                    // Star sizes come from h: for h = 200 the large star is 200 / 2 * 8 / 10 = 80,
                    // the next four are 80 * 9 / 20 = 36 and the last is 18. One Shape object is
                    // redrawn at each position.
                    float side = h / 2 * 8 / 10;
                    s.Draw(g, new RectangleF(x + (w / 2 - side) / 2, y + h / 2 + (h / 2 - side) / 2, side, side), null, rotationAngle);
                    side = side * 9 / 20;
                    float half_x = x + w / 2 + (w / 2 - side) / 2;
                    float half_y = y + h / 16;
                    s.Draw(g, new RectangleF(half_x, half_y, side, side), null, rotationAngle);
                    s.Draw(g, new RectangleF(x + w - 5 * side / 4, half_y + side, side, side), null, rotationAngle);
                    s.Draw(g, new RectangleF(x + w / 2 + side / 3, y + h / 2 - side / 2, side, side), null, rotationAngle);
                    s.Draw(g, new RectangleF(half_x, y + h - 3 * side / 2, side, side), null, rotationAngle);
                    s.Dispose();

                    // A new star with angle 0 and the default star type draws the smallest star
                    // after the six-point shape is disposed.
                    s = GetStar();
                    s.Angle = 0;
                    side /= 2;
                    s.Draw(g, new RectangleF(x + w - 10 * side / 4, y + h / 2 - side / 2, side, side), null, rotationAngle);
                    s.Dispose();
                }
                else if (currentCountry.Name == "Bahamas")
                {
                    // The hoist triangle starts one pixel outside both left corners so antialiased
                    // edges leave no background fringe; its apex is the centre. Several later
                    // branches use the same pattern with a different apex x.
                    PointF[] p = new PointF[3];
                    p[0] = new PointF(x - 1, y - 1);
                    p[1] = new PointF(x + w / 2, y + h / 2);
                    p[2] = new PointF(x - 1, y + h + 1);
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.FillPolygon(Brushes.Black, p);
                }
                else if (currentCountry.Name == "Bangladesh")
                {
                    // The disc's diameter is 144 / 216 of the shorter side, placed two fifths of
                    // the way into the spare width so it sits left of centre: w = 360, h = 216
                    // gives 144 and an x offset of (360 - 144) * 2 / 5 = 86.4.
                    float side = Math.Min(w, h) * 144 / 216;
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    SolidBrush sb = new SolidBrush(Color.FromArgb(255, 40, 64));
                    g.FillEllipse(sb, x + (w - side) * 2 / 5, y + (h - side) / 2, side, side);
                    sb.Dispose();
                }
                else if (currentCountry.Name == "Benin")
                {
                    SolidBrush sb = new SolidBrush(Color.FromArgb(000, 112, 000));
                    // The green hoist band is 182 / 434 of the width and covers the full height
                    // over the two table bands.
                    g.FillRectangle(sb, x, y, w * 182 / 434, h);
                    sb.Dispose();
                }
                else if (currentCountry.Name == "Burkina Faso")
                {
                    Filter s = (Filter)GetStar(Color.Yellow);
                    // The star is one third of the shorter side and centred.
                    float side = Math.Min(w, h) / 3;
                    s.Draw(g, new RectangleF(x + w / 2 - side / 2, y + h / 2 - side / 2, side, side), null, rotationAngle);
                    s.Dispose();
                }
                else if (currentCountry.Name == "Cameroon")
                {
                    Filter s = (Filter)GetStar(Color.Yellow);
                    float side = w * 3 / 10;
                    s.Draw(g, new RectangleF(x + w / 2 - side / 2, y + h / 2 - side / 2, side, side), null, rotationAngle);
                    s.Dispose();
                }
                else if (currentCountry.Name == "Canada")
                {
                    // The using block disposes the red brush after the two side bars and the leaf
                    // are drawn.
                    using (SolidBrush sb = new SolidBrush(Color.FromArgb(213, 043, 030)))
                    {
                        g.SmoothingMode = GetSmoothingMode(rotationAngle);
                        g.FillRectangle(sb, x, y, w / 4, h);
                        g.FillRectangle(sb, x + w * 3 / 4, y, w / 4 + 1, h);

                        // The leaf box is 90% of the smaller of the centre square's width (w / 2)
                        // and the height.
                        float side = Math.Min(w / 2, h) * 9 / 10;

                        // The outline is defined in a 58 x 58 unit box: points 0 to 13 trace the
                        // left half from the top tip down to the stem, and points 14 to 26 mirror
                        // points 13 down to 1 across x = 29, so p[14] is (58 - 28, 54) = (30, 54)
                        // and p[26] is (35, 10).
                        PointF[] p = new PointF[27];
                        p[0] = new PointF(29, 00);
                        p[1] = new PointF(23, 10);
                        p[2] = new PointF(16, 04);
                        p[3] = new PointF(22, 20);
                        p[4] = new PointF(21, 26);
                        p[5] = new PointF(11, 14);
                        p[6] = new PointF(10, 21);
                        p[7] = new PointF(02, 19);
                        p[8] = new PointF(05, 26);
                        p[9] = new PointF(00, 29);
                        p[10] = new PointF(16, 37);
                        p[11] = new PointF(12, 42);
                        p[12] = new PointF(28, 40);
                        p[13] = new PointF(28, 54);
                        for (int i = 14; i < 27; ++i)
                        {
                            p[i] = new PointF(58 - p[27 - i].X, p[27 - i].Y);
                        }
                        // Each unit becomes side / 58 pixels, with the box centred in the middle
                        // half: for w = 400, h = 200 the side is min(200, 200) * 9 / 10 = 180, and
                        // unit x 0 maps to x + 100 + 10 = x + 110.
                        for (int i = 0; i < 27; ++i)
                        {
                            p[i].X = x + w / 4 + (w / 2 - side) / 2 + p[i].X * side / 58;
                            p[i].Y = y + (h - side) / 2 + p[i].Y * side / 58;
                        }
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        g.FillPolygon(sb, p);
                    }
                }
                else if (currentCountry.Name == "Chile")
                {
                    // The canton is a square half the height on each side, sized from h rather
                    // than w, with the star inset by h / 16.
                    g.FillRectangle(Brushes.Blue, x, y, h / 2, h / 2);
                    Filter s = (Filter)GetStar();
                    float side = h * 3 / 8;
                    s.Draw(g, new RectangleF(x + h / 16, y + h / 16, side, side), null, rotationAngle);
                    s.Dispose();
                }
                else if (currentCountry.Name == "China")
                {
                    // One large star and four stars a third its size; Angle is changed between
                    // draws on the same Shape to turn each small star.
                    Shape s = GetStar(Color.Yellow);
                    float side = h * 3 / 10;
                    s.Draw(g, new RectangleF(x + h / 10, y + h / 10, side, side), null, rotationAngle);
                    float side2 = side / 3;
                    s.Angle = 334;
                    s.Draw(g, new RectangleF(x + h / 10 + h / 20 + side + side2, y + h / 20 + side2, side2, side2), null, rotationAngle);
                    s.Angle = 0;
                    s.Draw(g, new RectangleF(x + h / 10 + h / 20 + side + side2, y + h / 10 + side - side2, side2, side2), null, rotationAngle);
                    s.Angle = 20;
                    s.Draw(g, new RectangleF(x + h / 10 + h / 20 + side, y + h / 20, side2, side2), null, rotationAngle);
                    s.Draw(g, new RectangleF(x + h / 10 + h / 20 + side, y + h / 10 + side, side2, side2), null, rotationAngle);
                    s.Dispose();
                }
                else if (currentCountry.Name == "Colombia")
                {
                    SolidBrush sb1 = new SolidBrush(Color.FromArgb(000, 057, 132));
                    SolidBrush sb4 = new SolidBrush(Color.FromArgb(214, 041, 033));
                    // The base yellow keeps the top half, and the blue and red quarters are
                    // painted over the lower half.
                    g.FillRectangle(sb1, x, y + h / 2, w, 1 + h / 4);
                    g.FillRectangle(sb4, x, y + h * 3 / 4, w, 1 + h / 4);
                    sb1.Dispose();
                    sb4.Dispose();
                }
                else if (currentCountry.Name == "Cuba")
                {
                    // Two white stripes at 1/5 and 3/5 over the blue base make five equal stripes.
                    g.FillRectangle(Brushes.White, x, y + h / 5, w, h / 5);
                    g.FillRectangle(Brushes.White, x, y + h * 3 / 5, w, h / 5);

                    PointF[] p = new PointF[3];
                    p[0] = new PointF(x - 1, y - 1);
                    // The triangle's apex is at 180 / 410 of the width, and the star is centred at
                    // 70 / 410.
                    p[1] = new PointF(x + w * 180 / 410, y + h / 2);
                    p[2] = new PointF(x - 1, y + h + 1);
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.FillPolygon(Brushes.Red, p);

                    Filter s = (Filter)GetStar();
                    float side = h * 3 / 10;
                    s.Draw(g, new RectangleF(x + w * 70 / 410 - side / 2, y + h / 2 - side / 2, side, side), null, rotationAngle);
                    s.Dispose();
                }
                else if (currentCountry.Name == "Czech Republic")
                {
                    PointF[] p = new PointF[3];
                    p[0] = new PointF(x - 1, y - 1);
                    p[1] = new PointF(x + w / 2, y + h / 2);
                    p[2] = new PointF(x - 1, y + h + 1);
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.FillPolygon(Brushes.Blue, p);
                }
                else if (currentCountry.Name == "Denmark")
                {
                    // The Nordic crosses share this layout: bars one fifth of the shorter side
                    // thick, the vertical bar centred at 158 / 418 of the width and the horizontal
                    // bar centred vertically. Finland, Iceland, Norway and Sweden repeat it.
                    float side = Math.Min(w, h) / 5;
                    g.FillRectangle(Brushes.White, x + w * 158 / 418 - side / 2, y, side, h);
                    g.FillRectangle(Brushes.White, x, y + (h - side) / 2, w, side);
                }
                else if (currentCountry.Name == "Europe")
                {
                    // Twelve stars on a circle around the rectangle centre, starting at angle 0
                    // (directly right of centre) and stepping PI / 6, or 30 degrees. Radius and
                    // star size are fractions of the shorter side over 1333: for a shorter side of
                    // 1333 the radius is 445 and the star 280.
                    Shape s = GetStar();
                    s.Color1 = Color.FromArgb(255, 204, 000);
                    s.Width = 50;
                    s.Height = 50;
                    s.Antialias = true;
                    s.FillOut = false;
                    float side = Math.Min(w, h) * 280 / 1333;
                    float side_2 = side / 2;
                    float half_x = w / 2;
                    float half_y = h / 2;
                    float radius = Math.Min(w, h) * 890 / 1333 / 2;
                    double angle_rad = 0;
                    for (int i = 0; i < 12; ++i)
                    {
                        s.Draw(g, new RectangleF(x + half_x + (float)(radius * Math.Cos(angle_rad)) - side_2, y + half_y + (float)(radius * Math.Sin(angle_rad)) - side_2, side, side), null, rotationAngle);
                        angle_rad += Math.PI / 6;
                    }

                    s.Dispose();
                }
                else if (currentCountry.Name == "Fiji")
                {
                    // Only the half-size UK canton is added; the table's light blue fills the
                    // rest.
                    Bitmap flag = GetUK(w / 2, h / 2, rotationAngle);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawImage(flag, x, y, w / 2, h / 2);
                    flag.Dispose();
                }
                else if (currentCountry.Name == "Finland")
                {
                    SolidBrush sb = new SolidBrush(Color.FromArgb(000, 084, 162));
                    float side = Math.Min(w, h) / 5;
                    g.FillRectangle(sb, x + w * 158 / 418 - side / 2, y, side, h);
                    g.FillRectangle(sb, x, y + (h - side) / 2, w, side);
                    sb.Dispose();
                }
                else if (currentCountry.Name == "Greece")
                {
                    g.FillRectangle(Brushes.White, x, y + h / 9, w, h / 9);
                    g.FillRectangle(Brushes.White, x, y + h * 3 / 9, w, h / 9);
                    g.FillRectangle(Brushes.White, x, y + h * 5 / 9, w, h / 9);
                    g.FillRectangle(Brushes.White, x, y + h * 7 / 9, w, h / 9);
                    // The canton is a square 5/9 of the height minus one pixel, and the white
                    // cross inside it is one ninth thick at the 2/9 position.
                    g.FillRectangle(Brushes.Blue, x, y, h * 5 / 9, h * 5 / 9 - 1);
                    g.FillRectangle(Brushes.White, x + h * 2 / 9, y, h / 9, 1 + h * 5 / 9);
                    g.FillRectangle(Brushes.White, x, y + h * 2 / 9, h * 5 / 9, h / 9);
                }
                else if (currentCountry.Name == "Iceland")
                {
                    float side = Math.Min(w, h) / 5;
                    g.FillRectangle(Brushes.White, x + w * 158 / 418 - side / 2, y, side, h);
                    g.FillRectangle(Brushes.White, x, y + (h - side) / 2, w, side);
                    // A second cross half as thick, in the inner colour, is drawn over the white
                    // cross.
                    side = Math.Min(w, h) / 10;
                    g.FillRectangle(Brushes.Red, x + w * 158 / 418 - side / 2, y, side, h);
                    g.FillRectangle(Brushes.Red, x, y + (h - side) / 2, w, side);
                }
                else if (currentCountry.Name == "Israel")
                {
                    Color blue = Color.FromArgb(000, 000, 204);
                    SolidBrush sb = new SolidBrush(blue);
                    // The two stripes start at 20 / 216 and 162 / 216 of the height and are each
                    // 34 / 216 tall.
                    g.FillRectangle(sb, x, y + h * 20 / 216, w, h * 34 / 216);
                    g.FillRectangle(sb, x, y + h * 162 / 216, w, h * 34 / 216);
                    sb.Dispose();

                    // The hexagram is two outlined triangles with vertices on a circle of radius
                    // 40 / 216 of the height, the first pointing down and the second up; len_x and
                    // len_y are the cos 30 and sin 30 parts of that radius.
                    Pen pen = new Pen(blue, h * 06 / 216);
                    float side = h * 40 / 216;
                    double angle_rad = Math.PI / 6;
                    float len_y = (float)(side * Math.Sin(angle_rad));
                    float len_x = (float)(side * Math.Cos(angle_rad));

                    PointF[] p = new PointF[3];
                    g.SmoothingMode = SmoothingMode.AntiAlias;

                    p[0] = new PointF(x + w / 2 - len_x, y + h / 2 - len_y);
                    p[1] = new PointF(x + w / 2 + len_x, y + h / 2 - len_y);
                    p[2] = new PointF(x + w / 2, y + h / 2 + side);
                    g.DrawPolygon(pen, p);

                    p[0] = new PointF(x + w / 2 + len_x, y + h / 2 + len_y);
                    p[1] = new PointF(x + w / 2 - len_x, y + h / 2 + len_y);
                    p[2] = new PointF(x + w / 2, y + h / 2 - side);
                    g.DrawPolygon(pen, p);

                    pen.Dispose();
                }
                else if (currentCountry.Name == "Jamaica")
                {
                    // The points run top-left, bottom-right, top-right, bottom-left, so the
                    // outline crosses itself at the centre and fills two triangles against the
                    // left and right edges.
                    PointF[] p = new PointF[4];
                    p[0] = new PointF(x, y);
                    p[1] = new PointF(x + w, y + h);
                    p[2] = new PointF(x + w, y);
                    p[3] = new PointF(x, y + h);
                    g.FillPolygon(Brushes.Black, p);

                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    float side = Math.Min(w, h) / 7;
                    Pen pen = new Pen(Color.Yellow, side);
                    // The yellow diagonals reach one pixel past the corners so their ends cover
                    // the edges; they are one seventh of the shorter side thick.
                    g.DrawLine(pen, x - 1, y - 1, x + w, y + h);
                    g.DrawLine(pen, x + w + 1, y - 1, x, y + h);
                    pen.Dispose();
                }
                else if (currentCountry.Name == "Jordan")
                {
                    PointF[] p = new PointF[3];
                    p[0] = new PointF(x - 1, y - 1);
                    p[1] = new PointF(x + w / 2, y + h / 2);
                    p[2] = new PointF(x - 1, y + h + 1);
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.FillPolygon(Brushes.Red, p);

                    Shape s = GetStar();
                    s.Type = ShapeType.FivePointStar;
                    s.Angle = 296;
                    // The star is a quarter of the height, placed at w / 9 inside the red
                    // triangle.
                    float side = h / 4;
                    s.Draw(g, new RectangleF(x + w / 9, y + h / 2 - side / 2, side, side), null, rotationAngle);
                    s.Dispose();
                }
                else if (currentCountry.Name == "Japan")
                {
                    // The disc's diameter is 70% of the shorter side, and it is centred.
                    float side = Math.Min(w, h) * 7 / 10;
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.FillEllipse(Brushes.Red, x + (w - side) / 2, y + (h - side) / 2, side, side);
                }
                else if (currentCountry.Name == "Latvia")
                {
                    g.FillRectangle(Brushes.White, x, y + h * 2 / 5, w, h / 5);
                }
                else if (currentCountry.Name == "Madagascar")
                {
                    g.FillRectangle(Brushes.White, x, y, h / 2, h);
                }
                else if (currentCountry.Name == "New Zealand")
                {
                    Bitmap flag = GetUK(w / 2, h / 2, rotationAngle);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawImage(flag, x, y, w / 2, h / 2);
                    flag.Dispose();

                    // Red stars with a white border at least one pixel wide (side / 14), where
                    // side is h / 6.
                    Shape s = GetStar(Color.Red);
                    float side = h / 6;
                    s.Border = true;
                    s.BorderWidth = (int)Math.Max(1, side / 14);
                    s.BorderColor = Color.White;
                    s.Draw(g, new RectangleF(x + w * 6 / 8 - side / 2, y + h / 4 - side, side, side), null, rotationAngle);
                    s.Draw(g, new RectangleF(x + w * 5 / 8 - side / 2, y + h / 2 - side, side, side), null, rotationAngle);
                    s.Draw(g, new RectangleF(x + w * 7 / 8 - side / 2, y + h / 4, side, side), null, rotationAngle);
                    s.Draw(g, new RectangleF(x + w * 6 / 8 - side / 2, y + h - side * 3 / 2, side, side), null, rotationAngle);
                    s.Dispose();
                }
                else if (currentCountry.Name == "Norway")
                {
                    float side = Math.Min(w, h) / 5;
                    g.FillRectangle(Brushes.White, x + w * 158 / 418 - side / 2, y, side, h);
                    g.FillRectangle(Brushes.White, x, y + (h - side) / 2, w, side);
                    SolidBrush sb = new SolidBrush(Color.FromArgb(000, 032, 091));
                    side = Math.Min(w, h) / 10;
                    g.FillRectangle(sb, x + w * 158 / 418 - side / 2, y, side, h);
                    g.FillRectangle(sb, x, y + (h - side) / 2, w, side);
                    sb.Dispose();
                }
                else if (currentCountry.Name == "Palau")
                {
                    // The disc size is cut to whole pixels, and the disc is placed at 74 / 188 of
                    // the spare width and 38 / 188 of the height, slightly left of centre.
                    float side = (int)(h * 112 / 188);
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.FillEllipse(Brushes.Yellow, x + (w - side) * 74 / 188, y + h * 38 / 188, side, side);
                }
                else if (currentCountry.Name == "Palestine")
                {
                    PointF[] p = new PointF[3];
                    p[0] = new PointF(x - 01, y - 01);
                    p[1] = new PointF(x + w / 3, y + h / 2);
                    p[2] = new PointF(x - 01, y + h + 01);
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.FillPolygon(Brushes.Red, p);
                }
                else if (currentCountry.Name == "Panama")
                {
                    // The SolidBrush is recoloured between fills and the star's Color1 is switched
                    // between draws, so each object serves two quarters.
                    Color blue = Color.FromArgb(000, 060, 132);
                    Color red = Color.FromArgb(214, 008, 000);
                    SolidBrush sb = new SolidBrush(red);
                    g.FillRectangle(sb, x + w / 2, y, 1 + w / 2, h / 2);
                    sb.Color = blue;
                    g.FillRectangle(sb, x, y + h / 2, w / 2, 1 + h / 2);
                    sb.Dispose();

                    Filter s = (Filter)GetStar(blue);
                    float side = Math.Min(w, h) * 3 / 10;
                    s.Draw(g, new RectangleF(x + (w / 2 - side) / 2, y + (h / 2 - side) / 2, side, side), null, rotationAngle);
                    s.Color1 = red;
                    s.Draw(g, new RectangleF(x + w / 2 + (w / 2 - side) / 2, y + h / 2 + (h / 2 - side) / 2, side, side), null, rotationAngle);
                    s.Dispose();
                }
                else if (currentCountry.Name == "Portugal")
                {
                    SolidBrush sb = new SolidBrush(Color.FromArgb(049, 148, 000));
                    // The green hoist band is 150 / 390 of the width.
                    g.FillRectangle(sb, x, y, w * 150 / 390, h);
                    sb.Dispose();
                }
                else if (currentCountry.Name == "Somalia")
                {
                    Filter s = (Filter)GetStar();
                    float side = Math.Min(w, h) / 2;
                    s.Draw(g, new RectangleF(x + w / 2 - side / 2, y + h / 2 - side / 2, side, side), null, rotationAngle);
                    s.Dispose();
                }
                else if (currentCountry.Name == "South Africa")
                {
                    // The red and blue bands each take 75 / 258 of the height. White and green
                    // chevrons overshoot the left edge by one pixel, a green band 68 / 258 tall
                    // starting at 95 / 258 completes the green arm, and yellow and black triangles
                    // nest at the hoist.
                    float y_axis = h * 75 / 258;
                    g.SmoothingMode = GetSmoothingMode(rotationAngle);
                    g.FillRectangle(Brushes.Red, x, y, w, y_axis);
                    g.FillRectangle(Brushes.Blue, x, y + h - y_axis, w, y_axis + 1);
                    g.SmoothingMode = SmoothingMode.AntiAlias;

                    SolidBrush sb = new SolidBrush(Color.FromArgb(000, 128, 000));
                    PointF[] p = new PointF[5];
                    p[0] = new PointF(x - 1, y - 1);
                    p[1] = new PointF(x + w * 112 / 432, y - 1);
                    p[2] = new PointF(x + w * 332 / 432, y + h / 2);
                    p[3] = new PointF(x + w * 112 / 432, y + h + 1);
                    p[4] = new PointF(x - 1, y + h + 1);
                    g.FillPolygon(Brushes.White, p);
                    p[0] = new PointF(x - 1, y - 1);
                    p[1] = new PointF(x + w * 072 / 432, y - 1);
                    p[2] = new PointF(x + w * 292 / 432, y + h / 2);
                    p[3] = new PointF(x + w * 072 / 432, y + h + 1);
                    p[4] = new PointF(x - 1, y + h + 1);
                    g.FillPolygon(sb, p);
                    g.SmoothingMode = GetSmoothingMode(rotationAngle);
                    g.FillRectangle(sb, x, y + h * 95 / 258, w, h * 68 / 258);
                    sb.Dispose();
                    g.SmoothingMode = SmoothingMode.AntiAlias;

                    p = new PointF[3];
                    p[0] = new PointF(x - 1, y + h * 38 / 258);
                    p[1] = new PointF(x + w * 158 / 432, y + h / 2);
                    p[2] = new PointF(x - 1, y + h - h * 38 / 258);
                    g.FillPolygon(Brushes.Yellow, p);
                    p[0] = new PointF(x - 1, y + h * 62 / 258);
                    p[1] = new PointF(x + w * 118 / 432, y + h / 2);
                    p[2] = new PointF(x - 1, y + h - h * 62 / 258);
                    g.FillPolygon(Brushes.Black, p);
                }
                else if (currentCountry.Name == "Spain")
                {
                    g.FillRectangle(Brushes.Yellow, x, y + h / 4, w, h / 2);
                }
                else if (currentCountry.Name == "Sudan")
                {
                    PointF[] p = new PointF[3];
                    p[0] = new PointF(x - 1, y - 1);
                    p[1] = new PointF(x + w / 3, y + h / 2);
                    p[2] = new PointF(x - 1, y + h + 1);
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.FillPolygon(Brushes.Green, p);
                }
                else if (currentCountry.Name == "Suriname")
                {
                    // The white band is 7 / 11 of the height starting at 2 / 11, and the red band
                    // 5 / 11 starting at 3 / 11. The star reuses the red band's height as its
                    // size, so it fits inside that band.
                    float side = h * 7 / 11;
                    g.FillRectangle(Brushes.White, x, y + h * 2 / 11, w, side);
                    side = h * 5 / 11;
                    g.FillRectangle(Brushes.Red, x, y + h * 3 / 11, w, side);
                    Filter s = (Filter)GetStar(Color.Yellow);
                    s.Draw(g, new RectangleF(x + w / 2 - side / 2, y + h / 2 - side / 2, side, side), null, rotationAngle);
                    s.Dispose();
                }
                else if (currentCountry.Name == "Sweden")
                {
                    SolidBrush sb = new SolidBrush(Color.FromArgb(246, 200, 020));
                    float side = Math.Min(w, h) / 5;
                    g.FillRectangle(sb, x + w * 158 / 418 - side / 2, y, side, h);
                    g.FillRectangle(sb, x, y + (h - side) / 2, w, side);
                    sb.Dispose();
                }
                else if (currentCountry.Name == "Switzerland")
                {
                    // Each arm is side thick and 3 * side long, centred, with side one fifth of
                    // the shorter side.
                    float side = Math.Min(w, h) / 5;
                    g.FillRectangle(Brushes.White, x + (w - side) / 2, y + (h - 3 * side) / 2, side, 3 * side);
                    g.FillRectangle(Brushes.White, x + (w - 3 * side) / 2, y + (h - side) / 2, 3 * side, side);
                }
                else if (currentCountry.Name == "Syria")
                {
                    Filter s = (Filter)GetStar(Color.Green);
                    float side = h / 4;
                    s.Draw(g, new RectangleF(x + w * 3 / 10 - side / 2, y + h / 2 - side / 2, side, side), null, rotationAngle);
                    s.Draw(g, new RectangleF(x + w * 7 / 10 - side / 2, y + h / 2 - side / 2, side, side), null, rotationAngle);
                    s.Dispose();
                }
                else if (currentCountry.Name == "Thailand")
                {
                    // A white band of 5/7 and a blue band of 3/7 on top leave red stripes of 1/7
                    // at the top and bottom.
                    g.FillRectangle(Brushes.White, x, y + h / 7, w, h * 5 / 7);
                    g.FillRectangle(Brushes.Blue, x, y + h * 2 / 7, w, h * 3 / 7);
                }
                else if (currentCountry.Name == "Togo")
                {
                    // With side = h / 5 the canton is a square 3/5 of the height, and the star is
                    // 2/5 of the height, centred in it.
                    float side = h / 5;
                    g.FillRectangle(Brushes.Yellow, x, y + side, w, side);
                    g.FillRectangle(Brushes.Yellow, x, y + 3 * side, w, side);
                    g.FillRectangle(Brushes.Red, x, y, 3 * side, 3 * side);
                    Filter s = (Filter)GetStar();
                    s.Draw(g, new RectangleF(x + (3 * side - h * 2 / 5) / 2, y + (3 * side - h * 2 / 5) / 2, h * 2 / 5, h * 2 / 5), null, rotationAngle);
                    s.Dispose();
                }
                else if (currentCountry.Name == "Tonga")
                {
                    // The canton is a square half the height, with a red cross built from tenths
                    // of the height.
                    g.FillRectangle(Brushes.White, x, y, h / 2, h / 2);
                    float side = h / 10;
                    g.FillRectangle(Brushes.Red, x + 2 * side, y + side, side, 3 * side);
                    g.FillRectangle(Brushes.Red, x + side, y + 2 * side, 3 * side, side);
                }
                else if (currentCountry.Name == "Turkey")
                {
                    // The crescent is a white disc partly covered by a red disc 95 / 120 its size,
                    // shifted right by 9/8 of the size difference and centred vertically. The star
                    // sits just right of the discs.
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    float side = h / 2;
                    g.FillEllipse(Brushes.White, x + h / 4, y + h / 4, side, side);
                    float side2 = side * 95 / 120;
                    g.FillEllipse(Brushes.Red, x + h / 4 + (side - side2) * 9 / 8, y + h / 4 + (side - side2) / 2, side2, side2);

                    Shape s = GetStar();
                    s.Angle = 345;
                    float side3 = side / 2;
                    s.Draw(g, new RectangleF(x + h / 4 + side * 9 / 10, y + h / 2 - side3 / 2, side3, side3), null, rotationAngle);
                    s.Dispose();
                }
                else if (currentCountry.Name == "United Arab Emirates")
                {
                    // The hoist bar is h / 3 wide.
                    g.FillRectangle(Brushes.Red, x, y, h / 3, h);
                }
                else if (currentCountry.Name == "United Kingdom")
                {
                    // The whole flag is rendered at the rectangle size by GetUK and copied without
                    // smoothing.
                    Bitmap flag = GetUK(w, h, rotationAngle);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawImage(flag, x, y, w, h);
                    flag.Dispose();
                }
                else if (currentCountry.Name == "United Kingdom (small)")
                {
                    Bitmap flag = GetUK(w / 2, h / 2, rotationAngle);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawImage(flag, x, y, w / 2, h / 2);
                    flag.Dispose();
                }
                else if (currentCountry.Name == "United States")
                {
                    // The stripes come from a Shape configured by the OpenCSV settings string and
                    // drawn over the whole rectangle; the canton and the stars are drawn on top of
                    // them here.
                    Shape flagUS = new Shape();
                    flagUS.OpenCSV("15#13#100#100#0#0#0#100#False#False#True#178,34,52#96,84,219#255,255,255#0,6,0#52,7,152#True#True#True#True#False#False#False#False#178,34,52$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$178,34,52$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$8$0$100$0$0#219,19,174$249,200,138$255,255,0$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$178,34,52$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$2$2$0$100$60$0#8,67,119$223,55,141$255,255,0$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$178,34,52$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$2$2$180$100$49$0#0#110#160#False#10#10#25#False#0,0,0");
                    flagUS.Draw(g, layoutRectangle, null, rotationAngle);

                    // The canton height is 7 of 13 stripe heights plus one pixel, and its width is
                    // 6 / 5 of that: h = 130 gives 71 by 85.2, and star cells of 85.2 / 6 = 14.2.
                    float height = 1 + h * 7f / 13;
                    float width = 6 * height / 5;

                    SolidBrush blue = new SolidBrush(Color.FromArgb(060, 059, 110));
                    g.FillRectangle(blue, x, y, width, height);
                    flagUS.Dispose();

                    Shape star = GetStar();
                    star.Width = 50;
                    star.Height = 50;
                    star.Antialias = true;
                    star.FillOut = false;

                    float side = width / 6;
                    // A 6 x 5 grid plus a 5 x 4 grid shifted by half a cell gives 30 + 20 = 50
                    // stars.
                    for (int i = 0; i < 6; ++i)
                    {
                        for (int j = 0; j < 5; ++j)
                        {
                            star.Draw(g, new RectangleF(x + i * side, y + j * side, side, side), null, rotationAngle);
                        }
                    }
                    for (int i = 0; i < 5; ++i)
                    {
                        for (int j = 0; j < 4; ++j)
                        {
                            star.Draw(g, new RectangleF(x + side / 2 + i * side, y + side / 2 + j * side, side, side), null, rotationAngle);
                        }
                    }
                    star.Dispose();
                }
                else if (currentCountry.Name == "Vietnam")
                {
                    Filter s = (Filter)GetStar(Color.Yellow);
                    float side = Math.Min(w, h) / 2;
                    s.Draw(g, new RectangleF(x + w / 2 - side / 2, y + h / 2 - side / 2, side, side), null, rotationAngle);
                    s.Dispose();
                }
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
        }

        /// <summary>
        /// Renders the UK flag into a new bitmap of the given size, truncated to whole pixels; the
        /// caller draws it and disposes it. This local bm hides the cached mask field, which stays
        /// untouched.
        /// </summary>
        private Bitmap GetUK(float width, float height, float rotationAngle)
        {
            Bitmap bm = MyImage.NewImage((int)width, (int)height, 180, 180);
            Graphics g = Graphics.FromImage(bm);
            g.SmoothingMode = GetSmoothingMode(rotationAngle);
            g.Clear(uk_blue);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // min / 6 is integer division done before the float conversion: a 100 x 50 bitmap
            // gives 50 / 6 = 8 for the white diagonals, 8 / 3 ≈ 2.67 for the red ones, and later
            // 12 and 8 for the white and red crosses.
            float side = Math.Min(bm.Width, bm.Height) / 6;
            Pen pen = new Pen(Color.White, side);
            g.DrawLine(pen, -1, -1, bm.Width, bm.Height);
            g.DrawLine(pen, bm.Width + 1, -1, 0, bm.Height);

            Color red = Color.FromArgb(224, 032, 000);
            side /= 3;
            pen.Color = red;
            pen.Width = side;
            // angle_rad is the diagonal's angle from horizontal, and len_x and len_y split half
            // the red pen width along its cos and sin. Each of the four red lines runs from a
            // corner to the centre shifted by that offset, so in each quarter the red lies to one
            // side of the white diagonal.
            double angle_rad = Math.Acos(bm.Width / MyMath.Pythagoras(bm.Width, bm.Height));
            float len_y = (float)(side / 2 * Math.Sin(angle_rad));
            float len_x = (float)(side / 2 * Math.Cos(angle_rad));

            PointF p1 = new PointF(-1 - len_y, -1 + len_x);
            PointF p2 = new PointF(bm.Width / 2 - len_y, bm.Height / 2 + len_x);
            g.DrawLine(pen, p1, p2);
            p1 = new PointF(-1 + len_y, 1 + bm.Height + len_x);
            p2 = new PointF(bm.Width / 2 + len_y, bm.Height / 2 + len_x);
            g.DrawLine(pen, p1, p2);
            p1 = new PointF(1 + bm.Width + len_y, 1 + bm.Height - len_x);
            p2 = new PointF(bm.Width / 2 + len_y, bm.Height / 2 - len_x);
            g.DrawLine(pen, p1, p2);
            p1 = new PointF(1 + bm.Width - len_y, -1 - len_x);
            p2 = new PointF(bm.Width / 2 - len_y, bm.Height / 2 - len_x);
            g.DrawLine(pen, p1, p2);
            pen.Dispose();

            // The crosses are drawn after the diagonals so they cover the crossing at the centre:
            // the wide white cross first, then the narrower red one on top.
            g.SmoothingMode = GetSmoothingMode(rotationAngle);
            side = Math.Min(bm.Width, bm.Height) / 4;
            g.FillRectangle(Brushes.White, 0, (bm.Height - side) / 2, bm.Width, side);
            g.FillRectangle(Brushes.White, (bm.Width - side) / 2, 0, side, bm.Height);
            SolidBrush sb = new SolidBrush(red);
            side = Math.Min(bm.Width, bm.Height) / 6;
            g.FillRectangle(sb, 0, (bm.Height - side) / 2, bm.Width, side);
            g.FillRectangle(sb, (bm.Width - side) / 2, 0, side, bm.Height);
            sb.Dispose();
            g.Dispose();
            return bm;
        }

        /// <summary>
        /// Returns a new star in the given colour; the caller disposes it.
        /// </summary>
        private Shape GetStar(Color color)
        {
            Shape s = GetStar();
            s.Color1 = color;
            return s;
        }

        /// <summary>
        /// Base star: one white 90 x 90 star with no background, border, fill-out or shadow.
        /// Callers change its type, angle, size or colour afterwards and dispose it.
        /// </summary>
        private Shape GetStar()
        {
            return new Shape
            {
                shapeType = ShapeType.Star,
                Count = 1,
                Width = 90,
                Height = 90,
                Color1 = Color.White,
                Background = false,
                Border = false,
                FillOut = false,
                Shadow = false,
            };
        }
    }
}
