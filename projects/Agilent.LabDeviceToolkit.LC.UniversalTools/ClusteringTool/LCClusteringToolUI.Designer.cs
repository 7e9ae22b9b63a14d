using System.Windows.Forms;
using System.Drawing;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC.DeviceRemoteService;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ClusteringTool
{
    public partial class LCClusteringToolUI : LCCustomUIBase
    {
        #region Windows Form Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lcRemoteServiceTreeControl = new LCRemoteServiceTreeControl();
            this.SuspendLayout();
            // 
            // lcRemoteServiceTreeControl
            // 
            this.lcRemoteServiceTreeControl.BackColor = System.Drawing.Color.Transparent;
            this.lcRemoteServiceTreeControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lcRemoteServiceTreeControl.Instrument = null;
            this.lcRemoteServiceTreeControl.Location = new System.Drawing.Point(0, 0);
            this.lcRemoteServiceTreeControl.Name = "lcRemoteServiceTreeControl";
            this.lcRemoteServiceTreeControl.SelectedUniqueIdentifier = "";
            this.lcRemoteServiceTreeControl.SelectionColor = System.Drawing.Color.LightSteelBlue;
            this.lcRemoteServiceTreeControl.ShowDeviceSpecificClusteringTasks = false;
            this.lcRemoteServiceTreeControl.ShowTitleBar = false;
            this.lcRemoteServiceTreeControl.Size = new System.Drawing.Size(698, 535);
            this.lcRemoteServiceTreeControl.SuppressClusterFractions = true;
            this.lcRemoteServiceTreeControl.TabIndex = 0;
            this.lcRemoteServiceTreeControl.Title = "Devices";
            // 
            // LCClusteringToolUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lcRemoteServiceTreeControl);
            this.Name = "LCClusteringToolUI";
            this.Size = new System.Drawing.Size(698, 535);
            this.ResumeLayout(false);

        }
        #endregion Designer generated code
        #endregion
    }
}
