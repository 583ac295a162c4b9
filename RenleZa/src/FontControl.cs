/*
 * A ComboBox that lists font family names and draws each entry in its own typeface. PopulateFonts
 * fills fontFamilies and Items in parallel and drops duplicate names, so an item's index is also
 * its family's index; SelectedFontFamily and SetFont rely on that match. Owner drawing uses a
 * fixed 28-pixel row height from MeasureItem and shrinks the sample font to fit it. The updating
 * flag is set while the list is filled or the selection is set in code, so SelectedFontChanged
 * fires only for other selection changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Collections.Generic;

namespace RenleZa
{
    /// <summary>
    /// Control for selecting a font name.
    /// </summary>
	public class FontControl : System.Windows.Forms.ComboBox
	{
		/// <summary>
		/// Raised from SelectedIndexChanged only while updating is false, so changes made by
		/// PopulateFonts or SetFont do not fire it.
		/// </summary>
		public event EventHandler SelectedFontChanged;
		
        /// <summary>
        /// These brushes are built once from system colors in the constructor and reused for every
        /// item drawn.
        /// </summary>
        private Brush highlightBrush;
        private Brush highlightTextBrush;
        private Brush windowBrush;
        private Brush windowTextBrush;
        /// <summary>
        /// Created on the first draw and kept for later draws; it renders the plain name in the
        /// edit box and the label column of the list.
        /// </summary>
        private Font tahoma9;
        private StringFormat format = new StringFormat();
        
		//Array that contains the fonts
		public FontFamily[] fontFamilies;
		/// <summary>
		/// Fetched on the first PopulateFonts call and passed to Fonts.PopulateFonts; later calls
		/// reuse it.
		/// </summary>
		private FontFamily[] privateFontFamilies;
		/// <summary>
		/// True while items or the selection are changed in code; cmbFont_SelectedIndexChanged
		/// checks it.
		/// </summary>
		private bool updating;

		/// <summary>
		/// Constructor.
		/// </summary>
		public FontControl() : base()
		{
			InitializeComponent();
            
            // Orders the tab indexes of any child controls by their position; see SortTabIndex.
            SortTabIndex sortTab = new SortTabIndex();
            sortTab.Sort(this);

            //Set parameters
            DropDownWidth = 400;
            ItemHeight = 16;
            MaxDropDownItems = 22;

            highlightBrush = new SolidBrush(SystemColors.Highlight);
            highlightTextBrush = new SolidBrush(SystemColors.HighlightText);
            windowBrush = new SolidBrush(SystemColors.Window);
            windowTextBrush = new SolidBrush(SystemColors.WindowText);
            
            //Collect fonts
            PopulateFonts();
		}

        /// <summary>
        /// Populate the control with the available and private font families.
        /// </summary>
        public void PopulateFonts()
        {
            // Suppresses SelectedFontChanged while the items are cleared and refilled.
            updating = true;
            try
            {
                // Both arrays are fetched only once; later calls rebuild Items from the already
                // filtered fontFamilies.
                if (privateFontFamilies == null)
                    privateFontFamilies = Fonts.GetPrivateFontFamilies();

                //only get the fonts once!
                if (fontFamilies == null)
                    fontFamilies = Fonts.PopulateFonts(privateFontFamilies);

                Items.Clear();
                List<FontFamily> listed = new List<FontFamily>();

                foreach (FontFamily family in fontFamilies)
                {
                    //get the font name
                    try
                    {
                        // A family whose name is already listed is skipped, and so is one whose
                        // Name throws, through the empty catch; neither ends up in listed.
                        if (Items.Contains(family.Name))
                            continue;

                        Items.Add(family.Name);
                        listed.Add(family);
                    }
                    catch { }
                }
                // Keeps only the listed families so fontFamilies[i] matches Items[i]; e.g.
                // families named A, B, A give items A, B and a two-element array.
                fontFamilies = listed.ToArray();

                Utility.SetDefaultFont(this);
            }
            catch(Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            // Also reached after a reported exception, since the catch does not rethrow.
            updating = false;
        }

        private void cmbFont_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            // The index is negative when there is no item to draw, such as an empty edit portion.
            if (e.Index < 0)
                return;

            try
            {
                Graphics g = e.Graphics; //avoid the virtual

                if (tahoma9 == null)
                    tahoma9 = Fonts.GetFont("Tahoma", 9, FontStyle.Regular, GraphicsUnit.Point);

                // The edit portion shows only the name in Tahoma, while dropdown rows also show a
                // sample.
                bool editBox = (e.State & DrawItemState.ComboBoxEdit) != 0;
                string fontName = ((string)Items[e.Index]);
                // A new 16-point font is created for each drawn item and disposed at the end of
                // this method.
                Font itemFont = Fonts.GetFont(fontName, 16, FontStyle.Regular, GraphicsUnit.Point);

                // 28 matches the row height from cmbFont_MeasureItem; a typeface whose 16-point
                // name is taller falls back to 14 points.
                if (Fonts.MeasureString(itemFont, fontName).Height > 28)
                {
                    itemFont.Dispose();
                    itemFont = Fonts.GetFont(fontName, 14, FontStyle.Regular, GraphicsUnit.Point);
                }

                bool selected = (e.State & DrawItemState.Selected) != 0;
                Brush bkgBrush = selected ? highlightBrush : windowBrush;
                Brush textBrush = selected ? highlightTextBrush : windowTextBrush;

                g.FillRectangle(bkgBrush, e.Bounds);

                StringFormat format = new StringFormat();
                format.LineAlignment = StringAlignment.Center;

                if (editBox)
                    g.DrawString(fontName, tahoma9, textBrush, e.Bounds, format);
                else
                {
                    Rectangle bounds = e.Bounds;
                    // The sample starts 4 pixels past the Tahoma label's measured width, so the
                    // two strings sit side by side in one row.
                    bounds.X += (int)g.MeasureString(fontName, tahoma9).Width + 4;
                    g.DrawString(fontName, tahoma9, textBrush, e.Bounds, format);
                    g.DrawString(fontName, itemFont, textBrush, bounds, format);
                }

                itemFont.Dispose();

                e.DrawFocusRectangle();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        private void cmbFont_MeasureItem(object sender, System.Windows.Forms.MeasureItemEventArgs e)
        {
            // Every row gets the same size whatever its font; DrawItem shrinks tall samples to fit
            // the 28 pixels.
            e.ItemWidth = 360;
            e.ItemHeight = 28;
        }

		/// <summary>
		/// Gets the currently selected font family.
		/// </summary>
		public FontFamily SelectedFontFamily
		{
			get
			{
                // Clamping maps SelectedIndex -1 (no selection) to the first family; e.g. with 10
                // families, -1 gives index 0 and 12 gives 9.
                return fontFamilies[Utility.Clamp(SelectedIndex, 0, fontFamilies.Length - 1)];
			}
		}

		/// <summary>
		/// Sets the selected font by name.
		/// </summary>
		/// <param name="familyName">The font.</param>
		/// <returns><c>true</c> if the font was set, otherwise <c>false</c>.</returns>
		public bool SetFont(string familyName)
		{
			// Setting SelectedIndex below would otherwise raise SelectedFontChanged.
			updating = true;
			bool ret = false;
            try
            {
                if (fontFamilies != null)
                {
                    for (int i = 0; i < fontFamilies.Length; i++)
                    {
                        // Exact, case-sensitive match against family names; the first match wins,
                        // and if none matches ret stays false and the selection is unchanged.
                        if (fontFamilies[i].Name == familyName)
                        {
                            SelectedIndex = i;
                            ret = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
			updating = false;

			return ret;
		}


        /// <summary>
        /// Returns a random FontFamily.
        /// </summary>
        /// <param name="rand">The rand.</param>
        /// <param name="allowSymbolFont">If set to <c>false</c>, symbol fonts will not be chosen.</param>
        public FontFamily RandomFontFamily(Random rand, bool allowSymbolFont)
        {
            // Picks from the filtered list shown in the control, not from every installed family.
            return Fonts.RandomFontFamily(fontFamilies, rand, allowSymbolFont);
        }

        /// <summary>
        /// Returns a random FontFamily.
        /// </summary>
        /// <param name="allowSymbolFont">If set to <c>false</c>, symbol fonts will not be chosen.</param>
        public FontFamily RandomFontFamily(bool allowSymbolFont)
        {
            // Builds a new Random on every call; callers drawing several values can pass one
            // instance to the other overload.
            return RandomFontFamily(new Random(), allowSymbolFont);
        }

        private void cmbFont_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (updating)
                return;

            Utility.RaiseEvent(this, SelectedFontChanged);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Designer

        /// <summary>
        /// OwnerDrawVariable makes the control call cmbFont_MeasureItem and cmbFont_DrawItem for
        /// its items, and DropDownList limits the edit portion to listed names.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // cmbFont
            // 
            DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            DropDownWidth = 400;
            this.Name = "cmbFont";
            this.Size = new System.Drawing.Size(220, 21);
            this.TabIndex = 150;
            DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbFont_DrawItem);
            MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.cmbFont_MeasureItem);
            SelectedIndexChanged += new System.EventHandler(this.cmbFont_SelectedIndexChanged);
        }
        // Required designer variable.
        private System.ComponentModel.IContainer components = null;
        
        #endregion
    }
}
