/*
 * Binarises an image. Each pixel's level, luminance or one RGB channel chosen by info.List1, is
 * compared with Min..Max: levels in range take the background colour and the others the
 * foreground. Invert swaps the colours, and Transparent clears alpha instead of painting the
 * in-range side. ReduceNoise blurs first, and Antialias thresholds at a slightly larger size that
 * is scaled back afterwards. Settings live in info (Int1, Bool1 to Bool4, List1, Color1, Color2),
 * except max and grayscale, which are fields.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;


namespace RenleZa {
	// 二値化を行うフィルタ
	public class Threshold : Filter {
		/// <summary>
		/// In grayscale mode the level is always luminance. Out-of-range pixels then keep that
		/// level, rounded down to a multiple of 16, instead of taking the foreground colour.
		/// </summary>
		private bool grayscale;

		/// <summary>
		/// Upper bound of the in-range band. Min is clamped against it, so lower Max before setting
		/// Min: Max 100 then Min 150 stores 100.
		/// </summary>
		private int max = 255;

		/// <summary>
		/// Reused by every Apply; its target size is reassigned before each use.
		/// </summary>
		private Resize resize = new Resize(1, 1, InterpolationMode.Bicubic);

		//==================================================================
		// コンストラクタとデストラクタ
		//==================================================================

		// デフォルトコンストラクタ
		public Threshold() {
			Init();
		}

		public Threshold(bool grayscale) {
			Init();
			Grayscale = grayscale;
		}

		public Threshold(int min) {
			Init();
			Min = min;
		}

		public Threshold(int min, Color foregroundColor, Color backgroundColor) {
			Init();

			Min = min;
			info.Color1 = foregroundColor;
			info.Color2 = backgroundColor;
		}

		public Threshold(int min, Color foregroundColor, Color backgroundColor, bool transparent, bool antialias, bool reduceNoise, bool invert) {
			Init();

			Min = min;
			info.Color1 = foregroundColor;
			info.Color2 = backgroundColor;
			Transparent = transparent;
			Antialias = antialias;
			ReduceNoise = reduceNoise;
			Invert = invert;
		}

		public Threshold(int min, Color foregroundColor, Color backgroundColor, bool transparent, bool antialias) {
			Init();

			Min = min;
			info.Color1 = foregroundColor;
			info.Color2 = backgroundColor;
			Transparent = transparent;
			Antialias = antialias;
		}
		//==================================================================

		//==================================================================
		// プロパティ
		//==================================================================

		// 上限値
		public int Max {
			get {
				return max;
			}
			set {
				max = Utility.ClampToByte(value);
			}
		}
		// 下限値（閾値）
		public int Min {
			get {
				return info.Int1;
			}
			set {
				info.Int1 = Utility.Clamp(value, 0, max);
			}
		}
		// グレイスケール変換
		public bool Grayscale {
			get {
				return grayscale;
			}
			set {
				grayscale = value;
			}
		}
		// 透明化
		public bool Transparent {
			get {
				return info.Bool1;
			}
			set {
				info.Bool1 = value;
			}
		}
		// アンチエイリアスを指定
		public bool Antialias {
			get {
				return info.Bool2;
			}
			set {
				info.Bool2 = value;
			}
		}
		// ノイズを軽減
		public bool ReduceNoise {
			get {
				return info.Bool3;
			}
			set {
				info.Bool3 = value;
			}
		}
		// 反転
		public bool Invert {
			get {
				return info.Bool4;
			}
			set {
				info.Bool4 = value;
			}
		}
		//==================================================================

		// 初期化
		#region IFilter メンバ
		public override void Init() {
			effectType = EffectType.Threshold;
			info.Initialize(effectType,
				false, false, true,
				new IntParameter[] {
					new IntParameter(
						LanguageItem.DESC_Threshold,
						LanguageItem.Threshold,
						false
					)
				},
				new BoolParameter[] {
					new BoolParameter(
						LanguageItem.DESC_BackgroundTransparent,
						false,
						LanguageItem.Transparent
					),
					new BoolParameter(
						LanguageItem.DESC_Antialias,
						false,
						LanguageItem.Antialias
					),
					new BoolParameter(
						LanguageItem.DESC_ReduceNoise,
						false,
						LanguageItem.ReduceNoise
					),
					new BoolParameter(
						LanguageItem.DESC_Invert2,
						false,
						LanguageItem.Invert
					)
				},
				new ColorParameter[] {
					new ColorParameter(
						LanguageItem.DESC_ForegroundColor,
						Color.Black,
						LanguageItem.ForegroundColor
					),
					new ColorParameter(
						LanguageItem.DESC_BackgroundColor,
						Color.White,
						LanguageItem.BackgroundColor
					)
				},
				new ListParameter[] {
					new ListParameter(
						LanguageItem.DESC_ThresholdChannel,
						0,
						LanguageItem.Channel,
						"",
						false,
						new LanguageItem[] {
							LanguageItem.Grayscale,
							LanguageItem.Red,
							LanguageItem.Green,
							LanguageItem.Blue
						}
					)
				}
			);
		}

		public override IFilter Clone() { return Clone(new Threshold()); }

		public override int GetParamCount() {
			return 20;
		}

		/// <summary>
		/// Preset index 0 gives threshold 50 and index 19 gives 145; Int1 is written directly,
		/// without the Min clamp.
		/// </summary>
		public override void SetParam(int index) {
			info.Int1 = 50 + 5 * index;
		}

		/// <summary>
		/// SetParam runs first so the label reflects that preset's threshold.
		/// </summary>
		public override string GetParamName(int language, int index) {
			SetParam(index);
			return info.TextInt1(language, 1);
		}
		#endregion

		#region フィルタ実行メソッド
		// 二値化
		public override Bitmap Apply(Bitmap srcImg) {
			Bitmap image;
			if (info.Bool2) {
				// Adds 20 pixels of width and keeps the aspect ratio with integer math: 200×100
				// becomes 220×110.
				resize.NewWidth = srcImg.Width + 20;
				resize.NewHeight = srcImg.Height + 20 * srcImg.Height / srcImg.Width;

				// With both options, the blurred copy is resized in place through the ref
				// overload.
				if (info.Bool3) {
					image = new EdgePreservingBlur().Apply(srcImg);
					resize.Apply(ref image);
				} else {
					image = resize.Apply(srcImg);
				}
			} else if (info.Bool3) {
				image = new EdgePreservingBlur().Apply(srcImg);
			} else {
				// A copy, so the pixel loop below never writes into srcImg.
				image = (Bitmap)srcImg.Clone();
			}

			// Invert swaps the colours before the loop; in-range levels always take color2.
			Color color1 = info.Bool4 ? info.Color2 : info.Color1;
			Color color2 = info.Bool4 ? info.Color1 : info.Color2;

			int width = image.Width;
			int height = image.Height;

			BitmapData imageData = Utility.LockBits(image, width, height);

			// Four bytes per pixel in B, G, R, A order, so ptr[2] is red and ptr[3] is alpha;
			// offset skips the row padding.
			int offset = imageData.Stride - width * 4;
			int b = 0;

			unsafe {
				byte* ptr = (byte*)imageData.Scan0.ToPointer();

				for (int y = 0; y < height; y++) {
					for (int x = 0; x < width; x++) {
						// The weights sum to 1, so pure red (255, 0, 0) gives level 54. Grayscale
						// mode forces luminance over the channel choice.
						if (info.List1 == 0 || grayscale) {
							b = (int)(0.2125f * ptr[2] + 0.7154f * ptr[1] + 0.0721f * ptr[0]);
						} else if (info.List1 == 1) {
							b = ptr[2];
						} else if (info.List1 == 2) {
							b = ptr[1];
						} else if (info.List1 == 3) {
							b = ptr[0];
						}

						if (grayscale) {
							// A level of 203 rounds down to 192.
							int grayscaleData = (b / 16) * 16;
							ptr[2] = (byte)((b >= info.Int1) && (b <= max) ? color2.R : grayscaleData);
							ptr[1] = (byte)((b >= info.Int1) && (b <= max) ? color2.G : grayscaleData);
							ptr[0] = (byte)((b >= info.Int1) && (b <= max) ? color2.B : grayscaleData);
						} else if (info.Bool1) {
							// With invert, only levels below Min turn transparent. All others,
							// even those above Max, take color2, which after the swap is the
							// original foreground.
							if (info.Bool4) {
								if (b < info.Int1) {
									ptr[3] = 0;
								} else {
									ptr[2] = color2.R;
									ptr[1] = color2.G;
									ptr[0] = color2.B;
								}
							} else {
								// Without invert, in-range pixels lose their alpha but keep their
								// RGB; the rest take the foreground.
								if ((b >= info.Int1) && (b <= max)) {
									ptr[3] = 0;
								} else {
									ptr[2] = color1.R;
									ptr[1] = color1.G;
									ptr[0] = color1.B;
								}
							}
						} else {
							// Alpha is left as it came, so source transparency survives.
							ptr[2] = (byte)((b >= info.Int1) && (b <= max) ? color2.R : color1.R);
							ptr[1] = (byte)((b >= info.Int1) && (b <= max) ? color2.G : color1.G);
							ptr[0] = (byte)((b >= info.Int1) && (b <= max) ? color2.B : color1.B);
						}

						ptr += 4;
					}
					ptr += offset;
				}
			}

			Utility.UnlockBits(image, imageData);

			// Only the antialias path changes the size; the same Resize brings the image back to
			// the source dimensions.
			if (image.Width != srcImg.Width || image.Height != srcImg.Height) {
				resize.NewWidth = srcImg.Width;
				resize.NewHeight = srcImg.Height;
				resize.Apply(ref image);
			}

			return ApplyBrush(srcImg, image);
		}
		#endregion
	}
}
