/*
 * Burkes error diffusion in 32nds: 8 and 4 go to the two pixels on the right, and 2, 4, 8, 4, 2 go
 * across columns x-2..x+2 of the next row, 32 in all.
 */
namespace RenleZa {
	// D.Burkes Dithering
	public class BurkesDithering : ErrorDiffusionDithering {
		// 誤差拡散
		private static int[] coef = new int[] { 2, 4, 8, 4, 2 };
		/// <summary>
		/// Error 64 gives 16 and 8 to the right and 4, 8, 16, 8, 4 below; each sum is clamped to
		/// 0..255.
		/// </summary>
		protected unsafe override void Diffuse(int error, byte* ptr) {
			int v;

			if (x < widthM1) {
				v = ptr[1] + error * 8 / 32;
				v = (v < 0) ? 0 : (v > 255) ? 255 : v;
				ptr[1] = (byte)v;
			}

			if (x < widthM1 - 1) {
				v = ptr[2] + error * 4 / 32;
				v = (v < 0) ? 0 : (v > 255) ? 255 : v;
				ptr[2] = (byte)v;
			}

			if (y != heightM1) {
				ptr += stride;

				for (int k = -2, i = 0; k <= 2; k++, i++) {
					if (((x + k) >= 0) && ((x + k) < width)) {
						v = ptr[k] + error * coef[i] / 32;
						v = (v < 0) ? 0 : (v > 255) ? 255 : v;
						ptr[k] = (byte)v;
					}
				}
			}
		}

		public BurkesDithering() {
		}

		#region IFilter メンバ

		public override void Init() {
		}

		public override IFilter Clone() { return new BurkesDithering(); }

		#endregion
	}
}
