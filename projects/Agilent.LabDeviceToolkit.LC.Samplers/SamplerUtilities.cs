using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Door, tray and adapter checks on the sampler a test or tool works with (the test's module
    /// under test), with the prompts that ask the operator to put things right.
    /// </summary>
    public class SamplerUtilities
    {
        private const string GenericALSTypes = "1313A|1329[AB]|1389A|2260A|4282[AB]|4303A|5629A|7129|7157";
        private const string MosquitoTypes = "7129|7157";

        private readonly LCBase test;

        public SamplerUtilities()
        {
        }

        public SamplerUtilities(LCBase test)
        {
            this.test = test;
        }

        /// <summary>True for the autosamplers (ALS) the generic ALS steps serve.</summary>
        public static bool IsGenericALS(string moduleType)
        {
            return !string.IsNullOrEmpty(moduleType) && Regex.IsMatch(moduleType, GenericALSTypes);
        }

        /// <summary>True for the vial samplers (G7129, G7157).</summary>
        public static bool IsMosquito(string moduleType)
        {
            return !string.IsNullOrEmpty(moduleType) && Regex.IsMatch(moduleType, MosquitoTypes);
        }

        /// <summary>
        /// Asks the operator to put in (or take out) the fraction collector's FDS adapter on a
        /// preparative system; errorMessage tells why a change failed.
        /// </summary>
        public static SamplerEnhancedProcedureBase.InternalTestResult ChangeFDSAdapter(LCBase test, string message, out string errorMessage)
        {
            bool changed;
            bool doInstall = message != Strings.DVTRemoveFDSAdapter;
            return AfracoDevice.ChangeNeedleIfPrepSystem(test.Instrument.DeviceDriver, test.ModuleUnderTest, message, doInstall, out changed, out errorMessage);
        }

        private SamplerDevice Sampler
        {
            get
            {
                if (test == null || test.Instrument == null || test.ModuleUnderTest == null)
                    return null;
                return new SamplerDevice(test.Instrument.DeviceDriver, test.ModuleUnderTest);
            }
        }

        /// <summary>
        /// True while the sampler's door is open. With showMessageBox the operator is asked to
        /// close it (message, or the plain door-open text) until it is closed or he cancels.
        /// </summary>
        public bool IsDoorOpen(bool showMessageBox, string message)
        {
            SamplerDevice sampler = Sampler;
            if (sampler == null)
                return false;
            while (sampler.Door.State == SamplerDoor.DoorState.Open)
            {
                if (!showMessageBox)
                    return true;
                if (test.ShowMessageBox(message ?? Strings.MessageDoorOpen, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel) == DialogResult.Cancel)
                    return sampler.Door.State == SamplerDoor.DoorState.Open;
            }
            return false;
        }

        /// <summary>The trays the sampler reports; false when it cannot tell.</summary>
        public bool GetTrayInformation(out TrayInformation trayInformation)
        {
            SamplerDevice sampler = Sampler;
            trayInformation = sampler != null ? sampler.TrayInformation : new TrayInformation();
            return sampler != null && trayInformation.LeftTray != TrayType.Unsupported;
        }

        /// <summary>The types of the first (left) and second (right) tray.</summary>
        public bool GetTrayTypes(out TrayType firstTray, out TrayType secondTray)
        {
            TrayInformation trayInformation;
            bool known = GetTrayInformation(out trayInformation);
            firstTray = trayInformation.LeftTray;
            secondTray = trayInformation.RightTray;
            return known;
        }

        /// <summary>True when one of the trays is of one of the given types.</summary>
        public bool IsTrayInstalled(TrayType[] trayTypes)
        {
            return IsTrayInstalled(trayTypes, null);
        }

        /// <summary>
        /// True when one of the trays is of one of the given types; with a message the operator is
        /// told when none is.
        /// </summary>
        public bool IsTrayInstalled(TrayType[] trayTypes, string message)
        {
            TrayInformation trayInformation;
            if (!GetTrayInformation(out trayInformation))
                return false;
            bool installed = trayTypes.Contains(trayInformation.LeftTray) || trayTypes.Contains(trayInformation.RightTray)
                || trayTypes.Contains(trayInformation.ThirdTray);
            if (!installed && !string.IsNullOrEmpty(message))
                test.ShowMessageBox(message, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);
            return installed;
        }

        /// <summary>True when the sampler holds any tray.</summary>
        public bool IsAnyTrayInstalled()
        {
            TrayInformation trayInformation;
            return GetTrayInformation(out trayInformation)
                && (trayInformation.LeftTray != TrayType.NoTray || trayInformation.RightTray != TrayType.NoTray);
        }

        /// <summary>True when the sampler is fed by an automation interface instead of a tray.</summary>
        public bool IsAutomationInterfaceAvailable()
        {
            TrayInformation trayInformation;
            return GetTrayInformation(out trayInformation) && trayInformation.LeftTray == TrayType.AUTOMATIONINTERFACE;
        }

        /// <summary>
        /// True when the module only gets ready after a reset with a tray in it: a fraction
        /// collector that is not fed by an automation interface.
        /// </summary>
        public bool TrayRequiredForGetReadyAfterReset()
        {
            return test != null && test.ModuleUnderTest != null
                && Regex.IsMatch(test.ModuleUnderTest.ModuleType, "[GK]1364|[GK]5664")
                && !IsAutomationInterfaceAvailable();
        }

        /// <summary>True when the instrument has a pump.</summary>
        public bool InstrumentContainsPump()
        {
            return test != null && test.Instrument != null && test.Instrument.Modules != null
                && test.Instrument.Modules.Cast<LC1100Module>().Any(module => module.ModuleClassName.Contains("Pump"));
        }

        /// <summary>The name of a tray unit (the third field of SETU? tray,unit), empty when none.</summary>
        public LCReplyData GetTrayUnitId(int tray, int unit, out string trayUnitId)
        {
            trayUnitId = string.Empty;
            if (test == null || test.Instrument == null || test.ModuleUnderTest == null)
                return null;
            LCReplyData reply = test.Instrument.SendCommand(test.ModuleUnderTest, string.Format(System.Globalization.CultureInfo.InvariantCulture, "SETU? {0},{1}", tray, unit));
            if (reply != null && reply.IsAcceptedCommand && reply.Reply != null)
            {
                string[] values = reply.Reply.Split(',');
                if (values.Length > 2)
                    trayUnitId = values[2].Trim().Trim('"');
            }
            return reply;
        }
    }
}
