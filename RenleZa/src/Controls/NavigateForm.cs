/*
 * Shows a scaled-down preview of an image in a borderless popup that lets the user drag a dashed
 * frame standing for the visible viewport. The caller sets W, H, ClientWidth, ClientHeight and X,
 * Y before showing the form. On load, the form is sized so its longer side is 300 pixels and
 * placed so the frame's centre sits under the cursor. Mouse moves redraw the frame, clamped inside
 * the preview. Mouse up closes the form, and X and Y then give the chosen top-left corner in image
 * pixels.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RenleZa;

using AdobeColorPicker;

namespace RenleZa.Controls
{
	public class NavigateForm : System.Windows.Forms.Form
	{
		private int x;
		private int y;
		private int w;
		private int h;
		private int cw;
		private int ch;

		/// <summary>
		/// Longer image side, which the form-to-image scale divides by.
		/// </summary>
		private int maxImage;	
		private LayerBackGround layerBackGround = new LayerBackGround();

		public Bitmap image;

		private int maxForm = 300;	
		/// <summary>
		/// Frame centre in form pixels, kept between redraws so the old XOR frame can be erased.
		/// </summary>
		private int prevX = -1;
		private int prevY = -1;
		private Pen blackPen = new Pen(Color.Black, 1);

		private System.ComponentModel.Container components;

		public NavigateForm()
		{			
			InitializeComponent();

			//// sort tab index
			new SortTabIndex().Sort(this);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			//// 
			//// NavigateForm
			//// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(294, 276);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "NavigateForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Load += new System.EventHandler(this.NavigateForm_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.NavigateForm_MouseUp);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.NavigateForm_Paint);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.NavigateForm_MouseMove);
		}
		#endregion

		#region Property x, y, w, h

		public int X
		{
			// Maps the frame centre back to image pixels and subtracts half the viewport, e.g.
			// maxImage 1200, prevX 150, cw 400 gives 1200*150/300 - 200 = 400.
			get {return maxImage*prevX/maxForm - cw/2;}
			set {x = value;}
		}
		public int Y
		{
			get {return maxImage*prevY/maxForm - ch/2;}
			set {y = value;}
		}
		public int W {set {w = value;}}		
		public int H {set {h = value;}}		
		public int ClientWidth {set {cw = value;}}		
		public int ClientHeight {set {ch = value;}}

		#endregion

		private void NavigateForm_Load(object sender, System.EventArgs e)
		{
			// Capture keeps mouse events coming while the cursor is outside the form, so the
			// release always reaches MouseUp.
			Capture = true;
			ResizeForm();
		}

		private void NavigateForm_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Capture = false;
			Close();
		}

		private void ResizeForm()
		{			
			// For example, w 1200 and h 600 give a 300 by 150 form with maxImage 1200.
			if(w >= h)
			{	
				Width = maxForm;
				Height = h*maxForm/w;
				maxImage = w;
				
			}
			else
			{
				Height = maxForm;
				Width = w*maxForm/h;
				maxImage = h;
			}
			
			// Set to former position
			Location = new System.Drawing.Point(Cursor.Position.X - x*Width/w - maxForm*cw/2/maxImage,
				                                Cursor.Position.Y - y*Height/h - maxForm*ch/2/maxImage);
			// Start centre is the scaled old corner plus half the scaled viewport.
			prevX = x*Width/w + maxForm*cw/2/maxImage;
			prevY = y*Height/h + maxForm*ch/2/maxImage;
		}

		private void NavigateForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			try
			{
				if(image != null)
				{
					Graphics gr = e.Graphics;
					Rectangle r = new Rectangle(0, 0, Width, Height);

					// background
					layerBackGround.Draw(gr, r, null, 0);

					// Preview image
					gr.DrawImage(image, r, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
					
					// Painting wipes the old frame, so the frame is drawn without erasing.
					DrawRectangle(prevX, prevY, false);
				}
				ControlPaint.DrawBorder3D(e.Graphics, 0, 0, Width, Height);
			}
			catch(Exception ex){MyMsgBox.ErrorBoxDev(this, ex);}
		}

		private void NavigateForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DrawRectangle(e.X, e.Y, true);
		}

		private void DrawRectangle(int x, int y, bool erase)
		{
			try
			{
				// rectangle half size
				int rWidth = maxForm*cw/2/maxImage;
				// With maxImage 1200 and cw 400 the half width is 50 form pixels.
				int rHeight = maxForm*ch/2/maxImage;
		
				// A viewport no smaller than the image is centred; otherwise the frame is clamped
				// inside the form.
				if(cw >= w) x = Width/2;
				else 
				{
					if(x-rWidth < 1)
						x = rWidth;
					else if(x+rWidth > Width-1)
						x = Width-rWidth;
				}
				if(ch >= h) y = Height/2;
				else 
				{
					if(y-rHeight < 1)
						y = rHeight;
					else if(y+rHeight > Height-1)
						y = Height-rHeight;
				}

				if(erase)
				{
					// Erase through screen it is to fix ForeColor of window
					Point pt = PointToScreen(new Point(prevX, prevY));
					// Drawing the same reversible frame again restores the screen, which erases
					// the old one.
					ControlPaint.DrawReversibleFrame(new Rectangle(pt.X - rWidth, pt.Y - rHeight, 2*rWidth-2, 2*rHeight-2), 
						Color.Gray, FrameStyle.Dashed);
				}

				prevX = x;
				prevY = y;

				// Draw through screen
				Point pt2 = PointToScreen(new Point(prevX, prevY));
				ControlPaint.DrawReversibleFrame(new Rectangle(pt2.X - rWidth, pt2.Y - rHeight, 2*rWidth-2, 2*rHeight-2), 
					Color.Gray, FrameStyle.Dashed);
			}
			catch(Exception ex){MyMsgBox.ErrorBoxDev(this, ex);}
		}
	}
}
