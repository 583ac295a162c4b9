/*
 * Shows a localized tooltip after a short delay for toolbar buttons, menu items, drop-down buttons
 * and user controls whose Tag holds an EffectType or a LanguageItem. ShowToolTip is an event
 * handler: it works out what kind of item sent the event, reads the tag and starts
 * ShowToolTipAsync. ShowToolTipAsync writes a random token into showTT, waits, and shows the
 * shared tip through LayoutHelper only if nothing changed the token in the meantime. HideToolTip
 * hides the tip and clears showTT, so any request still waiting ends without showing anything.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace RenleZa {
    /// <summary>
    /// The Form twin of ToolTipControl: base form that shows a localized tooltip for toolbar
    /// buttons, menu items, drop-down buttons and user controls after a short delay.
    /// </summary>
    public class ToolTipForm : Form {
        /// <summary>
        /// Passed unchanged to LayoutHelper.ShowToolTip; nothing in this class assigns it.
        /// </summary>
        protected StaticVariables staticVariables;
        /// <summary>
        /// Token of the newest pending tooltip request, a value from 0 to 999, or 0 after a hide; a
        /// request that wakes to find a different value gives up.
        /// </summary>
        protected int showTT;
        /// <summary>
        /// One tooltip per form, so every show reuses it and HideToolTip hides whichever text it is
        /// showing.
        /// </summary>
        protected CustomToolTip tip = new CustomToolTip();

        public ToolTipForm() {

        }

        /// <summary>
        /// Because the await resumes on the caller's synchronization context, the code after the
        /// delay in ShowToolTipAsync runs back on the UI thread without blocking it during the
        /// wait.
        /// </summary>
        protected async Task PutTaskDelay(int ms) {
            await Task.Delay(ms);
        }

        /// <summary>
        /// Tries the sender as a button, then a menu item, then a drop-down button, then a user
        /// control. The first match with a non-null Tag is used; senders without a Tag are ignored.
        /// </summary>
        protected void ShowToolTip(object sender, EventArgs e) {
            try {
                ToolStripButton toolStripButton = sender as ToolStripButton;
                if (toolStripButton != null && toolStripButton.Tag != null) {
                    // A Tag holding an EffectType yields that effect and
                    // LanguageItem.LabelNoDescription; a LanguageItem tag yields EffectType.None
                    // and that item; a tag of any other type gives both defaults.
                    EffectType effectType = (EffectType)(toolStripButton.Tag.GetType() == typeof(EffectType) ? (EffectType)toolStripButton.Tag : EffectType.None);
                    LanguageItem languageItem = (LanguageItem)(toolStripButton.Tag.GetType() == typeof(LanguageItem) ? (LanguageItem)toolStripButton.Tag : LanguageItem.LabelNoDescription);
                    // The returned task is not awaited, so the handler returns at once while the
                    // delay runs; ShowToolTipAsync catches its own exceptions.
                    this.ShowToolTipAsync(toolStripButton, null, null, null, effectType, languageItem);
                } else {
                    ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
                    if (toolStripMenuItem != null && toolStripMenuItem.Tag != null) {
                        EffectType effectType = (EffectType)(toolStripMenuItem.Tag.GetType() == typeof(EffectType) ? (EffectType)toolStripMenuItem.Tag : EffectType.None);
                        LanguageItem languageItem = (LanguageItem)(toolStripMenuItem.Tag.GetType() == typeof(LanguageItem) ? (LanguageItem)toolStripMenuItem.Tag : LanguageItem.LabelNoDescription);
                        this.ShowToolTipAsync(null, toolStripMenuItem, null, null, effectType, languageItem);
                    } else {
                        ToolStripDropDownButton toolStripDropDownButton = sender as ToolStripDropDownButton;
                        if (toolStripDropDownButton != null && toolStripDropDownButton.Tag != null) {
                            EffectType effectType = (EffectType)(toolStripDropDownButton.Tag.GetType() == typeof(EffectType) ? (EffectType)toolStripDropDownButton.Tag : EffectType.None);
                            LanguageItem languageItem = (LanguageItem)(toolStripDropDownButton.Tag.GetType() == typeof(LanguageItem) ? (LanguageItem)toolStripDropDownButton.Tag : LanguageItem.LabelNoDescription);
                            this.ShowToolTipAsync(null, null, toolStripDropDownButton, null, effectType, languageItem);
                        } else {
                            UserControl userControl = sender as UserControl;
                            if (userControl != null && userControl.Tag != null) {
                                EffectType effectType = (EffectType)(userControl.Tag.GetType() == typeof(EffectType) ? (EffectType)userControl.Tag : EffectType.None);
                                LanguageItem languageItem = (LanguageItem)(userControl.Tag.GetType() == typeof(LanguageItem) ? (LanguageItem)userControl.Tag : LanguageItem.LabelNoDescription);
                                this.ShowToolTipAsync(null, null, null, userControl, effectType, languageItem);
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        protected async Task ShowToolTipAsync(ToolStripButton button, ToolStripMenuItem menuItem, ToolStripDropDownButton ddButton, UserControl userControl, EffectType effectType, LanguageItem languageItem) {
            try {
                // Example: a hover on A stores 417 and waits; a hover on B 200 ms later stores 82;
                // when A wakes it sees 82, not 417, and returns, so only B's tip appears.
                Random random = new Random();
                int rand = random.Next(1000);
                this.showTT = rand;
                // Menu items wait 750 ms, every other kind 500 ms.
                await this.PutTaskDelay(menuItem == null ? 500 : 750);
                if (this.showTT != rand) {
                    return;
                }

                LayoutHelper.ShowToolTip(this.tip, this.staticVariables, button, menuItem, ddButton, userControl, effectType, languageItem);
            } catch (Exception ex) {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
        /// <summary>
        /// Event-handler overload, so the same hide logic can be attached directly to leave or
        /// click events.
        /// </summary>
        protected void HideToolTip(object sender, EventArgs e) {
            this.HideToolTip();
        }

        protected void HideToolTip() {
            // Checking Active first means the tip is only hidden when it is in use; showTT is
            // cleared in either case so that a pending request is cancelled.
            if (this.tip.Active) {
                this.tip.Hide(this);
            }

            this.showTT = 0;
        }
    }
}
