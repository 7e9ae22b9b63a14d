using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.CE.Common;

namespace Agilent.LabDeviceToolkit.CE.Common.Controls
{
  partial class VialIdentification
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Windows Form Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VialIdentification));
      this.panelTrayCarussel = new System.Windows.Forms.Panel();
      this.SuspendLayout();
      // 
      // panelTrayCarussel
      // 
      resources.ApplyResources(this.panelTrayCarussel, "panelTrayCarussel");
      this.panelTrayCarussel.Name = "panelTrayCarussel";
      this.panelTrayCarussel.Paint += new System.Windows.Forms.PaintEventHandler(this.panelTrayCarussel_Paint);
      // 
      // VialIdentification
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.panelTrayCarussel);
      this.Name = "VialIdentification";
      this.ResumeLayout(false);

    }

    #endregion

    #region Controls
    private System.Windows.Forms.Panel panelTrayCarussel;
    #endregion Controls

  }
}
