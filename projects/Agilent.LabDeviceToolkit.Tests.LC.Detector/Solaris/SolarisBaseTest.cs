/*
 * Provides the shared steps for detector test procedures that run against one module of the
 * connected instrument: finding that module, cancelling a run, checking readiness, confirming the
 * flow cell was flushed, switching the lamp on and waiting until it has burned long enough.
 * Derived procedures call these helpers in order, as the intensity scan's prepare step does. The
 * lamp helpers observe one shared CancellationTokenSource, so AbortProcedureExecution, called from
 * elsewhere, ends a pending lamp switch-on or burn-time wait. Most helpers report progress and
 * outcome through TestResult.SET_COMMENT and TestStatus rather than through return values.
 */
namespace Agilent.LabDeviceToolkit.Tests.LC.Detector.Solaris
{
    using Agilent.LabDeviceToolkit.LC;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris;
    using Agilent.LabDeviceToolkit.Windows.Forms;
    using Agilent.LabDeviceToolkit.Xml;

    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Resources;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    using CULTURE = System.Globalization.CultureInfo;

    public abstract class SolarisBaseTest : LCEnhancedTestProcedure, IDisposable
    {
        /// <summary>
        /// Lock object that makes the check-then-cancel in AbortProcedureExecution a single step
        /// when several callers abort at once.
        /// </summary>
        object cancelLock = new object();
        CancellationTokenSource cts = new CancellationTokenSource();

        protected CancellationToken CancellationToken => cts.Token;

        /// <summary>
        /// Searches the instrument's modules again on every access for the one whose ModuleID
        /// matches the module under test, and throws if none matches; if ModuleUnderTest is null,
        /// the message falls back to ModuleUID.
        /// </summary>
        protected ICL_Det_Solaris Sol
            => ICLInstrument.BaseModules
            .OfType<ICL_Det_Solaris>().FirstOrDefault(
                mod => mod.ModuleID == ModuleUnderTest?.ModuleUniqueIdentifier)
            ?? throw new Exception($"{ModuleUnderTest?.ModuleUniqueIdentifier ?? ModuleUID} not found in connected Instrument");

        /// <summary>
        /// Abort the procedure execution.
        /// </summary>
        public void AbortProcedureExecution()
        {
            lock (cancelLock)
            {
                // Cancelling once signals every token taken from this source, so repeated abort
                // calls have no further effect.
                if (!cts.IsCancellationRequested) cts.Cancel();
            }
        }

        protected override ResourceManager EmbeddedResources => TestDefs.ResourceManager;

        protected async Task EnsureReadyAsync(CancellationToken cancellationToken)
        {
            // Waits up to 30 seconds for state 109 before the not-ready list is read.
            await Sol.WaitForDefinedStateAsync(109, TimeSpan.FromSeconds(30), cancellationToken);

            var activeNotReadies = Instrument.DeviceDriver.GetModuleNotReadyList(Sol.LcModule, CULTURE.CurrentUICulture).Values.ToArray();
            // An empty not-ready list counts as ready and leaves the status unchanged.
            if (activeNotReadies.Length < 1) return;

            // Marks the test Failed without throwing, so the caller continues and must check
            // TestStatus itself.
            TestResult.SET_COMMENT = string.Format(Strings.ModuleNotReadyToContinue, string.Join(",", activeNotReadies));
            TestStatus = TESTSTATUS.Failed;
        }

		
		protected TimeSpan GetCurrentLampOnTime()
        {
            // The Erasible value of the LAMP_ON counter is read as a number of seconds.
            var r = Sol.GetDiagCounter("LAMP_ON");
            return TimeSpan.FromSeconds(r.Erasible);
        }

        protected bool EnsureCellFlushed()
        {
            // The prompt only appears below product level 50; at 50 or above the cell counts as
            // flushed, and answering No aborts the test.
            if (CurrentProductLevel < 50 && ShowMessageBox(
                Strings.WasCellFlushed,
                UIMessageDialog.Icons.NoticeIcon,
                UIMessageDialog.Buttons.YesNo) == DialogResult.No)
            {
                TestStatus = TESTSTATUS.AbortedbyUser;
                return false;
            }

            return true;
        }

        protected void EnsureNoPermanentNotReadies()
        {
            // These not-ready codes are passed on unchanged to the module's own EnsureReady.
            Sol.EnsureReady(10, 11, 18, 20, 22, 21);
        }

        /// <summary>
        /// Turns the lamp on, if its off.
        /// </summary>
        protected async Task TurnLampOnIfOffAsync()
        {
            var lampState = await Sol.Lamp_State
                .FirstOrDefaultAsync()
                .GetAwaiter();
            // The waiting notice only appears when the lamp is not already ON, but the switch-on
            // command below is sent in either case.
            if (lampState != SolarisLampState.ON)
            {
                TestResult.SET_COMMENT = Strings.LampTurnOnTakesTime;
            }

            await Sol.Lamp_SwitchOnAsync(CancellationToken);
            TestResult.SET_COMMENT = "";
            // Throws OperationCanceledException if an abort arrived while the switch-on completed.
            CancellationToken.ThrowIfCancellationRequested();
        }

        protected async Task WaitForLampBurnTime(TimeSpan minOnTime)
        {
            // At product level 50 or above, any requested minimum is replaced by one minute.
            if (CurrentProductLevel >= 50)
            {
                AddLogLine("Only waiting 1 minute instead of 30 because you are a developer");
                minOnTime = TimeSpan.FromMinutes(1);
            }

            DateTime waitStart = DateTime.UtcNow;
            bool lampTurnedOff = false;

            // The subscription only sets a flag, which the wait loop reads; disposing it at the
            // end of the using block stops further callbacks.
            using (IDisposable lampStateSubscription = Sol.Lamp_State.Subscribe(state =>
            {
                // if lamp shut off during wait set the flag
                if (state == SolarisLampState.OFF || state == SolarisLampState.UNAVAILABLE)
                    lampTurnedOff = true;
            }))
            {
                // Show the warning that we need to wait until the lamp is ready.
                TimeSpan lampOnTimeAtStart = GetCurrentLampOnTime();
                if (lampOnTimeAtStart < minOnTime)
                {
                    TestResult.SET_COMMENT = string.Format(Strings.WaitLampReadyWithMinTime, minOnTime.TotalMinutes.ToString("0.00"));
                }

                // The body runs at least once, so the on-time result value is always written, even
                // for a lamp already past the minimum. Example: a 25-minute counter and a
                // 30-minute minimum give about 300 one-second passes.
                do
                {
                    if (lampTurnedOff)
                        throw new Exception(Strings.LampTurnedOffDuringWait);

                    // Estimates the lamp on time by adding elapsed wall-clock time to the single
                    // counter reading taken at the start, instead of reading the counter again.
                    TimeSpan lampOnTimeAtTestStart = lampOnTimeAtStart + (DateTime.UtcNow - waitStart);
                    PluginData.ResultValues["HgXeLampOnTime"].Value = lampOnTimeAtTestStart.TotalMinutes;
                    // The delay takes the cancellation token, so an abort breaks this wait.
                    await Task.Delay(1000, CancellationToken);
                } while (lampOnTimeAtStart + (DateTime.UtcNow - waitStart) < minOnTime);

                TestResult.SET_COMMENT = "";
            }
        }

        /// <summary>
        /// Puts this project's Strings manager ahead of the base managers in the returned
        /// collection.
        /// </summary>
        protected override Collection<ResourceManager> ResourceStringManagers =>
            new Collection<ResourceManager>(
                base.ResourceStringManagers
                    .Prepend(Strings.ResourceManager)
                    .ToArray());

        public virtual void Dispose()
        {
            cts.Dispose();
        }
    }
}
