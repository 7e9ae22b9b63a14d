/*
 * Adapts the shared spectral scan flow to G1321-family detectors, where a scan runs over either
 * emission or excitation wavelengths. GetEmOrExString picks the emission or excitation form of
 * each command from MultiWLMode. In any other mode it returns null, and callers then send nothing.
 * The module type string is matched against 1321A, 1321B and 1321C to choose between command sets.
 * Instrument events in IsSupportedInstrumentEvent set MultiWLMode, while SwitchMultiWLMode sends
 * mode requests.
 */
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

using Agilent.LabDeviceToolkit.Tests.LC.Common;
using Agilent.LabDeviceToolkit.Tools;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
  public class SpectralScanUIG1321A : SpectralScanUI {
    protected override void InitializeSupportedOptions()
    {
      base.InitializeSupportedOptions();
      MultiWLModeSupported = true;
    }

    protected override void InititializeWLLimits()
    {
      MinWL = 200;
      MaxWL = 1200;
    }

    protected override LCReplyData TriggerScan()
    {
      string scanCmdStr = GetEmOrExString("STRS -18", "STRS -17");
      if (Regex.IsMatch(ModuleUnderTest.ModuleType, "1321C"))
      {
        // Regex.IsMatch finds 1321C anywhere in the type string, so C modules replace the strings
        // chosen above. In Off or Switching mode both calls return null and no scan is triggered.
        scanCmdStr = GetEmOrExString("STRS -24", "STRS -23");
      }
      if (!string.IsNullOrEmpty(scanCmdStr))
      {
        return SendCommand(scanCmdStr, 120, "0114", "0110", "0111");
      }
      return null;
    }

    protected override void RetrieveScanBuffer() {
      string bufferQueryStr = GetEmOrExString("STSM","STSX");
      if (!string.IsNullOrEmpty(bufferQueryStr))
      {
        GetScanBuffer(bufferQueryStr, true, 6.058876816060488e-10);
      }
    }

    protected override bool IsScanCompletedEvent(LCEventData e) {
      return e.CodeNumber == 0x6F;
    }

    protected override bool IsSupportedInstrumentEvent(LCEventData e) {
      if (e == null)
        return false;
      switch (e.CodeNumber)
      {
        // Each mode-change event sets MultiWLMode directly and calls HandleMultiWLMode. Returning
        // true marks the event as handled; any other code returns false.
        case 0x19fb: //Wavelength mode changed to 0
          MultiWLMode = MultiWavelengthMode.Off;
          HandleMultiWLMode();
          return true;
        case 0x19fc: //Wavelength mode changed to 1 (excitation)
          MultiWLMode = MultiWavelengthMode.Excitation;
          HandleMultiWLMode();
          return true;
        case 0x19fd: //Wavelingth mode changed to 2 (emission)
          MultiWLMode = MultiWavelengthMode.Emission;
          HandleMultiWLMode();
          return true;
        case 0x19fe: //Wavelength mode changed to 3 (switching)
          MultiWLMode = MultiWavelengthMode.Switching;
          HandleMultiWLMode();
          return true;
      }
      return false;
    }

    protected override void SetWLRange(decimal fromWL, decimal toWL, decimal stepWL, decimal baseWL) {
      // The scan range goes to the scanned side and baseWL fixes the other side. For example,
      // emission mode with 300, 500, 5 and base 250 gives EMSC 300,500,5; EX1 1,250.
      string wlRangeCmdStr = GetEmOrExString("EMSC {0},{1},{2}; EX1 1,{3}", "EXSC {0},{1},{2}; EM1 1,{3}");
      if (!string.IsNullOrEmpty(wlRangeCmdStr))
      {
        SendCommand(string.Format(CultureInfo.InvariantCulture, wlRangeCmdStr, fromWL, toWL, stepWL, baseWL));
      }
    }

    protected override void QueryWLRange(ref double fromWL, ref double toWL, ref double stepWL, ref double baseWL) {
      string wlRangeQryStr = GetEmOrExString("EMSC?", "EXSC?");
      if (!string.IsNullOrEmpty(wlRangeQryStr))
      {
        LCReplyData reply = SendCommand(wlRangeQryStr);
        if (reply != null && reply.IsAcceptedCommand) {
          // Here parameters 0 to 2 hold the range, unlike the G1314A reply; the values stay
          // unchanged if the reply is null or rejected.
          fromWL = reply.GetDoubleParam(0);
          toWL = reply.GetDoubleParam(1);
          stepWL = reply.GetDoubleParam(2);
        }

        // This query is sent even if the range query was rejected; the base wavelength is read
        // from parameter 1 of the opposite side's query.
        wlRangeQryStr = GetEmOrExString("EX1?", "EM1?");
        reply = SendCommand(wlRangeQryStr);
        if (reply != null && reply.IsAcceptedCommand)
        {
          baseWL = reply.GetDoubleParam(1);
        }
      }
    }

    protected override MultiWavelengthMode CheckMultiWLMode() {
      // 1321A is tested first, so it wins for a type string that matches more than one pattern.
      // The first reply parameter is cast straight to the enum. A rejected reply or an unmatched
      // type returns Unknown.
      if (Regex.IsMatch(ModuleUnderTest.ModuleType, "1321A"))
      {
        LCReplyData reply = SendCommand("MMOD?");
        if (reply != null && reply.IsAcceptedCommand)
        {
          return (MultiWavelengthMode) (int) reply.GetDoubleParam(0);
        }
      } 
      else if (Regex.IsMatch(ModuleUnderTest.ModuleType, "1321B") || Regex.IsMatch(ModuleUnderTest.ModuleType, "1321C"))
      {
        LCReplyData reply = SendCommand("ACQM?");
        if (reply != null && reply.IsAcceptedCommand)
        {
          return (MultiWavelengthMode)(int)reply.GetDoubleParam(0);
        }
      }

      return MultiWavelengthMode.Unknown;
    }

    protected override void SwitchMultiWLMode(MultiWavelengthMode value) {
      // Depends on enum ordering: only values not greater than Emission send a command, and those
      // then record Switching instead of the requested value. Larger values are recorded directly
      // with no command sent.
      if (value <= MultiWavelengthMode.Emission)
      {
        if (Regex.IsMatch(ModuleUnderTest.ModuleType, "1321A"))
        {
          SendCommand("MMOD " + ((int)value).ToString());
        }
        else if (Regex.IsMatch(ModuleUnderTest.ModuleType, "1321B"))
        {
          // get actual params from Instrument
          LCReplyData reply = SendCommand("ACQM?");
          // For 1321B, the current ACQM parameters 1 to 3 are read and sent back unchanged, so
          // only the mode field changes; if the read fails, nothing is sent.
          if (reply != null && reply.IsAcceptedCommand)
          {
            SendCommand("ACQM " + ((int)value).ToString() + "," + reply.GetDoubleParam(1).ToString(CultureInfo.InvariantCulture) + "," + reply.GetDoubleParam(2).ToString(CultureInfo.InvariantCulture) + "," + reply.GetDoubleParam(3).ToString(CultureInfo.InvariantCulture));
          }
        }
        else if (Regex.IsMatch(ModuleUnderTest.ModuleType, "1321C"))
        {
          // A 1321C receives a command only when switching Off; other requested modes send nothing
          // but still record Switching.
          if (MultiWavelengthMode.Off == value)
          {
            // get actual params from Instrument
            LCReplyData reply = SendCommand("ACQM?");
            if (reply != null && reply.IsAcceptedCommand)
            {
              SendCommand("ACQM " + ((int)value).ToString() + "," + reply.GetDoubleParam(1).ToString(CultureInfo.InvariantCulture) + "," + reply.GetDoubleParam(2).ToString(CultureInfo.InvariantCulture) + "," + reply.GetDoubleParam(3).ToString(CultureInfo.InvariantCulture));
            }
          }
        }
        UpdateMultiWLMode(MultiWavelengthMode.Switching);
        return;
      }
      UpdateMultiWLMode(value);
    }

    protected string GetEmOrExString(string emString, string exString) {
      switch (MultiWLMode) {
        case MultiWavelengthMode.Emission:
          return emString;
        case MultiWavelengthMode.Excitation:
          return exString;
        default:
          return null;
      }
    }
  }
}
