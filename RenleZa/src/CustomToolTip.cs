using System.Windows.Forms;

namespace RenleZa {
    /// <summary>
    /// The tooltip of ToolTipControl, ToolTipForm and LayoutHelper.ShowToolTip, which show and hide
    /// it themselves.
    /// </summary>
    public class CustomToolTip : ToolTip {
    }
}
