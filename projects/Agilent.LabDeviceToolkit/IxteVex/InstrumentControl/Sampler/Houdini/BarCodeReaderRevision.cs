/*
 * Holds the bar code reader's revision state: whether it is available and compatible, the desired
 * revision pattern, and the installed and Linux revision strings. It is built either from explicit
 * values or from a device reply, whose first three string parameters supply the three revisions.
 */
using Agilent.LabDeviceToolkit.IO;

namespace IxteVex.InstrumentControl.Sampler.Houdini
{
    public class BarCodeReaderRevision
    {
        public bool IsAvailable { get; private set; }
        public bool IsCompatible { get; private set; }
        public string DesiredRevisionPattern { get; private set; }
        public string InstalledRevision { get; private set; }
        public string LinuxRevision { get; private set; }

        #region Constructors

        public BarCodeReaderRevision(bool isAvailable, bool isCompatible, string desiredRevisionPattern, string installedRevision, string linuxRevision)
        {
            IsAvailable = isAvailable;
            IsCompatible = isCompatible;
            DesiredRevisionPattern = desiredRevisionPattern;
            InstalledRevision = installedRevision;
            LinuxRevision = linuxRevision;
        }

        internal BarCodeReaderRevision(LCReplyData replyData)
        {
            // Code 31006 counts as available but not compatible. Any other code leaves
            // availability to IsAcceptedCommand and compatibility true, so a rejected reply with
            // another code gives unavailable yet compatible.
            IsAvailable = replyData.IsAcceptedCommand || replyData.CodeNumber == 31006;
            IsCompatible = replyData.CodeNumber != 31006;

            DesiredRevisionPattern = replyData.GetStringParam(0);
            InstalledRevision = replyData.GetStringParam(1);
            LinuxRevision = replyData.GetStringParam(2);
        }
        #endregion
    }
}
