using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// 
	/// Encapsulates a brush which is color painted to an image.  
	/// It can be a solid brush, a single color with sharp edges,
	/// or it can be a brush which combines back color with a fore
	/// color such as that available in photoshop.
	/// 
	/// This class is the abstract class which is inherited by all
	/// the brush tools available within your application
	/// </summary>
	public abstract class BasicBrush : Filter
	{
		/// <summary>
		/// Initializes the brush filter
		/// </summary>
		public override void Init()
		{
		}

		protected BrushTipType brushTip = BrushTipType.Circle;
		protected int hardness = 100;
		protected int tolerance = 10;
		protected Rectangle size;
		public HatchStyle hatchStyle;
		protected bool start = false;
		protected int count = 0;
		protected Color color = Color.White;
		public Color foreColor = Color.Black;
		public Color backColor = Color.White;
		public bool solid = true;
		protected bool randomColors = false;
		protected Brush brush = new SolidBrush(Color.Black);
		protected double[,,] defmap;
		protected double[,] factors;

		// Used for painting with any user supplied bitmap, or one of the supplied
		// standard shapes
		protected int[,] brushFactors;

		protected int prevX = -1;
		protected int prevY = -1;

		/// <summary>
		/// Constructor. It initializes the brush with the brush's
		/// color, width and height.  The brush is initialized as
		/// a solid brush, i.e. it has sharp edges without blending
		/// into the image where it is applied
		/// </summary>
		/// <param name="brushTip">Shape of the brush</param>
		/// <param name="hardness">Reduces the transparency of the brush,
		/// value ranges from 0 to 200</param>
		/// <param name="startColor">The starting color of the brush.  Defines the color
		/// of the brush when Random_Colors parameter is set to false</param>
		/// <param name="brushFactors">A matrix of brush values.  Only applicable
		/// for the brush BrushTipType type</param>
		public BasicBrush(BrushTipType brushTip, int hardness,
			int tolerance, Color startColor, int[,] brushFactors)
		{
			// Init runs before any property is set so a derived Init cannot overwrite constructor
			// values.
			Init();

			BrushTip = brushTip;
			Hardness = hardness;
			Tolerance = tolerance;
			// The tolerance and start color are stored but Airbrush passes 0 and white here and
			// sets its own color afterwards.
			StartColor = startColor;

			if ( brushFactors != null )
			{
				int w = brushFactors.GetLength(0);
				int h = brushFactors.GetLength(1);

				// The factor matrix is copied element by element so later changes to the caller's
				// array do not alter the brush.
				this.brushFactors = new int[w, h];

				for ( int i=0; i<w; i++ )
				{
					for ( int j=0; j<h; j++ )
					{
						this.brushFactors[i, j] = brushFactors[i, j];
					}
				}
			}

			else
				this.brushFactors = null;
		}


		/// <summary>
		/// Indicates if the brush has been activated.  Useful for mouse
		/// events animations etc where effects only have to be applied
		/// when mouse button is pressed
		/// </summary>
		public bool Start
		{
			get
			{
				return start;
			}

			// Setting Start, whether on or off, resets the stroke counter and the previous point
			// to -1, meaning no earlier point in this stroke.
			set
			{
				start = value;

				count = 0;

				prevX = -1;
				prevY = -1;
			}
		}

		/// <summary>
		/// Gets or sets the hardness of the brush.
		/// </summary>
		public int Hardness
		{
			get
			{
				return hardness;
			}
			set
			{
				// The cached falloff table depends on hardness, so it is dropped only when the
				// value really changes.
				if (hardness != value)
					factors = null;

				hardness = value;

			}
		}

		/// <summary>
		/// Gets or sets the size of the FillArea
		/// </summary>
		public Rectangle FillSize
		{
			get
			{
				return size;
			}
			set
			{
				// Only width and height affect the cached table; moving the rectangle keeps it.
				if ( value.Width != size.Width || value.Height != size.Height )
					factors = null;

				size = value;

			}
		}

		/// <summary>
		/// Gets or sets the brush tip.
		/// </summary>
		public BrushTipType BrushTip
		{
			get
			{
				return brushTip;
			}
			set
			{
				// Changing the tip always discards the cache, even when the same tip is assigned
				// again.
				factors = null;
				brushTip = value;
			}
		}

		/// <summary>
		/// Gets or sets the limit for matching a pixel
		/// with the region to be filled.
		/// </summary>
		public int Tolerance
		{
			get
			{
				return tolerance;
			}
			set
			{
				tolerance = value;
			}
		}

		/// <summary>
		/// Gets or sets the starting color used for the
		/// first brush stroke. Applies only when random
		/// colors property is applied
		/// </summary>
		public Color StartColor
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}

		/// <summary>
		/// Gets or sets the status of RandomColors.
		/// </summary>
		public bool Random_Colors
		{
			get
			{
				return randomColors;
			}
			set
			{
				randomColors = value;
			}
		}

		/// <summary>
		/// Sets a different color for the fore color, and back color and whether
		/// the brush should be a solid brush or a hatch brush
		/// </summary>
		/// <param name="foreColor">Fore color to be used</param>
		/// <param name="backColor">Back color to be used</param>
		/// <param name="solid">Specify true for a solid brush, or false
		/// for a hatch brush</param>
		/// <param name="hatchStyle">Hatch bushes can be of multiple styles,
		/// the best thing is to set the hatch type as DiagonalBrick</param>
		public void SetColors(Color foreColor, Color backColor,
			bool solid, HatchStyle hatchStyle)
		{
			this.foreColor = foreColor;
			this.backColor = backColor;
			this.solid = solid;
			this.hatchStyle = hatchStyle;

			// The old GDI brush is disposed before it is replaced so each call holds exactly one
			// brush.
			if (brush != null)
			{
				brush.Dispose();
				brush = null;
			}

			if (solid)
				brush = new SolidBrush(foreColor);
			else
				brush = new HatchBrush(hatchStyle, foreColor, backColor);
		}
	}
}
