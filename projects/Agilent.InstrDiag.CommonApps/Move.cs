/*
 * Records one player step as a cell offset plus the box it pushed, or null when nothing was
 * pushed; undo reads both to reverse the step.
 */
namespace Agilent.InstrDiag.CommonApps
{
    public class Move
    {
        public int dx;
        public int dy;
        public Item boxPushed;

        public Move(int dx, int dy, Item boxPushed)
        {
            this.dx = dx;
            this.dy = dy;
            this.boxPushed = boxPushed;
        }

        public override string ToString()
        {
            return "(" + this.dx.ToString() + "," + this.dy.ToString() + ")" + (this.boxPushed == null ? "" : " push");
        }
    }
}
