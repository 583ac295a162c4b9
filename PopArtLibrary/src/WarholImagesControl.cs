/*
 * Shows either one centred thumbnail or, when the assigned BasicWarhol has multiply set, a
 * bw.width by bw.height grid filled in the order bw.GetImageOrder returns. Thumbnails are built
 * lazily in OnPaint at the client size of that moment and cached until a new Image or Images is
 * assigned. A click selects a cell, outlined in red, and raises IndexChanged; moving over another
 * cell outlines it in light gray until the mouse leaves.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using RenleZa;

namespace PopArtLibrary
{
	public class WarholImagesControl : System.Windows.Forms.Control
	{		
		/// <summary>
		/// Hover starts true, but the hover and selected cells both start at (0,0), so no gray
		/// outline appears before the first move.
		/// </summary>
		private bool hover = true;
		private int xhover;
		private int yhover;
		private int x;
		private int y;

		private Pen greyPen = new Pen(Color.LightGray, 1F);

		//Save the warhol to have acces to the multiply value
		private BasicWarhol bw;
		private Bitmap image;
		private Bitmap thumb;

		private Bitmap[] images;
		private Bitmap[] thumbs;

		public event EventHandler IndexChanged;

		private System.ComponentModel.IContainer components;

		public WarholImagesControl()
		{
			InitializeComponent();
			new SortTabIndex().Sort(this);

			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
				ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		#region Set Isolated Image or Images
		public BasicWarhol BasicWarhol
		{
			set
			{
				if (value != null)
					bw = value;
			}
		}
		/// <summary>
		/// A new image drops the cached thumbnail so the next paint rebuilds it; null is ignored
		/// and the previous image is not disposed here.
		/// </summary>
		public Bitmap Image
		{
			set
			{
				if (value != null)
				{
					image = value;
					Utility.DisposeImage(ref thumb);
				}
			}
		}
		/// <summary>
		/// Disposes every cached cell thumbnail and allocates an empty array of the new length; the
		/// assigned bitmaps themselves are not disposed by the control.
		/// </summary>
		public Bitmap[] Images
		{
			set
			{
				try
				{
					if (value != null)
					{
						images = value;
						if (thumbs != null)
							for (int i = 0; i < thumbs.Length; i++)
								Utility.DisposeImage(ref thumbs[i]);

						thumbs = new Bitmap[images.Length];
					}
				}
				catch (Exception exc)
				{
					MyMsgBox.ErrorBoxDev(exc);
				}
			}
		}
		#endregion

		/// <summary>
		/// Selected cell as (column, row).
		/// </summary>
		public Point Index
		{
			get { return new Point(x, y);  }
		}

		#region Paint
		protected override void OnPaint(PaintEventArgs pe)
		{
			try
			{
				Graphics g = pe.Graphics;
				g.SmoothingMode = SmoothingMode.None;
				g.InterpolationMode = InterpolationMode.Bicubic;

				Rectangle r = this.ClientRectangle;

				if (thumb == null && image != null)
					thumb = MyImage.CreateThumbnail(image, r.Width, r.Height);

				if (bw != null && bw.multiply)
				{
					// Cell size uses integer division, e.g. a 300x200 client with a 3x2 grid gives
					// 100x100 cells; leftover pixels on the right and bottom stay white.
					int w = r.Width / bw.width;
					int h = r.Height / bw.height;

					g.FillRectangle(Brushes.White, r);

					bool combine = bw.combine && images != null && images.Length > 0;
					int[] temporderImage = null;
					if (bw != null)
						temporderImage = bw.GetImageOrder(images);

					for (int j = 0; j < bw.height; j++)
						for (int i = 0; i < bw.width; i++)
						{
							Bitmap bm = thumb;
							if (combine)
							{
								// Order entries are read row by row; an index outside the images
								// array falls back to image 0, and a missing cell thumbnail falls
								// back to the single thumb.
								int no = temporderImage[i + j * bw.width];
								if (no < 0 || no >= images.Length)
									no = 0;

								if (thumbs[no] == null && images[no] != null)
									thumbs[no] = MyImage.CreateThumbnail(images[no], r.Width, r.Height);

								bm = (thumbs[no] == null ? bm : thumbs[no]);
							}
							if (bm != null)
							{
								Size s = MyImage.CreateThumbnail(bm.Width, bm.Height, w, h);
								g.DrawImage(bm, new Rectangle(r.X + i * w + (w - s.Width) / 2, r.Y + j * h + (h - s.Height) / 2, s.Width, s.Height),
									new Rectangle(0, 0, bm.Width, bm.Height), GraphicsUnit.Pixel);
							}
						}

					using (Pen redPen = new Pen(Color.FromArgb(255, 74, 74), 2F))
					{
						g.DrawRectangle(redPen, 1 + x * w, 1 + y * h, w - 2, h - 2);

						if (hover && (x != xhover || y != yhover))
						{
							redPen.Color = Color.LightGray;
							g.DrawRectangle(redPen, 1 + xhover * w, 1 + yhover * h, w - 2, h - 2);
						}
					}
				}
				else if (thumb != null)
					g.DrawImage(thumb, new Rectangle(r.X + (r.Width - thumb.Width) / 2, r.Y + (r.Height - thumb.Height) / 2, thumb.Width, thumb.Height),
								new Rectangle(0, 0, thumb.Width, thumb.Height), GraphicsUnit.Pixel);

				base.OnPaint(pe);
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}
		#endregion

		#region Mouse Events
		private void WarholImagesControl_MouseDown(object sender, MouseEventArgs e)
		{
			if (bw == null)
				return;

			try
			{
				Rectangle r = ClientRectangle;
				// Converts the click to a cell by proportion, e.g. x = 250 on a 300-wide client
				// with 3 columns gives 250*3/300 = 2.
				int temp_x = e.X * bw.width / r.Width;
				int temp_y = e.Y * bw.height / r.Height;

				if (x != temp_x || y != temp_y)
				{
					x = temp_x;
					y = temp_y;
					// Clearing hover hides the gray outline until the mouse moves again.
					hover = false;
					this.Invalidate();

					Utility.RaiseEvent(this, IndexChanged);
				}

			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}

		private void WarholImagesControl_MouseMove(object sender, MouseEventArgs e)
		{
			if (bw == null)
				return;

			try
			{
				Rectangle r = ClientRectangle;
				xhover = e.X * bw.width / r.Width;
				yhover = e.Y * bw.height / r.Height;

				// Only a cell other than the selected one turns hover on; over the selected cell
				// the flag is left as is and OnPaint skips the gray box.
				if (x != xhover || y != yhover)
				{
					hover = true;
					this.Invalidate();
				}
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}

		private void WarholImagesControl_MouseLeave(object sender, System.EventArgs e)
		{
			if (bw == null)
				return;

			try
			{
				if (hover)
				{
					hover = false;
					this.Invalidate();
				}
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			if (components != null)
				components.Dispose();

			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			// 
			// WarholImagesControl
			// 
			this.SuspendLayout();
			this.Cursor = System.Windows.Forms.Cursors.Hand;
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.WarholImagesControl_MouseDown);
			this.MouseLeave += new System.EventHandler(this.WarholImagesControl_MouseLeave);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.WarholImagesControl_MouseMove);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
