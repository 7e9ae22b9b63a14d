/*
 * Holds one grid piece of the puzzle: its kind, its current cell and the cell it was created at,
 * so Restart can put a moved piece back.
 */
namespace Agilent.InstrDiag.CommonApps
{
    public class Item
    {
        public ItemType type;
        private int xOriginal;
        private int yOriginal;
        public int x;
        public int y;

        public Item(int x, int y, ItemType type)
        {
            this.xOriginal = x;
            this.yOriginal = y;
            this.type = type;
            this.Restart();
        }

        /// <summary>
        /// Put the item back to its initial position
        /// </summary>
        public void Restart()
        {
            this.x = this.xOriginal;
            this.y = this.yOriginal;
        }

        /// <summary>
        /// Shifts by a cell offset with no bounds or collision check; callers decide whether the
        /// step is allowed.
        /// </summary>
        public void Move(int dx, int dy)
        {
            this.x += dx;
            this.y += dy;
        }
    }
}
