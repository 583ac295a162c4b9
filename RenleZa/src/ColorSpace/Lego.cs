/*
 * Holds static tables of named brick colors built from LegoColor entries, and a lookup that
 * returns the Color of an entry in the shorter table by its position, clamping the position so the
 * read stays inside that table.
 */
using System;
using System.Drawing;

namespace ColorSpace {
	public class Lego {
		/// <summary>
		/// Short table of 13 entries, each of which also appears with the same arguments in
		/// all_colors. GetColor reads only this array and picks by position, so the order of these
		/// entries decides which one an index returns. Because the field is public, static and not
		/// readonly, other code can replace or edit it, and that changes what GetColor returns.
		/// </summary>
		public static LegoColor[] colors = new LegoColor[]{
			new LegoColor(	1,	"White",                    5,   3,   4,    0,  242, 243, 242, "CoolGrey 1 C"	),
			new LegoColor(	5,	"Brick yellow",            14,  21,  47,    0,  215, 197, 153, "467 C"		),
			new LegoColor(	21,	"Bright red",               0, 100, 100,    0,  196,  40,  27, "032 C"		),
			new LegoColor(	23,	"Bright blue",            100,  47,   0,    0,   13, 105, 171, "293 C"		),
			new LegoColor(	24,	"Bright yellow",            0,  19, 100,    0,  245, 205,  47, "116 C"		),
			new LegoColor(	26,	"Black",                   60,   0,   0,  100,   27,  42,  52, "Process Black C"),
			new LegoColor(	28,	"Dark green",             100,  15, 100,    0,   40, 127,  70, "348 C"		),
			new LegoColor(	102,"Medium blue",             68,  24,   5,    0,  110, 153, 201, "284 C"		),
			new LegoColor(	106,"Bright orange",            0,  60,  90,    0,  218, 133,  64, "151 C"		),
			new LegoColor(	119,"Br. yellowish green",     45,   3,  98,    0,  164, 189,  70, "390 C"		),
			new LegoColor(	192,"Reddish brown",           32,  80,  95,   50,  105,  64,  39, "499 C"		),
			new LegoColor(	194,"Medium stone grey",       39,  32,  31,    0,  163, 162, 164, "429 C"		),
			new LegoColor(	199,"Dark stone grey",         70,  63,  60,   10,   99,  95,  97, "431 C"		)
		};

		/// <summary>
		/// Larger table with the same argument layout as colors. Entries are not in ascending order
		/// of the first argument: 200 comes before 190, and the run starting at 40 follows 268.
		/// Code that needs an entry by that first argument must search for it rather than index by
		/// it.
		/// </summary>
		public static LegoColor[] all_colors = new LegoColor[]{
			new LegoColor(	1,	"White",                    5,   3,   4,    0,  242, 243, 242, "CoolGrey 1 C"	),
			new LegoColor(	2,	"Grey",                    40,  28,  34,    2,  161, 165, 162, "422 C"		),
			new LegoColor(	3,	"Light yellow",             0,  13,  50,    0,  249, 233, 153, "1215 C"		),
			new LegoColor(	5,	"Brick yellow",            14,  21,  47,    0,  215, 197, 153, "467 C"		),
			new LegoColor(	6,	"Light green",             28,   0,  35,    0,  194, 218, 184, "351 C"		),
			new LegoColor(	9,	"Light reddish violet",     0,  33,   8,    0,  232, 186, 199, "203 C"		),
			new LegoColor(	12,	"Light orange brown",      10,  58,  90,    0,  203, 132,  66, "1385 C"		),
			new LegoColor(	18,	"Nougat",                  11,  53,  68,    0,  204, 142, 104, "472 C"		),
			new LegoColor(	21,	"Bright red",               0, 100, 100,    0,  196,  40,  27, "032 C"		),
			new LegoColor(	22,	"Med. reddish violet",     10,  72,   0,    0,  196, 112, 160, "2375 C"		),
			new LegoColor(	23,	"Bright blue",            100,  47,   0,    0,   13, 105, 171, "293 C"		),
			new LegoColor(	24,	"Bright yellow",            0,  19, 100,    0,  245, 205,  47, "116 C"		),
			new LegoColor(	25,	"Earth orange",            62,  79,  93,   22,   98,  71,  50, "469 C"		),
			new LegoColor(	26,	"Black",                   60,   0,   0,  100,   27,  42,  52, "Process Black C"),
			new LegoColor(	27,	"Dark grey",               62,  50,  55,   15,  109, 110, 108, "418 C"		),
			new LegoColor(	28,	"Dark green",             100,  15, 100,    0,   40, 127,  70, "348 C"		),
			new LegoColor(	29,	"Medium green",            46,   0,  62,    0,  161, 196, 139, "353 C"		),
			new LegoColor(	36,	"Lig. Yellowich orange",    0,  21,  45,    0,  243, 207, 155, "148 C"		),
			new LegoColor(	37,	"Bright green",            88,   0, 100,    0,   75, 151,  74, "355 C"		),
			new LegoColor(	38,	"Dark orange",             30,  76,  95,    3,  160,  95,  52, "471 C"		),
			new LegoColor(	39,	"Light bluish violet",     25,  14,   5,    0,  193, 202, 222, "2706 C"		),
			new LegoColor(	45,	"Light blue",              33,   4,   9,    0,  180, 210, 227, "545 C"		),
			new LegoColor(	100,"Light red",                0,  27,  24,    0,  238, 196, 182, "169 C"		),
			new LegoColor(	101,"Medium red",               0,  60,  50,    0,  218, 134, 121, "170 C"		),
			new LegoColor(	102,"Medium blue",             68,  24,   5,    0,  110, 153, 201, "284 C"		),
			new LegoColor(	103,"Light grey",              22,  20,  27,    0,  199, 193, 183, "421 C"		),
			new LegoColor(	104,"Bright violet",           63,  95,   0,    0,  107,  50, 123, "2592 C"		),
			new LegoColor(	105,"Br. yellowish orange",     0,  47,  93,    0,  226, 155,  63, "137 C"		),
			new LegoColor(	106,"Bright orange",            0,  60,  90,    0,  218, 133,  64, "151 C"		),
			new LegoColor(	107,"Bright bluish green",    100,   3,  47,    0,    0, 143, 155, "327 C"		),
			new LegoColor(	108,"Earth yellow",            61,  63,  85,   20,  104,  92,  67, "1405 C"		),
			new LegoColor(	110,"Bright bluish violet",    88,  70,   0,    0,   67,  84, 147, "2736 C"		),
			new LegoColor(	112,"Medium bluish violet",    70,  52,   0,    0,  104, 116, 172, "2726 C"		),
			new LegoColor(	115,"Med. yellowish green",    28,   0, 100,    0,  199, 210,  60, "381 C"		),
			new LegoColor(	116,"Med. bluish green",       80,   0,  36,    0,   85, 165, 175, "326 C"		),
			new LegoColor(	118,"Light bluish green",      32,   0,  18,    0,  183, 215, 213, "324 C"		),
			new LegoColor(	119,"Br. yellowish green",     45,   3,  98,    0,  164, 189,  70, "390 C"		),
			new LegoColor(	120,"Lig. yellowish green",    18,   0,  46,    0,  217, 228, 167, "365 C"		),
			new LegoColor(	121,"Med. yellowish orange",    0,  38,  82,    0,  231, 172,  88, "1365 C"		),
			new LegoColor(	123,"Br. reddish orange",       0,  72,  80,    0,  211, 111,  76, "165 C"		),
			new LegoColor(	124,"Bright reddish violet",   33,  95,   8,    5,  146,  57, 120, "241 C"		),
			new LegoColor(	125,"Light orange",             0,  33,  47,    0,  234, 184, 145, "1555 C"		),
			new LegoColor(	127,"Gold",                    10,  27,  60,    0,  220, 188, 129, "156 C"		),
			new LegoColor(	128,"Dark nougat",             25,  60,  75,    3,  174, 122,  89, "471 C"		),
			new LegoColor(	131,"Silver",                  44,  29,  30,    0,  156, 163, 168, "429 C"		),
			new LegoColor(	135,"Sand blue",               63,  38,  27,    4,  116, 134, 156, "5415 C"		),
			new LegoColor(	136,"Sand violet",             49,  51,  29,    5,  135, 124, 144, "666 C"		),
			new LegoColor(	137,"Medium orange",            0,  50,  72,    0,  224, 152, 100, "1575 C"		),
			new LegoColor(	138,"Sand yellow",             43,  43,  60,    5,  149, 138, 115, "451 C"		),
			new LegoColor(	140,"Earth blue",             100,  70,  36,   40,   32,  58,  86, "2955 C"		),
			new LegoColor(	141,"Earth green",            100,  58, 100,   33,   39,  70,  44, "350 C"		),
			new LegoColor(	145,"Sand blue metallic",      60,  38,  23,    4,  121, 136, 161, "652C"		),
			new LegoColor(	146,"Sand violet metallic",    42,  42,  20,    5,  149, 142, 163, "5285 C"		),
			new LegoColor(	147,"Sand yellow metallic",    45,  45,  70,    3,  147, 135, 103, "873 C"		),
			new LegoColor(	148,"Dark grey metallic",      77,  67,  67,   10,   87,  88,  87, "446 C"		),
			new LegoColor(	149,"Black metallic",         100,  90,  55,   55,   22,  29,  50, "2767 C"		),
			new LegoColor(	150,"Light grey metallic",     36,  27,  30,    0,  171, 173, 172, "422 C"		),
			new LegoColor(	151,"Sand green",              60,  25,  53,   10,  120, 144, 129, "624 C"		),
			new LegoColor(	153,"Sand red",                37,  54,  48,   10,  149, 121, 118, "4995 C"		),
			new LegoColor(	154,"Dark red",                45, 100,  90,   11,  123,  46,  47, "194 C"		),
			new LegoColor(	168,"Gun metallic",            56,  54,  62,   15,  117, 108,  98, "WarmGrey 11 C"	),
			new LegoColor(	180,"Curry",                   10,  36,  90,    0,  215, 169,  75, "131 C"		),
			new LegoColor(	200,"Lemon metalic",           56,  35,  80,    5,  130, 138,  93, "5767 C"		),
			new LegoColor(	190,"Fire Yellow",              0,  14, 100,    0,  249, 214,  46, "012 C"		),
			new LegoColor(	191,"Flame yellowish orange",   0,  37, 100,    0,  232, 171,  45, "137 C"		),
			new LegoColor(	192,"Reddish brown",           32,  80,  95,   50,  105,  64,  39, "499 C"		),
			new LegoColor(	193,"Flame reddish orange",     0,  79, 100,    0,  207,  96,  36, "173 C"		),
			new LegoColor(	194,"Medium stone grey",       39,  32,  31,    0,  163, 162, 164, "429 C"		),
			new LegoColor(	195,"Royal blue",              86,  56,   0,    0,   70, 103, 164, "2728 C"		),
			new LegoColor(	196,"Dark Royal blue",        100,  75,   0,    0,   35,  71, 139, "286 C"		),
			new LegoColor(	198,"Bright reddish lilac",    40,  90,   0,    0,  142,  66, 133, "254 C"		),
			new LegoColor(	199,"Dark stone grey",         70,  63,  60,   10,   99,  95,  97, "431 C"		),
			new LegoColor(	208,"Light stone grey",        10,   7,  12,    0,  229, 228, 222, "428 C"		),
			new LegoColor(	209,"Dark Curry",              12,  35,  90,   23,  176, 142,  68, "118 C"		),
			new LegoColor(	210,"Faded green",             67,  17,  65,    8,  112, 149, 120, "364 C"		),
			new LegoColor(	211,"Turquoise",               64,   0,  34,    0,  121, 181, 181, "3255 C"		),
			new LegoColor(	212,"Light Royal blue",        43,   8,   0,    0,  159, 195, 233, "292 C"		),
			new LegoColor(	213,"Medium Royal blue",       68,  43,   0,    0,  108, 129, 183, "2727 C"		),
			new LegoColor(	216,"Rust",                    18,  82,  97,   30,  143,  76,  42, "174 C"		),
			new LegoColor(	217,"Brown",                   39,  65,  80,   30,  124,  92,  69, "161 C"		),
			new LegoColor(	218,"Reddish lilac",           40,  66,   4,    0,  150, 112, 159, "2573 C"		),
			new LegoColor(	219,"Lilac",                   67,  67,   0,    0,  107,  98, 155, "2725 C"		),
			new LegoColor(	220,"Light lilac",             36,  30,   0,    0,  167, 169, 206, "2716 C"		),
			new LegoColor(	221,"Bright purple",            2,  79,   0,    0,  205,  98, 152, "232 C"		),
			new LegoColor(	222,"Light purple",             0,  40,   0,    0,  228, 173, 200, "236 C"		),
			new LegoColor(	223,"Light pink",               0,  55,  30,    0,  220, 144, 149, "183 C"		),
			new LegoColor(	224,"Light brick yellow",       3,  17,  44,    0,  240, 213, 160, "7501 C"		),
			new LegoColor(	225,"Warm yellowish orange",    0,  32,  59,    0,  235, 184, 127, "713 C"		),
			new LegoColor(	226,"Cool yellow",              0,   7,  59,    0,  253, 234, 140, "120 C"		),
			new LegoColor(	232,"Dove blue",               60,   0,  10,    0,  125, 187, 221, "311 C"		),
			new LegoColor(	268,"Medium lilac",            95,  95,   0,    0,   52,  43, 117, "2685 C"		),
			new LegoColor(	40,	"Transparent",              0,   0,   0,    8,  236, 236, 236, "CoolGrey 1 C"	),
			new LegoColor(	41,	"Tr. Red",                  0,  85,  75,    0,  205,  84,  75, "185 C"		),
			new LegoColor(	42,	"Tr. Lg blue",             27,   0,   5,    0,  193, 223, 240, "304 C"		),
			new LegoColor(	43,	"Tr. Blue",                60,   5,   0,    0,  123, 182, 232, "298 C"		),
			new LegoColor(	44,	"Tr. Yellow",               5,   0,  60,    0,  247, 241, 141, "393 C"		),
			new LegoColor(	47,	"Tr. Flu. Reddish orange",  0,  60,  60,    0,  217, 133, 108, "165 C"		),
			new LegoColor(	48,	"Tr. Green",               60,   0,  60,    0,  132, 182, 141, "360 C"		),
			new LegoColor(	49,	"Tr. Flu. Green",           5,   0,  65,    0,  248, 241, 132, "387 C"		),
			new LegoColor(	50,	"Phosph. White",            7,   7,  12,    0,  236, 232, 222, "427 C"		),
			new LegoColor(	111,"Tr. Brown",               25,  25,  28,    0,  191, 183, 177, "WarmGrey 3 C"	),
			new LegoColor(	113,"Tr. Medi. reddish violet", 0,  40,   0,    0,  228, 173, 200, "230 C"		),
			new LegoColor(	126,"Tr. Bright bluish violet",37,  32,   0,    0,  165, 165, 203, "271 C"		),
			new LegoColor(	133,"Neon orange",              0,  70,  90,    0,  213, 115,  61, "165 C"		),
			new LegoColor(	134,"Neon green",              20,   0,  90,    0,  216, 221,  86, "374 C"		),
			new LegoColor(	143,"Tr. Flu. Blue",           20,   3,   0,    0,  207, 226, 247, "657 C"		),
			new LegoColor(	157,"Tr. Flu. Yellow",          0,   0,  70,    0,  255, 246, 123, "395 C"		),
			new LegoColor(	158,"Tr. Flu. Red",             0,  45,   0,    0,  225, 164, 194, "211 C"		),
			new LegoColor(	176,"Red flip/flop",           40,  70,  70,    0,  151, 105,  91, "483 C"		),
			new LegoColor(	178,"Yellow flip/flop",        25,  55,  80,    5,  180, 132,  85, "160 C"		),
			new LegoColor(	179,"Silver flip/flop",        50,  42,  43,    5,  137, 135, 136, "410 C"		)
		};
		/// <summary>
		/// The index is a position in colors, not the first LegoColor argument. GetColor(2) returns
		/// the color of the entry built with 21, and GetColor(21) is clamped to the last entry, the
		/// one built with 199.
		/// </summary>
		public static Color GetColor(int index) {
			// Clamping keeps the read inside the array: with 13 entries, -4 reads entry 0 and 40
			// reads entry 12. This relies on colors having at least one entry.
			return colors[Math.Max(0, Math.Min(colors.Length - 1, index))].color;
		}
	}
}
