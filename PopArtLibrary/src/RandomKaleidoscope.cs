/*
 * Draws a random MCShape image on a white canvas and folds it into a kaleidoscope with
 * KaleidoscopePattern, using Int1 slices and the AddSquare flag. The result is then blended with
 * the source through ApplyBrush. Full renders of images under the size limit are made at double
 * size and scaled back down.
 */
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace PopArtLibrary
{
	public class RandomKaleidoscope : Filter
	{
		private MCShape mcShape = new MCShape();
		private KaleidoscopePattern kaleidoscopePattern = new KaleidoscopePattern();
		public override void Init()
		{
			this.effectType = EffectType.RandomKaleidoscope;
			this.info.Initialize(this.effectType, false, true, true, new IntParameter[]
			{
				new IntParameter(LanguageItem.Slices, 2, 1, 10, LanguageItem.Count, "")
			}, new BoolParameter[]
			{
				new BoolParameter(LanguageItem.AddSquare, true, LanguageItem.Tooltip_Square)
			}, null, new ListParameter[]
			{
				null,
				new ListParameter(LanguageItem.Shape,7,0,8,LanguageItem.Type,"")
			});
		}
		public override void RandomValues()
		{
			this.info.RandomValues(this.rand);
			this.info.Int1 = Utility.Rand(this.rand, 2, 2);
			this.mcShape.RandomValues(true);
			this.mcShape.Background = true;
			this.kaleidoscopePattern.RandomValues();
		}
		public override IFilter Clone()
		{
			return base.Clone(new RandomKaleidoscope());
		}
		public override int GetParamCount()
		{
			return 36;
		}
		/// <summary>
		/// Each preset first re-randomises every setting. It then fixes 2 slices with AddSquare for
		/// indices 0–17 and 3 slices without it for 18–35, and sets List1 to the index mod 9.
		/// </summary>
		public override void SetParam(int index)
		{
			this.RandomValues();
			if (index < 18)
			{
				this.info.Int1 = 2;
				this.info.Bool1 = true;
				this.info.List1 = index % 9;
			}
			else
			{
				this.info.Int1 = 3;
				this.info.Bool1 = false;
				this.info.List1 = index % 9;
			}
		}
		public override string GetParamName(int language, int index)
		{
			this.SetParam(index);
			return this.info.TextInt1Bool1(language, 1, 1);
		}
		public RandomKaleidoscope()
		{
			this.Init();
		}
		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap bitmap;
			bool doubled = false;
			// Doubling applies only outside preview and while 4·w·h stays under 100,000,000. For
			// example, 4000×3000 gives 48,000,000 and renders at 8000×6000, while 6000×5000 gives
			// 120,000,000 and is not doubled.
			if (!this.isPreview && 4 * srcImg.Width * srcImg.Height < 100000000)
			{
				bitmap = MyImage.NewImage(srcImg, 2 * srcImg.Width, 2 * srcImg.Height, Color.White);
				doubled = true;
			}
			else
			{
				bitmap = MyImage.NewImage(srcImg, Color.White);
			}
			// The shape type comes from the second list parameter, used as an index into
			// SHAPE_TYPE.
			this.mcShape.Type = this.mcShape.SHAPE_TYPE[this.info.List2];
			this.mcShape.Apply(ref bitmap);
			this.kaleidoscopePattern.info.Int2 = this.info.Int1;
			this.kaleidoscopePattern.info.Bool2 = this.info.Bool1;
			this.kaleidoscopePattern.Apply(ref bitmap);
			if (doubled)
			{
				Bitmap image = new Resize(bitmap.Width / 2, bitmap.Height / 2, InterpolationMode.Bicubic).Apply(bitmap);
				Utility.DisposeImage(ref bitmap);
				bitmap = image;
			}
			return base.ApplyBrush(srcImg, bitmap);
		}
	}
}
