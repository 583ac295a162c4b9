/*
 * Splits a large bitmap into square tiles of 400 pixels and draws them scaled, creating each tile
 * only when it first falls inside the visible area. CreateTiles must run first: it sizes the tiles
 * array from the image and leaves every slot null. Draw fills slots through CreateTile as needed,
 * and returns false while the array is missing. Dispose releases every created tile and clears the
 * array, after which CreateTiles is needed again.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace RenleZa
{
    public class TileMap
    {
        public static int TILE_SIZE = 400;
        public static int TILE_SIZE_SQUARE = TILE_SIZE * TILE_SIZE;
        public Bitmap[,] tiles;

        public void CreateTiles(Bitmap image)
        {
            try
            {
                if (image == null)
                {
                    return;
                }
                // Rounds up so a partial edge tile still gets a slot: an image 1000 pixels wide
                // gives 2 full tiles plus one for the remaining 200, so 3 columns.
                int xTileCount = image.Width / TILE_SIZE;
                int yTileCount = image.Height / TILE_SIZE;
                if (image.Width % TILE_SIZE > 0)
                    xTileCount++;
                if (image.Height % TILE_SIZE > 0)
                    yTileCount++;
                tiles = new Bitmap[xTileCount, yTileCount];
            }
            catch (Exception err)
            {
                MyMsgBox.ErrorBoxDev(err);
            }
        }

        /// <summary>
        /// x and y are the tile counts per axis. The last column and row take only what remains of
        /// the image, so in a 1000-pixel-wide image column 2 is 1000 - 800 = 200 pixels wide.
        /// </summary>
        public void CreateTile(Bitmap image, int x, int y, int i, int j)
        {
            if (image == null)
            {
                return;
            }
            int width = TILE_SIZE;
            int height = TILE_SIZE;
            if (i == x - 1)
            {
                width = image.Width - i * TILE_SIZE;
            }
            if (j == y - 1)
            {
                height = image.Height - j * TILE_SIZE;
            }
            Rectangle rect = new Rectangle(i * TILE_SIZE, j * TILE_SIZE, width, height);
            tiles[i, j] = MyImage.Clone(image, rect);
        }

        public void Dispose()
        {
            try
            {
                if (tiles != null)
                {
                    for (int j = 0; j < tiles.GetLength(0); j++)
                    {
                        for (int i = 0; i < tiles.GetLength(1); i++)
                        {
                            if (tiles[j, i] != null)
                            {
                                tiles[j, i].Dispose();
                                tiles[j, i] = null;
                            }
                        }
                    }
                    tiles = null;
                }
            }
            catch (Exception err)
            {
                MyMsgBox.ErrorBoxDev(err);
            }
        }

        public bool Draw(bool isFloatingImg, Graphics g, Bitmap image, Rectangle bmRect, float aScale, ImageAttributes imageAttrs,
            OutOfMemoryDelegate outOfMemoryDelegate, bool zoomNormal)
        {
            // Uses the Graphics clip bounds as the visible area.
            return Draw(isFloatingImg, g, image, g.ClipBounds, bmRect, aScale, imageAttrs, outOfMemoryDelegate, zoomNormal);
        }

        /// <summary>
        /// bmRect is where the whole image lands on g at the current scale. Returns true once every
        /// visible tile has been created and drawn, and false on the first failure.
        /// </summary>
        public bool Draw(bool isFloatingImg, Graphics g, Bitmap image, RectangleF clientRect, Rectangle bmRect, float aScale, ImageAttributes imageAttrs, 
            OutOfMemoryDelegate outOfMemoryDelegate, bool zoomNormal)
        {
            if (tiles == null)
            {
                return false;
            }
            try
            {
                int tileXCount = tiles.GetLength(0);
                int tileYCount = tiles.GetLength(1);
                int tileWidth = TILE_SIZE;
                if (isFloatingImg)
                {
                    // aScale is a percentage. For example, 50% gives 400·50/100 = 200 pixels, plus
                    // 1 for a floating image to avoid seams. The last branch scales the same way,
                    // so 150% gives 600.
                    tileWidth = (int)(TILE_SIZE * aScale / 100) + 1;
                }
                else if(outOfMemoryDelegate != null && !zoomNormal)
                {
                    tileWidth = (int)(TILE_SIZE * aScale / 100);
                }
                else
                {
                    tileWidth = (int)(TILE_SIZE * aScale / 100);
                }

                // A tile's destination width and height both start at tileWidth, since tiles are
                // square.
                int dx = bmRect.X;
                int dw = tileWidth;
                int x = 0;
                for (int i = 0; i < tileXCount; i++)
                {
                    if (i == tileXCount - 1)
                    {
                        // The last column and row absorb rounding by taking what is left of
                        // bmRect. A 1000-pixel image at 50% with bmRect 500 wide puts columns at 0
                        // and 200, and makes the last one 500 - 400 = 100 wide.
                        dw = bmRect.Width - x;
                    }
                    int dy = bmRect.Y;
                    int dh = tileWidth;
                    int y = 0;
                    for (int j = 0; j < tileYCount; j++)
                    {
                        if (j == tileYCount - 1)
                        {
                            dh = bmRect.Height - y;
                        }
                        //加速，只畫需要的tile
                        if (dx + dw >= clientRect.X && dy + dh >= clientRect.Y && dx <= clientRect.Right && dy <= clientRect.Bottom)
                        {
                            if (tiles[i, j] == null)
                            {
                                try
                                {
                                    // A tile is created on first draw. On OutOfMemoryException the
                                    // delegate gets one chance to free memory and the tile is
                                    // retried once. With no delegate, or on any other failure,
                                    // drawing stops with false and tiles already drawn stay drawn.
                                    CreateTile(image, tileXCount, tileYCount, i, j);
                                }
                                catch (OutOfMemoryException)
                                {
                                    if (outOfMemoryDelegate == null)
                                    {
                                        return false;
                                    }
                                    outOfMemoryDelegate();
                                    try
                                    {
                                        CreateTile(image, tileXCount, tileYCount, i, j);
                                    }
                                    catch
                                    {
                                        return false;
                                    }
                                }
                                catch
                                {
                                    return false;
                                }
                            }
                            Rectangle destRect = new Rectangle(dx, dy, dw, dh);
                            Rectangle sourceRect = new Rectangle(0, 0, tiles[i, j].Width, tiles[i, j].Height);
                            // With image attributes, the DrawImage overload that accepts
                            // ImageAttributes is used; both paths draw the full tile into
                            // destRect.
                            if (imageAttrs != null)
                            {
                                g.DrawImage(tiles[i, j], destRect, 0, 0, tiles[i, j].Width, tiles[i, j].Height, GraphicsUnit.Pixel, imageAttrs);
                            }
                            else
                            {
                                g.DrawImage(tiles[i, j], destRect, sourceRect, GraphicsUnit.Pixel);
                            }
                        }
                        // Positions advance by the nominal tile size even for tiles skipped by the
                        // visibility test, so later tiles keep their places.
                        y += tileWidth;
                        dy += tileWidth;
                    }
                    x += tileWidth;
                    dx += tileWidth;
                }
                return true;
            }
            catch (Exception err)
            {
                MyMsgBox.ErrorBoxDev(err);
            }
            return false;
        }
    }
}
