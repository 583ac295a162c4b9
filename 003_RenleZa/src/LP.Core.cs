using System;

namespace RenleZa
{
    public partial class LP
    {
        /// <summary>
        /// Picks the text of column i: English, Dutch, German, French, Spanish, Portuguese, Italian,
        /// Russian, Polish, Japanese. A language outside these columns gets the English text.
        /// </summary>
        private static string Text(int i, string en, string nl, string de, string fr, string es, string pt, string it, string ru, string pl, string ja)
        {
            switch (i)
            {
                case 1: return nl;
                case 2: return de;
                case 3: return fr;
                case 4: return es;
                case 5: return pt;
                case 6: return it;
                case 7: return ru;
                case 8: return pl;
                case 9: return ja;
                default: return en;
            }
        }
    }
}
