/*
 * Turns an image into a brick mosaic. LegoBase.Init pixelates it into s-by-s cells and posterizes
 * it, and one color is sampled per cell. That color may be snapped to a palette and has its
 * near-black and near-white values clamped. Cells are filled, then merged row by row into bricks
 * of matching unclaimed cells, tracked in the shared done grid. The bricks are outlined or drawn
 * with bevels. Lego output gets studs, either outlined circles or cached drop-shadowed discs.
 * Ministeck output gets a brightness/contrast pass. Init(srcImg) must run before any grid method,
 * since it sets s, cx, cy, colors and done.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using ColorSpace;
using RenleZa;

namespace PopArtLibrary
{
	public class Lego : LegoBase
	{
		GaussianBlur gaussianBlur = new GaussianBlur(8);
		Sharpen sharpen = new Sharpen();
		DropShadow dropShadow = new DropShadow();
		/// <summary>
		/// Used only for the Ministeck finishing pass.
		/// </summary>
		BrightnessContrast brightnessContrast = new BrightnessContrast(0, 105);

		public Lego(EffectType effectType)
		{
			this.effectType = effectType;
			Init();
		}

		public override void Init()
		{
			// Lego defaults to 20 px cells and brightness 220, other types to 15 px and 255. Bool1
			// switches to outline-only drawing, and Bool2 enables palette snapping with a Lego or
			// Ministeck label.
			info.Initialize(effectType, false, false, true,
				new IntParameter[] {
					new IntParameter(LanguageItem.PIXELIZE, (effectType == EffectType.Lego ? 20 : 15), 8, 200, LanguageItem.PIXELIZE_, "px"),
					new IntParameter(LanguageItem.BRIGHTNESS, (effectType == EffectType.Lego ? 220 : 255), 1, 255, LanguageItem.POSTERIZE_LIGHTNESS, "") },
				new BoolParameter[] {
					new BoolParameter(LanguageItem.ONLY_OUTLINE, false, LanguageItem.ONLY_OUTLINE_),
					effectType == EffectType.Lego ? new BoolParameter(LanguageItem.REGULAR_LEGO_COLORS, true, LanguageItem.REGULAR_LEGO_COLORS_) : new BoolParameter(LanguageItem.REGULAR_MINISTECK_COLORS, true, LanguageItem.REGULAR_MINISTECK_COLORS_) });
		}

		public override void RandomValues()
		{
			// Random values are drawn for all parameters first, then cell size and brightness are
			// replaced.
			info.RandomValues(rand);
			info.Int1 = Utility.Rand(rand, 10, 41);
			info.Int2 = 155 + Utility.Rand(rand, 101);
		}

		public override int GetParamCount()
		{
			return 20;
		}

		public override int GetParamMainIndex()
		{
			return 3;
		}

		public override void SetParam(int index)
		{
			// Both halves of the preset range give the same values, e.g. indices 3 and 13 both set
			// Int1 16 and Int2 190. The Bool flags are left as they are.
			if (index < 10)
			{
				info.Int1 = 10 + 2 * index;
				info.Int2 = 175 + 5 * index;
			}
			else
			{
				info.Int1 = 10 + 2 * (index - 10);
				info.Int2 = 175 + 5 * (index - 10);
			}
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt12(language);
		}

		public override IFilter Clone()
		{
			return base.Clone(new Lego(effectType));
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			try
			{
				Bitmap result = Init(srcImg);
				// The brightness parameter drives the posterize level.
				posterize.info.Int1 = info.Int2;
				posterize.Apply(ref result);

				for (int i = 0; i < cx; i++)
				{
					for (int j = 0; j < cy; j++)
					{
						// The top-left pixel of each cell is sampled. Because cx is rounded up,
						// (cx - 1) * s stays inside the image: with width 105 and s 20, the last
						// sample is at x 100.
						Color color = result.GetPixel(i * s, j * s);

						// Minifigure output always enters this branch but matches neither type, so
						// its colors stay unchanged.
						if (info.Bool2 || effectType == EffectType.LegoMinifigure)
						{
							if (effectType == EffectType.Lego)
							{
								color = GetLegoColor(color);
							}
							else
							{
								if (effectType == EffectType.Ministeck)
								{
									color = GetMinisteckColor(color);
								}
							}
						}

						// Without outline mode, cells darker than 16 on every channel become
						// 16,16,16. Cells up to 32 become black in outline mode or a MultiplyColor
						// variant otherwise. Cells above 224 on every channel become pure white.
						if (color.R < 16 && color.G < 16 && color.B < 16 && !info.Bool1)
						{
							colors[i, j] = Color.FromArgb(16, 16, 16);
						}
						else
						{
							if (color.R <= 32 && color.G <= 32 && color.B <= 32)
							{
								colors[i, j] = info.Bool1 ? Color.Black : MyColor.MultiplyColor(color, 2);
							}
							else
							{
								if (color.R > 224 && color.G > 224 && color.B > 224)
								{
									colors[i, j] = Color.White;
								}
								else
								{
									colors[i, j] = color;
								}
							}
						}
						done[i, j] = false;
					}
				}

				Graphics g = Graphics.FromImage(result);
				g.SmoothingMode = SmoothingMode.None;
				SolidBrush solidBrush = new SolidBrush(Color.Black);
				for (int i = 0; i < cx; i++)
				{
					for (int j = 0; j < cy; j++)
					{
						// pixelate the image
						if (!info.Bool1 && effectType != EffectType.Lego)
						{
							solidBrush.Color = MyColor.MultiplyColor(colors[i, j], 6, 12);
						}
						else
						{
							solidBrush.Color = colors[i, j];
						}
						g.FillRectangle(solidBrush, i * s, j * s, s, s);
					}
				}
				g.SmoothingMode = (info.Bool1 || effectType == EffectType.LegoMinifigure) ? SmoothingMode.None : SmoothingMode.AntiAlias;

				// Outline mode and Lego use s/30, other modes s/20, never below 1. With s 20 both
				// give 1; with s 60 Lego gives 2.
				float width = Math.Max(1, (info.Bool1 || effectType == EffectType.Lego) ? s / 30.0f : s / 20.0f);
				Pen pen = new Pen(Color.FromArgb(info.Bool1 ? 128 : 64, 0, 0, 0), width);
				Pen pen2 = new Pen(Color.FromArgb(32, 0, 0, 0), width);
				solidBrush.Color = Color.FromArgb(48, 0, 0, 0);

				// Rows are scanned outer and columns inner, so each brick starts at the first
				// unclaimed cell and only grows right and down over cells not yet marked done.
				for (int j = 0; j < cy; j++)
				{
					for (int i = 0; i < cx; i++)
					{
						if (!done[i, j])
						{
							Color color = colors[i, j];
							int maxX = 2;
							// Random Lego widths: draws below 3 give 2, 3 or 4 give 3, 5 or 6 give
							// 6, and anything higher gives 4.
							if (effectType == EffectType.Lego)
							{
								maxX = Utility.Rand(rand, 10);
								if (maxX < 3)
									maxX = 2;
								else if (maxX < 5)
									maxX = 3;
								else if (maxX < 7)
									maxX = 6;
								else
									maxX = 4;
							}
							else if (effectType == EffectType.Ministeck)
							{
								maxX = Utility.Rand(rand, 2, 2);
								if (maxX == 3) // Adjust value, because 2x1 is more common than 3x1
									maxX = Utility.Rand(rand, 2, 2);
							}

							// GetX counts cells to the right that match the origin and are
							// unclaimed, capped at maxX. With maxX 3 and the next two cells the
							// same color, sx is 3.
							int sx = GetX(i, j, maxX);
							int[] sxs = new int[sx];
							int sy = 1;
							int special = 0;

							if (effectType == EffectType.Lego)
							{
								// Here maxX becomes the height limit. Bricks up to 2 cells wide
								// may reach 2 to 4 rows, and wider ones at most 2.
								maxX = sx <= 2 ? 2 + Utility.Rand(rand, 5) : 2;
								if (maxX == 5)
									maxX = 4; // 5x1 not so common


								// Each column of the run measures how far down it matches the
								// origin color. The minimum becomes sy so the brick stays
								// rectangular: with sxs {3, 2}, sy is 2. Bounds checks in
								// MatchColors keep i + x and j + y inside the grid.
								for (int d = 0; d < sx; d++)
								{
									sxs[d] = 1;
									for (int dy = j + 1; dy < j + maxX; dy++) // not optimal - recursion required for 2D
									{
										if (!MatchColors(i, j, i + d, dy))
											break;
										sxs[d]++;
									}
								}

								sy = sxs[0];
								for (int d = 1; d < sxs.Length; d++)
								{
									if (sxs[d] < sy)
										sy = sxs[d];
								}
								if (sy == 5)
									sy = 4; // 5x1 not so common

								for (int x = 0; x < sx; x++)
								{
									for (int y = 0; y < sy; y++)
									{
										done[i + x, j + y] = true;
									}
								}
							}
							else if (effectType == EffectType.Ministeck)
							{
								sy = 1;
								for (int d = 0; d < sx; d++)
								{
									done[i + d, j] = true;
								}

								// A 3-wide run stays a 3x1 piece. A 2-wide run tries a 2x2 square,
								// then an L down the left (4) or down the right (3). A single cell
								// tries a 1x3 column, an L to the lower left (1) or lower right
								// (2), then a 1x2. A cell at column 0 cannot take the lower-left
								// shape because MatchColors rejects column -1.
								if (sx != 3)
								{
									if (sx == 2)
									{
										if (MatchColors(i, j, i, j + 1) && MatchColors(i, j, i + 1, j + 1))
										{
											sy = 2;
											done[i, j + 1] = done[i + 1, j + 1] = true;
										}
										else if (MatchColors(i, j, i, j + 1))
										{
											special = 4; // vert
											done[i, j + 1] = true;
										}
										else if (MatchColors(i, j, i + 1, j + 1))
										{
											special = 3; // vert inv
											done[i + 1, j + 1] = true;
										}
									}
									else if (sx == 1)
									{
										if (MatchColors(i, j, i, j + 1) && MatchColors(i, j, i, j + 2))
										{
											sy = 3;
											done[i, j + 1] = done[i, j + 2] = true;

										}
										else if (MatchColors(i, j, i, j + 1) && MatchColors(i, j, i - 1, j + 1))
										{
											special = 1; // left
											done[i, j + 1] = done[i - 1, j + 1] = true;
										}
										else if (MatchColors(i, j, i, j + 1) && MatchColors(i, j, i + 1, j + 1))
										{
											special = 2; // right
											done[i, j + 1] = done[i + 1, j + 1] = true;
										}
										else if (MatchColors(i, j, i, j + 1))
										{
											sy = 2;
											done[i, j + 1] = true;
										}
										else
										{
											sy = 1;
										}
									}
								}
							}

							if (!info.Bool1 && effectType == EffectType.Ministeck)
							{
								pen.Color = Color.FromArgb(160 + Utility.Rand(rand, 65), 0, 0, 0);
							}

							// The brick's pixel rectangle. For L pieces sy stays 1, so it spans
							// only the top row and is used only to size the bevel inset.
							Rectangle rect = new Rectangle(i * s, j * s, (sx) * s, (sy) * s);
							Point[] points1 = null;
							Point[] points2 = null;
							Point[] points3 = null;
							Point[] points4 = null;
							Point[] points5 = null;

							// arr1/arr2 are the x/y cell offsets of the six corners of the L
							// outline from (i, j). arr3/arr4 give the sign that moves each corner
							// inward. Those signs build the four inset polygons used for the
							// bevel.
							if (special != 0)
							{
								int[] arr1 = null;
								int[] arr2 = null;
								int[] arr3 = null;
								int[] arr4 = null;
								if (special == 1)
								{
									arr1 = new int[] { 0, 1, 1, -1, -1, 0 };
									arr2 = new int[] { 0, 0, 2, 2, 1, 1 };
									arr3 = new int[] { 1, -1, -1, 1, 1, 1 };
									arr4 = new int[] { 1, 1, -1, -1, 1, 1 };
								}
								else if (special == 2)
								{
									arr1 = new int[] { 0, 1, 1, 2, 2, 0 };
									arr2 = new int[] { 0, 0, 1, 1, 2, 2 };
									arr3 = new int[] { 1, -1, -1, -1, -1, 1 };
									arr4 = new int[] { 1, 1, 1, 1, -1, -1 };
								}
								else if (special == 3)
								{
									arr1 = new int[] { 0, 2, 2, 1, 1, 0 };
									arr2 = new int[] { 0, 0, 2, 2, 1, 1 };
									arr3 = new int[] { 1, -1, -1, 1, 1, 1 };
									arr4 = new int[] { 1, 1, -1, -1, -1, -1 };
								}
								else if (special == 4)
								{
									arr1 = new int[] { 0, 2, 2, 1, 1, 0 };
									arr2 = new int[] { 0, 0, 1, 1, 2, 2 };
									arr3 = new int[] { 1, -1, -1, -1, -1, 1 };
									arr4 = new int[] { 1, 1, -1, -1, -1, -1 };
								}

								points1 = new Point[6];
								points2 = new Point[6];
								points3 = new Point[6];
								points4 = new Point[6];
								points5 = new Point[6];
								for (int d = 0; d < 6; d++)
								{
									points1[d] = new Point((i + arr1[d]) * s, (j + arr2[d]) * s);
									// For an L with sx 1 and s 20, rect is 20 by 20 and add is
									// max(1, 40 / 18) = 2. points2 to points5 then sit 3 to 6 px
									// inside the outline.
									int add = Math.Max(1, (rect.Width + rect.Height) / 18); // 6
									if (!info.Bool1)
									{
										points2[d] = new Point((i + arr1[d]) * s + arr3[d] * (add + 1), (j + arr2[d]) * s + arr4[d] * (add + 1));
										points3[d] = new Point((i + arr1[d]) * s + arr3[d] * (add + 2), (j + arr2[d]) * s + arr4[d] * (add + 2));
										points4[d] = new Point((i + arr1[d]) * s + arr3[d] * (add + 3), (j + arr2[d]) * s + arr4[d] * (add + 3));
										points5[d] = new Point((i + arr1[d]) * s + arr3[d] * (add + 4), (j + arr2[d]) * s + arr4[d] * (add + 4));
									}
								}
							}

							// In outline mode, dark bricks, which were turned black above, get a
							// dark grey pen so their edge shows; all others get black.
							if (info.Bool1)
							{
								if (color.R <= 32 && color.G <= 32 && color.B <= 32)
								{
									pen.Color = Color.FromArgb(48, 48, 48);
								}
								else
								{
									pen.Color = Color.Black;
								}
								if (points1 == null)
									g.DrawRectangle(pen, rect);
								else
									g.DrawPolygon(pen, points1);
							}
							else
							{
								if (color.R <= 32 && color.G <= 32 && color.B <= 32)
								{
									pen.Color = Color.FromArgb(16, 16, 16);
								}
								else
								{
									pen.Color = Color.FromArgb(64, 0, 0, 0);
								}
								if (points1 == null)
								{
									DrawRectangle(g, pen, color, rect.X, rect.Y, rect.Width, rect.Height);

									if (effectType == EffectType.Lego)
									{
										int rand2 = 15;
										// Up to four independent random draws may add a second
										// faint outline, one pixel larger or smaller in width or
										// height. This roughens Lego brick edges.
										if (Utility.Rand(rand, rand2) == 0)
											DrawRectangle(g, pen2, color, i * s, j * s, (sx) * s + 1, (sy) * s + 1);
										else if (Utility.Rand(rand, rand2) == 0)
											DrawRectangle(g, pen2, color, i * s, j * s, (sx) * s + 1, (sy) * s - 1);
										else if (Utility.Rand(rand, rand2) == 0)
											DrawRectangle(g, pen2, color, i * s, j * s, (sx) * s - 1, (sy) * s + 1);
										else if (Utility.Rand(rand, rand2) == 0)
											DrawRectangle(g, pen2, color, i * s, j * s, (sx) * s - 1, (sy) * s - 1);

									}
								}
								else
									DrawRectangle(g, pen, color, rect.X, rect.Y, rect.Width, rect.Height, points2, points3, points4, points5);
							}
						}
					}
				}

				if (effectType == EffectType.Lego)
				{
					// draw LEGO stud
					RectangleF eRect = new RectangleF((s * 9.0f / 42.0f), (s * 9.0f / 42.0f), (s * 24.0f / 42.0f), (s * 24.0f / 42.0f));

					if (info.Bool1)
					{
						g.SmoothingMode = SmoothingMode.AntiAlias;
						Pen pen3 = new Pen(Color.Black, Math.Max(1, (eRect.Width + eRect.Height) / 40.0f));
						for (int j = 0; j < cy; j++)
						{
							for (int i = 0; i < cx; i++)
							{
								Color color = colors[i, j];
								if (color.R <= 32 && color.G <= 32 && color.B <= 32)
								{
									pen3.Color = Color.FromArgb(48, 48, 48);
								}
								else
								{
									if (color.R >= 224 && color.G >= 224 && color.B >= 224)
									{
										pen3.Color = Color.FromArgb(208, 208, 208);
									}
									else
									{
										// Other stud outlines are lightened by 8/7 and capped at
										// 255, e.g. red 140 becomes 160.
										pen3.Color = Color.FromArgb(Math.Min(255, color.R * 8 / 7), Math.Min(255, color.G * 8 / 7), Math.Min(255, color.B * 8 / 7));
									}
								}
								g.DrawEllipse(pen3, (i * s) + eRect.X, (j * s) + eRect.Y, eRect.Width, eRect.Height);
							}
						}
						pen3.Dispose();pen3=null;
					}
					else
					{
						this.gaussianBlur.info.Int1 = 6;
						// Blur and sharpen run before studs are drawn, so the studs stay crisp.
						// Apply takes the bitmap by ref, so the Graphics is recreated to draw on
						// whatever result now refers to.
						this.gaussianBlur.Apply(ref result);

						this.sharpen.Apply(ref result);
						g.Dispose();
						g = Graphics.FromImage(result);
						g.SmoothingMode = SmoothingMode.AntiAlias;

						Bitmap newImg = MyImage.NewImage(srcImg, s, s);
						Graphics gx = Graphics.FromImage(newImg);
						gx.SmoothingMode = SmoothingMode.AntiAlias;

						// With s 20, extra is 2 and the shadow's third and fourth settings are 10.
						int extra = 1 + Math.Max(1, s / 20);

						this.dropShadow.info.Int1 = -extra;
						this.dropShadow.info.Int2 = extra;
						this.dropShadow.info.Int3 = 5 + s / 4;
						this.dropShadow.info.Int4 = 5 + s / 4;

						// One stud bitmap is cached per distinct cell color, keyed by its hex
						// string and found by linear search. Each color is rendered and shadowed
						// once and disposed after all studs are drawn.
						var list = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, Bitmap>>();

						for (int j = 0; j < cy; j++)
						{
							for (int i = 0; i < cx; i++)
							{
								string key = ColorSpaceConverter.Color2HEX(colors[i, j]);
								Bitmap bitmap = null;
								foreach (var kvp in list)
								{
									if (kvp.Key == key)
									{
										bitmap = kvp.Value;
										break;
									}
								}
								if (bitmap == null)
								{
									MyImage.MakeTransparent(newImg);
									Color color = colors[i, j];
									// Stud fill shade depends on how dark the color is: below 8
									// becomes 16,16,16, and the 32 and 64 bands and the rest each
									// get a different MultiplyColor factor.
									if (color.R < 8 && color.G < 8 && color.B < 8)
									{
										solidBrush.Color = Color.FromArgb(16, 16, 16);
									}
									else if (color.R < 32 && color.G < 32 && color.B < 32)
									{
										solidBrush.Color = MyColor.MultiplyColor(color, 15, 10);
									}
									else if (color.R < 64 && color.G < 64 && color.B < 64)
									{
										solidBrush.Color = MyColor.MultiplyColor(color, 11, 10);
									}
									else
									{
										solidBrush.Color = MyColor.MultiplyColor(color, 21, 20);
									}
									gx.FillEllipse(solidBrush, eRect);

									bitmap = this.dropShadow.Apply(newImg);
									list.Add(new System.Collections.Generic.KeyValuePair<string, Bitmap>(key, bitmap));
								}

								if (bitmap != null)
								{
									// The shadowed bitmap is larger than a cell, so it is centred
									// on the cell by half the size difference, with one extra
									// pixel to the left.
									g.DrawImage(bitmap, (i * s) - (bitmap.Width - s) / 2 - 1, (j * s) - (bitmap.Height - s) / 2);
								}
							}
						}

						foreach (var kvp in list)
						{
							Bitmap bitmap = kvp.Value;
							Utility.DisposeImage(ref bitmap);
						}
					}
				}
				else if (effectType == EffectType.Ministeck)
				{
					brightnessContrast.Apply(ref result);
				}

				pen.Dispose();pen=null;
				pen2.Dispose();pen2=null;
				solidBrush.Dispose();solidBrush=null;
				g.Dispose();
				g=null;
				return ApplyBrush(srcImg, result);
				
			}
			catch (Exception ex)
			{
				// Any failure is reported and the method returns null instead of an image.
				MyMsgBox.ErrorBoxDev(ex);
			}
			return null;
		}

		void DrawRectangle(Graphics g, Pen pen, Color color, int x, int y, int width, int height)
		{
			DrawRectangle(g, pen, color, x, y, width, height, null, null, null, null);
		}

		void DrawRectangle(Graphics g, Pen pen, Color color, int x, int y, int width, int height, Point[] points1, Point[] points2, Point[] points3, Point[] points4)
		{
			// Lego bricks get only a plain outline. Other types get a bevel of four nested shapes,
			// stroked and filled from the (20, 17) MultiplyColor shade down to the plain color.
			if (effectType == EffectType.Lego)
			{
				g.DrawRectangle(pen, x, y, width, height);
			}
			else
			{
				int add = Math.Max(1, (width + height) / 18);
				SolidBrush solidBrush = new SolidBrush(color);
				Pen pen2 = new Pen(solidBrush.Color, Math.Max(1, 2 * add));
				pen2.LineJoin = LineJoin.Round;

				if (points1 == null)
				{
					// Rectangles are inset one pixel further than add, and each inner one one
					// pixel more. For a 15 by 15 cell, add becomes 2, rect1 is 11 px and rect4 is
					// 5 px, with a 2 px round-joined pen.
					add++;

					Rectangle rect1 = new Rectangle(x + add, y + add, width - (2 * add), height - (2 * add));
					Rectangle rect2 = new Rectangle(x + add + 1, y + add + 1, width - (2 * add) - 2, height - (2 * add) - 2);
					Rectangle rect3 = new Rectangle(x + add + 2, y + add + 2, width - (2 * add) - 4, height - (2 * add) - 4);
					Rectangle rect4 = new Rectangle(x + add + 3, y + add + 3, width - (2 * add) - 6, height - (2 * add) - 6);
					solidBrush.Color = MyColor.MultiplyColor(color, 20, 17);
					pen2.Color = solidBrush.Color;
					g.DrawRectangle(pen2, rect1);
					g.FillRectangle(solidBrush, rect1);
					solidBrush.Color = MyColor.MultiplyColor(color, 20, 18);
					pen2.Color = solidBrush.Color;
					g.DrawRectangle(pen2, rect2);
					g.FillRectangle(solidBrush, rect2);
					solidBrush.Color = MyColor.MultiplyColor(color, 20, 19);
					pen2.Color = solidBrush.Color;
					g.DrawRectangle(pen2, rect3);
					g.FillRectangle(solidBrush, rect3);
					solidBrush.Color = color;
					pen2.Color = solidBrush.Color;
					g.DrawRectangle(pen2, rect4);
					g.FillRectangle(solidBrush, rect4);
				}
				else
				{
					solidBrush.Color = MyColor.MultiplyColor(color, 20, 17);
					pen2.Color = solidBrush.Color;
					g.DrawPolygon(pen2, points1);
					g.FillPolygon(solidBrush, points1);

					solidBrush.Color = MyColor.MultiplyColor(color, 20, 18);
					pen2.Color = solidBrush.Color;
					g.DrawPolygon(pen2, points2);
					g.FillPolygon(solidBrush, points2);

					solidBrush.Color = MyColor.MultiplyColor(color, 20, 19);
					pen2.Color = solidBrush.Color;
					g.DrawPolygon(pen2, points3);
					g.FillPolygon(solidBrush, points3);

					solidBrush.Color = color;
					pen2.Color = solidBrush.Color;
					g.DrawPolygon(pen2, points4);
					g.FillPolygon(solidBrush, points4);
				}
				pen2.Dispose();pen2=null;
				solidBrush.Dispose();solidBrush=null;
			}
		}

		Color[] legoColors;
		Color[] ministeckColors;

		Color GetLegoColor(Color color)
		{
			// The palette is copied from ColorSpace once and kept in the field for later calls.
			// The nearest palette entry replaces the color.
			if (legoColors == null)
			{
				var colors2 = ColorSpace.Lego.colors;
				legoColors = new Color[colors2.Length];
				for (int i = 0; i < colors2.Length; i++)
				{
					legoColors[i] = colors2[i].color;
				}
			}
			return MyColor.GetNearestColor(legoColors, color);
		}

		Color GetMinisteckColor(Color color)
		{
			if (ministeckColors == null)
			{
				var colors2 = ColorSpace.Ministeck.colors;
				ministeckColors = new Color[colors2.Length];
				for (int i = 0; i < colors2.Length; i++)
				{
					ministeckColors[i] = colors2[i].color;
				}
			}
			return MyColor.GetNearestColor(ministeckColors, color);
		}
	}
}
