/*
 * A pass-through effect: Init registers the type with three false flags and no parameters, and
 * Apply returns a copy of the source bitmap.
 */
using System.Drawing;

namespace RenleZa {
	// 基本のフィルタ（保存するだけ）
	public class BasicFilter : Filter {
		public override void Init() {
			effectType = EffectType.Effect;
			info.Initialize(effectType, false, false, false);
		}

		public override IFilter Clone() {
			return Clone(new BasicFilter());
		}

		public BasicFilter() {
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg) {
			return (Bitmap)srcImg.Clone();
		}
	}
}
