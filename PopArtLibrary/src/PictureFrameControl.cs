/*
 * Shows a drop-down list of picture frames, one entry per frame index, each drawn as a thumbnail
 * of that frame applied to a blank white image. Thumbnails are rendered on first draw and cached
 * per index. Picking an entry moves the assigned PictureFrame to that index and raises
 * SelectedIndexChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PopArtLibrary
{
	public class PictureFrameControl : UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ComboBox cmbFrame;

        /// <summary>
        /// Cache of rendered thumbnails, one slot per frame index, filled the first time each entry
        /// is drawn.
        /// </summary>
        private Bitmap[] frameImg;
        /// <summary>
        /// Blank white base image shared by all thumbnails, sized from the first entry drawn.
        /// </summary>
        private Bitmap thumbImg;
        private PictureFrame pictureFrame;

        /// <summary>
        /// Set while the constructor selects the first entry so that this start-up selection raises
        /// no event.
        /// </summary>
        private bool updating = false;

		public event EventHandler SelectedIndexChanged;

        public PictureFrameControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            new RenleZa.SortTabIndex().Sort(this);
            // Items are just the index numbers; their text is never shown, because the list is
            // owner-drawn.
            frameImg = new Bitmap[PictureFrame.FRAME_COUNT];

            for (int i = 0; i < PictureFrame.FRAME_COUNT; i++)
            {
                cmbFrame.Items.Add(i.ToString());
            }
            updating = true;
            cmbFrame.SelectedIndex = 0;
            updating = false;
		}

        /// <summary>
        /// Write-only; until a frame is assigned, entries are drawn empty and selection changes
        /// only raise the event.
        /// </summary>
        public PictureFrame PictureFrame
        {
            set
            {
                pictureFrame = value;
            }
        }

        public int SelectedIndex
        {
            set
            {
                cmbFrame.SelectedIndex = value;
            }
            get
            {
                return cmbFrame.SelectedIndex;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this.cmbFrame = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// cmbFrame
			// 
			this.cmbFrame.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbFrame.IntegralHeight = false;
			this.cmbFrame.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFrame.ItemHeight = 120;
			this.cmbFrame.Location = new System.Drawing.Point(0, 0);
			this.cmbFrame.MaxDropDownItems = 6;
			this.cmbFrame.Name = "cmbFrame";
			this.cmbFrame.Size = new System.Drawing.Size(152, 126);
			this.cmbFrame.TabIndex = 86;
			this.cmbFrame.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbFrame_DrawItem);
			this.cmbFrame.SelectedIndexChanged += new System.EventHandler(this.cmbFrame_SelectedIndexChanged);
			// 
			// PictureFrameControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.cmbFrame);
			this.Name = "PictureFrameControl";
			this.Size = new System.Drawing.Size(162, 137);
			this.Resize += new System.EventHandler(this.PictureFrameControl_Resize);
			this.ResumeLayout(false);

		}

        private void cmbFrame_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (pictureFrame == null || e.Index == -1)
                return;

            try
            {
                // Apply renders the frame chosen by Index, so Index is pointed at the item being
                // drawn. It is set back to the current selection afterwards.
                pictureFrame.Index = e.Index;

                // The item bounds shrunk by 4 pixels on each side serve as the thumbnail size and
                // as the space to center it in.
                Rectangle rect = new Rectangle(e.Bounds.X + 4, e.Bounds.Y + 4, e.Bounds.Width - 8, e.Bounds.Height - 8);

                if (frameImg[e.Index] == null)
                {
                    if (thumbImg == null)
                        thumbImg = RenleZa.MyImage.NewImage(rect.Width, rect.Height, Color.White, 180, 180);
                    frameImg[e.Index] = pictureFrame.Apply(thumbImg);
                }

                // The thumbnail is never scaled up: the target is clamped to its size and then
                // centered. For example, bounds 152 wide give 144 inside; a 100-wide thumbnail is
                // placed 4 + (144 - 100) / 2 = 26 pixels from the left edge.
                rect.Width = Math.Min(rect.Width, frameImg[e.Index].Width);
                rect.Height = Math.Min(rect.Height, frameImg[e.Index].Height);
                rect.X = e.Bounds.X + 4 + (e.Bounds.Width - 8 - rect.Width) / 2;
                rect.Y = e.Bounds.Y + 4 + (e.Bounds.Height - 8 - rect.Height) / 2;

                e.Graphics.DrawImage(frameImg[e.Index], rect, 0, 0, frameImg[e.Index].Width, frameImg[e.Index].Height, GraphicsUnit.Pixel);
            }
            catch (Exception err)
            {
                RenleZa.MyMsgBox.ErrorBoxDev(this, err);
            }
            finally
            {
                // Runs even after a failure, so the frame always goes back to the index the user
                // selected.
                pictureFrame.Index = cmbFrame.SelectedIndex;
            }
        }

        private void cmbFrame_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (updating)
                return;

            try
            {
                if (pictureFrame != null)
                   pictureFrame.Index = cmbFrame.SelectedIndex;
                // Raised for every selection change after construction, including one made by
                // setting SelectedIndex from code.
                RenleZa.Utility.RaiseEvent(this, SelectedIndexChanged);
            }
            catch (Exception err)
            {
                RenleZa.MyMsgBox.ErrorBoxDev(this, err);
            }
        }

        private void PictureFrameControl_Resize(object sender, System.EventArgs e)
        {
            // Keeps the combo box as wide as the control; its height comes from its fixed item
            // height.
            cmbFrame.Width = this.ClientRectangle.Width;
        }
    }
}
