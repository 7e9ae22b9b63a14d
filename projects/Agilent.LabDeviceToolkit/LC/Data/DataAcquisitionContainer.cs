/*
 * Routes incoming LC module data into acquisition entries, which hold the result buffers. Each of
 * AddRawSignal, AddRawScan and AddMonitorData takes one incoming data object, walks all entries,
 * keeps those whose module's ModuleUniqueIdentifier matches the data's, and then acts only if the
 * entry's DataAcquisitionActiveType fits the kind of data. Every method that touches the list,
 * including Add, holds the same lock, so entries can be added while data arrives on another
 * thread. Exceptions while storing raw data are written to the tracer and swallowed, so one bad
 * packet does not stop the loop.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.Data
{
    class DataAcquisitionContainer
    {
        #region Member Variables

        /// <summary>
        /// Entries searched by every Add* call; one piece of data can land in several entries if
        /// they share a module and type.
        /// </summary>
        private List<DataAcquisitionEntry> _AcquisitionEntries;
        /// <summary>
        /// Guards _AcquisitionEntries for Add and the three Add* methods; the AcquisitionEntries
        /// property itself reads and replaces the list without this lock.
        /// </summary>
        private object _AcquisitionLock;
        private EPTrace _Tracer;

        #endregion Member Variables

        #region Constructors

        public DataAcquisitionContainer(EPTrace tracer)
        {
            _AcquisitionEntries = new List<DataAcquisitionEntry>();
            _AcquisitionLock = new Object();
            _Tracer = tracer;
        }

        #endregion Constructors

        #region Properties

        internal List<DataAcquisitionEntry> AcquisitionEntries
        {
            get { return _AcquisitionEntries; }
            set { _AcquisitionEntries = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Registers an entry under the lock so it is not added while one of the Add* methods is
        /// looping over the list.
        /// </summary>
        internal void Add(DataAcquisitionEntry entry)
        {
            lock (_AcquisitionLock)
            {
                _AcquisitionEntries.Add(entry);
            }
        }

        /// <summary>
        /// Appends raw signal points to every DataAcquisitionSignal whose SignalID matches, in
        /// entries of type RawDataSignal for the sending module; entries of any other type ignore
        /// the data.
        /// </summary>
        internal void AddRawSignal(LCSignalData sigData)
        {
            lock (_AcquisitionLock)
            {
                foreach (DataAcquisitionEntry entry in AcquisitionEntries)
                {
                    if (sigData.ModuleUniqueIdentifier == entry.Module.ModuleUniqueIdentifier)
                    {
                        if (entry.DataAcquisitionActiveType == DataAcquisitionEntry.DataAcquistionType.RawDataSignal)
                        {
                            foreach (DataAcquisitionSignal sig in entry.DataAcqRawDataSignals)
                            {
                                if (sig.SignalID == sigData.SignalID)
                                {
                                    // The interval is set again on every packet, so the last
                                    // packet's interval wins; for example an interval of 500
                                    // becomes 0.5.
                                    sig.SetDataInterval(sigData.Interval * 0.001); //(0,001)ms -> s
                                    // A failure in AddYData is only traced, and the loop goes on
                                    // to the next signal and entry.
                                    try
                                    {
                                        // Each point is cast to int before it is stored.
                                        sig.AddYData(sigData.DataPoints.Select(p => (int)p).ToList());
                                    }
                                    catch (Exception ex)
                                    {
                                        _Tracer.Error(ex.Message);
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }


        /// <summary>
        /// Fills spectra of RawDataSpectrum entries for the sending module with one scan; every
        /// spectrum that is still empty gets this same scan, and spectra already holding data are
        /// left as they are.
        /// </summary>
        internal void AddRawScan(LCSignalData sigScan)
        {
            lock (_AcquisitionLock)
            {
                foreach (DataAcquisitionEntry entry in AcquisitionEntries)
                {
                    if (sigScan.ModuleUniqueIdentifier == entry.Module.ModuleUniqueIdentifier)
                    {
                        if (entry.DataAcquisitionActiveType == DataAcquisitionEntry.DataAcquistionType.RawDataSpectrum)
                        {
                            foreach (DataAcquisitionSpectrum sig in entry.DataAcqSpectrums)
                            {
                                _Tracer.ScriptItemDetails("Spectrum received",EPTraceLevels.RealTimeEventHandlers);
                                // Only an empty spectrum takes a scan, so each spectrum keeps the
                                // first scan it received after being emptied.
                                if(sig.IsEmpty)
                                {
                                    sig.SetDataInterval(sigScan.ScanDataInfo);
                                    try
                                    {
                                        // FLD data points, when present and non-empty, take
                                        // precedence over the generic DataPoints of the scan.
                                        if (sigScan.ScanDataInfo.FLDDataPoints != null && sigScan.ScanDataInfo.FLDDataPoints.Count > 0)
                                        {
                                            _Tracer.ScriptItemDetails(sigScan.ScanDataInfo.FLDDataPoints.Count.ToString() + " FLD Data Points found (Step: " + sigScan.ScanDataInfo.FLDWavelengthStep.ToString() + " pm)", EPTraceLevels.RealTimeEventHandlers);
                                            sig.AddYData(sigScan.ScanDataInfo.FLDDataPoints);
                                        }
                                        else
                                        {
                                            // Without FLD points, the scan's plain data points are
                                            // stored as ints instead.
                                            sig.AddYData(sigScan.DataPoints.Select(p => (int)p).ToList());
                                        }
                                            _Tracer.ScriptItemDetails("Spectrum added");
                                    }
                                    catch(Exception ex)
                                    {
                                        _Tracer.Error(ex.Message);
                                    }
                                }

                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies actual values for the sending module: MonitorSignal entries append each value as
        /// a new Y point, while MonitorValue entries overwrite the single stored value, so only the
        /// latest value remains.
        /// </summary>
        internal void AddMonitorData(LCActualsData actData)
        {
            lock (_AcquisitionLock)
            {
                foreach (DataAcquisitionEntry entry in AcquisitionEntries)
                {
                    if (actData.ModuleUniqueIdentifier == entry.Module.ModuleUniqueIdentifier)
                    {
                        if (entry.DataAcquisitionActiveType == DataAcquisitionEntry.DataAcquistionType.MonitorSignal)
                        {
                            // Each signal names its own actual command, so one actuals packet can
                            // feed several signals with different values.
                            foreach (MonitorAcquisitionSignal sig in entry.DataAcqMonSignals)
                            {
                                _Tracer.ScriptItemDetails(String.Format(CultureInfo.InvariantCulture,"Captured SignalValue: {0} for Command {1}", actData.GetActual(sig.GetActualCmd()), sig.GetActualCmd()), EPTraceLevels.RealTimeEventHandlers);
                                sig.AddYData(actData.GetActual(sig.GetActualCmd()));
                            }
                        }
                        else if (entry.DataAcquisitionActiveType == DataAcquisitionEntry.DataAcquistionType.MonitorValue)
                        {
                            // Unlike the signal branch, SetValue replaces the previous value, so a
                            // MonitorValue holds the most recent reading.
                            foreach (MonitorAcquisitionValue mon in entry.DataAcqMonValues)
                            {
                                _Tracer.ScriptItemDetails(String.Format(CultureInfo.InvariantCulture, "Captured ResultValue: {0} for Command {1}", actData.GetActual(mon.GetActualCmd()), mon.GetActualCmd()), EPTraceLevels.RealTimeEventHandlers);
                                mon.SetValue(actData.GetActual(mon.GetActualCmd()));
                            }
                        }
                    }
                }
            }


        }
        #endregion Methods
    }
}
