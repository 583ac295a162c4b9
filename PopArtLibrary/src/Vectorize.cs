/*
 * Turns a bitmap into flat colored polygons and circles, and for the pop-art effect repeats the
 * result as a grid of tiles, each with its own palette. The pipeline has four steps that must run
 * in order. Step1 reduces a downscaled copy to a few colors. Step2 flood-fills it into segments
 * with outlines. Step3 finds shared junctions, thins the outlines and builds scaled polygons.
 * Step4 paints them. The steps share the segments list, orgPalette, width/height and the scale
 * factor. Results of Step2 and Step3 are cached under parameter-string keys, and StepCount uses
 * those caches to decide which steps can be skipped.
 */
using ColorSpace;
using RenleZa;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Xml;


namespace PopArtLibrary
{
	/// <summary>
	/// Stateful filter: one instance holds the segmentation of the last processed image, so its
	/// steps and draw/export calls must all refer to the same source image.
	/// </summary>
	public class Vectorize : Filter
	{
		#region Fields

		/// <summary>
		/// The per-tile grids below are allocated with this size when an instance is created, and
		/// every tile index check compares against it.
		/// </summary>
		public static int MAX_POPART_SIZE = 20;

		/// <summary>
		/// Indexed [column, row]; each entry holds at least ColorCount colors once
		/// GetPopArtPalettes has run, and is refilled when it holds fewer.
		/// </summary>
		private List<Color>[,] papal = new List<Color>[MAX_POPART_SIZE, MAX_POPART_SIZE];	// contains color information of every pop art tile
		/// <summary>
		/// Per-tile flag, also indexed [column, row]; Init sets all of them to true, and only
		/// included tiles' palettes are cycled through when some are excluded.
		/// </summary>
		private bool[,] include = new bool[MAX_POPART_SIZE, MAX_POPART_SIZE];

		/// <summary>
		/// Lazily filled by PopartColorList from palette 0 of myPaletteList and then reused;
		/// callers only ever receive copies.
		/// </summary>
		private Color[] popartColorList;

		/// <summary>
		/// One entry per flood-filled region; a segment's color is an index into whichever palette
		/// is being drawn, and its points are outline coordinates on the pixel-corner grid from
		/// 0..width by 0..height.
		/// </summary>
		private List<Segment> segments = new List<Segment>();
		/// <summary>
		/// Sized (width+1, height+1) and true where an outline point is shared by three or more
		/// segments, by two on the image border, or is an image corner; points marked here are
		/// never removed by the thinning passes.
		/// </summary>
		private bool[,] junctions;
		/// <summary>
		/// Holds deep copies of segments keyed by KeyColorCount (after Step2) and by KeyPolygonSize
		/// (after Step3), so the segments list can be edited without touching cached data.
		/// </summary>
		private Dictionary<string, List<Segment>> segmentCache = new Dictionary<string, List<Segment>>();
		private List<Color> orgPalette = new List<Color>();
		/// <summary>
		/// Stores the orgPalette that belongs to each cached segment list, under the same keys as
		/// segmentCache.
		/// </summary>
		private Dictionary<string, List<Color>> paletteCache = new Dictionary<string, List<Color>>();
		
		/// <summary>
		/// Pixel visit map for Step2, sized to the thumbnail; it persists between incremental Step2
		/// calls so that each call resumes after the regions already filled.
		/// </summary>
		private bool[,] done;
		private List<Color> customPalette = new List<Color>();
		private List<Color> popartPalette = new List<Color>();
		/// <summary>
		/// Zero until the palette getter or SetXML first sets up the custom/pop-art palettes; a
		/// nonzero value stops the getter from regenerating them.
		/// </summary>
		private int initialColorCount = 0;
		/// <summary>
		/// Zero until GetPopArtPalettes or a loaded tile palette sets it; while zero,
		/// GetPopArtPalettes rebuilds the whole tile grid.
		/// </summary>
		private int initialPopArtColorCount = 0;
		private MyPaletteList myPaletteList = new MyPaletteList();
		private int width;
		private int height;
		private const int MAX_COLORS = 10;

		/// <summary>
		/// Ratio between source size and thumbnail size, used to map thumbnail coordinates back to
		/// the source; it is 1 when no downscaling happened.
		/// </summary>
		private float sfactor = 1;
		/// <summary>
		/// True when ScaleBitmap shrank the source; GetPolygons then multiplies geometry by sfactor
		/// instead of sharing the unscaled arrays.
		/// </summary>
		private bool scaled = false;
		/// <summary>
		/// When set, segments are painted pure black or white by color index, as in transparent
		/// two-color mode, without making the background transparent afterwards.
		/// </summary>
		public bool isVectorThresholdBackground = false;
		/// <summary>
		/// Copy of the empty pop-art canvas kept when layers are exported; it is disposed and
		/// replaced on each such export.
		/// </summary>
		public Bitmap bgImg;

		#endregion

		/// <summary>
		/// The effect type must be assigned before Init, because Init reads popart to decide which
		/// parameters exist.
		/// </summary>
		public Vectorize(EffectType effectType)
		{
			this.effectType = effectType;
			Init();
		}

		#region Parameters

		public bool popart
		{
			get { return effectType == EffectType.PopArt; }
		}

		/// <summary>
		/// Transparency only applies to two-color output, so this is false for every ColorCount
		/// other than 2, whatever TransparentBackground says.
		/// </summary>
		private bool transparent
		{
			get { return ColorCount == 2 && TransparentBackground; }
		}

		/// <summary>
		/// In online mode for Vectorize and PopArt, the threshold follows Contrast instead of the
		/// stored value: Contrast 8 gives 64 + 64 = 128, and the 0..16 range gives 64..192.
		/// </summary>
		public int Threshold
		{
			get
			{
				if (isOnline)
				{
					// Other effect types fall through to the stored Int3 value even in online
					// mode.
					if (effectType == EffectType.Vectorize || effectType == EffectType.PopArt)
						return 64 + 8 * Contrast;
				}
				return info.Int3;
			}
			set { info.Int3 = value; }
		}

		public int ColorCount
		{
			get { return info.Int1; }
			set { info.Int1 = value; }
		}

		public int PolygonSize
		{
			get { return info.Int2; }
			set { info.Int2 = value; }
		}

		public int Contrast
		{
			get { return info.Int4; }
			set { info.Int4 = value; }
		}

		public int MultiplyWidth
		{
			get { return info.Int5; }
			set { info.Int5 = value; }
		}

		public int MultiplyHeight
		{
			get { return info.Int6; }
			set { info.Int6 = value; }
		}

		public int Spacing
		{
			get { return info.Int7; }
			set { info.Int7 = value; }
		}

		public bool Curve
		{
			get { return info.Bool1; }
			set { info.Bool1 = value; }
		}

		public bool FindCircles
		{
			get { return info.Bool2; }
			set { info.Bool2 = value; }
		}

		public bool FindRectangles
		{
			get { return info.Bool3; }
			set { info.Bool3 = value; }
		}

		public bool PopArtColors
		{
			get { return info.Bool4; }
			set { info.Bool4 = value; }
		}

		public bool Grayscale
		{
			get { return info.Bool5; }
			set { info.Bool5 = value; }
		}

		public bool TransparentBackground
		{
			get { return info.Bool6; }
			set { info.Bool6 = value; }
		}

		public bool Invert
		{
			get { return info.Bool7; }
			set { info.Bool7 = value; }
		}

		#endregion

		#region Vectorizing

		/// <summary>
		/// Runs all four steps in one go; the Step2 preview and the Step1 thumbnail are only
		/// intermediates and are disposed, because the segment data lives in fields.
		/// </summary>
		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap thumb = Step1_ColorImage(srcImg);
			bool finished = true;
			if (thumb != null)
			{
				// Passing -1 makes Step2 segment the whole thumbnail in one call rather than
				// stopping at preview batches.
				Bitmap preview = Step2_ColorSegments(thumb, -1, out finished);
				Utility.DisposeImage(ref preview);
			}
			Utility.DisposeImage(ref thumb);
			// Step3 and Step4 take the full-size source, because polygons are scaled back up by
			// sfactor before drawing.
			Step3_Polygons(srcImg);
			return Step4_DrawPolygons(srcImg);
		}

		/// <summary>
		/// Paints every non-removed segment into the rectangle (x, y, w, h) of srcImg. Clipping
		/// keeps a tile's shapes out of its neighbours, and the translation places segment
		/// coordinates, which start at 0,0, inside that tile.
		/// </summary>
		private void DrawPolygons(Bitmap srcImg, int x, int y, int w, int h, List<Color> curPalette, bool isThumb = false)
		{
			try
			{
				using (Graphics g = Graphics.FromImage(srcImg))
				{
					// Clip is set before the transform, so the rectangle is in the target image's
					// own coordinates.
					g.SetClip(new Rectangle(x, y, w, h));
					g.SmoothingMode = SmoothingMode.AntiAlias;
					if (x != 0 || y != 0)
						g.TranslateTransform(x, y);
					using (SolidBrush brush = new SolidBrush(Color.White))
					{
						using (Pen pen = new Pen(Color.Black, 1))
						{
							for (int i = 0; i < segments.Count; i++)
							{
								if (segments[i].removed)
								{
									continue;
								}
								Segment segment = segments[i];
								// Color choice has a fixed priority: black/white two-tone, then
								// desaturated original colors, then swapped two-color palette,
								// then the current palette.
								if ((transparent || isVectorThresholdBackground))
								{
									if (Invert)
										brush.Color = pen.Color = (segment.color == 0 ? Color.White : Color.Black);
									else
										brush.Color = pen.Color = (segment.color == 0 ? Color.Black : Color.White);
								}
								else if (Grayscale && !isThumb)
								{
									// Grayscale ignores the tile palette and desaturates the
									// original quantized color; thumbnails skip this so each
									// tile's colors stay visible. The modulo keeps an out-of-range
									// index inside the palette.
									Color c = orgPalette[segment.color % orgPalette.Count];
									HSB hsb = ColorSpaceConverter.RGB2HSB(c);
									hsb.S = 0;
									c = ColorSpaceConverter.HSB2RGB(hsb);
									brush.Color = pen.Color = c;
								}
								else if (Invert && ColorCount == 2)
								{
									// Inverting two colors swaps them: index 0 takes palette entry
									// 1 and every other index takes entry 0, falling back to entry
									// 0 when the palette holds only one color.
									brush.Color = pen.Color = (segment.color == 0 && curPalette.Count > 1 ? curPalette[1] : curPalette[0]);
								}
								else
								{
									// The modulo wraps indices beyond the palette length; with 3
									// colors, index 4 uses entry 1.
									brush.Color = pen.Color = curPalette[segment.color % curPalette.Count];
								}
								// Fill and outline use the same color, so antialiased seams
								// between touching shapes are covered. The curved path is only
								// built for shapes touching the border, so other shapes fall
								// through to the closed-curve branch below.
								if (segment.sgraphicsPath != null && Curve)
								{
									g.FillPath(brush, segment.sgraphicsPath);
									g.DrawPath(pen, segment.sgraphicsPath);
								}
								else if (segment.spolygon == null)
								{
									// A segment with no polygon is drawn only if it was detected
									// as a circle; segments with fewer than three valid points are
									// skipped.
									if (segment.circle)
									{
										RectangleF rect = Utility.RectangleFromCenter(segment.scenter, segment.sradius);
										g.FillEllipse(brush, rect);
										g.DrawEllipse(pen, rect);
									}
								}
								else
								{
									if (Curve)
									{
										g.FillClosedCurve(brush, segment.spolygon);
										g.DrawClosedCurve(pen, segment.spolygon);
									}
									else
									{
										g.FillPolygon(brush, segment.spolygon);
										g.DrawPolygon(pen, segment.spolygon);
									}
								}
							}
						}
					}
				}
				// Transparency is applied to the finished image, so it keys out whatever pixels
				// match the background color, including a tile's spacing area.
				if (transparent)
				{
					if (effectType != EffectType.Vectorize && effectType != EffectType.PopArt)
					{
						if (!isVectorThresholdBackground)
							MyImage.MakeTransparent(srcImg, info.Color1);
					}
					else
					{
						MyImage.MakeTransparent(srcImg, (Invert ? palette[1] : palette[0]));
					}
				}
			}
			catch (Exception e)
			{
				MyMsgBox.ErrorBoxDev(e);
			}
		}

		/// <summary>
		/// Returns 3 when nothing is cached for the current color settings, 2 when only the Step2
		/// segmentation is cached, and -1 when polygons for the current polygon settings are cached
		/// as well.
		/// </summary>
		public int StepCount
		{
			get
			{
				if (!segmentCache.ContainsKey(KeyColorCount) && !segmentCache.ContainsKey(KeyPolygonSize)) return 3;
				else if (segmentCache.ContainsKey(KeyColorCount) && !segmentCache.ContainsKey(KeyPolygonSize)) return 2;
				else if (segmentCache.ContainsKey(KeyPolygonSize)) return -1;
				return -1;
			}
		}
		/// <summary>
		/// Cache key for the color segmentation: it includes only the parameters the chosen
		/// quantizer uses. ColorCount 2 with Threshold 128 gives "2|128", 3 with Contrast 8 gives
		/// "3|8", and 5 gives "5".
		/// </summary>
		private string KeyColorCount
		{
			get
			{
				int n = ColorCount;
				string s = n.ToString();
				if (n == 2) s += "|" + Threshold.ToString();
				if (n == 3 || n == 4) s += "|" + Contrast.ToString();
				return s;
			}
		}
		/// <summary>
		/// Extends the color key with the polygon options, for example "5|False|False|2|128"; any
		/// change to a part of it forces Step3 to run again.
		/// </summary>
		private string KeyPolygonSize
		{
			get
			{
				return PolygonSize.ToString() + "|" + FindCircles.ToString() + "|" + FindRectangles.ToString() + "|" + KeyColorCount;
			}
		}
		//--------------------------------------

		private Bitmap ScaleBitmap(Bitmap srcImg)
		{
			// Caps the working image at 1,080,000 pixels; sfactor records how much larger the
			// source is so the results can be scaled back up.
			int RESIZE_WIDTH = 1200;
			int RESIZE_HEIGHT = 900;
			int MAX_PIXELS = RESIZE_WIDTH * RESIZE_HEIGHT;
			// Small images are cloned, not returned as-is, because Step1 disposes the result.
			if (srcImg.Width * srcImg.Height <= MAX_PIXELS)
			{
				scaled = false;
				sfactor = 1;
				return (Bitmap)srcImg.Clone();
			}
			else
			{
				scaled = true;
			}

			// Exact 4:3 landscape maps to 1200x900, so a 4000x3000 source gives sfactor 3.333.
			if (srcImg.Width * 3 == srcImg.Height * 4)
			{
				sfactor = (float)srcImg.Width / RESIZE_WIDTH;
				return new Resize(RESIZE_WIDTH, RESIZE_HEIGHT, InterpolationMode.Bilinear).Apply(srcImg);
			}
			else if (srcImg.Width * 4 == srcImg.Height * 3)
			{
				sfactor = (float)srcImg.Width / RESIZE_HEIGHT;
				return new Resize(RESIZE_HEIGHT, RESIZE_WIDTH, InterpolationMode.Bilinear).Apply(srcImg);
			}
			else
			{
				// Other shapes keep their aspect ratio at about MAX_PIXELS. For 3000x2000, sfactor
				// = sqrt(6,000,000/1,080,000) ≈ 2.357, which gives a 1272x848 thumbnail.
				sfactor = (float)Math.Sqrt((double)(srcImg.Width * srcImg.Height) / MAX_PIXELS);
				return new Resize((int)(srcImg.Width / sfactor), (int)(srcImg.Height / sfactor), InterpolationMode.Bilinear).Apply(srcImg);
			}
		}

		/// <summary>
		/// Produces the quantized thumbnail that Step2 segments, or null when cached data lets it
		/// be skipped. It also sets orgPalette, width and height, and clears segments and junctions
		/// so Step3 rebuilds junctions.
		/// </summary>
		public Bitmap Step1_ColorImage(Bitmap srcImg)	// heaviest work
		{
			junctions = null;
			segments.Clear();
			// On the fully cached path, width and height keep the values from the earlier run that
			// produced the cache.
			if (StepCount < 2) return null;	// don't create thumb
			else if (StepCount == 2)
			{
				// Loads a copy of the cached segmentation; Step2 then returns immediately and
				// Step3 recomputes junctions from it.
				segments = CopySegments(segmentCache[KeyColorCount]);
				orgPalette = new List<Color>(paletteCache[KeyColorCount]);
				// Reading palette runs its getter, which sets up the custom and pop-art palettes
				// the first time orgPalette has colors.
				if (palette != null) { }
				// The return is unconditional; only the pop-art palette refresh depends on popart.
				if (popart) GetPopArtPalettes(false); return null;
			}
			else // StepCount == 3, create thumb
			{
				using (Bitmap tmpImg = ScaleBitmap(srcImg))
				{
					width = tmpImg.Width;
					height = tmpImg.Height;
					Bitmap thumb = null;
					Color[] orgPal;
					// Two colors: a plain threshold produces black and white pixels, and orgPal
					// lists them in index order 0 = black, 1 = white.
					if (ColorCount == 2)	// two colors use threshold filter
					{
						threshold.Min = Threshold;
						thumb = threshold.Apply(tmpImg);
						orgPal = new Color[2] { Color.FromArgb(0, 0, 0), Color.FromArgb(255, 255, 255) };
					}
					else if (ColorCount == 3 || ColorCount == 4)	// use ColorSpace.MyPalette, PopArt or Warhol filters (better colors)
					{
						// The poster filter outputs a fixed set of marker colors, which the remap
						// table below replaces with the image's own dominant colors.
						thumb = new Poster(ColorCount == 3 ? BasicWarhol.FILTER_CHE : BasicWarhol.FILTER_MARILYN, Contrast, 0).Apply(tmpImg);
						Color[] arr = ColorSpace.MyPalette.GetPallette(tmpImg, ColorCount);
						// When the image yields fewer dominant colors than requested, the last one
						// is repeated; asking for 4 and getting [a,b,c] gives [a,b,c,c].
						if (arr.Length < ColorCount)
						{
							Color[] pal = new Color[ColorCount];
							for (int i = 0; i < arr.Length; i++)
							{
								pal[i] = arr[i];
							}
							for (int i = arr.Length; i < ColorCount; i++)
							{
								pal[i] = arr[arr.Length - 1];
							}
							arr = pal;
						}
						orgPal = arr;
						using (ImageAttributes attr = new ImageAttributes())
						{
							ColorMap[] cm = new ColorMap[ColorCount];
							for (int i = 0; i < ColorCount; i++)
							{
								cm[i] = new ColorMap();
								cm[i].NewColor = arr[i];
							}
							// The OldColor entries are the marker colors the poster output is
							// expected to contain: black, red and white for three colors, plus
							// yellow for four, each mapped to arr in that order.
							if (ColorCount == 3)
							{
								cm[0].OldColor = Color.FromArgb(  0,   0,   0);
								cm[1].OldColor = Color.FromArgb(255,   0,   0);
								cm[2].OldColor = Color.FromArgb(255, 255, 255);
							}
							else // ColorCount == 4
							{
								cm[0].OldColor = Color.FromArgb(  0,   0,   0);
								cm[1].OldColor = Color.FromArgb(255,   0,   0);
								cm[2].OldColor = Color.FromArgb(255, 255,   0);
								cm[3].OldColor = Color.FromArgb(255, 255, 255);
							}
							attr.SetRemapTable(cm);	// remap colors to palette

							using (Graphics g = Graphics.FromImage(thumb))
							{
								// Draws the thumb onto itself through the remap table, replacing
								// the marker colors in place.
								g.DrawImage(thumb, new Rectangle(0, 0, thumb.Width, thumb.Height), 0, 0, thumb.Width, thumb.Height, GraphicsUnit.Pixel, attr);
							}
						}
					}
					else
					{
						// Five or more colors use general color reduction, whose own palette
						// becomes the original palette.
						reduceColors.info.Int1 = ColorCount;
						thumb = reduceColors.Apply(tmpImg);
						orgPal = reduceColors.palette;
					}
					if (orgPal != null) orgPalette = new List<Color>(orgPal);
					if (palette != null) { }

					if (popart) GetPopArtPalettes(false);

					// Four despeckle passes thin out isolated pixels, which would otherwise each
					// become a tiny segment in Step2.
					despeckle2.Apply(ref thumb);	// remove single pixels
					despeckle2.Apply(ref thumb);
					despeckle2.Apply(ref thumb);
					despeckle2.Apply(ref thumb);
					return thumb;
				}
			}
		}
		private ReduceColors reduceColors = new ReduceColors();
		private Threshold threshold = new Threshold(128, Color.Black, Color.White);
		private Median median = new Median();
		private Despeckle2 despeckle2 = new Despeckle2();

		/// <summary>
		/// Flood-fills every unvisited thumbnail pixel into a segment, recording its outline and
		/// palette index. With count &gt;= 0 it stops after count*(50+count) segments (51, 104,
		/// 159, …) and returns a preview with finished = false. Calling again with the next count
		/// resumes, because done and segments persist.
		/// </summary>
		public Bitmap Step2_ColorSegments(Bitmap srcImg, int count, out bool finished)
		{
			if (StepCount < 3)
			{
				finished = true;
				return null;
			}
			finished = true;
			if (srcImg != null)
			{
				// The visit map is reset only for a full run or the first incremental call; later
				// calls must keep it.
				if (count < 0 || count == 1)
					done = new bool[width, height];
				for (int x = 0; x < width; x++)
				{
					for (int y = 0; y < height; y++)
					{
						if (!done[x, y])
						{
							List<int> _tmpx, _tmpy;
							MagicWand magicWand = new MagicWand();
							// Returns the region's outline and fills _tmpx/_tmpy with the
							// coordinates of every pixel in the region.
							List<Point> segm = magicWand.ApplyVectorize(srcImg, new Point(x, y), out _tmpx, out _tmpy);
							// Straight runs along the image border are reduced to their end
							// points; removed points are marked (-1,-1) and compacted away here.
							if (RemoveEdges(segm))
								segm = ToListNotNegative(segm);
							// A closed outline that repeats its first point at the end loses the
							// duplicate, because later passes treat the list as cyclic.
							if (segm[0] == segm[segm.Count - 1])
								segm.RemoveAt(segm.Count - 1);
							// The color index is the exact RGB match of the seed pixel in
							// orgPalette; a color not found there defaults to index 0.
							int k = 0;
							Color c = srcImg.GetPixel(x, y);
							for (int i = 0; i < orgPalette.Count; i++)
								if (c.R == orgPalette[i].R && c.G == orgPalette[i].G && c.B == orgPalette[i].B)
								{
									k = i;
									break;
								}
							segments.Add(new Segment(segm, k));

							for (int i = 0; i < _tmpx.Count; i++)
							{
								done[_tmpx[i], _tmpy[i]] = true;
							}
							// Equality, not >=, means a batch stops only when the running total
							// hits the exact mark for this count.
							if (count >= 0 && segments.Count == count * (50 + count))
							{
								finished = false;
								return GetPreviewImg(srcImg);
							}
						}
					}
				}
			}
			return GetPreviewImg(srcImg);
		}

		/// <summary>
		/// Preview of the segmentation so far: each outline gets a half-transparent white fill and
		/// a black edge over a clone of the thumbnail.
		/// </summary>
		private Bitmap GetPreviewImg(Bitmap srcImg)
		{
			Bitmap preview = (Bitmap)srcImg.Clone();
			using (Graphics g = Graphics.FromImage(preview))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				using (SolidBrush brush = new SolidBrush(Color.FromArgb(128, 255, 255, 255)))
				{
					for (int i = 0; i < segments.Count; i++)
					{
						if (segments[i].removed)
							continue;
						Point[] points = segments[i].points.ToArray();
						g.FillPolygon(brush, points);
						g.DrawPolygon(Pens.Black, points);
					}
				}
			}
			return preview;
		}

		/// <summary>
		/// Turns pixel outlines into simplified polygons. It links neighbouring segments, drops
		/// tiny isolated specks, detects circles, and thins shared borders on both sides together
		/// so neighbours stay gap-free. Results are cached under KeyPolygonSize.
		/// </summary>
		public void Step3_Polygons(Bitmap srcImg)
		{
			// When polygons for the current settings are cached, only the cached copy is loaded;
			// nothing is recomputed.
			if (StepCount < 2)
			{
				segments = CopySegments(segmentCache[KeyPolygonSize]);
				orgPalette = new List<Color>(paletteCache[KeyPolygonSize]);
				return;
			}
			// Caches the Step2 segmentation before the thinning below edits the point lists.
			segmentCache[KeyColorCount] = CopySegments(segments);
			paletteCache[KeyColorCount] = new List<Color>(orgPalette);
			// Junctions, connections, speck removal and circle detection depend only on the
			// segmentation, so they are computed once per Step1 run.
			if (junctions == null)
			{
				// Outline coordinates reach width and height, so the grids need one extra row and
				// column; pp lists which segments use each grid point.
				junctions = new bool[width + 1, height + 1];
				List<int>[,] pp = new List<int>[width + 1, height + 1];
				for (int i = 0; i < segments.Count; i++)
				{
					List<Point> locations = segments[i].points;
					for (int j = 0; j < locations.Count; j++)
					{
						if (pp[locations[j].X, locations[j].Y] == null)
							pp[locations[j].X, locations[j].Y] = new List<int>();
						pp[locations[j].X, locations[j].Y].Add(i);
					}
				}
				// Image corners are always junctions, so thinning never cuts a corner off the
				// frame.
				junctions[0, 0] = junctions[width, 0] = junctions[0, height] = junctions[width, height] = true;
				for (int i = 0; i < width + 1; i++)
					for (int j = 0; j < height + 1; j++)
					{
						if (pp[i, j] != null)
							if (pp[i, j].Count > 2 || (pp[i, j].Count == 2 && (i == 0 || i == width || j == 0 || j == height)))
							{
								junctions[i, j] = true;
							}
					}
				// Two segments are connected when they share any outline point; each neighbour
				// index is added once.
				for (int i = 0; i < segments.Count; i++)
				{
					Segment o = segments[i];
					List<Point> points1 = o.points;
					for (int j = 0; j < points1.Count; j++)
					{
						List<int> values = pp[points1[j].X, points1[j].Y];
						if (values != null && values.Count > 1)
						{
							for (int k = 0; k < values.Count; k++)
							{
								int m = values[k];
								if (m != i && !o.connections.Contains(m))
									o.connections.Add(m);
							}
						}
					}
				}
				// Only unconnected outlines of at most 30 points are candidates for removal. The
				// bounding-box limit grows with thumbnail size: at 400x400 (160,000 pixels) a box
				// with width*height <= 2 is removed.
				for (int i = 0; i < segments.Count; i++)
				{
					Segment o = segments[i];
					if (o.connections.Count == 0 && o.points.Count <= 30)
					{
						int minx = int.MaxValue;
						int maxx = int.MinValue;
						int miny = int.MaxValue;
						int maxy = int.MinValue;
						for (int j = 0; j < o.points.Count; j++)
						{
							int x = o.points[j].X;
							int y = o.points[j].Y;
							if (x < minx) minx = x;
							if (x > maxx) maxx = x;
							if (y < miny) miny = y;
							if (y > maxy) maxy = y;
						}
						// n is the thumbnail area, so the size limits apply to the downscaled
						// image, not the source.
						int n = width * height;
						if (n <= 160000)
							o.removed = ((maxx - minx) * (maxy - miny) <= 2);
						else if (n <= 480000)
							o.removed = ((maxx - minx) == 1 || (maxy - miny) == 1 || ((maxx - minx) * (maxy - miny) <= 4));
						else
							o.removed = ((maxx - minx) == 1 || (maxy - miny) == 1 || ((maxx - minx) * (maxy - miny) <= 9));
					}
				}

				// Circle flags are cleared when FindCircles is off, so no circle flag survives
				// from an earlier run.
				if (FindCircles)
				{
					for (int i = 0; i < segments.Count; i++)
					{
						if (segments[i].removed)
							continue;
						if (!FindCircle(i))
							segments[i].circle = false;
					}
				}
				else
				{
					for (int i = 0; i < segments.Count; i++)
					{
						segments[i].circle = false;
					}
				}
			}

			// PolygonSize 1 keeps almost all detail: only collinear and continuing-diagonal points
			// are dropped, with no elbow cutting and no corner protection.
			if (PolygonSize == 1)
			{
				for (int i = 0; i < segments.Count; i++)
				{
					if (segments[i].removed)
						continue;
					Segment o = segments[i];
					if (o.circle)
						continue;
					RemoveIntermediatePoints(o.points, null, false);
					o.points = ToListNotNegative(o.points);
				}
			}
			else
			{
				// Shared across all segments for this run: a point kept by one pass is marked
				// here, so later passes over other segments keep it too.
				bool[,] doNotRemove = new bool[width + 1, height + 1];
				if (FindRectangles)
				{
					for (int i = 0; i < segments.Count; i++)
					{
						if (segments[i].removed)
							continue;
						if (segments[i].circle)
							continue;
						FindCornerPoints(segments[i].points, doNotRemove);
					}
				}
				// Thins each shared border once per neighbour pair, deleting the same points from
				// both outlines so adjacent polygons keep identical edges.
				for (int i = 0; i < segments.Count; i++)
				{
					if (segments[i].removed)
						continue;
					Segment op = segments[i];
					if (op.circle)
						continue;
					if (op.connections.Count == 0)
						continue;
					for (int j = 0; j < op.connections.Count; j++)
					{
						int l1 = op.connections[j];
						if (segments[l1].removed)
							continue;
						// The tolerance is the smaller of the two segments' tolerances, so a small
						// neighbour is not erased by a large one.
						int distanceInPixels = DistanceInPixels(i, l1);
						if (RemovePoints(op.points, segments[l1].points, distanceInPixels, doNotRemove))
						{
							op.points = ToListNotNegative(op.points);
							segments[l1].points = ToListNotNegative(segments[l1].points);
						}
					}
				}
				// Second pass, per segment: up to two rounds of removing collinear points, then
				// distance-based thinning of what remains, with junctions and protected points
				// kept.
				for (int i = 0; i < segments.Count; i++)
				{
					if (segments[i].removed)
						continue;
					Segment op = segments[i];
					if (op.circle)
						continue;
					int distanceInPixels = DistanceInPixels(i, i);
					List<Point> points = op.points;
					// The second collinear round runs on the compacted list, because the first one
					// leaves (-1,-1) gaps that break the three-point window.
					if (RemoveIntermediatePoints(points, doNotRemove))
					{
						points = ToListNotNegative(points);
						if (RemoveIntermediatePoints(points, doNotRemove))
						{
							points = ToListNotNegative(points);
						}
					}
					if (RemovePoints(points, distanceInPixels, doNotRemove))
					{
						points = ToListNotNegative(points);
					}
					op.points = points;
				}
			}

			// Polygons are built only after all thinning, then the result is cached with its
			// palette.
			GetPolygons();
			segmentCache[KeyPolygonSize] = CopySegments(segments);
			paletteCache[KeyPolygonSize] = new List<Color>(orgPalette);
		}
		public Bitmap Step4_DrawPolygons(Bitmap srcImg)
		{
			return DrawPolygons(srcImg);
		}

		/// <summary>
		/// Converts each remaining outline into drawable geometry: unscaled polygon/center for the
		/// thumbnail and an sfactor-scaled copy for the source. Shapes touching the border with
		/// Curve on also get a path whose border sections are straight.
		/// </summary>
		private void GetPolygons()
		{
			// Segments beyond index 5000 get no geometry from this pass.
			int t = Math.Min(segments.Count, 5000);	// limit to 5000
			for (int i = 0; i < t; i++)
			{
				if (segments[i].removed)
				{
					continue;
				}
				Segment segment = segments[i];
				// Circles carry only center and radius; their polygon is cleared so DrawPolygons
				// takes the ellipse branch.
				if (segment.circle)
				{
					segment.polygon = null;
					if (scaled)
					{
						segment.sradius = sfactor * segment.radius;
						segment.scenter = new PointF(sfactor * segment.center.X, sfactor * segment.center.Y);
					}
					else
					{
						segment.sradius = segment.radius;
						segment.scenter = segment.center;
					}
					continue;
				}
				bool onEdge = false;
				List<Point> points = segment.points;
				List<PointF> polygon = new List<PointF>();
				for (int j = 0; j < points.Count; j++)
				{
					// Thinned points marked (-1,-1) are skipped; any point on the frame (x or y
					// equal to 0, width or height) flags the shape as touching the border.
					if (points[j].X < 0 || points[j].Y < 0) continue;
					polygon.Add(new PointF(points[j].X, points[j].Y));
					if (points[j].X == 0 || points[j].Y == 0 || points[j].X == width || points[j].Y == height)
					{
						onEdge = true;
					}
				}
				PointF[] poly = polygon.ToArray();
				// Fewer than three points cannot form an area, so both polygons are cleared and
				// the segment is not drawn.
				if (poly.Length < 3)
				{
					segment.polygon = null;
					segment.spolygon = null;
					continue;
				}
				segment.polygon = poly;
				// When unscaled, spolygon shares the same array as polygon.
				if (scaled)
				{
					segment.spolygon = new PointF[segment.polygon.Length];
					for (int s = 0; s < segment.polygon.Length; s++)
					{
						segment.spolygon[s] = new PointF(sfactor * segment.polygon[s].X, sfactor * segment.polygon[s].Y);
					}
				}
				else
				{
					segment.spolygon = segment.polygon;
				}
				// A closed curve would bulge past the frame, so the curve is rebuilt section by
				// section; shapes away from the border keep the plain closed-curve drawing.
				if (onEdge && Curve)
				{
					using (GraphicsPath p = new GraphicsPath())
					{
						p.AddClosedCurve(poly);
						PointF[] pts = p.PathPoints;
						byte[] types = p.PathTypes;
						GraphicsPath p2 = new GraphicsPath();
						// AddClosedCurve produces cubic Beziers: a start point followed by triples
						// (control, control, end), so stepping by 3 visits each section's start
						// and end. A section with either end on the border becomes a straight
						// line.
						for (int j = 0; j + 3 < pts.Length; j += 3)
						{
							if (pts[j].X == 0 || pts[j].Y == 0 || pts[j].X == width || pts[j].Y == height ||
								pts[j + 3].X == 0 || pts[j + 3].Y == 0 || pts[j + 3].X == width || pts[j + 3].Y == height)
							{
								p2.AddLine(pts[j], pts[j + 3]);
							}
							else
							{
								p2.AddBezier(pts[j], pts[j + 1], pts[j + 2], pts[j + 3]);
							}
						}
						p2.CloseFigure();
						segment.graphicsPath = p2;
						if (scaled)
						{
							segment.sgraphicsPath = (GraphicsPath)segment.graphicsPath.Clone();
							using (Matrix m = new Matrix())
							{
								m.Scale(sfactor, sfactor);
								segment.sgraphicsPath.Transform(m);
							}
						}
						else
						{
							segment.sgraphicsPath = segment.graphicsPath;
						}
					}
				}
			}
		}

		/// <summary>
		/// Deep-copies each segment through Segment's copy constructor so cached and working lists
		/// are independent.
		/// </summary>
		private List<Segment> CopySegments(List<Segment> orgSegments)
		{
			List<Segment> copy = new List<Segment>();
			for (int i = 0; i < orgSegments.Count; i++)
			{
				copy.Add(new Segment(orgSegments[i]));
			}
			return copy;
		}

		/// <summary>
		/// Returns the [column, row] cells of included palettes in row-major order, or null when
		/// pop-art colors are off, for thumbnails, or when every cell in the 20x20 grid is
		/// included.
		/// </summary>
		private List<Point> GetIncludedPalettes(bool isThumb)	// null = all included
		{
			List<Point> lp = null;
			if (PopArtColors && !isThumb)
			{
				bool notAll = false;
				for (int j = 0; j < MAX_POPART_SIZE; j++)
				{
					if (notAll) break;
					for (int i = 0; i < MAX_POPART_SIZE; i++)
					{
						if (!include[i, j])
						{
							notAll = true;
							break;
						}
					}
				}
				if (notAll)
				{
					lp = new List<Point>();
					for (int j = 0; j < MAX_POPART_SIZE; j++)
					{
						for (int i = 0; i < MAX_POPART_SIZE; i++)
						{
							if (include[i, j])
							{
								lp.Add(new Point(i, j));
							}
						}
					}
				}
			}
			return lp;
		}

		/// <summary>
		/// Renders the final image. Plain vectorizing draws once onto a background-filled canvas.
		/// Pop art tiles the drawing MultiplyWidth x MultiplyHeight times with spacing. For
		/// example, 3 tiles 400 wide with space 10 give 3*400 + 4*10 = 1240 pixels, and tile i
		/// starts at i*(400+10)+10.
		/// </summary>
		public Bitmap DrawPolygons(Bitmap srcImg, bool isThumb = false, int language = 0)
		{
			Bitmap retImg = null;
			// Background is Color1 when transparent or inverted, otherwise Color2.
			if (!popart)
			{
				retImg = MyImage.NewImage(srcImg, transparent ? info.Color1 : (Invert ? info.Color1 : info.Color2));
				DrawPolygons(retImg, 0, 0, srcImg.Width, srcImg.Height, palette, false);
			}
			else
			{
				// p walks through the included palettes across the grid; it is not reset per tile,
				// so excluded palettes are skipped.
				List<Point> includedPalettes = GetIncludedPalettes(isThumb);
				int p = 0;
				float space = (isThumb ? 0 : GetSpace());
				bool tooLarge;
				// Gives a tile size that keeps the whole grid within limits; tooLarge means tiles
				// must be rendered full size and then shrunk.
				Size size = Utility.MaxImageSize(srcImg.Width, srcImg.Height, MultiplyWidth, MultiplyHeight, out tooLarge);
				retImg = MyImage.NewImage(srcImg, (int)(MultiplyWidth * size.Width + (MultiplyWidth + 1) * space), (int)(MultiplyHeight * size.Height + (MultiplyHeight + 1) * space), info.Color1);
				Resize resize = new Resize(size, InterpolationMode.Bicubic);
				// When layers are exported, tiles become separate layers and the empty canvas is
				// kept in bgImg as the background layer.
				if (exportLayers && !isPreview)
				{
					ClearLayerInfo();
					Utility.DisposeImage(ref bgImg);
					bgImg = (Bitmap)(retImg.Clone());
				}
				for (int j = 0; j < MultiplyHeight; j++)
				{
					for (int i = 0; i < MultiplyWidth; i++)
					{
						// Thumbnails always use the tile's own palette; full renders start from
						// the original palette and switch to pop-art palettes below.
						List<Color> orgPal = isThumb ? papal[i, j] : orgPalette;
						if (PopArtColors && !isThumb)
						{
							if (includedPalettes != null)
							{
								if (includedPalettes.Count > 0)
								{
									// When the grid width is a multiple of the number of included
									// palettes, each row restarts at j % 2. With 4 columns and
									// palettes A, B, row 0 is A B A B and row 1 is B A B A, so
									// columns vary too.
									if (i == 0 && MultiplyWidth > 1 && MultiplyWidth % includedPalettes.Count == 0)	// try to colorize vertical lines differently too
									{
										p = j % 2;	// color colorcount odd lines like colorcount even lines
									}
									if (p >= includedPalettes.Count)
									{
										p = 0;
									}
									orgPal = papal[includedPalettes[p].X, includedPalettes[p].Y];
									p++;
								}
							}
							else
							{
								orgPal = papal[i, j];
							}
						}
						// Oversized tiles are drawn at source size on a scratch bitmap and resized
						// to the tile size before placing or exporting.
						if (tooLarge)
						{
							using (Bitmap bmp = MyImage.NewImage(srcImg, info.Color1))
							{
								DrawPolygons(bmp, 0, 0, srcImg.Width, srcImg.Height, orgPal, isThumb);
								if (exportLayers && !isPreview)
								{
									layerInfo.Add(new LayerInfo(resize.Apply(bmp), LP.Text(language, LanguageItem.tile) + String.Format("_{0}_{1}", i + 1, j + 1), (int)(i * (size.Width + space) + space), (int)(j * (size.Height + space) + space), 0f, 100));
								}
								else
								{
									using (Bitmap bmp1 = resize.Apply(bmp))
									{
										using (Graphics g = Graphics.FromImage(retImg))
										{
											g.DrawImageUnscaled(bmp1, (int)(i * (size.Width + space) + space), (int)(j * (size.Height + space) + space));
										}
									}
								}
							}
						}
						else
						{
							// Without tooLarge the tile size equals the source size, so positions
							// use srcImg dimensions directly.
							if (exportLayers && !isPreview)
							{
								Bitmap bmp = MyImage.NewImage(srcImg, info.Color1);
								DrawPolygons(bmp, 0, 0, srcImg.Width, srcImg.Height, orgPal, isThumb);
								layerInfo.Add(new LayerInfo(bmp, LP.Text(language, LanguageItem.tile) + String.Format("_{0}_{1}", i + 1, j + 1), (int)(i * (srcImg.Width + space) + space), (int)(j * (srcImg.Height + space) + space), 0f, 100));
							}
							else
							{
								DrawPolygons(retImg, (int)(i * (srcImg.Width + space) + space), (int)(j * (srcImg.Height + space) + space), srcImg.Width, srcImg.Height, orgPal, isThumb);
							}
						}
					}
				}
			}
			return retImg;
		}


		/// <summary>
		/// Disposes each layer's bitmap before clearing the list, since layers own their images.
		/// </summary>
		private void ClearLayerInfo()
		{
			try
			{
				for (int i = 0; i < layerInfo.Count; i++)
				{
					if (layerInfo[i] != null)
					{
						Utility.DisposeImage(ref layerInfo[i].bm);
					}
				}
				layerInfo.Clear();
			}
			catch (Exception e)
			{
				MyMsgBox.ErrorBoxDev(e);
			}
		}

		/// <summary>
		/// Spacing is a percentage of the thumbnail's average side: (1200+900)*3/200 = 31.5, then
		/// multiplied by sfactor to match source pixels.
		/// </summary>
		public float GetSpace()
		{
			float space = 0;
			if (Spacing > 0)
			{
				space = (width + height) * Spacing / 200f;	// prevent integer division
				if (scaled)
				{
					space *= sfactor;
				}
			}
			return space;
		}

		/// <summary>
		/// Predicts the output size from the thumbnail size and sfactor, using the same
		/// tile-plus-spacing layout as DrawPolygons.
		/// </summary>
		public Size GetSize()
		{
			if (!scaled) sfactor = 1;
			if (popart)
			{
				float a = GetSpace();
				return new Size((int)(MultiplyWidth * (sfactor * width + a) + a), (int)(MultiplyHeight * (sfactor * height + a) + a));
			}
			else
			{
				return new Size((int)(sfactor * width), (int)(sfactor * height));
			}
		}

		public override List<LayerInfo> GetLayerInfo(int language)
		{
			return GetLayerInfo(language, false);
		}
		/// <summary>
		/// For pop art, vector layers are only built here when isSVG is set. Otherwise the list
		/// filled by DrawPolygons during layer export is returned as it stands.
		/// </summary>
		public List<LayerInfo> GetLayerInfo(int language, bool isSVG)
		{
			try
			{
				if (popart)
				{
					// Rebuilds per-tile vector shapes, choosing palettes by the same cycling rule
					// as DrawPolygons and numbering tiles from 1.
					if (isSVG)
					{
						ClearLayerInfo();
						GetPopArtPalettes(false);
						List<Point> includedPalettes = GetIncludedPalettes(false);
						int p = 0;
						float space = GetSpace();
						int c = 1;
						for (int j = 0; j < MultiplyHeight; j++)
						{
							for (int i = 0; i < MultiplyWidth; i++)
							{
								List<Color> orgPal = orgPalette;
								if (PopArtColors)
								{
									if (includedPalettes != null)
									{
										if (includedPalettes.Count > 0)
										{
											if (i == 0 && MultiplyWidth > 1 && MultiplyWidth % includedPalettes.Count == 0)	// try to colorize vertical lines differently too
											{
												p = j % 2;	// color colorcount odd lines like colorcount even lines
											}
											if (p >= includedPalettes.Count)
											{
												p = 0;
											}
											orgPal = papal[includedPalettes[p].X, includedPalettes[p].Y];
											p++;
										}
									}
									else
									{
										orgPal = papal[i, j];
									}
								}
								// Tile offsets use the scaled thumbnail size plus spacing,
								// matching the layout of GetSize.
								GetLayerInfo(language, (int)(i * (sfactor * width + space) + space), (int)(j * (sfactor * height + space) + space), c++, orgPal, isSVG);
							}
						}
					}
				}
				else
				{
					ClearLayerInfo();
					GetLayerInfo(language, 0, 0, 0, palette, isSVG);
				}
				return layerInfo;
			}
			catch (Exception e)
			{
				MyMsgBox.ErrorBoxDev(e);
			}
			return null;
		}

		/// <summary>
		/// Adds one vector layer per visible segment, offset by (x, y). The count is the tile
		/// number and goes into layer names; 0 means a single image.
		/// </summary>
		private void GetLayerInfo(int language, int x, int y, int count, List<Color> curPalette, bool isSVG)
		{
			int c = 1;
			bool transparent = (ColorCount == 2 && TransparentBackground);
			for (int i = 0; i < segments.Count; i++)
			{
				if (segments[i].removed)
				{
					continue;
				}
				// Bitmap-based exports stop at 5000 layers; SVG export has no limit.
				if (!isSVG && (layerInfo.Count >= 5000)) return;	// limit to 5000
				Segment segment = segments[i];
				// In transparent two-color mode, segments with color index 1 are left out of the
				// layer list.
				if (transparent && segment.color == 1)
				{
					continue;
				}
				Color clr = curPalette[segment.color % curPalette.Count];
				if (Grayscale)
				{
					clr = orgPalette[segment.color % orgPalette.Count];
					HSB hsb = ColorSpaceConverter.RGB2HSB(clr);
					hsb.S = 0;
					clr = ColorSpaceConverter.HSB2RGB(hsb);
				}
				// Names read like "_2_7" for tile 2, shape 7, or "_7" when no tile number is
				// given.
				string expStr = "_" + (count > 0 ? count.ToString() + "_" : "") + c.ToString();
				if (segment.sgraphicsPath != null && Curve)
				{
					GraphicsPath p = (GraphicsPath)segment.sgraphicsPath.Clone();
					if (x > 0 || y > 0)
					{
						using (Matrix m = new Matrix())
						{
							m.Translate(x, y);
							p.Transform(m);
						}
					}
					layerInfo.Add(new LayerInfo(p, clr, Curve, LP.Text(language, LanguageItem.polygon) + expStr));
				}
				else if (segment.spolygon == null)
				{
					if (segment.circle)
					{
						// Ellipse layers are enlarged by one pixel of radius over the drawn
						// circle.
						RectangleF rect = Utility.RectangleFromCenter(segment.scenter, segment.sradius + 1);
						if (x > 0 || y > 0)
						{
							rect.X = x + rect.X;
							rect.Y = y + rect.Y;
						}
						layerInfo.Add(new LayerInfo(rect, clr, LP.Text(language, LanguageItem.ellipse) + expStr));
					}
				}
				else
				{
					PointF[] polygon = segment.spolygon;
					if (x > 0 || y > 0)
					{
						polygon = new PointF[segment.spolygon.Length];
						for (int j = 0; j < polygon.Length; j++)
						{
							polygon[j] = new PointF(x + segment.spolygon[j].X, y + segment.spolygon[j].Y);
						}
					}
					layerInfo.Add(new LayerInfo(polygon, clr, Curve, LP.Text(language, LanguageItem.polygon) + expStr));
				}
				c++;
			}
		}

		/// <summary>
		/// Removal tolerance for a pair of segments. An outline under 100 points uses a sixth of
		/// its point count (at least 1), otherwise PolygonSize; the pair takes the smaller value,
		/// capped at PolygonSize. For 30 points against 500 points with PolygonSize 7, the result
		/// is min(5, 7) = 5.
		/// </summary>
		private int DistanceInPixels(int i, int j)
		{
			int d = Math.Min((segments[i].points.Count < 100 ? Math.Max(1, segments[i].points.Count / 6) : PolygonSize), (segments[j].points.Count < 100 ? Math.Max(1, segments[j].points.Count / 6) : PolygonSize));
			if (d > PolygonSize) d = PolygonSize;
			return d;
		}

		#region Removing Unnecessary Points

		/// <summary>
		/// Thins the border shared by outlines pi and pj. It gathers runs of consecutive pi points
		/// that also occur in pj, then inside runs of three or more drops points closer than
		/// distanceInPixels to the last kept one, marking them (-1,-1) in both lists. Run ends,
		/// junctions and protected points stay; kept points become protected.
		/// </summary>
		private bool RemovePoints(List<Point> pi, List<Point> pj, int distanceInPixels, bool[,] doNotRemove)
		{
			bool removed = false;
			try
			{
				List<List<int>> segm = new List<List<int>>();
				List<List<int>> segmj = new List<List<int>>();
				List<int> cs = new List<int>();
				List<int> csj = new List<int>();
				bool substantial = false;
				// A point missing from pj closes the current run; runs are collected in step with
				// their matching pj indices.
				for (int i = 0; i < pi.Count; i++)
				{
					if (pi[i].X == -1 || pi[i].Y == -1)
						continue;
					int j = pj.IndexOf(pi[i]);
					if (j >= 0)
					{
						cs.Add(i);
						csj.Add(j);
						substantial = true;
					}
					else
					{
						if (cs.Count > 0)
						{
							segm.Add(cs);
							segmj.Add(csj);
							cs = new List<int>();
							csj = new List<int>();
							substantial = false;
						}
					}
				}
				if (substantial && cs.Count > 0)
				{
					segm.Add(cs);
					segmj.Add(csj);
				}
				// Distances are compared squared, so no square root is needed; a tolerance of 5
				// means points less than 25 squared units away are dropped.
				int distsquared = distanceInPixels * distanceInPixels;
				for (int k = 0; k < segm.Count; k++)
				{
					cs = segm[k];
					csj = segmj[k];

					// Runs of one or two points have no inner point to remove.
					if (cs.Count < 3 && csj.Count < 3)
					{
						continue;
					}

					// The loop runs from 1 to Count-2, so the first and last point of each run are
					// always kept; those are where the shared border meets other edges.
					int prev = cs[0];
					for (int l = 1; l < cs.Count - 1; l++)
					{
						int curr = cs[l];
						int xijcrl = pi[curr].X;
						int yijcrl = pi[curr].Y;
						if (xijcrl < 0 || yijcrl < 0)
							continue;
						bool sufficient = false;
						// Distance is measured from the last kept point, not the previous one, so
						// a dense run loses points until one lies far enough away.
						if (junctions[xijcrl, yijcrl] || doNotRemove[xijcrl, yijcrl])
						{
							sufficient = true;
						}
						else
						{
							int dx = xijcrl - pi[prev].X;
							int dy = yijcrl - pi[prev].Y;
							if (dx * dx + dy * dy >= distsquared)
							{
								sufficient = true;
							}
						}
						// Kept points are protected for all later passes, which keeps the other
						// neighbours of this segment aligned with it.
						if (sufficient)
						{
							prev = curr;
							doNotRemove[xijcrl, yijcrl] = true;
						}
						else
						{
							pi[curr] = new Point(-1, -1);
							pj[csj[l]] = new Point(-1, -1);
							removed = true;
						}
					}
				}
			}
			catch
			{
			}
			return removed;
		}

		/// <summary>
		/// Single-outline version of the distance thinning. Index 0 is the first anchor, and each
		/// later valid point is kept only if it is a junction, protected, or at least
		/// distanceInPixels from the last kept point. Outlines of four or fewer points are left
		/// untouched.
		/// </summary>
		private bool RemovePoints(List<Point> pj, int distanceInPixels, bool[,] doNotRemove)
		{
			bool removed = false;
			try
			{
				// At most four points is too small a shape to thin further.
				if (pj.Count <= 4)
				{
					return false;
				}
				int distsquared = distanceInPixels * distanceInPixels;
				int prev = 0;
				for (int j = 1; j < pj.Count; j++)
				{
					int xijcrj = pj[j].X;
					int yijcrj = pj[j].Y;
					if (xijcrj >= 0 && yijcrj >= 0)
					{
						bool sufficient = false;
						if (junctions[xijcrj, yijcrj] || doNotRemove[xijcrj, yijcrj])
						{
							sufficient = true;
						}
						else
						{
							int dx = xijcrj - pj[prev].X;
							int dy = yijcrj - pj[prev].Y;
							if (dx * dx + dy * dy >= distsquared)
							{
								sufficient = true;
							}
						}
						if (sufficient)
						{
							prev = j;
							doNotRemove[xijcrj, yijcrj] = true;
						}
						else
						{
							pj[j] = new Point(-1, -1);
							removed = true;
						}
					}
				}
			}
			catch
			{
			}
			return removed;
		}

		/// <summary>
		/// Drops the middle point of any three consecutive outline points that lie on the same
		/// image border line. The window keeps the original coordinates even after marking, so
		/// (0,5),(0,6),(0,7),(0,8) keeps only (0,5) and (0,8).
		/// </summary>
		private bool RemoveEdges(List<Point> p)
		{
			bool removed = false;
			try
			{
				if (p.Count <= 4)
				{
					return false;
				}
				int xim1 = -1;
				int yim1 = -1;
				int xi = -1;
				int yi = -1;
				int xip1 = -1;
				int yip1 = -1;
				int prev = -1;
				for (int i = 0; i <= p.Count; i++)	// Note: "use equal" on purpose
				{
					if (i == p.Count)
					{
						xip1 = p[0].X;
						yip1 = p[0].Y;
					}
					else
					{
						xip1 = p[i].X;
						yip1 = p[i].Y;
					}
					// prev > 0 means three points have been read, so the window is complete; at i
					// == p.Count the last triple wraps to p[0].
					if (prev > 0)
					{
						if ((xip1 == 0 || xip1 == width) && xip1 == xim1 && xip1 == xi ||
							(yip1 == 0 || yip1 == height) && yip1 == yim1 && yip1 == yi)
						{
							p[prev] = new Point(-1, -1);
							removed = true;
						}
					}
					xim1 = xi;
					yim1 = yi;
					xi = xip1;
					yi = yip1;
					prev = i;
				}
			}
			catch
			{
			}
			return removed;
		}

		/// <summary>
		/// Protects right-angle corners of axis-aligned shapes. A 7-point window slides around the
		/// cyclic outline, and the middle point is a corner when the three before share its x and
		/// the three after share its y, or the other way round.
		/// </summary>
		private void FindCornerPoints(List<Point> p, bool[,] doNotRemove)
		{
			try
			{
				// n is the window length, m the middle index and li the slot filled with the
				// newest point.
				int n = 7;
				int m = 3;
				int li = 6;
				if (p.Count <= n)
				{
					return;
				}
				int[] x = new int[n];
				int[] y = new int[n];
				for (int i = 0; i < n; i++)
				{
					x[i] = -1;
					y[i] = -1;
				}
				// Runs n steps past the end, wrapping to the start, so corners near the beginning
				// of the list also get a full window.
				for (int i = 0; i <= p.Count + n; i++)	// Note: "use equal" on purpose;
				{
					if (i >= p.Count)
					{
						x[li] = p[i - p.Count].X;
						y[li] = p[i - p.Count].Y;
					}
					else
					{
						x[li] = p[i].X;
						y[li] = p[i].Y;
					}
					// Points already removed do not enter the window; the window does not shift
					// for them.
					if (x[li] == -1 || y[li] == -1) continue;
					if ((x[m] == x[0] && x[m] == x[1] && x[m] == x[2] && y[m] == y[4] && y[m] == y[5] && y[m] == y[6])
						|| (y[m] == y[0] && y[m] == y[1] && y[m] == y[2] && x[m] == x[4] && x[m] == x[5] && x[m] == x[6]))
					{
						doNotRemove[x[m], y[m]] = true;
					}
					// Shifts the window left by one, leaving slot li free for the next point.
					for (int j = 0; j < li; j++)
					{
						x[j] = x[j + 1];
						y[j] = y[j + 1];
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Removes points along a straight run and, optionally, one-pixel elbow corners, looking at
		/// three consecutive valid points with the middle as the candidate. Junctions and protected
		/// points are never removed. With null doNotRemove only junctions are checked.
		/// </summary>
		private bool RemoveIntermediatePoints(List<Point> p, bool[,] doNotRemove, bool elbow = true)
		{
			bool removed = false;
			try
			{
				if (p.Count <= 4)
				{
					return false;
				}
				int xim1 = -1;
				int yim1 = -1;
				int xi = -1;
				int yi = -1;
				int xip1 = -1;
				int yip1 = -1;
				int prev = -1;
				for (int i = 0; i <= p.Count; i++)	// Note: "use equal" on purpose
				{
					if (i == p.Count)
					{
						xip1 = p[0].X;
						yip1 = p[0].Y;
					}
					else
					{
						xip1 = p[i].X;
						yip1 = p[i].Y;
					}
					// Removed (-1,-1) points are skipped entirely, so they never enter the
					// three-point window.
					if (xip1 != -1 && yip1 != -1)
					{
						if (prev > 0)
						{
							int xijcrl = p[prev].X;
							int yijcrl = p[prev].Y;
							if (xijcrl >= 0 && yijcrl >= 0 && !junctions[xijcrl, yijcrl] && (doNotRemove == null || !doNotRemove[xijcrl, yijcrl]))
							{
								// A middle point is dropped when the three points share x or share
								// y. It is also dropped when they continue one diagonal:
								// (4,4),(5,5),(6,6) loses (5,5).
								if (xip1 == xi && xip1 == xim1 || yip1 == yi && yip1 == yim1)
								{
									p[prev] = new Point(-1, -1);
									removed = true;
								}
								else if ((xim1 == xi - 1 && xip1 == xi + 1 && yim1 == yi - 1 && yip1 == yi + 1) ||
										(xim1 == xi - 1 && xip1 == xi + 1 && yim1 == yi + 1 && yip1 == yi - 1) || 
										(xim1 == xi + 1 && xip1 == xi - 1 && yim1 == yi - 1 && yip1 == yi + 1) || 
										(xim1 == xi + 1 && xip1 == xi - 1 && yim1 == yi + 1 && yip1 == yi - 1))
								{
									p[prev] = new Point(-1, -1);
									removed = true;
								}
								else if (elbow)
								{
									// Elbow: the neighbours are diagonal to each other, so the
									// middle point is a step corner. For (4,4),(5,4),(5,5) the
									// point (5,4) goes.
									if ((xip1 == xim1 + 1 && yip1 == yim1 + 1) ||
										(xip1 == xim1 + 1 && yip1 == yim1 - 1) ||
										(xip1 == xim1 - 1 && yip1 == yim1 + 1) ||
										(xip1 == xim1 - 1 && yip1 == yim1 - 1))
									{
										p[prev] = new Point(-1, -1);
										// Clearing xi prevents the removed elbow from serving as a
										// neighbour for the next candidate, so two adjacent elbows
										// are not both cut.
										xi = -1;
										yi = -1;
										removed = true;
									}
								}
							}
						}
						prev = i;
						xim1 = xi;
						yim1 = yi;
						xi = xip1;
						yi = yip1;
					}
				}
			}
			catch
			{
			}
			return removed;
		}

		#endregion

		/// <summary>
		/// Tests whether a segment's outline is roughly a circle. It marks the segment as a circle
		/// and sets radius and center only when the test passes; outlines of 13 points or fewer are
		/// never circles.
		/// </summary>
		private bool FindCircle(int ix)
		{
			bool circle = false;

			try
			{
				List<Point> p = segments[ix].points;

				if (p.Count <= 13)
				{
					return false;
				}

				Point[] p1 = new Point[4];
				Point[] p2 = new Point[4];
				int[] d = new int[4];

				// Takes four sample points from the first half of the outline (at 0, 1/8, 2/8 and
				// 3/8 of its length) and finds each one's farthest outline point, the squared
				// length of a chord across the shape.
				for (int i = 0; i < 4; i++)
				{
					int ip = i * p.Count / 8;
					p1[i] = p[ip];
					int px = p1[i].X;
					int py = p1[i].Y;

					d[i] = 0;
					for (int j = 0; j < p.Count; j++)
					{
						if (j == ip) continue;
						int dx = px - p[j].X;
						int dy = py - p[j].Y;
						int dsq = dx * dx + dy * dy;
						if (dsq > d[i])
						{
							d[i] = dsq;
							p2[i] = p[j];
						}
					}
				}
				// md averages the four half-chords, so it estimates the radius.
				int md = (int)((Math.Sqrt(d[0]) + Math.Sqrt(d[1]) + Math.Sqrt(d[2]) + Math.Sqrt(d[3])) / 8);
				// The tolerance is 1 plus 15% of the radius: md 20 gives diff 4 and an allowed
				// radius of 16..24.
				int diff = 1 + 15 * md / 100;
				int mind = (md <= diff ? 0 : md - diff);
				int maxd = md + diff;
				// Any half-chord outside the band means the shape is elongated, so it is rejected
				// before the full check.
				if (Math.Sqrt(d[0]) / 2 < mind || Math.Sqrt(d[0]) / 2 > maxd ||
					Math.Sqrt(d[1]) / 2 < mind || Math.Sqrt(d[1]) / 2 > maxd ||
					Math.Sqrt(d[2]) / 2 < mind || Math.Sqrt(d[2]) / 2 > maxd ||
					Math.Sqrt(d[3]) / 2 < mind || Math.Sqrt(d[3]) / 2 > maxd)
				{
					return false;
				}

				// Each sample is moved to its chord's midpoint, using integer halving; the center
				// is the average of the four midpoints.
				for (int i = 0; i < 4; i++)
				{
					p1[i].X = p1[i].X + (p2[i].X - p1[i].X) / 2;
					p1[i].Y = p1[i].Y + (p2[i].Y - p1[i].Y) / 2;
				}

				Point cnt = new Point((p1[0].X + p1[1].X + p1[2].X + p1[3].X) / 4, (p1[0].Y + p1[1].Y + p1[2].Y + p1[3].Y) / 4);

				circle = true;
				// Bounds are squared here to match squared point distances: for md 20 and diff 4,
				// every outline point must lie between 256 and 576 squared units from the center.
				mind = (md <= diff ? 0 : (md - diff) * (md - diff));
				maxd = (md + diff) * (md + diff);
				for (int i = 0; i < p.Count; i++)
				{
					int dx = p[i].X - cnt.X;
					int dy = p[i].Y - cnt.Y;
					int dsq = dx * dx + dy * dy;
					if (dsq < mind || dsq > maxd)
					{
						circle = false;
						break;
					}
				}

				if (circle)
				{
					segments[ix].circle = true;
					segments[ix].radius = md;
					segments[ix].center = cnt;
				}
			}
			catch
			{
				circle = false;
			}

			return circle;
		}

		/// <summary>
		/// Walks the cyclic outline starting at index 0 and builds a new list. It keeps points that
		/// are junctions, lie on the image frame, or are at least distanceInPixels from the last
		/// kept point. It returns null if an exception occurs.
		/// </summary>
		private List<Point> GetPolygonPoints(List<Point> points, int distanceInPixels)
		{
			try
			{
				List<Point> polygon = new List<Point>();
				int distsquared = distanceInPixels * distanceInPixels;
				int prev = 0;
				int shift = prev;
				bool sufficient = false;
				polygon.Add(points[prev]);
				for (int i = 0; i < points.Count; i++)
				{
					int j = prev + i;
					if (j >= points.Count) j -= points.Count;
					if (j < 0) j = points.Count + j;
					int x = points[j].X;
					int y = points[j].Y;
					if (x < 0 || y < 0)
					{
						sufficient = true;
						continue;
					}
					if (!sufficient)
					{
						if (junctions[x, y])
						{
							sufficient = true;
						}
						else if (x == 0 || x == width || y == 0 || y == height)
						{
							sufficient = true;
						}
						else
						{
							int dx = x - points[shift].X;
							int dy = y - points[shift].Y;
							if (dx * dx + dy * dy >= distsquared)
							{
								sufficient = true;
							}
						}
					}
					if (sufficient)
					{
						polygon.Add(points[j]);
						shift = j;
						sufficient = false;
					}
				}
				return polygon;
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Compacts an outline by dropping the (-1,-1) markers left by the removal passes; it
		/// returns a new list and leaves the input unchanged.
		/// </summary>
		private List<Point> ToListNotNegative(List<Point> pts)
		{
			List<Point> newpts = new List<Point>();
			for (int i = 0; i < pts.Count; i++)
			{
				if (pts[i].X < 0 || pts[i].Y < 0) continue;
				newpts.Add(pts[i]);
			}
			return newpts;
		}

		/// <summary>
		/// True only when pop-art colors are on, grayscale and spacing are off, and every tile of
		/// the current grid is included.
		/// </summary>
		public bool IsCleanThumb()
		{
			if (PopArtColors && !Grayscale && Spacing <= 0)
			{
				for (int j = 0; j < MultiplyHeight; j++)
				{
					for (int i = 0; i < MultiplyWidth; i++)
					{
						if (!include[i, j])
						{
							return false;
						}
					}
				}
				return true;
			}
			return false;
		}

		#endregion

		#region Palette

		/// <summary>
		/// Active palette for plain vectorizing. The first time orgPalette has colors, it creates a
		/// random pop-art palette and a custom palette copied from the originals; later it regrows
		/// either one if it is shorter than ColorCount.
		/// </summary>
		private List<Color> palette
		{
			get
			{
				// Setup happens once; SetXML can also end it by setting initialColorCount from
				// loaded data.
				if (initialColorCount == 0 && orgPalette.Count > 0)
				{
					popartPalette = GetPopArtColors(ColorCount);
					customPalette = new List<Color>(orgPalette);
					initialColorCount = ColorCount;
				}
				if (PopArtColors)
				{
					if (popartPalette.Count < ColorCount && orgPalette.Count > 0)
					{
						popartPalette = GetPopArtColors(ColorCount);
					}
					return popartPalette;
				}
				if (customPalette.Count < ColorCount && orgPalette.Count > 0)
				{
					customPalette = new List<Color>(orgPalette);
				}
				return customPalette;
			}
		}

		/// <summary>
		/// Returns an empty array while the active palette has fewer than ColorCount colors;
		/// otherwise it returns a copy cut to ColorCount entries.
		/// </summary>
		public Color[] PaletteToArray
		{
			get
			{
				if ((PopArtColors && popartPalette.Count < ColorCount) || (!PopArtColors && customPalette.Count < ColorCount))
				{
					return new Color[] { };
				}
				List<Color> t = new List<Color>(palette);

				if (t.Count > ColorCount)
				{
					t.RemoveRange(ColorCount, t.Count - ColorCount);
				}
				return t.ToArray();
			}
		}

		/// <summary>
		/// Returns a copy of a tile's palette, or null when the indices reach MAX_POPART_SIZE or
		/// the tile has no palette yet.
		/// </summary>
		public Color[] GetPopArtPalette(int i, int j)
		{
			if (i >= MAX_POPART_SIZE || j >= MAX_POPART_SIZE || papal[i, j] == null)
			{
				return null;
			}
			return papal[i, j].ToArray();
		}
		public bool GetPopArtPaletteIncluded(int i, int j)
		{
			if (i >= MAX_POPART_SIZE || j >= MAX_POPART_SIZE || papal[i, j] == null)
			{
				return false;
			}
			return include[i, j];
		}
		/// <summary>
		/// Gives one tile a fresh random palette built from the original colors.
		/// </summary>
		public void SetPopArtPalette(int i, int j)
		{
			if (i >= MAX_POPART_SIZE || j >= MAX_POPART_SIZE)
				return;
			papal[i, j] = GetPopArtColors(ColorCount);
		}
		/// <summary>
		/// Stores the given colors only if there are exactly ColorCount of them; other lengths are
		/// ignored.
		/// </summary>
		public void SetPopArtPalette(int i, int j, Color[] colors)
		{
			if (i >= MAX_POPART_SIZE || j >= MAX_POPART_SIZE)
				return;
			if (colors == null || colors.Length != ColorCount)
				return;
			papal[i, j] = new List<Color>(colors);
		}
		public void SetPopArtPalette(int i, int j, bool value)
		{
			if (i >= MAX_POPART_SIZE || j >= MAX_POPART_SIZE)
				return;
			include[i, j] = value;
		}
		/// <summary>
		/// Excludes every tile's palette except the one at (i, j).
		/// </summary>
		public void SetOnlyThisPalette(int i, int j)
		{
			if (i >= MAX_POPART_SIZE || j >= MAX_POPART_SIZE)
				return;
			for (int p = 0; p < MAX_POPART_SIZE; p++)
				for (int q = 0; q < MAX_POPART_SIZE; q++)
					include[p, q] = false;
			include[i, j] = true;
		}

		public void SetAllPalettes(bool value)
		{
			for (int p = 0; p < MAX_POPART_SIZE; p++)
				for (int q = 0; q < MAX_POPART_SIZE; q++)
					include[p, q] = value;
		}

		/// <summary>
		/// Returns a new copy each time, because GetPopArtColors removes colors from the list it
		/// draws from.
		/// </summary>
		private List<Color> PopartColorList
		{
			get
			{
				if (popartColorList == null)
				{
					popartColorList = myPaletteList.GetPalette(0).AllColors;
				}
				return new List<Color>(popartColorList);
			}
		}

		/// <summary>
		/// Fills any tile whose palette is missing or shorter than ColorCount. Visible tiles are
		/// filled first, then the rest of the grid, all drawing from one shared list so colors
		/// repeat as little as possible. reset (or the first call) discards every existing tile
		/// palette.
		/// </summary>
		private void GetPopArtPalettes(bool reset)
		{
			if (initialPopArtColorCount == 0 || reset)
			{
				papal = new List<Color>[MAX_POPART_SIZE, MAX_POPART_SIZE];
				initialPopArtColorCount = ColorCount;
			}

			List<Color> list = PopartColorList;
			// The loop variable j runs over columns and i over rows, so papal stays indexed
			// [column, row].
			for (int j = 0; j < MultiplyWidth; j++)
			{
				for (int i = 0; i < MultiplyHeight; i++)
				{
					if (papal[j, i] == null || papal[j, i].Count < ColorCount)
						papal[j, i] = GetPopArtColors(ColorCount, ref list);
				}
			}
			// Tiles outside the current grid are filled as well, so enlarging MultiplyWidth or
			// MultiplyHeight later already finds palettes there.
			for (int i = 0; i < MAX_POPART_SIZE; i++)
			{
				for (int j = 0; j < MAX_POPART_SIZE; j++)
				{
					if (i >= MultiplyWidth || j >= MultiplyHeight)
					{
						if (papal[i, j] == null || papal[i, j].Count < ColorCount)
							papal[i, j] = GetPopArtColors(ColorCount, ref list);
					}
				}
			}
			// Tile (0,0) also becomes the custom palette.
			customPalette = new List<Color>(papal[0, 0]);
		}

		private List<Color> GetPopArtColors(int count)
		{
			List<Color> list = PopartColorList;
			return GetPopArtColors(count, ref list);
		}

		/// <summary>
		/// Builds count colors, one for each original color, from the list. Entries 0 and 1 are
		/// tracked by the foundBlack/foundWhite flags and are never removed. Entries from index 2
		/// are chosen at random and removed, so they don't repeat within the same shared list. An
		/// empty original palette yields an empty list.
		/// </summary>
		private List<Color> GetPopArtColors(int count, ref List<Color> list)
		{
			List<Color> newPal = new List<Color>();
			if (orgPalette.Count == 0)
				return newPal;

			// A list with fewer than count+2 entries cannot supply enough distinct colors, so it
			// is replaced by a fresh full copy.
			if (list == null || list.Count < 2 + count)
			{
				list = PopartColorList;
			}
			// Each of entries 0 and 1 is chosen for dark originals only until it has been used
			// once in this palette.
			bool foundBlack = false;
			bool foundWhite = false;
			for (int i = 0; i < count; i++)
			{
				HSB hsb = ColorSpaceConverter.RGB2HSB(orgPalette[Math.Min(i, orgPalette.Count - 1)]);

				int index = 0;
				// Short lists are special-cased: one entry is always used; two give a random
				// choice of 0 or 1; three always take entry 2, which is then removed.
				if (list.Count == 1)
					index = 0;
				else if (list.Count == 2)
					index = rand.Next(2);
				else if (list.Count == 3)
					index = 2;
				else
				{
					// An original with brightness up to 0.3 takes entry 0, or entry 1 once entry 0
					// is used; brighter ones, and everything after both are used, take a random
					// entry from index 2 on.
					if (!foundBlack || !foundWhite)
					{
						if (hsb.B <= 0.3)
						{
							index = (foundBlack ? 1 : 0);
						}
						else
						{
							index = 2 + rand.Next(list.Count - 2);
						}
					}
					else
					{
						index = 2 + rand.Next(list.Count - 2);
					}
				}
				newPal.Add(list[index]);
				// Entries 0 and 1 stay in the list so later palettes can use them again.
				if (index == 0)
				{
					foundBlack = true;
				}
				else if (index == 1)
				{
					foundWhite = true;
				}
				else
				{
					list.RemoveAt(index);
				}
			}

			return newPal;
		}

		/// <summary>
		/// Switches between pop-art and custom colors. For pop-art colors it regenerates on refresh
		/// or when the palette is too short (the whole tile grid for the pop-art effect), and trims
		/// any extra entries.
		/// </summary>
		public void SetPalette(bool popartcolors, bool refresh)
		{
			if (orgPalette.Count == 0)
				return;
			PopArtColors = popartcolors;
			if (popartcolors)
			{
				int c = ColorCount;
				if (refresh || popartPalette.Count < c)
				{
					if (popart)
					{
						GetPopArtPalettes(refresh);
						return;
					}
					else
					{
						popartPalette = GetPopArtColors(c);
					}
				}
				else if (popartPalette.Count > c)
				{
					popartPalette.RemoveRange(c, popartPalette.Count - c);
				}
			}
		}

		/// <summary>
		/// Copies the new colors into the custom palette, at most MAX_COLORS; customPalette must
		/// already hold an entry at each index written.
		/// </summary>
		public void SetPalette(Color[] newColors)
		{
			if (orgPalette.Count == 0 || newColors == null || newColors.Length == 0)
				return;
			for (int i = 0; i < newColors.Length; i++)
			{
				if (i < MAX_COLORS)
				{
					customPalette[i] = newColors[i];
				}
			}
		}

		#endregion

		#region Filter

		/// <summary>
		/// PolygonSize 4..8, ColorCount 2..4 and a square grid of 2..8 tiles; the remaining choices
		/// depend on Utility.Rand passing fixed cut-offs.
		/// </summary>
		public override void RandomValues()
		{
			PolygonSize = 4 + rand.Next(5);
			ColorCount = 2 + rand.Next(3);
			MultiplyWidth = 2 + rand.Next(7);
			MultiplyHeight = MultiplyWidth;
			Spacing = (Utility.Rand(rand, 100) > 50 ? 3 : 0);
			RandomColors();
			Curve = (Utility.Rand(rand, 100) > 25);
			Grayscale = (Utility.Rand(rand, 100) > 90);
			TransparentBackground = false;
			Invert = (Utility.Rand(rand, 100) > 75);
		}

		/// <summary>
		/// Randomizing colors always turns on pop-art colors, turns off grayscale, sets a white
		/// Color1 for pop art and regenerates all palettes.
		/// </summary>
		public override void RandomColors()
		{
			base.RandomColors();
			Grayscale = false;
			PopArtColors = true;
			if (popart)
			{
				info.Color1 = Color.White;
			}
			SetPalette(true, true);
		}

		/// <summary>
		/// The integer entries are listed in the same order as the Int1–Int7 properties and the
		/// boolean entries in the order of Bool1–Bool7. Pop-art-only entries are null for plain
		/// vectorizing.
		/// </summary>
		public override void Init()
		{
			info.Initialize(effectType, false, false, false, new IntParameter[] {
					 new IntParameter(LanguageItem.color_count, 3, 2, MAX_COLORS, LanguageItem.two_colors_means, ""),
					 new IntParameter(LanguageItem.polygon_size, (isOnline ? 7 : 5), 1, 50, LanguageItem.the_greater_value_simplifies_colors, "px", isOnline),
					 new IntParameter(LanguageItem.prescision,  LanguageItem.accurate,  isOnline),
					 new IntParameter(LanguageItem.details,  8, 0, 16, LanguageItem.details_info, ""),
					popart ? new IntParameter(LanguageItem.multiply_width,   3, 1, (isOnline ? 5 : MAX_POPART_SIZE), LanguageItem.range_1_20, "") : null,
					popart ? new IntParameter(LanguageItem.multiply_height,   3, 1, (isOnline ? 5 : MAX_POPART_SIZE), LanguageItem.range_1_20_height, "") : null,
					popart ? new IntParameter(LanguageItem.spacing,  3, 0, 25, LanguageItem.percents, "%") : null
				}, new BoolParameter[] {
					 new BoolParameter(LanguageItem.curve, true, LanguageItem.draw_curved_shapes),
					 new BoolParameter(LanguageItem.find_circle, false, LanguageItem.try_to_find_ellipses, popart||isOnline),
					 new BoolParameter(LanguageItem.find_rectangle, false, LanguageItem.try_to_find_rectangles, popart||isOnline),
					 new BoolParameter(LanguageItem.popart_colors, true, LanguageItem.popart_info, popart),
					 new BoolParameter(LanguageItem.grayscale, false, LanguageItem.grayscale_info),
					 new BoolParameter(LanguageItem.transparent_background, false, LanguageItem.background_transparent, popart),
					 new BoolParameter(LanguageItem.invert_colors, false, LanguageItem.interchange_palette_colors)
				}, new ColorParameter[] {
					 new ColorParameter(LanguageItem.transparent_bgcolor, (popart ? Color.White : Color.Black), LanguageItem.transparent_bgcolor_info, true),
					 new ColorParameter(LanguageItem.replace_bgcolor, (popart ? Color.Black : Color.White), LanguageItem.replace_bgcolor_info, true)},
				null);
			if (popart)
			{
				info.filterPar[0] = new FilterParameter(LanguageItem.popart_prescision, LanguageItem.popart_prescision_info);
				info.filterPar[1] = new FilterParameter(LanguageItem.popart_details, LanguageItem.popart_details_info);
				info.filterPar[2] = new FilterParameter(LanguageItem.popart_multiply_width, LanguageItem.popart_multiply_width_info);
				info.filterPar[3] = new FilterParameter(LanguageItem.popart_multiply_height, LanguageItem.popart_multiply_height_info);
				info.filterPar[4] = new FilterParameter(LanguageItem.popart_spacing, LanguageItem.popart_spacing_info);
			}
			// The details parameter (Int4, read as Contrast) gets a white-to-black gradient.
			info.intPar[3].SetGradient(Color.White, Color.Black);
			customPalette.Clear();
			popartPalette.Clear();
			for (int j = 0; j < MAX_POPART_SIZE; j++)
			{
				for (int i = 0; i < MAX_POPART_SIZE; i++)
				{
					include[i, j] = true;
				}
			}
			// Loads the pop-art color lists that PopartColorList later reads as palette 0.
			myPaletteList.OpenPopArtColors();
			info.ExportAsLayers = true;
			info.ExportAsSVG = true;
		}

		/// <summary>
		/// Saves or loads the palettes and, for pop art, the include flags and every tile palette.
		/// Before a load, all palettes are reset to ColorCount white entries and every tile gets
		/// its own copy.
		/// </summary>
		public override void SetXML(bool save, XmlDocument xmlDoc, XmlElement xmlCustomData) 
		{
			// Each tile gets its own copy, so editing one tile's palette does not affect the
			// others.
			if (!save)
			{
				customPalette.Clear();
				popartPalette.Clear();
				for (int j = 0; j < ColorCount; j++)
				{
					customPalette.Add(Color.White);
					popartPalette.Add(Color.White);
				}
				if (popart)
				{
					for (int j = 0; j < MAX_POPART_SIZE; j++)
					{
						for (int i = 0; i < MAX_POPART_SIZE; i++)
						{
							papal[j, i] = new List<Color>(popartPalette);
						}
					}
				}
			}
			
			XmlElement ePal = XML.GetElement(save, xmlDoc, xmlCustomData, "Colors");
			XML.SetColors(save, xmlDoc, ePal, "OriginalPalette", orgPalette);
			// The returned count becomes initialColorCount; a nonzero value stops the palette
			// getter from replacing loaded colors.
			initialColorCount = XML.SetColors(save, xmlDoc, ePal, "Palette", customPalette);
			XML.SetColors(save, xmlDoc, ePal, "PopArtPalette", popartPalette);
			if (popart)
			{
				XML.SetBools(save, xmlDoc, ePal, "IncludedPalettes", include, true);
				XmlElement eAll = XML.GetElement(save, xmlDoc, xmlCustomData, "PopArtPalettes");
				for (int i = 0; i < MAX_POPART_SIZE; i++)
					for (int j = 0; j < MAX_POPART_SIZE; j++)
					{
						if (papal[i, j] != null)
						{
							// Tile (0,0)'s count becomes initialPopArtColorCount; a nonzero value
							// keeps GetPopArtPalettes from discarding the loaded tile palettes.
							int cnt = XML.SetColors(save, xmlDoc, eAll, String.Format("PopArtPalette{0}{1}", i, j), papal[i, j]);
							if (i == 0 && j == 0)
								initialPopArtColorCount = cnt;
						}
					}
			}
		}

		/// <summary>
		/// The new instance is built for the same effect type, so Init sets up the same parameter
		/// layout before the base class copies the settings.
		/// </summary>
		public override IFilter Clone()
		{
			return base.Clone(new Vectorize(effectType));
		}

		/// <summary>
		/// Layer bitmaps are disposed before base cleanup, since this filter owns them.
		/// </summary>
		public override void Dispose()
		{
			ClearLayerInfo();
			base.Dispose();
		}

		#endregion
	}
}
