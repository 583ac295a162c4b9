/*
 * Jarvis–Judice–Ninke diffusion in 48ths: 7 and 5 go to the right, 3, 5, 7, 5, 3 to the next row
 * and 1, 3, 5, 3, 1 to the row after, across columns x-2..x+2.
 */
namespace RenleZa {
	// JJND - Jarvis, Judice and Ninke Dithering
	public class JarvisJudiceNinkeDithering : ErrorDiffusionDithering {
		// 誤差拡散
		private static int[] coef1 = new int[] { 3, 5, 7, 5, 3 };
		private static int[] coef2 = new int[] { 1, 3, 5, 3, 1 };
		protected unsafe override void Diffuse(int error, byte* ptr) {
			int v;
			if (x < widthM1) {
				// Error 48 passes on exactly each weight; smaller errors lose remainders.
				v = ptr[1] + error * 7 / 48;
				v = (v < 0) ? 0 : (v > 255) ? 255 : v;
				ptr[1] = (byte)v;
			}

			if (x < widthM1 - 1) {
				v = ptr[2] + error * 5 / 48;
				v = (v < 0) ? 0 : (v > 255) ? 255 : v;
				ptr[2] = (byte)v;
			}

			if (y < heightM1) {
				ptr += stride;

				for (int k = -2, i = 0; k <= 2; k++, i++) {
					if (((x + k) >= 0) && ((x + k) < width)) {
						v = ptr[k] + error * coef1[i] / 48;
						v = (v < 0) ? 0 : (v > 255) ? 255 : v;
						ptr[k] = (byte)v;
					}
				}
			}

			// The second stride step lands two rows down, because y < heightM1 - 1 means the first
			// row's check also passed.
			if (y < heightM1 - 1) {
				ptr += stride;
				for (int k = -2, i = 0; k <= 2; k++, i++) {
					if (((x + k) >= 0) && ((x + k) < width)) {
						v = ptr[k] + error * coef2[i] / 48;
						v = (v < 0) ? 0 : (v > 255) ? 255 : v;
						ptr[k] = (byte)v;
					}
				}
			}
		}

		public JarvisJudiceNinkeDithering() {
		}

		#region IFilter メンバ

		public override void Init() {
		}

		public override IFilter Clone() { return new JarvisJudiceNinkeDithering(); }

		#endregion
	}
}
