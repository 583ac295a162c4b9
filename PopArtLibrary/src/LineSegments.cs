/*
 * Holds four public flags named top, right, bottom and left, set together by the constructor and
 * carrying no further logic.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RenleZa;

/// <summary>
/// Draws basic figures and shapes
/// </summary> 
namespace PopArtLibrary
{
	public class LineSegments
	{
		public bool top;public bool right;public bool bottom;public bool left;
		public LineSegments(bool top,bool right,bool bottom,bool left) 
		{ 
			this.top=top;this.right=right;
			this.bottom=bottom;this.left=left;
		}		
	}
}
