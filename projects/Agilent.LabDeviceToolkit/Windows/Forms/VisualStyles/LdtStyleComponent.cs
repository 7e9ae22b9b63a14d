using System;
using System.Collections.Generic;
using System.Text;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    /// <summary>
    /// Represents a component that is part of a <see cref="LdtVisualStyle"/>.
    /// </summary>
    public abstract class LdtStyleComponent
    {
        /// <summary>
        /// Starts true, so components report each change immediately until suspended.
        /// </summary>
        private bool _updateEventEnabled;
        private bool _updateMade;
        /// <summary>
        /// Holds the property names not yet reported, comma-separated. It is also the lock object
        /// for this component.
        /// </summary>
        private StringBuilder _updateMadeList;
        /// <summary>
        /// Initializes a new instance of the <see cref="LdtStyleComponent"/> class.
        /// </summary>
        public LdtStyleComponent()
        {
            _updateEventEnabled = true;
            _updateMadeList = new StringBuilder();
        }

        #region Events

        /// <summary>
        /// Occurs when a property of this style component has changed.
        /// </summary>
        public event EventHandler<StyleChangedEventArgs> StyleChanged;

        /// <summary>
        /// Prohibits the StyleChanged event from being raised when a property of this style component
        /// has changed.  
        /// </summary>
        /// <remarks>
        /// Suspend event calling when it is expected that multiple properties will change at the
        /// same time.  The <see cref="ResumeStyleChangedEvent()"/> should always be called afterwards
        /// to return this object to event-reporting state.
        /// </remarks>
        public void SuspendStyleChangedEvent()
        {
            // While suspended, changes are collected rather than raised. Only
            // ResumeStyleChangedEvent turns reporting back on.
            _updateEventEnabled = false;
        }

        /// <summary>
        /// Resumes the StyleChanged event after being prohibited through a call
        /// to <see cref="SuspendStyleChangedEvent"/> and raises the event once.
        /// </summary>
        public void ResumeStyleChangedEvent()
        {
            ResumeStyleChangedEvent(false);
        }

        /// <summary>
        /// Resumes the StyleChanged event after being prohibited through a call
        /// to <see cref="SuspendStyleChangedEvent"/> 
        /// </summary>
        /// <param name="ignorePendingChanges">if set to <c>true</c> changes pending while the event was suspended do not fire the event.</param>
        public void ResumeStyleChangedEvent(bool ignorePendingChanges)
        {
            _updateEventEnabled = true;

            // The collected names are cleared in every case, so none carry over into the
            // next report.
            if (_updateMade && !ignorePendingChanges && this.StyleChanged != null)
            {
                lock (_updateMadeList)
                {
                    this.StyleChanged(this, new StyleChangedEventArgs(_updateMadeList.ToString()));
                    _updateMadeList.Remove(0, _updateMadeList.Length);
                }
            }

            lock (_updateMadeList)
            {
                _updateMadeList.Remove(0, _updateMadeList.Length);
            }

            // Cleared in every case, so a later Resume with nothing changed raises no event.
            _updateMade = false;
        }

        /// <summary>
        /// Invokes the StyleChanged event.
        /// </summary>
        /// <param name="property">The property.</param>
		protected void RegisterUpdate(string property)
		{
            // Names build up across calls. For example, suspend, set ForeColor then Font, and
            // resume, and one event carries "ForeColor, Font".
            lock (_updateMadeList)
            {
                if (_updateMadeList.Length == 0)
                {
                    _updateMadeList.Append(property);
                }
                else
                {
                    _updateMadeList.Append(", " + property);
                }
            
                if (_updateEventEnabled)
                {
                    // Handlers run while the lock is held, so a handler that changes a property on
                    // another thread waits until this returns.
                    if (this.StyleChanged != null) 
                    {
                        this.StyleChanged(this, new StyleChangedEventArgs(_updateMadeList.ToString()));
                    }
                    // When events are enabled, the list is cleared even with no subscribers, so
                    // each report holds only its own change.
                    _updateMadeList.Remove(0, _updateMadeList.Length);
                }
                else { _updateMade = true; }
            }
		}
        #endregion Events
    }
}
