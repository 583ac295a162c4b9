/*
 * Composes a pop-art image with the source shown as an oval. The background is two gradients
 * alternating in stripes, decorated with a light-blue outline and a shape drawn twice, oversized.
 * The source is cut into an ellipse with a yellow rim, and a white frame is added. The oval is
 * built on auxiliarImage, a copy of the source that is first covered by the matching patch of
 * background, so pixels outside the ellipse match their surroundings. The composed imgContour is
 * framed and passed to ApplyBrush with the source.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Whisky6 Filter
	/// </summary>
	public class Whisky6 : Filter
	{
		#region Constructor
		/// <summary>
		///  Whisky6 constructor
		/// </summary>
		public Whisky6()
		{
			Init();
		}
		/// <summary>
		/// Filter Initialisation
		/// </summary>
		public override void Init()
		{
			effectType = EffectType.POPART6;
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
			return base.Clone(new Whisky6());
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
			gb.OpenCSV(5);
			gb.Draw(graph, new RectangleF(0, 0, popArtImg.Width, popArtImg.Height));

			// Background rectangles
			int block = popArtImg.Width / 9;
			for (int i = 0; i < 4; i++)
			{
				// Black stripes on the odd ninths of the width mark where gradient 6 will show
				// through.
				graph.FillRectangle(Brushes.Black, (2 * i + 1) * block, 0, block, popArtImg.Height);
			}
			graph.Dispose();
			graph = null;

			// Create Contour
			Bitmap imgContour = (Bitmap)popArtImg.Clone();
			graph = Graphics.FromImage(imgContour);

			gb.OpenCSV(6);
			// Gradient 6 fills the clone; after the black-keyed overlay it stays visible only in
			// the stripe areas.
			gb.Draw(graph, new RectangleF(0, 0, imgContour.Width, imgContour.Height));

			ImageAttributes imgAt = new ImageAttributes();
			imgAt.SetColorKey(Color.Black, Color.Black);
			graph.DrawImage(popArtImg, new Rectangle(0, 0, imgContour.Width, imgContour.Height), 0, 0, imgContour.Width, imgContour.Height, GraphicsUnit.Pixel, imgAt);
			Utility.DisposeImage(ref popArtImg);
			imgAt.Dispose();
			imgAt = null;

			// Border size
			block = Math.Max(1, Math.Min(srcImg.Width, srcImg.Height) / 100);

			// Calculate frame rectangle position
			int x = imgContour.Width / 36;
			int y = x;
			int w = imgContour.Width - 2 * x;
			// The outline is inset one thirty-sixth of the width. Its pen width is the shorter
			// source side divided by 100, with a minimum of 1.
			int h = imgContour.Height - 2 * y;

			// penWhite draws in light blue, RGB 116, 220, 255.
			Pen penWhite = new Pen(Color.FromArgb(116, 220, 255), block);

			// Draw frame rectangle
			graph.DrawRectangle(penWhite, x, y, w, h);
			penWhite.Dispose();

			Shape sh = new Shape();
			sh.OpenCSV(45);
			sh.BorderWidth = block;
			// The border and both fill colours are set to yellow for the first pass.
			sh.BorderColor = sh.Color1 = sh.Color2 = Color.Yellow;
			// The first pass is 10% larger than the canvas and offset by a twentieth, so it
			// overhangs each edge by 5% plus block + 2 pixels. For example, a 900-wide canvas with
			// block 6 starts at x = -53 and spans 1006.
			sh.Draw(graph, new RectangleF(-imgContour.Width / 20 - block - 2, -imgContour.Height / 20 - block - 2, imgContour.Width * 1.1f + 2 * block + 4, imgContour.Height * 1.1f + 2 * block + 4));
			// Shape 45 is loaded again, and BorderWidth is set again, before the second pass at
			// exactly 10% oversize.
			sh.OpenCSV(45);
			sh.BorderWidth = block;
			sh.Draw(graph, new RectangleF(-imgContour.Width / 20, -imgContour.Height / 20, imgContour.Width * 1.1f, imgContour.Height * 1.1f));
			sh.Dispose();

			// Calculate Image position
			x = imgContour.Width * 3 / 18;
			y = imgContour.Height * 3 / 18;
			int imageWidth = srcImg.Width;
			int imageHeight = srcImg.Height;

			// Copy the SourceImage
			Bitmap auxiliarImage = (Bitmap)srcImg.Clone();
			// auxiliarImage is a copy of the source, so it has the picture area's size; the patch
			// of imgContour under (x, y) is pasted over all of it.
			Graphics ag = Graphics.FromImage(auxiliarImage);

			// Paste the background under the image position
			ag.DrawImage(imgContour, new Rectangle(0, 0, imageWidth, imageHeight), x, y, imageWidth, imageHeight, GraphicsUnit.Pixel);


			// Circle in the center
			ag.SmoothingMode = SmoothingMode.AntiAlias;
			// The texture brush tiles srcImg from the origin and the ellipse starts at (0, 0), so
			// pixels inside the ellipse come from the same source positions, while the corners
			// keep the background patch.
			TextureBrush br = new TextureBrush(srcImg);
			ag.FillEllipse(br, 0, 0, imageWidth, imageHeight);
			br.Dispose();
			ag.Dispose();

			// Draw the image
			graph.DrawImage(auxiliarImage, new Rectangle(x, y, imageWidth, imageHeight), 0, 0, imageWidth, imageHeight, GraphicsUnit.Pixel);

			// Draw circle border
			Pen penYellow = new Pen(Color.Yellow, block);
			// The yellow rim uses the same bounds as the filled ellipse, shifted to (x, y) on the
			// canvas.
			graph.DrawEllipse(penYellow, x, y, imageWidth, imageHeight);
			penYellow.Dispose();

			Utility.DisposeImage(ref auxiliarImage);
			graph.Dispose();
			graph = null;


			// Draw a white frame
			block = Math.Min(srcImg.Width, srcImg.Height) / 20;
			OutsideFrame of = new OutsideFrame(block, block, Color.White);
			// auxiliarImage is reused for the framed result after its earlier bitmap was disposed.
			auxiliarImage = of.Apply(imgContour);
			of.Dispose();
			Utility.DisposeImage(ref imgContour);

			// Color Aplication
			return ApplyBrush(srcImg, auxiliarImage);
		}
		#endregion
	}
}
