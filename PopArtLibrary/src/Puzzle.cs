/*
 * Turns an image into a jigsaw puzzle. Apply crops a centred block of square cells from the
 * source, fills each cell with a piece outline textured from that block, and can remove, scatter,
 * fade and shadow pieces. InitPieces runs from Init in the constructor and builds, for every
 * style, the closed piece paths and open seam outlines in a 400-unit cell space; DrawPiece clones
 * them, scales by w/400 and moves them to cell (i,j). Apply must set remove, removeEdge,
 * removedPieces and the four pens before calling DrawPiece. Scattered pieces are also appended to
 * layerInfo, which ClearLayerInfo empties at the start of each Apply.
 */
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace PopArtLibrary {
	public class Puzzle : Filter {
		/// <summary>
		/// Sizes every path array and bounds the style list; InitPieces has branches for indices 0
		/// to 11 only and returns at its final else for any higher index.
		/// </summary>
		public static int STYLE_COUNT = 12;

		// properties stored in filterInfo that need to be accessed in the class
		// background filter
		public MCGradient MCGradient
		{
			// Init stores a new MCGradient in info.filter1, so this cast succeeds after
			// construction; Apply passes it to GetBackGroundImage for gradient backgrounds.
			get { return (MCGradient) info.filter1; }
			set { info.filter1 = value; }
		}

		// background image
		public Bitmap bgImg = null;

		/// <summary>
		/// Texture handed to GetBackGroundImage when the background type asks for one.
		/// </summary>
		TextureBrush textureBrush = null;
		public TextureBrush TextureBrush
		{
			get { return textureBrush; }
			set
			{
				// The setter disposes the brush it held before storing the new one.
				if (textureBrush != null)
				{
					textureBrush.Dispose();
					textureBrush = null;
				}
				textureBrush = value;
			}
		}

		// temporary data
		Pen pen1 = new Pen(Color.Black, 1);
		/// <summary>
		/// Apply replaces all four pens with widths derived from the piece size and textures from
		/// progressively darker copies of the image, and disposes them at its end; DrawPiece
		/// strokes every seam with them in order, widest first.
		/// </summary>
		Pen pen2 = new Pen(Color.Black, 1);
		Pen pen3 = new Pen(Color.Black, 1);
		Pen pen4 = new Pen(Color.Black, 1);

		/// <summary>
		/// pc1 is the interior piece for each style; pc2 is the same path rotated 90 degrees about
		/// the cell centre, and DrawPiece alternates them by (i+j) parity so that tabs meet slots.
		/// </summary>
		GraphicsPath[] pc1 = new GraphicsPath[STYLE_COUNT];
		GraphicsPath[] pc2 = new GraphicsPath[STYLE_COUNT];

		/// <summary>
		/// Corner pieces: c1 and c2 come from two assembled shapes, and c3 to c8 are their flipped
		/// copies made in InitPieces, one per corner and parity.
		/// </summary>
		GraphicsPath[] c1 = new GraphicsPath[STYLE_COUNT];
		GraphicsPath[] c2 = new GraphicsPath[STYLE_COUNT];
		GraphicsPath[] c3 = new GraphicsPath[STYLE_COUNT];
		GraphicsPath[] c4 = new GraphicsPath[STYLE_COUNT];
		GraphicsPath[] c5 = new GraphicsPath[STYLE_COUNT];
		GraphicsPath[] c6 = new GraphicsPath[STYLE_COUNT];
		GraphicsPath[] c7 = new GraphicsPath[STYLE_COUNT];
		GraphicsPath[] c8 = new GraphicsPath[STYLE_COUNT];
		/// <summary>
		/// s1 to s4 are side pieces for the left and right columns; s5 to s8 are the same shapes
		/// rotated 90 degrees for the top and bottom rows.
		/// </summary>
		GraphicsPath[] s1 = new GraphicsPath[STYLE_COUNT];
		GraphicsPath[] s2 = new GraphicsPath[STYLE_COUNT];
		GraphicsPath[] s3 = new GraphicsPath[STYLE_COUNT];
		GraphicsPath[] s4 = new GraphicsPath[STYLE_COUNT];
		GraphicsPath[] s5 = new GraphicsPath[STYLE_COUNT];
		GraphicsPath[] s6 = new GraphicsPath[STYLE_COUNT];
		GraphicsPath[] s7 = new GraphicsPath[STYLE_COUNT];
		GraphicsPath[] s8 = new GraphicsPath[STYLE_COUNT];
		/// <summary>
		/// Open seam outlines: olu and old run along x from 0 to 400 with the bulge up or down,
		/// while olr and oll run along y with the bulge right or left.
		/// </summary>
		GraphicsPath[] olu = new GraphicsPath[STYLE_COUNT];
		GraphicsPath[] old = new GraphicsPath[STYLE_COUNT];
		GraphicsPath[] oll = new GraphicsPath[STYLE_COUNT];
		GraphicsPath[] olr = new GraphicsPath[STYLE_COUNT];

		// special property
		int count
		{
			// Number of columns; Init limits it to 2 to 50, and Apply raises it to at least 2, or
			// 3 when edge pieces are removed.
			get { return info.Int1; }
			set { info.Int1 = value; }
		}

		// style of pieces
		int style
		{
			// Index into every path array, 0 to STYLE_COUNT - 1.
			get { return info.List1; }
			set { info.List1 = value; }
		}

		// amount in % of pieces that are removed
		public int removeCount
		{
			// Apply removes removeCount percent of the cx by cy cells.
			get { return info.Int2; }
			set { info.Int2 = value; }
		}

		// amount in % of removed pieces scatter out
		public int scatterCount
		{
			// Percentage of the removed pieces that are redrawn scattered; Apply multiplies the
			// result by 3/2.
			get { return info.Int3; }
			set { info.Int3 = value; }
		}

		// flag telling whether to draw shadow below piece
		bool shadow
		{
			get { return info.Bool1; }
			set { info.Bool1 = value; }
		}

		// flag telling whether to remove pieces
		bool removePieces
		{
			get { return info.Bool2; }
			set { info.Bool2 = value; }
		}

		// flag telling whether to scatter pieces
		bool scatterPieces
		{
			get { return info.Bool3; }
			set { info.Bool3 = value; }
		}

		// flag telling whether to remove the whole border strip of pieces
		bool removeEdgePieces
		{
			get { return info.Bool4; }
			set { info.Bool4 = value; }
		}

		// flag telling whether to fade the image in remove regions
		bool fade
		{
			get { return info.Bool5; }
			set { info.Bool5 = value; }
		}

		// flag telling whether to create a grayscale image first
		bool grayscale
		{
			get { return info.Bool6; }
			set { info.Bool6 = value; }
		}

		// flag telling whether to allow wikipedia style puzzle pieces
		bool wikipedia
		{
			get { return info.Bool7; }
			set { info.Bool7 = value; }
		}

		// background type
		public BackgroundType Background
		{
			// Stored as an int in List2 and passed to GetBackGroundImage.
			get { return (BackgroundType) info.List2; }
			set { info.List2 = (int) value; }
		}

		// temporary data
		bool[,] removedPieces = null;
		/// <summary>
		/// Effective flags computed at the start of Apply from the settings; the wikipedia flag
		/// turns off edge removal and scattering. DrawPiece reads remove and removeEdge.
		/// </summary>
		bool remove;
		bool removeEdge;
		bool rotate;

		/// <summary>
		/// The parameters are listed in the order the wrapper properties read them: three ints,
		/// then seven bools, two colours and two lists.
		/// </summary>
		public override void Init()
		{
			effectType = EffectType.Puzzle;
			// List1 is the piece style (STYLE_COUNT), List2 a BackgroundType drawn with Color2 or the gradient in filter1.
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_HorizontalPieceCount, 8, 2, 50, LanguageItem.HorizontalPieceCount),
				new IntParameter(LanguageItem.DESC_RemovePuzzlePieces, 30, 0, 100, LanguageItem.RemovePuzzlePieces, "%"),
				new IntParameter(LanguageItem.DESC_ScatterPuzzlePieces, 50, 0, 100, LanguageItem.ScatterPuzzlePieces, "%"),
				new BoolParameter(LanguageItem.DESC_PolaroidShadow, true, LanguageItem.Shadow),
				new BoolParameter(LanguageItem.DESC_RemovePuzzlePieces, false, LanguageItem.RemovePieces),
				new BoolParameter(LanguageItem.DESC_ScatterPuzzlePieces, false, LanguageItem.ScatterPuzzlePieces),
				new BoolParameter(LanguageItem.DESC_RemoveEdgePieces, false, LanguageItem.RemoveEdgePieces),
				new BoolParameter(LanguageItem.DESC_FadeIntoPuzzle, false, LanguageItem.FadeIntoPuzzle),
				new BoolParameter(LanguageItem.DESC_Grayscale, false, LanguageItem.Grayscale),
				new BoolParameter(LanguageItem.DESC_WikipediaLogo, false, LanguageItem.WikipediaLogo),
				new ColorParameter(LanguageItem.DESC_Color, Color.Black, LanguageItem.Color),
				new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.White, LanguageItem.BackgroundColor),
				new ListParameter(LanguageItem.Style, 0, 0, STYLE_COUNT - 1, LanguageItem.Style),
				new ListParameter(LanguageItem.DESC_PCBackground, (int)BackgroundType.Color, 0, (int)BackgroundType.Blue, LanguageItem.Background));
			// Set after Initialize so that the MCGradient property is valid once Init returns.
			info.filter1 = new MCGradient();
			// Fills every path array; DrawPiece and GetStyle index these arrays and would find
			// null entries without this call.
			InitPieces();
		}

		public Puzzle()
		{
			Init();
		}

		// help class member functions for the filter
		public GraphicsPath GetStyle(int aStyle)
		{
			// Returns the cached interior path in 400-unit space rather than a clone, so a caller
			// that transforms it changes the shape DrawPiece uses for that style.
			return pc1[aStyle];
		}

		/// <summary>
		/// Draws the piece for cell (i,j) of a cx by cy grid with cell size w. With rotImg and
		/// drawRotPiece it renders the piece onto its own bitmap, places it at a random spot and
		/// angle on g and records it in layerInfo. Otherwise drawD3Part fills a darker offset stack
		/// and drawPiece fills the face with brush and strokes its right and bottom seams.
		/// </summary>
		void DrawPiece(Bitmap rotImg, bool drawRotPiece, bool drawD3Part, bool drawPiece, Graphics g, int cx, int cy, int i, int j, int w, Brush brush, Brush darkBrush)
		{
			// either draw actual piece using partial cliprect from resource image
			// or draw rounded rectangle
			// to increase speed we could create a brushresource that is only as big as
			// the piece itself

			// skip pieces in removeedge
			if (removeEdge && !drawRotPiece)
			{
				// Border cells are dropped when edge removal is on, but a scattered piece keeps
				// its shape.
				if (i == 0 || i == cx - 1 || j == 0 || j == cy - 1)
				{
					return;
				}
			}

			// determine correct shape 0 - 8
			GraphicsPath path = null;

			// The four corners get corner shapes, the other border cells side shapes, and the rest
			// interior shapes; for a 5-row grid, cell (0,4) has an even i+j and gets c5, while
			// cell (0,3) gets s1.
			if (i == 0)
			{
				if (j == 0)
				{
					// Every choice is cloned because the transforms below change the path in
					// place, and the cached arrays must stay in 400-unit space.
					path = (GraphicsPath)c1[style].Clone();
				}
				else if (j == cy - 1)
				{
					if ((i + j) % 2 == 0)
					{
						path = (GraphicsPath)c5[style].Clone();
					}
					else
					{
						path = (GraphicsPath)c6[style].Clone();
					}
				}
				else
				{
					if ((i + j) % 2 == 0)
					{
						path = (GraphicsPath)s2[style].Clone();
					}
					else
					{
						path = (GraphicsPath)s1[style].Clone();
					}
				}
			}
			else if (i == cx - 1)
			{
				if (j == 0)
				{
					if ((i + j) % 2 == 0)
					{
						path = (GraphicsPath)c3[style].Clone();
					}
					else
					{
						path = (GraphicsPath)c4[style].Clone();
					}
				}
				else if (j == cy - 1)
				{
					if ((i + j) % 2 == 0)
					{
						path = (GraphicsPath)c7[style].Clone();
					}
					else
					{
						path = (GraphicsPath)c8[style].Clone();
					}
				}
				else
				{
					if ((i + j) % 2 == 0)
					{
						path = (GraphicsPath)s4[style].Clone();
					}
					else
					{
						path = (GraphicsPath)s3[style].Clone();
					}
				}
			}
			else if (j == 0)
			{
				if ((i + j) % 2 == 0)
				{
					path = (GraphicsPath)s5[style].Clone();
				}
				else
				{
					path = (GraphicsPath)s6[style].Clone();
				}
			}
			else if (j == cy - 1)
			{
				if ((i + j) % 2 == 0)
				{
					path = (GraphicsPath)s7[style].Clone();
				}
				else
				{
					path = (GraphicsPath)s8[style].Clone();
				}
			}
			else
			{
				if ((i + j) % 2 == 0)
				{
					path = (GraphicsPath)pc1[style].Clone();
				}
				else
				{
					path = (GraphicsPath)pc2[style].Clone();
				}
			}
			if (path != null)
			{
				System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
				if ((rotImg != null) & (drawRotPiece))
				{
					GraphicsPath rotPath = (GraphicsPath) path.Clone();
					// Maps the 400-unit cell to w pixels; for w=80, f=0.2.
					float f = (float)w / (float)400;
					System.Drawing.Drawing2D.Matrix scaleMatrix = new System.Drawing.Drawing2D.Matrix();
					scaleMatrix.Scale(f, f);
					rotPath.Transform(scaleMatrix);

					// The piece bitmap is 2w square, and the translation below puts the cell
					// origin at (w/2, w/2), leaving margin on every side for tabs that reach
					// beyond the cell and for the dark offset.
					Bitmap pieceImg = MyImage.NewImage(rotImg, 2 * w, 2 * w);
					Graphics gpiece = Graphics.FromImage(pieceImg);
					gpiece.SmoothingMode = SmoothingMode.AntiAlias;
					float pcx = (float) w / (float) 2;
					float pcy = (float) w / (float) 2;

					scaleMatrix.Reset();
					scaleMatrix.Translate(i * w, j * w);
					rotPath.Transform(scaleMatrix);

					gpiece.TranslateTransform(-i * w + pcx, -j * w + pcy);

					// draw 3d parts
					GraphicsPath dpp = (GraphicsPath) rotPath.Clone();
					// maxof3 passes are made; for w=250 there are 3. Transform accumulates on dpp,
					// so pass k fills the dark copy k+1 pixels away, and the offset turns negative
					// on the last column or row.
					int maxof3 = 1 + w / 100;
					int offx = 1;
					if (i == cx - 1)
					{
						offx = -1;
					}
					int offy = 1;
					if (j == cy - 1)
					{
						offy = -1;
					}
					for (int sh = 0; sh < maxof3; sh++)
					{
						scaleMatrix.Reset();
						scaleMatrix.Translate(offx, offy, MatrixOrder.Append);
						dpp.Transform(scaleMatrix);

						// draw darker part
						gpiece.FillPath(darkBrush, dpp);
					}
					dpp.Dispose();
					dpp = null;
					// draw base
					gpiece.FillPath(brush, rotPath);

					gpiece.Dispose();
					gpiece = null;

					// randomly scatter out
					float dir = Utility.Rand(rand, 360);
					int nx = -w + Utility.Rand(rand, rotImg.Width);
					int ny = -w + Utility.Rand(rand, rotImg.Height);

					// The piece bitmap is kept in layerInfo with its position and angle and a
					// running name, the third becoming "Puzzle3"; ClearLayerInfo disposes it
					// later.
					layerInfo.Add(new LayerInfo(pieceImg, "Puzzle" + (layerInfo.Count + 1).ToString(), nx, ny, dir, 100));

					// Rotation is about the centre of the placed piece bitmap, so the piece turns
					// in place rather than swinging around the image origin.
					m.RotateAt(dir, new PointF(nx + pieceImg.Width / 2, ny + pieceImg.Height / 2));
					g.Transform = m;
					g.DrawImage(pieceImg, nx, ny);
					g.ResetTransform();
					m.Dispose();
					m = null;
					return;
				}

				// Scale first, then the appended translate; for w=50 and cell (2,1), the 400-unit
				// point (400,0) becomes (50,0) and then (150,50).
				m.Scale(w / (float) 400, w / (float) 400);
				// translate into correct position
				m.Translate(i * w, j * w, MatrixOrder.Append);
				path.Transform(m);

				// Same offset stack as in the scattered branch, drawn straight into g. Apply calls
				// this for all kept pieces before any face is drawn, so no dark stack covers a
				// finished face.
				if (drawD3Part)
				{
					// draw 3d parts
					GraphicsPath dpp = (GraphicsPath) path.Clone();
					int maxof3 = 1 + w / 100;
					int offx = 1;
					if (i == cx - 1)
					{
						offx = -1;
					}
					int offy = 1;
					if (j == cy - 1)
					{
						offy = -1;
					}
					for (int sh = 0; sh < maxof3; sh++)
					{
						m.Reset();
						m.Translate(offx, offy, MatrixOrder.Append);
						dpp.Transform(m);

						// draw darker part
						g.FillPath(darkBrush, dpp);
					}
					dpp.Dispose();
					dpp = null;
				}

				if (drawPiece)
				{
					// draw base
					g.FillPath(brush, path);

					try
					{
						// draw right part
						GraphicsPath dotr = null;
						// A right seam is skipped on the last column, on column cx-2 when the
						// border strip is removed, and when the neighbour to the right was
						// removed, so no seam borders an empty cell.
						bool draw = true;
						if (i == cx - 1)
						{
							draw = false;
						}
						if ((i == cx - 2) & (removeEdge))
						{
							draw = false;
						}
						// removedPieces is only read when remove is set, and the i < cx - 1 test
						// keeps the neighbour index inside the grid.
						if (remove)
						{
							if (i < cx - 1)
							{
								if (removedPieces[i + 1, j])
								{
									draw = false;
								}
							}
						}
						if (draw)
						{
							// The parity choice picks the outline whose bulge matches the tab
							// direction of this cell's piece.
							if ((i + j) % 2 == 0)
							{
								dotr = (GraphicsPath)olr[style].Clone();
							}
							else
							{
								dotr = (GraphicsPath)oll[style].Clone();
							}
							m.Reset();
							m.Scale(w / (float)400, w / (float)400);

							// translate into correct position
							m.Translate(w + i * w, j * w, MatrixOrder.Append);
							dotr.Transform(m);

							// The four pens are widest first and each is darker than the one
							// before, so the thin darkest line ends up in the middle of the seam.
							g.DrawPath(pen1, dotr);
							g.DrawPath(pen2, dotr);
							g.DrawPath(pen3, dotr);
							g.DrawPath(pen4, dotr);

							dotr.Dispose();
							dotr = null;
						}

						// draw down part
						GraphicsPath dotd = null;
						// Mirror of the right-seam rules for the seam below, using rows instead of
						// columns.
						draw = true;
						if (j == cy - 1)
						{
							draw = false;
						}
						if ((j == cy - 2) & (removeEdge))
						{
							draw = false;
						}
						if (remove)
						{
							if (j < cy - 1)
							{
								if (removedPieces[i, j + 1])
								{
									draw = false;
								}
							}
						}
						if (draw)
						{
							if ((i + j) % 2 == 0)
							{
								dotd = (GraphicsPath)olu[style].Clone();
							}
							else
							{
								dotd = (GraphicsPath)old[style].Clone();
							}
							m.Reset();
							m.Scale(w / (float)400, w / (float)400);

							// translate into correct position
							m.Translate(i * w, w + j * w, MatrixOrder.Append);
							dotd.Transform(m);

							g.DrawPath(pen1, dotd);
							g.DrawPath(pen2, dotd);
							g.DrawPath(pen3, dotd);
							g.DrawPath(pen4, dotd);

							dotd.Dispose();
							dotd = null;
						}
					}
					catch (Exception ex)
					{
						// An exception while drawing seams is reported, and the face already
						// filled stays drawn.
						MyMsgBox.ErrorBoxDev(ex);
					}
				}

				g.ResetTransform();
				m.Dispose();
				m = null;
				// The cloned path belongs to this call and is released here.
				path.Dispose();
				path = null;
			}
		}
		// make the puzzle shapes

		Point[] StringToPoints(string s)
		{
			// Parses "x,y" tokens joined by '|', the format PointsToString writes; "0,0|50,-20"
			// gives two points.
			char[] tok = { '|' };
			string[] w = s.Split(tok);
			Point[] points = new Point[w.Length];
			for (int i = 0; i < w.Length; i++)
			{
				points[i] = filterIO.StringToPoint(w[i]);
			}
			return points;
		}

		// convert a point array to a string
		string PointsToString(Point[] points)
		{
			// Writes no trailing separator, so StringToPoints reads back exactly points.Length
			// points.
			string s = "";
			for (int i = 0; i < points.Length; i++)
			{
				if (i > 0)
				{
					s += "|";
				}
				s += points[i].X.ToString() + "," + points[i].Y.ToString();
			}
			return s;
		}

		// flip x coordinate
		Point[] FlipX(Point[] points)
		{
			Point[] res = new Point[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				// Mirrors about the y axis, so a right-bulging vertical edge becomes a
				// left-bulging one.
				res[i] = new Point(-points[i].X, points[i].Y);
			}
			return res;
		}

		// flip y coordinate
		Point[] FlipY(Point[] points)
		{
			Point[] res = new Point[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				// Mirrors about the x axis, which turns an edge profile's upward bulge into a
				// downward one.
				res[i] = new Point(points[i].X, -points[i].Y);
			}
			return res;
		}

		// rotate 90 degrees
		Point[] Rotate90(Point[] points)
		{
			Point[] res = new Point[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				// Maps (x,y) to (-y,x): the profile point (200,-130) becomes (130,200), turning a
				// horizontal edge along x 0 to 400 into a vertical edge along y 0 to 400 that
				// bulges towards +x.
				res[i] = new Point(-points[i].Y, points[i].X);
			}
			return res;
		}

		// translate frompoint
		Point[] Translate(Point[] points, int dx, int dy)
		{
			Point[] res = new Point[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				res[i] = new Point(points[i].X + dx, points[i].Y + dy);
			}
			return res;
		}

		// remove first point
		Point[] RemoveFirst(Point[] points)
		{
			// Drops the shared corner point when edges are joined; an empty array throws here.
			Point[] res = new Point[points.Length - 1];
			for (int i = 1; i < points.Length; i++)
			{
				res[i - 1] = new Point(points[i].X, points[i].Y);
			}
			return res;
		}

		// remove last point
		Point[] RemoveLast(Point[] points)
		{
			// Drops the last point, which the left edge shares with the top edge's start when the
			// piece is assembled.
			Point[] res = new Point[points.Length - 1];
			for (int i = 0; i < points.Length - 1; i++)
			{
				res[i] = new Point(points[i].X, points[i].Y);
			}
			return res;
		}

		// reverse point order
		Point[] Reverse(Point[] points)
		{
			// For example, [a,b,c] becomes [c,b,a]; used so that the bottom and left edges run
			// back towards the start when the outline goes clockwise.
			Point[] res = new Point[points.Length];
			for (int i = points.Length - 1; i >= 0; i--)
			{
				res[points.Length-1-i] = new Point(points[i].X, points[i].Y);
			}
			return res;
		}

		/// <summary>
		/// For each style, builds one edge profile from (0,0) to (400,0) in points1, with count
		/// points and negative y for the bulge. Mirrored and rotated copies of it are joined into
		/// closed pieces and open seam outlines, with the code strings points2 to points4 passed
		/// alongside the coordinates to Polygon.
		/// </summary>
		void InitPieces()
		{
			try
			{
				// we use 100x100 coordinates, then we need to scale later
				int count = 0;

				// Coordinates run from 0 to 400 across a cell, matching the w/400 scale in
				// DrawPiece.
				for (int j = 0; j < STYLE_COUNT; j++)
				{
					string points1, points2, points3, points4;
					// create shape1 = basic shape
					if (j == 0)
					{
						// count must equal the number of points in points1; here there are 25.
						// points2 holds one code per point, points3 one fewer and points4 two
						// fewer, matching the edges after RemoveFirst and RemoveLast.
						count = 25;
						points1 =
							"0,0|" +
							"50,-20|" +
							"100,-20|" +
							"150,0|" +
							"200,20|" +
							"170,-30|" +
							"160,-40|" +
							"150,-50|" +
							"140,-60|" +
							"140,-80|" +
							"140,-100|" +
							"160,-130|" +
							"200,-130|" +
							"240,-130|" +
							"260,-100|" +
							"260,-80|" +
							"260,-60|" +
							"250,-50|" +
							"240,-40|" +
							"230,-30|" +
							"200,20|" +
							"250,0|" +
							"300,-20|" +
							"350,-20|" +
							"400,0";
						points2 =
							"1|0|0|" +
							"1|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"1|0|0|" +
							"1";
						points3 =
							"0|0|" +
							"1|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"1|0|0|" +
							"1";
						points4 =
							"0|0|" +
							"1|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"1|0|0";
					}
					else if (j == 1)
					{
						count = 21;
						points1 =
							"0,0|" +
							"150,20|" +
							"180,20|" +
							"170,-30|" +
							"160,-40|" +
							"150,-50|" +
							"140,-60|" +
							"140,-80|" +
							"140,-100|" +
							"160,-130|" +
							"200,-130|" +
							"240,-130|" +
							"260,-100|" +
							"260,-80|" +
							"260,-60|" +
							"250,-50|" +
							"240,-40|" +
							"230,-30|" +
							"220,20|" +
							"250,20|" +
							"400,0";
						points2 =
							"1|1|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"1|1";
						points3 =
							"1|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"1|1";
						points4 =
							"1|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"1";
					}
					else if (j == 2)
					{
						count = 21;
						points1 =
							"0,0|" +
							"150,0|" +
							"180,0|" +
							"170,-30|" +
							"160,-40|" +
							"150,-50|" +
							"140,-60|" +
							"140,-80|" +
							"140,-100|" +
							"160,-130|" +
							"200,-130|" +
							"240,-130|" +
							"260,-100|" +
							"260,-80|" +
							"260,-60|" +
							"250,-50|" +
							"240,-40|" +
							"230,-30|" +
							"220,0|" +
							"250,0|" +
							"400,0";
						points2 =
							"1|1|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"1|1";
						points3 =
							"1|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"1|1";
						points4 =
							"1|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"2|0|0|" +
							"1";
					}
					else if (j == 3)
					{
						// Styles 3 to 6 use rectangular tabs of different widths and heights, 7 a
						// zigzag, 8 to 10 triangles, and 11 a straight edge with no tab.
						count = 9;
						points1 =
							"0,0|" +
							"145,0|" +
							"145,-75|" +
							"145,-100|" +
							"200,-100|" +
							"255,-100|" +
							"255,-75|" +
							"255,0|" +
							"400,0";
						points2 =
							"1|1|0|0|" +
							"1|0|0|" +
							"1|1";
						points3 =
							"1|0|0|" +
							"1|0|0|" +
							"1|1";
						points4 =
							"1|0|0|" +
							"1|0|0|" +
							"1";
					}
					else if (j == 4)
					{
						count = 9;
						points1 =
							"0,0|" +
							"110,0|" +
							"110,-85|" +
							"110,-120|" +
							"200,-120|" +
							"290,-120|" +
							"290,-85|" +
							"290,0|" +
							"400,0";
						points2 =
							"1|1|0|0|" +
							"1|0|0|" +
							"1|1";
						points3 =
							"1|0|0|" +
							"1|0|0|" +
							"1|1";
						points4 =
							"1|0|0|" +
							"1|0|0|" +
							"1";
					}
					else if (j == 5)
					{
						count = 6;
						points1 =
							"0,0|" +
							"145,0|" +
							"145,-110|" +
							"255,-110|" +
							"255,0|" +
							"400,0";
						points2 =
							"1|1|1|1|1|1";
						points3 =
							"1|1|1|1|1";
						points4 =
							"1|1|1|1|";
					}
					else if (j == 6)
					{
						count = 6;
						points1 =
							"0,0|" +
							"133,0|" +
							"133,-133|" +
							"267,-133|" +
							"267,0|" +
							"400,0";
						points2 =
							"1|1|1|1|1|1";
						points3 =
							"1|1|1|1|1";
						points4 =
							"1|1|1|1|";
					}
					else if (j == 7)
					{
						count = 9;
						points1 =
							"0,0|" +
							"50,-50|" +
							"100,0|" +
							"150,-50|" +
							"200,0|" +
							"250,-50|" +
							"300,0|" +
							"350,-50|" +
							"400,0";
						points2 =
							"1|1|1|1|1|1|1|1|1";
						points3 =
							"1|1|1|1|1|1|1|1";
						points4 =
							"1|1|1|1|1|1|1";
					}
					else if (j == 8)
					{
						count = 5;
						points1 =
							"0,0|" +
							"100,0|" +
							"200,-100|" +
							"300,0|" +
							"400,0";
						points2 =
							"1|1|1|1|1";
						points3 =
							"1|1|1|1";
						points4 =
							"1|1|1|";
					}
					else if (j == 9)
					{
						count = 5;
						points1 =
							"0,0|" +
							"145,0|" +
							"200,-100|" +
							"255,0|" +
							"400,0";
						points2 =
							"1|1|1|1|1";
						points3 =
							"1|1|1|1";
						points4 =
							"1|1|1|";
					}
					else if (j == 10)
					{
						count = 7;
						points1 =
							"0,0|" +
							"100,0|" +
							"150,-100|" +
							"200,0|" +
							"250,-100|" +
							"300,0|" +
							"400,0";
						points2 =
							"1|1|1|1|1|1|1";
						points3 =
							"1|1|1|1|1|1";
						points4 =
							"1|1|1|1|1";
					}
					else if (j == 11)
					{
						count = 3;
						points1 =
							"0,0|" +
							"200,0|" +
							"400,0";
						points2 =
							"1|1|1";
						points3 =
							"1|1";
						points4 =
							"1";
					}
					else
					{
						return;
					}

					string scount = count.ToString();
					Point[] pp1 = StringToPoints(points1);
					Point[] pp2 = FlipY(pp1);
					Point[] pp3 = Rotate90(pp1);
					Point[] pp4 = FlipX(pp3);

					// Open seam outlines are a count, the points, then one code per point.
					string shape1 = scount + "|" + points1 + "|" + points2;
					string shape2 = scount + "|" + PointsToString(pp2) + "|" + points2;
					string shape3 = scount + "|" + PointsToString(pp4) + "|" + points2;
					string shape4 = scount + "|" + PointsToString(pp3) + "|" + points2;

					// The interior piece has 4*count-4 points, running clockwise: the flipped top
					// edge (a slot, count points), the right edge moved to x=400 (a tab, count-1),
					// the bottom edge at y=400 reversed (a slot, count-1) and the left edge
					// reversed without either end (a tab, count-2). For style 0 that is 96 points.
					scount = (4 * count - 4).ToString();
					Point[] pp6 = Translate(pp3, 400, 0);
					Point[] pp7 = RemoveFirst( pp6 );

					Point[] pp8 = Translate( pp1, 0, 400 );
					Point[] pp9 = Reverse( pp8 );
					Point[] pp10 = RemoveFirst( pp9 );

					Point[] pp11 = Reverse( pp4 );
					Point[] pp12 = RemoveFirst( pp11 );
					Point[] pp13 = RemoveLast( pp12 );
					string sPiece = scount + "|" + PointsToString(pp2) + "|" + PointsToString(pp7) + "|" + PointsToString(pp10) + "|" + PointsToString(pp13) + "|" + points2 + "|" + points3 + "|" + points3 + "|" + points4;

					scount = (2 * count).ToString();
					Point[] pp15 = Translate(pp4, 400, 0);
					Point[] pp16 = RemoveFirst(pp15);

					Point[] pp17 = Translate(pp2, 0, 400);
					Point[] pp18 = Reverse(pp17);
					Point[] pp19 = RemoveFirst(pp18);
					// The corner shapes have a straight top from (0,0) to (400,0), two profiled
					// edges and a straight left edge formed by closing, giving 2*count points;
					// s1x1y has a tab right and a slot below, and s7x1y the reverse.
					string s1x1y = scount + "|0,0|400,0|" + PointsToString(pp7) + "|" + PointsToString(pp10) + "|1|1|" + points3 + "|" + points3;
					string s7x1y = scount + "|0,0|400,0|" + PointsToString(pp16) + "|" + PointsToString(pp19) + "|1|1|" + points3 + "|" + points3;
					scount = (3 * count - 2).ToString();
					// The side shapes have three profiled edges and a straight left side, giving
					// 3*count-2 points; s2x2y has tab, slot, tab and s6x2y has slot, tab, slot.
					string s2x2y = scount + "|" + PointsToString(pp1) + "|" + PointsToString(pp16) + "|" + PointsToString(pp19) + "|" + points2 + "|" + points3 + "|" + points3;
					string s6x2y = scount + "|" + PointsToString(pp2) + "|" + PointsToString(pp7) + "|" + PointsToString(pp10) + "|" + points2 + "|" + points3 + "|" + points3;

					// now we have all points needed create paths
					Polygon polyg = new Polygon(ShapeType.MCShape, new RectangleF(0, 0, 100, 100), 0, true, false, true);
					// Outlines are opened unclosed, so only the seam line is stroked; pieces below
					// are closed.
					polyg.Closed = false;
					polyg.Open(shape1);
					olu[j] = polyg.GetGraphicsPath();
					polyg.Open(shape2);
					old[j] = polyg.GetGraphicsPath();
					polyg.Open(shape3);
					oll[j] = polyg.GetGraphicsPath();
					polyg.Open(shape4);
					olr[j] = polyg.GetGraphicsPath();
					polyg.Closed = true;

					polyg.Open(sPiece);
					pc1[j] = polyg.GetGraphicsPath();
					polyg.Open(s1x1y);
					c1[j] = polyg.GetGraphicsPath();
					// Each flip acts on the polygon last opened, so the order of Open and flip
					// calls decides which variant lands in which array; c7 and c8 take both flips.
					polyg.FlipXTranslate(400);
					c3[j] = polyg.GetGraphicsPath();
					polyg.Open(s7x1y);
					c2[j] = polyg.GetGraphicsPath();
					polyg.FlipXTranslate(400);
					c4[j] = polyg.GetGraphicsPath();

					polyg.Open(s1x1y);
					polyg.FlipYTranslate(400);
					c5[j] = polyg.GetGraphicsPath();
					polyg.FlipXTranslate(400);
					c7[j] = polyg.GetGraphicsPath();
					polyg.Open(s7x1y);
					polyg.FlipYTranslate(400);
					c6[j] = polyg.GetGraphicsPath();
					polyg.FlipXTranslate(400);
					c8[j] = polyg.GetGraphicsPath();

					polyg.Open(s2x2y);
					s1[j] = polyg.GetGraphicsPath();
					polyg.FlipXTranslate(400);
					s3[j] = polyg.GetGraphicsPath();
					polyg.Open(s6x2y);
					s2[j] = polyg.GetGraphicsPath();
					polyg.FlipXTranslate(400);
					s4[j] = polyg.GetGraphicsPath();

					// rotate paths around
					System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
					// Rotating about (200,200), the cell centre in 400-unit space, keeps the
					// rotated shape inside the same cell.
					m.RotateAt(90, new PointF(200, 200));
					pc2[j] = (GraphicsPath) pc1[j].Clone();
					pc2[j].Transform(m);

					s5[j] = (GraphicsPath) s1[j].Clone();
					s5[j].Transform(m);
					s6[j] = (GraphicsPath) s2[j].Clone();
					s6[j].Transform(m);
					s7[j] = (GraphicsPath) s3[j].Clone();
					s7[j].Transform(m);
					s8[j] = (GraphicsPath) s4[j].Clone();
					s8[j].Transform(m);

					m.Dispose();
					m = null;

					// we have all the paths needed
				}
			}
			catch (Exception ex)
			{
				// Arrays filled before an exception keep their paths; later styles stay null.
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		void ClearLayerInfo()
		{
			try
			{
				// Each layer's bitmap is disposed before the list is emptied, so repeated Apply
				// calls don't keep old scattered pieces.
				for (int i = 0; i < layerInfo.Count; i++)
				{
					if (layerInfo[i] != null)
					{
						Utility.DisposeImage( ref layerInfo[i].bm );
					}
				}
				layerInfo.Clear();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		public override void RandomColors()
		{
			// The background colour is white when the roll exceeds 75, and otherwise a light PMS
			// colour.
			Color2 = (Utility.Rand(rand, 100) > 75) ? Color.White : ColorSpace.PMS.GetLightColor( rand );

			info.filter1.RandomColors();
			MCGradient mcg = (MCGradient) info.filter1;
			// The gradient is forced to two colours after its own randomisation.
			mcg.GradientType = GradientType.TwoColor;
			mcg.Count = 2;
		}

		public override void RandomValues()
		{
			base.RandomValues();

			// count is 2 plus Rand(9) when the first roll is under 25, and otherwise 4 plus
			// Rand(29).
			count = 2 + ((Utility.Rand(rand, 100) < 25) ? Utility.Rand(rand, 9) : (2 + Utility.Rand(rand, 29)));
			shadow = Utility.Rand(rand, 100) < 50;
			removePieces = Utility.Rand(rand, 100) < 50;
			scatterPieces = Utility.Rand(rand, 100) < 50;
			removeEdgePieces = Utility.Rand(rand, 100) < 25;
			fade = Utility.Rand(rand, 100) < 10;
			grayscale = Utility.Rand(rand, 100) < 10;
			wikipedia = Utility.Rand(rand, 100) < 5;

			int rbg = Utility.Rand(rand, 100);
			// A roll above 80 gives Solid, above 20 Gradient, and anything else Texture.
			if (rbg > 80)
			{
				Background = BackgroundType.Solid;
			}
			else if (rbg > 20)
			{
				Background = BackgroundType.Gradient;
			}
			else
			{
				Background = BackgroundType.Texture;
			}

			if (Utility.Rand(rand, 100) < 50)
			{
				// Half the time a style from 0 to 4 is chosen; otherwise the current style stays.
				style = rand.Next(5);
			}

			RandomColors();
		}

		public override void Dispose()
		{
			// Releases the composite copy kept in the bgImg field by the shadow step, and the
			// scattered piece bitmaps.
			Utility.DisposeImage(ref bgImg);
			ClearLayerInfo();
			base.Dispose();
		}

		// make a deep copy
		public override IFilter Clone()
		{
			return base.Clone(new Puzzle());
		}

		public override void OpenCSV(string file)
		{
			try
			{
				int i = 0;

				// An invalid string leaves every setting unchanged.
				if (!Utility.ValidString(file))
				{
					return;
				}

				// Fields are read in the same order Init lists its parameters, ending with the
				// gradient's own CSV; a parse failure partway keeps the fields already assigned
				// and is reported.
				string[] ss = filterIO.Split(file);

				count = int.Parse(ss[i++]);
				style = int.Parse(ss[i++]);
				removeCount = int.Parse(ss[i++]);
				scatterCount = int.Parse(ss[i++]);
				shadow = bool.Parse(ss[i++]);
				removePieces = bool.Parse(ss[i++]);
				scatterPieces = bool.Parse(ss[i++]);
				removeEdgePieces = bool.Parse(ss[i++]);
				fade = bool.Parse(ss[i++]);
				grayscale = bool.Parse(ss[i++]);
				wikipedia = bool.Parse(ss[i++]);
				Color1 = FilterIO.StringToColor(ss[i++]);
				Color2 = FilterIO.StringToColor(ss[i++]);
				info.List2 = int.Parse(ss[i++]);
				info.filter1.OpenCSV(ss[i++]);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		public override int GetParamCount()
		{
			// Three banks of 12 presets: plain grids, heavy removal with full scatter, and light
			// removal with fade.
			return (12 + 12 + 12);
		}

		public override void SetParam(int index)
		{
			info.filter1.RandomColors();
			removeEdgePieces = (count % 2 == 1);

			if (index < 12)
			{
				// Each bank covers 4 to 15 columns; index 13, for example, gives count 5,
				// removeCount 80 and scatterCount 100.
				count = 4 + index;
			}
			else if (index < 24)
			{
				count = 4 + index - 12;
				removeCount = 80;
				scatterCount = 100;
				removeEdgePieces = false;
			}
			else
			{
				count = 4 + index - 24;
				removeCount = 10;
				scatterCount = 50;
				removeEdgePieces = false;
				fade = true;
			}
		}

		public override string GetParamName(int language, int index)
		{
			if (index < 12)
			{
				// The label is built from the current count and flags, so it describes the preset
				// set by the last SetParam call.
				return LP.Text(language, LanguageItem.Range) + " = " + count.ToString() + (removeEdgePieces ? ", " + LP.Text(language, LanguageItem.RemoveEdgePieces) : "");
			}
			else if (index < 24)
			{
				return LP.Text(language, LanguageItem.Range) + " = " + count.ToString() + ", " + LP.Text(language, LanguageItem.RemovePieces);
			}
			else
			{
				return LP.Text(language, LanguageItem.Range) + " = " + count.ToString() + ", " + LP.Text(language, LanguageItem.FadePieces);
			}
		}

		public unsafe override Bitmap Apply(Bitmap srcImg)
		{
			// clear remaining layerinfo
			ClearLayerInfo();

			remove = removePieces && (removeCount > 0);
			removeEdge = removeEdgePieces && (! wikipedia);
			rotate = scatterPieces && (scatterCount > 0) && (! wikipedia);

			int cx = 0;
			int cy = 0;
			int sx = 0;
			int sy = 0;
			// At least 2 columns, or 3 when the border strip is removed, so a 3 by 3 grid still
			// keeps its centre piece.
			int r = Math.Max(removeEdge ? 3 : 2, count);

			cx = r;
			cy = cx;

			// size of a piece
			int w = 0;

			if (wikipedia)
			{
				// The wikipedia grid is square: for a 600x400 image and cx=8, w=50 and the puzzle
				// covers 400x400.
				w = Math.Min(srcImg.Width, srcImg.Height) / cx;
			}
			else
			{
				// Cells are square, with w taken from the width; for 800x500 and count 8, w=100
				// and cy=5. When too few rows fit, as with 1000x150 and count 8 (w=125, cy=1),
				// rows are forced to 2, or 3 with edge removal, and then w=75 and cx=13.
				w = Math.Max(4, srcImg.Width / cx);

				cy = srcImg.Height / w;

				if ((cy < 2) || ((cy < 3) && (removeEdge)))
				{
					cy = (removeEdge) ? 3 : 2;
					w = Math.Max(4, srcImg.Height / cy);
					cx = srcImg.Width / w;
				}
			}

			// calculate size of the puzzle
			sx = cx * w;
			// sx and sy never exceed the image size; the rest is cropped evenly from both sides.
			sy = cy * w;

			// get a temp image that we will use for the calculations
			Bitmap tmpImg = null;
			if (wikipedia)
			{
				tmpImg = MyImage.Clone( srcImg, new Rectangle( (srcImg.Width - sx) / 2, (srcImg.Height - sy) / 2, sx, sy));
			}
			else
			{
				tmpImg = MyImage.Clone(srcImg, new Rectangle( (srcImg.Width - sx) / 2, (srcImg.Height - sy) / 2, sx, sy));
			}

			// check if background needs to be grayscale version of image, else make color
			if (grayscale)
			{
				Grayscale gray = new Grayscale();
				Bitmap newImg = gray.Apply(tmpImg);
				Utility.DisposeImage(ref tmpImg);
				tmpImg = newImg;
			}

			Bitmap bgImg = null;
			Bitmap shadImg = null;
			// With a shadow over removed cells, or the wikipedia flag, pieces are drawn on new sx
			// by sy images instead of the configured background, and a later step composites them
			// onto a background.
			if (((shadow) && ((remove) || (removeEdge))) || (wikipedia))
			{
				bgImg = MyImage.NewImage(tmpImg, sx, sy);
				shadImg = MyImage.NewImage(tmpImg, sx, sy);
			}
			else
			{
				bgImg = Utility.GetBackGroundImage(tmpImg, sx, sy, Background, Color2, MCGradient, textureBrush);
			}

			// draw the puzzle

			// get brush defined with texture of given image
			TextureBrush brush = new TextureBrush(tmpImg);
			Bitmap d1 = new GammaCorrection(90).Apply(tmpImg);
			TextureBrush darkBrush1 = new TextureBrush(d1);
			// Widths step down from pen1; for w=200, pen1 is 10, pen2 7.5, pen3 5 and pen4 2.5,
			// and the minimums apply for small pieces.
			pen1 = new Pen(darkBrush1, Math.Max(4f, w / 20f));
			Utility.DisposeImage(ref d1);

			Bitmap d2 = new GammaCorrection(80).Apply(tmpImg);
			TextureBrush darkBrush2 = new TextureBrush(d2);
			pen2 = new Pen(darkBrush2, Math.Max(3, pen1.Width * 3 / 4));
			Utility.DisposeImage(ref d2);

			Bitmap d3 = new GammaCorrection(70).Apply(tmpImg);
			TextureBrush darkBrush3 = new TextureBrush(d3);
			pen3 = new Pen(darkBrush3, Math.Max(2, pen1.Width / 2));
			Utility.DisposeImage(ref d3);

			Bitmap d4 = new GammaCorrection(60).Apply(tmpImg);
			new Darken(60).Apply(ref d4);

			TextureBrush darkBrush4 = new TextureBrush(d4);
			pen4 = new Pen(darkBrush4, Math.Max(1, pen1.Width / 4));
			Utility.DisposeImage(ref d4);
			
			// get a graphics object
			Graphics g = Graphics.FromImage(bgImg);
			g.SmoothingMode = SmoothingMode.AntiAlias;

			// create the removedpieces array, indicating which pieces to remove
			removedPieces = new bool[cx, cy];
			for (int i = 0; i < cx; i++)
			{
				for (int j = 0; j < cy; j++)
				{
					removedPieces[i, j] = false;
				}
			}

			// build list of pieces
			int c = 0;

			if (remove)
			{
				c = 0;
				// For 30% of an 8 by 5 grid, tr=12. When a random pick repeats and lies outside
				// both middle bands, the first free cell in each row of its 3x3 neighbourhood is
				// also marked, wrapping round the grid edges.
				int tr = removeCount * cx * cy / 100;

				while (c < tr)
				{
					int i = Utility.Rand(rand, cx);
					int j = Utility.Rand(rand, cy);

					if (removedPieces[i, j] == false)
					{
						removedPieces[i, j] = true;
						c++;
					}
					else
					{
						if ((i >= cx / 4) && (i <= cx * 3 / 4))
						{
						}
						else if ((j >= cy / 4) && (j <= cy * 3 / 4))
						{
						}
						else
						{
							// search within area for an unselected piece
							for (int offy = -1; offy < 2; offy++)
							{
								for (int offx = -1; offx < 2; offx++)
								{
									int ns = (i + offx) % cx;
									int nt = (j + offy) % cy;

									if (ns < 0)
									{
										ns = cx - 1;
									}

									if (nt < 0)
									{
										nt = cy - 1;
									}

									if ((c < tr) && (removedPieces[ns, nt] == false))
									{
										removedPieces[ns, nt] = true;
										c++;
										break;
									}
								}
							}
						}
					}
				}
			}

			// draw pieces
			for (int i = 0; i < cx; i++)
			{
				for (int j = 0; j < cy; j++)
				{
					if (!removedPieces[i, j])
					{
						// With removal on, this pass lays down only the dark stacks, and the next
						// pass draws faces and seams; without removal, faces and seams are drawn
						// here.
						DrawPiece(null, false, remove, !remove, g, cx, cy, i, j, w, brush, darkBrush3);
					}
				}
			}

			// if remove active draw pieces
			if (remove)
			{
				// again iterate through all pieces
				for (int i = 0; i < cx; i++)
				{
					for (int j = 0; j < cy; j++)
					{
						if (!removedPieces[i, j])
						{
							DrawPiece(null, false, false, true, g, cx, cy, i, j, w, brush, darkBrush3);
						}
					}
				}

				if (rotate)
				{
					// With a shadow, scattered pieces go onto their own layer, which later gets a
					// separate, smaller shadow.
					if ((shadow) && (shadImg != null))
					{
						g.Dispose();
						g = null;
						g = Graphics.FromImage(shadImg);
						g.SmoothingMode = SmoothingMode.AntiAlias;
					}

					// For 12 removed cells and 50% scatter, c=6*3/2=9; cells are scanned column by
					// column, so the leftmost removed cells are scattered first.
					c = scatterCount * (removeCount * cx * cy / 100) / 100;
					c = 3 * c / 2;

					int ap = 0;
					for (int i = 0; i < cx; i++)
					{
						for (int j = 0; j < cy; j++)
						{
							if (removedPieces[i, j])
							{
								if (ap < c)
								{
									DrawPiece((shadImg != null) ? shadImg : bgImg, true, false, false, g, cx, cy, i, j, w, brush, darkBrush3);
									ap++;
								}
							}
						}
					}
				}
			}

			// dispose resources
			brush.Dispose();
			brush = null;
			darkBrush1.Dispose();
			darkBrush1 = null;
			darkBrush2.Dispose();
			darkBrush2 = null;
			darkBrush3.Dispose();
			darkBrush3 = null;
			darkBrush4.Dispose();
			darkBrush4 = null;
			pen1.Dispose();
			pen1 = null;
			pen2.Dispose();
			pen2 = null;
			pen3.Dispose();
			pen3 = null;
			pen4.Dispose();
			pen4 = null;
			g.Dispose();
			g = null;

			if ((fade) && (!wikipedia))
			{
				try
				{
					// Left of 40% of the width the copy keeps the plain image, and at or right of
					// 70%, or wherever the puzzle pixel is not fully opaque, it takes the puzzle.
					// In between it blends linearly; for sx=1000 at column 550, f3=0.5.
					Bitmap bm = (Bitmap) tmpImg.Clone();

					BitmapData data1 = bm.LockBits(new Rectangle(0, 0, sx, sy), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
					BitmapData data2 = bgImg.LockBits(new Rectangle(0, 0, sx, sy), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

					// Both locks use the same width and 32bpp format, so one row padding value
					// advances both pointers.
					int offset = data2.Stride - sx * 4;

					float f1 = ((float) sx) * 4 / 10;
					float f2 = ((float) sx) * 7 / 10;
					float d = ((float) sx) * 3 / 10;

					byte* ptr2 = (byte*) data2.Scan0.ToPointer();
					byte* ptrd = (byte*) data1.Scan0.ToPointer();

					for (int j = 0; j < sy; j++)
					{
						for (int i = 0; i < sx; i++)
						{
							if ((i >= f2) || (ptr2[3] < 255))
							{
								ptrd[3] = ptr2[3];
								ptrd[2] = ptr2[2];
								ptrd[1] = ptr2[1];
								ptrd[0] = ptr2[0];
							}
							else if ((i > f1) && (i < f2))
							{
								float f3 = (i - f1) / d;
								float f4 = 1 - f3;
								ptrd[3] = (byte) Math.Min(255, f4 * ptrd[3] + f3 * ptr2[3]);
								ptrd[2] = (byte) Math.Min(255, f4 * ptrd[2] + f3 * ptr2[2]);
								ptrd[1] = (byte) Math.Min(255, f4 * ptrd[1] + f3 * ptr2[1]);
								ptrd[0] = (byte) Math.Min(255, f4 * ptrd[0] + f3 * ptr2[0]);
							}

							ptrd += 4;
							ptr2 += 4;
						}

						ptrd += offset;
						ptr2 += offset;
					}

					// Unlock the bits.
					bm.UnlockBits(data1);
					bgImg.UnlockBits(data2);

					Utility.DisposeImage(ref bgImg);

					// set background image
					bgImg = bm;
				}
				catch (Exception ex)
				{
					MyMsgBox.ErrorBoxDev(ex);
				}
			}

			if (shadow)
			{
				// create shadow
				if ((remove) || (removeEdge))
				{
					try
					{
						Threshold th = new Threshold(0, Color.White, Color.Black);

						// add extra surround color to avoid color of outer edge shining through
						int extra = 1 + w / 80;
						int extra2 = Math.Max(1, 2 * extra / 3);
						GaussianBlur blur = new GaussianBlur(25 + extra);

						Bitmap thtd1 = th.Apply(bgImg);
						Bitmap thtd2 = MyImage.NewImage(bgImg, bgImg.Width + 2 * extra, bgImg.Height + 2 * extra);
						g = Graphics.FromImage(thtd2);
						g.DrawImage(thtd1, new Rectangle(extra, extra, thtd1.Width, thtd1.Height), 0, 0, thtd1.Width, thtd1.Height, GraphicsUnit.Pixel);
						g.Dispose();
						g = null;
						Bitmap blurred = blur.Apply(thtd2);

						Bitmap thShad1 = null;
						Bitmap thShad2 = null;
						Bitmap blurredShad = null;
						if (shadImg != null)
						{
							thShad1 = th.Apply(shadImg);
							thShad2 = MyImage.NewImage(shadImg, shadImg.Width + 2 * extra2, shadImg.Height + 2 * extra2);
							g = Graphics.FromImage(thShad2);
							g.DrawImage(thShad1, new Rectangle(extra2, extra2, thShad1.Width, thShad1.Height), 0, 0, thShad1.Width, thShad1.Height, GraphicsUnit.Pixel);
							g.Dispose();
							g = null;
							blurredShad = blur.Apply(thShad2);
							Utility.DisposeImage(ref thShad1);
							Utility.DisposeImage(ref thShad2);
						}

						// draw shadow image into background image
						Bitmap res = (wikipedia) ? MyImage.NewImage(tmpImg, sx, sy) : Utility.GetBackGroundImage(tmpImg, sx, sy, Background, Color2, MCGradient, textureBrush);
						g = Graphics.FromImage(res);
						// Blurred shadows are drawn through the attributes from
						// GetImageAttributes(60) before the pieces, so the pieces cover them.
						ImageAttributes imgAttr = MyGraphics.GetImageAttributes(60);
						g.DrawImage(blurred, new Rectangle(0, 0, blurred.Width, blurred.Height), 0, 0, blurred.Width, blurred.Height, GraphicsUnit.Pixel, imgAttr);

						g.DrawImage(bgImg, new Rectangle(0, 0, bgImg.Width, bgImg.Height), 0, 0, bgImg.Width, bgImg.Height, GraphicsUnit.Pixel);
						// The field keeps a copy of the background with the main shadow and puzzle
						// before the scattered layer is added; Dispose releases it.
						Utility.DisposeImage(ref this.bgImg);
						this.bgImg = (Bitmap) res.Clone();

						if ((shadImg != null) && (blurredShad != null))
						{
							g.DrawImage(blurredShad, new Rectangle(0, 0, blurredShad.Width, blurredShad.Height), 0, 0, blurredShad.Width, blurredShad.Height, GraphicsUnit.Pixel, imgAttr);
							g.DrawImage(shadImg, new Rectangle(0, 0, shadImg.Width, shadImg.Height), 0, 0, shadImg.Width, shadImg.Height, GraphicsUnit.Pixel);
						}

						g.Dispose();
						g = null;
						imgAttr.Dispose();
						imgAttr = null;

						Utility.DisposeImage(ref thtd1);
						Utility.DisposeImage(ref thtd2);
						Utility.DisposeImage(ref blurred);
						Utility.DisposeImage(ref blurredShad);
						Utility.DisposeImage(ref bgImg);
						Utility.DisposeImage(ref shadImg);
						// The local intermediates are released, and the composite becomes the
						// result.
						bgImg = res;
					}
					catch (Exception ex)
					{
						MyMsgBox.ErrorBoxDev(ex);
					}
				}
			}

			if (wikipedia)
			{
				try
				{
					// The wikipedia puzzle is passed through MapImage and Darken, then centred on
					// a background sized to the whole source image.
					MapImage mi = new MapImage(EffectType.CIRCULAR);
					Bitmap temp = mi.Apply(bgImg);
					Darken darken = new Darken(105);
					darken.Apply(ref temp);

					Utility.DisposeImage(ref bgImg);

					bgImg = Utility.GetBackGroundImage(srcImg, srcImg.Width, srcImg.Height, Background, Color2, MCGradient, textureBrush);
					g = Graphics.FromImage(bgImg);
					g.DrawImage(temp, new Rectangle((bgImg.Width - temp.Width) / 2, (bgImg.Height - temp.Height) / 2, temp.Width, temp.Height), 0, 0, temp.Width, temp.Height, GraphicsUnit.Pixel);
					g.Dispose();
					g = null;
					Utility.DisposeImage(ref temp);
				}
				catch (Exception ex)
				{
					MyMsgBox.ErrorBoxDev(ex);
				}
			}

			// The caller receives bgImg, a bitmap created during this call; the cropped working
			// copy is released.
			Utility.DisposeImage(ref tmpImg);
			return bgImg;
		}
	}
}
