/*
 * Keeps string settings in a dictionary that is read once from a per-program text file and
 * rewritten whole after every change. Typed getters and setters sit on top of GetString and
 * SetString. Each file line is an escaped key, a tab, then an escaped value; escaping turns any
 * tab or line break inside them into a percent code, so the first tab on a line always ends the
 * key. Integers, booleans and colours are stored as text, and images as Base64 PNG. Static members
 * hold shared cursors, placeholder art and limits that need no instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace RenleZa
{
    /// <summary>
    /// The per-program key/value store, kept in a file under the user's application-data folder so
    /// values survive a restart; also the shared cursors, icons and sizes the dialogs read.
    /// </summary>
    public class Settings
    {
        public static Cursor CURSOR_COLORPICKER = Cursors.Cross;
        public static Cursor CURSOR_HAND = Cursors.Hand;
        public static Cursor CURSOR_HANDDOWN = Cursors.SizeAll;
        public static Cursor CURSOR_ZOOM = Cursors.Cross;
        public static Cursor CURSOR_PENCIL = Cursors.Cross;
        public static Cursor CURSOR_PAINTBUCKET = Cursors.Cross;
        // Art that is not in the project: blank placeholders.
        public static Icon ICON_PRINT_PREVIEW = SystemIcons.Application;
        public static Bitmap SliderHandle { get { return new Bitmap(11, 11); } } // a new one each time: its user disposes it
        public static Bitmap NoImageBitmap = new Bitmap(64, 64);
        public static Color BACKGROUND_COLOR = Color.White;
        public const int EFFECT_BROWSER_IMG_SIZE = 128;
        public const int ZOOM_MIN = 10;
        public const int ZOOM_MAX = 1600;

        public ProgramType programType;
        public string NAME { get { return programType.ToString(); } }
        public string VERSION { get { return "1.0"; } }
        public string NAME_VERSION { get { return NAME + " " + VERSION; } }
        /// <summary>Base address of the favourites server DownloadFavoritesForm uploads to and downloads from (key FavoritesServer).</summary>
        public string FavoritesServer { get { return GetString("FavoritesServer", "https://favorites.example"); } }

        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private readonly string fileName;

        public Settings(ProgramType programType)
        {
            this.programType = programType;
            // For ProgramType.PA the folder is "PA 1.0" under the application-data folder, so each
            // program type and version keeps its own file; only Save creates that folder.
            fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), NAME_VERSION, "settings.txt");
            if (File.Exists(fileName))
                foreach (string line in File.ReadAllLines(fileName))
                {
                    // Lines with no tab, or starting with one (an empty key), are skipped; a
                    // repeated key keeps its last value.
                    int tab = line.IndexOf('\t');
                    if (tab > 0)
                        values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                }
        }

        /// <summary>Brush mask i (0-based), an embedded resource; null when it is missing.</summary>
        public static Bitmap GetMaskFile(int index)
        {
            // Index 3 asks for the resource ending in mask3.png. The stream stays open because a
            // Bitmap made from a stream reads from it for the bitmap's lifetime.
            Stream stream = typeof(Settings).Assembly.GetManifestResourceStream("RenleZa.Resources.Masks.mask" + index + ".png");
            return stream == null ? null : new Bitmap(stream);
        }

        public string GetString(string key)
        {
            string value;
            // A missing key gives null, which the typed getters turn into their default because
            // TryParse fails on null.
            return values.TryGetValue(key, out value) ? value : null;
        }

        public string GetString(string key, string defaultValue) { return GetString(key) ?? defaultValue; }

        public void SetString(string key, string value)
        {
            // Null is stored as empty, so a later GetString returns "" and not null; every set
            // rewrites the whole file.
            values[key] = value ?? "";
            Save();
        }

        public int GetInt32(string key, int defaultValue)
        {
            int value;
            return int.TryParse(GetString(key), out value) ? value : defaultValue;
        }

        public void SetInt32(string key, int value) { SetString(key, value.ToString()); }

        public bool GetBoolean(string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(GetString(key), out value) ? value : defaultValue;
        }

        public void SetBoolean(string key, bool value) { SetString(key, value.ToString()); }

        public Color GetColor(string key, Color defaultValue)
        {
            int argb;
            // Colours round-trip as the signed ARGB integer, so opaque red is stored as -65536.
            return int.TryParse(GetString(key), out argb) ? Color.FromArgb(argb) : defaultValue;
        }

        public void SetColor(string key, Color value) { SetInt32(key, value.ToArgb()); }

        /// <summary>An image is kept as PNG bytes; null when the key is missing.</summary>
        public Image GetImage(string key, bool dispose)
        {
            string value = GetString(key);
            if (string.IsNullOrEmpty(value))
                return null;
            // The decoded bitmap is copied so the result no longer depends on the stream this
            // block disposes; text that is not Base64 throws a FormatException.
            using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(value)))
            using (Bitmap bm = new Bitmap(ms))
                return new Bitmap(bm);
        }

        /// <summary>Stores the image (or deletes the key when it is null); dispose releases it afterwards.</summary>
        public void SetImage(string key, Image image, bool dispose)
        {
            if (image == null)
            {
                Delete(key);
                return;
            }
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, ImageFormat.Png);
                SetString(key, Convert.ToBase64String(ms.ToArray()));
            }
            if (dispose)
                image.Dispose();
        }

        public void Delete(string key)
        {
            // The file is rewritten only when the key was present.
            if (values.Remove(key))
                Save();
        }

        private void Save()
        {
            // The folder may not exist yet, because the constructor only reads.
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in values)
                lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value));
            File.WriteAllLines(fileName, lines);
        }
    }
}
