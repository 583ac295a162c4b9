/*
 * Holds a string filter setting with FilterParameter's name and description; Clone copies name,
 * description and value, and the copy always has hide false.
 */
namespace RenleZa {
	/// <summary>
	/// イメージパラメータの文字列を格納するクラス
	/// </summary>
	public class StringParameter : FilterParameter {
		public string Value = "";
		public StringParameter() { }
		/// <summary>
		/// The value-only constructor names it Parameter with no description.
		/// </summary>
		public StringParameter(string value) : base(LanguageItem.Parameter, LanguageItem.Null, false) {
			this.Value = value;
		}
		public StringParameter(LanguageItem desc, string value, LanguageItem name) : base(name, desc, false) {
			this.Value = value;
		}
		/// <summary>
		/// インスタンスを複製する。
		/// </summary>
		public StringParameter Clone() {
			return new StringParameter(description, this.Value, this.name);
		}
	}
}
