/*
 * Paints menu item backgrounds in three cases: a selected item gets the system menu highlight, an
 * unselected top-level menu item gets the fixed back color, and everything else uses the
 * professional renderer's default. Corners stay square.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RenleZa
{
    public class MyToolStripRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Created once in the constructor and reused on every paint of an unselected top-level
        /// item.
        /// </summary>
        SolidBrush backColorBrush;

        public MyToolStripRenderer(Color backColor) : base()
        {
            backColorBrush = new SolidBrush(backColor);
			this.RoundedEdges = false;
		}

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            if (e.Item.Selected)
            {
                // Width and height minus one leave the last pixel column and row unpainted.
                Rectangle rectangle = new Rectangle(0, 0, e.Item.Size.Width - 1, e.Item.Size.Height - 1);
                e.Graphics.FillRectangle(SystemBrushes.MenuHighlight, rectangle);
                
            }
            else
            {
                var item = e.Item as ToolStripMenuItem;
                if (item != null && !item.IsOnDropDown)
                {
                    Rectangle rectangle = new Rectangle(0, 0, e.Item.Size.Width - 1, e.Item.Size.Height - 1);
                    e.Graphics.FillRectangle(backColorBrush, rectangle);
                }
                else
                {
                    base.OnRenderMenuItemBackground(e);
                }
            }
        }
		protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
		{
			base.OnRenderItemText(e);
		}
	}
}
