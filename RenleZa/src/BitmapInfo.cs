/*
 * Holds one image entry, made from a string, a GraphicsPath or a FileInfo, with its Bitmap and
 * statistics: four mean colours, a stddev grid and a list of StdDev positions.
 */
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RenleZa {
	// 1枚のビットマップに関しての情報
	public class BitmapInfo {
		public FileInfo fileInfo;
		public GraphicsPath gp;
		public string s;
		public Bitmap bm;
		public Color[] mean = new Color[4];
		public double[,] stddev;
		public List<StdDev> sortedStddev = new List<StdDev>();
		public int refCount; // ファイルのロック数は教えてくれないのでこちらで計算
		public bool isbigPainting; // 非同期にPaintする必要があるフラグ

		public BitmapInfo(string s) {
			this.s = s;
		}
		public BitmapInfo(GraphicsPath gp) {
			this.gp = gp;
		}
		public BitmapInfo(FileInfo fileInfo) {
			this.fileInfo = fileInfo;
		}

		/// <summary>
		/// Frees the bitmap and leaves mean and sortedStddev null.
		/// </summary>
		public void Dispose() {
			Utility.DisposeImage(ref bm);

			mean = null;
			sortedStddev.Clear();
			sortedStddev = null;
		}
	}
}
