namespace RenleZa
{
    public delegate void HelpDelegate(EffectType effectType);
    public delegate void OutOfMemoryDelegate();
    public delegate void LoadClipartDelegate();
}
