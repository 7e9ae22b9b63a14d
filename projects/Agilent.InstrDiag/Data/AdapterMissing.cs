/*
 * Every connect and disconnect call, synchronous or not, ends in SetOffline, which marks the
 * instrument passed to SetInstrument as offline. The other members return fixed values: the
 * DeviceMissing image for both pictures, null for the driver, menu and update control, an empty
 * plugin list, false for a test run, and DateTime.MinValue for the log time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.Data
{
    /// <summary>
    /// The control of an instrument whose add-on is not installed (the counterpart of
    /// <see cref="DeviceMissing"/>): it cannot connect, so the instrument stays offline, and it
    /// offers no menu, firmware update or procedure.
    /// </summary>
    public class AdapterMissing : IInstrumentAdapter
    {
        private ILabInstrument instrument;

        /// <summary>
        /// The empty accessors discard every subscription, so the event is never raised.
        /// </summary>
        public event EventHandler<MessageEventArgs> ShowStatusMessage { add { } remove { } }

        public Image InstrumentIcon
        {
            get { return Properties.Resources.DeviceMissing; }
        }

        public Image InstrumentImage
        {
            get { return Properties.Resources.DeviceMissing; }
        }

        public object InstrumentDriver
        {
            get { return null; }
        }

        public void SetInstrument(ILabInstrument instrument)
        {
            // Used only by SetOffline; if no instrument is set, the connect calls do nothing.
            this.instrument = instrument;
        }

        public void Connect()
        {
            SetOffline();
        }

        public void ConnectSync()
        {
            SetOffline();
        }

        public void Disconnect()
        {
            SetOffline();
        }

        public void DisconnectSync()
        {
            SetOffline();
        }

        private void SetOffline()
        {
            // Only an InstrumentType is changed; any other ILabInstrument is left as it is.
            if (instrument is InstrumentType instr)
            {
                instr.InstrStatus = Status.Offline;
            }
        }

        public ContextMenuStrip GetContextMenu(string deviceType, string deviceSerial)
        {
            return null;
        }

        public IFwUpdate CreateFwUpdateControl()
        {
            return null;
        }

        public List<ILDTPlugin> GetLDTPlugins(ILabSystem system, ILabInstrument instrument, ILabDevice device, ProcedureTypes pluginTypes)
        {
            // Returns a new empty list on each call, so callers can iterate it without a null
            // check.
            return new List<ILDTPlugin>();
        }

        public bool LDTRunTest(ILabSystem system, ILabInstrument instrument, ILabDevice device, ILDTPlugin plugin)
        {
            return false;
        }

        public DateTime GetCurrentLogTime(string deviceType, string deviceSerial)
        {
            return DateTime.MinValue;
        }
    }
}
