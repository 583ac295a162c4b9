namespace ColorSpace
{
	/// <summary>
	/// Cyan, magenta, yellow and key (black) ink amounts, each in the range [ 0, 1 ].
	/// </summary>
	public class CMYK
	{
		public double C;
		public double M;
		public double Y;
		public double K;

		public CMYK( double c, double m, double y, double k )
		{
			C	= c;
			M	= m;
			Y	= y;
			K	= k;
		}
	}
}
