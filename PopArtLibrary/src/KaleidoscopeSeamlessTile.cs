/*
 * Builds a seamless tile from a kaleidoscope pattern and blends it with the source through
 * ApplyBrush. Bool2 (AddSquare) chooses KaleidoscopeDouble over Kaleidoscope60. The chosen child
 * filter is configured from Int1 and Bool1 on each call and produces a seamless pattern. Five
 * copies of that pattern are then composed onto a canvas one and a half pattern widths wide.
 */
using RenleZa;
using System;
using System.Drawing;
namespace PopArtLibrary
{
	public class KaleidoscopeSeamlessTile : Filter
	{
		private Kaleidoscope60 kaleidoscope60 = new Kaleidoscope60();
		private KaleidoscopeDouble kaleidoscopeDouble = new KaleidoscopeDouble();
		public override void Init()
		{
			this.effectType = EffectType.KaleidoscopeSeamlessTile;
			this.info.Initialize(this.effectType, false, false, true, new IntParameter(LanguageItem.Size,50,0,100,LanguageItem.Percent,"%"), null, null, null, new BoolParameter(LanguageItem.Invert,false,LanguageItem.Tooltip_Invert), new BoolParameter(LanguageItem.AddSquare,false,LanguageItem.Tooltip_Square), null, null, null, null, null, null, null);
		}
		public override IFilter Clone()
		{
			return base.Clone(new KaleidoscopeSeamlessTile());
		}
		public override int GetParamCount()
		{
			return 40;
		}
		/// <summary>
		/// Forty presets: 0–19 set the size to 0, 5, …, 95 with Invert off, and 20–39 repeat the
		/// same sizes with Invert on. For example, index 27 gives 35 with Invert.
		/// </summary>
		public override void SetParam(int index)
		{
			if (index < 20)
			{
					this.info.Int1 = 5 * index;
				info.Bool1 = false;
			}
			else
			{
					this.info.Int1 = 5 * (index - 20);
				info.Bool1 = true;
			}
		}
		public override string GetParamName(int language, int index)
		{
			this.SetParam(index);
			return this.info.TextInt1Bool1(language, 1, 1);
		}
		public KaleidoscopeSeamlessTile()
		{
			this.Init();
		}
		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap patternImg;
			if (this.info.Bool2)
			{
				// The double kaleidoscope takes the size for both Int1 and Int2. Bool2 is forced
				// off and Bool3 on for both child filters.
				this.kaleidoscopeDouble.info.Int1 = this.info.Int1;
				this.kaleidoscopeDouble.info.Int2 = this.info.Int1;
				this.kaleidoscopeDouble.info.Bool1 = this.info.Bool1;
				this.kaleidoscopeDouble.info.Bool2 = false;
				this.kaleidoscopeDouble.info.Bool3 = true;
				patternImg = this.kaleidoscopeDouble.ApplySeamlessTile(srcImg);
			}
			else
			{
				this.kaleidoscope60.info.Int1 = this.info.Int1;
				this.kaleidoscope60.info.Bool1 = this.info.Bool1;
				this.kaleidoscope60.info.Bool2 = false;
				this.kaleidoscope60.info.Bool3 = true;
				patternImg = this.kaleidoscope60.ApplySeamlessTile(srcImg);
			}
			// The two-pixel trim applies to both axes, and Math.Max keeps each size at least 1 for
			// tiny patterns.
			int patternWidth = Math.Max(1, patternImg.Width - 2);
			int patternHeight = Math.Max(1, patternImg.Height - 2);
			// The tile is one and a half kaleidoscope widths wide, e.g. patternWidth = 200 gives
			// tileWidth = 300.
			int tileWidth = patternWidth + patternWidth / 2;
		    // The canvas is pre-filled with the pattern's colour sampled at (patternWidth/4,
		    // patternHeight/4).
		    Bitmap bitmap = MyImage.NewImage(srcImg, tileWidth, patternHeight, patternImg.GetPixel(patternWidth / 4, patternHeight / 4));
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
		    // Four copies offset by half a width and half a height cover the corners, and the last
		    // copy drawn at patternWidth / 4 fills the middle; it is drawn last so it stays on top.
		    graphics.DrawImage(patternImg, (-patternWidth / 2), (-patternHeight / 2)); 
			graphics.DrawImage(patternImg, (patternWidth), (-patternHeight / 2));
				graphics.DrawImage(patternImg, (-patternWidth / 2), (patternHeight / 2));
				graphics.DrawImage(patternImg, patternWidth, patternHeight / 2); 
			graphics.DrawImage(patternImg, patternWidth / 4, 0);
			graphics.Dispose();
			graphics = null;
			Utility.DisposeImage(ref patternImg);
			return base.ApplyBrush(srcImg, bitmap);
		}
	}
}
