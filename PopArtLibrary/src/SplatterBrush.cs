/*
 * Paints random paint-splatter marks with the base brush onto a bitmap. Apply(srcImg, orgImg)
 * draws on every third call while the brush is started, and Draw picks a pattern from the style
 * and random draws. The counted DrawSplatter overload places many blobs by passing rectangles to
 * the rectangle overload, which fills one blob, an optional drip and scattered droplets. Hardness
 * and the fore color are shared fields that these methods change for each blob and put back
 * afterwards. Apply(srcImg) on its own returns an untouched copy.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;
using System.Drawing.Drawing2D;

namespace PopArtLibrary
{
  public class SplatterBrush : BasicBrush
  {
    /// <summary>
    /// Pattern selector from 0 to STYLE_COUNT - 1; Draw and the blob code branch on it.
    /// </summary>
    private int style = 0;

    public override void Init()
    {
      this.effectType = EffectType.SPLATTERBRUSH;
    }

    public override IFilter Clone()
    {
      return new SplatterBrush(hardness, size, foreColor, backColor, solid, hatchStyle, randomColors, style);
    }

    /// <summary>
    /// The base gets a round tip and hardness h; the fill area, colors, random-color flag and style
    /// are then applied in that order.
    /// </summary>
    public SplatterBrush(int h, Rectangle fillSize, Color foreColor, Color backColor, bool solid, HatchStyle hatchStyle, bool randomColors, int style)
      : base(BrushTipType.ROUND, h, 0, Color.White, null)
    {
      Init();
      this.FillSize = fillSize;
      this.SetColors(foreColor, backColor, solid, hatchStyle);
      this.Random_Colors = randomColors;
      this.Style = style;
    }
    public static int STYLE_COUNT = 7;
    public int Style
    {
      get
      {
        return style;
      }
      set
      {
        // Values outside 0 to STYLE_COUNT - 1 are ignored, so the style keeps its last valid
        // value, which is 0 for a new brush.
        if (value >= 0 && value < STYLE_COUNT)
          style = value;
      }
    }

    /// <summary>
    /// offset starts at half the width (integer division) and becomes a quarter of that plus a
    /// random part bounded by three quarters of it minus spatterSize, with the bound kept at least
    /// 1; for width 100 and spatterSize 25 that is 12.5 plus Utility.Rand(rand, 12). A random angle
    /// in degrees, turned into radians, then places the point on that radius around the centre of
    /// size.
    /// </summary>
    private PointF GetXY(Rectangle size, float spatterSize)
    {
      float offset = size.Width / 2;
      offset = offset / 4.0f + Utility.Rand(rand, Math.Max( 1, (int)(offset * 3.0f / 4.0f - spatterSize)));
      float angle = Utility.Rand(rand, 360);
      return new PointF((float)(size.X + size.Width / 2 + offset * Math.Cos(angle * Math.PI / 180)), (float)(size.Y + size.Height / 2 + offset * Math.Sin(angle * Math.PI / 180)));
    }

    public override Bitmap Apply(Bitmap srcImg)
    {
      return (Bitmap)srcImg.Clone();
    }
    public override void Apply(Bitmap srcImg, Bitmap orgImg)
    {
      Graphics g;
      // Nothing is drawn until start is set; count then lets drawing happen on calls 1, 4, 7 and
      // so on, the calls where (count - 1) % 3 is 0.
      if (!start)
        return;
      count++;
      if (count == 1 || (count - 1) % 3 == 0)
      {
        try
        {
          g = Graphics.FromImage(srcImg);

          Draw(g);
          g.Dispose();
          g = null;

        }
        catch (Exception ex)
        {
          MyMsgBox.ErrorBoxDev(ex);
        }
      }
    }
    public void Draw(Graphics g)
    {
      // Hardness and the fore color are saved here because SetColors and the helpers overwrite
      // them for each blob; both are put back at the end.
      int h = hardness;
      Color color = foreColor;
      #region Change color
      try
      {
        if (solid)
        {
          // With random colors on and a random check passing, a random PMS color replaces the fore
          // color; otherwise the saved color is scaled by the factor ration.
          if (randomColors && Utility.Rand(rand, 2) == 0)
            SetColors(ColorSpace.PMS.RandomColor(rand, false), backColor, solid, hatchStyle);
          else
          {
            // If Utility.Rand returns 10 the factor is 1.00; at 20 it is 1.10, so a red of 240
            // becomes 264 and is clamped to 255. Alpha is forced to 255.
            float ration = (90 + Utility.Rand(rand, 21)) / 100.0f;
            SetColors(Color.FromArgb(255, Math.Max( 0, Math.Min( 255, (int)(color.R * ration))), Math.Max(0, Math.Min(255, (int)(color.G * ration))), Math.Max(0, Math.Min(255, (int)(color.B * ration)))), backColor, solid, hatchStyle);
          }
        }
      }
      catch(Exception ex)
      {
        MyMsgBox.ErrorBoxDev(ex);
      }
      #endregion
      try
      {
        g.SmoothingMode = SmoothingMode.AntiAlias;
        // Checks run top to bottom and the first match wins. Style 0 tries each pattern behind its
        // own random check and falls through to the last one; the other styles map directly: 5 and
        // 6 to the line-mode helper with either many small or fewer larger splats, 4 and 3 to
        // layered loose blobs, 2 to one or two full-size blobs and 1 to one full-size blob.
        if ((style == 0 && Utility.Rand(rand, 8) == 0) || ((style == 5 || style == 6) && Utility.Rand(rand, 2) == 0))
          DrawSplatter(g, Utility.Rand(rand, 20, 11), size.Width / 10.0f, true, 0);
        else if (style == 0 && Utility.Rand(rand, 8) == 0)
        {
          DrawSplatter(g, 3 + Utility.Rand(rand, 4), size.Width / 2.0f, true, 6);
        }
        else if ((style == 0 && Utility.Rand(rand, 6) == 0)||(style == 5 || style == 6))
        {
          DrawSplatter(g, 6 + Utility.Rand(rand, 7), size.Width / 4.0f, true, 8);
        }
        else if ((style == 0 && Utility.Rand(rand, 4) == 0) || style == 4)
        {
          // Three loose passes: 8 large blobs that may drip, then 40 at an eighth and 40 at a
          // sixteenth of the width with drips off.
          DrawSplatter(g, 8, size.Width / 4.0f, 8);
          DrawSplatter(g, 40, size.Width / 8.0f, 0);
          DrawSplatter(g, 40, size.Width / 16.0f, 0);
        }
        else if ((style == 0 && Utility.Rand(rand, 3) == 0) || style == 3)
        {
          DrawSplatter(g, 8, size.Width / 2.0f, 8);
          DrawSplatter(g, 8, size.Width / 4.0f, 8);
          DrawSplatter(g, 20, size.Width / 8.0f, 8);
          DrawSplatter(g, 40, size.Width / 16.0f, 0);
        }
        else if ((style == 0 && Utility.Rand(rand, 3) == 0) || (style == 2 && Utility.Rand(rand, 2) == 0))
        {
          if (style == 0)
          {
            // For style 0 both blobs go into a square inset by a quarter of the width; for a
            // 100-wide size at (0, 0) that is (25, 25, 75, 75). Its offsets and height both come
            // from the width.
            DrawSplatter(g, new RectangleF(size.X + size.Width / 4, size.Y + size.Width / 4, size.Width * 3/4, size.Width * 3/4), 1);
            DrawSplatter(g, new RectangleF(size.X + size.Width / 4, size.Y + size.Width / 4, size.Width * 3 /4, size.Width * 3 / 4), 1);
          }
          else
          {
            DrawSplatter(g, size, 1);
            DrawSplatter(g, size, 1);
          }
        }
        else if (style == 0 || style == 1 || style == 2)
        {
          if(style == 0)
          {
            DrawSplatter(g, new RectangleF(size.X + size.Width / 4, size.Y + size.Width / 4, size.Width * 3 /4, size.Width * 3 /4), 6);
            DrawSplatter(g, 2, size.Width / 8.0f, 6);
            DrawSplatter(g, 4, size.Width / 16.0f, 6);
          }
          else
            DrawSplatter(g, size, 1);
        }
      }
      catch (Exception ex)
      {
        MyMsgBox.ErrorBoxDev(ex);
      }
      // Restoring hardness undoes the per-blob values; the saved color is put back only for solid,
      // non-random use, so the color scaling does not compound from call to call, while a random
      // color stays set for the next call.
      hardness = h;
      if (!randomColors && solid)
      {
        SetColors(color, backColor, solid, hatchStyle);
      }
    }

    private void DrawSplatter(Graphics g, int count, float spatterSize, int drip)
    {
      DrawSplatter(g, count, spatterSize, false, drip);
    }
    /// <summary>
    /// Places count blobs around size. In line mode they follow a straight run or an arc; otherwise
    /// each of count tries may place one blob of fixed spatterSize at GetXY. Hardness is scaled for
    /// each blob and restored from tmpHardness at the end, also after a caught exception.
    /// </summary>
    private void DrawSplatter(Graphics g, int count, float spatterSize, bool line, int drip)
    {
      int tmpHardness = hardness;
      try
      {
        if (line)
        {
          // Style 6 always, and style 0 on a random check or when count is 24 or more, lays the
          // splats along a straight run; other styles use the arc below.
          if ((style == 0 && (Utility.Rand(rand, 2) == 0 || count >= 24)) || style == 6)
          {
            // The run starts at x 0 and a random y and steps across the width; for width 100,
            // spatterSize 10 and count 9, xStep is 10. The optional swap of x with y and of the
            // two steps flips which axis the run spans.
            float xStep = (size.Width - spatterSize) / count;
            float x = 0;
            float y = Random(size.Width - spatterSize);
            float yStep = Random(size.Width - y) / count;
            if (Utility.Rand(rand, 2) == 0)
            {
              float tmp = x;
              x = y;
              y = tmp;
              tmp = xStep;
              xStep = yStep;
              yStep = tmp;
            }
            for (int i = 0; i < count; i++)
            {
              PointF point = new PointF(size.X + x + i * xStep + Utility.Rand(rand, (int)xStep), size.Y + y + i * yStep + Utility.Rand(rand, (int)yStep));
              float currentSpatterSize = (spatterSize) / 2 + Random(spatterSize / 2);
              // The first and last splat may be doubled in size, giving larger drops at the ends
              // of the run.
              if (i == 0 || i == count - 1)
              {
                if (Utility.Rand(rand, 2) == 0)
                  currentSpatterSize *= 2;
              }
              // Smaller splats get lower hardness: with hardness 80, a splat of 10 and width 100
              // the value is (80 + 8) / 2 = 44.
              hardness = (int)((tmpHardness + tmpHardness * currentSpatterSize / size.Width) / 2.0f);
              DrawSplatter(g, new RectangleF(point.X, point.Y, currentSpatterSize, currentSpatterSize), drip);
            }
          }
          else
          {
            float start = Utility.Rand(rand, 360);
            // phase is the angular step in degrees; if the draw is 0 and count is 9 it is 10, so
            // the splats cover about 90 degrees. Each sits at half the width less up to half a
            // splat from the centre, near the rim of size.
            float phase = (90 + Utility.Rand(rand, 111)) / (float)count;
            for (int i = 0; i < count; i++)
            {
              float offset = size.Width / 2 - (spatterSize) / 2 + Random((spatterSize) / 2);
              float angle = (start + i * phase + Utility.Rand(rand, (int)phase)) % 360;
              PointF point = new PointF((float)(size.X + size.Width / 2 + offset * Math.Cos( angle * Math.PI / 180)), (float)(size.Y + size.Height / 2 + offset * Math.Sin( angle * Math.PI / 180)));
              float currentSpatterSize = (spatterSize) / 2 + Random((spatterSize) / 2);
              hardness = (int)((tmpHardness + tmpHardness * currentSpatterSize / size.Width) / 2.0f);
              DrawSplatter(g, new RectangleF(point.X, point.Y, currentSpatterSize, currentSpatterSize), drip);
            }
          }
        }
        else
        {
          // Loose mode: each iteration draws a blob only when its random check passes, so fewer
          // than count blobs may appear.
          for (int i = 0; i < count; i++)
          {
            if (Utility.Rand(rand, 2) == 0)
            {
              PointF point = GetXY(size, spatterSize);
              hardness = (int)((tmpHardness + tmpHardness * spatterSize / size.Width) / 2.0f);
              DrawSplatter(g, new RectangleF(point.X, point.Y, spatterSize, spatterSize), drip);
            }
          }
        }
      }
      catch (Exception ex)
      {
        MyMsgBox.ErrorBoxDev(ex);
      }
      hardness = tmpHardness;
    }
    private void DrawSplatter(Graphics g, RectangleF rect, int drip)
    {
      try
      {
        #region Init
        float x;
        float y;
        float w = 0;
        float h = 0;
        PointF[] pts;
        bool speckinessSquareStyle = false;
        // Style 1 never draws a drip, style 2 always tries one, and other styles try one only when
        // drip is above zero and a random check on drip passes; drip 0 turns it off.
        if (style == 1)
          speckinessSquareStyle = false;
        else if (style == 2)
          speckinessSquareStyle = true;
        else
          speckinessSquareStyle = (drip > 0 && Utility.Rand(rand, drip) == 0);
      #endregion
        if (speckinessSquareStyle)
        {
          #region splatter square style
          // The drip hangs from a point three eighths across the top of rect. vertHeigth scales
          // with a quarter of rect's width, tmpHeight is the drip's width and vertLineBottom its
          // length below vertLineTop.
          x = rect.X + rect.Width * 3.0f / 8.0f;
          y = rect.Y;
          float vertHeigth = Math.Max(1, rect.Width / 4.0f + Random(rect.Width / 12.0f));
          float vertLineX = Math.Max(1, x + vertHeigth / 10.0f + Random(vertHeigth * 3.0f / 4.0f));
          float tmpWidth = Math.Max(1, vertHeigth / 2.0f);
          float indent = Math.Max(1, vertHeigth / 10.0f);
          float tmpHeight = Math.Max(1, vertHeigth / 20.0f + Random(vertHeigth / 20.0f));
          float topheight = Math.Max(1, tmpHeight / 2.0f);
          float vertLineX2 = vertLineX + tmpHeight;
          float indentTop;
          float indentBottom;
          float vertLineTop = y + tmpWidth;
          float vertLineBottom = tmpWidth;
          // Styles 2 and 3, or a random check, allow a long drip of up to the rect height less
          // vertHeigth, sometimes doubled for styles 2 and 3; otherwise the extra length is
          // bounded by a third of the height.
          if (Utility.Rand(rand, 4) == 0 || style == 2 || style == 3)
          {
            vertLineBottom += Random(rect.Height - vertHeigth);
            if ((style == 2 || style == 3) && Utility.Rand(rand, 10) == 0)
              vertLineBottom = vertLineBottom * 2.0f;
          }
          else
            vertLineBottom += Random(rect.Height / 3.0f);
          // The length is averaged with a hardness-scaled copy: 40 at hardness 50 becomes (40 +
          // 20) / 2 = 30.
          vertLineBottom = (vertLineBottom + vertLineBottom * hardness / 100.0f) / 2.0f;

          // The drip is drawn only if it is longer than tmpWidth; otherwise w and h stay 0 and the
          // blob falls back to the default size below.
          if (vertLineBottom > tmpWidth)
          {
            // The 11 points go round the outline: 0 and 1 across the top, 2 to 5 down the right
            // side at one fifth, half, four fifths and the full length, 6 the rounded tip, and 7
            // to 10 back up the left side at the same heights. The random indents make the edges
            // wavy.
            pts = new PointF[11];
            pts[0] = new PointF(vertLineX, vertLineTop);
            pts[1] = new PointF(vertLineX2, vertLineTop);

            indentTop = indent * Utility.Rand(rand, -20, 40) / 100.0f;
            indentBottom = topheight * Utility.Rand(rand, 100, 60) / 100.0f;
            pts[10] = new PointF(vertLineX + indentTop - indentBottom, vertLineTop + vertLineBottom / 5.0f);
            pts[2] = new PointF(vertLineX2 + indentTop + indentBottom, vertLineTop + vertLineBottom / 5.0f);

            indentTop = indent * (-40 + Utility.Rand(rand, 80)) / 100.0f;
            indentBottom = topheight * (80 + Utility.Rand(rand, 40)) / 100.0f;
            pts[9] = new PointF(vertLineX + indentTop, vertLineTop + vertLineBottom / 2.0f);
            pts[3] = new PointF(vertLineX2 + indentTop + indentBottom, vertLineTop + vertLineBottom / 2.0f);

            indentTop = indent * (-40 + Utility.Rand(rand, 20)) / 100.0f;
            indentBottom = topheight * (80 + Utility.Rand(rand, 40)) / 100.0f;
            pts[8] = new PointF(vertLineX + indentTop, vertLineTop + 4.0f * vertLineBottom / 5.0f);
            pts[4] = new PointF(vertLineX2 + indentTop + indentBottom, vertLineTop + 4.0f * vertLineBottom / 5.0f);

            indentTop = indent * (-40 + Utility.Rand(rand, 10)) / 100.0f;
            indentBottom = topheight * Utility.Rand(rand, 100, 20) / 100.0f;
            pts[7] = new PointF(vertLineX + indentTop, vertLineTop + vertLineBottom);
            pts[5] = new PointF(vertLineX2 + indentTop + indentBottom, vertLineTop + vertLineBottom);
            pts[6] = new PointF(vertLineX + indentTop + topheight + indentBottom / 2.0f, vertLineTop + vertLineBottom + tmpHeight);

            // The transform is cleared so the drip hangs straight down; only the blob after it is
            // rotated.
            g.ResetTransform();
            g.FillClosedCurve(brush, pts, FillMode.Winding, 0.6f);
            // The blob moves onto a square of side vertHeigth starting at x, y and is sized a
            // little above vertHeigth; the drip starts at that square's vertical middle, so the
            // blob covers its top.
            rect = new RectangleF(x, y, vertHeigth, vertHeigth);
            w = vertHeigth + Random(vertHeigth / 4.0f);
            h = vertHeigth + Random(vertHeigth / 4.0f);
          }
          #endregion
        }
        // Without a drip the blob is a random fraction of rect's width; h equals w or, after a
        // random check, is three quarters of w plus a random part up to half of w.
        if (w == 0 || h == 0)
        {
          w = rect.Width / 6.0f + Random(rect.Width / 4.0f);
          h = w;
          if (Utility.Rand(rand, 4) != 0)
            h = w * 3.0f / 4.0f + Random(w / 2.0f);
        }
        // The blob is centred in rect and rotated by a random angle about its own centre.
        x = rect.X + (rect.Width - w) / 2.0f;
        y = rect.Y + (rect.Height - h) / 2.0f;
        Matrix transform = new Matrix();
        float angle = Utility.Rand(rand, 360);
        transform.RotateAt(angle, new PointF(x + w / 2, y + h / 2));
        g.ResetTransform();
        g.Transform = transform;
        #region Blob shape
        // The outline is an ellipse inset by a twentieth of w and h on each side, sampled at 36
        // points 10 degrees apart, with each radius scaled by randomOffset.
        RectangleF rectLess = new RectangleF(x + w / 20.0f, y + h / 20.0f, Math.Max(1, 18.0f * w / 20.0f), Math.Max(1, 18 * h / 20.0f));
        float cx = rectLess.Width / 2.0f;
        float cy = rectLess.Height / 2.0f;
        PointF point = new PointF(rectLess.X + cx, rectLess.Y + cy);
        double angleStep = Math.PI / 18.0;
        pts = new PointF[36];
        bool reduce = false;

        float randomOffset = 1;
        float rotateAngle = angle;
        for (int i = 0; i < pts.Length; i++)
        {
          // While a bulge is running, a point either repeats the previous factor and ends the
          // bulge or usually draws a new bulge factor. rotateAngle records the degree position
          // where the latest bulge started and later aims the droplets.
          if (reduce && Utility.Rand(rand, 2) == 0)
          {
            reduce = false;
            rotateAngle = i * 10;
          }
          else
          {
            if (Utility.Rand(rand, 20) == 0 || (reduce && Utility.Rand(rand, 4) != 0))
            {
              randomOffset = 100 + Utility.Rand(rand, 60);
              reduce = true;
              rotateAngle = i * 10;
            }
            else if(Utility.Rand(rand, 4) == 0)
            {
              randomOffset = 80 + Utility.Rand(rand, 40);
              reduce = false;
            }
            else
            { 
              randomOffset = 90 + Utility.Rand(rand, 20);
              reduce = false;
            }
            // The percentage is pulled toward 100 and turned into a factor: 140 at hardness 50
            // gives 100 + 40 * 75 / 125 = 124, a factor of 1.24; at hardness 100 the full 40
            // remains.
            randomOffset = (100 +(randomOffset - 100)*(25 + hardness)/125)/ 100;
          }
          pts[i] = new PointF((float)(point.X + cx * Math.Cos(i * angleStep) * randomOffset), 
            (float)(point.Y + cy * Math.Sin(i * angleStep) * randomOffset));
        }
        g.FillClosedCurve(brush, pts, FillMode.Winding, 0.8f);
        #endregion

        #region small ellipses
        // wh is half the mean of w and h. The droplet count grows with hardness and the width of
        // size: hardness 40 gives 60, and a width of 50 adds 60 * 50 / 100 = 30, for 90.
        float wh = (w + h) / 4.0f;
        angle = rotateAngle;
        int smallEllipsesCount = 3 * hardness / 2;
        smallEllipsesCount += smallEllipsesCount * size.Width / 100;
        for (int i = 0; i < smallEllipsesCount; i++)
        {
          float ellipseRadius = wh * 9.0f / 10.0f + Random(wh * hardness / 200);
          float ellipseWidth = Random(wh * hardness / 200);
          float ellipseHeight = Random(wh * hardness / 200);
          if (Utility.Rand(rand, 2) == 0)
            ellipseHeight = ellipseWidth;
          if (Utility.Rand(rand, 4) == 0)
          {
            ellipseRadius = ellipseRadius + Utility.Rand(rand, (int)ellipseRadius);
            ellipseWidth = ellipseWidth / Utility.Rand(rand, 1, 4);
            ellipseHeight = ellipseHeight / Utility.Rand(rand, 1, 4);
          }
          else if (Utility.Rand(rand, 4) == 0)
          {
            ellipseRadius += Utility.Rand(rand, (int)ellipseRadius);
            ellipseWidth /= (6 + Utility.Rand(rand, 11));
          }
          else
          {
            ellipseRadius += Utility.Rand(rand, (int)ellipseRadius);
            float ellipseScale = Utility.Rand(rand, 6, 11);
            ellipseWidth /= ellipseScale;
            ellipseHeight /= ellipseScale;

          }
          // Otherwise the previous angle is kept, so consecutive droplets can line up in one
          // direction; when redrawn, the angle lands near rotateAngle or anywhere.
          if (Utility.Rand(rand, 2) != 0)
          {
            if (Utility.Rand(rand, 8) == 0)
              angle = rotateAngle - 30.0f + Utility.Rand(rand, 60);
            else
              angle = Utility.Rand(rand, 360);
          }
          // Droplets sit on a circle of radius ellipseRadius around the centre of rect, which is
          // also the blob's centre.
          x = rect.X + rect.Width / 2.0f + (float)(ellipseRadius * Math.Cos(2 * Math.PI * angle / 360.0));
          y = rect.Y + rect.Height / 2.0f + (float)(ellipseRadius * Math.Sin(2 * Math.PI * angle / 360.0));
          // Width is kept no larger than height, so the rotation by angle + 90 lines the long axis
          // up with the radial direction.
          if (ellipseWidth > ellipseHeight)
          {
            float tmp = ellipseWidth;
            ellipseWidth = ellipseHeight;
            ellipseHeight = tmp;
          }
          transform.Reset();
          transform.RotateAt(angle + 90, new PointF(x, y));
          g.ResetTransform();
          g.Transform = transform;
          // A non-round droplet may, on a random check, become a three-point closed curve instead
          // of an ellipse.
          if (Utility.Rand(rand, 3) == 0 && ellipseHeight != ellipseWidth)
          {
            pts = new PointF[]{ 
              new PointF( x + ellipseWidth / 4.0f + Utility.Rand(rand, (int)ellipseWidth / 4), y + ellipseHeight), 
              new PointF( x + ellipseWidth, y - Utility.Rand(rand, (int)ellipseHeight / 4)), 
              new PointF( x, y - Utility.Rand(rand, (int)ellipseHeight / 4))};
            g.FillClosedCurve(brush, pts, FillMode.Winding, 0.8f);
          }
          else
            g.FillEllipse(brush, new RectangleF(x, y, ellipseWidth, ellipseHeight));
        }
        #endregion
      }
      catch (Exception ex)
      { 
        MyMsgBox.ErrorBoxDev(ex);
      }
    }
    /// <summary>
    /// Wraps Utility.Rand with a float bound truncated to int; a bound of zero or less, as tiny
    /// rects produce, falls back to Utility.Rand(rand, 2) so the call never gets a non-positive
    /// bound.
    /// </summary>
    private float Random(float max)
    {
      if (max <= 0)
        return Utility.Rand(rand, 2);
      return Utility.Rand(rand, (int)max);
    }
  }
}
