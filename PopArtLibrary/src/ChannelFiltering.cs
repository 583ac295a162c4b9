using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Per-channel range filter: a red, green or blue value outside its range (Int1..Int2,
	/// Int3..Int4, Int5..Int6) is replaced by that channel of Color1.
	/// </summary>
	public class ChannelFiltering : Filter
	{
		public override void Init()
		{
			effectType = EffectType.ChannelFiltering;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_Red, 100, 0, 255, LanguageItem.Min, "", false, Color.Black, Color.Red),
				new IntParameter(LanguageItem.DESC_Red, 255, 0, 255, LanguageItem.Max, "", false, Color.Black, Color.Red),
				new IntParameter(LanguageItem.DESC_Green, 0, 0, 255, LanguageItem.Min, "", false, Color.Black, Color.Lime),
				new IntParameter(LanguageItem.DESC_Green, 255, 0, 255, LanguageItem.Max, "", false, Color.Black, Color.Lime),
				new IntParameter(LanguageItem.DESC_Blue, 0, 0, 255, LanguageItem.Min, "", false, Color.Black, Color.Blue),
				new IntParameter(LanguageItem.DESC_Blue, 255, 0, 255, LanguageItem.Max, "", false, Color.Black, Color.Blue),
				new ColorParameter(LanguageItem.DESC_FillColor, Color.Black, LanguageItem.FillColor));
		}

		public override IFilter Clone()
		{
			return Clone(new ChannelFiltering());
		}

		public ChannelFiltering()
		{
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			Color fill = info.Color1;
			byte[] p = PixelBuffer.Read(srcImg);
			for (int i = 0; i < p.Length; i += 4)
			{
				if (p[i + 2] < info.Int1 || p[i + 2] > info.Int2) p[i + 2] = fill.R;
				if (p[i + 1] < info.Int3 || p[i + 1] > info.Int4) p[i + 1] = fill.G;
				if (p[i] < info.Int5 || p[i] > info.Int6) p[i] = fill.B;
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}
	}
}
