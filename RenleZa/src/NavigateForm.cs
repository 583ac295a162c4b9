/*
 * Shows a borderless, scaled-down image with a dashed frame marking the visible area, which the
 * user drags while holding the mouse button. The caller sets the image, sizes and offsets before
 * the form loads. On load the form makes its longer side 300 pixels and places the frame under the
 * cursor. Releasing the button closes the form, and X and Y then turn the last frame centre back
 * into a top-left offset in image units.
 */
namespace RenleZa {
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.ComponentModel;


	public class NavigateForm: Form {
		int x;
		int y;
		int w;
		int h;
		int cw;
		int ch;

		// Damit der Cursor im Fenster bleibt, muss es kleiner sein
		// als der Monitor
		int maxForm = 300;
		int maxImage;

		int prevX = -1;
		int prevY = -1;

		public Bitmap image;
		private System.ComponentModel.Container components;
		LayerBackGround layerBackGround = new LayerBackGround( 8 );
		Pen blackPen = new Pen( Color.Black, 1.0f );

		public NavigateForm() {
			InitializeComponent();
			// Set the right TabIndex also for all child-controls
			#region Set the property TabIndex for all Controls in all Forms
			SortTabIndex sti = new SortTabIndex();
			sti.Sort( this );
			#endregion // Ende Set ...
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent() {
			// 
			// NavigateForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size( 5, 13 );
			this.ClientSize = new System.Drawing.Size( 294, 276 );
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "NavigateForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Load += new EventHandler( this.NavigateForm_Load );
			this.MouseUp += new MouseEventHandler( this.NavigateForm_MouseUp );
			this.Paint += new PaintEventHandler( this.NavigateForm_Paint );
			this.MouseMove += new MouseEventHandler( this.NavigateForm_MouseMove );
		}

		#region PublicProperties

		/// <summary>
		/// Scales the frame centre by maxImage/maxForm and subtracts half the client width; e.g.
		/// maxImage 1200, prevX 150 and cw 400 give 1200*150/300-200 = 400.
		/// </summary>
		public int X {
			get {
				return maxImage*prevX/maxForm-cw/2;
			}
			set {
				x = value;
			}
		}

		public int Y {
			get {
				return maxImage*prevY/maxForm-ch/2;
			}
			set {
				y = value;
			}
		}

		public int W {
			set {
				w = value;
			}
		}

		public int H {
			set {
				h = value;
			}
		}

		public int ClientWidth {
			set {
				cw = value;
			}
		}

		public int ClientHeight {
			set {
				ch = value;
			}
		}

		#endregion

		// MyEventHandlers

		private void NavigateForm_Load( object sender, EventArgs e ) {
			// Capturing the mouse keeps move and up events arriving after the cursor leaves the
			// form, so the release still reaches MouseUp.
			this.Capture = true;
			this.ResizeForm();
		}


		private void NavigateForm_MouseUp( object sender, MouseEventArgs e ) {
			this.Capture = false;
			Close();
		}

		private void ResizeForm() {
			// Example: w 1200 and h 900 give a 300 by 225 form and maxImage 1200, so one form
			// pixel covers four image units.
			if(w >= h) {
				this.Width = maxForm;
				this.Height = h*maxForm/w;
				maxImage = w;
			} else {
				this.Height = maxForm;
				this.Width = w*maxForm/h;
				maxImage = h;
			}
			// Places the form so the current visible area's centre lies under the cursor; the
			// frame then starts under the cursor.
			this.Location = new Point(
				Cursor.Position.X
					- x*this.Width/w
					- maxForm*cw/2/maxImage,
				Cursor.Position.Y
					- y*this.Height/h
					- maxForm*ch/2/maxImage );
			// Multiplying before dividing keeps integer precision; the centre is the scaled offset
			// plus half the scaled client size.
			prevX = x*this.Width/w + maxForm*cw/2/maxImage;
			prevY = y*this.Height/h + maxForm*ch/2/maxImage;
		}

		private void NavigateForm_Paint( object sender, PaintEventArgs e ) {
			try {
				if(image != null) {
					Graphics gr = e.Graphics;
					Rectangle r = new Rectangle( 0, 0, this.Width, this.Height );
					layerBackGround.Draw( gr, r, null, 0f );
					gr.DrawImage( image, r, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel );
					// No erase here, because the repaint has already drawn over the previous
					// frame.
					DrawRectangle( prevX, prevY, false );
				}
				ControlPaint.DrawBorder3D( e.Graphics, 0, 0, this.Width, this.Height );
			} catch ( Exception ex ) {
				MyMsgBox.ErrorBoxDev( this, ex );
			}
		}


		private void NavigateForm_MouseMove( object sender, MouseEventArgs e ) {
			DrawRectangle( e.X, e.Y, true );
		}


		/// <summary>
		/// DrawReversibleFrame inverts screen pixels, so drawing the rectangle again at the
		/// previous centre erases it before the new one appears; points are converted to screen
		/// space for that call.
		/// </summary>
		void DrawRectangle( int x, int y, bool erase ) {
			try {
				int rw2 = maxForm*cw/2/maxImage;
				int rh2 = maxForm*ch/2/maxImage;
				// If the client area is at least as wide as the image, the frame is centred;
				// otherwise its centre is clamped so the frame stays inside the form.
				if(cw >= w) x = this.Width/2;
				else if(x-rw2 < 1) x = rw2;
				else if(x+rw2 > this.Width-1) x = this.Width-rw2;
				if(ch >= h) y = this.Height/2;
				else if(y-rh2 < 1) y = rh2;
				else if(y+rh2 > this.Height-1) y = this.Height-rh2;
				Point ciO;
				if(erase) {
					ciO = this.PointToScreen( new Point( prevX, prevY ) );
					ControlPaint.DrawReversibleFrame(
						new Rectangle( ciO.X-rw2, ciO.Y-rh2, 2*rw2-2, 2*rh2-2 ),
						Color.Gray, FrameStyle.Dashed );
				}
				prevX = x;
				prevY = y;
				ciO = this.PointToScreen( new Point( prevX, prevY ) );
				ControlPaint.DrawReversibleFrame(
					new Rectangle( ciO.X-rw2, ciO.Y-rh2, 2*rw2-2, 2*rh2-2 ),
					Color.Gray, FrameStyle.Dashed );
			} catch ( Exception ex ) {
				MyMsgBox.ErrorBoxDev( this, ex );
			}
		}
	}
}
