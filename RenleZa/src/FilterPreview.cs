/*
 * Shows a filter's effect on an image, either in one pane or in side-by-side before and after
 * panes, and lets the user drag the visible part when it is larger than a pane. Setting Image or
 * Zoom recomputes the zoomed image size. ResizeControl then picks the visible window (imageX,
 * imageY, areaWidth, areaHeight, in zoomed pixels), and RefreshFilter crops that window from the
 * original at full resolution and runs the filter on it. OnPaint only draws orgImg and the stored
 * dstImg result and never runs the filter. Dragging moves the window, drops the old result while
 * moving, and reruns the filter on release.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace RenleZa {
	/// <summary>
	/// 画像フィルタのプレビューを行うコントロール。
	/// </summary>
	public class FilterPreview : Control {
		/// <summary>
		/// UIの現在の言語。
		/// </summary>
		private int language = -1;
		/// <summary>
		/// プレビュー画像表示領域の背景色。
		/// </summary>
		private Color bgColor = Settings.BACKGROUND_COLOR;
		/// <summary>
		/// 黒枠を描画するペン。
		/// </summary>
		private Pen blackPen = new Pen(Color.Black, 1f);
		/// <summary>
		/// 灰色のブラシ。
		/// </summary>
		private SolidBrush greyBrush = new SolidBrush(Color.Gray);
		/// <summary>
		/// コントロールの登録形態。
		/// </summary>
		private RegistrationType regType;
		/// <summary>
		/// 編集対象の画像。
		/// </summary>
		private Bitmap orgImg;
		/// <summary>
		/// 「変換前」プレビュー画像。
		/// </summary>
		private Bitmap srcImg;
		/// <summary>
		/// 「変換後」プレビュー画像。
		/// </summary>
		private Bitmap dstImg;
		/// <summary>
		/// 「変換前/変換後」に分けずに全体をプレビューするモードか。
		/// </summary>		
		private bool previewSingle = false;
		/// <summary>
		/// 「変換前/変換後」間の距離。
		/// この距離は、ズーム率に依らず、固定。
		/// </summary>
		private int d = 2;

		/// <summary>
		/// プレビュー対象のフィルタ。
		/// </summary>		
		private IFilter filter;
		/// <summary>
		/// プレビューの拡張率。
		/// </summary>
		private int scale = 100;

		/// <summary>
		/// 表示領域に描画されるプレビュー画像の左上のX座標。
		/// </summary>
		public int imageX;
		/// <summary>
		/// 表示領域に描画されるプレビュー画像の左上のY座標。
		/// </summary>
		public int imageY;
		/// <summary>
		/// プレビュー画像の幅。
		/// </summary>
		public int imageWidth;
		/// <summary>
		/// プレビュー画像の高さ。
		/// </summary>
		public int imageHeight;
		/// <summary>
		/// 表示領域のX方向の幅。
		/// </summary>
		public int areaWidth;
		/// <summary>
		/// 表示領域のY方向の高さ。
		/// </summary>
		public int areaHeight;

		/// <summary>
		/// 相対的な表示領域の左上のX座標。
		/// </summary>
		public int relX;

		/// <summary>
		/// 相対的な表示領域の左上のY座標。
		/// </summary>
		public int relY;
		/// <summary>
		/// マウスの左ボタンを押したままにしているか。
		/// </summary>
		private bool tracking;
		/// <summary>
		/// プレビューのマウスによるトラッキングの開始した位置。
		/// </summary>
		private int startTrackingX, startTrackingY;
		/// <summary>
		/// 指を表すカーソル。
		/// </summary>
		private Cursor cursorHand;
		/// <summary>
		/// 掴んでいる指を表すカーソル。
		/// </summary>
		private Cursor cursorHandDown;
		/// <summary>
		/// トラッキング開始時の画像の位置。
		/// </summary>
		int oldImageX, oldImageY;
		/// <summary>
		/// レイヤー背景。
		/// </summary>
		LayerBackGround layerBackGround = new LayerBackGround();

		/// <summary>
		/// 編集対象の画像を設定、取得する。
		/// </summary>
		public Bitmap Image {
			get { return orgImg; }
			set {
				// A null image is ignored, so the previous image stays.
				if(value == null)
					return;
				orgImg = value;
				// Reassigning the current zoom reruns the size, window and filter steps for the
				// new image. If that zoom is rejected for this image, nothing after it runs and
				// the old sizes stay.
				Zoom = scale;
			}
		}
		/// <summary>
		/// 画像フィルタを設定、取得する。
		/// </summary>
		[Browsable(false)]
		public IFilter Filter {
			get { return filter; }
			set {
				filter = value;
				// The filter's own info decides between the single pane and the before/after pair;
				// a null filter leaves the current mode unchanged.
				if(filter != null)
					previewSingle = filter.GetFilterInfo().previewSingle;
			}
		}
		/// <summary>
		/// プレビューの拡張率を取得、設定する。
		/// </summary>
		[Browsable(false)]
		public int Zoom {
			get { return scale; }
			set {
				// Rejects zooms outside the configured limits and any zoom that would make a side
				// of the image shorter than 2 pixels, leaving scale and the sizes as they were.
				if(orgImg == null ||
					value < Settings.ZOOM_MIN || value > Settings.ZOOM_MAX ||
					orgImg.Width * value / 100 < 2 || orgImg.Height * value / 100 < 2)
					return;
				scale = value;
				// Zoom is a percentage with integer truncation, e.g. a 400x300 image at 50 gives
				// imageWidth 200 and imageHeight 150.
				imageWidth = scale * orgImg.Width / 100;
				imageHeight = scale * orgImg.Height / 100;
				// The window is recomputed before filtering because RefreshFilter crops using
				// imageX, imageY, areaWidth and areaHeight.
				ResizeControl();
				RefreshFilter();
			}
		}
		/// <summary>
		/// プレビュー対象のフィルタ処理結果の画像サイズを取得する。
		/// </summary>
		[Browsable(false)]
		public Size ImageSize {
			get {
				// Reports the size of the filter's output for the cropped region at original
				// resolution, not the size drawn on screen; 0x0 while no result exists.
				if(dstImg != null)
					return new Size(dstImg.Width, dstImg.Height);
				return new Size(0, 0);
			}
		}

		/// <summary>
		/// 「変換後」プレビュー画像を取得する。
		/// </summary>
		public Bitmap DstImg { get { return dstImg; } }
		/// <summary>
		/// 「変換前」プレビュー画像を取得する。
		/// </summary>
		public Bitmap SrcImg { get { return srcImg; } }

		/// <summary>
		/// 各部の初期化と、画像エリアの初期化を行う。
		/// </summary>
		public FilterPreview() {
			InitializeComponent();
			new SortTabIndex().Sort(this);

			// Double buffering with all painting in WM_PAINT avoids flicker, and ResizeRedraw
			// repaints everything on each resize because the pane layout depends on the client
			// size.
			SetStyle(ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer |
				ControlStyles.ResizeRedraw |
				ControlStyles.UserPaint, true);
			cursorHand = Settings.CURSOR_HAND;
			cursorHandDown = Settings.CURSOR_HANDDOWN;
		}

		/// <summary>
		/// 指定した言語、プレビューの初期化を行う。
		/// </summary>
		/// <param name="language">言語。</param>
		/// <param name="regType">プレビューコントロールの配置された状況。</param>
		/// <param name="bgColor">プレビュー画像表示領域の背景色。</param>
		public void Init(int language, RegistrationType regType, Color bgColor) {
			// Only stores the values; regType later decides whether RefreshFilter adds a
			// watermark, and bgColor fills the panes in OnPaint.
			this.language = language;
			this.regType = regType;
			this.bgColor = bgColor;
		}
		/// <summary>
		/// 後始末を行う。
		/// </summary>
		/// <param name="disposing">保持するマネージリソースを破棄するか。</param>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				blackPen.Dispose();
				if(dstImg != null) {
					dstImg.Dispose();
					cursorHand.Dispose();
					cursorHandDown.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// コンポーネント デザイナで変更可能です。このメソッドの内容の変更には
		/// コード エディタを使用しないでください。
		/// </summary>
		private void InitializeComponent() {
			this.Name = "FilterPreview";
			this.Size = new Size(144, 136);
			this.MouseUp += new MouseEventHandler(FilterPreview_MouseUp);
			this.MouseMove += new MouseEventHandler(FilterPreview_MouseMove);
			this.MouseDown += new MouseEventHandler(FilterPreview_MouseDown);
		}

		/// <summary>
		/// プレビューの更新処理行う。
		/// 変更後を表示していることに注意し、変更前画像の再取得が必要な通常の更新処理には
		/// RefreshFilter()を使用すること。
		/// </summary>
		/// <param name="pe">コントロールの描画に必要なグラフィック情報。</param>
		protected override void OnPaint(PaintEventArgs pe) {
			Graphics g = pe.Graphics;
			Rectangle rc = this.ClientRectangle;
			try {
				SolidBrush bgBrush = new SolidBrush(bgColor);
				if(previewSingle) {
					ControlPaint.DrawBorder3D(g, rc, Border3DStyle.Sunken, Border3DSide.All);
					// Shrinks by the 2-pixel sunken border so the image never covers it.
					rc.Inflate(-2, -2);
					g.FillRectangle(bgBrush, rc);
					if(Utility.ValidBitmap(orgImg)) {
						// Bilinear smooths at or below 100%, while nearest neighbor keeps enlarged
						// pixels as sharp blocks. The Half offset aligns pixel centers so edges
						// are not shifted by half a pixel.
						g.InterpolationMode = scale <= 100 ?
							InterpolationMode.Bilinear : InterpolationMode.NearestNeighbor;
						g.PixelOffsetMode = PixelOffsetMode.Half;
						// 描画領域のサイズと表示パーツの大きさのうち小さい方を採用			
						int width = Math.Min(areaWidth, rc.Width);
						int height = Math.Min(areaHeight, rc.Height);
						// Centers the drawn area in the pane; when the image is smaller than the
						// pane the spare space is split evenly.
						int x = rc.X + (rc.Width - width) / 2;
						int y = rc.Y + (rc.Height - height) / 2;
						if(width <= 0 || height <= 0)
							return;
						Rectangle rect = new Rectangle(x, y, width, height);
						// プレビュー画像がnullならオリジナル画像を描画							
						if(dstImg == null) {
							layerBackGround.Draw(g, rect, (GraphicsPath)null, 0f);
							// The source rectangle converts the zoomed window back into original
							// pixels, e.g. at 50% imageX 28 and areaWidth 144 read from x 56 with
							// width 288; DrawImage then scales that into rect.
							g.DrawImage(orgImg, rect,
								100 * imageX / scale, 100 * imageY / scale,
								100 * areaWidth / scale, 100 * areaHeight / scale, GraphicsUnit.Pixel);
						}
						// 大きさが合わなければ、大きさを修正して描画
						else {
							// dstImg holds original-resolution pixels of the cropped region, so it
							// can differ from rect at zooms other than 100% or after a
							// size-changing filter. A fitting size is then taken from
							// MyImage.CreateThumbnail using the zoomed result size and the pane
							// size.
							if(dstImg.Width != rect.Width || dstImg.Height != rect.Height) {
								int tw = dstImg.Width * scale / 100;
								int th = dstImg.Height * scale / 100;
								Size s = MyImage.CreateThumbnail(tw, th, width, height);
								width = s.Width;
								height = s.Height;
								x = rc.X + (rc.Width - width) / 2;
								y = rc.Y + (rc.Height - height) / 2;
								rect = new Rectangle(x, y, width, height);
							}
							layerBackGround.Draw(g, rect, (GraphicsPath)null, 0f);
							g.DrawImage(dstImg, rect, 0, 0, dstImg.Width, dstImg.Height, GraphicsUnit.Pixel);
						}
					}
				}
				else {
					// Splits the client width in half with a gap of 2*d pixels: for width 300, cx
					// is 150, the left pane covers x 0..147 (width 148), and the right pane starts
					// at 152 with the same width.
					int cx = rc.Width / 2;
					int rightStart = cx + d;
					int rightWidth = cx - d;
					// 描画する画像の表示位置初期化
					int x = (cx - areaWidth) / 2 - 1;
					int y = (rc.Height - areaHeight) / 2;
					// 描画領域のサイズと表示パーツの大きさのうち小さい方を採用
					int width = Math.Min(areaWidth, rightWidth - 4); ;
					int height = Math.Min(areaHeight, rc.Height - 4);
					if(width <= 0 || height <= 0)
						return;
					// 左パーツを表示
					Rectangle left = new Rectangle(rc.X, rc.Y, rightWidth, rc.Height);
					// 右パーツを表示
					Rectangle right = new Rectangle(rc.X + rightStart, rc.Y, rightWidth, rc.Height);
					ControlPaint.DrawBorder3D(g, left, Border3DStyle.Sunken, Border3DSide.All);
					ControlPaint.DrawBorder3D(g, right, Border3DStyle.Sunken, Border3DSide.All);
					left.Inflate(-2, -2);
					right.Inflate(-2, -2);
					g.FillRectangle(bgBrush, left);
					g.FillRectangle(bgBrush, right);
					if(Utility.ValidBitmap(orgImg)) {
						g.InterpolationMode = scale <= 100 ?
							InterpolationMode.Bilinear : InterpolationMode.NearestNeighbor;
						g.PixelOffsetMode = PixelOffsetMode.Half;
						Rectangle rect = new Rectangle(x, y, width, height);
						layerBackGround.Draw(g, rect, (GraphicsPath)null, 0f);
						// The left pane always shows the unfiltered window from orgImg.
						g.DrawImage(orgImg, rect,
							100 * imageX / scale, 100 * imageY / scale,
							100 * areaWidth / scale, 100 * areaHeight / scale, GraphicsUnit.Pixel);
						// プレビュー画像がnullならオリジナル画像を描画
						if(dstImg == null) {
							rect = new Rectangle(x + rightStart, y, width, height);
							layerBackGround.Draw(g, rect, (GraphicsPath)null, 0f);
							g.DrawImage(orgImg, rect,
								100 * imageX / scale, 100 * imageY / scale,
								100 * areaWidth / scale, 100 * areaHeight / scale, GraphicsUnit.Pixel);
						}
						// 大きさが合わなければ、大きさを修正して描画
						else {
							if(dstImg.Width != rect.Width || dstImg.Height != rect.Height) {
								// Available interior of the right pane. The fitted result is
								// centered there, and x,y are measured as in the left pane so that
								// rightStart is added below.
								int pw = rightWidth - 4;
								int ph = rc.Height - 4;
								int tw = dstImg.Width * scale / 100;
								int th = dstImg.Height * scale / 100;
								Size s = MyImage.CreateThumbnail(tw, th, pw, ph);
								width = s.Width;
								height = s.Height;
								x = rc.X + 2 + (pw - width) / 2;
								y = rc.Y + 2 + (ph - height) / 2;
							}
							rect = new Rectangle(x + rightStart, y, width, height);
							layerBackGround.Draw(g, rect, (GraphicsPath)null, 0f);
							g.DrawImage(dstImg, rect, 0, 0, dstImg.Width, dstImg.Height, GraphicsUnit.Pixel);
						}
					}
				}
				bgBrush.Dispose();
			}
			catch(Exception ex) {
				// Paint errors are reported through the message box helper instead of propagating.
				MyMsgBox.ErrorBoxDev(ex);
			}
		}
		/// <summary>
		/// コントロールのサイズが変更されたことを設定する。
		/// </summary>
		public void ResizeControl() {
			try {
				if(orgImg == null)
					return;
				Rectangle rc = ClientRectangle;
				int width, height;
				// 左右どちらかと、リサイズされたコントロールのサイズを比較して描画可能かどうか調べる
				if(previewSingle) {
					rc.Inflate(-2, -2);
					width = rc.Width;
					height = rc.Height;
				}
				else {
					width = rc.Width / 2 - d - 4;
					height = rc.Height - 4;
				}
				// The whole zoomed image fits, so the window is the whole image and no scrolling
				// is possible.
				if(width >= imageWidth) {
					areaWidth = imageWidth;
					// サイズ満杯なら画像の大きさと境界サイズが等しく
					imageX = (imageWidth - areaWidth) / 2;
					relX = 0;
				}
				else {
					// The image is wider than the pane, so the window takes the pane width and
					// imageX is restored from relX. relX keeps the position as a percentage of
					// imageWidth so it carries over zoom and size changes.
					areaWidth = width;
					// 起動直後のリサイズ時
					if(relX == 0) {
						imageX = (imageWidth - areaWidth) / 2;
						relX = imageX * 100 / imageWidth;
					}
					else {
						imageX = relX * imageWidth / 100;
					}
					// 描画する画像と境界が合っていないようなら修正
					if(imageX > 0 || imageX < imageWidth - areaWidth) {
						imageX = Utility.Clamp(imageX, 0, imageWidth - areaWidth);
						relX = imageX * 100 / imageWidth;
					}
				}
				if(height >= imageHeight) {
					areaHeight = imageHeight;
					imageY = (imageHeight - areaHeight) / 2;
					relY = 0;
				}
				else {
					areaHeight = height;
					// Same centering and percentage rules as on the horizontal axis.
					if(relY == 0) {
						imageY = (imageHeight - areaHeight) / 2;
						relY = imageY * 100 / imageHeight;
					}
					else {
						imageY = relY * imageHeight / 100;
					}
					if(imageY > 0 || imageY < imageHeight - areaHeight) {
						imageY = Utility.Clamp(imageY, 0, imageHeight - areaHeight);
						relY = imageY * 100 / imageHeight;
					}
				}
				// 以前のフィルタ処理の結果は不要
				Utility.DisposeImage(ref dstImg);
			}
			catch(Exception ex) {
				MyMsgBox.ErrorBoxDev(ex);
			}
		}
		/// <summary>
		/// プレビュー画像が何らかの原因で更新されたことを設定する。
		/// </summary>
		public void RefreshFilter() {
			try {
				// Dropped first so that on failure or missing input the paint code falls back to
				// showing the original.
				Utility.DisposeImage(ref dstImg);
				// リセット状態が不正、または表示される画像がない場合は描画を行わない
				if(Utility.ValidBitmap(orgImg) && filter != null && areaWidth > 0 && areaHeight > 0) {
					Cursor = Cursors.WaitCursor;
					// 元ー＞拡縮倍ー>表示する「変換前」画像作成
					Bitmap img = null;
					try {
						// When the whole zoomed image is visible, the full original is cloned. At
						// 100% the window maps one to one. Otherwise the window is divided by the
						// zoom to get original pixels, e.g. scale 200 with imageX 100 and
						// areaWidth 144 crops from x 50 with width 72.
						if(imageX == 0 && imageY == 0 &&
							areaWidth >= orgImg.Width * scale / 100 &&
							areaHeight >= orgImg.Height * scale / 100) {
							img = (Bitmap)orgImg.Clone();
						}
						else if(scale == 100) {
							img = MyImage.Clone(orgImg, new Rectangle(
								imageX, imageY, areaWidth, areaHeight));
						}
						else {
							img = MyImage.Clone(orgImg, new Rectangle(
								100 * imageX / scale, 100 * imageY / scale,
								100 * areaWidth / scale, 100 * areaHeight / scale));
						}
					}
					catch(Exception ex) {
						MyMsgBox.ErrorBoxDev(ex);
					}
					// If cropping failed, srcImg keeps the crop from an earlier call and the
					// filter runs on that.
					if(img != null) {
						Utility.DisposeImage(ref srcImg);
						srcImg = img;
					}
					if(srcImg != null) {
						// The filter is marked as running for a preview, then applied only to the
						// visible crop at original resolution.
						filter.IsPreview(true);
						dstImg = filter.Apply(srcImg);
						// 変換後にウォーターマークを描画
						if(regType == RegistrationType.Watermarker) {
							Watermarker.Draw(dstImg);
						}
					}
				}
			}
			catch(Exception ex) {
				MyMsgBox.ErrorBoxDev(ex);
			}
			// The cursor is reset and a repaint requested even when nothing was filtered or an
			// error occurred.
			Cursor = Cursors.Default;
			Invalidate();
		}

		/// <summary>
		/// 画像を触るカーソルへの変更や、画像を動かすためのトラッキングを行う。
		/// トラッキング中のイベント。
		/// </summary>
		/// <param name="sender">イベント発生元。</param>
		/// <param name="e">マウス状態。</param>
		private void FilterPreview_MouseMove(object sender, MouseEventArgs e) {
			try {
				if(orgImg != null) {
					if(tracking) {
						// Dragging right moves the window left so the image follows the hand. With
						// oldImageX 28 and a 10-pixel move right, imageX becomes 18, clamped to
						// 0..imageWidth - areaWidth.
						int dx = e.X - startTrackingX;
						int dy = e.Y - startTrackingY;
						imageX = Utility.Clamp(oldImageX - dx, 0, imageWidth - areaWidth);
						imageY = Utility.Clamp(oldImageY - dy, 0, imageHeight - areaHeight);
						// Saves the position as a percentage so ResizeControl keeps it.
						relX = imageX * 100 / imageWidth;
						relY = imageY * 100 / imageHeight;
						// Only repaints; the filter is not rerun until the button is released.
						Invalidate();
						Cursor = cursorHandDown;
					}
					else {
						// 画像移動等の処理
						Rectangle rc = ClientRectangle;
						// The hover test uses the two-pane layout: the window origin in the left
						// half, and the same origin shifted by half the width for the right half.
						int imageRX = (rc.Width / 2 - areaWidth) / 2;
						int imageRY = (rc.Height - areaHeight) / 2;
						// If the image fits in a pane there is nothing to drag, so the hand cursor
						// is not shown.
						if(ClientRectangle.Width / 2 - d - 4 >= imageWidth &&
							ClientRectangle.Height - 4 >= imageHeight) {
							Cursor = Cursors.Default;
						}
						else {
							// 「変換前」,「変換後」の境界の2px部分はデフォルトカーソル
							if(e.X >= rc.Width / 2 - d && e.X <= rc.Width / 2 + d) {
								Cursor = Cursors.Default;
							}
							// 描画可能で、かつ前後の画像の領域ならハンドカーソル
							else if(	// 「変換前」部分
								e.X >= imageRX && e.Y >= imageRY &&
								e.X < imageRX + areaWidth && e.Y < imageRY + areaHeight ||
								// 「変換後」部分
								e.X >= imageRX + rc.Width / 2 && e.Y >= imageRY &&
								e.X < imageRX + areaWidth + rc.Width / 2 && e.Y < imageRY + areaHeight) {
								Cursor = cursorHand;
							}
							else {
								Cursor = Cursors.Default;
							}
						}
					}
				}
			}
			catch(Exception ex) {
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>
		/// 画像をトラッキングして動かすための処理開始。画像処理が行われていないならカーソルを通常のにする。
		/// </summary>
		/// <param name="sender">イベント発生元。</param>
		/// <param name="e">マウス状態。</param>
		private void FilterPreview_MouseDown(object sender, MouseEventArgs e) {
			try {
				// Same fit test as on hover; no drag starts when the whole image is visible.
				if(ClientRectangle.Width / 2 - d - 4 >= imageWidth &&
					ClientRectangle.Height - 4 >= imageHeight) {
					Cursor = Cursors.Default;
				}
				else if(orgImg != null && e.Button == MouseButtons.Left) {
					tracking = true;
					// Capturing the mouse keeps MouseMove and MouseUp arriving while the pointer
					// is outside the control.
					Capture = true;
					startTrackingX = e.X;
					startTrackingY = e.Y;
					// Remembers the window position at the start, so each move is computed from it
					// instead of adding up deltas.
					oldImageX = imageX;
					oldImageY = imageY;
					// 前回のフィルタ処理の結果は不要
					Utility.DisposeImage(ref dstImg);
					Invalidate();
					Cursor = cursorHandDown;
				}
			}
			catch(Exception ex) {
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}
		/// <summary>
		/// トラッキングしてだすための処理を終了する。
		/// </summary>
		/// <param name="sender">イベント発生元。</param>
		/// <param name="e">マウス状態。</param>
		private void FilterPreview_MouseUp(object sender, MouseEventArgs e) {
			if(tracking) {
				tracking = false;
				Capture = false;
				// The filter runs once, for the final position.
				RefreshFilter();
				Cursor = cursorHand;
			}
		}
	}
}
