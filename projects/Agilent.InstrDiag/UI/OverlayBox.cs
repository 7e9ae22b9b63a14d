using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// The firmware update library's overlay box (a dimmed copy of the overlaid control with a
    /// content panel, a headline and OK/Close buttons), with what the program's screens also ask
    /// of it: a largest size for the hosted control, hiding the button panel, and OK or Cancel
    /// from code.
    /// </summary>
    public class OverlayBox : Agilent.Licop.FWUpdate.OverlayBox
    {
        public OverlayBox(Control toBeOverlayed) : base(toBeOverlayed)
        {
        }

        /// <summary>
        /// The hosted control is not made larger than this (empty: no limit).
        /// </summary>
        public Size HostedControlMaximumSize
        {
            get { return Content.MaximumSize; }
            set { Content.MaximumSize = value; }
        }

        /// <summary>
        /// Whether the panel with the OK and Close buttons is shown.
        /// </summary>
        public bool ShowNavigationPanel
        {
            get { return OkButton.Parent.Visible; }
            set { OkButton.Parent.Visible = value; }
        }

        /// <summary>
        /// Closes the box with OK, as the OK button does.
        /// </summary>
        public void PerformOkButtonClick()
        {
            Close(DialogResult.OK);
        }

        /// <summary>
        /// Closes the box with Cancel, as the Close button does.
        /// </summary>
        public void PerformCancelButtonClick()
        {
            Close(DialogResult.Cancel);
        }

        private void Close(DialogResult result)
        {
            DialogResult = result;
            OnCloseClick(EventArgs.Empty);
            if (AllowClose)
            {
                Destroy();
            }
        }
    }
}
