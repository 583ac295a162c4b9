/*
 * A toolstrip renderer with the professional look but square corners.
 */
namespace RenleZa {
	using System.Windows.Forms;



	public class FlatRenderer: ToolStripProfessionalRenderer {
		public FlatRenderer() : base() {
			RoundedEdges = false;
		}
	}
}
