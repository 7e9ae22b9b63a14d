using System.Windows.Forms;
using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag
{
    // This UserControl draws a simple time log header line.
    public partial class HeaderLogTime : UserControl
    {
        // Constructor
        public HeaderLogTime()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes through to the label; the text is held only in lblTime.
        /// </summary>
        public string TimeText
        {
            get { return this.lblTime.Text; }
            set { this.lblTime.Text = value; }
        }
    }
}
