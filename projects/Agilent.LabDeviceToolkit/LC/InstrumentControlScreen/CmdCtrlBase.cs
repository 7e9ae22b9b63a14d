/*
 * Base user control for one instrument command. It holds the instruction and query strings and
 * hands setpoint traffic to the host through the SendSetpoint and QuerySetpoint events.
 * PerformQuerySetpoint fills Setpoints from a reply and records in HasBeenUpdated whether the
 * values changed, posting the change notification through the message loop. An optional Windows
 * Forms timer repeats the query every PollingInterval seconds while polling is enabled and focus
 * is not inside the control. Derived controls override Setpoints and Title to supply their own
 * values.
 */
using System;
using System.Windows.Forms;


namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    public partial class CmdCtrlBase : UserControl, IControlScreenStandardControl, IControlScreenControl, IControlScreenControlNotifyHasBeenUpdated
    {        
        #region protected members (Design)

        protected string _Instruction = "";
        protected string _InstructionUserFriendlyName = "";
        protected string _Query = "";
        protected string _Title = "";
        protected string _UpdateEventCodes = "";
        private string _PrePopup = string.Empty;
        private string _PostPopup = string.Empty;
        private string _PostPopupIfNoError = string.Empty;
        private string _PostPopupIfError = string.Empty;
        /// <summary>
        /// Backing field for HasBeenUpdated; writing it directly raises no change notification.
        /// </summary>
        protected bool hasBeenUpdated = false;

        #endregion
        
        #region private members

        private bool _PollingEnabled = false;

        #endregion

        #region protected members

        protected string _Format = "0";
        protected int _PollingInterval = 0;
        /// <summary>
        /// Created on the first positive PollingInterval and released in Dispose; setting
        /// PollingEnabled alone never creates it.
        /// </summary>
        private Timer _PollingTimer = null;

        #endregion

        #region Constructor
        public CmdCtrlBase()
        {
            InitializeComponent();
        }

        #endregion

        #region Scree Pre/Post popup

        #region properties

        public virtual string PrePopup
        {
            get => _PrePopup;
            set => _PrePopup = value;
        }

        public virtual string PostPopup
        {
            get => _PostPopup;
            set => _PostPopup = value;
        }

        public virtual string PostPopupIfNoError
        {
            get => _PostPopupIfNoError;
            set => _PostPopupIfNoError = value;
        }

        public virtual string PostPopupIfError
        {
            get => _PostPopupIfError;
            set => _PostPopupIfError = value;
        }

        #endregion

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The polling timer is stopped and released before the designer components, whatever
            // the disposing flag is.
            if (_PollingTimer != null)
            {
                _PollingTimer.Enabled = false;
                _PollingTimer.Dispose();
                _PollingTimer = null;
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		/// <summary>
		/// Returns true if the control or a child has focus
		/// </summary>
		/// <returns>True if the control or a child has focus</returns>
		protected bool IsFocused()
		{
			return IsFocused(this);
		}

		/// <summary>
		/// Returns true if the specified control or a child has focus
		/// </summary>
		/// <param name="parentControl">The parent control</param>
		/// <returns>True if the specified control or a child has focus</returns>
		protected virtual bool IsFocused(Control parentControl)
		{
			// Only the descendants' Focused flags are read, recursively; parentControl's own flag
			// is not tested, and null gives false.
			if (parentControl == null)
				return false;
			foreach (Control control in parentControl.Controls)
			{
				if (control.Focused || IsFocused(control))
					return true;
			}
			return false;
		}

		protected virtual SetpointEventArgs PerformSendSetpoint()
		{
			// Builds the send arguments from Instruction, the friendly name and the current
			// Setpoints, leaving the setpoints out when they are empty. It raises SendSetpoint and
			// returns the arguments after all handlers have run.
			SetpointEventArgs ea;
			string setpts = Setpoints;
			if (string.IsNullOrEmpty(setpts))
				ea = new SetpointEventArgs(Instruction, InstructionUserFriendlyName);
			else
				ea = new SetpointEventArgs(Instruction, InstructionUserFriendlyName, setpts);
			if (SendSetpoint != null)
				SendSetpoint(this, ea);
			return ea;
		}

        #region IControlScreenStandard members
        public virtual string Format
        {
            get => _Format;
            set => _Format = value;
        }
        public virtual string Tooltip
        {
            // The base ignores this tooltip and always returns an empty string.
            get => "";
            set {}
        }

        public virtual string Instruction
        {
            get => _Instruction;
            set => _Instruction = value;
        }
        public virtual string InstructionUserFriendlyName
        {
            get
            {
                // With no explicit name set, the control's Title is used.
                if(string.IsNullOrEmpty(_InstructionUserFriendlyName))
                {
                    return Title;
                }
                return _InstructionUserFriendlyName;
            }
            set => _InstructionUserFriendlyName = value;
        }

        public virtual string Query
        {
            get
            {
                // Without an explicit query, one is built from the first word of Instruction,
                // passed through ControlScreenParser.RemoveEndOfText, with '?' appended. For
                // example, an instruction "FLOW 1.5" gives a query built from "FLOW". With no
                // instruction the empty _Query is returned.
                if (string.IsNullOrEmpty(_Query) && !string.IsNullOrEmpty(Instruction))
                {
                    string[] instr = Instruction.Trim().Split(' ');
                    if (instr.Length > 0)
                    {
                        ControlScreenParser.RemoveEndOfText(instr[0], out instr[0]);
                        return instr[0] + "?";
                    }
                }
                return _Query;
            }
            set => _Query = value;
        }

        public virtual string Title
        {
            get => _Title;
            set => _Title = value;
        }
        public virtual string Setpoints
        {
            // Empty in the base. PerformSendSetpoint and PerformQuerySetpoint read and write
            // setpoints only through this property, so derived controls override both accessors.
            get => "";
            set {}
        }

        public virtual event EventHandler<SetpointEventArgs> SendSetpoint;
        public virtual event EventHandler<SetpointEventArgs> QuerySetpoint;

        public virtual string UpdateEventCodes
        {
            get => _UpdateEventCodes;
            set => _UpdateEventCodes = value;
        }

        public virtual bool PollingEnabled
        {
            get => _PollingEnabled;
            set
            {
                _PollingEnabled = value;
                if (_PollingTimer != null)
                {
                    // The timer runs only if polling is enabled, an interval is set and focus is
                    // not inside the control. Enabling polling before the first positive interval
                    // only stores the flag.
                    _PollingTimer.Enabled = _PollingEnabled && _PollingInterval > 0 && !IsFocused();
                }

            }
        }

        public virtual int PollingInterval
        {
            get => _PollingInterval;
            set
            {
                _PollingInterval = value;
                if (_PollingInterval > 0)
                {
                    if (_PollingTimer == null)
                    {
                        _PollingTimer = new Timer();
                        _PollingTimer.Tick += new EventHandler(_PollingTimer_Tick);
                    }
                    // The interval is in seconds, so 5 gives a 5000 ms timer. Zero or negative
                    // values stop the timer but keep it for later reuse.
                    _PollingTimer.Interval = value * 1000;
                    _PollingTimer.Enabled = _PollingEnabled && !IsFocused();
                }
                else
                {
                    if (_PollingTimer != null)
                        _PollingTimer.Enabled = false;
                }
            }
        }
        private void _PollingTimer_Tick(object sender, EventArgs e)
        {
            // While the control is hidden or focus is inside it, a tick does nothing and the timer
            // keeps running. During the query the timer is off, so ticks cannot pile up. If focus
            // is inside the control afterwards, the timer stays off until PollingEnabled or
            // PollingInterval is set again.
            if (Visible && !IsFocused())
            {
                _PollingTimer.Enabled = false;
                PerformQuerySetpoint();
                _PollingTimer.Enabled = (_PollingEnabled && _PollingInterval > 0 && !IsFocused());
            }
        }
        public virtual void PerformQuerySetpoint()
        {
            // Needs a subscriber and a non-blank query, and a reply counts only if a handler set
            // ReplyData. The flag compares the Setpoints text before and after, so an identical
            // reply sets HasBeenUpdated back to false.
            if (QuerySetpoint != null && !string.IsNullOrEmpty(Query.Trim(' ')))
            {
                SetpointEventArgs ea = new SetpointEventArgs(Query, InstructionUserFriendlyName);
                QuerySetpoint(this, ea);
                if (ea.ReplyData != null)
                {
                    string prevSet = Setpoints;
                    Setpoints = ea.Reply;
                    HasBeenUpdated = (prevSet != Setpoints);
                }
            }
        }
        #endregion
        #region Implementing HasBeenUpdated interface

        public event EventHandler<EventArgs> HasBeenUpdatedChanged;
        protected void RaiseHasBeenUpdatedChanged()
        {
            // The handler is copied first so a subscriber leaving in between cannot cause a null
            // call. BeginInvoke needs a window handle, hence the checks, and it raises the event
            // later on the control's thread rather than inside the setter.
            var hasBeenUpdatedChanged = HasBeenUpdatedChanged;
            if (hasBeenUpdatedChanged != null && IsHandleCreated && !IsDisposed)
            {
                BeginInvoke(new MethodInvoker(
                    () =>
                    {
                        hasBeenUpdatedChanged(this, new EventArgs());
                    }));
            }
        }

        /// <summary>
        /// Indicates whether the controls state has been updated since last initialisation
        /// </summary>
        public bool HasBeenUpdated
        {
            get => hasBeenUpdated;
            set
            {
                // The notification is raised only on an actual change.
                if (hasBeenUpdated == value) return;
                hasBeenUpdated = value;
                RaiseHasBeenUpdatedChanged();
            }
        }

        #endregion
    }
}
