/*
 * Runs a two-step lamp intensity scan. The prepare step clears permanent not-readies, confirms the
 * cell was flushed, switches the lamp on, passes ABRT with state Analysis/111 to the module and
 * waits for readiness. The scan step records lamp tag data, opens the optical filter, runs an
 * excitation-grating scan and stores wavelength/reference pairs in the procedure's signal. The
 * public entry points block on the async versions with the shared abort token.
 */
namespace Agilent.LabDeviceToolkit.Tests.LC.Detector.Solaris
{
    using Agilent.LabDeviceToolkit.LC;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris;
    using Agilent.LabDeviceToolkit.Xml;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Threading;
    using System.Threading.Tasks;

    public class SolarisIntensityScan : SolarisBaseTest
    {
        /// <summary>
        /// Blocking with Wait means any failure reaches the caller wrapped in an
        /// AggregateException.
        /// </summary>
        public void DoPrepare7123() => DoPrepare7123Internal(CancellationToken).Wait();

        public void DoIntensityScan7123() => DoIntensityScan7123Internal(CancellationToken).Wait();

        public async Task DoPrepare7123Internal(CancellationToken cancellationToken)
        {
            // Make sure, we are in Ready
            EnsureNoPermanentNotReadies();

            // A declined flush confirmation has already set the status to AbortedbyUser, so the
            // step just ends.
            if (!EnsureCellFlushed())
                return;

            // Make sure the lamp is on
            await TurnLampOnIfOffAsync();

            await Sol.SendCommandIfNotInStateAndThenWaitForState(
                nameof(SolarisPumpState.Analysis),
                111,
                "ABRT",
                TimeSpan.FromSeconds(30),
                cancellationToken);

            await EnsureReadyAsync(cancellationToken);
        }

        public async Task DoIntensityScan7123Internal(CancellationToken cancellationToken)
        {
            // Uses ICLModule directly instead of the Sol lookup, and stops unless it implements
            // the detector interface.
            if (!(ICLModule is ICL_Det_Solaris solaris))
            {
                throw new Exception("Module under test is no 7123!");
            }

            var lampInfo = await solaris.Lamp_Info
                .FirstOrDefaultAsync()
                .GetAwaiter();

            // Lamp tag values are skipped when no lamp info arrives, and each is only written if
            // the procedure defines that result value; ignitions are cast to int.
            if (lampInfo != null)
            {
                if (PluginData.ResultValues.TryGetValue("LampTagSerialNo", out var serialNoRV))
                    serialNoRV.ValueStr = lampInfo.SerialNumber;
                if (PluginData.ResultValues.TryGetValue("LampTagIgnitions", out var ignitionsRV))
                    ignitionsRV.ValueInt = (int)lampInfo.Ignitions;
                if (PluginData.ResultValues.TryGetValue("HgXeTotalOnTime", out var burnTimeRV))
                    burnTimeRV.Value = lampInfo.BurnTime.TotalHours;
            }

            // The scan range is shifted down by the offset and shifted back afterwards: 200 to
            // 1200 with offset 175 scans 25 to 1025 nm.
            bool foundPeak = await IntensityScanVelo(
                sigId: "IntensitySpectrum",
                start: 200,
                end: 1200,
                offset: 175,
                cancellationToken);

            // The scan helper only returns false after a cancellation, so Failed here means an
            // aborted scan.
            TestStatus = foundPeak ? TESTSTATUS.Passed : TESTSTATUS.Failed;
        }

        private async Task<bool> IntensityScanVelo(
            string sigId,
            int start,
            int end,
            int offset,
            CancellationToken cancellationToken)
        {
            IReadOnlyCollection<VeloScanResultRow> velo;
            try
            {
                await Sol.OpticalFilter_Tilde_SwitchPosAsync(
                     OpticalFilterPosition.Open,
                     timeout: null,
                     cancellationToken: cancellationToken);
                velo = await Sol.Scan_Velo(Grating.Ex, start - offset, end - offset, 1, false, cancellationToken, true);
            }
            catch (Exception ex)
            {
                AddLogLine(ex.Message, LOG_CATEGORY.LogError);
                // A cancelled scan yields false, while any other error is logged and then
                // rethrown.
                if (cancellationToken.IsCancellationRequested)
                    return false;
                throw;
            }

            // The target signal has to be defined in the procedure data, otherwise the scan result
            // cannot be stored.
            if (!PluginData.Signals.TryGetValue(sigId, out var signal))
            {
                throw new Exception($"Signal '{sigId}' not part of EPC!");
            }

            var nm = velo.Select(v => v.Nm.Value).ToArray();
            var reference = velo.Select(v => (double)v.Reference).ToArray();

            // Row 0 holds x (wavelength), row 1 holds y (reference), with one column per scan row.
            var xyData = new double[2, velo.Count];
            for (int y = 0; y < velo.Count; y++)
            {
                // Adds the offset back so stored wavelengths match the requested 200 to 1200
                // range.
                xyData[0, y] = nm[y] + offset;
                xyData[1, y] = reference[y];
            }

            signal.TestXmlItem.AddDataPointsXY(xyData);
            return true;
        }
    }
}
