/*
 * Holds an integer filter setting whose Value setter passes each assignment through Utility.Clamp
 * with Minimum and Maximum. It also carries an IsGradient flag and two gradient colors, set by
 * SetGradient or the longest constructor. Every constructor assigns Minimum and Maximum before
 * Value, so the new range is the one applied rather than the 0 to 100 defaults.
 */
using System.Drawing;

namespace RenleZa {
	/// <summary>
	/// イメージパラメータの整数を格納するクラス
	/// </summary>
	public class IntParameter : FilterParameter {
		/// <summary>
		/// Private so that every write goes through the Value setter.
		/// </summary>
		private int value = 0;// 現状の値
		public int Minimum = 0;// 最小値
		public int Maximum = 100;// 最大値
		public bool IsGradient = false;
		public Color GradientColor1 = Color.Black;
		public Color GradientColor2 = Color.White;

		public void SetGradient(Color color1, Color color2) {
			IsGradient = true;
			GradientColor1 = color1;
			GradientColor2 = color2;
		}
		/// <summary>
		/// Dummy returns a hidden parameter with no description, range 0 to 100, value 0 and unit
		/// px.
		/// </summary>
		public static IntParameter Dummy() {
			return new IntParameter(LanguageItem.Null, 0, 0, 100, LanguageItem.Name, "px", true);
		}
		public IntParameter() { }
		/// <summary>
		/// Desc comes before name, the reverse of the base constructor. A threshold: 0 to 255
		/// starting at 128.
		/// </summary>
		public IntParameter(LanguageItem desc, LanguageItem name, bool hide = false) : base(name, desc, "", hide) {
			this.Minimum = 0;
			this.Maximum = 255;
			// The range 0 to 255 is set first, so 128 lies inside it when assigned.
			this.Value = 128;
		}
		public IntParameter(LanguageItem desc, int value, int minimum, int maximum, LanguageItem name = LanguageItem.Parameter) : this(desc, value, minimum, maximum, name, "") { }
		public IntParameter(LanguageItem desc, int value, int minimum, int maximum, LanguageItem name, string unit) : base(name, desc, unit, false) {
			this.Minimum = minimum;
			this.Maximum = maximum;
			// Order matters: value 150 with range 0 to 200 lies inside the new range, whereas
			// assigning it before Maximum would apply the default Maximum of 100.
			this.Value = value;
		}
		public IntParameter(LanguageItem desc, int value, int minimum, int maximum, LanguageItem name, string unit, bool hide) : base(name, desc, unit, hide) {
			this.Minimum = minimum;
			this.Maximum = maximum;
			this.Value = value;
		}
		public IntParameter(LanguageItem desc, int value, int minimum, int maximum, LanguageItem name, string unit, bool hide, Color color1, Color color2) : base(name, desc, unit, hide) {
			this.Minimum = minimum;
			this.Maximum = maximum;
			this.Value = value;
			this.IsGradient = true;
			this.GradientColor1 = color1;
			this.GradientColor2 = color2;
		}
		public IntParameter Clone() {
			// The gradient constructor forces IsGradient to true, so the next line copies the
			// source's flag back; a non-gradient parameter stays non-gradient.
			IntParameter p = new IntParameter(this.description, this.Value, this.Minimum, this.Maximum, this.name, this.unit, this.hide, this.GradientColor1, this.GradientColor2);
			p.IsGradient = this.IsGradient;
			return p;
		}
		public int Value {
			get { return this.value; }
			// The limits are applied only on assignment; changing Minimum or Maximum later leaves
			// the stored value as it was.
			set { this.value = Utility.Clamp(value, this.Minimum, this.Maximum); }
		}
		public string ValueUnit {
			// A space always follows the number, so value 42 with unit px gives "42 px".
			get { return this.value.ToString() + " " +this.Unit; }
		}
	}
}
