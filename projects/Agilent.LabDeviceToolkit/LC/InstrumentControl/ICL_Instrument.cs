/*
 * Wraps a device driver as an instrument that holds one device object per driver module, keeps
 * that list in step with hardware being added or removed, and offers typed module lookups and
 * parallel make-ready calls. The constructor turns the driver's DataReceived event into one shared
 * stream that ends on Dispose, adds the driver to the DrvCollection singleton, and then Initialize
 * builds the class tree, fills BaseModules and picks the active pump, detector, sampler and
 * thermostat. Protocol events for a new or removed module rebuild the list. Each module's history
 * lives in the ICL_History singleton, which ListTrace reads back. After Dispose, the driver,
 * BaseModules and the active modules are null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Thermostat;

using static Agilent.LabDeviceToolkit.IO.IxteVexDevDrv;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    public class ICL_Instrument : IDisposable
    {
        /// <summary>
        /// Signalled once, in Dispose. Every stream here that uses TakeUntil(_Disposed) completes
        /// at that point.
        /// </summary>
        private Subject<Unit> _Disposed = new Subject<Unit>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ICL_Instrument" /> class.
        /// </summary>
        /// <param name="devDriver">The dev driver.</param>
        public ICL_Instrument(IIxteVexDevDrv devDriver, bool resetHistory)
        {
            DeviceDriver = devDriver;
            
            // Publish().RefCount() shares a single handler on the driver event among all
            // subscribers. The handler is attached on the first subscription and detached when the
            // last subscriber leaves or _Disposed fires.
            DataReceived = Observable.FromEventPattern<EventHandler<ComponentDataEventArgs>, ComponentDataEventArgs>(h => devDriver.DataReceived += h, h => devDriver.DataReceived -= h)
               .Select(eventPattern => eventPattern.EventArgs)
               .TakeUntil(_Disposed).Publish().RefCount();

            // This runs before Initialize, which registers a protocol handler for this same driver
            // in the same collection.
            DrvCollection.Instance.AddDevDrv(devDriver);

            Initialize(resetHistory);
        }

        public ICL_Instrument(IIxteVexDevDrv devDriver)
            : this(devDriver, false)
        { }

        private SimpleTreeNode<ICL_Class2ModuleMapping> Icl_ClassTree { get; set; }

        public IIxteVexDevDrv DeviceDriver { get; private set; }

        public List<ICL_BaseDevice> BaseModules { get; private set; }

        public ICL_Pump ActivePump { get; set; }

        public ICL_Detector ActiveDetector { get; set; }

        public ICL_Sampler ActiveSampler { get; set; }

        public ICL_Thermostat ActiveThermostat { get; set; }

        internal IObservable<ComponentDataEventArgs> DataReceived { get; }

        /// <summary>
        /// Each read of this property builds a new query over the shared stream. It passes only
        /// payloads whose runtime type is LCBaseData or derives from it; the two properties below
        /// do the same for their own types.
        /// </summary>
        internal IObservable<LCBaseData> LcDataReceived =>
            DataReceived.Where(e => e.Data is LCBaseData).Select(e => ((LCBaseData)e.Data)).TakeUntil(_Disposed);

        internal IObservable<LCProtocolData> LcProtocolDataReceived =>
            DataReceived.Where(e => e.Data is LCProtocolData).Select(e => ((LCProtocolData)e.Data)).TakeUntil(_Disposed);

        internal IObservable<LCLabDeviceData> LcLabDeviceDataReceived =>
            DataReceived.Where(e => e.Data is LCLabDeviceData).Select(e => ((LCLabDeviceData)e.Data)).TakeUntil(_Disposed);

        #region Supporting Methods

        /// <summary>
        /// The class tree and the empty BaseModules list must both exist before UpdateModuleList
        /// runs. It maps module types to classes through the tree and calls Find on the list.
        /// </summary>
        private void Initialize(bool resetHistory)
        {
            Icl_ClassTree = ModuleMapping.PopulateICL_ClassesInTree();

            BaseModules = new List<ICL_BaseDevice>();

            if (resetHistory)
            {
                // Clears the shared ICL_History singleton before UpdateModuleList creates the
                // histories for this instrument's modules.
                ICL_History.Instance.Clear();
            }

            UpdateModuleList();

            //Register for special ProtocolData
            DrvCollection.Instance.RegisterRecvHandler<RecvData>(DeviceDriver, new RecvProtocolData(new EventHandler<ComponentDataEventArgs>((sender, cdea) =>
            {
                // The cast assumes only protocol data reaches this handler, because
                // RecvProtocolData registers it as a ProtocolEvent receiver.
                var eventType = ((LCProtocolData)cdea.Data).EventType;
                // Only the two configuration-change events rebuild the module list. All other
                // protocol events are ignored.
                switch (eventType)
                {
                    case LCProtocolData.ProtocolEventType.ConfigChangeNewModule:
                    case LCProtocolData.ProtocolEventType.ConfigChangeRemovedModule:
                        UpdateModuleList();
                        break;
                }
            })));
        }

        /// <summary>
        /// Called at start-up and again on configuration changes. It adds a device object for each
        /// driver module not yet present and drops entries whose module has left the driver.
        /// Example: the driver holds A and B while BaseModules holds A and C. On pass A, A is found
        /// and C is removed. On pass B, an object for B is created, leaving A and B.
        /// </summary>
        private void UpdateModuleList()
        {
            //Update Entries in ICL_BaseTModules and handle HW addition (for EDS Use Case)   
            foreach (var mod in DeviceDriver.Modules)
            {
                // Matching on ModuleUniqueIdentifier against ModuleID means repeated calls do not
                // create duplicates. The class to instantiate is resolved from the module type
                // through the class tree, and its non-public constructor is invoked with the
                // driver and the module.
                if (BaseModules.Find(iclDevice => (iclDevice.ModuleID == mod.ModuleUniqueIdentifier)) == null)
                {
                    //Create Object and add to list					
                    var iclDevice = (ICL_BaseDevice)Activator.CreateInstance(ModuleMapping.GetMappedClassName(mod.ModuleType, Icl_ClassTree).Value.Type,
                        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null,
                        new object[] { DeviceDriver, mod }, null);
                    // The constructor receives only the driver and the module, so the owning
                    // instrument is assigned afterwards.
                    iclDevice.Instrument = this;
                    BaseModules.Add(iclDevice);

                    //Setup HistoryClass
                    ICL_History.Instance.CreateDeviceHistory(iclDevice);
                }
                    
                //HW Removal
                BaseModules.RemoveAll(iclDevice => DeviceDriver.Modules.Find(devDriverModule => devDriverModule.ModuleUniqueIdentifier == iclDevice.ModuleID) == null);
            }
            // The active modules are re-chosen after every rebuild. Any value a caller assigned to
            // ActivePump and the others is replaced on the next configuration change.
            SetStandardModules();
        }

        private void SetStandardModules()
        {
            // Takes the first module of each type in BaseModules order, or null when none exists.
            ActiveDetector = GetModules<ICL_Detector>().FirstOrDefault();
            ActivePump = GetModules<ICL_Pump>().FirstOrDefault();
            ActiveSampler = GetModules<ICL_Sampler>().FirstOrDefault();
            ActiveThermostat = GetModules<ICL_Thermostat>().FirstOrDefault();
        }

        /// <summary> 
        /// Looks up a description for a given code from the given lookup type.
        /// Uses English Language.
        /// </summary>
        /// <param name="lookupType">Type of the lookup.</param>
        /// <param name="code">The code.</param>
        /// <returns></returns>
        internal string LookupDescriptionEnglish(LookupTypes lookupType, string code, string parameter)
        {
            // DeviceDriver is null after Dispose, and an empty string is returned then.
            if (DeviceDriver == null)
                return string.Empty;

            return DeviceDriver.LookupDescription(lookupType, code, parameter);
        }

        #endregion
        #region Public Interface

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // The guard stops a second Dispose from signalling a disposed subject. OnNext comes
            // before Dispose so that the TakeUntil streams complete.
            if (!_Disposed.IsDisposed)
            {
                _Disposed.OnNext(Unit.Default);
                _Disposed.Dispose();
            }

            var devDriver = DeviceDriver;
            if (devDriver != null)
            {
                // Disconnect is skipped when the connection is already disconnected or a connect
                // is still pending.
                if (devDriver.Connection.State != ConnectionState.Disconnected && devDriver.Connection.State != ConnectionState.ConnectPending)
                    devDriver.Connection.Disconnect();
                DeviceDriver = null;
                Icl_ClassTree = null;
                BaseModules = null;
                ActiveDetector = null;
                ActivePump = null;
                ActiveSampler = null;
                ActiveThermostat = null;
            }
        }

        /// <summary>
        /// Gathers the history entries of the current modules only, sorts them with HistoryStruct's
        /// own ordering, and returns each as its string form.
        /// </summary>
        public List<string> ListTrace()
        {
            List<HistoryStruct> cpy = new List<HistoryStruct>();

            foreach (var baseDevice in BaseModules)
            {
                cpy.AddRange(ICL_History.Instance.ListTrace(baseDevice));
            }

            cpy.Sort();

            return cpy.ConvertAll(temp => temp.ToString());
        }

        /// <summary>
        /// A call with no arguments binds to this overload rather than to the one with a default
        /// parameter. Both use 240 seconds.
        /// </summary>
        public bool DoMakeInstrumentReady()
        {
            return DoMakeInstrumentReady(240);
        }
        
        public bool DoMakeInstrumentReady(int timeoutInSeconds = 240)
        {
            bool ret = true;

            List<ActiveObject> MakeRdyTasks = new List<ActiveObject>();

            // Modules matching type "4208" are skipped and do not affect the result. Each
            // remaining module runs DoMakeReady on its own ActiveObject.
            foreach (var baseDevice in BaseModules.Where(m => !m.MatchesType("4208")))
            {
                MakeRdyTasks.Add(new ActiveObject(new MakeRdyDelegate(() =>
                {
                    var rdy = baseDevice.DoMakeReady();
                    if (!rdy)
                    {
                        ICL_History.Instance.AddMessage(baseDevice.ModuleID, "DoMakeReady failed");
                    }
                    return rdy;
                }))); //Execute MakeReady in Parallel for all modules
            }

            //Get Answer from all Delegates
            foreach (var makerdyTask in MakeRdyTasks)
            {
                // Every task is waited on, even after one has failed. The &= makes a single false
                // result make the whole call return false.
                ActiveObject.Wait(timeoutInSeconds, makerdyTask);
                ret &= makerdyTask.ReturnValue<bool>();
            }
            return ret;
        }

        public bool DoMakeInstrumentReady(bool checkReadySTM, int timeoutInSeconds = 240)
        {
            return DoMakeInstrumentReady(checkReadySTM, TimeSpan.FromSeconds(timeoutInSeconds), CancellationToken.None);
        }

        /// <summary>
        /// Works like the overload above, but when checkReadySTM is set it also polls each module's
        /// ready state machine after DoMakeReady succeeds. Cancellation returns false without
        /// writing a history message.
        /// </summary>
        public bool DoMakeInstrumentReady(bool checkReadySTM, TimeSpan timespan, CancellationToken token)
        {
            List<ActiveObject> MakeRdyTasks = new List<ActiveObject>();

            foreach (var baseDevice in BaseModules.Where(m => !m.MatchesType("4208")))
            {
                MakeRdyTasks.Add(new ActiveObject(new MakeRdyDelegate(() =>
                {

                    // The start time is taken before DoMakeReady, so its duration counts against
                    // the timespan. Example: if DoMakeReady takes 30 s of a 240 s timespan,
                    // polling can go on for at most about 210 s more.
                    var startTime = DateTime.UtcNow;
                    var rdy = baseDevice.DoMakeReady();

                    if (token.IsCancellationRequested)
                    {
                        return false;
                    }

                    var elapsedTime = DateTime.UtcNow - startTime;
                    if (rdy && checkReadySTM)
                    {
                        //check return of STM
                        var regState = DeviceDriver.GetCommonStateMachines(baseDevice.LcModule);
                        // Polls every 2 s. The elapsed check comes before the sleep, so at 239 s
                        // one more poll still happens and the total can run past the timespan by
                        // one interval plus the call time.
                        while (regState.ReadySTM != LC1100ReadySTM.Ready && elapsedTime < timespan)
                        {
                            Console.WriteLine("Waiting for " + baseDevice.ModuleID + " getting ready...");

                            Thread.Sleep(TimeSpan.FromSeconds(2));
                            regState = DeviceDriver.GetCommonStateMachines(baseDevice.LcModule);

                            elapsedTime = DateTime.UtcNow - startTime;

                            if (token.IsCancellationRequested)
                            {
                                return false;
                            }
                        }

                        // Reaching this point while not Ready means the timespan ran out. The
                        // module counts as not ready and is recorded in its history.
                        if (regState.ReadySTM != LC1100ReadySTM.Ready)
                        {
                            Console.WriteLine("Timeout reached for " + baseDevice.ModuleID);
                            ICL_History.Instance.AddMessage(baseDevice.ModuleID, "DoMakeReady failed - due to STM NRDY");
                            rdy = false;
                        }
                    }
                    else if (!rdy)
                    {
                        ICL_History.Instance.AddMessage(baseDevice.ModuleID, "DoMakeReady failed");
                    }
                    return rdy;
                }))); //Execute MakeReady in Parallel for all modules
            }

            var ret = true;
            //Get Answer from all Delegates
            foreach (var makerdyTask in MakeRdyTasks)
            {
                // The cast truncates the timespan: 90.9 s becomes 90, and anything under one
                // second becomes 0.
                ActiveObject.Wait((int)timespan.TotalSeconds, makerdyTask);
                ret &= makerdyTask.ReturnValue<bool>();
            }
            return ret;
        }

        /// <summary>
        /// Gets a list of ICL_Modules with the requested type. e.g. DGU Module
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public List<T> GetModules<T>() where T: ICL_BaseDevice
        {
            // Returns a new list in BaseModules order. Because the check is a pattern match,
            // subclasses of T are included. If nothing matches, the list is empty.
            List<T> modList = new List<T>();

            foreach (var baseMod in BaseModules)
            {
                if (baseMod is T result)
                {
                    modList.Add(result);
                }
            }
            return modList;
        }

        /// <summary>
        /// Gets a list of ICL_modules with the requested type and matching instNameRegex.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public List<T> GetModules<T>(string moduleRegex) where T : ICL_BaseDevice
        {
            List<T> modList = new List<T>();

            // The caller's string is used as a regular expression. IsMatch succeeds on a match
            // anywhere in ModuleID unless the pattern is anchored, so "12" matches any ID
            // containing 12. An invalid pattern throws from the Regex constructor.
            Regex r = new Regex(moduleRegex);

            foreach (var baseMod in BaseModules)
            {
                if (baseMod is T result)
                {
                    if (r.IsMatch(baseMod.ModuleID))
                        modList.Add(result);
                }
            }
            return modList;
        }

        /// <summary>
        /// Gets one module that has the code and the given instrument name. e.g. DGU Module
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetModule<T>(string moduleID) where T : ICL_BaseDevice
        {
            // Returns the first module in list order that is a T and whose ModuleID equals
            // moduleID exactly. Returns null if there is none.
            foreach (var mod in BaseModules)
            {
                if (mod is T result)
                {
                    if (mod.ModuleID == moduleID)
                        return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Registers the receive handler.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="recvType">Type of the receive.</param>
        public void RegisterRecvHandler<T>(T recvType) where T : RecvData
        {
            foreach (var baseDevice in BaseModules)
            {
                // Each module gets its own clone rather than one shared handler object. The cast
                // back to T assumes Clone keeps the runtime type.
                baseDevice.RegisterRecvHandler((T)recvType.Clone());
            }
        }
        #endregion

        /// <summary>
        /// A RecvData that marks its handler as a ProtocolEvent receiver. Initialize uses it for
        /// the module-change registration.
        /// </summary>
        private class RecvProtocolData : RecvData
        {
            public RecvProtocolData(EventHandler<ComponentDataEventArgs> handler)
                : base(handler)
            {
                _Type = RecvType.ProtocolEvent;
            }
        }
    }
}
