/*
 * Stamps blocks on a grid by passing tetris.DrawRandomBlock a color from one of seven color
 * parameters and a cell derived from the pen position. Init registers a size parameter and the
 * seven colors, sets spacing 10 and turns preview off; DrawShape sizes the grid cell from the pen
 * width before each stamp.
 */
using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
  public class TetrisPen : MagicPen
  {
    public override void Init()
    {
      this.effectType = EffectType.TETRIS;
      Spacing = 10;
      info.Initialize(effectType, false, false, true, new IntParameter(LanguageItem.BRUSH_SIZE, 100, 20, 1000, LanguageItem.PX_LABEL, "px"), null, null, null, null, null, null, null, null,
        new ColorParameter(Color.FromArgb(192, 0, 192), LanguageItem.O_L),
        new ColorParameter(Color.FromArgb(224, 128, 0), LanguageItem.J_L),
        new ColorParameter(Color.FromArgb(192, 0, 0), LanguageItem.Z_L),
        new ColorParameter(Color.FromArgb(249, 214, 22), LanguageItem.S_L),
        new ColorParameter(Color.FromArgb(0, 0, 192), LanguageItem.L_L),
        new ColorParameter(Color.FromArgb(0, 192, 192), LanguageItem.T_L),
        new ColorParameter(Color.FromArgb(0, 192, 0), LanguageItem.I_L));
      Preview = false;
    }
    public override IFilter Clone()
    {
      return Clone(new TetrisPen());
    }
      private Tetris tetris = new Tetris();
    public TetrisPen()
    {
      Init();
    }

    public override void DrawShape(Graphics g, float x, float y, int w)
    {
      try
      {
        if (x < 0 || y < 0) return;
        // The cell is a quarter of w but at least 5 pixels: w 100 gives 25 and w 12 gives 5.
        // Dividing the position by it snaps stamps to that grid; negative positions are skipped
        // and any exception is swallowed.
        int size = Math.Max(5, w/4);
        tetris.Pixelsize = size;
        tetris.DrawRandomBlock(g, info.colorPar[Utility.Rand(rand, 7)].Value, (int)(x / size), (int)(y / size));
      }
      catch { }
    }
  }
}
