/*
 * Writes a text string into a copy of the image as if formed from clouds. The text is drawn in
 * black on a white canvas covering the area right of and below a percentage offset. That canvas is
 * blurred according to the font size and passed to the Clouds filter with this filter's shape,
 * density and colours. MakeTransparent is then called with the cloud bitmap and the canvas, and
 * the canvas is drawn onto the copy at the offset. The copy goes with the source to ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Linq;
using ColorSpace;
using RenleZa;

namespace PopArtLibrary
{
    public class SkyWriting : Filter
    {
        private Clouds clouds = new Clouds(EffectType.Clouds);
        /// <summary>
        /// The strength passed here is overwritten from the font size on every Apply before the
        /// blur runs.
        /// </summary>
        private GaussianBlur gaussianBlur = new GaussianBlur(60);

        #region Class

        public SkyWriting()
        {
            Init();
        }

        #endregion

        #region Filter

        public override void Init()
        {
            effectType = EffectType.SkyWriting;
            info.Initialize(effectType, false, true, true,
                new RenleZa.IntParameter[]
                {
                    new RenleZa.IntParameter(LanguageItem.x, 5, 0, 100, LanguageItem.CanvasHorizontal, "%"),
                    new RenleZa.IntParameter(LanguageItem.xde, 2, 0, 100, LanguageItem.CanvasVertical, "%"),
                    new RenleZa.IntParameter(LanguageItem.CloudShape, 100, 2, 2000, LanguageItem.Value, "px"),
                    new RenleZa.IntParameter(LanguageItem.CloudDensity, 80, 0, 100, LanguageItem.Min, "")
                },
                null,
                new RenleZa.ColorParameter[]
                {
                    new RenleZa.ColorParameter(Color.FromArgb(208, 224, 255), LanguageItem.Background),
                    new RenleZa.ColorParameter(Color.FromArgb(246, 252, 255), LanguageItem.Cloud)
                },
                new RenleZa.ListParameter[]
                {
                    new RenleZa.ListParameter(LanguageItem.ShapeB, 120, 1, 1000, LanguageItem.FontSize, "px")
                }
                );
            info.InitializeString(new RenleZa.StringParameter(LanguageItem.CloudString1, "Thank You", LanguageItem.Text), "Tahoma", 10, FontStyle.Bold);
        }

        public override void RandomValues()
        {
            // Only cloud shape and density are randomised; offsets, colours, font size and text
            // keep their values.
            info.RandomInt(info.intPar[2], rand);
            info.RandomInt(info.intPar[3], rand);
        }

        public override IFilter Clone()
        {
            return base.Clone(new SkyWriting());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override int GetParamMainIndex()
        {
            return 3;
        }

        public override void SetParam(int index)
        {
            // Presets 0 to 19 set the font size to 5 through 100 pixels in steps of 5.
            info.List1 = 5 + 5 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            // Label text is built from the font-size list parameter, so preset 3 reads as that
            // parameter's name followed by "= 20 px".
            return info.listPar[0].GetName(language) + " = " + info.List1.ToString() + " " + info.listPar[0].Unit;
        }

        #endregion

        public override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            Bitmap dstImg = (Bitmap)srcImg.Clone();

            // An empty string leaves the copy untouched, so the result is just the source passed
            // through ApplyBrush.
            if (info.String1.Length > 0)
            {
                try
                {
                    Font fontTemp = null;
                    fontTemp = Fonts.GetFont(info.FamilyName, info.List1, info.fontStyle, GraphicsUnit.Pixel);
                    if (fontTemp != null)
                    {
                        // Offsets are percentages of the image size; with a width of 800 and the
                        // default 5, x1 is 40.
                        int x1 = info.Int1 * width / 100;
                        int y1 = info.Int2 * height / 100;
                        // Math.Max keeps each side at least 1 pixel when an offset reaches 100
                        // percent.
                        Rectangle rect = new Rectangle(x1, y1, Math.Max(1, width - x1), Math.Max(1, height - y1));
                        Bitmap hole = MyImage.NewImage(srcImg, rect.Width, rect.Height, Color.White);

                        Graphics g = Graphics.FromImage(hole);
                        g.TextRenderingHint = TextRenderingHint.AntiAlias;
                        StringFormat sf = Fonts.GetStringFormat(StringAlignment.Center, StringAlignment.Near);
                        g.DrawString(info.String1, fontTemp, Brushes.Black, new Rectangle(0, 0, rect.Width, rect.Height), sf);
                        g.Dispose();

                        // The font was requested in pixels, so 120 px gives 10 + 90 * 120 / 200 =
                        // 64; results are held between 10 and 100.
                        gaussianBlur.info.Int1 = Utility.Clamp((int)(10 + 90 * fontTemp.Size / 200), 10, 100);
                        gaussianBlur.Apply(ref hole);

                        clouds.info.Int1 = info.Int3;
                        clouds.info.Int2 = info.Int4;
                        clouds.info.Color1 = info.Color1;
                        clouds.info.Color2 = info.Color2;
                        // The blurred text canvas is the input, and the filter gets this filter's
                        // shape, density and both colours just above.
                        Bitmap cloudBmp = clouds.Apply(hole);

                        MyImage.MakeTransparent(cloudBmp, hole);

                        g = Graphics.FromImage(dstImg);
                        g.DrawImage(hole, x1, y1);
                        g.Dispose();

                        fontTemp.Dispose();
                        fontTemp = null;

                        Utility.DisposeImage(ref hole);
                        Utility.DisposeImage(ref cloudBmp);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception is reported, and Apply still returns the copy, possibly partly
                    // drawn, through ApplyBrush.
                    MyMsgBox.ErrorBoxDev(ex);
                }
            }

            return ApplyBrush(srcImg, dstImg);
        }

    }

}
