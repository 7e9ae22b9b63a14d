/*
 * Shows a SystemOverview control anchored on all sides so it stretches with the screen, recolours
 * the inherited bottom panel, and puts the overview in front.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.InstrDiag.UI;

namespace Agilent.InstrDiag.View.Screens
{
    /// <summary>
    /// This screen includes system overview control
    /// </summary>
    internal class SystemOverviewScreen : AppScreenBase
    {
        /// <summary>
        /// The final SetChildIndex call gives it index 0, in front of BottomPanel.
        /// </summary>
        private SystemOverview systemOverview;

        public SystemOverviewScreen()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Method to initialize the screen componemts
        /// </summary>
        private void InitializeComponent()
        {
            this.systemOverview = new Agilent.InstrDiag.View.Screens.SystemOverview();
            this.SuspendLayout();

            // BottomPanel
            this.BottomPanel.BackColor = Color.FromArgb(209, 215, 225);

            // systemOverview
            this.systemOverview.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.systemOverview.Location = new System.Drawing.Point(0, 0);
            this.systemOverview.Name = "systemOverview";
            this.systemOverview.Size = new System.Drawing.Size(800, 551);
            this.systemOverview.TabIndex = 18;

            // SystemOverviewScreen
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.systemOverview);
            this.Name = "SystemOverviewScreen";
            this.Controls.SetChildIndex(this.BottomPanel, 0);
            this.Controls.SetChildIndex(this.systemOverview, 0);
            this.ResumeLayout(false);
        }
    }
}
