/*
 * Builds a dialog that fills its client area with an XmlGridView and closes through OK or Cancel
 * buttons carrying matching dialog results.
 */
using System.Windows.Forms;
using Agilent.JALTERIX.Utilities.UI;

namespace Agilent.LabDeviceToolkit.LC.EPC_Debugging
{
    /// <summary>A dialog that shows an XML document in an editable grid, with OK and Cancel.</summary>
    public class OptionsForm : Form
    {
        public OptionsForm()
        {
            XmlGrid = new XmlGridView { Dock = DockStyle.Fill };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            // The panel flows right to left, so the first control added sits rightmost: Cancel
            // ends up on the right with OK to its left.
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(XmlGrid);
            Controls.Add(buttons);
            // Enter triggers OK and Escape triggers Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
            Width = 700;
            Height = 500;
            StartPosition = FormStartPosition.CenterParent;
        }

        public XmlGridView XmlGrid { get; }
    }
}
