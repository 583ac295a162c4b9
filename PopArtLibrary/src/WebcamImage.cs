/*
 * Wraps one picture: either a webcam shot held in memory (empty path) or a file loaded on demand
 * from path. Either way it is capped at MAX_SIZE pixels by proportional downscaling. The filtered
 * result and a display thumbnail are cached separately, and DisposeSrc, DisposeDst and
 * DisposeThumb free each so callers can trim memory as measured by GetPixels. DisposeSrc first
 * saves an unsaved webcam shot as a JPG so srcImg can reload it, and Dispose later deletes that
 * file.
 */
using System;
using System.Drawing;
using System.IO;
using RenleZa;
using System.Windows.Forms;

namespace PopArtLibrary
{
	public class WebcamImage
	{
		#region Private Fields
		private Bitmap src = null;
		private Bitmap dst = null;
		/// <summary>
		/// Pixel cap of 1,920,000; larger images are scaled to about this area.
		/// </summary>
		private int MAX_SIZE = 3000 * 640;

		private Size size = new Size(0, 0);

		public Bitmap thumb = null;
		public string path = null;
		int controlHeight = 0;

		bool isWebcamImage;
		public bool remove = false;
		#endregion

		#region Constructor
		public WebcamImage(Bitmap newImg, string path)
		{
			this.src = ScaleImage(newImg);
			this.path = path;
			// path must not be null, since its Length is read here and by every later load.
			this.isWebcamImage = path.Length == 0;
		}
		#endregion

		#region Public properties
		public int Width
		{
			get
			{
				// A zero size triggers GetSize, which may open the file only to measure it and
				// then dispose it.
				if (size.Width == 0)
					GetSize();
				return size.Width;
			}
		}

		public int Height
		{
			get
			{
				if (size.Height == 0)
					GetSize();
				return size.Height;
			}
		}

		public Size Size
		{
			get 
			{
				if (size.Width == 0 || size.Height == 0)
					GetSize();
				return size;
			}
		}

		private void GetSize()
		{
			try
			{
				if (src == null)
				{
					if (path.Length > 0)
					{
						Bitmap img = MyImage.FromFile(path);
						if (img != null)
						{
							GetScaledSize(img);
							Utility.DisposeImage(ref img);
						}
					}
				}
				else
					size = new Size(src.Width, src.Height);
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}

		public Bitmap srcImg
		{
			get 
			{
				// If loading fails, remove is set and src stays null, so each later access tries
				// the file again.
				if (src == null && path.Length > 0)
				{
					Bitmap temp = MyImage.FromFile(path);

					if (temp == null)
						remove = true;
					else
						src = ScaleImage(temp);
				}
				return src; 
			}
		}
		public bool SrcNull
		{
			get
			{
				if (src == null)
					return true;
				return false;
			}
		}

		public Bitmap dstImg(IFilter filter1, IFilter filter2)
		{
			// The filters are used only on the first call; later calls return the cached result
			// until DisposeDst.
			if (dst == null)
				dst = GetImage(filter1, filter2);

			return dst;
		}

		public bool ThumbNull(Rectangle rect)
		{
			if (thumb != null && controlHeight == rect.Height)
				return false;

			return true;
		}

		public Bitmap GetThumb(Rectangle rect, int m, bool dispose)
		{
			try
			{
				//Resize it down
				if (thumb != null && rect.Height < controlHeight)
				{
					RectangleF r = Utility.FitPicture(rect, thumb.Width, thumb.Height, m, false);

					Resize filter = new Resize((int)(r.Width), (int)(r.Height), System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear);
					Bitmap temp = filter.Apply(thumb);

					Utility.DisposeImage(ref thumb);

					thumb = temp;
				}
				else if (thumb == null || controlHeight != rect.Height)
				{
					Utility.DisposeImage(ref thumb);

					bool imageLoaded = false;
					if (src == null && path.Length > 0)
					{
						// With dispose set, the unscaled file is loaded just for this thumbnail
						// and disposed afterwards, leaving only the thumbnail in memory; otherwise
						// reading srcImg loads and keeps a scaled src.
						if (dispose)
						{
							src = MyImage.FromFile(path);

							if (src != null)
								GetScaledSize(src);

							imageLoaded = true;
						}
						else
						{
							Bitmap temp = srcImg;
						}
					}

					if (src != null)
					{
						RectangleF r = Utility.FitPicture(rect, src.Width, src.Height, m, false);

						Resize filter = new Resize((int)(r.Width), (int)(r.Height), System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear);

						thumb = filter.Apply(src);

						if (imageLoaded && dispose)
							Utility.DisposeImage(ref src);
					}
				}
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}

			controlHeight = rect.Height;

			return thumb;
		}
		#endregion

		#region Private methods for setting, checking and getting image
		private Bitmap ScaleImage(Bitmap newImg)
		{
			Bitmap img = newImg;
			
			try
			{
				if (img != null)
				{
					// Scaling disposes the bitmap passed in, so the caller must not use it
					// afterwards; both branches record the resulting size.
					if (img.Width * img.Height > MAX_SIZE)
					{
						GetScaledSize(img);

						Resize filter = new Resize(size.Width, size.Height, System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear);

						Bitmap temp = filter.Apply(img);

						Utility.DisposeImage(ref img);

						img = temp;
					}
					else
						size = new Size(img.Width, img.Height);
				}
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}

			return img;
		}

		private void GetScaledSize(Bitmap bm)
		{
			try
			{
				if (bm != null)
				{
					if (bm.Width * bm.Height > MAX_SIZE)
					{
						// Both sides are divided by the square root of the area ratio, e.g.
						// 4000x3000 = 12,000,000 pixels gives factor sqrt(6.25) = 2.5 and
						// 1600x1200.
						double factor = Math.Sqrt((double)bm.Width * (double)bm.Height / (double)MAX_SIZE);

						size = new Size((int)(bm.Width / factor), (int)(bm.Height / factor));
					}
					else
						size = new Size(bm.Width, bm.Height);
				}
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}

		private Bitmap GetImage(IFilter filter1, IFilter filter2)
		{
			try
			{
				if (srcImg == null)
					return null;

				if (filter1 != null)
				{
					Bitmap temp1 = filter1.Apply(srcImg);

					if (filter2 != null)
					{
						// If filter1 yields null, filter2 runs on the source instead; the
						// intermediate bitmap is disposed once filter2 has produced its own.
						if (temp1 == null)
							temp1 = filter2.Apply(srcImg);
						else
						{
							Bitmap temp2 = filter2.Apply(temp1);

							Utility.DisposeImage(ref temp1);

							temp1 = temp2;
						}
					}

					return temp1;
				}
				else if (filter2 != null)
					return filter2.Apply(srcImg);			
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}

			// Without filters, or after an exception, the result is a clone rather than the source
			// bitmap itself.
			return (Bitmap)(srcImg).Clone();
		}
		#endregion

		#region Public Memory Getters & Setters
		public int GetPixels()
		{
			int pixels = 0;

			try
			{
				// Counts only bitmaps currently held, e.g. a 1600x1200 src and dst plus a 160x120
				// thumbnail give 3,859,200.
				if (src != null)
					pixels += src.Width * src.Height;

				if (dst != null)
					pixels += dst.Width * dst.Height;

				if (thumb != null)
					pixels += thumb.Width * thumb.Height;
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}

			return pixels;
		}

		public void Dispose()
		{
			try
			{
				Utility.DisposeImage(ref src);
				Utility.DisposeImage(ref dst);
				Utility.DisposeImage(ref thumb);

				// Only a webcam shot already saved by DisposeSrc has a path, and that cache file
				// is removed.
				if (isWebcamImage && path.Length > 0)
				{
					File.Delete(path);
				}
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}

		public void DisposeSrc(StaticVariables staticVariables)
		{
			try
			{
				//Only save images if we are really taking a Webcam shot. The rest are just thumbnails
				if (isWebcamImage && path.Length == 0)
				{
					// Cache folder beside the executable, with a folder under the temp path as
					// fallback; if that creation throws, the outer catch reports it and src is
					// kept.
					String folder = Application.StartupPath + "\\ImageCache\\";

					if (!Directory.Exists(folder))
					{
						try { Directory.CreateDirectory(folder); }
						catch (Exception) { }
					}

					if (!Directory.Exists(folder))
						folder = Path.GetTempPath() + "PartyBooth\\";

					if (!Directory.Exists(folder))
						Directory.CreateDirectory(folder);

					if (Directory.Exists(folder))
					{
						String newPath = folder + "img_" + Guid.NewGuid().ToString() + ".jpg";
						// Save reports a failure by returning false; the shot then stays in memory and
						// the next call tries again.
						if (!MyImage.Save(staticVariables, src, newPath, "JPG", 100, 128, 7))
							return;
						// Once saved, path is set, so srcImg can reload the shot and later calls
						// skip saving.
						path = newPath;
					}
				}

				Utility.DisposeImage(ref src);
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}
		public void DisposeDst()
		{
			Utility.DisposeImage(ref dst);
		}

		public void DisposeThumb()
		{
			Utility.DisposeImage(ref thumb);
		}
		#endregion
	}
}
