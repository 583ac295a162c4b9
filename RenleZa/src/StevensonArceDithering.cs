/*
 * Stevenson–Arce diffusion in 200ths over three rows. 32 goes two pixels right. The next row takes
 * 12, 26, 30, 16 at odd offsets -3..3, the second row 12, 26, 12 at even offsets -2..2, and the
 * third row 5, 12, 12, 5 at odd offsets.
 */
namespace RenleZa {
	// Stevenson-Arce Dithering
	public class StevensonArceDithering : ErrorDiffusionDithering {
		// 誤差拡散
		private static int[] coef1 = new int[] { 12, 26, 30, 16 };
		private static int[] coef2 = new int[] { 12, 26, 12 };
		private static int[] coef3 = new int[] { 5, 12, 12, 5 };
		protected unsafe override void Diffuse(int error, byte* ptr) {
			int v;
			// Error 100 puts 16 two pixels right; the immediate right neighbour gets nothing.
			if (x < widthM1 - 1) {
				v = ptr[2] + error * 32 / 200;
				v = (v < 0) ? 0 : (v > 255) ? 255 : v;
				ptr[2] = (byte)v;
			}

			if (y < heightM1) {
				ptr += stride;

				// k steps by 2 while i steps by 1, so k of -3, -1, 1, 3 uses coef1[0..3].
				for (int k = -3, i = 0; k <= 3; k += 2, i++) {
					if (((x + k) >= 0) && ((x + k) < width)) {
						v = ptr[k] + error * coef1[i] / 200;
						v = (v < 0) ? 0 : (v > 255) ? 255 : v;
						ptr[k] = (byte)v;
					}
				}
			}

			if (y < heightM1 - 1) {
				ptr += stride;
				for (int k = -2, i = 0; k <= 2; k += 2, i++) {
					if (((x + k) >= 0) && ((x + k) < width)) {
						v = ptr[k] + error * coef2[i] / 200;
						v = (v < 0) ? 0 : (v > 255) ? 255 : v;
						ptr[k] = (byte)v;
					}
				}
			}

			if (y < heightM1 - 2) {
				ptr += stride;
				for (int k = -3, i = 0; k <= 3; k += 2, i++) {
					if (((x + k) >= 0) && ((x + k) < width)) {
						v = ptr[k] + error * coef3[i] / 200;
						v = (v < 0) ? 0 : (v > 255) ? 255 : v;
						ptr[k] = (byte)v;
					}
				}
			}
		}

		public StevensonArceDithering() {
		}

		#region IFilter メンバ

		public override void Init() {
		}

		public override IFilter Clone() { return new StevensonArceDithering(); }

		#endregion
	}
}
