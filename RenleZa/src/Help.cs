/*
 * Builds help content as HTML from a flat, ordered array of HelpItem entries, whose Menulevel and
 * Parent values define a hierarchy. The desktop constructor shows that hierarchy in a TreeView and
 * renders topics into a WebBrowser with back and forward history. The other constructors set
 * isWebsite, use relative paths and either return pages as strings or fill a web Menu. GetHelpItem
 * builds a topic on demand and caches it per index in helpItem1 (full page) and helpItem2
 * (fragment for the all-topics view); changing language or browser size discards those caches.
 * Items are addressed by array index throughout, so the order in which the Add methods run sets
 * the tree order, the how-do-i file names and the indices stored in history.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RenleZa
{
    /// <summary>
    /// One instance holds one item list and one language. Most public members assume InitItems or
    /// InitLiveEffectItems has already run, so that count, items and the two page caches agree in
    /// size.
    /// </summary>
    public class Help
    {
        /// <summary>
        /// Inline CSS shared by htmlStyle, grayFont and the link spans built in GetUrl, so changing
        /// it restyles every piece of generated text at once.
        /// </summary>
        private static string fontStyle = "font-size: 10pt; font-family: 'Segoe UI', Arial, Verdana, Helvetica, sans-serif; text-decoration: none";
        /// <summary>
        /// A complete style attribute rather than a CSS rule; it is inserted into the body tag and
        /// into every table that TableString opens.
        /// </summary>
        private static string htmlStyle = "style=\"color: #000000; " + fontStyle + "\"";
        /// <summary>
        /// Opens a font tag that stays open; the breadcrumb code in GetHelpItem closes it with its
        /// own closing font tags.
        /// </summary>
        private static string grayFont = "<font style=\"color: #808080; " + fontStyle + "\">";
        private StaticVariables staticVariables = null;
        private ProgramType programType = ProgramType.PA;
        private IFilterCollection filterCollection = null;
        /// <summary>
        /// Indices 1 to HOWDOI_COUNT are how-do-i topics served from prebuilt files rather than
        /// generated pages. AddHowDoI sets it to match the entries it adds and InitLiveEffectItems
        /// sets it to 0. For a program type that is neither PA nor WA it keeps whatever value it
        /// already had.
        /// </summary>
        public int HOWDOI_COUNT = 19;
        /// <summary>
        /// Visited item indices in order. A -1 just after the current position marks the end of
        /// forward history; once the array is full, further selections are no longer recorded.
        /// </summary>
        private int[] history = new int[10000];
        /// <summary>
        /// Position of the current page in history; -1 until the first recorded selection.
        /// </summary>
        private int hisIndex = -1;
        /// <summary>
        /// Number of filled entries in items. Every loop runs to count rather than items.Length,
        /// because the slots past it are blank HelpItems.
        /// </summary>
        public int count = 0;
        /// <summary>
        /// Preallocated with 1000 slots by the Init methods; the Add methods fill it from index 0
        /// upward.
        /// </summary>
        public HelpItem[] items = null;
        /// <summary>
        /// Page cache per item index: helpItem1 holds the complete page written to the browser,
        /// helpItem2 the body fragment that ShowAllTopics concatenates. Both are replaced with
        /// fresh arrays of size count to clear them.
        /// </summary>
        private string[] helpItem1 = null;
        private string[] helpItem2 = null;
        /// <summary>
        /// Cached all-topics page; null means ShowAllTopics must rebuild it. Language sets it back
        /// to null.
        /// </summary>
        private System.Text.StringBuilder allItems = null;
        /// <summary>
        /// Index of the topic on show; -1 means the all-topics page, which Language uses to decide
        /// what to redisplay.
        /// </summary>
        private int curIndex = 0;
        /// <summary>
        /// Indices of the preview-window and favorites topics, recorded by AddGTKTP so option pages
        /// can link to them. In lists built without AddGTKTP both stay 0.
        /// </summary>
        private int usingPreviewWindowsIndex = 0;
        private int favoritesAndHistoryIndex = 0;
        /// <summary>
        /// Only the Effect setter writes this, and only for effects that are not Warhol effects.
        /// </summary>
        private EffectType currentEffect = EffectType.Null;
        private System.Windows.Forms.TreeView treeView = null;
        private System.Windows.Forms.WebBrowser webBrowser = null;
        private System.Windows.Forms.ToolStripButton btnBack = null;
        private System.Windows.Forms.ToolStripButton btnForward = null;
        public LP lp = new LP(0);
        public string helpPath = "";
        public string iconPath = "";
        public string imagePath = "";
        /// <summary>
        /// false selects the shorter live-effects list and the thumbnail gallery layout in
        /// Children; true selects the full help list with breadcrumbs and related items.
        /// </summary>
        private bool isHelp = true;
        /// <summary>
        /// When set, links point to item.aspx pages, image paths are relative, FileExists skips the
        /// disk check and pages are built without a document wrapper.
        /// </summary>
        private bool isWebsite = false;

        /// <summary>
        /// Desktop constructor. InitItems must run before InitTree, because the tree is built from
        /// count and items.
        /// </summary>
        public Help(StaticVariables staticVariables, IFilterCollection filterCollection, TreeView treeView, System.Windows.Forms.WebBrowser webBrowser, ToolStripButton btnBack, ToolStripButton btnForward)
        {
            this.staticVariables = staticVariables;
            // Read once here; later changes to the settings do not alter which items are built.
            programType = staticVariables.settings.programType;
            this.filterCollection = filterCollection;
            this.treeView = treeView;
            this.webBrowser = webBrowser;
            this.btnBack = btnBack;
            this.btnForward = btnForward;
            lp.Language = staticVariables.language;
            // Folder that holds the prebuilt how-do-i pages; the icon and image folders below sit
            // inside it.
            helpPath = staticVariables.startupPath + "\\Help\\";
            iconPath = staticVariables.startupPath + "\\Help\\Icons\\";
            imagePath = staticVariables.startupPath + "\\Help\\Images\\";
            InitItems();
            InitTree();
        }

        /// <summary>
        /// Website constructor with no tree, browser or history buttons, so members that touch
        /// those controls need the desktop constructor. It writes the language into the shared
        /// staticVariables object as well as into lp.
        /// </summary>
        public Help(StaticVariables staticVariables, int language, IFilterCollection filterCollection, bool isHelp)
        {
            this.staticVariables = staticVariables;
            this.staticVariables.language = language;
            this.programType = staticVariables.settings.programType;
            this.filterCollection = filterCollection;
            lp.Language = language;
            isWebsite = true;
            this.isHelp = isHelp;

            {
                // Empty so how-do-i pages are resolved relative to the hosting page; icons and
                // images use relative URL paths with forward slashes.
                helpPath = "";
                iconPath = "Help/Icons/";
                imagePath = "Help/Images/";
            }

            // isHelp true gives the full help list; false gives only the image, adjust, effect and
            // two art groups.
            if (isHelp)
                InitItems();
            else
                InitLiveEffectItems();
        }

        /// <summary>
        /// Spacer row: one cell holding the 1x1 transparent GIF at the given height and 5 pixels
        /// wide. Row(2) gives a cell spanning two columns at 5 pixels; Row(1, 10) gives a 10-pixel
        /// single-column gap.
        /// </summary>
        private string Row(int colspan = 1, int heightInPixels = 5)
        {
            if (colspan == 1)
                return "<tr><td><img alt=\"\" height=\"" + heightInPixels.ToString() + "\" src=\"" + imagePath + "transgif1x1.gif\" width=\"5\" border=\"0\"></td></tr>";
            return "<tr><td colspan=\"" + colspan.ToString() + "\"><img alt=\"\" height=\"" + heightInPixels.ToString() + "\" src=\"" + imagePath + "transgif1x1.gif\" width=\"5\" border=\"0\"></td></tr>";
        }

        /// <summary>
        /// Relative URL of an item's icon for web pages, or a transparent placeholder when the item
        /// has no icon or the lookup throws.
        /// </summary>
        private string Icon(EffectType effectType)
        {
            try
            {
                // GetItemIndex returns 0 for an effect that is not in the list, so an unknown
                // effect takes the icon of item 0 if that item has one.
                int i = GetItemIndex(effectType);
                if (items[i].Icon != "")
                    return "Help/Icons/" + items[i].Icon;
            }
            catch { }

            return "Images/transpng.png";
        }

        /// <summary>
        /// Website constructor that also fills an ASP.NET Menu. The loop walks items in list order
        /// and attaches each entry to the latest entry one or more levels up, so it depends on the
        /// Add methods emitting every child after its parent.
        /// </summary>
        public Help(StaticVariables staticVariables, int language, System.Web.UI.WebControls.Menu menu)
        {
            try
            {

                this.staticVariables = staticVariables;
                this.staticVariables.language = language;
                this.programType = staticVariables.settings.programType;
                lp.Language = language;
                isWebsite = true;
                isHelp = true;
                // Must come first: the loop below reads count and items.
                InitItems();

                menu.Items.Clear();
                // item, item2, item3 and item6 hold the latest entry made at levels 0 to 3. They
                // are not reset when a shallower entry starts, so a level-2 entry that follows a
                // new level-0 entry directly still attaches to the older level-1 entry. item4 and
                // item5 remember the HowDoI and Effects entries for the re-parenting below.
                System.Web.UI.WebControls.MenuItem item = null;
                System.Web.UI.WebControls.MenuItem item2 = null;
                System.Web.UI.WebControls.MenuItem item3 = null;
                System.Web.UI.WebControls.MenuItem item4 = null;
                System.Web.UI.WebControls.MenuItem item5 = null;
                System.Web.UI.WebControls.MenuItem item6 = null;
                for (int i = 0; i < count; ++i)
                {
                    int menulevel = this.items[i].Menulevel;
                    EffectType effectType = this.items[i].effectType;
                    string eff = effectType.ToString();
                    string index = i.ToString();

                    // Level-0 entries are created without an image, so this icon is used only from
                    // level 1 down.
                    string icon = items[i].Icon == "" ? "Images/transpng.png" : "Help/Icons/" + items[i].Icon;
                    string url = "";
                    string target = "main";
                    string plusIcon = "Help/Icons/plus-blue.png";

                    // Items are padded to about 35 characters, so menu entries line up in width.
                    // Two &nbsp; are added per missing character. For example, a 20-character text
                    // gets 30 more. Text that is already longer gets none, because the loop count
                    // is negative. The length includes the leading "&nbsp;" (6 characters).
                    string text = "&nbsp;" + (items[i].effectType == EffectType.HowDoIEditPSDFiles ? lp.Text(LanguageItem.web_psd_format) : this.items[i].Name);
                    int padCount = 0;
                    if (menulevel > 0)
                        padCount = 2 * (35 - text.Length);
                    for (int pad = 0; pad < padCount; ++pad)
                        text += "&nbsp;";

                    // Every entry links to the same page with the effect name and language as
                    // query values; for example Swirl in language 3 gives
                    // Item.aspx?help=1&effect=Swirl&lang=3.
                    url = "Item.aspx?help=1&effect=" + eff + "&lang=" + staticVariables.language.ToString();

                    if (menulevel == 0)
                    {
                        item = new System.Web.UI.WebControls.MenuItem(text, index, "", url, target);
                        if (effectType == EffectType.HowDoI)
                            item4 = item;
                        if (effectType == EffectType.Effects)
                            item5 = item;
                        // Moves the top-level GettingToKnowTheProgram entry under HowDoI with a
                        // plus icon instead of the menu root. This works because AddHowDoI always
                        // runs first, so item4 is set by then.
                        if (effectType == EffectType.GettingToKnowTheProgram && item4 != null)
                        {
                            item.ImageUrl = plusIcon;
                            item4.ChildItems.Add(item);
                        }
                        else if (effectType == EffectType.AndyWarhol && item5 != null)
                        {
                            // The AndyWarhol and PopArt groups are placed first under Effects.
                            // AddAt(1) needs at least one child to exist, which the AddAt(0) for
                            // AndyWarhol provides, because AddAndyWarhol runs before AddPopArt.
                            // Their own children still attach to them, because item now points to
                            // them.
                            item5.ChildItems.AddAt(0, item);
                        }
                        else if (effectType == EffectType.PopArt && item5 != null)
                        {
                            item5.ChildItems.AddAt(1, item);
                        }
                        else
                        {
                            menu.Items.Add(item);
                        }
                    }
                    else if (menulevel == 1)
                    {
                        item2 = new System.Web.UI.WebControls.MenuItem(text, index, icon, url, target);
                        // isHelp is set to true above, so this condition always holds here and a
                        // level-1 entry goes under the latest level-0 entry whenever there is one.
                        if (item != null && (isHelp || this.items[i].Parent != EffectType.Effects))
                            item.ChildItems.Add(item2);
                        else
                            menu.Items.Add(item2);
                    }
                    else if (menulevel == 2)
                    {
                        // Falls back to the nearest existing ancestor: the latest level-1 entry,
                        // then the latest level-0 entry, then the menu root.
                        item3 = new System.Web.UI.WebControls.MenuItem(text, index, icon, url, target);
                        if (item2 != null)
                            item2.ChildItems.Add(item3);
                        else if (item != null)
                            item.ChildItems.Add(item3);
                        else
                            menu.Items.Add(item3);
                    }
                    else if (menulevel == 3)
                    {
                        // Same fallback chain one level deeper, from the latest level-2 entry up
                        // to the root.
                        item6 = new System.Web.UI.WebControls.MenuItem(text, index, icon, url, target);
                        if (item3 != null)
                            item3.ChildItems.Add(item6);
                        else if (item2 != null)
                            item2.ChildItems.Add(item6);
                        else if (item != null)
                            item.ChildItems.Add(item6);
                        else
                            menu.Items.Add(item6);
                    }
                }
            }
            catch (Exception ex)
            {
                // On any error the menu keeps the entries added so far.
                MyMsgBox.ErrorBoxDev(ex);
            }

        }

        /// <summary>
        /// Opens a page. The outer table and the body table opened here are closed by the two
        /// closing lines at the end of GetHelpItem and ShowAllTopics, so the opening and closing
        /// sequences must change together.
        /// </summary>
        private string htmlStart(bool body)
        {
            string text = "";
            // Only desktop pages that are written on their own get the doctype, head and body;
            // website pages are embedded in a host page, and body is false for fragments.
            if (body && !isWebsite)
            {
                text = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">";
                text += "<html>";
                text += "<head>";
                text += "<title>Pop Art Studio Help</title>";
                text += "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">";
                text += "<link href=\"style.css\" type=\"text/css\" rel=\"stylesheet\">";
                text += "</head>";
                text += "<body " + htmlStyle + " leftMargin=\"0\" topMargin=\"0\" rightMargin=\"0\">";
            }

            //Table for page
            text += "<table align=\"center\" width=\"100%\" height=\"100%\" cellSpacing=\"0\" cellPadding=\"10\" border=\"0\">";
            text += "<tr><td valign=\"top\">";

            // Table for Body
            text += TableString(2, 2);

            return text;
        }

        /// <summary>
        /// Closes what htmlStart opened outside the tables; it returns an empty string under the
        /// same conditions that made htmlStart skip the document wrapper.
        /// </summary>
        private string htmlEnd(bool body)
        {
            string text = "";

            if (body && !isWebsite)
            {
                text += "</body>";
                text += "</html>";
            }
            
            return text;
        }

        /// <summary>
        /// Rebuilds the full help list. Each Add method writes sequential slots through the shared
        /// index and advances it, so the call order here is the order of the tree, the menu and the
        /// all-topics page.
        /// </summary>
        public void InitItems()
        {
            try
            {
                // Fixed capacity of 1000. Writing past it throws IndexOutOfRangeException, which
                // is caught below before count is updated, so count keeps its previous value.
                items = new HelpItem[1000];
                for (int i = 0; i < items.Length; ++i)
                {
                    // Every slot gets an object, so reads past count see blank items rather than
                    // null.
                    items[i] = new HelpItem(staticVariables.language);
                }

                // AddHowDoI must stay first: its entries must occupy indices 1 to HOWDOI_COUNT,
                // because SelectedIndexChanged and ViewInBrowser turn those indices into file
                // names such as item3_2.htm.
                int index = 0;

                // How do I
                AddHowDoI(ref index);


                // WA gets a shorter menu-style list; every other program type gets the PA order,
                // which also runs AddGTKTP and so sets the preview-window and favorites indices.
                if (programType == ProgramType.WA)
                {
                    AddFile(ref index);
                    AddEdit(ref index);
                    AddView(ref index);
                    AddImage(ref index);
                    AddTools(ref index);
                    AddText(ref index);
                    AddHelp(ref index);
                }
                else
                {
                    AddGTKTP(ref index);
                    AddFile(ref index);
                    AddEdit(ref index);
                    AddImage(ref index);
                    AddAnimation(ref index);
                    AddText(ref index);
                    AddTools(ref index);
                    AddEffects(ref index);
                    AddAdjust(ref index);
                    AddHelp(ref index);
                    AddLayers(ref index);
                    AddView(ref index);
                    AddSelection(ref index);
                    AddAndyWarhol(ref index);
                    AddPopArt(ref index);
                }

                // The new cache arrays are empty, so every page is regenerated with the new list.
                count = index;
                helpItem1 = new string[count];
                helpItem2 = new string[count];
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Builds the list for the live-effects site: only the image, adjust, effect and two art
        /// groups, with isHelp already false so the Add methods skip help-only entries.
        /// </summary>
        public void InitLiveEffectItems()
        {
            try
            {
                items = new HelpItem[1000];
                for (int i = 0; i < items.Length; ++i)
                {
                    items[i] = new HelpItem(staticVariables.language);
                }

                int index = 0;

                AddImage(ref index);
                AddAdjust(ref index);
                AddEffects(ref index);

                AddAndyWarhol(ref index);
                AddPopArt(ref index);

                count = index;
                helpItem1 = new string[count];
                helpItem2 = new string[count];

                // No how-do-i section exists in this list, so no index is served as a prebuilt
                // file.
                HOWDOI_COUNT = 0;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        
        /// <summary>
        /// Switches language. The lp value always changes; with clearItems false, cached pages, the
        /// tree and the current page stay in the old language until they are rebuilt.
        /// </summary>
        public void Language(LanguageType languageType, bool clearItems)
        {
            lp.Language = (int)languageType;
            try
            {
                if (clearItems)
                {
                    // Each item's language is updated and its cached pages discarded, so the next
                    // GetHelpItem rebuilds them from the new language's text.
                    for (int i = 0; i < count; ++i)
                    {
                        items[i].language = (int)languageType;
                        helpItem1[i] = null;
                        helpItem2[i] = null;
                    }
                    // Dropping the all-topics cache makes ShowAllTopics regenerate it in the new
                    // language.
                    if (allItems != null)
                        allItems = null;
                    // The tree is rebuilt before redisplaying, because node titles come from the
                    // item names in the new language.
                    InitTree();

                    //allow user to toggle between All Topics and a single Topic
                    if (curIndex == -1)
                        ShowAllTopics();
                    else
                        SelectedIndexChanged(curIndex, false);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
        
        /// <summary>
        /// Mirrors items into the TreeView using the same latest-node-per-level rule as the menu
        /// constructor, storing each item's index in the node Tag.
        /// </summary>
        public void InitTree()
        {
            try
            {
                // The website constructors leave treeView null, so this is a no-op for them.
                if (treeView == null)
                    return;

                treeView.Nodes.Clear();
                // t0, t1 and t2 are the latest nodes at levels 0 to 2. They are not reset when a
                // shallower node starts, so each deeper item must follow its intended parent
                // directly in the list.
                System.Windows.Forms.TreeNode t0 = null;
                System.Windows.Forms.TreeNode t1 = null;
                System.Windows.Forms.TreeNode t2 = null;
                for (int i = 0; i < count; ++i)
                {
                    int menulevel = items[i].Menulevel;
                    String title = items[i].Name;
                    if (menulevel == 0)
                    {
                        t0 = new System.Windows.Forms.TreeNode(title);
                        // The Tag carries the array index, the same value GetUrl writes into
                        // desktop links.
                        t0.Tag = i;
                        treeView.Nodes.Add(t0);
                    }
                    else if (menulevel == 1)
                    {
                        t1 = new System.Windows.Forms.TreeNode(title);
                        t1.Tag = i;
                        if (t0 != null)
                            t0.Nodes.Add(t1);
                        else
                            treeView.Nodes.Add(t1);
                    }
                    else if (menulevel == 2)
                    {
                        // With no level-1 node yet, a level-2 item attaches to the latest level-0
                        // node, or to the root if there is none.
                        t2 = new System.Windows.Forms.TreeNode(title);
                        t2.Tag = i;
                        if (t1 != null)
                            t1.Nodes.Add(t2);
                        else if (t0 != null)
                            t0.Nodes.Add(t2);
                        else
                            treeView.Nodes.Add(t2);
                    }
                    else if (menulevel == 3)
                    {
                        // A level-3 item attaches to the nearest existing ancestor, searching from
                        // level 2 up to the root.
                        System.Windows.Forms.TreeNode t3 = new System.Windows.Forms.TreeNode(title);
                        t3.Tag = i;
                        if (t2 != null)
                            t2.Nodes.Add(t3);
                        else if (t1 != null)
                            t1.Nodes.Add(t3);
                        else if (t0 != null)
                            t0.Nodes.Add(t3);
                        else
                            treeView.Nodes.Add(t3);
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Adds the how-do-i header at the current index, then the tutorials. HOWDOI_COUNT is set
        /// to the number of tutorials added after the header: 18 on the desktop and 19 on the
        /// website for PA, 1 for WA.
        /// </summary>
        private void AddHowDoI(ref int i)
        {
            items[i++].Init(EffectType.HowDoI);

            if (programType == ProgramType.PA)
            {
                items[i++].Init(EffectType.HowDoICreateAPopArtImage);
                items[i++].Init(EffectType.HowDoIWorkWithLayers);
                items[i++].Init(EffectType.HowDoIApplyEffectsToRasterLayers);
                items[i++].Init(EffectType.HowDoIMovePixels);
                items[i++].Init(EffectType.HowDoIOpenATemplateInAnExistingImage);
                items[i++].Init(EffectType.HowDoIAddTextBalloon);
                items[i++].Init(EffectType.HowDoICreatePolygonsAndBeziers);
                items[i++].Init(EffectType.HowDoICreateALayeredImage);
                items[i++].Init(EffectType.HowDoIMakeSelections);
                items[i++].Init(EffectType.HowDoICropImage);
                items[i++].Init(EffectType.HowDoITextArt);
                items[i++].Init(EffectType.HowDoIDrawTextAlongAPath);
                items[i++].Init(EffectType.HowDoIColorAccent);
                items[i++].Init(EffectType.HowDoIRemoveRedEyes);
                items[i++].Init(EffectType.HowDoICreateAnAnimatedGIF);
                items[i++].Init(EffectType.HowDoIUseTween);
                items[i++].Init(EffectType.HowDoIUseAndyWarholBatchConversion);
                items[i++].Init(EffectType.HowDoIEditPSDFiles);
                
                // The extra tutorial exists only on the website, which is why HOWDOI_COUNT differs
                // by one between the two modes.
                if (isWebsite)
                {
                    items[i++].Init(EffectType.HowDoITheLittleBoyPopArtTutorial);
                    HOWDOI_COUNT = 19;
                }
                else
                    HOWDOI_COUNT = 18;
            }
            else if (programType == ProgramType.WA)
            {
                items[i++].Init(EffectType.HowDoITextArt);
                HOWDOI_COUNT = 1;
            }
        }

        /// <summary>
        /// Adds the getting-to-know-the-program section. The entries created with true are the same
        /// ones GetHelpItem's isSpecial branch lists icons for (shortcut keys, text toolbar,
        /// palettes, preview windows, favorites).
        /// </summary>
        private void AddGTKTP(ref int i)
        {
            //GETTING TO KNOW THE PROGRAM
            items[i++].Init(EffectType.GettingToKnowTheProgram);

            //Menu bar
            items[i++].Init(EffectType.MenuBar, false);

            // Shortcut & Functions Keys
            items[i++].Init(EffectType.ShortcutandFunctionKeys, true);

            //Toolbars
            items[i++].Init(EffectType.Toolbars, false);
            items[i++].Init(EffectType.ToolbarStandard, false);
            items[i++].Init(EffectType.ToolbarText, true);
            items[i++].Init(EffectType.ToolbarTools, false);

            //Palettes
            items[i++].Init(EffectType.Palettes, false);
            items[i++].Init(EffectType.ColorPalette, true);
            items[i++].Init(EffectType.SelectionPalette, false);
            items[i++].Init(EffectType.ToolOptionsPalette, false);
            items[i++].Init(EffectType.PastePropertiesPalette, false);
            items[i++].Init(EffectType.NavigatorPalette, false);
            items[i++].Init(EffectType.ImagesPalette, true);
            items[i++].Init(EffectType.LayersPalette, true);
            items[i++].Init(EffectType.HistoryPalette, true);
            items[i++].Init(EffectType.AnimationPalette, true);

            //StatusBar
            items[i++].Init(EffectType.StatusBar, false);

            // The index is written before incrementing, so option pages can later link to this
            // topic through GetUrl.
            items[i].Init(EffectType.UsingPreviewWindows, true);
            usingPreviewWindowsIndex = i;
            ++i;
            // Recorded the same way for the favorites-and-history link on option pages.
            items[i].Init(EffectType.FavoritesAndHistory, true);
            favoritesAndHistoryIndex = i;
            ++i;
        }

        /// <summary>
        /// Called only from AddFile and only for PA. GetHelpItem skips the action sections for
        /// items whose Group2 equals the OIOpeningImages name.
        /// </summary>
        private void AddOpeningImages(ref int i)
        {
            items[i++].Init(EffectType.OIOpeningImages);
            items[i++].Init(EffectType.OIOpeningExistingImages);
            items[i++].Init(EffectType.OIPASFileformat);
            items[i++].Init(EffectType.OICapturingImages);
            items[i++].Init(EffectType.OIDragAndDrop);
        }

        /// <summary>
        /// File menu entries. PA gets the opening-images section and the template, logo, button,
        /// speech-bubble and animation openers; other types get a single open-file entry.
        /// </summary>
        private void AddFile(ref int i)
        {
            //File
            items[i++].Init(EffectType.File);
            items[i++].Init(EffectType.FileNew);
            items[i++].Init(EffectType.FileOpen);
            if (programType == ProgramType.PA)
            {
                AddOpeningImages(ref i);
                items[i++].Init(EffectType.FileOpenFile);
                items[i++].Init(EffectType.FileOpenTemplate);
                items[i++].Init(EffectType.FileOpenLogo);
                items[i++].Init(EffectType.FileOpenButton);
                items[i++].Init(EffectType.FileOpenSpeechBubble);
                items[i++].Init(EffectType.FileOpenAnimation);
            }
            else
                items[i++].Init(EffectType.FileOpenFile);
            items[i++].Init(EffectType.FileRecentFiles);
            // Webcam snapshot is created with true, which places it in GetHelpItem's isSpecial
            // branch.
            if (programType == ProgramType.PA)
                items[i++].Init(EffectType.WebcamSnapshot, true);
            items[i++].Init(EffectType.FileClose);
            items[i++].Init(EffectType.FileCloseAll);
            items[i++].Init(EffectType.FileCloseAllButThis);
            items[i++].Init(EffectType.FileOpenContainingFolder);
            items[i++].Init(EffectType.FileSave);
            items[i++].Init(EffectType.FileSaveAs);
            items[i++].Init(EffectType.JPGQuality);
            items[i++].Init(EffectType.GIFQuality);
            items[i++].Init(EffectType.FileDelete);
            items[i++].Init(EffectType.FilePageSetup);
            items[i++].Init(EffectType.FilePrint);
            items[i++].Init(EffectType.FilePrintPreview);
            items[i++].Init(EffectType.FileClearList);
            items[i++].Init(EffectType.FileExit);
        }

        /// <summary>
        /// Edit menu entries; PA gets the full undo and paste set, other types a reduced set.
        /// </summary>
        private void AddEdit(ref int i)
        {
            items[i++].Init(EffectType.Edit);
            if (programType == ProgramType.PA)
            {
                items[i++].Init(EffectType.EditUndoAll);
                items[i++].Init(EffectType.EditUndo);
                items[i++].Init(EffectType.EditRedo);
                items[i++].Init(EffectType.EditRedoAll);
                items[i++].Init(EffectType.EditReload);
                items[i++].Init(EffectType.EditCut);
                items[i++].Init(EffectType.EditCopy);
                items[i++].Init(EffectType.EditPaste);
                items[i++].Init(EffectType.EditPasteAsNewImage);
                items[i++].Init(EffectType.EditPasteFromClipboard);
                items[i++].Init(EffectType.EditPasteFromClipboardAsNewImage);
                items[i++].Init(EffectType.EditInsertImage);
                items[i++].Init(EffectType.EditDuplicate);
            }
            else
            {
                items[i++].Init(EffectType.EditUndo);
                items[i++].Init(EffectType.EditRedo);
                items[i++].Init(EffectType.EditReload);
                items[i++].Init(EffectType.EditCopy);
                items[i++].Init(EffectType.EditPaste);
                // The enclosing else covers every type except PA, so only WA gets Select All here,
                // created with EffectType.Edit as a second argument; AddSelection adds
                // SelectionSelectAll again for PA.
                if (programType == ProgramType.WA)
                    items[i++].Init(EffectType.SelectionSelectAll, EffectType.Edit);
            }
        }

        /// <summary>
        /// View menu entries; PA adds windows, grid, preview, slide-show and options entries that
        /// other types do not get.
        /// </summary>
        private void AddView(ref int i)
        {
            items[i++].Init(EffectType.View);
            if (programType == ProgramType.PA)
            {
                items[i++].Init(EffectType.ViewWindows);
                items[i++].Init(EffectType.ViewAnimationWindow);
                items[i++].Init(EffectType.ViewStatusBar);
                items[i++].Init(EffectType.ViewRulers);
                items[i++].Init(EffectType.ViewUnits);
                items[i++].Init(EffectType.ViewUnitsPixels);
                items[i++].Init(EffectType.ViewUnitsInches);
                items[i++].Init(EffectType.ViewUnitsCentimeters);
                items[i++].Init(EffectType.ViewGrid);
                items[i++].Init(EffectType.ViewSnapToGrid);
                items[i++].Init(EffectType.ViewGridProperties);
                items[i++].Init(EffectType.ViewZoom);
                items[i++].Init(EffectType.ViewZoomIn);
                items[i++].Init(EffectType.ViewZoomOut);
                items[i++].Init(EffectType.ViewActualSize);
                items[i++].Init(EffectType.ViewFitToWindow);
                items[i++].Init(EffectType.ViewFullScreen);
                items[i++].Init(EffectType.ViewPreviewInBrowser);
                items[i++].Init(EffectType.SlideShow);
                items[i++].Init(EffectType.ViewOptions);
            }
            else
            {
                items[i++].Init(EffectType.ViewStatusBar);
                items[i++].Init(EffectType.ViewRulers);
                items[i++].Init(EffectType.ViewUnits);
                items[i++].Init(EffectType.ViewUnitsPixels);
                items[i++].Init(EffectType.ViewUnitsInches);
                items[i++].Init(EffectType.ViewUnitsCentimeters);
                items[i++].Init(EffectType.ViewZoom);
                items[i++].Init(EffectType.ViewZoomIn);
                items[i++].Init(EffectType.ViewZoomOut);
                items[i++].Init(EffectType.ViewActualSize);
                items[i++].Init(EffectType.ViewFitToWindow);
                items[i++].Init(EffectType.ViewFullScreen);
            }
        }

        /// <summary>
        /// Image menu entries. Help-only entries are guarded by isHelp, so the live-effects list
        /// leaves out watermark, resize, splitting and similar topics.
        /// </summary>
        private void AddImage(ref int i)
        {
            //IMAGE
            items[i++].Init(EffectType.Image);
            if (programType == ProgramType.PA)
            {
                items[i++].Init(EffectType.FlipHorizontal);
                items[i++].Init(EffectType.FlipVertical);
                items[i++].Init(EffectType.ImageRotate);
                items[i++].Init(EffectType.Rotate90);
                items[i++].Init(EffectType.Rotate180);
                items[i++].Init(EffectType.Rotate270);
                items[i++].Init(EffectType.RotateByAngle);
                items[i++].Init(EffectType.Offset);
                items[i++].Init(EffectType.ImageFill);
                items[i++].Init(EffectType.DropShadow);
                if (isHelp) items[i++].Init(EffectType.Watermark);
                items[i++].Init(EffectType.GalleryWrap);
                items[i++].Init(EffectType.Crop);
                if (isHelp) items[i++].Init(EffectType.CropNonRectangular);
                if (isHelp) items[i++].Init(EffectType.Resize);
                if (isHelp) items[i++].Init(EffectType.ContentAwareScale);
                items[i++].Init(EffectType.CanvasSize);
                if (isHelp) items[i++].Init(EffectType.PrintSize);
                items[i++].Init(EffectType.Multiply);
                if (isHelp) items[i++].Init(EffectType.AdvancedMultiply);
                if (isHelp) items[i++].Init(EffectType.Split);
                if (isHelp) items[i++].Init(EffectType.ImageProperties);
                if (isHelp) items[i++].Init(EffectType.ColorCount);
            }
            else
            {
                items[i++].Init(EffectType.FlipHorizontal);
                items[i++].Init(EffectType.FlipVertical);
                items[i++].Init(EffectType.ImageRotate);
                items[i++].Init(EffectType.Rotate90);
                items[i++].Init(EffectType.Rotate180);
                items[i++].Init(EffectType.Rotate270);
                items[i++].Init(EffectType.Resize);
                items[i++].Init(EffectType.CanvasSize);
                items[i++].Init(EffectType.PrintSize);
                items[i++].Init(EffectType.EditDuplicate);
                items[i++].Init(EffectType.ImageProperties);
            }
        }

        /// <summary>
        /// Layer basics topics. GetHelpItem leaves out action and option sections for items whose
        /// Group2 equals the LBLayerBasics name.
        /// </summary>
        private void AddLayerBasics(ref int i)
        {
            items[i++].Init(EffectType.LBLayerBasics);
            items[i++].Init(EffectType.LBBackgroundlayer);
            items[i++].Init(EffectType.LBRasterlayers);
            items[i++].Init(EffectType.LBVectorlayers);
            items[i++].Init(EffectType.LBGroups);
            items[i++].Init(EffectType.LBCopyAndPaste);
            items[i++].Init(EffectType.LBShowingAndHidingLayers);
            items[i++].Init(EffectType.LBLayerOpacity);
        }

        /// <summary>
        /// Animation menu entries; only the PA list calls this.
        /// </summary>
        private void AddAnimation(ref int i)
        {
            //ANIMATION
            items[i++].Init(EffectType.Animation);
            items[i++].Init(EffectType.AnimationNew);
            items[i++].Init(EffectType.AnimationWizard);
            items[i++].Init(EffectType.AnimationOpenTemplate);
            items[i++].Init(EffectType.AnimationConvertImageToAnimation);
            items[i++].Init(EffectType.AnimationExport);
            items[i++].Init(EffectType.AnimationExportToGif);
            items[i++].Init(EffectType.AnimationExportToAVI);
            items[i++].Init(EffectType.AnimationExportAllFrames);
            items[i++].Init(EffectType.AnimationTween);
            items[i++].Init(EffectType.AnimationDuplicateFrame);
            items[i++].Init(EffectType.AnimationDeleteFrame);
            items[i++].Init(EffectType.AnimationLayerFrameProperties);
            items[i++].Init(EffectType.AnimationMoveFrameLeft);
            items[i++].Init(EffectType.AnimationMoveFrameRight);
            items[i++].Init(EffectType.AnimationReverseFrames);
            items[i++].Init(EffectType.AnimationThumbnailSize);
            items[i++].Init(EffectType.AnimationLarge);
            items[i++].Init(EffectType.AnimationMedium);
            items[i++].Init(EffectType.AnimationSmall);
            items[i++].Init(EffectType.AnimationConvertToImage);
            items[i++].Init(EffectType.AnimationPreviewInBrowser);
        }

        /// <summary>
        /// Layers menu entries, with the layer-basics section nested right after the Layers header.
        /// </summary>
        private void AddLayers(ref int i)
        {
            //Layers
            items[i++].Init(EffectType.Layers);
            // Layer Basics
            AddLayerBasics(ref i);
            items[i++].Init(EffectType.LayerDuplicate);
            items[i++].Init(EffectType.LayerDelete);
            items[i++].Init(EffectType.LayerNew);
            items[i++].Init(EffectType.LayerNewRasterLayer);
            items[i++].Init(EffectType.LayerNewVectorLayer);
            items[i++].Init(EffectType.LayerNewGroup);
            items[i++].Init(EffectType.LayerProperties);
            items[i++].Init(EffectType.LayerCopy);
            items[i++].Init(EffectType.LayerPaste);
            items[i++].Init(EffectType.LayerHideAll);
            items[i++].Init(EffectType.LayerShowAll);
            items[i++].Init(EffectType.LayerMoveUp);
            items[i++].Init(EffectType.LayerMoveDown);
            items[i++].Init(EffectType.LayerBringToFront);
            items[i++].Init(EffectType.LayerSendToBack);
            items[i++].Init(EffectType.LayerMergeDown);
            items[i++].Init(EffectType.LayerMergeGroup);
            items[i++].Init(EffectType.LayerMergeVisible);
            items[i++].Init(EffectType.LayerFlattenImage);
            items[i++].Init(EffectType.LayerThumbnailSize);
        }

        /// <summary>
        /// Distort effects, added inside AddEffects between the edge and two-color groups.
        /// </summary>
        private void AddDeform(ref int i)
        {
            items[i++].Init(EffectType.EffectsDistort);
            items[i++].Init(EffectType.BendImage);
            items[i++].Init(EffectType.Bulge);
            items[i++].Init(EffectType.CurledPage);
            items[i++].Init(EffectType.Curls);
            items[i++].Init(EffectType.DistortFlag);
            items[i++].Init(EffectType.Fold);
            items[i++].Init(EffectType.Glass);
            items[i++].Init(EffectType.InsideOut);
            items[i++].Init(EffectType.Pixelate);
            items[i++].Init(EffectType.PolarCoordinates);
            items[i++].Init(EffectType.PolarInversion);
            items[i++].Init(EffectType.Ripple);
            items[i++].Init(EffectType.Shift);
            items[i++].Init(EffectType.Skew);
            items[i++].Init(EffectType.Sphere);
            items[i++].Init(EffectType.Swirl);
            items[i++].Init(EffectType.TimeWarp);
            items[i++].Init(EffectType.Twist);
            items[i++].Init(EffectType.Waves);
        }

        /// <summary>
        /// Artistic effects; the clip-art cut-outs and the user-defined entry appear only in help
        /// mode. ColorAccent is also added under EffectsColors in live-effects mode, and lookups by
        /// type always find its first occurrence.
        /// </summary>
        private void AddArtistic(ref int i)
        {
            items[i++].Init(EffectType.EffectsArtistic);
            items[i++].Init(EffectType.BlackPencil);
            if (isHelp) items[i++].Init(EffectType.ClipArtCutOut1);
            if (isHelp) items[i++].Init(EffectType.ClipArtCutOut2);
            items[i++].Init(EffectType.ColorAccent);
            items[i++].Init(EffectType.DiscoLights);
            items[i++].Init(EffectType.Glow);
            items[i++].Init(EffectType.Graffiti);
            items[i++].Init(EffectType.ThresholdLines);
            items[i++].Init(EffectType.NeonGlow);
            items[i++].Init(EffectType.PhotoMosaicSimple);
            items[i++].Init(EffectType.Posterize);
            items[i++].Init(EffectType.Psychedelic);
            items[i++].Init(EffectType.Sketch);
            items[i++].Init(EffectType.Solarize);
            items[i++].Init(EffectType.StainedGlass);
            if (isHelp) items[i++].Init(EffectType.UserDefined);
            items[i++].Init(EffectType.StreetArtStencil);
            items[i++].Init(EffectType.UrbanInk);
        }

        /// <summary>
        /// Frame effects; the frame-image entry appears only in help mode.
        /// </summary>
        private void AddFrame(ref int i)
        {
            items[i++].Init(EffectType.EffectsFrame);
            items[i++].Init(EffectType.PictureFrame);
            items[i++].Init(EffectType.Vignette);
            items[i++].Init(EffectType.FrameBrush);
            if (isHelp) items[i++].Init(EffectType.FrameImage);
            items[i++].Init(EffectType.FrameEffect);
            items[i++].Init(EffectType.OutsideFrame);
            items[i++].Init(EffectType.InsideCircles);
            items[i++].Init(EffectType.InsideSquares);
            items[i++].Init(EffectType.Squares);
            items[i++].Init(EffectType.RadialStripes);
            items[i++].Init(EffectType.Stripes);
            items[i++].Init(EffectType.MeanderBorder);
            items[i++].Init(EffectType.FrameParty);
            items[i++].Init(EffectType.FrameParty0);
            items[i++].Init(EffectType.FrameParty1);
            items[i++].Init(EffectType.FrameParty2);
        }

        /// <summary>
        /// Design effects, added inside AddEffects after the typographic group.
        /// </summary>
        private void AddDesign(ref int i)
        {
            items[i++].Init(EffectType.EffectsDesign);
            items[i++].Init(EffectType.TechnoDots);
            items[i++].Init(EffectType.TechnoSquares);
            items[i++].Init(EffectType.Rays);
            items[i++].Init(EffectType.BrickWall);
            items[i++].Init(EffectType.Fifties);
            items[i++].Init(EffectType.Honeycomb);
            items[i++].Init(EffectType.Maze);
            items[i++].Init(EffectType.ClipArtBackground);
            items[i++].Init(EffectType.ValentineStripes);
            items[i++].Init(EffectType.RandomSizedDots);
            items[i++].Init(EffectType.ColoredCircles);
            items[i++].Init(EffectType.RetroCircles);
            items[i++].Init(EffectType.RetroSquares);
            items[i++].Init(EffectType.RetroPopCircles1);
            items[i++].Init(EffectType.RetroPopCircles2);
            items[i++].Init(EffectType.RetroPopSquares);
            items[i++].Init(EffectType.Checkerboard);
            items[i++].Init(EffectType.RenderCircles);
            items[i++].Init(EffectType.RenderLines);
            items[i++].Init(EffectType.RenderRectangles);
            items[i++].Init(EffectType.RenderWaves);
        }

        /// <summary>
        /// Render effects. The four planet and universe entries appear only for PA in help mode.
        /// </summary>
        private void AddRender(ref int i)
        {
            items[i++].Init(EffectType.EffectsRender);
            items[i++].Init(EffectType.Canvas);
            items[i++].Init(EffectType.BloodSplatters);
            items[i++].Init(EffectType.Fire);
            items[i++].Init(EffectType.Sand);
            items[i++].Init(EffectType.Clouds);
            items[i++].Init(EffectType.Rain);
            items[i++].Init(EffectType.Rainbow);
            items[i++].Init(EffectType.Snow);
            items[i++].Init(EffectType.WaterDrop);
            items[i++].Init(EffectType.WaterDrops);
            items[i++].Init(EffectType.Stars);
            if (programType == ProgramType.PA && isHelp)
            {
                items[i++].Init(EffectType.Earth);
                items[i++].Init(EffectType.Mars);
                items[i++].Init(EffectType.Moon);
                items[i++].Init(EffectType.Universe);
            }
        }

        /// <summary>
        /// The largest section. Sub-groups are added inline or through helper methods in display
        /// order. Several effect types are added more than once across sections (GaussianBlur,
        /// EdgePreservingBlur, MCGradientColorize, ColorAccent, the gradient tools), and every
        /// lookup by effect type returns the first occurrence.
        /// </summary>
        private void AddEffects(ref int i)
        {
            items[i++].Init(EffectType.Effects);
            // The effect browser entry exists only for PA in help mode.
            if (programType == ProgramType.PA && isHelp)
                items[i++].Init(EffectType.EffectBrowser);

            items[i++].Init(EffectType.EffectsBlur);
            // GaussianBlur and EdgePreservingBlur are created with EffectsBlur as a second
            // argument; both types are added again in AddAdjust and AddAddRemoveNoise.
            items[i++].Init(EffectType.GaussianBlur, EffectType.EffectsBlur);
            items[i++].Init(EffectType.EdgePreservingBlur, EffectType.EffectsBlur);
            items[i++].Init(EffectType.MotionBlur);
            items[i++].Init(EffectType.RadialBlur);
            items[i++].Init(EffectType.SpinBlur);
            items[i++].Init(EffectType.ZoomBlur);

            items[i++].Init(EffectType.EffectsColors);
            items[i++].Init(EffectType.Invert);
            items[i++].Init(EffectType.RotateColors);
            items[i++].Init(EffectType.Swap);
            items[i++].Init(EffectType.SwapRBG);
            items[i++].Init(EffectType.SwapBRG);
            items[i++].Init(EffectType.SwapBGR);
            items[i++].Init(EffectType.SwapGRB);
            items[i++].Init(EffectType.SwapGBR);
            items[i++].Init(EffectType.InvertLuminance);
            items[i++].Init(EffectType.Grayscale);
            items[i++].Init(EffectType.Sepia);
            items[i++].Init(EffectType.ReduceColors);
            items[i++].Init(EffectType.Holga1);
            items[i++].Init(EffectType.Holga2);
            items[i++].Init(EffectType.ReplaceColor);
            // In the live-effects list the color accent and gradient entries are repeated here so
            // they appear in the Effects gallery; in help mode they stay only under Artistic and
            // Tools.
            if (!isHelp)
                items[i++].Init(EffectType.ColorAccent, EffectType.EffectsColors);

            if (!isHelp)
            {
                items[i++].Init(EffectType.ToolsGradient);
                items[i++].Init(EffectType.SolidColor);
                items[i++].Init(EffectType.MCGradient);
                items[i++].Init(EffectType.Gradient);
                items[i++].Init(EffectType.FourColorGradient);
                items[i++].Init(EffectType.ConicalGradient);
                items[i++].Init(EffectType.MCGradientColorize, EffectType.ToolsGradient);
                items[i++].Init(EffectType.TransparencyGradient);
            }
        
            items[i++].Init(EffectType.EffectsEdge);
            items[i++].Init(EffectType.Sobel);
            items[i++].Init(EffectType.Laplace);
            items[i++].Init(EffectType.Canny);
            items[i++].Init(EffectType.Outline);
            items[i++].Init(EffectType.Contour);
            items[i++].Init(EffectType.GlowingEdges);

            AddDeform(ref i);

            items[i++].Init(EffectType.EffectsTwoColors);
            items[i++].Init(EffectType.Threshold);
            items[i++].Init(EffectType.TwoColorsDots);
            items[i++].Init(EffectType.TwoColorsSquares);
            items[i++].Init(EffectType.Dithering);
            items[i++].Init(EffectType.ErrorDiffusion);

            items[i++].Init(EffectType.D3Effects);
            items[i++].Init(EffectType.BevelEdges);
            items[i++].Init(EffectType.Cube);
            items[i++].Init(EffectType.Photofold);
            items[i++].Init(EffectType.Photobend);
            items[i++].Init(EffectType.MapImage);
            if (isHelp) items[i++].Init(EffectType.MapImageRandom);

            AddArtistic(ref i);

            //PAINTING
            items[i++].Init(EffectType.EffectsPainting);
            items[i++].Init(EffectType.AboriginalArt);
            items[i++].Init(EffectType.Cubism);
            items[i++].Init(EffectType.Impressionism);
            items[i++].Init(EffectType.OilPainting);
            items[i++].Init(EffectType.Pointillism);
            items[i++].Init(EffectType.Klee);
            items[i++].Init(EffectType.Mondriaan);
            items[i++].Init(EffectType.MondriaanMosaic);
            items[i++].Init(EffectType.TridemK);
            items[i++].Init(EffectType.Galatea);

            //FLAGS
            items[i++].Init(EffectType.EffectsFlags);
            // The individual country flags appear only in help mode; the generic flag entries
            // follow in both modes.
            if (isHelp)
            {
                items[i++].Init(EffectType.Australia);
                items[i++].Init(EffectType.Canada);
                items[i++].Init(EffectType.Europe);
                items[i++].Init(EffectType.Germany);
                items[i++].Init(EffectType.UnitedKingdom);
                items[i++].Init(EffectType.UnitedStates);
            }
            items[i++].Init(EffectType.Flags);
            items[i++].Init(EffectType.FlagBackground);

            AddFrame(ref i);

            //GAMES
            items[i++].Init(EffectType.EffectsGames);
            items[i++].Init(EffectType.Lego);
            items[i++].Init(EffectType.Ministeck);
            items[i++].Init(EffectType.Puzzle);
            items[i++].Init(EffectType.SlidingPuzzle);
            items[i++].Init(EffectType.Tetris);

            //MAZES
            items[i++].Init(EffectType.EffectsMaze);
            items[i++].Init(EffectType.MazeGenerator);
            items[i++].Init(EffectType.HexagonMaze);
            items[i++].Init(EffectType.ArcadeStyle);
            items[i++].Init(EffectType.PacMan);
            items[i++].Init(EffectType.TankBattalion);
            if (isHelp) items[i++].Init(EffectType.MazeFromClipArt);
            items[i++].Init(EffectType.MazeFromShape);

            // Reflections
            items[i++].Init(EffectType.EffectsReflection);
            items[i++].Init(EffectType.Mirror);
            items[i++].Init(EffectType.TileReflection);
            items[i++].Init(EffectType.WaterReflection);
            items[i++].Init(EffectType.WetFloorReflection);

            //SPECIAL EFFECTS
            items[i++].Init(EffectType.EffectsSpecial);
            items[i++].Init(EffectType.Blueprint);
            items[i++].Init(EffectType.CloudsPortrait);
            items[i++].Init(EffectType.DiscoBall);
            items[i++].Init(EffectType.DrosteEffect);
            items[i++].Init(EffectType.FadeToEffect);
            items[i++].Init(EffectType.Movie);
            items[i++].Init(EffectType.NightVision);
            items[i++].Init(EffectType.OldPhoto);
            items[i++].Init(EffectType.OutOfBounds);
            items[i++].Init(EffectType.PhotosInTheSky);
            items[i++].Init(EffectType.SandsOfTime);
            items[i++].Init(EffectType.TheMatrix);
            items[i++].Init(EffectType.TiltShift);

            // STYLIZED EFFECTS
            items[i++].Init(EffectType.DollarBill);
            items[i++].Init(EffectType.DollarBillsInACircle);
            items[i++].Init(EffectType.BackgroundOfDollarBills);
            items[i++].Init(EffectType.MoneySky);
            items[i++].Init(EffectType.BrokenGlass);


            //STYLIZE
            items[i++].Init(EffectType.EffectsStylize);
            items[i++].Init(EffectType.Extrude);
            items[i++].Init(EffectType.FrostedGlass);
            items[i++].Init(EffectType.ImageOnFire);
            items[i++].Init(EffectType.Shatter);
            items[i++].Init(EffectType.Smooth);
            items[i++].Init(EffectType.StarLens);
            items[i++].Init(EffectType.Wind);

            //TYPOGRAPHIC
            items[i++].Init(EffectType.EffectsTypographic);
            items[i++].Init(EffectType.SkyWriting);
            items[i++].Init(EffectType.TypoEffect);
            items[i++].Init(EffectType.AsciiArt);
            items[i++].Init(EffectType.GrammyArt);
            items[i++].Init(EffectType.TypographicPortrait);
            items[i++].Init(EffectType.BusinessWordArt);
            items[i++].Init(EffectType.WordArt);

            AddDesign(ref i);

            //KALEIDOSCOPE
            items[i++].Init(EffectType.EffectsKaleidoscope);
            items[i++].Init(EffectType.Kaleidoscope30);
            items[i++].Init(EffectType.Kaleidoscope45);
            items[i++].Init(EffectType.Kaleidoscope60);
            items[i++].Init(EffectType.KaleidoscopeDouble);
            items[i++].Init(EffectType.KaleidoscopeSeamlessTile);
            items[i++].Init(EffectType.KaleidoscopePattern);
            items[i++].Init(EffectType.RandomKaleidoscope);

            AddRender(ref i);
            items[i++].Init(EffectType.MCEscher);

            items[i++].Init(EffectType.EffectsTessellation);
            items[i++].Init(EffectType.TessellationTriangles);
            items[i++].Init(EffectType.TessellationSquares);
            items[i++].Init(EffectType.TessellationHexagons);
            items[i++].Init(EffectType.Meander);

            //ITEX
            items[i++].Init(EffectType.EffectsTexture);
            items[i++].Init(EffectType.Texture);
            items[i++].Init(EffectType.Engraved);
            items[i++].Init(EffectType.WaveEngraving);
            items[i++].Init(EffectType.Emboss);
            items[i++].Init(EffectType.MosaicTiles);
            items[i++].Init(EffectType.PaintingOnCrackedWall);
            items[i++].Init(EffectType.ReliefMap);
            items[i++].Init(EffectType.WovenPhoto);
            items[i++].Init(EffectType.SeamlessTile);
            items[i++].Init(EffectType.SeamlessBackground);

            // These three entries appear only for PA in help mode. UltimateFractal and
            // PriberoGraphing are served from their own help folders by SelectedIndexChanged
            // instead of generated pages.
            if (programType == ProgramType.PA && isHelp)
            {
                items[i++].Init(EffectType.BatchWarhol);
                items[i++].Init(EffectType.UltimateFractal);
                items[i++].Init(EffectType.PriberoGraphing);
            }

            //POLAROID
            items[i++].Init(EffectType.EffectsPolaroid);
            items[i++].Init(EffectType.PolaroidPhoto);
            items[i++].Init(EffectType.SinglePhotoCollage);
            items[i++].Init(EffectType.BigPicture);
            items[i++].Init(EffectType.HangingPolaroids);
            items[i++].Init(EffectType.PolaroidStack);
            items[i++].Init(EffectType.PolaroidDrosteEffect);
            items[i++].Init(EffectType.VintagePolaroid1);
            items[i++].Init(EffectType.VintagePolaroid2);
            if (isHelp) items[i++].Init(EffectType.InsertImageAsPolaroid);
            if (isHelp) items[i++].Init(EffectType.InsertImageAsBendedPhoto);

            //COLLAGE
            if ((programType == ProgramType.PA) && isHelp)
            {
                // The collage and mosaic groups are added only inside this PA help-mode branch.
                items[i++].Init(EffectType.EffectsCollage);
                items[i++].Init(EffectType.PhotoCollage);
                items[i++].Init(EffectType.ShapeCollage);
                items[i++].Init(EffectType.FilmStripCollage);
                items[i++].Init(EffectType.PostageStampCollage);
                items[i++].Init(EffectType.StampSheetCollage);
                items[i++].Init(EffectType.PictureWallCollage);
                items[i++].Init(EffectType.GalateaCollage);
                items[i++].Init(EffectType.CollageOfHangingPolaroids);

                //MOSAIC
                items[i++].Init(EffectType.EffectsMosaic);
                items[i++].Init(EffectType.PhotoMosaic);
                items[i++].Init(EffectType.ClipArtMosaic);
                items[i++].Init(EffectType.TextMosaic);
            }



        }

        /// <summary>
        /// AndyWarhol group. In the web menu its header is moved to the first child slot of
        /// Effects, and the Effect setter redirects any Warhol effect to a fixed topic index.
        /// </summary>
        private void AddAndyWarhol(ref int i)
        {
            //ANDY WARHOL
            items[i++].Init(EffectType.AndyWarhol);
            items[i++].Init(EffectType.VectorPopArt);
            items[i++].Init(EffectType.Che);
            items[i++].Init(EffectType.Marilyn);
            items[i++].Init(EffectType.TenMarilyns);
            items[i++].Init(EffectType.Mao);
            items[i++].Init(EffectType.SelfPortrait2);
            items[i++].Init(EffectType.CocaCola);
            items[i++].Init(EffectType.DollarSign);
            items[i++].Init(EffectType.Mercedes);
            items[i++].Init(EffectType.Coupe);
            items[i++].Init(EffectType.SelfPortrait1);
            items[i++].Init(EffectType.BasicEffect);
            items[i++].Init(EffectType.TripleElvis);
            items[i++].Init(EffectType.WillyBrandt);
            items[i++].Init(EffectType.Sachiko1);
            items[i++].Init(EffectType.Sachiko2);
            items[i++].Init(EffectType.KarenKain);
            items[i++].Init(EffectType.MildredScheel);
            items[i++].Init(EffectType.Guns);
            items[i++].Init(EffectType.BrooklynBridge1);
            items[i++].Init(EffectType.BrooklynBridge2);
            items[i++].Init(EffectType.BrooklynBridge3);
            items[i++].Init(EffectType.SpeedSkater1);
            items[i++].Init(EffectType.SpeedSkater2);
            items[i++].Init(EffectType.SpeedSkater3);
        }

        /// <summary>
        /// PopArt group. In the web menu its header becomes the second child of Effects, right
        /// after the AndyWarhol group.
        /// </summary>
        private void AddPopArt(ref int i)
        {
            //POP ART
            items[i++].Init(EffectType.PopArt);
            items[i++].Init(EffectType.Lichtenstein);
            items[i++].Init(EffectType.YesWeCan);
            items[i++].Init(EffectType.Banksy);
            items[i++].Init(EffectType.AbstractBackground);
            // The website lists three background variants where the desktop list has a single
            // combined entry.
            if (isWebsite)
            {
                items[i++].Init(EffectType.PopArtBackground1);
                items[i++].Init(EffectType.PopArtBackground2);
                items[i++].Init(EffectType.PopArtBackground3);
            }
            else items[i++].Init(EffectType.PopArtBackground);
            items[i++].Init(EffectType.PopArtGirls);
            items[i++].Init(EffectType.PopArtGirlsCaramel);
            items[i++].Init(EffectType.PopArtGirlsLemon);
            items[i++].Init(EffectType.PopArtGirlsRed);
            // These six entries appear only in help mode.
            if (isHelp)
            {
                items[i++].Init(EffectType.TomSlaughter);
                items[i++].Init(EffectType.Hats);
                items[i++].Init(EffectType.Watches);
                items[i++].Init(EffectType.AdirondackChair);
                items[i++].Init(EffectType.Camera);
                items[i++].Init(EffectType.Suitcase);
            }
            items[i++].Init(EffectType.Whisky);
            items[i++].Init(EffectType.Whisky1);
            items[i++].Init(EffectType.Whisky4);
            items[i++].Init(EffectType.Whisky3);
            items[i++].Init(EffectType.Whisky2);
            items[i++].Init(EffectType.Whisky6);
            items[i++].Init(EffectType.Whisky5);
            items[i++].Init(EffectType.RobertRauschenberg);
            items[i++].Init(EffectType.AceRuminations);
            items[i++].Init(EffectType.JohnRuminations);
            items[i++].Init(EffectType.JapRuminations);
            items[i++].Init(EffectType.Panels);
            items[i++].Init(EffectType.PanelsBasic);
            items[i++].Init(EffectType.PanelsHue);
            items[i++].Init(EffectType.PanelsHueModifier);
            items[i++].Init(EffectType.PanelsPsychedelic);
            items[i++].Init(EffectType.PanelsNeonArt);
            items[i++].Init(EffectType.PanelsNeonGlow);
            items[i++].Init(EffectType.PanelsThreshold);
            items[i++].Init(EffectType.Buddha1);
            items[i++].Init(EffectType.Buddha2);
            items[i++].Init(EffectType.Elvis1);
            items[i++].Init(EffectType.Elvis2);
            items[i++].Init(EffectType.Elvis3);
            items[i++].Init(EffectType.Halftone);
            items[i++].Init(EffectType.NeonArt);
            items[i++].Init(EffectType.NeonGlow2);
            items[i++].Init(EffectType.BohemianRhapsody);
            items[i++].Init(EffectType.CocaCola2);
            items[i++].Init(EffectType.Dots);
            items[i++].Init(EffectType.Martini);
            items[i++].Init(EffectType.EndlessSummer);
        }

        /// <summary>
        /// Tools menu. PA gets the full set of grouped tools, including the object and
        /// symmetric-shape sections; other types get seven entries.
        /// </summary>
        private void AddTools(ref int i)
        {
            items[i++].Init(EffectType.Tools);
            if (programType == ProgramType.PA)
            {
                items[i++].Init(EffectType.Batch);
                items[i++].Init(EffectType.Hand);
                items[i++].Init(EffectType.MovePixels);
                items[i++].Init(EffectType.ColorPicker);
                items[i++].Init(EffectType.ToolsPalette);
                // Created with true, which places it in GetHelpItem's isSpecial branch; that
                // branch also writes the normal action steps for it before the icon list.
                items[i++].Init(EffectType.ColorPalettes, true);
                items[i++].Init(EffectType.PaletteFromImage);
                items[i++].Init(EffectType.PaletteSelection);
                items[i++].Init(EffectType.PaintBucket);
                items[i++].Init(EffectType.Pencil);
                items[i++].Init(EffectType.Line);
                items[i++].Init(EffectType.LineStyle);
                items[i++].Init(EffectType.Measure);
                // Eraser
                items[i++].Init(EffectType.ToolsEraser);
                items[i++].Init(EffectType.Eraser);
                items[i++].Init(EffectType.MagicEraser);
                // Brush
                items[i++].Init(EffectType.ToolsBrush);
                items[i++].Init(EffectType.Brush);
                items[i++].Init(EffectType.ToolsAirbrush);
                items[i++].Init(EffectType.Effectbrush);
                items[i++].Init(EffectType.Historybrush);
                items[i++].Init(EffectType.SplatterBrush);
                items[i++].Init(EffectType.CloneStampTool);
                // Distort
                items[i++].Init(EffectType.ToolsDistort);
                items[i++].Init(EffectType.Liquify);
                items[i++].Init(EffectType.CornerPin);
                items[i++].Init(EffectType.MeshWarp);
                // Retouch
                items[i++].Init(EffectType.ToolsRetouch);
                items[i++].Init(EffectType.SmudgeTool);
                items[i++].Init(EffectType.BlurTool);
                items[i++].Init(EffectType.SharpenTool);
                items[i++].Init(EffectType.HealingBrush);
                items[i++].Init(EffectType.SpotHealingBrush);
                items[i++].Init(EffectType.ContentAwareFill);
                // Magic Pen
                items[i++].Init(EffectType.ToolsMagicPen);
                items[i++].Init(EffectType.ClipArtPen);
                items[i++].Init(EffectType.RetroPen);
                items[i++].Init(EffectType.TetrisPen);
                items[i++].Init(EffectType.RedEyeRemoval);
                items[i++].Init(EffectType.Vectorize);
                // Shape
                items[i++].Init(EffectType.ToolsShape);
                items[i++].Init(EffectType.D3Object);
                items[i++].Init(EffectType.Shape1);
                items[i++].Init(EffectType.Shape);
                items[i++].Init(EffectType.MCShape);
                items[i++].Init(EffectType.GridLines);
                items[i++].Init(EffectType.CircularShape);
                // Gradient
                items[i++].Init(EffectType.ToolsGradient);
                items[i++].Init(EffectType.SolidColor);
                items[i++].Init(EffectType.MCGradient);
                items[i++].Init(EffectType.Gradient);
                items[i++].Init(EffectType.FourColorGradient);
                items[i++].Init(EffectType.ConicalGradient);
                items[i++].Init(EffectType.TransparencyGradient);
                // ClipArt
                items[i++].Init(EffectType.ToolsClipArt);
                items[i++].Init(EffectType.ClipArt1);
                items[i++].Init(EffectType.ClipArt2);
                items[i++].Init(EffectType.AddClipArt);
                items[i++].Init(EffectType.OrganizeClipArt);

                //OBJECT
                AddObject(ref i);

                //SYMMETRIC SHAPE
                AddSymmetricShape(ref i);

                items[i++].Init(EffectType.OutlineTool);
            }
            else
            {
                items[i++].Init(EffectType.ColorPicker);
                items[i++].Init(EffectType.LineStyle);
                items[i++].Init(EffectType.ToolsShape);
                items[i++].Init(EffectType.Shape);
                items[i++].Init(EffectType.ToolsGradient);
                items[i++].Init(EffectType.MCGradient);
                items[i++].Init(EffectType.OutlineTool);
            }
        }

        /// <summary>
        /// Text menu; PA adds dingbats and the path, polygon, bezier, ellipse and spiral text
        /// entries.
        /// </summary>
        private void AddText(ref int i)
        {
            //TEXT
            items[i++].Init(EffectType.TextMain);
            if (programType == ProgramType.PA)
            {
                items[i++].Init(EffectType.Text);
                items[i++].Init(EffectType.Dingbats);
                items[i++].Init(EffectType.TextArt);
                items[i++].Init(EffectType.TextDrawAlongPath);
                items[i++].Init(EffectType.TextPolygon);
                items[i++].Init(EffectType.TextPolyline);
                items[i++].Init(EffectType.TextBezier);
                items[i++].Init(EffectType.TextEllipse);
                items[i++].Init(EffectType.TextSpiral);
            }
            else
            {
                items[i++].Init(EffectType.Text);
                items[i++].Init(EffectType.TextArt);
            }
        }

        /// <summary>
        /// Symmetric shape tools, added inside AddTools right after the object section.
        /// </summary>
        private void AddSymmetricShape(ref int i)
        {
            items[i++].Init(EffectType.ToolsSS);
            items[i++].Init(EffectType.SSNSidedPolygon);
            items[i++].Init(EffectType.SSNPointedStar);
            items[i++].Init(EffectType.SSNPointedCross);
            items[i++].Init(EffectType.SSNSidedShape2);
            items[i++].Init(EffectType.SSNSidedShape3);
            items[i++].Init(EffectType.SSNSidedShape4);
            items[i++].Init(EffectType.SSSymmetricShapeToPolygon);
            items[i++].Init(EffectType.SSSymmetricShapeToBezier);
            items[i++].Init(EffectType.SSSymmetricShapeToSelection);
        }

        /// <summary>
        /// Path tools, added inside AddTools under the ToolsPath header.
        /// </summary>
        private void AddObject(ref int i)
        {
            items[i++].Init(EffectType.ToolsPath);
            items[i++].Init(EffectType.PathPolygon);
            items[i++].Init(EffectType.PathPolyline);
            items[i++].Init(EffectType.PathBezier);
            items[i++].Init(EffectType.PathInsertPoint);
            items[i++].Init(EffectType.PathRemovePoint);
            items[i++].Init(EffectType.PathLineBefore);
            items[i++].Init(EffectType.PathLineAfter);
            items[i++].Init(EffectType.PathCurveBefore);
            items[i++].Init(EffectType.PathCurveAfter);
            items[i++].Init(EffectType.PathSymmetricPoint);
            items[i++].Init(EffectType.PathAsymmetricPoint);
            items[i++].Init(EffectType.PathCuspPoint);
            items[i++].Init(EffectType.PathOpenPath);
            items[i++].Init(EffectType.PathSavePath);
            items[i++].Init(EffectType.PathPolygonToBezier);
            items[i++].Init(EffectType.PathFlipHorizontalPolygon);
            items[i++].Init(EffectType.PathFlipVerticalPolygon);
        }

        /// <summary>
        /// Selection menu entries; only the PA list calls this.
        /// </summary>
        private void AddSelection(ref int i)
        {
            //SELECTION
            items[i++].Init(EffectType.Selection);
            items[i++].Init(EffectType.SelectionSelectAll);
            items[i++].Init(EffectType.SelectionRectangle);
            items[i++].Init(EffectType.SelectionEllipse);
            items[i++].Init(EffectType.SelectionLasso);
            items[i++].Init(EffectType.MagicWand);
            items[i++].Init(EffectType.SelectionBrush);
            items[i++].Init(EffectType.SelectionText);
            items[i++].Init(EffectType.SelectionClipArt);
            items[i++].Init(EffectType.SelectionPolygon);
            items[i++].Init(EffectType.SelectionOpenPolygon);
            items[i++].Init(EffectType.SelectionSavePolygon);
            items[i++].Init(EffectType.SelectionCurve);
            items[i++].Init(EffectType.SelectionExpandContract);
            items[i++].Init(EffectType.SelectionInvert);
            items[i++].Init(EffectType.SelectionDeselect);
            items[i++].Init(EffectType.SelectionErase);
        }

        /// <summary>
        /// Adjust section. Curves and Levels appear only in help mode; the colorize and noise
        /// sub-groups follow, then four soften and sharpen entries.
        /// </summary>
        private void AddAdjust(ref int i)
        {
            //ADJUST
            items[i++].Init(EffectType.Adjust);
            items[i++].Init(EffectType.HSLCorrection);
            items[i++].Init(EffectType.BrightnessContrast);
            items[i++].Init(EffectType.GammaCorrection);
            if (isHelp) items[i++].Init(EffectType.Curves);
            if (isHelp) items[i++].Init(EffectType.Levels);
            items[i++].Init(EffectType.Histogram);
            items[i++].Init(EffectType.RedGreenBlue);
            items[i++].Init(EffectType.CyanMagentaYellowKey);
            items[i++].Init(EffectType.TransparencyFromColor);

            AddColorize(ref i);
            AddAddRemoveNoise(ref i);

            //SOFTEN & SHARPEN
            items[i++].Init(EffectType.Mean);
            // Second occurrence of GaussianBlur; lookups by type reach the entry in AddEffects
            // first, because that runs earlier in both Init methods.
            items[i++].Init(EffectType.GaussianBlur);
            items[i++].Init(EffectType.Sharpen);
            items[i++].Init(EffectType.UnsharpMask);
        }

        /// <summary>
        /// Colorize sub-group of Adjust; MCGradientColorize is also added to AddEffects with
        /// ToolsGradient as its second argument.
        /// </summary>
        private void AddColorize(ref int i)
        {
            items[i++].Init(EffectType.Colorize);
            items[i++].Init(EffectType.MCGradientColorize);
            items[i++].Init(EffectType.Hue);
            items[i++].Init(EffectType.Red);
            items[i++].Init(EffectType.Green);
            items[i++].Init(EffectType.Blue);
            items[i++].Init(EffectType.Cyan);
            items[i++].Init(EffectType.Magenta);
            items[i++].Init(EffectType.Yellow);
        }

        /// <summary>
        /// Noise sub-group of Adjust; EdgePreservingBlur here repeats the type already added under
        /// Effects.
        /// </summary>
        private void AddAddRemoveNoise(ref int i)
        {
            items[i++].Init(EffectType.AddRemoveNoise);
            items[i++].Init(EffectType.AddNoise);
            items[i++].Init(EffectType.Despeckle);
            items[i++].Init(EffectType.EdgePreservingBlur);
            items[i++].Init(EffectType.Median);
        }

        /// <summary>
        /// Help menu entries. The About entry depends on program type, and a type that is neither
        /// PA nor WA gets none.
        /// </summary>
        private void AddHelp(ref int i)
        {
            //HELP
            items[i++].Init(EffectType.Help);
            items[i++].Init(EffectType.HelpIndex);
            items[i++].Init(EffectType.HelpLanguage);
            items[i++].Init(EffectType.HelpEnglish);
            items[i++].Init(EffectType.HelpFrench);
            items[i++].Init(EffectType.HelpGerman);
            items[i++].Init(EffectType.HelpSpanish);
            items[i++].Init(EffectType.HelpItalian);
            items[i++].Init(EffectType.HelpPortuguese);
            items[i++].Init(EffectType.HelpRussian);
            items[i++].Init(EffectType.HelpDutch);
            items[i++].Init(EffectType.HelpOrder);
            items[i++].Init(EffectType.HelpEnterKey);
            if (programType == ProgramType.PA)
                items[i++].Init(EffectType.HelpAboutPopArtStudio);
            else if (programType == ProgramType.WA)
                items[i++].Init(EffectType.HelpAboutWordArtist);
        }

        /// <summary>
        /// Getter returns the last non-Warhol effect set. The setter shows the topic for an effect
        /// and scrolls the tree to it.
        /// </summary>
        public EffectType Effect
        {
            get { return currentEffect; }
            set
            {
                try
                {
                    // Warhol effects have no topic of their own here; they open index 1 for PA and
                    // index 11 for WA and leave currentEffect unchanged.
                    if (Utility.IsWarholEffect(value))
                    {
                        if (programType == ProgramType.PA)
                            SelectedIndexChanged(1, true);
                        else if (programType == ProgramType.WA)
                            SelectedIndexChanged(11, true);
                    }
                    else
                    {
                        currentEffect = value;
                        int effectIndex = -1;
                        // Finds the first item with this effect type. For effect types added more
                        // than once, the later entries are never chosen here.
                        for (int i = 0; i < count; ++i)
                            if (items[i].effectType == currentEffect)
                            {
                                effectIndex = i;
                                break;
                            }
                        // No matching item writes a not-found page built from htmlStart, closing
                        // the tables and body directly.
                        if (effectIndex == -1)
                            webBrowser.Document.Write(htmlStart(true) + "<tr><td>" + lp.Text(LanguageItem.NoTopicsFound) + "</td></tr></table></body></html>");
                        else
                        {
                            SelectedIndexChanged(effectIndex, true);
                            // The tree is searched by the item's name with its full length as the
                            // prefix length, so only nodes whose upper-cased, trimmed text equals
                            // the name or starts with it match.
                            System.Windows.Forms.TreeNode node = FindNode(null, items[effectIndex].Name, items[effectIndex].Name.Length);
                            if (node != null)
                                node.EnsureVisible();
                        }
                    }
                }
                catch
                {
                    // Any exception leaves the browser with an empty document instead of a partial
                    // page.
                    webBrowser.Document.Write("");
                }
            }
        }

        /// <summary>
        /// Shows a topic by display name, trying exact Name matches over the whole list first, then
        /// Group2, then Group1. A name matching one item's Name and another item's Group2 therefore
        /// always opens the first.
        /// </summary>
        public void SelectedIndexChanged(string name)
        {
            try
            {
                for (int i = 0; i < count; ++i)
                {
                    if (name == items[i].Name)
                    {
                        SelectedIndexChanged(i, true);
                        return;
                    }
                }
                for (int i = 0; i < count; ++i)
                {
                    if (name == items[i].Group2)
                    {
                        SelectedIndexChanged(i, true);
                        return;
                    }
                }
                for (int i = 0; i < count; ++i)
                {
                    if (name == items[i].Group1)
                    {
                        SelectedIndexChanged(i, true);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Depth-first, pre-order search starting at parent or, when parent is null, at the roots.
        /// A node matches when its trimmed, upper-cased text equals s, or when its first len
        /// characters equal s; for example s "GAUSSIAN" with len 8 matches the node "Gaussian
        /// Blur". s is compared as given, so it must already be upper-case to match.
        /// </summary>
        private System.Windows.Forms.TreeNode FindNode(System.Windows.Forms.TreeNode parent, String s, int len)
        {
            try
            {
                // This local count is the number of child nodes to visit; it hides the count field
                // inside this method.
                int count = 0;
                if (parent != null)
                {
                    // The parent itself is tested before its children, which covers the recursive
                    // calls made below.
                    count = parent.Nodes.Count;
                    String t = parent.Text.Trim().ToUpper();
                    if (t == s || (t.Length >= len && t.Substring(0, len) == s))
                        return parent;
                }
                else
                    count = treeView.Nodes.Count;

                for (int i = 0; i < count; ++i)
                {
                    System.Windows.Forms.TreeNode node = (parent != null) ? parent.Nodes[i] : treeView.Nodes[i];
                    String t = node.Text.Trim().ToUpper();
                    if (t == s || (t.Length >= len && t.Substring(0, len) == s))
                        return node;
                    // The first match in a subtree ends the search, so earlier siblings and their
                    // descendants win over later ones.
                    System.Windows.Forms.TreeNode inner = FindNode(node, s, len);
                    if (inner != null)
                        return inner;
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
            // Reached when nothing matches or an exception was reported.
            return null;
        }

        /// <summary>
        /// An item is a group when any other item names its effect type as Parent. Each call scans
        /// the whole list, so calling it per child makes Children quadratic in count.
        /// </summary>
        private bool IsGroup(int index)
        {
            EffectType effectType = items[index].effectType;
            for (int i = 0; i < count; ++i)
                if ((i != index) && (items[i].Parent == effectType))
                    return true;
            return false;
        }

        /// <summary>
        /// Delegates to the first item with this effect type, passing the whole array, because
        /// HelpItem.HasChildren works from the items themselves; an unknown type gives false.
        /// </summary>
        public bool HasChildren(EffectType effecType)
        {
            for (int i = 0; i < count; ++i)
                if (items[i].effectType == effecType)
                    return items[i].HasChildren(items);

            return false;
        }

        /// <summary>
        /// The first item in list order whose Parent is this type, or EffectType.Null when none has
        /// it or an error occurs.
        /// </summary>
        public EffectType FirstChild(EffectType effecType)
        {
            try
            {
                for (int i = 0; i < count; ++i)
                {
                    if (items[i].Parent == effecType)
                        return items[i].effectType;
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
            return EffectType.Null;
        }
        
        /// <summary>
        /// For Effects, returns every item in the list that has no children, from all sections, not
        /// only those under Effects. For any other type it returns the direct children in list
        /// order. An error returns the items collected so far.
        /// </summary>
        public List<EffectType> Children(EffectType effecType)
        {
            List<EffectType> list = new List<EffectType>();

            try
            {
                if (effecType == EffectType.Effects)
                {
                    for (int i = 0; i < count; ++i)
                        if (!items[i].HasChildren(items))
                            list.Add(items[i].effectType);
                }
                else
                {
                    for (int i = 0; i < count; ++i)
                        if (items[i].Parent == effecType)
                            list.Add(items[i].effectType);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
            return list;
        }
       
        /// <summary>
        /// Same test as IsGroup, with errors reported and treated as no children; GetUrl uses it to
        /// set the leaf flag.
        /// </summary>
        private bool Children(int index)
        {
            try
            {
                EffectType effectType = items[index].effectType;
                for (int i = 0; i < count; ++i)
                    if ((i != index) && (items[i].Parent == effectType))
                        return true;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
            return false;
        }

        /// <summary>
        /// Writes the children of items[index]. In help mode each child is a row with an icon and
        /// its path link. Otherwise children are laid out as a seven-column grid of thumbnails,
        /// with sub-groups flattened into the same grid by a recursive call. k carries the last
        /// used grid cell in and out, so the recursion continues the numbering.
        /// </summary>
        private void Children(int index, System.Text.StringBuilder html, bool isTopLevel, ref int k)
        {
            // At the top level numbering starts at -1, so the first child becomes cell 0; a nested
            // call starts from the caller's cell.
            int cell = isTopLevel ? -1 : k;
            int columns = 7;

            try
            {
                EffectType effectType = items[index].effectType;
                EffectType image = EffectType.Image;
                EffectType adjust = EffectType.Adjust;
                EffectType andyWarhol = EffectType.AndyWarhol;
                EffectType popArt = EffectType.PopArt;
                // When the live-effects gallery lists Effects, children of Image, Adjust,
                // AndyWarhol and PopArt are included as well, so one page shows every effect.
                bool isEffects = !isHelp && effectType == EffectType.Effects;
                // Saved so the icon folder switch below can be undone at the end; a nested call
                // saves the already switched value, so only the top-level call restores the
                // original.
                string oldIconPath = this.iconPath;
                for (int i = 0; i < count; ++i)
                {
                    if (i != index)
                    {
                        EffectType parent = items[i].Parent;
                        if ((parent == effectType) || (isEffects && ((parent == image) || (parent == adjust) || (parent == andyWarhol) || (parent == popArt))))
                        {
                            ++cell;
                            // The first child at the top level opens the wrapping cell and table
                            // that are closed after the loop.
                            if (isTopLevel && cell == 0)
                            {
                                html.AppendLine("<tr><td colspan=\"2\">" + TableString(1, 2));
                            }
                            // Help layout: a plus icon linked to the child when it is itself a
                            // group, else its icon when one exists, else an empty cell, then the
                            // path link from GetUrl style 2.
                            if (isHelp)
                            {
                                html.AppendLine("<tr>");
                                if (IsGroup(i))
                                    html.AppendLine(ImageString("plus-blue.png", true, true, i, false));
                                else if (FileExists(items[i].Icon, true))
                                    html.AppendLine(ImageString(items[i].Icon, true, true, -1, false));
                                else
                                    html.Append("<td></td>");

                                html.Append(GetUrl(i, 2));
                                html.Append("</tr>");
                            }
                            else
                            {
                                // Gallery thumbnails come from the effects icon folder, not from
                                // the help icon folder.
                                iconPath = "Effects/Icons/";
                                // A spacer row before the first real thumbnail; groups are
                                // excluded because they take no cell of their own.
                                if (cell == 0 && !IsGroup(i))
                                    html.AppendLine("<tr><td colspan=\"" + columns.ToString() + "\"><img alt=\"\" height=\"5\" src=\"" + imagePath + "transgif1x1.gif\" width=\"5\" border=\"0\"></td></tr>");
                                // Cells 0, 7, 14 and so on start a new row.
                                if ((cell % columns) == 0)
                                    html.Append("<tr>");
                                // A sub-group gives up the cell just counted, so its first child
                                // takes that slot. For example, at cell 3 the group steps back to
                                // 2, the recursion numbers its children 3, 4, 5 and so on, and
                                // cell receives the last number used.
                                if (IsGroup(i))
                                {
                                    --cell;
                                    Children(i, html, false, ref cell);
                                }
                                else
                                    AddShadowImage(html, i, cell, items[i].effectType.ToString().ToLower() + ".png");
                                // Cells 6, 13, 20 and so on end a row with a filler cell that
                                // takes the remaining width. A group is skipped here because its
                                // recursive call already closed any row it completed.
                                if ((((cell + 1) % columns) == 0) && (!IsGroup(i)))
                                    html.Append("<td width=\"100%\">&nbsp;</td></tr>");
                            }
                        }
                    }
                }
                // Only the top-level call closes the wrapping table, and only when at least one
                // child was written.
                if (isTopLevel && (cell != -1))
                {
                    if ((!isHelp) && ((cell + 1) % columns != 0))
                    {
                        // Pads the last, partly filled row to the full width. For example, with
                        // cell = 9 the row holds 3 cells, so cells 3 to 5 are added empty and the
                        // closing cell takes the rest.
                        for (int i = (cell + 1) % columns; i < columns - 1; ++i)
                            html.Append("<td></td>");
                        html.Append("<td width=\"100%\"></td>");
                        html.Append("</tr>");
                    }

                    html.AppendLine("</table></td></tr>");
                }
                // Returns the last cell used, so a calling level continues from it.
                k = cell;

                // Help mode never changes iconPath, so it is restored only for the gallery.
                if (!isHelp)
                    iconPath = oldIconPath;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Writes one gallery cell: the thumbnail linked to item i, with shadow images to its
        /// right, below and at the corner in a 2x2 table, and the linked caption beneath. The cell
        /// index j is not used in the markup.
        /// </summary>
        private void AddShadowImage(System.Text.StringBuilder sb, int i, int j, string src)
        {
            try
            {
                string description = items[i].Name;
                // Children of Panels get the name for EffectType.Panels and a dash before their
                // own name, so the caption and tooltip show which group they belong to.
                if (items[i].Parent == EffectType.Panels)
                    description = lp.Name(EffectType.Panels) + " - " + description;
                sb.AppendLine("<td valign=\"top\">");
                sb.AppendLine("<table align=\"left\" cellspacing=\"0\" cellpadding=\"0\" border=\"0\"/>");
                sb.AppendLine("<tr>");
                sb.AppendLine("<td>");
                sb.AppendLine("<table align=\"left\" cellspacing=\"0\" cellpadding=\"0\" border=\"0\"/>");
                sb.AppendLine("<tr>");
                // The link tag from GetUrl is closed here with an explicit closing tag, because
                // GetUrl returns only the opening tag.
                sb.AppendLine("<td>" + GetUrl(i) + "<img alt=\"\" title=\"" + description + "\" src=\"" + iconPath + src + "\" border=\"0\"/></a></td>");
                sb.AppendLine("<td><img alt=\"\" border=\"0\" src=\"images/shadow100_1.png\" /></td>");
                sb.AppendLine("</tr>");
                sb.AppendLine("<tr>");
                sb.AppendLine("<td><img alt=\"\" border=\"0\" src=\"images/shadow100_2.png\" /></td>");
                sb.AppendLine("<td><img alt=\"\" border=\"0\" src=\"images/shadow_corner.png\" /></td>");
                sb.AppendLine("</tr>");
                sb.AppendLine("</table>");
                sb.AppendLine("</td>");
                sb.AppendLine("<td>&nbsp;&nbsp;</td>");
                sb.AppendLine("</tr>");
                sb.AppendLine("<tr><td colspan=\"2\" align=\"center\">" + GetUrl(i) + description + "</a></td></tr>");
                sb.AppendLine("<tr><td colspan=\"2\">&nbsp;</td></tr>");
                sb.AppendLine("</table>");
                sb.AppendLine("</td>");
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Decides whether item i is related to a topic name. The name is split on spaces, and any
        /// word of four or more characters that appears in the item's Name, Group2 or Group3
        /// counts. For example Water Reflection yields Water and Reflection, while a three-letter
        /// word is ignored.
        /// </summary>
        private bool IsMatch(int i, String text)
        {
            char[] delimiterChars = { ' ' };
            string[] words = text.Split(delimiterChars);
            // The color words in the current language are excluded, so names that merely share
            // that word are not listed as related.
            string color = lp.Text(LanguageItem.Color).ToLower();
            string colors = lp.Text(LanguageItem.Colors).ToLower();

            for (int j = 0; j < words.Length; ++j)
            {
                if (words[j].Length >= 4)
                {
                    // Lower-casing is used only to compare with the excluded words; the Contains
                    // tests below use the original word and are case-sensitive.
                    string word = words[j].ToLower();
                    //Avoiding "Picture Frame" being listed as a "Related Item" for Effects such as Color Frame
                    if (word != color && word != colors)
                    {
                        if (
                          (items[i].Name.Contains(words[j]) ||
                          items[i].Group2.Contains(words[j]) ||
                          items[i].Group3.Contains(words[j])))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        
        /// <summary>
        /// Appends a path link row for a name, with the same Name, then Group2, then Group1
        /// priority as SelectedIndexChanged(string). An empty name writes nothing.
        /// </summary>
        private void AppendSeeAlso(String name, System.Text.StringBuilder html)
        {
            if (name.Length == 0)
                return;
            try
            {
                for (int i = 0; i < count; ++i)
                {
                    if (name == items[i].Name)
                    {
                        html.AppendLine(GetUrl(i, 1));
                        return;
                    }
                }
                for (int i = 0; i < count; ++i)
                {
                    if (name == items[i].Group2)
                    {
                        html.AppendLine(GetUrl(i, 1));
                        return;
                    }
                }
                for (int i = 0; i < count; ++i)
                {
                    if (name == items[i].Group1)
                    {
                        html.AppendLine(GetUrl(i, 1));
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Opening link tag for item i. Website links carry the help flag, a leaf flag, the
        /// language and the effect name; for example the Effects group in language 0 gives
        /// item.aspx?help=1&amp;leaf=0&amp;lang=0&amp;effect=Effects. Desktop links use the bare
        /// index, so item 42 gets href 42, matching the index stored in tree node Tags.
        /// </summary>
        private string GetUrl(int i)
        {
            if (isWebsite)
            {
                // leaf is 0 when the item has children and 1 otherwise.
                string leaf = Children(i) ? "0" : "1";
                return "<a class=\"whitelink\" href=\"item.aspx?help=" +  (isHelp ? "1" : "0") + "&leaf=" + leaf + "&lang=" + lp.Language.ToString() + "&effect=" + items[i].effectType.ToString() + "\">";
            }
            else return "<a href=\"" + i.ToString() + "\">";
        }

        /// <summary>
        /// Wraps GetUrl(i) in a colored span. Style 2 gives a cell with the item's Path, style 3 a
        /// row with its Name, style 4 only the opening span for callers that supply their own link
        /// and closing tags, and any other style a row with its Path.
        /// </summary>
        private string GetUrl(int i, int style)
        {
            string greenFont = "<span style=\"color: #0000C0; " + fontStyle + "\">";
            if (style == 2)
                return "<td width=\"100%\">" + GetUrl(i) + greenFont + items[i].Path + "</span></a></td>";
            else if (style == 3)
                return "<tr><td>" + GetUrl(i) + greenFont + items[i].Name + "</span></a></td></tr>";
            else if (style == 4)
                return greenFont;
            return "<tr><td>" + GetUrl(i) + greenFont + items[i].Path + "</span></a></td></tr>";
        }

        /// <summary>
        /// Shows item i and, when updateHistory is set, records it. Out-of-range values, including
        /// -1 for the all-topics page, change nothing, though the tree still gets focus.
        /// </summary>
        public void SelectedIndexChanged(int i, bool updateHistory)
        {
            try
            {
                if (i >= 0 && i < count)
                {
                    curIndex = i;
                    // Recording overwrites the forward history. For example, history 5, 12, 30
                    // with hisIndex 0 after going back, then selecting 8, gives 5, 8 with -1 after
                    // it, so Forward has nowhere to go.
                    if (updateHistory && hisIndex + 1 < history.Length)
                    {
                        hisIndex++;
                        history[hisIndex] = i;
                        if (hisIndex + 1 < history.Length)
                            history[hisIndex + 1] = -1;
                        btnBack.Enabled = (hisIndex > 0);
                        btnForward.Enabled = false;
                    }
                    // How-do-i topics open prebuilt files named by index and language; for example
                    // index 3 in language 2 opens item3_2.htm in helpPath. WA has a single
                    // how-do-i page, item11_ with the language number.
                    if (i > 0 && i <= HOWDOI_COUNT)
                    {
                        if (programType == ProgramType.PA)
                            webBrowser.Navigate(helpPath + "item" + i.ToString() + "_" + lp.Language.ToString() + ".htm");
                        else if (programType == ProgramType.WA)
                            webBrowser.Navigate(helpPath + "item11_" + lp.Language.ToString() + ".htm");
                    }
                    else if (items[i].effectType == EffectType.UltimateFractal)
                    {
                        // UltimateFractal and PriberoGraphing have their own help files per
                        // language under the startup folder instead of a generated page.
                        string fileName = staticVariables.startupPath + "\\Fractals\\Help\\help" + lp.Language.ToString() + ".htm";
                        webBrowser.Navigate(fileName);
                    }
                    else if (items[i].effectType == EffectType.PriberoGraphing)
                    {
                        string fileName = staticVariables.startupPath + "\\Graphing\\Help\\help" + lp.Language.ToString() + ".htm";
                        webBrowser.Navigate(fileName);
                    }
                    else
                    {
                        // Builds or reuses the cached page, then replaces the current document
                        // with it; the full refresh follows the write.
                        GetHelpItem(i);
                        webBrowser.Document.OpenNew(false);
                        webBrowser.Document.Write(helpItem1[i]);
                        webBrowser.Refresh(WebBrowserRefreshOption.Completely);
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
            // Outside the try, so focus returns to the tree even when showing the page failed.
            treeView.Focus();
        }

        /// <summary>
        /// Linear search for the first item of this type. A missing type returns 0 rather than -1,
        /// so callers get item 0 instead of an error.
        /// </summary>
        public int GetItemIndex(EffectType effectType)
        {
            try
            {
                for (int i = 0; i < count; i++)
                {
                    if (items[i].effectType == effectType)
                        return i;
                }
            }
            catch { };
            return 0;
        }

        /// <summary>
        /// Builds the page for an effect without the document wrapper, using the given filter for
        /// options, and returns it; an exception returns its message in place of the page.
        /// </summary>
        public string GetWebHelpItem(EffectType effectType, IFilter webFilter)
        {
            try
            {
                int index = GetItemIndex(effectType);
                // GetItemIndex yields 0 for an unknown effect, so this case returns the page of
                // item 0.
                GetHelpItem(index, false, webFilter);
                return helpItem1[index];
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Desktop form: full document, with the filter looked up from filterCollection.
        /// </summary>
        public void GetHelpItem(int i)
        {
            GetHelpItem(i, true, null);
        }

        /// <summary>
        /// Builds and caches the two page forms for item i: a heading with icon and description,
        /// then special icon lists, child listings or numbered action steps with option details,
        /// then related items. sb collects the full page and sb3 the fragment without breadcrumb
        /// and related items; sb2 is scratch space for each section before it is copied into one or
        /// both.
        /// </summary>
        public void GetHelpItem(int i, bool body, IFilter webFilter)
        {
            try
            {
                // Out-of-range indices leave both caches untouched.
                if (i >= 0 && i < count)
                {
                    // begin First Row
                    string firstRow = Row();
                    // The two spacer rows used between sections: firstRow is a 5-pixel
                    // single-column row, secondRow the same height across two columns.
                    string secondRow = Row(2);

                    // The page is rebuilt when either cached form is empty. An item whose sb3 ends
                    // up empty, which happens in website mode when nothing is added to it, is
                    // therefore rebuilt on every call.
                    if (String.IsNullOrEmpty(helpItem1[i]) || String.IsNullOrEmpty(helpItem2[i]))
                    {
                        string name = items[i].Name;

                        //Set Description
                        string description = items[i].Description;
                        // A group with no description of its own gets the ChildItems text from lp.
                        if (description.Length == 0 && items[i].HasChildren(items))
                            description = lp.Text(LanguageItem.ChildItems);

                        // Descriptions may embed the placeholder <path>, which becomes the image
                        // folder so their images resolve in both desktop and website mode.
                        if (description.IndexOf("<path>") != -1)
                            description = description.Replace("<path>", imagePath);

                        // Despite its name, this is the step number printed before the options
                        // list: 2 normally, 3 when a second action step is written.
                        string colspan = "2";

                        // begin if not a group
                        bool isGroup = IsGroup(i);

                        // The page starts with htmlStart; when body is true and the mode is
                        // desktop, this includes the doctype and opening body.
                        System.Text.StringBuilder sb = new System.Text.StringBuilder(htmlStart(body));
                        System.Text.StringBuilder sb2 = new System.Text.StringBuilder();

                        // begin first row
                        string text = "";

                        // icon, name and heading
                        System.Text.StringBuilder sb3 = new System.Text.StringBuilder();

                        // The heading block is written for every help item, but in the
                        // live-effects gallery only for leaves, so a group page there shows just
                        // its thumbnails.
                        if (isHelp || !isGroup)
                        {
                            if (isHelp)
                            {

                                // The breadcrumb starts with the item's own link and grows to the
                                // left. For an item C whose Parent is B, whose Parent is A with no
                                // parent of its own, it reads A > B > C, each part a link.
                                string groupRow = GetUrl(i) + grayFont + items[i].Name + "</font></a></font></td></tr>";
                                EffectType effectType = items[i].Parent;
                                // Each step finds the first other item with the current parent
                                // type and moves up to that item's parent. The Parent links must
                                // not form a cycle, or this loop never ends.
                                while (effectType != EffectType.Null)
                                {
                                    bool isFound = false;
                                    for (int j = 0; j < this.count; j++)
                                    {
                                        if (j != i && items[j].effectType == effectType)
                                        {
                                            groupRow = GetUrl(j) + grayFont  + items[j].Name + "</font></a> > " + groupRow;
                                            effectType = items[j].Parent;
                                            isFound = true;
                                            break;
                                        }

                                    }
                                    // A parent type with no matching item ends the chain.
                                    if (!isFound) effectType = EffectType.Null;
                                    
                                }
                                // The breadcrumb goes only into sb, so the all-topics page built
                                // from helpItem2 has none.
                                groupRow = "<tr><td colspan=\"2\">" + grayFont + groupRow;
                                sb.AppendLine(groupRow);
                              
                            }
                            // With an icon, the heading row holds the icon cell and the name;
                            // without one, the name spans both columns.
                            if (FileExists(items[i].Icon, true))
                            {
                                text = "<tr>" + ImageString(items[i].Icon, true, true, -1) + "<td align=\"left\" width=\"100%\"><b><font color=\"#000066\" size=\"3\">" + name + "</font></b></td></tr>";
                            }
                            else
                            {
                                text = "<tr><td align=\"left\" colspan=\"2\"><b><font color=\"#000066\" size=\"3\">" + name + "</font></b></td></tr>";
                            }
                           
                            sb.AppendLine(text);
                            if (!isWebsite) sb3.AppendLine(text);

                            // The description sits in a shaded, full-width table inside a
                            // two-column cell.
                            text = "<tr><td colspan=\"2\">" + TableString(0, 4, "#d4e0ff", "100%") + "<tr><td>" + description + "</td></tr></table></td></tr>";
                            sb.AppendLine(text);
                            if (!isWebsite) sb3.AppendLine(text);

                            // The item's illustration images and captions; WriteImage writes
                            // nothing when there is no image string.
                            WriteImage(sb2, 2, items[i].EffectImage, items[i].EffectImageText, false);
                            sb.AppendLine(sb2.ToString());
                            if (!isWebsite) sb3.AppendLine(sb2.ToString());
                        }

                        // begin action sections
                        if (items[i].isSpecial)
                        {
                            // Web Cam and Color Palettes
                            if (items[i].effectType == EffectType.WebcamSnapshot || items[i].effectType == EffectType.ColorPalettes)
                            {
                                // The webcam and color palettes topics also get the normal
                                // numbered action steps. isSpecial is cleared for the AddAction1
                                // call and set again afterwards, while hasAction stays set.
                                sb2 = new System.Text.StringBuilder();
                                items[i].hasAction = true;
                                items[i].isSpecial = false;
                                AddAction1(sb2, sb, sb3, i, name);
                                items[i].isSpecial = true;
                            }

                            // Special topics replace the child listing and options with a table of
                            // icon rows chosen by effect type.
                            sb2 = new System.Text.StringBuilder();
                            sb2.AppendLine(secondRow);
                            if (items[i].effectType == EffectType.ShortcutandFunctionKeys)
                            {
                                sb2.AppendLine("<tr><td colspan=\"2\">" + lp.Text(LanguageItem.ListOfKeyboardShortcuts) + "</td></tr>");
                                sb2.AppendLine(secondRow);
                            }

                            sb2.AppendLine("<tr><td colspan=\"2\">");
                            sb2.AppendLine(TableString(1, 1));

                            if (items[i].effectType == EffectType.ShortcutandFunctionKeys)
                            {

                                // One row per effect type from LP.ShortcutKeys, each showing its
                                // HelpItem shortcut text.
                                EffectType[] keys = LP.ShortcutKeys();
                                for (int j = 0; j < keys.Length; ++j)
                                    AddShortcutKeys(sb2, keys[j], "");

                                // The zoom entries are added with explicit + and - key text
                                // instead of their stored shortcut text.
                                AddShortcutKeys(sb2, EffectType.ViewZoomIn, "+");
                                AddShortcutKeys(sb2, EffectType.ViewZoomOut, "-");
                            }
                            else if (items[i].effectType == EffectType.ToolbarText)
                            {
                                TextToolbarButtons(sb2);
                            }
                            else if (items[i].effectType == EffectType.WebcamSnapshot)
                            {
                                AddIcon(sb2, EffectType.WebCamProperties);
                                AddIcon(sb2, EffectType.WebCamSound);
                                AddIcon(sb2, EffectType.WebCamFlash);
                                AddIcon(sb2, EffectType.WebCamZoomNormal);
                                AddIcon(sb2, EffectType.WebCamFitToWindow);
                                AddIcon(sb2, EffectType.WebCamHelp);
                            }
                            else if (items[i].effectType == EffectType.ImagesPalette)
                            {
                                AddIcon(sb2, EffectType.FileClose2);
                            }
                            else if (items[i].effectType == EffectType.ColorPalette)
                            {
                                AddIcon(sb2, EffectType.ColorPaletteColor, false);
                                AddIcon(sb2, EffectType.ColorPaletteMCGradient, false);
                                AddIcon(sb2, EffectType.ColorPalettePattern, false);
                                AddIcon(sb2, EffectType.ColorPaletteImage, false);
                            }
                            else if (items[i].effectType == EffectType.ColorPalettes)
                            {
                                AddIcon(sb2, EffectType.NewColorPalette);
                                AddIcon(sb2, EffectType.OpenColorPalettes);
                                AddIcon(sb2, EffectType.SaveAllColorPalettes);
                                AddIcon(sb2, EffectType.OpenASE);
                                AddIcon(sb2, EffectType.SaveASE);
                                AddIcon(sb2, EffectType.ReloadColorPalettes);
                                AddIcon(sb2, EffectType.RandomColorPalette);
                                AddIcon(sb2, EffectType.MovePaletteUp);
                                AddIcon(sb2, EffectType.MovePaletteDown);
                                AddIcon(sb2, EffectType.RemovePalette);
                            }
                            else if (items[i].effectType == EffectType.LayersPalette)
                            {
                                AddIcon(sb2, EffectType.LayerNewRasterLayer);
                                AddIcon(sb2, EffectType.LayerNewVectorLayer);
                                AddIcon(sb2, EffectType.LayerNewGroup);
                                AddIcon(sb2, EffectType.LayerDuplicate);
                                AddIcon(sb2, EffectType.LayerDelete);
                                AddIcon(sb2, EffectType.LayerProperties);
                                AddIcon(sb2, EffectType.LayerMergeDown);
                                AddIcon(sb2, EffectType.LayerMergeGroup);
                                AddIcon(sb2, EffectType.LayerMoveUp);
                                AddIcon(sb2, EffectType.LayerMoveDown);
                            }
                            else if (items[i].effectType == EffectType.HistoryPalette)
                            {
                                AddIcon(sb2, EffectType.EditUndoAll);
                                AddIcon(sb2, EffectType.EditUndo);
                                AddIcon(sb2, EffectType.EditRedo);
                                AddIcon(sb2, EffectType.EditRedoAll);
                                AddIcon(sb2, EffectType.EditReload);
                            }
                            else if (items[i].effectType == EffectType.AnimationPalette)
                            {
                                AddIcon(sb2, EffectType.AnimationTween);
                                AddIcon(sb2, EffectType.AnimationDuplicateFrame);
                                AddIcon(sb2, EffectType.AnimationDeleteFrame);
                                AddIcon(sb2, EffectType.AnimationMoveFrameLeft);
                                AddIcon(sb2, EffectType.AnimationMoveFrameRight);
                                AddIcon(sb2, EffectType.EditReload);
                            }
                            else if (items[i].effectType == EffectType.UsingPreviewWindows)
                            {
                                AddIcon(sb2, EffectType.PWOpen);
                                AddIcon(sb2, EffectType.PWSave);
                                AddIcon(sb2, EffectType.EditUndo);
                                AddIcon(sb2, EffectType.EditRedo);
                                AddIcon(sb2, EffectType.EditReload);
                                AddIcon(sb2, EffectType.ViewZoomIn);
                                AddIcon(sb2, EffectType.ViewZoomOut);
                                AddIcon(sb2, EffectType.PWSplitWindow);
                                AddIcon(sb2, EffectType.PWNavigate);
                                AddIcon(sb2, EffectType.PWOpacity);
                                AddIcon(sb2, EffectType.ViewFavoritesAndHistory);
                                AddIcon(sb2, EffectType.OptionsAddToFavorites);
                                AddIcon(sb2, EffectType.PWRandomValues);
                                AddIcon(sb2, EffectType.PWRandomImagesToFile);
                                AddIcon(sb2, EffectType.PWRandomColors);
                                AddIcon(sb2, EffectType.PWHelp);
                            }
                            else if (items[i].effectType == EffectType.FavoritesAndHistory)
                            {
                                AddIcon(sb2, EffectType.ViewFavoritesAndHistory);
                                AddIcon(sb2, EffectType.OptionsAddToFavorites);
                                AddIcon(sb2, EffectType.OptionsDeleteFavorite);
                                AddIcon(sb2, EffectType.OptionsDeleteAllFavorites);
                                AddIcon(sb2, EffectType.OptionsDownloadFavorites);
                            }

                            // Closes the cell and table opened for the icon list before it is
                            // copied into both page forms.
                            sb2.AppendLine("</table></td></tr>");

                            sb.AppendLine(sb2.ToString());
                            if (!isWebsite) sb3.AppendLine(sb2.ToString());
                        }
                        else if (!(items[i].Group2 == lp.Name(EffectType.LBLayerBasics) || items[i].Group2 == lp.Name(EffectType.OIOpeningImages)))
                        {
                            //Add details for items that are not in a category
                            //Get details for all child items
                            if (isGroup)
                            {
                                // A group page lists its children through Children; for website
                                // gallery pages this becomes the thumbnail grid.
                                sb2 = new System.Text.StringBuilder();
                                int index = 0;
                                // The top-level call starts at cell -1; index receives the last
                                // cell used, which is not needed here.
                                Children(i, sb2, true, ref index);
                                sb.AppendLine(sb2.ToString());
                                if (!isWebsite) sb3.AppendLine(sb2.ToString());
                            }
                            //Get details for first child item Effects with no subgroup
                            else
                            {
                                //Heading for first child item
                                sb2 = new System.Text.StringBuilder();
                                // Step 1: the action steps, which AddAction1 writes into both sb
                                // and sb3 itself.
                                AddAction1(sb2, sb, sb3, i, name);

                                //Heading for second child item
                                if (items[i].Action2.Length != 0)
                                {
                                    // Step 2 is written only when Action2 is set, and shifts the
                                    // options step to number 3.
                                    text = "<tr><td valign=\"top\">2. </td><td width=\"100%\">" + items[i].Action2 + "</td></tr>";
                                    sb.AppendLine(text);
                                    if (!isWebsite) sb3.AppendLine(text);

                                    //Image for second child item
                                    if (items[i].Action2Image.Length != 0)
                                    {
                                        sb2 = new System.Text.StringBuilder();
                                        WriteImage(sb2, 2, items[i].Action2Image, "", false);
                                        sb.AppendLine(sb2.ToString());
                                        if (!isWebsite) sb3.AppendLine(sb2.ToString());
                                    }

                                    colspan = "3";
                                }

                                //Get PAS options
                                //strings[0]="name1"
                                //strings[1]="description1"
                                //strings[2]="name2"
                                //strings[3]="description2"
                                string[] strings = items[i].Options;
                                // Options come in name and description pairs, so an array of 5
                                // strings yields 2 options and the fifth is ignored. A string
                                // starting with $ is parsed as an EffectType name without the $,
                                // any other string as a LanguageItem name; parsing ignores case. A
                                // failed parse is reported and leaves that field of the option
                                // unset.
                                FilterOption[] paso = null;
                                if (strings != null && strings.Length != 0)
                                {
                                    int ssize = strings.Length / 2;
                                    paso = new FilterOption[ssize];
                                    for (int k = 0; k < ssize; k++)
                                    {
                                        paso[k] = new FilterOption();
                                        if (strings[2 * k].StartsWith("$"))
                                        {
                                            try
                                            {
                                                paso[k].EffectName = (EffectType)Enum.Parse(typeof(EffectType), strings[2 * k].Substring(1), true);
                                            }
                                            catch (Exception ex)
                                            {
                                                MyMsgBox.ErrorBoxDev(ex);
                                            }
                                        }
                                        else
                                        {
                                            try
                                            {
                                                paso[k].Name = (LanguageItem)Enum.Parse(typeof(LanguageItem), strings[2 * k], true);
                                            }
                                            catch (Exception ex)
                                            {
                                                MyMsgBox.ErrorBoxDev(ex);
                                            }
                                        }

                                        if (strings[2 * k + 1].StartsWith("$"))
                                        {
                                            try
                                            {
                                                paso[k].EffectDescription = (EffectType)Enum.Parse(typeof(EffectType), strings[2 * k + 1].Substring(1), true);
                                            }
                                            catch (Exception ex)
                                            {
                                                MyMsgBox.ErrorBoxDev(ex);
                                            }
                                        }
                                        else
                                        {
                                            try
                                            {
                                                paso[k].Description = (LanguageItem)Enum.Parse(typeof(LanguageItem), strings[2 * k + 1], true);
                                            }
                                            catch (Exception ex)
                                            {
                                                MyMsgBox.ErrorBoxDev(ex);
                                            }
                                        }
                                    }
                                }
                                // A filter passed in by a website caller takes precedence over the
                                // filterCollection lookup.
                                IFilter filter = (webFilter == null) ? filterCollection.GetFilter(items[i].effectType) : webFilter;
                                // Kept separately, because after the option loop it decides
                                // whether the export-as-layers and export-as-SVG notes are added.
                                IFilter filterWriter = filter;
                                // The filter's own option list is used only when the item defines
                                // no Options and a filterCollection exists.
                                if (filterCollection != null)
                                {
                                    if (paso == null || paso.Length == 0)
                                    {
                                        if (filter != null)
                                            paso = filter.GetFilterInfo().Options();
                                    }
                                }
                                // With no options, only a spacer row follows the action steps.
                                if (paso == null || paso.Length == 0)
                                {
                                    sb.AppendLine(secondRow);
                                    if (!isWebsite) sb3.AppendLine(secondRow);
                                }
                                else
                                {
                                    try
                                    {
                                        sb2 = new System.Text.StringBuilder();
                                        // Heading of the options step, numbered 2 or 3 by colspan.
                                        sb2.AppendLine("<tr><td valign=\"top\">" + colspan + ". </td><td>" + lp.Text(LanguageItem.UseFollowingOptions) + "</td></tr>");
                                        // The Text topic shows the text toolbar image and its
                                        // button list before its options.
                                        if (items[i].effectType == EffectType.Text)
                                        {
                                            text = Row(2);
                                            sb2.AppendLine(text);
                                            WriteImage(sb2, 2, LP.EffectImage(EffectType.ToolbarText), lp.EffectImageText(EffectType.ToolbarText), false);
                                            sb2.AppendLine("<tr><td colspan=\"2\">");
                                            sb2.AppendLine(TableString(1, 0));
                                            TextToolbarButtons(sb2);
                                            sb2.AppendLine("</table></td></tr>");
                                        }

                                        sb2.AppendLine("<tr><td colspan=\"2\">");
                                        sb2.AppendLine(TableString(0, 0));

                                        // A positive value from LP.GetPreviewIndex triggers the
                                        // preview-window and favorites links after the last option
                                        // below.
                                        int l = LP.GetPreviewIndex(items[i].effectType);

                                        for (int j = 0; j < paso.Length; ++j)
                                        {
                                            // Options for which NameUnit returns an empty string
                                            // are skipped entirely, including the export notes and
                                            // preview links tied to the last option.
                                            text = paso[j].NameUnit(lp.Language);
                                            if (text.Length != 0)
                                            {
                                                text = "<b><font size=\"2\" color=\"#000066\">" + text + "</font></b>";
                                                sb2.AppendLine(firstRow);
                                                sb2.AppendLine("<tr><td>");
                                                // A color option shows a 24-pixel bordered swatch of
                                                // its value as hex beside its name.
                                                if (paso[j].isColor)
                                                {
                                                    sb2.AppendLine(TableString(0, 0));
                                                    sb2.AppendLine("<tr><td><table border=\"1\" bordercolor=\"black\" cellspacing=\"0\" cellpadding=\"0\" width=\"24\" height=\"24\" bgcolor=\"#" + ColorSpace.ColorSpaceConverter.Color2HEX(paso[j].colorValue) + "\"><tr><td></td></tr></table></td><td>&nbsp;&nbsp;</td><td width=\"100%\">" + text + "</td></tr>");
                                                    sb2.AppendLine("</table>");
                                                }
                                                else if (paso[j].isInt || paso[j].isBool || paso[j].isList || paso[j].isString)
                                                {
                                                    // Picks a control image by option kind: trackbar for
                                                    // integers, a checked or unchecked box by the bool
                                                    // value, a list box or a text box. If the image is
                                                    // missing on disk, only the name is written.
                                                    string src = "trackbar.png";
                                                    if (paso[j].isBool)
                                                        src = paso[j].boolValue ? "checkbox-checked.png" : "checkbox-unchecked.png";
                                                    else if (paso[j].isList)
                                                        src = "listbox.png";
                                                    else if (paso[j].isString)
                                                        src = "textbox.png";
                                                    if (FileExists(src, false))
                                                    {
                                                        sb2.AppendLine(TableString(0, 0));
                                                        sb2.AppendLine("<tr>" + ImageString(src, false, true) + "<td>&nbsp;&nbsp;</td><td width=\"100%\">" + text + "</td></tr>");
                                                        sb2.AppendLine("</table>");
                                                    }
                                                    else
                                                        sb2.AppendLine(text);
                                                }
                                                else
                                                    sb2.AppendLine(text);
                                                sb2.AppendLine("</td></tr>");
                                                sb2.AppendLine(firstRow);
                                                // The option's own image and caption; WriteImage
                                                // with isOption true adds a spacer row after the
                                                // image.
                                                WriteImage(sb2, 1, LP.OptionImage(paso[j].Name), LP.OptionImageText(paso[j].Name), true);

                                                sb2.AppendLine("<tr><td>" + paso[j].GetDescription(lp.Language));
                                                // Integer options show their range and default; for
                                                // example Minimum 0, Maximum 100 and Value 50 give
                                                // Min = 0, Max = 100, Default = 50.
                                                if (paso[j].isInt && paso[j].intParameter != null)
                                                {
                                                    IntParameter aip = paso[j].intParameter;
                                                    sb2.AppendLine("<br /><br />" + lp.Text(LanguageItem.Min) + "&nbsp;=&nbsp;" + aip.Minimum.ToString() + ",&nbsp;" +
                                                        lp.Text(LanguageItem.Max) + "&nbsp;=&nbsp;" + aip.Maximum.ToString() + ",&nbsp;" +
                                                        lp.Text(LanguageItem.Default) + "&nbsp;=&nbsp;" + aip.Value.ToString() + ".");
                                                }
                                                else if (paso[j].isList && paso[j].listParameter != null)
                                                {
                                                    ListParameter alp = paso[j].listParameter;
                                                    if (alp.Items == null && alp.Types == null && alp.StringItems == null)
                                                    {
                                                        // Only list parameters without named items, types or
                                                        // strings show a numeric range, and the shown
                                                        // maximum is Maximum - 1; for example Minimum 0 and
                                                        // Maximum 5 show Max = 4.
                                                        sb2.AppendLine("<br />" + lp.Text(LanguageItem.Min) + "&nbsp;=&nbsp;" + alp.Minimum.ToString() + ",&nbsp;" +
                                                           lp.Text(LanguageItem.Max) + "&nbsp;=&nbsp;" + (alp.Maximum - 1).ToString() + ",&nbsp;" +
                                                           lp.Text(LanguageItem.Default) + "&nbsp;=&nbsp;" + alp.Value.ToString() + ".");
                                                    }
                                                }
                                                sb2.AppendLine("</td></tr>");

                                                text = Row(1, 10);
                                                sb2.AppendLine(text);

                                                // Each option block is copied into both page forms
                                                // as soon as it is complete, and sb2 is cleared for
                                                // the next block.
                                                sb.AppendLine(sb2.ToString());
                                                if (!isWebsite) sb3.AppendLine(sb2.ToString());

                                                sb2 = new System.Text.StringBuilder();
                                                // After the last option, filters that support it get
                                                // notes about exporting as layers and as SVG.
                                                if (j == paso.Length - 1 && filterWriter != null)
                                                {
                                                    if (filterWriter.GetFilterInfo().ExportAsLayers)
                                                    {
                                                        text = "<b><font size=\"2\" color=\"#000066\">" + lp.Text(LanguageItem.ExportAsLayers) + "</font></b>";
                                                        sb2.AppendLine(firstRow);
                                                        sb2.AppendLine("<tr><td>" + text + "</td></tr>");
                                                        sb2.AppendLine("<tr><td>" + lp.Text(LanguageItem.DESC_ExportAsLayers) + "</td></tr>");
                                                        sb2.AppendLine(firstRow);
                                                        sb.AppendLine(sb2.ToString());
                                                        if (!isWebsite) sb3.AppendLine(sb2.ToString());

                                                        sb2 = new System.Text.StringBuilder();
                                                    }
                                                    if (filterWriter.GetFilterInfo().ExportAsSVG)
                                                    {
                                                        text = "<b><font size=\"2\" color=\"#000066\">" + lp.Text(LanguageItem.ExportAsSVG) + "</font></b>";
                                                        sb2.AppendLine(firstRow);
                                                        sb2.AppendLine("<tr><td>" + text + "</td></tr>");
                                                        sb2.AppendLine("<tr><td>" + lp.Text(LanguageItem.DESC_ExportAsSVG) + "</td></tr>");
                                                        sb2.AppendLine(firstRow);
                                                        sb.AppendLine(sb2.ToString());
                                                        if (!isWebsite) sb3.AppendLine(sb2.ToString());

                                                        sb2 = new System.Text.StringBuilder();
                                                    }
                                                }

                                                // The preview-window and favorites links are added
                                                // only in help mode and go only into the full page.
                                                if (isHelp && j == paso.Length - 1 && l > 0)
                                                {
                                                    sb.AppendLine(firstRow);
                                                    sb.Append(GetUrl(usingPreviewWindowsIndex, 3)); //Using Preview Windows
                                                    sb.Append(GetUrl(favoritesAndHistoryIndex, 3)); //Favorites and History
                                                    sb.AppendLine(firstRow);
                                                }
                                            }
                                        }

                                        // Closes the options table; sb2 here holds anything left
                                        // after the last option, or nothing.
                                        sb2.AppendLine("</table>");
                                        sb2.AppendLine("</td></tr>");
                                        sb.AppendLine(sb2.ToString());
                                        if (!isWebsite) sb3.AppendLine(sb2.ToString());
                                    }
                                    catch (Exception ex)
                                    {
                                        MyMsgBox.ErrorBoxDev(ex);
                                    }
                                }

                                try
                                {
                                    // begin the related items of this item 
                                    if (isHelp)
                                    {
                                        sb2 = new System.Text.StringBuilder();
                                        sb2.AppendLine("<tr><td colspan=\"2\">");
                                        sb2.AppendLine(TableString(1, 1));
                                        sb2.AppendLine("<tr><td><b><font size=\"2\" color=\"#000066\">" + lp.Text(LanguageItem.RelatedItems) + "</font></b></td></tr>");
                                        // Warhol effects first link to the pop art how-do-i topic.
                                        // The href 1 is that topic's desktop index, and GetUrl(0,
                                        // 4) supplies only the opening span.
                                        if ((Utility.IsWarholEffect(items[i].effectType)))
                                            sb2.AppendLine("<tr><td><a href=\"1\">" + GetUrl(0, 4) + lp.Name(EffectType.HowDoICreateAPopArtImage) + "</span></a></td></tr>");
                                        // Every other item whose Name or groups share a long word
                                        // with this topic's name is listed, in list order.
                                        for (int j = 0; j < count; j++)
                                            if (((j != i)) && IsMatch(j, name))
                                                sb2.Append(GetUrl(j, 1));

                                        // Ends with an internet search link in the current
                                        // language; the query joins the parent's name and the
                                        // item's name with a plus.
                                        sb2.AppendLine(
                                          "<tr><td><a target=\"_blank\" href=\"http://www.google.com/search?hl=" + lp.Text(LanguageItem.ISOLanguage) + "&q=" + lp.Name(items[i].Parent) + "+" +
                                            name + "&lr=&aq=f&aqi=&aql=&oq=&gs_rfai=\">" + GetUrl(0, 4) + lp.Text(LanguageItem.SearchTheInternet) + "</span></a></td></tr>");
                                        sb2.AppendLine("</table></td></tr>");

                                        sb.AppendLine(sb2.ToString());
                                    }
                                }
                                catch (Exception ex)
                                {
                                    MyMsgBox.ErrorBoxDev(ex);
                                }
                            }
                        }

                        // begin last rows
                        sb.AppendLine("</table>");
                        // These closings pair with the two tables opened in htmlStart.
                        sb.AppendLine("</td></tr></table>"); //table
                        sb.AppendLine(htmlEnd(body));
                        // Both forms are stored together, so the check at the top treats the item
                        // as cached only when both are non-empty.
                        helpItem1[i] = sb.ToString();
                        helpItem2[i] = sb3.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Writes step 1 into sb and then copies it into both html and html2. With shortcut keys or
        /// an icon, step 1 becomes a bulleted choice between the action text, the keys and the
        /// toolbar button; otherwise it is a single line. Items without Action1 get nothing.
        /// </summary>
        private void AddAction1(System.Text.StringBuilder sb, System.Text.StringBuilder html, System.Text.StringBuilder html2, int i, string name)
        {
            if (items[i].Action1.Length != 0)
            {
                string strKeys = items[i].ShortcutKeys;
                bool showIcon = FileExists(items[i].Icon, true);
                string text;
                // Uses the non-short-circuit OR; both values are already computed, so it gives the
                // same result as the short-circuit form.
                if (strKeys.Length > 0 | showIcon)
                {
                    sb.AppendLine("<tr><td>1. </td><td width=\"100%\">" + lp.Text(LanguageItem.DoOneOfTheFollowing) + "</td></tr>");
                    sb.AppendLine("<tr><td></td><td>" + TableString(1, 0));
                    sb.AppendLine("<tr>" + ImageString("bullet.png", false, true) + "<td>&nbsp;</td><td width=\"100%\">" + items[i].Action1 + "</td></tr>");

                    if (items[i].ShortcutKeys.Length > 0)
                    {
                        sb.AppendLine("<tr>" + ImageString("bullet.png", false, true) + "<td>&nbsp;</td><td width=\"100%\">" + lp.Text(LanguageItem.Press) + " " + items[i].ShortcutKeys + "</td></tr>");
                    }
                    if (showIcon)
                    {
                        // The ClickTheNameButton text holds <name> and <icon> placeholders; the
                        // icon is spliced in by closing the current cell and opening a new one
                        // around the image cell.
                        text = lp.Text(LanguageItem.ClickTheNameButton).Replace("<name>", name).Replace("<icon>", "</td>" + ImageString(items[i].Icon, true, true, -1, true) + "<td>");
                        text = "<table " + htmlStyle + "><tr><td>" + text + "</td></tr></table>";
                        sb.AppendLine("<tr>" + ImageString("bullet.png", false, true) + "<td>&nbsp;</td><td width=\"100%\">" + text + "</td></tr>");
                    }

                    sb.AppendLine("</table></td></tr>");
                    // html2 receives step 1 even in website mode, which is why sb3 can be
                    // non-empty there.
                    html.AppendLine(sb.ToString());
                    html2.AppendLine(sb.ToString());
                }
                else
                {
                    text = "<tr><td>1. </td><td width=\"100%\">" + items[i].Action1 + "</td></tr>";
                    html.AppendLine(text);
                    html2.AppendLine(text);
                }
            }
        }

        /// <summary>
        /// One shortcut row: the key text, a wide gap, the icon and the item's Path. The keys come
        /// from a new HelpItem for effectType unless shortcutKeys is non-empty, as with the + and -
        /// passed for zoom.
        /// </summary>
        private void AddShortcutKeys(System.Text.StringBuilder sb, EffectType effectType, String shortcutKeys)
        {
            HelpItem item = new HelpItem(effectType, lp.Language);
            string icon = item.Icon;
            sb.AppendLine("<tr>");
            sb.AppendLine("<td><font color=\"navy\">" + (shortcutKeys.Length > 0 ? shortcutKeys : item.ShortcutKeys) + "</font></td>");
            sb.AppendLine("<td>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</td>");
            sb.AppendLine("<td valign=\"top\">" + ImageString(icon, true, false) + "</td>");
            sb.AppendLine("<td width=\"100%\">&nbsp;" + item.Path + "</td>");
            sb.AppendLine("</tr>");
            sb.AppendLine(Row(2));
        }

        private void AddIcon(System.Text.StringBuilder sb, EffectType effectType)
        {
            AddIcon(sb, effectType, true);
        }

        /// <summary>
        /// One icon row for an effect. With useDescription the description is used with
        /// &lt;name&gt; replaced by the effect's name, falling back to the name when the
        /// description is empty. A missing icon leaves the first cell empty, and each row is
        /// followed by a 5-pixel spacer across three columns.
        /// </summary>
        private void AddIcon(System.Text.StringBuilder sb, EffectType effectType, bool useDescription)
        {
            string src = Utility.GetIcon(effectType, null);
            string text = useDescription ? lp.Description(effectType).Replace("<name>", lp.Name(effectType)) : lp.Name(effectType);
            if (text == "")
                text = lp.Name(effectType);
            if (FileExists(src, true))
                sb.AppendLine("<tr><td valign=\"top\">" + ImageString(src, true, false) + "</td><td>&nbsp;</td><td width=\"100%\">" + text + "</td></tr>");
            else
                sb.AppendLine("<tr><td></td><td>&nbsp;</td><td>" + text + "</td></tr>");
            sb.AppendLine(Row(3));
        }

        /// <summary>
        /// Same row layout for a LanguageItem, with the icon from LP.OptionIcon and the text from
        /// lp.Text.
        /// </summary>
        private void AddIcon(System.Text.StringBuilder sb, LanguageItem items)
        {
            string src = LP.OptionIcon(items);
            string text = lp.Text(items);
            if (FileExists(src, true))
                sb.AppendLine("<tr><td valign=\"top\">" + ImageString(src, true, false) + "</td><td>&nbsp;</td><td width=\"100%\">" + text + "</td></tr>");
            else
                sb.AppendLine("<tr><td></td><td>&nbsp;</td><td>" + text + "</td></tr>");

            sb.AppendLine(Row(3));
        }

        /// <summary>
        /// Writes one image from the image folder as three rows (empty, image, empty) plus an
        /// optional caption row, preceded by a spacer when addRow is set. Nothing is written when
        /// the file is missing, except that website mode never checks.
        /// </summary>
        private void WriteImage(System.Text.StringBuilder sb, int colspan, string imageString, string imageText, bool addRow)
        {
            try
            {
                // colspan 1 writes single cells; any other value spans two columns.
                string tdrow = (colspan == 1) ? "<tr><td>" : "<tr><td colspan=\"2\">";
                if (FileExists(imageString, false))
                {
                    sb.AppendLine(tdrow + "</td></tr>");
                    sb.AppendLine(tdrow + ImageString(imageString, false, false) + "</td></tr>");
                    sb.AppendLine(tdrow + "</td></tr>");
                    if (imageText.Length > 0)
                    {
                        if (addRow)
                            sb.AppendLine((colspan == 1) ? Row(1) : Row(2));
                        sb.AppendLine(tdrow + imageText + "</td></tr>");
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Table with full width and no background colour.
        /// </summary>
        private string TableString(int cellspacing, int cellpadding)
        {
            return TableString(cellspacing, cellpadding, "", "100%");
        }

        /// <summary>
        /// Opening table tag carrying htmlStyle, so text inside it gets the shared font; bgcolor is
        /// added only when non-empty.
        /// </summary>
        private string TableString(int cellspacing, int cellpadding, string bgcolor, string width)
        {
            return "<table " + htmlStyle + ((bgcolor.Length > 0) ? " bgcolor=\"" + bgcolor + "\"" : "") + " cellspacing=\"" + cellspacing.ToString() + "\" cellpadding=\"" + cellpadding.ToString() + "\" width=\"" + width + "\">";
        }

        /// <summary>
        /// Checks an icon or image name against the matching folder. Empty names are false. Website
        /// mode answers true without checking, because the paths are URLs. A missing desktop file
        /// is reported through MyMsgBox.ErrorBoxDev and returns false.
        /// </summary>
        private bool FileExists(string name, bool icon)
        {
            if (name.Length > 0)
            {
                if (isWebsite) return true;
                string src = (icon) ? iconPath + name : imagePath + name;
                if (System.IO.File.Exists(src)) return true;

                MyMsgBox.ErrorBoxDev(new System.IO.FileNotFoundException("File not found: " + src, src));
            }

            return false;
        }

        /// <summary>
        /// Image tag for an icon or image, optionally linked to item i and wrapped in a cell. If
        /// the file is missing the image part is empty, but the link and cell are still written.
        /// </summary>
        private string ImageString(string name, bool icon, bool td, int i = -1, bool border = false)
        {
            string image = "";
            if (FileExists(name, icon))
            {
                // border true gives a 1-pixel gray border; otherwise border=0.
                image = string.Format("<img alt=\"\" {0} src=\"{1}\">", (border ? "style=\"border: 1px solid #808080\"" : "border=0"), (icon ? iconPath + name : imagePath + name));
            }

            if (i >= 0)
                image = GetUrl(i) + image + "</a>";

            if (td)
                image = "<td>" + image + "</td>";

            return image;
        }

        /// <summary>
        /// Writes the images of a pipe-separated list. A single name goes through the plain
        /// WriteImage with the first caption. Several names go into one row with gap cells between
        /// them and captions in a second row. isOption adds a spacer row after any non-empty list.
        /// </summary>
        private void WriteImage(System.Text.StringBuilder sb, int colspan, string imageString, LanguageItem[] imageText, bool isOption)
        {
            try
            {
                string tdrow = (colspan == 1) ? "<tr><td>" : "<tr><td colspan=\"2\">";
                string row = Row(colspan);
                if (imageString.Length > 0)
                {
                    string[] imageStrings = imageString.Split('|');
                    if (imageStrings.Length == 1)
                        WriteImage(sb, colspan, imageStrings[0], (imageText != null) ? lp.Text(imageText[0]) : "", false);
                    else if (imageStrings.Length > 1)
                    {
                        string text = tdrow + "<table align=\"left\"" + htmlStyle + " cellspacing=\"1\" cellpadding=\"1\"><tr>";
                        // ii counts every name, found or not, and sets the span of a single shared
                        // caption.
                        int ii = 0;
                        for (int i = 0; i < imageStrings.Length; ++i)
                        {
                            if (FileExists(imageStrings[i], false))
                            {
                                text += ImageString(imageStrings[i], false, true);
                                // Each found image is followed by a gap cell, or by an empty cell
                                // for the last name. For three found images this gives six cells,
                                // and a single caption spans 2 * 3 - 1 = 5 of them.
                                text += (i < imageStrings.Length - 1) ? "<td>&nbsp;&nbsp;&nbsp;&nbsp;</td>" : "<td></td>";
                            }
                            ++ii;
                        }
                        if (imageText != null)
                        {
                            text += "</tr><tr>";
                            if (imageText.Length == 1)
                                text += "<td colspan=\"" + (2 * ii - 1).ToString() + "\">" + lp.Text(imageText[0]) + "</td>";
                            else
                                for (int i = 0; i < imageStrings.Length; ++i)
                                    if (FileExists(imageStrings[i], false))
                                    {
                                        // With several captions, each found image gets its caption
                                        // over two columns; images with no caption left get two
                                        // empty cells.
                                        if (imageText.Length > i)
                                            text += "<td colspan=\"2\">" + lp.Text(imageText[i]) + "</td>";
                                        else
                                            text += "<td></td><td></td>";
                                    }
                        }
                        text += "</tr></table></td></tr>";
                        sb.AppendLine(text);
                    }
                    if (isOption)
                        sb.AppendLine(row);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// The text toolbar help as two side-by-side columns: formatting buttons on the left, warp
        /// styles on the right, each row from the LanguageItem icon and text.
        /// </summary>
        private void TextToolbarButtons(System.Text.StringBuilder sb)
        {
            sb.AppendLine("<tr><td>");
            sb.AppendLine(TableString(1, 0));
            AddIcon(sb, LanguageItem.TextBold);
            AddIcon(sb, LanguageItem.TextItalic);
            AddIcon(sb, LanguageItem.TextUnderline);
            AddIcon(sb, LanguageItem.TextStrikeOut);
            AddIcon(sb, LanguageItem.TextAlignVertical);
            AddIcon(sb, LanguageItem.TextAlignLeft);
            AddIcon(sb, LanguageItem.TextAlignCenter);
            AddIcon(sb, LanguageItem.TextAlignRight);
            AddIcon(sb, LanguageItem.TextBackground);
            AddIcon(sb, LanguageItem.TextOutline);
            AddIcon(sb, LanguageItem.TextOutlineTool);
            AddIcon(sb, LanguageItem.TextD3Effect);
            AddIcon(sb, LanguageItem.TextShadow);
            AddIcon(sb, LanguageItem.RandomFormat);
            AddIcon(sb, LanguageItem.FormatText);
            sb.AppendLine("</table>");
            sb.AppendLine("</td><td>");
            sb.AppendLine(TableString(1, 0));
            AddIcon(sb, LanguageItem.WarpText1);
            AddIcon(sb, LanguageItem.WarpNone);
            AddIcon(sb, LanguageItem.WarpArch);
            AddIcon(sb, LanguageItem.WarpBulge);
            AddIcon(sb, LanguageItem.WarpFlag);
            AddIcon(sb, LanguageItem.WarpWave);
            AddIcon(sb, LanguageItem.WarpRise);
            AddIcon(sb, LanguageItem.WarpSink);
            AddIcon(sb, LanguageItem.WarpRhombusLeft);
            AddIcon(sb, LanguageItem.WarpRhombusRight);
            AddIcon(sb, LanguageItem.WarpTrapeziumUpper);
            AddIcon(sb, LanguageItem.WarpTrapeziumLower);
            AddIcon(sb, LanguageItem.WarpTrapeziumLeft);
            AddIcon(sb, LanguageItem.WarpTrapeziumRight);
            sb.AppendLine("</table></td></tr>");
        }


        /// <summary>
        /// History step back that updates the given buttons instead of the toolbar buttons held in
        /// fields; otherwise it matches the public Back.
        /// </summary>
        private void Back(System.Windows.Forms.Button btnBack, System.Windows.Forms.Button btnForward)
        {
            if (hisIndex > 0)
            {
                hisIndex--;
                SelectedIndexChanged(history[hisIndex], false);
                btnForward.Enabled = true;
            }
            if (hisIndex == 0)
                btnBack.Enabled = false;
        }

        /// <summary>
        /// History step forward on the given buttons; it stops at the -1 marker or at the end of
        /// the array.
        /// </summary>
        private void Forward(System.Windows.Forms.Button btnBack, System.Windows.Forms.Button btnForward)
        {
            if (hisIndex + 1 < history.Length && history[hisIndex + 1] != -1)
            {
                hisIndex++;
                SelectedIndexChanged(history[hisIndex], false);
                btnBack.Enabled = true;
            }
            if (hisIndex == history.Length - 1 || history[hisIndex + 1] == -1)
                btnForward.Enabled = false;
        }

        /// <summary>
        /// Writes every generated topic to its own file plus an index of links, skipping the
        /// how-do-i topics and the two topics with external help. isWebsite is switched on so pages
        /// are built in website form and switched off after the export, including after an error.
        /// </summary>
        private void SaveAllTopics()
        {
            try
            {
                isWebsite = true;
                string folder = "D:\\Projects\\website\\Help\\";
                System.IO.StreamWriter index;
                using (index = System.IO.File.CreateText(folder + "index.htm"))
                {
                    for (int i = 0; i < count; ++i)
                    {
                        // Same exclusions as ShowAllTopics: the header at index 0 is included, the
                        // how-do-i range is not.
                        if (i > HOWDOI_COUNT && items[i].effectType != EffectType.UltimateFractal && items[i].effectType != EffectType.PriberoGraphing)
                        {
                            GetHelpItem(i);
                            string name = items[i].Name;
                            string fileName = folder + i.ToString() + ".htm";
                            index.WriteLine("<a href=\"" + fileName + "\" target=\"main\">" + name + "</a>");

                            using (System.IO.StreamWriter fileWriter = System.IO.File.CreateText(fileName))
                            {
                                fileWriter.WriteLine(helpItem1[i]);
                                fileWriter.Close();
                            }
                        }
                    }
                    index.Close();
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
            isWebsite = false;
        }

        /// <summary>
        /// Shows every topic on one page. It builds the page once from the cached fragments in
        /// helpItem2 and reuses it until Language clears it. Setting curIndex to -1 lets Language
        /// and ViewInBrowser recognize this page.
        /// </summary>
        public void ShowAllTopics()
        {
            try
            {
                curIndex = -1;
                if (allItems == null)
                {
                    allItems = new System.Text.StringBuilder(htmlStart(true));
                    // Index 0 and everything after the how-do-i range are included, except the two
                    // topics served from their own help folders; each fragment is followed by a
                    // 20-pixel gap row.
                    for (int i = 0; i < count; ++i)
                        if (i > HOWDOI_COUNT && items[i].effectType != EffectType.UltimateFractal && items[i].effectType != EffectType.PriberoGraphing)
                        {
                            GetHelpItem(i);
                            allItems.AppendLine(helpItem2[i]);
                            allItems.AppendLine("<tr height=\"20\"><td colspan=\"2\"></td></tr>");
                        }
                    // Closes the two htmlStart tables and the document written by htmlStart(true).
                    allItems.AppendLine("</table>");
                    allItems.AppendLine("</td></tr></table>");
                    allItems.AppendLine("</body>");
                    allItems.AppendLine("</html>");
                }

                webBrowser.Document.OpenNew(false);
                webBrowser.Document.Write(allItems.ToString());
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Steps back one history entry without recording it. For example, with history 5, 12, 30
        /// and hisIndex 2 it shows 12, enables Forward, and disables Back once hisIndex reaches 0.
        /// </summary>
        public void Back()
        {
            if (hisIndex > 0)
            {
                hisIndex--;
                SelectedIndexChanged(history[hisIndex], false);
                btnForward.Enabled = true;
            }
            if (hisIndex == 0)
                btnBack.Enabled = false;
        }

        /// <summary>
        /// Steps forward while the next entry is not the -1 marker. Continuing the example, from 12
        /// it shows 30 and disables Forward because the entry after 30 is -1.
        /// </summary>
        public void Forward()
        {
            if (hisIndex + 1 < history.Length && history[hisIndex + 1] != -1)
            {
                hisIndex++;
                SelectedIndexChanged(history[hisIndex], false);
                btnBack.Enabled = true;
            }
            if (hisIndex == history.Length - 1 || history[hisIndex + 1] == -1)
                btnForward.Enabled = false;
        }

        /// <summary>
        /// Opens the current topic outside the help window. How-do-i and the two external topics
        /// use their existing files; generated pages are first saved from the browser's current
        /// document to a file in the folder from Utility.TempFolder, and the path is then passed to
        /// Utility.StartProcess.
        /// </summary>
        public void ViewInBrowser()
        {
            try
            {
                String htmlFileName = "";
                int index = curIndex;

                if (index > 0 && index <= HOWDOI_COUNT)
                    htmlFileName = helpPath + "item" + index.ToString() + "_" + lp.Language.ToString() + ".htm";
                else if (index != -1 && items[index].effectType == EffectType.UltimateFractal)
                {
                    htmlFileName = staticVariables.startupPath + "\\Fractals\\Help\\help" + lp.Language.ToString() + ".htm";
                }
                else if (index != -1 && items[index].effectType == EffectType.PriberoGraphing)
                {
                    htmlFileName = staticVariables.startupPath + "\\Graphing\\Help\\help" + lp.Language.ToString() + ".htm";
                }
                else
                {
                    // The file name is the lower-cased item name with spaces removed, so Color
                    // Accent becomes coloraccent.html; the all-topics page uses a fixed name.
                    htmlFileName = Utility.TempFolder(System.Environment.SpecialFolder.Personal) + "\\" + (index == -1 ? "popartstudiohelp" : items[index].Name.ToLower().Replace(" ", "")) + ".html";
                    System.IO.StreamWriter fileWriter;
                    using (fileWriter = System.IO.File.CreateText(htmlFileName))
                    {
                        fileWriter.Write(webBrowser.DocumentText.ToString());
                        fileWriter.Close();
                    }
                }
                Utility.StartProcess(htmlFileName);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Discards every cached topic page and redraws the current one. The all-topics cache is
        /// kept, and with curIndex -1 nothing is redrawn because SelectedIndexChanged ignores that
        /// index.
        /// </summary>
        public void webBrowser_SizeChanged()
        {
            try
            {
                if (count > 0 && helpItem1 != null && helpItem2 != null)
                {
                    helpItem1 = new string[count];
                    helpItem2 = new string[count];
                    SelectedIndexChanged(curIndex, false);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
    }
}
