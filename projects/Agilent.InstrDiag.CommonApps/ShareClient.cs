using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.CommonApps.Resources;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Ctrl;

namespace Agilent.InstrDiag.CommonApps
{
    public partial class ShareClient : UserControl, IAppScreen, IAppScreenRestricted
    {
        public ShareClient()
        {
            InitializeComponent();
        }

        #region IAppScreen Members

        /// <summary>
        /// Callback to request functionality of the AC
        /// </summary>
        public event EventHandler<AppCallEventArgs> CallbackEvent;

        /// <summary>
        /// Name of the Tab the template will be shown in
        /// </summary>
        public string AppName
        {
            get { return Strings.DataShareAppName; }
        }

        /// <summary>
        /// Datailed Description of this Template
        /// </summary>
        public string Description
        {
            get { return Strings.DataShareAppDescription; }
        }

        /// <summary>
        /// Icon to use for this Tab
        /// </summary>
        public Image Icon
        {
            get { return Helper.LoadIconFromResource("Agilent.InstrDiag.CommonApps.Resources.DataSharing_32.png"); }
        }

        /// <summary>
        /// 15 * 200 = 3000.
        /// </summary>
        public int Priority
        {
            get { return 15 * 200; }
        }

        /// <summary>
        /// Name of the Help File that contains the Help Topic
        /// </summary>
        public string HelpName
        {
            get { return "LabAdvisorApps"; }
        }

        /// <summary>
        /// ID of the Help Topic
        /// </summary>
        public string HelpID
        {
            get { return "Apps_DataSharing_Descr.htm"; }
        }

        public ProductLevel ValidForLevel
        {
            get { return ProductLevel.Official; }
        }

        public List<int> ValidForProductNumbers
        {
            get
            {
                return null;
            }
        }

        public bool ShowBuyHint
        {
            get { return false; }
        }

        public string DataStoragePath { get; set; }

        /// <summary>
        /// Active is tied to the data sharing permission; GrayOutReason gives the text for when it
        /// is false.
        /// </summary>
        public bool Active => AuthController.Instance.HasPermission(AuthController.PERM_MANAGEDATASHARING);

        public string GrayOutReason => Strings.AuditLogNoPermAccessScreen;

        public bool CheckPrerequisites(List<IAddonInstrument> availableAddons)
        {
            return true;
        }

        /// <summary>
        /// Called to initialize resources
        /// </summary>
        public void Init()
        {
            // This tab has no controls of its own; BeginInvoke defers the navigation until Init
            // has returned and the current message is handled. BeginInvoke needs the control's
            // handle to exist.
            this.BeginInvoke(new Action(() =>
            {
                UIController.Instance.NavigateToScreen("core.config.datasharing");
            }));
        }

        /// <summary>
        /// Called if resource must be release
        /// </summary>
        public void Release()
        {
        }
        #endregion
    }
}
