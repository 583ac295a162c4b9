namespace RenleZa
{
    public class GrayscaleBT709 : Grayscale
    {
        public override IFilter Clone()
        {
            // Returns a fresh instance rather than copying parameters, so any changed strength or
            // weights are not carried over.
            return new GrayscaleBT709();
        }
        /// <summary>
        /// Weights become 21/71/7 after truncation to integer percent.
        /// </summary>
        public GrayscaleBT709()
            : base(0.2125f, 0.7154f, 0.0721f)
        {
        }

        /// <returns>0 to 255</returns>
        public static int GetGrayscaleBT709(byte R, byte G, byte B)
        {
            return (int)(0.2125f * R + 0.7154f * G + 0.0721f * B);
        }

        /// <param name="R">0 to 255</param>
        /// <param name="G">0 to 255</param>
        /// <param name="B">0 to 255</param>
        /// <returns>0 to 255</returns>
        public static int GetGrayscaleBT709(int R, int G, int B)
        {
            return (int)(0.2125f * R + 0.7154f * G + 0.0721f * B);
        }

        /// <param name="R">0.0 to 1.0</param>
        /// <param name="G">0.0 to 1.0</param>
        /// <param name="B">0.0 to 1.0</param>
        /// <returns>0.0 to 1.0</returns>
        public static float GetGrayscaleBT709(float R, float G, float B)
        {
            return (0.2125f * R + 0.7154f * G + 0.0721f * B);
        }
    }
}
