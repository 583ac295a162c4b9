/*
 * Paints the picture as a grid of interlocking tiles in one of seven tiling types, chosen by
 * List1. Each type keeps its own edge points (P1, P2), eye positions and eye size in 0..100 units,
 * and the public properties always read and write the currently selected type's set. Apply builds
 * one closed outline from the edge points plus moved, mirrored or rotated copies of them, scales
 * it to the block size, and stamps it over a grid two cells larger than the visible one, choosing
 * colours and transforms by cell parity. SetXML writes all seven point sets into one string and
 * reads them back in the same order. SetParam turns a preset index into a tiling type, a column
 * count and colours.
 */
using System;
using RenleZa;
using System.Drawing;
using System.Xml;

namespace PopArtLibrary
{
	public class MCEscher : Filter
	{
		private const int TYPE_COUNT = 7; // Number of types of tilings.
		/// <summary>
		/// One data object per tiling type, indexed by the numeric EscherType value; the
		/// constructor fills every slot, so lookups by List1 always find an object.
		/// </summary>
		private MCEscherData[] mcEscherData = new MCEscherData[TYPE_COUNT];

		/// <summary>List1 is an EscherType (the tiling whose points mcEscherData holds).</summary>
		public override void Init()
		{
			effectType = EffectType.MCEscher;
			// The parameter order fixes the info slots read by the rest of the class: Int1 columns
			// (default 6, range 2..50), Bool1 outlines, Bool2 curved outlines, Bool3 round line
			// joins, Bool4 eyes, Color1-3 fills, Color4 line colour, List1 tiling type.
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_EscherCount, 6, 2, 50, LanguageItem.Columns),
				new BoolParameter(LanguageItem.DESC_EscherLines, true, LanguageItem.Lines),
				new BoolParameter(LanguageItem.DrawSmoothBordersToTheShapes, false, LanguageItem.Smoothing),
				new BoolParameter(LanguageItem.DESC_RoundEdges, true, LanguageItem.RoundEdges),
				new BoolParameter(LanguageItem.DESC_EscherEyes, true, LanguageItem.Eyes),
				new ColorParameter(LanguageItem.DESC_Color1234, Color.FromArgb(90, 24, 22), LanguageItem.Color1),
				new ColorParameter(LanguageItem.DESC_Color1234, Color.FromArgb(205, 133, 63), LanguageItem.Color2),
				new ColorParameter(LanguageItem.DESC_Color1234, Color.FromArgb(204, 122, 40), LanguageItem.Color3),
				new ColorParameter(LanguageItem.DESC_LineColor, Color.Black, LanguageItem.LineColor),
				new ListParameter(LanguageItem.DESC_EscherType, 0, LanguageItem.MCEscher, "", false, LanguageItem.EscherLizards, LanguageItem.EscherPegasus,
					LanguageItem.EscherHorsemen, LanguageItem.EscherSwans, LanguageItem.EscherStrongMen, LanguageItem.EscherFlyingFish, LanguageItem.EscherBirds));
		}

		public MCEscher()
		{
			// Slot i holds type (EscherType)i, so the List1 index and the enum value match; Apply
			// and SetParam rely on this when they cast List1 directly to EscherType.
			for (int i = 0; i < TYPE_COUNT; i++) { mcEscherData[i] = new MCEscherData((EscherType)i); mcEscherData[i].ResetPoints(); }
			Init();
		}

		public EscherType EscherType
		{
			get { return this.mcEscherData[this.info.List1].type; }
		}

		/// <summary>
		/// Every point property below goes through this, so changing List1 switches which type's
		/// points P1, P2 and the eyes refer to.
		/// </summary>
		private MCEscherData data
		{
			get { return this.mcEscherData[this.info.List1]; }
		}
		/// <summary>
		/// The setter replaces the array of the selected type only; the other six types keep their
		/// points.
		/// </summary>
		public PointF[] P1
		{
			get { return this.data.p1; }
			set { this.data.p1 = value; }
		}
		public PointF[] P2
		{
			get { return this.data.p2; }
			set { this.data.p2 = value; }
		}
		public PointF Eye1
		{
			get { return this.data.eye1; }
			set { this.data.eye1 = value; }
		}
		public PointF Eye2
		{
			get { return this.data.eye2; }
			set { this.data.eye2 = value; }
		}
		public float EyeSize
		{
			get { return this.data.eyeSize; }
			set { this.data.eyeSize = value; }
		}

		/// <summary>
		/// Clear P1 and P2 points.
		/// </summary>
		public void ClearPoints()
		{
			this.data.ClearPoints();
			// Clearing also switches the eyes option (Bool4) on.
			this.info.Bool4 = true;
		}

		/// <summary>
		/// Reset P1 and P2 points.
		/// </summary>
		/// <param name="all">Reset all points of all types.</param>
		public void ResetPoints(bool all)
		{
			for (int i = 0; i < TYPE_COUNT; i++)
			{
				// Only the selected type is reset unless all is true.
				if (this.info.List1 == i || all)
					this.mcEscherData[i].ResetPoints();
			}
			this.info.Bool4 = true;
		}

		public override void RandomValues()
		{
			info.RandomValues(rand);
			// The column count from the general randomiser is overridden with Utility.Rand(rand,
			// 2, 19), which keeps random results far below the parameter's upper limit of 50.
			info.Int1 = Utility.Rand(rand, 2, 19);
		}

		public override IFilter Clone()
		{
			return base.Clone(new MCEscher());
		}

		public override void SetXML(bool save, XmlDocument xmlDoc, XmlElement xmlCustomData)
		{
			string data = "";
			if (save)
			{
				// Each type's Save output is appended in type order, and Open below depends on
				// that same order.
				for (int i = 0; i < TYPE_COUNT; i++)
					data += this.mcEscherData[i].Save(this.filterIO);
				// The first character of the joined text is dropped. If every Save returned an
				// empty string, Substring(1) would throw on the empty result.
				data = data.Substring(1);
			}
			// When loading, the ref argument is what brings the stored text back into data for the
			// loop below.
			XML.SetString(save, xmlDoc, xmlCustomData, "EscherData", ref data, data);
			if (!save)
			{
				int pos = 0;
				// Open returns the position after the text it consumed, so pos is passed from one
				// type to the next. A missing or reordered entry shifts every type that follows.
				for (int i = 0; i < TYPE_COUNT; i++)
					pos = this.mcEscherData[i].Open(this.filterIO, data, pos);
			}
		}

		public override int GetParamCount()
		{
			// Five presets per tiling type, 35 in all.
			return TYPE_COUNT * 5;
		}

		public override int GetParamMainIndex()
		{
			return 0;
		}

		public override void SetParam(int index)
		{
			// Example: index 12 gives type 12 / 5 = 2 and Int1 = 4 + 12 - 10 = 6 columns, so each
			// type's presets cover 4 to 8 columns.
			int type = index / 5;
			this.info.List1 = type;
			this.info.Int1 = 4 + index - type * 5;
			// Every preset turns on outlines, round joins and eyes, and uses a black line colour.
			// The branches below set only the fills each type needs.
			this.info.Bool1 = true;
			this.info.Bool3 = true;
			this.info.Bool4 = true;
			this.info.Color4 = Color.Black;
			EscherType t = (EscherType)this.info.List1;
			if (t == EscherType.Flowers)
			{
				this.info.Color1 = Color.FromArgb(90, 24, 22);
				this.info.Color2 = Color.FromArgb(205, 133, 63);
			}
			else if (t == EscherType.Pegasus)
			{
				this.info.Color1 = Color.FromArgb(200, 68, 24);
				this.info.Color2 = Color.FromArgb(255, 248, 192);
			}
			else if (t == EscherType.Horsemen)
			{
				this.info.Color1 = Color.FromArgb(49, 157, 166);
				this.info.Color2 = Color.FromArgb(255, 248, 192);
				this.info.Color3 = Color.FromArgb(204, 122, 40);
			}
			else if (t == EscherType.Swans)
			{
				this.info.Color1 = Color.FromArgb(128, 102, 64);
				this.info.Color2 = Color.FromArgb(224, 221, 188);
				this.info.Color3 = Color.FromArgb(25, 20, 13);
				// This type also turns on curved outlines (Bool2).
				this.info.Bool2 = true;
			}
			else if (t == EscherType.StrongMen)
			{
				this.info.Color1 = Color.FromArgb(49, 157, 166);
				this.info.Color2 = Color.FromArgb(255, 248, 192);
				this.info.Color3 = Color.FromArgb(204, 122, 40);
			}
			else if (t == EscherType.FlyingFish)
			{
				this.info.Color1 = Color.FromArgb(255, 64, 64);
				this.info.Color2 = Color.White;
			}
			else if (t == EscherType.Birds)
			{
				this.info.Color1 = Color.FromArgb(90, 118, 158);
				this.info.Color2 = Color.FromArgb(234, 224, 220);
			}
		}

		public override string GetParamName(int language, int index)
		{
			// Builds the name by applying the preset to this filter, so calling it changes the
			// current parameters as a side effect.
			this.SetParam(index);
			return this.info.TextInt1(language, 1) + ", " + this.info.listPar[0].Text(language);
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			EscherType t = (EscherType)this.info.List1;
			// Point data are in 0..100 units, and div converts them to pixels through scale.
			float div = 100f;
			PointF[] p1 = this.P1;
			PointF[] p2 = this.P2;
			// Integer block width, at least 1 px. Example: width 600 and 6 columns give size 100
			// and scale 1.
			int size = Math.Max(1, width / this.info.Int1); // Size of block
			int blockHeight = size;
			// For these types the last P2 point's Y sets the vertical stride. Example: Y = 50 with
			// size 100 gives blockHeight 100.
			if (t == EscherType.Horsemen)
				blockHeight = (int)(size * 2 * p2[p2.Length - 1].Y / div);
			else if (t == EscherType.Swans)
				blockHeight = (int)(size * 2 * p2[p2.Length - 1].Y / div);
			int column = this.info.Int1; // Number of horizontal blocks.
			// Rows follow the aspect ratio. Example: 6 columns on a 600×400 image give 6*400/600 =
			// 4 rows, and never fewer than 1.
			int row = Math.Max(1, column * height / width); // Number of vertical blocks
			// Cells left unfilled below show this Color1 canvas, so in the Flowers and Pegasus
			// layouts Color1 serves as the second tile colour.
			Bitmap bmp = MyImage.NewImage(srcImg, info.Color1);
			Graphics g = Graphics.FromImage(bmp);
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			SolidBrush b1 = new SolidBrush(this.info.Color1),
				b2 = new SolidBrush(this.info.Color2),
				b3 = new SolidBrush(this.info.Color3),
				b4 = new SolidBrush(this.info.Color4);
			// Width is at least 1 px; each tiling branch sets its own width again.
			Pen pen = new Pen(this.info.Color4, Math.Max(1, size / 40));
			// Bool3 chooses round joins over mitred corners for the outlines.
			pen.LineJoin = this.info.Bool3 ? System.Drawing.Drawing2D.LineJoin.Round : System.Drawing.Drawing2D.LineJoin.Miter;
			float scale = size / div;
			int n = 0;
			if (t == EscherType.Flowers) // 180 flower
			{
				// The two extra edges are P2 and P1 reversed and turned a quarter turn, (x, y)
				// becoming (100 + y, 100 - x) and (100 - y, 100 + x), so that four edges close one
				// piece.
				PointF[] p3 = new PointF[p2.Length], p4 = new PointF[p1.Length];
				int p1Length = p1.Length, p2Length = p2.Length, p3Length = p3.Length, p4Length = p4.Length;
				// Each edge's first point repeats the previous edge's last point and is skipped,
				// hence one point less per edge. Example: edges of 5, 4, 4 and 5 points give
				// 4+3+3+4 = 14 vertices.
				PointF[] polyP1 = new PointF[p1Length + p2Length + p3Length + p4Length - 4];
				for (int i = 0; i < p3Length; i++)
					p3[i] = new PointF(div + p2[p3Length - 1 - i].Y, div - p2[p3Length - 1 - i].X);
				for (int i = 0; i < p4Length; i++)
					p4[i] = new PointF(div - p1[p4Length - 1 - i].Y, div + p1[p4Length - 1 - i].X);
				for (int i = 1; i < p1Length; i++)
					polyP1[n++] = new PointF(p1[i].X * scale, p1[i].Y * scale);
				for (int i = 1; i < p2Length; i++)
					polyP1[n++] = new PointF(p2[i].X * scale, p2[i].Y * scale);
				for (int i = 1; i < p3Length; i++)
					polyP1[n++] = new PointF(p3[i].X * scale, p3[i].Y * scale);
				for (int i = 1; i < p4Length; i++)
					polyP1[n++] = new PointF(p4[i].X * scale, p4[i].Y * scale);
				// Integer division: blocks under 80 px get a 1 px pen.
				pen.Width = Math.Max(1, size / 40);
				float eyeSize = this.EyeSize * scale, eyeSize2 = eyeSize / 2f;
				for (int c = 0; c < column + 2; c++)
				{
					// n is reused as the row counter here; the outline is complete before this
					// point.
					for (n = 0; n < row + 2; n++)
					{
						// Only cells with odd c + n get a filled piece. The others are
						// canvas-coloured pieces that receive eyes only.
						if ((c + n) % 2 == 1)
						{
							g.ResetTransform();
							// On even rows the piece is turned 180° about the cell's corner; on
							// odd rows it is moved back one cell without rotating.
							if (n % 2 == 0)
							{
								g.TranslateTransform(c * size, n * size);
								g.RotateTransform(180);
							}
							else
								g.TranslateTransform(c * size - size, n * size - size);
							if (this.info.Bool2)
							{
								g.FillClosedCurve(b2, polyP1);
								if (this.info.Bool1)
									g.DrawClosedCurve(pen, polyP1);
							}
							else
							{
								g.FillPolygon(b2, polyP1);
								if (this.info.Bool1)
									g.DrawPolygon(pen, polyP1);
							}
							// An eye is an outer Color1 disc, an inner Color2 disc of half that
							// size and, only when outlines are on, a line-colour pupil of a
							// quarter of the size.
							if (this.info.Bool4)
							{
								g.FillEllipse(b1, Eye1.X * scale - eyeSize / 2f, Eye1.Y * scale - eyeSize / 2f, eyeSize, eyeSize);
								g.FillEllipse(b2, Eye1.X * scale - eyeSize2 / 2f, Eye1.Y * scale - eyeSize2 / 2f, eyeSize2, eyeSize2);
								if (this.info.Bool1)
									g.FillEllipse(b4, Eye1.X * scale - eyeSize2 / 4f, Eye1.Y * scale - eyeSize2 / 4f, eyeSize2 / 2f, eyeSize2 / 2f);

								g.FillEllipse(b1, Eye2.X * scale - eyeSize / 2f, Eye2.Y * scale - eyeSize / 2f, eyeSize, eyeSize);
								g.FillEllipse(b2, Eye2.X * scale - eyeSize2 / 2f, Eye2.Y * scale - eyeSize2 / 2f, eyeSize2, eyeSize2);
								if (this.info.Bool1)
									g.FillEllipse(b4, Eye2.X * scale - eyeSize2 / 4f, Eye2.Y * scale - eyeSize2 / 4f, eyeSize2 / 2f, eyeSize2 / 2f);
							}
						}
						else if (this.info.Bool4)
						{
							g.ResetTransform();
							if (c % 2 == 0)
							{
								g.TranslateTransform(c * size, n * size - size);
								g.RotateTransform(270);
							}
							else
							{
								g.TranslateTransform(c * size + size, n * size);
								g.RotateTransform(90);
							}
							g.FillEllipse(b2, Eye1.X * scale - eyeSize / 2f, Eye1.Y * scale - eyeSize / 2f, eyeSize, eyeSize);
							g.FillEllipse(b1, Eye1.X * scale - eyeSize2 / 2f, Eye1.Y * scale - eyeSize2 / 2f, eyeSize2, eyeSize2);
							if (this.info.Bool1)
								g.FillEllipse(b4, Eye1.X * scale - eyeSize2 / 4f, Eye1.Y * scale - eyeSize2 / 4f, eyeSize2 / 2f, eyeSize2 / 2f);

							g.FillEllipse(b2, Eye2.X * scale - eyeSize / 2f, Eye2.Y * scale - eyeSize / 2f, eyeSize, eyeSize);
							g.FillEllipse(b1, Eye2.X * scale - eyeSize2 / 2f, Eye2.Y * scale - eyeSize2 / 2f, eyeSize2, eyeSize2);
							if (this.info.Bool1)
								g.FillEllipse(b4, Eye2.X * scale - eyeSize2 / 4f, Eye2.Y * scale - eyeSize2 / 4f, eyeSize2 / 2f, eyeSize2 / 2f);
						}
					}
				}
			}
			else if (t == EscherType.Pegasus)
			{
				// The opposite edges are the first two shifted by 100 units, right and down, and
				// reversed, which makes a piece that tiles by translation alone.
				PointF[] p3 = new PointF[p1.Length], p4 = new PointF[p2.Length];
				int p1Length = p1.Length, p2Length = p2.Length, p3Length = p3.Length, p4Length = p4.Length;
				PointF[] polyP1 = new PointF[p1Length + p2Length + p3Length + p4Length - 4];
				for (int i = 0; i < p3Length; i++)
					p3[i] = new PointF(div + p1[p3Length - 1 - i].X, p1[p3Length - 1 - i].Y);
				for (int i = 0; i < p4Length; i++)
					p4[i] = new PointF(p2[p4Length - 1 - i].X, div + p2[p4Length - 1 - i].Y);
				for (int i = 1; i < p1Length; i++)
					polyP1[n++] = new PointF(p1[i].X * scale, p1[i].Y * scale);
				for (int i = 1; i < p2Length; i++)
					polyP1[n++] = new PointF(p2[i].X * scale, p2[i].Y * scale);
				for (int i = 1; i < p3Length; i++)
					polyP1[n++] = new PointF(p3[i].X * scale, p3[i].Y * scale);
				for (int i = 1; i < p4Length; i++)
					polyP1[n++] = new PointF(p4[i].X * scale, p4[i].Y * scale);
				pen.Width = Math.Max(1, size / 50);
				float eyeSize = this.EyeSize * scale, eyeSize2 = eyeSize / 2f;
				for (int c = 0; c < column + 2; c++)
				{
					for (n = 0; n < row + 2; n++)
					{
						g.ResetTransform();
						// Every cell starts one block up and left, so the extra rows and columns
						// cover the image edges.
						g.TranslateTransform(c * size - size, n * size - size);
						if ((c + n) % 2 == 1)
						{
							if (this.info.Bool2)
							{
								g.FillClosedCurve(b2, polyP1);
								if (this.info.Bool1)
									g.DrawClosedCurve(pen, polyP1);
							}
							else
							{
								g.FillPolygon(b2, polyP1);
								if (this.info.Bool1)
									g.DrawPolygon(pen, polyP1);
							}
						}
						// Eyes go on every cell, with outer and inner colours swapped between
						// filled and canvas cells.
						if (this.info.Bool4)
						{
							g.FillEllipse((c + n) % 2 == 1 ? b1 : b2, Eye1.X * scale - eyeSize / 2f, Eye1.Y * scale - eyeSize / 2f, eyeSize, eyeSize);
							g.FillEllipse((c + n) % 2 == 1 ? b2 : b1, Eye1.X * scale - eyeSize2 / 2f, Eye1.Y * scale - eyeSize2 / 2f, eyeSize2, eyeSize2);
						}
					}
				}
			}
			else if (t == EscherType.Horsemen)
			{
				PointF[] p3 = new PointF[p2.Length], p4 = new PointF[p1.Length];
				int p1Length = p1.Length, p2Length = p2.Length, p3Length = p3.Length, p4Length = p4.Length;
				PointF[] polyP1 = new PointF[p1Length + p2Length + p3Length + p4Length - 4];
				// topY and left come from P2's last and first points. The other two edges are P2
				// and P1 mirrored horizontally and moved down by topY.
				float topY = p2[p2.Length - 1].Y, left = p2[0].X;
				for (int i = 0; i < p3Length; i++)
					p3[i] = new PointF(div + (left - p2[i].X), topY + p2[i].Y);
				for (int i = 0; i < p4Length; i++)
					p4[i] = new PointF(left - p1[i].X, topY + p1[i].Y);
				for (int i = 1; i < p1Length; i++)
					polyP1[n++] = new PointF(p1[i].X * scale, p1[i].Y * scale);
				for (int i = 1; i < p2Length; i++)
					polyP1[n++] = new PointF(p2[i].X * scale, p2[i].Y * scale);
				for (int i = 1; i < p3Length; i++)
					polyP1[n++] = new PointF(p3[i].X * scale, p3[i].Y * scale);
				for (int i = 1; i < p4Length; i++)
					polyP1[n++] = new PointF(p4[i].X * scale, p4[i].Y * scale);
				pen.Width = Math.Max(1, size / 60);
				float eyeSize = this.EyeSize * scale, eyeSize2 = eyeSize / 2f;
				for (int c = 0; c < column + 2; c++)
				{
					for (n = 0; n < row + 2; n++)
					{
						g.ResetTransform();
						// The grid steps by size across and blockHeight down, offset a third of a
						// block up and left. The fill alternates Color2 and Color3 by cell parity.
						g.TranslateTransform(c * size - size / 3, n * blockHeight - blockHeight / 3);
						if (this.info.Bool2)
						{
							g.FillClosedCurve((c + n) % 2 == 0 ? b2 : b3, polyP1);
							if (this.info.Bool1)
								g.DrawClosedCurve(pen, polyP1);
						}
						else
						{
							g.FillPolygon((c + n) % 2 == 0 ? b2 : b3, polyP1);
							if (this.info.Bool1)
								g.DrawPolygon(pen, polyP1);
						}
						if (this.info.Bool4)
						{
							g.FillEllipse(b1, Eye1.X * scale - eyeSize / 2f, Eye1.Y * scale - eyeSize / 2f, eyeSize, eyeSize);
							g.FillEllipse(b2, Eye1.X * scale - eyeSize2 / 2f, Eye1.Y * scale - eyeSize2 / 2f, eyeSize2, eyeSize2);
							g.FillEllipse(b1, Eye2.X * scale - eyeSize / 2f, Eye2.Y * scale - eyeSize / 2f, eyeSize, eyeSize);
							g.FillEllipse(b2, Eye2.X * scale - eyeSize2 / 2f, Eye2.Y * scale - eyeSize2 / 2f, eyeSize2, eyeSize2);

							float bh = blockHeight / 2f;
							// The second pair of eyes is mirrored into the neighbouring piece half
							// a block higher: x ends at (left - 100 - eye.X) * scale. Example:
							// left 20 and eye.X 30 give -110 * scale.
							float l = (div - left + 2 * Eye1.X) * scale;
							g.FillEllipse(b2, Eye1.X * scale - l - eyeSize / 2f, Eye1.Y * scale - bh - eyeSize / 2f, eyeSize, eyeSize);
							g.FillEllipse(b1, Eye1.X * scale - l - eyeSize2 / 2f, Eye1.Y * scale - bh - eyeSize2 / 2f, eyeSize2, eyeSize2);
							l = (div - left + 2 * Eye2.X) * scale;
							g.FillEllipse(b2, Eye2.X * scale - l - eyeSize / 2f, Eye2.Y * scale - bh - eyeSize / 2f, eyeSize, eyeSize);
							g.FillEllipse(b1, Eye2.X * scale - l - eyeSize2 / 2f, Eye2.Y * scale - bh - eyeSize2 / 2f, eyeSize2, eyeSize2);
						}
					}
				}
			}
			else if (t == EscherType.Swans)
			{
				PointF[] p3 = new PointF[p2.Length], p4 = new PointF[p1.Length];
				int p1Length = p1.Length, p2Length = p2.Length, p3Length = p3.Length, p4Length = p4.Length;
				PointF[] polyP1 = new PointF[p1Length + p2Length + p3Length + p4Length - 4];
				// Built like the previous type, but the grid is offset half a block, and only the
				// first eye and its mirrored copy are drawn.
				float topY = p2[p2.Length - 1].Y, left = p2[0].X;
				for (int i = 0; i < p3Length; i++)
					p3[i] = new PointF(div + (left - p2[i].X), topY + p2[i].Y);
				for (int i = 0; i < p4Length; i++)
					p4[i] = new PointF(left - p1[i].X, topY + p1[i].Y);
				for (int i = 1; i < p1Length; i++)
					polyP1[n++] = new PointF(p1[i].X * scale, p1[i].Y * scale);
				for (int i = 1; i < p2Length; i++)
					polyP1[n++] = new PointF(p2[i].X * scale, p2[i].Y * scale);
				for (int i = 1; i < p3Length; i++)
					polyP1[n++] = new PointF(p3[i].X * scale, p3[i].Y * scale);
				for (int i = 1; i < p4Length; i++)
					polyP1[n++] = new PointF(p4[i].X * scale, p4[i].Y * scale);
				pen.Width = Math.Max(1, size / 60);
				float eyeSize = this.EyeSize * scale, eyeSize2 = eyeSize / 2f;
				for (int c = 0; c < column + 2; c++)
				{
					for (n = 0; n < row + 2; n++)
					{
						g.ResetTransform();
						g.TranslateTransform(c * size - size / 2, n * blockHeight - blockHeight / 2);
						if (this.info.Bool2)
						{
							g.FillClosedCurve((c + n) % 2 == 0 ? b2 : b3, polyP1);
							if (this.info.Bool1)
								g.DrawClosedCurve(pen, polyP1);
						}
						else
						{
							g.FillPolygon((c + n) % 2 == 0 ? b2 : b3, polyP1);
							if (this.info.Bool1)
								g.DrawPolygon(pen, polyP1);
						}
						if (this.info.Bool4)
						{
							g.FillEllipse(b1, Eye1.X * scale - eyeSize / 2f, Eye1.Y * scale - eyeSize / 2f, eyeSize, eyeSize);
							g.FillEllipse(b2, Eye1.X * scale - eyeSize2 / 2f, Eye1.Y * scale - eyeSize2 / 2f, eyeSize2, eyeSize2);
							if (this.info.Bool1)
								g.FillEllipse(b4, Eye1.X * scale - eyeSize2 / 4f, Eye1.Y * scale - eyeSize2 / 4f, eyeSize2 / 2f, eyeSize2 / 2f);

							float bh = blockHeight / 2f;
							float l = (div - left + 2 * Eye1.X) * scale;
							g.FillEllipse(b2, Eye1.X * scale - l - eyeSize / 2f, Eye1.Y * scale - bh - eyeSize / 2f, eyeSize, eyeSize);
							g.FillEllipse(b1, Eye1.X * scale - l - eyeSize2 / 2f, Eye1.Y * scale - bh - eyeSize2 / 2f, eyeSize2, eyeSize2);
							if (this.info.Bool1)
								g.FillEllipse(b4, Eye1.X * scale - l - eyeSize2 / 4f, Eye1.Y * scale - bh - eyeSize2 / 4f, eyeSize2 / 2f, eyeSize2 / 2f);
						}
					}
				}
			}
			else if (t == EscherType.StrongMen) // 180
			{
				// This type ignores the stored P2. All three other edges come from P1: a mirror
				// about x = 100 (x becomes 200 - x), a quarter-turn copy, and a mirror of that
				// copy.
				p2 = new PointF[p1.Length];
				PointF[] p3 = new PointF[p1.Length], p4 = new PointF[p1.Length];
				int p1Length = p1.Length, p2Length = p2.Length, p3Length = p3.Length, p4Length = p4.Length;
				PointF[] polyP1 = new PointF[p1Length + p2Length + p3Length + p4Length - 4];
				for (int i = 0; i < p2Length; i++)
					p2[i] = new PointF(div + (div - p1[p1Length - 1 - i].X), p1[p1Length - 1 - i].Y);
				for (int i = 0; i < p4Length; i++)
					p4[i] = new PointF(div - p1[p1Length - 1 - i].Y, div + p1[p1Length - 1 - i].X);
				for (int i = 0; i < p3Length; i++)
					p3[i] = new PointF(div + (div - p4[p4Length - 1 - i].X ), p4[p4Length - 1 - i].Y);

				// The outline spans 200 units, so scale is halved to keep it within one block.
				scale = size / 2f / div;
				for (int i = 1; i < p1Length; i++)
					polyP1[n++] = new PointF(p1[i].X * scale, p1[i].Y * scale);
				for (int i = 1; i < p2Length; i++)
					polyP1[n++] = new PointF(p2[i].X * scale, p2[i].Y * scale);
				for (int i = 1; i < p3Length; i++)
					polyP1[n++] = new PointF(p3[i].X * scale, p3[i].Y * scale);
				for (int i = 1; i < p4Length; i++)
					polyP1[n++] = new PointF(p4[i].X * scale, p4[i].Y * scale);
				pen.Width = Math.Max(1, size / 60);
				float eyeSize = this.EyeSize * scale, eyeSize2 = eyeSize / 2f;
				for (int c = 0; c < column + 2; c++)
				{
					for (n = 0; n < row + 2; n++)
					{
						// c and n are never negative, so i is always 0..5 and one of the branches
						// below always applies. Example: c + n = 3 gives a Color3 first piece with
						// Color1 eye rims and a Color2 second piece.
						int i = (c + n) % 6;
						SolidBrush b11 = b1, b22 = b2, b44 = b4;
						if (i == 0 || i == 1)
						{
							b11 = b1;
							b22 = b2;
							b44 = b3;
						}
						else if (i == 2 || i == 3)
						{
							b11 = b2;
							b22 = b3;
							b44 = b1;
						}
						else if (i == 4 || i == 5)
						{
							b11 = b3;
							b22 = b1;
							b44 = b2;
						}

						g.ResetTransform();
						// Two pieces are stamped per cell: this one offset half a block and turned
						// 90° or 270° by parity, and the second at the cell corner, turned 180° on
						// odd cells.
						g.TranslateTransform(c * size - size / 2, n * size - size / 2);

						if ((c + n) % 2 == 1)
							g.RotateTransform(270);
						else
							g.RotateTransform(90);
						if (this.info.Bool2)
						{
							g.FillClosedCurve(b22, polyP1);
							if (this.info.Bool1)
								g.DrawClosedCurve(pen, polyP1);
						}
						else
						{
							g.FillPolygon(b22, polyP1);
							if (this.info.Bool1)
								g.DrawPolygon(pen, polyP1);
						}
						if (this.info.Bool4)
						{
							g.FillEllipse(b44, Eye1.X * scale - eyeSize / 2f, Eye1.Y * scale - eyeSize / 2f, eyeSize, eyeSize);
							// The inner eye disc always uses the line colour b4, whatever colour
							// set the cell picked.
							g.FillEllipse(b4, Eye1.X * scale - eyeSize2 / 2f, Eye1.Y * scale - eyeSize2 / 2f, eyeSize2, eyeSize2);
							g.FillEllipse(b44, Eye2.X * scale - eyeSize / 2f, Eye2.Y * scale - eyeSize / 2f, eyeSize, eyeSize);
							g.FillEllipse(b4, Eye2.X * scale - eyeSize2 / 2f, Eye2.Y * scale - eyeSize2 / 2f, eyeSize2, eyeSize2);
						}

						g.ResetTransform();
						g.TranslateTransform(c * size, n * size);
						if ((c + n) % 2 == 1)
							g.RotateTransform(180);
						if (this.info.Bool2)
						{
							g.FillClosedCurve(b11, polyP1);
							if (this.info.Bool1)
								g.DrawClosedCurve(pen, polyP1);
						}
						else
						{
							g.FillPolygon(b11, polyP1);
							if (this.info.Bool1)
								g.DrawPolygon(pen, polyP1);
						}
						if (this.info.Bool4)
						{
							g.FillEllipse(b22, Eye1.X * scale - eyeSize / 2f, Eye1.Y * scale - eyeSize / 2f, eyeSize, eyeSize);
							g.FillEllipse(b4, Eye1.X * scale - eyeSize2 / 2f, Eye1.Y * scale - eyeSize2 / 2f, eyeSize2, eyeSize2);
							g.FillEllipse(b22, Eye2.X * scale - eyeSize / 2f, Eye2.Y * scale - eyeSize / 2f, eyeSize, eyeSize);
							g.FillEllipse(b4, Eye2.X * scale - eyeSize2 / 2f, Eye2.Y * scale - eyeSize2 / 2f, eyeSize2, eyeSize2);
						}
					}
				}
				b4.Dispose();
				b4 = null;
			}
			else if (t == EscherType.Birds || t == EscherType.FlyingFish) // 120 birds
			{
				PointF[] p3 = new PointF[p1.Length];
				int p1Length = p1.Length, p2Length = p2.Length, p3Length = p3.Length;
				// Three edges make a triangular piece; the third is P1 reversed and rotated by π/3
				// with MyMath.Rotate, and 3 shared points are skipped.
				PointF[] polyP1 = new PointF[p1Length + p2Length + p3Length - 3];
				double angle = Math.PI / 3;
				for (int i = 0; i < p3Length; i++)
					p3[i] = MyMath.Rotate(angle, p1[p3Length - 1 - i]);
				for (int i = 1; i < p1Length; i++)
					polyP1[n++] = new PointF(p1[i].X * scale, p1[i].Y * scale);
				for (int i = 1; i < p2Length; i++)
					polyP1[n++] = new PointF(p2[i].X * scale, p2[i].Y * scale);
				for (int i = 1; i < p3Length; i++)
					polyP1[n++] = new PointF(p3[i].X * scale, p3[i].Y * scale);
				pen.Width = Math.Max(1, size / 60);
				float eyeSize = this.EyeSize * scale, eyeSize2 = eyeSize / 2f;
				float rotate = 0;
				float h1, h2;
				// h1 is the row height of a triangle with side size, and h2 is size/2 (integer)
				// divided by √3. Example: size 100 gives h1 ≈ 86.6 and h2 ≈ 28.9.
				h1 = (float)(size * Math.Sqrt(3) / 2f);
				h2 = (float)(size / 2 / Math.Sqrt(3));
				// Rows are h1 apart rather than size apart, so the count is scaled up. Example: 4
				// rows at size 100 become (int)(400 / 86.6) = 4.
				row = (int)(row * size / h1);
				System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
				for (n = 0; n < row + 2; n++)
				{
					// Odd rows start rotated -120° and are shifted half a block left. Each later
					// cell in a row turns a further -120° about (size/2, h2).
					if (n % 2 == 0)
						rotate = 0;
					else
						rotate = -120f;
					for (int c = 0; c < column + 2; c++)
					{
						matrix.Reset();
						if (n % 2 == 0)
							matrix.Translate(c * size, n * h1);
						else
							matrix.Translate(c * size - size / 2, n * h1);
						matrix.RotateAt(rotate, new PointF(size / 2, h2));
						g.ResetTransform();
						g.Transform = matrix;

						rotate -= 120;
						if (this.info.Bool2)
						{
							g.FillClosedCurve(b2, polyP1);
							if (this.info.Bool1)
								g.DrawClosedCurve(pen, polyP1);
						}
						else
						{
							g.FillPolygon(b2, polyP1);
							if (this.info.Bool1)
								g.DrawPolygon(pen, polyP1);
						}
						if (this.info.Bool4)
						{
							// Flying fish get a second eye; birds get one.
							DrawBirdEye(g, b1, b2, b3, Eye1, scale, eyeSize, eyeSize2);
							if (t == EscherType.FlyingFish)
								DrawBirdEye(g, b1, b2, b3, Eye2, scale, eyeSize, eyeSize2);
						}
					}
				}
			}
			pen.Dispose();
			pen = null;
			b1.Dispose(); b1 = null;
			b2.Dispose(); b2 = null;
			b3.Dispose(); b3 = null;
			g.Dispose(); g = null;

			// The finished tile picture is handed to ApplyBrush together with the source image to
			// produce the result.
			return this.ApplyBrush(srcImg, bmp);
		}

		/// <summary>
		/// Draws an eye at the given point and a second one at that point rotated by π/3, with
		/// outer and inner colours swapped. brush3 pupils are drawn only when outlines are on.
		/// </summary>
		private void DrawBirdEye(Graphics g, Brush brush1, Brush brush2, Brush brush3, PointF eye, float f, float size1, float size2)
		{
			g.FillEllipse(brush1, eye.X * f - size1 / 2f, eye.Y * f - size1 / 2f, size1, size1);
			g.FillEllipse(brush2, eye.X * f - size2 / 2f, eye.Y * f - size2 / 2f, size2, size2);
			if (this.info.Bool1)
				g.FillEllipse(brush3, eye.X * f - size2 / 4f, eye.Y * f - size2 / 4f, size2 / 2f, size2 / 2f);

			PointF point = MyMath.Rotate(Math.PI / 3, eye);
			g.FillEllipse(brush2, point.X * f - size1 / 2f, point.Y * f - size1 / 2f, size1, size1);
			g.FillEllipse(brush1, point.X * f - size2 / 2f, point.Y * f - size2 / 2f, size2, size2);
			if (this.info.Bool1)
				g.FillEllipse(brush3, point.X * f - size2 / 4f, point.Y * f - size2 / 4f, size2 / 2f, size2 / 2f);
		}

		public override void RandomColors()
		{
			for (int i = 0; i < this.info.colorPar.Length; i++)
			{
				// Entries that are null or hidden are skipped, so only colours the user can see
				// are randomised.
				if (this.info.colorPar[i] != null && !this.info.colorPar[i].Hide)
				{
					this.info.colorPar[i].Value = ColorSpace.PMS.RandomColor(rand, false);
				}
			}
		}
	}
}
