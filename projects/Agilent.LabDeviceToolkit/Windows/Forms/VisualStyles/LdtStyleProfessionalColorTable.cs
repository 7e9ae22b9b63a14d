/*
 * Passes a ToolStripStyle's colors to the WinForms professional renderer by overriding some
 * ProfessionalColorTable entries. Each override reads the style on every call, so later style
 * changes show at the next paint without building a new table.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles {
    internal class LdtStyleProfessionalColorTable : ProfessionalColorTable, IDisposable {
        private ToolStripStyle _toolStripStyle;

        /// <summary>
        /// If it's null, the default would be used.
        /// </summary>
        /// <param name="toolStripStyle"></param>
        public LdtStyleProfessionalColorTable(ToolStripStyle toolStripStyle) {
            // A null style falls back to a new default ToolStripStyle, so the overrides have a
            // source until Dispose.
            if (toolStripStyle != null)
                _toolStripStyle = toolStripStyle;
            else
                _toolStripStyle = new ToolStripStyle();
        }

        /// <summary>
        /// Background color of the toolbars.
        /// </summary>
        public override Color ToolStripGradientBegin => _toolStripStyle.ToolStripGradientBegin;
        public override Color ToolStripGradientMiddle => _toolStripStyle.ToolStripGradientMiddle;
        public override Color ToolStripGradientEnd => _toolStripStyle.ToolStripGradientEnd;
        public override Color MenuStripGradientBegin => _toolStripStyle.MenuStripGradientBegin;
        public override Color MenuStripGradientEnd => _toolStripStyle.MenuStripGradientEnd;
        public override Color ToolStripBorder => _toolStripStyle.ToolStripBorder; // Border around all toolbars.
        public override Color OverflowButtonGradientBegin => _toolStripStyle.OverflowButtonGradientBegin;
        public override Color OverflowButtonGradientEnd => _toolStripStyle.OverflowButtonGradientEnd;

        /// <summary>
        /// Only drops the style reference; reading any override afterwards throws a
        /// NullReferenceException.
        /// </summary>
        public void Dispose() {
            _toolStripStyle = null;
        }
    }
}
