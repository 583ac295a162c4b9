using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Whisky A Go Go poster "Cream": the photo as a two-tone print in a framed panel, on a
	/// gradient crossed by bands of the flipped gradient, with a star in each corner.
	/// </summary>
	public class Whisky1 : Filter
	{
		public Whisky1()
		{
			Init();
		}

		public override void Init()
		{
			effectType = EffectType.Whisky1;
			info.Initialize(effectType, false, false, true);
		}

		public override IFilter Clone()
		{
			return base.Clone(new Whisky1());
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap popArtImg = MyImage.NewImage(srcImg, srcImg.Width * 3 / 2, srcImg.Height * 3 / 2);
			int width = popArtImg.Width, height = popArtImg.Height;

			MCGradient gb = new MCGradient();
			gb.OpenCSV(0);
			using (Graphics graph = Graphics.FromImage(popArtImg))
			{
				gb.Draw(graph, new RectangleF(0, 0, width, height));
			}

			// Like Whisky2, but the bands run across: the odd ninths of the height keep the
			// gradient upside down.
			Bitmap imgContour = (Bitmap)popArtImg.Clone();
			imgContour.RotateFlip(RotateFlipType.RotateNoneFlipY);
			int block = height / 9;
			using (Graphics graph = Graphics.FromImage(imgContour))
			{
				for (int i = 0; i < 9; i += 2)
				{
					Rectangle band = new Rectangle(0, i * block, width, i == 8 ? height - i * block : block);
					graph.DrawImage(popArtImg, band, band, GraphicsUnit.Pixel);
				}
			}
			Utility.DisposeImage(ref popArtImg);

			block = Math.Max(1, Math.Min(srcImg.Width, srcImg.Height) / 100);
			int x = width * 3 / 18, y = height * 3 / 18;
			int imageWidth = srcImg.Width, imageHeight = srcImg.Height;
			Color purple = Color.FromArgb(60, 30, 142), yellow = Color.FromArgb(255, 236, 120);

			// The photo as a purple on yellow print, framed purple, yellow, purple.
			Bitmap printImg = new Threshold(128, purple, yellow, false, true, true, false).Apply(srcImg);
			using (Graphics graph = Graphics.FromImage(imgContour))
			using (SolidBrush brush = new SolidBrush(purple))
			{
				graph.FillRectangle(brush, x - 3 * block, y - 3 * block, imageWidth + 6 * block, imageHeight + 6 * block);
				brush.Color = yellow;
				graph.FillRectangle(brush, x - 2 * block, y - 2 * block, imageWidth + 4 * block, imageHeight + 4 * block);
				brush.Color = purple;
				graph.FillRectangle(brush, x - block, y - block, imageWidth + 2 * block, imageHeight + 2 * block);
				Rectangle rect = new Rectangle(x, y, imageWidth, imageHeight);
				MyImage.Clear(imgContour, rect);
				graph.DrawImage(printImg, rect, 0, 0, imageWidth, imageHeight, GraphicsUnit.Pixel);

				// A red frame inset 1/36 of the width, with a yellow star in each corner.
				x = width / 36;
				int w = width - 2 * x, h = height - 2 * x, size = width / 10;
				using (Pen pen = new Pen(Color.FromArgb(254, 50, 72), block))
				{
					graph.DrawRectangle(pen, x, x, w, h);
					graph.SmoothingMode = SmoothingMode.AntiAlias;
					brush.Color = yellow;
					pen.Color = purple;
					foreach (Point p in new Point[] { new Point(x, x), new Point(x + w - size, x), new Point(x, x + h - size), new Point(x + w - size, x + h - size) })
					{
						using (GraphicsPath star = ShapeProvider.GetGraphicsPath(ShapeType.FivePointStar, p.X, p.Y, size, size, 0, false))
						{
							graph.FillPath(brush, star);
							graph.DrawPath(pen, star);
						}
					}
				}
			}
			Utility.DisposeImage(ref printImg);

			block = Math.Min(srcImg.Width, srcImg.Height) / 20;
			OutsideFrame of = new OutsideFrame(block, block, Color.White);
			Bitmap borderImg = of.Apply(imgContour);
			of.Dispose();
			Utility.DisposeImage(ref imgContour);

			return ApplyBrush(srcImg, borderImg);
		}
	}
}
