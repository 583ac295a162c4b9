/*
 * Defines plain mutable min/max pairs, one for integers and one for doubles, which GetRange
 * returns as histogram bounds. Neither type checks that min is not above max.
 */
using System;

namespace RenleZa {
	public struct Range {
		private int min;
		private int max;

		public int Min {
			get { return min; }
			set { min = value; }
		}

		public int Max {
			get { return max; }
			set { max = value; }
		}

		/// <summary>
		/// Constructs a range structure
		/// </summary>
		public Range(int min, int max) {
			this.min = min;
			this.max = max;
		}
	}

	public struct RangeD {
		private double min;
		private double max;

		public double Min {
			get { return min; }
			set { min = value; }
		}

		public double Max {
			get { return max; }
			set { max = value; }
		}

		/// <summary>
		/// Constructs a range structure
		/// </summary>
		public RangeD(double min, double max) {
			this.min = min;
			this.max = max;
		}
	}
}
