/*
 * Hands a fixed 3x3 kernel to the Correlation base and has no adjustable parameters; the kernel's
 * weights sum to 1 (5 minus four 1s).
 */
namespace RenleZa
{
    public class Sharpen : Correlation
    {
        public override IFilter Clone()
        {
            return new Sharpen();
        }

        public Sharpen()
            : base(EffectType.Sharpen, new int[,] {
                    { 0, -1, 0 },
                    { -1,  5, -1 },
                    { 0, -1, 0 }
            })
        {
            effectType = EffectType.Sharpen;
            info.Initialize(effectType, false, false, true);
        }

        public override int GetParamCount()
        {
            return 0;
        }
    }
}
