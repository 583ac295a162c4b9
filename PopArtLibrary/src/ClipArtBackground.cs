/*
 * Scatters randomly placed, randomly sized clip-art shapes over an image without letting them
 * crowd each other. Clip art comes from ClipArtLight when online, or through SetClipArtItems,
 * which groups it by font and offers "All" plus one list entry per group; Apply then draws only
 * from the selected entry. Placement uses rejection sampling: the bounds of each candidate are
 * tested against enlarged boxes around the shapes already drawn.
 */
using RenleZa;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PopArtLibrary
{
    public class ClipArtBackground : Filter
    {
        /// <summary>
        /// The flat list backs the "All" entry; the grouped list backs the other entries, offset by
        /// one.
        /// </summary>
        List<ClipArtItem> clipArtItems;
        List<List<ClipArtItem>> clipArtItemsGrouped;

        public override void Init()
        {
            effectType = EffectType.ClipArtBackground;
            info.Initialize(effectType, false, true, true,
                new IntParameter[] { new IntParameter(LanguageItem.Count, 100, 1, 200, LanguageItem.COUNT_TOOLTIP) },
                new BoolParameter[] { null, new BoolParameter(LanguageItem.MooreCorrection, false, LanguageItem.MOORE_CORRECTION_TOOLTIP) },
                new ColorParameter[] {
                    new ColorParameter(LanguageItem.Color1, ColorSpace.PMS.GetDarkColor(rand), LanguageItem.COLOR1_TOOLTIP),
                    new ColorParameter(LanguageItem.Color2, ColorSpace.PMS.GetLightColor(rand), LanguageItem.COLOR2_TOOLTIP)
                });

            if (isOnline)
            {
                clipArtItemsGrouped = ClipArtLight.GetGroupedItems();

                clipArtItems = new List<ClipArtItem>();
                List<string> items = new List<string>();
                items.Add("All");

                foreach (List<ClipArtItem> list in clipArtItemsGrouped)
                {
                    clipArtItems.AddRange(list);
                    items.Add(list[0].fontFamily);
                }

                info.listPar[0] = new ListParameter(LanguageItem.Count, 4, LanguageItem.TYPE, "", items.ToArray());
            }
        }

        /// <summary>
        /// One brush is reused across Apply calls, and only its colour changes.
        /// </summary>
        SolidBrush brush = new SolidBrush(Color.Black);

        public ClipArtBackground()
        {
            Init();
        }

        public override void RandomValues()
        {
            RandomColors();
        }

        public override void RandomColors()
        {
            // rand.Next(100) > 50 holds for 49 of the 100 values, so dark shapes on a light
            // background come up slightly less often than the reverse.
            if (rand.Next(100) > 50)
            {
                info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
                info.Color2 = ColorSpace.PMS.GetLightColor(rand);
            }
            else
            {
                info.Color1 = ColorSpace.PMS.GetLightColor(rand);
                info.Color2 = ColorSpace.PMS.GetDarkColor(rand);
            }
        }

        public override IFilter Clone()
        {
            ClipArtBackground filter = (ClipArtBackground)base.Clone(new ClipArtBackground());
            // Clones share the same clip-art lists by reference instead of rebuilding them.
            filter.clipArtItems = clipArtItems;
            filter.clipArtItemsGrouped = clipArtItemsGrouped;
            return filter;
        }

        public override int GetParamCount() { return 3 * 2 * 4; }
        public override int GetParamMainIndex() { return 0; }

        public override void SetParam(int index)
        {
            // The preset index is ignored: every preset restores a count of 100, clears the
            // keep-background flag and draws new colours.
            info.Int1 = 100;
            info.Bool2 = false;
            RandomColors();
        }

        public override void SetClipArtItems(List<ClipArtItem> clipArtItems, int language)
        {
            this.clipArtItems = clipArtItems;

            if (clipArtItems != null && clipArtItems.Count > 0)
            {
                clipArtItemsGrouped = new List<List<ClipArtItem>>();
                List<ClipArtItem> list = new List<ClipArtItem>();
                List<string> items = new List<string>();
                string lastFont = string.Empty;
                items.Add(LP.Text(language, LanguageItem.All));
                // Each new font opens a group, and every item goes into its font's group.
                for (int i = 0; i < clipArtItems.Count; i++)
                {
                    // Grouping compares each item only with the previous item's font,
                    // case-insensitively, so it depends on the input being sorted by font. For
                    // example, fonts A, a, B, A give the groups [A, a], [B], [A].
                    if (!clipArtItems[i].fontFamily.Equals(lastFont, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        list = new List<ClipArtItem>();
                        clipArtItemsGrouped.Add(list);
                        lastFont = clipArtItems[i].fontFamily;
                        items.Add(lastFont);
                    }
                    list.Add(clipArtItems[i]);
                }

                // The list is rebuilt with "All" selected; entry k > 0 maps to
                // clipArtItemsGrouped[k - 1].
                info.listPar[0] = new ListParameter(LanguageItem.Count, 0, LanguageItem.TYPE, "", items.ToArray());
            }
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap dstImg = MyImage.Clone(srcImg);
            if (clipArtItemsGrouped == null)
                return dstImg;

            int width = srcImg.Width;
            int height = srcImg.Height;

            List<ClipArtItem> gpList = null;
            int index = info.List1;
            if (index == 0)
                gpList = clipArtItems;
            else
                gpList = clipArtItemsGrouped[index - 1];

            brush.Color = info.Color1;

            int count = info.Int1;
            RectangleF[] windows = new RectangleF[count];
            int ptr = 0;

            // Shape sizes run from minsize to minsize + transize - 1. For an 800 x 600 image that
            // is 15 to 164 pixels.
            int minsize = Math.Max(8, Math.Min(width, height) / 40);
            int transize = Math.Max(1, Math.Min(width, height) / 4);

            using (Graphics g = Graphics.FromImage(dstImg))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // With Bool2 set, the source pixels stay under the shapes; otherwise the canvas is
                // cleared to Color2.
                if (!info.Bool2)
                    g.Clear(info.Color2);

                // There are at most 50 attempts per requested shape, so a crowded image can finish
                // with fewer than count shapes.
                for (int i = 0; i < 50 * count; i++)
                {
                    if (ptr == count)
                        break;

                    float left = rand.Next(width);
                    float top = rand.Next(height);
                    float size = minsize + rand.Next(transize);

                    GraphicsPath gp = ShapeProvider.GetGraphicsPath(gpList[rand.Next(gpList.Count)].gp, left, top, size);
                    RectangleF rect = gp.GetBounds();

                    bool ok = false;
                    // ok becomes true when the candidate hits an existing window, and such a
                    // candidate is discarded.
                    for (int j = 0; j < ptr; j++)
                    {
                        if (rect.IntersectsWith(windows[j]))
                        {
                            ok = true;
                            break;
                        }
                    }

                    if (!ok)
                    {
                        g.FillPath(brush, gp);
                        float w = rect.Width;
                        float h = rect.Height;
                        // The reserved window grows the bounds by a quarter on each side. A 40 x
                        // 20 shape at (100, 100) reserves (90, 95) with size 60 x 30, so later
                        // shapes keep a gap around it.
                        windows[ptr] = new RectangleF(rect.X - w / 4, rect.Y - h / 4, w * 3 / 2, h * 3 / 2);
                        ptr++;
                    }
                }
            }

            return dstImg;
        }
    }

}
