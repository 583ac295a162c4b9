/*
 * Base class for filter parameters that keeps a localizable name and description as LanguageItem
 * ids, a unit string and a hide flag. It turns these into display text for a given language
 * through LP.Text. Subclasses add a typed Value, pass these fields through the constructors here,
 * and read the protected fields directly in their Clone methods.
 */
namespace RenleZa {
	public class FilterParameter {
		protected bool hide;// UI上で非表示にするパラメーターかどうか
		protected LanguageItem name = LanguageItem.Parameter;// 言語IDでパラメーター名が変わる 
		protected LanguageItem description = LanguageItem.Null;// 説明
		protected string unit = "";// パラメータの単位名
		protected string image = "";// リスト表示時のアイコン
		public FilterParameter() { }
		public FilterParameter(LanguageItem name, LanguageItem description) {
			this.Name = name;
			this.Description = description;
		}
		public FilterParameter(LanguageItem name, LanguageItem description, bool hide) {
			this.Name = name;
			this.Description = description;
			this.Hide = hide;
		}
		public FilterParameter(LanguageItem name, LanguageItem description, string unit, bool hide) {
			this.Name = name;
			this.Description = description;
			this.Unit = unit;
			this.Hide = hide;
		}
		/// <summary>
		/// 言語IDでパラメーター名が変わる
		/// </summary>
		public LanguageItem Name {
			get { return this.name; }
			set { this.name = value; }
		}
		public string GetName(int language) {
			// A Null name returns an empty string without a lookup.
			if (this.name == LanguageItem.Null) return "";
			return LP.Text(language, this.name);
		}
		/// <summary>
		/// パラメータの単位名
		/// </summary>
		public string Unit {
			get { return this.unit; }
			set { this.unit = value; }
		}
		public string GetNameUnit(int language) {
			// Unlike GetName, this looks up the name even when it is Null; a non-empty unit is
			// appended in parentheses, so a name shown as Radius with unit px gives "Radius (px)".
			return LP.Text(language, this.name) + (this.unit == "" ? "" : " (" + this.unit + ")");
		}
		/// <summary>
		/// 説明
		/// </summary>
		public LanguageItem Description {
			get { return this.description; }
			set { this.description = value; }
		}
		public string GetDescription(int language) {
			// A Null description yields "" instead of a lookup.
			if (this.description == LanguageItem.Null) return "";
			return LP.Text(language, this.description);
		}
		/// <summary>
		/// UI上で非表示にするパラメーターかどうか
		/// </summary>
		public bool Hide {
			get { return this.hide ; }
			set { this.hide = value; }
		}
	}
}
