/*
 * Holds a selection index into a list of choices, which may be LanguageItem labels, EffectType
 * entries or plain strings, or a bare numeric range when none is given. Maximum is stored
 * exclusive, one past the last valid index, and the Value setter clips to Minimum through
 * Maximum-1. Text formats "name = label" for an index in a given language, falling back to the
 * number plus unit. Clone copies whichever label array is set into a new array and rebuilds
 * through the matching constructor.
 */
namespace RenleZa {
	/// <summary>
	/// リストで値を表すパラメータクラス
	/// </summary>
	public class ListParameter : FilterParameter{
		#region MEMBERS フィールド
		#region PUBLIC
		public int Minimum;							// 最小値
		/// <summary>
		/// Exclusive bound: one more than the highest Value the setter allows.
		/// </summary>
		public int Maximum;							// 最大値
		public LanguageItem[] Items;				// ラベル名を格納する配列
		/// <summary>
		/// Entries shown through LP.Name in Text.
		/// </summary>
		public EffectType[] Types;					
		public string[] StringItems;				// UNICODE文字列のラベル名情報を格納する配列
		#endregion

		#region PRIVATE
		private int value;							// 現在値
		#endregion
		#endregion
		#region CONSTRACTORS コンストラクター
		public ListParameter() { }
		public ListParameter(LanguageItem desc, int value, int minimum, int maximum, LanguageItem name, string unit, bool hide) : base(name, desc, unit, hide) {
			this.Minimum = minimum;
			// The maximum argument is inclusive, so adding 1 gives the exclusive bound; a range of
			// 0 to 4 stores Maximum 5.
			this.Maximum = maximum+1;
			this.Value = value;
		}
		public ListParameter(LanguageItem desc, int value, int minimum, int maximum, LanguageItem name) : this(desc, value, minimum, maximum, name, "") { }
		public ListParameter(LanguageItem desc, int value, int minimum, int maximum, LanguageItem name, string unit) : base(name, desc, unit, false) {
			this.Minimum = minimum;
			this.Maximum = maximum + 1;
			this.Value = value;
		}
		public ListParameter(LanguageItem desc, int value, LanguageItem name, string unit, bool hide, params LanguageItem[] items) : base(name, desc, unit, hide) {
			this.Items = items;
			// A null item list gives Maximum 0; with Minimum at its default 0, any value of 0 or
			// more then clips to -1.
			if (Items == null) {
				this.Maximum = 0;
			} else {
				// Three items give Maximum 3, so valid indices are 0 to 2, with Minimum left at
				// its default 0.
				this.Maximum = Items.Length;
			}
			this.Value = value;
		}
		public ListParameter(LanguageItem desc, int value, LanguageItem name, string unit, EffectType[] types) : base(name, desc, unit, false) {
			this.Types = types;
			if (Types == null) {
				this.Maximum = 0;
			} else {
				this.Maximum = Types.Length;
			}
			this.Value = value;
		}
		public ListParameter(LanguageItem desc, int value, LanguageItem name, string unit, string[] stringItems) : base(name, desc, unit, false) {
			this.StringItems = stringItems;
			if (StringItems == null) {
				this.Maximum = 0;
			} else {
				this.Maximum = StringItems.Length;
			}
			this.Value = value;
		}
		/// <summary>
		/// インスタンスを複製する。
		/// </summary>
		public ListParameter Clone() {
			// Only one array is copied, checked in the order Items, Types, StringItems.
			if (this.Items != null) {
				LanguageItem[] items = new LanguageItem[Items.Length];
				for (int i = 0; i < Items.Length; i++) {
					items[i] = Items[i];
				}
				return new ListParameter(description, this.Value, this.name, this.unit, this.hide, items);
			} else if (this.Types != null) {
				EffectType[] types = new EffectType[Types.Length];
				for (int i = 0; i < Types.Length; i++) {
					types[i] = Types[i];
				}
				// The Types and StringItems constructors take no hide flag, so these copies always
				// have hide false.
				return new ListParameter(description, this.Value, this.name, this.unit, types);
			} else if (this.StringItems != null) {
				string[] stringitems = new string[StringItems.Length];
				for (int i = 0; i < StringItems.Length; i++) {
					stringitems[i] = StringItems[i];
				}
				return new ListParameter(description, this.Value, this.name, this.unit, stringitems);
			} else {
				// Maximum - 1 turns the stored exclusive bound back into the inclusive argument
				// that this constructor adds 1 to again.
				return new ListParameter(description, this.Value, this.Minimum, this.Maximum - 1, this.name, this.unit, this.hide);
			}
		}
		#endregion

		#region PROPERTIES プロパティ
		/// <summary>
		/// 現在値
		/// 範囲外の値が設定された場合クリッピングします
		/// </summary>
		public int Value {
			get { return this.value; }
			set {
				// Minimum is checked first, so when Maximum-1 is below Minimum, any value at or
				// above Minimum ends up at Maximum-1.
				if (value < Minimum) { this.value = Minimum; return; }
				if (value > Maximum - 1) { this.value = Maximum - 1; return; }
				this.value = value;
			}
		}
		/// <summary>
		/// 名前と指定インデックスの値を表示形式の文字列に整形して返します
		/// </summary>
		public string Text(int language, int index) {
			string text = this.GetName(language);
			// An index outside the label array falls through to the next kind; with no matching
			// label the number and unit are joined with no space, so index 7 with unit px gives
			// "name = 7px".
			if (Items != null && index >=0 && index < Items.Length) {
				text += " = " + LP.Text(language, Items[index]);
			}else if (Types != null && index >= 0 && index < Types.Length) {
				text += " = " + LP.Name(language, Types[index]);
			} else if (StringItems != null && index >= 0 && index < StringItems.Length) {
				text += " = " + StringItems[index];
			} else {
				text += " = " + index.ToString() + Unit;
			}
			return text;
		}
		public string Text(int language) {
			// Formats the current Value.
			return Text(language, Value);
		}
		#endregion
	}
}
