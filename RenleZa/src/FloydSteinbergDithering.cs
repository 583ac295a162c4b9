/*
 * Floyd–Steinberg diffusion in 16ths: 7 goes to the right, then 3, 5, 1 go to columns x-1, x, x+1
 * of the next row.
 */
namespace RenleZa {
	// R.W.Floyd and L.Steinberg Dithering
	public class FloydSteinbergDithering : ErrorDiffusionDithering {
		// 誤差拡散
		private static int[] coef = new int[] { 3, 5, 1 };
		/// <summary>
		/// Integer division drops remainders: error 100 gives 43 to the right, then 18, 31 and 6
		/// below, passing on 98.
		/// </summary>
		protected unsafe override void Diffuse(int error, byte* ptr) {
			int v;
			if (x != widthM1) {
				v = ptr[1] + error * 7 / 16;
				v = (v < 0) ? 0 : (v > 255) ? 255 : v;
				ptr[1] = (byte)v;
			}

			if (y != heightM1) {
				ptr += stride;
				for (int k = -1, i = 0; k <= 1; k++, i++) {
					if (((x + k) >= 0) && ((x + k) < width)) {
						v = ptr[k] + error * coef[i] / 16;
						v = (v < 0) ? 0 : (v > 255) ? 255 : v;
						ptr[k] = (byte)v;
					}
				}
			}
		}

		public FloydSteinbergDithering() {
		}

		#region IFilter メンバ

		public override void Init() {
		}

		public override IFilter Clone() { return new FloydSteinbergDithering(); }

		#endregion
	}
}
