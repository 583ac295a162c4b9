/*
 * Holds the settings of one effect in fixed-size typed slot arrays that Initialize fills from a
 * loose argument list, with Int1 to List3 accessors that fall back to private arrays when a slot
 * is empty. Beside the slots it keeps font fields and optional colour, int and point grids; Clone
 * copies them, RandomColors fills the colour grids, and SetXml writes or reads them with the slots
 * in one method for both directions. A history list with a current index backs undo and redo, and
 * favourites are stored per effect type in Settings under index-numbered keys plus a count key.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace RenleZa
{
    /// <summary>
    /// The parameters of one effect (typed slots filled by Initialize), its grids, and its history
    /// and favourites. The WinForms bindings are in FilterInfo.Forms.cs.
    /// </summary>
    public partial class FilterInfo
    {
        /// <summary>
        /// The slot counts (7 ints, 7 bools, 10 colours, 3 lists, 1 string, 5 filters) match the
        /// typed accessors and the undeclared fallback arrays; Initialize replaces these arrays and
        /// drops any parameter beyond a kind's count.
        /// </summary>
        public IntParameter[] intPar = new IntParameter[7];
        public BoolParameter[] boolPar = new BoolParameter[7];
        public ColorParameter[] colorPar = new ColorParameter[10];
        public ListParameter[] listPar = new ListParameter[3];
        public StringParameter[] stringPar = new StringParameter[1];
        public FilterParameter[] filterPar = new FilterParameter[5];
        /// <summary>
        /// Font of the text parameter; SetFont, InitializeString and Open change it, and SetXml
        /// saves it whether or not a string slot is declared.
        /// </summary>
        public string familyName = "Arial";
        public float emSize = 10;
        public FontStyle fontStyle = FontStyle.Regular;
        /// <summary>
        /// The grids stay null until SetColors/SetInts allocate them or Initialize receives a point
        /// grid; Clone, RandomColors and SetXml each skip a null grid.
        /// </summary>
        public Color[,] colors, colors1, colors2;
        public PointF[,] points;
        public int[,] ints1, ints2;
        public Filter filter1;
        public bool ExportAsLayers, ExportAsSVG, Maximized, previewSingle;
        public int Opacity = 100;
        /// <summary>
        /// history and HistoryIndex work together: -1 means an empty history, and after
        /// AddToHistory the index is the last entry.
        /// </summary>
        public List<FavoriteData> favorites = new List<FavoriteData>();
        public List<FavoriteData> history = new List<FavoriteData>();
        public int HistoryIndex = -1;
        /// <summary>
        /// Only FavoriteKey reads it, so the favourites of each effect type get their own Settings
        /// keys.
        /// </summary>
        private EffectType effectType;

        // Values set in a slot that no Initialize declared (null there): shown in no dialog and not saved.
        private int[] undeclaredInts = new int[7], undeclaredLists = new int[3];
        /// <summary>
        /// Initialize does not reset these fallbacks, so a value stored in an undeclared slot
        /// survives a later Initialize that still leaves the slot empty.
        /// </summary>
        private bool[] undeclaredBools = new bool[7];
        private Color[] undeclaredColors = new Color[10];
        private string undeclaredString = "";

        /// <summary>
        /// Leaves every slot null, so until Initialize runs, every typed accessor reads and writes
        /// the undeclared fallbacks.
        /// </summary>
        public FilterInfo() { }

        public FilterInfo(EffectType effectType, bool previewSingle, bool maximized, bool preview, params object[] parameters)
        {
            Initialize(effectType, previewSingle, maximized, preview, parameters);
        }

        #region Typed accessors
        /// <summary>
        /// Each accessor maps its 1-based name to a 0-based slot (Int1 is index 0) and goes to the
        /// declared parameter's Value when present, else to the fallback array, so effect code can
        /// read any slot without checking whether it was declared.
        /// </summary>
        public int Int1 { get { return GetInt(0); } set { SetInt(0, value); } }
        public int Int2 { get { return GetInt(1); } set { SetInt(1, value); } }
        public int Int3 { get { return GetInt(2); } set { SetInt(2, value); } }
        public int Int4 { get { return GetInt(3); } set { SetInt(3, value); } }
        public int Int5 { get { return GetInt(4); } set { SetInt(4, value); } }
        public int Int6 { get { return GetInt(5); } set { SetInt(5, value); } }
        public int Int7 { get { return GetInt(6); } set { SetInt(6, value); } }
        public bool Bool1 { get { return GetBool(0); } set { SetBool(0, value); } }
        public bool Bool2 { get { return GetBool(1); } set { SetBool(1, value); } }
        public bool Bool3 { get { return GetBool(2); } set { SetBool(2, value); } }
        public bool Bool4 { get { return GetBool(3); } set { SetBool(3, value); } }
        public bool Bool5 { get { return GetBool(4); } set { SetBool(4, value); } }
        public bool Bool6 { get { return GetBool(5); } set { SetBool(5, value); } }
        public bool Bool7 { get { return GetBool(6); } set { SetBool(6, value); } }
        public Color Color1 { get { return GetColor(0); } set { SetColor(0, value); } }
        public Color Color2 { get { return GetColor(1); } set { SetColor(1, value); } }
        public Color Color3 { get { return GetColor(2); } set { SetColor(2, value); } }
        public Color Color4 { get { return GetColor(3); } set { SetColor(3, value); } }
        public Color Color5 { get { return GetColor(4); } set { SetColor(4, value); } }
        public Color Color6 { get { return GetColor(5); } set { SetColor(5, value); } }
        public Color Color7 { get { return GetColor(6); } set { SetColor(6, value); } }
        public Color Color8 { get { return GetColor(7); } set { SetColor(7, value); } }
        public Color Color9 { get { return GetColor(8); } set { SetColor(8, value); } }
        public Color Color10 { get { return GetColor(9); } set { SetColor(9, value); } }
        public int List1 { get { return GetList(0); } set { SetList(0, value); } }
        public int List2 { get { return GetList(1); } set { SetList(1, value); } }
        public int List3 { get { return GetList(2); } set { SetList(2, value); } }
        /// <summary>
        /// Same fallback rule for the single string slot.
        /// </summary>
        public string String1 { get { return stringPar[0] != null ? stringPar[0].Value : undeclaredString; } set { if (stringPar[0] != null) stringPar[0].Value = value; else undeclaredString = value; } }
        public string FamilyName { get { return familyName; } set { familyName = value; } }
        private int GetInt(int i) { return intPar[i] != null ? intPar[i].Value : undeclaredInts[i]; }
        private void SetInt(int i, int value) { if (intPar[i] != null) intPar[i].Value = value; else undeclaredInts[i] = value; }
        private bool GetBool(int i) { return boolPar[i] != null ? boolPar[i].Value : undeclaredBools[i]; }
        private void SetBool(int i, bool value) { if (boolPar[i] != null) boolPar[i].Value = value; else undeclaredBools[i] = value; }
        private Color GetColor(int i) { return colorPar[i] != null ? colorPar[i].Value : undeclaredColors[i]; }
        private void SetColor(int i, Color value) { if (colorPar[i] != null) colorPar[i].Value = value; else undeclaredColors[i] = value; }
        private int GetList(int i) { return listPar[i] != null ? listPar[i].Value : undeclaredLists[i]; }
        private void SetList(int i, int value) { if (listPar[i] != null) listPar[i].Value = value; else undeclaredLists[i] = value; }
        #endregion

        #region Setup
        /// <summary>
        /// Fills the slots in call order, each kind (Int, Bool, Color, List, String, Filter) from
        /// its slot 1 on. A null holds a slot: inside an array one of the array's kind, elsewhere one
        /// of the kind given last (Int at the start). A PointF[,] is the point grid. A String slot
        /// set before the call stays unless the call gives one. The third flag is not read by any caller.
        /// </summary>
        public void Initialize(EffectType effectType, bool previewSingle, bool maximized, bool preview, params object[] parameters)
        {
            this.effectType = effectType;
            this.previewSingle = previewSingle;
            Maximized = maximized;
            intPar = new IntParameter[7];
            boolPar = new BoolParameter[7];
            colorPar = new ColorParameter[10];
            listPar = new ListParameter[3];
            // The new one-element array holds the same StringParameter object, not a copy.
            stringPar = new StringParameter[] { stringPar[0] };
            filterPar = new FilterParameter[5];
            // A lone null argument reaches a params parameter as a null array, not as a
            // one-element array, so this leaves all slots empty with only the flags and effect
            // type set.
            if (parameters == null) return;
            // The order of these arrays matches the type order in Kind, so Kind's index picks the
            // array, and next counts the slots used per kind, nulls included.
            Array[] slots = { intPar, boolPar, colorPar, listPar, stringPar, filterPar };
            int[] next = new int[slots.Length];
            // A single typed array arrives as the params array itself.
            int k = Math.Max(0, Kind(parameters.GetType().GetElementType()));
            foreach (object p in parameters)
            {
                // Checked before the Array cast because a PointF[,] is also an Array and would
                // otherwise be read as a list of slot values; if several grids are given, the last
                // one wins.
                if (p is PointF[,])
                {
                    points = (PointF[,])p;
                    continue;
                }
                Array array = p as Array;
                // A null keeps the current kind. Example: (i1, null, b1, new ColorParameter[] {
                // null, c2 }) puts i1 in Int1, leaves Int2 empty, puts b1 in Bool1, and c2 in
                // Color2.
                if (p != null) k = Kind(array != null ? p.GetType().GetElementType() : p.GetType());
                foreach (object q in array ?? new object[] { p })
                {
                    // A null or an overflowing entry still advances the counter, so later entries
                    // of that kind keep their slot numbers and entries past the array's end are
                    // ignored.
                    if (q != null && next[k] < slots[k].Length) slots[k].SetValue(q, next[k]);
                    next[k]++;
                }
            }
        }

        /// <summary>
        /// Gives the index of the first parameter type that t is, or derives from, or -1 when none
        /// matches.
        /// </summary>
        private static int Kind(Type t)
        {
            return Array.FindIndex(new[] { typeof(IntParameter), typeof(BoolParameter), typeof(ColorParameter),
                typeof(ListParameter), typeof(StringParameter), typeof(FilterParameter) }, kind => kind.IsAssignableFrom(t));
        }

        /// <summary>
        /// Because Initialize keeps stringPar[0], this may run before Initialize; after it, this
        /// replaces whatever string slot Initialize set.
        /// </summary>
        public void InitializeString(StringParameter stringParameter, string familyName, float emSize, FontStyle fontStyle)
        {
            stringPar[0] = stringParameter;
            this.familyName = familyName;
            this.emSize = emSize;
            this.fontStyle = fontStyle;
        }

        /// <summary>
        /// Deep copy of the values; history and favourites are copied as lists.
        /// </summary>
        public FilterInfo Clone()
        {
            // MemberwiseClone already copies the flags, font, effect type, HistoryIndex and
            // undeclaredString; every array and list that the copy could change in place is
            // replaced below.
            FilterInfo c = (FilterInfo)MemberwiseClone();
            c.intPar = Array.ConvertAll(intPar, p => p == null ? null : p.Clone());
            c.boolPar = Array.ConvertAll(boolPar, p => p == null ? null : p.Clone());
            c.colorPar = Array.ConvertAll(colorPar, p => p == null ? null : p.Clone());
            c.listPar = Array.ConvertAll(listPar, p => p == null ? null : p.Clone());
            c.stringPar = Array.ConvertAll(stringPar, p => p == null ? null : p.Clone());
            // Array.Clone is shallow, so original and copy share the FilterParameter objects.
            c.filterPar = (FilterParameter[])filterPar.Clone();
            c.undeclaredInts = (int[])undeclaredInts.Clone();
            c.undeclaredLists = (int[])undeclaredLists.Clone();
            c.undeclaredBools = (bool[])undeclaredBools.Clone();
            c.undeclaredColors = (Color[])undeclaredColors.Clone();
            // Color, PointF and int are value types, so these cloned grids are independent of the
            // originals.
            if (colors != null) c.colors = (Color[,])colors.Clone();
            if (colors1 != null) c.colors1 = (Color[,])colors1.Clone();
            if (colors2 != null) c.colors2 = (Color[,])colors2.Clone();
            if (points != null) c.points = (PointF[,])points.Clone();
            if (ints1 != null) c.ints1 = (int[,])ints1.Clone();
            if (ints2 != null) c.ints2 = (int[,])ints2.Clone();
            if (filter1 != null) c.filter1 = (Filter)filter1.Clone();
            // New lists holding the same FavoriteData objects, thumbnails included, so the two
            // instances share their entries.
            c.favorites = new List<FavoriteData>(favorites);
            c.history = new List<FavoriteData>(history);
            return c;
        }
        #endregion

        #region Grids
        /// <summary>
        /// Keeps an existing grid of the right size with its values; otherwise a new size×size grid
        /// filled with white replaces it through ref, so the caller's field changes. Example: a 3×3
        /// grid with size 4 becomes a white 4×4 grid and its old colours are lost.
        /// </summary>
        public void SetColors(ref Color[,] grid, int size)
        {
            if (grid == null || grid.GetLength(0) != size || grid.GetLength(1) != size)
            {
                grid = new Color[size, size];
                for (int i = 0; i < size; i++)
                    for (int j = 0; j < size; j++) grid[i, j] = Color.White;
            }
        }

        /// <summary>
        /// Same rule as SetColors, but a new grid is all zeros.
        /// </summary>
        public void SetInts(ref int[,] grid, int size)
        {
            if (grid == null || grid.GetLength(0) != size || grid.GetLength(1) != size) grid = new int[size, size];
        }

        /// <summary>
        /// These accessors need the grid allocated first and x, y inside its size; x is the first
        /// index.
        /// </summary>
        public Color GetColor1(int x, int y) { return colors1[x, y]; }
        public Color GetColor2(int x, int y) { return colors2[x, y]; }
        public void SetColor1(Color color, int x, int y) { colors1[x, y] = color; }
        public void SetColor2(Color color, int x, int y) { colors2[x, y] = color; }
        public int GetInt1(int x, int y) { return ints1[x, y]; }
        public int GetInt2(int x, int y) { return ints2[x, y]; }
        public void SetInt1(int value, int x, int y) { ints1[x, y] = value; }
        public void SetInt2(int value, int x, int y) { ints2[x, y] = value; }
        #endregion

        #region Random
        /// <summary>
        /// Random values for the visible int, bool and list parameters; colours stay.
        /// </summary>
        public void RandomValues(Random rand)
        {
            // Only declared, visible slots change; colours are left for RandomColors.
            foreach (IntParameter p in intPar) if (p != null && !p.Hide) RandomInt(p, rand);
            // rand.Next(2) yields 0 or 1, so true and false are equally likely.
            foreach (BoolParameter p in boolPar) if (p != null && !p.Hide) p.Value = rand.Next(2) == 1;
            // Next excludes Maximum, matching the combo box that lists Minimum to Maximum - 1; an
            // empty or inverted range leaves the value unchanged.
            foreach (ListParameter p in listPar) if (p != null && !p.Hide && p.Maximum > p.Minimum) p.Value = rand.Next(p.Minimum, p.Maximum);
        }

        public void RandomInt(IntParameter p, Random rand)
        {
            // The + 1 makes Maximum itself reachable, unlike the list range.
            p.Value = rand.Next(p.Minimum, p.Maximum + 1);
        }

        /// <summary>
        /// Random colours for the colour parameters and the colour grids; saturated gives pure
        /// hues (one channel full, one empty).
        /// </summary>
        public void RandomColors(Random rand, bool saturated)
        {
            foreach (ColorParameter p in colorPar) if (p != null && !p.Hide) p.Value = RandomColor(rand, saturated);
            // The grids change even though only visible colour parameters do.
            foreach (Color[,] grid in new Color[][,] { colors, colors1, colors2 })
                if (grid != null)
                    for (int i = 0; i < grid.GetLength(0); i++)
                        for (int j = 0; j < grid.GetLength(1); j++) grid[i, j] = RandomColor(rand, saturated);
        }

        /// <summary>
        /// Without saturation each channel is 0 to 255; FromArgb with three values gives alpha 255.
        /// </summary>
        private static Color RandomColor(Random rand, bool saturated)
        {
            if (!saturated) return Color.FromArgb(rand.Next(256), rand.Next(256), rand.Next(256));
            // The channels get 255, 0 and a random level in a random order: k and l are distinct
            // indices and 3 - k - l is the third, since 0 + 1 + 2 = 3. Example: k = 2 and
            // rand.Next(2) = 0 give l = 0 and third index 1, so red is random, green 255, blue 0.
            int[] c = { 255, 0, rand.Next(256) };
            int k = rand.Next(3), l = (k + 1 + rand.Next(2)) % 3;
            return Color.FromArgb(c[k], c[l], c[3 - k - l]);
        }
        #endregion

        #region Text for GetParamName ("Name = value", slots are 1-based)
        /// <summary>
        /// k is 1-based and its slot must be declared; the unit follows the value with no space.
        /// </summary>
        private string TextInt(int language, int k)
        {
            return intPar[k - 1].GetName(language) + " = " + intPar[k - 1].Value + intPar[k - 1].Unit;
        }

        private string TextBool(int language, int k)
        {
            // The value shows as the localized Yes or No.
            return boolPar[k - 1].GetName(language) + " = " + LP.Text(language, boolPar[k - 1].Value ? LanguageItem.Yes : LanguageItem.No);
        }

        private static string Join(params string[] texts) { return string.Join(", ", texts); }

        /// <summary>
        /// The helpers join their parts with ", ". Example: TextInt1Bool1(language, 2, 1) gives the
        /// Int2 text, then the Bool1 text.
        /// </summary>
        public string TextInt1(int language, int k = 1) { return TextInt(language, k); }
        public string TextInt2(int language, int k1, int k2) { return Join(TextInt(language, k1), TextInt(language, k2)); }
        public string TextInt12(int language) { return TextInt2(language, 1, 2); }
        public string TextInt123(int language) { return Join(TextInt(language, 1), TextInt(language, 2), TextInt(language, 3)); }
        public string TextBool1(int language, int b) { return TextBool(language, b); }
        public string TextInt1Bool1(int language, int i, int b) { return Join(TextInt(language, i), TextBool(language, b)); }
        public string TextInt1Bool2(int language, int i, int b1, int b2) { return Join(TextInt(language, i), TextBool(language, b1), TextBool(language, b2)); }
        public string TextInt2Bool1(int language, int i1, int i2, int b) { return Join(TextInt(language, i1), TextInt(language, i2), TextBool(language, b)); }
        public string TextList1(int language) { return listPar[0].Text(language); }
        public string TextList1(int language, int value) { return listPar[0].Text(language, value); }
        public string TextList12(int language) { return Join(listPar[0].Text(language), listPar[1].Text(language)); }
        /// <summary>
        /// l is 1-based like the other slot arguments.
        /// </summary>
        public string TextList1Bool1(int language, int l, int b) { return Join(listPar[l - 1].Text(language), TextBool(language, b)); }
        #endregion

        /// <summary>
        /// The visible parameters as options (help pages).
        /// </summary>
        public FilterOption[] Options()
        {
            // Options come in kind order (ints, bools, colours, lists, string); int and list
            // options receive the parameter object, the others only its current value.
            List<FilterOption> options = new List<FilterOption>();
            foreach (IntParameter p in intPar) if (p != null && !p.Hide) options.Add(new FilterOption(p.Name, p.Description, p));
            foreach (BoolParameter p in boolPar) if (p != null && !p.Hide) options.Add(new FilterOption(p.Name, p.Description, p.Value));
            foreach (ColorParameter p in colorPar) if (p != null && !p.Hide) options.Add(new FilterOption(p.Name, p.Description, p.Value));
            foreach (ListParameter p in listPar) if (p != null && !p.Hide) options.Add(new FilterOption(p.Name, p.Description, p));
            foreach (StringParameter p in stringPar) if (p != null && !p.Hide) options.Add(new FilterOption(p.Name, p.Description, p.Value));
            return options.ToArray();
        }

        #region Save and open
        /// <summary>
        /// The FilterData groups Int, Bool, Color, List, String, Font, Ints, Colors, Points and
        /// Filters; each value carries its English name as an attribute.
        /// </summary>
        public void SetXml(bool save, XmlDocument xmlDoc, XmlElement xmlData)
        {
            // One method serves both directions: save writes the values, otherwise they are read.
            // Element names use the 1-based slot number, and empty slots are skipped, so
            // undeclared values are neither written nor read.
            XmlElement e = XML.GetElement(save, xmlDoc, xmlData, "Int");
            for (int i = 0; i < intPar.Length; i++)
                if (intPar[i] != null)
                {
                    // The value goes through the local v and is written back, so on load the value
                    // read into v reaches the slot.
                    int v = intPar[i].Value;
                    XML.SetInt(save, xmlDoc, e, "Int" + (i + 1), ref v, v, "name", LP.Text(0, intPar[i].Name));
                    intPar[i].Value = v;
                }
            e = XML.GetElement(save, xmlDoc, xmlData, "Bool");
            foreach (BoolParameter p in boolPar)
                if (p != null) XML.SetBool(save, xmlDoc, e, "Bool" + (Array.IndexOf(boolPar, p) + 1), ref p.Value, p.Value, "name", LP.Text(0, p.Name));
            e = XML.GetElement(save, xmlDoc, xmlData, "Color");
            foreach (ColorParameter p in colorPar)
                if (p != null) XML.SetColor(save, xmlDoc, e, "Color" + (Array.IndexOf(colorPar, p) + 1), ref p.Value, p.Value, "name", LP.Text(0, p.Name));
            e = XML.GetElement(save, xmlDoc, xmlData, "List");
            for (int i = 0; i < listPar.Length; i++)
                if (listPar[i] != null)
                {
                    int v = listPar[i].Value;
                    XML.SetInt(save, xmlDoc, e, "List" + (i + 1), ref v, v, "name", LP.Text(0, listPar[i].Name));
                    listPar[i].Value = v;
                }
            e = XML.GetElement(save, xmlDoc, xmlData, "String");
            if (stringPar[0] != null) XML.SetString(save, xmlDoc, e, "String1", ref stringPar[0].Value, stringPar[0].Value, "name", LP.Text(0, stringPar[0].Name));
            e = XML.GetElement(save, xmlDoc, xmlData, "Font");
            XML.SetString(save, xmlDoc, e, "Family", ref familyName, familyName);
            XML.SetFloat(save, xmlDoc, e, "Size", ref emSize, emSize);
            XML.SetEnum(save, xmlDoc, e, ref fontStyle);
            e = XML.GetElement(save, xmlDoc, xmlData, "Ints");
            // The grids are passed by value, so these calls cannot replace the fields: a null grid
            // stays null on load.
            XML.SetInts(save, xmlDoc, e, "Ints1", ints1, 0);
            XML.SetInts(save, xmlDoc, e, "Ints2", ints2, 0);
            e = XML.GetElement(save, xmlDoc, xmlData, "Colors");
            XML.SetColors(save, xmlDoc, e, "Colors", colors);
            XML.SetColors(save, xmlDoc, e, "Colors1", colors1);
            XML.SetColors(save, xmlDoc, e, "Colors2", colors2);
            e = XML.GetElement(save, xmlDoc, xmlData, "Points");
            XML.SetPointFs(save, xmlDoc, e, "Points", points, PointF.Empty);
            e = XML.GetElement(save, xmlDoc, xmlData, "Filters");
            // On load too, a null filter1 is skipped, so no filter is read into it.
            if (filter1 != null) XML.SetFilter(save, xmlDoc, e, "Filter1", filter1);
        }

        /// <summary>
        /// Reads the legacy "|" text (the FilterInfoData layout) into the parameters.
        /// </summary>
        public void Open(string s)
        {
            // The slot arrays are handed over as the same objects and not read back, so only
            // changes made inside them reach this instance; the font fields and the colors and
            // points grids are copied back after d.Open.
            FilterInfoData d = new FilterInfoData
            {
                intPar = intPar, boolPar = boolPar, colorPar = colorPar, listPar = listPar, stringPar = stringPar,
                familyName = familyName, emSize = emSize, fontStyle = fontStyle, colors = colors, points = points
            };
            d.Open(s, null, true);
            familyName = d.familyName;
            emSize = d.emSize;
            fontStyle = d.fontStyle;
            colors = d.colors;
            points = d.points;
        }
        #endregion

        #region History and favourites
        /// <summary>
        /// Undo needs an entry before the current one; with an empty history the index is -1, so
        /// both properties are false.
        /// </summary>
        public bool CanUndo { get { return HistoryIndex > 0; } }
        public bool CanRedo { get { return HistoryIndex < history.Count - 1; } }

        public bool IsIdenticalHistory(string serializedFilter)
        {
            // Compares with the current entry, not the last one, using ordinal string equality; an
            // empty history never matches.
            return HistoryIndex >= 0 && history[HistoryIndex].serializedFilter == serializedFilter;
        }

        /// <summary>
        /// Adds a new current entry; entries after the current one (undone steps) are dropped.
        /// </summary>
        public bool AddToHistory(string serializedFilter, Bitmap thumb)
        {
            // A duplicate of the current entry changes nothing and the thumb is not stored.
            if (IsIdenticalHistory(serializedFilter)) return false;
            // Example: four entries with HistoryIndex 1 dispose and remove entries 2 and 3, then
            // the new entry becomes index 2. With an empty history the range starts at 0 with
            // length 0.
            for (int i = HistoryIndex + 1; i < history.Count; i++) history[i].Dispose();
            history.RemoveRange(HistoryIndex + 1, history.Count - HistoryIndex - 1);
            history.Add(new FavoriteData(serializedFilter, thumb));
            HistoryIndex = history.Count - 1;
            return true;
        }

        /// <summary>
        /// Adds a favourite at the end (atEnd) or in front; false when it is already there.
        /// </summary>
        public bool AddToFavorites(bool atEnd, string serializedFilter, Bitmap thumb)
        {
            // A serialized filter that matches any favourite, not just the first one, is refused.
            if (favorites.Exists(f => f.serializedFilter == serializedFilter)) return false;
            // Inserting in front moves the index of every later favourite, so its stored keys
            // match again only after SaveFavorites from 0.
            favorites.Insert(atEnd ? favorites.Count : 0, new FavoriteData(serializedFilter, thumb));
            return true;
        }

        /// <summary>
        /// Index -1 gives the key of the count; each favourite also has a key with "Thumb" appended
        /// for its image.
        /// </summary>
        private string FavoriteKey(int index) { return "Favorites" + effectType + "_" + index; }

        public void LoadFavorites(Settings settings)
        {
            favorites.Clear();
            // With no stored count the list stays empty; a missing string is skipped, so later
            // favourites move down one index.
            int count = settings.GetInt32(FavoriteKey(-1), 0);
            for (int i = 0; i < count; i++)
            {
                string s = settings.GetString(FavoriteKey(i));
                if (s != null) favorites.Add(new FavoriteData(s, (Bitmap)settings.GetImage(FavoriteKey(i) + "Thumb", false)));
            }
        }

        /// <summary>
        /// Stores the count and the favourites from index start on.
        /// </summary>
        public void SaveFavorites(Settings settings, int start)
        {
            // Entries before start are not rewritten, so the caller must know they are unchanged
            // in the settings.
            settings.SetInt32(FavoriteKey(-1), favorites.Count);
            for (int i = start; i < favorites.Count; i++) SaveFavorite(settings, i);
        }

        public void SaveFavorite(Settings settings, int index)
        {
            settings.SetString(FavoriteKey(index), favorites[index].serializedFilter);
            settings.SetImage(FavoriteKey(index) + "Thumb", favorites[index].thumb, false);
        }

        public void DeleteFavorite(Settings settings, int index)
        {
            // After the removal the old last key pair, now at index Count, is deleted, and the
            // favourites from index on are rewritten one key lower. Example: deleting index 1 of 5
            // deletes the keys at index 4 and rewrites indices 1 to 3.
            favorites[index].Dispose();
            favorites.RemoveAt(index);
            settings.Delete(FavoriteKey(favorites.Count));
            settings.Delete(FavoriteKey(favorites.Count) + "Thumb");
            SaveFavorites(settings, index);
        }

        /// <summary>
        /// Deleting from the end means each step rewrites no entries, only the count, until it
        /// reaches 0.
        /// </summary>
        public void DeleteFavorites(Settings settings)
        {
            while (favorites.Count > 0) DeleteFavorite(settings, favorites.Count - 1);
        }
        #endregion
    }
}
