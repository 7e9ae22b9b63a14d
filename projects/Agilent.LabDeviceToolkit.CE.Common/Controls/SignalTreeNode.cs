/*
 * A tree node for a signal tree that remembers which instrument module and channel its signal
 * comes from. It shows its checked state with image index 1 when checked and 0 when unchecked.
 */
using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;

namespace Agilent.LabDeviceToolkit.CE.Common.Controls
{
    public class SignalTreeNode : TreeNode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SignalTreeNode"/> class.
        /// </summary>
        /// <param name="name">Node name</param>
        /// <param name="text">Node text added to displayed to user</param>
        public SignalTreeNode(InstrumentModule module, int channel, string name, string text)
        {
            Name = name;
            Text = text;
            m_SignalModule = module;
            m_SignalChannel = channel;
        }

        /// <summary>
        /// The displayed text is the container's signal name and unit passed through a resource
        /// format string; the container is only read here, not kept.
        /// </summary>
        public SignalTreeNode(InstrumentModule module, int channel, string name, CE.Common.Signals.Container signalsContainer)
        {
            Name = name;
            Text = String.Format(Resources.MonitorSignals_SignalNameAndUnit, signalsContainer.SignalName, signalsContainer.SignalUnit);
            m_SignalModule = module;
            m_SignalChannel = channel;
        }

        public Int32 SignalChannel
        {
            get { return m_SignalChannel; }
        }

        public InstrumentModule SignalModule
        {
            get { return m_SignalModule; }
        }

        /// <summary>
        /// Checked and both image indexes are set together so the icon matches the check box;
        /// setting Checked on a node inside a TreeView raises that view's check events.
        /// </summary>
        public void SetCheckedState(bool checkNode)
        {
            if (checkNode)
            {
                Checked = checkNode;
                ImageIndex = 1;
                SelectedImageIndex = 1;
            }
            else
            {
                Checked = checkNode;
                ImageIndex = 0;
                SelectedImageIndex = 0;
            }
        }

        private Int32 m_SignalChannel = 0;
        private InstrumentModule m_SignalModule = InstrumentModule.CE;
    }
}
