using System;
using System.Collections.Generic;
using System.Drawing;

namespace RenleZa {
	public class SplineInterpolator {

		private double[] y2;
		/// <summary>
		/// Keys are x values kept in ascending order, which both interpolation modes depend on.
		/// </summary>
		private SortedList<double, double> points = new SortedList<double, double>();

		/// <summary>
		/// Chooses between a cubic spline and straight-line segments between neighbouring points.
		/// </summary>
		private bool curve = true;

		public SplineInterpolator(bool curve) {
			this.curve = curve;
		}

		public int Count {
			get { return points.Count; }
		}

		public void Add(double x, double y) {
			// An existing x is overwritten, and clearing y2 forces PreCompute on the next curve
			// lookup.
			points[x] = y;
			y2 = null;
		}

		public void Add(PointF p) {
			points[p.X] = p.Y;
			y2 = null;
		}

		public void Clear() {
			points.Clear();
		}

		public double Interpolate(double x) {
			// Linear mode takes the highest segment whose left key is at or below x. Values past
			// the last key extrapolate that segment, and values before the first key return 0.
			if(!curve) {
				for(int i=points.Count-2; i >= 0; i--) {
					if(x >= points.Keys[i] && i+1 < points.Count) {
						return points.Values[i] + (points.Values[i+1] - points.Values[i]) 
							* (x - points.Keys[i]) / (points.Keys[i+1] - points.Keys[i]);
					}
				}
				return 0;
			}
			if(y2 == null) PreCompute();

			var xx = points.Keys;
			var yy = points.Values;
			int n = yy.Count;
			int loInd = 0;
			int hiInd = n - 1;

			// Binary search narrows loInd and hiInd to the adjacent keys that bracket x.
			while (hiInd - loInd > 1) {
				int mid = (hiInd + loInd) >> 1;
				if (xx[mid] > x)
					hiInd = mid;
				else
					loInd = mid;
			}
	
			double h = xx[hiInd] - xx[loInd];
			double a = (xx[hiInd] - x)/h;
			double b = (x - xx[loInd])/h;

			// The cubic spline formula adds the second-derivative correction to the linear blend
			// of the two bracketing values.
			return a*yy[loInd] + b*yy[hiInd] +
				((a*a*a - a)*y2[loInd] + (b*b*b -  b)*y2[hiInd])*(h*h)/6;
		}

		private void PreCompute() {
			int n = points.Count;
			double[] u = new double[n];
			var xx = points.Keys;
			var yy = points.Values;
			y2 = new double[n];

			// Both end second derivatives are fixed at zero, which is a natural spline, and the
			// loop then performs the forward sweep of a tridiagonal solve.
			u[0] = 0;
			y2[0] = 0;
			for(int i=1; i<n-1; i++) {
				double hd = xx[i+1] - xx[i-1];
				double sig = (xx[i] - xx[i-1])/hd;
				double pp = sig*y2[i-1] + 2;
				y2[i] = (sig - 1)/pp;
				double ud = (yy[i+1] - yy[i])/(xx[i+1] - xx[i]) - (yy[i] - yy[i-1]) / (xx[i] - xx[i-1]);
				u[i] = (6*ud/hd - sig*u[i-1])/pp;
			}

			y2[n-1] = 0;
			// The back-substitution turns the stored factors into the final second derivatives.
			for(int i=n-2; i>=0; i--) 
				y2[i] = y2[i] * y2[i+1] + u[i];
		}
	}
}
