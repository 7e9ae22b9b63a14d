/*
 * Builds the Lab Advisor navigation panel by setting its headline and filling the inherited link
 * list. Each link pairs a text, a 24-pixel icon, a control type and a number. The designer code
 * runs first in the constructor and applies the panel's icon and layout resources.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Agilent.InstrDiag.Resources;
using Agilent.InstrDiag.Properties;

namespace Agilent.InstrDiag.UI
{
    using Strings = Agilent.InstrDiag.Resources.Strings;
    internal class NavLabAdvisor : NavBase
    {
        private System.ComponentModel.IContainer components = null;

        public NavLabAdvisor()
        {
            InitializeComponent();
            this.lblHeadline.LblText = Strings.navHeadlineLabAdvisor;
            
            NavLink linkLDS = new NavLink(Strings.navSystemOverview, Properties.Resources.SystemOverview_24, typeof(UcLaaG),1);
            NavLink linkLogsAndResults = new NavLink(Strings.HeadlineLogsResults, Properties.Resources.LogsAndResults_24, typeof(UcLogsResults),2);
            NavLink linkConfiguration = new NavLink(Strings.navConfiguration, Properties.Resources.Configuration_24, typeof(UcConfig),3);
            NavLink linkApps = new NavLink(Strings.navApps, Properties.Resources.Apps_24, typeof(UcApps),4);
            NavLink linkFW = new NavLink(Strings.navFirmwareUpdate, Properties.Resources.FirmwareUpdate_24, typeof(UcFWUpdate),5);

            this.mLinkList.Add(linkLDS);
            this.mLinkList.Add(linkLogsAndResults);

            // Outside review mode, the three Insert calls land between the first two links, giving
            // System Overview, Configuration, Apps, Firmware Update, then Logs and Results. In
            // review mode only System Overview and Logs and Results are listed.
            if (!Globals.ReviewMode)
            {
                this.mLinkList.Insert(1, linkConfiguration);
                this.mLinkList.Insert(2, linkApps);
                this.mLinkList.Insert(3, linkFW);
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Designer generierter Code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NavLabAdvisor));
            this.SuspendLayout();
            // 
            // LblIcon
            // 
            this.LblIcon.BackgroundImage = global::Agilent.InstrDiag.Properties.Resources.Agilent_Lab_Advisor;
            resources.ApplyResources(this.LblIcon, "LblIcon");
            this.Icon = global::Agilent.InstrDiag.Properties.Resources.Agilent_Lab_Advisor;
            this.Name = "NavLabAdvisor";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }

        #endregion Vom Designer generierter Code
    }
}
