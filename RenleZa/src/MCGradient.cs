/*
 * Models a gradient of up to twenty colour stops and renders it with GDI+ as a linear, radial,
 * square or shape-filled brush, or uses it to recolour an image by luminance. Stop colours,
 * per-stop opacities and raw positions live in three parallel twenty-slot arrays. The active stop
 * count, angle, alternating flag and gradient type are kept in the shared info parameter block, so
 * the UI and this class read the same values. Every change to Count goes through UpdatePositions,
 * which rebuilds the normalised positions array that GetGradientBrush hands to GDI+. Presets, the
 * pipe- and dollar-separated text formats and XML all load into these arrays and then reassign
 * Count so the normalised copy matches. When isOnline is set, UpdateColors copies colours between
 * the arrays and the UI colour parameters and resets positions to even spacing.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Xml;

namespace RenleZa
{
	public class MCGradient : Filter
	{
		/// <summary>
		/// Stop colours by slot. Only the first Count slots are drawn, but all twenty are saved,
		/// loaded and copied, so inactive slots keep their colours if the count is raised again.
		/// </summary>
		public Color[] COLORS = new Color[MAX_COLORS];
		/// <summary>
		/// Per-stop opacity in percent (0–100), combined with the overall Opacity by GetAlpha.
		/// </summary>
		public int[] COLOR_OPACITY = new int[MAX_COLORS];
		/// <summary>
		/// Raw stop positions. They need not reach 1 at the last active stop, because
		/// UpdatePositions divides by POSITIONS[Count − 1]. The defaults are even steps of 1/19.
		/// </summary>
		public float[] POSITIONS = new float[MAX_COLORS];
		/// <summary>
		/// Lower bound enforced only by DeleteStop; the Count setter itself accepts a count of 1.
		/// </summary>
		public static int MIN_COLORS = 2;
		/// <summary>
		/// Read when the instance arrays above are created, so the three arrays have twenty slots,
		/// and every loop over stops runs to this bound.
		/// </summary>
		public static int MAX_COLORS = 20;

		/// <summary>
		/// Normalised positions for the active stops only, of length Count, with the first at 0 and
		/// the last at 1 as a GDI+ ColorBlend requires. Rebuilt by UpdatePositions and read by
		/// GetGradientBrush, GetPosition and SetPosition.
		/// </summary>
		private float[] positions;
		/// <summary>
		/// Shapes offered for the polygon gradient. RandomValues picks from this list by index, and
		/// ShapeTypeIndex maps the current shape back to its index.
		/// </summary>
		public static ShapeType[] SHAPE_TYPE = new ShapeType[]
																				{
																					ShapeType.Ellipse,
																					ShapeType.Capsule,
																					ShapeType.RoundedRectangle1,
																					ShapeType.RoundedRectangle2,
																					ShapeType.RoundedRectangle3,
																					ShapeType.RoundedRectangle4,
																					ShapeType.RoundedRectangle5,
																					ShapeType.Rectangle,
																					ShapeType.TriangleBottom,
																					ShapeType.RightTriangleBottom,
																					ShapeType.Rhombus,
																					ShapeType.Pentagon,
																					ShapeType.Hexagon,
																					ShapeType.Octagon,
																					ShapeType.Crown1,
																					ShapeType.Crown2,
																					ShapeType.Dart,
																					ShapeType.Kite,
																					ShapeType.Lightning,
																					ShapeType.SandGlass,
																					ShapeType.ArrowRight,
																					ShapeType.ArrowRightLeft,
																					ShapeType.ArrowQuad,
																					ShapeType.ArrowNotched,
																					ShapeType.ArrowPentagon,
																					ShapeType.ArrowChevron,
																					ShapeType.Banner1,
																					ShapeType.Banner2,
																					ShapeType.Spiral1,
																					ShapeType.Spiral2,
																					ShapeType.Spiral3,
																					ShapeType.Spiral4,
																					ShapeType.Cross1,
																					ShapeType.BlockCross6_1,
																					ShapeType.BlockCross6_2,
																					ShapeType.BlockCross8_1,
																					ShapeType.BlockCross8_2,
																					ShapeType.BlockCross16_1,
																					ShapeType.BlockCross16_2,
																					ShapeType.BlockCross24_1,
																					ShapeType.BlockCross24_2,
																					ShapeType.BlockCross32_1,
																					ShapeType.BlockCross32_2,
																					ShapeType.XFactor,
																					ShapeType.Cross2,
																					ShapeType.Cross3,
																					ShapeType.Cross4,
																					ShapeType.Cross5,
																					ShapeType.Cross6,
																					ShapeType.Cross7,
																					ShapeType.Cross8,
																					ShapeType.Star3_1,
																					ShapeType.Star3_2,
																					ShapeType.Star4_1,
																					ShapeType.Star4_2,
																					ShapeType.Star5_1,
																					ShapeType.Star5_2,
																					ShapeType.Star6,
																					ShapeType.Star6_Alternating,
																					ShapeType.Star7_1,
																					ShapeType.Star7_2,
																					ShapeType.Star8,
																					ShapeType.Star8_Alternating,
																					ShapeType.Star16_1,
																					ShapeType.Star16_2,
																					ShapeType.Star16_Alternating,
																					ShapeType.Star24_1,
																					ShapeType.Star24_2,
																					ShapeType.Star24_Alternating,
																					ShapeType.Star32_1,
																					ShapeType.Star32_2,
																					ShapeType.Star32_Alternating,
																					ShapeType.Squares3,
																					ShapeType.Block1,
																					ShapeType.Block2,
																					ShapeType.Block3,
																					ShapeType.Block4,
																					ShapeType.Block5,
																					ShapeType.Block6,
																					ShapeType.Block7,
																					ShapeType.Block8,
																					ShapeType.Block9,
																					ShapeType.Block10
																				};

		/// <summary>
		/// Resets colours, positions, opacities and the parameter block for the current effectType,
		/// so effectType must be set first. The named gradient methods call it too, and they lose
		/// all earlier settings as a result.
		/// </summary>
		public override void Init()
		{
			try
			{
				// Default palette: slots 0–7 run from red to blue, slots 8–14 mirror back to red,
				// and slots 15–19 repeat slots 1–5.
				COLORS[0] = COLORS[14] = Color.FromArgb(255, 0, 0);
				COLORS[1] = COLORS[13] = COLORS[15] = Color.FromArgb(255, 128, 0);
				COLORS[2] = COLORS[12] = COLORS[16] = Color.FromArgb(255, 255, 0);
				COLORS[3] = COLORS[11] = COLORS[17] = Color.FromArgb(128, 255, 0);
				COLORS[4] = COLORS[10] = COLORS[18] = Color.FromArgb(0, 255, 128);
				COLORS[5] = COLORS[9] = COLORS[19] = Color.FromArgb(0, 255, 255);
				COLORS[6] = COLORS[8] = Color.FromArgb(0, 128, 255);
				COLORS[7] = Color.FromArgb(0, 0, 255);

				for (int i = 0; i < MAX_COLORS; i++)
				{
					// Even spacing puts slot i at i/19, e.g. slot 1 at about 0.0526 and slot 19 at
					// 1.
					POSITIONS[i] = (float)i / (float)(MAX_COLORS - 1);
					COLOR_OPACITY[i] = 100;
				}

				// Pop-art background gets its own first five colours and a larger parameter set
				// with a threshold and an invert flag. Its tenth colour parameter is a foreground
				// colour starting black, and online the stop count is capped at 9.
				if (effectType == EffectType.PopArtBackground)
				{
					COLORS[0] = Color.FromArgb(76, 20, 94);
					COLORS[1] = Color.FromArgb(2, 73, 48);
					COLORS[2] = Color.FromArgb(249, 96, 58);
					COLORS[3] = Color.FromArgb(238, 130, 238);
					COLORS[4] = Color.FromArgb(0, 250, 154);

					info.Initialize(
						effectType,
						false,
						false,
						true,
						new IntParameter[]
						{ 
							new IntParameter(LanguageItem.DESC_GradientCount,4,MIN_COLORS,isOnline ? 9 : MAX_COLORS,LanguageItem.Count),
							new IntParameter(LanguageItem.DESC_GradientAngle,30,0,360,LanguageItem.Angle),
							new IntParameter(LanguageItem.DESC_Threshold, LanguageItem.Threshold),
						},
						new BoolParameter[]
						{ 
							new BoolParameter(LanguageItem.DESC_AlternatingColors,false,LanguageItem.AlternatingColors),
							new BoolParameter(LanguageItem.DESC_Invert2,false,LanguageItem.Invert,false),
						},
						new ColorParameter[] 
						{
							new ColorParameter(LanguageItem.DESC_Color1,COLORS[0],LanguageItem.Color1),
							new ColorParameter(LanguageItem.DESC_Color2,COLORS[1],LanguageItem.Color2),
							new ColorParameter(LanguageItem.DESC_Color3,COLORS[2],LanguageItem.Color3),
							new ColorParameter(LanguageItem.DESC_Color4,COLORS[3],LanguageItem.Color4),
							new ColorParameter(LanguageItem.DESC_Color5,COLORS[4],LanguageItem.Color5),
							new ColorParameter(LanguageItem.DESC_Color6,COLORS[5],LanguageItem.Color6),
							new ColorParameter(LanguageItem.DESC_Color7,COLORS[6],LanguageItem.Color7),
							new ColorParameter(LanguageItem.DESC_Color8,COLORS[7],LanguageItem.Color8),
							new ColorParameter(LanguageItem.DESC_Color9,COLORS[8],LanguageItem.Color9),
							new ColorParameter(LanguageItem.DESC_ForegroundColor,Color.Black,LanguageItem.ForegroundColor),
						},
						new ListParameter[]
						{ 
							new ListParameter(LanguageItem.DESC_GradientType1,0,LanguageItem.GradientType1,"",false,LanguageItem.GradientLinear,LanguageItem.GradientRadial,LanguageItem.GradientSquare,LanguageItem.GradientShape),
						}
						);
				}
				else if (effectType == EffectType.MCGradientColorize)
				{
					// Colorize mode replaces the first ten slots with its own palette; the ten
					// colour parameters below start from these.
					COLORS[0] = Color.FromArgb(0, 32, 64);
					COLORS[1] = Color.FromArgb(109, 33, 63);
					COLORS[2] = Color.FromArgb(210, 105, 30);
					COLORS[3] = Color.FromArgb(252, 94, 114);
					COLORS[4] = Color.FromArgb(219, 112, 147);
					COLORS[5] = Color.FromArgb(252, 127, 63);
					COLORS[6] = Color.FromArgb(0, 40, 104);
					COLORS[7] = Color.FromArgb(130, 12, 142);
					COLORS[8] = Color.FromArgb(0, 128, 255);
					COLORS[9] = Color.FromArgb(0, 255, 255);
				}
				// Every other type, colorize included, exposes count, angle, the alternating flag,
				// ten colours and the gradient-type list. The default count is 4 for colorize and
				// 8 otherwise, capped at 10 online.
				if (effectType != EffectType.PopArtBackground)
				{
					info.Initialize(
						effectType,
						false,
						false,
						true,
						new IntParameter[]
						{ 
							new IntParameter(LanguageItem.DESC_GradientCount,effectType == EffectType.MCGradientColorize ? 4 : 8,MIN_COLORS,isOnline ? 10 : MAX_COLORS,LanguageItem.Count),
							new IntParameter(LanguageItem.DESC_GradientAngle,0,0,360,LanguageItem.Angle),
						},
						new BoolParameter[]
						{ 
							new BoolParameter(LanguageItem.DESC_AlternatingColors,false,LanguageItem.AlternatingColors),
						},
						new ColorParameter[] 
						{
							new ColorParameter(LanguageItem.DESC_Color1,COLORS[0],LanguageItem.Color1),
							new ColorParameter(LanguageItem.DESC_Color2,COLORS[1],LanguageItem.Color2),
							new ColorParameter(LanguageItem.DESC_Color3,COLORS[2],LanguageItem.Color3),
							new ColorParameter(LanguageItem.DESC_Color4,COLORS[3],LanguageItem.Color4),
							new ColorParameter(LanguageItem.DESC_Color5,COLORS[4],LanguageItem.Color5),
							new ColorParameter(LanguageItem.DESC_Color6,COLORS[5],LanguageItem.Color6),
							new ColorParameter(LanguageItem.DESC_Color7,COLORS[6],LanguageItem.Color7),
							new ColorParameter(LanguageItem.DESC_Color8,COLORS[7],LanguageItem.Color8),
							new ColorParameter(LanguageItem.DESC_Color9,COLORS[8],LanguageItem.Color9),
							new ColorParameter(LanguageItem.DESC_Color10,COLORS[9],LanguageItem.Color10),
						},
						new ListParameter[]
						{ 
							new ListParameter(LanguageItem.DESC_GradientType1,0,LanguageItem.GradientType1,"",effectType == EffectType.MCGradientColorize,LanguageItem.GradientLinear,LanguageItem.GradientRadial,LanguageItem.GradientSquare,LanguageItem.GradientShape),
					 });
				}
				
				// Reassigning the count runs UpdatePositions, so positions matches the default
				// count before anything is drawn.
				Count = info.Int1;
				// The centre is given in percent of the drawing rectangle, so 50/50 places a path
				// gradient's centre in the middle.
				X = 50;
				Y = 50;
				Opacity = 100;
				ShapeType = ShapeType.Star5_1;
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}

			// Runs even after a failure above, re-deriving effectType from the colorize and
			// fractal flags.
			SetEffectType();
		}
		/// <summary>
		/// Fractal wins over colorize if both flags are set; with neither, the type falls back to
		/// the plain gradient.
		/// </summary>
		public void SetEffectType()
		{
			if (fractal)
				effectType = EffectType.FractalEditGradient;
			else if (colorize)
				effectType = EffectType.MCGradientColorize;
			else
				effectType = EffectType.MCGradient;
		}
		/// <summary>
		/// Stores the requested type and sets at most one flag to match. Any type other than
		/// colorize or fractal edit gradient is replaced by MCGradient.
		/// </summary>
		public override void SetEffectType(EffectType effectType)
		{
			this.effectType = effectType;
			colorize = false;
			fractal = false;

			if (effectType == EffectType.MCGradientColorize)
				colorize = true;
			else if (effectType == EffectType.FractalEditGradient)
				fractal = true;
			else
				this.effectType = EffectType.MCGradient;
		}
		/// <summary>
		/// Clones through the copy constructor, which rebuilds the parameter block and copies the
		/// stop arrays slot by slot, so the copy owns its own arrays.
		/// </summary>
		public override IFilter Clone()
		{
			return new MCGradient(this);
		}
		/// <summary>
		/// Number of built-in dollar-format strings that OpenCSV(int) can load.
		/// </summary>
		public override int PresetCount()
		{
			return preset.Length;
		}
		/// <summary>
		/// Writes twenty colours, then twenty positions to four decimals, then Count and
		/// Alternating, each separated by '|': the layout OpenLinear reads back. Online,
		/// UpdateColors first pulls the UI colours and resets positions to even spacing, so even
		/// positions are what gets saved. On an exception the partly built string is returned.
		/// </summary>
		public string SaveLinear()
		{
			string result = "";
			try
			{
				string separator = "|";
				UpdateColors(true);

				for (int i = 0; i < MAX_COLORS; i++)
					result = result + filterIO.SaveColor1(COLORS[i]) + separator;

				for (int i = 0; i < MAX_COLORS; i++)
					result = result + filterIO.SaveFloat1(POSITIONS[i], 4) + separator;

				result = result + Count.ToString() + separator + Alternating.ToString();
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
			return result;
		}
		/// <summary>
		/// Reads the SaveLinear layout in the same order. Missing colour, count or flag fields keep
		/// their current values. A missing or malformed position throws; the error is reported, and
		/// the slots already read stay changed.
		/// </summary>
		public void OpenLinear(string file)
		{
			if (!Utility.ValidString(file))
				return;

			try
			{
				string[] values = file.Split(new char[] { '|' });
				int index = 0;

				for (int i = 0; i < MAX_COLORS; i++)
					COLORS[i] = filterIO.StringToColor(values, ref index, COLORS[i]);

				// Invariant culture, so a decimal point parses the same under any locale.
				for (int i = 0; i < MAX_COLORS; i++)
					POSITIONS[i] = float.Parse(values[index++], NumberFormatInfo.InvariantInfo);

				// Count goes through its setter, so positions are rebuilt from the raw positions
				// just read. Setting Alternating to true overwrites slots 2–19 with copies of
				// slots 0 and 1.
				Count = Utility.ParseInt(values, ref index, Count);
				Alternating = Utility.ParseBool(values, ref index, Alternating);
				// Online, this pushes the loaded colours to the UI and resets positions to even
				// spacing.
				UpdateColors(false);
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}
		/// <summary>
		/// An index outside the preset list throws here, before the string version's error handling
		/// can catch it.
		/// </summary>
		public override void OpenCSV(int index)
		{
			OpenCSV(preset[index]);
		}
		/// <summary>
		/// One method serves both directions. When save is true each field is written into
		/// xmlCustomData; otherwise the same calls read into the referenced fields and arrays.
		/// Count, angle and the other info values are not handled here.
		/// </summary>
		public override void SetXML(bool save, XmlDocument xmlDoc, XmlElement xmlCustomData)
		{
			XML.SetInt(save, xmlDoc, xmlCustomData, "X", ref x);
			XML.SetInt(save, xmlDoc, xmlCustomData, "Y", ref y);
			XML.SetInt(save, xmlDoc, xmlCustomData, "Opacity", ref opacity);
			XML.SetEnum(save, xmlDoc, xmlCustomData, "ShapeType", ref shapeType);
			XML.SetColors(save, xmlDoc, xmlCustomData, "Colors", COLORS);
			XML.SetFloats(save, xmlDoc, xmlCustomData, "Positions", POSITIONS, 0f, 4);
			XML.SetInts(save, xmlDoc, xmlCustomData, "Opacities", ref COLOR_OPACITY, 0);

			// After loading, the normalised copy is rebuilt from the new raw positions.
			if (!save)
				UpdatePositions();
		}
		/// <summary>
		/// Loads the dollar-separated format; a string without '$' is read as the pipe format
		/// instead. Field order: twenty R,G,B colours, gradient type, count, angle, opacity, shape,
		/// one skipped field, then optionally twenty positions, alternating, X, Y and twenty stop
		/// opacities. Short presets stop early: '...$0$3$90$100$0$0' gives type 0, 3 stops, angle
		/// 90, opacity 100, shape 0 and even positions.
		/// </summary>
		public override void OpenCSV(string file)
		{
			try
			{
				if (!Utility.ValidString(file))
					return;

				if (file.IndexOf('$') < 0)
				{
					OpenLinear(file);
					return;
				}

				string[] values = file.Split(new char[] { '$' });
				int index = 0;

				for (int i = 0; i < MAX_COLORS; i++)
					COLORS[i] = filterIO.StringToColor(values, ref index, COLORS[i]);

				// The number is cast straight to the enum, then stored through the setter, which
				// converts it to a list index.
				if (index < values.Length)
					GradientType = (GradientType)int.Parse(values[index++]);

				Count = Utility.ParseInt(values, ref index, Count);
				Angle = Utility.ParseInt(values, ref index, Angle);
				Opacity = Utility.ParseInt(values, ref index, Opacity);
				// A missing shape field falls back to ShapeProvider's mapping of 0.
				ShapeType = ShapeProvider.IntToShapeType(Utility.ParseInt(values, ref index, 0));
				// This field is passed over without being read.
				index++;

				try
				{
					// Without position fields, the stops fall back to the even spacing Init uses.
					if (index < values.Length)
					{
						for (int i = 0; i < MAX_COLORS; i++)
							POSITIONS[i] = float.Parse(values[index++], NumberFormatInfo.InvariantInfo);
					}
					else
					{
						for (int i = 0; i < MAX_COLORS; i++)
							POSITIONS[i] = (float)i / (float)(MAX_COLORS - 1);
					}
				}
				catch (Exception exc)
				{
					MyMsgBox.ErrorBoxDev(exc);
				}

				try
				{
					// Cleared first, so a string with no alternating field loads with alternating
					// off rather than keeping the previous state.
					info.Bool1 = false;
					Alternating = Utility.ParseBool(values, ref index, Alternating);
				}
				catch
				{
				}

				try
				{
					// X and Y default to the centre when absent.
					X = 50;
					Y = 50;
					X = Utility.ParseInt(values, ref index, X);
					Y = Utility.ParseInt(values, ref index, Y);
				}
				catch
				{
				}

				try
				{
					// Missing per-stop opacities mean fully opaque stops.
					if (index < values.Length)
					{
						for (int i = 0; i < MAX_COLORS; i++)
							COLOR_OPACITY[i] = Utility.ParseInt(values, ref index, COLOR_OPACITY[i]);
					}
					else
					{
						for (int i = 0; i < MAX_COLORS; i++)
							COLOR_OPACITY[i] = 100;
					}
				}
				catch (Exception exc)
				{
					MyMsgBox.ErrorBoxDev(exc);
				}

				// Count was set before the positions were read, so it is reassigned here to
				// rebuild positions from the loaded values.
				Count = info.Int1;
				SetEffectType();
				// Runs after SetEffectType. Online, it also resets the positions just loaded to
				// even spacing.
				UpdateColors(false);
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}
		/// <summary>
		/// Sixty random variations in three bands of twenty, matched by SetParam and GetParamName.
		/// </summary>
		public override int GetParamCount()
		{
			return 60;
		}
		/// <summary>
		/// Each call picks new random colours. Indices 0–19 select list index 0, 20–39 index 2 and
		/// 40–59 index 3, which IntToGradientType maps to Linear, Square and Polygon.
		/// </summary>
		public override void SetParam(int index)
		{
			RandomColors();

			if (index < 20)
				info.List1 = 0;
			else if (index < 40)
				info.List1 = 2;
			else
				info.List1 = 3;
		}
		/// <summary>
		/// Names follow the same bands of twenty as SetParam: linear, then radial, then square.
		/// </summary>
		public override string GetParamName(int language, int index)
		{
			if (index < 20)
				return LP.Text(language, LanguageItem.GradientLinear);
			else if (index < 40)
				return LP.Text(language, LanguageItem.GradientRadial);
			else
				return LP.Text(language, LanguageItem.GradientSquare);
		}
		/// <summary>
		/// Built-in presets in the dollar format read by OpenCSV(string). Those that end at the
		/// field after the shape get evenly spaced positions.
		/// </summary>
		private string[] preset = new string[]
		{ 
			"255,255,0$254,50,72$60,30,142$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$"+
			"128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$3$90$100$0$0",

			"255,255,0$235,20,90$16,82,168$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$"+
			"128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$3$90$100$0$0",

			"192,28,50$255,200,0$46,154,60$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$"+
			"128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$3$90$100$0$0",

			"255,30,40$255,200,0$80,176,198$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$"+
			"128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$3$90$100$0$0",

			"115,36,151$254,50,72$255,186,20$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$"+
			"128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$3$90$100$0$0",

			"0,138,226$40,8,135$255,0,90$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$"+
			"128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$3$90$100$0$0",

			"240,20,4$255,255,0$255,255,0$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$"+
			"128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$2$90$100$0$0",

			"0,128,255$0,128,255$230,114,95$255,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$"+
			"128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$2$4$61$100$37$"+
			"0$0.0000$0.0319$0.0686$0.1053$0.2105$0.2632$0.3158$0.3684$0.4211$0.4737$0.5263$0.5789$0.6316$0.6842$0.7368$0.7895$0.8421$0.8947$0.9474$1.0000$False$"+
			"50$50$"+
			"100$100$100$100$100$100$100$100$100$100$100$100$100$100$100$100$100$100$100$100$",

			"140,215,32$196,51,103$21,148,218$112,207,189$204,1,19$254,19,160$4,153,132$134,39,54$64,208,136$68,50,161$"+
			"18,238,134$40,203,130$213,223,69$113,119,6$179,98,119$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$"+
			"3$90$100$31$0",

			"115,107,252$100,65,80$251,177,65$129,225,5$194,224,122$108,69,42$101,210,154$246,117,233$0,128,255$0,255,255$0,255,128$128,255,0$"+
			"255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$"+
			"11$0$100$28$0$0$"+
			"0.1712$0.1712$0.2866$0.2866$0.3202$0.3202$0.3306$0.3306$0.4132$0.4132$0.4132$0.4132$0.4132$0.5246$0.5542$0.5608$0.5608$0.5608$1$",

			"248,183,99$242,215,146$252,141,33$237,53,51$192,62,60$135,47,59$48,76,123$12,10,11$94,48,74$175,74,78$222,110,73$"+
			"12,10,11$175,74,78$208,99,79$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$"+
			"11$90$100$67$0$0$"+
			"0.1734388$0.3060685$0.3813104$0.442524$0.4858838$0.5241423$0.5356199$0.5802549$0.6121371$0.647845$0.6599669$0.6720887$0.6842105$0.7368421$0.7894737$0.8421053$0.8947368$0.9473684$1$",

			"152,70,61$129,241,248$255,255,0$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$"+
			"128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$"+
			"2$0$100$22$0",

			"3,103,208$145,56,225$45,22,24$247,109,236$125,109,152$80,66,51$158,84,144$163,139,67$42,114,101$71,194,7$"+
			"41,25,255$153,174,112$183,53,14$174,164,255$77,119,109$196,34,5$97,69,16$240,110,78$95,245,59$0,255,255$"+
			"0$3$90$100$34$0",

			"80,33,249$78,136,13$231,61,136$232,43,3$87,246,179$137,240,41$230,236,158$203,219,63$0,128,255$0,255,255$0,255,128$"+
			"128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$"+
			"3$90$100$35$0",

			"43,149,255$218,36,13$254,90,55$98,145,41$49,158,42$122,142,66$14,28,4$162,143,52$"+
			"11,253,89$243,202,70$176,8,156$62,123,223$169,13,126$3,96,168$38,64,154$67,166,88$170,175,146$"+
			"51,161,77$233,121,78$0,255,255$2$3$0$100$47$0",

			"243,136,88$215,38,108$182,69,153$123,72,228$239,178,85$231,173,117$72,198,250$11,137,4$180,10,227$220,59,196$"+
			"183,74,41$145,116,108$85,251,30$248,61,73$175,106,205$196,34,5$97,69,16$240,110,78$95,245,59$0,255,255$"+
			"0$2$0$100$23$0",

			"86,146,198$174,60,118$51,243,252$221,85,81$226,19,42$6,30,71$109,221,146$228,242,211$170,48,243$169,222,181$179,31,212$17,64,121$30,18,114$"+
			"56,196,239$72,77,89$108,211,149$193,162,167$55,111,101$126,216,111$171,189,171$"+
			"0$8$325$100$61$0",

			"56,96,207$146,234,210$29,226,121$22,228,178$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$"+
			"128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$4$90$100$61$0",

			"64,64,96$222,222,232$222,222,232$222,222,232$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$"+
			"128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$2$45$100$67$0",

			"128,128,128$192,192,192$192,192,192$192,192,192$255,0,0$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$"+
			"128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$"+
			"4$3$0$100$24$0$"+
			"0$0.02457302$0.1052632$0.1578947$0.2105263$0.2631579$0.3157895$0.368421$0.4210526$0.4736842$0.5263158$0.5789474$0.6315789$0.6842105$0.7368421$0.7894737$0.8421053$0.8947368$0.9473684$1$",

			"128,0,0$255,0,0$255,0,0$255,0,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$"+
			"128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$"+
			"4$3$0$100$25$0$"+
			"0$0.02457302$0.1052632$0.1578947$0.2105263$0.2631579$0.3157895$0.368421$0.4210526$0.4736842$0.5263158$0.5789474$0.6315789$0.6842105$0.7368421$0.7894737$0.8421053$0.8947368$0.9473684$1$",

			"160,64,0$255,128,64$255,128,64$255,128,64$255,0,0$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$"+
			"128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$"+
			"4$3$0$100$24$0$"+
			"0$0.02457302$0.1052632$0.1578947$0.2105263$0.2631579$0.3157895$0.368421$0.4210526$0.4736842$0.5263158$0.5789474$0.6315789$0.6842105$0.7368421$0.7894737$0.8421053$0.8947368$0.9473684$1$",

			"0,0,160$0,128,255$0,128,255$0,128,255$0,128,255$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$"+
			"128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$"+
			"4$3$0$100$75$0$"+
			"0$0.02457302$0.1052632$0.1578947$0.2105263$0.2631579$0.3157895$0.368421$0.4210526$0.4736842$0.5263158$0.5789474$0.6315789$0.6842105$0.7368421$0.7894737$0.8421053$0.8947368$0.9473684$1$",

			"0,128,0$0,192,0$0,192,0$0,192,0$0,128,255$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$"+
			"128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$"+
			"4$3$0$100$23$0$"+
			"0$0.02457302$0.1052632$0.1578947$0.2105263$0.2631579$0.3157895$0.368421$0.4210526$0.4736842$0.5263158$0.5789474$0.6315789$0.6842105$0.7368421$0.7894737$0.8421053$0.8947368$0.9473684$1$"
		};

		/// <summary>
		/// The type is set before Init because Init chooses its palette and parameter set from
		/// effectType.
		/// </summary>
		public MCGradient()
		{
			SetEffectType(EffectType.MCGradient);
			Init();
		}
		public MCGradient(EffectType effectType)
		{
			SetEffectType(effectType);
			Init();
		}
		/// <summary>
		/// Init first builds a fresh parameter block, then every slot and setting is copied by
		/// value, so the two instances share no arrays. Count is copied after the positions, so its
		/// setter normalises the copied values. Alternating is copied after the colours, so
		/// re-propagation uses the copied first two slots.
		/// </summary>
		public MCGradient(MCGradient mcGradient)
		{
			Init();

			try
			{
				for (int i = 0; i < MAX_COLORS; i++)
				{
					COLORS[i] = mcGradient.COLORS[i];
					POSITIONS[i] = mcGradient.POSITIONS[i];
					COLOR_OPACITY[i] = mcGradient.COLOR_OPACITY[i];
				}
				GradientType = mcGradient.GradientType;
				Count = mcGradient.Count;
				Angle = mcGradient.Angle;
				X = mcGradient.X;
				Y = mcGradient.Y;
				Opacity = mcGradient.Opacity;
				Alternating = mcGradient.Alternating;
				ShapeType = mcGradient.ShapeType;
				colorize = mcGradient.colorize;
				fractal = mcGradient.fractal;

			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}

			// The type is re-derived from the copied flags, then the source's Clone overload is
			// called with the new instance.
			SetEffectType();
			mcGradient.Clone(this);
		}
		private int min = 128;
		/// <summary>
		/// Accepts only 0–255; values outside that range are ignored and the previous value stays.
		/// </summary>
		public int Min
		{
			get
			{
				return min;
			}
			set
			{
				if (value >= 0 && value <= 255)
				{
					min = value;
				}
			}
		}
		/// <summary>
		/// Like the other named gradients below, starts from Init, discarding earlier settings, and
		/// then draws linearly between the listed stops. Count is set before the colours, so
		/// positions come from Init's even spacing: with two stops they are 0 and 1.
		/// </summary>
		public void SilverGradient()
		{
			try
			{
				Init();
				GradientType = GradientType.Linear;
				Count = 2;

				SetColor(0, Color.FromArgb(128, 128, 128));
				SetColor(1, Color.FromArgb(192, 192, 192));
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}
		public void BlueGradient()
		{
			try
			{
				Init();
				GradientType = GradientType.Linear;
				Count = 2;

				SetColor(0, Color.FromArgb(0, 96, 160));
				SetColor(1, Color.FromArgb(128, 224, 255));
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}
		public void DarkBlueGradient()
		{
			try
			{
				Init();
				GradientType = GradientType.Linear;
				Count = 2;

				SetColor(0, Color.FromArgb(0, 32, 64));
				SetColor(1, Color.FromArgb(0, 128, 255));
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}
		/// <summary>
		/// With eight stops the positions become i/7: slot i's i/19 divided by slot 7's 7/19.
		/// </summary>
		public void FireGradient()
		{
			try
			{
				Init();
				GradientType = GradientType.Linear;
				Count = 8;

				SetColor(0, Color.FromArgb(16, 0, 0));
				SetColor(1, Color.FromArgb(128, 0, 0));
				SetColor(2, Color.FromArgb(192, 0, 0));
				SetColor(3, Color.FromArgb(255, 0, 0));
				SetColor(4, Color.FromArgb(255, 128, 0));
				SetColor(5, Color.FromArgb(255, 255, 0));
				SetColor(6, Color.FromArgb(255, 255, 128));
				SetColor(7, Color.FromArgb(255, 255, 255));
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}
		/// <summary>
		/// SetColor drops the given colour's alpha; stop opacity stays at Init's 100.
		/// </summary>
		public void BlueprintGradient(Color blueColor)
		{
			try
			{
				Init();
				GradientType = GradientType.Linear;
				Count = 2;

				SetColor(0, blueColor);
				SetColor(1, Color.FromArgb(255, 255, 255));
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}

		/// <summary>
		/// Maps the list index 0–3 to a type; any other value falls back to Linear.
		/// </summary>
		public static GradientType IntToGradientType(int gradientType)
		{
			if (gradientType == 0)
				return GradientType.Linear;
			else if (gradientType == 1)
				return GradientType.Radial;
			else if (gradientType == 2)
				return GradientType.Square;
			else if (gradientType == 3)
				return GradientType.Polygon;
			else
				return GradientType.Linear;
		}
		/// <summary>
		/// Inverse of IntToGradientType; an unlisted type maps to 0.
		/// </summary>
		public static int GradientTypeToInt(GradientType gradientType)
		{
			if (gradientType == GradientType.Linear)
				return 0;
			if (gradientType == GradientType.Radial)
				return 1;
			else if (gradientType == GradientType.Square)
				return 2;
			else if (gradientType == GradientType.Polygon)
				return 3;
			else
				return 0;
		}

		/// <summary>
		/// Backed by info.List1, so the UI list selection and the drawn type are the same value.
		/// </summary>
		public GradientType GradientType
		{
			get
			{
				return IntToGradientType(info.List1);
			}
			set
			{
				info.List1 = GradientTypeToInt(value);
			}
		}
		public int GetGradientIndex()
		{
			return info.List1;
		}
		/// <summary>
		/// Backed by info.Int1. Values from 1 to 20 are stored and rebuild positions. Anything else
		/// is ignored without a rebuild, so callers that rely on the rebuild must pass a valid
		/// count.
		/// </summary>
		public int Count
		{
			get
			{
				return info.Int1;
			}
			set
			{
				if (value > 0 && value <= MAX_COLORS)
				{
					info.Int1 = value;
					UpdatePositions(); // Must do this
				}
			}
		}
		/// <summary>
		/// Divides each active raw position by the last active one, then pins the ends, because
		/// GDI+ interpolation blends need 0 first and 1 last. Example: with count 3, even raw
		/// positions 0, 1/19, 2/19 become 0, 0.5, 1.
		/// </summary>
		private void UpdatePositions()  // Must do this whenever you change colors
		{

			if (positions != null)
				positions = null;

			int count = info.Int1;
			positions = new float[count];

			// Guards a zero count, which has no ends to pin.
			if (count > 0)
			{
				for (int i = 0; i < count; i++)
					positions[i] = POSITIONS[i] / POSITIONS[count - 1];

				positions[0] = 0;
				positions[count - 1] = 1;
			}
		}
		/// <summary>
		/// Stored in info.Int2 and used as the linear brush angle in degrees. In fractal edit
		/// gradient mode, every assignment stores 0.
		/// </summary>
		public int Angle
		{
			get
			{
				return info.Int2;
			}
			set
			{
				info.Int2 = effectType == EffectType.FractalEditGradient ? 0 : value;
			}
		}
		public int X
		{
			get
			{
				return x;
			}
			set
			{
				x = value;
			}
		}
		public int Y
		{
			get
			{
				return y;
			}
			set
			{
				y = value;
			}
		}
		/// <summary>
		/// Overall opacity in percent, clamped to 0–100 and combined with each stop's opacity in
		/// GetAlpha.
		/// </summary>
		public int Opacity
		{
			get
			{
				return opacity;
			}
			set
			{
				opacity = Utility.Clamp(value, 0, 100);
			}
		}
		/// <summary>
		/// Turning it on makes each slot from 2 to 19 a copy of slot 0 (even slots) or slot 1 (odd
		/// slots); turning it off leaves the colours as they are. Only colours are copied here;
		/// SetOpacity does the same for opacities.
		/// </summary>
		public bool Alternating
		{
			get
			{
				return info.Bool1;
			}
			set
			{
				info.Bool1 = value;

				if (info.Bool1)
				{
					for (int i = 2; i < MAX_COLORS; i++)
						COLORS[i] = i % 2 == 0 ? COLORS[0] : COLORS[1];
				}
			}
		}
		private int x;
		private int y;
		private ShapeType shapeType;
		/// <summary>
		/// These flags carry the effect type between SetEffectType calls and are copied by the copy
		/// constructor.
		/// </summary>
		private bool colorize;
		private bool fractal;

		/// <summary>
		/// Linear search. A shape not in SHAPE_TYPE reports index 0, which is Ellipse.
		/// </summary>
		public int ShapeTypeIndex
		{
			get
			{
				for (int i = 0; i < SHAPE_TYPE.Length; i++)
				{
					if (shapeType == SHAPE_TYPE[i])
						return i;
				}
				return 0;
			}
		}
		public ShapeType ShapeType
		{
			get
			{
				return shapeType;
			}
			set
			{
				shapeType = value;
			}
		}
		/// <summary>
		/// Out-of-range indices return black instead of throwing.
		/// </summary>
		public Color GetColor(int index)
		{
			if (index >= 0 && index < MAX_COLORS)
				return COLORS[index];
			else
				return Color.Black;
		}
		/// <summary>
		/// In alternating mode the value is written into slot 0 or 1 by the index's parity, then
		/// repeated across all slots, so setting slot 5 changes every odd slot. A bad index throws
		/// before anything is written; the error is reported.
		/// </summary>
		public void SetOpacity(int index, int value)
		{
			try
			{
				COLOR_OPACITY[index] = value;

				if (info.Bool1)
				{

					if (index % 2 == 0)
						COLOR_OPACITY[0] = value;
					else
						COLOR_OPACITY[1] = value;

					for (int i = 2; i < MAX_COLORS; i++)
						COLOR_OPACITY[i] = i % 2 == 0 ? COLOR_OPACITY[0] : COLOR_OPACITY[1];
				}
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}
		/// <summary>
		/// The alpha channel is dropped because transparency comes from COLOR_OPACITY and Opacity.
		/// In alternating mode, as in SetOpacity, the colour becomes the even or odd colour for all
		/// slots.
		/// </summary>
		public void SetColor(int index, Color color)
		{
			try
			{
				COLORS[index] = Color.FromArgb(color.R, color.G, color.B);

				if (info.Bool1)
				{
					if (index % 2 == 0)
						COLORS[0] = COLORS[index];
					else
						COLORS[1] = COLORS[index];

					for (int i = 2; i < MAX_COLORS; i++)
						COLORS[i] = i % 2 == 0 ? COLORS[0] : COLORS[1];
				}
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}
		/// <summary>
		/// Removes a stop by shifting the later slots down one place. The removed colour and
		/// opacity move to slot 19 with position 1, so the arrays keep twenty entries. Example:
		/// with 4 stops, deleting slot 1 moves slots 2 and 3 to 1 and 2 and leaves 3 stops. The
		/// index is checked against the twenty slots, not Count, and nothing is removed when only
		/// two stops remain.
		/// </summary>
		public bool DeleteStop(int index)
		{
			try
			{
				if (info.Int1 > MIN_COLORS && index >= 0 && index < MAX_COLORS)
				{
					Color color = COLORS[index];
					int color_opacity = COLOR_OPACITY[index];

					for (int i = index; i < MAX_COLORS - 1; i++)
					{
						COLORS[i] = COLORS[i + 1];
						COLOR_OPACITY[i] = COLOR_OPACITY[i + 1];
						POSITIONS[i] = POSITIONS[i + 1];
					}

					COLORS[MAX_COLORS - 1] = color;
					COLOR_OPACITY[MAX_COLORS - 1] = color_opacity;
					POSITIONS[MAX_COLORS - 1] = 1;
					Count--; // Updates positions, must always do this after changing colors!
					return true;
				}
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
			return false;
		}
		/// <summary>
		/// Swaps colour and opacity but not position, so the two stops trade appearance in place.
		/// In alternating mode the even/odd pair is rebuilt from the swapped slots, with index2
		/// winning when both share parity. Swapping slots 2 and 3 therefore exchanges the two
		/// alternating colours.
		/// </summary>
		public void SwapColors(int index1, int index2)
		{
			try
			{
				int temp_int = COLOR_OPACITY[index1];
				COLOR_OPACITY[index1] = COLOR_OPACITY[index2];
				COLOR_OPACITY[index2] = temp_int;

				Color temp = COLORS[index1];
				COLORS[index1] = COLORS[index2];
				COLORS[index2] = temp;

				if (info.Bool1)
				{
					if (index1 % 2 == 0)
						COLORS[0] = COLORS[index1];
					else
						COLORS[1] = COLORS[index1];

					if (index2 % 2 == 0)
						COLORS[0] = COLORS[index2];
					else
						COLORS[1] = COLORS[index2];

					for (int i = 2; i < MAX_COLORS; i++)
						COLORS[i] = i % 2 == 0 ? COLORS[0] : COLORS[1];
				}
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}
		/// <summary>
		/// Active stops return their normalised position. Inactive slots return their raw position
		/// scaled by the last active one, which can exceed 1. A negative index throws inside, and
		/// the method returns 0.
		/// </summary>
		public float GetPosition(int index)
		{
			try
			{
				if (index < info.Int1)
					return positions[index];
				else if (index < MAX_COLORS)
					return POSITIONS[index] / POSITIONS[info.Int1 - 1];
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
			return 0;
		}
		/// <summary>
		/// Stores the normalised value, plus a raw value scaled so that UpdatePositions reproduces
		/// it. With a last active raw position of 0.5, setting 0.4 stores 0.2, and 0.2 / 0.5 gives
		/// back 0.4. An index at or past Count throws on positions; the error is reported.
		/// </summary>
		public void SetPosition(int index, float position)
		{
			try
			{
				positions[index] = position;
				POSITIONS[index] = positions[index] * POSITIONS[info.Int1 - 1];
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}
		/// <summary>
		/// Resets all twenty raw positions to even spacing, then reassigns the count so the
		/// normalised copy follows.
		/// </summary>
		public void ResetPositions()
		{
			try
			{
				for (int i = 0; i < MAX_COLORS; i++)
					POSITIONS[i] = i / (float)(MAX_COLORS - 1);
				
				Count = info.Int1;
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}
		/// <summary>
		/// Builds increasing raw positions: slot 0 at 0, slot 19 at 1, and each slot between
		/// advances by Utility.Rand's result on (1 − previous) × 1000, divided by 5000, so steps
		/// shrink as positions near 1. For linear gradients, a slot from index 2 on may repeat the
		/// previous position, giving a hard colour edge; the slot after it always takes a normal
		/// step. Reassigning Count then stretches the active stops over 0 to 1.
		/// </summary>
		public void RandomPositions()
		{
			try
			{
				POSITIONS[0] = 0;
				POSITIONS[MAX_COLORS - 1] = 1;
				bool isExtended = false;
				for (int i = 1; i < MAX_COLORS - 1; i++)
				{
					if (isExtended)
					{
						POSITIONS[i] = POSITIONS[i - 1] + Utility.Rand(rand, (int)((1 - POSITIONS[i - 1]) * 1000)) / 5000f;
						isExtended = false;
						
					}
					else
					{
						if ( i>1 && GradientType == GradientType.Linear && Utility.Rand(rand, 3) == 0)
						{
							isExtended = true;
						}

						POSITIONS[i] = POSITIONS[i - 1] + (isExtended ? 0 : Utility.Rand(rand, (int)((1 - POSITIONS[i - 1]) * 1000)) / 5000f);
						
					}
				}
				Count = info.Int1;
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}
		/// <summary>
		/// Fills the active slots with random colours; in alternating mode it instead sets a light
		/// slot 0 and a dark slot 1 and repeats them through all slots. Every active stop is set to
		/// full opacity. Online pop-art also gets a dark COLORS[9], which UpdateColors copies to
		/// colorPar[9], the slot where Init's pop-art list puts the foreground colour.
		/// </summary>
		public override void RandomColors()
		{
			int count = info.Int1;
			if (info.Bool1)
			{
				COLORS[0] = ColorSpace.PMS.GetLightColor(rand);
				COLORS[1] = ColorSpace.PMS.GetDarkColor(rand);
				Alternating = true;
			}
			else
			{
				for (int i = 0; i < count; i++)
				{
					COLORS[i] = ColorSpace.PMS.RandomColor(rand, false);
				}
			}

			for (int i = 0; i < count; i++)
			{
				COLOR_OPACITY[i] = 100;
			}

			if (isOnline && effectType == EffectType.PopArtBackground)
			{
				COLORS[9] = ColorSpace.PMS.GetDarkColor(rand);
			}

			UpdateColors(false);
		}
		/// <summary>
		/// Does nothing offline. Online, it copies between COLORS and info.colorPar slot by slot up
		/// to the shorter length, skipping null entries: true reads UI values into COLORS, false
		/// writes COLORS to the UI. It then resets positions to even spacing; any exception is
		/// swallowed.
		/// </summary>
		private void UpdateColors(bool fromInfo2Color)
		{
			try
			{
				if (!isOnline)
					return;

				for (int i = 0; i < COLORS.Length; i++)
				{
					if (i < info.colorPar.Length)
					{
						if (info.colorPar[i] != null)
						{
							if (fromInfo2Color)
								COLORS[i] = info.colorPar[i].Value;
							else
								info.colorPar[i].Value = COLORS[i];
						}
					}
				}
				ResetPositions();
			}
			catch
			{
			}
		}
		/// <summary>
		/// Alternating mode only swaps slots 0 and 1 and repeats them, leaving opacities alone.
		/// Otherwise the active stops' colours and opacities are mirrored while positions stay put:
		/// with 5 stops, slots 0 and 4 swap, slots 1 and 3 swap, and slot 2 stays.
		/// </summary>
		public void ReverseColors()
		{
			int count = info.Int1;
			if (info.Bool1)
			{
				Color temp = COLORS[0];
				COLORS[0] = COLORS[1];
				COLORS[1] = temp;
				Alternating = true;
			}
			else
			{
				for (int i = 0; i < count / 2; i++)
				{
					Color color = COLORS[i];
					COLORS[i] = COLORS[count - 1 - i];
					COLORS[count - 1 - i] = color;

					int opacity = COLOR_OPACITY[i];
					COLOR_OPACITY[i] = COLOR_OPACITY[count - 1 - i];
					COLOR_OPACITY[count - 1 - i] = opacity;
				}
			}
		}
		/// <summary>
		/// Fractal edit mode gets a linear, unrotated, evenly spaced gradient with a count of 12
		/// plus Utility.Rand(rand, 9). Alternating is decided before RandomColors, which reads it.
		/// </summary>
		public override void RandomValues()
		{
			if (effectType == EffectType.FractalEditGradient)
			{
				GradientType = GradientType.Linear;
				Angle = 0;
				ResetPositions();
				Alternating = Utility.Rand(rand, 4) == 0;
				Count = 12 + Utility.Rand(rand, 9);
				RandomColors();
				
			}
			else
			{
				// A first random test chooses between linear and the path types, and a second
				// between square and polygon.
				if (Utility.Rand(rand, 100) > 75)
				{
					if (Utility.Rand(rand, 100) > 75)
						GradientType = GradientType.Polygon;
					else
						GradientType = GradientType.Square;
				}
				else
				{
					GradientType = GradientType.Linear;
				}
				// A shape is chosen whatever the type; only polygon gradients draw it.
				int shape = Utility.Rand(rand, SHAPE_TYPE.Length);
				ShapeType = SHAPE_TYPE[shape];

				if (Utility.Rand(rand, 100) > 25)
					Angle = 0;
				else if (Utility.Rand(rand, 100) > 50)
					Angle = 90;
				else if (Utility.Rand(rand, 100) > 50)
					Angle = 45;
				else
					Angle = 135;

				X = 50;
				Y = 50;
				Alternating = Utility.Rand(rand, 100) > 80;
				// RandomColors here runs with the previous count; the branches below set the new
				// count and overwrite the first colours.
				ResetPositions();
				RandomColors();

				if (Utility.Rand(rand, 100) > 33)
				{
					Count = 2;
					COLORS[0] = ColorSpace.PMS.GetLightColor(rand);
					COLORS[1] = ColorSpace.PMS.GetDarkColor(rand);
				}
				else if (Utility.Rand(rand, 100) > 50)
				{
					Count = 3;

					if (Utility.Rand(rand, 2) == 0)
					{
						COLORS[0] = ColorSpace.PMS.GetLightColor(rand);
						COLORS[1] = ColorSpace.PMS.GetDarkColor(rand);
						COLORS[2] = ColorSpace.PMS.GetLightColor(rand);
					}
					else
					{
						COLORS[0] = ColorSpace.PMS.GetDarkColor(rand);
						COLORS[1] = ColorSpace.PMS.GetLightColor(rand);
						COLORS[2] = ColorSpace.PMS.GetDarkColor(rand);
					}
				}
				else
				{
					// Draws from a range starting at 2 or one starting at 12. The Count setter
					// ignores any value above 20, keeping the previous count. RandomColors then
					// runs again for the new count.
					Count = Utility.Rand(rand, 2) == 0 ? 2 + Utility.Rand(rand, MAX_COLORS - 1) : 12 + Utility.Rand(rand, MAX_COLORS - 11);
					RandomColors();
				}
			}
			// Unlike UpdateColors, this writes to the colour parameters whether or not the filter
			// is online, and leaves positions alone.
			for (int i = 0; i < COLORS.Length; i++)
			{
				if (i < info.colorPar.Length)
				{
					if (info.colorPar[i] != null)
						info.colorPar[i].Value = COLORS[i];
				}
			}
		}
		/// <summary>
		/// Builds a new brush for rect that the caller must dispose, or returns null when there are
		/// no stops. Stop alpha comes from GetAlpha, and the gradient's ends come from the first
		/// and last active stops.
		/// </summary>
		public Brush GetGradientBrush(RectangleF rect)
		{
			int count = info.Int1;

			if (count == 0)
				return null;

			GradientType gradientType = IntToGradientType(info.List1);
			Color[] _colors = new Color[count];
			for (int i = 0; i < count; i++)
				_colors[i] = Color.FromArgb(GetAlpha(i), COLORS[i]);

		
			// Rebuilds the normalised positions when they were never built or belong to a
			// different count than info.Int1.
			if (positions == null || positions.Length != count)
				UpdatePositions();

			// Linear brushes use this blend as is; path brushes use it reversed, because their
			// blend position 0 is the boundary. It is only assigned when there are more
			// than two stops; with two, the brush's own start and end colours already describe the
			// gradient.
			ColorBlend colorBlend = new ColorBlend(count);
			colorBlend.Colors = _colors;
			colorBlend.Positions = positions;

			switch (gradientType)
			{
				case GradientType.Linear:
					// The angle is in degrees. TileFlipXY mirrors the gradient outside rect
					// instead of repeating it.
					LinearGradientBrush linearGradientBrush = new LinearGradientBrush(rect, _colors[0], _colors[count - 1], info.Int2);
					linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
					
					if(count > 2)
						linearGradientBrush.InterpolationColors = colorBlend;
					
					return linearGradientBrush;
				case GradientType.Radial:
				case GradientType.Square:
				case GradientType.Polygon:
					PathGradientBrush pathGradientBrush;
					if (gradientType == GradientType.Radial)
					{
						GraphicsPath graphicsPath = new GraphicsPath();
						// Radial uses an ellipse from Gradient.GetCircleRect, polygon the selected
						// shape's outline, and square the rectangle itself.
						graphicsPath.AddEllipse(Gradient.GetCircleRect(rect));
						pathGradientBrush = new PathGradientBrush(graphicsPath);
					}
					else if (gradientType == GradientType.Polygon)
					{
						pathGradientBrush = new PathGradientBrush(ShapeProvider.GetGraphicsPath(shapeType, rect, 0, false));
					}
					else
					{
						GraphicsPath graphicsPath = new GraphicsPath();
						graphicsPath.AddRectangle(rect);
						pathGradientBrush = new PathGradientBrush(graphicsPath);
					}
					// X and Y are percentages of the rectangle: on a 200×100 rect at the origin,
					// 50/50 puts the centre at (100, 50).
					pathGradientBrush.CenterPoint = new PointF(rect.X + x * rect.Width / 100f, rect.Y + (rect.Height * y) / 100f);
					pathGradientBrush.CenterColor = _colors[0];
					
					Color[] color = new Color[] { _colors[count - 1] };
					pathGradientBrush.SurroundColors = color;

					if (count > 2)
					{
						ColorBlend pathBlend = new ColorBlend(count);
						pathBlend.Colors = Enumerable.Reverse(_colors).ToArray();
						// Example: positions 0, 0.3, 1 reverse to 1, 0.3, 0 and become 0, 0.7, 1.
						// With the colours also reversed, the last stop sits at the boundary and
						// the first at the centre, keeping their spacing.
						pathBlend.Positions = Enumerable.Reverse(positions).Select(pos => 1f - pos).ToArray();
						pathGradientBrush.InterpolationColors = pathBlend;
					}
					
					pathGradientBrush.WrapMode = WrapMode.TileFlipXY;

					return pathGradientBrush;
			}
			return null;
		}
		/// <summary>
		/// Online, first loads the UI values: colours (which also resets positions), slot 0 from
		/// info.Color1 through SetColor, then count, angle and alternating through their setters,
		/// so positions and alternation are rebuilt. Colorize then recolours by luminance. Other
		/// types paint the gradient over a copy of the image, leaving srcImg unchanged; stops below
		/// full alpha let the copy show through.
		/// </summary>
		public override Bitmap Apply(Bitmap srcImg)
		{
			if (isOnline)
			{
				UpdateColors(true);
				SetColor(0, info.Color1);
				Count = info.Int1;
				Angle = info.Int2;
				Alternating = info.Bool1;
			}

			if (effectType == EffectType.MCGradientColorize)
				return ApplyGradientColorize(srcImg);

			int width = srcImg.Width;
			int height = srcImg.Height;

			Bitmap bmSrc = (Bitmap)srcImg.Clone();

			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmSrc))
			{
				Draw(g, new RectangleF(0, 0, width, height));
			}
			return bmSrc;
		}
		public void Draw(System.Drawing.Graphics g, RectangleF layoutRectangle)
		{
			Draw(g, layoutRectangle, null, 0f);
		}
		/// <summary>
		/// Polygon gradients always fill the selected shape built from layoutRectangle, with
		/// antialiasing, and ignore layoutGraphicsPath. Other types fill the given path, or the
		/// rectangle when no path is given. The brush is disposed after use.
		/// </summary>
		public override void Draw(System.Drawing.Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle)
		{
			Brush gradientBrush = GetGradientBrush(layoutRectangle);
			if (gradientBrush == null)
				return;

			if (IntToGradientType(info.List1) == GradientType.Polygon)
			{
				SmoothingMode oldSmoothing = g.SmoothingMode;
				g.SmoothingMode = SmoothingMode.AntiAlias;
				using (GraphicsPath gp = ShapeProvider.GetGraphicsPath(shapeType, layoutRectangle, 0, false))
				{
					g.FillPath(gradientBrush, gp);
				}
				// Restores the caller's smoothing mode.
				g.SmoothingMode = oldSmoothing;
			}
			else if (layoutGraphicsPath == null)
			{
				g.FillRectangle(gradientBrush, layoutRectangle);
			}
			else
			{
				g.FillPath(gradientBrush, layoutGraphicsPath);
			}
			gradientBrush.Dispose();
			gradientBrush = null;
		}
		/// <summary>
		/// Renders the current stops into a 2560×1 linear strip, then replaces each pixel's RGB
		/// with the strip colour at ten times its luma, keeping the source alpha. It forces the
		/// filter to a linear gradient at 0°, and that change remains after the call.
		/// </summary>
		private unsafe Bitmap ApplyGradientColorize(Bitmap srcImg)
		{
			GradientType = GradientType.Linear;
			Angle = 0;

			int width = srcImg.Width;
			int height = srcImg.Height;

			Bitmap bmGradient = MyImage.NewImage(2560, 1);
			
			Graphics g = Graphics.FromImage(bmGradient);
			Draw(g, new RectangleF(0, 0, bmGradient.Width, bmGradient.Height));
			
			g.Dispose();
			g = null;

			// Luma weights that sum to 1, so a white pixel's luma is 255.
			float m_redLumCoeff = 0.2125f;
			float m_greenLumCoeff = 0.7154f;
			float m_blueLumCoeff = 0.0721f;

			Bitmap b = (Bitmap)srcImg.Clone();

			BitmapData bData = Utility.LockBits(b, width, height);
			BitmapData sData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);

			// Both pointers advance four bytes per pixel. offset skips each row's stride padding;
			// it is taken from the source and applied to both bitmaps, which have the same size.
			int offset = sData.Stride - width * 4;

			byte* p = (byte*)(void*)sData.Scan0;
			byte* dst = (byte*)(void*)bData.Scan0;

			// for each line
			for (int y = 0; y < height; y++)
			{
				// for each pixel
				for (int x = 0; x < width; x++, dst += 4, p += 4)
				{
					// Luma of 0–255 times ten gives a strip column of about 0–2550, clamped to the
					// last column, 2559. A mid grey of 128 reads column about 1280, and white
					// reads about 2550.
					int s = (int)Math.Min(bmGradient.Width - 1, (10 * (m_redLumCoeff * (p[RGBA.R]) + m_greenLumCoeff * (p[RGBA.G]) + m_blueLumCoeff * (p[RGBA.B]))));
					Color color = Utility.GetPixel(bmGradient, s, 0);
					dst[RGBA.R] = color.R;
					dst[RGBA.G] = color.G;
					dst[RGBA.B] = color.B;
				}
				p += offset;
				dst += offset;
			}
			Utility.UnlockBits(b, bData);
			Utility.UnlockBits(srcImg, sData);
			return b;
		}
		/// <summary>
		/// Scales overall opacity and stop opacity, both in percent, to a 0–255 alpha with integer
		/// division: 100 and 100 give 255, and 50 and 100 give 127.
		/// </summary>
		private int GetAlpha(int i)
		{
			return opacity * COLOR_OPACITY[i] * 255 / 10000;
		}

	}
}
