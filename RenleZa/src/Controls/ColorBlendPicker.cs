/*
 * Draws an MCGradient as a horizontal strip with its colour stops, and lets the user select, drag
 * and recolour those stops. The client area has three bands: a top band as tall as the handle
 * bitmap for the inner-stop arrows, the gradient itself, and a bottom band with a 0–100 scale.
 * Mouse down hit-tests through GetIndex to pick a stop. Mouse move turns pixel deltas into
 * positions and passes them to SetPosition, which keeps the stops in order, and mouse up ends the
 * drag. Init supplies the StaticVariables handed to the colour dialog, and Filter assigns the
 * gradient that every operation reads and edits.
 */
using AdobeColorPicker;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace RenleZa.Controls
{
    /// <summary>
    /// End stops sit fixed at both edges and can only be selected or recoloured; inner stops can
    /// also be dragged.
    /// </summary>
    public class ColorBlendPicker : Control
    {
        private Container components;
        /// <summary>
        /// Passed to the colour picker dialog; it stays null until Init is called.
        /// </summary>
        private StaticVariables staticVariables;

        public ColorBlendPicker()
        {
            InitializeComponent();
            new SortTabIndex().Sort(this);

            // Double buffering, plus a full repaint on resize, keeps the strip from flickering,
            // since OnPaint redraws everything on each pass.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            // The handle bitmap's size sets the layout: aw is the width of each end box and
            // handle, ah is the height of both the top handle band and the bottom scale band, and
            // aw2 is half the width by integer division, so 11 gives 5.
            arrow = Settings.SliderHandle;
            aw = arrow.Width;
            ah = arrow.Height;
            aw2 = aw / 2;
        }

        public event EventHandler ColorChanged;

        public event EventHandler PositionChanged;

        public event EventHandler IndexChanged;

        public void Init(StaticVariables staticVariables)
        {
            this.staticVariables = staticVariables;
        }

        /// <summary>
        /// Assigning a gradient makes it the target of all later selection, drag and colour edits,
        /// and repaints the strip.
        /// </summary>
        public MCGradient Filter
        {
            set
            {
                mcGradient = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Falls back to MCGradient.MIN_COLORS before a gradient is assigned, so SelectedIndex can
        /// still be clamped to a range.
        /// </summary>
        public int Count
        {
            get
            {
                if (mcGradient == null)
                {
                    return MCGradient.MIN_COLORS;
                }
                return mcGradient.Count;
            }
        }

        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                // An out-of-range value selects the nearest end stop: -3 becomes 0 and 99 becomes
                // Count - 1. Setting it raises no event and does not repaint.
                selectedIndex = Utility.Clamp(value, 0, Count - 1);
            }
        }

        public float GetPosition()
        {
            return GetPosition(selectedIndex);
        }

        /// <summary>
        /// Positions are fractions of the span between the two end boxes; returns 0 when no
        /// gradient is assigned.
        /// </summary>
        public float GetPosition(int index)
        {
            if (mcGradient == null)
            {
                return 0;
            }
            return mcGradient.GetPosition(index);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (arrow != null)
                {
                    arrow.Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblPosition;

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblPosition = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblPosition);
            this.panel1.Location = new System.Drawing.Point(64, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(36, 20);
            this.panel1.TabIndex = 0;
            this.panel1.Visible = false;
            // 
            // lblPosition
            // 
            this.lblPosition.AutoSize = true;
            this.lblPosition.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPosition.Location = new System.Drawing.Point(0, 0);
            this.lblPosition.Name = "lblPosition";
            this.lblPosition.Size = new System.Drawing.Size(36, 20);
            this.lblPosition.TabIndex = 0;
            this.lblPosition.Text = "0.00";
            // 
            // ColorBlendPicker
            // 
            this.Controls.Add(this.panel1);
            this.Size = new System.Drawing.Size(392, 52);
            this.SizeChanged += new System.EventHandler(this.ColorBlendPicker_SizeChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ColorBlendPicker_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ColorBlendPicker_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ColorBlendPicker_MouseUp);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Paints back to front: the background and white scale band, the gradient, the scale
        /// ticks, the frames, the two end boxes, then each inner stop's scale marker, colour box
        /// and arrow. Exceptions are reported through MyMsgBox rather than leaving the paint cycle.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            try
            {
                Graphics G = pe.Graphics;
                Rectangle rect = ClientRectangle;
                // The gradient band is what remains after the handle band above and the scale band
                // below; a height of 52 with a 10-pixel handle leaves 32.
                float gradientHeight = rect.Height - 2 * ah;

                layerBackGround.Draw(G, new RectangleF(rect.X + 1, rect.Y + ah + 1, rect.Width - 1, gradientHeight), null, 0);
                G.FillRectangle(Brushes.White, rect.X, rect.Y + ah + gradientHeight, rect.Width - 1, ah);

                if (mcGradient == null)
                {
                    return;
                }

                GradientType gradientType = mcGradient.GradientType;
                int lgAngle = mcGradient.Angle;
                // The gradient is switched to linear at 0 degrees only for this draw, so the strip
                // always runs left to right. Its own type and angle are then put back so the
                // edited gradient keeps its settings.
                mcGradient.GradientType = GradientType.Linear;
                mcGradient.Angle = 0;
                mcGradient.Draw(G, new RectangleF(rect.X + 1, rect.Y + ah + 1, rect.Width - 1, gradientHeight));
                mcGradient.GradientType = gradientType;
                mcGradient.Angle = lgAngle;

                SolidBrush sb = new SolidBrush(Color.White);

                //3. Paint position
                G.DrawString("0", scaleFont, Brushes.Black, rect.X + 1, rect.Bottom - ah + 1);
                G.DrawString("100", scaleFont, Brushes.Black, rect.Right - 20, rect.Bottom - ah + 1);

                // Draws 21 ticks across the span between the end boxes. Even ticks are half the
                // band tall, odd ones a quarter, and tick 10 is full height with the 50 label. The
                // arithmetic is integer, so with a 372-pixel span tick 1 sits 18 pixels in (372 /
                // 20, truncated).
                for (int i = 0; i <= 20; i++)
                {
                    float posX = rect.X + aw + i * (rect.Width - 2 * aw) / 20;
                    if (i % 2 == 0)
                    {
                        if (i == 10)
                        {
                            G.DrawLine(Pens.Black, posX, rect.Bottom - ah, posX, rect.Bottom);
                            G.DrawString("50", scaleFont, Brushes.Black, posX + 1, rect.Bottom - ah + 1);
                        }
                        else
                        {
                            G.DrawLine(Pens.Black, posX, rect.Bottom - ah / 2, posX, rect.Bottom);
                        }
                    }
                    else
                    {
                        G.DrawLine(Pens.Black, posX, rect.Bottom - ah / 4, posX, rect.Bottom);
                    }
                }

                // The first frame outlines the gradient band; the second outlines the gradient and
                // scale bands together.
                G.DrawRectangle(bluePen, rect.X, ah, rect.Width - 1, gradientHeight);
                G.DrawRectangle(bluePen, rect.X, ah, rect.Width - 1, rect.Height - ah - 1);

                // End stops are full-width boxes flush with the left and right edges rather than
                // centred on a position. Each is outlined in hlPen when selected.
                sb.Color = mcGradient.GetColor(0);
                G.FillRectangle(sb, rect.X, rect.Y + ah, aw, gradientHeight);
                G.DrawRectangle(selectedIndex == 0 ? hlPen : bluePen, rect.X, rect.Y + ah, aw, gradientHeight);

                sb.Color = mcGradient.GetColor(Count - 1);
                G.FillRectangle(sb, rect.Right - aw, rect.Y + ah, aw, gradientHeight);
                G.DrawRectangle(Count - 1 == selectedIndex ? hlPen : bluePen, rect.Right - aw, rect.Y + ah, aw, gradientHeight);

                // Inner stops map their position onto the span between the end boxes; position 0.5
                // with a 372-pixel span lands 186 pixels right of the left box. Each one gets a
                // scale marker, a box centred on that x, and the arrow image in the top band.
                for (int i = 1; i < Count - 1; i++)
                {
                    int posX = (int)(rect.X + aw + (rect.Width - 2 * aw) * GetPosition(i));
                    G.DrawLine(i == selectedIndex ? hlPen : Pens.OrangeRed, posX, rect.Bottom - ah, posX, rect.Bottom);

                    sb.Color = mcGradient.GetColor(i);
                    G.FillRectangle(sb, posX - aw2, rect.Y + ah, aw - 1, gradientHeight);
                    G.DrawRectangle(i == selectedIndex ? hlPen : bluePen, posX - aw2, rect.Y + ah, aw - 1, gradientHeight);
                    G.DrawImage(arrow, posX - aw2, rect.Y, aw, ah);
                }
                sb.Dispose();
            }
            catch (Exception e)
            {
                MyMsgBox.ErrorBoxDev(this, e);
            }
        }

        private void ColorBlendPicker_SizeChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Hit-tests the x coordinate. The end boxes are checked first, so they win wherever an
        /// inner stop overlaps them. Inner stops follow in index order, and the first whose ±aw2
        /// zone holds eX is returned. A miss, or a reported exception, gives -1.
        /// </summary>
        private int GetIndex(int eX, int eY)
        {
            try
            {
                Rectangle rect = ClientRectangle;
                if (eX >= rect.X && eX <= rect.X + aw)
                {
                    return 0;
                }
                else if (eX >= rect.Right - aw && eX <= rect.Right)
                {
                    return Count - 1;
                }
                else
                {
                    for (int i = 1; i < Count - 1; i++)
                    {
                        float posX = rect.X + aw + (rect.Width - 2 * aw) * GetPosition(i);
                        if (eX >= posX - aw2 && eX <= posX + aw2)
                        {
                            return i;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                MyMsgBox.ErrorBoxDev(this, exception);
            }
            return -1;
        }

        /// <summary>
        /// Moves the selected stop to pos while keeping positions in order. If pos passes a
        /// neighbour, the stop takes that neighbour's position, the selection steps over it and the
        /// two colours swap, so the dragged colour keeps moving. Several neighbours may be crossed
        /// per call, but never an end stop.
        /// </summary>
        public void SetPosition(float pos)
        {
            if (mcGradient == null)
            {
                return;
            }

            while (selectedIndex > 1 && pos < GetPosition(selectedIndex - 1))
            {
                mcGradient.SetPosition(selectedIndex, GetPosition(selectedIndex - 1));
                selectedIndex--;
                mcGradient.SwapColors(selectedIndex, selectedIndex + 1);
            }
            // Trace: with positions 0, 0.3, 0.6, 1, stop 1 selected and pos 0.7, this loop runs
            // once. Stop 1 takes 0.6, the selection moves to 2 and the colours swap, and the final
            // line sets 0.7. The result is 0, 0.6, 0.7, 1, with stop 2 carrying the dragged
            // colour.
            while (selectedIndex < Count - 2 && pos > GetPosition(selectedIndex + 1))
            {
                mcGradient.SetPosition(selectedIndex, GetPosition(selectedIndex + 1));
                selectedIndex++;
                mcGradient.SwapColors(selectedIndex, selectedIndex - 1);
            }
            // While a drag is active, trackMode follows the new index so later mouse moves keep
            // moving the same colour.
            if (trackMode != -1)
            {
                trackMode = selectedIndex;
            }
            mcGradient.SetPosition(selectedIndex, pos);
        }

        /// <summary>
        /// Ends any drag and hides the position readout; releasing capture lets other controls
        /// receive the mouse again.
        /// </summary>
        private void ColorBlendPicker_MouseUp(object sender, MouseEventArgs e)
        {
            trackMode = -1;
            Capture = false;
            panel1.Visible = false;
        }

        /// <summary>
        /// selectedIndex is the highlighted stop; trackX is the last in-bounds mouse x, from which
        /// each move's delta is measured.
        /// </summary>
        private int selectedIndex;
        private int trackX;
        private Bitmap arrow;
        private int aw;
        private int ah;
        private int aw2;

        private void ColorBlendPicker_MouseMove(object sender, MouseEventArgs e)
        {
            if (mcGradient == null)
            {
                return;
            }

            try
            {
                Cursor = Cursors.Default;

                // A stop moves only while an inner stop is being dragged and the cursor is
                // strictly inside the control. Outside it, trackX is not updated, so after
                // re-entry the first delta counts from the last in-bounds point.
                if (trackMode != -1)
                {
                    Rectangle rect = ClientRectangle;
                    if (trackMode > 0 && trackMode < Count - 1 && e.X > rect.X && e.X < rect.Right)
                    {
                        float spaceX = e.X - trackX;
                        trackX = e.X;

                        if (spaceX == 0)
                        {
                            return;
                        }

                        // Movement is relative: the pixel delta divided by the span between the
                        // end boxes is added to the stop's current position, then clamped to 0..1.
                        // A 93-pixel move over a 372-pixel span adds 0.25.
                        float f = Utility.Clamp(GetPosition(selectedIndex) + spaceX / (rect.Width - 2 * aw), 0, 1);

                        SetPosition(f);

                        // The readout shows a percentage with one decimal in invariant culture, so
                        // 0.253 becomes 25.3. It sits 8 pixels right of the cursor, or to its left
                        // past 90%, so it stays inside the control.
                        lblPosition.Text = (f * 100).ToString("F1", NumberFormatInfo.InvariantInfo);
                        lblPosition.Location = new Point(0, 0);
                        panel1.Location = new Point(f > 0.9f ? e.X - panel1.Width - 8 : e.X + 8, ClientRectangle.Y);
                        panel1.Visible = true;

                        // Refresh paints at once, so the strip keeps up with the cursor before
                        // PositionChanged is raised.
                        Refresh();
                        Utility.RaiseEvent(this, PositionChanged);
                    }
                }
            }
            catch (Exception exception)
            {
                MyMsgBox.ErrorBoxDev(this, exception);
            }
        }

        /// <summary>
        /// A click either misses, which ends any drag; or opens the colour dialog for the stop
        /// already selected; or selects an end stop; or selects an inner stop and starts dragging
        /// it. IndexChanged is raised only when the selection actually changes.
        /// </summary>
        private void ColorBlendPicker_MouseDown(object sender, MouseEventArgs e)
        {
            if (mcGradient == null)
            {
                return;
            }

            try
            {
                Cursor = Cursors.Default;

                int index = GetIndex(e.X, e.Y);
                if (index == -1)
                {
                    trackMode = -1;
                    panel1.Visible = false;
                    return;
                }

                // The first click on a stop only selects it. A second click inside the gradient
                // band, not the handle or scale band, opens the dialog to recolour it.
                if (index == selectedIndex && e.Y > ah && e.Y < (ClientRectangle.Bottom - ah))
                {
                    try
                    {
                        colorPickerForm.Init(staticVariables, mcGradient.GetColor(selectedIndex));
                        if (colorPickerForm.ShowDialog() == DialogResult.OK)
                        {
                            mcGradient.SetColor(selectedIndex, colorPickerForm.PrimaryColor);
                            Utility.RaiseEvent(this, ColorChanged);
                        }
                    }
                    catch (Exception exception)
                    {
                        MyMsgBox.ErrorBoxDev(this, exception);
                    }
                    return;

                }
                // End stops are never dragged, so tracking is switched off for them.
                if (index == 0 || index == Count - 1)
                {
                    trackMode = -1;
                    panel1.Visible = false;
                    if (selectedIndex != index)
                    {
                        selectedIndex = index;
                        Utility.RaiseEvent(this, IndexChanged);
                        Invalidate();
                    }
                    return;
                }

                // Mouse capture keeps moves and the release coming to this control even when the
                // cursor leaves it.
                trackMode = index;
                trackX = e.X;
                Capture = true;
                if (selectedIndex != index)
                {
                    selectedIndex = index;
                    Utility.RaiseEvent(this, IndexChanged);
                    Invalidate();
                }
            }
            catch (Exception exception)
            {
                MyMsgBox.ErrorBoxDev(this, exception);
            }
        }

        /// <summary>
        /// trackMode is -1 when no drag is active; otherwise it holds the index of the inner stop
        /// being dragged.
        /// </summary>
        private MCGradient mcGradient;
        private int trackMode = -1;
        private LayerBackGround layerBackGround = new LayerBackGround(4);
        private System.Drawing.Font scaleFont = Fonts.GetSegoeUI(7.8f);
        private System.Drawing.Pen bluePen = new System.Drawing.Pen(Color.FromArgb(127, 157, 185));
        private System.Drawing.Pen hlPen = new System.Drawing.Pen(Color.FromArgb(0, 0, 192));
        /// <summary>
        /// One dialog instance is reused and is re-initialised with the stop's current colour each
        /// time it is shown.
        /// </summary>
        private ColorPickerForm colorPickerForm = new ColorPickerForm(Color.Black, null);
    }
}
