/*
 * Holds the UI colours in three static style objects for navigation, the info panel and the tree
 * header. Most colours are fixed RGB fields, but the selection colours are computed on each read
 * from Globals.ReviewMode, giving a green-teal in review mode and a blue otherwise. CreateStyle
 * swaps all three objects for fresh defaults.
 */
using System.Drawing;

namespace Agilent.InstrDiag
{
    /// <summary>
    /// Contains visual style infos
    /// </summary>
    class VisualStyle
    {
        /// <summary>
        /// Set when the type is first used, so the colours are usable before CreateStyle runs.
        /// </summary>
        internal static Nav Navigation = new Nav();
        internal static InfoPanelClass InfoPanel = new InfoPanelClass();
        internal static SystemHeader TreeHeader = new SystemHeader();

        internal class Nav
        {
            internal Color ColSelection
            {
                get
                {
                    // Checked on every read, so toggling review mode changes the selection colour
                    // without recreating the style.
                    if (Globals.ReviewMode)
                        return Color.FromArgb(0, 204, 153);
                    else
                        return Color.FromArgb(0, 153, 255);
                }
            }
            internal Color ColSelectionText = Color.White;
            internal Color ColGradTopLight = Color.FromArgb(113, 119, 140);
            internal Color ColGradBottomLight = Color.FromArgb(79, 86, 109);
            internal Color ColGradTopDark = Color.FromArgb(47, 59, 75);
            internal Color ColGradBottomDark = Color.FromArgb(11, 31, 48);
            internal Color ColGroupBorder = Color.FromArgb(85, 92, 114);
            internal Color ColBack = Color.FromArgb(171, 177, 195);
        }

        internal class InfoPanelClass
        {
            internal Color ColBack = Color.FromArgb(73, 82, 104);
            internal Color ColText = Color.White;
        }

        internal class SystemHeader
        {
            internal Color ColSelected
            {
                get
                {
                    // Same rule and colours as Nav.ColSelection; changing only one makes header
                    // and navigation selections differ.
                    if (Globals.ReviewMode)
                        return Color.FromArgb(0, 204, 153);
                    else
                        return Color.FromArgb(0, 153, 255);
                }
            }
            internal Color ColBack = Color.FromArgb(209, 215, 225);
        }

        /// <summary>
        /// Any colour fields changed at run time on the old instances are lost.
        /// </summary>
        public static void CreateStyle()
        {
            Navigation = new Nav();
            InfoPanel = new InfoPanelClass();
            TreeHeader = new SystemHeader();
        }
    }
}
