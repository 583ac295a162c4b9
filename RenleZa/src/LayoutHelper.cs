/*
 * Walks WinForms menu and toolbar trees recursively to set image scaling, wire hover tooltips,
 * apply localized text and clone menu items. Each walker dispatches on the exact runtime type with
 * GetType() ==, so subclasses of the listed strip and item types fall through unhandled, except
 * controls whose direct base is MyButtonBase. Items opt into tooltip and text handling by carrying
 * an EffectType or LanguageItem in Tag. ShowToolTip composes text for such an item and places it
 * below the item. SetToolTip and SetLanguage swallow every exception, so a bad item never
 * interrupts the caller.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Windows.Forms;
using RenleZa.Controls;

namespace RenleZa
{
    public static class LayoutHelper
	{
		/// <summary>
		/// Recurses through strips and their drop-down items, setting the given scaling on each
		/// drop-down button, menu item and button it meets.
		/// </summary>
		public static void SetImageScaling(object menu, ToolStripItemImageScaling imageScaling = ToolStripItemImageScaling.None, bool flatRenderer = true)
		{
			// Only an exact ToolStrip gets a hidden grip, a 24 by 24 image size and, unless
			// flatRenderer is false, the borderless renderer; the second check below then recurses
			// into its items.
			if (menu.GetType() == typeof(ToolStrip))
			{
				var menuToolStrip = (ToolStrip)menu;
				menuToolStrip.GripStyle = ToolStripGripStyle.Hidden;
				menuToolStrip.ImageScalingSize = new Size(24, 24);
				if (flatRenderer)
				{
					menuToolStrip.Renderer = new FlatToolStripRenderer();
				}
			}
			if (menu.GetType() == typeof(MenuStrip))
			{
				// Container strips only pass the scaling down; their own properties are left
				// unchanged.
				foreach (var x in ((MenuStrip)menu).Items) SetImageScaling(x, imageScaling);
			}
			else if (menu.GetType() == typeof(ToolStrip))
			{
				foreach (var x in ((ToolStrip)menu).Items) SetImageScaling(x, imageScaling);
			}
			else if (menu.GetType() == typeof(ContextMenuStrip))
			{
				foreach (var x in ((ContextMenuStrip)menu).Items) SetImageScaling(x, imageScaling);
			}
			else if (menu.GetType() == typeof(ToolStripDropDownButton))
			{
				((ToolStripDropDownButton)menu).ImageScaling = imageScaling;
				foreach (var x in ((ToolStripDropDownButton)menu).DropDownItems) SetImageScaling(x, imageScaling);
			}
			else if (menu.GetType() == typeof(ToolStripMenuItem))
			{
				((ToolStripMenuItem)menu).ImageScaling = imageScaling;
				foreach (var x in ((ToolStripMenuItem)menu).DropDownItems) SetImageScaling(x, imageScaling);
			}
			else if (menu.GetType() == typeof(ToolStripButton))
			{
				((ToolStripButton)menu).ImageScaling = imageScaling;
			}
		}

		/// <summary>
		/// Attaches s to MouseEnter and h to both MouseLeave and Click on each tagged item,
		/// recursing through drop-downs. Each call adds new subscriptions, so walking the same tree
		/// twice makes each handler run twice per event.
		/// </summary>
		public static void SetToolTip(
			object menu,
			Action<object, EventArgs> s,
			Action<object, EventArgs> h)
		{
			try
			{
				var type = menu.GetType();
				if (type == typeof(MenuStrip))
				{
					foreach (var x in ((MenuStrip)menu).Items) SetToolTip(x, s, h);
				}
				else if (type == typeof(ToolStrip))
				{
					foreach (var x in ((ToolStrip)menu).Items) SetToolTip(x, s, h);
				}
				else if (type == typeof(ContextMenuStrip))
				{
					foreach (var x in ((ContextMenuStrip)menu).Items) SetToolTip(x, s, h);
				}
				else if (type == typeof(ToolStripDropDownButton))
				{
					try
					{
						var tsDropDownButton = (ToolStripDropDownButton)menu;
						if (tsDropDownButton.Tag is EffectType || tsDropDownButton.Tag is LanguageItem)
						{
							tsDropDownButton.MouseEnter += new EventHandler(s);
							tsDropDownButton.MouseLeave += new EventHandler(h);
							tsDropDownButton.Click += new EventHandler(h);
							// The built-in tooltip is switched off so it does not appear alongside
							// the one driven by the handlers.
							tsDropDownButton.AutoToolTip = false;
							tsDropDownButton.ToolTipText = "";
						}
					}
					catch { }
					// Children are visited even if wiring this item threw, because the inner catch
					// covers only the wiring.
					foreach (var x in ((ToolStripDropDownButton)menu).DropDownItems) SetToolTip(x, s, h);
				}
				else if (type == typeof(ToolStripMenuItem))
				{
					try
					{
						var tsMenuItem = (ToolStripMenuItem)menu;
						if (tsMenuItem.Tag is EffectType || tsMenuItem.Tag is LanguageItem) {
							tsMenuItem.MouseEnter += new EventHandler(s);
							tsMenuItem.MouseLeave += new EventHandler(h);
                            tsMenuItem.Click += new System.EventHandler(h);
							tsMenuItem.AutoToolTip = false;
							tsMenuItem.ToolTipText = "";
						}
					}
					catch { }
					foreach (var x in ((ToolStripMenuItem)menu).DropDownItems) SetToolTip(x, s, h);
				}
				else if (type == typeof(ToolStripButton))
				{
					try
					{
						var tsButton = (ToolStripButton)menu;
						if (tsButton.Tag is EffectType || tsButton.Tag is LanguageItem)
						{
							tsButton.MouseEnter += new EventHandler(s);
							tsButton.MouseLeave += new EventHandler(h);
							tsButton.Click += new EventHandler(h);
							tsButton.AutoToolTip = false;
							tsButton.ToolTipText = "";
							// Unlike menu items and drop-down buttons, buttons also have their
							// Text cleared.
							tsButton.Text = "";
						}
					}
					catch { }
				}
				else if (type == typeof(UserControl) || type.BaseType == typeof(MyButtonBase))
				{
					try
					{
						var uc = (UserControl)menu;
						if (uc.Tag is EffectType || uc.Tag is LanguageItem)
						{
							uc.MouseEnter += new EventHandler(s);
							uc.MouseLeave += new EventHandler(h);
                            uc.Click += new System.EventHandler(h);
							uc.Text = "";
						}
					}
					catch { }
				}
			}
			catch { }
		}

		/// <summary>
		/// Rewrites text from each item's Tag using staticVariables.language: EffectType tags go
		/// through LP.Name and LanguageItem tags through LP.Text. Items with a null or other Tag
		/// keep their text. Each item's own update has its own catch, so its children are still
		/// visited when that update fails.
		/// </summary>
		public static void SetLanguage(object menu, StaticVariables staticVariables)
		{
			try
			{
				Type type = menu.GetType();
				if (type == typeof(MenuStrip))
				{
					foreach (var x in ((MenuStrip)menu).Items) SetLanguage(x, staticVariables);
				}
				else if (type == typeof(ToolStrip))
				{
					foreach (var x in ((ToolStrip)menu).Items) SetLanguage(x, staticVariables);
				}
				else if (type == typeof(System.Windows.Forms.ToolBar))
				{
					// The older ToolBar control is walked through its Buttons collection rather
					// than Items.
					foreach (var x in ((System.Windows.Forms.ToolBar)menu).Buttons) SetLanguage(x, staticVariables);
				}
				else if (type == typeof(ContextMenuStrip))
				{
					foreach (var x in ((ContextMenuStrip)menu).Items) SetLanguage(x, staticVariables);
				}
				else if (type == typeof(ToolStripDropDownButton))
				{
					try
					{
						var tsDropDownButton = (ToolStripDropDownButton)menu;
						if (tsDropDownButton.Tag != null && tsDropDownButton.Tag is EffectType)
						{
							tsDropDownButton.Text = LP.Name(staticVariables.language, (EffectType)tsDropDownButton.Tag);
							tsDropDownButton.ToolTipText = "";
						}
						else if (tsDropDownButton.Tag != null && tsDropDownButton.Tag is LanguageItem)
						{
							tsDropDownButton.Text = LP.Text(staticVariables.language, (LanguageItem)tsDropDownButton.Tag);
							tsDropDownButton.ToolTipText = "";
						}
					}
					catch { }
					foreach (var x in ((ToolStripDropDownButton)menu).DropDownItems) SetLanguage(x, staticVariables);
				}
				else if (type == typeof(ToolStripMenuItem))
				{
					try
					{
						var tsMenuItem = (ToolStripMenuItem)menu;
						if (tsMenuItem.Tag != null && tsMenuItem.Tag is EffectType)
						{
							// An ellipsis is appended when LP.GetPreviewIndex returns nonzero; an
							// index of 0 leaves the bare name, any other value gives the name
							// followed by "...".
							tsMenuItem.Text = LP.Name(staticVariables.language, (EffectType)tsMenuItem.Tag) + (LP.GetPreviewIndex((EffectType)tsMenuItem.Tag) == 0 ? "" : "...");
							tsMenuItem.ToolTipText = "";
						}
						else if (tsMenuItem.Tag != null && tsMenuItem.Tag is LanguageItem)
						{
							tsMenuItem.Text = LP.Text(staticVariables.language, (LanguageItem)tsMenuItem.Tag);
							tsMenuItem.ToolTipText = "";
						}
					}
					catch { }
					foreach (var x in ((ToolStripMenuItem)menu).DropDownItems) SetLanguage(x, staticVariables);
				}
				else if (type == typeof(ToolStripButton))
				{
				}
				else if (type == typeof(ToolStripLabel))
				{
					try
					{
						var tsLabel = (ToolStripLabel)menu;
						if (tsLabel.Tag != null && tsLabel.Tag is EffectType)
						{
							tsLabel.Text = LP.Name(staticVariables.language, (EffectType)tsLabel.Tag);
						}
						else if (tsLabel.Tag != null && tsLabel.Tag is LanguageItem)
						{
							tsLabel.Text = LP.Text(staticVariables.language, (LanguageItem)tsLabel.Tag);
						}
					}
					catch { }
				}
				else if (type == typeof(ToolBarButton))
				{
					try
					{
						var tsButton = (ToolBarButton)menu;
						if (tsButton.Tag != null && tsButton.Tag is EffectType)
						{
							// ToolBarButtons receive the localized string only as their tooltip
							// text; their Text stays as it was.
							tsButton.ToolTipText = LP.Name(staticVariables.language, (EffectType)tsButton.Tag);
						}
						else if (tsButton.Tag != null && tsButton.Tag is LanguageItem)
						{
							tsButton.ToolTipText = LP.Text(staticVariables.language, (LanguageItem)tsButton.Tag);
						}
					}
					catch { }
				}
			}
			catch { }
		}

		/// <summary>
		/// Builds the tooltip text and shows it under whichever of button, menuItem, ddButton or
		/// userControl is non-null, checked in that order; if all are null nothing is shown. A
		/// languageItem other than LanguageItem.Null takes precedence over effectType.
		/// </summary>
		public static void ShowToolTip(CustomToolTip tip, StaticVariables staticVariables, ToolStripButton button, ToolStripMenuItem menuItem, ToolStripDropDownButton ddButton, UserControl userControl, EffectType effectType, LanguageItem languageItem)
		{
			string text;
			if (languageItem != LanguageItem.Null)
			{
				text = LP.Text(staticVariables.language, languageItem);
			}
			else
			{
				var name = LP.Name(staticVariables.language, effectType);
				var description = LP.NameDescription(staticVariables.language, effectType);
				if (menuItem != null)
				{
					// Menu items show the description alone, or the name when the description is
					// blank, and no tip at all when that text would just repeat the item's own
					// Text.
					text = string.IsNullOrWhiteSpace(description) ? name : description;
					if (text == menuItem.Text) return;
				}
				else
				{
					// Other controls show the name, the shortcut in parentheses when there is one,
					// and the description after a blank line unless it equals the name. For
					// example, name Gamma, shortcut Ctrl+G and a different description give "Gamma
					// (Ctrl+G)", two newlines, then the description.
					var shortcutKeys = LP.ShortcutKeys(effectType);
					if (string.IsNullOrWhiteSpace(shortcutKeys))
					{
						if (name.Equals(description)) text = name;
						else text = name + "\n\n" + description;
					}
					else
					{
						if (name.Equals(description)) text = string.Format("{0} ({1})", name, shortcutKeys);
						else text = string.Format("{0} ({1})\n\n{2}", name, shortcutKeys, description);
					}
				}
			}
			if (button != null)
			{
				// Points are in the owner strip's coordinates, 40 pixels below the item's top
				// edge; menu items are shifted a further 120 pixels right.
				tip.Show(text, button.Owner, new Point(button.Bounds.X, button.Bounds.Y + 40));
			}
			else if (menuItem != null)
			{
				tip.Show(text, menuItem.Owner, new Point(menuItem.Bounds.X + 120, menuItem.Bounds.Y + 40));
			}
			else if (ddButton != null)
			{
				tip.Show(text, ddButton.Owner, new Point(ddButton.Bounds.X, ddButton.Bounds.Y + 40));
			}
			else if (userControl != null)
			{
                // A user control is passed as its own window, so the point is relative to its
                // top-left corner.
                tip.Show(text, userControl, new Point(0, 40));
			}
		}

        /// <summary>
        /// Replaces target's drop-down items with copies of source's menu items, optionally also
        /// taking source's image and scaling. When contains is set, exclude true drops items whose
        /// lowercased Name contains it, and exclude false keeps only those. contains itself is not
        /// lowercased, so it matches only when given in lower case. Each copy is named after the
        /// original plus "2".
        /// </summary>
        public static void CopyMenuItems(ToolStripDropDownButton source, ToolStripMenuItem target, string contains = null, bool exclude = true, bool copyImage = true, bool addToolStripSeparator = true)
        {
            if (copyImage)
            {
                target.Image = source.Image;
                target.ImageScaling = source.ImageScaling;
            }
            target.DropDownItems.Clear();
            bool needToolStripSeparator = false;
            foreach (var x in source.DropDownItems)
            {
                if (x.GetType() == typeof(ToolStripMenuItem))
                {
                    var item = (ToolStripMenuItem)x;
                    if (string.IsNullOrEmpty(contains) || (exclude && !item.Name.ToLower().Contains(contains)) || (!exclude && item.Name.ToLower().Contains(contains)))
                    {
                        var newItem = new ToolStripMenuItem();
                        newItem.Image = item.Image;
                        newItem.ImageScaling = item.ImageScaling;
                        newItem.Name = item.Name + "2";
                        newItem.Size = item.Size;
                        newItem.Text = item.Text;
                        newItem.Tag = item.Tag;
                        // The copy gets the original's EventHandlerList by assigning Component's
                        // private events field through reflection. Handlers already registered on
                        // the original therefore also fire for the copy, and while both share one
                        // list, later additions apply to both.
                        FieldInfo f = typeof(Component).GetField("events", BindingFlags.Instance | BindingFlags.NonPublic);
                        var eventHandlerList = f.GetValue(item);
                        f.SetValue(newItem, eventHandlerList);
                        target.DropDownItems.Add(newItem);
                        // Cleared after each copied item so that the next separator from source
                        // may be added again.
                        needToolStripSeparator = false;
                    }
                }
                else if (addToolStripSeparator && !needToolStripSeparator && x.GetType() == typeof(ToolStripSeparator))
                {
                    target.DropDownItems.Add(new ToolStripSeparator());
                    needToolStripSeparator = true;
                }
            }
        }
    }
}
