/*
 * Drop-down list that mirrors a HathiDevice's solvent selection valve. It lists every solvent type
 * except Undefined, follows the device's SelectedSolventChanged event, and on SendCommand, or on
 * each selection change when AutoSendCommand is set, switches the valve. Item index and solvent
 * value differ by one. SolventChanged reports both device-driven and commanded changes.
 */
using Agilent.LabDeviceToolkit.IO;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class HathiSolventSelectionValveControl : ComboBox
    {
        public bool AutoSendCommand { get; set; }

        private HathiDevice device;
        public HathiDevice Device
        {
            get { return device; }
            set
            {
                // Moves the change subscription from the old device to the new one; UpdateItems in
                // between rebuilds the list and syncs it to the new device.
                if (device != null)
                {
                    device.SelectedSolventChanged -= Device_SelectedSolventChanged;
                }
                device = value;
                UpdateItems();
                if (device != null)
                {
                    device.SelectedSolventChanged += Device_SelectedSolventChanged;
                }
            }
        }

        private IContainer components = null;

        public class SolventChangeEventArgs : EventArgs
        {
            public bool IsUserInteraction { get; set; }
            public int Solvent { get; set; }
            public LCReplyData Reply { get; set; }
            public SolventChangeEventArgs(bool isUserInteraction, int solvent, LCReplyData reply)
            {
                IsUserInteraction = isUserInteraction;
                Solvent = solvent;
                Reply = reply;
            }
        }

        public event EventHandler<SolventChangeEventArgs> SolventChanged;

        public HathiSolventSelectionValveControl()
        {
            InitializeComponent();
            DropDownStyle = ComboBoxStyle.DropDownList;
            AutoSendCommand = false;
            device = null;
            SelectedIndexChanged += HathiSolventSelectionValveControl_SelectedIndexChanged;
        }

        void HathiSolventSelectionValveControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (AutoSendCommand) { SendCommand(); }
        }

        private void Device_SelectedSolventChanged(object sender, EventArgs e)
        {
            if (device == null) { return; }
            HathiDevice.SolventType solvent = device.SelectedSolvent;
            // Detaches the selection handler so mirroring a device change does not send a command
            // back to the device.
            SelectedIndexChanged -= HathiSolventSelectionValveControl_SelectedIndexChanged;
            try
            {
                // E.g. solvent value 2 selects item 1; a value outside the list clears the
                // selection and raises no event.
                try { SelectedIndex = (int)solvent - 1; }
                catch { SelectedIndex = -1; return; }
                RaiseChangeSolventEvent((int)solvent, null);
            }
            finally { SelectedIndexChanged += HathiSolventSelectionValveControl_SelectedIndexChanged; }
        }

        public LCReplyData SendCommand()
        {
            // Without a device nothing is sent and an empty reply is returned.
            if (Device == null) { return new LCReplyData(); }
            // Item 0 maps to solvent value 1.
            LCReplyData reply = Device.SwitchSolventSelectionValve((HathiDevice.SolventType)(SelectedIndex + 1));
            RaiseChangeSolventEvent(SelectedIndex + 1, reply);
            return reply;
        }

        void UpdateItems()
        {
            Items.Clear();
            foreach (HathiDevice.SolventType solvent in Enum.GetValues(typeof(HathiDevice.SolventType)))
            {
                if (solvent == HathiDevice.SolventType.Undefined) { continue; }
                Items.Add(HathiDevice.ConvertToUserName(solvent));
            }
            // Resyncs the selection right after the list is rebuilt.
            Device_SelectedSolventChanged(this, new EventArgs());
        }

        void RaiseChangeSolventEvent(int solvent, LCReplyData reply)
        {
            EventHandler<SolventChangeEventArgs> handler = SolventChanged;
            // IsUserInteraction is true only when a reply is passed, which SendCommand does;
            // device-driven changes pass null.
            if (handler != null) { handler(this, new SolventChangeEventArgs(reply != null, solvent, reply)); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) { components.Dispose(); }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            Name = "HathiSolventSelectionValveControl";
            Size = new System.Drawing.Size(224, 79);
            ResumeLayout(false);
        }
    }
}
