/*
 * Declares what hosts need from an effect: applying it to a bitmap, cloning, saving and restoring
 * settings as string, file, XML or preset, stepping through parameter variants, randomising, undo
 * and the effect-brush settings. IFilterCollection maps an EffectType to a filter.
 * RefreshControlsEventArgs carries whether a settings change goes into history.
 */
using System;
using System.Drawing;
using System.Xml;

namespace RenleZa
{
    /// <summary>
    /// What hosts (preview forms, favourites, batch conversion, help) use of an effect.
    /// </summary>
    public interface IFilter
    {
        Bitmap Apply(Bitmap src);
        void Apply(ref Bitmap img);
        IFilter Clone();
        FilterInfo GetFilterInfo();
        EffectType GetEffectType();
        string Name(int language);
        string Save();
        int Open(string s);
        bool OpenFile(string path);
        XmlElement SaveXml(XmlDocument xmlDoc);
        void OpenXml(XmlDocument xmlDoc, XmlElement xmlFilter);
        int PresetCount();
        void OpenCSV(int preset);
        /// <summary>
        /// In GaussianBlur these three go together: SetParam sets the effect to variant index, and
        /// GetParamName calls SetParam before naming it, so naming a variant also selects it.
        /// </summary>
        int GetParamCount();
        string GetParamName(int language, int index);
        void SetParam(int index);
        void RandomValues();
        void RandomColors();
        void DefaultValues();
        void Undo();
        void Redo();
        int GetBrushIndex();
        bool GetBrushInvert();
        void SetBrushIndex(int index);
        void SetBrushInvert(bool invert);
        void IsPreview(bool preview);
        void IsOnline(bool online);
        void ServerPath(string path);
        EffectBrushType GetEffectBrushType();
    }

    public interface IFilterCollection
    {
        IFilter GetFilter(EffectType effectType);
        void SetFilter(EffectType effectType, IFilter filter);
    }

    public delegate void RefreshControlsEventHandler(object sender, RefreshControlsEventArgs e);

    public class RefreshControlsEventArgs : EventArgs
    {
        public bool AddToHistory { get; private set; }

        public RefreshControlsEventArgs(bool addToHistory)
        {
            AddToHistory = addToHistory;
        }
    }
}
