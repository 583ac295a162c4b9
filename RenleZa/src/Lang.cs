/*
 * Gives some effects Japanese-named constants that stand for LanguageItem values, so their labels
 * come from the same LP.Text lookup as every other item. Being const, each name is replaced by its
 * value where it is used. LP.Text then produces the item's own words, not the Japanese name.
 */
namespace RenleZa {
	/// <summary>
	/// The Japanese text keys some effects use, each the LanguageItem of the same meaning.
	/// </summary>
	public static class Lang {
		public const LanguageItem 重複_アイテム = LanguageItem.Shape;
		/// <summary>
		/// Shares LanguageItem.Shape with 重複_アイテム, so both give the same text.
		/// </summary>
		public const LanguageItem 単位_m = LanguageItem.Shape;
		public const LanguageItem 単位_w = LanguageItem.DESC_BorderWidth;
		public const LanguageItem 設定_色1 = LanguageItem.Color1;
		public const LanguageItem 設定_パレットの色を塗りつぶした部分へコーティングします = LanguageItem.DESC_ShapeColor;
		public const LanguageItem 設定_枠色2 = LanguageItem.BorderColor;
		public const LanguageItem 設定_パレットの色を枠線に反映します = LanguageItem.DESC_BorderColor;
		public const LanguageItem 設定_強度 = LanguageItem.Strength;
		public const LanguageItem 単位_e = LanguageItem.DESC_StrengthEffect;
		public const LanguageItem 設定_波長 = LanguageItem.WaveLength;
		public const LanguageItem 単位_f = LanguageItem.DESC_WaveLength;
		public const LanguageItem 設定_ゆがみ = LanguageItem.Distortion;
		/// <summary>
		/// 単位_p, 単位_o and 設定_ゆがみ all stand for LanguageItem.Distortion and give the same text.
		/// </summary>
		public const LanguageItem 単位_p = LanguageItem.Distortion;
		public const LanguageItem 単位_o = LanguageItem.Distortion;
		public const LanguageItem 設定_ねじれ = LanguageItem.Angle;
		public const LanguageItem 単位_d = LanguageItem.DESC_Angle;
		public const LanguageItem 設定_水平シフト量 = LanguageItem.Shift;
		public const LanguageItem 設定_垂直シフト量 = LanguageItem.Height;
		public const LanguageItem 設定_横 = LanguageItem.Horizontal;
		public const LanguageItem 設定_縦 = LanguageItem.Vertical;
		public const LanguageItem 単位_ピクセル = LanguageItem.Pixels;
		public const LanguageItem 単位_本おき = LanguageItem.Interval;
		public const LanguageItem 設定_余白を残す_日本語 = LanguageItem.KeepCanvasSize;
		public const LanguageItem 設定_余白を残す = LanguageItem.DESC_KeepCanvasSize;
		public const LanguageItem 設定_余白色 = LanguageItem.FillColor;
		public const LanguageItem 設定_余白の色を指定します = LanguageItem.DESC_CanvasSizeFillColor;
	}
}
