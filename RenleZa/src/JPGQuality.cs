/*
 * Degrades an image by encoding it as JPEG at a chosen quality and decoding the result back into a
 * new bitmap. Init registers one integer quality parameter (default 100, range 0 to 100), held in
 * info.Int1, and Apply reads it when encoding.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace RenleZa
{
    public class JPGQuality : Filter
    {
        public override void Init()
        {
            effectType = EffectType.JPGQuality;

            info.Initialize(effectType, false, false, false,
                new IntParameter(LanguageItem.DESC_JPGQuality, 100, 0, 100, LanguageItem.Quality, ""));
        }

        public override IFilter Clone()
        {
            return Clone(new JPGQuality());
        }

        public JPGQuality()
        {
            Init();
        }

        public JPGQuality(int quality)
        {
            // Init must run first so that info holds the quality parameter before Int1 is
            // assigned.
            Init();
            info.Int1 = quality;
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            ImageCodecInfo jgpEncoder = GetImageCodecInfo(ImageFormat.Jpeg);

            // Create an Encoder object for the Quality parameter.
            Encoder encoder = Encoder.Quality;

            // Create an EncoderParameters object. 
            EncoderParameters encoderParams = new EncoderParameters(1);

            // Encode the image as JPEG into memory with the chosen quality level.
            EncoderParameter encoderParam = new EncoderParameter(encoder, (long)info.Int1);
            encoderParams.Param[0] = encoderParam;

            // The stream stays open because a Bitmap built from a stream needs it for the bitmap's
            // lifetime.
            MemoryStream stream = new MemoryStream();

            srcImg.Save(stream, jgpEncoder, encoderParams);

            // The decoded copy carries the compression artifacts, and srcImg is left unchanged.
            return new Bitmap(stream);
        }
        private ImageCodecInfo GetImageCodecInfo(ImageFormat format)
        {
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();

            // Returns the first installed encoder whose FormatID matches the format's GUID, or
            // null if none matches.
            foreach (ImageCodecInfo encoder in encoders)
                if (encoder.FormatID == format.Guid)
                    return encoder;

            return null;
        }
    }
}
