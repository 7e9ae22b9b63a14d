/*
 * Reads identity, firmware versions and state from the modules of a connected instrument and
 * prepares firmware download tasks for them. Every device query goes through SendCommand, which
 * resolves a channel on the connector, sends a text command, adds reply-code descriptions from a
 * shared lookup driver and turns exceptions into an empty reply. A module identifier has the form
 * "TYPE:SERIAL", and "-R" in the type marks resident mode. Most methods switch between the main
 * and resident forms before they choose which query commands to send. The module list is read from
 * the connector's module-info hashtable by index. Static fields hold the shared trace dispatcher,
 * the firmware file provider and the state of one pending event wait, which the DataReceived
 * handler completes through an AutoResetEvent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// Holds only static members. Every caller therefore shares the fields below, including the
    /// firmware file location and the state of the pending event wait.
    /// </summary>
    public class FirmwareDownloadUtilities
    {
        /// <summary>
        /// Public, mutable global switch. When it is true, the resident CAN slave search in
        /// GetModulesInformation and IsDoSearchForResidentCanSlaves runs even when no module
        /// reports an empty target.
        /// </summary>
        public static bool SEARCH_FOR_CANSLAVES_ON_NON_LEONARDO_DEVICES = false;

        /// <summary>
        /// One provider is shared by all callers. GetFirmwareFiles changes its FilesLocation
        /// whenever another directory is passed, so the last directory passed decides what every
        /// caller sees.
        /// </summary>
        private static FirmwareFilesProvider firmwareFilesProvider = new FirmwareFilesProvider();
        private static TraceDispatcher traceDispatcher = new TraceDispatcher();
        /// <summary>
        /// A driver with no connection. It is used only as a lookup table for reply, diag, list,
        /// event and state-machine descriptions, and for LookupDriverDetails.
        /// </summary>
        private static IxteVexDevDrv dummyLcDeviceDriver = new IxteVexDevDrv(CultureInfo.CurrentUICulture);

        /// <summary>
        /// The entries of the current wait. InternSendAndWaitForEvent replaces this list and sets
        /// it back to null after the wait. The DataReceived handler reads it under
        /// mWaitForLCEventLock.
        /// </summary>
        private static List<LCEventData> mWaitForLCEventList = new List<LCEventData>();
        /// <summary>
        /// Chooses whether CheckWaitForEventList signals after every listed event has arrived
        /// (true) or after the first match (false). It is set at the start of each wait.
        /// </summary>
        private static bool mbWaitForAllLCEvents = true;
        /// <summary>
        /// Auto-reset, so one Set releases one WaitOne. It is reset before each wait so that a
        /// signal left over from an earlier wait is not taken for the new one.
        /// </summary>
        private static AutoResetEvent mWaitForLCEventSync = new AutoResetEvent(false);
        /// <summary>
        /// The event that completed the wait. InternSendAndWaitForEvent attaches it to the reply
        /// after the signal arrives.
        /// </summary>
        private static LCEventData mWaitForLCEventLastEvent = null;
        /// <summary>
        /// Guards the swap of mWaitForLCEventList against the handler that scans it on the
        /// receiving side.
        /// </summary>
        private static readonly object mWaitForLCEventLock = new object();

        internal static FirmwareFilesProvider FirmwareFilesProvider { get { return firmwareFilesProvider; } }

        public static TraceDispatcher TraceDispatcher { get { return traceDispatcher; } }

        /// <summary>
        /// The input is uppercased first, so both parts come out uppercase. It splits on ':', for
        /// example "g1311b:de12" gives "G1311B" and "DE12". Without a colon the whole string is the
        /// type and the serial is empty. Parts after a second colon are dropped. Null or empty
        /// input gives two empty strings.
        /// </summary>
        public static void SplitUniqueIdentifier(string moduleUniqueIdentifier, out string moduleType, out string moduleSerial)
        {
            if (String.IsNullOrEmpty(moduleUniqueIdentifier))
            {
                moduleType = string.Empty;
                moduleSerial = string.Empty;
            }
            else
            {
                moduleUniqueIdentifier = moduleUniqueIdentifier.ToUpper();

                string[] sp = moduleUniqueIdentifier.Split(new char[] { ':' });
                if (2 > sp.Length)
                {
                    moduleType = moduleUniqueIdentifier;
                    moduleSerial = string.Empty;
                }
                else
                {
                    moduleType = sp[0];
                    moduleSerial = sp[1];
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the identifier has no colon or is empty.
        /// </summary>
        public static string GetSerial(string moduleUniqueIdentifier)
        {
            string moduleType;
            string serial;

            FirmwareDownloadUtilities.SplitUniqueIdentifier(moduleUniqueIdentifier, out moduleType, out serial);
            return serial;
        }

        /// <summary>
        /// No case change is made here, unlike SplitUniqueIdentifier. A null argument becomes an
        /// empty field, so ("G1311B", null) gives "G1311B:".
        /// </summary>
        public static string CreateUniqueIdentifier(string moduleType, string moduleSerial)
        {
            return String.Format("{0}:{1}", moduleType, moduleSerial);
        }

        /// <summary>
        /// The "-R" test is case-insensitive and covers the whole string, serial included. Such
        /// input and null or empty input come back unchanged. Otherwise the split uppercases both
        /// parts, so "g1311b:de12" becomes "G1311B-R:DE12".
        /// </summary>
        public static string GetUniqueIdentifierResidentMode(string moduleUniqueIdentifier)
        {
            if (String.IsNullOrEmpty(moduleUniqueIdentifier) ||
                moduleUniqueIdentifier.ToUpper().Contains("-R"))
            {
                return moduleUniqueIdentifier;
            }

            string moduleType;
            string moduleSerial;
            FirmwareDownloadUtilities.SplitUniqueIdentifier(moduleUniqueIdentifier, out moduleType, out moduleSerial);

            return String.Format("{0}-R:{1}", moduleType, moduleSerial);
        }

        /// <summary>
        /// Input without "-R" is returned as given, not uppercased. Otherwise every "-R" is removed
        /// from the uppercased text, so "g1311b-r:de12" becomes "G1311B:DE12".
        /// </summary>
        public static string GetUniqueIdentifierMainMode(string moduleUniqueIdentifier)
        {
            if (String.IsNullOrEmpty(moduleUniqueIdentifier) ||
                !moduleUniqueIdentifier.ToUpper().Contains("-R"))
            {
                return moduleUniqueIdentifier;
            }

            return moduleUniqueIdentifier.ToUpper().Replace("-R", string.Empty);
        }

        /// <summary>
        /// Calls ToUpper before splitting, so the identifier must not be null. "G1311B-R:DE12"
        /// gives "G1311B".
        /// </summary>
        public static string GetModuleTypeMainMode(string moduleUniqueIdentifier)
        {
            string moduleType;
            string moduleSerial;
            FirmwareDownloadUtilities.SplitUniqueIdentifier(moduleUniqueIdentifier.ToUpper().Replace("-R", string.Empty), out moduleType, out moduleSerial);

            return moduleType;
        }

        public static List<string> LookupDriverDetails(IxteVexDevDrv.LookupDetailsTypes lookupDetailsType, string param)
        {
            return dummyLcDeviceDriver.LookupDetails(lookupDetailsType, param);
        }

        /// <summary>
        /// Creates a module object for the type, serial and family without a connection. The
        /// callers below read only its image and class name.
        /// </summary>
        public static LC1100Module GetDummyLC1100Module(string moduleType, string moduleSerial, string moduleFamily)
        {
            return IxteVexModuleFactory.CreateModule(CultureInfo.CurrentUICulture, moduleType, moduleSerial, moduleFamily);
        }

        /// <summary>
        /// Uses the module's specific image and falls back to the generic image when the specific
        /// one is null.
        /// </summary>
        public static Image GetModuleImage(string moduleType, string moduleSerial, string moduleFamily)
        {
            LC1100Module dummyModule = FirmwareDownloadUtilities.GetDummyLC1100Module(moduleType, moduleSerial, moduleFamily);
            if (dummyModule.ModuleImage != null)
            {
                return dummyModule.ModuleImage;
            }

            return dummyModule.ModuleImageGeneric;
        }

        public static string GetModuleClassName(string moduleType, string moduleSerial, string moduleFamily)
        {
            LC1100Module dummyModule = FirmwareDownloadUtilities.GetDummyLC1100Module(moduleType, moduleSerial, moduleFamily);
            return dummyModule.ModuleClassName;
        }

        /// <summary>
        /// Decides the CAN slave case only from the type pattern in IsLeonardoCanSlave, so no
        /// device query is needed for that decision.
        /// </summary>
        public static string GetWebAPIVersion(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            return FirmwareDownloadUtilities.GetWebAPIVersion(licopConnector, moduleUniqueIdentifier, FirmwareDownloadUtilities.IsLeonardoCanSlave(moduleUniqueIdentifier));
        }

        /// <summary>
        /// Gives the "WAPI?" reply, or a version-shaped marker string. CAN slaves get "0.0.0"
        /// without a query. Reply code 503 gives "-503.0.0", and any other rejection gives
        /// "-1.0.0". UpdateWebAPIVersion checks for the 503 marker literally.
        /// </summary>
        public static string GetWebAPIVersion(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, bool isCanSlave)
        {
            FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("    Determing web API version for module \"{0}\", isCanSlave={1}", moduleUniqueIdentifier, isCanSlave.ToString()), TraceEventType.Information, TraceLevel.Info);

            if (isCanSlave)
            {
                return "0.0.0";
            }

            // SendCommand never returns null, so the reply can be tested without a null check.
            LCReplyData replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "WAPI?", "IN");
            if (replyData.IsAcceptedCommand)
            {
                return replyData.Reply;
            }
            else if (503 == replyData.CodeNumber)
            {
                return "-503.0.0";
            }
            else
            {
                return "-1.0.0";
            }
        }

        /// <summary>
        /// Only modules whose target is "FUSION" (in any case) are handled. The marker "-503.0.0"
        /// is replaced depending on the main firmware version: revision 7.26 or 7.27 gives "1.0.0",
        /// and a version that cannot be parsed gives "0.0.0". Any other parsable version, for
        /// example 7.28, keeps "-503.0.0". Markers for other failures pass through unchanged.
        /// </summary>
        public static void UpdateWebAPIVersion(AgilentNETLICOPConnector licopConnector, FirmwareModuleInformation moduleInformation)
        {
            if (null == moduleInformation)
            {
                return;
            }

            if ("FUSION" != moduleInformation.Target.ToUpper())
            {
                return;
            }

            string s = FirmwareDownloadUtilities.GetWebAPIVersion(licopConnector, moduleInformation.ModuleUniqueIdentifier);
            if ("-503.0.0" == s)
            {
                string fw;
                int major;
                int minor;
                int build;
                if (FirmwareVersion.ParseVersion(moduleInformation.FirmwareVersionMain.Revision, moduleInformation.FirmwareVersionMain.BuildNumber, out fw, out major, out minor, out build))
                {
                    // With integer minors the bounds admit only 26 and 27.
                    if (7 == major && 25 < minor && 28 > minor)
                    {
                        // DDA BCR installation doesn't have "WAPI?" support. Assume version 1.0.0
                        s = "1.0.0";
                    }
                }
                else
                {
                    // PMB "WAPI?" failure is nevetheless deemed OK. Assume version 0.0.0
                    s = "0.0.0";
                }
            }

            // The value applied here is the real version, a substituted version or a marker
            // string.
            moduleInformation.WebAPIVersion.TryApplyVersion(s);
        }

        /// <summary>
        /// Like GetWebAPIVersion, this detects the CAN slave case from the type pattern alone.
        /// </summary>
        private static (bool isInBCRInstaller, string bcr, string bcrInstalled) GetBCRInformation(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            return FirmwareDownloadUtilities.GetBCRInformation(licopConnector, moduleUniqueIdentifier, FirmwareDownloadUtilities.IsLeonardoCanSlave(moduleUniqueIdentifier));
        }

        /// <summary>
        /// Accepted replies and those rejected with code 31006 both carry the version text. It is
        /// split on commas and each field is trimmed of spaces and quotes. Field 0 is the desired
        /// version and field 1 the installed one, so the reply needs at least two fields. For
        /// example "\"2.1.0\", \"2.0.0\"" gives ("2.1.0", "2.0.0"). The installer flag is true only
        /// for code 31006. Code 503 and other failures give marker strings shaped like versions.
        /// </summary>
        private static (bool isInBCRInstaller, string bcr, string bcrInstalled) GetBCRInformation(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, bool isCanSlave)
        {
            FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("    Determing BCR version for module \"{0}\", isCanSlave={1}", moduleUniqueIdentifier, isCanSlave.ToString()), TraceEventType.Information, TraceLevel.Info);

            if (isCanSlave)
            {
                return (false, "0.0.0", "0.0.0");
            }

            LCReplyData replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "BCR:REV?", "IN");
            if (replyData.IsAcceptedCommand || 31006 == replyData.CodeNumber)
            {
                string[] t = replyData.Reply.Split(new[] { ',' }).Select(v => v.Trim().Trim(new[] { '"' })).ToArray();
                return (replyData.CodeNumber == 31006, t[0], t[1]);
            }
            else if (503 == replyData.CodeNumber)
            {
                return (false, "-503.0.0", "-503.0.0");
            }
            else
            {
                return (false, "-1.0.0", "-1.0.0");
            }
        }

        /// <summary>
        /// Only "FUSION" targets are queried. The main-mode identifier is used, so a module
        /// reported in resident mode is still asked under its main identifier. The three results
        /// are stored on the module record. GetFirmwareDownloadModulesInformation then reads
        /// IsSpecificVersionUpdateRequired to decide whether a specific download task is built.
        /// </summary>
        public static void UpdateSpecificVersion(AgilentNETLICOPConnector licopConnector, FirmwareModuleInformation moduleInformation)
        {
            if (moduleInformation == null)
            {
                return;
            }

            if (moduleInformation.Target.ToUpper() != "FUSION")
            {
                return;
            }

            var bcrInformation = GetBCRInformation(licopConnector, GetUniqueIdentifierMainMode(moduleInformation.ModuleUniqueIdentifier));
            moduleInformation.IsSpecificVersionUpdateRequired = bcrInformation.isInBCRInstaller;
            moduleInformation.SpecificVersionDesired.TryApplyVersion(bcrInformation.bcr);
            moduleInformation.SpecificVersionInstalled.TryApplyVersion(bcrInformation.bcrInstalled);

            FirmwareDownloadUtilities.SendTraceMessage(licopConnector, "Module " + moduleInformation.ModuleUniqueIdentifier + " specific firmware information: " +
                String.Format("IsSpecificVersionUpdateRequired={0}; ", moduleInformation.IsSpecificVersionUpdateRequired) +
                String.Format("SpecificVersionDesired={0}; ", moduleInformation.SpecificVersionDesired) +
                String.Format("SpecificVersionInstalled={0}; ", moduleInformation.SpecificVersionInstalled),
                TraceEventType.Information, TraceLevel.Info);
        }

        /// <summary>
        /// This overload queries the device to decide whether the module is a CAN slave. It does
        /// not skip the existence check, so the module list is read and compared before any version
        /// query.
        /// </summary>
        public static void GetFirmwareVersions(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier,
                                               out FirmwareVersion firmwareVersionMain,
                                               out FirmwareVersion firmwareVersionResident,
                                               out FirmwareVersion firmwareVersionWeb)
        {
            FirmwareDownloadUtilities.GetFirmwareVersions(licopConnector, moduleUniqueIdentifier,
                                                          false, FirmwareDownloadUtilities.IsCANSlave(licopConnector, moduleUniqueIdentifier),
                                                          out firmwareVersionMain,
                                                          out firmwareVersionResident,
                                                          out firmwareVersionWeb);
        }

        /// <summary>
        /// First decides whether the module answers in main or resident mode, then picks the query
        /// commands for that mode. Main, resident and web firmware are read in that order, and each
        /// uses the commands chosen here. A command left empty means its version is not queried,
        /// and that part only gets a "Don't know how" trace. If the module is found in neither
        /// mode, all three outputs stay empty.
        /// </summary>
        public static void GetFirmwareVersions(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier,
                                               bool skipModuleExists, bool isCanSlave,
                                               out FirmwareVersion firmwareVersionMain,
                                               out FirmwareVersion firmwareVersionResident,
                                               out FirmwareVersion firmwareVersionWeb)
        {
            string channel = "IN";
            string wirevisionMain = string.Empty;
            string wbuildMain = string.Empty;
            string wirevisionResident = string.Empty;
            string wbuildResident = string.Empty;
            string wirevisionWeb = string.Empty;
            string wbuildWeb = string.Empty;

            // All three outputs start as empty versions, so callers always receive objects even
            // when no query runs.
            firmwareVersionMain = new FirmwareVersion(string.Empty, string.Empty);
            firmwareVersionResident = new FirmwareVersion(string.Empty, string.Empty);
            firmwareVersionWeb = new FirmwareVersion(string.Empty, string.Empty);

            bool bMain = false;
            // With skipModuleExists, the mode comes only from "-R" in the identifier passed in.
            // GetFirmwareDownloadModulesInformation uses this because it has already read the
            // module list.
            if (skipModuleExists)
            {
                bMain = !FirmwareDownloadUtilities.IsResidentSystemActive(moduleUniqueIdentifier);
                moduleUniqueIdentifier = FirmwareDownloadUtilities.GetUniqueIdentifierMainMode(moduleUniqueIdentifier);
            }
            else
            {
                // Otherwise the main-mode identifier must appear in the instrument's module list
                // for main mode to be assumed.
                moduleUniqueIdentifier = FirmwareDownloadUtilities.GetUniqueIdentifierMainMode(moduleUniqueIdentifier);
                bMain = FirmwareDownloadUtilities.ModuleExists(licopConnector, moduleUniqueIdentifier, false);
            }

            if (bMain)
            {
                // A CAN slave in main mode is read over the "CS_IO" channel with only REV? and
                // BLDN?. Its resident and web versions stay empty.
                if (isCanSlave)
                {
                    channel = "CS_IO";
                    wirevisionMain = "REV?";
                    wbuildMain = "BLDN?";
                    wirevisionResident = string.Empty;
                    wbuildResident = string.Empty;
                    wirevisionWeb = string.Empty;
                    wbuildWeb = string.Empty;
                }
                else
                {
                    channel = "IN";
                    wirevisionMain = "REV?";
                    wbuildMain = "BLDN?";
                    wirevisionResident = "AREV?";
                    wbuildResident = "ABLD?";
                    wirevisionWeb = "WREV?";
                    wbuildWeb = "WBLD?";
                }
            }
            else
            {
                // In resident mode the roles swap: the running firmware answers REV? and BLDN?
                // with its resident version, and AREV? and ABLD? with the main version. Web files
                // use WAREV? and WABLD?. This branch always uses the "IN" channel, whatever
                // isCanSlave says.
                moduleUniqueIdentifier = FirmwareDownloadUtilities.GetUniqueIdentifierResidentMode(moduleUniqueIdentifier);
                if (skipModuleExists || FirmwareDownloadUtilities.ModuleExists(licopConnector, moduleUniqueIdentifier, false))
                {
                    channel = "IN";
                    wirevisionMain = "AREV?";
                    wbuildMain = "ABLD?";
                    wirevisionResident = "REV?";
                    wbuildResident = "BLDN?";
                    wirevisionWeb = "WAREV?";
                    wbuildWeb = "WABLD?";
                }
            }

            LCReplyData replyData;
            if (!String.IsNullOrEmpty(wirevisionMain))
            {
                // A reply of type ReplyImpossible gets exactly one retry with the same command
                // before it is evaluated.
                replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, wirevisionMain, channel);
                if ((null != replyData) && LCReplyData.ReplyType.ReplyImpossible == replyData.Type)
                {
                    replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, wirevisionMain, channel);
                }

                // The build number is queried only after an accepted, non-empty revision. The
                // revision loses its double quotes. The build number also loses square brackets,
                // so "[0123]" becomes "0123".
                if (null != replyData && replyData.IsAcceptedCommand && !string.IsNullOrEmpty(replyData.Reply))
                {
                    firmwareVersionMain.Revision = replyData.Reply.Trim(new char[] { '"' });

                    replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, wbuildMain, channel);
                    if (null != replyData && replyData.IsAcceptedCommand && !string.IsNullOrEmpty(replyData.Reply))
                    {
                        firmwareVersionMain.BuildNumber = replyData.Reply.Trim(new char[] { '"', '[', ']' });
                    }
                    else
                    {
                        FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Could not read main firmware build number from module \"{0}\"", moduleUniqueIdentifier), TraceEventType.Warning, TraceLevel.Warning);
                    }
                }
                else
                {
                    // Only code 503 marks the main version as not determinable. Other failures set
                    // the same "?.??.??" placeholder but leave IsNotDeterminable unchanged.
                    if (null != replyData && 503 == replyData.CodeNumber)
                    {
                        firmwareVersionMain.Revision = "?.??.??";
                        firmwareVersionMain.IsNotDeterminable = true;

                        FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Syntax error while trying to read main firmware revision number from module \"{0}\"", moduleUniqueIdentifier), TraceEventType.Warning, TraceLevel.Warning);
                    }
                    else
                    {
                        firmwareVersionMain.Revision = "?.??.??";

                        FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Could not read main firmware revision number from module \"{0}\"", moduleUniqueIdentifier), TraceEventType.Warning, TraceLevel.Warning);
                    }
                }
            }
            else
            {
                FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Don't know how to read main firmware revision of module \"{0}\".", moduleUniqueIdentifier), TraceEventType.Warning, TraceLevel.Warning);
            }

            if (!String.IsNullOrEmpty(wirevisionResident))
            {
                replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, wirevisionResident, channel);
                if ((null != replyData) && LCReplyData.ReplyType.ReplyImpossible == replyData.Type)
                {
                    replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, wirevisionResident, channel);
                }

                if (null != replyData && replyData.IsAcceptedCommand && !string.IsNullOrEmpty(replyData.Reply))
                {
                    // Some resident replies carry a prefix before a comma. Only the text after the
                    // first comma is kept, so x,"A.02.10" gives A.02.10.
                    if (0 <= replyData.Reply.IndexOf(",", StringComparison.OrdinalIgnoreCase))
                    {
                        firmwareVersionResident.Revision = replyData.Reply.Substring(replyData.Reply.IndexOf(",", StringComparison.OrdinalIgnoreCase) + 1).Trim(new char[] { '"' });
                    }
                    else
                    {
                        firmwareVersionResident.Revision = replyData.Reply.Trim(new char[] { '"' });
                    }

                    replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, wbuildResident, channel);
                    if (null != replyData && replyData.IsAcceptedCommand && !string.IsNullOrEmpty(replyData.Reply))
                    {
                        firmwareVersionResident.BuildNumber = replyData.Reply.Trim(new char[] { '"', '[', ']' });
                    }
                    else
                    {
                        FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Could not read resident firmware build number from module \"{0}\"", moduleUniqueIdentifier), TraceEventType.Warning, TraceLevel.Warning);
                    }
                }
                else
                {
                    if (null != replyData && 503 == replyData.CodeNumber)
                    {
                        firmwareVersionResident.Revision = "?.??.??";
                        firmwareVersionResident.IsNotDeterminable = true;

                        FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Syntax error while trying to read resident firmware revision number from module \"{0}\"", moduleUniqueIdentifier), TraceEventType.Warning, TraceLevel.Warning);
                    }
                    else
                    {
                        firmwareVersionResident.Revision = "?.??.??";

                        FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Could not read resident firmware revision number from module \"{0}\"", moduleUniqueIdentifier), TraceEventType.Warning, TraceLevel.Warning);
                    }
                }
            }
            else
            {
                FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Don't know how to read resident firmware revision of module \"{0}\".", moduleUniqueIdentifier), TraceEventType.Warning, TraceLevel.Warning);
            }

            // For web files the build number is read before the revision. A missing, rejected or
            // empty reply, or one containing "0000", marks the web version as not determinable.
            // The revision query is then skipped. "0000" is traced as an informational "no web
            // files", and other failures as warnings.
            if (!String.IsNullOrEmpty(wirevisionWeb))
            {
                replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, wbuildWeb, channel);
                if (null == replyData || !replyData.IsAcceptedCommand || String.IsNullOrEmpty(replyData.Reply) || replyData.Reply.Contains("0000"))
                {
                    firmwareVersionWeb.Revision = "?.??.??";
                    firmwareVersionWeb.IsNotDeterminable = true;

                    if (replyData.Reply.Contains("0000"))
                    {
                        FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("There are no web files installed on module \"{0}\"", moduleUniqueIdentifier), TraceEventType.Information, TraceLevel.Info);
                    }
                    else
                    {
                        FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Could not read web files build number from module \"{0}\": {1}", moduleUniqueIdentifier, null == replyData ? "Reply is null" : replyData.UnParsed), TraceEventType.Warning, TraceLevel.Warning);
                    }
                }
                else
                {
                    firmwareVersionWeb.BuildNumber = replyData.Reply.Trim(new char[] { '"', '[', ']' });
                    firmwareVersionWeb.IsNotDeterminable = false;
                }

                if (!firmwareVersionWeb.IsNotDeterminable)
                {
                    replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, wirevisionWeb, channel);
                    if ((null != replyData) && LCReplyData.ReplyType.ReplyImpossible == replyData.Type)
                    {
                        replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, wirevisionWeb, channel);
                    }

                    if (null != replyData && replyData.IsAcceptedCommand && !string.IsNullOrEmpty(replyData.Reply))
                    {
                        firmwareVersionWeb.Revision = replyData.Reply.Trim(new char[] { '"' });
                        if (!string.IsNullOrEmpty(firmwareVersionWeb.Revision))
                        {
                            // A web revision that does not start with a letter gets the first
                            // character of the main revision and a dot in front of it. Main
                            // "B.06.30" with web "01.05" gives "B.01.05". A main placeholder
                            // "?.??.??" gives "?.01.05", which UpdateFirmwareVersions later
                            // detects through the "?". An empty main revision leaves the web
                            // revision as read.
                            if (!Char.IsLetter(firmwareVersionWeb.Revision[0]))
                            {
                                if (!string.IsNullOrEmpty(firmwareVersionMain.Revision))
                                {
                                    firmwareVersionWeb.Revision = String.Format("{0}.{1}", firmwareVersionMain.Revision[0], firmwareVersionWeb.Revision);
                                }
                                else
                                {
                                    // use web version as such
                                }
                            }
                        }
                    }
                    else
                    {
                        if (null != replyData && 503 == replyData.CodeNumber)
                        {
                            firmwareVersionWeb.Revision = "?.??.??";
                            firmwareVersionWeb.IsNotDeterminable = true;

                            FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Syntax error while trying to read web files revision number from module \"{0}\"", moduleUniqueIdentifier), TraceEventType.Warning, TraceLevel.Warning);
                        }
                        else
                        {
                            firmwareVersionWeb.Revision = "?.??.??";
                            firmwareVersionWeb.IsNotDeterminable = true;

                            FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Could not read web files revision number from module \"{0}\"", moduleUniqueIdentifier), TraceEventType.Warning, TraceLevel.Warning);
                        }
                    }
                }
            }
            else
            {
                FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Don't know how to read web files revision of module \"{0}\".", moduleUniqueIdentifier), TraceEventType.Warning, TraceLevel.Warning);
            }
        }

        /// <summary>
        /// Reads the companion firmware with the same retry, trimming and 503 handling as the main
        /// version. In main mode it uses WREV? and WBLD?, and in resident mode AREV? and ABLD?.
        /// Unlike the web path in GetFirmwareVersions, it has no "0000" check and adds no letter
        /// prefix. If the module is found in neither mode, nothing is queried and the output stays
        /// empty.
        /// </summary>
        public static void GetCompanionFirmwareVersion(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier,
                                                       out FirmwareVersion firmwareVersionCompanion)
        {
            moduleUniqueIdentifier = FirmwareDownloadUtilities.GetUniqueIdentifierMainMode(moduleUniqueIdentifier);

            string channel = "IN";
            string wirevisionCompanion = string.Empty;
            string wbuildCompanion = string.Empty;

            firmwareVersionCompanion = new FirmwareVersion(string.Empty, string.Empty);

            bool bMain = FirmwareDownloadUtilities.ModuleExists(licopConnector, moduleUniqueIdentifier, false);
            if (bMain)
            {
                channel = "IN";
                wirevisionCompanion = "WREV?";
                wbuildCompanion = "WBLD?";
            }
            else
            {
                moduleUniqueIdentifier = FirmwareDownloadUtilities.GetUniqueIdentifierResidentMode(moduleUniqueIdentifier);
                if (FirmwareDownloadUtilities.ModuleExists(licopConnector, moduleUniqueIdentifier, false))
                {
                    channel = "IN";
                    wirevisionCompanion = "AREV?";
                    wbuildCompanion = "ABLD?";
                }
            }

            LCReplyData replyData;
            if (!String.IsNullOrEmpty(wirevisionCompanion))
            {
                replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, wirevisionCompanion, channel);
                if ((null != replyData) && LCReplyData.ReplyType.ReplyImpossible == replyData.Type)
                {
                    replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, wirevisionCompanion, channel);
                }

                if (null != replyData && replyData.IsAcceptedCommand && !string.IsNullOrEmpty(replyData.Reply))
                {
                    firmwareVersionCompanion.Revision = replyData.Reply.Trim(new char[] { '"' });

                    replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, wbuildCompanion, channel);
                    if (null != replyData && replyData.IsAcceptedCommand && !string.IsNullOrEmpty(replyData.Reply))
                    {
                        firmwareVersionCompanion.BuildNumber = replyData.Reply.Trim(new char[] { '"', '[', ']' });
                    }
                    else
                    {
                        FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Could not read companion firmware build number from module \"{0}\"", moduleUniqueIdentifier), TraceEventType.Warning, TraceLevel.Warning);
                    }
                }
                else
                {
                    if (null != replyData && 503 == replyData.CodeNumber)
                    {
                        firmwareVersionCompanion.Revision = "?.??.??";
                        firmwareVersionCompanion.IsNotDeterminable = true;

                        FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Syntax error while trying to read companion firmware revision number from module \"{0}\"", moduleUniqueIdentifier), TraceEventType.Warning, TraceLevel.Warning);
                    }
                    else
                    {
                        firmwareVersionCompanion.Revision = "?.??.??";

                        FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Could not read companion firmware revision number from module \"{0}\"", moduleUniqueIdentifier), TraceEventType.Warning, TraceLevel.Warning);
                    }
                }
            }
            else
            {
                FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Don't know how to read companion firmware revision of module \"{0}\".", moduleUniqueIdentifier), TraceEventType.Warning, TraceLevel.Warning);
            }
        }

        /// <summary>
        /// Re-reads all versions with the existence check and copies revision and build into the
        /// objects passed in, so every holder of those references sees the new values. A part is
        /// copied only when its new revision is non-empty and the target object is not null.
        /// Unreadable parts still carry "?.??.??", so they do overwrite old values. Only the web
        /// part gets IsNotDeterminable recomputed.
        /// </summary>
        public static void UpdateFirmwareVersions(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, bool isCanSlave,
                                                  FirmwareVersion firmwareVersionMain,
                                                  FirmwareVersion firmwareVersionResident,
                                                  FirmwareVersion firmwareVersionWeb)
        {
            FirmwareVersion fwMain;
            FirmwareVersion fwResident;
            FirmwareVersion fwWeb;
            FirmwareDownloadUtilities.GetFirmwareVersions(licopConnector, moduleUniqueIdentifier, false, isCanSlave, out fwMain, out fwResident, out fwWeb);

            if (!String.IsNullOrEmpty(fwMain.Revision) && null != firmwareVersionMain)
            {
                string s = String.Format("Reading main firmware version for module \"{0}\". Old value: {1}, ", moduleUniqueIdentifier, firmwareVersionMain.ToString());
                firmwareVersionMain.Revision = fwMain.Revision;
                firmwareVersionMain.BuildNumber = fwMain.BuildNumber;
                s += String.Format("new value: {1}", moduleUniqueIdentifier, firmwareVersionMain.ToString());

                FirmwareDownloadUtilities.SendTraceMessage(licopConnector, s, TraceEventType.Information, TraceLevel.Info);
            }

            if (!String.IsNullOrEmpty(fwResident.Revision) && null != firmwareVersionResident)
            {
                string s = String.Format("Reading resident firmware version for module \"{0}\". Old value: {1}, ", moduleUniqueIdentifier, firmwareVersionResident.ToString());
                firmwareVersionResident.Revision = fwResident.Revision;
                firmwareVersionResident.BuildNumber = fwResident.BuildNumber;
                s += String.Format("new value: {1}", moduleUniqueIdentifier, firmwareVersionResident.ToString());

                FirmwareDownloadUtilities.SendTraceMessage(licopConnector, s, TraceEventType.Information, TraceLevel.Info);
            }

            if (!String.IsNullOrEmpty(fwWeb.Revision) && null != firmwareVersionWeb)
            {
                string s = String.Format("Reading web files version for module \"{0}\". Old value: {1}, ", moduleUniqueIdentifier, firmwareVersionWeb.ToString());
                firmwareVersionWeb.Revision = fwWeb.Revision;
                firmwareVersionWeb.BuildNumber = fwWeb.BuildNumber;
                // A "?" anywhere in the formatted web version, such as a placeholder or a prefixed
                // "?.01.05", marks it as not determinable.
                firmwareVersionWeb.IsNotDeterminable = fwWeb.FormattedValue.Contains("?");
                s += String.Format("new value: {1}", moduleUniqueIdentifier, firmwareVersionWeb.ToString());

                FirmwareDownloadUtilities.SendTraceMessage(licopConnector, s, TraceEventType.Information, TraceLevel.Info);
            }
        }

        /// <summary>
        /// Passes the stored IsCanSlave flag, so no device query is spent on the CAN slave
        /// decision.
        /// </summary>
        public static void UpdateFirmwareVersions(AgilentNETLICOPConnector licopConnector, FirmwareModuleInformation moduleInformation)
        {
            if (null == moduleInformation)
            {
                return;
            }

            FirmwareDownloadUtilities.UpdateFirmwareVersions(licopConnector, moduleInformation.ModuleUniqueIdentifier, moduleInformation.IsCanSlave,
                                                             moduleInformation.FirmwareVersionMain,
                                                             moduleInformation.FirmwareVersionResident,
                                                             moduleInformation.FirmwareVersionWeb);
        }

        /// <summary>
        /// Returns the "HOST?" reply exactly as received, untrimmed, and only for records marked as
        /// hosted modules. Every other case, including a rejected reply, gives an empty string.
        /// </summary>
        public static string GetHostModuleUniqueIdentifier(AgilentNETLICOPConnector licopConnector, FirmwareModuleInformation hostedModuleInformation)
        {
            if (null == licopConnector || null == hostedModuleInformation || !hostedModuleInformation.IsHostedModule)
            {
                return string.Empty;
            }

            var lcReply = FirmwareDownloadUtilities.SendCommand(licopConnector, hostedModuleInformation.ModuleUniqueIdentifier, "HOST?", "IN");
            if (lcReply.IsAcceptedCommand)
            {
                FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Found host module: {0}", lcReply.Reply), TraceEventType.Information, TraceLevel.Info);
                return lcReply.Reply;
            }

            return string.Empty;
        }

        /// <summary>
        /// The identifier comparison ignores case. The result is null when the driver is missing or
        /// disconnected, or when no module matches.
        /// </summary>
        public static LC1100Module FindLC1100Module(IxteVexDevDrv lcDeviceDriver, string moduleUniqueIdentifier)
        {
            if (null == lcDeviceDriver || null == lcDeviceDriver.Connection || !lcDeviceDriver.Connection.Connected)
            {
                return null;
            }

            LC1100Module lcModule_Found = lcDeviceDriver.Modules.Find(delegate(LC1100Module module)
            {
                return 0 == String.Compare(moduleUniqueIdentifier, module.ModuleUniqueIdentifier, true);
            });

            return lcModule_Found;
        }

        /// <summary>
        /// Returns the first module flagged as cluster access point, or null. The driver must not
        /// be null.
        /// </summary>
        public static LC1100Module FindClusterAccessPoint(IxteVexDevDrv lcDeviceDriver)
        {
            foreach (LC1100Module lcModule in lcDeviceDriver.Modules)
            {
                if (lcModule.IsClusterAccessPoint)
                {
                    return lcModule;
                }
            }
            return null;
        }

        public static List<string> FindResidentModules(AgilentNETLICOPConnector licopConnector, bool includeResidentSlaves)
        {
            return FindResidentModules(licopConnector, null, includeResidentSlaves);
        }

        /// <summary>
        /// Lists identifiers that contain "-R", in resident mode. The list is taken from the
        /// supplied records or, when none are given, read from the instrument. A resident CAN
        /// slave, when searched for and found, is put first, whether or not its own identifier
        /// contains "-R". The slave search asks the first module with an empty target, or else the
        /// first listed module.
        /// </summary>
        public static List<string> FindResidentModules(AgilentNETLICOPConnector licopConnector, List<FirmwareModuleInformation> modulesInformation, bool includeResidentSlaves)
        {
            List<string> moduleUniqueIdentifiers = new List<string>();
            if (null == licopConnector)
            {
                return moduleUniqueIdentifiers;
            }

            List<string> moduleUniqueIdentifiersMain;
            List<string> leonardoModuleUniqueIdentifiers;
            if (null == modulesInformation || 0 == modulesInformation.Count)
            {
                moduleUniqueIdentifiersMain = FirmwareDownloadUtilities.GetModuleUniqueIdentifiers(licopConnector, false, false, out leonardoModuleUniqueIdentifiers);
            }
            else
            {
                moduleUniqueIdentifiersMain = new List<string>();
                leonardoModuleUniqueIdentifiers = new List<string>();
                foreach (FirmwareModuleInformation moduleInformation in modulesInformation)
                {
                    moduleUniqueIdentifiersMain.Add(moduleInformation.ModuleUniqueIdentifier);
                    if (moduleInformation.IsLeonardo)
                    {
                        leonardoModuleUniqueIdentifiers.Add(moduleInformation.ModuleUniqueIdentifier);
                    }
                }
            }

            if (includeResidentSlaves && FirmwareDownloadUtilities.IsDoSearchForResidentCanSlaves(leonardoModuleUniqueIdentifiers.Count))
            {
                if (0 < moduleUniqueIdentifiersMain.Count)
                {
                    string canslave = FirmwareDownloadUtilities.FindResidentSlaveModuleIdentifier(licopConnector, 0 < leonardoModuleUniqueIdentifiers.Count ? leonardoModuleUniqueIdentifiers[0] : moduleUniqueIdentifiersMain[0]);
                    if (!string.IsNullOrEmpty(canslave))
                    {
                        moduleUniqueIdentifiers.Add(canslave);
                    }
                }
            }

            foreach (string moduleUniqueIdentifier in moduleUniqueIdentifiersMain)
            {
                if (FirmwareDownloadUtilities.IsResidentSystemActive(moduleUniqueIdentifier))
                {
                    moduleUniqueIdentifiers.Add(moduleUniqueIdentifier);
                }
            }

            return moduleUniqueIdentifiers;
        }

        /// <summary>
        /// Missing arguments give a ReplyImpossible reply, and nothing is sent. A channel ID that
        /// cannot be resolved is traced, and a fresh LCReplyData is returned. Otherwise the reply
        /// gets a description of its code, plus item descriptions when it carries diag or list
        /// data. Exceptions are traced and give a fresh LCReplyData. Because of all this the method
        /// never returns null, which callers rely on.
        /// </summary>
        public static LCReplyData SendCommand(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, string command, string channelName)
        {
            LCReplyData replyData;
            if (null == licopConnector || String.IsNullOrEmpty(moduleUniqueIdentifier) || String.IsNullOrEmpty(command) || String.IsNullOrEmpty(channelName))
            {
                replyData = new LCReplyData();
                replyData.Type = LCReplyData.ReplyType.ReplyImpossible;

                return replyData;
            }

            try
            {
                string channelID = licopConnector.GetSendChannelID(moduleUniqueIdentifier, channelName);
                if (!string.IsNullOrEmpty(channelID))
                {
                    replyData = (LCReplyData)licopConnector.SendData(command, channelID);
                }
                else
                {
                    replyData = null;
                    FirmwareDownloadUtilities.SendTraceMessage(licopConnector, string.Format("GetSendChannelID(\"{0}\", \"{1}\") returned empty channelID", moduleUniqueIdentifier, channelName), TraceEventType.Warning, TraceLevel.Warning);
                }
                if (null != replyData)
                {
                    replyData.CodeDescription = dummyLcDeviceDriver.LookupDescription(IxteVexDevDrv.LookupTypes.Replies,
                                                                                      replyData.CodeNumber.ToString(), string.Empty);
                    replyData.CodeDescriptionLocalized = dummyLcDeviceDriver.LookupDescriptionLocalized(IxteVexDevDrv.LookupTypes.Replies,
                                                                                                        replyData.CodeNumber.ToString(), string.Empty);
                    if (null != replyData.AdditionalLabDeviceData)
                    {
                        // The query "ST?" or "STAL?" returns a diag list where each item has a description
                        if (replyData.AdditionalLabDeviceData is LCDiagData)
                        {
                            LCDiagData diagData = (LCDiagData)replyData.AdditionalLabDeviceData;
                            foreach (LCDiagDataRecord diagDataRecord in diagData.Data)
                            {
                                diagDataRecord.ItemDescription = dummyLcDeviceDriver.LookupDescription(IxteVexDevDrv.LookupTypes.DiagBuffers,
                                                                                                        diagDataRecord.Item, string.Empty);
                                diagDataRecord.ItemDescriptionLocalized = dummyLcDeviceDriver.LookupDescriptionLocalized(IxteVexDevDrv.LookupTypes.DiagBuffers,
                                                                                                                          diagDataRecord.Item, string.Empty);
                            }
                        }
                        // The STOP? query returns a list that should be a "diag list" but does not follow a uniform pattern. Some items are not in the lookup table at all
                        else if (replyData.AdditionalLabDeviceData is LCListData)
                        {
                            LCListData listData = (LCListData)replyData.AdditionalLabDeviceData;
                            foreach (LCListDataRecord listDataRecord in listData.Data)
                            {
                                listDataRecord.ItemDescription = dummyLcDeviceDriver.LookupDescription(IxteVexDevDrv.LookupTypes.ListBuffers,
                                                                                                        listDataRecord.Item, string.Empty);
                                listDataRecord.ItemDescriptionLocalized = dummyLcDeviceDriver.LookupDescriptionLocalized(IxteVexDevDrv.LookupTypes.ListBuffers,
                                                                                                                          listDataRecord.Item, string.Empty);
                            }
                        }
                    }
                }
                else
                {
                    replyData = new LCReplyData();
                }
            }
            catch (Exception e)
            {
                FirmwareDownloadUtilities.SendTraceMessage(licopConnector, e.Message, TraceEventType.Error, TraceLevel.Error);
                replyData = new LCReplyData();
            }

            return replyData;
        }

        /// <summary>
        /// Unpacks the command object's module, command text and channel name, and uses the main
        /// overload with them.
        /// </summary>
        public static LCReplyData SendCommand(AgilentNETLICOPConnector licopConnector,
                                              LicopCommand licopCommand)
        {
            return FirmwareDownloadUtilities.SendCommand(licopConnector, licopCommand.ModuleUniqueIdentifier, licopCommand.Command, licopCommand.ChannelName);
        }

        /// <summary>
        /// The resident CAN slave lookup is enabled only when the identifier contains "1156" or
        /// "1390". For all other identifiers that stage is skipped. The identifier must not be null
        /// here, because Contains runs before the inner null check.
        /// </summary>
        public static bool ModuleExists(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, bool ignoreXFERMode)
        {
            string foundModuleUniqueIdentifier;
            string foundCorrespondingITypIntegralModuleUniqueIdentifier;

            return FirmwareDownloadUtilities.ModuleExists(licopConnector, moduleUniqueIdentifier, ignoreXFERMode,
                                                          !moduleUniqueIdentifier.Contains("1156") &&
                                                          !moduleUniqueIdentifier.Contains("1390"),
                                                          out foundModuleUniqueIdentifier,
                                                          out foundCorrespondingITypIntegralModuleUniqueIdentifier);
        }

        /// <summary>
        /// Tries three matches in order. First a direct match in the module list, exact or ignoring
        /// "-R". Then the resident CAN slave identifier. Then the integral identifier built from
        /// each listed module's ITYP? reply. The search identifier is uppercased first. The second
        /// out value holds the last integral identifier computed, even when the result is false.
        /// </summary>
        public static bool ModuleExists(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, bool ignoreXFERMode, bool ignoreResidentCanSlave,
                                        out string foundModuleUniqueIdentifier,
                                        out string foundCorrespondingITypIntegralModuleUniqueIdentifier)
        {
            foundModuleUniqueIdentifier = string.Empty;
            foundCorrespondingITypIntegralModuleUniqueIdentifier = string.Empty;
            if (null == licopConnector ||
                String.IsNullOrEmpty(moduleUniqueIdentifier))
            {
                return false;
            }

            moduleUniqueIdentifier = moduleUniqueIdentifier.ToUpper();


            List<string> leonardoModuleUniqueIdentifiers;
            List<string> moduleUniqueIdentifiers = FirmwareDownloadUtilities.GetModuleUniqueIdentifiers(licopConnector, false, false, out leonardoModuleUniqueIdentifiers);


            foundModuleUniqueIdentifier = FirmwareDownloadUtilities.FindModuleUniqueIdentifier(moduleUniqueIdentifiers, moduleUniqueIdentifier, ignoreXFERMode);
            if (!String.IsNullOrEmpty(foundModuleUniqueIdentifier))
            {
                return true;
            }


            // The slave and integral identifiers are built without "-R", so the search form is
            // stripped before they are compared when XFER mode is ignored.
            if (ignoreXFERMode)
            {
                moduleUniqueIdentifier = moduleUniqueIdentifier.Replace("-R", string.Empty);
            }

            if (!ignoreResidentCanSlave && 0 < moduleUniqueIdentifiers.Count)
            {
                // The slave lookup runs when a module has an empty target, when XFER mode is
                // ignored, or when the search identifier is still in resident form.
                if (0 < leonardoModuleUniqueIdentifiers.Count || ignoreXFERMode || FirmwareDownloadUtilities.IsResidentSystemActive(moduleUniqueIdentifier))
                {
                    string canslave = FirmwareDownloadUtilities.FindResidentSlaveModuleIdentifier(licopConnector, 0 < leonardoModuleUniqueIdentifiers.Count ? leonardoModuleUniqueIdentifiers[0] : moduleUniqueIdentifiers[0]);
                    if (moduleUniqueIdentifier == canslave)
                    {
                        foundModuleUniqueIdentifier = moduleUniqueIdentifier;
                        return true;
                    }
                }
            }

            // Every listed module costs a CAN slave check and an ITYP? query here, so this stage
            // is the slowest part of ModuleExists.
            foreach (string temp in moduleUniqueIdentifiers)
            {
                foundCorrespondingITypIntegralModuleUniqueIdentifier = GetCorrespondingITypIntegralModuleUniqueIdentifier(licopConnector, temp);
                if (moduleUniqueIdentifier == foundCorrespondingITypIntegralModuleUniqueIdentifier)
                {
                    foundModuleUniqueIdentifier = temp;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first matching entry, or null when none matches. With ignoreXFERMode both
        /// sides are compared in main form, so "G1311B-R:DE12" in the list matches a search for
        /// "G1311B:DE12". Otherwise the comparison is exact and case-sensitive.
        /// </summary>
        public static string FindModuleUniqueIdentifier(List<string> moduleUniqueIdentifiers, string moduleUniqueIdentifierToSearchFor, bool ignoreXFERMode)
        {
            return moduleUniqueIdentifiers.Find(delegate (String temp)
                {
                    if (ignoreXFERMode)
                    {
                        return FirmwareDownloadUtilities.GetUniqueIdentifierMainMode(temp) == FirmwareDownloadUtilities.GetUniqueIdentifierMainMode(moduleUniqueIdentifierToSearchFor);
                    }
                    else
                    {
                        return temp == moduleUniqueIdentifierToSearchFor;
                    }
                });
        }

        /// <summary>
        /// Splits the "OPT?" reply on commas and drops empty items, but does not trim the rest. An
        /// option after ", " keeps its leading space, which is why IsUpdateableMIOCardAvailable
        /// searches for " MIO".
        /// </summary>
        public static NotifyingList<string> GetModuleOptions(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            LCReplyData lcReply = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "OPT?", "IN");
            if (lcReply.IsAcceptedCommand)
            {
                return new NotifyingList<string>(lcReply.Reply.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            }

            return new NotifyingList<string>();
        }

        /// <summary>
        /// An empty directory gives a new empty list and leaves the provider alone. The location is
        /// assigned only when it differs from the current one.
        /// </summary>
        public static List<DlbFileInformation> GetFirmwareFiles(string directory)
        {
            if (String.IsNullOrEmpty(directory))
            {
                return new List<DlbFileInformation>();
            }

            if (FirmwareDownloadUtilities.FirmwareFilesProvider.FilesLocation != directory)
            {
                FirmwareDownloadUtilities.FirmwareFilesProvider.FilesLocation = directory;
            }

            return FirmwareDownloadUtilities.FirmwareFilesProvider.FirmwareFiles;
        }

        /// <summary>
        /// A null module record filters with an empty type, an empty target and empty feature
        /// lists. The files come from GetFirmwareFiles, so this call also moves the shared provider
        /// to the directory given.
        /// </summary>
        public static List<DlbFileInformation> GetFirmwareFiles(string directory, FirmwareModuleInformation moduleInformation)
        {
            List<DlbFileInformation> filteredList = new List<DlbFileInformation>();
            string moduleTypeForDLBFiltering = null == moduleInformation ? string.Empty : moduleInformation.ModuleTypeForDLBFiltering;
            string target = null == moduleInformation ? string.Empty : moduleInformation.Target;
            List<string> mainFeatures = null == moduleInformation ? new NotifyingList<string>() : moduleInformation.MainFeatures;
            List<string> residentFeatures = null == moduleInformation ? new NotifyingList<string>() : moduleInformation.ResidentFeatures;

            foreach (DlbFileInformation fileInformation in FirmwareDownloadUtilities.GetFirmwareFiles(directory))
	        {
                if (fileInformation.FitsTo(moduleTypeForDLBFiltering, target, mainFeatures, residentFeatures))
                {
                    filteredList.Add(fileInformation);
                }
            }

            return filteredList;
        }

        /// <summary>
        /// Asks for the "REVB" diagnostic list and falls back to "REVS" when that is rejected. Only
        /// the values of the first record are used. Each value that contains a comma gives one item
        /// from its first two fields, so "12345,B.02.01" gives time 12345 and version "B.02.01". A
        /// value without a comma is skipped. A first field that is not an integer makes Int64.Parse
        /// throw out of this method.
        /// </summary>
        public static List<FirmwareHistoryItem> GetFirmwareHistory(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            List<FirmwareHistoryItem> firmwareHistory = new List<FirmwareHistoryItem>();

            LCReplyData replyDataREVB = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "diag:list \"REVB\"", "IN");
            if (!replyDataREVB.IsAcceptedCommand)
            {
                replyDataREVB = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "diag:list \"REVS\"", "IN");
            }

            if (replyDataREVB.IsAcceptedCommand)
            {
                LCDiagData diagData = replyDataREVB.AdditionalLabDeviceData as LCDiagData;
                if (null != diagData && 0 < diagData.Data.Count)
                {
                    List<string> historyList = diagData.Data[0].Values;
                    foreach (string historyItem in historyList)
                    {
                        if (historyItem.Contains(","))
                        {
                            string[] values = historyItem.Split(new char[] { ',' });

                            long time = Int64.Parse(values[0]);
                            string version = values[1];

                            firmwareHistory.Add(new FirmwareHistoryItem(time, version));
                        }
                    }
                }
            }

            return firmwareHistory;
        }

        public static string GetModuleLabelType(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            return FirmwareDownloadUtilities.GetModuleLabelType(licopConnector, moduleUniqueIdentifier, FirmwareDownloadUtilities.IsCANSlave(licopConnector, moduleUniqueIdentifier));
        }

        /// <summary>
        /// Prefers the integral type from ITYP? and falls back to the type part of the identifier
        /// when that is empty. For CAN slaves the integral type is already the identifier's type.
        /// </summary>
        public static string GetModuleLabelType(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, bool isCanSlave)
        {
            string moduleType = GetCorrespondingITypIntegralModuleType(licopConnector, moduleUniqueIdentifier, isCanSlave);
            if (!String.IsNullOrEmpty(moduleType))
            {
                return moduleType;
            }

            string serial;
            SplitUniqueIdentifier(moduleUniqueIdentifier, out moduleType, out serial);

            return moduleType;
        }

        /// <summary>
        /// Returns the "FAM?" reply as received, or an empty string when it is rejected.
        /// </summary>
        public static string GetModuleFamily(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            string moduleFamily = string.Empty;

            LCReplyData LCReplyFamily = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "FAM?", "IN");
            if (null != LCReplyFamily && LCReplyFamily.IsAcceptedCommand)
            {
                moduleFamily = LCReplyFamily.Reply;
            }
            return moduleFamily;
        }

        /// <summary>
        /// The checks run in order: a CAN slave record gets a slave task even when it is also
        /// marked ITyp, and only records that are neither get the plain task.
        /// </summary>
        public static FirmwareDownloadTaskData CreateFirmwareDownloadTaskData(AgilentNETLICOPConnector licopConnector, FirmwareModuleInformation moduleInformation, FirmwareDownloadKind downloadKind)
        {
            if (moduleInformation.IsCanSlave)
            {
                return new FirmwareDownloadSlaveTaskData(licopConnector, moduleInformation, downloadKind);
            }

            if (moduleInformation.IsITypModule)
            {
                return new FirmwareDownloadITypTaskData(licopConnector, moduleInformation, downloadKind);
            }

            return new FirmwareDownloadTaskData(moduleInformation, downloadKind);
        }

        /// <summary>
        /// Returns the hashtable's "LinkInfo" entry only when it is a string dictionary. A null
        /// connector, a missing entry or another type gives a new empty dictionary.
        /// </summary>
        public static Dictionary<string, string> GetLinkInfo(AgilentNETLICOPConnector licopConnector)
        {
            if (null != licopConnector)
            {
                System.Collections.Hashtable ModuleInfos = licopConnector.GetModuleInfos();

                if (ModuleInfos.Contains("LinkInfo"))
                {
                    Dictionary<string, string> LinkInfo = ModuleInfos["LinkInfo"] as Dictionary<string, string>;
                    if (null != LinkInfo)
                    {
                        return LinkInfo;
                    }
                }
            }

            return new Dictionary<string, string>();
        }

        public static List<string> GetModuleUniqueIdentifiers(AgilentNETLICOPConnector licopConnector, bool suppressITypModules, bool ignoreXFERMode)
        {
            List<string> leonardoModuleUniqueIdentifiers;
            return GetModuleUniqueIdentifiers(licopConnector, suppressITypModules, ignoreXFERMode, out leonardoModuleUniqueIdentifiers);
        }

        /// <summary>
        /// Builds identifiers from the uppercased type (with "-R" removed when XFER mode is
        /// ignored) and the serial as reported. A module whose TRGT? reply is empty or rejected
        /// goes into the out list. This happens before suppression, so a suppressed module can
        /// still appear there. With suppressITypModules, modules in monitor mode 2 are left out of
        /// the returned list. Each module costs a TRGT? query, plus MOMO? when suppressing.
        /// </summary>
        public static List<string> GetModuleUniqueIdentifiers(AgilentNETLICOPConnector licopConnector,
                                                              bool suppressITypModules, bool ignoreXFERMode,
                                                              out List<string> leonardoModuleUniqueIdentifiers)
        {
            List<string> moduleUniqueIdentifiers = new List<string>();
            leonardoModuleUniqueIdentifiers = new List<string>();

            string moduleUniqueIdentifier;

            System.Collections.Hashtable ModuleInfos = licopConnector.GetModuleInfos();
            // The bound assumes about five hashtable entries per module, matching the five
            // per-index keys read in GetModulesInformation. Extra keys such as "LinkInfo" make it
            // too high, so the loop stops at the first index without a "Type" key.
            for (int i = 0; i < ModuleInfos.Count / 5; i++)
            {
                if (!ModuleInfos.Contains("Type" + i.ToString()))
                    break;

                string moduleType = (string)ModuleInfos["Type" + i.ToString()];
                moduleType = moduleType.ToUpper();
                if (ignoreXFERMode)
                {
                    moduleType = moduleType.Replace("-R", string.Empty);
                }
                string moduleSerial = (string)ModuleInfos["Serial" + i.ToString()];

                moduleUniqueIdentifier = FirmwareDownloadUtilities.CreateUniqueIdentifier(moduleType, moduleSerial);
                bool isCanSlave = (bool)ModuleInfos["CANSlave" + i.ToString()];
                if (string.IsNullOrEmpty(FirmwareDownloadUtilities.GetModuleTarget(licopConnector, moduleUniqueIdentifier, isCanSlave)))
                {
                    leonardoModuleUniqueIdentifiers.Add(moduleUniqueIdentifier);
                }

                if (suppressITypModules)
                {
                    int monitorMode = FirmwareDownloadUtilities.GetMonitorMode(licopConnector, moduleUniqueIdentifier, isCanSlave);
                    switch (monitorMode)
                    {
                        case 0:
                        case 1:
                          break;
                        case 2:
                          continue;
                    }
                }

                moduleUniqueIdentifiers.Add(moduleUniqueIdentifier);
            }


            return moduleUniqueIdentifiers;
        }

        /// <summary>
        /// Builds a firmware record for each module from GetModulesInformation. Versions are read
        /// with the existence check skipped, the web API and specific versions are updated, and the
        /// firmware history is attached. The records are returned in the order of
        /// GetModulesInformation, except that records sharing a new-kind serial are kept next to
        /// each other and share one ModuleGroup list. Records whose LicopModuleInformation is
        /// marked Leonardo also go into the out list.
        /// </summary>
        public static List<FirmwareModuleInformation> GetFirmwareDownloadModulesInformation(AgilentNETLICOPConnector licopConnector,
                                                                                            bool suppressITypModules, bool ignoreXFERMode, bool isClinicalAllowed,
                                                                                            FirmwareFilesProvider firmwareFilesProvider,
                                                                                            out List<FirmwareModuleInformation> leonardoModulesInformation)
        {
            List<FirmwareModuleInformation> modulesInformation = new List<FirmwareModuleInformation>();
            leonardoModulesInformation = new List<FirmwareModuleInformation>();


            if (null == licopConnector || string.IsNullOrEmpty(licopConnector.Address) ||
                !licopConnector.Connected)
            {
                FirmwareDownloadUtilities.SendTraceMessage(licopConnector, "Not connected, skipped reading modules information", TraceEventType.Information, TraceLevel.Info);
                return modulesInformation;
            }

            FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Read modules information from instrument \"{0}\"", licopConnector.Address), TraceEventType.Information, TraceLevel.Info);

            FirmwareModuleInformation firmwareModuleInfo = null;
            FirmwareVersion firmwareVersionMain;
            FirmwareVersion firmwareVersionResident;
            FirmwareVersion firmwareVersionWeb;

            // Gather the module information
            foreach (LicopModuleInformation licopModuleInformation in FirmwareDownloadUtilities.GetModulesInformation(licopConnector, suppressITypModules, ignoreXFERMode, isClinicalAllowed))
            {
                FirmwareDownloadUtilities.GetFirmwareVersions(licopConnector, FirmwareDownloadUtilities.CreateUniqueIdentifier(licopModuleInformation.ModuleType, licopModuleInformation.ModuleSerial), true, licopModuleInformation.IsCanSlave, out firmwareVersionMain, out firmwareVersionResident, out firmwareVersionWeb);
                firmwareModuleInfo = new FirmwareModuleInformation(licopModuleInformation, firmwareFilesProvider, firmwareVersionMain, firmwareVersionResident, firmwareVersionWeb);

                FirmwareDownloadUtilities.UpdateWebAPIVersion(licopConnector, firmwareModuleInfo);
                FirmwareDownloadUtilities.UpdateSpecificVersion(licopConnector, firmwareModuleInfo);

                // When a specific update is required, the last fitting file from the provider is
                // used, and it becomes the single file of a SpecificAfterMain task. With no
                // fitting file only a warning is traced, and no specific task is set.
                if (firmwareModuleInfo.IsSpecificVersionUpdateRequired)
                {
                    var specificFiles = firmwareFilesProvider.GetFittingSpecificFiles(firmwareModuleInfo);
                    if (0 == specificFiles.Count)
                    {
                        FirmwareDownloadUtilities.SendTraceMessage(licopConnector, "Module \"" + firmwareModuleInfo.ModuleUniqueIdentifier + "\" requires specific firmware but no suitable firemware file found", TraceEventType.Warning, TraceLevel.Info);
                    }
                    else
                    {
                        firmwareModuleInfo.TaskDataSpecific = new FirmwareDownloadTaskData(firmwareModuleInfo, FirmwareDownloadKind.SpecificAfterMain);
                        firmwareModuleInfo.TaskDataSpecific.FirmwareFileNames.Add(specificFiles.Last().FullFileName);
                    }
                }

                if (licopModuleInformation.IsLeonardo)
                {
                    leonardoModulesInformation.Add(firmwareModuleInfo);
                }

                // Only new-kind serials are grouped. Records with other serials are always
                // appended, even when they share a serial.
                if (FirmwareDownloadUtilities.IsNewKindOfSerialNumber(licopModuleInformation.ModuleSerial))
                {
                    // Earlier records with the same serial are collected into the new record's
                    // group, and the new record adds itself once at least one was found. Then
                    // every earlier member gets the same list object. Starting from an empty
                    // group, A then B with serial S gives [A, B] shared by both. A later C gives
                    // [A, B, C], which all three share.
                    foreach (FirmwareModuleInformation firmwareModuleInformationTemp in modulesInformation)
                    {
                        if (firmwareModuleInformationTemp.ModuleSerial == licopModuleInformation.ModuleSerial)
                        {
                            firmwareModuleInfo.ModuleGroup.Add(firmwareModuleInformationTemp);
                        }
                    }

                    if (0 < firmwareModuleInfo.ModuleGroup.Count)
                    {
                        firmwareModuleInfo.ModuleGroup.Add(firmwareModuleInfo);
                    }

                    foreach (FirmwareModuleInformation firmwareModuleInformationTemp in modulesInformation)
                    {
                        if (firmwareModuleInformationTemp.ModuleSerial == licopModuleInformation.ModuleSerial)
                        {
                            firmwareModuleInformationTemp.ModuleGroup = firmwareModuleInfo.ModuleGroup;
                        }
                    }

                    firmwareModuleInfo.FirmwareHistoryMain.AddRange(FirmwareDownloadUtilities.GetFirmwareHistory(licopConnector, firmwareModuleInfo.ModuleUniqueIdentifier));

                    // Inserts right after the last earlier record with the same serial, so the
                    // group stays together. [A(S), X(T)] plus B(S) gives [A, B, X]. Without such a
                    // record the Contains check below appends the new record.
                    for (int n = modulesInformation.Count - 1; -1 < n; n--)
                    {
                        if (modulesInformation[n].ModuleSerial == firmwareModuleInfo.ModuleSerial)
                        {
                            modulesInformation.Insert(n + 1, firmwareModuleInfo);
                            break;
                        }
                    }

                    if (!modulesInformation.Contains(firmwareModuleInfo))
                    {
                        modulesInformation.Add(firmwareModuleInfo);
                    }
                }
                else
                {
                    firmwareModuleInfo.FirmwareHistoryMain.AddRange(FirmwareDownloadUtilities.GetFirmwareHistory(licopConnector, firmwareModuleInfo.ModuleUniqueIdentifier));
                    modulesInformation.Add(firmwareModuleInfo);
                }
            }

            return modulesInformation;
        }

        /// <summary>
        /// Reads one LicopModuleInformation per module from the hashtable and queries each module
        /// for monitor mode, target, board features, options, family and original type. The order
        /// of the result depends on the target: the first record sits at 0, hosted modules follow
        /// it, and Hobbit and Leonardo records are inserted after the first earlier record of a
        /// lower class. Other records are appended. If the connection drops at any point, an empty
        /// list is returned instead of a partial one.
        /// </summary>
        public static List<LicopModuleInformation> GetModulesInformation(AgilentNETLICOPConnector licopConnector, bool suppressITypModules, bool ignoreXFERMode, bool isClinicalAllowed)
        {
            List<LicopModuleInformation> modulesInformation = new List<LicopModuleInformation>();

            if ((null == licopConnector) || string.IsNullOrEmpty(licopConnector.Address) ||
                !licopConnector.Connected)
            {
                FirmwareDownloadUtilities.SendTraceMessage(licopConnector, "Not connected, skipped reading modules information", TraceEventType.Information, TraceLevel.Info);
                return modulesInformation;
            }

            FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Read modules information from instrument \"{0}\"", licopConnector.Address), TraceEventType.Information, TraceLevel.Info);

            // An address containing ":9200" ends the loop after the first module and skips the
            // resident slave search.
            bool bisHost = licopConnector.Address.Contains(":9200");

            string moduleUniqueIdentifier = string.Empty;
            string leonardoModuleUniqueIdentifier = string.Empty;
            LicopModuleInformation moduleInformation;
            int arrayIndex;
            string capUniqueIdentifier = string.Empty;
            System.Collections.Hashtable ModuleInfos = licopConnector.GetModuleInfos();
            for (arrayIndex = 0; arrayIndex < ModuleInfos.Count / 5; arrayIndex++)
            {
                // The connection is checked before each module, because every module costs several
                // round trips.
                if (!licopConnector.Connected)
                {
                    break;
                }

                if (!ModuleInfos.Contains("Type" + arrayIndex.ToString()))
                {
                    break;
                }

                moduleInformation = new LicopModuleInformation();

                string moduleType = (string)ModuleInfos["Type" + arrayIndex.ToString()];
                moduleType = moduleType.ToUpper();
                moduleInformation.ModuleSerial = (string)ModuleInfos["Serial" + arrayIndex.ToString()];
                moduleUniqueIdentifier = FirmwareDownloadUtilities.CreateUniqueIdentifier(moduleType, moduleInformation.ModuleSerial);
                // The identifier at index 0 is given to every record as its access point
                // identifier, even when that module is suppressed below.
                if (0 == arrayIndex)
                {
                    capUniqueIdentifier = moduleUniqueIdentifier;
                }
                moduleInformation.CAPModuleUniqueIdentifier = capUniqueIdentifier;
                moduleInformation.IsCanSlave = (bool)ModuleInfos["CANSlave" + arrayIndex.ToString()];
                int monitorMode = FirmwareDownloadUtilities.GetMonitorMode(licopConnector, moduleUniqueIdentifier, moduleInformation.IsCanSlave);
                moduleInformation.MonitorMode = monitorMode;

                // With suppression, monitor mode 2 drops the module from the result after a trace.
                // Modes 0 and 1 get their integral type from ITYP?. Mode 4 is marked not
                // updateable. Mode 3 and -1 add nothing.
                if (suppressITypModules)
                {
                    moduleInformation.IsNotUpdateable = !CanBeUpdated(licopConnector, moduleUniqueIdentifier, monitorMode);
                    moduleInformation.IsUpdateNotAllowed = !IsUpdateAllowed(licopConnector, moduleUniqueIdentifier, isClinicalAllowed);

                    switch (monitorMode)
                    {
                        case 0:
                        case 1:
                            {
                                moduleInformation.IntegralModuleType = FirmwareDownloadUtilities.GetCorrespondingITypIntegralModuleType(licopConnector, moduleUniqueIdentifier, moduleInformation.IsCanSlave);
                                break;
                            }
                        case 2:
                            {
                                FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("    Suppressed Module \"{0}\", IsCanSlave=\"{1}\", MonitorMode={2}", moduleUniqueIdentifier, moduleInformation.IsCanSlave, monitorMode), TraceEventType.Information, TraceLevel.Info);
                                continue;
                            }
                        case 3:
                            {
                                break;
                            }
                        case 4:
                            {
                                moduleInformation.IsNotUpdateable = true;
                                break;
                            }
                    }
                }
                else
                {
                    moduleInformation.IsNotUpdateable = !CanBeUpdated(licopConnector, moduleUniqueIdentifier, monitorMode);
                }
                moduleInformation.IsUpdateNotAllowed = !IsUpdateAllowed(licopConnector, moduleUniqueIdentifier, isClinicalAllowed);

                if (ignoreXFERMode)
                {
                    moduleType = moduleType.Replace("-R", string.Empty);
                }
                moduleInformation.ModuleType = moduleType;
                // Modes 1 and 2 label the module with IntegralModuleType, which this method fills
                // only in the suppression branch for modes 0 and 1. Every other mode uses the type
                // read from the hashtable.
                moduleInformation.ModuleLabelType = (1 == monitorMode || 2 == monitorMode) ? moduleInformation.IntegralModuleType : moduleType;
                moduleInformation.ModuleLicopIdentifier = (int)ModuleInfos["Number" + arrayIndex.ToString()];
                moduleInformation.ModuleCUNames = (string)ModuleInfos["CUNames" + arrayIndex.ToString()];
                if (ModuleInfos.Contains("AuxCAP"))
                {
                    moduleInformation.IsAuxCAP = (bool)ModuleInfos["AuxCAP" + arrayIndex.ToString()];
                }
                else
                {
                    moduleInformation.IsAuxCAP = false;
                }

                // The first record that reaches this point becomes the cluster access point. That
                // is the module at index 0 unless suppression dropped it.
                moduleInformation.IsClusterAccessPoint = (0 == modulesInformation.Count);
                moduleInformation.Target = FirmwareDownloadUtilities.GetModuleTarget(licopConnector, moduleInformation.ModuleUniqueIdentifier);
                moduleInformation.MainFeatures.AddRange(FirmwareDownloadUtilities.GetModuleBoardInfoValues(licopConnector, moduleInformation.ModuleUniqueIdentifier, "MAIN"));
                moduleInformation.ResidentFeatures.AddRange(FirmwareDownloadUtilities.GetModuleBoardInfoValues(licopConnector, moduleInformation.ModuleUniqueIdentifier, "RESIDENT"));

                // Targets are compared case-sensitively. An empty target, whether from a blank or
                // a rejected TRGT? reply, marks the record as Leonardo. The first such identifier
                // is kept for the slave search below.
                moduleInformation.IsHostedModule = ("SLAVE" == moduleInformation.Target);
                moduleInformation.IsHobbit = ("HOBBIT" == moduleInformation.Target);
                moduleInformation.IsLeonardo = (string.IsNullOrEmpty(moduleInformation.Target));
                if (moduleInformation.IsLeonardo && string.IsNullOrEmpty(leonardoModuleUniqueIdentifier))
                {
                    leonardoModuleUniqueIdentifier = moduleUniqueIdentifier;
                }
                moduleInformation.ModuleOptions = FirmwareDownloadUtilities.GetModuleOptions(licopConnector, moduleUniqueIdentifier);

                moduleInformation.ModuleFamily = FirmwareDownloadUtilities.GetModuleFamily(licopConnector, moduleUniqueIdentifier);

                // The list is empty at this point, so inserting at 0 is the same as appending.
                if (moduleInformation.IsClusterAccessPoint)
                {
                    modulesInformation.Insert(0, moduleInformation);
                }
                else
                {
                    // Hosted modules go to index 1, directly after the access point, so each later
                    // hosted module lands in front of earlier ones.
                    if (moduleInformation.IsHostedModule)
                    {
                        if (0 == modulesInformation.Count)
                        {
                            modulesInformation.Add(moduleInformation);
                        }
                        else
                        {
                            modulesInformation.Insert(1, moduleInformation);
                        }
                    }
                    else if (moduleInformation.IsHobbit)
                    {
                        // Inserted after the first record that is neither the access point nor
                        // hosted. [CAP, H, M1, M2] plus a Hobbit record gives [CAP, H, M1, Hobbit,
                        // M2]. Without such a record it is appended.
                        bool bAdded = false;
                        for (int i = 0; i < modulesInformation.Count; i++)
                        {
                            if (!modulesInformation[i].IsClusterAccessPoint && !modulesInformation[i].IsHostedModule)
                            {
                                if (i == modulesInformation.Count - 1)
                                {
                                    modulesInformation.Add(moduleInformation);
                                }
                                else
                                {
                                    modulesInformation.Insert(i + 1, moduleInformation);
                                }
                                bAdded = true;
                                break;
                            }
                        }
                        if (!bAdded)
                        {
                            modulesInformation.Add(moduleInformation);
                        }
                    }
                    else if (moduleInformation.IsLeonardo)
                    {
                        // Same placement as for Hobbit, but Hobbit records are skipped as well
                        // when the first record of a lower class is searched for. [CAP, Hob, M1]
                        // plus a Leonardo record gives [CAP, Hob, M1, Leo].
                        bool bAdded = false;
                        for (int i = 0; i < modulesInformation.Count; i++)
                        {
                            if (!modulesInformation[i].IsClusterAccessPoint && !modulesInformation[i].IsHostedModule && !modulesInformation[i].IsHobbit)
                            {
                                if (i == modulesInformation.Count - 1)
                                {
                                    modulesInformation.Add(moduleInformation);
                                }
                                else
                                {
                                    modulesInformation.Insert(i + 1, moduleInformation);
                                }
                                bAdded = true;
                                break;
                            }
                        }
                        if (!bAdded)
                        {
                            modulesInformation.Add(moduleInformation);
                        }
                    }
                    else
                    {
                        modulesInformation.Add(moduleInformation);
                    }
                }

                moduleInformation.ModuleTypeOriginal = FirmwareDownloadUtilities.GetModuleOriginalType(licopConnector, moduleInformation.ModuleUniqueIdentifier);
                FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("    Module \"{0}\", IsCanSlave=\"{1}\", IsAuxCAP=\"{2}\", IsClusterAccessPoint=\"{3}\", IsResidentSlave=\"{4}\", Target=\"{5}\", MonitorMode={6}", moduleInformation.ModuleUniqueIdentifier, moduleInformation.IsCanSlave, moduleInformation.IsAuxCAP, moduleInformation.IsClusterAccessPoint, moduleInformation.IsResidentSlave, moduleInformation.Target, moduleInformation.MonitorMode), TraceEventType.Information, TraceLevel.Info);

                if (bisHost)
                {
                    break;
                }
            }

            // The slave is looked up through the first record with an empty target, or through the
            // access point when there is none. When a slave is found, each record is marked as
            // resident slave or not by exact identifier match. When none is found, the flags are
            // left alone.
            if (!bisHost)
            {
                if (!String.IsNullOrEmpty(leonardoModuleUniqueIdentifier) || FirmwareDownloadUtilities.SEARCH_FOR_CANSLAVES_ON_NON_LEONARDO_DEVICES)
                {
                    string canslave = bisHost ? string.Empty : FirmwareDownloadUtilities.FindResidentSlaveModuleIdentifier(licopConnector, String.IsNullOrEmpty(leonardoModuleUniqueIdentifier) ? capUniqueIdentifier : leonardoModuleUniqueIdentifier);
                    if (!String.IsNullOrEmpty(canslave))
                    {
                        for (int i = 0; i < modulesInformation.Count; i++)
                        {
                            moduleInformation = modulesInformation[i];
                            moduleInformation.IsResidentSlave = moduleInformation.ModuleUniqueIdentifier == canslave;
                        }
                    }
                }
            }

            // A connection lost during the walk discards everything gathered so far.
            if (!licopConnector.Connected)
            {
                return new List<LicopModuleInformation>();
            }

            return modulesInformation;
        }

        /// <summary>
        /// The "Controllers" entry is preferred, and "Controller" is read only when "Controllers"
        /// is absent. A value other than empty, "no connections" or "not connected" (in any case)
        /// counts as locked and is returned. Failing that, the access point's occupy state is
        /// checked, and a positive result then leaves lockedByAddress empty.
        /// </summary>
        public static bool IsInstrumentAlreadyConnected(AgilentNETLICOPConnector licopConnector, out string lockedByAddress)
        {
            lockedByAddress = String.Empty;

            if (null == licopConnector || !licopConnector.Connected)
            {
                return false;
            }

            Dictionary<string, string> linkInfo = FirmwareDownloadUtilities.GetLinkInfo(licopConnector);

            string alreadyConnectedController;
            if (linkInfo.TryGetValue("Controllers", out alreadyConnectedController))
            {
                if (FirmwareDownloadUtilities.LinkInfoControllerStringContainsAdress(alreadyConnectedController))
                {
                    lockedByAddress = alreadyConnectedController;
                    return true;
                }
            }
            else if (linkInfo.TryGetValue("Controller", out alreadyConnectedController))
            {
                if (FirmwareDownloadUtilities.LinkInfoControllerStringContainsAdress(alreadyConnectedController))
                {
                    lockedByAddress = alreadyConnectedController;
                    return true;
                }
            }

            string capUniqueIdentifier = FirmwareDownloadUtilities.GetCAPModuleUniqueIdentifier(licopConnector, false);
            if (FirmwareDownloadUtilities.IsModuleOccupiedByAnotherController(licopConnector, capUniqueIdentifier))
            {
                return true;
            }

            return false;
        }

        public static bool IsTestOrAnalysisRunning(AgilentNETLICOPConnector licopConnector)
        {
            return FirmwareDownloadUtilities.IsTestOrAnalysisRunning(licopConnector, FirmwareDownloadUtilities.GetModuleUniqueIdentifiers(licopConnector, false, false));
        }

        /// <summary>
        /// Sends "STAT?" to each module. Any comma-separated token equal to TEST or ANALYSIS,
        /// ignoring case and surrounding spaces, returns true, so "IDLE, TEST" counts. Modules that
        /// reject the query are skipped, and a null list gives false.
        /// </summary>
        public static bool IsTestOrAnalysisRunning(AgilentNETLICOPConnector licopConnector, List<string> moduleUniqueIdentifiers)
        {
            if (null == moduleUniqueIdentifiers)
            {
                return false;
            }

            foreach (string moduleUniqueIdentifier in moduleUniqueIdentifiers)
            {
                LCReplyData replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "STAT?", "IN");
                if (replyData.IsAcceptedCommand)
                {
                    string[] tokens = replyData.Reply.Split(',');
                    foreach (string token in tokens)
                    {
                        if ("TEST" == token.ToUpper().Trim() ||
                            "ANALYSIS" == token.ToUpper().Trim())
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public static bool IsInstrumentOccupiedByAnotherController(AgilentNETLICOPConnector licopConnector)
        {
            return FirmwareDownloadUtilities.IsInstrumentOccupiedByAnotherController(licopConnector, FirmwareDownloadUtilities.GetModuleUniqueIdentifiers(licopConnector, false, false));
        }

        /// <summary>
        /// Stops at the first module that reports being occupied. A null list gives false.
        /// </summary>
        public static bool IsInstrumentOccupiedByAnotherController(AgilentNETLICOPConnector licopConnector, List<string> moduleUniqueIdentifiers)
        {
            if (null == moduleUniqueIdentifiers)
            {
                return false;
            }

            foreach (string moduleUniqueIdentifier in moduleUniqueIdentifiers)
            {
                if (FirmwareDownloadUtilities.IsModuleOccupiedByAnotherController(licopConnector, moduleUniqueIdentifier))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true only when "AOCP?" is accepted with a reply other than "0" and "OCPY?" is
        /// then accepted with exactly "0". The comparison is literal, so " 0" or "00" does not
        /// count as zero. Any rejection gives false.
        /// </summary>
        public static bool IsModuleOccupiedByAnotherController(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            LCReplyData replyData = null;
            if (null == licopConnector || String.IsNullOrEmpty(moduleUniqueIdentifier))
            {
                return false;
            }

            replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "AOCP?", "IN");
            if (replyData.IsAcceptedCommand)
            {
                if ("0" != replyData.Reply)
                {
                    replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "OCPY?", "IN");
                    if (replyData.IsAcceptedCommand)
                    {
                        return "0" == replyData.Reply;
                    }
                }
            }


            return false;
        }

        /// <summary>
        /// Occupies every module that the instrument currently lists.
        /// </summary>
        public static bool SetOccupyFlag(AgilentNETLICOPConnector licopConnector)
        {
            return FirmwareDownloadUtilities.SetOccupyFlag(licopConnector, FirmwareDownloadUtilities.GetModuleUniqueIdentifiers(licopConnector, false, false));
        }

        /// <summary>
        /// The loop stops at the first failure, which releases the flags on every module the
        /// instrument lists, so earlier successes are undone.
        /// </summary>
        public static bool SetOccupyFlag(AgilentNETLICOPConnector licopConnector, List<string> moduleUniqueIdentifiers)
        {
            if (null == moduleUniqueIdentifiers)
            {
                return false;
            }

            bool bOccupied = true;
            foreach (string moduleUniqueIdentifier in moduleUniqueIdentifiers)
            {
                if (!FirmwareDownloadUtilities.SetOccupyFlag(licopConnector, moduleUniqueIdentifier))
                {
                    bOccupied = false;
                    FirmwareDownloadUtilities.RemoveOccupyFlag(licopConnector);
                    break;
                }
            }

            return bOccupied;
        }

        /// <summary>
        /// Reads a fresh module list and releases each module, independent of any list passed to
        /// SetOccupyFlag.
        /// </summary>
        public static void RemoveOccupyFlag(AgilentNETLICOPConnector licopConnector)
        {
            List<string> moduleUniqueIdentifiers = FirmwareDownloadUtilities.GetModuleUniqueIdentifiers(licopConnector, false, false);
            foreach (string moduleUniqueIdentifier in moduleUniqueIdentifiers)
            {
                FirmwareDownloadUtilities.RemoveOccupyFlag(licopConnector, moduleUniqueIdentifier);
            }
        }

        /// <summary>
        /// Setting and releasing use the same fixed mask string, so a default release clears what a
        /// default set applied.
        /// </summary>
        public static bool SetOccupyFlag(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            return FirmwareDownloadUtilities.SetOccupyFlag(licopConnector, moduleUniqueIdentifier, "3985406");
        }

        /// <summary>
        /// Sends "OCPY" with the mask. An accepted reply returns true. A rejection with code 503 or
        /// 502 is traced as skipped and also returns true, so such modules do not fail the list
        /// version. Any other rejection, or a missing connector or identifier, returns false.
        /// </summary>
        public static bool SetOccupyFlag(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, string bitmask)
        {
            if (null == licopConnector || String.IsNullOrEmpty(moduleUniqueIdentifier))
            {
                FirmwareDownloadUtilities.SendTraceMessage(licopConnector, "Licop connector or module unique identifier not set.", TraceEventType.Error, TraceLevel.Error);
                return false;
            }

            LCReplyData replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "OCPY " + bitmask, "IN");
            if (replyData.IsAcceptedCommand)
            {
                FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Succeeded setting occupy flag on \"{0}\", bitmask=\"{1}\"", moduleUniqueIdentifier, bitmask), TraceEventType.Information, TraceLevel.Info);
                return true;
            }
            else
            {
                if (503 == replyData.CodeNumber || 502 == replyData.CodeNumber)
                {
                    FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Skipped setting occupy flag on \"{0}\", bitmask=\"{1}\"", moduleUniqueIdentifier, bitmask), TraceEventType.Information, TraceLevel.Info);
                    return true;
                }
                else
                {
                    FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Failed setting occupy flag on \"{0}\", bitmask=\"{1}\"", moduleUniqueIdentifier, bitmask), TraceEventType.Error, TraceLevel.Error);
                    return false;
                }
            }
        }

        public static void RemoveOccupyFlag(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            FirmwareDownloadUtilities.RemoveOccupyFlag(licopConnector, moduleUniqueIdentifier, "3985406");
        }

        /// <summary>
        /// Sends "RLSE" with the mask. The outcome is only traced, and callers cannot detect a
        /// failure.
        /// </summary>
        public static void RemoveOccupyFlag(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, string bitmask)
        {
            if (null == licopConnector || String.IsNullOrEmpty(moduleUniqueIdentifier))
            {
                return;
            }

            LCReplyData replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "RLSE " + bitmask, "IN");
            if (replyData.IsAcceptedCommand)
            {
                FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Succeeded removing occupy flag from \"{0}\", bitmask=\"{1}\"", moduleUniqueIdentifier, bitmask), TraceEventType.Information, TraceLevel.Info);
            }
            else
            {
                FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("Failed removing occupy flag from \"{0}\", bitmask=\"{1}\"", moduleUniqueIdentifier, bitmask), TraceEventType.Error, TraceLevel.Error);
            }
        }

        /// <summary>
        /// The reply is read as whole seconds added to the epoch base, so "3600" gives one hour
        /// after it. A missing connector or a rejected query returns the fixed fallback built
        /// first. A reply that is not an integer makes Convert.ToInt32 throw out of this method.
        /// </summary>
        public static DateTime GetModuleTime(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            DateTime date = new DateTime(1969, 12, 31);
            if (null != licopConnector)
            {
                LCReplyData replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "TIME?", "IN");
                if (replyData.IsAcceptedCommand)
                {
                    int seconds = System.Convert.ToInt32(replyData.Reply, CultureInfo.InvariantCulture);
                    date = new DateTime(1970, 1, 1).AddSeconds((double)seconds);
                }
            }

            return date;
        }

        /// <summary>
        /// A null connector is allowed and gives an empty address in the trace.
        /// </summary>
        private static void SendTraceMessage(AgilentNETLICOPConnector licopConnector, string message, TraceEventType eventType, System.Diagnostics.TraceLevel level)
        {
            string address = string.Empty;
            if (null != licopConnector)
            {
                address = licopConnector.Address;
            }

            FirmwareDownloadUtilities.TraceDispatcher.SendTraceMessage(address, message, eventType, level);
        }

        /// <summary>
        /// The two texts are compared after ToLower, so any casing of "no connections" or "not
        /// connected" counts as no address.
        /// </summary>
        private static bool LinkInfoControllerStringContainsAdress(string alreadyConnectedController)
        {
            return !String.IsNullOrEmpty(alreadyConnectedController) && !alreadyConnectedController.ToLower().Equals("no connections") && !alreadyConnectedController.ToLower().Equals("not connected");
        }

        /// <summary>
        /// True for serials of four or more characters whose third character is a letter: "XYZ1234"
        /// qualifies and "DE12345" does not.
        /// </summary>
        private static bool IsNewKindOfSerialNumber(string serialNumber)
        {
            if (!string.IsNullOrEmpty(serialNumber) &&
                3 < serialNumber.Length &&
                Char.IsLetter(serialNumber[2]))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries two sources. First the link info "Product ID", which must be exactly one of the
        /// two listed IDs; exceptions there are swallowed. Then the first listed module, which must
        /// report the option " MIO" and answer "MIO:FIRS?" with a first string parameter that
        /// starts with the vendor prefix. The 20-character prefix is cut off and the rest trimmed.
        /// That ID is accepted when its last character sorts after 'B' by ordinal comparison. If
        /// both fail, the output is empty and the result false.
        /// </summary>
        public static bool IsUpdateableMIOCardAvailable(AgilentNETLICOPConnector licopConnector, out string moduleType)
        {
            if (null != licopConnector)
            {
                // Test whether the current module implies a valid MIO card (i.e. DDA users use LAN connection)
                try
                {
                    var linkInfo = FirmwareDownloadUtilities.GetLinkInfo(licopConnector);
                    if (linkInfo.ContainsKey("Product ID"))
                    {
                        string productId = linkInfo["Product ID"];
                        if (productId.Equals("G1369C")
                           || productId.Equals("K1369C"))
                        {
                            moduleType = productId;
                            return true;
                        }
                    }
                }
                catch
                { }

                // Test whether a to-be-checked module implies a valid MIO card (i.e. users use USB connection)
                IxteVexDevDrv privateLCDevDrv = new IxteVexDevDrv(CultureInfo.CurrentUICulture); // not to mess with the main thread here
                privateLCDevDrv.Connection = licopConnector;

                List<string> moduleUniqueIdentifiers = FirmwareDownloadUtilities.GetModuleUniqueIdentifiers(licopConnector, false, false);
                if (0 < moduleUniqueIdentifiers.Count)
                {
                    string moduleUniqueIdentifier = moduleUniqueIdentifiers[0];
                    LCReplyData replyOptions = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "OPT?", "IN");
                    // The exact match with a leading space relies on the untrimmed split, the same
                    // one GetModuleOptions uses.
                    if (replyOptions.IsAcceptedCommand &&
                        -1 != Array.IndexOf<string>(replyOptions.Reply.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), " MIO"))
                    {
                        LCReplyData replyMio = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "MIO:FIRS?", "IN");
                        if (replyMio.IsAcceptedCommand)
                        {
                            if (replyMio.GetStringParam(1).StartsWith("Agilent Technologies"))
                            {
                                string id = replyMio.GetStringParam(1).Substring(20).Trim(); // "Agilent Technologies G1369C CAP106, Rev. C" IDs
                                if ('B' < id[id.Length - 1]) // 'C' is the last letter ...
                                {
                                    moduleType = id;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            moduleType = string.Empty;
            return false;
        }

        /// <summary>
        /// Uses only the index-0 entry of the hashtable. By default "-R" is removed from its type.
        /// Returns empty when there is no "Type0" key. The connector must not be null.
        /// </summary>
        public static string GetCAPModuleUniqueIdentifier(AgilentNETLICOPConnector licopConnector, bool ignoreXFERMode = true)
        {
            List<string> moduleUniqueIdentifiers = new List<string>();

            System.Collections.Hashtable ModuleInfos = licopConnector.GetModuleInfos();
            if (!ModuleInfos.Contains("Type0"))
            {
                return string.Empty;
            }

            string moduleType = (string)ModuleInfos["Type0"];
            moduleType = moduleType.ToUpper();
            if (ignoreXFERMode)
            {
                moduleType = moduleType.Replace("-R", string.Empty);
            }
            string moduleSerial = (string)ModuleInfos["Serial0"];

            return FirmwareDownloadUtilities.CreateUniqueIdentifier(moduleType, moduleSerial);
        }

        /// <summary>
        /// CAN slaves get the main-mode type from their identifier without a query. Other modules
        /// use the quote-trimmed "OTYP?" reply, and fall back to the identifier's type when it is
        /// rejected or empty.
        /// </summary>
        public static string GetModuleOriginalType(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            if (FirmwareDownloadUtilities.IsCANSlave(licopConnector, moduleUniqueIdentifier))
            {
                return FirmwareDownloadUtilities.GetModuleTypeMainMode(moduleUniqueIdentifier);
            }

            LCReplyData replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "OTYP?", "IN");
            if (null != replyData && replyData.IsAcceptedCommand && !string.IsNullOrEmpty(replyData.Reply))
            {
                return replyData.Reply.Trim(new char[] { '"' });
            }

            return FirmwareDownloadUtilities.GetModuleTypeMainMode(moduleUniqueIdentifier);
        }

        public static string GetModuleTarget(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            return FirmwareDownloadUtilities.GetModuleTarget(licopConnector, moduleUniqueIdentifier, FirmwareDownloadUtilities.IsCANSlave(licopConnector, moduleUniqueIdentifier));
        }

        /// <summary>
        /// CAN slaves are asked over "CS_IO", other modules over "IN". An empty result, from a
        /// rejected or blank reply, is what the module-list code treats as Leonardo.
        /// </summary>
        public static string GetModuleTarget(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, bool isCanSlave)
        {
            LCReplyData replyData;
            if (isCanSlave)
            {
                replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "TRGT?", "CS_IO");
            }
            else
            {
                replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "TRGT?", "IN");
            }

            if (null != replyData && replyData.IsAcceptedCommand && !string.IsNullOrEmpty(replyData.Reply))
            {
                return replyData.Reply.Trim(new char[] { '"' });
            }

            return string.Empty;
        }

        public static List<string> GetModuleBoardInfoValues(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, string valueName)
        {
            return FirmwareDownloadUtilities.GetModuleBoardInfoValues(licopConnector, moduleUniqueIdentifier, valueName, FirmwareDownloadUtilities.IsCANSlave(licopConnector, moduleUniqueIdentifier));
        }

        /// <summary>
        /// Reads the raw "~MBB?" reply. The greedy "(.*)" prefix makes the last "NAME=" occurrence
        /// win, and the value runs lazily up to the next quote or comma. The value is split on
        /// space, colon and pipe, so MAIN=F1|F2:F3, gives F1, F2 and F3, and adjacent separators
        /// leave empty entries. The value name goes into the pattern unescaped. CAN slaves and
        /// rejected replies give an empty list.
        /// </summary>
        public static List<string> GetModuleBoardInfoValues(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, string valueName, bool isCanSlave)
        {
            List<string> values = new List<string>();

            if (!isCanSlave)
            {
                LCReplyData MBBReplyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "~MBB?", "IN");
                if (null != MBBReplyData && MBBReplyData.IsAcceptedCommand)
                {
                    Match m = Regex.Match(MBBReplyData.UnParsed, "(.*)" + valueName + "=(.+?)[\",]");
                    if (m.Success)
                    {
                        values.AddRange(m.Groups[m.Groups.Count - 1].Value.Split(new char[] { ' ', ':', '|' }));
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Asks the access point (or the module at index 0 when none is given) for its CAN slave
        /// using LOAD:BBID?. The reply has three comma-separated fields: TYPE=, REV= and SER=. The
        /// part of the type before the first '-' is kept, and a leading letter of the revision is
        /// appended. For example TYPE="G1234A-X",REV="C.05.20",SER="DE1" gives "G1234AC:DE1". A
        /// reply with fewer than three fields gives an empty result.
        /// </summary>
        public static string FindResidentSlaveModuleIdentifier(AgilentNETLICOPConnector licopConnector, string capModuleUniqueIdentifier)
        {
            if (string.IsNullOrEmpty(capModuleUniqueIdentifier))
            {
                // Without an access point identifier the index-0 module is used, with "-R" kept,
                // so a module in resident mode is asked under its resident identifier.
                capModuleUniqueIdentifier = FirmwareDownloadUtilities.GetCAPModuleUniqueIdentifier(licopConnector, false);
            }

            if (string.IsNullOrEmpty(capModuleUniqueIdentifier))
            {
                return string.Empty;
            }

            LCReplyData replyCanSlave = FirmwareDownloadUtilities.SendCommand(licopConnector, capModuleUniqueIdentifier, "LOAD:BBID?", "IN");
            if (replyCanSlave.IsAcceptedCommand)
            {
                // Surrounding single quotes are removed before the comma split. Fields beyond the
                // third are ignored.
                string[] CanSlave = replyCanSlave.Reply.Trim(new char[] { '\'' }).Split(new char[] { ',' });
                if ((null != CanSlave) && 2 < CanSlave.Length)
                {
                    string moduleType = CanSlave[0].Replace("TYPE=", "").Replace("\"", "").Split(new char[] { '-' })[0];
                    string version = CanSlave[1].Replace("REV=", "").Replace("\"", "");
                    if (new Regex(@"[a-zA-Z]").IsMatch(version.Substring(0, 1))) // i.e. version contains major version character as in "C.05.20"
                    {
                        moduleType += version.Substring(0, 1);
                    }
                    string moduleSerial = CanSlave[2].Replace("SER=", "").Replace("\"", "");

                    return FirmwareDownloadUtilities.CreateUniqueIdentifier(moduleType, moduleSerial);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds a record for the resident slave from its identifier alone. Family comes from the
        /// access point's "FAM?" reply, and the slave's type also serves as original and label
        /// type. Returns null when no slave is found.
        /// </summary>
        public static LicopModuleInformation FindResidentSlaveModuleInformation(AgilentNETLICOPConnector licopConnector, string capModuleUniqueIdentifier)
        {
            string moduleUniqueIdentifier = FirmwareDownloadUtilities.FindResidentSlaveModuleIdentifier(licopConnector, capModuleUniqueIdentifier);
            if (String.IsNullOrEmpty(moduleUniqueIdentifier))
            {
                return null;
            }

            LicopModuleInformation canSlaveModuleInfo = new LicopModuleInformation();

            string moduleType;
            string moduleSerial;
            FirmwareDownloadUtilities.SplitUniqueIdentifier(moduleUniqueIdentifier, out moduleType, out moduleSerial);

            canSlaveModuleInfo.ModuleType = moduleType;
            canSlaveModuleInfo.ModuleFamily = FirmwareDownloadUtilities.GetModuleFamily(licopConnector, capModuleUniqueIdentifier);
            canSlaveModuleInfo.ModuleTypeOriginal = moduleType;
            canSlaveModuleInfo.ModuleLabelType = moduleType;
            canSlaveModuleInfo.ModuleSerial = moduleSerial;
            canSlaveModuleInfo.IsCanSlave = true;
            canSlaveModuleInfo.IsResidentSlave = true;

            return canSlaveModuleInfo;
        }

        /// <summary>
        /// The two-argument GetFirmwareVersions decides the CAN slave case and the module's
        /// existence by querying the instrument again. Returns null when there is no resident
        /// slave.
        /// </summary>
        public static FirmwareModuleInformation FindResidentSlaveFirmwareDownloadModuleInformation(AgilentNETLICOPConnector licopConnector, FirmwareFilesProvider firmwareFilesProvider, string capModuleUniqueIdentifier)
        {
            LicopModuleInformation canSlaveModuleInfo = FirmwareDownloadUtilities.FindResidentSlaveModuleInformation(licopConnector, capModuleUniqueIdentifier);
            if (null != canSlaveModuleInfo)
            {
                FirmwareVersion firmwareVersionMain;
                FirmwareVersion firmwareVersionResident;
                FirmwareVersion firmwareVersionWeb;
                FirmwareDownloadUtilities.GetFirmwareVersions(licopConnector, FirmwareDownloadUtilities.CreateUniqueIdentifier(canSlaveModuleInfo.ModuleType, canSlaveModuleInfo.ModuleSerial), out firmwareVersionMain, out firmwareVersionResident, out firmwareVersionWeb);

                FirmwareModuleInformation canSlaveModuleInformation = new FirmwareModuleInformation(canSlaveModuleInfo, firmwareFilesProvider,
                                                                                                    firmwareVersionMain, firmwareVersionResident,
                                                                                                    firmwareVersionWeb);
                return canSlaveModuleInformation;
            }
            return null;
        }

        public static bool CanBeUpdated(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            return CanBeUpdated(licopConnector, moduleUniqueIdentifier, FirmwareDownloadUtilities.GetMonitorMode(licopConnector, moduleUniqueIdentifier));
        }

        /// <summary>
        /// False for hub, cluster valve or MBFC identifiers. Otherwise true for any monitor mode
        /// except 4, including the unknown mode -1.
        /// </summary>
        public static bool CanBeUpdated(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, int monitorMode)
        {
            return !FirmwareDownloadUtilities.IsLabAssistHub(moduleUniqueIdentifier) && !FirmwareDownloadUtilities.IsFCClusterValve(moduleUniqueIdentifier) &&
                   !FirmwareDownloadUtilities.IsMBFC(moduleUniqueIdentifier) &&
                   (-1 == monitorMode || !(4 == monitorMode));
        }

        /// <summary>
        /// Needs a whole word of USB or COM followed by digits, so "COM3" or "USB0::1" match while
        /// "USB" alone does not.
        /// </summary>
        public static bool IsUSBAdress(string address)
        {
            return Regex.IsMatch(address, @"\b(USB\d+|COM\d+)\b");
        }

        /// <summary>
        /// The pattern may sit anywhere between word boundaries, and ':' and '-' count as
        /// boundaries. So "G9322A:XY1" matches while "G9322AB" does not.
        /// </summary>
        public static bool IsFCClusterValve(string moduleUniqueIdentifier)
        {
            return Regex.IsMatch(moduleUniqueIdentifier, @"\bG9322[A-Z]\b");
        }

        public static bool IsLabAssistHub(string moduleUniqueIdentifier)
        {
            return Regex.IsMatch(moduleUniqueIdentifier, @"\bG7180[A-Z]\b");
        }

        /// <summary>
        /// Only the text before the first colon is tested, and it must match exactly.
        /// "G6170A-R:XY1" therefore does not match. Null input gives an empty type and false.
        /// </summary>
        public static bool IsMBFC(string moduleUniqueIdentifier)
        {
            string moduleType = moduleUniqueIdentifier?.Split(new char[] { ':' }).FirstOrDefault() ?? "";
            return Regex.IsMatch(moduleType, "^(G6170[A-Z]|G6160[A-Z])$");
        }

        public static bool IsSpecificOnlyPlaceholderFileName(string fileName) => fileName == FirmwareDownloader.UPDATE_SPECIFIC_ONLY_FILENAME;

        /// <summary>
        /// True only when the task has at least one file name and the first one is the placeholder.
        /// </summary>
        public static bool HasSpecificOnlyPlaceholderFileName(FirmwareDownloadTaskData taskData) => taskData != null && taskData.FirmwareFileNames.FirstOrDefault() != null && FirmwareDownloadUtilities.IsSpecificOnlyPlaceholderFileName(taskData.FirmwareFileNames.First());

        /// <summary>
        /// An identifier starting with an uppercase "K" needs isClinicalAllowed, and MBFC
        /// identifiers are never allowed. The connector is not consulted.
        /// </summary>
        public static bool IsUpdateAllowed(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, bool isClinicalAllowed)
        {
            return
                (isClinicalAllowed || !moduleUniqueIdentifier.StartsWith("K")) &&
                (!FirmwareDownloadUtilities.IsMBFC(moduleUniqueIdentifier));
        }

        /// <summary>
        /// The pattern is unanchored, so these types are found anywhere in the text, including in
        /// resident form such as "G1157A-R:XY1".
        /// </summary>
        public static bool IsLeonardoCanSlave(string moduleUniqueIdentifier) => new Regex("G1157A|G1158A|G1159A|G1160A|G1161A|G1162A|G1163A").IsMatch(moduleUniqueIdentifier);

        /// <summary>
        /// Types matching the pattern are CAN slaves without a query. Otherwise the module list is
        /// walked: an entry with the same type (ignoring "-R") and serial returns its listed
        /// CANSlave flag. If none matches, the requested identifier is compared with the resident
        /// slave found through another module of the same type.
        /// </summary>
        public static bool IsCANSlave(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            if (null == licopConnector)
            {
                return false;
            }

            string moduleType;
            string moduleSerial;
            List<string> leonardoModuleUniqueIdentifiers = new List<string>();
            string firstUniqueIdentifier = string.Empty;
            string requestedUniqueIdentifier = moduleUniqueIdentifier;
            // Type and serial are compared in uppercase without "-R". The serial from the
            // hashtable is compared as reported.
            FirmwareDownloadUtilities.SplitUniqueIdentifier(moduleUniqueIdentifier.ToUpper().Replace("-R", string.Empty), out moduleType, out moduleSerial);

            // Catch Leonardo vs. non-Leonardo
            if (FirmwareDownloadUtilities.IsLeonardoCanSlave(moduleType))
            {
                return true;
            }

            // Always query all modules, because an indicated CANSlave isn't always correct (CodeReview #72)
            System.Collections.Hashtable ModuleInfos = licopConnector.GetModuleInfos();
            // Same-type modules with other serials are sorted by their TRGT? reply. Those with an
            // empty target are collected, and the first with a target is remembered.
            for (int i = 0; i < ModuleInfos.Count / 5; i++)
            {
                if (!ModuleInfos.Contains("Type" + i.ToString()))
                    break;

                string testModuleType = ((string)ModuleInfos["Type" + i.ToString()]).ToUpper().Replace("-R", string.Empty);
                if (testModuleType == moduleType)
                {
                    string testModuleSerial = (string)ModuleInfos["Serial" + i.ToString()];
                    if (testModuleSerial == moduleSerial)
                    {
                        return (bool)ModuleInfos["CANSlave" + i.ToString()];
                    }

                    // The parameter is reused here for each same-type module. The final
                    // resident-slave comparison uses the identifier passed in, kept before the loop.
                    moduleUniqueIdentifier = FirmwareDownloadUtilities.CreateUniqueIdentifier(testModuleType, testModuleSerial);
                    if (string.IsNullOrEmpty(FirmwareDownloadUtilities.GetModuleTarget(licopConnector, moduleUniqueIdentifier, false)))
                    {
                        leonardoModuleUniqueIdentifiers.Add(moduleUniqueIdentifier);
                    }
                    else if (string.IsNullOrEmpty(firstUniqueIdentifier))
                    {
                        firstUniqueIdentifier = moduleUniqueIdentifier;
                    }
                }
            }

            // Prefers a same-type module with an empty target, then one with a target. If neither
            // exists, the empty argument makes the slave search fall back to the index-0 module.
            return FirmwareDownloadUtilities.IsResidentCANSlave(licopConnector, requestedUniqueIdentifier, 0 < leonardoModuleUniqueIdentifiers.Count ? leonardoModuleUniqueIdentifiers[0] : firstUniqueIdentifier);
        }

        /// <summary>
        /// True when the global switch is on or at least one module has an empty target.
        /// </summary>
        public static bool IsDoSearchForResidentCanSlaves(int numberOfLeonardoModules)
        {
            return FirmwareDownloadUtilities.SEARCH_FOR_CANSLAVES_ON_NON_LEONARDO_DEVICES ||
                          0 < numberOfLeonardoModules;
        }

        /// <summary>
        /// The result is an exact, case-sensitive comparison with the slave identifier, which never
        /// contains "-R". A resident-form identifier therefore never matches.
        /// </summary>
        public static bool IsResidentCANSlave(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, string capModuleUniqueIdentifier)
        {
            if (null == licopConnector)
            {
                return false;
            }

            if (string.IsNullOrEmpty(moduleUniqueIdentifier))
            {
                return false;
            }

            return moduleUniqueIdentifier == FirmwareDownloadUtilities.FindResidentSlaveModuleIdentifier(licopConnector, capModuleUniqueIdentifier);
        }

        /// <summary>
        /// Compares the index-0 identifier without "-R" with the main form of the given one, so
        /// both modes of the access point count.
        /// </summary>
        public static bool IsClusterAccessPoint(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            if (null == licopConnector)
            {
                return false;
            }

            string capModuleUniqueIdentifier = FirmwareDownloadUtilities.GetCAPModuleUniqueIdentifier(licopConnector, true);

            if (!string.IsNullOrEmpty(capModuleUniqueIdentifier) &&
                capModuleUniqueIdentifier == FirmwareDownloadUtilities.GetUniqueIdentifierMainMode(moduleUniqueIdentifier))
            {
                return true;
            }


            return false;
        }

        /// <summary>
        /// A case-insensitive substring test over the whole identifier, serial included. Null input
        /// throws.
        /// </summary>
        public static bool IsMainSystemActive(string moduleUniqueIdentifier)
        {
            return !moduleUniqueIdentifier.ToUpper().Contains("-R");
        }

        public static bool IsResidentSystemActive(string moduleUniqueIdentifier)
        {
            return moduleUniqueIdentifier.ToUpper().Contains("-R");
        }

        /// <summary>
        /// The CAN slave case is decided from the type pattern alone.
        /// </summary>
        public static int GetMonitorMode(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            return FirmwareDownloadUtilities.GetMonitorMode(licopConnector, moduleUniqueIdentifier, FirmwareDownloadUtilities.IsLeonardoCanSlave(moduleUniqueIdentifier));
        }

        /// <summary>
        /// Only modules in main mode that are not CAN slaves are asked "MOMO?". The reply is
        /// trimmed of spaces and quotes and converted to an integer, so "\"1\"" gives 1. A rejected
        /// reply, a skipped module or an exception, such as a reply that is not a number, returns
        /// -1.
        /// </summary>
        public static int GetMonitorMode(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, bool isCanSlave)
        {
            FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("    Determing monitor mode for module \"{0}\", isCanSlave={1}", moduleUniqueIdentifier, isCanSlave.ToString()), TraceEventType.Information, TraceLevel.Info);

            try
            {
                if (FirmwareDownloadUtilities.IsMainSystemActive(moduleUniqueIdentifier) && !isCanSlave)
                {
                    LCReplyData replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "MOMO?", "IN");
                    if ((null != replyData) && replyData.IsAcceptedCommand && 0 < replyData.Reply.Length)
                    {
                        int monitorMode = System.Convert.ToInt32(replyData.Reply.Trim(new char[] { ' ', '"' }));

                        FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("        Determined monitor mode for module \"{0}\": {1}", moduleUniqueIdentifier, monitorMode), TraceEventType.Information, TraceLevel.Info);
                        return monitorMode;
                    }

                    FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("        Error reply while querying for monitor mode for module \"{0}\": RE{1} (\"{2}\")", moduleUniqueIdentifier, null == replyData ? "???" : replyData.Code, null == replyData ? "(null)" : replyData.CodeDescription), TraceEventType.Warning, TraceLevel.Warning);
                }
                else
                {
                    FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("        Skipped querying for monitor mode for module \"{0}\" because device is either in resident mode or a CAN slave device.", moduleUniqueIdentifier), TraceEventType.Warning, TraceLevel.Warning);
                }
            }
            catch (Exception e)
            {
                FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("        Eception while querying for monitor mode for module \"{0}\": {1}", moduleUniqueIdentifier, e.ToString()), TraceEventType.Error, TraceLevel.Error);
            }
            finally
            {
            }


            FirmwareDownloadUtilities.SendTraceMessage(licopConnector, String.Format("        Did not determine monitor mode for module \"{0}\".", moduleUniqueIdentifier), TraceEventType.Information, TraceLevel.Info);
            return -1;
        }

        /// <summary>
        /// Modules in resident mode get ("", 0) without a query, and so does a rejected reply.
        /// Otherwise the first string and the second integer parameter of the "DONGLE:STAT?" reply
        /// are returned.
        /// </summary>
        public static (string state, int controller) GetDongleState(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, int licenseId)
        {
            if (!FirmwareDownloadUtilities.IsMainSystemActive(moduleUniqueIdentifier))
            {
                return (string.Empty, 0);
            }

            LCReplyData replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier,
                                                                          String.Format("DONGLE:STAT? {0}", licenseId), "IN");
            if (!replyData.IsAcceptedCommand)
            {
                return (string.Empty, 0);
            }

            string s = replyData.GetStringParam(1);
            int n = replyData.GetIntParam(2);

            return (s, n);
        }

        /// <summary>
        /// Always queries as a non-slave, so the device decides the mode.
        /// </summary>
        public static bool IsITypModule(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            int monitorMode = FirmwareDownloadUtilities.GetMonitorMode(licopConnector, moduleUniqueIdentifier, false);
            return FirmwareDownloadUtilities.IsITypModule(monitorMode);
        }

        /// <summary>
        /// Modes 0, 1 and 2 are ITyp. The unknown mode -1 and every other value are not.
        /// </summary>
        public static bool IsITypModule(int monitorMode)
        {
            switch (monitorMode)
            {
                case -1:
                    {
                        return false;
                    }
                case 0:
                case 1:
                case 2:
                    {
                        return true;
                    }
                case 3:
                case 4:
                default:
                    {
                        return false;
                    }
            }
        }

        public static bool IsITypMasterModule(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            return FirmwareDownloadUtilities.IsITypMasterModule(licopConnector, moduleUniqueIdentifier, FirmwareDownloadUtilities.IsCANSlave(licopConnector, moduleUniqueIdentifier));
        }

        public static bool IsITypMasterModule(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, bool isCanSlave)
        {
            int monitorMode = FirmwareDownloadUtilities.GetMonitorMode(licopConnector, moduleUniqueIdentifier, isCanSlave);
            return FirmwareDownloadUtilities.IsITypMasterModule(monitorMode);
        }

        /// <summary>
        /// Only modes 0 and 1 count as master, so mode 2 is ITyp but not master.
        /// </summary>
        public static bool IsITypMasterModule(int monitorMode)
        {
            switch (monitorMode)
            {
                case -1:
                    {
                        return false;
                    }
                case 0:
                case 1:
                    {
                        return true;
                    }
                case 2:
                case 3:
                case 4:
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Returns the listed module that acts as master for the given integrated identifier. If
        /// the identifier itself exists and is a master, it is returned. Otherwise a listed master
        /// matches when its ITYP? type joined with the given serial equals the given identifier.
        /// For example, for "X2:S1" a master "X1:S1" that answers ITYP? with "X2" gives "X1:S1".
        /// The serial of the tested module is not compared, only the given one. Returns empty when
        /// nothing matches.
        /// </summary>
        public static string GetCorrespondingITypeHostedModuleUniqueIdentifier(AgilentNETLICOPConnector licopConnector, string integratedModuleUniqueIdentifier, bool ignoreXFERMode)
        {
            if (null == licopConnector ||
                String.IsNullOrEmpty(integratedModuleUniqueIdentifier))
            {
                return string.Empty;
            }

            integratedModuleUniqueIdentifier = integratedModuleUniqueIdentifier.ToUpper();
            if (ignoreXFERMode)
            {
                integratedModuleUniqueIdentifier = integratedModuleUniqueIdentifier.Replace("-R", string.Empty);
            }

            if (FirmwareDownloadUtilities.ModuleExists(licopConnector, integratedModuleUniqueIdentifier, false))
            {
                if (FirmwareDownloadUtilities.IsITypMasterModule(licopConnector, integratedModuleUniqueIdentifier))
                {
                    return integratedModuleUniqueIdentifier;
                }
            }

            List<string> leonardoModuleUniqueIdentifiers;
            List<string> moduleUniqueIdentifiers = FirmwareDownloadUtilities.GetModuleUniqueIdentifiers(licopConnector, false, ignoreXFERMode, out leonardoModuleUniqueIdentifiers);

            string moduleType;
            string moduleSerial;
            FirmwareDownloadUtilities.SplitUniqueIdentifier(integratedModuleUniqueIdentifier, out moduleType, out moduleSerial);

            foreach (string testModuleUniqueIdentifier in moduleUniqueIdentifiers)
            {
                // Unless leonardoModuleUniqueIdentifiers contains entries (i.e. testModuleUniqueIdentifier is a hosted module),
                // the caller might still assume an integrated module
                bool bITypMasterModule = (0 < leonardoModuleUniqueIdentifiers.Count) ?
                    FirmwareDownloadUtilities.IsITypMasterModule(licopConnector, testModuleUniqueIdentifier) :
                    FirmwareDownloadUtilities.IsITypMasterModule(licopConnector, testModuleUniqueIdentifier, false);
                if (bITypMasterModule)
                {
                    if (integratedModuleUniqueIdentifier == FirmwareDownloadUtilities.CreateUniqueIdentifier(FirmwareDownloadUtilities.GetCorrespondingITypIntegralModuleType(licopConnector, testModuleUniqueIdentifier, false), moduleSerial))
                    {
                        return testModuleUniqueIdentifier;
                    }
                }
            }

            return string.Empty;
        }

        public static string GetCorrespondingITypIntegralModuleType(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            return FirmwareDownloadUtilities.GetCorrespondingITypIntegralModuleType(licopConnector, moduleUniqueIdentifier, FirmwareDownloadUtilities.IsCANSlave(licopConnector, moduleUniqueIdentifier));
        }

        /// <summary>
        /// CAN slaves return the identifier's type without a query. In main mode the "ITYP?" reply
        /// is used, trimmed of spaces and quotes, and a rejected reply gives an empty string. In
        /// resident mode the type is returned with "-R" still in it, so "G1-R:S" gives "G1-R".
        /// </summary>
        public static string GetCorrespondingITypIntegralModuleType(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, bool isCanSlave)
        {
            string moduleType;
            string moduleSerial;
            FirmwareDownloadUtilities.SplitUniqueIdentifier(moduleUniqueIdentifier, out moduleType, out moduleSerial);

            if (isCanSlave)
		    {
                return moduleType;
		    }

            string integralModuletype = string.Empty;

            try
            {
                if (FirmwareDownloadUtilities.IsMainSystemActive(moduleUniqueIdentifier))
                {
                    LCReplyData replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "ITYP?", "IN");
                    if (null != replyData && replyData.IsAcceptedCommand && 0 < replyData.Reply.Length)
                    {
                        integralModuletype = replyData.Reply.Trim(new char[] { ' ', '"' });
                    }
                }
                else
                {
                    integralModuletype = moduleType; // No integral module type available. Use what we got
                }
            }
            finally
            {
            }

            return integralModuletype;
        }

        /// <summary>
        /// Like GetCorrespondingITypIntegralModuleType, but joins the ITYP? type with the module's
        /// serial. For CAN slaves the result is the type alone, without a serial. In resident mode
        /// it is the uppercased identifier, with "-R" kept.
        /// </summary>
        public static string GetCorrespondingITypIntegralModuleUniqueIdentifier(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier)
        {
            string moduleType;
            string moduleSerial;
            FirmwareDownloadUtilities.SplitUniqueIdentifier(moduleUniqueIdentifier, out moduleType, out moduleSerial);

            if (FirmwareDownloadUtilities.IsCANSlave(licopConnector, moduleUniqueIdentifier))
            {
                return moduleType;
            }

            string integralModuleUniqueIdentifier = string.Empty;

            try
            {
                if (FirmwareDownloadUtilities.IsMainSystemActive(moduleUniqueIdentifier))
                {
                    LCReplyData replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, "ITYP?", "IN");
                    if (null != replyData && replyData.IsAcceptedCommand && 0 < replyData.Reply.Length)
                    {
                        integralModuleUniqueIdentifier = FirmwareDownloadUtilities.CreateUniqueIdentifier(replyData.Reply.Trim(new char[] { ' ', '"' }), moduleSerial);
                    }
                }
                else
                {
                    integralModuleUniqueIdentifier = FirmwareDownloadUtilities.CreateUniqueIdentifier(moduleType, moduleSerial); // No integral module type available. Use what we got
                }
            }
            finally
            {
            }

            return integralModuleUniqueIdentifier;
        }

        /// <summary>
        /// Sends no command and only waits for the listed events. Each event is "code" or
        /// "code,param", for example "1234,2". Returns the event that completed the wait, or null
        /// on timeout.
        /// </summary>
        public static LCEventData WaitForEvent(AgilentNETLICOPConnector licopConnector,
                                               string moduleUniqueIdentifier,
                                               int timeoutMillisec, bool waitAllEvents, params string[] events)
        {
            LCEventData LCEvent = null;
            LCReplyData replyData = InternSendAndWaitForEvent(licopConnector, moduleUniqueIdentifier, "", timeoutMillisec, waitAllEvents, events);
            if ((null != replyData) && (null != replyData.AdditionalLabDeviceData) && (replyData.AdditionalLabDeviceData is LCEventData))
            {
                LCEvent = (LCEventData)replyData.AdditionalLabDeviceData;
            }

            return LCEvent;
        }

        /// <summary>
        /// All waits share the static fields, so only one wait can be pending at a time. The module
        /// must have a send channel for the default channel name, or an exception is thrown. Event
        /// strings are turned into wait entries that carry the module's uppercased type and serial.
        /// After the command, if any, the call blocks up to the timeout. The handler is removed and
        /// the list cleared on every normal return.
        /// </summary>
        private static LCReplyData InternSendAndWaitForEvent(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier,
                                                             string command, int timeoutMillisec, bool bWaitAllEvents,
                                                             params string[] Events)
        {
            if (null == licopConnector)
            {
                return new LCReplyData { Type = LCReplyData.ReplyType.ReplyImpossible };
            }

            if (string.IsNullOrEmpty(licopConnector.GetSendChannelID(moduleUniqueIdentifier, "")))
            {
                throw new LCModuleWaitForEventException(Strings.SendAndWaitModuleNotAvailable);
            }

            // The handler is attached before the command is sent, so an event that arrives right
            // after the reply still reaches it.
            licopConnector.DataReceived += new EventHandler<ConnectEventArgs>(LicopConnector_DataReceived);

            mbWaitForAllLCEvents = bWaitAllEvents;
            // The wait mode and the cleared signal are set before the new list is published, so
            // the handler never sees the new list together with a stale signal.
            mWaitForLCEventSync.Reset();
            List<LCEventData> waitForLCEventList = new List<LCEventData>();
            for (int i = 0; i < Events.Length; i++)
            {
                if (Events[i].Length > 0)
                {
                    string ModuleType;
                    string ModuleSerial;
                    FirmwareDownloadUtilities.SplitUniqueIdentifier(moduleUniqueIdentifier, out ModuleType, out ModuleSerial);
                    LCEventData LCEvent = new LCEventData
                    {
                        ModuleType = ModuleType,
                        ModuleSerial = ModuleSerial
                    };
                    // An entry without a parameter gets -1, which matches any parameter. Codes and
                    // parameters that are not numbers make Convert.ToInt32 throw.
                    string[] events = Events[i].Split(new char[] { ',' });
                    LCEvent.CodeNumber = System.Convert.ToInt32(events[0]);
                    LCEvent.ParamNumber = -1;
                    if (events.Length > 1)
                        LCEvent.ParamNumber = System.Convert.ToInt32(events[1]);
                    waitForLCEventList.Add(LCEvent);
                }
            }
            if (waitForLCEventList.Count == 0)
            {
                throw new LCModuleWaitForEventException(Strings.SendAndWaitEventsNotSpecified);
            }
            lock (mWaitForLCEventLock)
            {
                mWaitForLCEventList = waitForLCEventList;
            }

            LCReplyData replyData;
            if (command.Length > 0)
            {
                replyData = FirmwareDownloadUtilities.SendCommand(licopConnector, moduleUniqueIdentifier, command, "IN");
            }
            else
            {
                replyData = new LCReplyData();
            }

            // Waits only when no command was given or the command was accepted. Otherwise the
            // rejected reply comes back without waiting.
            if (null != replyData && (command.Length == 0 || replyData.Type == LCReplyData.ReplyType.ReplyAccepted))
            {
                // After a timeout the reply keeps whatever AdditionalLabDeviceData it had, so
                // WaitForEvent returns null.
                if (mWaitForLCEventSync.WaitOne(timeoutMillisec, false))
                {
                    replyData.AdditionalLabDeviceData = mWaitForLCEventLastEvent;
                }
            }

            licopConnector.DataReceived -= new EventHandler<ConnectEventArgs>(LicopConnector_DataReceived);
            lock (mWaitForLCEventLock)
            {
                mWaitForLCEventList = null;
            }

            return replyData;
        }

        /// <summary>
        /// An entry matches on code, module type and serial, and on parameter when the entry's
        /// parameter is not negative. In wait-any mode the first match stores the event and
        /// signals. In wait-all mode each match marks its entry with -2, and the signal comes only
        /// once every entry is marked. For example, waiting for all of "100" and "200": event 100
        /// marks one entry and returns, then event 200 marks the other and becomes the stored
        /// event.
        /// </summary>
        private static void CheckWaitForEventList(LCEventData Data)
        {
            lock (mWaitForLCEventLock)
            if (mWaitForLCEventList != null)
            {
                foreach (LCEventData entry in mWaitForLCEventList)
                {
                    if (entry.CodeNumber == Data.CodeNumber && entry.ModuleType == Data.ModuleType && entry.ModuleSerial == Data.ModuleSerial && (entry.ParamNumber < 0 || entry.ParamNumber == Data.ParamNumber))
                    {
                        //Entry found
                        //Are we waiting for all entries ?
                        //if so, we remove the entry from our wait list
                        //After removing the entry, we check if the list is empty and we signal the parent thread about the event
                        if (mbWaitForAllLCEvents)
                        {
                            entry.ParamNumber = -2; //Remove Event by setting a "garbage" parameter number because
                                                       //we cannot remove the item for for-each loop parsing the list

                            bool bSignalEvent = true;
                            // A marked entry keeps -2, which is still negative, so a repeated
                            // event matches it again without harm.
                            foreach (LCEventData checkEmptyEntry in mWaitForLCEventList)
                            {
                                if (checkEmptyEntry.ParamNumber != -2)
                                {
                                    bSignalEvent = false;
                                }
                            }
                            if (!bSignalEvent)
                            {
                                return;
                            }
                        }

                        mWaitForLCEventLastEvent = Data;
                        mWaitForLCEventSync.Set();
                    }
                }
            }
        }

        /// <summary>
        /// Adds descriptions to incoming events before matching them. Other data received on the
        /// connector is ignored here.
        /// </summary>
        private static void LicopConnector_DataReceived(object sender, ConnectEventArgs e)
        {
            if (e.Data is LCEventData)
            {
                LCEventData Data = (LCEventData)e.Data;
                Data.CodeDescription = dummyLcDeviceDriver.LookupDescription(IxteVexDevDrv.LookupTypes.Events,
                                                                             Data.CodeNumber.ToString(), Data.Param);
                Data.StateMachine = dummyLcDeviceDriver.LookupDescription(IxteVexDevDrv.LookupTypes.StateMachines,
                                                                          Data.CodeNumber.ToString(), "");
                Data.CodeDescriptionLocalized = dummyLcDeviceDriver.LookupDescriptionLocalized(IxteVexDevDrv.LookupTypes.Events,
                                                                                               Data.CodeNumber.ToString(), Data.Param);
                Data.StateMachineLocalized = dummyLcDeviceDriver.LookupDescriptionLocalized(IxteVexDevDrv.LookupTypes.StateMachines,
                                                                                            Data.CodeNumber.ToString(), "");

                FirmwareDownloadUtilities.CheckWaitForEventList(Data);
            }
        }

        /// <summary>
        /// Offline records return their stored main task. The checks then run as in
        /// CreateFirmwareDownloadTaskData, but with fixed kinds: CanSlave for slaves and
        /// RegularMain otherwise.
        /// </summary>
        public static FirmwareDownloadTaskData CreateMainFirmwareDownloadTaskData(AgilentNETLICOPConnector licopConnector, FirmwareModuleInformation moduleInformation)
        {
            if (null == moduleInformation)
            {
                return null;
            }

            if (moduleInformation is OfflineModuleInformation)
            {
                return moduleInformation.TaskDataMain;
            }

            if (moduleInformation.IsCanSlave)
            {
                return new FirmwareDownloadSlaveTaskData(licopConnector, moduleInformation, FirmwareDownloadKind.CanSlave);
            }

            if (moduleInformation.IsITypModule)
            {
                return new FirmwareDownloadITypTaskData(licopConnector, moduleInformation, FirmwareDownloadKind.RegularMain);
            }

            return new FirmwareDownloadTaskData(moduleInformation, FirmwareDownloadKind.RegularMain);
        }

        /// <summary>
        /// Offline records return their stored resident task. A CAN slave, decided here by a device
        /// query instead of the stored flag, gets no resident task and the result is null. ITyp
        /// modules get an ITyp task, all others a plain RegularResident task.
        /// </summary>
        public static FirmwareDownloadTaskData CreateResidentFirmwareDownloadTaskData(AgilentNETLICOPConnector licopConnector, FirmwareModuleInformation moduleInformation)
        {
            if (null == moduleInformation)
            {
                return null;
            }

            if (moduleInformation is OfflineModuleInformation)
            {
                return moduleInformation.TaskDataResident;
            }

            if (FirmwareDownloadUtilities.IsCANSlave(licopConnector, moduleInformation.ModuleUniqueIdentifier))
            {
                return null;
            }

            if (moduleInformation.IsITypModule)
            {
                return new FirmwareDownloadITypTaskData(licopConnector, moduleInformation, FirmwareDownloadKind.RegularResident);
            }

            return new FirmwareDownloadTaskData(moduleInformation, FirmwareDownloadKind.RegularResident);
        }
    }
}
