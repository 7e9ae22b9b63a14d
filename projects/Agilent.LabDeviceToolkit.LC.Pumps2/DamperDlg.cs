/*
 * A Yes/No modal dialog with a static helper that creates, shows and disposes it. The helper runs
 * the dialog on the thread of the first open form and uses that form as its owner.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
  public class DamperDlg : Form
  {
    private System.Windows.Forms.HelpProvider helpProvider1;
    internal System.Windows.Forms.Panel panelRight;
    private System.Windows.Forms.Label label1;
    /// <summary>
    /// This button returns No, even though its name suggests Cancel.
    /// </summary>
    protected internal System.Windows.Forms.Button btnCancel;
    /// <summary>
    /// This button returns Yes.
    /// </summary>
    protected internal System.Windows.Forms.Button btnOk;
    internal System.Windows.Forms.Panel panelDialogIcon;
    protected internal System.Windows.Forms.PictureBox pictureDialog;
    private System.ComponentModel.IContainer components = null;

    public DamperDlg()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Returns Yes or No from the buttons. It returns Cancel if the window is closed otherwise or
    /// if the thread check fails, and the form is disposed after it returns.
    /// </summary>
    public static DialogResult ShowDialog()
    {
      using (DamperDlg dlgYesNo = new DamperDlg())
      {
        return ShowDlgModal(dlgYesNo);
      }
    }
    /// <summary>
    /// Delegate for cross-threading calls.
    /// </summary>
    private delegate DialogResult ShowDlgInvoker(Form f);

    /// <summary>
    /// This private Method will do the ShowDialog modal stuff but is invoked by aShowDialog methods
    /// </summary>
    private static DialogResult ShowDlgModal(Form f)
    {
      // ** Important - Need the next check and code for MDI child forms because the true Parent MDI Frame may be in another thread.
      try
      {
        // When the first open form belongs to another thread, the method re-runs itself there
        // through Invoke and passes back that call's result.
        if (System.Windows.Forms.Application.OpenForms.Count > 0 && System.Windows.Forms.Application.OpenForms[0].InvokeRequired)
        {
          return (DialogResult)System.Windows.Forms.Application.OpenForms[0].Invoke(new ShowDlgInvoker(ShowDlgModal), new object[] { f });
        }
      }
      catch (NullReferenceException)
      {
        return DialogResult.Cancel;
      }

      // With no open forms, the dialog is shown without an owner.
      if (System.Windows.Forms.Application.OpenForms.Count == 0)
      {
        return f.ShowDialog();
      }
      return f.ShowDialog(System.Windows.Forms.Application.OpenForms[0]);     // This is necessary for TopMost being true to work
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DamperDlg));
      this.helpProvider1 = new System.Windows.Forms.HelpProvider();
      this.panelRight = new System.Windows.Forms.Panel();
      this.label1 = new System.Windows.Forms.Label();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnOk = new System.Windows.Forms.Button();
      this.panelDialogIcon = new System.Windows.Forms.Panel();
      this.pictureDialog = new System.Windows.Forms.PictureBox();
      this.panelRight.SuspendLayout();
      this.panelDialogIcon.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).BeginInit();
      this.SuspendLayout();
      // 
      // panelRight
      // 
      this.panelRight.Controls.Add(this.label1);
      this.panelRight.Controls.Add(this.btnCancel);
      this.panelRight.Controls.Add(this.btnOk);
      resources.ApplyResources(this.panelRight, "panelRight");
      this.panelRight.Name = "panelRight";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // btnCancel
      // 
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.No;
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // btnOk
      // 
      resources.ApplyResources(this.btnOk, "btnOk");
      this.btnOk.DialogResult = System.Windows.Forms.DialogResult.Yes;
      this.btnOk.Name = "btnOk";
      this.btnOk.UseVisualStyleBackColor = true;
      // 
      // panelDialogIcon
      // 
      this.panelDialogIcon.Controls.Add(this.pictureDialog);
      resources.ApplyResources(this.panelDialogIcon, "panelDialogIcon");
      this.panelDialogIcon.Name = "panelDialogIcon";
      // 
      // pictureDialog
      // 
      resources.ApplyResources(this.pictureDialog, "pictureDialog");
      this.pictureDialog.Name = "pictureDialog";
      this.pictureDialog.TabStop = false;
      // 
      // DamperDlg
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.WhiteSmoke;
      this.Controls.Add(this.panelRight);
      this.Controls.Add(this.panelDialogIcon);
      this.Name = "DamperDlg";
      this.panelRight.ResumeLayout(false);
      this.panelRight.PerformLayout();
      this.panelDialogIcon.ResumeLayout(false);
      this.panelDialogIcon.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).EndInit();
      this.ResumeLayout(false);
    }
  }
}
