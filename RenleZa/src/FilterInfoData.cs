/*
 * Holds a filter's settings in fixed-size slot arrays of typed parameters (a null slot means
 * unused), plus a font description, an optional colour grid, an optional point grid and a
 * thumbnail. Save flattens the set slots and fields into one separator-joined string in a fixed
 * order. Open walks the split tokens in that same order with one shared cursor, skipping surplus
 * tokens between sections so that a string written with more slots still lines up. Open only fills
 * slots and grids that already exist, so the instance must be shaped before it is called. Init
 * deep-copies another instance and also serves as Open's rollback.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

namespace RenleZa
{
	public class FilterInfoData
	{
		/// <summary>
		/// When non-empty, Save returns this text verbatim and Equals matches against it; Open
		/// never sets it.
		/// </summary>
		public string stringdata = "";

		/// <summary>
		/// Slot arrays: a null entry is an unused slot, skipped by Save, Open and Init, and the
		/// lengths cap how many parameters of each kind a filter can have.
		/// </summary>
		public IntParameter[] intPar = new IntParameter[6];
		public BoolParameter[] boolPar = new BoolParameter[6];
		public ColorParameter[] colorPar = new ColorParameter[10];
		public ListParameter[] listPar = new ListParameter[3];
		public StringParameter[] stringPar = new StringParameter[1];

		public string familyName = "";
		public float emSize = 10;
		public FontStyle fontStyle;

		/// <summary>
		/// Optional grids: when null they are left out of Save and Open ignores any grid data, so a
		/// grid must exist before Open can fill it.
		/// </summary>
		public System.Drawing.Color[,] colors;
		public PointF[,] points;

		public Bitmap thumb;

		private FilterIO filterIO = new FilterIO();

		public FilterInfoData()
		{

		}

		/// <summary>
		/// Deep-copies filterInfoData through Init but takes bm as the thumbnail instead of the
		/// source's.
		/// </summary>
		public FilterInfoData(FilterInfoData filterInfoData, Bitmap bm) {
			Init(filterInfoData, bm);
		}

		/// <summary>
		/// Passes a null bitmap, so the copy has no thumbnail.
		/// </summary>
		public FilterInfoData Clone() {
            return new FilterInfoData(this, null);
		}

		/// <summary>
		/// Returns false as soon as any set int slot has the unit "px"; with no int slots the
		/// result is true.
		/// </summary>
		public bool IsScalable(){
			for(int i=0; i<intPar.Length; i++)
				if(intPar[i]!= null){
					if(intPar[i].Unit == "px") return false;
				}
			return true;
		}

		/// <summary>
		/// Returns one past the highest set colour slot rather than the number of set slots: with
		/// only slots 0 and 3 set the result is 4.
		/// </summary>
		public int ColorCount(){
			int i=0;
			for(int k=0; k<colorPar.Length; k++){
				if(colorPar[k]!= null) i = k+1;
			}
			return i;
		}

		/// <summary>
		/// Each set slot in fid is replaced by a Clone of it, so the two instances do not share
		/// parameter objects, while slots and grids that are null in fid keep whatever this
		/// instance already holds. Color and PointF are structs, so the element-wise loops give
		/// independent grids.
		/// </summary>
		private void Init(FilterInfoData fid, Bitmap bm){
            thumb = bm;
			stringdata = fid.stringdata;
			for(int i=0; i<intPar.Length; i++){
				if(fid.intPar[i] != null)
					intPar[i] = fid.intPar[i].Clone();
			} 
			for(int i=0; i<boolPar.Length; i++){
				if(fid.boolPar[i] != null)
					boolPar[i] = fid.boolPar[i].Clone();
			} 
			for(int i=0; i<colorPar.Length; i++){
				if(fid.colorPar[i] != null)
					colorPar[i] = fid.colorPar[i].Clone();
			} 
			for(int i=0; i<listPar.Length; i++){
				if(fid.listPar[i] != null)
					listPar[i] = fid.listPar[i].Clone();
			} 
			for(int i=0; i<stringPar.Length; i++){
				if(fid.stringPar[i] != null)
					stringPar[i] = fid.stringPar[i].Clone();
			} 
			familyName = fid.familyName;
			emSize = fid.emSize;
			fontStyle = fid.fontStyle;

			if(fid.colors != null) {
				colors = new Color[fid.colors.GetLength(0), fid.colors.GetLength(1)];
				for(int i=0; i<colors.GetLength(0); i++){
					for(int k=0; k<colors.GetLength(1); k++){
						colors[i,k] = fid.colors[i,k];
					}
				} 
			}
		
			if(fid.points != null) {
				points = new PointF[fid.points.GetLength(0), fid.points.GetLength(1)];
				for(int i=0; i<points.GetLength(0); i++){
					for(int k=0; k<points.GetLength(1); k++){
						points[i,k] = fid.points[i,k];
					}
				} 
			}
		}

		/// <summary>
		/// Parses a string written by Save into the existing slots and returns the number of tokens
		/// consumed. An exception outside the per-field guards shows an error box and, for a
		/// non-complex filter with org given, restores the whole state from org.
		/// </summary>
		public int Open(string file, FilterInfoData org, bool isComplexFilter) {
            int i = 0;
            try
            {
                // When Utility.ValidString rejects file, nothing is read and 0 is returned.
                if (!Utility.ValidString(file)) return i;
                bool bFound = false;
                // Whether bool or colour slots exist decides below whether surplus ints are
                // skipped.
                for (int k = 0; k < boolPar.Length; k++) if (boolPar[k] != null) { bFound = true; }

                bool bColorFound = false;
                for (int k = 0; k < colorPar.Length; k++) if (colorPar[k] != null) { bColorFound = true; }

                string[] s = filterIO.Split(file);
                if (s.Length == 0)
                    return i;
                for (int k = 0; k < intPar.Length; k++) OpenInt(intPar[k], s, ref i);
                // Skips extra int tokens left by a string with more int slots than this instance
                // has, but only when a bool or colour section follows that needs the cursor moved
                // past them.
                for (; i < s.Length && (bFound || bColorFound) && Utility.TryParseInt(s[i]); i++) {
                }

                for (int k = 0; k < boolPar.Length; k++) OpenBool(boolPar[k], s, ref i);
                // Skip extra bool fields ("True"/"False" as Save writes them) so that surplus
                // bools do not shift the colour fields.
                for (; i < s.Length && bool.TryParse(s[i], out _); ) i++;

                // There is no per-field guard here: if StringToColor throws, the outer catch ends
                // parsing.
                for (int k = 0; k < colorPar.Length; k++) {
                    if (colorPar[k] != null && i < s.Length) {
                        colorPar[k].Value = FilterIO.StringToColor(s[i++]);
                    }
                }
                // process colors that are not set
                for (; i < s.Length && s[i].Contains(FilterIO.COLOR_SEPERATOR); i++) {
                }

                for (int k = 0; k < listPar.Length; k++) OpenList(listPar[k], s, ref i);
                // Surplus list values are ints too, so they are skipped the same way before the
                // font fields.
                for (; i < s.Length && Utility.TryParseInt(s[i]); ) i++;

                // Font fields are positional and each is read only while tokens remain; emSize is
                // parsed with the invariant culture so the decimal separator does not depend on
                // the machine's locale.
                if (i < s.Length) familyName = s[i++];
                if (i < s.Length) emSize = float.Parse(s[i++], NumberFormatInfo.InvariantInfo);
                if (i < s.Length) fontStyle = (FontStyle)int.Parse(s[i++]);

                // Read only when this instance already has a grid. The stored width and height
                // come first, and if ValidDims rejects them the current dimensions are kept and
                // the FormatException is reported, but parsing goes on.
                if (i < s.Length && colors != null){
                    int od, oz; // original dims
                    int od1, oz1; // dims
                    od = od1 = colors.GetLength(0);
                    oz = oz1 = colors.GetLength(1);
                    try {
                        od = int.Parse(s[i++]);
                        oz = int.Parse(s[i++]);
                        if (!ValidDims(od, oz, s.Length - i)) {
                            od = od1;
                            oz = oz1;
                            throw new FormatException();
                        }
                        // in case pattern colors are tiled
                        // tiles should be ignored during open, otherwise
                        // colors of tiles will overwrite each other
                        // (from top left to bottom right - which is not how they were tiled)
                        if (od > od1 || oz > oz1) colors = new Color[Math.Max(od1, od), Math.Max(oz1, oz)];
                    } catch (Exception ex){ MyMsgBox.ErrorBoxDev(ex); }

                    // The grid only grows: stored 4x2 into a current 2x3 grid gives 4x3, every
                    // cell is reset to White, then the 8 stored cells fill the 4x2 area starting
                    // at index 0,0 and the rest stay White.
                    od1 = colors.GetLength(0);
                    oz1 = colors.GetLength(1);
                    for (int k = 0; k < od1; k++) {
                        for (int z = 0; z < oz1; z++) {
                            colors[k, z] = Color.White; // initial values
                        }
                    }

                    for (int k = 0; k < od; k++) {
                        for (int z = 0; z < oz; z++) {
                            // A bad cell keeps White; the post-increment has already moved i, so
                            // the following cells stay aligned.
                            try {
                                colors[k, z] = FilterIO.StringToColor(s[i++]);
                            } catch { }
                        }
                    } 
                }

                // Same scheme as the colour grid, with (0,0) as the default point.
                if (i < s.Length && points != null) {
                    int od, oz; // original dims
                    int od1 = 0, oz1 = 0; // dims
                    od = od1 = points.GetLength(0);
                    oz = oz1 = points.GetLength(1);
                    try {
                        od = int.Parse(s[i++]);
                        oz = int.Parse(s[i++]);
                        if (!ValidDims(od, oz, s.Length - i)) {
                            od = od1;
                            oz = oz1;
                            throw new FormatException();
                        }
                        if (od > od1 || oz > oz1) points = new PointF[Math.Max(od1, od), Math.Max(oz1, oz)];
                    } catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }

                    od1 = points.GetLength(0);
                    oz1 = points.GetLength(1);
                    for (int k = 0; k < od1; k++) {
                        for (int z = 0; z < oz1; z++) {
                            points[k, z] = new PointF(0, 0); // initial values
                        }
                    }

                    for (int k = 0; k < od; k++) {
                        for (int z = 0; z < oz; z++) {
                            try {
                                points[k, z] = filterIO.StringToPointF(s[i++]);
                            } catch { }
                        }
                    }
                }
            }
            catch(Exception ex){
                MyMsgBox.ErrorBoxDev(ex);
                // Init copies org's set slots, grids and thumbnail back over this instance;
                // failures during this rollback are swallowed.
                try{
                    if(!isComplexFilter && org != null) {
                        Init(org, org.thumb);
                    }
                } catch{}
            }
			// Also returned after a failure, giving the position reached before it.
			return i;
		}

		/// <summary>
		/// The product is taken as a long so large stored dimensions cannot overflow below the
		/// token count; for example, 3x4 needs at least 12 remaining tokens.
		/// </summary>
		private static bool ValidDims(int d, int z, int remaining) {
			return d >= 0 && z >= 0 && (long)d * z <= remaining;
		}

		/// <summary>
		/// An unparsable or missing field leaves par unchanged and i where it is; a read field
		/// advances i to the next one.
		/// </summary>
		public void OpenInt(IntParameter par, string[] s, ref int i){
            try
            {
                if (par != null && i < s.Length) {
                    int val = 0;
                    try {
                        val = int.Parse(s[i]);
                    } catch { return; }
                    par.Value = val;
                    i++;
                }
            } catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
		}

		/// <summary>
		/// Same contract as OpenInt; bool.Parse accepts True or False in any casing, which covers
		/// the form Save writes.
		/// </summary>
		public void OpenBool(BoolParameter par, string[] s, ref int i) {
            try
            {
                if (par != null && i < s.Length)
                {
                    bool val = false;
                    try
                    {
                        val = bool.Parse(s[i]);
                    }
                    catch { return; }
                    par.Value = val;
                    i++;
                }
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
		}

		/// <summary>
		/// Same contract as OpenInt, reading the list value as an int.
		/// </summary>
		public void OpenList(ListParameter par, string[] s, ref int i) {
            try
            {
                if (par != null && i < s.Length)
                {
                    int val = 0;
                    try
                    {
                        val = int.Parse(s[i]);
                    }
                    catch { return; }
                    par.Value = val;
                    i++;
                }
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
		}

		/// <summary>
		/// True when s is non-empty and equals either the stored stringdata or a fresh Save; a null
		/// s throws inside the try, is reported and yields false.
		/// </summary>
		public bool Equals(string s){
            try
            {
                if (s.Length > 0)
                {
                    if (stringdata.Length > 0 && stringdata == s) return true;

                    if (Save() == s) return true;
                }
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
            return false;
		}

		public string Save(){
            // A non-empty stringdata wins over the live parameter values.
            if (stringdata.Length > 0) return stringdata;
            
            string s = "";
            try
            {
                // The field order must match Open: ints, bools, colours, lists, font name, size,
                // style, then each grid as its dimensions followed by its cells, with the second
                // index varying fastest. Unused slots write nothing, and a separator precedes
                // every field except the first.
                for (int i = 0; i < intPar.Length; i++)
                {
                    if (intPar[i] != null)
                    {
                        s += (s == "" ? "" : filterIO.SEPERATOR) + intPar[i].Value.ToString();
                    }
                }
                for (int i = 0; i < boolPar.Length; i++)
                {
                    if (boolPar[i] != null)
                    {
                        s += (s == "" ? "" : filterIO.SEPERATOR) + boolPar[i].Value.ToString();
                    }
                }
                for (int i = 0; i < colorPar.Length; i++)
                {
                    if (colorPar[i] != null)
                    {
                        s += (s == "" ? "" : filterIO.SEPERATOR) + filterIO.SaveColor1(colorPar[i].Value);
                    }
                }	
                for (int i = 0; i < listPar.Length; i++)
                {
                    if (listPar[i] != null)
                    {
                        s += (s == "" ? "" : filterIO.SEPERATOR) + listPar[i].Value.ToString();
                    }
                }
                // familyName is always written, even when empty, so size and style keep their
                // positions.
                s += (s == "" ? "" : filterIO.SEPERATOR) + familyName;
                s += filterIO.SEPERATOR + filterIO.SaveFloat1(emSize, 1);
                s += filterIO.SEPERATOR + ((int)fontStyle).ToString();

                // The dimensions precede the cells so that Open can check them against the tokens
                // left.
                if(colors != null) {
                    int w = colors.GetLength(0);
                    int h = colors.GetLength(1);
                    s += filterIO.SEPERATOR + filterIO.SaveInt2(w, h);
                    for(int i=0; i<w; i++){
                        for(int k=0; k<h; k++){
                            s += filterIO.SEPERATOR + filterIO.SaveColor1(this.colors[i, k]);
                        }
                    }
                }		
                if(points != null) {
                    int w = points.GetLength(0);
                    int h = points.GetLength(1);
                    s += filterIO.SEPERATOR + filterIO.SaveInt2(w, h);
                    for(int i=0; i<w; i++){
                        for(int k=0; k<h; k++){
                            s += filterIO.SEPERATOR + filterIO.SavePointF(points[i, k], 4);
                        }
                    }
                }	
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
			// On an exception the partly built string is returned.
			return s;
		}
	}
}
