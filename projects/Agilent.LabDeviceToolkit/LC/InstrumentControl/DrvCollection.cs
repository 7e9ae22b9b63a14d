/*
 * Routes data received by device drivers to RecvData entries through one shared instance. Each
 * driver is subscribed to DataReceived once, and every incoming item goes to the entries in that
 * driver's list whose Accepts returns true. The Record methods build entries that feed a container
 * while it reports Recording, then unregister themselves on the first data after recording stops.
 * Every read or change of the lists happens under a lock on the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    /// <summary>
    /// Hands the data that the device drivers receive to the registered receive handlers and
    /// recording containers (one subscription per driver).
    /// </summary>
    public sealed class DrvCollection
    {
        private static readonly DrvCollection _Instance = new DrvCollection();
        /// <summary>
        /// Each list is the one captured by that driver's DataReceived lambda, so it must be
        /// changed in place and never replaced.
        /// </summary>
        private readonly Dictionary<IIxteVexDevDrv, List<RecvData>> _Handlers = new Dictionary<IIxteVexDevDrv, List<RecvData>>();

        private DrvCollection() { }

        public static DrvCollection Instance => _Instance;

        public void AddDevDrv(IIxteVexDevDrv devDrv)
        {
            lock (_Handlers)
            {
                // Returning here keeps one subscription per driver. A second subscription would
                // deliver each item twice.
                if (_Handlers.ContainsKey(devDrv))
                    return;
                List<RecvData> handlers = new List<RecvData>();
                _Handlers.Add(devDrv, handlers);
                devDrv.DataReceived += (sender, e) =>
                {
                    RecvData[] current;
                    // The snapshot is taken under the lock and handlers run outside it, so a
                    // handler can remove itself, as Record's handlers do, without breaking this
                    // loop.
                    lock (_Handlers)
                        current = handlers.ToArray();
                    foreach (RecvData recv in current.Where(r => r.Accepts(e.Data)))
                        recv.Handler(sender, e);
                };
            }
        }

        public void RegisterRecvHandler<T>(IIxteVexDevDrv devDrv, T recvData) where T : RecvData
        {
            // Ensures the key exists before indexing. The dictionary lookup below would throw for
            // an unknown driver otherwise.
            AddDevDrv(devDrv);
            lock (_Handlers)
                _Handlers[devDrv].Add(recvData);
        }

        public void RemoveRecvHandler(IIxteVexDevDrv devDrv, EventHandler<ComponentDataEventArgs> handler)
        {
            lock (_Handlers)
            {
                // Matches by delegate equality, so every entry with that handler is removed. An
                // unknown driver is ignored.
                if (_Handlers.TryGetValue(devDrv, out List<RecvData> handlers))
                    handlers.RemoveAll(r => r.Handler == handler);
            }
        }

        /// <summary>Adds the signal's scaled points to the container while it is recording.</summary>
        public void RecordSignal(IIxteVexDevDrv devDrv, string moduleId, int position, ISignalContainer container)
        {
            Record(devDrv, new RecvSignal(new[] { position }, null) { ModuleID = moduleId }, container, data =>
            {
                LCSignalData signal = (LCSignalData)data;
                container.Interval = signal.Interval;
                container.AddPointsY(signal.ScaledDataPoints);
            });
        }

        /// <summary>Adds parameter actIdx of the actual to the container while it is recording.</summary>
        public void RecordActual(IIxteVexDevDrv devDrv, string moduleId, string actCmd, int actIdx, ISignalContainer container)
        {
            // Captured per call, so each recording keeps its own previous timestamp. The first
            // actual sets no interval, and two actuals 500 ms apart give an Interval of 500.
            DateTime last = DateTime.MinValue;
            Record(devDrv, new RecvActual(new[] { actCmd }, null) { ModuleID = moduleId }, container, data =>
            {
                LCActualsData actuals = (LCActualsData)data;
                if (last != DateTime.MinValue)
                    container.Interval = (actuals.CreatedData - last).TotalMilliseconds;
                last = actuals.CreatedData;
                container.AddPointsY(new[] { actuals.GetActualDoubleParam(actCmd, actIdx) });
            });
        }

        public void RecordEvents(IIxteVexDevDrv devDrv, string moduleId, EventContainer container)
        {
            Record(devDrv, new RecvData(null) { ModuleID = moduleId }, () => container.Recording, data =>
            {
                if (data is LCEventData ev)
                    container.Add(ev);
            });
        }

        public void RecordTrOutput(IIxteVexDevDrv devDrv, string moduleId, TrContainer container)
        {
            Record(devDrv, new RecvData(null) { ModuleID = moduleId }, () => container.Recording, data =>
            {
                LCLabDeviceData deviceData = (LCLabDeviceData)data;
                if (deviceData.ChannelName == "TR")
                    container.Add(deviceData.ToString());
            });
        }

        private void Record(IIxteVexDevDrv devDrv, RecvData filter, ISignalContainer container, Action<object> add) =>
            Record(devDrv, filter, () => container.Recording, add);

        /// <summary>Registers a handler that adds matching data while recording and goes once it stopped.</summary>
        private void Record(IIxteVexDevDrv devDrv, RecvData filter, Func<bool> recording, Action<object> add)
        {
            // Declared before assignment so the lambda can read recv.Handler to unregister its own
            // entry.
            RecvData recv = null;
            recv = new RecvData((sender, e) =>
            {
                // Removal happens only when new data arrives after recording stops. Without
                // further data the entry stays registered.
                if (!recording())
                {
                    RemoveRecvHandler(devDrv, recv.Handler);
                    return;
                }
                if (filter.Accepts(e.Data))
                    add(e.Data);
            }) { ModuleID = filter.ModuleID };
            RegisterRecvHandler(devDrv, recv);
        }
    }
}
