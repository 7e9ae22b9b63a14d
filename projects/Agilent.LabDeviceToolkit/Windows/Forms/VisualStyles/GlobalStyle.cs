/*
 * Holds application-wide defaults: back and fore colors, selection colors, an overflow back color
 * and a font. It also holds one nested style object for each of buttons, text boxes, combo boxes,
 * grids, a tool strip and a tree header panel. The constructor takes the colors from the system
 * colors and creates each nested style once. The nested styles have only getters, so their
 * settings are changed through the returned objects. Each scalar setter calls the inherited
 * RegisterUpdate with its property name only when the value differs from the current one.
 */
using System.Drawing;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    public class GlobalStyle : LdtStyleComponent
    {
        private Color _backcolor;
        private Color _foreColor;
        private Color _selectionForeColor;
        private Color _selectionBackGradientBegin;
        private Color _selectionBackGradientEnd;
        private Color _overflowBackColor;
        private Font _font;
        private ButtonStyle _button;
        private TextBoxStyle _textBox;
        private ComboBoxStyle _comboBox;
        private GridStyle _grid;
        private ToolStripStyle _toolStrip;
        /// <summary>
        /// Uses the same ToolStripStyle type as _toolStrip but is a separate instance, so the tree
        /// header panel can be styled apart from the tool strip.
        /// </summary>
        private ToolStripStyle _treeHeaderPanel;



        public GlobalStyle()
        {
            _backcolor = SystemColors.Control;
            _foreColor = SystemColors.ControlText;
            _selectionForeColor = SystemColors.HighlightText;
            _selectionBackGradientBegin = SystemColors.Highlight;
            // The selection gradient end and the overflow back color both start as Color.Empty,
            // whose IsEmpty is true, and stay that way until a caller assigns a color.
            _selectionBackGradientEnd = Color.Empty;
            _overflowBackColor = Color.Empty;
            _font = SystemFonts.DefaultFont;
            // Each nested style is created here and never replaced, since its property has only a
            // getter. It starts with whatever defaults its own constructor sets.
            _button = new ButtonStyle();
            _textBox = new TextBoxStyle();
            _comboBox = new ComboBoxStyle();
            _grid = new GridStyle();
            _toolStrip = new ToolStripStyle();
            _treeHeaderPanel = new ToolStripStyle();
        }

        public Color BackColor
        {
            get
            {
                return _backcolor;
            }
            set
            {
                if (value != _backcolor)
                {
                    _backcolor = value;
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

        public Color SelectionBackGradientBegin
        {
            get
            {
                return _selectionBackGradientBegin;
            }
            set
            {
                // The gradient begin and end colors are stored independently, and no code here
                // keeps them in step. The end color starts as Color.Empty.
                if (value != _selectionBackGradientBegin)
                {
                    _selectionBackGradientBegin = value;
                    RegisterUpdate("SelectionBackGradientBegin");
                }
            }
        }

        public Color SelectionBackGradientEnd
        {
            get
            {
                return _selectionBackGradientEnd;
            }
            set
            {
                if (value != _selectionBackGradientEnd)
                {
                    _selectionBackGradientEnd = value;
                    RegisterUpdate("SelectionBackGradientEnd");
                }
            }
        }

        public Color SelectionForeColor
        {
            get
            {
                return _selectionForeColor;
            }
            set
            {
                if (value != _selectionForeColor)
                {
                    _selectionForeColor = value;
                    RegisterUpdate("SelectionForeColor");
                }
            }
        }

        public Color OverflowBackColor
        {
            get
            {
                return _overflowBackColor;
            }
            set
            {
                if (value != _overflowBackColor)
                {
                    _overflowBackColor = value;
                    RegisterUpdate("OverflowBackColor");
                }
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
                // Fonts are compared by reference, so an identical but separately created Font
                // still counts as a change.
                if (value != _font)
                {
                    _font = value;
                    RegisterUpdate("Font");
                }
            }
        }

        public ButtonStyle Button
        {
            get { return _button; }
        }

        public TextBoxStyle TextBox
        {
            get { return _textBox; }
        }

        public ComboBoxStyle ComboBox
        {
            get { return _comboBox; }
        }

        public GridStyle Grid
        {
            get { return _grid; }
        }

        public ToolStripStyle ToolStrip
        {
            get { return _toolStrip; }
        }

        public ToolStripStyle TreeHeaderPanel
        {
            get { return _treeHeaderPanel; }
        }
    }
}
