/*
 * Hosts a remote service tree control that fills the whole view and ties it to the test's
 * instrument. After the base raises UIInitialized, the title comes from the test's localized name,
 * and device-specific clustering tasks appear only at product level "IS". From then on, each time
 * the view becomes visible while the tree has no instrument, the device driver is attached through
 * a deferred BeginInvoke. UIReleasing clears the instrument, so the next time the view is shown
 * the driver is attached again.
 */
using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.DeviceRemoteService;
using Agilent.LabDeviceToolkit.LC.UniversalTools.ClusteringTool;
using Agilent.LabDeviceToolkit.Globalization;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ClusteringTool
{
    /// <summary>
    /// UI for LC Clustering tool.
    /// </summary>
    public partial class LCClusteringToolUI : LCCustomUIBase, ILdtVisualStyleSupport
    {
        #region Component designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// LCRemoteServiceTreeControl for ClusteringTool
        /// </summary>
        private LCRemoteServiceTreeControl lcRemoteServiceTreeControl;

        public LCClusteringToolUI()
        {
            InitializeComponent();
            this.UIInitialized += new EventHandler(LCClusteringToolUI_UIInitialized);
            this.UIReleasing += new EventHandler(LCClusteringToolUI_UIReleasing);
        }

        void LCClusteringToolUI_UIInitialized(object sender, EventArgs e)
        {            
            //Set title with adapted public name
            this.lcRemoteServiceTreeControl.Title = this.Test.TestXML.NameForLocalizedUI;
            // The comparison is exact and case-sensitive, so any other product level hides the
            // device-specific tasks.
            this.lcRemoteServiceTreeControl.ShowDeviceSpecificClusteringTasks = this.Test.GetCurrentLMDProductLevel().Equals("IS");
            // VisibleChanged is hooked only here, so visibility changes before initialization
            // never attach an instrument.
            this.VisibleChanged += new System.EventHandler(LCClusteringToolUI_VisibleChanged);
        }

        void LCClusteringToolUI_VisibleChanged(object sender, EventArgs e)
        {
            MethodInvoker mi = null;
            // The null check keeps the driver from being reattached on every show; only a release
            // or a first show leads to attaching it.
            if (this.Visible && this.lcRemoteServiceTreeControl.Instrument == null)
            {
                OnSizeChanged(new System.EventArgs());
                //Set title with adapted public name
                lcRemoteServiceTreeControl.Title = this.Test.TestXML.NameForLocalizedUI;

                if (mi == null) mi = () => this.lcRemoteServiceTreeControl.Instrument = this.Instrument.DeviceDriver;
                // BeginInvoke queues the assignment on the UI thread instead of running it inside
                // the VisibleChanged handler.
                this.BeginInvoke(mi);
            }
        }

        void LCClusteringToolUI_UIReleasing(object sender, EventArgs e)
        {
            this.lcRemoteServiceTreeControl.Instrument = null;
        }

        #region Private members of ILdtVisualStyleSupport
        /// <summary>
        /// Visual style changes are accepted but have no effect on this control.
        /// </summary>
        void ILdtVisualStyleSupport.ApplyVisualStyle(Windows.Forms.VisualStyles.LdtVisualStyle visualStyle)
        {
        }
        #endregion
        #endregion
    }
}
