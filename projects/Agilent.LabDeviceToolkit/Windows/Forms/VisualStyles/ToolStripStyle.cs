/*
 * Holds the colors, font, grip style and render mode used to paint tool strips and menu strips,
 * starting either from the current system ProfessionalColorTable or, through the internal
 * constructor, from a GlobalStyle. Every property setter stores the new value and calls
 * RegisterUpdate with the property's own name, but only when the value actually changes. The
 * Renderer property and GetProfessionalColorTable each pass this object to a style-aware renderer
 * or color table.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
	public class ToolStripStyle : LdtStyleComponent
	{
		private Color _selectionForeColor;
		private Color _selectionBackGradientBegin;
		private Color _selectionBackGradientEnd;

		private Color _overflowBackColor;

		/// <summary>
		/// ManagerRenderMode lets the tool strip use whatever renderer its ToolStripManager
		/// supplies unless this is changed.
		/// </summary>
		private ToolStripRenderMode _renderMode = ToolStripRenderMode.ManagerRenderMode;

		/// <summary>
		/// Both constructors overwrite these starting gradient and border colors, except
		/// ToolStripGradientMiddleEnd, which neither constructor sets, so it stays AliceBlue unless
		/// assigned.
		/// </summary>
		private Color _toolStripGradientBegin = Color.AliceBlue;
		private Color _toolStripGradientMiddle = Color.AliceBlue;
		private Color _toolStripGradientMiddleEnd = Color.AliceBlue;
		private Color _toolStripGradientEnd = Color.LightGray;

		private Color _menuStripGradientBegin = Color.Salmon;
		private Color _menuStripGradientEnd = Color.OrangeRed;

		private Color _toolStripBorder = Color.LightGray;

		private Color _overflowButtonGradientBegin = Color.AliceBlue;
		private Color _overflowButtonGradientEnd = Color.LightGray;

		/// <summary>
		/// Neither constructor touches the text color or font, so they always start from the system
		/// control text color and menu font.
		/// </summary>
		private Color _textColor = SystemColors.ControlText;
		private Font _textFont = SystemFonts.MenuFont;

		/// <summary>
		/// Grip style starts at the enum's zero value and rounded edges start off.
		/// </summary>
		private ToolStripGripStyle _gripStyle;

		private bool _roundedEdges;

		/// <summary>
		/// Cached renderer, created on first access to Renderer.
		/// </summary>
		private ToolStripProfessionalRenderer _renderer;

		public ToolStripProfessionalRenderer Renderer
		{
			get
			{
				// lazy initialize
				if (_renderer == null)
					_renderer = new LdtStyleToolStripProfessionalRenderer(this);

				return _renderer;
			}
		}

		public ToolStripRenderMode RenderMode
		{
			get { return _renderMode; }
			set
			{
				// Because of this equality check, assigning the current value registers nothing;
				// every setter below follows the same pattern.
				if (value != _renderMode)
				{
					_renderMode = value;
					RegisterUpdate("RenderMode");
				}
			}
		}

		// BEGIN Attributes that influence how ProfessionalColorTable is created 

		public Color ToolStripGradientBegin
		{
			get { return _toolStripGradientBegin; }
			set
			{
				if (value != _toolStripGradientBegin)
				{
					_toolStripGradientBegin = value;
					RegisterUpdate("ToolStripGradientBegin");
				}
			}
		}

		public Color ToolStripGradientMiddle
		{
			get { return _toolStripGradientMiddle; }
			set
			{
				if (value != _toolStripGradientMiddle)
				{
					_toolStripGradientMiddle = value;
					RegisterUpdate("ToolStripGradientMiddle");
				}
			}
		}

		public Color ToolStripGradientMiddleEnd
		{
			get { return _toolStripGradientMiddleEnd; }
			set
			{
				if (value != _toolStripGradientMiddleEnd)
				{
					_toolStripGradientMiddleEnd = value;
					RegisterUpdate("ToolStripGradientMiddleEnd");
				}
			}
		}

		public Color ToolStripGradientEnd
		{
			get { return _toolStripGradientEnd; }
			set
			{
				if (value != _toolStripGradientEnd)
				{
					_toolStripGradientEnd = value;
					RegisterUpdate("ToolStripGradientEnd");
				}
			}
		}

		public Color MenuStripGradientBegin
		{
			get { return _menuStripGradientBegin; }
			set
			{
				if (value != _menuStripGradientBegin)
				{
					_menuStripGradientBegin = value;
					RegisterUpdate("MenuStripGradientBegin");
				}
			}
		}

		public Color MenuStripGradientEnd
		{
			get { return _menuStripGradientEnd; }
			set
			{
				if (value != _menuStripGradientEnd)
				{
					_menuStripGradientEnd = value;
					RegisterUpdate("MenuStripGradientEnd");
				}
			}
		}

		public Color ToolStripBorder
		{
			get { return _toolStripBorder; }
			set
			{
				if (value != _toolStripBorder)
				{
					_toolStripBorder = value;
					RegisterUpdate("ToolStripBorder");
				}
			}
		}

		public Color OverflowButtonGradientBegin
		{
			get { return _overflowButtonGradientBegin; }
			set
			{
				if (value != _overflowButtonGradientBegin)
				{
					_overflowButtonGradientBegin = value;
					RegisterUpdate("OverflowButtonGradientBegin");
				}
			}
		}

		public Color OverflowButtonGradientEnd
		{
			get { return _overflowButtonGradientEnd; }
			set
			{
				if (value != _overflowButtonGradientEnd)
				{
					_overflowButtonGradientEnd = value;
					RegisterUpdate("OverflowButtonGradientEnd");
				}
			}
		}

		// END Attributes that influence how ProfessionalColorTable is created 

		public Font TextFont
		{
			get { return _textFont; }
			set
			{
				// Font does not overload the inequality operator, so this compares references:
				// assigning a different Font object with identical settings still registers an
				// update.
				if (value != _textFont)
				{
					_textFont = value;
					RegisterUpdate("TextFont");
				}
			}
		}

		public Color TextColor
		{
			get { return _textColor; }
			set
			{
				// Color equality also compares names, so a named color and an unnamed color with
				// the same ARGB value count as different and register an update.
				if (value != _textColor)
				{
					_textColor = value;
					RegisterUpdate("TextColor");
				}
			}
		}

		public Color SelectionBackGradientBegin
		{
			get { return _selectionBackGradientBegin; }
			set
			{
				if (value != _selectionBackGradientBegin)
				{
					_selectionBackGradientBegin = value;
					RegisterUpdate("SelectionBackGradientBegin");
				}
			}
		}

		public Color SelectionBackGradientEnd
		{
			get { return _selectionBackGradientEnd; }
			set
			{
				if (value != _selectionBackGradientEnd)
				{
					_selectionBackGradientEnd = value;
					RegisterUpdate("SelectionBackGradientEnd");
				}
			}
		}

		/// <summary>
		/// Only code in this assembly can change the selection text color; the public constructor
		/// sets it to the system highlight text color.
		/// </summary>
		internal Color SelectionForeColor
		{
			get { return _selectionForeColor; }
			set
			{
				if (value != _selectionForeColor)
				{
					_selectionForeColor = value;
					RegisterUpdate("SelectionForeColor");
				}
			}
		}

		public ToolStripGripStyle GripStyle
		{
			get { return _gripStyle; }
			set
			{
				if (value != _gripStyle)
				{
					_gripStyle = value;
					RegisterUpdate("GripStyle");
				}
			}
		}

		public bool RoundedEdges
		{
			get { return _roundedEdges; }
			set
			{
				if (value != _roundedEdges)
				{
					_roundedEdges = value;
					RegisterUpdate("RoundedEdges");
				}
			}
		}

		/// <summary>
		/// Builds a style whose colors match the system theme that is active at the moment of
		/// construction.
		/// </summary>
		public ToolStripStyle()
		{
			// fill defaults with current theme
			ProfessionalColorTable ct = new ProfessionalColorTable();

			_toolStripGradientBegin = ct.ToolStripGradientBegin;
			_toolStripGradientMiddle = ct.ToolStripGradientMiddle;
			_toolStripGradientEnd = ct.ToolStripGradientEnd;

			_menuStripGradientBegin = ct.MenuStripGradientBegin;
			_menuStripGradientEnd = ct.MenuStripGradientEnd;

			_toolStripBorder = ct.ToolStripBorder;

			_overflowButtonGradientBegin = ct.OverflowButtonGradientBegin;
			_overflowButtonGradientEnd = ct.OverflowButtonGradientEnd;

			// The selection foreground comes from SystemColors rather than from the color table,
			// while the selection background gradient uses the table's selected-button colors.
			_selectionForeColor = SystemColors.HighlightText;
			_selectionBackGradientBegin = ct.ButtonSelectedGradientBegin;
			_selectionBackGradientEnd = ct.ButtonSelectedGradientEnd;
		}

		/// <summary>
		/// Takes the base strip colors from the system theme and the overflow and selection colors
		/// from globalStyle. A null globalStyle causes a NullReferenceException on its first member
		/// access.
		/// </summary>
		internal ToolStripStyle(GlobalStyle globalStyle)
		{
			ProfessionalColorTable ct = new ProfessionalColorTable();

			_toolStripGradientBegin = ct.ToolStripGradientBegin;
			_toolStripGradientMiddle = ct.ToolStripGradientMiddle;
			_toolStripGradientEnd = ct.ToolStripGradientEnd;
			_menuStripGradientBegin = ct.MenuStripGradientBegin;
			_menuStripGradientEnd = ct.MenuStripGradientEnd;
			_toolStripBorder = ct.ToolStripBorder;

			// A set OverflowBackColor fills both gradient ends, giving a flat overflow button. For
			// example, Gray gives Gray to Gray; if it is Empty, the theme's gradient is used
			// instead.
			if (globalStyle.OverflowBackColor != Color.Empty)
			{
				_overflowButtonGradientBegin = globalStyle.OverflowBackColor;
				_overflowButtonGradientEnd = globalStyle.OverflowBackColor;
			}
			else
			{
				_overflowButtonGradientBegin = ct.OverflowButtonGradientBegin;
				_overflowButtonGradientEnd = ct.OverflowButtonGradientEnd;
			}
			// The selection foreground and gradient start are copied as they are, with no
			// fallback, even when they are Empty.
			_selectionForeColor = globalStyle.SelectionForeColor;
			_selectionBackGradientBegin = globalStyle.SelectionBackGradientBegin;
			// A missing gradient end falls back to the start color, so a start of Blue with an
			// Empty end paints solid Blue.
			if (globalStyle.SelectionBackGradientEnd == Color.Empty)
			{
				_selectionBackGradientEnd = globalStyle.SelectionBackGradientBegin;
			}
			else
			{
				_selectionBackGradientEnd = globalStyle.SelectionBackGradientEnd;
			}
		}

		/// <summary>
		/// Each call returns a new table, unlike Renderer, which hands back one cached instance.
		/// </summary>
		public ProfessionalColorTable GetProfessionalColorTable()
		{
			return new LdtStyleProfessionalColorTable(this);
		}
	}
}
