/*
 * Adapts the generic spectral-scan screen to one detector family by overriding hooks of
 * SpectralScanUI. It turns on lamp-on support, picks wavelength limits from the module type, and
 * maps scan actions to instrument commands. SCAN starts a scan, event code 1171 counts as scan
 * completion, the SCN buffer is read, and WLRG or WLRG? set and query the wavelength range.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Agilent.LabDeviceToolkit.IO;


namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
   {
   public class SpectralScanUIG1315A : SpectralScanUI
      {
   
   
      // ---------------------------------------------------------------
      // InitializeSupportedOptions()
      protected override void InitializeSupportedOptions ()
         {
         // The base runs first, so LampOnSupported set here is not overwritten by the base
         // defaults.
         base.InitializeSupportedOptions();
         LampOnSupported = true;
         }
   
   
      // ---------------------------------------------------------------
      // InititializeWLLimits()
      protected override void InititializeWLLimits ()
         {
         MinWL = 190;
         // The pattern is unanchored, so a ModuleType containing "1315" anywhere gets 950; any
         // other type gets 640.
         if (Regex.IsMatch(ModuleUnderTest.ModuleType, "1315|1365|4285|7115|7165"))
            {
            MaxWL = 950;
            }
         else
            {
            MaxWL = 640;
            }
         // One decimal place lets the step control accept values such as 0.5.
         npWLstep.DecimalPlaces = 1;
         }
   
   
      // ---------------------------------------------------------------
      // TriggerScan()
      protected override LCReplyData TriggerScan()
         {
         return SendCommand("SCAN");
         }
   
   
      // ---------------------------------------------------------------
      // RetrieveScanBuffer()
      protected override void RetrieveScanBuffer ()
         {
         GetScanBuffer("SCN", false, 1000);
         }
   
   
      // ---------------------------------------------------------------
      // IsScanCompletedEvent()
      protected override bool IsScanCompletedEvent (LCEventData e)
         {
         return e.CodeNumber == 1171;
         }
   
   
      // ---------------------------------------------------------------
      // SetWLRange()
      protected override void SetWLRange (decimal fromWL, decimal toWL, decimal stepWL, decimal baseWL)
         {
         // The invariant culture keeps a decimal point, so 0.5 is sent as "0.5" and not "0,5".
         // baseWL is not sent.
         SendCommand(string.Format(CultureInfo.InvariantCulture, "WLRG {0},{1},{2}", fromWL, toWL, stepWL));
         }
   
   
      // ---------------------------------------------------------------
      // QueryWLRange()
      protected override void QueryWLRange (ref double fromWL, ref double toWL, ref double stepWL, ref double baseWL)
         {
         var reply = SendCommand("WLRG?");
         // On a null or rejected reply, the ref values keep what the caller passed in. baseWL is
         // never changed.
         if (reply != null && reply.IsAcceptedCommand)
            {
            fromWL = reply.GetDoubleParam(0);
            toWL = reply.GetDoubleParam(1);
            stepWL = reply.GetDoubleParam(2);
            }
         }
      }
   }
