/*
 * Event data for a progress report: action state, action name, message and percent complete, all
 * fixed by the constructor. Continue starts as true and is the only property with a setter, so a
 * receiver of the event can change it.
 */
using System;

namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
    public class ProgressInfo: EventArgs
    {
        private ActionState m_State;
        private string m_Action;
        private string m_Message;
        private int m_PercentComplete;
        private bool m_Continue;

        public ProgressInfo(ActionState state, string actionName, string message, int percentComplete)
        {
            m_State = state;
            m_Action = actionName;
            m_Message = message;
            m_PercentComplete = percentComplete;
            m_Continue = true;
        }

        public ActionState State
        {
            get { return m_State; }
        }

        public string Action
        {
            get { return m_Action; }
        }

        public string Message
        {
            get { return m_Message; }
        }

        public int PercentComplete
        {
            get { return m_PercentComplete; }
        }

        public bool Continue
        {
            get { return m_Continue; }
            set { m_Continue = value; }
        }
    }
}
