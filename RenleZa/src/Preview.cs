/*
 * Shows the current filter applied to a source image and keeps per-filter history and favorites
 * lists beside it. Init stores the shared StaticVariables, sets the toolbar language and loads
 * favorites. The Filter setter switches the filter buttons on or off. RefreshFilter applies the
 * filter to orgImg, hands the result to FitPicture and records it in the history. FitPicture lays
 * out previewPicture either at actual size with scroll bars or stretched to the panel, and the
 * scroll and mouse handlers keep the picture position and the scroll values in step. The updating
 * flag is shared by every list routine and mutes the list event handlers while the code itself
 * changes the lists. Many actions raise events so the host can re-read the filter or take over the
 * action.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RenleZa
{
	public partial class Preview : ToolTipControl
	{
		/// <summary>
		/// Raised through RaiseRefreshControls after the filter's values change (open, random
		/// values, preset, favorite, default values, undo or redo); the arguments say whether the
		/// host should add the new state to the history.
		/// </summary>
		public event RefreshControlsEventHandler RefreshControls;

		/// <summary>
		/// Raised by Reload instead of resetting the filter here when the effect is a Warhol effect
		/// or Multiply.
		/// </summary>
		public event EventHandler DefaultValues;

		/// <summary>
		/// When any handler is attached, btnRandom raises this event instead of calling the
		/// filter's own RandomValues.
		/// </summary>
		public event EventHandler RandomValues;

		/// <summary>
		/// Raised by Open instead of showing the open dialog when EventsOnly is set.
		/// </summary>
		public event EventHandler OpenFilter;

		/// <summary>
		/// Raised by Save instead of saving the filter when EventsOnly is set.
		/// </summary>
		public event EventHandler SaveFilter;

		public event EventHandler Help;

		/// <summary>
		/// Raised by FitPicture when the main toolbar is hidden, so the host can show the size mode
		/// because the actual-size and fit buttons cannot.
		/// </summary>
		public event EventHandler SizeModeChanged;

		/// <summary>
		/// Raised after the favorites and history panel is shown or hidden.
		/// </summary>
		public event EventHandler RefreshForm;

        /// <summary>
        /// True while the lists are changed from code; the SelectedIndexChanged and DrawItem
        /// handlers return at once. AddToHistory and UndoRedo save the old value and restore it, so
        /// an outer true value survives.
        /// </summary>
        private bool updating;

		private IFilter filter;

		/// <summary>
		/// When true, open and save only raise events, and the filter buttons stay visible even
		/// with no filter.
		/// </summary>
		private bool eventsOnly;

		/// <summary>
		/// Starts at -1, so the first Init always sets tags, texts and favorites; later calls redo
		/// this only when the language changes.
		/// </summary>
		private int language = -1;

		/// <summary>
		/// Runs parallel to cmbFiles items. Entry 0 is the default-values text, and later entries
		/// are preset or parameter indexes as strings; longer strings are opened as file paths.
		/// </summary>
		List<string> listPath = new List<string>();

		/// <summary>
		/// Suggested file name passed to the open dialog helper.
		/// </summary>
		string fileNameOpen = "";

		/// <summary>
		/// Passed by ref to MyImage.SaveFilter, so the name chosen there is kept for the next save.
		/// </summary>
		string fileNameSave = "";

		private bool favoritesEnabled = true;

		private bool historyEnabled = true;

		/// <summary>
		/// Set by ShowButtons; the Filter setter and Preview_Load show cmbFiles only when this is
		/// true.
		/// </summary>
		private bool filesEnabled = true;

		/// <summary>
		/// Normal means actual size with scroll bars, and StretchImage means fit to window; it
		/// changes only while not Locked.
		/// </summary>
		private PictureBoxSizeMode sizeMode = PictureBoxSizeMode.Normal;

		private bool locked;

		/// <summary>
		/// Source image the filter is applied to; the setter of Image only stores it.
		/// </summary>
		private Bitmap orgImg;

		/// <summary>
		/// Passed by ref to the favorites timer, which may replace it.
		/// </summary>
		private Bitmap orgImgScaled;

		/// <summary>
		/// Bitmap shown now; FitPicture reuses it for relayout and disposes it when a new bitmap is
		/// handed over with dispose set.
		/// </summary>
		private Bitmap curImg;

		/// <summary>
		/// Mouse position in previewPicture coordinates when a drag starts.
		/// </summary>
		private int startTrackingX;

		private int startTrackingY;

		private System.Windows.Forms.Cursor cursorHand;

		private System.Windows.Forms.Cursor cursorHandDown;

		private System.Windows.Forms.Cursor cursorZoom;

		private DownloadFavoritesForm downloadFavoritesForm;

		private RandomImagesForm randomImagesForm;

		public Preview()
		{
			InitializeComponent();

			// Orders the tab indexes of the child controls.
			new SortTabIndex().Sort(this);

			LayoutHelper.SetImageScaling(
				toolStripMain, ToolStripItemImageScaling.None, true);

			LayoutHelper.SetImageScaling(
				toolStripFavorites, ToolStripItemImageScaling.None, true);

			try
			{
				// The corner panel fills the gap where the two scroll bars meet; all three stay
				// hidden until FitPicture needs them.
				panelScrollBar.Width = vScrollBar1.Width;
				panelScrollBar.Height = hScrollBar1.Width;
				hScrollBar1.Visible = vScrollBar1.Visible =
					panelScrollBar.Visible = false;

				cursorHand = Settings.CURSOR_HAND;
				cursorHandDown = Settings.CURSOR_HANDDOWN;
				cursorZoom = Settings.CURSOR_ZOOM;

				// Goes through the property, so the filter buttons and the files combo start
				// hidden.
				this.Filter = null;
			}
			catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		}

		/// <summary>
		/// With refresh, the filter is applied to the image at once.
		/// </summary>
		public void Init(StaticVariables staticVariables,
			RandomImagesForm randomImagesForm, bool refresh)
		{
			// Shared settings used later for language, favorites, history thumbnails and dialogs.
			this.staticVariables = staticVariables;
			this.randomImagesForm = randomImagesForm;
			// The random images button makes sense only when a form to show was supplied.
			btnRandomImages.Visible = randomImagesForm != null;

			previewPicture.Init(staticVariables);
			panelImg.BackColor = staticVariables.bgColor;

			if (language != staticVariables.language)
			{
				language = staticVariables.language;

				// Each button gets an effect or language item as its Tag before the whole strip is
				// handed to LayoutHelper below.
				btnOpen.Tag = EffectType.PWOpen;
				btnSave.Tag = EffectType.PWSave;
				btnUndo.Tag = EffectType.EditUndo;
				btnRedo.Tag = EffectType.EditRedo;
				btnReload.Tag = EffectType.PWRestore;
				btnActualSize.Tag = EffectType.ViewActualSize;
				btnFitToWindow.Tag = EffectType.ViewFitToWindow;
				btnFavorites.Tag = LanguageItem.Favorites;
				btnRandom.Tag = EffectType.PWRandomValues;
				btnRandomColors.Tag = EffectType.PWRandomColors;
				btnRandomImages.Tag = EffectType.PWRandomImagesToFile;
				btnHelp.Tag = btnHelp.Tag = EffectType.PWHelp;

				LayoutHelper.SetLanguage(toolStripMain, staticVariables);
				LayoutHelper.SetToolTip(toolStripMain,
					ShowToolTip, HideToolTip);

				if (favoritesEnabled)
				{
					// Replaces the plain Favorites tag set above when favorites are enabled.
					btnFavorites.Tag = EffectType.ViewFavoritesAndHistory;
					btnAddToFavorites.Tag = EffectType.OptionsAddToFavorites;
					btnDeleteFavorite.Tag = EffectType.OptionsDeleteFavorite;
					btnDeleteAllFavorites.Tag = EffectType.OptionsDeleteAllFavorites;
					btnDownloadFavorites.Tag = EffectType.OptionsDownloadFavorites;

					tabPageFavorites.Text = LP.Text(language,
						LanguageItem.Favorites);
					tabPageHistory.Text = LP.Text(language,
						LanguageItem.History);

					// Reloads the favorites list so its entries follow the new language and the
					// current filter.
					LoadFavorites();

					LayoutHelper.SetToolTip(toolStripFavorites,
						ShowToolTip, HideToolTip);
				}
			}

			// With refresh false, the caller must run RefreshFilter later to show a result.
			if (refresh)
				RefreshFilter();
		}

		public void InitHistory(bool showHistory, bool showFavorites)
		{
			try
			{
				// Undo and redo are shown only with history, and the chained assignment also
				// stores historyEnabled.
				btnUndo.Visible = btnRedo.Visible =
					this.historyEnabled = showHistory;
				this.favoritesEnabled = showFavorites;
				// The favorites button toggles the side panel, so it is shown when either list is
				// enabled.
				btnFavorites.Visible = showFavorites || showHistory;

				if (showHistory && showFavorites)
				{
					// The pages are rebuilt only when not both are already present, which keeps
					// the selected tab in the common case.
					if (tabControlFavorites.TabPages.Count != 2)
					{
						tabControlFavorites.TabPages.Clear();
						tabControlFavorites.TabPages.Add(tabPageFavorites);
						tabControlFavorites.TabPages.Add(tabPageHistory);
					}
				}
				else if (showHistory || showFavorites)
				{
					// With one list enabled, the tab control keeps just that page; with neither,
					// the whole panel is hidden.
					tabControlFavorites.TabPages.Clear();

					if (showFavorites)
						tabControlFavorites.TabPages.Add(tabPageFavorites);
					if (showHistory)
						tabControlFavorites.TabPages.Add(tabPageHistory);
				}
				else
					tabControlFavorites.Visible = false;

				cmbFiles.DropDownWidth = 201;

				// The combo is 141 wide when undo and redo take toolbar space, and 201 wide
				// otherwise.
				if (showHistory)
					cmbFiles.Size = new Size(141, 25);
				else
					cmbFiles.Size = new Size(201, 25);
			}
			catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		}

		#region Properties

		public Bitmap Image
		{
			get { return orgImg; }
			// Only stores the bitmap; nothing is redrawn until RefreshFilter runs.
			set { orgImg = value; }
		}

		public Size ImageSize
		{
			// Returns Size.Empty while no image is set.
			get { return orgImg == null ? Size.Empty : orgImg.Size; }
		}

		public IFilter Filter
		{
			get { return filter; }
			set
			{
				filter = value;

				// With no filter, every filter button and the files combo are hidden.
				if (filter == null)
				{
					btnOpen.Visible = btnSave.Visible = seperatorOpenSave.Visible =
						btnReload.Visible = seperatorReload.Visible =
						btnRandom.Visible = btnRandomColors.Visible =
						cmbFiles.Visible = false;
					return;
				}

				// Exact type check, so a subclass of TextTool is not handed to the picture.
				if (filter.GetType() == typeof(TextTool))
					previewPicture.textTool = (TextTool)filter;

				btnOpen.Visible = btnSave.Visible = seperatorOpenSave.Visible =
					btnReload.Visible = seperatorReload.Visible =
					btnRandom.Visible = btnRandomColors.Visible = true;
				// The files combo box is shown only when allowed and when Preview_Load
				// filled it.
				cmbFiles.Visible = filesEnabled && cmbFiles.Items.Count > 0;

				// Each new filter has its own favorites, so the list is reloaded.
				LoadFavorites();
			}
		}

		private FilterInfo Info
		{
			get
			{
				// Null when no filter is set; callers test Filter before using it.
				if (this.Filter != null)
					return this.Filter.GetFilterInfo();
				return null;
			}
		}

		public bool ShowToolbar
		{
			get { return toolStripMain.Visible; }
			set { toolStripMain.Visible = value; }
		}

		public void ShowButtons(bool randomValues, bool randomColors,
			bool showFiles)
		{
			btnRandom.Visible = randomValues;
			btnRandomColors.Visible = randomColors;
			// The chained assignment also stores filesEnabled for the Filter setter and
			// Preview_Load.
			cmbFiles.Visible = filesEnabled = showFiles;
		}

		public bool EventsOnly
		{
			get { return eventsOnly; }
			set
			{
				eventsOnly = value;

				// Events-only mode shows the filter buttons even when no filter is set, and it
				// always hides the files combo.
				if (eventsOnly)
				{
					btnOpen.Visible = btnSave.Visible = seperatorOpenSave.Visible =
						btnReload.Visible = seperatorReload.Visible =
						btnRandom.Visible = btnRandomColors.Visible = true;
				}
				else if (filter == null)
				{
					btnOpen.Visible = btnSave.Visible = seperatorOpenSave.Visible =
						btnReload.Visible = seperatorReload.Visible =
						btnRandom.Visible = btnRandomColors.Visible = false;
				}

				cmbFiles.Visible = false;
			}
		}

		[DefaultValue(PictureBoxSizeMode.Normal)]
		public PictureBoxSizeMode SizeMode
		{
			get { return sizeMode; }
			set
			{
				// Ignored while locked; reading Locked also reapplies the forced stretch mode.
				if (!Locked)
					sizeMode = value;
			}
		}

		public bool Locked
		{
			get
			{
				// Reading the property runs Lock, so the forced mode is reapplied on every check.
				Lock();
				return locked;
			}
			set
			{
				locked = value;
				Lock();
			}
		}

		/// <summary>
		/// Forces fit-to-window and hides both size buttons while locked. Unlocking does nothing
		/// here, but FitPicture shows the buttons again while the toolbar is visible.
		/// </summary>
		private void Lock()
		{
			if (locked)
			{
				sizeMode = PictureBoxSizeMode.StretchImage;
				btnActualSize.Visible = btnFitToWindow.Visible = false;
			}
		}

		#endregion Properties

		public void RefreshFilter()
		{
			// Adds the result to the history and selects it in the list.
			RefreshFilter(true, true);
		}

		/// <summary>
		/// Applies the filter to the image and shows the result.
		/// </summary>
		public void RefreshFilter(bool addToHistory, bool updateHistoryList)
		{
			try
			{
				if (this.Filter != null && Utility.ValidBitmap(orgImg))
				{
					// The filter is told this is a preview before Apply is called.
					this.Filter.IsPreview(true);
					// The filtered bitmap replaces curImg, which is disposed; history is added
					// just below rather than in FitPicture, so it is recorded once.
					FitPicture(this.Filter.Apply(orgImg), true, false, false);

					if (historyEnabled && addToHistory)
						AddToHistory(previewPicture.Image, updateHistoryList);
				}
			}
			catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		}

		/// <summary>
		/// Stores the filter's serialized state with a thumbnail of dst in its FilterInfo and
		/// mirrors the history in listHistory. The list items are empty strings, and owner drawing
		/// shows the entries from info.history.
		/// </summary>
		public void AddToHistory(Bitmap dst, bool updateHistoryList)
		{
			try
			{
				if (this.Filter == null || !historyEnabled)
					return;

				FilterInfo info = Info;
				string serialized = this.Filter.Save();

				// An identical serialized state is not added again, but the undo and redo buttons
				// are still updated below.
				if (!info.IsIdenticalHistory(serialized))
				{
					Bitmap thumb = Favorites.GetThumb(this.Filter, orgImg, dst);

					if (info.AddToHistory(serialized, thumb))
					{
						// If the list count then differs from the history count, the list is
						// rebuilt with one placeholder for each entry.
						listHistory.Items.Add("");

						if (listHistory.Items.Count != info.history.Count)
						{
							listHistory.Items.Clear();

							for (int i = 0; i < info.history.Count; i++)
								listHistory.Items.Add("");
						}

						if (updateHistoryList && listHistory.Items.Count > 0)
						{
							// Setting SelectedIndex would otherwise fire
							// listHistory_SelectedIndexChanged and reload the filter.
							bool updatingSaved = updating;
							updating = true;

							try
							{
								// The list shows the newest entry first. For example, with 5
								// entries and HistoryIndex 4, row 0 is selected.
								listHistory.SelectedIndex =
									info.history.Count - 1 - info.HistoryIndex;
								listHistory.Invalidate(); // Refresh
							}
							catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }

							updating = updatingSaved;
						}
					}
				}

				btnUndo.Enabled = info.CanUndo;
				btnRedo.Enabled = info.CanRedo;
			}
			catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		}

		private void Preview_Resize(object sender, EventArgs e)
		{
			// Lays out curImg again for the new size without disposing it or adding history.
			FitPicture(true);
		}

		public void Hide(bool dispose)
		{
			previewPicture.Visible =
				hScrollBar1.Visible = vScrollBar1.Visible =
				panelScrollBar.Visible = false;

			if (dispose)
			{
				// The picture lets go of the image before curImg is disposed.
				previewPicture.Image = null;
				Utility.DisposeImage(ref curImg);
			}
		}

		private void FitPicture(bool moveImage)
		{
			// Reuses the current bitmap, so nothing is disposed and nothing is added to history.
			FitPicture(curImg, false, moveImage, false);
		}

		public void FitPicture(Bitmap bm, bool dispose)
		{
			// When a caller hands over a new bitmap to own (dispose true), it is also added to the
			// history.
			FitPicture(bm, dispose, false, dispose);
		}

		/// <summary>
		/// Shows bm in previewPicture. A new layout is computed unless bm has the same size as
		/// curImg and moveImage is false, in which case the scroll position is kept and only the
		/// image is swapped.
		/// </summary>
		public void FitPicture(Bitmap bm, bool dispose, bool moveImage,
			bool addToHistory)
		{
			try
			{
				if (!Utility.ValidBitmap(bm))
					return;

				// History is recorded only for owned bitmaps, and only when the caller asks for
				// it.
				if (dispose && addToHistory && historyEnabled)
					AddToHistory(bm, true);

				if (!Locked)
				{
					if (toolStripMain.Visible)
					{
						// Only the button for the other mode is shown: actual size shows the fit
						// button, and fit shows the actual-size button.
						btnFitToWindow.Visible =
							sizeMode == PictureBoxSizeMode.Normal;
						btnActualSize.Visible =
							sizeMode != PictureBoxSizeMode.Normal;
					}
					else
						Utility.RaiseEvent(this, SizeModeChanged);
				}

				// Any drag in progress is cancelled because the picture is about to move or
				// change.
				if (previewPicture.tracking)
				{
					previewPicture.tracking = false;
					previewPicture.Capture = false;
					previewPicture.Cursor = Cursors.Default;
				}

				if (bm == null)
					return;

				bool fit = true;

				try
				{
	                // Errors in this check are swallowed, and the layout is then recomputed.
	                if (!moveImage && Utility.ValidBitmap(curImg) &&
						curImg.Width == bm.Width && curImg.Height == bm.Height)
	                    fit = false;
				}
				catch {}

				if (fit)
				{
					bool notVisible = true;

					if (sizeMode == PictureBoxSizeMode.Normal) // Scrollbars
					{
						notVisible = false;

						try
						{
							Rectangle r = panelImg.ClientRectangle;

							int X = 0;
							int Y = 0;
							int width = bm.Width;
							int height = bm.Height;
							// A horizontal bar takes height from the panel and may then require a
							// vertical bar. For example, with a 500x400 panel and 17-pixel bars, a
							// 490x420 image needs a vertical bar (420 > 400), which leaves 483 in
							// width, so 490 also needs a horizontal bar.
							bool xSet = width > r.Width;
	                        bool ySet;

							if (xSet)
								ySet = height > r.Height - hScrollBar1.Height;
							else
							{
								ySet = height > r.Height;
								if (ySet)
									xSet = width > r.Width - vScrollBar1.Width;
							}

	                        hScrollBar1.Location = new Point(
	                            r.X, r.Bottom - hScrollBar1.Height);
							hScrollBar1.Width = r.Width -
								(ySet ? vScrollBar1.Width : 0);
							hScrollBar1.Minimum = 0;
							// The range is the image width and LargeChange is the visible width,
							// so the thumb size matches the visible share; SmallChange is a tenth
							// of a page.
							hScrollBar1.Maximum = width;
							// LargeChange et SmallChange
							hScrollBar1.LargeChange = hScrollBar1.Width;
							hScrollBar1.SmallChange = hScrollBar1.LargeChange / 10;

							vScrollBar1.Location = new Point(
								r.Right - vScrollBar1.Width, r.Y);
							vScrollBar1.Height = r.Height -
								(xSet ? hScrollBar1.Height : 0);
							vScrollBar1.Minimum = 0;
							vScrollBar1.Maximum = height;
							vScrollBar1.LargeChange = vScrollBar1.Height;
							vScrollBar1.SmallChange = vScrollBar1.LargeChange / 10;

							// The corner panel is placed only when both bars are shown.
							if (xSet && ySet)
							{
								panelScrollBar.Location = new Point(
									vScrollBar1.Location.X, hScrollBar1.Location.Y);
							}

							// Center image
							X = (hScrollBar1.Width - width) / 2;
							// The offset is negative when the image is larger than the view. For
							// example, a bar width of 483 and an image width of 800 give -158; the
							// scroll values are then set from this position.
							Y = (vScrollBar1.Height - height) / 2;

							previewPicture.Size = new Size(width, height);
							previewPicture.Location = new Point(X, Y);
							previewPicture.parentRectangle = r;
	                        if (xSet)
	                            MoveHScrollbar();
							if (ySet)
								MoveVScrollbar();
	                        hScrollBar1.Visible = xSet;
							vScrollBar1.Visible = ySet;
							panelScrollBar.Visible = xSet & ySet;
							previewPicture.SizeMode = PictureBoxSizeMode.Normal;
						}
						catch { notVisible = true; }
					}

					if (notVisible) // Fit to window
					{
						hScrollBar1.Visible = vScrollBar1.Visible =
							panelScrollBar.Visible = false;
						// Utility.FitPicture gives the rectangle in panel coordinates where the
						// scaled image is placed.
						RectangleF fitRect = Utility.FitPicture(
							panelImg.ClientRectangle, bm.Width, bm.Height, 0, false);

						previewPicture.Location =
							new Point((int)fitRect.X, (int)fitRect.Y);
						previewPicture.Size = new Size(
							(int)fitRect.Width, (int)fitRect.Height);
						previewPicture.SizeMode = PictureBoxSizeMode.StretchImage;
					}
				}

				previewPicture.Image = bm;
				previewPicture.Visible = true;
				previewPicture.Refresh();

				// The old bitmap is disposed only when the caller hands over ownership of the new
				// one.
				if (dispose)
					Utility.DisposeImage(ref curImg);
				curImg = bm;
			}
			catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		}

		private void hScrollBar1_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			try
			{
                // The bars are hidden in fit mode, so a scroll there only lays the picture out
                // again.
                if (sizeMode != PictureBoxSizeMode.Normal)
                {
                    FitPicture(true);
                    return;
                }

                // Maps Value from 0 to Maximum - LargeChange linearly onto an X from 1 to barWidth
                // - pictureWidth + 1, and then 1 becomes 0. For example, a bar width of 483, an
                // image width of 800 and a range of 317 give X = -316 at the end.
                int X = (int)(((float)hScrollBar1.Width -
					(float)previewPicture.Size.Width) /
					(hScrollBar1.Maximum - hScrollBar1.LargeChange) *
					hScrollBar1.Value + 1);
                if (X == 1)
                    X = 0;

                previewPicture.Location = new Point(
                    X, previewPicture.Location.Y);
                previewPicture.Invalidate();
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		}

		private void vScrollBar1_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			try
            {
                if (sizeMode != PictureBoxSizeMode.Normal)
                {
                    FitPicture(true);
                    return;
                }

                int Y = (int)(((float)vScrollBar1.Height -
					(float)previewPicture.Size.Height) /
					(vScrollBar1.Maximum - vScrollBar1.LargeChange) *
					vScrollBar1.Value + 1);
                if (Y == 1)
                    Y = 0;

                previewPicture.Location = new Point(
                    previewPicture.Location.X, Y);
                previewPicture.Invalidate();
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		}

		/// <summary>
		/// Sets the scroll value from the picture's current X, using the panel width in the ratio,
		/// and clamps it to the bar's range. For example, X = 0 with a panel width of 500 and an
		/// image width of 800 gives (-1)/(-300)*317, which is 1.
		/// </summary>
		public void MoveHScrollbar()
		{
            try
            {
                float x = previewPicture.Location.X;
                float width = previewPicture.Size.Width;

                int value =
                    (int)((x - 1) /
                    (panelImg.ClientRectangle.Width - width) *
                    (hScrollBar1.Maximum - hScrollBar1.LargeChange));

                hScrollBar1.Value = Utility.Clamp(value,
                    hScrollBar1.Minimum, hScrollBar1.Maximum);
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		}

		/// <summary>
		/// Same mapping as MoveHScrollbar for the Y axis and the vertical bar.
		/// </summary>
		public void MoveVScrollbar()
		{
            try
            {
                float y = previewPicture.Location.Y;
                float height = previewPicture.Size.Height;

                int value =
                    (int)((y - 1) /
                    (panelImg.ClientRectangle.Height - height) *
                    (vScrollBar1.Maximum - vScrollBar1.LargeChange));

                vScrollBar1.Value = Utility.Clamp(value,
                    vScrollBar1.Minimum, vScrollBar1.Maximum);
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		}

		private void btnActualSize_Click(object sender, EventArgs e) { ActualSize(); }

		private void btnFitToWindow_Click(object sender, EventArgs e) { FitToWindow(); }

		private void picActualSize_Click(object sender, EventArgs e) { ActualSize(); }

		private void picFitToWindow_Click(object sender, EventArgs e) { FitToWindow(); }

		/// <summary>
		/// Switches to actual size with scroll bars and lays out the current image again; it does
		/// nothing while locked.
		/// </summary>
		public void ActualSize()
		{
			if (Locked)
				return;

			sizeMode = PictureBoxSizeMode.Normal;
			FitPicture(true);
		}

		public void Zoom100() { ActualSize(); }

		/// <summary>
		/// Switches to stretch-to-fit and lays out the current image again; it does nothing while
		/// locked.
		/// </summary>
		public void FitToWindow()
		{
			if (Locked)
				return;

			sizeMode = PictureBoxSizeMode.StretchImage;
			FitPicture(true);
		}

		/// <summary>
		/// Scrolls so that image point (px, py) sits at the centre of the panel, clamped so no gap
		/// appears. For example, with a panel width of 500, an image width of 800 and px = 600, 250
		/// - 600 = -350 is clamped to -300.
		/// </summary>
		public void MoveImage(int px, int py)
		{
			try
			{
				if (sizeMode == PictureBoxSizeMode.Normal)
				{
					if (hScrollBar1.Visible || vScrollBar1.Visible)
					{
						Rectangle area = panelImg.ClientRectangle;
						int x = previewPicture.Location.X;
						int y = previewPicture.Location.Y;

						if (hScrollBar1.Visible)
							x = Math.Min(area.X,
								Math.Max(area.Width - previewPicture.Width,
								area.Width / 2 - px));

						if (vScrollBar1.Visible)
							y = Math.Min(area.Y,
								Math.Max(area.Height - previewPicture.Height,
								area.Height / 2 - py));

						previewPicture.Location = new Point(x, y);

						if (hScrollBar1.Visible)
							MoveHScrollbar();

						if (vScrollBar1.Visible)
							MoveVScrollbar();

						this.Refresh();
					}
				}
			}
			catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		}

		private void previewPicture_MouseMove(object sender, MouseEventArgs e)
		{
            try
            {
                if (Locked)
                    return;

                if (sizeMode == PictureBoxSizeMode.Normal) // Scrollbars
                {
                    if (previewPicture.tracking)
                    {
                        // The start point is not updated, because the picture moves with the
                        // cursor and the pointer stays at the same picture point.
                        int dx = e.X - startTrackingX; // Vecteur
                        int dy = e.Y - startTrackingY;

                        Rectangle area = panelImg.ClientRectangle;
                        int x = previewPicture.Location.X;
                        int y = previewPicture.Location.Y;

                        // The position is clamped between the panel edge (0) and panel size minus
                        // picture size, so the image never leaves a gap.
                        if (hScrollBar1.Visible)
                            x = Math.Min(area.X,
                                Math.Max(area.Width - previewPicture.Width, x + dx));

                        if (vScrollBar1.Visible)
                            y = Math.Min(area.Y,
                                Math.Max(area.Height - previewPicture.Height, y + dy));

                        previewPicture.Location = new Point(x, y);

                        if (hScrollBar1.Visible)
                            MoveHScrollbar();

                        if (vScrollBar1.Visible)
                            MoveVScrollbar();

                        this.Refresh();

                        // Without a drag, the cursor shows whether the image can be dragged (bars
                        // visible) or whether a click will zoom (fit mode).
                        previewPicture.Cursor = cursorHandDown;
                    }
                    else if (hScrollBar1.Visible || vScrollBar1.Visible)
                        previewPicture.Cursor = cursorHand;
                    else
                        previewPicture.Cursor = Cursors.Default;
                }
                else if (previewPicture.IsSmallImage)
                    this.Cursor = Cursors.Default;
                else
                    previewPicture.Cursor = cursorZoom;
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		}

		private void previewPicture_MouseDown(object sender, MouseEventArgs e)
		{
            try
            {
                if (Locked)
                    return;

				// Any click in fit mode switches to actual size; a right click at actual size
				// switches back to fit mode.
				if (sizeMode == PictureBoxSizeMode.StretchImage)
				{
					sizeMode = PictureBoxSizeMode.Normal;
					FitPicture(true);
				}
				else if (e.Button == System.Windows.Forms.MouseButtons.Right)
				{
					sizeMode = PictureBoxSizeMode.StretchImage;
					previewPicture.Cursor = cursorZoom;
					FitPicture(true);
				}
				else if (hScrollBar1.Visible || vScrollBar1.Visible)
				{
					// A left click with a bar visible starts a drag; capture keeps the mouse
					// events coming even outside the picture.
					previewPicture.tracking = true;
					previewPicture.Capture = true;
					startTrackingX = e.X;
					startTrackingY = e.Y;
					previewPicture.Cursor = cursorHandDown;
				}
			}
			catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		}

		private void previewPicture_MouseUp(object sender, MouseEventArgs e)
		{
            if (previewPicture.tracking)
            {
                previewPicture.tracking = false;
                previewPicture.Capture = false;
                previewPicture.Cursor = Cursors.Default;
                previewPicture.Invalidate(); // Refresh from 0, 0
            }
		}

		private void EffectSettingsMessage()
		{
			// Shown only while the flag is set; the dialog's checkbox decides whether it appears
			// again.
			if (staticVariables.showEffectSettingsMessage)
			{
				EffectSettingsForm effectSettingsForm =
					new EffectSettingsForm(language);
				effectSettingsForm.ShowDialog();
				staticVariables.showEffectSettingsMessage =
					effectSettingsForm.ShowThisMessage;
				effectSettingsForm.Dispose();
				effectSettingsForm = null;
			}
		}

		private void btnOpen_Click(object sender, EventArgs e) { Open(); }

		private void Open()
		{
			try
			{
				// In events-only mode the host opens the file itself.
				if (eventsOnly)
				{
					Utility.RaiseEvent(this, OpenFilter);
					return;
				}

				String path = MyImage.OpenFilterFilename(this.Filter,
					fileNameOpen, staticVariables);
				Open(path);
			}
			catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		}

		private void Open(String path)
		{
			try
			{
				// An empty or null path (no file chosen) does nothing; the host is told to refresh
				// only when the filter reports that it opened the file.
				if (!String.IsNullOrEmpty(path))
				{
					if (this.Filter.OpenFile(path))
						RaiseRefreshControls(true);
				}
			}
			catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		}

		private void btnSave_Click(object sender, EventArgs e) { Save(); }

		private void Save()
		{
			if (eventsOnly)
			{
				Utility.RaiseEvent(this, SaveFilter);
				return;
			}

			// fileNameSave is passed by ref, so the name chosen there becomes the suggestion for
			// the next save.
			MyImage.SaveFilter(this.Filter, ref fileNameSave, staticVariables);
		}

		/// <summary>
		/// Forms that randomise their own controls handle RandomValues; for the others the filter
		/// takes random values and the form re-reads them.
		/// </summary>
		private void btnRandom_Click(object sender, EventArgs e)
		{
			// Also raises the event when no filter is set.
			if (RandomValues != null || this.Filter == null)
			{
				Utility.RaiseEvent(this, RandomValues);
				return;
			}

			this.Filter.RandomValues();
			RaiseRefreshControls(true);
		}

		private void btnRandomColors_Click(object sender, EventArgs e) { RandomColors(); }

		public void RandomColors()
		{
			if (this.Filter == null)
				return;

			try
			{
                this.Cursor = Cursors.WaitCursor;

				this.Filter.RandomColors();
                // For Text effects the history is recorded here by RefreshFilter; for the others
                // the host is asked to record it. Exactly one of the two paths adds the history.
                bool text = this.Filter.GetEffectType() == EffectType.Text;
                RefreshFilter(text, text);

                RaiseRefreshControls(!text);
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }

			// Placed after the catch so the cursor is restored even when an error occurs.
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Fills cmbFiles with the default-values entry followed by one entry for each preset, or
		/// for each parameter when the filter has no presets. listPath receives the matching index
		/// strings.
		/// </summary>
		private void Preview_Load(object sender, EventArgs e)
		{
			try
			{
				cmbFiles.Items.Clear();
				listPath.Clear();

				if (filter != null)
				{
					int count = filter.PresetCount();
					if (count == 0)
						count = filter.GetParamCount();

					if (count == 0)
						cmbFiles.Visible = false;
					else
					{
						cmbFiles.Visible = filesEnabled;

						cmbFiles.Items.Add(LP.Text(language, LanguageItem.DefaultValues));
						listPath.Add(LP.Text(language, LanguageItem.DefaultValues));

						for (int i = 0; i < count; ++i)
						{
							// Flag effects list their parameter names; other effects list the
							// filter name with a 1-based number, for example Name1.
							if (filter.GetEffectType() == EffectType.Flags ||
								filter.GetEffectType() == EffectType.FlagBackground)
								cmbFiles.Items.Add(filter.GetParamName(language, i));
							else
								cmbFiles.Items.Add(
									filter.Name(language) + (i + 1).ToString());

							listPath.Add(i.ToString());
						}
					}
				}
			}
			catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			Utility.RaiseEvent(this, Help);
		}

		private void cmbFiles_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (filter == null)
				return;

			string item = listPath[cmbFiles.SelectedIndex];

			if (item == LP.Text(language, LanguageItem.DefaultValues))
				Reload();
			else if (item.Length <= 2) // Int, not path
			{
				try
				{
					if (filter.PresetCount() != 0)
					{
						filter.OpenCSV(Int32.Parse(item));
						RefreshFilter(true, true);
					}
					else if (filter.GetParamCount() != 0)
					{
						filter.SetParam(Int32.Parse(item));
						RefreshFilter(true, true);
					}
				}
				catch (Exception ex)
				{ MyMsgBox.ErrorBoxOpen(this, ex, cmbFiles.SelectedText, staticVariables); }

				// The host is told to refresh even after a load error, so its controls match the
				// filter.
				RaiseRefreshControls(true);
			}
			else // Path
				Open(listPath[cmbFiles.SelectedIndex]);
		}

		private void DoKeyDown(object sender, KeyEventArgs e)
		{
			// F1 is checked first; the letter shortcuts act only with Ctrl held and only when F1
			// was not handled.
			e.Handled = false;

			if (e.KeyCode == Keys.F1)
			{
				Utility.RaiseEvent(this, Help);
				e.Handled = true;
			}

			if (!e.Control || e.Handled)
				return;

			if (e.KeyCode == Keys.O)
			{
				Open();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.S)
			{
				Save();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Z)
			{
				Undo();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Y)
			{
				Redo();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.R)
			{
				Reload();
				e.Handled = true;
			}
		}

		private void btnFavorites_Click(object sender, EventArgs e)
		{
			// Visible with btnUndo and btnRedo

			tabControlFavorites.Visible = !tabControlFavorites.Visible;
			btnFavorites.Checked = tabControlFavorites.Visible;
			FitPicture(true);
			Utility.RaiseEvent(this, RefreshForm);
		}

		private void btnAddToFavorites_Click(object sender, EventArgs e)
		{
			AddToFavorites();
		}

		private void AddToFavorites()
		{
			// Suppresses the list handlers while Favorites changes listFavorites.
			updating = true;
			Favorites.AddToFavorites(this.Filter,
				listFavorites, staticVariables, orgImg, previewPicture.Image);
			updating = false;
		}

		private void btnDeleteFavorite_Click(object sender, EventArgs e)
		{
			Favorites.DeleteFavorite(this.Filter, listFavorites, staticVariables);
		}

		private void btnDeleteAllFavorites_Click(object sender, EventArgs e)
		{
			Favorites.DeleteAllFavorites(
				this, this.Filter, listFavorites, staticVariables);
		}

		private void btnDownloadFavorites_Click(object sender, EventArgs e)
		{
			Favorites.DownloadFavorites(this.Filter,
				listFavorites, staticVariables, downloadFavoritesForm);
		}

		private void listFavorites_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if (this.Filter == null || updating)
					return;

				FilterInfo info = Info;
				int index = listFavorites.SelectedIndex;

				// Clicks that land outside the stored favorites are ignored.
				if (index < 0 || index >= info.favorites.Count)
					return;

				this.Cursor = Cursors.WaitCursor;
				int result = this.Filter.Open(info.favorites[index].serializedFilter);

				// A result of 1 means the stored string was upgraded while it was opened, so the
				// new serialized form is saved back to the favorite at this index.
				if (result != 0) // Filter updated
					if (result == 1) // Filter needs updating
					{
						info.favorites[index].serializedFilter = this.Filter.Save();
						info.SaveFavorite(staticVariables.settings, index);
					}

				RaiseRefreshControls(true);
				listFavorites.Invalidate(); // Refresh
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }

			this.Cursor = Cursors.Default;
		}

		private void LoadFavorites()
		{
			updating = true;
			Favorites.LoadFavorites(this.Filter, listFavorites, staticVariables);
		    updating = false;
		}

		private void listFavorites_DrawItem(object sender, DrawItemEventArgs e)
		{
			if (updating)
				return;

			// Drawing is done in Favorites, which also receives the timer used in
			// timerFavorites_Tick.
			Favorites.listFavorites_DrawItem(this.Filter, timerFavorites,
				e.Graphics, e.Index, listFavorites.SelectedIndex, e.Bounds);
		}

		private void timerFavorites_Tick(object sender, EventArgs e)
		{
			// orgImgScaled is passed by ref so the favorites code can store a scaled copy of the
			// source between ticks.
			Favorites.timerFavorites_Tick(this.Filter, listFavorites,
				staticVariables, timerFavorites, orgImg,
				ref orgImgScaled, previewPicture.Image);
		}

		private void Preview_Layout(object sender, LayoutEventArgs e)
		{
			// When the favorites button is not shown, the picture is fitted again on every layout.
			if (!btnFavorites.Visible)
				FitPicture(true);
		}

		private void listHistory_DrawItem(object sender, DrawItemEventArgs e)
		{
			if (updating)
				return;

			Favorites.listHistory_DrawItem(this.Filter, e.Graphics,
				e.Index, listHistory.SelectedIndex, e.Bounds);
		}

		private void btnReload_Click(object sender, EventArgs e) { Reload(); }

		public void Reload()
		{
			try
			{
				if (this.Filter == null)
					return;

				EffectType type = this.Filter.GetEffectType();

				// Warhol and Multiply effects get their defaults from the host; the others reset
				// the filter here and ask the host to refresh with history.
				if (Utility.IsWarholEffect(type) || type == EffectType.Multiply)
					Utility.RaiseEvent(this, DefaultValues);
				else
				{
					this.Cursor = Cursors.WaitCursor;
					this.Filter.DefaultValues();

					RaiseRefreshControls(true);
				}
			}
			catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }

			this.Cursor = Cursors.Default;
		}

		private void btnUndo_Click(object sender, EventArgs e) { Undo(); }

		private void Undo()
		{
            if (this.Filter == null || !historyEnabled)
                return;

			// UndoRedo then reopens the history entry at info.HistoryIndex.
			this.Filter.Undo();
			UndoRedo(true);
		}

		private void btnRedo_Click(object sender, EventArgs e) { Redo(); }

		private void Redo()
		{
			if (this.Filter == null || !historyEnabled)
				return;

			this.Filter.Redo();
			UndoRedo(true);
		}

		private void listHistory_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.Filter == null || updating)
				return;

			try
			{
				FilterInfo info = Info;
				int index = listHistory.SelectedIndex;

				// Ignore when just clicked on the list
				if (index < 0 || index >= info.history.Count)
					return;

				// Converts the list row back to a history index, because the newest entry is drawn
				// at the top. The list already shows this selection, so UndoRedo is told not to
				// set it.
				info.HistoryIndex = info.history.Count - 1 - index;
				UndoRedo(false);
			}
			catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		}

		private void UndoRedo(bool updateHistoryList)
		{
			if (this.Filter == null)
				return;

			// The previous value is restored at the end, so a call made while updating is set
			// leaves it set.
			bool updatingSaved = updating;
			updating = true;

			this.Cursor = Cursors.WaitCursor;

			try
			{
				FilterInfo info = Info;
				this.Filter.Open(info.history[info.HistoryIndex].serializedFilter);

				if (updateHistoryList && listHistory.Items.Count > 0)
					listHistory.SelectedIndex = info.history.Count - 1 - info.HistoryIndex;

				listHistory.Invalidate(); // Refresh
				btnUndo.Enabled = info.CanUndo;
				btnRedo.Enabled = info.CanRedo;

				// False, because restoring a history state must not add another entry.
				RaiseRefreshControls(false);
			}
			catch (Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }

			updating = updatingSaved;
			this.Cursor = Cursors.Default;
		}

		private void btnRandomImages_Click(object sender, EventArgs e)
		{
			try
			{
				// When a form, an image or a filter is missing, the button is hidden instead of
				// showing the dialog.
				if (randomImagesForm == null || orgImg == null || this.Filter == null)
				{
					btnRandomImages.Visible = false;
					return;
				}

				// The dialog receives a clone rather than the live filter.
				randomImagesForm.Init(orgImg, this.Filter.Clone());
				randomImagesForm.ShowDialog();
			}
			catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
		}

		private void RaiseRefreshControls(bool addToHistory)
		{
			try
			{
				// Errors thrown here, including those from the host's handlers, are reported
				// instead of propagating to the caller.
				RefreshControls(this, new RefreshControlsEventArgs(addToHistory));
			}
			catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
		}
	}
}
