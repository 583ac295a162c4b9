/*
 * Stucki diffusion in 42nds: 8 and 4 go to the right, 2, 4, 8, 4, 2 across x-2..x+2 on the next
 * row, and 1, 2, 4, 2, 1 on the row after.
 */
namespace RenleZa {
	// P.Stucki Dithering
	public class StuckiDithering : ErrorDiffusionDithering {
		// 誤差拡散
		private static int[] coef1 = new int[] { 2, 4, 8, 4, 2 };
		private static int[] coef2 = new int[] { 1, 2, 4, 2, 1 };
		protected unsafe override void Diffuse(int error, byte* ptr) {
			int v;

			if (x < widthM1) {
				// Error 42 passes on each weight exactly. Error 10 gives 1 here and 0 to the next
				// pixel, since integer division truncates.
				v = ptr[1] + error * 8 / 42;
				v = (v < 0) ? 0 : (v > 255) ? 255 : v;
				ptr[1] = (byte)v;
			}

			if (x < widthM1 - 1) {
				v = ptr[2] + error * 4 / 42;
				v = (v < 0) ? 0 : (v > 255) ? 255 : v;
				ptr[2] = (byte)v;
			}

			if (y < heightM1) {
				ptr += stride;

				for (int k = -2, i = 0; k <= 2; k++, i++) {
					if (((x + k) >= 0) && ((x + k) < width)) {
						v = ptr[k] + error * coef1[i] / 42;
						v = (v < 0) ? 0 : (v > 255) ? 255 : v;
						ptr[k] = (byte)v;
					}
				}
			}

			// ptr is already one row down here, so this step reaches two rows below.
			if (y < heightM1 - 1) {
				ptr += stride;
				for (int k = -2, i = 0; k <= 2; k++, i++) {
					if (((x + k) >= 0) && ((x + k) < width)) {
						v = ptr[k] + error * coef2[i] / 42;
						v = (v < 0) ? 0 : (v > 255) ? 255 : v;
						ptr[k] = (byte)v;
					}
				}
			}
		}

		public StuckiDithering() {
		}

		#region IFilter メンバ

		public override void Init() {
		}

		public override IFilter Clone() { return new StuckiDithering(); }

		#endregion
	}
}
