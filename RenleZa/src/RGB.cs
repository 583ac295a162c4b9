/*
 * Holds one color as separate alpha, red, green and blue bytes that convert to and from
 * System.Drawing.Color. The constants number the channels in blue, green, red, alpha order.
 */
using System.Drawing;

namespace RenleZa {
	public class RGB {
		public const short B = 0;
		public const short G = 1;
		public const short R = 2;
		public const short A = 3;
		public byte Alpha;
		public byte Red;
		public byte Green;
		public byte Blue;

		public System.Drawing.Color Color {
			get {
				return System.Drawing.Color.FromArgb(
					Alpha, Red, Green, Blue);
			}
			set {
				Alpha = value.A;
				Red = value.R;
				Green = value.G;
				Blue = value.B;
			}
		}

		public RGB() {
		}

		public RGB(byte red, byte green, byte blue) {
			Alpha = 255;
			Red = red;
			Green = green;
			Blue = blue;
		}

		public RGB(byte alpha, byte red, byte green, byte blue) {
			Alpha = alpha;
			Red = red;
			Green = green;
			Blue = blue;
		}

		/// <summary>
		/// Each int is cast to byte without clamping and keeps only its low 8 bits, so 256 becomes
		/// 0; alpha is fully opaque.
		/// </summary>
		public RGB(int red, int green, int blue) {
			Alpha = 255;
			Red = (byte)red;
			Green = (byte)green;
			Blue = (byte)blue;
		}

		public RGB(int alpha, int red, int green, int blue) {
			Alpha = (byte)alpha;
			Red = (byte)red;
			Green = (byte)green;
			Blue = (byte)blue;
		}
	}
}
