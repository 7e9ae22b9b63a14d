/*
 * Keeps the form's window placement in application settings across sessions. On closing it stores
 * the window state, with Minimized recorded as Normal, plus location and size, and saves. On load
 * it applies any stored location and size first and the stored state last, so a maximized window
 * still has normal bounds to return to.
 */
using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml.Properties;

namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
    public partial class UIXMLResultReportForm : Form
    {
        public UIXMLResultReportForm()
        {
            InitializeComponent();
        }

        private void UIXMLResultReportForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Normal;
            }

            Settings.Default.ReportingViewWindowState = this.WindowState;

            // Leaving Maximized first makes Location and Size below report the restored bounds.
            if (this.WindowState == FormWindowState.Maximized)
            {
                this.WindowState = FormWindowState.Normal;
            }

            Settings.Default.ReportingViewLocation = this.Location;
            Settings.Default.ReportingViewSize = this.Size;
            Settings.Default.Save();
        }

        private void UIXMLResultReportForm_Load(object sender, EventArgs e)
        {
            if (Settings.Default.PropertyValues["ReportingViewLocation"].PropertyValue != null)
            {
                this.Location = Settings.Default.ReportingViewLocation;
            }
            if (Settings.Default.PropertyValues["ReportingViewSize"].PropertyValue != null)
            {
                this.Size = Settings.Default.ReportingViewSize;
            }
            this.WindowState = Settings.Default.ReportingViewWindowState;
        }

    }
}
