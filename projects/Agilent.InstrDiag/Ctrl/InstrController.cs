/*
 * Manages connections to lab instruments through a lock-guarded singleton that must get Init with
 * the application data before any connect or disconnect call. Connecting and disconnecting work at
 * the system level, fanning out to each instrument's Control. Both do nothing in review mode. Fast
 * connect creates a temporary system per serial port and watches its status. Once it connects, the
 * live connection is moved onto an existing instrument whose devices match, and the temporary
 * system is removed. Dispose disconnects every online system synchronously behind a progress form
 * and then saves the data.
 */
using System;
using System.Collections.Generic;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Data;
using Agilent.InstrDiag.Lax.Services;
using Agilent.InstrDiag.Properties;

namespace Agilent.InstrDiag.Ctrl
{
    public class InstrController
    {
        /// <summary>
        /// Created lazily by Instance; every read of it goes through instanceLock, so concurrent
        /// callers share one object.
        /// </summary>
        private static InstrController instance;
        private static object instanceLock = new object();
        /// <summary>
        /// Set by Init and read by every other method, so calling them before Init dereferences
        /// null.
        /// </summary>
        private ApplicationData dataSource;

        private InstrController()
        {
        }

        public static InstrController Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new InstrController();
                    }

                    return instance;
                }
            }
        }

        /// <summary>
        /// The data source is stored even in review mode, so Dispose can still save. Only the
        /// automatic reconnect is skipped.
        /// </summary>
        public void Init(ApplicationData dataSource)
        {
            FileLogger.Write(LogCategory.Data, LogLevel.Verbose, Definitions.TRACE_NAME, "Enter Method InstrController.Init()");
            this.dataSource = dataSource;
            if (AppSet.Settings.ReviewMode)
            {
                return;
            }

            foreach (ILabSystem sys in this.dataSource.GetSystemList())
            {
                foreach (ILabInstrument instr in sys.SysInstruments)
                {
                    // One instrument flagged for reconnect is enough to connect its whole system.
                    // The break stops the same system being connected once per flagged instrument.
                    if (instr.InstrReconnect)
                    {
                        ConnectSystem(sys.SysName);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs with a visible progress form. An ObjectDisposedException, for example from a form
        /// torn down during shutdown, is logged rather than thrown.
        /// </summary>
        public void Dispose()
        {
            FileLogger.Write(LogCategory.Data, LogLevel.Verbose, Definitions.TRACE_NAME, "Enter Method InstrController.Dispose()");
            try
            {
                var uiController = UIController.Instance;
                uiController.CreateProgressForm();
                uiController.ProgressForm.Text = Properties.Resources.AppClosing;
                uiController.ProgressForm.Show();

                if (dataSource != null)
                {
                    List<ILabSystem> sysList = dataSource.GetSystemList();
                    foreach (ILabSystem sys in sysList)
                    {
                        if (sys.SysStatus != Status.Offline)
                        {
                            uiController.ProgressForm.AddLogLine(Properties.Resources.AppDiscSys + sys.SysName + " ...");
                            uiController.ProgressForm.Refresh();
                            DisconnectSystem(sys.SysName, true);
                            // The step uses integer division over all systems, offline ones
                            // included. With 3 systems each online one adds 33, so the bar tops
                            // out at 99. The loop body runs only when the list is non-empty, so
                            // Count is never zero here.
                            uiController.ProgressForm.Progress += 100 / sysList.Count;
                        }
                    }

                    // Saving happens after every disconnect, so the stored statuses reflect the
                    // closed connections.
                    AppController.Instance.SaveData();
                }

                uiController.ProgressForm.Hide();
            }
            catch (ObjectDisposedException ode)
            {
                FileLogger.Write(LogCategory.Error, LogLevel.Error, Definitions.TRACE_NAME, "Error disposing instrument controller", ode);
            }
        }

        /// <summary>
        /// Each serial port name becomes both the system's name and the instrument's address. The
        /// instrument starts Offline with the given type. The handler is attached before connecting
        /// so that the first status change is seen by ComSys_PropertyChanged.
        /// </summary>
        public void DoFastConnect(string instrType)
        {
            FileLogger.Write(LogCategory.Data, LogLevel.Verbose, Definitions.TRACE_NAME, "FastConnect: " + instrType);

            if (AppSet.Settings.ReviewMode)
            {
                return;
            }

            string[] serialPorts = System.IO.Ports.SerialPort.GetPortNames();
            foreach (String port in serialPorts)
            {
                string uniqueName;
                var comSys = dataSource.CreateSystem(port, port, dataSource.SystemGroups.SelectedSystemGroup, out uniqueName);
                InstrumentType comInstr = new InstrumentType(comSys.SysName);
                comInstr.InstrAddress = port;
                comInstr.InstrStatus = Status.Offline;
                comInstr.InstrType = instrType;
                comInstr.DataPath = dataSource.DataPath;
                comSys.AddInstr(comInstr);
                comSys.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ComSys_PropertyChanged);
                Instance.ConnectSystem(comSys.SysName);
            }
        }

        public void ConnectSystem(string sysName)
        {
            FileLogger.Write(LogCategory.Data, LogLevel.Information, Definitions.TRACE_NAME, "Connect System: " + sysName);

            if (AppSet.Settings.ReviewMode)
            {
                return;
            }

            SystemType sys = (SystemType)dataSource.GetSystem(sysName);
            if (sys == null)
            {
                return;
            }
            
            // The handler is attached on every call. ConnectSys_PropertyChanged removes it once
            // the status reaches Offline or below.
            sys.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ConnectSys_PropertyChanged);                
            foreach (ILabInstrument instr in sys.SysInstruments)
            {
                ConnectInstrument(instr);
            }
        }

        public void DisconnectSystem(string sysName, bool sync)
        {
            FileLogger.Write(LogCategory.Data, LogLevel.Information, Definitions.TRACE_NAME, "Disconnect System: " + sysName);

            if (AppSet.Settings.ReviewMode)
            {
                return;
            }
            SystemType sys = (SystemType)dataSource.GetSystem(sysName);
            if (sys == null)
            {
                return;
            }
            DisconnectSystem(sys, sync);
        }

        /// <summary>Disconnects the system's instruments, also of a system no longer listed.</summary>
        internal void DisconnectSystem(SystemType sys, bool sync)
        {
            // Systems already Offline are skipped entirely. Inside, instruments already Offline or
            // Disconnecting are skipped, so a second call does not start a second disconnect.
            if (sys.SysStatus != Status.Offline)
            {
                foreach (ILabInstrument instr in sys.SysInstruments)
                {
                    if ((instr.InstrStatus != Status.Disconnnecting) && (instr.InstrStatus != Status.Offline))
                    {
                        try
                        {
                            // The sync path blocks until the disconnect finishes and then marks
                            // the instrument Offline itself. The async path marks it Disconnecting
                            // before starting, so the instrument is skipped on later calls while
                            // the disconnect runs.
                            if (sync)
                            {
                                instr.Control.DisconnectSync();
                                (instr as InstrumentType).InstrStatus = Status.Offline;
                            }
                            else
                            {
                                (instr as InstrumentType).InstrStatus = Status.Disconnnecting;
                                instr.Control.Disconnect();
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed disconnect still forces the status to Offline, so the
                            // instrument is not left half-disconnected in the status model.
                            FileLogger.Write(LogCategory.Error, LogLevel.Error, Definitions.TRACE_NAME, "Disconnect Error: " + instr.InstrType, ex);
                            (instr as InstrumentType).InstrStatus = Status.Offline;
                        }
                    }
                }
            }
        }

        public void ConnectInstrument(ILabInstrument instrument)
        {
            FileLogger.Write(LogCategory.Data, LogLevel.Information, Definitions.TRACE_NAME, "Connect Instrument: " + instrument.InstrName + " (Type: " + instrument.InstrType + " / Address: " + instrument.InstrAddress + ")");
            // An instrument without a Control cannot connect. One already Connecting is left
            // alone, which prevents overlapping connect attempts.
            if ((instrument.Control != null) && (instrument.InstrStatus != Status.Connecting))
            {
                try
                {
                    (instrument as InstrumentType).InstrStatus = Status.Connecting;
                    instrument.Control.Connect();
                }
                catch (Exception ex)
                {
                    // On failure the status set just above is rolled back to Offline.
                    FileLogger.Write(LogCategory.Error, LogLevel.Error, Definitions.TRACE_NAME, "Connect Error: " + instrument.InstrType, ex);
                    (instrument as InstrumentType).InstrStatus = Status.Offline;
                }
            }
        }

        private int ModNumberToMatch(ILabInstrument instr)
        {
            return ModNumberToMatch((instr as InstrumentType).DevicesList);
        }

        /// <summary>
        /// Counts the devices that take part in matching, ignoring types G4208A and G7180A. For
        /// example, devices of types G4208A, A and B give 2.
        /// </summary>
        private int ModNumberToMatch(List<ILabDevice> devList)
        {
            int cnt = 0;
            foreach (ILabDevice dev in devList)
            {
                if ((dev.Type != "G4208A") && (dev.Type != "G7180A"))
                {
                    cnt++;
                }
            }

            return cnt;
        }

        /// <summary>
        /// Finds the first other instrument, compared by name, with the same counted number of
        /// devices, where each of comInstr's devices except G4208A ones is found by type and
        /// serial. G7180A devices are left out of the count but still looked up. Returns null when
        /// the count is zero or nothing matches.
        /// </summary>
        private InstrumentType MatchInstr(InstrumentType comInstr)
        {
            int mod_num = ModNumberToMatch(comInstr.DevicesList);
            if (mod_num == 0)
            {
                return null;
            }

            foreach (ILabInstrument instr in dataSource.GetInstrList())
            {
                if (instr.InstrName == comInstr.InstrName)
                {
                    continue;
                }

                int cnt = ModNumberToMatch(instr);
                if (mod_num != cnt)
                {
                    continue;
                }
                else
                {
                    ILabInstrument mInstr = instr;
                    foreach (ILabDevice dev in comInstr.DevicesList)
                    {
                        if (dev.Type == "G4208A")
                        {
                            continue;
                        }

                        // A single missing device rules this candidate out. The loop keeps going,
                        // but mInstr stays null.
                        ILabDevice mDev = (instr as InstrumentType).GetDevice(dev.Type, dev.Serial);
                        if (mDev == null)
                        {
                            mInstr = null;
                        }
                    }

                    if (mInstr != null)
                    {
                        return mInstr as InstrumentType;
                    }
                }
            }

            return null;
        }

        private void ComSys_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SysStatus")
            {
                SystemType sys = sender as SystemType;
                // The handler detaches on the first status below Offline, so the match is
                // attempted only once per fast-connect system.
                if (sys.SysStatus < Status.Offline)
                {
                    sys.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ComSys_PropertyChanged);
                    InstrumentType comInstr = sys.SysInstruments[0] as InstrumentType;

                    InstrumentType mInstr = MatchInstr(comInstr);
                    // Only an Offline matched instrument takes over the connection. Otherwise the
                    // temporary system stays as it is.
                    if ((mInstr != null) && (mInstr.InstrStatus == Status.Offline))
                    {
                        // The live Control moves to the matched instrument and is rebound to it,
                        // and the device list is refreshed from what the port reported.
                        mInstr.Control = sys.SysInstruments[0].Control;
                        mInstr.Control.SetInstrument(mInstr);
                        mInstr.UpdateDevices(comInstr.DevicesList);
                        // The temporary system is removed without disconnecting, because its
                        // connection now belongs to the matched instrument. The matched system is
                        // then selected in the UI.
                        AppController.Instance.RemoveSystemWithoutDisconnect(sys.SysName);
                        var mSys = (AppController.Instance.Data as ApplicationData).GetSystemByInstr(mInstr.InstrName);
                        AppController.Instance.SelectGroup(mSys.SysGroup);
                        AppController.Instance.SelectSystem(mSys.SysName);
                    }
                }

                // A fast-connect system that goes Offline is discarded, together with its handler.
                if (sys.SysStatus == Status.Offline)
                {
                    sys.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ComSys_PropertyChanged);
                    AppController.Instance.RemoveSystem(sys.SysName);
                }
            }
        }

        private void ConnectSys_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SysStatus")
            {
                SystemType sys = sender as SystemType;
                // The handler detaches at Offline or any status below it. Data is saved only for
                // statuses strictly below Offline, so a plain drop to Offline detaches without
                // saving.
                if (sys.SysStatus <= Status.Offline)
                {
                    sys.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ConnectSys_PropertyChanged);
                }

                if (sys.SysStatus < Status.Offline)
                {
                    AppController.Instance.SaveData();
                }
            }
        }
    }
}
