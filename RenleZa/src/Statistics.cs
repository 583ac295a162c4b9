using System;

namespace RenleZa {
	public class Statistics {
		/// <summary>
		/// values is a histogram: index is the level, entry is the count. An all-zero histogram
		/// divides by zero; the sums are int and can overflow.
		/// </summary>
		public static double Mean(int[] values) {
			// Mean
			int v, N = 0, Sum_X = 0;
			for(int i = 0, ii = values.Length; i < ii; i++) {
				v = values[i];
				Sum_X += i*v;
				N += v;
			}
			return (double)Sum_X / (double)N;
		}

		public static double StdDev(int[] values) {
			double mean = Mean(values);

			// Std deviation
			double s, Sum_XU2 = 0d;
			int N = 0, v;
			for(int i = 0, ii = values.Length; i < ii; i++) {
				v = values[i];
				// Squared distance of each level from the mean, weighted by its count.
				s = i - mean;
				Sum_XU2 += s*s*v;
				N += v;
			}
			return Math.Sqrt(Sum_XU2 / (double)N);
		}

		/// <summary>
		/// Returns the first level whose running count reaches half the total; with total 1 mid is
		/// 0, so index 0 is returned.
		/// </summary>
		public static int Median(int[] values) {
			int total = 0, n = values.Length;
			for(int i = 0; i < n; i++) total += values[i];
			int mid = total/2;
			int i1 = 0, v = 0;
			for(; i1 < n; i1++) {
				v += values[i1];
				if(v >= mid) break;
			}
			return i1;
		}

		/// <summary>
		/// <para>Gets a middle percentage of a histogram range by removing outliers</para>
		/// percent = consider the middle percentage of the range
		/// </summary>
		public static Range GetRange(int[] values, double percent) {
			int total = 0, n = values.Length, i, j, v, mid;
			for(int i1 = 0; i1 < n; i1++) total += values[i1];
			// With percent 0.9, mid is 95% of total, so roughly 5% is cut from each end.
			mid = (int)(total * (percent + (1-percent)/2));
			v = total;
			for(i = 0; i < n; i++) {
				v -= values[i];
				if(v < mid) break;
			}
			j = n-1;
			v = total;
			for(; j >= 0; j--) {
				v -= values[j];
				if(v < mid) break;
			}
			return new Range(i, j);
		}

		/// <summary>
		/// Shannon information entropy (histogram)
		/// </summary>
		public static double Entropy(int[] values) {
			int total = 0;
			for(int i = 0, ii = values.Length; i < ii; i++)
				total += values[i];
			return Entropy(values, total);
		}

		/// <summary>
		/// Shannon information entropy (histogram with known total)
		/// </summary>
		public static double Entropy(int[] values, int total) {
			int lenc = values.Length;
			double entropy = 0d;
			double p;
			for(int i = 0; i < lenc; i++) {
				p = values[i]/(double)total;
				// Empty bins are skipped since 0*log(0) would give NaN.
				if(p == 0) continue;
				entropy += -p*Math.Log(p, 2);
			}
			return entropy;
		}
	}
}
