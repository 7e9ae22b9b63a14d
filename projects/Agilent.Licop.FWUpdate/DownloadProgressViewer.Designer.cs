using System.Windows.Forms;

namespace Agilent.Licop.FWUpdate
{
  partial class DownloadProgressViewer
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadProgressViewer));
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this.StatusImage = new Agilent.Licop.FWUpdate.EnhancedPictureBox();
      this.ProgressPanelMain = new System.Windows.Forms.Panel();
      this.ProgressBar = new System.Windows.Forms.ProgressBar();
      this.MessageText = new System.Windows.Forms.Label();
      this.flowLayoutPanel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.StatusImage)).BeginInit();
      this.ProgressPanelMain.SuspendLayout();
      this.SuspendLayout();
      // 
      // flowLayoutPanel1
      // 
      resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
      this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
      this.flowLayoutPanel1.Controls.Add(this.StatusImage);
      this.flowLayoutPanel1.Controls.Add(this.ProgressPanelMain);
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      this.flowLayoutPanel1.SetFlowBreak(this.StatusImage, true);
      // 
      // StatusImage
      // 
      this.StatusImage.GreyScale = false;
      resources.ApplyResources(this.StatusImage, "StatusImage");
      this.StatusImage.Name = "StatusImage";
      this.StatusImage.Opacity = 255;
      this.StatusImage.PulseOpacityMax = 255;
      this.StatusImage.PulseOpacityMin = 32;
      this.StatusImage.PulseSpeed = 60;
      this.StatusImage.PulseStep = 15;
      this.StatusImage.Pulsing = false;
      this.StatusImage.TabStop = false;
      // 
      // ProgressPanelMain
      // 
      this.ProgressPanelMain.Controls.Add(this.ProgressBar);
      resources.ApplyResources(this.ProgressPanelMain, "ProgressPanelMain");
      this.ProgressPanelMain.Name = "ProgressPanelMain";
      // 
      // ProgressBar
      // 
      resources.ApplyResources(this.ProgressBar, "ProgressBar");
      this.ProgressBar.Name = "ProgressBar";
      // 
      // MessageText
      // 
      resources.ApplyResources(this.MessageText, "MessageText");
      this.MessageText.Name = "MessageText";
      // 
      // DownloadProgressViewer
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.MessageText);
      this.Controls.Add(this.flowLayoutPanel1);
      this.Name = "DownloadProgressViewer";
      this.flowLayoutPanel1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.StatusImage)).EndInit();
      this.ProgressPanelMain.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.ToolTip toolTip;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private Agilent.Licop.FWUpdate.EnhancedPictureBox StatusImage;
    private System.Windows.Forms.Panel ProgressPanelMain;
    private System.Windows.Forms.ProgressBar ProgressBar;
    private System.Windows.Forms.Label MessageText;
  }
}
