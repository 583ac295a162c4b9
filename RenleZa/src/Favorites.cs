/*
 * Keeps each filter's saved favorites in step with an owner-drawn ListBox whose items are empty
 * placeholders. The list only holds as many items as FilterInfo.favorites, and the draw handlers
 * look up the thumbnail by item index. Loading, adding, deleting and downloading keep the two
 * counts equal and persist changes through staticVariables.settings. A favorite with no thumbnail
 * is drawn as a placeholder and switches on a timer. Each tick builds one missing thumbnail, saves
 * it and repaints the list. The GetThumb overloads render the 92×92 previews, for a favorite by
 * opening its settings in the filter for a moment and then restoring the filter's own.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenleZa
{
	/// <summary>
	/// Pairs a filter's serialized settings string with an optional thumbnail; the instance owns
	/// the bitmap and frees it in Dispose.
	/// </summary>
	public class FavoriteData
	{
		public string serializedFilter = string.Empty;
		public Bitmap thumb = null;

		public FavoriteData(string filter, Bitmap thumb)
		{
			serializedFilter = filter;
			this.thumb = thumb;
		}

		/// <summary>
		/// The clone gets its own copy of the thumbnail, so disposing one instance leaves the other
		/// usable; if copying the bitmap throws, the clone keeps the settings string but has no
		/// thumbnail.
		/// </summary>
		public FavoriteData Clone()
		{
			try
			{
				return new FavoriteData(serializedFilter, thumb == null ? null : (Bitmap)thumb.Clone());
			}
			catch { }

			return new FavoriteData(serializedFilter, null);
		}

		public void Dispose()
		{
			Utility.DisposeImage(ref thumb);
		}
	}

	public class Favorites
	{
		public static void LoadFavorites(IFilter filter, ListBox listFavorites, StaticVariables staticVariables)
		{
			try
			{
				if (filter == null || staticVariables == null) return;

				FilterInfo info = filter.GetFilterInfo();

				// Skips the reload when the list already shows one item per favorite; with zero
				// favorites and an empty list the reload still runs.
				if (listFavorites.Items.Count > 0 && listFavorites.Items.Count == info.favorites.Count) return;

				info.LoadFavorites(staticVariables.settings);

				listFavorites.Items.Clear();

				if (info.favorites.Count > 0)
				{
					for (int i = 0; i < info.favorites.Count; i++)
					{
						// Item text carries nothing: the draw handler finds the thumbnail through
						// the item index, so only the item count matters.
						listFavorites.Items.Add("");
					}
					listFavorites.SelectedIndex = -1;
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		public static void AddToFavorites(IFilter filter, ListBox listFavorites, StaticVariables staticVariables,
			Bitmap src, Bitmap dst)
		{
			try
			{
				if (filter == null) return;

				FilterInfo info = filter.GetFilterInfo();

				// When FilterInfo adds nothing, neither the settings nor the list are touched.
				if (!info.AddToFavorites(false, filter.Save(), Favorites.GetThumb(filter, src, dst))) return;

				info.SaveFavorites(staticVariables.settings, 0);

				listFavorites.Items.Add("");
				// If appending one placeholder still leaves the counts unequal, the list is
				// rebuilt so item indexes line up with favorites again.
				if (listFavorites.Items.Count != info.favorites.Count)
				{
					listFavorites.Items.Clear();
					for (int i = 0; i < info.favorites.Count; i++)
					{
						listFavorites.Items.Add("");
					}
				}
				listFavorites.SelectedIndex = 0;
				listFavorites.Invalidate();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		public static void listFavorites_DrawItem(IFilter filter, Timer timerFavorites,
			Graphics g, int index, int selectedIndex, Rectangle bounds)
		{
			try
			{
				if (filter == null) return;

				FilterInfo info = filter.GetFilterInfo();

				if (index < 0 || index >= info.favorites.Count) return;

				Bitmap bmp = info.favorites[index].thumb;

				if (index == selectedIndex)
				{
					g.FillRectangle(SystemBrushes.Highlight, bounds);
				}

				if (bmp == null)
				{
					DrawNoImageBitmap(g, bounds);
					// Missing thumbnails are built lazily: the timer fills them in on later ticks
					// and turns itself off once none are missing.
					timerFavorites.Enabled = true;
				}
				else
				{
					int w = bmp.Width;
					int h = bmp.Height;
					// Draws the thumbnail at its own size, centred and unscaled; a 92px thumbnail
					// in a 100px-high item is offset by (100-92)/2 = 4.
					g.DrawImage(bmp, new Rectangle(bounds.X + (bounds.Width - w) / 2, bounds.Y + (bounds.Height - h) / 2, w, h), new Rectangle(0, 0, w, h), GraphicsUnit.Pixel);
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		/// <summary>
		/// Draws the shared no-image bitmap centred; if it is invalid or drawing throws, draws a
		/// centred 92×92 light gray square, the size GetThumb produces.
		/// </summary>
		private static void DrawNoImageBitmap(Graphics g, Rectangle bounds)
		{
			try
			{
				Bitmap bmp = Settings.NoImageBitmap;

				if (Utility.ValidBitmap(bmp))
				{
					int w = bmp.Width;
					int h = bmp.Height;

					g.DrawImage(bmp, new Rectangle(bounds.X + (bounds.Width - w) / 2, bounds.Y + (bounds.Height - h) / 2, w, h));
					return;
				}
			}
			catch { }

			try
			{
				int size = 92;

				g.FillRectangle(Brushes.LightGray, new Rectangle(bounds.X + (bounds.Width - size) / 2, bounds.Y + (bounds.Height - size) / 2, size, size));
			}
			catch { }
		}

		public static void listHistory_DrawItem(IFilter filter, Graphics g, int index, 
			int selectedIndex, Rectangle bounds)
		{
			try
			{
				if (filter == null) return;

				FilterInfo info = filter.GetFilterInfo();

				if (index < 0 || index >= info.history.Count) return;

				// History is shown newest first: with 5 entries, item 0 maps to history[4]; unlike
				// favorites, a missing thumbnail here does not start the timer.
				Bitmap bmp = info.history[info.history.Count - 1 - index].thumb;

				if (index == selectedIndex)
				{
					g.FillRectangle(SystemBrushes.Highlight, bounds);
				}

				if (bmp == null)
				{
					DrawNoImageBitmap(g, bounds);
				}
				else
				{
					int w = bmp.Width;
					int h = bmp.Height;
					g.DrawImage(bmp, new Rectangle(bounds.X + (bounds.Width - w) / 2, bounds.Y + (bounds.Height - h) / 2, w, h), new Rectangle(0, 0, w, h), GraphicsUnit.Pixel);
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		public static void DeleteFavorite(IFilter filter, ListBox listFavorites, StaticVariables staticVariables)
		{
			try
			{
				if (filter == null || listFavorites.Items.Count == 0) return;

				FilterInfo info = filter.GetFilterInfo();

				int k = listFavorites.SelectedIndex;

				if (k < 0 || k >= info.favorites.Count) return;

				// FilterInfo deletes and persists first, then the list item goes, so indexes stay
				// aligned.
				info.DeleteFavorite(staticVariables.settings, k);
				listFavorites.Items.RemoveAt(k);

				if (listFavorites.Items.Count > 0)
				{
					// Keeps the selection at the same position, moving to the new last item when
					// the last was removed: deleting index 4 of 5 selects index 3.
					listFavorites.SelectedIndex = Utility.Clamp(k, 0, listFavorites.Items.Count - 1);
				}

				listFavorites.Invalidate();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		public static void DeleteAllFavorites(IWin32Window window, IFilter filter, ListBox listFavorites, StaticVariables staticVariables)
		{
			try
			{
				if (filter == null || listFavorites.Items.Count == 0) return;

				if (MyMsgBox.AskOKCancel(window, LP.Text(staticVariables.language, LanguageItem.MSG_ARE_YOU_SURE), staticVariables) == DialogResult.OK)
				{
					filter.GetFilterInfo().DeleteFavorites(staticVariables.settings);

					listFavorites.Items.Clear();
					listFavorites.Invalidate();
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(window, ex);
			}
		}

		public static void DownloadFavorites(IFilter filter, ListBox listFavorites, StaticVariables staticVariables, DownloadFavoritesForm downloadFavoritesForm)
		{
			try
			{
				if (filter == null) return;

				FilterInfo info = filter.GetFilterInfo();

				// The form is passed by value, so a form built here is not handed back and is
				// built again on each call that passes null.
				if (downloadFavoritesForm == null)
				{
					downloadFavoritesForm = new DownloadFavoritesForm(staticVariables, filter.GetEffectType(), info);
				}

				downloadFavoritesForm.Init();

				if (downloadFavoritesForm.ShowDialog() == DialogResult.OK)
				{
					// Placeholders are rebuilt and favorites saved only when the dialog changed
					// the count.
					if (listFavorites.Items.Count != info.favorites.Count)
					{
						listFavorites.Items.Clear();
						for (int i = 0; i < info.favorites.Count; i++)
						{
							listFavorites.Items.Add("");
						}
						info.SaveFavorites(staticVariables.settings, 0);
					}
					listFavorites.Invalidate();
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		/// <summary>
		/// Each tick handles only the first favorite lacking a thumbnail, saves that entry and
		/// repaints; when none lack one, the timer is disabled.
		/// </summary>
		public static void timerFavorites_Tick(IFilter filter, ListBox listFavorites, StaticVariables staticVariables,
			Timer timerFavorites, Bitmap orgImg, ref Bitmap orgImgScaled, Bitmap dstImg)
		{
			try
			{
				if (filter == null || listFavorites.Items.Count == 0) return;

				FilterInfo info = filter.GetFilterInfo();

				bool updated = false;

				for (int i = 0; i < info.favorites.Count; i++)
				{
					FavoriteData fd = info.favorites[i];
					if (fd.thumb == null)
					{
						if (filter.GetEffectType() == EffectType.Text)
						{
							fd.thumb = GetThumb(filter, fd, orgImg, dstImg);
							// GetThumb returns null for a text favorite whose settings fail to
							// open (Open returns 0), which stops the timer.
							if (fd.thumb == null) timerFavorites.Enabled = false;
						}
						else
						{
							Bitmap src = null;
							if (orgImgScaled == null)
							{
								if (orgImg != null)
								{
									// Sources above 160000 pixels are shrunk once and cached
									// through the ref parameter for later ticks: 1600×900 =
									// 1,440,000 gives r = √9 = 3, so 533×300.
									if (orgImg.Width * orgImg.Height > 160000)
									{
										double r = Math.Sqrt((double)orgImg.Width * (double)orgImg.Height / 160000d);
										orgImgScaled = MyImage.CreateThumbnail(orgImg, (int)((double)orgImg.Width / r), (int)((double)orgImg.Height / r));
										src = orgImgScaled;
									}
									else
									{
										src = orgImg;
									}
								}
							}
							else
							{
								src = orgImgScaled;
							}
							fd.thumb = GetThumb(filter, fd, src == null ? orgImg : src, dstImg);
						}

						info.SaveFavorite(staticVariables.settings, i);

						updated = true;
						break;
					}
				}

				if (updated)
					listFavorites.Invalidate();
				else
					timerFavorites.Enabled = false;
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		/// <summary>
		/// For the listed effect types, or when neither image is given, renders the filter onto a
		/// blank 736×736 (8×92) canvas and shrinks it to 92×92. Otherwise, or if that throws, it
		/// defers to the favorite-less overload, which thumbnails dst as it is.
		/// </summary>
		public static Bitmap GetThumb(IFilter filter, Bitmap src, Bitmap dst)
		{
			try
			{
				EffectType fx = filter.GetEffectType();
				if ((src == null && dst == null) || fx == EffectType.ClipArt1 || fx == EffectType.ClipArt2 ||
					fx == EffectType.ClipArtPen || fx == EffectType.RetroPen || fx == EffectType.TetrisPen ||
					fx == EffectType.MCGradient || fx == EffectType.MCShape || fx == EffectType.Shape ||
					fx == EffectType.Shape1 || fx == EffectType.CircularShape || fx == EffectType.Tetris || fx == EffectType.Text)
				{
					int w = 92;
					int h = 92;
					Bitmap bmp = MyImage.NewImage(8 * w, 8 * h, Color.White, 180, 180);
					filter.Apply(ref bmp);
					Bitmap clone = MyImage.CreateThumbnail(bmp, w, h);
					Utility.DisposeImage(ref bmp);
					return clone;
				}
			}
			catch { }
			return Favorites.GetThumb(filter, null, src, dst);
		}

		public static Bitmap GetThumb(IFilter filter, FavoriteData favorite, Bitmap src, Bitmap dst)
		{
			Bitmap thumb = null;

			int w = 92;
			int h = 92;

			// A null filter yields a null thumbnail.
			if (filter == null) return thumb;

			try
			{
				if (filter.GetEffectType() == EffectType.Text)
				{
					thumb = MyImage.NewImage(src == null ? dst : src, w, h, Color.White);

					Graphics g = Graphics.FromImage(thumb);

					TextTool tool = (TextTool)filter;
					string save = "";
					if (favorite != null)
					{
						save = tool.Save();
						int n = tool.Open(favorite.serializedFilter);
						// Open returning 0 gives up with null; returning 1 rewrites the favorite's
						// stored string with the re-serialized settings.
						if (n == 0) return null;
						if (n == 1) favorite.serializedFilter = tool.Save();
					}

					int ts = 30;
					// Scales the text to size 30 as a percentage: TextSize 60 gives m = 100·30/60
					// = 50. The sample word "Text", the scale and the user's text are all put back
					// after drawing.
					float m = 100f * (float)ts / tool.TextSize;
					string text = tool.Text;
					tool.Text = "Text";
					tool.ScaleFilter(m, 1);
					((Filter)tool).Draw(g, new RectangleF(0, 0, w, h), null, 0);
					tool.ScaleBack();
					tool.Text = text;

					if (favorite != null)
					{
						tool.Open(save);
					}

					g.Dispose(); g = null;
				}
				else if (dst != null)
				{
					Bitmap img = null;

					bool disposeImg = true;

					// With no favorite, the caller's dst is the image and must not be disposed
					// here; with a favorite, the filter is opened with its settings, applied to
					// src and restored, and the resulting image is owned here.
					if (favorite == null)
					{
						img = dst;
						disposeImg = false;
					}
					else
					{
						string save = filter.Save();
						int n = filter.Open(favorite.serializedFilter);
						if (n != 0 && n == 1) favorite.serializedFilter = filter.Save();

						img = filter.Apply(src);

						filter.Open(save);
					}

					if (img != null)
					{
						// Non-square images bigger than the thumbnail in both sides are first made
						// square by CloneSquare.
						if (img.Width != img.Height && img.Width > w && img.Height > h)
						{
							Bitmap square = MyImage.CloneSquare(img);
							thumb = MyImage.CreateThumbnail(square, w, h);
							Utility.DisposeImage(ref square);
						}
						else
						{
							thumb = MyImage.CreateThumbnail(img, w, h);
						}
					}

					if (disposeImg) Utility.DisposeImage(ref img);
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);

				try
				{
					// On failure, falls back to the shared no-image bitmap, or a light gray 92×92
					// image if that is invalid.
					thumb = Settings.NoImageBitmap;
					if (!Utility.ValidBitmap(thumb))
					{
						thumb = MyImage.NewImage(src == null ? dst : src, w, h, Color.LightGray);
					}
				}
				catch { }
			}

			return thumb;
		}
	}
}
