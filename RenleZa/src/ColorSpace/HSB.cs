namespace ColorSpace
{
	/// <summary>
	/// Hue, saturation and brightness, each in the range [ 0, 1 ] (hue 0.5 is 180 degrees).
	/// </summary>
	public class HSB
	{
		public double H;
		public double S;
		public double B;

		public HSB( double h, double s, double b )
		{
			H	= h;
			S	= s;
			B	= b;
		}
	}
}
