using System;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// This helper class keeps together actions that should be placed into the menu strip
    /// with UIControls that should be dockes into the DebugWindow. So this class provides a
    /// simple association between actions and controls
    /// </summary>
    public class ActionControl
    {
        private LdtUIAction _Action;
        private ExternalUIBase _Control;

        public ActionControl(LdtUIAction action, ExternalUIBase control)
        {
            _Action = action;
            _Control = control;
        }

        #region Property Accessors

        public LdtUIAction Action
        {
            get { return _Action; }
        }
        /// <summary>
        /// Settable, so the panel can be swapped while the same menu action is kept.
        /// </summary>
        public ExternalUIBase EmbeddedControl
        {
            get
            {
                return _Control;
            }
            set
            {
                _Control = value;
            }
        }

        #endregion
    }
}
