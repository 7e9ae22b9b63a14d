/*
 * Checks the instrument-control classes built over an IxteVexDevDrv connected to the StandIn.
 * ICL_Instrument wraps a driver and gives each module as a typed device object, looked up by UID
 * or by type. Tests on the three default modules use the class's driver. Tests that need a
 * fluorescence detector, a binary pump or column compartments first add that module to
 * StandIn.Modules, then connect a second driver and disconnect it in finally. The fluorescence
 * tests follow a scan from StartScanAsync through its events and handle, and check the detector's
 * time table afterwards.
 */
using System;
using System.Linq;
using System.Net;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Thermostat;
using InstrDiag.Tests.LicopIO;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.LC
{
    /// <summary>Instrument control (023) against the LC module stand-in.</summary>
    public class InstrumentControlTests : StandInTest
    {
        private readonly IxteVexDevDrv driver;

        public InstrumentControlTests()
        {
            driver = Connect(new AgilentNETLICOPConnector { Address = Address });
        }

        [Fact]
        public void BuildsTheMostSpecificDeviceClassPerModule()
        {
            ICL_Instrument instrument = new ICL_Instrument(driver);

            // The three modules served by default: a pump, a sampler and a detector, each looked
            // up by its type:serial UID.
            Assert.Equal(3, instrument.BaseModules.Count);
            Assert.IsType<ICL_Pump_G1311>(instrument.GetModule<ICL_BaseDevice>("G1311C:DEAAB00001"));
            Assert.IsType<ICL_AutoVialSampler>(instrument.GetModule<ICL_BaseDevice>("G1329B:DEAAC00002"));
            Assert.IsType<ICL_Det_Starlight>(instrument.GetModule<ICL_BaseDevice>("G1315D:DEAAD00003"));
            Assert.Empty(instrument.GetModules<ICL_Pump>("1315"));
        }

        [Fact]
        public void LampIntensityTestNeedsTheLampAndReturnsTheSpectrum()
        {
            ICL_Det_DAD dad = new ICL_Instrument(driver).GetModules<ICL_Det_DAD>().Single();

            // With the lamp off, the test must not succeed; once LAMP 1 is accepted, the same call
            // succeeds.
            Assert.False(dad.PerformLampIntensityTest().Succeeded);

            Assert.True(dad.SendCommand("LAMP 1").IsAcceptedCommand);
            var result = dad.PerformLampIntensityTest();

            Assert.True(result.Succeeded, result.ErrorMessage);
            // The spectrum starts at 190 with 761 values, one per wavelength step of 1, so it ends
            // at 950. The peak's index plus 190 gives its wavelength; for example, index 40 gives
            // 230.
            Assert.Equal(190, result.ReturnValue.Start);
            Assert.Equal(761, result.ReturnValue.Data.Length);
            int peak = Array.IndexOf(result.ReturnValue.Data, result.ReturnValue.Data.Max());
            Assert.Equal(230, 190 + peak);
        }

        [Fact]
        public void FluorescenceDetectorScansAnEmissionSpectrumToItsEndAndRestoresItsTimeTableWhenAborted()
        {
            var fldModule = new FluorescenceDetectorModule(StandIn, "G1321B", "DEAAF00006");
            StandIn.Modules.Add(fldModule);
            var fldDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = Address } };
            Assert.True(fldDriver.Connection.Connect());
            try
            {
                ICL_Det_Highlight fld = new ICL_Instrument(fldDriver).GetModules<ICL_Det_Highlight>().Single();
                // A time-table entry is written before scanning. After a finished or aborted scan,
                // the module's time table must hold exactly this line again.
                Assert.True(fld.SendCommand("AT:EX1 1.50,1,300").IsAcceptedCommand);
                ICL_Det_FLD.ScanResult completed = null;
                ICL_Det_FLD.ScanState? ended = null;
                // Either handler sets this AutoResetEvent, so each WaitOne below waits for the
                // next end of a scan, whether it completed or failed.
                var done = new System.Threading.AutoResetEvent(false);
                fld.ScanComplete += (sender, result) => { completed = result; done.Set(); };
                fld.ScanFailed += (sender, state, ex) => { ended = state; done.Set(); };
                var emission = new ICL_Det_FLD.ScanParameters2D
                {
                    ScanType = ICL_Det_FLD.ScanType.EMISSION, StartWavelengthNm = 300, StopWavelengthNm = 400, StepSizeNm = 2,
                    ComplementaryStaticWavelengthNm = 280, PhotomultiplierGain = 12,
                };

                ICL_Det_FLD.ScanHandle handle = fld.StartScanAsync(emission);
                // One scan at a time.
                Assert.Throws<InvalidOperationException>(() => fld.StartScanAsync(emission));
                // The detector was set up for it.
                InstrDiag.Tests.TestSet.TestSetRunTests.WaitFor(() => fldModule.Scans.Count == 1, 20);
                Assert.Equal(new[] { "-18" }, fldModule.Scans);
                // The scan's parameters reach the module as settings: PMT holds the gain, EX1
                // holds a value ending in the static 280, and EMSC holds start, stop and step as
                // '300,400,2'.
                Assert.Equal(new[] { "12", "1,280", "300,400,2" }, new[] { fldModule.Setting("PMT"), fldModule.Setting("EX1"), fldModule.Setting("EMSC") });

                // The scan-ready record ends it with the spectrum of the sample (emitting at 350 nm) over
                // the range the detector scanned; the scan storage is freed and the time table put back.
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(20)));
                Assert.Null(ended);
                Assert.Equal(ICL_Det_FLD.ScanState.FINISHED, handle.State);
                var spectrum = Assert.IsType<ICL_Det_FLD.ScanResult2D>(completed);
                Assert.Same(handle.Result, spectrum);
                Assert.Equal(100.0, handle.ProgressPercent);
                Assert.Equal(51, spectrum.Data.Count);
                // The peak's index times the step size, plus the start, gives its wavelength:
                // index 25 gives 300 + 2 * 25 = 350.
                Assert.Equal(350, 300 + 2 * spectrum.Data.IndexOf(spectrum.Data.Max()));
                Assert.Equal(new[] { 300.0, 400.0, 2.0 }, new[] { spectrum.ScanParameters.StartWavelengthNm, spectrum.ScanParameters.StopWavelengthNm, spectrum.ScanParameters.StepSizeNm });
                Assert.False(fldModule.ScanStorage);
                Assert.Equal(new[] { "AT:EX1 1.50,1,300" }, fldModule.TimeTable);

                // Aborted, the next scan ends as such and the detector's time table is put back.
                handle = fld.StartScanAsync(emission);
                fld.AbortScan(handle);
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(20)));
                // An abort reaches ScanFailed with the state ABORTED, and the handle ends in the
                // same state.
                Assert.Equal(ICL_Det_FLD.ScanState.ABORTED, ended);
                Assert.Equal(ICL_Det_FLD.ScanState.ABORTED, handle.State);
                Assert.Equal(new[] { "AT:EX1 1.50,1,300" }, fldModule.TimeTable);
            }
            finally
            {
                fldDriver.Connection.Disconnect();
            }
        }

        [Fact]
        public void FluorescenceDetectorScanThatTheDetectorRejectsEndsFailedAndTheNextScanStarts()
        {
            var fldModule = new FluorescenceDetectorModule(StandIn, "G1321B", "DEAAF00006");
            StandIn.Modules.Add(fldModule);
            var fldDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = Address } };
            Assert.True(fldDriver.Connection.Connect());
            try
            {
                ICL_Det_Highlight fld = new ICL_Instrument(fldDriver).GetModules<ICL_Det_Highlight>().Single();
                Assert.True(fld.SendCommand("AT:EX1 1.50,1,300").IsAcceptedCommand);
                ICL_Det_FLD.ScanState? ended = null;
                fld.ScanFailed += (sender, state, ex) => ended = state;

                // The stand-in knows no 3D scan (STRS -20) and rejects its start with an error reply.
                Assert.ThrowsAny<Exception>(() => fld.StartScanAsync(new ICL_Det_FLD.ScanParameters3D
                {
                    ExcitationStartWavelengthNm = 220, ExcitationStopWavelengthNm = 300,
                    EmissionStartWavelengthNm = 300, EmissionStopWavelengthNm = 400, PhotomultiplierGain = 12,
                }));
                // The rejected start still raises ScanFailed with FAILED, and it leaves the time
                // table as it was.
                Assert.Equal(ICL_Det_FLD.ScanState.FAILED, ended);
                Assert.Equal(new[] { "AT:EX1 1.50,1,300" }, fldModule.TimeTable);

                var emission = new ICL_Det_FLD.ScanParameters2D
                {
                    ScanType = ICL_Det_FLD.ScanType.EMISSION, StartWavelengthNm = 300, StopWavelengthNm = 400, StepSizeNm = 2,
                    ComplementaryStaticWavelengthNm = 280, PhotomultiplierGain = 12,
                };
                // The rejected start must not block the next scan: PerformScan must return a 2D
                // result.
                Assert.IsType<ICL_Det_FLD.ScanResult2D>(fld.PerformScan(emission));
            }
            finally
            {
                fldDriver.Connection.Disconnect();
            }
        }

        [Fact]
        public void TimeTableEntriesWithoutDecimalsOrParametersAreReadAndWrittenBack()
        {
            var fldModule = new FluorescenceDetectorModule(StandIn, "G1321B", "DEAAF00006");
            StandIn.Modules.Add(fldModule);
            var fldDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = Address } };
            Assert.True(fldDriver.Connection.Connect());
            try
            {
                ICL_Det_Highlight fld = new ICL_Instrument(fldDriver).GetModules<ICL_Det_Highlight>().Single();
                // The entries are written with a time of '2' without decimals and as a STOP with
                // no parameters; both must be read back.
                Assert.True(fld.SendCommand("AT:EX1 2,1,300").IsAcceptedCommand);
                Assert.True(fld.SendCommand("AT:STOP 5.00").IsAcceptedCommand);
                var timeTable = new Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper.TimeTable(fld);
                // Assigning Entries to itself writes the table read from the module back to it.
                // The module then holds '2.00' in place of '2', and the STOP line unchanged.
                timeTable.Entries = timeTable.Entries;
                Assert.Equal(new[] { "AT:EX1 2.00,1,300", "AT:STOP 5.00" }, fldModule.TimeTable);
            }
            finally
            {
                fldDriver.Connection.Disconnect();
            }
        }

        [Fact]
        public void CancelledPurgeStopsTheFlow()
        {
            var pumpModule = new BinaryPumpModule(StandIn, "G1312B", "DEAAF00005");
            StandIn.Modules.Add(pumpModule);
            var pumpDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = Address } };
            Assert.True(pumpDriver.Connection.Connect());
            try
            {
                ICL_Pump_G1312B pump = new ICL_Instrument(pumpDriver).GetModules<ICL_Pump_G1312B>().Single();
                // The token is cancelled from the start. PurgePump still returns true, and the
                // pump must end with a flow of 0.
                Assert.True(pump.PurgePump(PumpChannel.A, 2, TimeSpan.FromMinutes(1), new System.Threading.CancellationToken(true)));
                Assert.Equal(0, pumpModule.Flow);
            }
            finally
            {
                pumpDriver.Connection.Disconnect();
            }
        }

        [Fact]
        public void AStringQueryTheModuleRejectsGivesNoValue()
        {
            ICL_BaseDevice pump = new ICL_Instrument(driver).GetModule<ICL_BaseDevice>("G1311C:DEAAB00001");

            Assert.Equal("DEAAB00001", pump.SendCommand<string>("SER?"));
            // A query the module rejects yields null, not a value and not an exception.
            Assert.Null(pump.SendCommand<string>("NOSUCH?"));
        }

        [Fact]
        public void ThermostatsGiveTheirTemperatureLimitsAsThermostats()
        {
            StandIn.Modules.Add(new ColumnCompartmentModule(StandIn, "G7116B", "DEAAD00007"));
            StandIn.Modules.Add(new ColumnCompartmentModule(StandIn, "K1316C", "DEAAD00008"));
            var tccDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = Address } };
            Assert.True(tccDriver.Connection.Connect());
            try
            {
                // Ordered by module type, so G7116B comes before K1316C. Each thermostat gives its
                // minimum, maximum and second-side flag: 0 to 110 and -5 to 100, both with a
                // second side.
                var limits = new ICL_Instrument(tccDriver).GetModules<ICL_Thermostat>().OrderBy(t => t.LcModule.ModuleType)
                    .SelectMany(t => new object[] { t.MinTemperature, t.MaxTemperature, t.HasSecondSide });
                Assert.Equal(new object[] { 0d, 110d, true, -5d, 100d, true }, limits);
            }
            finally
            {
                tccDriver.Connection.Disconnect();
            }
        }

        [Fact]
        public void FirmwareRevisionsCompareByMajorMinorAndBuild()
        {
            // B.07.28 [0004] is below 7.37 with build 4 because its minor 28 is below 37.
            // Revisions also compare against strings: A.06.50 is at least '06.50', and 6.32 is not
            // above '06.32'.
            Assert.True(new ICL_FWRevision("B.07.28 [0004]") < new ICL_FWRevision(7, 37, null, 4));
            Assert.True(new ICL_FWRevision("A.06.50") >= "06.50");
            Assert.False(new ICL_FWRevision(6, 32) > "06.32");
        }
    }
}
