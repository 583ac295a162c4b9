/*
 * Holds three 256-entry lookup tables, one slot per byte value, for red, green and blue, each
 * starting as the identity mapping.
 */
namespace RenleZa
{
    public class RGBCurve
    {
        public static int entries = 256;
        public double[] CurveR = new double[entries];
        public double[] CurveB = new double[entries];
        public double[] CurveG = new double[entries];

        public RGBCurve()
        {
            for (int i = 0; i < entries; i++)
            {
                CurveR[i] = i;
                CurveG[i] = i;
                CurveB[i] = i;
            }
        }
    }
}
