using FractalLibrary;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FractalLibrary {
    public class FractalControl : Control {
        private FormMain form;

        public FractalControl() {
            InitializeComponent();
            // ResizeRedraw is needed because every thumbnail height depends on the control's
            // width.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint |
                          ControlStyles.OptimizedDoubleBuffer |
                          ControlStyles.ResizeRedraw |
                          ControlStyles.UserPaint, true);
        }

        // Exemple de code d'une surcharge de la méthode virtuelle OnPaint de Control, 
        // chargée de dessiner et d'afficher la liste de tous les niveaux Undo/Redo
        protected override void OnPaint(PaintEventArgs pe) {
            // Until FractalForm is assigned, nothing is drawn.
            if (form == null) return;

            // Toujours mettre le tout dans une exception try-catch pour éviter les
            // plantages en mode debug VS

            Graphics g = pe.Graphics;
            // Any exception, including a zero bitmap width, ends the drawing silently at that
            // point.
            try {
                FractalSet filter = form.Filter;
                if (filter == null) return;

                g.InterpolationMode = InterpolationMode.Bilinear;

                Rectangle r = this.ClientRectangle;
                int margin = 2;
                int y = r.Y + margin; // là où commencera chaque image
                // Only states up to hisIndex are listed, the current one at the top. Null bitmaps
                // are skipped and take no space.
                for (int i = filter.hisIndex; i >= 0; i--) { // tte l'historique undo/redo
                    Bitmap bm = filter.history[i].bm; // récupère l'image
                    if (bm != null) {
                        // The height keeps the bitmap's aspect ratio. For example, a client width
                        // of 100 and a 400x300 bitmap give 100*300/400 = 75 pixels, truncated.
                        int height = r.Width * bm.Height / bm.Width; // ratio de redimensionnement
                        g.DrawImage(bm, new Rectangle(r.X + margin, y, r.Width - 2 * margin, height),
                                        new Rectangle(0, 0, bm.Width, bm.Height), GraphicsUnit.Pixel);
                        y += height + margin; // là où il faudra dessiner l'image suivante                  
                        if (y > r.Bottom) break; // plus la peine de continuer, rendu en bas du cadre
                    }
                }
            }
            catch { }
        }

        public FormMain FractalForm {
            set { form = value; }
        }

        // Exemple de code de traitement du click de souris. Se déclenche lorsqu'un utilisateur clique 
        // sur cette vignette, pour revenir à une situation antérieure du Undo/redo. 
        // Il suffit de deviner sur quelle image on a cliqué...
        private void FractalControl_MouseClick(object sender, MouseEventArgs e) {
            // Until FractalForm is assigned, clicks are ignored.
            if (form == null) return;

            try {
                FractalSet filter = form.Filter;
                if (filter == null) return;

                Rectangle r = this.ClientRectangle;
                int margin = 2;
                int y = r.Y + margin; // là où commence chaque vignette

                // This walk must match OnPaint step for step (same margin, height formula and
                // order from hisIndex down), or clicks will select the wrong state.
                for (int i = filter.hisIndex; i >= 0; i--) { // pour tous les undo/redo
                    Bitmap bm = filter.history[i].bm; // récupère l'image
                    if (bm != null) {
                        int height = r.Width * bm.Height / bm.Width; // ratio de redimensionnement
                        // The gap below a thumbnail counts as part of it. On the shared boundary
                        // row, the upper, newer thumbnail wins.
                        if ((e.Y >= y) && (e.Y <= y + height + margin)) {
                            form.UndoRedo(i);  // c'est le point que j'ai trouvé entre la souris et l'image i. Il faut retourner à l'état i...
                            return;
                        }
                        y += height + margin; // là où il faudra dessiner l'image suivante                  
                        if (y > r.Bottom) break; // plus la peine de continuer, rendu en bas du cadre
                    }
                }
            }
            catch { }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            SuspendLayout();

            MouseClick += new MouseEventHandler(FractalControl_MouseClick);
            ResumeLayout(false);
        }
        #endregion Component Designer generated code
    }
}
