using System.Collections.Generic;

namespace RenleZa
{
    /// <summary>
    /// The layers an effect exports. Apart from Filter.cs because LayerInfo needs Shape and
    /// TextTool, which come with a later issue.
    /// </summary>
    public abstract partial class Filter
    {
        protected List<LayerInfo> layerInfo = new List<LayerInfo>();

        public virtual List<LayerInfo> GetLayerInfo(int language) { return layerInfo; }
    }
}
