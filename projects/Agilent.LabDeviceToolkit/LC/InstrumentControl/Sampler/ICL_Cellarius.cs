using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    /// <summary>
    /// Instrument Control of Agilent 1290 Cellarius ALS embedded on a 1100/1200/5664B/7100 Series or 1290 UV modules.
    /// This control should not be created directly, instead use one of the factory methods here:
    /// <see cref="ICL_LC1100Series"/>.
    /// </summary>
    [ReflectionModule2ClassMapping("([GK])(1364[EF]|5664B)")]
    public class ICL_Cellarius : ICL_Sampler
    {
        internal ICL_Cellarius(IIxteVexDevDrv deviceDriver, LC1100Module module)
            : base(deviceDriver, module)
        { }

        #region HW Configuration

        /// <summary>
        /// Queries or sets the command AFC:SAMPLETRANS.
        /// For example: 'G1364-60010'
        /// </summary>
        public string SampleTrans
        {
            get
            {
                return QueryConfiguration("SAMPLETRANS");
            }
            set
            {
                SetConfiguration("SAMPLETRANS", value);
            }
        }

        /// <summary>
        /// Queries or sets the command AFC:CAPILLARYKIT.
        /// For example: 'G1364-68604'
        /// </summary>
        public string CapillaryKit
        {
            get
            {
                return QueryConfiguration("CAPILLARYKIT");
            }
            set
            {
                SetConfiguration("CAPILLARYKIT", value);
            }
        }

        /// <summary>
        /// Queries or sets the command AFC:NEEDLETYPE.
        /// For example: 'G1367-87200'
        /// </summary>
        public string NeedleType
        {
            get
            {
                return QueryConfiguration("NEEDLETYPE");
            }
            set
            {
                SetConfiguration("NEEDLETYPE", value);
            }
        }

        /// <summary>
        /// Queries or sets the command AFC:INTERNALTRAY.
        /// For example: 'NONE'
        /// </summary>
        public string InternalTray
        {
            get
            {
                return QueryConfiguration("INTERNALTRAY");
            }
            set
            {
                SetConfiguration("INTERNALTRAY", value);
            }
        }

        /// <summary>
        /// Returns true if not yet configured via AFC* commands.
        /// </summary>
        public bool NeedsHardwareConfiguration
        {
            get
            {
                // Each check sends a separate AFC query to the module. Any item that is empty, or
                // whose query was rejected, counts as unconfigured.
                if (string.IsNullOrEmpty(SampleTrans)) return true;
                if (string.IsNullOrEmpty(CapillaryKit)) return true;
                if (string.IsNullOrEmpty(NeedleType)) return true;
                if (string.IsNullOrEmpty(InternalTray)) return true;
                return false;
            }
        }

        /// <summary>
        /// Sets the default HW configuration for the detected Sampler module.
        /// </summary>
        /// <param name="setOnlyEmptyOnes">Optional, false by default.</param>
        public ICL_Reply SetDefaultHardwareConfiguration(bool setOnlyEmptyOnes = false)
        {
            ICL_Reply reply = new ICL_Reply();

            string sampleTrans;
            string capillaryKit;
            string needleType;
            string internalTray;
            // The default part numbers depend on the exact module type. Any type not listed here
            // gets an error, and nothing is written.
            switch (LcModule.ModuleType)
            {
                case "G1364E":
                    sampleTrans = "G1364-60018";
                    capillaryKit = "G1364-68605";
                    needleType = "G1364-87201";
                    internalTray = "G1364-63123";
                    break;
                case "G1364F":
                    sampleTrans = "G1364-60019";
                    capillaryKit = "G1364-68602";
                    needleType = "G1367-87200";
                    internalTray = "G1364-63124";
                    break;
                case "G5664B":
                    sampleTrans = "G1364-60019";
                    capillaryKit = "G5664-68712";
                    needleType = "G5667-87200";
                    internalTray = "G1364-63124";
                    break;
                default:
                    sampleTrans = string.Empty;
                    capillaryKit = string.Empty;
                    needleType = string.Empty;
                    internalTray = string.Empty;
                    reply.AddError(Strings.ErrSetDefHWConfigOnUnsupportedDevice, true);
                    break;
            }
            // Succeeded is false only when the default branch added an error, so an unsupported
            // module is never sent empty values.
            if (reply.Succeeded)
            {
                // With setOnlyEmptyOnes set, each item is queried first, and only the empty ones
                // are written. Without it, all four items are overwritten.
                if (!setOnlyEmptyOnes || string.IsNullOrEmpty(SampleTrans)) reply.AddReply(SetConfiguration("SAMPLETRANS", sampleTrans));
                if (!setOnlyEmptyOnes || string.IsNullOrEmpty(CapillaryKit)) reply.AddReply(SetConfiguration("CAPILLARYKIT", capillaryKit));
                if (!setOnlyEmptyOnes || string.IsNullOrEmpty(NeedleType)) reply.AddReply(SetConfiguration("NEEDLETYPE", needleType));
                if (!setOnlyEmptyOnes || string.IsNullOrEmpty(InternalTray)) reply.AddReply(SetConfiguration("INTERNALTRAY", internalTray));
            }

            return reply;
        }

        private string QueryConfiguration(string item)
        {
            LCReplyData replyData = SendCommand("AFC:" + item + "?");
            // A rejected query is reported as an empty string, so it cannot be told apart from an
            // unset value.
            if (replyData.IsAcceptedCommand)
            {
                return replyData.Reply;
            }
            return string.Empty;
        }

        private LCReplyData SetConfiguration(string item, string value)
        {
            // The value is wrapped in single quotes. A value that contains a quote would break the
            // command syntax.
            return SendCommand("AFC:" + item + " '" + value + "'");
        }
        #endregion
    }
}
