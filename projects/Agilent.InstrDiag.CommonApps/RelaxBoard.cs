/*
 * Draws the puzzle state held by a RelaxRules instance, scaled to fit and centred in the panel.
 * Walls, goals and boxes are drawn on each paint; the player appears as a red triangle pointing in
 * the last move direction, blinking via a timer until the puzzle is solved. Relax calls Repaint
 * after each accepted move, which shows the marker at once and requests a new paint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;

namespace Agilent.InstrDiag.CommonApps
{
    public class RelaxBoard :Panel
    {
        Logger log;
        RelaxRules sokoban;
        bool sokobanVisible;
        System.Windows.Forms.Timer blinkTimer;
        Image lcBox;

        public RelaxBoard(Form form, Logger log, RelaxRules sokoban, Image box)
        {
            // Double buffering with all painting done in WM_PAINT avoids flicker from the
            // timer-driven repaints.
            this.SetStyle(ControlStyles.DoubleBuffer , true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint , true);
            this.SetStyle(ControlStyles.UserPaint , true);
            this.log = log;
            this.sokoban = sokoban;
            this.lcBox = box;

            // Toggles the marker every 300 ms; the timer is stopped and disposed in Dispose.
            this.blinkTimer = new System.Windows.Forms.Timer();
            this.blinkTimer.Interval = 300;
            this.blinkTimer.Tick += new System.EventHandler(this.timer_Tick);
            this.blinkTimer.Start();

            this.Paint += new PaintEventHandler(Board_Paint);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.blinkTimer.Stop();
                this.blinkTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        public void Repaint()
        {
            this.sokobanVisible = true;
            this.Invalidate();
        }

        private void timer_Tick(object sender, System.EventArgs e)
        {
            // Once the puzzle is solved the OR keeps the flag true, so the marker stops blinking
            // and stays visible.
            this.sokobanVisible = !this.sokobanVisible || this.sokoban.Solved;
            this.Invalidate();
        }

        private void Board_Paint(object sender, PaintEventArgs e)
        {
            this.Painter(e.Graphics, this.Width, this.Height, 100, false);
        }

        /// <param name="g">Graphics</param>
        /// <param name="panelWidth">Width</param>
        /// <param name="panelHeight">Height</param>
        /// <param name="fillPercentage">graph width / graph height in %</param>
        public void Painter(Graphics g, int panelWidth, int panelHeight, int fillPercentage, bool printing)
        {
            // MouseButtons here is the current mouse state; holding the right button during a
            // paint, or printing, logs the drawing surface metrics.
            if (printing || MouseButtons==MouseButtons.Right)
            {
                log("panelSize=" + panelWidth.ToString() + "*" + panelHeight.ToString());
                log("clipBounds=" + g.ClipBounds.ToString());
                log("dpi=" + g.DpiX.ToString());
                log("pageScale=" + g.PageScale.ToString());
                log("pageUnit=" + g.PageUnit.ToString());
            }

            int lw = this.sokoban.LevelWidth;
            int lh = this.sokoban.LevelHeight;
            // Guards the divisions below when no level has been loaded and the dimensions are
            // still 0.
            if (lw < 1) lw = 1;
            if (lh < 1) lh = 1;
            // One cell is the largest square that fits the level in both directions. For an
            // 880x475 panel, a 20x16 level and 100 percent: w = 44, h = 29, so size = 29, b1 = 26,
            // b2 = 2, b3 = 5, b4 = 9 and b5 = 1.
            int w = panelWidth * fillPercentage / lw / 100;
            int h = panelHeight * fillPercentage / lh / 100;
            int size = Math.Min(w, h); // size of one basic object
            int b1 = size * 9 / 10;
            int b2 = size / 10;
            int b3 = size / 5;
            int b4 = size / 3;
            int b5 = size / 20; if (b5 < 1) b5 = 1; // line thickness

            Pen redPen = new Pen(Color.Red, b5);

            // Shifts the origin so the lw*size by lh*size grid sits in the middle; in the example
            // above the offset is (150, 5).
            g.TranslateTransform((panelWidth-lw*size)/2, (panelHeight-lh*size)/2); // center graph

            // Layers are drawn in the order walls, goals, boxes, marker, so later ones cover
            // earlier ones; each tile is b1 wide, leaving a gap to the next cell.
            foreach (Item item in this.sokoban.Walls)
            {
                g.FillRectangle(Brushes.DarkGray, size * item.x, size * item.y, b1, b1);
            }
            foreach (Item item in this.sokoban.Goals)
            {
                g.FillRectangle(Brushes.Brown, size * item.x + b2, size * item.y + b2, b1 - 2 * b2, b1 - 2 * b2);
            }
            foreach (Item item in this.sokoban.Boxes)
            {
                int pixX = size * item.x;
                int pixY = size * item.y;
                g.DrawImage(this.lcBox, new Rectangle(pixX + b3, pixY + b3, b1 - 2 * b3, b1 - 2 * b3));
                // A box resting on a goal gets a red tick made of two lines meeting near the lower
                // middle of its tile.
                if (this.sokoban.IsOnGoal(item.x, item.y))
                {
                    g.DrawLine(redPen, pixX + b4, pixY + b1 / 2, pixX + b1 / 2, pixY + b1 - b4);
                    g.DrawLine(redPen, pixX + b1 - b4, pixY + b4, pixX + b1 / 2, pixY + b1 - b4);
                }
            }
            if (this.sokobanVisible || printing)
            {
                int dx = this.sokoban.LastDx;
                int dy = this.sokoban.LastDy;
                Item me = this.sokoban.Me;
                int pixX = size * me.x + size / 2;
                int pixY = size * me.y + size / 2;
                int delta = size / 3;
                // The tip lies delta ahead of the cell centre in the last direction and the two
                // base corners delta behind it, each offset sideways by delta. For a move right
                // (dx=1, dy=0) the points are centre+(delta,0), centre+(-delta,delta) and
                // centre+(-delta,-delta).
                int ex1 = dx * delta + pixX;
                int ey1 = dy * delta + pixY;
                int ex2 = (-dx - dy) * delta + pixX;
                int ey2 = (dx - dy) * delta + pixY;
                int ex3 = (-dx + dy) * delta + pixX;
                int ey3 = (-dx - dy) * delta + pixY;

                GraphicsPath path = new GraphicsPath();
                path.AddLine(ex1, ey1, ex2, ey2);
                path.AddLine(ex2, ey2, ex3, ey3);
                path.AddLine(ex3, ey3, ex1, ey1);
                g.FillPath(Brushes.Red, path);
                path.Dispose();
            }
            redPen.Dispose();
        }
    }
}
