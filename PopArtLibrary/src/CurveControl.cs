/*
 * Implements an editable per-channel transfer curve: each channel keeps a sorted map from input
 * entry to output entry, both running from 0 to entries-1, and the control paints every channel's
 * interpolated curve over a grid with its control points. Mouse handling edits those maps
 * directly. OnMouseMove hit-tests points while idle; OnMouseDown picks which channels a drag
 * affects and lifts a grabbed point out; further moves re-insert it at the cursor. ValueChanged is
 * raised when a point is removed on press, and otherwise once on release after a drag that changed
 * something. CoordinatesChanged fires on every move and on leave. Subclasses fix the channel
 * count, entry count, colours and selection mask.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using RenleZa;
using System.Collections.Generic;

namespace PopArtLibrary
{
	/// <summary>
	/// Subclasses must assign mask and visualColors and then call ResetControlPoints in their
	/// constructor, because the base constructor creates neither and painting indexes all three
	/// arrays per channel.
	/// </summary>
	public abstract class CurveControl : UserControl
	{
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// True only while a left-button drag is editing points; OnMouseMove clears it if it sees
		/// no button held.
		/// </summary>
		private bool tracking = false;
		/// <summary>
		/// Per channel, a point that the dragged point has temporarily overwritten: X is its key
		/// (-1 when none) and Y its original value, restored once the drag moves off that key.
		/// </summary>
		private System.Drawing.Point[] ptSave;
		/// <summary>
		/// Per channel, the index in controlPoints of the point under the mouse, or -1; it drives
		/// the enlarged drawing and tells OnMouseDown which point was grabbed.
		/// </summary>
		private int[] pointsNearMousePerChannel;
		/// <summary>
		/// Per channel, whether the current drag edits it; set on mouse down.
		/// </summary>
		private bool[] effectChannel;
		/// <summary>
		/// Set when a drag changed a curve so OnMouseUp raises ValueChanged once instead of on
		/// every move.
		/// </summary>
		private bool valueChanged = false;

		/// <summary>
		/// One sorted map per channel from input entry (key) to output entry (value); keys are
		/// unique, so two points can never share an x position.
		/// </summary>
		protected SortedList<int, int>[] controlPoints;
		protected int channels;
		protected int entries;
		protected bool curve = true;
		protected Color[] visualColors;
		/// <summary>
		/// Per channel selection: only selected channels are hit-tested, edited and drawn with
		/// larger points.
		/// </summary>
		protected bool[] mask;

		int[] curvesInvalidRange = new int[] {int.MaxValue, int.MinValue};
		/// <summary>
		/// Last mouse position in client pixels; int.MinValue in both coordinates means the mouse
		/// is outside and no hairline is drawn.
		/// </summary>
		System.Drawing.Point lastMouseXY = new System.Drawing.Point(int.MinValue, int.MinValue);
		/// <summary>
		/// Key under the mouse at the previous event, used during a drag to find and remove the
		/// point being moved; -1 when the mouse has left.
		/// </summary>
		int lastKey = -1;
		int lastValue = -1;

		public abstract ColorTransferMode ColorTransferMode
		{
			get;
		}

		public SortedList<int, int>[] ControlPoints
		{
			get
			{
				return controlPoints;
			}
			set
			{
				// Replacing the maps may not change the channel count, since the other per-channel
				// arrays were sized in the constructor.
				if (value.Length != controlPoints.Length)
				{
					throw new ArgumentException("value must have a matching channel count", "value");
				}

				controlPoints = value;
				Invalidate();
			}
		}

		public int Channels
		{
			get
			{
				return channels;
			}
		}

		public int Entries
		{
			get
			{
				return entries;
			}
		}

		/// <summary>
		/// Draws a smooth curve if true; otherwise linear
		/// </summary>
		[
		DefaultValue(true),
		]
		public bool Curve
		{
			get
			{
				return curve;
			}
			set
			{
				curve = value;
				Invalidate();
			}
		}

		public Color GetVisualColor(int channel)
		{
			return visualColors[channel];
		}

		public void SetSelected(int channel, bool val)
		{
			mask[channel] = val;
			Invalidate();
		}

		public bool GetSelected(int channel)
		{
			return mask[channel];
		}

		/// <summary>
		/// Fixes the channel and entry counts for the control's lifetime and marks no point as near
		/// the mouse in any channel.
		/// </summary>
		protected internal CurveControl(int channels, int entries)
		{
			// Store control parameters
			SetStyle(
				ControlStyles.UserPaint |
				ControlStyles.ResizeRedraw |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer,
				true);

			this.channels = channels;
			this.entries = entries;
			InitializeComponent();
			new SortTabIndex().Sort(this);
			pointsNearMousePerChannel = new int[channels];

			for (int i = 0; i < channels; ++i)
			{
				pointsNearMousePerChannel[i] = -1;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
					components = null;
				}
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		void InitializeComponent()
		{
			SuspendLayout();
			this.BackColor = Color.White;
			this.Name = "CurveControl";
			ResumeLayout(false);

		}
		#endregion

		public event EventHandler ValueChanged;

		protected virtual void OnValueChanged()
		{
			Utility.RaiseEvent(this, ValueChanged);
		}

		public event EventHandler CoordinatesChanged;

		protected virtual void OnCoordinatesChanged()
		{
			Utility.RaiseEvent(this, CoordinatesChanged);
		}

		/// <summary>
		/// Resets every channel to the identity line, with just the two end points (0,0) and
		/// (entries-1, entries-1); editing never removes these two keys, although dragging can
		/// change their values.
		/// </summary>
		public void ResetControlPoints()
		{
			controlPoints = new SortedList<int, int>[Channels];
			for (int i = 0; i < Channels; ++i)
			{
				SortedList<int, int> channel = new SortedList<int, int>();
				channel.Add(0, 0);
				channel.Add(Entries - 1, Entries - 1);
				controlPoints[i] = channel;
			}

			Invalidate();
			OnValueChanged();
		}

		void DrawToGraphics(Graphics g)
		{
			Pen pen = new Pen(ForeColor, 1);
			Pen gridLinePen = new Pen(Color.FromArgb(128, 128, 128, 128), 1);
			Pen hairline = new Pen(Color.FromArgb(128, 0, 0, 255), 1);
			g.SmoothingMode = SmoothingMode.None;

			g.Clear(Color.White);

			Rectangle rectControl = ClientRectangle;
			int wid = rectControl.Width;
			int hei = rectControl.Height;
			int blocks = 10;
			// Shrinks by one pixel so the ramp and grid sit inside the client area; curve and
			// point coordinates below use the full client size instead.
			rectControl.Inflate(-1, -1);

			// Draw a hairline where the mouse is
			if (lastMouseXY.Y >= 0)
			{
				// The crosshair follows the mouse and is drawn only after a move has stored a
				// non-negative position.
				g.DrawLine(hairline, 0, lastMouseXY.Y, Width, lastMouseXY.Y);
			}

			if (lastMouseXY.X >= 0)
			{
				g.DrawLine(hairline, lastMouseXY.X, 0, lastMouseXY.X, Height);
			}

			// Draw a ramp prettier than VB's backcolor
			SolidBrush brush = new SolidBrush(Color.FromArgb(0, 0, 0));
			for (int x = 0; x < wid; ++x)
			{
				for (int y = 0; y < hei; ++y)
				{
					// Shades only an 8-pixel strip on the left and the bottom edge, filling one
					// pixel at a time.
					if (x < 8/*BrightnessWidth*/ || y > hei - 9/*BrightnessWidth*/)
					{
						// The tone grows to the right and upward; with wid 256, the pixel x=0,
						// y=hei-1 gives 255*1/256 = 0 (black), and the value is clamped at 255
						// near the far corners.
						int tone = Utility.ClampToByte(255 * (x + (hei - y)) / wid);
						brush.Color = Color.FromArgb(tone, tone, tone);
						g.FillRectangle(brush, rectControl.Left + x, rectControl.Top + y, 1, 1);
					}
				}
			}

			gridLinePen.DashStyle = DashStyle.Dash;

			// Draws 9 dashed lines each way, dividing the area into a 10 by 10 grid.
			for (int i = 1; i < blocks; ++i)
			{
				float nx = (float)rectControl.Left + (float)i * (float)wid / blocks;
				float ny = (float)rectControl.Top + (float)i * (float)hei / blocks;

				g.DrawLine(
					gridLinePen,
					Point.Round(new PointF(nx, rectControl.Top)),
					Point.Round(new PointF(nx, rectControl.Bottom)));

				g.DrawLine(
					gridLinePen,
					Point.Round(new PointF(rectControl.Left, ny)),
					Point.Round(new PointF(rectControl.Right, ny)));
			}

			// Dashed diagonal from bottom-left to top-right, which is where an identity curve
			// lies.
			g.DrawLine(gridLinePen, rectControl.Left, rectControl.Bottom, rectControl.Right, rectControl.Top);

			// Everything else (e.g. spline drawing, control points) can be anti-aliased
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

			float controlWidth = this.ClientRectangle.Width;
			float controlHeight = this.ClientRectangle.Height;

			for (int i = 0; i < channels; ++i)
			{
				SortedList<int, int> channel = this.controlPoints[i];
				int pointCount = channel.Count;
				Color visualColor = GetVisualColor(i);
				Pen visualPen = new Pen(visualColor, 1);
				Pen visualPenThin = new Pen(visualColor, 1);
				brush.Color = visualColor;
				SolidBrush brushEmptySquare = new SolidBrush(Color.White);
				SplineInterpolator interp = new SplineInterpolator(this.curve);

				IList<int> keys = channel.Keys;
				IList<int> values = channel.Values;
				// The interpolated curve is sampled once per entry, so a 1000-entry channel draws
				// a 1000-point polyline however wide the control is.
				PointF[] pts = new PointF[entries];

				for (int j = 0; j < pointCount; ++j)
				{
					interp.Add(keys[j], values[j]);
				}

				for (int j = 0; j < pts.Length; ++j)
				{
					pts[j].X = j * (controlWidth - 1) / (Entries - 1);
					// Output values are flipped so 0 is at the bottom and clamped into
					// 0..entries-1 before scaling; with 256 entries and a 256-pixel height, value
					// 255 maps to y 0 and value 0 to y 255.
					pts[j].Y = (float)Utility.Clamp(Entries - 1 - interp.Interpolate(j), 0d, (double)(Entries - 1)) * (controlHeight - 1) / (Entries - 1);
				}

				visualPenThin.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
				g.DrawLines(visualPenThin, pts);

				for (int j = 0; j < pointCount; ++j)
				{
					float x = keys[j] * (controlWidth - 1) / (Entries - 1);
					float y = (Entries - 1 - values[j]) * (controlHeight - 1) / (Entries - 1);
					bool active = mask[i] && (pointsNearMousePerChannel[i] == j);
					// A selected channel's point under the mouse is drawn with radius 4 and a
					// white fill, other points of a selected channel with radius 3, and unselected
					// channels with radius 2.
					float radius = active ? 4 : (mask[i] ? 3 : 2);
					RectangleF rect = Utility.RectangleFromCenter(new PointF(x, y), radius);
					g.FillEllipse(active ? brushEmptySquare : brush, rect);
					g.DrawEllipse(active ? visualPen : visualPenThin, rect);
				}

				visualPen.Dispose();
				visualPenThin.Dispose();
			}

			pen.Dispose();
			gridLinePen.Dispose();
			hairline.Dispose();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			DrawToGraphics(e.Graphics);
			base.OnPaint(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			float controlWidth = ClientRectangle.Width;
			float controlHeight = ClientRectangle.Height;

			// Maps pixel x to the nearest entry by adding 0.5 before truncating; with a width of
			// 256 and 256 entries, x=100 gives 100.5, so key 100.
			int key = (int)Utility.Clamp(0.5f + e.X * (entries - 1) / (controlWidth - 1), 0, Entries - 1);

			this.ptSave = new Point[this.channels];
			for (int i = 0; i < this.channels; ++i)
			{
				this.ptSave[i].X = -1;
			}

			if (e.Button != MouseButtons.None)
			{
				// Any button starts an edit on the channels with a point near the mouse, but only
				// the left button keeps tracking for the later moves.
				this.tracking = (e.Button == MouseButtons.Left);
				this.lastKey = key;

				bool mouseIsOnAnyPoint = false;
				this.effectChannel = new bool[this.channels];
				for (int i = 0; i < this.channels; ++i)
				{
					SortedList<int, int> channel = this.controlPoints[i];
					int index = this.pointsNearMousePerChannel[i];
					bool pointExists = (index >= 0);
					// This is the point's key (its input position), not its output value.
					int pointValue = pointExists ? channel.Keys[index] : index;
					mouseIsOnAnyPoint |= pointExists;
					this.effectChannel[i] = pointExists;
					// A grabbed point in a selected channel is removed unless it is an end point;
					// with the left button the OnMouseMove call below puts it back at the cursor,
					// and with any other button it stays deleted.
					if (this.mask[i] && pointExists && (pointValue > 0 && pointValue < entries - 1))
					{
						channel.RemoveAt(index);
						OnValueChanged();
					}
				}

				// Clicking away from every point makes all channels take part, so the move below
				// adds a new point to each selected channel.
				if (!mouseIsOnAnyPoint)
					for (int i = 0; i < this.channels; ++i)
						this.effectChannel[i] = true;

			}

			// Applies the press position at once, so a click alone inserts or places a point.
			OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if ((e.Button & MouseButtons.Left) != MouseButtons.None &&
				tracking == true)
			{
				tracking = false;
				lastKey = -1;
			}

			if (valueChanged)
			{
				valueChanged = false;
				OnValueChanged();
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			lastMouseXY = new Point(e.X, e.Y);
			float controlWidth = this.ClientRectangle.Width;
			float controlHeight = this.ClientRectangle.Height;

			// With 256 entries and a 256-pixel square, x=100 gives key 100, and y=0 gives 255.5,
			// truncated to 255, so the top edge is the largest value.
			int key = (int)Utility.Clamp(0.5f + e.X * (Entries - 1) / (controlWidth - 1), 0f, Entries - 1);
			int value = (int)Utility.Clamp(0.5f + Entries - 1 - e.Y * (entries - 1) / (controlHeight - 1), 0f, Entries - 1);

			Invalidate();

			// A release that happened outside the control leaves tracking set; a move with no
			// button ends the drag here.
			if (tracking && e.Button == MouseButtons.None)
			{
				tracking = false;
			}

			if (tracking)
			{
				bool invalidated = false;

				for (int i = 0; i < channels; ++i)
				{
					SortedList<int, int> channel = controlPoints[i];
					pointsNearMousePerChannel[i] = -1;

					if (this.mask[i] && this.effectChannel[i])
					{
						int index = channel.IndexOfKey(lastKey);

						// Check for cross-over
						if (ptSave[i].X >= 0 && ptSave[i].X != key)
						{
							// The drag has left a key whose point it had overwritten: put that
							// point's original value back, and since the dragged point's old key
							// was that point, skip removing it.
							channel[ptSave[i].X] = ptSave[i].Y;
							ptSave[i].X = -1;
							invalidated = true;
						}
						else if (lastKey > 0 && lastKey < Entries - 1 && index >= 0 && key != lastKey)
						{
							// Removes the dragged point from its previous key before re-adding it
							// at the new key, so a drag moves one point instead of leaving a
							// trail; end keys are never removed.
							channel.RemoveAt(index);
						}

						if (key >= 0 && key < Entries)
						{
							int newValue = Utility.Clamp(value, 0, Entries - 1);
							int posExisting = channel.IndexOfKey(key);

							// Entering a key that already holds a point saves that point's value
							// so it can be restored when the drag moves on.
							if (posExisting >= 0 && key != lastKey)
							{
								ptSave[i].X = key;
								ptSave[i].Y = channel.Values[posExisting];
							}
							if (posExisting < 0 || channel[key] != newValue)
							{
								channel[key] = newValue;
								invalidated = true;
							}

							// Keeps the dragged point drawn as the active one after the insert
							// shifted the list indices.
							pointsNearMousePerChannel[i] = channel.IndexOfKey(key);
						}
					}
				}

				// Update paints synchronously so the curve follows the mouse; ValueChanged is
				// deferred to mouse up.
				if (invalidated)
				{
					Update();
					valueChanged = true;
				}
			}
			else
			{
				this.pointsNearMousePerChannel = new int[channels];
				for (int i = 0; i < channels; ++i)
				{
					SortedList<int, int> channel = controlPoints[i];

					// Distance is measured in entry units, not pixels; squared distances up to 50
					// count, so a point 7 keys away and 1 value away (49 + 1 = 50) still counts,
					// and the nearest one wins.
					int nearestToMouseSqr = 51;
					int testPointNearestMouse = -1;
					if (this.mask[i])
					{
						for (int j = 0; j < channel.Count; ++j)
						{
							int testPointDistanceToMouseSqr = 0;
							int difference = 0;

							difference = channel.Keys[j] - key;
							testPointDistanceToMouseSqr += difference * difference;
							difference = channel.Values[j] - value;
							testPointDistanceToMouseSqr += difference * difference;
							if (testPointDistanceToMouseSqr < nearestToMouseSqr)
							{
								nearestToMouseSqr = testPointDistanceToMouseSqr;
								testPointNearestMouse = j;
							}
						}
					}

					this.pointsNearMousePerChannel[i] = testPointNearestMouse;
				}

				Update();
			}

			// Becomes the previous key for the next move, which is how a drag locates the point it
			// is moving.
			lastKey = key;
			lastValue = value;

			OnCoordinatesChanged();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// Clearing the key and the mouse position hides the crosshair and lets listeners see
			// that the mouse has left.
			lastKey = -1;
			lastValue = -1;
			lastMouseXY = new System.Drawing.Point(int.MinValue, int.MinValue);
			Invalidate();
			OnCoordinatesChanged();
			base.OnMouseLeave(e);
		}
	}

	public class CurveControlHsb : CurveControl
	{
		public CurveControlHsb()
			: base(3, 1000)
		{
			// Three selected channels over 1000 entries.
			this.mask = new bool[] { true, true, true };
			this.visualColors = new Color[] { Color.Blue, Color.Red, Color.Black };
			ResetControlPoints();
		}

		public override ColorTransferMode ColorTransferMode
		{
			get
			{
				return ColorTransferMode.Hsb;
			}
		}
	}

	public class CurveControlRgb : CurveControl
	{
		public CurveControlRgb()
			: base(3, 256)
		{
			// Three selected channels over 256 entries, one per 8-bit colour component.
			this.mask = new bool[] { true, true, true };
			this.visualColors = new Color[] { Color.Red, Color.Green, Color.Blue };
			ResetControlPoints();
		}

		public override ColorTransferMode ColorTransferMode
		{
			get
			{
				return ColorTransferMode.Rgb;
			}
		}
	}
}
