using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace PopArtLibrary
{
	/// <summary>
	/// 
	/// Adds a colored aura to an image.  Shake the mouse very fast for a sprayier effect.  
	/// Useful for coloring black and white images
	/// 
	/// </summary>
	public class Airbrush : BasicBrush
	{
		public override void Init()
		{
			effectType = RenleZa.EffectType.ImageDecorations;
		}

		/// <summary>
		/// Clones this filter.
		/// </summary>
		/// <returns>Return a clone of this filter.</returns>
		public override RenleZa.IFilter Clone()
		{
			return new Airbrush(this.BrushTip, this.Hardness, this.FillSize, this.BrushColor, this.brushFactors);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="brushType">Brush shape, provide any element of RenleZa.BrushTipType</param>
		/// <param name="hardness">A number between 0 to 200, it determines the 
		/// reduction of transparency for the brush.  Providing a high value
		/// will create a darker brush which has a lesser blending capability</param>
		/// <param name="fillSize">Size of the pixel painting area</param>
		/// <param name="brushColor">Brush color. In general white is used
		/// for aura like effects</param>
		/// <param name="brushFactors">A matrix of brush values. Applicable
		/// only for BrushTipType.Tip</param>
		public Airbrush(RenleZa.BrushTipType brushType, int hardness, Rectangle fillSize, Color brushColor, int[,] brushFactors)
			: base(brushType, hardness, 0, Color.White, brushFactors)
		{
			Init();
			this.FillSize = fillSize;
			this.BrushColor = brushColor;
		}


		/// <summary>
		/// Gets or sets the color of the brush.
		/// </summary>
		public Color BrushColor
		{
			get
			{
				return foreColor;
			}
			set
			{
				foreColor = value;
			}
		}

		/// <summary>
		/// Applies this filter over the supplied image.
		/// </summary>
		/// <param name="srcImg">The source image to be processed.</param>
		/// <returns>Returns the filtered image.</returns>
		public override Bitmap Apply(System.Drawing.Bitmap srcImg)
		{
			Bitmap resImg = (Bitmap)srcImg.Clone();

			return resImg;
		}

		public override unsafe void Apply(Bitmap srcImg, Bitmap orgImg)
		{
			// Painting happens only between the Start toggles; outside a stroke the call leaves
			// the bitmap untouched.
			if ( start == false )
				return;

			try
			{
				// width of square
				int width = size.Width;
				int startX = size.X;
				int startY = size.Y;
				// The square is one pixel wider than FillSize so the circle of radius width/2
				// fits; for a width of 20 the loops run 21 by 21 and the radius is 10.5.
				width += 1;
				// radius of circle
				double radius = width / 2.0;
				// radius * radius
				double pyth = radius * radius;

				// Hardness grows as its 1.5 power; hardness 100 gives 100*10/1000 = 1, hardness 49
				// gives 49*7/1000 = 0.343, the peak blend weight at the centre.
				double power = hardness * Math.Sqrt(hardness)/1000;
				bool computeFactors = false;

				// if "Tip" type brush is enabled and user is supplying a factor
				// matrix for it
				if ( brushTip == RenleZa.BrushTipType.Tip && brushFactors != null )
				{
					// factor matrix size should be twice the size of the brush size
					if ( brushFactors.GetLength(0) == 2 * size.Width )
					{
						// A factor matrix twice the brush width is centred on the brush origin by
						// shifting half a width and height up and left.
						startX = size.X - size.Width / 2 ;
						startY = size.Y - size.Height / 2;
						width = 2 * size.Width;
					}
				}
					// for normal circle brush compute the air sprayness factors
					// only once
				else
				{
					// Factors are computed on the first stroke after size, hardness or tip
					// changes; those setters clear the array, which makes a new one here.
					if ( factors == null )
					{
						factors = new double[width, width];
						computeFactors = true;
					}
				}

				BitmapData srcData = RenleZa.Utility.LockBits(srcImg,
					ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

				byte* org_img = (byte*)srcData.Scan0.ToPointer();

				for ( int i=0; i<width; i++ )
				{
					// Rows and columns outside the bitmap are skipped, so a brush partly off the
					// edge paints only the visible part.
					if ( startY + i < 0 || startY + i >= srcImg.Height )
						continue;
					else
					{
						double ypyth = (i-radius)*(i-radius);

						for ( int j=0; j<width; j++ )
						{
							if ( startX + j < 0 || startX + j >= srcImg.Width )
								continue;
							else
							{
								byte *sip = org_img + (srcData.Stride * (startY+i)) +  ((startX+j) * 4);

								// If tip type brush is enabled and use supplies a
								// factor matrix for it.
								if ( brushTip == RenleZa.BrushTipType.Tip && brushFactors != null )
								{
									if ( j >= 0 && j < brushFactors.GetLength(0) && i >= 0 && i <
										brushFactors.GetLength(1) && brushFactors[j, i] > 0)
									{
										// A factor of 255 at hardness 100 gives f = 1, full fore
										// color; hardness 200 doubles f, making g negative and the
										// Min(255) clamp matter.
										double f = hardness * brushFactors[j, i]/(100*255.0);
										double g = 1 - f;
										sip[2] = (byte)Math.Max(0, Math.Min(255, (f * foreColor.R + g * sip[2] )));
										sip[1] = (byte)Math.Max(0, Math.Min(255, (f*foreColor.G + g*sip[1])));
										sip[0] = (byte)Math.Max(0, Math.Min(255, (f*foreColor.B + g*sip[0])));
										// Alpha moves toward opaque by f, plus one, so repeated
										// strokes slowly raise opacity even where f is small.
										sip[3] = (byte)Math.Min(255, ( f * 255 + g * sip[3] + 1 ) );
									}

								}
									// for standard circular brushes compute the sprayness factor
									// at the first time of usage, and store it, so that its not
									// needed to compute later
								else if ( brushTip == RenleZa.BrushTipType.Circle || brushFactors == null )
								{
									double xpyth = (j-radius)*(j-radius);
									double d = xpyth + ypyth;
									double dist = Math.Sqrt(d);
							
									if ( dist <= radius )
									{							
										double f = 1;
										double g;

										// At hardness 100 or above f stays 1 and the cached table
										// is neither filled nor read.
										if ( hardness < 100 )
										{
											if ( computeFactors == true )
											{
												// Weight falls off with squared distance: power at
												// the centre, zero at the rim when power is 1.
												double p1 = power - (power * d)/pyth;
												f = Math.Min( 1, p1 );

												// The outer one-pixel ring is scaled by its
												// remaining distance to the rim to soften the edge.
												if ( dist > radius - 1 )
													f *=(radius - dist );

												factors[j,i] = f;
											}
											else
											{
												f = factors[j,i];
											}
										}

										g = 1 - f;
										sip[2] = (byte)Math.Min(255, (f * foreColor.R + g * sip[2] ));
										sip[1] = (byte)Math.Min(255, (f*foreColor.G + g*sip[1]));
										sip[0] = (byte)Math.Min(255, (f*foreColor.B + g*sip[0]));
										sip[3] = (byte)Math.Min(255, ( f * 255 + g * sip[3] + 1 ) );
									}
								}

									// for supplied custom brushes, compute the sprayness factor
									// at the first time of usage, and store it, so that its not
									// needed to compute later
								else
								{
									double f = 1;
									if ( hardness < 100 )
									{
										if ( computeFactors == true )
										{
											// Custom shapes use a square falloff based on the
											// larger of the horizontal and vertical distance from
											// the centre.
											double p1  = power - power * Math.Max(Math.Abs(j-radius),
												Math.Abs(i-radius))/radius;
											f = Math.Min( 1, p1 );

											factors[j,i] = f;
										}
										else
										{
											f = factors[j,i];

										}
									}

									double g = 1 - f;
									sip[2] = (byte)Math.Min(255, (f * foreColor.R + g * sip[2] ));
									sip[1] = (byte)Math.Min(255, (f*foreColor.G + g*sip[1]));
									sip[0] = (byte)Math.Min(255, (f*foreColor.B + g*sip[0]));
									sip[3] = (byte)Math.Min(255, ( f * 255 + g * sip[3] + 1 ) );
								}
							}
						}
					}
				}
				// Cells outside the bitmap were skipped, so the factors are computed again on the
				// next dab.
				if ( computeFactors == true && ( startX < 0 || startY < 0 || startX + width > srcImg.Width || startY + width > srcImg.Height ) )
					factors = null;
				// Unlock runs only on success; an exception inside the loop goes to the catch with
				// the bitmap still locked.
				RenleZa.Utility.UnlockBits(srcImg, srcData);

			}

			catch (Exception exc)
			{
				RenleZa.MyMsgBox.ErrorBoxDev(exc);
			}

		}
	}
}
