/*
 * Builds one fully configured LdtVisualStyle by creating a fresh instance in Create and assigning
 * its sections in turn: menu, global tool strip and tree header panel, module grid and grid,
 * header, status bar, automation tree, test results, then global defaults and grid headers. Two
 * local colors carry the selection look through every section that shows a selection. The grid
 * header block at the end copies fonts and colors assigned earlier, so the order of these
 * assignments matters. Each call returns a new style object, and the style is named just before it
 * is returned.
 */
using System.Windows.Forms;
using System.Drawing;

using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.InstrDiag
{
    public static class InstrDiagVisualStyleFactory
    {
        /// <summary>
        /// Assigned to the style's Name as the last step of Create.
        /// </summary>
        private const string _name = "Instrument Diagnostics Style";

        /// <summary>
        /// Has no parameters and no cache, so each call builds and returns a separate
        /// LdtVisualStyle.
        /// </summary>
        public static LdtVisualStyle Create()
        {
            LdtVisualStyle newStyle = new LdtVisualStyle();

            // These two colors are reused for selections, overflow buttons and signal plot
            // captions across the style, so changing them here recolors all of those together.
            Color selectionBackColor = Color.FromArgb(1, 128, 255);
            Color selectionForeColor = Color.White;

            // MENU
            newStyle.Menu.BackgroundRenderer = new GradientBackgroundRenderer(Color.FromArgb(240, 240, 240), Color.FromArgb(235, 235, 235), 90.0f);
            newStyle.Menu.ForeColor = Color.Black;
            newStyle.Menu.LogoColor = AgilentLogoColor.Black;
            // The menu is switched off here, so the renderer and colors above only show if Visible
            // is later set to true.
            newStyle.Menu.Height = 1;
            newStyle.Menu.Visible = false;

            // GLOBAL
            newStyle.Global.ToolStrip.RenderMode = ToolStripRenderMode.Professional;
            // Four gradient stops run from a lighter slate down to a near-black blue. The tree
            // header panel repeats the same stops, and the grid headers copy them at the end of
            // Create.
            newStyle.Global.ToolStrip.ToolStripGradientBegin = Color.FromArgb(113, 119, 140);
            newStyle.Global.ToolStrip.ToolStripGradientMiddle = Color.FromArgb(79, 86, 109);
            newStyle.Global.ToolStrip.ToolStripGradientMiddleEnd = Color.FromArgb(47, 59, 75);
            newStyle.Global.ToolStrip.ToolStripGradientEnd = Color.FromArgb(11, 31, 48);
            newStyle.Global.ToolStrip.MenuStripGradientBegin = Color.Salmon;
            newStyle.Global.ToolStrip.MenuStripGradientEnd = Color.OrangeRed;
            newStyle.Global.ToolStrip.ToolStripBorder = Color.FromArgb(85, 92, 114);
            newStyle.Global.ToolStrip.OverflowButtonGradientBegin = selectionBackColor;
            newStyle.Global.ToolStrip.OverflowButtonGradientEnd = selectionBackColor;
            newStyle.Global.ToolStrip.TextColor = Color.White;
            // Builds a new Font from the tool strip's current TextFont, keeping its family and
            // size but forcing the Regular style.
            newStyle.Global.ToolStrip.TextFont = new Font(newStyle.Global.ToolStrip.TextFont, FontStyle.Regular);

            newStyle.Global.TreeHeaderPanel.ToolStripGradientBegin = Color.FromArgb(113, 119, 140);
            newStyle.Global.TreeHeaderPanel.ToolStripGradientMiddle = Color.FromArgb(79, 86, 109);
            newStyle.Global.TreeHeaderPanel.ToolStripGradientMiddleEnd = Color.FromArgb(47, 59, 75);
            newStyle.Global.TreeHeaderPanel.ToolStripGradientEnd = Color.FromArgb(11, 31, 48);
            newStyle.Global.TreeHeaderPanel.MenuStripGradientBegin = Color.Salmon;
            newStyle.Global.TreeHeaderPanel.MenuStripGradientEnd = Color.OrangeRed;
            newStyle.Global.TreeHeaderPanel.ToolStripBorder = Color.FromArgb(85, 92, 114);
            newStyle.Global.TreeHeaderPanel.OverflowButtonGradientBegin = selectionBackColor;
            newStyle.Global.TreeHeaderPanel.OverflowButtonGradientEnd = selectionBackColor;
            newStyle.Global.TreeHeaderPanel.TextColor = Color.White;
            // Derived from the tool strip font just made Regular, so this header uses the same
            // family and size in bold.
            newStyle.Global.TreeHeaderPanel.TextFont = new Font(newStyle.Global.ToolStrip.TextFont, FontStyle.Bold);

            newStyle.ModuleGrid.BackColor = Color.GhostWhite;
            newStyle.ModuleGrid.ForeColor = Color.Black;
            newStyle.ModuleGrid.SelectionBackColor = selectionBackColor;
            newStyle.ModuleGrid.SelectionForeColor = selectionForeColor;
            newStyle.ModuleGrid.SelectionStyle = ModuleGridStyle.ModuleGridSelectionStyle.Default;

            newStyle.Global.Grid.BackColor = Color.GhostWhite;
            newStyle.Global.Grid.ForeColor = Color.Black;
            newStyle.Global.Grid.CellBackColor = Color.GhostWhite;
            newStyle.Global.Grid.CellForeColor = Color.Black;
            newStyle.Global.Grid.SelectionBackColor = selectionBackColor;
            newStyle.Global.Grid.SelectionForeColor = selectionForeColor;
            // HEADER
            newStyle.Header.BackgroundRenderer = new GradientBackgroundRenderer(Color.FromArgb(234, 234, 234), Color.FromArgb(219, 219, 219), 90.0f);
            // Image is set to null and the header is hidden further down, so this position has no
            // visible effect unless both change.
            newStyle.Header.ImagePosition = new Point(10, 12);
            newStyle.Header.Image = null;
            newStyle.Header.Height = 1;
            newStyle.Header.Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold);
            newStyle.Header.ConfigurationTransition.Visible = true;
            // Draws an 8-pixel under-shadow band below the header area.
            newStyle.Header.ConfigurationTransition.Renderer = new LdtUnderShadowBackgroundRenderer();
            newStyle.Header.ConfigurationTransition.Height = 8;
            newStyle.Header.TestTransition.Visible = false;
            newStyle.Header.ForeColor = Color.Black;
            newStyle.Header.Visible = false;
            newStyle.Header.TintAllowed = true;
            newStyle.Header.TintEclipses = false;
            // Assigns a method group as a delegate, reusing the tint renderer factory from
            // LdtLabAdvisorVisualStyleFactory rather than defining one here.
            newStyle.Header.TintProvider = LdtLabAdvisorVisualStyleFactory.CreateTintRenderer;

            // STATUSBAR
            newStyle.StatusBar.Visible = false;

            // AUTOMATIONTREE
            newStyle.AutomationTree.BackColor = Color.WhiteSmoke;
            // Only the top edge gets padding, 4 pixels between the tree header and the first node.
            newStyle.AutomationTree.TreePadding = new Padding(0, 4, 0, 0);
            newStyle.AutomationTree.TreeBorderVisible = false;
            newStyle.AutomationTree.TreeBackColor = Color.White;
            newStyle.AutomationTree.TreeRootVisible = false;
            newStyle.AutomationTree.Header.Enabled = false;
            newStyle.AutomationTree.Header.Height = 1;
            // Stacks renderers in the order they are added: a solid light gray fill first, then
            // the under-shadow.
            StackableBackgroundRenderer topHeaderRenderer = new StackableBackgroundRenderer();
            topHeaderRenderer.Renderers.AddSolidColorRenderer(Color.FromArgb(215, 215, 215));
            topHeaderRenderer.Renderers.Add(new LdtUnderShadowBackgroundRenderer());
            newStyle.AutomationTree.Header.BackgroundRenderer = topHeaderRenderer;

            // TESTRESULT
            newStyle.TestResult.BackColor = Color.White;
            newStyle.TestResult.Header.ItemKeyForeColor = Color.Black;
            newStyle.TestResult.Header.ItemKeyFont = new Font(SystemFonts.DefaultFont, FontStyle.Bold);
            newStyle.TestResult.Header.ItemDefaultFont = SystemFonts.DefaultFont;
            newStyle.TestResult.Header.ItemValueDefaultForeColor = Color.Black;
            newStyle.TestResult.Header.BackColor = Color.White;
            newStyle.TestResult.NamedValueView.BackColor = Color.White;
            newStyle.TestResult.NamedValueView.ForeColor = Color.Black;
            newStyle.TestResult.NamedValueView.SelectionBackColor = selectionBackColor;
            newStyle.TestResult.NamedValueView.SelectionForeColor = selectionForeColor;
            newStyle.TestResult.NamedValueView.Font = SystemFonts.DefaultFont;
            newStyle.TestResult.ProcedureView.BackColor = Color.White;
            newStyle.TestResult.ProcedureView.ForeColor = Color.Black;
            newStyle.TestResult.ProcedureView.Font = SystemFonts.DefaultFont;
            newStyle.TestResult.SignalPlot.YAxisOrientation = Agilent.LabDeviceToolkit.Windows.Forms.LDTGraph.LDTGraphAxisOrientation.Vertical;
            newStyle.TestResult.SignalPlot.BackColor = Color.White;
            // The caption takes the selection colors, giving white text on the selection blue.
            newStyle.TestResult.SignalPlot.CaptionForeColor = selectionForeColor;
            newStyle.TestResult.SignalPlot.CaptionBackColor = selectionBackColor;
            // GLOBAL (again)
            newStyle.Global.BackColor = Color.WhiteSmoke;
            newStyle.Global.ForeColor = Color.Black;
            // Gradient begin and end are the same color, so the selection gradient renders as a
            // flat fill.
            newStyle.Global.SelectionBackGradientBegin = selectionBackColor;
            newStyle.Global.SelectionBackGradientEnd = selectionBackColor;
            newStyle.Global.SelectionForeColor = selectionForeColor;
            newStyle.Global.OverflowBackColor = Color.Orange;
            newStyle.Global.Font = SystemFonts.DefaultFont;
            newStyle.Global.TextBox.ForeColor = Color.Black;
            newStyle.Global.TextBox.BackColor = Color.White;
            newStyle.Global.Button.UseSystemVisualStyleBackColor = true;
            // GRID
            newStyle.Global.Grid.HeaderFont = new Font(newStyle.Global.Font, FontStyle.Bold);
            // Color is a value type, so these lines copy the tool strip's current values; later
            // changes to the tool strip colors do not reach the grid headers.
            newStyle.Global.Grid.HeaderForeColor = newStyle.Global.ToolStrip.TextColor;
            newStyle.Global.Grid.HeaderGradientColors.GradientBegin = newStyle.Global.ToolStrip.ToolStripGradientBegin;
            newStyle.Global.Grid.HeaderGradientColors.GradientMiddle = newStyle.Global.ToolStrip.ToolStripGradientMiddle;
            newStyle.Global.Grid.HeaderGradientColors.GradientMiddleEnd = newStyle.Global.ToolStrip.ToolStripGradientMiddleEnd;
            newStyle.Global.Grid.HeaderGradientColors.GradientEnd = newStyle.Global.ToolStrip.ToolStripGradientEnd;
            // Header cells paint only their content foreground, which is the text, and leave the
            // other paint parts undrawn.
            newStyle.Global.Grid.HeaderPaintParts = DataGridViewPaintParts.ContentForeground;
            // With this false, the DataGridView headers use the style's own settings instead of
            // the operating system's visual styles.
            newStyle.Global.Grid.EnableHeadersVisualStyles = false;

            // The name is set last, once every section is configured, and the finished style is
            // returned to the caller.
            newStyle.Name = _name;
            return newStyle;

        }


    }
}
