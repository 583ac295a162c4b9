/*
 * Paints vertical stripes that alternate between Color1 and Color2, and lines each Color2 stripe
 * with a column of randomly picked clip-art symbols in Color1. Clip art is loaded and grouped by
 * font the same way as in ClipArtBackground, and Apply draws from the entry selected in List1. The
 * output is count stripes of equal whole-pixel width, so it can be narrower than the source.
 */
using RenleZa;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PopArtLibrary
{
    public class ValentineStripes : Filter
    {
        /// <summary>
        /// The flat list serves entry 0 ("All"); entry k &gt; 0 uses clipArtItemsGrouped[k - 1].
        /// </summary>
        List<ClipArtItem> clipArtItems;
        List<List<ClipArtItem>> clipArtItemsGrouped;

        public override void Init()
        {
            effectType = EffectType.ValentineStripes;
            info.Initialize(effectType, false, true, true,
                new IntParameter[] { new IntParameter(LanguageItem.Count, 10, 2, 100, LanguageItem.COUNT_TOOLTIP) },
                new ColorParameter[] {
                    new ColorParameter(LanguageItem.Color1, Color.FromArgb(200, 64, 96), LanguageItem.COLOR_BLACK_TOOLTIP),
                    new ColorParameter(LanguageItem.Color2, Color.FromArgb(252, 191, 201), LanguageItem.COLOR_WHITE_TOOLTIP)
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
        /// These brushes are reused across Apply calls, and only their colours are set on each
        /// call.
        /// </summary>
        SolidBrush brush1 = new SolidBrush(Color.Black);
        SolidBrush brush2 = new SolidBrush(Color.Black);

        public ValentineStripes()
        {
            Init();
        }

        public override void RandomValues()
        {
            info.Int1 = 4 + rand.Next(17);
            RandomColors();
        }

        public override IFilter Clone()
        {
            ValentineStripes filter = (ValentineStripes)base.Clone(new ValentineStripes());
            filter.clipArtItems = clipArtItems;
            filter.clipArtItemsGrouped = clipArtItemsGrouped;
            return filter;
        }

        public override int GetParamCount() { return 3 * 2 * 4; }
        public override int GetParamMainIndex() { return 0; }

        public override void SetParam(int index)
        {
            // Every preset gets 10 stripes and fresh colours; the index itself is ignored.
            info.Int1 = 10;
            RandomColors();
        }

        public override void SetClipArtItems(List<ClipArtItem> clipArtItems, int language)
        {
            this.clipArtItems = clipArtItems;

            if (clipArtItems != null && clipArtItems.Count > 0)
            {
                int index = 0;
                clipArtItemsGrouped = new List<List<ClipArtItem>>();
                List<ClipArtItem> list = new List<ClipArtItem>();
                List<string> items = new List<string>();
                string lastFont = string.Empty;
                items.Add(LP.Text(language, LanguageItem.All));
                // Each new font opens a group, as in ClipArtBackground. If a "hearts" font
                // exists, it becomes the default list selection.
                for (int i = 0; i < clipArtItems.Count; i++)
                {
                    if (!clipArtItems[i].fontFamily.Equals(lastFont, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        list = new List<ClipArtItem>();
                        clipArtItemsGrouped.Add(list);
                        lastFont = clipArtItems[i].fontFamily;
                        items.Add(lastFont);
                        if (lastFont.Equals("hearts", System.StringComparison.InvariantCultureIgnoreCase))
                            index = items.Count - 1;
                    }
                    list.Add(clipArtItems[i]);
                }

                // Without a hearts group the selection stays on "All" (index 0).
                info.listPar[0] = new ListParameter(LanguageItem.Count, index, LanguageItem.TYPE, "", items.ToArray());
            }
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            if (clipArtItemsGrouped == null)
                return MyImage.Clone(srcImg);

            int width = srcImg.Width;
            int height = srcImg.Height;

            List<ClipArtItem> gpList = null;
            int index = info.List1;
            if (index == 0)
                gpList = clipArtItems;
            else
                gpList = clipArtItemsGrouped[index - 1];

            brush1.Color = info.Color1;
            brush2.Color = info.Color2;

            int count = info.Int1;
            // Stripe width truncates: a 1005-pixel-wide image with 10 stripes gives 100-pixel
            // stripes and a 1000-pixel result. With more stripes than pixels, the width is 1.
            int stripeWidth = Math.Max(1, width / count);
            // stripeStep is halved in integer arithmetic before conversion, so 101-pixel stripes
            // give 50, not 50.5. For 100-pixel stripes the margin is 25 and the radius 12.5.
            float stripeStep = stripeWidth / 2;
            float symbolMargin = stripeWidth / 4f;
            float symbolRadius = symbolMargin / 2;

            // Even stripes are never painted below, so they keep the colour the new image is
            // created with; Color1 is passed here.
            Bitmap dstImg = MyImage.NewImage(srcImg, count * stripeWidth, height, info.Color1);

            using (Graphics g = Graphics.FromImage(dstImg))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;

                int odd = 0;
                for (int i = 0; i < count; i++)
                {
                    if (i % 2 == 1)
                    {
                        g.FillRectangle(brush2, i * stripeWidth, 0, stripeWidth, dstImg.Height);
                        // Symbol columns in successive light stripes start at stripeStep or one
                        // stripe lower, then repeat every two stripe widths. With 100-pixel
                        // stripes, y runs 50, 250 and so on in the first light stripe and 150, 350
                        // and so on in the next, giving a staggered pattern.
                        float y = stripeStep + (odd % 2 == 0 ? 0 : stripeWidth);
                        odd++;
                        while (y < height)
                        {
                            // Each symbol is a random item from the selected list, sized
                            // stripeWidth - symbolMargin (75 for 100-pixel stripes), with x at the
                            // stripe's left edge plus symbolRadius. A null path is skipped.
                            GraphicsPath gp = ShapeProvider.GetGraphicsPath(gpList[rand.Next(gpList.Count)].gp, i * stripeWidth + symbolRadius, y, stripeWidth - symbolMargin);
                            if (gp != null)
                                g.FillPath(brush1, gp);
                            y += 2 * stripeWidth;
                        }
                    }
                }

            }

            return dstImg;
        }
    }

}
