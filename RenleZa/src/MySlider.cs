/*
 * Draws a horizontal rail with a handle and maps the handle's pixel offset pos to an integer val
 * between min and max. On resize, sliderWidth is set to the client width minus the handle width
 * and is the travel range of pos. UpdatePos turns val into pos, while dragging turns pos back into
 * val. The rail is painted as a color ramp, a plain white bar when selected, or blue and gray
 * parts split at the handle. Value raises ValueChanged, ValueNoEvent sets the same state silently,
 * and the wheel and rail clicks step by one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace RenleZa {
	/// <summary>
	/// マウスによるドラッグによってで数値を設定できる水平スライダ。カスタム描画可能。
	/// </summary>
	public class MySlider : Control {
		/// <summary>
		/// グラデーション処理が必要な状態か。
		/// </summary>
		private bool isGradient;
		/// <summary>
		/// 閾値描画が必要な状態か。
		/// </summary>
		private bool isThreshold;
		/// <summary>
		/// グラデーションの左端の色。
		/// </summary>
		private Color gradientColor1 = Color.Black;
		/// <summary>
		/// グラデーションの右端の色。
		/// </summary>
		private Color gradientColor2 = Color.White;
		/// <summary>
		/// スライダのハンドル画像。通常。
		/// </summary>
		private Image handleBlueImg;
		/// <summary>
		/// スライダのハンドル画像。選択時。
		/// </summary>
		private Image handleWhiteImg;
		/// <summary>
		/// マウスドラッグによるスライダ取得値の最小値。
		/// </summary>
		private int min = 0;
		/// <summary>
		/// マウスドラッグによるスライダ取得値の最大値。
		/// </summary>
		private int max = 100;
		/// <summary>
		/// 青色のブラシ。
		/// </summary>
		private SolidBrush blueBrush = new SolidBrush(Color.FromArgb(0, 100, 182));
		/// <summary>
		/// 灰色のブラシ。
		/// </summary>
		private SolidBrush grayBrush = new SolidBrush(Color.FromArgb(153, 153, 153));
		/// <summary>
		/// スライダのハンドルの高さ。
		/// </summary>
		private int handleHeight = 27;
		/// <summary>
		/// スライダのハンドルの幅。
		/// </summary>
		private int handleWidth = 10;
		/// <summary>
		/// スライダのバーの高さ。
		/// </summary>
		private int railHeight = 4;

		/// <summary>
		/// スライダの取得値。
		/// </summary>
		private int val = 0;
		/// <summary>
		/// スライダのバーの幅。
		/// </summary>
		private int sliderWidth = 0;
		/// <summary>
		/// スライダのハンドルのX座標。
		/// </summary>
		private int pos = 0;
		/// <summary>
		/// スライダのモード。
		/// </summary>
		private int trackMode = 0;
		/// <summary>
		/// スライダのハンドルのX座標方向の移動距離。
		/// </summary>
		private int dx = 0;
		/// <summary>
		/// 値変更イベント。退避。
		/// </summary>
		public event EventHandler ValueChanged;
		/// <summary>
		/// マウスのボタンを開放イベント。退避。
		/// </summary>
		public event EventHandler SliderMouseUp;

		/// <summary>
		/// グラデーション描画モードが使用されているかを取得、設定する。
		/// </summary>
		[DefaultValue(false)]
		public bool IsGradient {
			get { return isGradient; }
			set {
				isGradient = value;
				Invalidate();
			}
		}
		/// <summary>
		/// 閾値描画モードが使用されているかを取得、設定する。
		/// </summary>
		[DefaultValue(false)]
		public bool IsThreshold {
			get { return isThreshold; }
			set {
				isThreshold = value;
				Invalidate();
			}
		}
		/// <summary>
		/// グラデーション描画時の左端の色を取得、設定する。
		/// </summary>
		public Color GradientColor1 {
			get { return gradientColor1; }
			set {
				gradientColor1 = value;
				Invalidate();
			}
		}
		/// <summary>
		/// グラデーション描画時の右端の色を取得、設定する。
		/// </summary>
		public Color GradientColor2 {
			get { return gradientColor2; }
			set {
				gradientColor2 = value;
				Invalidate();
			}
		}
		/// <summary>
		/// スライダで設定している値を取得、設定する。
		/// </summary>
		[DefaultValue(0)]
		public int Value {
			get { return val; }
			set {
				// Clamped to the range, then pos is recomputed; RaiseEvent is called on every set,
				// even when the value is unchanged.
				val = Utility.Clamp(value, min, max);
				UpdatePos();
				Invalidate();
				// サブスクライブ先の配線があれば、発火
				Utility.RaiseEvent(this, ValueChanged);
			}
		}
		/// <summary>
		/// スライダのイベントを発生させずに値を設定する。
		/// フィルタのプレビューを外部から操作する場合に使用する。
		/// </summary>
		[DefaultValue(0)]
		public int ValueNoEvent {
			set {
				// Same state change as Value but without ValueChanged, so code that sets the
				// slider does not get its own change reported back.
				val = Utility.Clamp(value, min, max);
				UpdatePos();
				Invalidate();
			}
		}
		/// <summary>
		/// マウスドラッグによるスライダ取得値の最小値。
		/// </summary>
		[DefaultValue(0)]
		public int Minimum {
			get { return min; }
			set {
				// Only a minimum below max is accepted, which keeps max - min positive for the
				// division in UpdatePos; val itself is not re-clamped here.
				if(value < max) {
					min = value;
					UpdatePos();
					Invalidate();
				}
			}
		}
		/// <summary>
		/// マウスドラッグによるスライダ取得値の最大値。
		/// </summary>
		[DefaultValue(100)]
		public int Maximum {
			get { return max; }
			set {
				// Only a maximum above min is accepted, for the same reason; val is not
				// re-clamped.
				if(value > min) {
					max = value;
					UpdatePos();
					Invalidate();
				}
			}
		}
		/// <summary>
		/// 選択しているか。
		/// </summary>
		[DefaultValue(false)]
		public bool IsSelected { get; set; }

		/// <summary>
		/// 各部の初期化を行う。
		/// </summary>
		public MySlider() {
			InitializeComponent();
			new SortTabIndex().Sort(this);

			// Double buffering with all painting in WM_PAINT avoids flicker while dragging.
			SetStyle(ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer |
				ControlStyles.ResizeRedraw |
				ControlStyles.UserPaint, true);
			handleBlueImg = Properties.Resources.handle_blue;
			handleWhiteImg = Properties.Resources.handle_white;
		}
		/// <summary>
		/// 後始末を行う。
		/// </summary>
		/// <param name="disposing">保持するマネージリソースを破棄するか。</param>
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
		}
		/// <summary>
		/// コンポーネント デザイナで変更可能です。このメソッドの内容の変更には
		/// コード エディタを使用しないでください。
		/// </summary>
		private void InitializeComponent() {
			this.SuspendLayout();
			this.Size = new Size(255, 16);
			this.SizeChanged += new EventHandler(MySlider_SizeChanged);
			this.MouseDown += new MouseEventHandler(MySlider_MouseDown);
			this.MouseMove += new MouseEventHandler(MySlider_MouseMove);
			this.MouseUp += new MouseEventHandler(MySlider_MouseUp);
			this.MouseWheel += new MouseEventHandler(MySlider_MouseWheel);
			this.Resize += new EventHandler(MySlider_Resize);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// オーナードローで描画する。
		/// </summary>
		/// <param name="pe">コンポーネントを描画するグラフィックスクラス。</param>
		protected override void OnPaint(PaintEventArgs pe) {
			try {
				Graphics g = pe.Graphics;
				g.SmoothingMode = SmoothingMode.None;
				Rectangle rc = ClientRectangle;
				// The handle is never taller than the control; 27 is its full height.
				handleHeight = Math.Min(rc.Height, 27);
				// Centers the rail horizontally, and vertically within the handle height, e.g.
				// height 16 with railHeight 4 puts the rail at y 6.
				int sliderStartX = (rc.Width - sliderWidth) / 2;
				int sliderY = rc.Y + (handleHeight - railHeight) / 2;
				// 水平スライダのグラデーション、閾値描画処理
				if(isGradient || isThreshold) {
					// Threshold mode without gradient runs from white on the left to black on the
					// right.
					int r0 = 255, g0 = 255, b0 = 255;	// 左端の色
					int r1 = 0, g1 = 0, b1 = 0;	// 右端の色
					if(isGradient) {
						r0 = gradientColor1.R;
						g0 = gradientColor1.G;
						b0 = gradientColor1.B;
						r1 = gradientColor2.R;
						g1 = gradientColor2.G;
						b1 = gradientColor2.B;
					}
					Pen pen = new Pen(Color.Black, 1f);
					// Draws one vertical line per pixel column, with each channel interpolated
					// linearly. With width 245, left 255 and right 0, the first column gets
					// 244*255/245 = 253 and the last gets 0.
					for(int i = 0; i < sliderWidth; i++) {
						pen.Color = Color.FromArgb(
							Utility.ClampToByte(((sliderWidth - 1 - i) * r0 + i * r1) / sliderWidth),
							Utility.ClampToByte(((sliderWidth - 1 - i) * g0 + i * g1) / sliderWidth),
							Utility.ClampToByte(((sliderWidth - 1 - i) * b0 + i * b1) / sliderWidth));
						g.DrawLine(pen, sliderStartX + i, sliderY - 2, sliderStartX + i, sliderY + 3);
					}
					pen.Color = Color.FromArgb(64, 105, 159);
					g.DrawRectangle(pen, sliderStartX, sliderY - 2, sliderWidth, 6);
					pen.Dispose();
					pen = null;
				}
				// 水平スライダの通常描画処理
				else if(IsSelected) {
					g.FillRectangle(Brushes.White, sliderStartX, sliderY, sliderWidth, railHeight);
				}
				else {
					// The rail to the left of the handle is blue and the rest is gray.
					g.FillRectangle(blueBrush, sliderStartX, sliderY, pos - sliderStartX, railHeight);
					g.FillRectangle(grayBrush, sliderStartX + pos, sliderY, sliderWidth - pos, railHeight);
				}
				// スライダのハンドル描画
				Image handleImg = IsSelected ? handleWhiteImg : handleBlueImg;
				// 高さを指定しない場合、縦横ともハンドルの画像の大きさで描画
				int w = handleWidth, h = handleHeight;
				if(handleImg != null) {
					w = handleImg.Width;
					h = handleImg.Height;
					// A control shorter than the handle image scales the image down keeping its
					// aspect ratio, e.g. a 10x27 image in a 16-pixel control draws at 5x16 with
					// bicubic smoothing.
					if(rc.Height < h) {
						h = rc.Height;
						w = h * handleImg.Width / handleImg.Height;
						g.InterpolationMode = InterpolationMode.HighQualityBicubic;
					}
				}
				if(handleImg != null) {
					// The handle's left edge sits at pos, so it marks the value.
					g.DrawImage(handleImg, pos, 0, w, h);
				}
				else if(IsSelected) {
					g.FillRectangle(Brushes.White, pos, 0, w, h);
				}
				else {
					g.FillRectangle(blueBrush, pos, 0, w, h);
				}
			}
			catch(Exception ex) {
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		/// <summary>
		/// マウスホイールの処理を行う。
		/// </summary>
		/// <param name="sender">イベントの発生元。</param>
		/// <param name="e">マウスイベント。</param>
		private void MySlider_MouseWheel(object sender, MouseEventArgs e) {
			// Each wheel notch steps by one, which raises ValueChanged through Value;
			// SliderMouseUp is raised as well.
			if(e.Delta > 0) {
				Value++;
				Utility.RaiseEvent(this, SliderMouseUp);
			}
			else if(e.Delta < 0) {
				Value--;
				Utility.RaiseEvent(this, SliderMouseUp);
			}
		}
		/// <summary>
		/// マウス押し下げ時のイベント。
		/// </summary>
		/// <param name="sender">イベントの発生元</param>
		/// <param name="e">マウスイベント</param>
		private void MySlider_MouseDown(object sender, MouseEventArgs e) {
			// mouse wheelを使用するため
			Focus();
			// The handle's hit box is shifted 4 pixels left of the rail start. A press on it
			// starts a drag, and dx keeps the offset between the pointer and the handle edge.
			int sliderX = (ClientRectangle.Right - sliderWidth) / 2 - 4;
			int sliderY = 0;
			// 現在のスライダ位置
			if(e.Y >= sliderY && e.Y < sliderY + handleHeight &&
				e.X >= sliderX + pos && e.X < sliderX + pos + handleWidth) {
				trackMode = 1;
				dx = e.X - pos;
			}
			else {
				// その他の部分
				Rectangle r2 =
					new Rectangle((ClientRectangle.Width - sliderWidth) / 2, 0, sliderWidth, handleHeight);
				// A press elsewhere on the rail steps Value by one toward the pointer instead of
				// jumping there.
				if(r2.Contains(e.X, e.Y)) {
					if(e.X > pos) {
						Value++;
					}
					else {
						Value--;
					}
				}
			}
			// Capture only while dragging, so moves outside the control still update the handle.
			if(trackMode != 0) {
				Capture = true;
				Cursor = Cursors.Hand;
			}
			else {
				Cursor = Cursors.Default;
			}
		}
		/// <summary>
		/// マウス離し下げ時のイベント。
		/// </summary>
		/// <param name="sender">イベントの発生元。</param>
		/// <param name="e">マウスイベント。</param>
		private void MySlider_MouseUp(object sender, MouseEventArgs e) {
			// Ends the drag; val keeps the last dragged value.
			if(trackMode != 0) {
				Capture = false;
				trackMode = 0;
				Cursor = Cursors.Default;
				Invalidate();
			}
		}
		/// <summary>
		/// マウス移動時イベント。
		/// </summary>
		/// <param name="sender">イベントの発生元。</param>
		/// <param name="e">マウスイベント。</param>
		private void MySlider_MouseMove(object sender, MouseEventArgs e) {
			if(trackMode != 0) {
				// pos follows the pointer minus the grab offset, limited to 0..sliderWidth, and
				// val is derived by truncation. With sliderWidth 245 and a range of 0..100, pos
				// 122 gives 0 + 122*100/245 = 49.
				pos = e.X - dx;
				pos = Math.Max(pos, 0);
				pos = Math.Min(pos, sliderWidth);
				val = min + (int)((double)pos * (max - min) / sliderWidth);
				val = Math.Max(val, min);
				val = Math.Min(val, max);
				// Each move repaints and raises ValueChanged, so listeners see every intermediate
				// value.
				Invalidate();
				// サブスクライブ先の配線があれば、発火
				Utility.RaiseEvent(this, ValueChanged);
			}
			else {
				// Hover hit box used only to pick the cursor; it is shifted 5 pixels left of the
				// rail start.
				int sliderX = (ClientRectangle.Right - sliderWidth) / 2 - 5;
				int sliderY = 0;
				if(e.Y >= sliderY && e.Y < sliderY + handleHeight &&
					e.X >= sliderX + pos && e.X < sliderX + pos + handleWidth) {
					Cursor = Cursors.Hand;
				}
				else {
					Cursor = Cursors.Default;
				}
			}
		}
		/// <summary>
		/// サイズ変更時イベント。
		/// </summary>
		/// <param name="sender">イベントの発生元。</param>
		/// <param name="e">イベント引数。</param>
		private void MySlider_SizeChanged(object sender, EventArgs e) {
			Invalidate();
		}

		/// <summary>
		/// コントロールのサイズを再取得する。
		/// </summary>
		/// <param name="sender">イベントの発生元。</param>
		/// <param name="e">イベント引数。</param>
		private void MySlider_Resize(object sender, EventArgs e) {
			// The travel range leaves room for the handle at the right end, e.g. a 255-pixel
			// control with a 10-pixel handle gives 245.
			sliderWidth = ClientRectangle.Width - handleWidth;
			UpdatePos();
			Invalidate();
		}

		/// <summary>
		/// 出力されるプログレスバーの位置を更新する。
		/// </summary>
		public void UpdatePos() {
			// Inverse of the drag mapping: val 50 in 0..100 with sliderWidth 245 gives pos 122.
			pos = (int)((double)(val - min) / (max - min) * sliderWidth);
		}
	}
}
