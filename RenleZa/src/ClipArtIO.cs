/*
 * Keeps font glyph outlines as clip art in an XML file, where each Font element holds a name,
 * version, family, display color and a Characters list whose Character entries carry Char, Points
 * and Types strings. Reads resolve to the user copy under the application data folder when it
 * exists, otherwise to the copy in Resources. Remove, Move and ReplaceColor first call CopyFile,
 * so their edits land in the user copy, and Restore deletes that copy. Save renders glyphs into
 * GraphicsPath objects and encodes them with GetPoints and GetTypes, while Load decodes them with
 * GetGraphicsPath into ClipArtItem objects. Errors are caught, mostly per item, and shown through
 * MyMsgBox.ErrorBoxDev, so callers get false, null or partial results instead of exceptions.
 */
using RenleZa;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
namespace RenleZa
{
    /// <summary>
    /// Options for turning a symbol font into clip art: Save uses abcOnly and abcException to cut
    /// down which characters of the alphabet string are rendered.
    /// </summary>
    public class DingbatFont
    {
        public string familyName = "";
        public Color fontcolor = Color.Black;
        /// <summary>
        /// When true, Save stops at the character "1" in the alphabet string, so only the
        /// characters before it are kept.
        /// </summary>
        public bool abcOnly = false;
        /// <summary>
        /// Each character contained in this string is skipped by Save.
        /// </summary>
        public string abcException = "";

        public DingbatFont(string name, Color color) { familyName = name; fontcolor = color; }
        public DingbatFont(string name, Color color, bool abconly) { familyName = name; fontcolor = color; abcOnly = abconly; }
        public DingbatFont(string name, Color color, bool abconly, string abcexception) { familyName = name; fontcolor = color; abcOnly = abconly; abcException = abcexception; }
    }

    public class ClipArtIO
    {
        StaticVariables staticVariables;

        /// <summary>
        /// Path of the user copy in the application data folder; it may not exist yet.
        /// </summary>
        string modified
        {
            get { return Path.Combine(Utility.ApplicationDataPath(staticVariables.settings), "Clipart.xml"); }
        }

        /// <summary>
        /// Resolved again on every access, so once CopyFile or CreateFile has made the user copy,
        /// every later read and write goes to it instead of the Resources file.
        /// </summary>
        string path
        {
            get
            {
                if (File.Exists(modified)) return modified;
                return Path.Combine(staticVariables.startupPath, "Resources", "Clipart.xml");
            }
        }
        /// <summary>
        /// Centered both ways; Save uses it to lay each glyph out in its 1000 by 1000 box.
        /// </summary>
        StringFormat format;

        public ClipArtIO(StaticVariables staticVariables)
        {
            this.staticVariables = staticVariables;
            format = Fonts.GetStringFormat(StringAlignment.Center, StringAlignment.Center);
        }

        /// <summary>
        /// Deletes whichever file path resolves to: the user copy when it exists, otherwise the
        /// Resources file.
        /// </summary>
        public void DeleteFile()
        {
            try
            {
                if (File.Exists(path)) File.Delete(path);
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
        }

        /// <summary>
        /// Makes sure a writable file exists before a Save appends to it, and returns true unless
        /// an exception escapes the outer try.
        /// </summary>
        public bool CreateFile()
        {
            try
            {
                // The inner try keeps a failed copy from aborting; path then still resolves to the
                // Resources file.
                if (!File.Exists(modified)) { try { File.Copy(path, modified); } catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); } }
                // Only reached with no file at all: writes a document holding a declaration and an
                // empty Fonts root at the resolved path.
                if (!File.Exists(path))
                {
                    XmlDocument doc = new XmlDocument();
                    XmlNode docNode = doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
                    doc.AppendChild(docNode);
                    XmlElement root = XML.CreateElement(doc, "Fonts");
                    doc.AppendChild(root);
                    doc.Save(path);
                }
                return true;
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
            return false;
        }

        /// <summary>
        /// Called before each edit so that the following path lookup resolves to the user copy and
        /// the Resources file stays untouched.
        /// </summary>
        void CopyFile()
        {
            try
            {
                if (!File.Exists(modified)) File.Copy(path, modified);
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
        }

        /// <summary>
        /// Loads the file fresh on each call; returns null when no file exists or loading fails.
        /// </summary>
        public XmlNodeList GetFonts()
        {
            try
            {
                if (File.Exists(path))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(path);
                    return doc.DocumentElement.SelectNodes("Font");
                }
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
            return null;
        }

        /// <summary>
        /// Encodes points as x|y|x|y, scaling by 100 and truncating to int so two decimals survive;
        /// for example (12.5, 3.25) and (0, 1) give "1250|325|0|100".
        /// </summary>
        public static string GetPoints(PointF[] points)
        {
            string s = "";
            try
            {
                for (int i = 0; i < points.Length; i++)
                {
                    string x = ((int)(points[i].X * 100)).ToString();
                    string y = ((int)(points[i].Y * 100)).ToString();
                    s += x.ToString() + "|" + y.ToString() + (i == points.Length - 1 ? "" : "|");
                }
            } catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
            return s;
        }

        /// <summary>
        /// Types 0 to 3 are written as one digit with no separator, larger values as "|n" plus the
        /// number, followed by "|" unless last; for example {0, 1, 1, 129} gives "011|n129" and {0,
        /// 161, 1, 3} gives "0|n161|13".
        /// </summary>
        public static string GetTypes(byte[] types)
        {
            string s = "";
            try
            {
                for (int i = 0; i < types.Length; i++) s += types[i] <= 3 ? types[i].ToString() : "|n" + types[i].ToString() + (i == types.Length - 1 ? "" : "|");
            } catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
            return s;
        }

        /// <summary>
        /// Reverses GetPoints and GetTypes; returns null for empty input, and after showing the
        /// error, for input that fails to parse.
        /// </summary>
        public static GraphicsPath GetGraphicsPath(string p, string t)
        {
            if (p.Length == 0 || t.Length == 0) return null;
            GraphicsPath gp = null;
            try
            {
                char[] c = { '|' };

                string[] points = p.Split(c);
                // Tokens are taken in x,y pairs; integer division drops an odd trailing token.
                PointF[] pts = new PointF[points.Length / 2];
                for (int i = 0; i < pts.Length; i++)
                {
                    string x = points[2 * i];
                    string y = points[2 * i + 1];
                    // Divides by 100 to undo the scaling; parsing uses invariant culture so the
                    // stored digits read the same under any locale.
                    pts[i] = new PointF((float)(float.Parse(x, NumberFormatInfo.InvariantInfo) / 100.0), (float)(float.Parse(y, NumberFormatInfo.InvariantInfo) / 100.0));
                }
                // First pass only counts bytes so the array can be sized: a token starting with
                // 'n' is one byte, any other token is one byte per digit. "0|n161|13" splits into
                // "0", "n161", "13" and counts 1 + 1 + 2 = 4.
                int len = 0;
                string[] ts = t.Split(c);
                for (int i = 0; i < ts.Length; i++)
                {
                    string s = ts[i];
                    if (s[0] == 'n') len++;
                    else len += s.Length;
                }
                byte[] types = new byte[len];
                int index = 0;
                for (int i = 0; i < ts.Length; i++)
                {
                    string s = ts[i];
                    // Second pass fills the array in the same order, so "0|n161|13" becomes {0,
                    // 161, 1, 3}.
                    if (s[0] == 'n') types[index++] = byte.Parse(s.Substring(1));
                    else
                        for (int j = 0; j < s.Length; j++)
                            types[index++] = byte.Parse(s.Substring(j, 1));
                }
                // GraphicsPath pairs each point with one type, so the point count and the type
                // count have to match.
                gp = new GraphicsPath(pts, types);
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
            return gp;
        }

        /// <summary>
        /// Works in two modes: with a null list it appends a new Font element to the file and
        /// writes each glyph into it; with a list it only adds ClipArtItem objects to that list and
        /// leaves the file alone. Returns false for a null font.
        /// </summary>
        public bool Save(Font font, Color color, List<ClipArtItem> clipArtItems, DingbatFont dingbatFont)
        {
            if (font == null) return false;
            try
            {
                bool validate = true;
                XmlDocument doc = null;
                XmlElement root = null;
                // File mode only: CreateFile guarantees a document exists, then the new Font
                // element gets the settings name and version, the family name and the display
                // color ahead of its Characters list.
                if (clipArtItems == null)
                {
                    if (!CreateFile()) return false;
                    doc = new XmlDocument();
                    doc.Load(path);
                    XmlElement nodes = doc.DocumentElement;
                    XmlElement font_node = doc.CreateElement(string.Empty, "Font", string.Empty);
                    nodes.AppendChild(font_node);
                    XML.AppendChild(doc, font_node, "Name", staticVariables.settings.NAME);
                    XML.AppendChild(doc, font_node, "Version", staticVariables.settings.VERSION);
                    XML.AppendChild(doc, font_node, "FontFamily", font.FontFamily.Name);
                    XML.SetColor(true, doc, font_node, "DisplayColor", ref color, Color.Black);
                    root = doc.CreateElement(string.Empty, "Characters", string.Empty);
                    font_node.AppendChild(root);
                }
                // The string from Utility.GetABC sets which characters are rendered and in what
                // order; dingbatFont may shorten it.
                string abc = Utility.GetABC(true, true, true, true);
                for (int i = 0; i < abc.Length; i++)
                {
                    // Each character has its own try, so one glyph that fails is skipped without
                    // stopping the rest.
                    try
                    {
                        string character = abc.Substring(i, 1);
                        if (dingbatFont != null)
                        {
                            // break rather than continue: every character after the first "1" is
                            // dropped too.
                            if (dingbatFont.abcOnly) if (character == "1") break;
                            if (dingbatFont.abcException.Contains(character)) continue;
                        }
                        GraphicsPath gp = MyGraphics.GetGraphicsPath(character, font, new RectangleF(0, 0, 1000, 1000), format);
                        PointF[] ps = gp.PathPoints;
                        // Finds the smallest X and Y of the outline and shifts every point by
                        // them, so the glyph's bounding box starts at (0, 0) whatever its place in
                        // the 1000 by 1000 box; a glyph whose points start at (310, 120) then
                        // starts at (0, 0).
                        float minX = 1000F;
                        float minY = 1000F;
                        for (int j = 0; j < ps.Length; j++)
                        {
                            if (ps[j].X < minX) minX = ps[j].X;
                            if (ps[j].Y < minY) minY = ps[j].Y;
                        }
                        for (int j = 0; j < ps.Length; j++)
                        {
                            ps[j].X -= minX; ps[j].Y -= minY;
                        }
                        // The shifted points are stored, not gp itself; gp's own points are never
                        // moved.
                        if (clipArtItems == null)
                        {
                            string sp = GetPoints(ps);
                            string st = GetTypes(gp.PathTypes);

                            XmlElement char_node1 = doc.CreateElement(string.Empty, "Character", string.Empty);
                            root.AppendChild(char_node1);
                            XML.SetString(validate, doc, char_node1, "Char", ref character, "");
                            XML.SetString(validate, doc, char_node1, "Points", ref sp, "");
                            XML.SetString(validate, doc, char_node1, "Types", ref st, "");
                        }
                        else
                        {
                            // Builds a new path from the shifted points with the original types,
                            // so the item holds the origin-aligned outline.
                            clipArtItems.Add(new ClipArtItem(new GraphicsPath(ps, gp.PathTypes), font.FontFamily.Name, character, color));
                        }
                    }
                    catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
                }
                // Only file mode writes; in list mode nothing is saved.
                if (clipArtItems == null)
                {
                    doc.Save(path);
                    doc = null;
                }
                return true;
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
            return false;
        }

        /// <summary>
        /// Writes the items whose include flag is set as a new Font element; include is indexed in
        /// step with the list, so it needs at least as many entries. Returns false for a null or
        /// empty list.
        /// </summary>
        public bool Save(List<ClipArtItem> clipArtItems, bool[] include, Color color)
        {
            if (clipArtItems == null || clipArtItems.Count == 0) return false;
            try
            {
                bool validate = true;
                XmlDocument doc = null;
                XmlElement root = null;
                if (!CreateFile()) return false;
                doc = new XmlDocument();
                doc.Load(path);
                XmlElement nodes = doc.DocumentElement;
                XmlElement font_node1 = doc.CreateElement(string.Empty, "Font", string.Empty);
                nodes.AppendChild(font_node1);
                XML.AppendChild(doc, font_node1, "Name", staticVariables.settings.NAME, true);
                XML.AppendChild(doc, font_node1, "Version", staticVariables.settings.VERSION);
                // The family name comes from the first item even when that item is not included.
                XML.AppendChild(doc, font_node1, "FontFamily", clipArtItems[0].fontFamily);
                XML.SetColor(true, doc, font_node1, "DisplayColor", ref color, Color.Black);
                root = doc.CreateElement(string.Empty, "Characters", string.Empty);
                font_node1.AppendChild(root);

                for (int i = 0; i < clipArtItems.Count; i++)
                {
                    if (!include[i]) continue;
                    try
                    {
                        string character = clipArtItems[i].character;
                        GraphicsPath gp = clipArtItems[i].gp;
                        // Points are written as they are held, with no shift; items made by the
                        // list mode of Save are already origin-aligned.
                        string sp = GetPoints(gp.PathPoints);
                        string st = GetTypes(gp.PathTypes);

                        XmlElement char_node1 = doc.CreateElement(string.Empty, "Character", string.Empty);
                        root.AppendChild(char_node1);
                        XML.SetString(validate, doc, char_node1, "Char", ref character, "");
                        XML.SetString(validate, doc, char_node1, "Points", ref sp, "");
                        XML.SetString(validate, doc, char_node1, "Types", ref st, "");
                    }
                    catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
                }
                doc.Save(path);
                doc = null;
                return true;
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
            return false;
        }

        /// <summary>
        /// Loads the resolved file and hands it to the overload below; a load failure is shown and
        /// the list is left unchanged.
        /// </summary>
        public void Load(List<ClipArtItem> clipArtItems, string fontFamilyName, ProgressBar progressBar)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                Load(doc, clipArtItems, fontFamilyName, progressBar);
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
        }

        /// <summary>
        /// Appends one ClipArtItem per usable Character entry to clipArtItems. An empty
        /// fontFamilyName takes every font; otherwise only Font entries whose family matches
        /// exactly.
        /// </summary>
        public void Load(XmlDocument xmlDoc, List<ClipArtItem> clipArtItems, string fontFamilyName, ProgressBar progressBar)
        {
            try
            {
                XmlNodeList nodeList = xmlDoc.DocumentElement.SelectNodes("Font");
                // The bar counts Font elements, not characters, and is advanced after each one,
                // skipped fonts included, so it ends at the full count.
                if (progressBar != null)
                {
                    try
                    {
                        progressBar.Minimum = 0;
                        progressBar.Maximum = nodeList.Count;
                        progressBar.Value = 0;
                        progressBar.Step = 1;
                        progressBar.Refresh();
                    }
                    catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
                }
                string fontfamilyname = "";
                Color color = Color.Black;
                string character = "";
                string points = "";
                string types = "";
                for (int i = 0; i < nodeList.Count; i++)
                {
                    try
                    {
                        XmlNode fontNode = nodeList[i];
                        XML.SetString(false, xmlDoc, fontNode, "FontFamily", ref fontfamilyname, "");
                        // Entries without a FontFamily are never loaded, even when every font is
                        // wanted.
                        if (fontfamilyname.Length == 0) continue;
                        if (fontFamilyName.Length != 0 && fontFamilyName != fontfamilyname) continue;
                        // Every item of this font takes the font's DisplayColor, with black as the
                        // default.
                        XML.SetColor(false, xmlDoc, fontNode, "DisplayColor", ref color, Color.Black);
                        XmlNodeList listNode = fontNode.SelectNodes("Characters/Character");
                        for (int j = 0; j < listNode.Count; j++)
                        {
                            try
                            {
                                XmlNode characterNode = listNode[j];
                                XML.SetString(false, xmlDoc, characterNode, "Char", ref character, "");
                                XML.SetString(false, xmlDoc, characterNode, "Points", ref points, "");
                                XML.SetString(false, xmlDoc, characterNode, "Types", ref types, "");
                                // Incomplete entries are skipped, and paths that fail to parse
                                // come back null and are skipped as well.
                                if (character.Length == 0 || points.Length == 0 || types.Length == 0) continue;
                                GraphicsPath gp = GetGraphicsPath(points, types);
                                if (gp != null) clipArtItems.Add(new ClipArtItem(gp, fontfamilyname, character, color));
                            }
                            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
                        }
                    }
                    catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
                    if (progressBar != null)
                    {
                        try
                        {
                            progressBar.Value = i + 1;
                            progressBar.Refresh();
                        }
                        catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
                    }
                }
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
        }

        /// <summary>
        /// Removes only the first Font element whose family matches and saves; when none matches,
        /// the file is not written.
        /// </summary>
        public void Remove(string fontFamilyName)
        {
            try
            {
                CopyFile();
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                XmlElement root = doc.DocumentElement;
                XmlNodeList nodeList = root.SelectNodes("Font");
                for (int i = 0; i < nodeList.Count; i++)
                {
                    XmlNode fontNode = nodeList[i];
                    string fontfamilyname = "";
                    XML.SetString(false, doc, fontNode, "FontFamily", ref fontfamilyname, "");
                    if (fontFamilyName == fontfamilyname)
                    {
                        root.RemoveChild(fontNode);
                        doc.Save(path);
                        break;
                    }
                }
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
        }

        /// <summary>
        /// Swaps the matching Font element with its neighbour: with A, B, C, moving B up inserts it
        /// before A to give B, A, C. Returns false when the name is not found or the element is
        /// already first (up) or last (down).
        /// </summary>
        public bool Move(string fontFamilyName, bool up)
        {
            try
            {
                CopyFile();
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                XmlElement root = doc.DocumentElement;
                XmlNodeList nodeList = root.SelectNodes("Font");
                for (int i = 0; i < nodeList.Count; i++)
                {
                    XmlNode fontNode = nodeList[i];
                    string fontfamilyname = "";
                    XML.SetString(false, doc, fontNode, "FontFamily", ref fontfamilyname, "");
                    if (fontFamilyName == fontfamilyname)
                    {
                        if (up)
                        {
                            if (i > 0)
                            {
                                XmlNode refnode = nodeList[i - 1];
                                // InsertBefore and InsertAfter move a node that is already in the
                                // tree, so no separate removal is needed; the method returns right
                                // away, before the node list gets out of step with the moved
                                // nodes.
                                root.InsertBefore(fontNode, refnode);
                                doc.Save(path);
                                return true;
                            }
                        }
                        else
                        {
                            if (i < nodeList.Count - 1)
                            {
                                XmlNode refnode = nodeList[i + 1];
                                root.InsertAfter(fontNode, refnode);
                                doc.Save(path);
                                return true;
                            }
                        }
                        break;
                    }
                }
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
            return false;
        }

        /// <summary>
        /// Replaces the DisplayColor of the first matching Font element and saves; returns false
        /// when no family matches.
        /// </summary>
        public bool ReplaceColor(string fontFamilyName, Color color)
        {
            try
            {
                CopyFile();
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                XmlNodeList nodeList = doc.DocumentElement.SelectNodes("Font");
                for (int i = 0; i < nodeList.Count; i++)
                {
                    XmlNode fontNode = nodeList[i];
                    string fontfamilyname = "";
                    XML.SetString(false, doc, fontNode, "FontFamily", ref fontfamilyname, "");
                    if (fontFamilyName == fontfamilyname)
                    {
                        // The old element is removed first so the new color is written as a fresh
                        // DisplayColor child.
                        fontNode.RemoveChild(fontNode.SelectSingleNode("DisplayColor"));
                        XML.SetColor(true, doc, fontNode, "DisplayColor", ref color, Color.Black);
                        doc.Save(path);
                        return true;
                    }
                }
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
            return false;
        }

        /// <summary>
        /// Deleting the user copy makes path fall back to the Resources file, which undoes every
        /// saved edit; File.Delete does not throw when the file is absent, so this also returns
        /// true then.
        /// </summary>
        public bool Restore()
        {
            try
            {
                File.Delete(modified);
                return true;
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
            return false;
        }

        /// <summary>
        /// Writes a text file with, for each font that has a family name, a blank line, the family
        /// name, then one line per character in the form new PathData("points", "types"), with the
        /// stored strings. The Char values are not written.
        /// </summary>
        public void ExportAsAndroid(string textfile)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                StreamWriter sw = new StreamWriter(textfile);
                XmlNodeList nodeList = doc.DocumentElement.SelectNodes("Font");
                string fontfamilyname = "";
                string points = "";
                string types = "";
                for (int i = 0; i < nodeList.Count; i++)
                {
                    try
                    {
                        XmlNode fontNode = nodeList[i];
                        XML.SetString(false, doc, fontNode, "FontFamily", ref fontfamilyname, "");
                        if (fontfamilyname.Length == 0) continue;
                        sw.WriteLine();
                        sw.WriteLine(fontfamilyname);
                        XmlNodeList listNode = fontNode.SelectNodes("Characters/Character");
                        for (int j = 0; j < listNode.Count; j++)
                        {
                            try
                            {
                                XmlNode characterNode = listNode[j];
                                XML.SetString(false, doc, characterNode, "Points", ref points, "");
                                XML.SetString(false, doc, characterNode, "Types", ref types, "");
                                // Characters that lack points or types are left out of the text
                                // file.
                                if (points.Length == 0 || types.Length == 0) continue;
                                string s = "new PathData(\"" + points + "\", \"" + types + "\"),";
                                sw.WriteLine(s);
                            }
                            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
                        }
                    }
                    catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
                }
                sw.Close();
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
        }
    }

    /// <summary>
    /// One glyph as clip art: its outline, the family it came from, the character and the display
    /// color used for it.
    /// </summary>
    public class ClipArtItem
    {
        /// <summary>
        /// Origin-aligned when made by Save, or rebuilt from the stored encoding when made by Load.
        /// </summary>
        public GraphicsPath gp;
        public string fontFamily;
        public string character;
        public Color color;
        public ClipArtItem(GraphicsPath graphicsPath, string fontName, string c, Color displayColor)
        {
            gp = graphicsPath; fontFamily = fontName; character = c; color = displayColor;
        }
    }
}
