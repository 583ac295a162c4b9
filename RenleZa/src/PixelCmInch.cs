namespace RenleZa
{
    /// <summary>Converts a length between pixels and inches or centimetres at a resolution in dots per inch.</summary>
    public static class PixelCmInch
    {
        private const float CM_PER_INCH = 2.54f;

        public static float ConvertSize(float value, float resolution, SizeConversionType type)
        {
            switch (type)
            {
                case SizeConversionType.PixelToInch: return value / resolution;
                case SizeConversionType.PixelToCentimeter: return value / resolution * CM_PER_INCH;
                case SizeConversionType.InchToPixel: return value * resolution;
                case SizeConversionType.CentimeterToPixel: return value / CM_PER_INCH * resolution;
                default: return value;
            }
        }
    }
}
