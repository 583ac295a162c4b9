/*
 * Sierra diffusion in 32nds: 5 and 3 go to the right, 2, 4, 5, 4, 2 across x-2..x+2 on the next
 * row, and 2, 3, 2 across x-1..x+1 on the row after.
 */
namespace RenleZa {
	// Sierra Dithering
	public class SierraDithering : ErrorDiffusionDithering {
		// 誤差拡散
		private static int[] coef1 = new int[] { 2, 4, 5, 4, 2 };
		private static int[] coef2 = new int[] { 2, 3, 2 };
		protected unsafe override void Diffuse(int error, byte* ptr) {
			int v;
			if (x < widthM1) {
				// Error -32 takes 5 from the right neighbour and 3 from the one beyond, clamped at
				// 0.
				v = ptr[1] + error * 5 / 32;
				v = (v < 0) ? 0 : (v > 255) ? 255 : v;
				ptr[1] = (byte)v;
			}

			if (x < widthM1 - 1) {
				v = ptr[2] + error * 3 / 32;
				v = (v < 0) ? 0 : (v > 255) ? 255 : v;
				ptr[2] = (byte)v;
			}

			if (y < heightM1) {
				ptr += stride;

				for (int k = -2, i = 0; k <= 2; k++, i++) {
					if (((x + k) >= 0) && ((x + k) < width)) {
						v = ptr[k] + error * coef1[i] / 32;
						v = (v < 0) ? 0 : (v > 255) ? 255 : v;
						ptr[k] = (byte)v;
					}
				}
			}

			// Reached only after the first stride step, so ptr ends two rows below the pixel.
			if (y < heightM1 - 1) {
				ptr += stride;
				for (int k = -1, i = 0; k <= 1; k++, i++) {
					if (((x + k) >= 0) && ((x + k) < width)) {
						v = ptr[k] + error * coef2[i] / 32;
						v = (v < 0) ? 0 : (v > 255) ? 255 : v;
						ptr[k] = (byte)v;
					}
				}
			}
		}

		public SierraDithering() {
		}

		#region IFilter メンバ

		public override void Init() {
		}

		public override IFilter Clone() { return new SierraDithering(); }

		#endregion
	}
}
