using System;
using System.IO;
using System.Linq;
using Agilent.LabDeviceToolkit.IO;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.LicopIO
{
    public class DataTests : StandInTest
    {
        [Fact]
        public void MonitorChannelDeliversActualValues()
        {
            Connect();
            LC1100Module pump = Module("G1311C");
            Driver.Send(pump, "FLOW 0.5");
            Assert.True(Driver.OpenChannel(pump, "MO"));

            // The flow is set before the channel opens, so the matching actuals already show it.
            // The pressure of 50.0 at flow 0.5 agrees with 150.0 at flow 1.5 in DriverTests.
            LCActualsData actuals = Next<LCActualsData>(a => a.Data.Contains("ACT:FLOW 0.500"));
            Assert.NotNull(actuals);
            Assert.Contains("ACT:PRES 50.0", actuals.Data);
        }

        [Fact]
        public void SignalRunDeliversDataPoints()
        {
            Connect();
            LC1100Module detector = Module("G1315D");
            // STRT is refused with an error reply while lamp and wavelength are unset. The run
            // starts only after LAMP 1 and WAVE 250, with the RD channel open.
            Assert.Equal(LCReplyData.ReplyType.ReplyError, Driver.Send(detector, "STRT").Type);
            Driver.Send(detector, "LAMP 1");
            Driver.Send(detector, "WAVE 250");
            Assert.True(Driver.OpenChannel(detector, "RD"));
            Assert.True(Driver.Send(detector, "STRT").IsAcceptedCommand);

            // The run start record is taken before any data record, because Next discards the
            // records it passes over.
            Assert.NotNull(Next<LCSignalData>(s => s.RecordType == LCSignalDataBase.RecordTypes.RunStart));
            LCSignalData data = Next<LCSignalData>(s => s.RecordType == LCSignalDataBase.RecordTypes.Data);
            Assert.Equal((int)LCSignalData.LEORawDataID.A, data.SignalID);
            // Each data record of signal A here carries two points, the first near 1000.
            Assert.Equal(2, data.DataPoints.Count);
            Assert.InRange(data.DataPoints[0], 950, 1050);

            Driver.Send(detector, "STOP");
            Assert.NotNull(Next<LCSignalData>(s => s.RecordType == LCSignalDataBase.RecordTypes.RunStop));
        }

        [Fact]
        public void RawSubtractStreamDeliversRawDataUntilTheModuleReportsAnError()
        {
            // a fraction collector's delay sensor (raw signal N) streams as a raw subtract stream
            var collector = new FractionCollectorModule(StandIn, "G1364C", "DEAAF00005");
            // The collector is added before Connect, so discovery at connect finds it and Module
            // can pick it by type.
            StandIn.Modules.Add(collector);
            Connect();
            LC1100Module module = Module("G1364C");
            Assert.True(Driver.OpenChannel(module, "RD"));
            // Three commands go in one line, separated by semicolons, and are accepted together.
            Assert.True(Driver.Send(module, "RAWD:RSET;RAWS 8192;RAWD:STRT").IsAcceptedCommand);

            LCSignalData start = Next<LCSignalData>(s => s.RecordType == LCSignalDataBase.RecordTypes.RawSubtractSignal);
            // The stream opens with a raw subtract record of run time 0 and interval 100.0. A
            // level record and raw data records for signal 13 follow, all at level 400 here.
            Assert.Equal(0, start.RunTime);
            Assert.Equal(100.0, start.Interval);
            LCSignalData level = Next<LCSignalData>(s => s.RecordType == LCSignalDataBase.RecordTypes.LevelData);
            Assert.Equal(13, level.SignalID);
            Assert.Equal(400, level.DataPoints.Single());
            LCSignalData data = Next<LCSignalData>(s => s.RecordType == LCSignalDataBase.RecordTypes.RawData);
            Assert.Equal(13, data.SignalID);
            Assert.Equal(new long[] { 400, 400 }, data.DataPoints.ToArray());

            // the sensor fails: the stream ends on an error record, later raw records are no raw data of it
            collector.SensorError = 4870;
            LCSignalData error = Next<LCSignalData>(s => s.RecordType == LCSignalDataBase.RecordTypes.Error);
            Assert.Equal(4870, error.DataPoints[0]);
            Assert.Equal(LCSignalDataBase.RecordTypes.Data, Next<LCSignalData>(s => s.SignalID == 13).RecordType);
        }

        [Fact]
        public void FilesAreWrittenAndReadOverFI()
        {
            Connect();
            LC1100Module sampler = Module("G1329B");
            // 8286 bytes whose values are i*7 cut to a byte, so they wrap every 256 and form a
            // pattern that a shifted or dropped block would break.
            byte[] content = Enumerable.Range(0, 4093 * 2 + 100).Select(i => (byte)(i * 7)).ToArray();

            Assert.Equal(IxteVexDevDrv.FileResult.OK, Driver.FileWrite(sampler, "method.m", new MemoryStream(content)));
            Assert.Equal(content, StandIn.Module<SamplerModule>().Files["method.m"]);

            MemoryStream read = new MemoryStream();
            Assert.Equal(IxteVexDevDrv.FileResult.OK, Driver.FileRead(sampler, "method.m", read));
            Assert.Equal(content, read.ToArray());
            // A name the sampler does not hold gives ERR_FILE_NOT_FOUND, not an exception.
            Assert.Equal(IxteVexDevDrv.FileResult.ERR_FILE_NOT_FOUND, Driver.FileRead(sampler, "none.m", new MemoryStream()));
        }

        [Fact]
        public void EventWithSeverityAndFractionalTimeIsParsed()
        {
            var ev = new LCEventData();
            // CopyEventData is not public, so it is reached by reflection. The line holds a time
            // in exponent form with a fraction, plus a trailing parameter, and both must parse.
            typeof(LCEventData).GetMethod("CopyEventData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(ev, new object[] { "ACMA 13018 WARNING 1.6408262137152e+9 12" });
            Assert.Equal(new DateTime(2021, 12, 30), ev.Time.Date);
            Assert.Equal(12, ev.ParamNumber);
        }

        [Fact]
        public void FirmwareIsDownloadedOverLD()
        {
            Connect();
            LC1100Module pump = Module("G1311C");
            string file = Path.GetTempFileName();
            // 2500 bytes of i % 251, so the values run 0 to 250 and repeat.
            byte[] image = Enumerable.Range(0, 2500).Select(i => (byte)(i % 251)).ToArray();
            File.WriteAllBytes(file, image);
            try
            {
                Assert.True(Driver.FirmwareFileDownload(pump, file));
                // Both download states get 15000 ms instead of the default 5000 ms of Next. Done
                // is taken before FinishedProcedure, in that order.
                Assert.NotNull(Next<LCDownloadEventData>(d => d.DownloadState == LCDownloadEventData.LCDownloadState.Done, 15000));
                Assert.NotNull(Next<LCDownloadEventData>(d => d.DownloadState == LCDownloadEventData.LCDownloadState.FinishedProcedure, 15000));
                Assert.Equal(image, StandIn.Module<PumpModule>().FirmwareImage);
                Assert.Equal(0, StandIn.Module<PumpModule>().LoadState);
            }
            finally
            {
                // Deleted in finally, so the temporary file goes even when an assertion fails.
                File.Delete(file);
            }
        }
    }
}
