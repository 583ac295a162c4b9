/*
 * Produces a blank canvas from the source image through MyImage.NewImage: the plain overload when
 * Bool1 (transparent) is set, otherwise the overload given Color1, which defaults to white.
 */
using System.Drawing;

namespace RenleZa
{
  public class ImageFill : Filter
  {
    public override void Init()
    {
      this.effectType = EffectType.ImageFill;
      this.info.Initialize(this.effectType, false, false, true, new BoolParameter[1] {
        new BoolParameter(LanguageItem.DESC_BackgroundTransparent, false, LanguageItem.Transparent)
      }, new ColorParameter[1] {
        new ColorParameter(LanguageItem.DESC_FillColor, Color.White, LanguageItem.FillColor)
      });
    }

    public override IFilter Clone()
    {
      return this.Clone((IFilter) new ImageFill());
    }

    public ImageFill()
    {
      this.Init();
    }

    public override Bitmap Apply(Bitmap srcImg)
    {
      if (this.info.Bool1)
        return MyImage.NewImage(srcImg);
      return MyImage.NewImage(srcImg, this.info.Color1);
    }
  }
}
