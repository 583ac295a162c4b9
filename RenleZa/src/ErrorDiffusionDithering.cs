/*
 * Base for error diffusion. Apply makes an 8-bit grayscale copy and sets each pixel to 0 or 255.
 * For each pixel it calls the subclass's Diffuse, which spreads the rounding error into pixels of
 * that copy not yet visited. It then returns a 32-bit image carrying the source alpha through
 * ApplyBrush.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace RenleZa {
	// 誤差拡散によるディザリング
	public abstract class ErrorDiffusionDithering : Filter {
		/// <summary>
		/// Set by Apply before each Diffuse call; subclasses read x, y and the bounds to keep
		/// writes inside the image.
		/// </summary>
		protected int x, y, width, height, widthM1, heightM1, stride;

		// 誤差拡散
		protected unsafe abstract void Diffuse(int error, byte* ptr);

		public override unsafe Bitmap Apply(Bitmap srcImg) {
			width = srcImg.Width;
			height = srcImg.Height;
			widthM1 = width - 1;
			heightM1 = height - 1;

			Bitmap image = new GrayscaleRMY() { PixelFormat = PixelFormat.Format8bppIndexed }.Apply(srcImg);
			BitmapData imageData = Utility.LockBits(image, width, height, ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);

			Bitmap newImg = MyImage.NewGrayscaleImage(width, height);
			BitmapData newData = Utility.LockBits(newImg, width, height, ImageLockMode.ReadWrite, PixelFormat.Format8bppIndexed);

			stride = newData.Stride;
			int offset = stride - width;

			int pixel, error;
			byte* ptrSrc = (byte*)imageData.Scan0.ToPointer();
			byte* ptrDst = (byte*)newData.Scan0.ToPointer();

			for (y = 0; y < height; y++, ptrSrc += offset, ptrDst += offset) {
				for (x = 0; x < width; x++, ptrSrc++, ptrDst++) {
					pixel = *ptrSrc;

					// Pixel 100 becomes 0 and passes on +100; pixel 200 becomes 255 and passes on
					// -55.
					if (pixel < 128) {
						*ptrDst = 0;
						error = pixel;
					} else {
						*ptrDst = 255;
						error = pixel - 255;
					}
					// 誤差拡散
					Diffuse(error, ptrSrc);
				}
			}

			Utility.UnlockBits(newImg, newData);
			Utility.UnlockBits(image, imageData);
			Utility.DisposeImage(ref image);

			image = newImg;
			newImg = MyImage.Clone(image, PixelFormat.Format32bppArgb);
			Utility.DisposeImage(ref image);

			MyImage.CopyAlpha(srcImg, newImg);
			return ApplyBrush(srcImg, newImg);
		}
	}
}
