/*
 * Adapts the shared spectral scan flow to the G1314A detector by supplying its wavelength limits
 * and the command strings that trigger, configure, query and read a scan. Every command choice
 * goes through GetBlankOrSampleScanString, so the IsBlankScan flag decides between the blank and
 * sample forms at the moment each override runs.
 */
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

using Agilent.LabDeviceToolkit.Tests.LC.Common;
using Agilent.LabDeviceToolkit.Tools;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
  public class SpectralScanUIG1314A : SpectralScanUI {

    protected override void InitializeSupportedOptions()
    {
      base.InitializeSupportedOptions();
      BlankScanSupported = true;
    }

    protected override void InititializeWLLimits()
    {
      MinWL = 190;
      MaxWL = 600;
    }

    protected override LCReplyData TriggerScan()
    {
      // A blank scan sends the fixed range 190 to 600 in steps of 1, which matches the limits set
      // above; a sample scan sends no range.
      string scanCmdStr = GetBlankOrSampleScanString("SCAN:TAKE 1,190,600,1", "SCAN:TAKE 0");
      if (!string.IsNullOrEmpty(scanCmdStr))
      {
        return SendCommand(scanCmdStr);
      }
      return null;
    }

    protected override void RetrieveScanBuffer() {
      string bufferQueryStr = GetBlankOrSampleScanString("SPE1", "SPE0");
      if (!string.IsNullOrEmpty(bufferQueryStr))
      {
        GetScanBuffer(bufferQueryStr, true, 1000);
      }
    }

    protected override bool IsScanCompletedEvent(LCEventData e) {
      return e.CodeNumber == 0x1CB7;
    }

    protected override void SetWLRange(decimal fromWL, decimal toWL, decimal stepWL, decimal baseWL) {
      // The blank form has no placeholders, so string.Format returns it unchanged and the passed
      // range is ignored. In sample mode, 200, 400 and 2 produce SCAN 0,200,400,2, and baseWL is
      // not used.
      string wlRangeCmdStr = GetBlankOrSampleScanString("SCAN 1,190,600,1", "SCAN 0,{0},{1},{2}");
      if (!string.IsNullOrEmpty(wlRangeCmdStr))
      {
        SendCommand(string.Format(CultureInfo.InvariantCulture, wlRangeCmdStr, fromWL, toWL, stepWL)); 
      }
    }

    protected override void QueryWLRange(ref double fromWL, ref double toWL, ref double stepWL, ref double baseWL) {
      var reply = SendCommand("SCAN?");
      if (reply != null && reply.IsAcceptedCommand) {
        // Reads parameters 1 to 3 and skips parameter 0; if the reply is null or rejected, the ref
        // values keep what the caller passed in.
        fromWL = reply.GetDoubleParam(1);
        toWL = reply.GetDoubleParam(2);
        stepWL = reply.GetDoubleParam(3);
      }
    }

    protected override bool CheckIfBlankScanAvailable() {
      var reply = SendCommand("SCAN:TAKE? 1");
      if (reply != null) {
        return reply.IsAcceptedCommand;
      }
      return false;
    }

    protected string GetBlankOrSampleScanString(string blankString, string sampleString) {
      if (IsBlankScan) {
        return blankString;
      } else {
        return sampleString;
      }
    }
  }
}
