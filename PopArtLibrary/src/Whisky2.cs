/*
 * Builds a pop-art image on a canvas one and a half times the source size. The layers are a
 * gradient background whose alternate stripes show a vertically mirrored copy of that gradient,
 * the Grayscale filter's output inside black and green bands, a red-green-red outline with a shape
 * in each corner, and a white outer frame. Drawing starts on popArtImg, which ends up serving only
 * as a black-keyed stencil over imgContour. All later drawing goes to imgContour, and its framed
 * result is passed to the inherited ApplyBrush together with the original source.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Whisky2 Filter
    /// </summary>
	public class Whisky2 : Filter
	{
		#region Constructor
		/// <summary>
		///  Whisky2 constructor
		/// </summary>
		public Whisky2()
		{
			// Init runs in the constructor, so every new instance is configured, including the one
			// Clone builds.
			Init();
		}

		/// <summary>
		/// Filter Initialisation
		/// </summary>
		public override void Init()
		{
			effectType = EffectType.POPART2;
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
			return base.Clone(new Whisky2());
		}

		/// <summary>
		/// Applies a filter
		/// </summary>
		/// <param name="srcImg">source image</param>
		/// <returns>destiny image image</returns>
		public override Bitmap Apply(Bitmap srcImg)
		{
			// Create new image
			Bitmap popArtImg = MyImage.NewImage(srcImg, srcImg.Width * 3 / 2, srcImg.Height * 3 / 2);

			// Create graphics and clear
			Graphics graph = Graphics.FromImage(popArtImg);
			graph.Clear(Color.White);

			// Gradient Background
			MCGradient gb = new MCGradient();
			// Gradient 1 covers the whole canvas and is the only content of both the plain and the
			// mirrored layers.
			gb.OpenCSV(1);
			gb.Draw(graph, new RectangleF(0, 0, popArtImg.Width, popArtImg.Height));

			// The copy is taken before any stripes are drawn, so it holds only the gradient.
			Bitmap imgContour = (Bitmap)popArtImg.Clone();
			// Rotate180FlipX amounts to a top-to-bottom mirror, so the stripe areas later show the
			// background upside down.
			imgContour.RotateFlip(RotateFlipType.Rotate180FlipX);

			// On a 900-pixel-wide canvas block is 100, and the loop blackens columns starting at
			// 100, 300, 500 and 700, each 100 wide.
			int block = imgContour.Width / 9;

			for (int i = 0; i < 4; i++)
			{
				graph.FillRectangle(Brushes.Black, (2 * i + 1) * block, 0, block, imgContour.Height);
			}
			graph.Dispose();
			graph = null;

			graph = Graphics.FromImage(imgContour);

			ImageAttributes imgAt = new ImageAttributes();
			// Black is keyed out when popArtImg is laid over the mirrored copy, so the stripes let
			// the mirrored gradient through; any black already in the gradient would turn
			// transparent too.
			imgAt.SetColorKey(Color.Black, Color.Black);
			graph.DrawImage(popArtImg, new Rectangle(0, 0, imgContour.Width, imgContour.Height), 0, 0, imgContour.Width, imgContour.Height, GraphicsUnit.Pixel, imgAt);
			Utility.DisposeImage(ref popArtImg);
			imgAt.Dispose();
			imgAt = null;

			// Grayscale Image
			Filter grayFilt = new Grayscale();
			Bitmap grayImg = grayFilt.Apply(srcImg);
			grayFilt.Dispose();

			// Border size
			block = Math.Max(1, Math.Min(srcImg.Width, srcImg.Height) / 150);

			// Calculate Image position
			int x = imgContour.Width * 3 / 18;
			// The picture goes at one sixth of the canvas size, 150 on a 900-wide canvas. The
			// block set just above is at least 1, e.g. 2 for a 600x400 source.
			int y = imgContour.Height * 3 / 18;
			int imageWidth = grayImg.Width;
			int imageHeight = grayImg.Height;

			// Green Rectangles
			SolidBrush greenBrush = new SolidBrush(Color.FromArgb(26, 168, 66));
			// Each fill is one block smaller per side than the previous one, leaving black, green
			// and black bands one block wide around the picture.
			graph.FillRectangle(Brushes.Black, x - 3 * block, y - 3 * block, imageWidth + 6 * block, imageHeight + 6 * block);
			graph.FillRectangle(greenBrush, x - 2 * block, y - 2 * block, imageWidth + 4 * block, imageHeight + 4 * block);
			graph.FillRectangle(Brushes.Black, x - block, y - block, imageWidth + 2 * block, imageHeight + 2 * block);
			greenBrush.Dispose();

			// Draw Image
			Rectangle rect = new Rectangle(x, y, imageWidth, imageHeight);
			MyImage.Clear(imgContour, rect);

			graph.DrawImage(grayImg, rect, 0, 0, imageWidth - 1, imageHeight, GraphicsUnit.Pixel);

			// Calculate frame rectangles positions
			x = imgContour.Width / 36;
			// The outline is inset by one thirty-sixth of the canvas width on every side, 25
			// pixels on a 900-wide canvas.
			y = x;
			int w = imgContour.Width - 2 * x;
			int h = imgContour.Height - 2 * y;

			Pen penRed = new Pen(Color.Red, block);
			Pen penGreen = new Pen(Color.FromArgb(26, 168, 66), block);

			// Draw red and green rectangles
			graph.DrawRectangle(penRed, x, y, w, h);
			// Each outline steps one block inward, so red, green and red lines of width block sit
			// side by side.
			graph.DrawRectangle(penGreen, x + block, y + block, w - 2 * block, h - 2 * block);
			graph.DrawRectangle(penRed, x + 2 * block, y + 2 * block, w - 4 * block, h - 4 * block);
			penRed.Dispose();
			penGreen.Dispose();

			Shape sh = new Shape();
			sh.OpenCSV(42);
			// BorderWidth takes the thin border size before block is reused below as the corner
			// inset; setting it after that reassignment would change the shape borders.
			sh.BorderWidth = block;

			// Corner shapes are squares one ninth of the canvas width, inset one fifty-fourth from
			// the outline corner, e.g. 100 and 16 on a 900-wide canvas.
			block = imgContour.Width / 54;
			int size = imgContour.Width / 9;
			sh.Draw(graph, new RectangleF(x + block, y + block, size, size));
			sh.Draw(graph, new RectangleF(x + w - block - size, y + block, size, size));
			sh.Draw(graph, new RectangleF(x + block, y + h - block - size, size, size));
			sh.Draw(graph, new RectangleF(x + w - block - size, y + h - block - size, size, size));
			sh.Dispose();

			graph.Dispose();
			graph = null;
			Utility.DisposeImage(ref grayImg);

			// Draw a white frame
			block = Math.Min(srcImg.Width, srcImg.Height) / 20;
			// The white frame uses one twentieth of the shorter source side for both arguments,
			// e.g. 20 for a 600x400 source.
			OutsideFrame of = new OutsideFrame(block, block, Color.White);
			// grayImg is reused to hold the framed result, since its grayscale bitmap was disposed
			// above.
			grayImg = of.Apply(imgContour);
			of.Dispose();
			Utility.DisposeImage(ref imgContour);

			// Color Aplication
			return ApplyBrush(srcImg, grayImg);
		}
		#endregion
	}
}
