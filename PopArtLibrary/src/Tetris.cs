/*
 * Rebuilds the image as a Tetris playfield. Each grid cell is sampled and snapped to the
 * seven-color palette, plus black in realistic mode. The cells are then scanned row by row and
 * grouped into tetromino-like shapes of matching color, each drawn as bevelled squares on a black
 * background. The grid fields cx, cy, s, colors and done come from the base Init(srcImg), which
 * Apply calls first. In realistic mode, black cells, the first five rows and random cells stay
 * empty, and some unmatched pieces are dropped. One extra random piece is also placed near the top
 * centre.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using RenleZa;

namespace PopArtLibrary
{
	public class Tetris : LegoBase
	{
		public override void Init() 
		{
			effectType = EffectType.PopTetris;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.SizeOfPixels, 20, 5, 200, LanguageItem.blockPixels, "px"),
				null,
				null,
				null,
				new BoolParameter(LanguageItem.Realistic, true, LanguageItem.RealisticUse),
				null,
				null,
				null,
				new ColorParameter(Color.FromArgb(255, 192, 0, 192), LanguageItem.Color1),
				new ColorParameter(Color.FromArgb(255, 0, 192, 0), LanguageItem.Color2),
				new ColorParameter(Color.FromArgb(255, 192, 0, 0), LanguageItem.Color3),
				new ColorParameter(Color.FromArgb(255, 249, 214, 22), LanguageItem.Color4),
				new ColorParameter(Color.FromArgb(255, 0, 0, 192), LanguageItem.Color5),
				new ColorParameter(Color.FromArgb(255, 0, 192, 192), LanguageItem.Color6),
				new ColorParameter(Color.FromArgb(255, 224, 224, 224), LanguageItem.Color7));
		}
		public override void RandomValues()
		{
			info.RandomValues(rand);
			info.Int1 = Utility.Rand(rand, 10, 21);
		}
		public override IFilter Clone() 
		{
			return base.Clone(new Tetris());
		}

		public Tetris() 
		{
			Init();
		}
		public override int GetParamCount()
		{
			return 20;
		}
		public override int GetParamMainIndex()
		{
			return 0;
		}
		/// <summary>
		/// Presets step the block size by one pixel, from 10 at index 0 to 29 at index 19.
		/// </summary>
		public override void SetParam(int index)
		{
			info.Int1 = 10 + index;
		}
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}
		public int Pixelsize
		{
			set { info.Int1 = s = value; }
		}

		public override Bitmap Apply(Bitmap srcImg) 
		{
			try
			{
                Bitmap bmp = Init(srcImg);

				for (int j = 0; j < cx; j++)
				{
					for (int i = 0; i < cy; i++)
					{
						colors[j, i] = GetTetrisColor(bmp.GetPixel(j*s, i*s));
					}
				}
				Graphics grPsr = Graphics.FromImage(bmp);
                grPsr.SmoothingMode = SmoothingMode.None;
				// Cells that are never drawn stay black, which is how skipped cells and dropped
				// pieces show up.
				grPsr.Clear(Color.Black);
				SolidBrush brush = new SolidBrush(Color.Black);
				bool Realistic = info.Bool1;
	
				for (int i = 0; i < cy; i++) 
				{
					for (int j = 0; j < cx; j++)
					{
						if (!done[j, i])
						{
							// The start cell is claimed before any skip, so a skipped cell never
							// becomes a start again.
							done[j, i] = true;
							Color color = colors[j, i];

							if (Realistic)
							{
								// Each row from i to 19 gets one Rand(rand, 10) draw, and any zero
								// skips the cell. Upper rows are therefore skipped more often, and
								// rows 20 and below never skip here.
								if (ColorSpace.MyColor.IsBlack(color) || i < 5)
									continue;
								bool found = false;
								for (int k = i; k < 20; k++)
								{
									if (Utility.Rand(rand, 10) == 0)
									{
										found = true;
										break;
									}
								}
								if (found)
									continue;
							}
							// A random target width goes to GetX, which returns canx, the number
							// of cells this piece starts with in row i; all of them are claimed at
							// once.
							int countx = Utility.Rand(rand, 1, 4);
							int canx = GetX(j, i, countx);
							int cout = 1;
							int pattern = 0;

							cout = 1;
							for (int k = 0; k < canx; k++)
                                done[j+k, i] = true;
							if (canx == 4)
							{
								cout = 1;
							}
							else if (canx == 3)
							{
								// Three in a row can gain one cell below its left, middle or right
								// cell, giving patterns 1, 2 and 3; DrawBlock adds that cell.
								cout = 1;
								if (MatchColors(j, i, j, i+cout))					// pattern 1
									pattern = 1;
								else if (MatchColors(j, i, j+1, i+cout))			// pattern 2
								{
									pattern = 2;
									done[j+1, i+cout] = true;
								}
								else if (MatchColors(j, i, j+2, i+cout))			// pattern 3
								{
									pattern = 3;
									done[j+2, i+cout] = true;
								}
							}
							else if (canx == 2)
							{
								// Two in a row become a square when both cells below match. They
								// become an S/Z shape when the row below is shifted right (pattern
								// 4) or left (pattern 5).
								if (MatchColors(j, i, j, i+1) && 
									MatchColors(j, i, j+1, i+1))
								{
									cout = 2;
									done[j+1, i+1] = true;
									done[j, i+1] = true;
								}
								else if (MatchColors(j, i, j+1, i+1) && 
									MatchColors(j, i, j+2, i+1))
								{
									cout = 1;
									pattern = 4;					// pattern 4
									Done(j+1, i+1);
									Done(j+2, i+1);
								}
								else if (MatchColors(j, i, j, i+1) && 
									MatchColors(j, i, j-1, i+1))
								{
									cout = 1;
									pattern = 5;					// pattern 5
									Done(j, i+1);
									Done(j-1, i+1);
								}
								else if (Realistic)
								{
									// When nothing matches, realistic mode drops the piece instead
									// of drawing a lone domino.
									cout = 0;
								}
								else
								{
									cout = 1;
								}
							}
							else if (canx == 1)
							{
								// A single cell grows downward. Four matching cells make a
								// vertical I. Three cells with one side cell at the second or
								// third row give patterns 6 to 9. Two cells with a shifted pair
								// beside them give patterns 10 and 11.
								if (MatchColors(j, i, j, i+1) &&
									MatchColors(j, i, j, i+2) &&
									MatchColors(j, i, j, i+3))
								{
									cout = 4;
									Done(j, i+1);
									Done(j, i+2);
									Done(j, i+3);
								}
								else if (MatchColors(j, i, j, i+1) &&
									MatchColors(j, i, j, i+2) &&
									MatchColors(j, i, j+1, i+1))
								{
									cout = 3;					
									pattern = 6;					// pattern 6
									Done(j, i+1);
									Done(j, i+2);
									Done(j+1, i+1);
								}
								else if (MatchColors(j, i, j, i+1) &&
									MatchColors(j, i, j, i+2) &&
									MatchColors(j, i, j-1, i+1))
								{
									cout = 3;					
									pattern = 7;					// pattern 7
									Done(j, i+1);
									Done(j, i+2);
									Done(j-1, i+1);
								}
								else if (MatchColors(j, i, j, i+1) &&
									MatchColors(j, i, j, i+2) &&
									MatchColors(j, i, j+1, i+2))
								{
									cout = 3;					
									pattern = 8;					// pattern 8
									Done(j, i+1);
									Done(j, i+2);
									Done(j+1, i+2);
								}
								else if (MatchColors(j, i, j, i+1) &&
									MatchColors(j, i, j, i+2) &&
									MatchColors(j, i, j-1, i+2))
								{
									cout = 3;
									pattern = 9;					// pattern 9
									Done(j, i+1);
									Done(j, i+2);
									Done(j-1, i+2);
								}
								else if (MatchColors(j, i, j, i+1) &&
									MatchColors(j, i, j+1, i+1) &&
									MatchColors(j, i, j+1, i+2))
								{
									cout = 2;
									pattern = 10;					// pattern 10
									Done(j, i+1);
									Done(j+1, i+1);
									Done(j+1, i+2);
								}
								else if (MatchColors(j, i, j, i+1) &&
									MatchColors(j, i, j-1, i+1) &&
									MatchColors(j, i, j-1, i+2))
								{
									cout = 2;
									pattern = 11;                    // pattern 11
									Done(j, i+1);
									Done(j-1, i+1);
									Done(j-1, i+2);
								}
								else if (Realistic)
								{
									cout = 0;
								}
								else
								{
									cout = 1;
								}
							}
							// Realistic mode also drops a finished piece when Rand(rand, i*2)
							// yields zero; its cells stay claimed and therefore black.
							if (Realistic && cout != 0 && Utility.Rand(rand, i*2) == 0)
								cout = 0;
							// Outside realistic mode every piece is drawn at least one row tall.
							if (!Realistic && cout == 0)
								cout = 1;

							if (cout != 0)
							{
								DrawBlock(grPsr, color, j, i, canx, cout, pattern);
							}
						}
					}
				}
				if (Realistic)
				{
					// Adds one more piece, in a palette color chosen by Rand(rand, 7), placed by
					// DrawRandomBlock's top-centre rule.
					DrawRandomBlock(grPsr, info.colorPar[Utility.Rand(rand, 7)].Value, -1, -1);
				}

				brush.Dispose();
				brush = null;
				grPsr.Dispose();
				grPsr = null;

				return ApplyBrush(srcImg, bmp);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
				return null;
            }
		}

		/// <summary>
		/// Picks a shape from k: 0 gives a horizontal I, 1 a vertical I, 2 or 3 a square, and
		/// anything else one of the patterned shapes. Here i is the column and j the row. A
		/// negative value centres the piece at row 1, or at row 0 for a vertical I.
		/// </summary>
		public void DrawRandomBlock(Graphics g, Color color, int i, int j)
		{
            int countx = 1;
			int county = 1;
			int pattern = 0;

			int k = Utility.Rand(rand, 12);
            if (k == 0)
			{
				countx = 4;
				county = 1;
			}
			else if (k == 1)
			{
				countx = 1;
				county = 4;
			}
			else if (k == 2 || k == 3)
			{
				countx = 2;
				county = 2;
			}
			else
			{
				pattern = Utility.Rand(rand, 1, 11);
				// Both tables are indexed by pattern - 1. Pattern 6 gives a 1 by 3 column, and
				// DrawBlock adds its side cell at (i+1, j+1).
				countx = new int[]{3, 3, 3, 2, 2, 1, 1, 1, 1, 1, 1}[pattern-1];
				county = new int[]{1, 1, 1, 1, 1, 3, 3, 3, 3, 2, 2}[pattern-1];
			}

			if (i < 0 || j < 0)
				DrawBlock(g, color, (cx-countx)/2, county != 4 ? 1 : 0, countx, county, pattern);
			else
				DrawBlock(g, color, i, j, countx, county, pattern);
		}
		/// <summary>
		/// Draws the countx by county base block, then the extra cells that tetristype adds outside
		/// it. Type 0 and types above 11 add nothing.
		/// </summary>
		private void DrawBlock(Graphics g, Color color, int i, int j, int countx, int county, int tetristype)
		{
			for (int k = 0; k < countx; k++)
			{
				for (int l = 0; l < county; l++)
				{
					DrawRectangle(g, color, i+k, j+l);
				}
			}
			if (tetristype == 1)
			{
				DrawRectangle(g, color, i, j+1);
			}
			else if (tetristype == 2)
			{
				DrawRectangle(g, color, i+1, j+1);
			}
			else if (tetristype == 3)
			{
				DrawRectangle(g, color, i+2, j+1);
			}
			else if (tetristype == 4)
			{
				DrawRectangle(g, color, i+1, j+1);
				DrawRectangle(g, color, i+2, j+1);
			}
			else if (tetristype == 5)
			{
				DrawRectangle(g, color, i, j+1);
				DrawRectangle(g, color, i-1, j+1);
			}
			else if (tetristype == 6)
			{
				DrawRectangle(g, color, i+1, j+1);
			}
			else if (tetristype == 7)
			{
				DrawRectangle(g, color, i-1, j+1);
			}
			else if (tetristype == 8)
			{
				DrawRectangle(g, color, i+1, j+2);
			}
			else if (tetristype == 9)
			{
				DrawRectangle(g, color, i-1, j+2);
			}
			else if (tetristype == 10)
			{
				DrawRectangle(g, color, i+1, j+1);
				DrawRectangle(g, color, i+1, j+2);
			}
			else if (tetristype == 11)
			{
				DrawRectangle(g, color, i-1, j+1);
				DrawRectangle(g, color, i-1, j+2);
			}
		}

		/// <summary>
		/// Draws one bevelled cell in layers: a black square border2 larger than s, a MultiplyColor
		/// shade inset by border2, a darker lower-right triangle, and the plain color in the
		/// middle. With s = 20, border2 is 1 and border is 2, so the centre is 15 px square at
		/// offset 3.
		/// </summary>
		private void DrawRectangle(Graphics g, Color color, int i, int j)
		{
			int x = i*s;
			int y = j*s;
			int border2 = Math.Max(1, s/20);
			int border = Math.Max(1, s/10);
			SolidBrush brush = new SolidBrush(Color.Black);

			g.FillRectangle(brush, x, y, s+border2, s+border2);
			brush.Color = ColorSpace.MyColor.MultiplyColor(color, 255, 192);
			g.FillRectangle(brush, x+border2, y+border2, s-border2, s-border2);
			brush.Color = ColorSpace.MyColor.MultiplyColor(color, 128, 192);
			g.FillPolygon(brush, new Point[]{new Point(x+s, y+border2), new Point(x+s, y+s), new Point(x+border2, y+s)});
			brush.Color = color;
			g.FillRectangle(brush, x+border2+border, y+border2+border, s-border2-2*border, s-border2-2*border);
			brush.Dispose();
			brush = null;
		}

		Color GetTetrisColor(Color color)
		{
			// Realistic mode adds black as an eighth choice so that dark areas map to black, which
			// Apply then leaves empty.
			Color[] colors = new Color[info.Bool1 ? 8 : 7];
			colors[0] = info.Color1;
			colors[1] = info.Color2;
			colors[2] = info.Color3;
			colors[3] = info.Color4;
			colors[4] = info.Color5;
			colors[5] = info.Color6;
			colors[6] = info.Color7;

			if (info.Bool1)
				colors[7] = Color.Black;

			return ColorSpace.MyColor.GetNearestColor(colors, color);
		}
	}
}
