namespace RenleZa
{
    /// <summary>
    /// Grayscale filter based on RMY algorithm.
    /// </summary>
    public class GrayscaleRMY : Grayscale
    {
        public override IFilter Clone()
        {
            // A fresh instance is returned, so changed parameters are lost in the copy.
            return new GrayscaleRMY();
        }
        /// <summary>
        /// Integer percentages that sum to 100.
        /// </summary>
        public GrayscaleRMY()
            : base(50, 42, 8)
        {
        }
    }
}
