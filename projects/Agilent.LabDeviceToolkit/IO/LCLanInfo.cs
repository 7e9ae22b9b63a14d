/*
 * Queries a module for its network interface settings through the device driver and parses the
 * text reply into public fields. QueryLCLanInfo clears the fields and then runs three steps in
 * order. DistinguishLANTechnologies picks a LanType from the module options and a probe command.
 * QueryData sends one batched command of numbered lines for that type and stores the quoted text
 * of each reply line. AnalyzeData maps those stored lines onto IP, SM, GW, MAC, FWRev, Controller
 * and the init mode, by position or, for JetDirect, by label. Address values can get a host name
 * appended in single quotes, taken from the reply or from a DNS reverse lookup.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Linq;

namespace Agilent.LabDeviceToolkit.IO
{
    public class LCLanInfo
    {
        private IxteVexDevDrv mIxteVexDevDrv;
        private LC1100Module mLCModule;

        /// <summary>
        /// Holds the quoted payload of each reply line in reply order. AnalyzeData reads it by
        /// index, so the order of numbers in the query arrays sets what each index means.
        /// </summary>
        private List<string> mLANConfigData = new List<string>();
        /// <summary>
        /// When false, ExtractDataFromLineAndAddHostName appends no host name at all. AnalyzeData
        /// sets it false for Forced init mode, and Reset does not restore it, so it stays false for
        /// later queries on this instance.
        /// </summary>
        private Boolean mDNSLookup = true;

        public enum LCLanType { NoLAN, OnBoard, JetDirect, TalkToLabAB, TalkToLabC }
        private string InitModeInternal;
        public enum NetworkInitMode { Unknown, Default, Dhcp, BootP, BootPAndStored, Stored, Forced }

        public LCLanType LanType;

        /// <summary>
        /// IP may end with " 'name'", so splitting at the first apostrophe and trimming leaves the
        /// bare address.
        /// </summary>
        public string IPRaw { get { return IP.Split('\'')[0].Trim(); } }
        public string HostName;


        public string IP, SM, GW, MAC;

        public string HWType, FWRev, Controller;

        [Obsolete("Use InitModeConfig which returns an enum")]
        public string InitMode { get { return InitModeInternal; } }

        public NetworkInitMode InitModeConfig
        {
            get
            {
                //strip all spaces and retrieve the enum in case of exception the readout might be unidentfied
                string initMode = InitModeInternal.Replace(" ", "").Trim().ToLower();

                switch (initMode)
                {
                    case "usingdefault":
                        return NetworkInitMode.Default;

                    case "dhcp":
                        return NetworkInitMode.Dhcp;

                    case "bootp":
                        return NetworkInitMode.BootP;

                    case "bootp&store":
                        return NetworkInitMode.BootPAndStored;

                    case "usingstored":
                        return NetworkInitMode.Stored;

                    case "forced":
                        return NetworkInitMode.Forced;

                    default:
                        return NetworkInitMode.Unknown;
                }
            }
        }


        public LCLanInfo(IxteVexDevDrv ixteVexDevDrv, LC1100Module lcModule, Boolean doDNSLookup)
        {
            mIxteVexDevDrv = ixteVexDevDrv;
            mLCModule = lcModule;
            mLANConfigData = new List<string>();
            mDNSLookup = doDNSLookup;

            // Reset runs here so that every string field is empty rather than null before any
            // query.
            Reset();
        }

        public LCLanInfo(IxteVexDevDrv ixteVexDevDrv, LC1100Module lcModule)
            : this(ixteVexDevDrv, lcModule, true)
        {
        }

        private void Reset()
        {
            mLANConfigData.Clear();

            LanType = LCLanType.NoLAN;
            IP = "";
            SM = "";
            GW = "";
            MAC = "";
            HostName = "";
            InitModeInternal = "";
            HWType = "";
            FWRev = "";
            Controller = "";
        }

        /// <summary>
        /// Returns true only when a LAN type was detected. A detected type whose data fails
        /// AnalyzeData's checks still returns true, with empty fields. A null driver or module
        /// returns false after Reset. The stopwatch time is never read.
        /// </summary>
        public Boolean QueryLCLanInfo()
        {
            System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();

            Reset();

            stopWatch.Start();

            if (mIxteVexDevDrv == null || mLCModule == null)
            {
                return false;
            }

            DistinguishLANTechnologies();

            QueryData();

            AnalyzeData();

            stopWatch.Stop();
            stopWatch = null;

            return LanType != LCLanType.NoLAN;
        }

        private void DistinguishLANTechnologies()
        {
            LanType = LCLanType.NoLAN;

            // Modules with an "MIO" option are probed with MIO:FIRS?, and the prefix of the first
            // string parameter decides the type.
            if (mLCModule.ModuleOptions.Contains("MIO"))
            {
                LCReplyData lcReplyData = mIxteVexDevDrv.Send(mLCModule, "MIO:FIRS?");
                if (lcReplyData.IsAcceptedCommand)
                {
                    if (lcReplyData.GetStringParam(1).StartsWith("HP JETDIRECT            J4100A"))
                    {
                        HWType = "J4100A";
                        LanType = LCLanType.JetDirect;
                    }
                    else if (lcReplyData.GetStringParam(1).StartsWith("Agilent Technologies"))
                    {
                        // Drops the first 20 characters, which is the length of the matched
                        // prefix, leaving the model text.
                        HWType = lcReplyData.GetStringParam(1).Substring(20).Trim();
                        // The model's last character decides the type: a model ending in 'C' gives
                        // TalkToLabC, while one ending in 'A' or 'B' gives TalkToLabAB.
                        if (HWType[HWType.Length - 1] > 'B')
                        {
                            LanType = LCLanType.TalkToLabC;
                        }
                        else
                        {
                            LanType = LCLanType.TalkToLabAB;
                        }
                    }
                }
            }
            else
            {
                HWType = "";

                LCReplyData lcReplyData = null;

                // Without MIO, onboard LAN is probed only for an integral module type or
                // ModuleMode 1. Otherwise LanType stays NoLAN.
                if (!((mLCModule.ModuleType == mLCModule.ModuleTypeIntegral) || (mLCModule.ModuleMode == 1)))
                {
                    return;
                }

                lcReplyData = mIxteVexDevDrv.Send(mLCModule, "LAN:FIRS?");
                if (lcReplyData.IsAcceptedCommand)
                {
                    LanType = LCLanType.OnBoard;
                }
            }
        }

        private void QueryData()
        {
            LCReplyData lcReplyData = null;

            switch (LanType)
            {
                case LCLanType.OnBoard:

                    //in LC2010 FW 'MM.00.BB' newly added configuration lines
                    if (mLCModule.ModuleFWRevision.Contains(".00.") || mLCModule.IsFWRevisionAtLeast(6, 32) || (mLCModule.HasAttribute(LCAttributes.TargetFusion)))
                    {
                        // Firmware whose revision contains ".00.", is at least 6.32, or has
                        // TargetFusion gets a 12-line set; other firmware gets an 11-line set. The
                        // OnBoard branch of AnalyzeData reads indices 0 to 11 of either result.
                        lcReplyData = mIxteVexDevDrv.Send(mLCModule, this.CreateOptimizedQuery("LAN", new int[] { 1, 3, 7, 8, 9, 10, 22, 26, 27, 28, 29, 30 }));
                    }
                    else
                    {
                        //. Targets/ series 2000 firmware for configuration is shorter than for example 3000
                        lcReplyData = mIxteVexDevDrv.Send(mLCModule, this.CreateOptimizedQuery("LAN", new int[] { 1, 3, 7, 8, 9, 10, 23, 24, 25, 26, 27 }));
                    }

                    break;

                case LCLanType.JetDirect:
                    lcReplyData = mIxteVexDevDrv.Send(mLCModule, this.CreateOptimizedQuery("MIO", new int[] { 0, 1, 21, 48, 49, 50 }));

                    break;

                case LCLanType.TalkToLabAB:
                case LCLanType.TalkToLabC:
                    lcReplyData = mIxteVexDevDrv.Send(mLCModule, this.CreateOptimizedQuery("MIO", new int[] { 0, 1, 3, 7, 8, 9, 10, 19 }));

                    break;
            }

            // For a reply line such as x "text" y, parts[1] is "text". Empty lines are skipped, so
            // indices count only non-empty lines.
            if (lcReplyData != null && lcReplyData.IsAcceptedCommand)
            {
                foreach (string rawLine in lcReplyData.MultiLineReply)
                {
                    if (!string.IsNullOrEmpty(rawLine))
                    {
                        string[] parts = rawLine.Split('"');
                        mLANConfigData.Add(parts[1]);
                    }
                }
            }
        }

        /// <summary>
        /// Chains one NEXT? query per number and ends with "!". For example, ("LAN", {1,3}) gives
        /// "LAN:NEXT? 1;LAN:NEXT? 3;!", so the reply lines follow the array order.
        /// </summary>
        private string CreateOptimizedQuery(string strPrefix, Int32[] LinesNo)
        {
            StringBuilder buf = new StringBuilder();

            foreach (Int32 no in LinesNo)
            {
                buf.Append(strPrefix).Append(":NEXT? ").Append(no.ToString()).Append(";");
            }

            buf.Append("!");

            return buf.ToString();
        }

        private void AnalyzeData()
        {
            switch (LanType)
            {
                // Data is used only when there are more than 10 lines, index 2 is "- active -" and
                // index 7 starts with "Controller". Otherwise fields stay empty. Index 0 is MAC, 1
                // init mode, 3 IP, 4 mask, 5 gateway, 6 host name and 7 to 11 controllers.
                case LCLanType.OnBoard:

                    //onboard LAN help text
                    if ((mLANConfigData.Count > 10) && (mLANConfigData[2] == "- active -") && mLANConfigData[7].StartsWith("Controller"))
                    {
                        FWRev = "";
                        MAC = ExtractDataFromLine(0);
                        InitModeInternal = ExtractDataFromLine(1);

                        // This must run before IP is read below, so that a forced configuration
                        // gets no host name, not even the one read from the reply.
                        if (this.InitModeConfig == NetworkInitMode.Forced)
                        {
                            mDNSLookup = false;
                        }

                        HostName = ExtractDataFromLine(6);

                        // The host name from the reply is passed in, so the IP gets it without a
                        // DNS lookup. If that line was empty, a lookup is tried.
                        IP = ExtractDataFromLineAndAddHostName(3, HostName);
                        SM = ExtractDataFromLine(4);
                        GW = ExtractDataFromLine(5);

                        // The controller line at index 7 starts the text, and indices 8 to 11 are
                        // added as ", value" only when they contain a dot.
                        StringBuilder buf = new StringBuilder(ExtractDataFromLineAndAddHostName(7, string.Empty));

                        ExtractControllerInfo(buf, 8);
                        ExtractControllerInfo(buf, 9);
                        ExtractControllerInfo(buf, 10);
                        ExtractControllerInfo(buf, 11);

                        Controller = buf.ToString();
                    }
                    break;

                // Requires more than 7 lines, index 3 "- active -" and index 7 starting with
                // "Controller". Index 0 is firmware, 1 MAC, 2 init mode, 4 IP, 5 mask and 6
                // gateway.
                case LCLanType.TalkToLabAB:
                case LCLanType.TalkToLabC:
                    if ((mLANConfigData.Count > 7) && (mLANConfigData[3] == "- active -") && mLANConfigData[7].StartsWith("Controller"))
                    {
                        FWRev = ExtractDataFromLine(0);
                        MAC = ExtractDataFromLine(1);
                        InitModeInternal = ExtractDataFromLine(2);
                        IP = ExtractDataFromLineAndAddHostName(4, string.Empty);
                        SM = ExtractDataFromLine(5);
                        GW = ExtractDataFromLine(6);
                        Controller = ExtractDataFromLineAndAddHostName(7, string.Empty);
                    }
                    break;

                case LCLanType.JetDirect:

                    //average length of string array that is processed here is ~ 15 lines 
                    if (mLANConfigData.Count > 4)
                    {
                        // Lines are matched by label text rather than position, and the first
                        // matching label wins for each line. The init mode stays empty, so
                        // InitModeConfig returns Unknown.
                        InitModeInternal = "";

                        foreach (string currentLine in mLANConfigData)
                        {
                            if (currentLine.Contains("IP ADDRESS:"))
                            {
                                IP = ExtractDataFromLineAndAddHostName(currentLine, string.Empty);
                            }
                            else if (currentLine.Contains("SUBNET MASK:"))
                            {
                                SM = ExtractDataFromLine(currentLine);
                            }
                            else if (currentLine.Contains("DEF. GATEWAY:"))
                            {
                                GW = ExtractDataFromLine(currentLine);
                            }
                            else if (currentLine.Contains("LAN HW ADDRESS:"))
                            {
                                MAC = ExtractDataFromLine(currentLine);
                            }
                            else if (currentLine.Contains("FIRMWARE REVISION:"))
                            {
                                FWRev = ExtractDataFromLine(currentLine);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Positions past the end of the data are ignored, and a value without a dot is not
        /// appended.
        /// </summary>
        private void ExtractControllerInfo(StringBuilder Controller, Int32 position)
        {
            if (mLANConfigData.Count <= position)
            {
                return;
            }

            string info = mLANConfigData[position].Trim();

            if (info.Contains("."))
            {
                Controller.Append(", ").Append(ExtractDataFromLineAndAddHostName(info, string.Empty));
            }
        }

        private string ExtractDataFromLine(Int32 nLineNo)
        {
            // An index past the end gives an empty string instead of throwing.
            return mLANConfigData.Count > nLineNo ? ExtractDataFromLine(mLANConfigData[nLineNo]) : string.Empty;
        }

        private string ExtractDataFromLine(string strLine)
        {
            // Returns only the trimmed text between the first and second colon, so "SUBNET MASK:
            // x" gives "x". A line without a colon is returned whole, trimmed.
            string[] strTmp = strLine.Split(':');
            if (strTmp.GetLength(0) > 1)
            {
                return strTmp[1].Trim();
            }
            else
            {
                return strLine.Trim();
            }
        }

        private string ExtractDataFromLineAndAddHostName(Int32 nLineNo, string hostName)
        {
            return mLANConfigData.Count > nLineNo ? ExtractDataFromLineAndAddHostName(mLANConfigData[nLineNo], hostName) : string.Empty;
        }

        private string ExtractDataFromLineAndAddHostName(string strLine, string hostName)
        {
            string strTmp = ExtractDataFromLine(strLine);

            // These replies are treated as having no value, so the method returns an empty string
            // for them.
            if (strTmp == "not connected" || strTmp == "no connections")
            {
                strTmp = "";
            }

            //if we got invalid information OR we do not want the hostname ('DNS') lookup, we escape
            if (string.IsNullOrEmpty(strTmp) || strTmp == "0.0.0.0" || strTmp == "192.168.254.11" || !mDNSLookup)
            {
                return strTmp;
            }

            if (string.IsNullOrEmpty(hostName))
            {
                //Dns lookup hostname
                try
                {
                    // Reverse lookup of the address. Any exception is swallowed, which leaves
                    // hostName empty so the bare value is returned.
                    IPHostEntry hostEntry = Dns.GetHostEntry(strTmp);

                    StringBuilder buf = new StringBuilder();

                    //get rid of domain name, non-ASCII characters and whitespace
                    foreach (var c in hostEntry.HostName.Split('.')[0].ToCharArray())
                    {
                        // Only the first label of the name is kept, and only characters above
                        // space and below 127, so "name.domain" gives "name".
                        if (c > ' ' && c < 127) buf.Append(c);
                    }

                    if (buf.Length > 0)
                    {
                        hostName = buf.ToString();
                    }
                }

                catch
                {
                }
            }

            if (!string.IsNullOrEmpty(hostName))
            {
                // The result has the form value 'name', which IPRaw splits off again.
                strTmp = strTmp + " '" + hostName + "'";
            }

            return strTmp;
        }
    }
}
