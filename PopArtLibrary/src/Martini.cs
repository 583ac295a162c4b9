/*
 * Places the line image from the VectorThreshold base in the middle of a white square 1.5 times
 * its shorter side. An InsideCircles pattern in the two colours is laid over the square, and the
 * whole is framed in the first colour. The cell size for the pattern and the frame is derived from
 * the square size. With layer export, the framed white background, the lines and the pattern are
 * produced separately and null is returned.
 */
using System;
using System.Drawing;

using RenleZa;
using ColorSpace;

namespace PopArtLibrary
{
    public class Martini : VectorThreshold
    {
        public override IFilter Clone()
        {
            return Clone(new Martini());
        }
        public override int GetParamCount()
        {
            return 20;
        }
        public override void SetParam(int index)
        {
            // The 20 presets set Int1 from 50 to 145 in steps of 5.
            info.Int1 = 50 + 5 * index;
        }
        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language);
        }
        public Martini()
            : base(EffectType._Martini)
        {
            this.effectType = EffectType._Martini;
            InitParams();
        }
        public override void Init()
        {
            base.Init();
            InitParams();
        }
        void InitParams()
        {
            // These replace the first two colour parameters set up by base.Init with black and
            // white, and they are reapplied on each Init.
            info.colorPar[0] = new ColorParameter(LanguageItem._Color1, Color.Black, LanguageItem._Color1_Info);
            info.colorPar[1] = new ColorParameter(LanguageItem._Color, Color.White, LanguageItem._Color_Info);
        }
        public override Bitmap ApplyEffect(Bitmap srcImg, Bitmap thresholdImg, int language)
        {
            layerInfo.Clear();
            int width = thresholdImg.Width;
            int height = thresholdImg.Height;
            // For example, a 600 by 400 line image gives a 600-pixel square.
            int imageSize = (int)(Math.Min(width, height) * 1.5);

            int gap = imageSize * 2 / 3;
            // The cell size is the square's diagonal minus two thirds of its side, divided by 32,
            // rounded down, plus one. For the 600 square this is floor((848.5 - 400) / 32) + 1 =
            // 15.
            int squareSize = (int)Math.Floor((Math.Sqrt(2 * imageSize * imageSize) - gap) / 32) + 1;

            Filter insidePatternFilter = new InsideCircles(EffectType._InsideCircles, 16, squareSize, info.Color1, info.Color2);
            if (exportLayers && !isPreview)
            {
                // The export background is the white square framed in the first color, one cell
                // on each side, so the layers are offset by one cell.
                bgImg = MyImage.NewImage(srcImg, imageSize, imageSize, Color.White);
                new OutsideFrame(squareSize, squareSize, info.Color1).Apply(ref bgImg);
                // The lines are centred in the square and then shifted by one cell to sit inside
                // the frame.
                layerInfo.Add(new LayerInfo((Bitmap)thresholdImg.Clone(), LP.Text(language, LanguageItem._Lines), squareSize + (imageSize - width) / 2, squareSize + (imageSize - height) / 2));
                Bitmap result = MyImage.NewImage(srcImg, imageSize, imageSize);
                // The pattern layer is drawn on a fresh image with no white fill, so the layer
                // holds only the pattern.
                insidePatternFilter.Apply(ref result);
                layerInfo.Add(new LayerInfo(result, LP.Text(language, LanguageItem._Square), squareSize, squareSize));
                return null;
            }
            else
            {
                Bitmap result = MyImage.NewImage(srcImg, imageSize, imageSize, Color.White);
                using (Graphics g = Graphics.FromImage(result))
                {
                    // Centred placement can use negative offsets on the long axis only if the
                    // square were smaller, but 1.5 times the shorter side is always at least as
                    // large as the shorter side.
                    g.DrawImage(thresholdImg,
                                new Rectangle((imageSize - width) / 2, (imageSize - height) / 2, width, height),
                                0, 0, width, height,
                                GraphicsUnit.Pixel);
                }
                insidePatternFilter.Apply(ref result);

                Filter outsideFrameFilter = new OutsideFrame(squareSize, squareSize, info.Color1);
                // The frame is applied last, so it surrounds both the lines and the pattern.
                outsideFrameFilter.Apply(ref result);

                return result;
            }
        }
    }
}
