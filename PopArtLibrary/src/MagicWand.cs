/*
 * Traces the outline of a flood-filled region as closed polygons. Apply runs a PaintBucket from
 * the given point and records, for each filled pixel, which of its four sides face outside the
 * region. It then walks those sides with AddPixel, chaining side endpoints into the shared point
 * list p until the list returns to its first point. Each closed loop becomes one figure of a
 * winding-mode GraphicsPath. In vectorize mode Apply stops after the first loop, and
 * ApplyVectorize returns that loop together with the filled pixel lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;
using System.Drawing.Drawing2D;

namespace PopArtLibrary {
    public class MagicWand {
        /// <summary>
        /// Pixel where the next AddPixel call of the tracing loop starts. AddPixel moves it when
        /// the recursion depth reaches 20, so the walk resumes there instead of growing the call
        /// stack.
        /// </summary>
        Point cur = new Point(-1, -1);
        /// <summary>
        /// Corner points of the outline being traced, in order; a loop is closed once its last
        /// point equals its first. After Apply returns it still holds the last traced loop, which
        /// ApplyVectorize hands out.
        /// </summary>
        List<Point> p = new List<Point>();
        /// <summary>
        /// Coordinates of the pixels filled by the PaintBucket, paired by index with pixelsY.
        /// </summary>
        List<int> pixelsX;
        List<int> pixelsY;
        /// <summary>
        /// Per pixel, the sides still waiting to be traced; null means the pixel is not on the
        /// outline or all its sides are used. Entries are nulled as they run out, so the scan in
        /// Apply skips finished pixels.
        /// </summary>
        LineSegments[,] ls;
        int width = 0;
        int height = 0;
        GraphicsPath gp;
        /// <summary>
        /// Set by ApplyVectorize and never cleared in this class. It is passed to PaintBucket and
        /// makes Apply return after the first loop.
        /// </summary>
        bool vectorize = false;

        public MagicWand() {
        }

        /// <summary>
        /// Extends p with the sides of pixel (x, y) that continue from the last point, consuming
        /// each side it uses. Sides run clockwise on screen: top (x,y) to (x+1,y), right to
        /// (x+1,y+1), bottom to (x,y+1), left back to (x,y). Returns true when the loop closes or
        /// the depth limit stops the walk, and false when this pixel cannot continue the chain; d
        /// is the recursion depth.
        /// </summary>
        bool AddPixel(int x, int y, int d) {
            if (x < 0 || x >= width || y < 0 || y >= height) {
                return false;
            }
            if (ls[x, y] == null) {
                return false;
            }
            LineSegments l = ls[x, y];
            // A pixel whose sides are all used is dropped here, so neither later calls nor the
            // scan in Apply visit it again.
            if (l.top == false && l.right == false && l.bottom == false && l.left == false) {
                ls[x, y] = null;
                return false;
            }
            // At depth 20 the recursion unwinds. cur records this pixel, and the loop in Apply
            // calls again from it with d = 0. Because p is not empty by then, the walk continues
            // from its last point.
            if (d == 20) {
                cur.X = x;
                cur.Y = y;
                return true;
            }

            // first is true only for the opening call of a new loop, which may start on any open
            // side. Every later side must begin at lastPoint, so the points form one connected
            // chain.
            bool first = p.Count == 0;
            Point lastPoint = p.Count > 0 ? p[p.Count - 1] : new Point(-1, -1);

            // Two passes let the walk wrap around the pixel. Entering at the right or bottom side,
            // it can still take left and then top, right and bottom in the second pass. Left is
            // limited to the first pass.
            for (int i = 0; i < 2; i++) {
                //top
                if (l.top) {
                    if (first || (lastPoint.X == x && lastPoint.Y == y)) {
                        l.top = false;
                        if (first) {
                            p.Add(new Point(x, y));
                        }
                        p.Add(new Point(x + 1, y));
                        // The loop is complete when the endpoint just added is the loop's first
                        // point.
                        if ((p[0].X == x + 1 && p[0].Y == y)) {
                            return true;
                        }
                        // When the next side clockwise is not an outline side, the outline turns
                        // into a neighbour. The diagonal pixel is tried before the straight one,
                        // and each accepts only a side starting at the point just added. A true
                        // result from either is passed straight up.
                        if (!l.right) {
                            if (AddPixel(x + 1, y - 1, d + 1)) { //topright
                                return true;
                            } else if (AddPixel(x + 1, y, d + 1)) { //right
                                return true;
                            }
                        }
                        first = false;
                        if (p.Count > 0) {
                            lastPoint = p[p.Count - 1];
                        }
                    }
                }
                //right
                if (l.right) {
                    if (first || (lastPoint.X == x + 1 && lastPoint.Y == y)) {
                        l.right = false;
                        if (first) {
                            p.Add(new Point(x + 1, y));
                        }
                        p.Add(new Point(x + 1, y + 1));
                        if ((p[0].X == x + 1 && p[0].Y == y + 1)) {
                            return true;
                        }
                        if (!l.bottom) {
                            if (AddPixel(x + 1, y + 1, d + 1)) { //bottomright
                                return true;
                            } else if (AddPixel(x, y + 1, d + 1)) { //bottom
                                return true;
                            }
                        }
                        first = false;
                        if (p.Count > 0) {
                            lastPoint = p[p.Count - 1];
                        }
                    }
                }
                //bottom
                if (l.bottom) {
                    if (first || (lastPoint.X == x + 1 && lastPoint.Y == y + 1)) {
                        l.bottom = false;
                        if (first) {
                            p.Add(new Point(x + 1, y + 1));
                        }
                        p.Add(new Point(x, y + 1));
                        if ((p[0].X == x && p[0].Y == y + 1)) {
                            return true;
                        }
                        if (!l.left) {
                            if (AddPixel(x - 1, y + 1, d + 1)) { //bottomleft
                                return true;
                            } else if (AddPixel(x - 1, y, d + 1)) { //left
                                return true;
                            }
                        }
                        first = false;
                        if (p.Count > 0) {
                            lastPoint = p[p.Count - 1];
                        }
                    }
                }
                if (i == 0) {
                    //left
                    if (l.left) {
                        if (first || (lastPoint.X == x && lastPoint.Y == y + 1)) {
                            l.left = false;
                            if (first) {
                                p.Add(new Point(x, y + 1));
                            }
                            p.Add(new Point(x, y));
                            // For a lone pixel at (3,4), one call adds (3,4), (4,4), (4,5) and
                            // (3,5), then (3,4) here. That matches p[0] and ends the loop with
                            // five points.
                            if (p[0].X == x && p[0].Y == y) {
                                return true;
                            }
                            if (!l.top) {
                                if (AddPixel(x - 1, y - 1, d + 1)) { //topleft
                                    return true;
                                } else if (AddPixel(x, y - 1, d + 1)) { //top
                                    return true;
                                }
                            }
                            first = false;
                            if (p.Count > 0) {
                                lastPoint = p[p.Count - 1];
                            }
                        }
                    }
                }
            }
            // After both passes, a pixel with no open sides left is cleared. Returning false tells
            // the caller to try its next candidate pixel.
            if (l.top == false && l.right == false && l.bottom == false && l.left == false) {
                ls[x, y] = null;
            }
            return false;
        }

        /// <summary>
        /// Apply the Magic Wand
        /// </summary>
        /// <param name="pt">image coordinates</param>
        public List<Point> ApplyVectorize(Bitmap srcImg, Point pt, out List<int> pX, out List<int> pY) {
            vectorize = true;
            // The returned path is ignored here. The result is the loop left in p, traced from a
            // Local fill with tolerance 1.
            Apply(srcImg, pt, FloodModeType.Local, 1);
            pX = pixelsX;
            pY = pixelsY;
            return p;
        }

        /// <summary>
        /// Returns null when pt lies outside the image. Exceptions are reported through
        /// MyMsgBox.ErrorBoxDev, and the method then returns gp as it stands.
        /// </summary>
        public GraphicsPath Apply(Bitmap srcImg, Point pt, FloodModeType floodMode, int toleranceARGB) {
            try {
                if (pt.X < 0 || pt.X >= srcImg.Width || pt.Y < 0 || pt.Y >= srcImg.Height) {
                    return null;
                }
                PaintBucket pb = new PaintBucket(pt, floodMode, toleranceARGB, vectorize);
                pb.Apply(srcImg);

                byte[,] pixelsChecked = pb.pixelsChecked;
                pixelsX = pb.pixelsX;
                pixelsY = pb.pixelsY;
                this.width = srcImg.Width;
                this.height = srcImg.Height;
                ls = new LineSegments[width, height];
                // A side counts as outline unless the neighbour across it has pixelsChecked value
                // 2; sides on the image border always count. Pixels with no such side get no
                // entry.
                for (int i = 0; i < pixelsX.Count; i++) {
                    bool top = true;
                    bool right = true;
                    bool bottom = true;
                    bool left = true;
                    int x = pixelsX[i];
                    int y = pixelsY[i];
                    if (y > 0) {
                        if (pixelsChecked[x, y - 1] == 2) {
                            top = false;
                        }
                    }
                    if (x < width - 1) {
                        if (pixelsChecked[x + 1, y] == 2) {
                            right = false;
                        }
                    }
                    if (y < height - 1) {
                        if (pixelsChecked[x, y + 1] == 2) {
                            bottom = false;
                        }
                    }
                    if (x > 0) {
                        if (pixelsChecked[x - 1, y] == 2) {
                            left = false;
                        }
                    }
                    if (top || right || bottom || left) {
                        ls[x, y] = new LineSegments(top, right, bottom, left);
                    }
                }
                this.gp = new GraphicsPath(FillMode.Winding);
                // Scans column by column, top to bottom. Each pixel that still has open sides
                // starts a new loop, and the inner while keeps calling AddPixel from cur until p
                // closes or stays empty.
                for (int j = 0; j < width; j++) {
                    for (int i = 0; i < height; i++) {
                        if (ls[j, i] != null) {
                            p.Clear();
                            bool exit = false;
                            cur = new Point(j, i);
                            while (!exit) {
                                AddPixel(cur.X, cur.Y, 0);
                                if (p.Count == 0) {
                                    exit = true;
                                } else if (p[0].X == p[p.Count - 1].X && p[0].Y == p[p.Count - 1].Y) {
                                    exit = true;
                                }
                            }
                            if (p.Count > 0) {
                                if (vectorize) {
                                    // In vectorize mode the first loop found is the whole result,
                                    // left in p, and no path is built.
                                    return null;
                                }
                                gp.AddLines(p.ToArray());
                                gp.CloseFigure();
                            }
                        }
                    }
                }
            } catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
            return gp;
        }
    }
}
