/*
 * Puts the audit log on screen as a WinForms UserControl for the app-screen interfaces. Its
 * visible content is an ElementHost that is docked to fill the control and holds the WPF audit log
 * view as its Child. The screen is enabled by either of two audit-trail view permissions. When
 * neither permission is held, GrayOutReason returns a fixed localized message.
 */
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.UI;
using Agilent.InstrDiag.UIShared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Agilent.InstrDiag.CommonApps.Resources;


namespace Agilent.InstrDiag.CommonApps.AuditLog
{
    /// <summary>
    /// WinForms UserControl which represents the Auditlog. Uses AuditLogViewerWPF to host the WPF control.
    /// Windows Forms Interop Hosting (can be read here: http://msdn.microsoft.com/en-us/library/ms742315.aspx#Hosting_and_Interoperation) 
    /// https://msdn.microsoft.com/en-us/library/system.windows.forms.integration.elementhost%28v=vs.110%29.aspx
    /// </summary>

    public class AuditlogViewer : UserControl, IAppScreen, IAppScreenRestricted
    {
        private Button prevBtn;
        private Button nextBtn;
        private Label pageLbl;
        private System.Windows.Forms.Integration.ElementHost wpfHost;
        AuditLogViewerWPF auditLogViewerWPF;

        public string AppName => Strings.AuditLogAppName;
        public string Description => Strings.AuditLogDescription;
        public Image Icon => SystemIcons.Information.ToBitmap();
        public int Priority => 20;
        public string HelpName => "LabAdvisorApps";
        public string HelpID => "Apps_AuditLog_Descr.htm";
        
        public string DataStoragePath { get; set; }
        public ProductLevel ValidForLevel => ProductLevel.Maintenance;
        public List<int> ValidForProductNumbers => null;
        public bool ShowBuyHint => false;
        public event EventHandler<AppCallEventArgs> CallbackEvent;
        /// <summary>
        /// True if the user may view either their own or other users' audit entries; one of the two
        /// permissions is enough. It is read fresh from AuthController on each get.
        /// </summary>
        public bool Active => AuthController.Instance.HasPermission(AuthController.PERM_VIEWOWNAUDITTRAIL)
            || AuthController.Instance.HasPermission(AuthController.PERM_VIEWFOREIGNAUDITTRAIL);

        public string GrayOutReason => Strings.AuditLogNoPermAccessScreen;

        private int offset = 0;
        private int pageSize = 100;

        public AuditlogViewer()
        {
            // Builds the controls and assigns the WPF view as the host's Child before adding the
            // host, so the host is the only child placed in Controls.
            InitializeComponent();
        }

        /// <summary>
        /// No add-on instrument is needed, so any list passes, whether it is empty or null, because
        /// the argument is never read.
        /// </summary>
        public bool CheckPrerequisites(List<IAddonInstrument> availableAddons)
        {
            return true;
        }

        public void Init()
        {
        }

        public void Release()
        {
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned by InitializeComponent, so it stays null unless set
            // elsewhere; the check keeps Dispose from throwing in that case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.nextBtn = new System.Windows.Forms.Button();
            this.prevBtn = new System.Windows.Forms.Button();
            this.pageLbl = new System.Windows.Forms.Label();
            this.wpfHost = new System.Windows.Forms.Integration.ElementHost();
            this.auditLogViewerWPF = new Agilent.InstrDiag.CommonApps.AuditLog.AuditLogViewerWPF();
            this.SuspendLayout();
            // 
            // nextBtn
            // 
            this.nextBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.nextBtn.Location = new System.Drawing.Point(896, 9);
            this.nextBtn.Name = "nextBtn";
            this.nextBtn.Size = new System.Drawing.Size(150, 32);
            this.nextBtn.TabIndex = 0;
            this.nextBtn.Text = "Next page";
            this.nextBtn.UseVisualStyleBackColor = true;
            // 
            // prevBtn
            // 
            this.prevBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.prevBtn.AutoSize = true;
            this.prevBtn.Location = new System.Drawing.Point(14, 9);
            this.prevBtn.Name = "prevBtn";
            this.prevBtn.Size = new System.Drawing.Size(150, 32);
            this.prevBtn.TabIndex = 1;
            this.prevBtn.Text = "Previous page";
            this.prevBtn.UseVisualStyleBackColor = true;
            // 
            // pageLbl
            // 
            this.pageLbl.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pageLbl.AutoSize = true;
            this.pageLbl.Location = new System.Drawing.Point(482, 17);
            this.pageLbl.Name = "pageLbl";
            this.pageLbl.Size = new System.Drawing.Size(41, 17);
            this.pageLbl.TabIndex = 2;
            this.pageLbl.Text = "Page";
            // 
            // wpfHost
            // 
            this.wpfHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wpfHost.Location = new System.Drawing.Point(0, 0);
            this.wpfHost.Name = "wpfHost";
            this.wpfHost.Size = new System.Drawing.Size(552, 372);

            this.wpfHost.TabIndex = 0;
            this.wpfHost.Text = "wpfHost";
            this.wpfHost.Child = this.auditLogViewerWPF; // Assign the wpf userControl to the Hosting.
            // 
            // AuditlogViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.wpfHost);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "AuditlogViewer";
            this.Size = new System.Drawing.Size(552, 372);
            this.ResumeLayout(false);

        }
    }
}
