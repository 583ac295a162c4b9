namespace RenleZa
{
    /// <summary>
    /// Grayscale filter based on Y algorithm.
    /// </summary>
    /// <remarks>
    /// https://en.wikipedia.org/wiki/Grayscale#Luma_coding_in_video_systems
    /// </remarks>
    public class GrayscaleY : Grayscale
    {
        public override IFilter Clone()
        {
            // A fresh instance is returned, so changed parameters are lost in the copy.
            return new GrayscaleY();
        }
        /// <summary>
        /// Stored as 29/58/11 after truncation, which sum to 98. The weighted sum is divided by 98.
        /// </summary>
        public GrayscaleY()
            : base(0.299f, 0.587f, 0.114f)
        {
        }
    }
}
