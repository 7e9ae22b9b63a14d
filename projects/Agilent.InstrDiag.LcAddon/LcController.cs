using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Data;
using Agilent.InstrDiag.LcAddon.DiagInfoApp;
using Agilent.InstrDiag.LcAddon.DiagInfoApp.Resources;
using Agilent.InstrDiag.LcAddon.Properties;
using Agilent.InstrDiag.UI;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.InstrDiag.LcAddon
{
    /// <summary>
    /// The LC add-on's adapter for one instrument (an LC system behind one address): connects it
    /// through the LC driver (LICOP), keeps its modules and their status, offers its diagnostic
    /// procedures (from the procedure catalog), its firmware update control and the log entries
    /// the user adds to its modules.
    /// </summary>
    public class LcController : IInstrumentAdapter, IFWUpdateControlProvider, ILogProvider
    {
        private readonly IxteVexDevDrv driver;
        private ILabInstrument instrument;

        public event EventHandler<MessageEventArgs> ShowStatusMessage;

        public LcController()
        {
            driver = new IxteVexDevDrv(CultureInfo.CurrentUICulture);
        }

        public Image InstrumentIcon
        {
            get { return LcResources.IxteVex; }
        }

        public Image InstrumentImage
        {
            get { return LcResources.IxteVex; }
        }

        /// <summary>
        /// The LC driver (IIxteVexDevDrv); the test runner talks to the modules through it.
        /// </summary>
        public object InstrumentDriver
        {
            get { return driver; }
        }

        public void SetInstrument(ILabInstrument instrument)
        {
            this.instrument = instrument;
        }

        /// <summary>
        /// Connects on a worker thread (the caller's thread must have a synchronization context);
        /// the instrument's modules and status follow when it is done.
        /// </summary>
        public void Connect()
        {
            LcConnectWorker worker = CreateConnectWorker();
            worker.WorkDone += (sender, e) => ConnectDone(worker);
            worker.Start();
        }

        public void ConnectSync()
        {
            LcConnectWorker worker = CreateConnectWorker();
            worker.StartSync();
            ConnectDone(worker);
        }

        public void Disconnect()
        {
            LcDisconnectWorker worker = CreateDisconnectWorker();
            worker.WorkDone += (sender, e) => SetOffline();
            worker.Start();
        }

        public void DisconnectSync()
        {
            CreateDisconnectWorker().StartSync();
            SetOffline();
        }

        /// <summary>
        /// Connect and Disconnect for the instrument (no device) or the module's instrument.
        /// </summary>
        public ContextMenuStrip GetContextMenu(string deviceType, string deviceSerial)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            ToolStripMenuItem connect = new ToolStripMenuItem(Strings.LcAddonConnect, null, (sender, e) =>
            {
                SetStatus(Status.Connecting);
                Connect();
            });
            ToolStripMenuItem disconnect = new ToolStripMenuItem(Strings.LcAddonDisconnect, null, (sender, e) =>
            {
                SetStatus(Status.Disconnnecting);
                Disconnect();
            });
            menu.Items.Add(connect);
            menu.Items.Add(disconnect);
            menu.Opening += (sender, e) =>
            {
                bool connected = driver.Connection != null && driver.Connection.Connected;
                connect.Enabled = !connected;
                disconnect.Enabled = connected;
            };
            return menu;
        }

        /// <summary>
        /// The LC firmware update comes through GetFwUpdateControl (IFWUpdateControlProvider).
        /// </summary>
        public IFwUpdate CreateFwUpdateControl()
        {
            return null;
        }

        public IFwUpdateControl GetFwUpdateControl()
        {
            FwUpdateControl control = new FwUpdateControl();
            control.InstrumentAddress = instrument == null ? string.Empty : instrument.InstrAddress;
            return control;
        }

        /// <summary>
        /// The catalog's procedures of the given kinds for the module (or, without one, for every
        /// module of this instrument). A procedure above the program's product level, or for a
        /// module that is not connected, is listed with the reason it cannot start.
        /// </summary>
        public List<ILDTPlugin> GetLDTPlugins(ILabSystem system, ILabInstrument instrument, ILabDevice device, ProcedureTypes pluginTypes)
        {
            List<ILDTPlugin> plugins = new List<ILDTPlugin>();
            if (instrument != null && this.instrument != null && instrument != this.instrument)
            {
                return plugins;
            }

            IEnumerable<ILabDevice> devices = device != null ? new[] { device } :
                (this.instrument == null ? Enumerable.Empty<ILabDevice>() : this.instrument.InstrDevList);
            foreach (ILabDevice labDevice in devices)
            {
                foreach (CatalogProcedure procedure in ProcedureCatalog.Instance.GetProcedures(labDevice.Type))
                {
                    if ((procedure.Type & pluginTypes) != 0 && !plugins.Exists(p => p.Id == procedure.Id))
                    {
                        plugins.Add(new LcProcedure(procedure, GetGrayOutReason(procedure, labDevice)));
                    }
                }
            }

            return plugins;
        }

        /// <summary>
        /// Lets the program run the procedure on the module when nothing stands against it;
        /// otherwise tells why and refuses.
        /// </summary>
        public bool LDTRunTest(ILabSystem system, ILabInstrument instrument, ILabDevice device, ILDTPlugin plugin)
        {
            CatalogProcedure procedure = plugin == null ? null : ProcedureCatalog.Instance.FindProcedure(plugin.Id);
            string reason = procedure == null || device == null ? Strings.LcAddonProcedureNotForModule : GetGrayOutReason(procedure, device);
            if (string.IsNullOrEmpty(reason))
            {
                return true;
            }

            RaiseStatusMessage(reason);
            return false;
        }

        /// <summary>
        /// The module's clock (TIME?, seconds since 1970), so the test's log entries and the
        /// module's own log compare; the computer's clock when the module has none.
        /// </summary>
        public DateTime GetCurrentLogTime(string deviceType, string deviceSerial)
        {
            LC1100Module module = FindModule(deviceType, deviceSerial);
            if (module != null)
            {
                LCReplyData reply = driver.Send(module, "TIME?");
                long seconds;
                if (reply != null && reply.IsAcceptedCommand && long.TryParse(reply.Reply.Trim('"', ' '), NumberStyles.Integer, CultureInfo.InvariantCulture, out seconds))
                {
                    return new DateTime(1970, 1, 1).AddSeconds(seconds);
                }
            }

            return DateTime.Now;
        }

        /// <summary>
        /// No limit on a log entry.
        /// </summary>
        public int MaximumLogSize
        {
            get { return 0; }
        }

        public int MaximumLogLength
        {
            get { return 0; }
        }

        /// <summary>
        /// The module's recent entries, the latest first.
        /// </summary>
        public List<string> MaintenanceLogTemplates(string deviceType, string deviceSerial)
        {
            ILabDevice device = instrument == null ? null : instrument.GetDevice(deviceType, deviceSerial);
            return device == null ? new List<string>() : device.Results.Where(r => r.LogType == ResultType.Maintenance.ToString())
                .OrderByDescending(r => r.TimeStamp).Select(r => r.Title).Distinct().ToList();
        }

        /// <summary>
        /// Keeps the entry as a maintenance result of the module, with its other results.
        /// </summary>
        /// <returns>Empty: the entry is written.</returns>
        public string WriteMaintenanceLog(string deviceType, string deviceSerial, string message)
        {
            AppController.Instance.AddResult(DeviceHelper.GetDevId(deviceType, deviceSerial), new LogResult
            {
                Title = message,
                LogType = ResultType.Maintenance.ToString(),
                TimeStamp = GetCurrentLogTime(deviceType, deviceSerial),
                DeviceType = deviceType,
                DeviceSerial = deviceSerial
            });
            return string.Empty;
        }

        internal LC1100Module FindModule(string deviceType, string deviceSerial)
        {
            if (driver.Connection == null || !driver.Connection.Connected)
            {
                return null;
            }

            return driver.Modules.Find(m => m.ModuleType == deviceType && m.ModuleSerial == deviceSerial) ??
                   driver.Modules.Find(m => m.ModuleType == deviceType + "-R" && m.ModuleSerial == deviceSerial);
        }

        private string GetGrayOutReason(CatalogProcedure procedure, ILabDevice device)
        {
            if (!Regex.IsMatch(device.Type + ":" + device.Serial, procedure.SupportedModules))
            {
                return Strings.LcAddonProcedureNotForModule;
            }
            // Lite items are the floor every product level has; the higher ones need that level.
            if (procedure.Level > ProductLevelLDT.Lite && AppSet.Settings.ProductLevel < (ProductLevel)procedure.Level)
            {
                return string.Format(Strings.LcAddonProcedureNeedsLevel, procedure.Level);
            }
            if (FindModule(device.Type, device.Serial) == null)
            {
                return Strings.LcAddonProcedureNotConnected;
            }
            return string.Empty;
        }

        private LcConnectWorker CreateConnectWorker()
        {
            if (driver.Connection != null)
            {
                driver.Connection.ConnectionTimeout -= Connection_ConnectionTimeout;
            }
            // A connection that is down is made anew, so it takes the instrument's address as it
            // is now; a live one is used as it is.
            if (driver.Connection != null && !driver.Connection.Connected)
            {
                driver.Connection = null;
            }
            return new LcConnectWorker(instrument, driver);
        }

        private LcDisconnectWorker CreateDisconnectWorker()
        {
            if (driver.Connection != null)
            {
                driver.Connection.ConnectionTimeout -= Connection_ConnectionTimeout;
            }
            return new LcDisconnectWorker(driver);
        }

        private void ConnectDone(LcConnectWorker worker)
        {
            if (!worker.ConnectSucceeded)
            {
                RaiseStatusMessage(string.Format(Strings.LcAddonConnectFailed, instrument == null ? string.Empty : instrument.InstrAddress));
                SetOffline();
                return;
            }

            driver.Connection.ConnectionTimeout += Connection_ConnectionTimeout;
            if (instrument != null)
            {
                // Modules already known keep their object (and the results logged for it) and
                // take over what was read now; a module coming back is loaded from its file, as at start.
                List<ILabDevice> devices = new List<ILabDevice>();
                foreach (ILabDevice device in worker.DeviceList)
                {
                    ILabDevice known = instrument.GetDevice(device.Type, device.Serial) ?? FileController.Instance.LoadDevice(instrument, device.Type, device.Serial);
                    if (known != null && !(known is DeviceMissing))
                    {
                        known.MergeWith(device);
                        devices.Add(known);
                    }
                    else
                    {
                        devices.Add(device);
                    }
                }
                instrument.UpdateDevices(devices);
            }
            SetStatus(Status.Online);
            QueryEmfCounters();
        }

        /// <summary>
        /// Reads the modules' EMF counters; each counter at or over its limit becomes an EMF
        /// warning of its module.
        /// </summary>
        private void QueryEmfCounters()
        {
            if (instrument == null)
            {
                return;
            }

            LcEmfQueryWorker worker = new LcEmfQueryWorker(driver);
            if (System.Threading.SynchronizationContext.Current != null)
            {
                worker.WorkDone += (sender, e) => ApplyEmfCounters(worker);
                worker.Start();
            }
            else
            {
                worker.StartSync();
                ApplyEmfCounters(worker);
            }
        }

        private void ApplyEmfCounters(LcEmfQueryWorker worker)
        {
            foreach (ILabDevice device in instrument.InstrDevList)
            {
                LcDevice lcDevice = device as LcDevice;
                List<IEmfCounter> counters;
                if (lcDevice != null && worker.Result.TryGetValue(device.Type + ":" + device.Serial, out counters))
                {
                    lcDevice.EmfWarnings = counters.OfType<EmfCounter>().Where(c => !c.Hidden && c.IsLimitExceeded).Select(c => c.ToString()).ToList();
                }
            }
        }

        private void Connection_ConnectionTimeout(object sender, ConnectEventArgs e)
        {
            RaiseStatusMessage(string.Format(Strings.LcAddonConnectionLost, instrument == null ? string.Empty : instrument.InstrAddress));
            SetOffline();
        }

        private void SetOffline()
        {
            if (instrument != null)
            {
                foreach (ILabDevice device in instrument.InstrDevList)
                {
                    LcDevice lcDevice = device as LcDevice;
                    if (lcDevice != null)
                    {
                        lcDevice.Status = Status.Offline;
                    }
                }
            }
            SetStatus(Status.Offline);
        }

        private void SetStatus(Status status)
        {
            InstrumentType instrumentType = instrument as InstrumentType;
            if (instrumentType != null)
            {
                instrumentType.InstrStatus = status;
            }
        }

        private void RaiseStatusMessage(string message)
        {
            EventHandler<MessageEventArgs> handler = ShowStatusMessage;
            if (handler != null)
            {
                handler(this, new MessageEventArgs(message));
            }
        }
    }
}
