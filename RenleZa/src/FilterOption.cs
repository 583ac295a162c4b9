using System.Drawing;
using System.Windows.Forms;

namespace RenleZa {
	/// <summary>
	/// フィルターのオプション設定情報
	/// </summary>
	public class FilterOption {
		/// <summary>
		/// LanguageItemの名前
		/// </summary>
		public LanguageItem Name = LanguageItem.Null;
		/// <summary>
		/// LanguageItemの説明
		/// </summary>
		public LanguageItem Description = LanguageItem.Null;
		/// <summary>
		/// EffectTypeの名前
		/// </summary>
		public EffectType EffectName = EffectType.Null;
		/// <summary>
		/// EffectTypeの説明
		/// </summary>
		public EffectType EffectDescription = EffectType.Null;
		/// <summary>
		/// int型かどうか
		/// </summary>
		public bool isInt;
		/// <summary>
		/// int型パラメーター
		/// </summary>
		public IntParameter intParameter;
		/// <summary>
		/// bool型かどうか
		/// </summary>
		public bool isBool;
		/// <summary>
		/// bool値
		/// </summary>
		public bool boolValue;
		/// <summary>
		/// Color型かどうか
		/// </summary>
		public bool isColor;
		/// <summary>
		/// Color値
		/// </summary>
		public Color colorValue = Color.Black;
		/// <summary>
		/// List型かどうか
		/// </summary>
		public bool isList;
		/// <summary>
		/// Listパラメーター
		/// </summary>
		public ListParameter listParameter;
		/// <summary>
		/// string型かどうか
		/// </summary>
		public bool isString;
		/// <summary>
		/// string値
		/// </summary>
		public string stringValue = "";
		/// <summary>
		/// コンストラクター
		/// </summary>
		public FilterOption() {
		}
		/// <summary>
		/// コンストラクター
		/// </summary>
		/// <param name="name">名前</param>
		/// <param name="desc">説明</param>
		public FilterOption(LanguageItem name, LanguageItem desc) {
			// Only name and description are set; no type flag is raised, so this option carries no
			// value.
			this.Init(name, desc);
		}
		/// <summary>
		/// コンストラクター
		/// </summary>
		public FilterOption(LanguageItem name, LanguageItem desc, IntParameter value) {
			// Each typed constructor raises exactly one is* flag, and callers read the value field
			// that matches it.
			this.Init(name, desc);
			this.isInt = true;
			this.intParameter = value;
		}
		/// <summary>
		/// コンストラクター
		/// </summary>
		public FilterOption(LanguageItem name, LanguageItem desc, bool value) {
			this.Init(name, desc);
			this.isBool = true;
			this.boolValue = value;
		}
		/// <summary>
		/// コンストラクター
		/// </summary>
		public FilterOption(LanguageItem name, LanguageItem desc, Color value) {
			this.Init(name, desc);
			this.isColor = true;
			this.colorValue = value;
		}
		/// <summary>
		/// コンストラクター
		/// </summary>
		public FilterOption(LanguageItem name, LanguageItem desc, ListParameter value) {
			this.Init(name, desc);
			this.isList = true;
			this.listParameter = value;
		}
		/// <summary>
		/// コンストラクター
		/// </summary>
		public FilterOption(LanguageItem name, LanguageItem desc, string value) {
			this.Init(name, desc);
			this.isString = true;
			this.stringValue = value;
		}
		/// <summary>
		/// Shared by all typed constructors; EffectName and EffectDescription stay Null here and
		/// are only set directly.
		/// </summary>
		private void Init(LanguageItem name, LanguageItem desc) {
			this.Name = name;
			this.Description = desc;
		}
		/// <summary>
		/// 名前と単位を得る
		/// </summary>
		public string NameUnit(int language) {
			// Name wins over EffectName; with both Null the label starts empty.
			string retal = "";
			if (this.Name != LanguageItem.Null) {
				retal = LP.Text(language, this.Name);
			}else if (this.EffectName != EffectType.Null) {
				retal = LP.Name(language, this.EffectName);
			}
			// The unit comes only from intParameter: "Radius" with unit "px" gives "Radius (px)",
			// and an empty unit adds nothing.
			if (this.intParameter != null && this.intParameter.Unit != "") { retal += " (" + this.intParameter.Unit + ")"; }
			return retal;
		}
		/// <summary>
		/// 説明を得る
		/// </summary>
		public string GetDescription(int language) {
			// Description wins over EffectDescription; with both Null the result is an empty
			// string.
			if (this.Description != LanguageItem.Null) {
				return LP.Text(language, this.Description);
			} else if (this.EffectDescription != EffectType.Null) {
				return LP.Description(language, this.EffectDescription);
			}
			return "";
		}
	}
}
