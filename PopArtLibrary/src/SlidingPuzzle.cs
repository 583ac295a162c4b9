/*
 * Sets up the sliding-puzzle effect's parameters: a column count, a distortion amount, two options
 * and a background color, along with eight presets.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using RenleZa;

namespace PopArtLibrary
{
	public class SlidingPuzzle : Filter
	{
		public override void Init() 
		{
			effectType = EffectType.AdvSlidingPuzzle;
			info.Initialize(effectType, false, false, true,
				new IntParameter[]{
					new IntParameter(LanguageItem.CountP, 4, 2, 100, LanguageItem.columns, ""),
					new IntParameter(LanguageItem.Distorsion, 10, 0, 1000, LanguageItem.exceptLastRow, "")},
				new BoolParameter[]{
					new BoolParameter(LanguageItem.CreateTextures, false, LanguageItem.OnTheSidesForBlocks),
					new BoolParameter(LanguageItem.SlidingPuzzleOption, true, LanguageItem.SlidingPuzzleOptionUse)},
				new ColorParameter[]{
					new ColorParameter(LanguageItem.BackgroundColor, Color.FromArgb(255, 32, 32, 32), LanguageItem.FixedBackground)},
				null);
		}
		public override void RandomValues()
		{
			// All parameters are randomized first, then the column count is drawn again in its own
			// narrower range.
			info.RandomValues(rand);
			info.Int1 = Utility.Rand(rand, 2, 9);
		}
		public override IFilter Clone() 
		{
			return base.Clone(new SlidingPuzzle());
		}
		BevelEdges bevelEdges = new BevelEdges();

		public SlidingPuzzle() 
		{
			Init();
		}
		public override int GetParamCount()
		{
			return 8;
		}
		public override int GetParamMainIndex()
		{
			return 2;
		}
		/// <summary>
		/// Preset index i gives i + 2 columns and distortion i + 1, so the eight presets span 2 to
		/// 9 columns.
		/// </summary>
		public override void SetParam(int index)
		{
			info.Int1 = 2 + index;
			info.Int2 = 1 + index;
		}
		public override string GetParamName(int language, int index)
		{
			// SetParam runs first, so asking for a preset name also applies that preset.
			SetParam(index);
			return info.TextInt12(language);
		}
	}
}
