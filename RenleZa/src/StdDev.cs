/*
 * Pairs a standard deviation with the grid position i, j it belongs to.
 */
namespace RenleZa {
	// 標準偏差とその位置
	public class StdDev {
		public int i;
		public int j;
		public double stddev;

		public StdDev(int i, int j, double stddev) {
			this.i = i;
			this.j = j;
			this.stddev = stddev;
		}
	}
}
