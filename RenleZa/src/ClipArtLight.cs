/*
 * Declares one part of a partial class whose constructor does nothing.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace RenleZa {
	public partial class ClipArtLight {
		public ClipArtLight() {
		}
	}
}
