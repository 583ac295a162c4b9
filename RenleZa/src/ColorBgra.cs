namespace RenleZa {
	/// <summary>
	/// One 32bpp pixel, fields in memory order (B, G, R, A).
	/// </summary>
	public struct ColorBgra {
		public byte B;
		public byte G;
		public byte R;
		public byte A;
	}
}
