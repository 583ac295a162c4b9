/*
 * Assigns tab indexes to a control's children in reading order, top to bottom then left to right,
 * and recurses into children that hold controls of their own. Labels are taken out of the tab
 * order. The counter in tabIndex is shared across the recursion, so numbers run on from a
 * container's children to its later siblings. A fresh instance starts at zero, while a reused one
 * keeps counting from its previous Sort.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace RenleZa
{
    public class SortTabIndex
    {
        /// <summary>
        /// Next tab index to hand out; it is never reset, so it grows across nested containers and
        /// repeated Sort calls.
        /// </summary>
        private int tabIndex = 0;

        //Constructor
        public SortTabIndex()
        {
           
        }
        
        public void Sort (Control container)
        {
            SetTabIndex(container);
        }

        //Sets tab indexes in right order
        private void SetTabIndex(Control container)
        {
            try
            {
                // Locations of container.Controls are relative to that container, so each level is
                // sorted by its own coordinates.
                int ctlCount = container.Controls.Count;
                int tabbable = 0;

                if (ctlCount > 0)
                {

                    //
                    //Remove Labels from sorting - they were
                    //causing the kind of sort I wanted to surpress
                    //
                    Control ctlTemp;
                    for (int i = 0; i < ctlCount; i++)
                    {
                        // Labels lose TabStop, so they are neither counted nor given an index.
                        if (container.Controls[i] is Label)
                        {
                            container.Controls[i].TabStop = false;
                        }
                        else
                        {
                            ctlTemp = container.Controls[i];
                            // A container with children is counted even when it cannot take focus,
                            // so the recursion can still reach its children.
                            if (ctlTemp.TabStop == true ||
                                ctlTemp.Controls.Count > 0)
                            {
                                tabbable += 1;
                            }
                        }
                    }

                    // The first pass only sized the arrays; the second applies the same test to
                    // fill them, so tabList and ctlPosition have equal lengths.
                    if (tabbable > 0)
                    {

                        int[] tabList = new int[tabbable];
                        Point[] ctlPosition = new Point[tabbable];

                        //Collect all controls where TabStop is set
                        //or where another control is containd in
                        //the ControlCollection = UserControl etc.
                        int ctlIndex = 0;
                        for (int i = 0; i < ctlCount; i++)
                        {
                            if (!(container.Controls[i] is Label))
                            {
                                if (container.Controls[i].TabStop == true ||
                                    container.Controls[i].Controls.Count > 0)
                                {
                                    tabList[ctlIndex] = i;
                                    ctlPosition[ctlIndex] = container.Controls[i].Location;
                                    ctlIndex += 1;
                                }
                            }
                        }

                        //Sort tablist and ctlPosition by top and left position
                        for (int i = 0; i < tabList.Length; i++)
                        {
                            // Bubble sort over the parallel arrays, swapping both together; e.g.
                            // positions (X 100, Y 10), (0, 10), (0, 5) end as (0, 5), (0, 10),
                            // (100, 10).
                            for (int j = 1; j < tabList.Length; j++)
                            {
                                if (ctlPosition[j].Y < ctlPosition[j - 1].Y ||
                                    (ctlPosition[j].Y == ctlPosition[j - 1].Y &&
                                      ctlPosition[j].X < ctlPosition[j - 1].X))
                                {
                                    int tempTabVal = tabList[j - 1];
                                    tabList[j - 1] = tabList[j];
                                    tabList[j] = tempTabVal;

                                    Point tempPos = ctlPosition[j - 1];
                                    ctlPosition[j - 1] = ctlPosition[j];
                                    ctlPosition[j] = tempPos;
                                }
                            }
                        }

                        // apply new tab order
                        for (int i = 0; i < tabList.Length; i++)
                        {
                            Control ctl = container.Controls[tabList[i]];
                            // Only focusable controls take a number; a container without TabStop
                            // gets none, but its children are still numbered.
                            if (ctl.TabStop == true)
                            {
                                ctl.TabIndex = tabIndex;
                                tabIndex += 1;
                            }
                            if (ctl.Controls.Count > 0)
                            {
                                // Children are numbered right after their parent and before the
                                // parent's later siblings.
                                SetTabIndex(ctl);
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // An exception stops ordering at this level and is reported without rethrowing;
                // when it is raised inside a recursive call, the caller goes on with its remaining
                // controls.
                MyMsgBox.ErrorBoxDev(null, ex, null);
            }
        }
    }
}
