/*
 * Ordered dithering with a fixed 4×4 byte matrix handed to the OrderedDithering constructor.
 */
namespace RenleZa {
	// Bayer（ディザリング）
	public class BayerDithering : OrderedDithering {
		public BayerDithering()
			: base(new byte[,] {
				{ 0,    192,  48,   240 },
				{ 128,  64,   176,  112 },
				{ 32,   224,  16,   208 },
				{ 160,  96,   144,  80  }}) {
		}
	}
}
