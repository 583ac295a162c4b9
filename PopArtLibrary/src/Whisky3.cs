/*
 * Produces a pop-art variant on a 1.5x canvas in which stripes of one gradient alternate with
 * another gradient. A white-blue-white outline and a full-canvas shape are drawn over it, then the
 * colour source is centred inside black and blue bands and a white frame is added. The striped
 * popArtImg acts only as a stencil: its black stripes are keyed out when it is laid over
 * imgContour, which carries the second gradient. After that, popArtImg is disposed. ApplyBrush
 * receives the framed result along with the source.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Whisky3 Filter
	/// </summary>
	public class Whisky3 : Filter
	{
		#region Constructor
		/// <summary>
		/// Whisky3 constructor
		/// </summary>
		public Whisky3()
		{
			Init();
		}

		/// <summary>
		/// Filter Initialisation
		/// </summary>
		public override void Init()
		{
			effectType = EffectType.POPART3;
			info.Initialize(effectType, false, false, true);
		}
		#endregion

		#region ApplyFilter		
		/// <summary>
		/// Clone Filter
		/// </summary>
		/// <returns>Clone instance</returns>
		public override IFilter Clone()
		{
			return base.Clone(new Whisky3());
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
			// Gradient 2 is what remains visible between the stripes in the final image.
			gb.OpenCSV(2);
			gb.Draw(graph, new RectangleF(0, 0, popArtImg.Width, popArtImg.Height));

			// Background rectangles
			int block = popArtImg.Width / 9;
			for (int i = 0; i < 4; i++)
			{
				// Stripes cover the odd ninths of the width, e.g. columns starting at 100, 300,
				// 500 and 700 on a 900-wide canvas, and span the full height.
				graph.FillRectangle(Brushes.Black, (2 * i + 1) * block, 0, block, popArtImg.Height);
			}
			graph.Dispose();
			graph = null;

			// Create Contour
			Bitmap imgContour = (Bitmap)popArtImg.Clone();
			// The clone already carries the stripes, but gradient 3 is painted over all of it
			// next, so only its size matters.
			graph = Graphics.FromImage(imgContour);

			gb.OpenCSV(3);
			gb.Draw(graph, new RectangleF(0, 0, imgContour.Width, imgContour.Height));

			ImageAttributes imgAt = new ImageAttributes();
			imgAt.SetColorKey(Color.Black, Color.Black);
			// With black keyed out, the stripe areas of popArtImg become transparent and show
			// gradient 3 underneath; everything else is replaced by gradient 2.
			graph.DrawImage(popArtImg, new Rectangle(0, 0, imgContour.Width, imgContour.Height), 0, 0, imgContour.Width, imgContour.Height, GraphicsUnit.Pixel, imgAt);
			Utility.DisposeImage(ref popArtImg);
			imgAt.Dispose();
			imgAt = null;

			// Border size
			block = Math.Max(1, Math.Min(srcImg.Width, srcImg.Height) / 150);

			// Calculate White rectangles positions
			int x = imgContour.Width / 36;
			int y = x;
			int w = imgContour.Width - 2 * x;
			// The outline sits one thirty-sixth of the canvas width in from each edge, 25 on a
			// 900-wide canvas. Its pen width is the shorter source side divided by 150, with a
			// minimum of 1.
			int h = imgContour.Height - 2 * y;

			Pen penWhite = new Pen(Color.White, block);
			Pen penBlue = new Pen(Color.FromArgb(26, 32, 154), block);

			// Draw White rectangles
			graph.DrawRectangle(penWhite, x, y, w, h);
			graph.DrawRectangle(penBlue, x + block, y + block, w - 2 * block, h - 2 * block);
			// Three outlines one block apart give white, blue and white lines.
			graph.DrawRectangle(penWhite, x + 2 * block, y + 2 * block, w - 4 * block, h - 4 * block);
			penWhite.Dispose();
			penBlue.Dispose();

			Shape sh = new Shape();
			sh.OpenCSV(43);
			sh.BorderWidth = block;
			// Shape 43 is stretched over the whole canvas with the same thin border width.
			sh.Draw(graph, new RectangleF(0, 0, imgContour.Width, imgContour.Height));
			sh.Dispose();

			// Smoothing is turned off so the bands and picture placed next get hard pixel edges.
			graph.SmoothingMode = SmoothingMode.None;

			// Calculate Image position
			x = imgContour.Width * 3 / 18;
			// For a 600x400 source the canvas is 900x600 and the picture goes at (150, 100),
			// leaving equal gaps on opposite sides, so it is centred.
			y = imgContour.Height * 3 / 18;
			int imageWidth = srcImg.Width;
			int imageHeight = srcImg.Height;

			// Blue Rectangles
			SolidBrush blueBrush = new SolidBrush(Color.FromArgb(26, 32, 154));
			graph.FillRectangle(Brushes.Black, x - 3 * block, y - 3 * block, imageWidth + 6 * block, imageHeight + 6 * block);
			graph.FillRectangle(blueBrush, x - 2 * block, y - 2 * block, imageWidth + 4 * block, imageHeight + 4 * block);
			// The three fills leave one-block bands: black outermost, then blue, then black
			// against the picture.
			graph.FillRectangle(Brushes.Black, x - block, y - block, imageWidth + 2 * block, imageHeight + 2 * block);
			blueBrush.Dispose();

			// Draw image in blue rectangle
			Rectangle rect = new Rectangle(x, y, imageWidth, imageHeight);
			MyImage.Clear(imgContour, rect);
			// The source is drawn at its own size, so no scaling takes place.
			graph.DrawImage(srcImg, rect, 0, 0, imageWidth, imageHeight, GraphicsUnit.Pixel);

			graph.Dispose();
			graph = null;

			// Draw a white frame
			block = Math.Min(srcImg.Width, srcImg.Height) / 20;
			// The frame thickness is one twentieth of the shorter source side.
			OutsideFrame of = new OutsideFrame(block, block, Color.White);
			Bitmap borderImg = of.Apply(imgContour);
			of.Dispose();
			Utility.DisposeImage(ref imgContour);

			// Color Aplication
			return ApplyBrush(srcImg, borderImg);
		}
		#endregion
	}
}
