/*
 * Presets for a maze filter whose drawing is done by the inherited ApplyMaze. List1 picks a tile
 * pattern and List2 a second option, and together they form the preset index; RandomValues and
 * SetParam fill in the remaining size, flag and colour settings.
 */
using RenleZa;
using System.Drawing;

namespace PopArtLibrary
{
    public class ArcadeStyle : MazeBase
    {
        public override IFilter Clone() { return base.Clone(new ArcadeStyle()); }

        public override void RandomValues()
        {
            base.RandomValues();

            // Int1 and Int2 each fall in 5..20, and about half the time Int2 copies Int1 so the
            // two values match.
            info.Int1 = 5 + rand.Next(16);
            if (Utility.Rand(rand, 100) < 50)
                info.Int2 = info.Int1;
            else
                info.Int2 = 5 + rand.Next(16);

            info.Bool1 = true;
            if (Utility.Rand(rand, 100) < 50)
                info.Color1 = Color.Black;
        }

        public ArcadeStyle()
        {
            Init();
        }

        public override int GetParamCount() { return 11 * TILE_COUNT; }
        public override int GetParamMainIndex() { return 0; }

        public override void SetParam(int index)
        {
            RandomValues();

            info.Int1 = 10;
            info.Int2 = 10;
            info.Bool1 = true;
            info.Bool2 = true;
            info.List1 = index % TILE_COUNT;
            // Presets run tile-first: the index modulo TILE_COUNT picks the tile and the quotient
            // picks List2, which matches the 11 * TILE_COUNT count.
            info.List2 = index / TILE_COUNT;
        }

        public override string GetParamName(int language, int index)
        {
            // List1 and List2 are saved and restored, so naming a preset leaves the live settings
            // untouched.
            int list1 = info.List1, list2 = info.List2;
            info.List1 = index % TILE_COUNT;
            info.List2 = index / TILE_COUNT;
            string name = info.TextList12(language);
            info.List1 = list1;
            info.List2 = list2;
            return name;
        }

        public override Bitmap Apply(Bitmap srcImg) { return Apply(srcImg, LanguageType.Unknown); }

        public override Bitmap Apply(Bitmap srcImg, LanguageType language)
        {
            // The tile choice reaches the drawing through the stone field rather than as an
            // argument.
            stone = info.List1;
            return ApplyMaze(srcImg, language, info.Int1, info.Int2, 1,
                info.Bool1, info.Bool2, false,
                info.Color1, info.Color2, Color.Black, Color.Black, info.Color3, 4, info.List2);
        }
    }
}
