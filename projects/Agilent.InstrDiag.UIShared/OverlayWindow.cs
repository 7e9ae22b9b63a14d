using System.Drawing;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UIShared
{
    /// <summary>
    /// A window laid over a control of the main window (a dialog box of the program's own look):
    /// the caller adds its content to Controls and shows it. With AllowClose false only the
    /// content can close it, through ForceClose.
    /// </summary>
    public class OverlayWindow : Form
    {
        private readonly Control toBeOverlayed;
        private bool forceClose;

        public OverlayWindow(Control toBeOverlayed)
        {
            this.toBeOverlayed = toBeOverlayed;
            AllowClose = true;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.Manual;
        }

        /// <summary>
        /// Whether the user may close the window; if not, only <see cref="ForceClose"/> does.
        /// </summary>
        public bool AllowClose { get; set; }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>
        /// The window takes the overlaid control's colours.
        /// </summary>
        public bool UseParentControlAsBackground { get; set; }

        /// <summary>
        /// Size of the content area; empty keeps the window's own size.
        /// </summary>
        public Size PreferedWindowSize { get; set; }

        /// <summary>
        /// Shows the window centred over the overlaid control, owned by its form.
        /// </summary>
        public new void Show()
        {
            if (!PreferedWindowSize.IsEmpty)
            {
                ClientSize = PreferedWindowSize;
            }
            Form owner = toBeOverlayed?.FindForm();
            if (toBeOverlayed != null && UseParentControlAsBackground)
            {
                BackColor = toBeOverlayed.BackColor;
                ForeColor = toBeOverlayed.ForeColor;
            }
            Rectangle area = toBeOverlayed != null && toBeOverlayed.IsHandleCreated
                ? toBeOverlayed.RectangleToScreen(toBeOverlayed.ClientRectangle)
                : Screen.PrimaryScreen.WorkingArea;
            Location = new Point(area.Left + (area.Width - Width) / 2, area.Top + (area.Height - Height) / 2);
            if (owner != null && owner != this)
            {
                base.Show(owner);
            }
            else
            {
                base.Show();
            }
        }

        /// <summary>
        /// Closes the window even when the user may not.
        /// </summary>
        public void ForceClose()
        {
            forceClose = true;
            Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!AllowClose && !forceClose && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }
    }
}
