/*
 * Applies a fixed grey colour scheme to WinForms menus, tool strips, status bars and control
 * trees. Each public setter sets the shared renderer and colours, and reports any exception
 * through MyMsgBox.ErrorBoxDev. Menu items are walked recursively by depth: top-level items take
 * the dark pair, nested items the light pair. On screens taller than 768 pixels every menu item
 * gets a 10-point font.
 */
namespace RenleZa {
	using System;
	using System.Drawing;
	using System.Windows.Forms;


	public class MyLayout {
		public static Color layoutDarkBC = Color.FromArgb(40, 40, 40);
		public static Color layoutDarkFC = Color.FromArgb(224, 224, 224);
		public static Color layoutLightBC = Color.FromArgb(71, 71, 71);
		public static Color layoutLightFC = Color.FromArgb(244, 244, 244);
		public static Color layoutListBC = Color.FromArgb(94, 94, 94);
		public static Color selectedColor = Color.FromArgb(51, 153, 255);

		public ToolStripProfessionalRenderer myRenderer;
		/// <summary>
		/// Stays at 768 if the screen query throws, which leaves menu fonts unchanged.
		/// </summary>
		int screenHeight = 768;

		public MyLayout() {
			// One renderer instance is shared by every menu and tool strip this object styles.
			myRenderer = new MyRenderer(layoutDarkBC, layoutLightBC);
			try {
				// The screen height decides whether the menu fonts are enlarged
				Size s = SystemInformation.PrimaryMonitorMaximizedWindowSize;
				screenHeight = s.Height;
			} catch { }
		}



		public void SetLayoutColors( Form form, MenuStrip mainMenu ) {
			try {
				SetMenuColors( mainMenu );
			} catch ( Exception ex ) {
				MyMsgBox.ErrorBoxDev( ex );
			}
		}


		/// <summary>
		/// Buttons, text boxes and picture boxes are left untouched, and because the check returns
		/// early their child controls are not visited either.
		/// </summary>
		void SetControlColors( Control control ) {
			try {
				// set the colors
				if(control is Button || control is TextBox || control is PictureBox) return;
				control.BackColor = layoutLightBC;
				control.ForeColor = layoutLightFC;
				if(control is Panel) {
					Panel p = (Panel) control;
					p.BorderStyle = BorderStyle.None;
				}
				// set the colors of following controls
				int controlsCount = control.Controls.Count;
				for(int i = 0; i<controlsCount; i++) {
					SetControlColors( control.Controls[i] );
				}
			} catch ( Exception ex ) {
				MyMsgBox.ErrorBoxDev( ex );
			}
		}



		public void SetStatusBar( StatusBar statusBar ) {
			try {
				statusBar.BackColor = layoutLightBC;
				statusBar.ForeColor = layoutLightFC;
			} catch ( Exception ex ) {
				MyMsgBox.ErrorBoxDev( ex );
			}
		}


		public void SetToolStrip( ToolStrip toolStrip ) {
			try {
				toolStrip.Renderer = myRenderer;
				toolStrip.BackColor = layoutLightBC;
				toolStrip.ForeColor = layoutLightFC;
				for(int i = 0; i<toolStrip.Items.Count; i++) {
					toolStrip.Items[i].BackColor = layoutLightBC;
					toolStrip.Items[i].ForeColor = layoutLightFC;
				}
			} catch ( Exception ex ) {
				MyMsgBox.ErrorBoxDev( ex );
			}
		}

		public void SetMenuColors( MenuStrip menuStrip ) {
			try {
				menuStrip.Renderer = myRenderer;
				menuStrip.BackColor = layoutDarkBC;
				menuStrip.ForeColor = layoutDarkFC;
				SetMenuItems( menuStrip.Items, 0 );
			} catch ( Exception ex ) {
				MyMsgBox.ErrorBoxDev( ex );
			}
		}

		/// <summary>
		/// Starts at depth 1, so every item in the drop-down takes the light colours, unlike the
		/// top level of a menu strip.
		/// </summary>
		public void SetMenuColors( ToolStripDropDownButton menuStrip ) {
			try {
				menuStrip.BackColor = layoutLightBC;
				menuStrip.ForeColor = layoutLightFC;
				SetMenuItems( menuStrip.DropDownItems, 1 );
			} catch ( Exception ex ) {
				MyMsgBox.ErrorBoxDev( ex );
			}
		}

		void SetMenuItems( ToolStripItemCollection mc, int depth ) {
			ToolStripMenuItem msi;
			foreach(ToolStripItem menuItem in mc) {
				// Errors are swallowed per item, so one failing item does not stop the remaining
				// ones from being styled.
				try {
					if(menuItem is ToolStripMenuItem) {
						msi = (ToolStripMenuItem) menuItem;
						msi.BackColor = depth == 0 ? layoutDarkBC : layoutLightBC;
						msi.ForeColor = depth == 0 ? layoutDarkFC : layoutLightFC;
						msi.ImageScaling = ToolStripItemImageScaling.None;
						// Example: a maximised height of 1040 sets a 10-point font in the item's
						// own family, while 768 or less keeps the existing font.
						if(screenHeight > 768) {
							msi.Font = new Font( msi.Font.FontFamily, 10 );
						}
						if(msi.HasDropDownItems) {
							SetMenuItems( msi.DropDownItems, depth + 1 );
						}
					}
				} catch {}
			}
		}
	}
}
