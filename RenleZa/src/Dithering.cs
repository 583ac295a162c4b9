/*
 * Front end for black-and-white dithering. DitheringType maps the effect type, or for
 * ErrorDiffusion the chosen list entry, to an algorithm index. Apply runs the matching filter:
 * ordered for -1, then Floyd–Steinberg, Burkes or Stucki for 0..2. It then recolours black and
 * white to the chosen foreground and background and passes the result to ApplyBrush. Settings live
 * in info: Color1 is the foreground, Color2 the background and List1 the algorithm.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace RenleZa {
	// ディザリング
	public class Dithering : Filter {
		public override void Init() {
			// Ordered and plain dithering expose only the two colours. Error diffusion also
			// exposes a three-entry algorithm list, whose order matches the indices in
			// DitheringType.
			if (effectType == EffectType.Dithering || effectType == EffectType.DitheringOrdered) {
				info.Initialize(effectType, true, false, true, new ColorParameter[] {
					new ColorParameter(LanguageItem.DESC_ForegroundColor, Color.Black, LanguageItem.ForegroundColor),
					new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.White, LanguageItem.BackgroundColor) });
			} else if (effectType == EffectType.ErrorDiffusion) {
				// The typed nulls select the overload and pass no int, bool or extra colour and
				// list parameters around the two colours and the list.
				info.Initialize(effectType, true, false, true,
					(IntParameter)null, (IntParameter)null, (IntParameter)null, (IntParameter)null, (IntParameter)null, (IntParameter)null,
					(BoolParameter)null, (BoolParameter)null, (BoolParameter)null, (BoolParameter)null, (BoolParameter)null, (BoolParameter)null,
					new ColorParameter(LanguageItem.DESC_ForegroundColor, Color.Black, LanguageItem.ForegroundColor),
					new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.White, LanguageItem.BackgroundColor),
					(ColorParameter)null, (ColorParameter)null, (ColorParameter)null, (ColorParameter)null,
					new ListParameter(LanguageItem.DESC_ErrorDiffusion, 0, LanguageItem.Type, "", false, new LanguageItem[] {
						LanguageItem.DitheringFloydSteinberg,
						LanguageItem.DitheringBurkes,
						LanguageItem.DitheringStucki }),
					(ListParameter)null, (ListParameter)null);
			}
		}

		public override IFilter Clone() { return Clone(new Dithering(effectType)); }

		/// <summary>
		/// Three preset variants for error diffusion, one per list entry; other types offer none.
		/// </summary>
		public override int GetParamCount() {
			if (effectType == EffectType.ErrorDiffusion) {
				return 3;
			} else {
				return 0;
			}
		}

		public override void SetParam(int index) {
			if (effectType == EffectType.ErrorDiffusion) {
				info.List1 = index;
			}
		}


		/// <summary>
		/// SetParam runs first so info.List1 points at the entry whose text is returned.
		/// </summary>
		public override string GetParamName(int language, int index) {
			SetParam(index);
			return info.TextList1(language, index);
		}

		public Dithering(EffectType effectType) {
			this.effectType = effectType;
			Init();
		}

		/// <summary>
		/// The colours are set after Init, which passes black and white defaults to Initialize.
		/// </summary>
		public Dithering(EffectType effectType, Color color1, Color color2) {
			this.effectType = effectType;
			Init();

			info.Color1 = color1;
			info.Color2 = color2;
		}

		/// <summary>
		/// -1 selects ordered dithering; for ErrorDiffusion the list choice in info.List1 is
		/// returned as is.
		/// </summary>
		public int DitheringType {
			get {
				int type = -1;

				if (effectType == EffectType.Dithering || effectType == EffectType.DitheringOrdered) {
					type = -1;
				} else if (effectType == EffectType.ErrorDiffusion) {
					type = info.List1;
				} else if (effectType == EffectType.DitheringFloydSteinberg) {
					type = 0;
				} else if (effectType == EffectType.DitheringBurkes) {
					type = 1;
				} else if (effectType == EffectType.DitheringStucki) {
					type = 2;
				} else {
					type = -1;
				}

				return type;
			}
		}

		public override Bitmap Apply(Bitmap srcImg) {
			Bitmap image = null;
			int type = DitheringType;

			// Each temporary filter is disposed once its output is taken.
			if (type == -1) {
				OrderedDithering filter = new OrderedDithering();
				image = filter.Apply(srcImg);
				filter.Dispose();
			} else if (type == 0) {
				FloydSteinbergDithering filter = new FloydSteinbergDithering();
				image = filter.Apply(srcImg);
				filter.Dispose();
			} else if (type == 1) {
				BurkesDithering filter = new BurkesDithering();
				image = filter.Apply(srcImg);
				filter.Dispose();
			} else if (type == 2) {
				StuckiDithering filter = new StuckiDithering();
				image = filter.Apply(srcImg);
				filter.Dispose();
			}

			// The dithered result holds black and white. A colour is replaced only when the chosen
			// one differs from that default, which saves a pass. Alpha is not checked.
			// The foreground goes through a placeholder far from both the background and white.
			Color mark = (info.Color2.R <= info.Color2.G && info.Color2.R <= info.Color2.B) ? Color.Red
				: (info.Color2.G <= info.Color2.B ? Color.Green : Color.Blue);
			// mark is the pure primary on the channel where the background is weakest: a
			// background of (200, 100, 50) is lowest in blue, so mark is Blue. Black goes to mark
			// first, then white to the background, then mark to the foreground. If black went
			// straight to a white-ish foreground, the white-to-background pass would catch it too.
			if (info.Color1.R != 0 || info.Color1.G != 0 || info.Color1.B != 0) {
				ReplaceColor filter = new ReplaceColor(Color.Black, mark, 1, false);
				Bitmap temp = filter.Apply(image);

				filter.Dispose();
				Utility.DisposeImage(ref image);
				image = temp;
			}
			if (info.Color2.R != 255 || info.Color2.G != 255 || info.Color2.B != 255) {
				ReplaceColor filter = new ReplaceColor(Color.White, info.Color2, 1, false);
				Bitmap temp = filter.Apply(image);

				filter.Dispose();
				Utility.DisposeImage(ref image);
				image = temp;
			}
			// Uses the same test as the first pass, so mark is mapped back only when black was
			// turned into it.
			if (info.Color1.R != 0 || info.Color1.G != 0 || info.Color1.B != 0) {
				ReplaceColor filter = new ReplaceColor(mark, info.Color1, 1, false);
				Bitmap temp = filter.Apply(image);

				filter.Dispose();
				Utility.DisposeImage(ref image);
				image = temp;
			}

			return ApplyBrush(srcImg, image);
		}
	}
}
