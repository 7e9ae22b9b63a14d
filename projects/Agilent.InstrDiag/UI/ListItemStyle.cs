/*
 * Holds the colors used to draw a list item: background and text colors for the normal and the
 * selected state, plus a separator color. Each property only reads or writes its backing field,
 * with no validation.
 */
using System.Drawing;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// data object to carry the styles for ListItems
    /// </summary>
    public class ListItemStyle
    {
        /// <summary>
        /// Defaults apply until a caller sets a property: white background with black text
        /// normally, and blue background with red text when selected.
        /// </summary>
        private Color backColor = Color.White;
        private Color backColorSelected = Color.Blue;
        private Color foreColor = Color.Black;
        private Color foreColorSelected = Color.Red;
        private Color seperatorColor = Color.WhiteSmoke;

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; }
        }

        public Color BackColorSelected
        {
            get { return backColorSelected; }
            set { backColorSelected = value; }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; }
        }

        public Color ForeColorSelected
        {
            get { return foreColorSelected; }
            set { foreColorSelected = value; }
        }

        public Color SeperatorColor
        {
            get { return seperatorColor; }
            set { seperatorColor = value; }
        }
    }
}
