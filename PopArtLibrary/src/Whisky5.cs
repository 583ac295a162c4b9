using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Whisky5 Filter
	/// </summary>
	public class Whisky5 : Filter
	{
		#region Constructor
		/// <summary>
		/// Whisky5 constructor
		/// </summary>
		public Whisky5()
		{
			// Init sets the effect type and its info, so every construction path, Clone included,
			// gets the same setup.
			Init();
		}

		/// <summary>
		/// Filter Initialisation
		/// </summary>
		public override void Init()
		{
			effectType = EffectType.POPART5;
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
			// A fresh Whisky5 is handed to the base clone so the copy keeps this concrete type.
			return base.Clone(new Whisky5());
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

			// Border size
			int block = Math.Max(1, Math.Min(srcImg.Width, srcImg.Height) / 150);

			Shape sh = new Shape();
			sh.OpenCSV(44);
			sh.BorderWidth = block;
			// The shape fills the whole white canvas and is drawn before the photo, so the photo
			// covers its middle.
			sh.Draw(graph, new RectangleF(0, 0, popArtImg.Width, popArtImg.Height));
			sh.Dispose();

			// Smoothing is turned off so the purple fill keeps hard edges.
			graph.SmoothingMode = SmoothingMode.None;

			// Calculate Image position
			int x = popArtImg.Width * 3 / 18;
			// A sixth of the canvas equals a quarter of the photo, so the photo sits centred.
			int y = popArtImg.Height * 3 / 18;
			int imageWidth = srcImg.Width;
			int imageHeight = srcImg.Height;

			// Purple Rectangle
			SolidBrush greenBrush = new SolidBrush(Color.FromArgb(60, 20, 92));
			graph.FillRectangle(greenBrush, x - block, y - block, imageWidth + 2 * block, imageHeight + 2 * block);
			greenBrush.Dispose();

			// Draw image
			Rectangle rect = new Rectangle(x, y, imageWidth, imageHeight);
			// The photo area is cleared before drawing, so no background shows through transparent
			// photo pixels.
			MyImage.Clear(popArtImg, rect);
			graph.DrawImage(srcImg, rect, 0, 0, imageWidth, imageHeight, GraphicsUnit.Pixel);
			graph.Dispose();
			graph = null;

			// Border size
			block = Math.Min(srcImg.Width, srcImg.Height) / 40;

			OutsideFrame of = new OutsideFrame(block, block, Color.FromArgb(60, 20, 92));
			Bitmap grayImg = of.Apply(popArtImg);
			Utility.DisposeImage(ref popArtImg);

			// The same frame object is reused with a new colour, so the white band is added
			// outside the purple one.
			of.info.Color1 = Color.White;
			popArtImg = of.Apply(grayImg);
			of.Dispose();
			Utility.DisposeImage(ref grayImg);

			// Color Aplication
			return ApplyBrush(srcImg, popArtImg);
		}
		#endregion
	}
}
