/*
 * Professional-style tool strip renderer with square corners that draws no border at all, because
 * the border override is empty.
 */
using System.Windows.Forms;

namespace RenleZa
{
	public class FlatToolStripRenderer : ToolStripProfessionalRenderer
	{
		public FlatToolStripRenderer() : base()
		{
			this.RoundedEdges = false;
		}

		protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
		{
		}
	}
}
