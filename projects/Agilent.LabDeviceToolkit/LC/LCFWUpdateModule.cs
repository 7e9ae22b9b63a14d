/*
 * Holds what a firmware update needs to know per module and per firmware file. LCFWUpdateModule
 * carries a module's identity, role flags and progress values, and owns one
 * LCFWUpdateModuleFirmwareFileInfo. That object keeps the chosen main and resident firmware files,
 * a list of AgilentFirmwareUpdateFirmwareFileInfo candidates for each, and the module's current
 * versions. A candidate's ToString text, Revision[BuildNo], doubles as its short name, and
 * GetMainFileName and GetResidentFileName turn such a name, or a bare file name, back into a full
 * path. The implicit Image conversion gives drag and drop a 1x1 placeholder bitmap.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// Stores information about LC RD FW Update.
    /// </summary>
    public class LCFWUpdateModule
    {
        private LCFWUpdateModuleFirmwareFileInfo mFirmwareFile;
        private string mIdentifier;
        private bool mIsAccessPoint;
        private bool mIsZENCAPDevice;
        private bool mIsSlave;
        private bool mIsResident;
        private string mTarget;
        private string mSerial;
        private string mType;
        private string mIntegralType;
        private float mDownloadProgress;
        private DateTime mLastDownloadProgress;
        private int mUpdateState;
        /// <summary>
        /// Starts false, so ToString shows the type and serial or the identifier until a caller
        /// flags the module as a corrupted CAN slave.
        /// </summary>
        private bool mIsCorruptedCANSlave = false;

        public LCFWUpdateModuleFirmwareFileInfo FirmwareFile
        {
            get { return mFirmwareFile; }
            set { mFirmwareFile = value; }
        }
        public string Identifier
        {
            get { return mIdentifier; }
            set { mIdentifier = value; }
        }
        public bool IsAccessPoint
        {
            get { return mIsAccessPoint; }
            set { mIsAccessPoint = value; }
        }
        public bool IsZENCAPDevice
        {
            get { return mIsZENCAPDevice; }
            set { mIsZENCAPDevice = value; }
        }
        public bool IsSlave
        {
            get { return mIsSlave; }
            set { mIsSlave = value; }
        }
        public bool IsResident
        {
            get { return mIsResident; }
            set { mIsResident = value; }
        }
        public string Target
        {
            get { return mTarget; }
            set { mTarget = value; }
        }
        public string Serial
        {
            get { return mSerial; }
            set { mSerial = value; }
        }
        public string Type
        {
            get { return mType; }
            set { mType = value; }
        }
        public string IntegralType
        {
            get { return mIntegralType; }
            set { mIntegralType = value; }
        }
        public float DownloadProgress
        {
            get { return mDownloadProgress; }
            set { mDownloadProgress = value; }
        }
        public DateTime LastDownloadProgress
        {
            get { return mLastDownloadProgress; }
            set { mLastDownloadProgress = value; }
        }
        public int UpdateState
        {
            get { return mUpdateState; }
            set { mUpdateState = value; }
        }
        public bool IsCorruptedCANSlave
        {
            get { return mIsCorruptedCANSlave; }
            set { mIsCorruptedCANSlave = value; }
        }

        /// <summary>
        /// Overrides the ToString method.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // A corrupted CAN slave always shows the fixed resource text, whatever its identifier,
            // type or serial.
            if (IsCorruptedCANSlave)
            {
                return Strings.FWUpdateResidentCANSlave;
            }
            else if ((Identifier.IndexOf(Type, StringComparison.OrdinalIgnoreCase) < 0) && Type.Length > 0)
            {
                // Reached when Type is non-empty and does not occur in Identifier, ignoring case.
                // For example, Identifier "Pump 1" with Type "G1311A" and Serial "DE123" gives
                // "G1311A:DE123", while Identifier "G1311A:DE123" would be returned as is.
                // Identifier and Type must not be null, as IndexOf and Length are called on them.
                return Type + ":" + Serial;
            }
            else return Identifier;
        }

        /// <summary>
        /// Tests whether the given identifier is associated with this instance
        /// </summary>
        /// <param name="testIdentifyer">Text to test</param>
        /// <returns>True when the Identifier is associated with the given instance</returns>
        public bool IsIdentifier(string testIdentifyer)
        {
            // Two identifiers match when they are equal after every "-R" (any case) is deleted
            // from both, or when the tested text contains both Serial and Type, ignoring case. For
            // example, "G7111B-R" and "G7111B" both reduce to "G7111B" and match. testIdentifyer
            // and Identifier must not be null.
            bool isIdentifier = false;
            string strCompTest;
            if (testIdentifyer.IndexOf("-R", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // The pattern has no special regex characters, so Regex.Replace deletes each
                // literal "-R" or "-r" anywhere in the text, not only at the end.
                strCompTest = Regex.Replace(testIdentifyer, "-R", "", RegexOptions.IgnoreCase);
            }
            else
            {
                strCompTest = testIdentifyer;
            }
            string strComp;
            if (Identifier.IndexOf("-R", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                strComp = Regex.Replace(Identifier, "-R", "", RegexOptions.IgnoreCase);
            }
            else
            {
                strComp = Identifier;
            }
            // This comparison is ordinal and case-sensitive, unlike the "-R" removal. "g7111b"
            // does not equal "G7111B" here, though the fallback below may still match.
            if (strComp == strCompTest)
            {
                isIdentifier = true;
            }
            else
            {
                // Fallback: both Serial and Type must occur somewhere in the tested text, for
                // example "G1311A:DE123" for Type "G1311A" and Serial "DE123". An empty string is
                // found at index 0, so when Serial and Type are both empty, every tested text
                // matches.
                if (
                    ((strCompTest.IndexOf(Serial, StringComparison.OrdinalIgnoreCase) >= 0) && (strCompTest.IndexOf(Type, StringComparison.OrdinalIgnoreCase) >= 0))
                    )
                {
                    isIdentifier = true;
                }
            }
            return isIdentifier;
        }

        /// <summary>
        /// Dummy icon for drag & drop visualisation
        /// </summary>
        /// <param name="lcFWUpdateModule"></param>
        /// <returns></returns>
        public static implicit operator System.Drawing.Image(LCFWUpdateModule lcFWUpdateModule)
        {
            // Each conversion creates a new 1x1 bitmap; no module data is drawn into it.
            return new System.Drawing.Bitmap(1, 1);
        }
    }

    /// <summary>
    /// Stores firmware file info for a specific module
    /// </summary>
    public class LCFWUpdateModuleFirmwareFileInfo
    {
        private string mModuleID;
        private bool mUpdateMainSystem;
        private string mFirmwareFileMainSystem;
        private List<AgilentFirmwareUpdateFirmwareFileInfo> mFirmwareFileMainSystemList;
        private bool mUpdateResidentSystem;
        private string mFirmwareFileResidentSystem;
        private List<AgilentFirmwareUpdateFirmwareFileInfo> mFirmwareFileResidentSystemList;
        private string mCurrentVersionFirmwareFileMainSystem;
        private string mCurrentFirmwareFileMainSystemBuildNo;
        private string mCurrentVersionFirmwareFileResidentSystem;
        /// <summary>
        /// Only this build number gets its empty default here. The constructor sets the other
        /// strings, so all of them start as empty rather than null.
        /// </summary>
        private string mCurrentFirmwareFileResidentSystemBuildNo = "";

        public string ModuleID
        {
            get { return mModuleID; }
            set { mModuleID = value; }
        }

        public bool UpdateMainSystem
        {
            get { return mUpdateMainSystem; }
            set { mUpdateMainSystem = value; }
        }
        public string FirmwareFileMainSystem
        {
            get { return mFirmwareFileMainSystem; }
            set { mFirmwareFileMainSystem = value; }
        }
        public List<AgilentFirmwareUpdateFirmwareFileInfo> FirmwareFileMainSystemList
        {
            get { return mFirmwareFileMainSystemList; }
            set { mFirmwareFileMainSystemList = value; }
        }
        public bool UpdateResidentSystem
        {
            get { return mUpdateResidentSystem; }
            set { mUpdateResidentSystem = value; }
        }
        public string FirmwareFileResidentSystem
        {
            get { return mFirmwareFileResidentSystem; }
            set { mFirmwareFileResidentSystem = value; }
        }
        public List<AgilentFirmwareUpdateFirmwareFileInfo> FirmwareFileResidentSystemList
        {
            get { return mFirmwareFileResidentSystemList; }
            set { mFirmwareFileResidentSystemList = value; }
        }

        public string CurrentVersionFirmwareFileMainSystem
        {
            get { return mCurrentVersionFirmwareFileMainSystem; }
            set { mCurrentVersionFirmwareFileMainSystem = value; }
        }
        public string CurrentFirmwareFileMainSystemBuildNo
        {
            get { return mCurrentFirmwareFileMainSystemBuildNo; }
            set { mCurrentFirmwareFileMainSystemBuildNo = value; }
        }
        public string CurrentVersionFirmwareFileResidentSystem
        {
            get { return mCurrentVersionFirmwareFileResidentSystem; }
            set { mCurrentVersionFirmwareFileResidentSystem = value; }
        }
        public string CurrentFirmwareFileResidentSystemBuildNo
        {
            get { return mCurrentFirmwareFileResidentSystemBuildNo; }
            set { mCurrentFirmwareFileResidentSystemBuildNo = value; }
        }

        /// <summary>
        /// Overrides ToString method.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Relies on both version strings being non-null, as the constructor leaves them. The
            // main version gates the whole text, so a resident version on its own shows nothing.
            // Version and build number are joined with no separator, so main "A" with build "B"
            // and an empty resident version give "AB". Adding resident "C" with build "D" gives
            // "AB, CD".
            if (CurrentVersionFirmwareFileMainSystem.Length > 0)
            {
                if (CurrentVersionFirmwareFileResidentSystem.Length > 0)
                    return CurrentVersionFirmwareFileMainSystem + CurrentFirmwareFileMainSystemBuildNo + ", " + CurrentVersionFirmwareFileResidentSystem + CurrentFirmwareFileResidentSystemBuildNo;
                else
                    return CurrentVersionFirmwareFileMainSystem + CurrentFirmwareFileMainSystemBuildNo;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Constructor of the class
        /// </summary>
        public LCFWUpdateModuleFirmwareFileInfo()
        {
            // Every string and both candidate lists start empty, so ToString and the lookups work
            // before any property is set; the two update flags stay false.
            mModuleID = "";
            mFirmwareFileMainSystem = "";
            mFirmwareFileMainSystemList = new List<AgilentFirmwareUpdateFirmwareFileInfo>();
            mFirmwareFileResidentSystemList = new List<AgilentFirmwareUpdateFirmwareFileInfo>();
            mFirmwareFileResidentSystem = "";
            mCurrentVersionFirmwareFileMainSystem = "";
            mCurrentFirmwareFileMainSystemBuildNo = "";
            mCurrentVersionFirmwareFileResidentSystem = "";
        }

        /// <summary>
        /// Looks up a main firmware candidate by its short name, which is either its ToString text
        /// (Revision[BuildNo]) or its FileName, and returns its FullFileName. Returns "" when the
        /// list is null or nothing matches.
        /// </summary>
        public string GetMainFileName(string strShortName)
        {
            string strFileName = "";
            if (FirmwareFileMainSystemList != null)
            {
                foreach(AgilentFirmwareUpdateFirmwareFileInfo lcaFwInfo in FirmwareFileMainSystemList)
                {
                    // Both checks are ordinal and case-sensitive. The loop does not stop on a hit,
                    // so when several entries match, the last one in the list wins. Each entry
                    // needs a non-null FileName, which both ToString and Equals read.
                    if ((lcaFwInfo.ToString() == strShortName) || (lcaFwInfo.FileName.Equals(strShortName)))
                        strFileName = lcaFwInfo.FullFileName;
                }
            }
            return strFileName;
        }
        /// <summary>
        /// Same lookup as GetMainFileName, applied to the resident candidates.
        /// </summary>
        public string GetResidentFileName(string strShortName)
        {
            string strFileName = "";
            if (FirmwareFileResidentSystemList != null)
            {
                foreach (AgilentFirmwareUpdateFirmwareFileInfo lcaFwInfo in FirmwareFileResidentSystemList)
                {
                    if ((lcaFwInfo.ToString() == strShortName) || (lcaFwInfo.FileName.Equals(strShortName)))
                        strFileName = lcaFwInfo.FullFileName;
                }
            }
            return strFileName;
        }
    }

    /// <summary>
    /// Stores Firmware File Information
    /// </summary>
    public class AgilentFirmwareUpdateFirmwareFileInfo
    {
        private string mFullFileName;
        private string mFileName;
        private bool mIsSlave;
        private bool mIsResident;
        private bool mIsMain;
        private bool mIsBoot;
        private string mType;
        private string mType2;
        private string mRevision;
        private string mBuildNo;
        private string mTarget;

        public string FullFileName
        {
            get { return mFullFileName; }
            set { mFullFileName = value; }
        }
        public string FileName
        {
            get { return mFileName; }
            set { mFileName = value; }
        }
        public bool IsSlave
        {
            get { return mIsSlave; }
            set { mIsSlave = value; }
        }
        public bool IsResident
        {
            get { return mIsResident; }
            set { mIsResident = value; }
        }
        public bool IsMain
        {
            get { return mIsMain; }
            set { mIsMain = value; }
        }
        public bool IsBoot
        {
            get { return mIsBoot; }
            set { mIsBoot = value; }
        }
        public string Type
        {
            get { return mType; }
            set { mType = value; }
        }
        public string Type2
        {
            get { return mType2; }
            set { mType2 = value; }
        }
        public string Revision
        {
            get { return mRevision; }
            set { mRevision = value; }
        }
        public string BuildNo
        {
            get { return mBuildNo; }
            set { mBuildNo = value; }
        }
        public string Target
        {
            get { return mTarget; }
            set { mTarget = value; }
        }

        /// <summary>
        /// Overriding of ToString method.
        /// Provides the LCA version & build no. of the firmware file.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Gives the short name that GetMainFileName and GetResidentFileName match against. For
            // example, Revision "2.1" and BuildNo "004" with any non-empty FileName give
            // "2.1[004]". An empty FileName gives "", and a null FileName throws.
            if (FileName.Length > 0)
            {
                return Revision + "[" + BuildNo + "]";
            }
            else
            {
                return "";
            }
        }
    }
}
