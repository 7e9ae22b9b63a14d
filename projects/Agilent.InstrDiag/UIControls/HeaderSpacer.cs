using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UIControls
{
    /// <summary>
    /// The node shown in an empty system tree: a link that asks for a new system.
    /// </summary>
    public class HeaderSpacer : HeaderBase
    {
        private readonly LinkLabel lnkAdd;

        /// <summary>
        /// Raised when the user asks to add a system.
        /// </summary>
        public event EventHandler AddInstrument;

        public HeaderSpacer()
        {
            lnkAdd = new LinkLabel { Text = "Add a system", AutoSize = true, Location = new Point(12, 12) };
            lnkAdd.LinkClicked += (s, e) => AddInstrument?.Invoke(this, EventArgs.Empty);
            Controls.Add(lnkAdd);
            BackColor = Color.White;
        }
    }
}
