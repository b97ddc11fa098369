/*
 * Owns one player's river lane. It takes its plan from the course by index, creates the kitten
 * that runs along the lane and passes reset, update and checkpoint calls on to that kitten. It
 * draws the lane's tile layers scrolled by the kitten's camera progress. While the kitten updates,
 * it calls back into IsCollisionAhead and GetCollisionAt, which read the plan's collision grid in
 * 16-pixel columns, with row 0 for the top and row 1 for the bottom. In test mode, drawing
 * replaces the layers with the raw collision rows and column numbers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Plans = IxviLix.Plans;
using Gfx = IxviLix.Gfx;

namespace IxviLix.Gameplay
{
    public class River
    {
        public Plans.RiverPlan RiverData;
        Gfx.Assets assets;
        Color worldTint;
        int playerIdx;
        SpriteFont debugFont;
        Kitten kitten;
        int screenWidth;
        Texture2D myTex;
        Texture2D tex2;
        Texture2D osdTex;
        Texture2D tilesetTex;
        Plans.LevelPlan courseData;

        public int CameraProgress
        {
            get { return kitten.CameraProgress; }
        }

        public Kitten Kitten
        {
            get { return kitten; }
        }

        public Kitten.States KittenState
        {
            get { return kitten.State; }
        }

        /// <summary>
        /// The same idx selects the river plan, becomes the player index and is handed to the
        /// kitten. The kitten starts at tile column 5 on the plan's KittenY row.
        /// </summary>
        public River(Gfx.Data gfx, Gfx.Assets assets, BelrenexGame.Data.Audio audio, Plans.LevelPlan courseData, int idx)
        {
            this.courseData = courseData;
            RiverData = courseData.RiverPlans[idx];
            playerIdx = idx;
            this.assets = assets;
            screenWidth = gfx.W;
            myTex = courseData.Tileset.Tex;
            tex2 = assets.Tex("debug/16x16floor");
            osdTex = assets.Tex("map/test");
            debugFont = assets.Font("debug");
            tilesetTex = courseData.Tileset.Tex;
            switch (idx)
            {
                case 0:
                    worldTint = Color.LemonChiffon;
                    break;
                case 1:
                    worldTint = Color.LemonChiffon;
                    break;
                case 2:
                    worldTint = Color.LemonChiffon;
                    break;
            }
            kitten = new Kitten(idx, new Point(5, RiverData.KittenY), gfx, assets, audio);
        }

        public void Reset(int speedMod)
        {
            kitten.Reset(speedMod);
        }

        public void Update(Data.Update update, Gamestates.PlayingGame playingGame)
        {
            kitten.Update(update, playingGame, this);
        }

        public void Render(Gfx.Data gfx, Gfx.AnimatedTileset tileset)
        {
            var target = gfx.CurrentTarget;
            if (!courseData.Debug_isTestMode)
            {
                // Layers are drawn in array order, so later layers cover earlier ones. The kitten
                // is drawn right after layer 1, which puts layers 0 and 1 behind it and any later
                // layers in front.
                for (int l = 0; l < RiverData.RenderLayerPlans.Length; l++)
                {
                    RenderLayer(gfx, tileset, RiverData.RenderLayerPlans[l], kitten.CameraProgress);
                    if (l == 1)
                    {
                        kitten.Render(gfx);
                    }
                }
            }
            else
            {
                // Test mode draws the two collision rows from CollY without animation. They are
                // shifted by KittenY minus CollY so they line up with the kitten's row and the row
                // below it.
                RenderCollisionTiles(gfx, null, RiverData.CollTiles, kitten.CameraProgress, RiverData.Length, RiverData.CollY, RiverData.CollY + 2, (RiverData.KittenY - RiverData.CollY));
                // Column labels go every 5 tiles, at n*16 minus the camera scroll and two rows
                // under the kitten; for example, n = 10 with progress 40 lands at x = 120.
                for (int n = 0; n < RiverData.Length; n += 5)
                {
                    gfx.CurrentSprites.Batch.DrawString(debugFont, n.ToString(), new Vector2(-kitten.CameraProgress + (n * 16), (RiverData.KittenY + 2) * 16), kitten.tint);
                }
                kitten.Render(gfx);
            }
        }

        /// <summary>
        /// Uses the same layer order as normal play, but scrolls by the caller's title progress and
        /// draws no kitten.
        /// </summary>
        public void RenderForTitle(Gfx.Data gfx, Gfx.AnimatedTileset tileset, int titleProgress)
        {
            for (int l = 0; l < RiverData.RenderLayerPlans.Length; l++)
            {
                RenderLayer(gfx, tileset, RiverData.RenderLayerPlans[l], titleProgress);
            }
        }

        void RenderCollisionTiles(Gfx.Data gfx, Gfx.AnimatedTileset tileset, string[] tiles, int scroll, int sizeX, int startY, int endY, int add)
        {
            // Scroll 40 gives scrollTile 2 and offset 8, so column 2 is drawn from x = -8 and each
            // following column 16 pixels further right.
            var rect = new Rectangle(0, 0, 16, 16);
            int scrollTile = scroll / 16;
            int scrollOffset = scroll % 16;
            rect.X = -scrollOffset;
            // The loop runs to screenWidth inclusive, which is one column more than the view is
            // wide in tiles, so a partly scrolled right edge is still filled.
            for (int x = 0; x <= screenWidth; x++)
            {
                int xx = x + scrollTile;
                if (xx >= 0 && xx < sizeX)
                {
                    rect.Y = (startY + add) * 16;
                    for (int y = startY; y < endY; y++)
                    {
                        // The rows are strings, so each cell is a character code. Codes of 32 or
                        // lower draw nothing, and the rest are shifted down by 34 to become a
                        // tileset index.
                        int tile = tiles[y][xx];
                        if (tile > 32)
                        {
                            tile -= 34;
                            if (tileset != null)
                            {
                                tile = tileset.GetAnimatedTile(tile);
                            }
                            var texRect = Plans.RenderLayerPlan.GetTileRect(tilesetTex, tile);
                            gfx.CurrentSprites.Batch.Draw(tilesetTex, rect, texRect, Color.White);
                        }
                        rect.Y += 16;
                    }
                    rect.X += 16;
                }
            }
        }

        void RenderTiles(Gfx.Data gfx, Gfx.AnimatedTileset tileset, byte[][] tiles, int scroll, int sizeX, int startY, int endY, int add)
        {
            var rect = new Rectangle(0, 0, 16, 16);
            int scrollTile = scroll / 16;
            int scrollOffset = scroll % 16;
            rect.X = -scrollOffset;
            for (int x = 0; x <= screenWidth; x++)
            {
                int xx = x + scrollTile;
                if (xx >= 0 && xx < sizeX)
                {
                    rect.Y = (startY + add) * 16;
                    for (int y = startY; y < endY; y++)
                    {
                        int tile = tiles[y][xx];
                        // Tile values 0 and 1 stay empty. Other values go through the animated
                        // tileset when one is given, then map to a source rectangle in the course
                        // tileset texture.
                        if (tile > 1)
                        {
                            if (tileset != null)
                            {
                                tile = tileset.GetAnimatedTile(tile);
                            }
                            var texRect = Plans.RenderLayerPlan.GetTileRect(tilesetTex, tile);
                            gfx.CurrentSprites.Batch.Draw(tilesetTex, rect, texRect, Color.White);
                        }
                        rect.Y += 16;
                    }
                    rect.X += 16;
                }
            }
        }

        void RenderLayer(Gfx.Data gfx, Gfx.AnimatedTileset tileset, Plans.RenderLayerPlan layer, int scroll)
        {
            RenderTiles(gfx, tileset, layer.Tiles, scroll, layer.size.X, layer.StartY, layer.EndY, 0);
        }

        public void GoBackToCheckpoint()
        {
            kitten.ResetToLastCheckpoint();

        }

        public void CheckpointPassed()
        {
            kitten.CheckpointPassed();
        }

        public void KittenPreCompleted()
        {
            kitten.MarkPreCompleted();
        }

        public bool IsCollisionAhead(int progress, bool isAtTop, int lookAhead)
        {
            // Pixel progress becomes a tile column, and the scan covers lookAhead columns from the
            // current one. For example, progress 70 with lookAhead 3 checks columns 4, 5 and 6,
            // and the scan stops with false at the river's end.
            int p = progress / 16;
            int y = isAtTop ? 0 : 1;
            for (int l = 0; l < lookAhead; l++)
            {
                if (p + l >= RiverData.Length)
                {
                    return false;
                }
                var c = RiverData.GetColl(p + l, y);
                // Only collision value 6 counts here; a lookAhead of 0 or less returns false at
                // once.
                if (c == 6)
                {
                    return true;
                }
            }
            return false;
        }

        public void GetCollisionAt(int progress, bool isAtTop, out int res1, out int res2)
        {
            int p = progress / 16;
            int i = isAtTop ? 0 : 1;
            res1 = RiverData.GetColl(p, i);
            // The next column is read only while it lies inside the river. Past the end, res2 is
            // -1, which sets it apart from real cell values.
            if (p + 1 < RiverData.Length)
            {
                res2 = RiverData.GetColl(p + 1, i);
            }
            else
            {
                res2 = -1;
            }
            // When the course's Debug_isColliding is false, value 6 in either result becomes 0, so
            // the kitten registers no hit. IsCollisionAhead does not apply this rule.
            if (!courseData.Debug_isColliding)
            {
                if (res1 == 6)
                {
                    res1 = 0;
                }
                if (res2 == 6)
                {
                    res2 = 0;
                }
            }
        }
    }
}
