/*
 * Stores a System.Drawing.Color filter setting with FilterParameter's name, description and hide
 * flag. Constructors that take only a name and color start from the generic color description and
 * then call SetDescription, which maps Color1 through Color8 to their own description items.
 * Constructors given an explicit description keep it as passed. Clone copies name, description,
 * color and hide flag.
 */
using System.Drawing;

namespace RenleZa {
	public class ColorParameter : FilterParameter {
		public Color Value = Color.White;

		public ColorParameter(Color value) : base(LanguageItem.Color, LanguageItem.Null, false) {
			this.Value = value;
		}
		public ColorParameter(Color value, LanguageItem name) : base(name, LanguageItem.DESC_Color, false) {
			this.Value = value;
			// SetDescription runs after the base constructor has set DESC_Color, so it only
			// replaces that default for the numbered color names.
			SetDescription();
		}
		public ColorParameter(Color value, LanguageItem name, bool hide) : base(name, LanguageItem.DESC_Color, hide) {
			this.Value = value;
			SetDescription();
		}
		public ColorParameter(LanguageItem desc, Color value, LanguageItem name) : base(name, desc, false) {
			this.Value = value;
		}
		public ColorParameter(LanguageItem desc, Color value, LanguageItem name, bool hide) : base(name, desc, hide) {
			this.Value = value;
		}
		/// <summary>
		/// インスタンスを複製する。
		/// </summary>
		public ColorParameter Clone() {
			// Clone uses the explicit-description constructor, so SetDescription is not run again
			// and the current description is carried over as it stands.
			return new ColorParameter(description, this.Value, this.name, hide);
		}


		/// <summary>
		/// Example: name Color3 gives DESC_Color3, while Color or any name outside Color1 to Color8
		/// falls back to DESC_Color.
		/// </summary>
		private void SetDescription() {
			if (this.name == LanguageItem.Color1) {
				this.description = LanguageItem.DESC_Color1;
			}else if (this.name == LanguageItem.Color2) {
				this.description = LanguageItem.DESC_Color2;
			}else if (this.name == LanguageItem.Color3) {
				this.description = LanguageItem.DESC_Color3;
			}else if (this.name == LanguageItem.Color4) {
				this.description = LanguageItem.DESC_Color4;
			}else if (this.name == LanguageItem.Color5) {
				this.description = LanguageItem.DESC_Color5;
			}else if (this.name == LanguageItem.Color6) {
				this.description = LanguageItem.DESC_Color6;
			}else if (this.name == LanguageItem.Color7) {
				this.description = LanguageItem.DESC_Color7;
			}else if (this.name == LanguageItem.Color8) {
				this.description = LanguageItem.DESC_Color8;
			} else {
				this.description = LanguageItem.DESC_Color;
			}
		}
	}
}
