namespace RenleZa {
	/// <summary>
	/// Channel offsets within a 32bpp ARGB pixel, the same as RGB's.
	/// </summary>
	public static class RGBA {
		public const short B = 0;
		public const short G = 1;
		public const short R = 2;
		public const short A = 3;
	}
}
