/*
 * Builds complete LdtVisualStyle objects for four named looks. Each look is a static class with a
 * Create method, a Name constant and a tint callback. Create always starts from a fresh
 * LdtVisualStyle, so any setting a factory leaves alone keeps that type's defaults. The classic
 * factory sets almost nothing, while the others configure the menu, header, grids, automation
 * tree, test-result views and global controls. Each call returns a new object with new renderer
 * objects. Callers can therefore adjust one result without touching another, except for a renderer
 * that a single factory shares between two areas.
 */
using System.Drawing;

using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    /// <summary>
    /// Dark-palette variant with the same layout as the light factory further down. It takes its
    /// colors from a few local variables and also styles buttons.
    /// </summary>
    public static class LdtAgilentVisualStyleFactory
    {
        /// <summary>
        /// Returned by Name and written onto the style as the last step of Create.
        /// </summary>
        private const string _name = "Agilent Style";
        public static LdtVisualStyle Create()
        {
            LdtVisualStyle ldtStyle = new LdtVisualStyle();

            // A small palette reused below. cMenuText also serves as the selection back color for
            // grids, named-value views and plot captions, and cFillGridBackground serves as both
            // grid fore color and tree back color.
            Color cFillButton = Color.FromArgb(25, 122, 170);

            Color cFillBackground = Color.FromArgb(74, 82, 105);

            Color cFillGridBackground = Color.FromArgb(9, 28, 43);

            Color cText = Color.FromArgb(237, 245, 245);
            Color cOrange = Color.FromArgb(225, 119, 30);

            Color cMenuText = Color.FromArgb(25, 122, 170);

            ldtStyle.Menu.BackgroundRenderer = new GradientBackgroundRenderer(
                                                   Color.FromArgb(240, 240, 240),
                                                   Color.FromArgb(235, 235, 235), 90);
            ldtStyle.Menu.ForeColor = cMenuText;
            ldtStyle.Menu.LogoColor = AgilentLogoColor.White;
            // The menu is given height 1 and hidden. The header and the tree header below use the
            // same pair of settings.
            ldtStyle.Menu.Height = 1;
            ldtStyle.Menu.Visible = false;

            ldtStyle.ModuleGrid.BackColor = cFillBackground;
            // The grid fore color reuses the grid-background color, not the text color.
            ldtStyle.ModuleGrid.ForeColor = cFillGridBackground;
            ldtStyle.ModuleGrid.SelectionBackColor = cMenuText;
            ldtStyle.ModuleGrid.SelectionForeColor = cText;
            ldtStyle.ModuleGrid.SelectionStyle = ModuleGridStyle.ModuleGridSelectionStyle.Filled;

            ldtStyle.Global.Grid.BackColor = cFillBackground;
            ldtStyle.Global.Grid.ForeColor = cFillGridBackground;
            ldtStyle.Global.Grid.CellBackColor = cFillBackground;
            ldtStyle.Global.Grid.CellForeColor = cText;
            ldtStyle.Global.Grid.SelectionBackColor = cMenuText;
            // Selected grid text is the only place cOrange is used.
            ldtStyle.Global.Grid.SelectionForeColor = cOrange;

            ldtStyle.Header.BackgroundRenderer = new GradientBackgroundRenderer(
                                                        Color.FromArgb(234, 234, 234),
                                                        Color.FromArgb(219, 219, 219), 90);
            ldtStyle.Header.ImagePosition = new Point(10, 12);
            ldtStyle.Header.Image = null;
            ldtStyle.Header.Height = 1;
            ldtStyle.Header.Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold);
            ldtStyle.Header.ConfigurationTransition.Visible = true;
            // The configuration transition strip is 8 high, but this renderer fills at most 4 rows
            // of it.
            ldtStyle.Header.ConfigurationTransition.Renderer = new LdtUnderShadowBackgroundRenderer();
            ldtStyle.Header.ConfigurationTransition.Height = 8;

            ldtStyle.Header.TestTransition.Visible = false;

            ldtStyle.Header.ForeColor = cText;
            ldtStyle.Header.Visible = false;

            ldtStyle.Header.TintAllowed = true;
            ldtStyle.Header.TintEclipses = false;
            // Points at the light factory's tint method, not this class's own. The two bodies are
            // identical, so the tint is the same either way.
            ldtStyle.Header.TintProvider = new TintProviderDelegate(LdtLabAdvisorVisualStyleFactory.CreateTintRenderer);

            ldtStyle.StatusBar.Visible = false;

            ldtStyle.AutomationTree.BackColor = cFillGridBackground;
            ldtStyle.AutomationTree.TreePadding = new System.Windows.Forms.Padding(0,4,0,0);
            ldtStyle.AutomationTree.TreeBorderVisible = false;
            ldtStyle.AutomationTree.TreeBackColor = cFillBackground;
            ldtStyle.AutomationTree.TreeRootVisible = false;
            ldtStyle.AutomationTree.Header.Enabled = false;
            ldtStyle.AutomationTree.Header.Height = 1;

            // Layered tree-header background. The solid gray renderer is added first and the
            // under-shadow second, and the collection keeps that order.
            StackableBackgroundRenderer treeHeaderBackgroundRenderer = new StackableBackgroundRenderer();
            treeHeaderBackgroundRenderer.Renderers.AddSolidColorRenderer(Color.FromArgb(215, 215, 215));
            treeHeaderBackgroundRenderer.Renderers.Add(new LdtUnderShadowBackgroundRenderer());
            ldtStyle.AutomationTree.Header.BackgroundRenderer = treeHeaderBackgroundRenderer;

            ldtStyle.TestResult.BackColor = cFillBackground;
            ldtStyle.TestResult.Header.ItemKeyForeColor = cText;
            ldtStyle.TestResult.Header.ItemKeyFont = new Font(SystemFonts.DefaultFont, FontStyle.Bold);
            ldtStyle.TestResult.Header.ItemDefaultFont = SystemFonts.DefaultFont;
            ldtStyle.TestResult.Header.ItemValueDefaultForeColor = cText;
            ldtStyle.TestResult.Header.BackColor = cFillBackground;
            ldtStyle.TestResult.NamedValueView.BackColor = cFillBackground;
            ldtStyle.TestResult.NamedValueView.ForeColor = cText;
            ldtStyle.TestResult.NamedValueView.SelectionBackColor = cMenuText;
            ldtStyle.TestResult.NamedValueView.SelectionForeColor = cText;
            ldtStyle.TestResult.NamedValueView.Font = SystemFonts.DefaultFont;
            ldtStyle.TestResult.ProcedureView.BackColor = cFillBackground;
            ldtStyle.TestResult.ProcedureView.ForeColor = cText;
            ldtStyle.TestResult.ProcedureView.Font = SystemFonts.DefaultFont;
            // All four factories set this orientation.
            ldtStyle.TestResult.SignalPlot.YAxisOrientation = LDTGraph.LDTGraphAxisOrientation.Horizontal;
            ldtStyle.TestResult.SignalPlot.BackColor = cFillBackground;
            ldtStyle.TestResult.SignalPlot.CaptionForeColor = cText;
            ldtStyle.TestResult.SignalPlot.CaptionBackColor = cMenuText;

            ldtStyle.Global.BackColor = cFillBackground;
            ldtStyle.Global.ForeColor = cText;
            ldtStyle.Global.Font = SystemFonts.DefaultFont;
            // Text boxes invert the palette, with dark text on the light text color.
            ldtStyle.Global.TextBox.ForeColor = cFillGridBackground;
            ldtStyle.Global.TextBox.BackColor = cText;
            ldtStyle.Global.Button.ForeColor = cText;
            ldtStyle.Global.Button.BackColor = cFillButton;
            ldtStyle.Global.Button.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            // Turned off here, whereas the light factory turns it on and sets no button colors.
            ldtStyle.Global.Button.UseSystemVisualStyleBackColor = false;

            ldtStyle.Name = _name;

            return ldtStyle;
        }

        public static string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Ignores end and fades from fully transparent to begin at alpha 128. Color.FromArgb(int,
        /// Color) keeps begin's RGB but replaces its alpha, so opaque (255, 0, 0) yields ARGB (128,
        /// 255, 0, 0).
        /// </summary>
        public static IBackgroundRenderer CreateTintRenderer(Color begin, Color end)
        {
            return new GradientBackgroundRenderer(Color.Transparent, Color.FromArgb(128, begin), 90);
        }

    }

    /// <summary>
    /// Minimal style that sets only the tint provider, plot orientation and name, leaving
    /// everything else at LdtVisualStyle's constructor defaults. CurrentVisualStyle starts with
    /// this style.
    /// </summary>
    public static class LdtClassicVisualStyleFactory
    {
        private const string _name = "Classic Visual Style";
        public static LdtVisualStyle Create()
        {
            LdtVisualStyle ldtStyle = new LdtVisualStyle();

            ldtStyle.Header.TintProvider = new TintProviderDelegate(CreateTintRenderer);

            ldtStyle.TestResult.SignalPlot.YAxisOrientation = LDTGraph.LDTGraphAxisOrientation.Horizontal;

            ldtStyle.Name = _name;
            return ldtStyle;
        }

        public static string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Unlike the other factories, uses both colors unchanged and passes angle 0 where they
        /// pass 90.
        /// </summary>
        public static IBackgroundRenderer CreateTintRenderer(Color begin, Color end)
        {
            return new GradientBackgroundRenderer(begin, end, 0);
        }

    }
    /// <summary>
    /// Light-palette variant built mostly in one object initializer.
    /// </summary>
    public static class LdtLabAdvisorVisualStyleFactory
    {
        private const string _name = "Lab Advisor Style";
        public static LdtVisualStyle Create()
        {
            // Nested blocks such as Menu = { ... } contain no new, so they set properties on the
            // sub-objects the new LdtVisualStyle already holds rather than replacing them. Those
            // sub-objects must therefore exist after its constructor runs, or the initializer
            // throws NullReferenceException.
            LdtVisualStyle ldtStyle = new LdtVisualStyle()
            {
                Menu =
                {
                BackgroundRenderer = new GradientBackgroundRenderer(
                                                       Color.FromArgb(240, 240, 240),
                                                       Color.FromArgb(235, 235, 235), 90),
                ForeColor = Color.DarkSlateGray,
                LogoColor = AgilentLogoColor.White,
                Height = 1,
                Visible = false
                },
                ModuleGrid =
                {
                BackColor = Color.GhostWhite,
                ForeColor = Color.DarkSlateGray,
                SelectionBackColor = Color.LightSteelBlue,
                SelectionForeColor = Color.DarkSlateGray,
                SelectionStyle = ModuleGridStyle.ModuleGridSelectionStyle.Filled
                },
                Global =
                {
                    Grid =
                    {
                BackColor = Color.GhostWhite,
                ForeColor = Color.DarkSlateGray,
                CellBackColor = Color.GhostWhite,
                CellForeColor = Color.DarkSlateGray,
                SelectionBackColor = Color.LightSteelBlue,
                SelectionForeColor = Color.DarkSlateGray

                    }
                },
                Header =
                {
                BackgroundRenderer = new GradientBackgroundRenderer(
                                                        Color.FromArgb(234, 234, 234),
                                                        Color.FromArgb(219, 219, 219), 90),
                    ImagePosition = new Point(10, 12),
                    Image = null,
                    Height = 1,
                    Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold),
                    ConfigurationTransition =
                    {
                    Visible = true,
                    Renderer = new LdtUnderShadowBackgroundRenderer(),
                    Height = 8
                    },

                    TestTransition =
                    {
                    Visible = false
                    },

                ForeColor = Color.DarkSlateGray,
                Visible = false,

                        TintAllowed = true,
                        TintEclipses = false,
                        TintProvider = new TintProviderDelegate(CreateTintRenderer)
                },

                StatusBar =
                {
                Visible = false
                },

                AutomationTree =
                {
                BackColor = Color.WhiteSmoke,
                TreePadding = new System.Windows.Forms.Padding(0,4,0,0),
                TreeBorderVisible = false,
                TreeBackColor = Color.White,
                TreeRootVisible = false,
                Header =
                    {
                        Enabled = false,
                        Height = 1,
                    }
                }
            };

            // Same two-layer tree-header background as the dark factory: solid gray first,
            // under-shadow second.
            StackableBackgroundRenderer treeHeaderBackgroundRenderer = new StackableBackgroundRenderer();
            treeHeaderBackgroundRenderer.Renderers.AddSolidColorRenderer(Color.FromArgb(215, 215, 215));
            treeHeaderBackgroundRenderer.Renderers.Add(new LdtUnderShadowBackgroundRenderer());
            ldtStyle.AutomationTree.Header.BackgroundRenderer = treeHeaderBackgroundRenderer;

            ldtStyle.TestResult.BackColor = Color.White;
            ldtStyle.TestResult.Header.ItemKeyForeColor = Color.DarkSlateGray;
            ldtStyle.TestResult.Header.ItemKeyFont = new Font(SystemFonts.DefaultFont, FontStyle.Bold);
            ldtStyle.TestResult.Header.ItemDefaultFont = SystemFonts.DefaultFont;
            ldtStyle.TestResult.Header.ItemValueDefaultForeColor = Color.DarkSlateGray;
            ldtStyle.TestResult.Header.BackColor = Color.White;
            ldtStyle.TestResult.NamedValueView.BackColor = Color.White;
            ldtStyle.TestResult.NamedValueView.ForeColor = Color.DarkSlateGray;
            ldtStyle.TestResult.NamedValueView.SelectionBackColor = Color.LightSteelBlue;
            ldtStyle.TestResult.NamedValueView.SelectionForeColor = Color.DarkSlateGray;
            ldtStyle.TestResult.NamedValueView.Font = SystemFonts.DefaultFont;
            ldtStyle.TestResult.ProcedureView.BackColor = Color.White;
            ldtStyle.TestResult.ProcedureView.ForeColor = Color.DarkSlateGray;
            ldtStyle.TestResult.ProcedureView.Font = SystemFonts.DefaultFont;
            ldtStyle.TestResult.SignalPlot.YAxisOrientation = LDTGraph.LDTGraphAxisOrientation.Horizontal;
            ldtStyle.TestResult.SignalPlot.BackColor = Color.White;
            ldtStyle.TestResult.SignalPlot.CaptionForeColor = Color.DarkSlateGray;
            ldtStyle.TestResult.SignalPlot.CaptionBackColor = Color.LightSteelBlue;

            ldtStyle.Global.BackColor = Color.GhostWhite;
            ldtStyle.Global.ForeColor = Color.DarkSlateGray;
            ldtStyle.Global.Font = SystemFonts.DefaultFont;
            ldtStyle.Global.TextBox.ForeColor = Color.DarkSlateGray;
            ldtStyle.Global.TextBox.BackColor = Color.White;
            // Buttons take the system visual-style back color, and no button fore or back color is
            // set.
            ldtStyle.Global.Button.UseSystemVisualStyleBackColor = true;

            ldtStyle.Name = _name;

            return ldtStyle;
        }

        public static string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Same body as the dark factory's tint method, which calls this one.
        /// </summary>
        public static IBackgroundRenderer CreateTintRenderer(Color begin, Color end)
        {
            return new GradientBackgroundRenderer(Color.Transparent, Color.FromArgb(128, begin), 90);
        }

    }

    /// <summary>
    /// Sets fewer areas than the light style. The menu, header, status bar and module grid keep
    /// their default visibility and colors. The header gets height 56 and a bold 11-point font, and
    /// the tree header is enabled at height 32.
    /// </summary>
    public static class LdtModernVisualStyleFactory
    {
        private const string _name = "Modern Visual Style";
        public static LdtVisualStyle Create()
        {
            LdtVisualStyle ldtStyle = new LdtVisualStyle()
            {
                Menu =
                {
                BackgroundRenderer = new GradientBackgroundRenderer(
                                                       Color.FromArgb(240, 240, 240),
                                                       Color.FromArgb(235, 235, 235), 90),
                },
                Header =
                {
                BackgroundRenderer = new GradientBackgroundRenderer(
                                                        Color.FromArgb(234, 234, 234),
                                                        Color.FromArgb(219, 219, 219), 90),
                    ImagePosition = new Point(10, 12),
                    Height = 56,
                    Font = new Font("Arial", 11, FontStyle.Bold),
                    ConfigurationTransition =
                    {
                    Visible = true,
                    Renderer = new LdtUnderShadowBackgroundRenderer(),
                    Height = 8
                    },
                    TestTransition =
                    {
                    Visible = false
                    },
                },
                AutomationTree =
                {
                BackColor = Color.FromArgb(240, 240, 240),
                TreePadding = new System.Windows.Forms.Padding(0,4,0,0),
                TreeBorderVisible = false,
                TreeBackColor = Color.FromArgb(240, 240, 240),
                TreeRootVisible = false,
                Header =
                    {
                        Enabled = true,
                        Height = 32,
                    }
                }
            };

            StackableBackgroundRenderer treeHeaderBackgroundRenderer = new StackableBackgroundRenderer();
            treeHeaderBackgroundRenderer.Renderers.AddSolidColorRenderer(Color.FromArgb(215, 215, 215));
            treeHeaderBackgroundRenderer.Renderers.Add(new LdtUnderShadowBackgroundRenderer());
            ldtStyle.AutomationTree.Header.BackgroundRenderer = treeHeaderBackgroundRenderer;
            // One StackableBackgroundRenderer instance is shared by the tree header and the
            // test-result header, so a later change to its Renderers list shows in both.
            ldtStyle.TestResult.Header.BackgroundRenderer = treeHeaderBackgroundRenderer;

            ldtStyle.Header.TintAllowed = true;
            ldtStyle.Header.TintEclipses = false;
            ldtStyle.Header.TintProvider = new TintProviderDelegate(CreateTintRenderer);

            // Only the global back color is set. Foreground, fonts and button settings keep their
            // defaults.
            ldtStyle.Global.BackColor = Color.FromArgb(249, 249,249);
            ldtStyle.TestResult.SignalPlot.YAxisOrientation = LDTGraph.LDTGraphAxisOrientation.Horizontal;

            ldtStyle.Name = _name;

            return ldtStyle;
        }

        public static string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Same transparent-to-half-alpha gradient as the light and dark factories. The end color
        /// is ignored.
        /// </summary>
        public static IBackgroundRenderer CreateTintRenderer(Color begin, Color end)
        {
            return new GradientBackgroundRenderer(Color.Transparent, Color.FromArgb(128, begin), 90);
        }
    }
}
