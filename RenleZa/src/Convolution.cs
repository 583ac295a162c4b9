/*
 * Builds a Correlation whose kernel is the given one flipped in both axes, which turns correlation
 * into convolution.
 */
using System;

namespace RenleZa {
	// 2次元離散畳み込み演算
	// n * nのカーネル
	public class Convolution : Correlation {
		// 注目ピクセルはカーネルの中心
		public Convolution(int[,] kernel) {
			int size = kernel.GetLength(0);
			if (size != kernel.GetLength(1) || size < 3 || size > 25 || size % 2 == 0) {
				throw new ArgumentException();
			}
			this.kernel = new int[size, size];
			for (int i = 0; i < size; i++) {
				for (int j = 0; j < size; j++) {
					// For size 3, input [0,0] lands at [2,2].
					this.kernel[i, j] = kernel[size - i - 1, size - j - 1];
				}
			}
		}
	}
}
