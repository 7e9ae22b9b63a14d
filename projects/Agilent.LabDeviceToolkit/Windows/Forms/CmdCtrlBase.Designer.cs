using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.UI.LC;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public class CmdCtrlBase : UserControl, IControlScreenStandardControl, IControlScreenControl
    {
        private bool _PollingEnabled;
        protected int _PollingInterval;
        private Timer _PollingTimer;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public CmdCtrlBase()
        {
            InitializeComponent();
        }

        private string _PrePopup = string.Empty;
        public virtual string PrePopup
        {
            get { return _PrePopup; }
            set { _PrePopup = value; }
        }

        private string _PostPopup = string.Empty;
        public virtual string PostPopup
        {
            get { return _PostPopup; }
            set { _PostPopup = value; }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_PollingTimer != null)
            {
                _PollingTimer.Enabled = false;
                _PollingTimer.Dispose();
                _PollingTimer = null;
            }

            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        protected bool IsFocused()
        {
            return IsFocused(this);
        }

        protected virtual bool IsFocused(Control parentControl)
        {
            if (parentControl == null)
                return false;

            foreach (Control control in parentControl.Controls)
            {
                if (control.Focused)
                    return true;
                if (IsFocused(control))
                    return true;
            }
            return false;
        }

        protected virtual SetpointEventArgs PerformSendSetpoint()
        {
            SetpointEventArgs args;
            string setpoints = Setpoints;
            if (string.IsNullOrEmpty(setpoints))
            {
                args = new SetpointEventArgs(Instruction, InstructionUserFriendlyName);
            }
            else
            {
                args = new SetpointEventArgs(Instruction, InstructionUserFriendlyName, setpoints);
            }
            if (SendSetpoint != null)
            {
                SendSetpoint(this, args);
            }

            return args;
        }
        protected string _Format = "0";
        public virtual string Format
        {
            get { return _Format; }
            set
            {
                _Format = value;
            }
        }
        public virtual string Tooltip
        {
            get { return ""; }
            set { }
        }
        protected string _Instruction = "";
        public virtual string Instruction
        {
            get { return _Instruction; }
            set
            {
                _Instruction = value;
            }
        }

        protected string _InstructionUserFriendlyName = "";
        public virtual string InstructionUserFriendlyName
        {
            get
            {
                if (string.IsNullOrEmpty(_InstructionUserFriendlyName))
                {
                    return this.Title;
                }
                else
                {
                    return _InstructionUserFriendlyName;
                }
            }
            set { _InstructionUserFriendlyName = value; }
        }

        protected string _Query = "";
        public virtual string Query
        {
            get
            {
                if (string.IsNullOrEmpty(_Query) && (!string.IsNullOrEmpty(Instruction)))
                {
                    string[] cmdArr = Instruction.Trim().Split(' ');
                    if (cmdArr.Length > 0)
                    {
                        return cmdArr[0] + "?";
                    }
                }
                return _Query;
            }
            set { _Query = value; }
        }
        protected string _Title = "";
        public virtual string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }


        public virtual string Setpoints
        {
            get { return ""; }
            set { }
        }

        public virtual event EventHandler<SetpointEventArgs> SendSetpoint;
        public virtual event EventHandler<SetpointEventArgs> QuerySetpoint;

        protected string _UpdateEventCodes = "";
        public virtual string UpdateEventCodes
        {
            get { return _UpdateEventCodes; }
            set { _UpdateEventCodes = value; }
        }

        public virtual bool PollingEnabled
        {
            get { return _PollingEnabled; }
            set
            {
                _PollingEnabled = value;
                if (_PollingTimer != null)
                {
                    _PollingTimer.Enabled = _PollingEnabled && _PollingInterval > 0 && !IsFocused();
                }
            }
        }

        public virtual int PollingInterval
        {
            get { return _PollingInterval; }
            set
            {
                _PollingInterval = value;
                if (_PollingInterval > 0)
                {
                    if (_PollingTimer == null)
                        _PollingTimer = new Timer();
                    _PollingTimer.Interval = value * 1000;
                    _PollingTimer.Tick -= _PollingTimer_Tick;
                    _PollingTimer.Tick += _PollingTimer_Tick;
                    _PollingTimer.Enabled = _PollingEnabled && !IsFocused();
                }
                else
                {
                    if (_PollingTimer != null)
                        _PollingTimer.Enabled = false;
                }
            }
        }

        void _PollingTimer_Tick(object sender, EventArgs e)
        {
            if (this.Visible && !IsFocused())
            {
                PerformQuerySetpoint();
            }
        }

        public virtual void PerformQuerySetpoint()
        {
            if (QuerySetpoint != null && !string.IsNullOrEmpty(Query))
            {
                SetpointEventArgs args = new SetpointEventArgs(Query, InstructionUserFriendlyName);
                QuerySetpoint(this, args);
                if (args.ReplyData != null)
                {
                    Setpoints = args.Reply;
                }
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CmdCtrlBase));
            this.SuspendLayout();
            // 
            // this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CmdCtrlBase";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
