/*
 * Holds the library's fixed settings and resource names in one static class. Two naming styles
 * appear: backslash paths such as the crack and wall folders, and dotted names such as
 * ANDYWARHOL_FOLDER and IMAGES_FOLDER, which follow the .NET embedded-resource pattern of
 * namespace plus folder path. Each Bitmap property joins a dotted prefix with a file name and
 * hands it to FromResource. Each count field sits beside the file array it matches.
 */
using System.Drawing;
using System.Reflection;

namespace PopArtLibrary
{
    public class MySettings
    {
        public const int MAX_NODES = 5000;


        /// <summary>
        /// Passes the assembly that contains this class, so the dotted names below resolve against
        /// resources embedded in it.
        /// </summary>
        private static Bitmap FromResource(string name)
        {
            return RenleZa.MyImage.FromResource(Assembly.GetExecutingAssembly(), name);
        }
        public const string WARHOL_SIGNATURE_FILE = @"\Resources\Images\warhol-signature.png";
        public const string CAR_FILE = @"PopArtLibrary.Resources.AndyWarhol.car";
        public const string ANDYWARHOL_FOLDER = @"PopArtLibrary.Resources.AndyWarhol.";
        public const string CLOTHES_PEG_FILE = @"\Resources\Images\clothes-peg.png";
        public const string PUSHPIN1_FILE = @"\Resources\Images\pushpin1.png";
        public const string PUSHPIN2_FILE = @"\Resources\Images\pushpin2.png";
        public const string STICKER1_FILE = @"\Resources\Images\sticker1.png";
        public const string STICKER2_FILE = @"\Resources\Images\sticker2.png";
        public const string STAMP_FILE = @"\Resources\Images\stamp.png";
        public const string TRIANGULAR_STAMP_FILE = @"\Resources\Images\triangular-stamp.png";
        public const string ENVELOPE_FILE = @"\Resources\Images\envelope.png";
        public const string DOLLAR_BILL_FILE = @"\Resources\Images\100-Dollar-Bill.jpg";
        public const string DOLLAR_BILL_MASK = @"\Resources\Images\100-Dollar-Bill-mask.png";
        public const string FRAME_FILE = @"PopArtLibrary.Resources.Frames.WRM";
        public const string TEXTURES_PATH = "PopArtLibrary.Resources.Textures.";
        /// <summary>
        /// The trailing space is part of the prefix, so any text appended to it follows after a
        /// space.
        /// </summary>
        public const string PATTERN_FILE = "PopArtLibrary.Resources.Patterns.Graphic ";

        /// <summary>
        /// Each getter calls FromResource again on every read and nothing is cached, so reading a
        /// property twice makes two separate calls.
        /// </summary>
        public static Bitmap Che      { get { return FromResource(ANDYWARHOL_FOLDER + "che.bmp"); } }
        public static Bitmap Marilyn  { get { return FromResource(ANDYWARHOL_FOLDER + "marilyn.bmp"); } }
        public static Bitmap Coupe    { get { return FromResource(ANDYWARHOL_FOLDER + "sl-coupe.png"); } }
        public static Bitmap Selfportret { get { return FromResource(ANDYWARHOL_FOLDER + "andy.bmp"); } }
        public static Bitmap Coca { get { return FromResource(ANDYWARHOL_FOLDER + "coca.bmp"); } }
        public static Bitmap Selfportrait { get { return FromResource(ANDYWARHOL_FOLDER + "andy2.bmp"); } }
        public static Bitmap Mao { get { return FromResource(ANDYWARHOL_FOLDER + "mao.bmp"); } }
        public static Bitmap Dollarsign { get { return FromResource(ANDYWARHOL_FOLDER + "dollarsign.bmp"); } }

        /// <summary>
        /// IMAGES_FOLDER is declared at the end of the class, but as a const it can be used here
        /// regardless of its position.
        /// </summary>
        public static Bitmap Filmstrip { get { return FromResource(IMAGES_FOLDER + "filmstrip.png"); } }
        public static Bitmap Stampsheet { get { return FromResource(IMAGES_FOLDER + "stampsheet.png"); } }
        public static Bitmap StampLandscape { get { return FromResource(IMAGES_FOLDER + "stamp_landscape.png"); } }

        public static Bitmap AceRuminations { get { return FromResource(IMAGES_FOLDER + "Ace.bmp"); } }
        public static Bitmap JohnRuminations { get { return FromResource(IMAGES_FOLDER + "John.bmp"); } }
        public static Bitmap JapRuminations { get { return FromResource(IMAGES_FOLDER + "Jap.bmp"); } }

        /// <summary>
        /// Equal to the six entries of CRACK_FILES; these are plain static fields, not const, so
        /// they can be reassigned at run time.
        /// </summary>
        public static int CRACK_COUNT = 6;
        public static string CRACK_PATH = @"\Resources\Cracks\";
        public static string[] CRACK_FILES = new string[] {"crack1.jpg", "crack2.jpg", "crack3.jpg", "crack4.jpg", "crack5.jpg", "crack6.jpg"};

        /// <summary>
        /// Matches the fifteen names in WALL_FILES, wall-1 to wall-15.
        /// </summary>
        public static int WALL_COUNT = 15;
        public static string WALL_PATH = @"\Resources\Walls\";
        /// <summary>
        /// Dotted resource prefix for the walls, beside the backslash WALL_PATH that names the same
        /// folder.
        /// </summary>
        public static string WALL_PATH_SMALL = @"PopArtLibrary.Resources.Walls.";
        public static string[] WALL_FILES = new string[] {"wall-1.jpg", "wall-2.jpg", "wall-3.jpg", "wall-4.jpg", "wall-5.jpg", "wall-6.jpg",
                                                      "wall-7.jpg", "wall-8.jpg", "wall-9.jpg", "wall-10.jpg", "wall-11.jpg", "wall-12.jpg",
                                                      "wall-13.jpg", "wall-14.jpg", "wall-15.jpg"};
        public const int ANIMATION_DEFAULT_DURATION = 200;
        public const string IMAGES_FOLDER = "PopArtLibrary.Resources.Images.";
    }
}
