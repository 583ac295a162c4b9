/*
 * Keeps one HSLLinear filter whose luminance ranges are rebuilt each time AdjustValue is set,
 * whether by a constructor, Init or loading XML, and Apply either copies the image at zero or runs
 * that filter.
 */
using System.Drawing;

namespace RenleZa
{
	/// <summary>
	/// Brightens (AdjustValue up to 1) or darkens (down to -1) by shifting the HSL luminance range
	/// through HSLLinear, the way ContrastCorrection narrows it.
	/// </summary>
	public class BrightnessCorrection : Filter
	{
		private double adjustValue;

		public override void Init()
		{
			effectType = EffectType.Brightness;
			AdjustValue = 0;
		}

		public override IFilter Clone()
		{
			return Clone(new BrightnessCorrection(adjustValue));
		}

		public override void SetXML(bool save, System.Xml.XmlDocument xmlDoc, System.Xml.XmlElement xmlCustomData)
		{
			XML.SetDouble(save, xmlDoc, xmlCustomData, "AdjustValue", ref adjustValue, adjustValue, null, null);
			if (!save)
			{
				// Loading writes the field directly, so the property is set again to clamp the
				// value and rebuild the ranges.
				AdjustValue = adjustValue;
			}
		}

		/// <summary>
		/// Initialised before any constructor body runs, so Init can already set its ranges.
		/// </summary>
		HSLLinear baseFilter = new HSLLinear();

		public BrightnessCorrection()
		{
			Init();
		}

		public BrightnessCorrection(double adjustValue)
		{
			Init();
			AdjustValue = adjustValue;
		}

		public double AdjustValue
		{
			get { return adjustValue; }
			set
			{
				adjustValue = System.Math.Max(-1, System.Math.Min(1, value));
				// 0.5 maps luminance 0..0.5 onto 0.5..1; -0.5 maps 0.5..1 onto 0..0.5.
				if (adjustValue > 0)
				{
					baseFilter.InLuminance = new RangeD(0, 1 - adjustValue);
					baseFilter.OutLuminance = new RangeD(adjustValue, 1);
				}
				else
				{
					baseFilter.InLuminance = new RangeD(-adjustValue, 1);
					baseFilter.OutLuminance = new RangeD(0, 1 + adjustValue);
				}
			}
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			// At zero both ranges are 0 to 1, so a copy is returned instead of running the filter.
			if (adjustValue == 0)
			{
				return (Bitmap)srcImg.Clone();
			}
			return baseFilter.Apply(srcImg);
		}
	}
}
