/*
 * Collects the appearance of an automation tree: the outer and tree back colors, text color, font,
 * padding, border and root visibility. It also holds two nested style objects, one for the node
 * images and one for the header. The constructor takes every color from the system colors, uses
 * the default font, and creates the nested styles once. Those nested objects have no setters, so
 * callers change them in place rather than replacing them. Every other property stores a changed
 * value and passes its name to the inherited RegisterUpdate.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    public class AutomationTreeStyle : LdtStyleComponent
    {
        private AutomationTreeImagesStyle _images;
        private Color _backColor;
        private Color _foreColor;
        private AutomationTreeHeaderStyle _header;
        private Font _font;
        private Padding _treePadding;
        private bool _treeBorderVisible;
        private Color _treeBorderColor;
        private bool _treeRootVisible;
        private Color _treeBackColor;

        public AutomationTreeStyle()
        {
            _treeBorderVisible = true;
            _treeBorderColor = SystemColors.ControlDark;
            // Padding takes left, top, right, bottom, so this is 7 on the left and 0 on the other
            // three edges.
            _treePadding = new Padding(7, 0, 0, 0);
            _backColor = SystemColors.Control;
            _foreColor = SystemColors.WindowText;
            _treeRootVisible = true;

            // Each tree style owns its own images and header objects. Because neither property has
            // a setter, these references stay fixed for the life of the instance.
            _images = new AutomationTreeImagesStyle();
            _header = new AutomationTreeHeaderStyle();

            // TreeBackColor defaults to the Window system color and BackColor to Control, so the
            // two start out different.
            _treeBackColor = SystemColors.Window;
            _font = SystemFonts.DefaultFont;
        }

        public AutomationTreeImagesStyle Images
        {
            get { return _images; }
        }

        public Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                // Color equality compares both the ARGB value and how the color was created. A
                // named color and a FromArgb color with the same components therefore count as
                // different and trigger RegisterUpdate.
                if (value != _backColor)
                {
                    _backColor = value;
                    RegisterUpdate("BackColor");
                }
            }
        }

        public Color ForeColor
        {
            get
            {
                return _foreColor;
            }
            set
            {
                if (value != _foreColor)
                {
                    _foreColor = value;
                    RegisterUpdate("ForeColor");
                }
            }
        }

        public Padding TreePadding
        {
            get
            {
                return _treePadding;
            }
            set
            {
                // Padding's equality operator compares all four edges, so a new Padding with the
                // same edges is not treated as a change.
                if (value != _treePadding)
                {
                    _treePadding = value;
                    RegisterUpdate("TreePadding");
                }
            }
        }

        public bool TreeBorderVisible
        {
            get
            {
                return _treeBorderVisible;
            }
            set
            {
                if (value != _treeBorderVisible)
                {
                    _treeBorderVisible = value;
                    RegisterUpdate("TreeBorderVisible");
                }
            }
        }

        public bool TreeRootVisible
        {
            get
            {
                return _treeRootVisible;
            }
            set
            {
                if (value != _treeRootVisible)
                {
                    _treeRootVisible = value;
                    RegisterUpdate("TreeRootVisible");
                }
            }
        }

        public Color TreeBorderColor
        {
            get
            {
                return _treeBorderColor;
            }
            set
            {
                if (value != _treeBorderColor)
                {
                    _treeBorderColor = value;
                    RegisterUpdate("TreeBorderColor");
                }
            }
        }

        public Color TreeBackColor
        {
            get
            {
                return _treeBackColor;
            }
            set
            {
                if (value != _treeBackColor)
                {
                    _treeBackColor = value;
                    RegisterUpdate("TreeBackColor");
                }
            }
        }

        public AutomationTreeHeaderStyle Header
        {
            get
            {
                return _header;
            }
        }

        public Font Font
        {
            get
            {
                return _font;
            }
            set
            {
                if (value != _font)
                {
                    _font = value;
                    RegisterUpdate("Font");
                }
            }
        }
    }
}
