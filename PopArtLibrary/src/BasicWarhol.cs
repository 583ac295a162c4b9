using System;
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Warhol print: the image postered in ColorCount tones (3 for FILTER_CHE, 4 for FILTER_MARILYN), each
    /// tone replaced by a colour of a colour set. With multiply the image repeats width x height times, the
    /// tiles taking the checked colour sets in turn from set Index.
    /// </summary>
    public class BasicWarhol : Filter
    {
        public const int FILTER_CHE = 0, FILTER_MARILYN = 1;
        /// <summary>Number of colour sets.</summary>
        public const int COLOR_COUNT = 9;
        // Colour sets, dark to light; Che leaves out the third colour.
        private static readonly int[,] defaults = {
            { 0x000000, 0xDC1E28, 0xFADC28, 0xFFFFFF }, { 0x1E1E5A, 0xFA64A0, 0xFAE650, 0xB4E6FA }, { 0x000000, 0x28A05A, 0xFA9628, 0xFAF0C8 },
            { 0x50145A, 0xF03C3C, 0x78D2DC, 0xFAFA96 }, { 0x000000, 0x1E5AC8, 0xF078BE, 0xFAFAFA }, { 0x3C1E14, 0xE6501E, 0x96C83C, 0xFADCE6 },
            { 0x143C3C, 0xC82878, 0xFAC83C, 0xC8F0FA }, { 0x000000, 0x823CB4, 0x64C878, 0xFAF078 }, { 0x282828, 0xFA5A46, 0x5AB4F0, 0xFAFAD2 } };

        public int width = 2, height = 2;
        public bool multiply = true, combine;
        private int kind;
        private Color[,] colors;
        private bool[] isChecked = new bool[COLOR_COUNT];

        public override void Init()
        {
            effectType = kind == FILTER_CHE ? EffectType.Che : EffectType.Marilyn;
            info.Initialize(effectType, false, true, true);
            InitColors();
        }

        public override IFilter Clone()
        {
            BasicWarhol f = (BasicWarhol)base.Clone(new BasicWarhol(kind));
            f.width = width; f.height = height; f.multiply = multiply; f.combine = combine; f.Index = Index;
            f.colors = (Color[,])colors.Clone();
            f.isChecked = (bool[])isChecked.Clone();
            return f;
        }

        public BasicWarhol(int kind)
        {
            this.kind = kind;
            Init();
        }

        public int ColorCount { get { return kind == FILTER_CHE ? 3 : 4; } }

        /// <summary>The colour set being edited (0..COLOR_COUNT-1).</summary>
        public int Index { get; set; }

        /// <summary>Takes colour set i into the tiles or leaves it out.</summary>
        public void Checked(int i, bool value) { isChecked[i] = value; }

        /// <summary>Colour k (1..ColorCount, dark to light) of set Index.</summary>
        public Color GetColor(int k) { return colors[Index, k - 1]; }

        public void SetColor(int k, Color color) { colors[Index, k - 1] = color; }

        public void InitColors()
        {
            colors = new Color[COLOR_COUNT, ColorCount];
            for (int i = 0; i < COLOR_COUNT; i++)
            {
                isChecked[i] = true;
                for (int k = 0; k < ColorCount; k++)
                    colors[i, k] = Color.FromArgb(255, Color.FromArgb(defaults[i, ColorCount == 3 && k == 2 ? 3 : k]));
            }
        }

        /// <summary>Every set gets a dark, ColorCount - 2 random and a light colour.</summary>
        public override void RandomColors()
        {
            for (int i = 0; i < COLOR_COUNT; i++)
                for (int k = 0; k < ColorCount; k++)
                    colors[i, k] = k == 0 ? ColorSpace.PMS.GetDarkColor(rand) : k == ColorCount - 1 ? ColorSpace.PMS.GetLightColor(rand) : ColorSpace.PMS.RandomColor(rand, true);
        }

        /// <summary>The image shown in each tile (row by row): the images in turn.</summary>
        public int[] GetImageOrder(Bitmap[] images)
        {
            int[] order = new int[width * height];
            for (int i = 0; i < order.Length; i++) order[i] = images == null || images.Length == 0 ? 0 : i % images.Length;
            return order;
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height, cols = multiply ? Math.Max(1, width) : 1, rows = multiply ? Math.Max(1, height) : 1;
            Bitmap tones = new Poster(kind, 8, 0).Apply(srcImg);
            Bitmap dstImg = MyImage.NewImage(srcImg, Color.White);
            int[] sets = new int[COLOR_COUNT];
            for (int i = 0; i < COLOR_COUNT; i++) sets[i] = (Index + i) % COLOR_COUNT;
            sets = Array.FindAll(sets, i => isChecked[i]);
            if (sets.Length == 0) sets = new[] { Index };
            using (Graphics g = Graphics.FromImage(dstImg))
                for (int t = 0; t < cols * rows; t++)
                    using (ImageAttributes attr = new ImageAttributes())
                    {
                        Color[] from = Poster.Tones(kind);
                        ColorMap[] map = new ColorMap[from.Length];
                        for (int k = 0; k < from.Length; k++)
                            map[k] = new ColorMap { OldColor = from[k], NewColor = colors[sets[t % sets.Length], k] };
                        attr.SetRemapTable(map);
                        Rectangle r = Rectangle.FromLTRB(t % cols * w / cols, t / cols * h / rows, (t % cols + 1) * w / cols, (t / cols + 1) * h / rows);
                        g.DrawImage(tones, r, 0, 0, w, h, GraphicsUnit.Pixel, attr);
                    }
            tones.Dispose();
            return dstImg;
        }
    }
}
