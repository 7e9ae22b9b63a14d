using System;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Reads a sampler's tray sensors: the codes of the left and right tray (TRAY:TYPE?) and the
    /// external third tray of the vial samplers.
    /// </summary>
    public class TrayHandler
    {
        private readonly LCBase test;
        private readonly IxteVexDevDrv deviceDriver;
        private readonly LC1100Module module;

        /// <summary>For a test: its instrument and module under test, as they are when the trays are read.</summary>
        public TrayHandler(LCBase test)
        {
            this.test = test;
        }

        public TrayHandler(IxteVexDevDrv deviceDriver, LC1100Module module)
        {
            this.deviceDriver = deviceDriver;
            this.module = module;
        }

        private SamplerDevice Sampler
        {
            get
            {
                IxteVexDevDrv driver = test == null ? deviceDriver : test.Instrument != null ? test.Instrument.DeviceDriver : null;
                LC1100Module sampler = test == null ? module : test.ModuleUnderTest;
                return driver != null && sampler != null ? new SamplerDevice(driver, sampler) : null;
            }
        }

        /// <summary>The two tray codes; false (and 0, 0) when the sampler does not tell them.</summary>
        public bool GetTraySensorValues(out int first, out int second)
        {
            first = 0;
            second = 0;
            SamplerDevice sampler = Sampler;
            if (sampler == null)
                return false;
            LCReplyData reply = sampler.SendCommandSynchronously("TRAY:TYPE?");
            if (reply == null || !reply.IsAcceptedCommand)
                return false;
            try
            {
                first = Convert.ToInt32(reply.GetDoubleParam(0));
                second = Convert.ToInt32(reply.GetDoubleParam(1));
            }
            catch (Exception)
            {
                return false;
            }
            return Enum.IsDefined(typeof(TrayType), first);
        }

        /// <summary>The two tray codes, read again from the sampler when refresh is set.</summary>
        public bool GetTraySensorValues(bool refresh, out int first, out int second)
        {
            return GetTraySensorValues(out first, out second);
        }

        /// <summary>The external third tray of a vial sampler, NoTray when there is none.</summary>
        public TrayType GetThirdTray()
        {
            SamplerDevice sampler = Sampler;
            if (sampler == null || !sampler.IsVialSampler)
                return TrayType.NoTray;
            LCReplyData reply = sampler.SendCommandSynchronously("EXTTRAY?");
            return reply != null && reply.IsAcceptedCommand && reply.Reply == "1" ? TrayType.MosquitoExternalTray : TrayType.NoTray;
        }

        /// <summary>The tray's name followed by its class code, e.g. "100 Vial tray (1)".</summary>
        public void GetTrayTypesAsString(int trayType, int trayClass, out string trayClassType)
        {
            trayClassType = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} ({1})",
                Enum.IsDefined(typeof(TrayType), trayType) ? TrayInformation.GetTrayTypeUserName((TrayType)trayType) : trayType.ToString(System.Globalization.CultureInfo.InvariantCulture), trayClass);
        }
    }
}
