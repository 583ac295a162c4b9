/*
 * Holds a boolean filter setting on top of FilterParameter's name, description and hide flag;
 * Clone builds a new instance through the four-argument constructor.
 */
namespace RenleZa {
	public class BoolParameter : FilterParameter {
		/// <summary>
		/// 値
		/// </summary>
		public bool Value;
		public BoolParameter() { }
		/// <summary>
		/// 名前をParameterとし、値を設定する
		/// </summary>
		/// <param name="value"></param>
		public BoolParameter(bool value) : base(LanguageItem.Parameter, LanguageItem.Null, false) {
			// The value-only constructor names the parameter Parameter and gives it no
			// description.
			this.Value = value;
		}
		public BoolParameter(LanguageItem desc, bool value, LanguageItem name) : base(name, desc, false) {
			this.Value = value;
		}
		public BoolParameter(LanguageItem desc, bool value, LanguageItem name, bool hide) : base(name, desc, hide) {
			this.Value = value;
		}
		/// <summary>
		/// インスタンスを複製する。
		/// </summary>
		public BoolParameter Clone() {
			// Description is passed first and name third, matching this class's constructor order
			// rather than the base constructor's.
			return new BoolParameter(description, this.Value, this.name, hide);
		}
	}
}
