/*
 * Holds the fixed values of a message protocol (message byte arrays, timeouts, field lengths, and
 * numeric command, error and event codes) and turns error and event codes into localized text.
 * GetErrorText and GetEventText each pick a culture, either a fresh en-US CultureInfo or the
 * current UI culture. They then map the code to a resource key in Messages.ResourceManager, with
 * one fallback key for every code they do not name. IsCommand, IsError and IsEvent are plain range
 * checks over the code numbers.
 */
namespace Agilent.Licop {
    internal static class Protocol {
        /// <summary>
        /// A six-byte fixed message. The field is readonly but the array it points to is not, so
        /// any code in the assembly can change its elements.
        /// </summary>
        public static readonly byte[] MSG_TLS = new byte[] {
                0,
                6,
                84,
                76,
                83,
                48};
        
        /// <summary>
        /// Not a copy: this field holds the same array instance as MSG_TLS, so the two are always
        /// equal by reference and a change to one element shows through both.
        /// </summary>
        public static readonly byte[] MSG_TLS_FUS_RESPONSE = Agilent.Licop.Protocol.MSG_TLS;
        
        /// <summary>
        /// Same length as MSG_TLS and with the same first two and last bytes; it differs only in
        /// the three bytes between them.
        /// </summary>
        public static readonly byte[] MSG_TLS_NUC_RESPONSE = new byte[] {
                0,
                6,
                78,
                85,
                67,
                48};
        
        /// <summary>
        /// All three distinct message arrays here begin with 0 and 6, so only the last four bytes
        /// tell them apart.
        /// </summary>
        public static readonly byte[] MSG_REDCARD = new byte[] {
                0,
                6,
                255,
                255,
                255,
                255};
        
        /// <summary>
        /// The five timeouts carry no unit in this class. Relative to WAIT_TIMEOUT, the heartbeat
        /// value is 20 times, the disconnect value 100 times, and the read and write values 300
        /// times as large.
        /// </summary>
        public const int WAIT_TIMEOUT = 100;
        
        public const int HEARTBEAT_TIMEOUT = 2000;
        
        public const int READ_TIMEOUT = 30000;
        
        public const int WRITE_TIMEOUT = 30000;
        
        public const int DISCONNECT_TIMEOUT = 10000;
        
        /// <summary>
        /// Equal to ushort.MaxValue, and INVALID_SOCKET is one less, so these two socket values sit
        /// at the very top of the ushort range.
        /// </summary>
        public const ushort FLOW_SOCKET = 65535;
        
        public const ushort INVALID_SOCKET = 65534;
        
        /// <summary>
        /// A length of 2 matches the ushort socket, error and event values declared here, while the
        /// length-1 fields match the byte-sized command constants.
        /// </summary>
        public const int LEN_SOCKET = 2;
        
        public const int LEN_HEADER = 4;
        
        public const int LEN_TRIGGER = 1;
        
        public const int LEN_COMMAND = 1;
        
        public const int LEN_NUMBUFFER = 1;
        
        public const int LEN_BUFFERSIZE = 2;
        
        public const int LEN_TIMEOUT = 2;
        
        public const int LEN_ERRORCODE = 2;
        
        public const int LEN_EVENTCODE = 2;
        
        public const int MAX_MESSAGELENGTH = 4500;
        
        public const int MAX_STRINGLENGTH = 16;
        
        public const int MAX_CUDESCLENGTH = 56;
        
        public const int MAX_MODULEDESCLENGTH = 32;
        
        /// <summary>
        /// Command numbers run from 1 through 19 without gaps and then from 23 to 25, and 25 is the
        /// upper bound that IsCommand checks.
        /// </summary>
        public const byte CMD_FIRSTMODULEDESC = 1;
        
        public const byte CMD_NEXTMODULEDESC = 2;
        
        public const byte CMD_MODULEIDENTIFICATION = 3;
        
        public const byte CMD_FIRSTCUDESC = 4;
        
        public const byte CMD_NEXTCUDESC = 5;
        
        public const byte CMD_SPECIFICCUDESC = 6;
        
        public const byte CMD_DISCONNECT = 7;
        
        public const byte CMD_CONTROLLER = 8;
        
        public const byte CMD_OPEN = 9;
        
        public const byte CMD_CLOSE = 10;
        
        public const byte CMD_OPENSOCKETS = 11;
        
        public const byte CMD_LISTTRIGGERS = 12;
        
        public const byte CMD_SOCKETSIZE = 13;
        
        public const byte CMD_ERROR = 14;
        
        public const byte CMD_EVENT = 15;
        
        public const byte CMD_HEARTBEAT = 16;
        
        public const byte CMD_VERSION = 17;
        
        public const byte CMD_FIRSTSLAVEDESC = 18;
        
        public const byte CMD_NEXTSLAVEDESC = 19;
        
        public const byte CMD_OPENSOCKETS_EX = 23;
        
        public const byte CMD_FIRSTMODULEDESC_EX = 24;
        
        public const byte CMD_NEXTMODULEDESC_EX = 25;
        
        /// <summary>
        /// Error codes are contiguous from 1 to 13, which is exactly the span IsError accepts.
        /// </summary>
        public const ushort ERR_UNSPECIFIED = 1;
        
        public const ushort ERR_UNKNOWNCOMMAND = 2;
        
        public const ushort ERR_WRONGFORMAT = 3;
        
        public const ushort ERR_BUFFERTOOSHORT = 4;
        
        public const ushort ERR_UNKNOWNCU = 5;
        
        public const ushort ERR_LASTCU = 6;
        
        public const ushort ERR_NOCUREGISTERED = 7;
        
        public const ushort ERR_LASTMODULE = 8;
        
        public const ushort ERR_UNKNOWNMODULE = 9;
        
        public const ushort ERR_NONEWSOCKET = 10;
        
        public const ushort ERR_COULDNOTCONNECTCU = 11;
        
        public const ushort ERR_WRONGSOCKET = 12;
        
        public const ushort ERR_SOCKETFAILED = 13;
        
        /// <summary>
        /// Event codes are contiguous from 1 to 6, which is the span IsEvent accepts.
        /// </summary>
        public const ushort EVT_UNSPECIFIED = 1;
        
        public const ushort EVT_OVERFLOW = 2;
        
        public const ushort EVT_WRONGSOCKET = 3;
        
        public const ushort EVT_NOBUFFERS = 4;
        
        public const ushort EVT_CONFIGCHANGE = 5;
        
        public const ushort EVT_SOCKETFAILED = 6;
        
        /// <summary>
        /// Example: GetErrorText(5, true) looks up "ErrorUnknownCu" in en-US, while GetErrorText(1,
        /// true) and GetErrorText(99, true) both reach the default branch and look up "Error". If
        /// the chosen culture lacks a key, ResourceManager falls back through its parent cultures
        /// to the neutral resources.
        /// </summary>
        public static string GetErrorText(ushort errorCode, bool useNeutralCulture) {
            System.Globalization.CultureInfo useCulture;
            if (useNeutralCulture) {
                // A new CultureInfo is built on each such call, so the text does not depend on the
                // thread's UI culture.
                useCulture = new System.Globalization.CultureInfo("en-US");
            }
            else {
                useCulture = System.Globalization.CultureInfo.CurrentUICulture;
            }
            switch (errorCode) {
                case ERR_UNKNOWNCOMMAND:
                    return Messages.ResourceManager.GetString("ErrorUnknownCommand", useCulture);
                case ERR_WRONGFORMAT:
                    return Messages.ResourceManager.GetString("ErrorWrongFormat", useCulture);
                case ERR_BUFFERTOOSHORT:
                    return Messages.ResourceManager.GetString("ErrorBufferTooShort", useCulture);
                case ERR_UNKNOWNCU:
                    return Messages.ResourceManager.GetString("ErrorUnknownCu", useCulture);
                case ERR_LASTCU:
                    return Messages.ResourceManager.GetString("ErrorLastCu", useCulture);
                case ERR_NOCUREGISTERED:
                    return Messages.ResourceManager.GetString("ErrorNoCuRegistered", useCulture);
                case ERR_LASTMODULE:
                    return Messages.ResourceManager.GetString("ErrorLastModule", useCulture);
                case ERR_UNKNOWNMODULE:
                    return Messages.ResourceManager.GetString("ErrorUnknownModule", useCulture);
                case ERR_NONEWSOCKET:
                    return Messages.ResourceManager.GetString("ErrorNoNewSocket", useCulture);
                case ERR_COULDNOTCONNECTCU:
                    return Messages.ResourceManager.GetString("ErrorCouldNotConnectCu", useCulture);
                case ERR_WRONGSOCKET:
                    return Messages.ResourceManager.GetString("ErrorWrongSocket", useCulture);
                case ERR_SOCKETFAILED:
                    return Messages.ResourceManager.GetString("ErrorSocketFailed", useCulture);
                // Reached by ERR_UNSPECIFIED, by 0 and by any value above 13, so every unnamed
                // code still yields the generic text.
                default:
                    return Messages.ResourceManager.GetString("Error", useCulture);
            }
        }
        
        /// <summary>
        /// Shorthand that always uses the current UI culture.
        /// </summary>
        public static string GetErrorText(ushort errorCode) {
            return Agilent.Licop.Protocol.GetErrorText(errorCode, false);
        }
        
        /// <summary>
        /// Works like GetErrorText but with event codes and keys. For example, eventCode 5 looks up
        /// "EventConfigChange", and 1, 0 or 7 look up "Event".
        /// </summary>
        public static string GetEventText(ushort eventCode, bool useNeutralCulture) {
            System.Globalization.CultureInfo useCulture;
            if (useNeutralCulture) {
                useCulture = new System.Globalization.CultureInfo("en-US");
            }
            else {
                useCulture = System.Globalization.CultureInfo.CurrentUICulture;
            }
            switch (eventCode) {
                case EVT_OVERFLOW:
                    return Messages.ResourceManager.GetString("EventOverflow", useCulture);
                case EVT_WRONGSOCKET:
                    return Messages.ResourceManager.GetString("EventWrongSocket", useCulture);
                case EVT_NOBUFFERS:
                    return Messages.ResourceManager.GetString("EventNoBuffers", useCulture);
                case EVT_CONFIGCHANGE:
                    return Messages.ResourceManager.GetString("EventConfigChange", useCulture);
                case EVT_SOCKETFAILED:
                    return Messages.ResourceManager.GetString("EventSocketFailed", useCulture);
                // Covers EVT_UNSPECIFIED, 0 and any value above 6.
                default:
                    return Messages.ResourceManager.GetString("Event", useCulture);
            }
        }
        
        /// <summary>
        /// Shorthand that always uses the current UI culture.
        /// </summary>
        public static string GetEventText(ushort eventCode) {
            return Agilent.Licop.Protocol.GetEventText(eventCode, false);
        }
        
        /// <summary>
        /// Returns true only for 1 to 25 inclusive. For example, 23 (CMD_OPENSOCKETS_EX) and
        /// 24 and 25 (the _EX descriptor commands) pass, while 0 returns false. Values 20 to 22 pass
        /// even though no constant is declared for them.
        /// </summary>
        public static bool IsCommand(byte value) {
            if ((value > 0) 
                        && (value <= 25)) {
                return true;
            }
            else {
                return false;
            }
        }
        
        /// <summary>
        /// For example, 13 (ERR_SOCKETFAILED) passes, while 0 and 14 return false.
        /// </summary>
        public static bool IsError(ushort value) {
            if ((value > 0) 
                        && (value <= 13)) {
                return true;
            }
            else {
                return false;
            }
        }
        
        /// <summary>
        /// For example, 6 passes and 7 fails. GetEventText still returns fallback text for values
        /// that this check rejects.
        /// </summary>
        public static bool IsEvent(ushort value) {
            if ((value > 0) 
                        && (value <= 6)) {
                return true;
            }
            else {
                return false;
            }
        }
    }
}
