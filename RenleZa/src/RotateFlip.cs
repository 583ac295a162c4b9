/*
 * Wraps Bitmap.RotateFlip as a filter. Apply rotates or flips a copy in place, so 90 and 270
 * degree turns swap width and height, while srcImg itself is left as it was.
 */
using System.Drawing;
using System.Runtime;

namespace RenleZa
{
  public class RotateFlip : Filter
  {
    private RotateFlipType rotateFlipType;

    public override void Init()
    {
      // rotateFlipType must be set before Init runs, as the constructor does. Types without a
      // dedicated EffectType, such as Rotate90FlipX, become the generic Effect.
      if (this.rotateFlipType == RotateFlipType.RotateNoneFlipX)
        this.effectType = EffectType.FlipHorizontal;
      else if (this.rotateFlipType == RotateFlipType.Rotate180FlipX)
        this.effectType = EffectType.FlipVertical;
      else if (this.rotateFlipType == RotateFlipType.Rotate90FlipNone)
        this.effectType = EffectType.Rotate90;
      else if (this.rotateFlipType == RotateFlipType.Rotate180FlipNone)
        this.effectType = EffectType.Rotate180;
      else if (this.rotateFlipType == RotateFlipType.Rotate270FlipNone)
        this.effectType = EffectType.Rotate270;
      else
        this.effectType = EffectType.Effect;
      this.info.Initialize(this.effectType, false, false, false);
    }

    public override IFilter Clone()
    {
      return this.Clone((IFilter) new RotateFlip(this.rotateFlipType));
    }

    public RotateFlip(RotateFlipType rotateFlipType)
    {
      this.rotateFlipType = rotateFlipType;
      this.Init();
    }

    public override Bitmap Apply(Bitmap srcImg)
    {
      Bitmap bitmap = (Bitmap) srcImg.Clone();
      bitmap.RotateFlip(this.rotateFlipType);
      return bitmap;
    }
  }
}
