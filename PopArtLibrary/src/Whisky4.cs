/*
 * Builds a pop-art layout on a canvas 1.5 times the source size. It has a gradient background
 * whose stripes show a vertically mirrored copy of itself, the colour source centred inside yellow
 * and blue bands, one green outline near the edge, and a white outer frame. As in the sibling
 * stripe filters, popArtImg only serves as a black-keyed stencil over the mirrored imgContour.
 * imgContour receives all further drawing and is then framed and passed to ApplyBrush with the
 * source.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Whisky4 Filter
	/// </summary>
	public class Whisky4 : Filter
	{
		/// <summary>
		/// Whisky4 constructor
		/// </summary>
		public Whisky4()
		{
			Init();
		}
		/// <summary>
		/// Filter Initialisation
		/// </summary>
		public override void Init()
		{
			effectType = EffectType.POPART4;
			info.Initialize(effectType, false, false, true);
		}
		/// <summary>
		/// Clone Filter
		/// </summary>
		/// <returns>Clone instance</returns>
		public override IFilter Clone()
		{
			return base.Clone(new Whisky4());
		}

		/// <summary>
		/// Applies a filter
		/// </summary>
		/// <param name="srcImg">source image</param>
		/// <returns>destiny image</returns>
		public override Bitmap Apply(Bitmap srcImg)
		{
			// Create new image
			Bitmap popArtImg = MyImage.NewImage(srcImg, srcImg.Width * 3 / 2, srcImg.Height * 3 / 2);

			// Create graphics and clear
			Graphics graph = Graphics.FromImage(popArtImg);
			graph.Clear(Color.White);

			// Gradient Background
			MCGradient gb = new MCGradient();
			gb.OpenCSV(4);
			gb.Draw(graph, new RectangleF(0, 0, popArtImg.Width, popArtImg.Height));

			// Create Contour
			Bitmap imgContour = (Bitmap)popArtImg.Clone();
			// The copy is mirrored top to bottom before the stripes exist, so it holds only the
			// gradient.
			imgContour.RotateFlip(RotateFlipType.Rotate180FlipX);

			int block = imgContour.Width / 9;

			for (int i = 0; i < 4; i++)
			{
				// The black stripes on odd ninths of the width are keyed out below, letting the
				// mirrored gradient show through them.
				graph.FillRectangle(Brushes.Black, (2 * i + 1) * block, 0, block, imgContour.Height);
			}
			graph.Dispose();
			graph = null;

			graph = Graphics.FromImage(imgContour);

			ImageAttributes imgAt = new ImageAttributes();
			imgAt.SetColorKey(Color.Black, Color.Black);
			graph.DrawImage(popArtImg, new Rectangle(0, 0, imgContour.Width, imgContour.Height), 0, 0, imgContour.Width, imgContour.Height, GraphicsUnit.Pixel, imgAt);
			Utility.DisposeImage(ref popArtImg);
			imgAt.Dispose();
			imgAt = null;

			// Border size
			block = Math.Max(1, Math.Min(srcImg.Width, srcImg.Height) / 50);

			// Calculate Image position
			int x = imgContour.Width * 3 / 18;
			// Bands here use the shorter source side divided by 50, e.g. 8 for a 600x400 source,
			// with a minimum of 1. The picture lands centred at (150, 100) for that size.
			int y = imgContour.Height * 3 / 18;
			int imageWidth = srcImg.Width;
			int imageHeight = srcImg.Height;

			// Blue rectangle
			SolidBrush blueBrush = new SolidBrush(Color.FromArgb(60, 88, 160));
			// Yellow filled two blocks out and blue one block out leave a yellow band and a blue
			// band, each one block wide, around the picture.
			graph.FillRectangle(Brushes.Yellow, x - 2 * block, y - 2 * block, imageWidth + 4 * block, imageHeight + 4 * block);
			graph.FillRectangle(blueBrush, x - block, y - block, imageWidth + 2 * block, imageHeight + 2 * block);
			blueBrush.Dispose();

			// Draw image
			Rectangle rect = new Rectangle(x, y, imageWidth, imageHeight);
			MyImage.Clear(imgContour, rect);
			// The source is drawn unscaled into the area just cleared.
			graph.DrawImage(srcImg, rect, 0, 0, imageWidth, imageHeight, GraphicsUnit.Pixel);

			// Calculate green rectangle positions
			x = imgContour.Width / 36;
			y = x;
			int w = imgContour.Width - 2 * x;
			// The outline is inset one thirty-sixth of the canvas width from every edge.
			int h = imgContour.Height - 2 * y;

			// The outline pen is half the band width by integer division: 4 for a block of 8, and
			// 0 when block is 1.
			Pen penYellow = new Pen(Color.FromArgb(62, 160, 82), block / 2);

			// Draw green rectangle
			graph.DrawRectangle(penYellow, x, y, w, h);
			penYellow.Dispose();

			graph.Dispose();
			graph = null;

			// Create the white frame
			block = Math.Min(srcImg.Width, srcImg.Height) / 20;
			// The white frame is one twentieth of the shorter source side.
			OutsideFrame of = new OutsideFrame(block, block, Color.White);
			Bitmap borderImg = of.Apply(imgContour);
			of.Dispose();
			Utility.DisposeImage(ref imgContour);

			// Color Aplication
			return ApplyBrush(srcImg, borderImg);
		}
	}
}
