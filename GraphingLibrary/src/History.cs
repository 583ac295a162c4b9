using System;
using System.Drawing;
using System.Windows.Forms;

namespace GraphingLibrary
{
    /// <summary>
    /// Which part of the state a History snapshot holds.
    /// </summary>
    public enum HisAction { LAYOUT, PLOTTER, EXPRESSIONS }

    /// <summary>
    /// One undo/redo snapshot: the visible x and y range, the curve colours or the expression
    /// texts, as named by action.
    /// </summary>
    public class History : IDisposable
    {
        public HisAction action;
        public float startX;
        public float endX;
        public float startY;
        public float endY;
        public Color[] colors;
        public string[] expressions;
        public bool[] expressions_checked;

        public History(CheckedListBox list)
        {
            action = HisAction.EXPRESSIONS;
            // The expressions are copied as strings, so later edits to the list do not change
            // this snapshot. An empty list gives an empty array, not null.
            expressions = new string[list.Items.Count];
            expressions_checked = new bool[list.Items.Count];
            for (int index = 0; index < list.Items.Count; index++)
            {
                expressions[index] = list.Items[index].ToString();
                expressions_checked[index] = list.GetItemChecked(index);
            }
        }

        /// <summary>
        /// Copies the array, so later colour changes do not alter this snapshot.
        /// </summary>
        public History(Color[] colors)
        {
            action = HisAction.LAYOUT;
            this.colors = (Color[])colors.Clone();
        }

        public History(float startX, float endX, float startY, float endY)
        {
            action = HisAction.PLOTTER;
            this.startX = startX;
            this.endX = endX;
            this.startY = startY;
            this.endY = endY;
        }

        /// <summary>
        /// A snapshot holds no resources; FormMain calls this when it drops one.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
