/*
 * Holds the list of state machines a device reports. The list is fetched from the instrument's
 * device driver on construction and again on each Refresh, and callers enumerate it as
 * StateMachineInfo objects bound to that device.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Events
{

    public class StateMachines : IEnumerable<IStateMachineInfo>
    {
        private ICL_BaseDevice underlyingDevice;
        private List<IStateMachineInfo> stateMachines;
        private object stateMachinesLock = new object();

        internal StateMachines(ICL_BaseDevice device)
        {
            underlyingDevice = device;
            Refresh();
        }
        /// <summary>
        /// The driver query runs outside the lock; only building and swapping in the new list is
        /// locked.
        /// </summary>
        internal void Refresh()
        {
            IIxteVexDevDrv deviceDriver = underlyingDevice.Instrument.DeviceDriver;
            LC1100Module c_module = underlyingDevice.LcModule;
            List<LCEventData> new_stateMachines = deviceDriver.GetStateMachineList(c_module);
            lock (stateMachinesLock)
            {
                // A fresh list replaces the old one rather than being changed in place, so an
                // enumerator already handed out keeps walking the previous list.
                this.stateMachines = new List<IStateMachineInfo>(new_stateMachines.Count);
                foreach (var machineId in new_stateMachines)
                {
                    // One entry per returned event, duplicates included.
                    this.stateMachines.Add(new StateMachineInfo()
                    {
                        Id = machineId.StateMachine,
                        Device = underlyingDevice
                    });
                }
            }
        }

        public IEnumerator<IStateMachineInfo> GetEnumerator()
        {
            lock (stateMachinesLock)
            {
                return this.stateMachines.GetEnumerator();
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            lock (stateMachinesLock)
            {
                return this.stateMachines.GetEnumerator();
            }
        }
    }
}
