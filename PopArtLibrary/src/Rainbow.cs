/*
 * Paints a rainbow arc onto a photo. A multi-stop gradient, loaded from an embedded XML
 * description at Init, is drawn inside a square on a new image the size of the source. Int1 sets
 * the square's horizontal position, mirrored from the right edge when Bool1 is set; Int2 sets the
 * horizon height and Int3 the square's size. Pixels below the horizon are made fully transparent,
 * the layer is Gaussian-blurred, then drawn over a copy of the source with opacity built from Int4
 * before the inherited ApplyBrush step.
 */
using ColorSpace;
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace PopArtLibrary
{
	public class Rainbow : Filter
	{
		public override void Init()
		{
			base.effectType = EffectType.虹;
			base.info.Initialize(base.effectType, false, true, true,
				new IntParameter(LanguageItem.配置, 25, -100, 100, LanguageItem.真ん中, "%"),
				new IntParameter(LanguageItem.位置, 60, 0, 100, LanguageItem.下, "%"),
				new IntParameter(LanguageItem.大きさ, 200, 1, 1000, LanguageItem.小さく, "%"),
				new IntParameter(LanguageItem.透過, 50, 0, 100, LanguageItem.薄く, ""),
				new BoolParameter(LanguageItem.反転, false, LanguageItem.即実行),
				null, null, null,
				null, null, null, null, null);
			// mcGradient.Open reads gradient stop colours, positions and opacities from this XML.
			// Each Init reloads it, so every new or cloned Rainbow gets its own configured
			// gradient.
			string xml = "<?xml version=\"1.0\"?><Filter name=\"MCGradient\"><FilterData><Int><Int1 name=\"Count\">9</Int1><Int2 name=\"Angle\">0</Int2></Int><Bool><Bool1 name=\"Alternating Colors\">False</Bool1></Bool><Color><Color1 name=\"Color1\">255,0,0</Color1><Color2 name=\"Color2\">255,128,0</Color2><Color3 name=\"Color3\">255,255,0</Color3><Color4 name=\"Color4\">128,255,0</Color4><Color5 name=\"Color5\">0,255,128</Color5><Color6 name=\"Color6\">0,255,255</Color6><Color7 name=\"Color7\">0,128,255</Color7><Color8 name=\"Color8\">0,0,255</Color8><Color9 name=\"Color9\">0,128,255</Color9><Color10 name=\"Color10\">0,255,255</Color10></Color><List><List1 name=\"Type\">1</List1></List><String /><Font><Family>Arial</Family><Size>10.0000</Size><FontStyle>Regular</FontStyle></Font><Ints /><Colors /><Points /><Filters /><BaseData><Opacity>100</Opacity><FrameWidth>0</FrameWidth><FrameHeight>0</FrameHeight><FrameShapeType>AcentricCircles</FrameShapeType><BrushIndex>0</BrushIndex><BrushInvert>False</BrushInvert></BaseData></FilterData><CustomData><X>50</X><Y>50</Y><Opacity>100</Opacity><Popart>0</Popart><ShapeType>Star5_1</ShapeType><Colors><Length>20</Length><C0>255,0,0</C0><C1>255,0,0</C1><C2>255,0,0</C2><C3>255,255,0</C3><C4>0,255,255</C4><C5>0,128,255</C5><C6>128,64,255</C6><C7>128,64,255</C7><C8>128,64,255</C8><C9>0,255,0</C9><C10>255,128,0</C10><C11>255,255,0</C11><C12>255,255,0</C12><C13>128,255,0</C13><C14>0,255,128</C14><C15>0,255,255</C15><C16>0,255,128</C16><C17>0,128,255</C17><C18>255,255,0</C18><C19>255,128,0</C19></Colors><Positions><Length>20</Length><F0>0.0000</F0><F1>0.2326</F1><F2>0.2463</F2><F3>0.2686</F3><F4>0.2919</F4><F5>0.3012</F5><F6>0.3140</F6><F7>0.3421</F7><F8>0.6842</F8><F9>0.7636</F9><F10>0.7895</F10><F11>0.7927</F11><F12>0.8421</F12><F13>0.8947</F13><F14>0.9474</F14><F15>1.0000</F15><F16>1.0000</F16><F17>1.0000</F17><F18>1.0000</F18><F19>1.0000</F19></Positions><Opacities><Length>20</Length><I0>0</I0><I1>0</I1><I2>100</I2><I3>100</I3><I4>100</I4><I5>50</I5><I6>25</I6><I7>0</I7><I8>0</I8><I9>100</I9><I10>100</I10><I11>100</I11><I12>100</I12><I13>100</I13><I14>100</I14><I15>100</I15><I16>100</I16><I17>100</I17><I18>100</I18><I19>100</I19></Opacities></CustomData></Filter>";
			this.mcGradient.Open(xml);
		}
		public override void RandomValues()
		{
			// The size is 100 plus a random amount, as a percentage of the larger image side.
			base.info.Int3 = 100 + Utility.Rand(this.rand, 201);
			base.info.Int4 = Utility.Rand(this.rand, 40, 21);
		}
		public override IFilter Clone()
		{
			return base.Clone(new Rainbow());
		}
		public override int GetParamCount()
		{
			return 12;
		}
		public override int GetParamMainIndex()
		{
			return 6;
		}
		/// <summary>
		/// Twelve presets vary only the size, from 200 to 310 in steps of 10. The main index 6
		/// gives 260.
		/// </summary>
		public override void SetParam(int index)
		{
			base.info.Int3 = 200 + 10 * index;
		}
		public override string GetParamName(int language, int index)
		{
			this.SetParam(index);
			// The label describes the third integer parameter, the size that SetParam just
			// changed.
			return base.info.TextInt1(language, 3);
		}
		/// <summary>
		/// Each instance owns its gradient; Init configures it and Apply draws it.
		/// </summary>
		private MCGradient mcGradient = new MCGradient();
		public Rainbow()
		{
			this.Init();
		}
		public unsafe override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			// Horizon row as a percentage of height, e.g. height 400 with Int2 60 gives 240.
			float horizonY = height;
			horizonY *= (float)base.info.Int2;
			horizonY /= 100f;
			float scale = base.info.Int3 / 100f;
			// The square follows the larger side, e.g. 600x400 at Int3 200 gives a 1200-pixel
			// square.
			float squareSize = Math.Max(scale * width, scale * height);
			Bitmap bitmap = MyImage.NewImage(srcImg);
			Graphics graphics = Graphics.FromImage(bitmap);
			if (base.info.Bool1)
			{
				// The mirrored layout measures Int1 from the right: with width 600 and Int1 25 the
				// right edge sits at 450, so x is 450 - 1200 = -750. In both layouts the top is
				// 0.4 of the square above the horizon, so only that top 40% of the square stays
				// visible.
				this.mcGradient.Draw(graphics, new RectangleF((float)width * (float)(100 - base.info.Int1) / 100f - squareSize, horizonY - 0.4f * squareSize, squareSize, squareSize));
			}
			else
			{
				this.mcGradient.Draw(graphics, new RectangleF((float)width * (float)base.info.Int1 / 100f, horizonY - 0.4f * squareSize, squareSize, squareSize));
			}
			// The Graphics object is released before LockBits takes direct access to the same
			// bitmap.
			graphics.Dispose();
			graphics = null;
			BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			int padding = bitmapData.Stride - width * 4;
			byte* ptr = (byte*)((void*)bitmapData.Scan0);
			int i = 0;
			while (i < height)
			{
				int j = 0;
				while (j < width)
				{
					// The test depends only on the row. Rows strictly below horizonY get alpha 0;
					// the horizon row itself keeps its alpha.
					if ((float)i > horizonY)
					{
						ptr[3] = 0;
					}
					j++;
					ptr += 4;
				}
				ptr += padding;
				i++;
			}
			Utility.UnlockBits(bitmap, bitmapData);
			// A wide blur softens both the colour bands and the hard cut at the horizon.
			GaussianBlur gaussianBlur = new GaussianBlur(75);
			gaussianBlur.Apply(ref bitmap);
			Bitmap result = (Bitmap)srcImg.Clone();
			graphics = Graphics.FromImage(result);
			// At full opacity the layer is drawn directly; other values go through image
			// attributes built from Int4.
			if (base.info.Int4 == 100)
			{
				graphics.DrawImage(bitmap, 0, 0);
			}
			else
			{
				ImageAttributes imageAttributes = MyGraphics.GetImageAttributes(base.info.Int4);
				graphics.DrawImage(bitmap, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel, imageAttributes);
				imageAttributes.Dispose();
				imageAttributes = null;
			}
			graphics.Dispose();
			graphics = null;
			Utility.DisposeImage(ref bitmap);
			return base.ApplyBrush(srcImg, result);
		}
	}
}
