/*
 * Holds three lookup tables of 1000 doubles for hue, saturation and brightness, each starting as
 * the identity mapping where entry i holds i.
 */
namespace RenleZa
{
    public class HSBCurve
    {
        public static int entries = 1000;
        public double[] CurveH = new double[entries];
        public double[] CurveS = new double[entries];
        public double[] CurveB = new double[entries];

        public HSBCurve()
        {
            for (int i = 0; i < entries; i++)
            {
                CurveH[i] = i;
                CurveS[i] = i;
                CurveB[i] = i;
            }
        }
    }
}
