/*
 * Builds a status report for every LC module known to the device driver: it sends text commands to
 * each module, parses the replies, filters items through four filter lists, and turns raw keys
 * into readable text through the driver's lookup tables and the localized resource strings.
 * GenerateReport queues one thread-pool work item per module, waits for all of them, and fills
 * errors, counters, setpoints, timetable, system variables and a configuration string for each
 * module. The configuration helpers also record hardware tokens through AddHWConfigToken into the
 * list set by GenerateModuleConfigData. UsedCultureInfo chooses the resource language and whether
 * driver lookups are raw or localized. InitFilters appends filter entries to the open wildcard
 * defaults the constructor creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Diagnostics;
using Agilent.LabDeviceToolkit.IO.StatusXML.Data;
using System.Text.RegularExpressions;
using System.Globalization;
using Agilent.LabDeviceToolkit.IO.StatusXML;
using System.Threading;

namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// helper class to allow status reporter to be easier to understand
    /// isolate whole part which creates Status xml from string    
    /// </summary>
    internal class LCStatusXML
    {
        ////////////////////////////////////////////////////////////////////////////////
        // internal variables
        ////////////////////////////////////////////////////////////////////////////////

        // IxteVexDevDrv object with which the statusXML class interacts
        IIxteVexDevDrv mIxteVexDevDrv;

        // filterLists needed for filtering out unwanted items
        List<FilterEntry> mCounterFilter;
        /// <summary>
        /// Each filter list is read by CheckFilter, where the last entry that matches both key and
        /// module decides the result. The constructor puts one open wildcard entry in each list, so
        /// every item passes until InitFilters appends further entries.
        /// </summary>
        List<FilterEntry> mErrorFilter;
        List<FilterEntry> mSysVarFilter;
        List<FilterEntry> mSetpointFilter;

        // flags for data sections which should be queried
        bool mCountersEnabled;
        /// <summary>
        /// These flags gate only parts of GenerateReport: errors, counters, and setpoints together
        /// with the timetable. System variables and configuration are collected for every module
        /// whose main system is active, whatever the flags say.
        /// </summary>
        bool mErrorsEnabled;
        bool mMethodEnabled;

        /// <summary>
        /// Defaults to the UI culture. A null value or any English culture makes
        /// UseInvariantCulture true, which switches all lookups to the raw driver descriptions and
        /// option names.
        /// </summary>
        CultureInfo mCultureInfo;

        // HW config tokens, can be filled with additionall information
        List<string> mHWConfigTokens;
        /// <summary>
        /// Tokens are recorded only once GenerateModuleConfigData has set the list; until then the
        /// field is null and tokens are dropped. Empty or null tokens are ignored. The field is
        /// copied to a local so the null check and the Add use the same list, and the lock guards
        /// against modules that GenerateReport processes in parallel.
        /// </summary>
        private void AddHWConfigToken(string token)
        {
            List<string> tokens = mHWConfigTokens;
            if (tokens != null && !string.IsNullOrEmpty(token))
                lock (tokens)
                {
                    tokens.Add(token);
                }
        }

        ////////////////////////////////////////////////////////////////////////////////
        // external functions
        ////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Constructor, is called if a new instance is created. 
        /// </summary>
        public LCStatusXML(IxteVexDevDrv ixteVexDevDrv) : this((IIxteVexDevDrv)ixteVexDevDrv)
        {
        }

        /// <summary>
        /// Seeds each of the four filter lists with a single entry whose key and modules are both
        /// "*" and whose status is OPEN. CheckFilter therefore accepts every key for every module
        /// until InitFilters appends entries that override this default.
        /// </summary>
        public LCStatusXML(IIxteVexDevDrv ixteVexDevDrv)
        {
            // store the IxteVexDevDrv object in this class
            mIxteVexDevDrv = ixteVexDevDrv;
            // The UI culture is used rather than the formatting culture; it drives resource
            // lookup, the report timestamp and the number format of scaled values in this class.
            mCultureInfo = System.Globalization.CultureInfo.CurrentUICulture;

            // preset flags
            mCountersEnabled = true;
            mErrorsEnabled = true;
            mMethodEnabled = true;

            // Counters
            FilterEntry entryElement = new FilterEntry();
            mCounterFilter = new List<FilterEntry>();
            entryElement = new FilterEntry();
            entryElement.mKey = "*";
            entryElement.mModules = "*";
            entryElement.mStatus = FilterEntry.EntryStatus.OPEN;
            mCounterFilter.Add(entryElement);

            // Errors
            mErrorFilter = new List<FilterEntry>();
            entryElement = new FilterEntry();
            entryElement.mKey = "*";
            entryElement.mModules = "*";
            entryElement.mStatus = FilterEntry.EntryStatus.OPEN;
            mErrorFilter.Add(entryElement);

            // Sytem Variables
            mSysVarFilter = new List<FilterEntry>();
            entryElement = new FilterEntry();
            entryElement.mKey = "*";
            entryElement.mModules = "*";
            entryElement.mStatus = FilterEntry.EntryStatus.OPEN;
            mSysVarFilter.Add(entryElement);

            // Setpoints
            mSetpointFilter = new List<FilterEntry>();
            entryElement = new FilterEntry();
            entryElement.mKey = "*";
            entryElement.mModules = "*";
            entryElement.mStatus = FilterEntry.EntryStatus.OPEN;
            mSetpointFilter.Add(entryElement);
        }

        /// <summary>
        /// Culture info property.
        /// </summary>
        public CultureInfo UsedCultureInfo
        {
            // Changing the culture after construction also changes UseInvariantCulture, the
            // resource texts and how GetScaledValue and GetDeScaledValue format and parse numbers.
            get { return mCultureInfo; }
            set { mCultureInfo = value; }
        }

        /// <summary>
		/// Returns a scaled counter value.
		/// </summary>
		/// <param name="key">The counter key.</param>
        /// <param name="value">The value to scale.</param>
        /// <returns>The scaled value as string</returns>
        public string GetScaledCounterValue(string key, string value)
        {
            // The scaling comes from the driver's counter scaling table with an empty parameter,
            // so no module type narrows the lookup, unlike GetCounters, which passes the module
            // type. An empty scaling returns the value unchanged.
            string scaling = mIxteVexDevDrv.LookupDescription(IxteVexDevDrv.LookupTypes.CounterScalings, key, ""); ;
            return GetScaledValue(scaling, value);
        }

		/// <summary>
		/// Returns the unit of a counter.
		/// </summary>
		/// <param name="key">The counter key.</param>
		/// <returns>The counter unit as string.</returns>
		public string GetScaledCounterUnit(string key)
		{
			// Falls back to the unscaled unit table when the scaled unit lookup returns an empty
			// string; if both are empty the empty string is returned.
			string unit = mIxteVexDevDrv.LookupDescription(IxteVexDevDrv.LookupTypes.CounterScaledUnits, key, "");
			if (unit.Length == 0)
			{ // if scaled unit lookup failed read "non-scaled version"
				unit = mIxteVexDevDrv.LookupDescription(IxteVexDevDrv.LookupTypes.CounterUnits, key, "");
			}
			return unit;
		}

		/// <summary>
		/// Returns a descaled counter value.
		/// </summary>
		/// <param name="key">The counter key.</param>
		/// <param name="value">The value to scale.</param>
		/// <returns>The descaled value as string</returns>
		public string GetDeScaledCounterValue(string key, string value)
		{
			// Inverse of GetScaledCounterValue with the same scaling table and the same empty
			// parameter; GetDeScaledValue does the arithmetic and rounds to a whole number.
			string scaling = mIxteVexDevDrv.LookupDescription(IxteVexDevDrv.LookupTypes.CounterScalings, key, "");
			return GetDeScaledValue(scaling, value);
		}

        /// <summary>
        /// Checks a key of the counter filter.
        /// </summary>
        /// <param name="key">The key to check.</param>
        /// <returns>true = counter within the filter, false = counter not filtered</returns>
		public bool CheckCounterFilter(string key, LC1100Module activeModule)
        {
            // Uses the same rule as report generation, so callers get the same include decision
            // that GetCounters applies to each counter key for this module type.
            return CheckFilter(mCounterFilter, key, activeModule);
        }

		/// <summary>
		/// Property for method data generation.
		/// </summary>
		public bool EnableMethod
		{
			get { return mMethodEnabled; }
			set { mMethodEnabled = value; }
		}

		/// <summary>
		/// Property for error data generation.
		/// </summary>
		public bool EnableErrors
		{
			get { return mErrorsEnabled; }
			set { mErrorsEnabled = value; }
		}

		/// <summary>
		/// Property for counter generation.
		/// </summary>
		public bool EnableCounters
		{
			// All three flags are read inside each worker of GenerateReport, not copied at its
			// start, so they should be set before the report is generated.
			get { return mCountersEnabled; }
			set { mCountersEnabled = value; }
		}

		/// <summary>
		/// Initialize the filter settings.
		/// </summary>
		/// <param name="filterData">XMLElement with filter data.</param>
		public void InitFilters(XmlElement filterData)
		{
			// A null element leaves the default wildcard entries as they are. Entries are
			// appended, not replaced, so calling InitFilters twice stacks both sets; because the
			// last matching entry wins, later entries override earlier ones and the default.
			if (filterData != null)
			{
				// Each section reads only direct child elements with that exact name; the inner
				// text lists module types, and the Key and Action attributes set the key and the
				// open or closed state.
				InitSectionFilter("COUNTERFILTER", mCounterFilter, filterData);
				InitSectionFilter("ERRORFILTER", mErrorFilter, filterData);
				InitSectionFilter("SETPOINTFILTER", mSetpointFilter, filterData);
				InitSectionFilter("SYSVARFILTER", mSysVarFilter, filterData);
			}
		}

        /// <summary>
        /// Generates the whole report.
        /// </summary>
        /// <returns>Report data containing the whole report details</returns>
        public StatusReportData GenerateReport()
        {
            // Builds the report header first; module entries are added only when the driver lists
            // at least one module.
            StatusReportData report = new StatusReportData();
            // The version is fixed; the timestamp is local time formatted with UsedCultureInfo.
            report.Version = "1.0";
            report.DateTime = DateTime.Now.ToString(UsedCultureInfo);

            // With no modules the report is returned with SRModules left unset rather than as an
            // empty array.
            if (mIxteVexDevDrv.Modules.Count > 0)
            {
                // The array is sized up front so each worker writes its module at its own index,
                // keeping the report in driver module order whatever order the workers finish in.
                report.SRModules = new SRModule[mIxteVexDevDrv.Modules.Count];

                // One AutoResetEvent per module; the caller blocks on each in turn, so the method
                // returns only after every work item has signalled, whether it succeeded or threw.
                var waiters = new List<AutoResetEvent>();
                // Shared by all work items and written without a lock.
                Exception reportException = null;
                for (int i = 0; i < mIxteVexDevDrv.Modules.Count; i++)
                {
                    var waiter = new AutoResetEvent(false);
                    waiters.Add(waiter);
                    // The loop index is passed as the state argument instead of being captured,
                    // because a captured for-loop variable is shared by all iterations and could
                    // already have advanced when the work item runs.
                    ThreadPool.QueueUserWorkItem(state =>
                    {
                        try
                        {
                            int index = (int)state;
                            LC1100Module module = mIxteVexDevDrv.Modules[index];
                            SRModule reportModule = new SRModule();

                            reportModule.ModuleType = module.ModuleType;
                            // A module that reports a faked type gets the original type formatted
                            // into the localized SRModuleTypeFaked text; otherwise the field is an
                            // empty string rather than null.
                            if (module.IsModuleTypeFaked)
                            {
                                reportModule.ModuleFakedType = string.Format(GetLookupString(@"SRModuleTypeFaked"), module.ModuleTypeOriginal);
                            }
                            else
                            {
                                reportModule.ModuleFakedType = "";
                            }
                            reportModule.SerialNo = module.ModuleSerial;
                            reportModule.UniqueId = module.ModuleUniqueIdentifier;

                            // For an English or null culture the raw class and long names are
                            // used; any other culture takes the localized names from the module.
                            if (UseInvariantCulture)
                            {
                                reportModule.ClassName = module.ModuleClassName;
                                reportModule.LongName = module.ModuleLongName;
                            }
                            else
                            {
                                reportModule.ClassName = module.ModuleClassNameLocalized;
                                reportModule.LongName = module.ModuleLongNameLocalized;
                            }
                            reportModule.LabelName = module.ModuleLabelName;
                            // Revision and build are joined by a single space, e.g. revision
                            // "A.01" and build "003" give "A.01 003".
                            reportModule.FirmwareVersion = module.ModuleFWRevision + " " + module.ModuleFWRevisionBuild;

                            // module state
                            reportModule.Status = "";
                            // CAN slave modules are not asked for their status and keep an empty
                            // Status.
                            if (!module.IsCANSlave)
                            {
                                // The act:stat? reply is comma separated and fields 0 to 3 are
                                // read. Field 2 equal to 1 means error, unless the module's last
                                // error code is 63; then field 3 equal to 1 means not ready; then
                                // field 0 equal to 1 or 2, or field 1 equal to 1, means run;
                                // anything else is ready. Example: "0,0,1,0" with last error 12
                                // gives the error text, while the same reply with last error 63
                                // falls through to ready.
                                LCReplyData reply = mIxteVexDevDrv.Send(module, "act:stat?");
                                if (reply.IsAcceptedCommand)
                                {
                                    string[] statusResults = reply.Reply.Split(new char[] { ',' });
                                    bool completed = false;
                                    // When the driver has no last error, err stays empty, which
                                    // differs from "63", so the error text is reported.
                                    if (statusResults[2].Trim() == @"1")
                                    {
                                        string err = @"";
                                        LCEventData lastError = mIxteVexDevDrv.GetLastError (module);
                                        if (lastError != null)
                                        {
                                            err = lastError.Code.ToString().Trim();
                                        }
                                        // completed is set only when the error text was chosen;
                                        // otherwise the checks for not ready, run and ready
                                        // follow.
                                        if (err != @"63")
                                        {
                                            reportModule.Status = GetLookupString (@"SRModuleStateError");
                                            completed = true;
                                        }
                                    }
                                    if (!completed)
                                    {
                                        if (statusResults[3].Trim() == @"1")
                                        {
                                            reportModule.Status = GetLookupString (@"SRModuleStateNotReady");
                                        }
                                        else if ((statusResults[0].Trim() == @"1") || (statusResults[0].Trim() == @"2") || (statusResults[1].Trim() == @"1"))
                                        {
                                            reportModule.Status = GetLookupString (@"SRModuleStateRun");
                                        }
                                        else
                                        {
                                            reportModule.Status = GetLookupString (@"SRModuleStateReady");
                                        }
                                    }
                                }
                                else
                                {
                                    // A rejected status query leaves Status empty unless the
                                    // resident system is active, in which case the resident text
                                    // is used.
                                    if (module.IsResidentSystemActive)
                                    {
                                        reportModule.Status = GetLookupString (@"SRModuleStateResident");
                                    }
                                }
                            }

                            // module properties
                            if (module.IsMainSystemActive)
                            {
                                // Only modules whose main system is active get errors, counters,
                                // method data, system variables and configuration; for other
                                // modules these fields stay null.
                                if (mErrorsEnabled)
                                {
                                    reportModule.Errors = GetErrors(module);
                                }

                                if (mCountersEnabled)
                                {
                                    reportModule.Counters = GetCounters(module);
                                }

                                if (mMethodEnabled)
                                {
                                    reportModule.SetPoints = GetSetpoints(module);
                                    reportModule.TimeTable = GetTimeTable(module);
                                }
                                // SysVars must be filled before GetConfiguration runs, because
                                // GetConfiguration reads reportModule.SysVars to add "description
                                // setting" lines to the configuration.
                                reportModule.SysVars = GetSysVars(module);

                                // Entries from the module queries come first, then the LAN
                                // entries, joined with "; ", e.g. ["A", "B"] gives "A; B"; no
                                // entries give an empty string.
                                StringBuilder sbConfigData = new StringBuilder();
                                List<string> cnfs = new List<string>();
                                cnfs.AddRange(GetConfiguration(module, reportModule));
                                cnfs.AddRange(GetConfigurationMIO(module));

                                foreach (string cfg in cnfs)
                                {
                                    if (sbConfigData.Length > 0)
                                    {
                                        sbConfigData.Append("; ");
                                    }
                                    sbConfigData.Append(cfg);
                                }
                                reportModule.Configuration = sbConfigData.ToString();
                            }
                            // Each index is written by exactly one work item; the lock on the
                            // shared array serializes the stores.
                            lock (report.SRModules)
                            {
                                report.SRModules[index] = reportModule;
                            }
                        }
                        catch (Exception exception)
                        {
                            // Only the last exception is kept, and it is rethrown once all
                            // modules are done.
                            reportException = exception;
                        }
                        finally
                        {
                            // Signalled in finally so that a failing module still releases the
                            // waiting caller.
                            waiter.Set();
                        }
                    }, i);
                }
                // Waiting in module order is enough: WaitOne on an event that is already signalled
                // returns at once.
                foreach (var waiter in waiters)
                {
                    waiter.WaitOne();
                }
                // Any worker failure surfaces here, after every module is finished; the partly
                // filled report is not returned in that case.
                if (reportException != null)
                {
                    throw reportException;
                }
            }

            return report;
        }

        /// <summary>
        /// Generate only the configuration data of the given module
        /// </summary>
        /// <returns>String array containing module configuration</returns>
        /// <remarks>used by StatusReporter TS</remarks>
        public string[] GenerateModuleConfigData(LC1100Module Module, out List<string> HWConfigTokens)
        {
            // Creates a new token list, hands it to the caller through the out parameter and
            // stores it in mHWConfigTokens, so every AddHWConfigToken call made by the
            // configuration queries below fills the caller's list. The field keeps pointing at
            // this list afterwards, so later queries, including GenerateReport, also append to it.
            HWConfigTokens = new List<string>();
            mHWConfigTokens = HWConfigTokens;

            foreach (LC1100Module module in mIxteVexDevDrv.Modules)
            {
                // Modules are matched by unique identifier, not by reference, and the first match
                // wins. A new SRModule is passed, so its SysVars is null and no system variable
                // lines enter this configuration.
                if (module.ModuleUniqueIdentifier == Module.ModuleUniqueIdentifier)
                {
                    List<string> cnfs = new List<string>();
                    cnfs.AddRange(GetConfiguration(module, new SRModule()));
                    cnfs.AddRange(GetConfigurationMIO(module));

                    return cnfs.ToArray();
                }
            }

            // No matching module yields an empty array; the token list is still created and handed
            // out.
            return new string[0];
        }

        /// <summary>
        /// Generate only the method data of the given module
        /// </summary>
        /// <param name="Module">Module for the method settings</param>
        /// <param name="bIncludeHomeValues">Include Home values true/false</param>
        /// <param name="bIncludeTimeTable">Include Timetable values true/false</param>
        /// <param name="bIncludeSysVars">Include system variables true/false</param>
        /// <returns>Module methods as parsed from the LC</returns>
        /// <remarks>used by StatusReporter TS</remarks>
        public LC1100MethodEntry[] GenerateModuleMethodData(LC1100Module Module, bool bIncludeHomeValues, bool bIncludeTimeTable, bool bIncludeSysVars)
        {
            foreach (LC1100Module module in mIxteVexDevDrv.Modules)
            {
                if (module.ModuleUniqueIdentifier == Module.ModuleUniqueIdentifier)
                {
                    // create the syntax
                    StringBuilder sbListType = new StringBuilder();
                    // Builds the list command: all three flags give list "*"; otherwise the chosen
                    // names are joined by commas inside quotes, e.g. home values and system
                    // variables give list "HOME,SYS". With no flag set the builder stays empty and
                    // nothing is sent.
                    if (bIncludeHomeValues && bIncludeTimeTable && bIncludeSysVars)
                    {
                        sbListType.Append("list \"*\"");
                    }
                    else if (bIncludeHomeValues || bIncludeTimeTable || bIncludeSysVars)
                    {
                        sbListType.Append("list \"");
                        if (bIncludeHomeValues) { sbListType.Append("HOME"); }
                        // Six is exactly the length of the text list and an opening quote, so a
                        // comma is added only when a name has already been appended.
                        if (bIncludeTimeTable) { if (sbListType.Length > 6) sbListType.Append(","); sbListType.Append("TT"); }
                        if (bIncludeSysVars) { if (sbListType.Length > 6) sbListType.Append(","); sbListType.Append("SYS"); }
                        sbListType.Append("\"");
                    }

                    // send the commmand and parse the data
                    if (sbListType.Length > 0 && module.HasCU("LI"))
                    {
                        LCReplyData reply = mIxteVexDevDrv.Send(module, sbListType.ToString());

                        if (reply != null && reply.IsAcceptedCommand)
                        {
                            // Only list-shaped additional data is parsed; any other reply falls
                            // through to the empty array at the end.
                            if (reply.AdditionalLabDeviceData != null && reply.AdditionalLabDeviceData is LCListData)
                            {
                                return GetMethodItems(module, reply);
                            }
                        }
                    }
                }
            }
            return new LC1100MethodEntry[0];
        }

        ////////////////////////////////////////////////////////////////////////////////
        // internal functions and members
        ////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Returnes the localized string from the lookup table, 
        /// dependant on the property "UsedCultureInfo"  
        /// </summary>
        /// <param name="strCode">Internal name of the string to lookup</param>
        /// <returns>Localized text for the internal name based on the "UsedCultureInfo" settings</returns>
        internal string GetLookupString(string strCode)
        {
            // Reads the named resource in UsedCultureInfo; ResourceManager.GetString returns null
            // for an unknown name, which GetConfigurationTrayClassic relies on for its ??
            // fallback.
            return Strings.ResourceManager.GetString(strCode, UsedCultureInfo);
        }

        /// <summary>
        /// Property to determin if column header and such should be lookup from the raw data, 
        /// or if the local translation should be used.
        /// </summary>
        private bool UseInvariantCulture
        {
            // Any English culture, e.g. en-US or en-GB, counts as invariant, as does null; then
            // raw driver descriptions and option names are used instead of localized ones.
            get { return (UsedCultureInfo == null || UsedCultureInfo.TwoLetterISOLanguageName == "en"); }
        }

        private string GetDevDrvLookupString(IxteVexDevDrv.LookupTypes lookupType, string strKey, string strParam)
        {
            return GetDevDrvLookupString(lookupType, strKey, strParam, string.Empty);
        }

        /// <summary>
        /// Both branches trim the driver result, so callers can test Length == 0 to detect an
        /// unknown key.
        /// </summary>
        private string GetDevDrvLookupString(IxteVexDevDrv.LookupTypes lookupType, string strKey, string strParam, string moduleOptions)
        {
            if (UseInvariantCulture)
            {
                return (mIxteVexDevDrv.LookupDescription(lookupType, strKey, strParam, moduleOptions)).Trim();
            }
            else
            {
                return (mIxteVexDevDrv.LookupDescriptionLocalized(lookupType, strKey, strParam, moduleOptions)).Trim();
            }
        }

        // Method handling
        private LC1100MethodEntry[] GetMethodItems(LC1100Module activeModule, LCReplyData replyData)
        {
            // Do an insert sort - to keep a clear order
            // order by item first
            // order by time within timetable
            // otherwise use alphabetical order

            List<LC1100MethodEntry> Method = new List<LC1100MethodEntry>();
            // Method and Priorities are parallel lists kept in step by AddMethodList: index i of
            // Priorities holds the priority of the entry at index i of Method.
            List<int> Priorities = new List<int>();

            LCListData listData = (LCListData)replyData.AdditionalLabDeviceData;

            // parse each list available in the data
            foreach (LCListDataRecord listDataRecord in listData.Data)
            {
                // Records whose item is not HOME, SYS or TT stay Unknown and are skipped entirely.
                LC1100MethodEntry.MethodEntryType methodEntryType = LC1100MethodEntry.MethodEntryType.Unknown;

                // parse all types of lists and determine the type
                switch (listDataRecord.Item)
                {
                    case "HOME": methodEntryType = LC1100MethodEntry.MethodEntryType.HOME; break;
                    case "SYS": methodEntryType = LC1100MethodEntry.MethodEntryType.SYS; break;
                    case "TT": methodEntryType = LC1100MethodEntry.MethodEntryType.TT; break;
                }

                // Only parse known lists
                if (methodEntryType != LC1100MethodEntry.MethodEntryType.Unknown)
                {
                    // Store every entry of the list
                    foreach (string strMethodLine in listDataRecord.Values)
                    {
                        LC1100MethodEntry methodData =
                            new LC1100MethodEntry(methodEntryType, strMethodLine);

                        // First check if the entry should be included at all
                        if (CheckFilter(mSetpointFilter, methodData.Key, activeModule))
                        {
                            // Now check if the item is well defined, if it is not defined ignore it (only setpoints)!
                            int priority = GetSetpointPriority(methodData.Key, activeModule.ModuleType);
                            // Entries whose key has no positive priority in the driver's
                            // SetpointPriority table are dropped even when the setpoint filter
                            // accepted them.
                            if (priority > 0)
                            {
                                // Set the known details
                                methodData.Description = GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.SetpointNames, methodData.Key, activeModule.ModuleType);
                                methodData.Setting = LookupSetting(methodData.Key, methodData.Value, activeModule.ModuleType);

                                // Add a new entry
                                AddMethodList(Method, Priorities, methodData, priority);
                            }
                        }
                    }
                }
            }

            return Method.ToArray();
        }

        /// <summary>
        /// One insertion-sort step. The scan stops before the first entry of the same type that
        /// should follow the new one, and the new entry goes there; entries of other types are
        /// passed over. Within a type, TT entries with an earlier time stay ahead; otherwise an
        /// existing entry with a larger priority number, or the same priority and a key sorting
        /// after the new key, ends the scan. With no stop the entry is appended.
        /// </summary>
        private static void AddMethodList(List<LC1100MethodEntry> Method, List<int> Priorities, LC1100MethodEntry newEntry, int nPriority)
        {
            // if type is not found, just add it at the end - the priority list is sorted out already!
            // we only need to sort elements of the same type against each other
            int idx = 0;
            // Example with same-type priorities [3, 5] and a new priority 4: index 0 has 3, not
            // larger, so the scan goes on; index 1 has 5 > 4, so it stops and the result is [3, 4,
            // 5]. With equal priorities, an existing key "B" stops the scan for a new key "A", so
            // "A" goes first.
            while (idx < Priorities.Count)
            {
                if (Method[idx].Type == newEntry.Type)
                {
                    // for TT inside the same type the tiem needs to be checked
                    // anything process somewhere in between this item
                    if ((newEntry.Type == LC1100MethodEntry.MethodEntryType.TT) &&
                        (Method[idx].Time < newEntry.Time))
                    { /* anything with an earlier time stays before */ }
                    else
                    {
                        // within the same item priorising needs to follow another rule:
                        // first check priorities
                        if ((Priorities[idx] > nPriority) ||
                            ((Priorities[idx] == nPriority) &&
                             (Method[idx].Key.CompareTo(newEntry.Key) > 0)))
                        { /* within the same priority sorted by alphabetical order */ break; }
                    }
                }
                idx++;
            }
            // Both lists are inserted at the same index so they stay aligned.
            Method.Insert(idx, newEntry);
            Priorities.Insert(idx, nPriority);
        }

        /// <summary>
        /// Empty, missing or non-integer lookup results give 0, which GetMethodItems treats as
        /// undefined and skips; negative values parse but are skipped as well, since only values
        /// above zero pass.
        /// </summary>
        private int GetSetpointPriority(string methodEntryKey, string activeModuleType)
        {
            // Get the Priority for a given item inside a method
            // The largest shows first, and so first the lowest level are the setpoints,
            // then DC then HPG then system ...

            string value = mIxteVexDevDrv.LookupDescription(IxteVexDevDrv.LookupTypes.SetpointPriority, methodEntryKey, activeModuleType);
            if (!string.IsNullOrEmpty(value))
            {
                int nResult = 0;
                if (Int32.TryParse(value, out nResult))
                {
                    return nResult;
                }
            }
            return 0;
        }

        // Errors
        private SRModuleError[] GetErrors(LC1100Module activeModule)
        {
            // Returns null, not an empty array, when HasCU("DI") is false, the diag command is
            // rejected, or the reply carries no diagnostic data; the module then has no Errors.
            if (!activeModule.HasCU("DI"))
            {
                return null;
            }

            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "diag:list \"ERR\"");
            if (reply != null && reply.IsAcceptedCommand)
            {
                if (reply.AdditionalLabDeviceData != null && reply.AdditionalLabDeviceData is LCDiagData)
                {
                    List<SRModuleError> srModuleErrorList = new List<SRModuleError>();
                    LCDiagData diagData = (LCDiagData)(reply.AdditionalLabDeviceData);

                    // Store the number of accepted elements - for statistical dump errors only max 5 are reported
                    int nAccptedElementCount = 0;

                    // Now fill the data into the SRModule structure
                    foreach (LCDiagDataRecord diagDataRecord in diagData.Data)
                    {
                        if (diagDataRecord.Item == "ERR")
                        {
                            foreach (string errStr in diagDataRecord.Values)
                            {
                                // Each entry starts at 1970-01-01 and adds field 0 as seconds,
                                // e.g. "86400" gives 1970-01-02 00:00:00; no time zone conversion
                                // is applied.
                                DateTime dtTime = new DateTime(1970, 1, 1);

                                if (errStr != string.Empty)
                                {
                                    // grab only last 5 events on statistic dump / if longer ago than 6 months -> ignore 
                                    // - applies to dump only
                                    string[] errData = errStr.Split(new char[] { ',' });
                                    // Each error line is "seconds,code,parameter"; fields 0 to 2
                                    // are read.
                                    dtTime = dtTime.AddSeconds(Convert.ToDouble(errData[0].Trim()));

                                    // An entry is skipped when the error filter rejects its code,
                                    // when five entries have already been accepted, or when it is
                                    // more than six months old. The limit counts accepted entries
                                    // in the order the module lists them, so that order decides
                                    // which five are kept.
                                    if (!CheckFilter(mErrorFilter, errData[1].Trim(), activeModule) ||
                                        (nAccptedElementCount >= 5) ||
                                        (dtTime.AddMonths(6) < DateTime.Now))
                                    {
                                        continue;
                                    }

                                    SRModuleError srError = new SRModuleError();
                                    // DateTime.ToString() without a provider formats with the
                                    // thread's current culture, not UsedCultureInfo.
                                    srError.DateTime = dtTime.ToString();
                                    srError.Code = errData[1].Trim();
                                    srError.Parameter = errData[2].Trim();

                                    // Get description of error/event
                                    srError.Description = GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.Events, srError.Code, srError.Parameter, activeModule.ModuleOptions);

                                    nAccptedElementCount++;
                                    srModuleErrorList.Add(srError);
                                }
                            }
                        }
                    }
                    return srModuleErrorList.ToArray();
                }
                return null;
            }
            else
            {
                return null;
            }
        }

        // Counter
        private SRModuleCounter[] GetCounters(LC1100Module activeModule)
        {
            // Same null rules as GetErrors: a false HasCU("DI"), a rejected command or missing
            // diagnostic data all return null.
            if (!activeModule.HasCU("DI"))
            {
                return null;
            }

            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "diag:list \"CNT\"");
            if (reply != null && reply.IsAcceptedCommand)
            {
                if (reply.AdditionalLabDeviceData != null && reply.AdditionalLabDeviceData is LCDiagData)
                {
                    List<SRModuleCounter> srModuleCounterList = new List<SRModuleCounter>();
                    LCDiagData diagData = (LCDiagData)(reply.AdditionalLabDeviceData);

                    // Now fill the data into the SRModule structure
                    foreach (LCDiagDataRecord diagDataRecord in diagData.Data)
                    {
                        if (diagDataRecord.Item == "CNT")
                        {
                            foreach (string cntStr in diagDataRecord.Values)
                            {
                                if (cntStr.Length > 0)
                                {
                                    // Counter lines are comma separated: field 0 is the key and
                                    // field 2 the value; field 1 is not used here.
                                    string[] cntData = cntStr.Split(new char[] { ',' });

                                    if (!CheckFilter(mCounterFilter, cntData[0].Trim(), activeModule)) continue;

                                    SRModuleCounter srModuleCounter = new SRModuleCounter();
                                    srModuleCounter.Key = cntData[0].Trim();
                                    srModuleCounter.Value = cntData[2].Trim();
                                    srModuleCounter.Description = "";
                                    srModuleCounter.Setting = "";
                                    srModuleCounter.LastResetDate = "";

                                    // Get description of counter
                                    srModuleCounter.Description = GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.Counters, srModuleCounter.Key, activeModule.ModuleType, activeModule.ModuleOptions);
                                    // Only counters with a known description get a setting and a
                                    // reset date; unknown counters are still reported, with empty
                                    // description, setting and reset date.
                                    if (srModuleCounter.Description.Length > 0)
                                    {
                                        // Get scaling of counter to generate setting
                                        string scaling = GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.CounterScalings, srModuleCounter.Key, activeModule.ModuleType);
                                        if (scaling.Length > 0)
                                        {
                                            // With a scaling, the setting is the scaled value with
                                            // two decimals plus the scaled unit, e.g. value
                                            // "12340" and scaling "1/1000" give "12.34" in an
                                            // English culture followed by a space and the unit.
                                            // This branch does not trim, unlike the branch below.
                                            srModuleCounter.Setting = GetScaledValue(scaling, srModuleCounter.Value) + " " +
                                                                      GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.CounterScaledUnits, srModuleCounter.Key, activeModule.ModuleType);
                                        }
                                        else
                                        {
                                            // Without a scaling the raw value and unit are joined
                                            // and trimmed, so a missing unit leaves just the
                                            // value.
                                            srModuleCounter.Setting = (srModuleCounter.Value + " " +
                                                                       GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.CounterUnits, srModuleCounter.Key, activeModule.ModuleType)).Trim();
                                        }

                                        // Get last reset date
                                        srModuleCounter.LastResetDate = GetCounterResetDate(activeModule, srModuleCounter.Key);
                                    }

                                    srModuleCounterList.Add(srModuleCounter);
                                }
                            }
                        }
                    }
                    return srModuleCounterList.ToArray();
                }
                return null;
            }
            else
            {
                return null;
            }
        }

        // Counter
        private string GetCounterResetDate(LC1100Module activeModule, string counterName)
        {
            // Sends one more diag:list command per counter, named after the counter key, and
            // returns the first non-empty entry's leading seconds as a date counted from
            // 1970-01-01, formatted with the current culture. Anything unavailable gives an empty
            // string.
            if (!activeModule.HasCU("DI"))
            {
                return string.Empty;
            }

            // The key goes between quotes as it is, e.g. key ABC gives diag:list "ABC".
            string strCommand = "diag:list \"" + counterName + "\"";
            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, strCommand);

            if (reply != null && reply.IsAcceptedCommand)
            {
                if (reply.AdditionalLabDeviceData != null && reply.AdditionalLabDeviceData is LCDiagData)
                {
                    LCDiagData diagData = (LCDiagData)(reply.AdditionalLabDeviceData);

                    // Now fill the data into the SRModule structure
                    foreach (LCDiagDataRecord diagDataRecord in diagData.Data)
                    {
                        // Only the record whose item equals the counter key is read; the first
                        // non-empty value ends the search.
                        if (diagDataRecord.Item == counterName)
                        {
                            foreach (string cntStr in diagDataRecord.Values)
                            {
                                DateTime dtResetTime = new DateTime(1970, 1, 1);
                                if (cntStr.Length > 0)
                                {
                                    string[] cntData = cntStr.Split(new char[] { ',' });
                                    dtResetTime = dtResetTime.AddSeconds(Convert.ToDouble(cntData[0].Trim()));
                                    return dtResetTime.ToString();
                                }
                            }
                        }
                    }
                    // no reset date found
                    return string.Empty;
                }
                return string.Empty;
            }
            else
            {
                return string.Empty;
            }
        }

        // Setpoints
        private SRModuleSetPoint[] GetSetpoints(LC1100Module activeModule)
        {
            // Returns null when HasCU("LI") is false, the command is rejected or no list data came
            // back; an accepted reply with no HOME lines gives an empty array.
            if (!activeModule.HasCU("LI"))
            {
                return null;
            }

            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "list \"HOME\"");
            if (reply != null && reply.IsAcceptedCommand)
            {
                if (reply.AdditionalLabDeviceData != null && reply.AdditionalLabDeviceData is LCListData)
                {
                    List<SRModuleSetPoint> srModuleSetPointList = new List<SRModuleSetPoint>();
                    LCListData listData = (LCListData)(reply.AdditionalLabDeviceData);

                    // Now fill the data into the SRModule structure
                    foreach (LCListDataRecord listDataRecord in listData.Data)
                    {
                        if (listDataRecord.Item == "HOME")
                        {
                            foreach (string listStr in listDataRecord.Values)
                            {

                                // Each HOME line is "key value": the key is everything before the
                                // first space and the value everything after it, e.g. "FLOW 1.000"
                                // gives key FLOW and value 1.000.
                                string key = listStr.Substring(0, listStr.IndexOf(' '));
                                if (!CheckFilter(mSetpointFilter, key, activeModule)) continue;

                                SRModuleSetPoint srModuleSetPoint = new SRModuleSetPoint();

                                srModuleSetPoint.Key = key;
                                srModuleSetPoint.Value = listStr.Substring(listStr.IndexOf(' ') + 1);
                                // An unknown key keeps an empty description, and LookupSetting
                                // then returns an empty setting as well.
                                srModuleSetPoint.Description = GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.SetpointNames, srModuleSetPoint.Key, activeModule.ModuleType);
                                srModuleSetPoint.Setting = LookupSetting(srModuleSetPoint.Key, srModuleSetPoint.Value, activeModule.ModuleType);

                                srModuleSetPointList.Add(srModuleSetPoint);
                            }
                        }
                    }
                    return srModuleSetPointList.ToArray();
                }
                return null;
            }
            else
            {
                return null;
            }
        }

        // TimeTable
        private SRModuleTimeTable GetTimeTable(LC1100Module activeModule)
        {
            // Builds a grid in two passes over the same reply: the first collects unique column
            // keys, the second places each value in the row for its time.
            if (!activeModule.HasCU("LI"))
            {
                return null;
            }

            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "list \"TT\"");
            if (reply != null && reply.IsAcceptedCommand)
            {
                if (reply.AdditionalLabDeviceData != null && reply.AdditionalLabDeviceData is LCListData)
                {
                    SRModuleTimeTable srModuleTT = new SRModuleTimeTable();

                    List<SRModuleTimeTableRow> srTTRowList = new List<SRModuleTimeTableRow>();
                    List<SRModuleTimeTableColumnName> srTTColumnData = new List<SRModuleTimeTableColumnName>();

                    SRModuleTimeTableColumnName colName = new SRModuleTimeTableColumnName();
                    // Add Time column name 
                    colName.Key = "AT";
                    // Column 0 is always the time column with key AT and a fixed English
                    // description; every row keeps its time value in cell 0.
                    colName.Description = "Time";
                    srTTColumnData.Add(colName);

                    LCListData listData = (LCListData)(reply.AdditionalLabDeviceData);

                    // Get all setpoints in the tiem table 
                    foreach (LCListDataRecord listDataRecord in listData.Data)
                    {
                        if (listDataRecord.Item == "TT")
                        {
                            foreach (string listStr in listDataRecord.Values)
                            {
                                // The column key is the text after the first colon up to the next
                                // space; text before the colon is ignored.
                                string strColName = listStr.Substring(listStr.IndexOf(':') + 1);
                                strColName = strColName.Substring(0, strColName.IndexOf(' '));
                                // Ignore doubled names in columns
                                // scaling in the time table 
                                bool avail = false;
                                // A linear scan keeps columns unique and in the order they first
                                // appear.
                                foreach (SRModuleTimeTableColumnName element in srTTColumnData)
                                {
                                    if (element.Key.Equals(strColName))
                                    {
                                        avail = true;
                                    }
                                }
                                if (avail == false)
                                {
                                    colName = new SRModuleTimeTableColumnName();
                                    colName.Key = strColName;
                                    colName.Description = GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.SetpointNames, strColName, activeModule.ModuleType);
                                    srTTColumnData.Add(colName);
                                }
                            }
                        }
                    }
                    // check if there is data for the time table (only scaling give minimum one element)
                    if (srTTColumnData.Count > 1)
                    {
                        srModuleTT.ColumnNames = srTTColumnData.ToArray();
                    }
                    else // but return null to remove the element
                    {
                        // Only the AT column means there were no TT entries, so null removes the
                        // timetable from the report.
                        return null;
                    }

                    // Data of the timetable
                    foreach (LCListDataRecord listDataRecord in listData.Data)
                    {
                        // Second pass: each line is placed in the row for its time value and the
                        // column for its key, creating a row the first time a time value appears.
                        if (listDataRecord.Item == "TT")
                        {
                            // add value to each row
                            foreach (string listStr in listDataRecord.Values)
                            {
                                // extract the column name
                                string sValuesString = listStr.Substring(listStr.IndexOf(':') + 1);
                                string strColumnName = sValuesString.Substring(0, sValuesString.IndexOf(' '));
                                // extract the columnvalue
                                sValuesString = listStr.Substring(listStr.IndexOf(' ') + 1);
                                // extract time
                                string strTimeValue;
                                // extract the unit
                                string strColumnValue;
                                // not every entry has a unit.
                                if (sValuesString.IndexOf(',') >= 0)
                                {
                                    // Example: "TT:FLOW 2.00,1.5" gives column FLOW, time "2.00"
                                    // and value "1.5"; "TT:STOP 5.00" has no comma, so the time is
                                    // "5.00" and the value "-".
                                    strTimeValue = sValuesString.Substring(0, sValuesString.IndexOf(','));
                                    // The value is taken from the whole line after its first
                                    // comma, so a value that itself contains commas is kept whole.
                                    sValuesString = listStr.Substring(listStr.IndexOf(',') + 1);
                                    strColumnValue = sValuesString.Trim();
                                }
                                else
                                {
                                    strTimeValue = sValuesString.Trim();
                                    strColumnValue = "-";
                                }
                                // find the column index - column name
                                int columnIndex;
                                // Each key was registered in the first pass with the same parsing,
                                // so the search finds its column.
                                for (columnIndex = 0; columnIndex < srModuleTT.ColumnNames.Length; columnIndex++)
                                {
                                    if (srModuleTT.ColumnNames[columnIndex].Key.Equals(strColumnName)) break;
                                }
                                int RowArrayIndex = -1;
                                // find th row index - Time
                                foreach (SRModuleTimeTableRow element in srTTRowList)
                                {
                                    // Rows are matched by the exact time string, so "2.0" and
                                    // "2.00" make separate rows; only one row is ever created per
                                    // time string.
                                    if (element.Cells[0].Value.Equals(strTimeValue))
                                    {
                                        RowArrayIndex = srTTRowList.IndexOf(element);
                                    }
                                }
                                // no Row for the strTimeValue found?
                                if (RowArrayIndex < 0)
                                {
                                    // create new row
                                    SRModuleTimeTableRow srTmpRow = new SRModuleTimeTableRow();

                                    // fill row with empty cells - correct number of columns
                                    srTmpRow.Cells = new SRModuleTimeTableRowCell[srModuleTT.ColumnNames.Length];
                                    // New rows start with empty cells, so columns without a value
                                    // at that time stay blank.
                                    for (int i = 0; i < srModuleTT.ColumnNames.Length; i++)
                                    {
                                        srTmpRow.Cells[i] = new SRModuleTimeTableRowCell();
                                        srTmpRow.Cells[i].Value = "";
                                        srTmpRow.Cells[i].Setting = "";
                                    }
                                    // add time as value - not emty
                                    srTmpRow.Cells[0].Value = strTimeValue;
                                    // The time cell's setting is looked up under the AT key like
                                    // any other setpoint.
                                    srTmpRow.Cells[0].Setting = LookupSetting(srModuleTT.ColumnNames[0].Key, strTimeValue, activeModule.ModuleType);
                                    // store index
                                    RowArrayIndex = srTTRowList.Count;
                                    // add to array
                                    srTTRowList.Add(srTmpRow);
                                }
                                // fill data into row [and column] - RowArrayIndex and nColumnArrayIndex filled
                                srTTRowList[RowArrayIndex].Cells[columnIndex].Value = strColumnValue;
                                // A later line with the same time and key overwrites the earlier
                                // value. Rows keep the order in which their times first appear;
                                // they are not sorted.
                                srTTRowList[RowArrayIndex].Cells[columnIndex].Setting = LookupSetting(strColumnName, strColumnValue, activeModule.ModuleType);
                            }
                        }
                    }
                    srModuleTT.Rows = srTTRowList.ToArray();

                    return srModuleTT;
                }
                return null;
            }
            else
            {
                return null;
            }
        }

        // System variables
        private SRModuleSysVar[] GetSysVars(LC1100Module activeModule)
        {
            // Same null rules as GetSetpoints, but with the SYS list.
            if (!activeModule.HasCU("LI"))
            {
                return null;
            }

            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "list \"SYS\"");
            if (reply != null && reply.IsAcceptedCommand)
            {
                if (reply.AdditionalLabDeviceData != null && reply.AdditionalLabDeviceData is LCListData)
                {
                    List<SRModuleSysVar> srModuleSysVarList = new List<SRModuleSysVar>();
                    LCListData listData = (LCListData)(reply.AdditionalLabDeviceData);

                    // Now fill the data into the SRModule structure
                    foreach (LCListDataRecord listDataRecord in listData.Data)
                    {
                        if (listDataRecord.Item == "SYS")
                        {
                            foreach (string listStr in listDataRecord.Values)
                            {
                                string key = listStr.Substring(0, listStr.IndexOf(' '));
                                string value = listStr.Substring(listStr.IndexOf(' ') + 1);

                                // Filtered by the system variable filter; each accepted line may
                                // give several entries, because LookupSetPoint splits multi-value
                                // variables into one entry per named part.
                                if (CheckFilter(mSysVarFilter, key, activeModule))
                                {
                                    List<SRModuleSetPoint> lsrSysvarTempList = LookupSetPoint(key, value, activeModule.ModuleType);
                                    foreach (SRModuleSetPoint element in lsrSysvarTempList)
                                    {
                                        SRModuleSysVar srModuleSysVar = new SRModuleSysVar();
                                        srModuleSysVar.Key = element.Key;
                                        srModuleSysVar.Value = element.Value;
                                        srModuleSysVar.Description = element.Description;
                                        srModuleSysVar.Setting = element.Setting;
                                        srModuleSysVarList.Add(srModuleSysVar);
                                    }
                                }
                            }
                        }
                    }
                    return srModuleSysVarList.ToArray();
                }
                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Turns a raw setpoint value into display text. Keys without a name in SetpointNames give
        /// an empty string. The value is split at commas and each part uses the mapping and unit at
        /// the same index.
        /// </summary>
        private string LookupSetting(string key, string value, string moduleType)
        {
            string strResult = "";

            // Check if the setpoint is known - required to appear in status report
            string strSetpointName = GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.SetpointNames, key, moduleType);
            if (strSetpointName.Length == 0)
            {
                return strResult;
            }

            // Handle extension mappings
            string[] strMapping = GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.SetpointMappings, key, moduleType).Split(new char[] { ',' });
            // Handle units
            string[] strUnit = GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.SetpointUnits, key, moduleType).Split(new char[] { ',' });

            // Parse multi value setpoints
            int nIndex = 0;
            // Starts empty so that only parts after the first get a ", " prefix.
            string strDelimiter = "";
            string[] strValueItems = value.Split(new char[] { ',' });
            // Example: mappings "0=Off;1=On," and units ",ml/min" with value "1,0.5" give "On, 0.5
            // ml/min": part 0 is mapped and, being mapped, gets no unit; part 1 has no mapping and
            // gets its unit.
            foreach (string strValueItem in strValueItems)
            {
                // Add Mapping
                string strMappedValue = "";
                string strUnitExtension = "";

                // add unit extension
                if (strUnit.Length > nIndex)
                {
                    if (strUnit[nIndex].Trim().Length > 0)
                    {
                        strUnitExtension = " " + strUnit[nIndex].Trim();
                    }
                }
                // Try to get extended mapping
                if (strMapping.Length > nIndex)
                {
                    if (strMapping[nIndex].Trim().Length > 0)
                    {
                        // The mapping for one part is a list of "raw=shown" pairs separated by
                        // semicolons; a later pair with the same raw value overrides an earlier
                        // one, and pairs without "=" or starting with "=" are ignored.
                        string[] tmpMapping = strMapping[nIndex].Split(new char[] { ';' });
                        foreach (string strMappingItem in tmpMapping)
                        {
                            int index = strMappingItem.IndexOf('=');
                            if (index > 0)
                            {
                                string strMapKey = strMappingItem.Substring(0, index).Trim();
                                if (strMapKey.Equals(strValueItem.Trim()))
                                {
                                    strMappedValue = strMappingItem.Substring(index + 1).Trim();
                                }
                            }
                        }
                    }
                }

                // A mapped value replaces the raw value and drops the unit.
                if (strMappedValue.Length > 0)
                {
                    strResult += strDelimiter + strMappedValue;
                    strDelimiter = ", ";
                }
                else if (strSetpointName.Length > 0)
                {
                    strResult += strDelimiter + strValueItem.Trim() + strUnitExtension;
                    strDelimiter = ", ";
                }

                nIndex++;
            }

            return strResult;
        }

        /// <summary>
        /// Splits one system variable line into one entry per comma-separated value part.
        /// SetpointNames holds semicolon-separated names, one per part; parts whose name is empty
        /// or missing are dropped. Unknown keys give a single entry with the trimmed raw value and
        /// empty description and setting. Every entry keeps the original key.
        /// </summary>
        private List<SRModuleSetPoint> LookupSetPoint(string key, string value, string moduleType)
        {
            List<SRModuleSetPoint> returnList = new List<SRModuleSetPoint>();

            string sKey = GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.SetpointNames, key, moduleType);

            // Is Unknown
            if (sKey.Length == 0)
            {
                SRModuleSetPoint setPoint = new SRModuleSetPoint();

                setPoint.Key = key;
                setPoint.Value = value.Trim();

                setPoint.Description = "";
                setPoint.Setting = "";

                returnList.Add(setPoint);
                return returnList;
            }

            string[] sNames = sKey.Split(new char[] { ';' });

            string[] sMappings = GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.SetpointMappings, key, moduleType).Split(new char[] { ',' });
            string[] sUnits = GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.SetpointUnits, key, moduleType).Split(new char[] { ',' });
            int nCounter = 0;
            string[] sValueItems = value.Split(new char[] { ',' });

            foreach (string valueItem in sValueItems)
            {
                SRModuleSetPoint setPoint = null;

                // Example: names "Seal wash;;Interval" and value "1,2,30": part 0 becomes "Seal
                // wash", part 1 has an empty name and is skipped, part 2 becomes "Interval".
                if (sNames.Length > nCounter)
                {
                    if (sNames[nCounter].Trim().Length > 0)
                    {
                        setPoint = new SRModuleSetPoint();
                        setPoint.Key = key;
                        setPoint.Value = valueItem.Trim();
                        setPoint.Description = sNames[nCounter].Trim();
                    }
                }

                // Ignore Empty Descriptions and add them to the setpoint.
                if (setPoint == null)
                {
                    // The index still advances on a skip so names, units and mappings stay aligned
                    // with value positions.
                    nCounter++;
                    continue;
                }

                string unit = "";
                if (sUnits.Length > nCounter)
                {
                    if (sUnits[nCounter].Trim().Length > 0)
                    {
                        unit = " " + sUnits[nCounter].Trim();
                    }
                }

                string mapping = valueItem.Trim();
                if (sMappings.Length > nCounter)
                {
                    if (sMappings[nCounter].Trim().Length > 0)
                    {
                        string[] tmpMapping = sMappings[nCounter].Split(new char[] { ';' });
                        foreach (string newMapping in tmpMapping)
                        {
                            // Pairs without "=" carry no mapping and are passed over.
                            if (newMapping.IndexOf('=') < 0)
                                continue;

                            string lookupMapping = newMapping.Substring(0, newMapping.IndexOf('=')).Trim();
                            if (lookupMapping.Equals(valueItem.Trim()))
                            {
                                mapping = newMapping.Substring(newMapping.IndexOf('=') + 1).Trim();
                                unit = "";
                            }
                        }
                    }
                }
                // The setting is the value or its mapping followed by " unit", e.g. value "30"
                // with unit "min" gives "30 min"; a mapped value has no unit.
                setPoint.Setting = mapping + unit;
                returnList.Add(setPoint);
                nCounter++;
            }
            return returnList;
        }

        /// <summary>
        /// Adds the a delimiter if the StringBuilder contains one ore more 
        /// items from the token list.
        /// </summary>
        /// <param name="dataStringBuilder">String builder for the delimiter to be add</param>
        internal void AddDelimiter(ref StringBuilder dataStringBuilder)
        {
            // Only a non-empty builder gets ", ", so callers can call it before every item and the
            // first item gets no delimiter.
            if (dataStringBuilder.Length > 0)
            {
                dataStringBuilder.Append(", ");
            }
        }

        /// <summary>
        /// Retrieve the information from a TAG:GET? response.
        /// Format of the Info array is :
        ///		index 0 : part number [mandatory]
        ///		index 1 : serial number [mandatory]
        ///		index 2 : start of operation in seconds [optional]
        /// Format of the returned string is :
        ///		"P/N: %s, S/N: %s[, Start of operation: %s]"
        ///	Examples : For a module
        ///		"P/N: G1314-67000, S/N: CN13460066"
        ///		For a column tag containing a start of operation date
        ///		"P/N: 5061-1316, S/N: JP1340073, Start of operation: 18 February 2009, 1:30:00 PM"
        /// </summary>
        /// <param name="Info"></param>
        private string GetConfigurationTagInfo(string[] Info, bool bReportMfgDate)
        {
            StringBuilder sbData = new StringBuilder();

            // Empty or missing part number and serial fields are left out; the delimiter appears
            // only between items that are present.
            if ((Info.Length > 0) && (Info[0].Trim().Length > 0))
            {
                sbData.Append(String.Format(GetLookupString(@"SRTagProdNo"), (Info[0].Trim())));
            }
            if ((Info.Length > 1) && (Info[1].Trim().Length > 0))
            {
                AddDelimiter(ref sbData);
                sbData.Append(String.Format(GetLookupString(@"SRTagSerial"), (Info[1].Trim())));
            }

            if (bReportMfgDate)
            {
                if ((Info.Length > 2) && (Info[2].Trim().Length > 0))
                {
                    // Field 2 is added as seconds to 1970-01-01 and formatted by the SRTagProdDate
                    // text with the current culture.
                    DateTime dtTime = new DateTime(1970, 1, 1);
                    dtTime = dtTime.AddSeconds(Convert.ToDouble(Info[2].Trim()));
                    AddDelimiter(ref sbData);
                    sbData.Append(String.Format(GetLookupString(@"SRTagProdDate"), (dtTime)));
                }
            }

            return sbData.ToString();
        }

        /// <summary>
        /// Runs only when the module reports one of the two cell info details; the pressure field
        /// is read only for the variant with max pressure.
        /// </summary>
        private string GetConfigurationCellInfo(LC1100Module activeModule, bool bReportMfgDate)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.CellInfo) &&
                !activeModule.HasReportDetail(LCReportDetails.CellInfoWithMaxPressure))
            {
                return string.Empty; // cell info not available
            }

            bool bCellInfoWithPressure = activeModule.HasReportDetail(LCReportDetails.CellInfoWithMaxPressure);

            // Fields 0 to 2 go to GetConfigurationTagInfo, fields 4 and 5 are divided by 1000 and
            // field 6 is shown as is; e.g. field 5 "1000" gives "1.00" through
            // GetScaledValue("1/1000", ...).
            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "cell:info?");
            if (reply.IsAcceptedCommand)
            {
                string[] cellTagInfo = reply.Reply.Split(new char[] { ',' });

                // An empty or "no info" first field, or no collected text, gives the
                // SRCellInfoNone text; only a rejected command gives an empty string, which
                // AddListItem drops.
                if (cellTagInfo[0].Length > 0 && !cellTagInfo[0].Trim().Equals("no info"))
                {
                    StringBuilder sbData = new StringBuilder(GetConfigurationTagInfo(cellTagInfo, bReportMfgDate));

                    //Path ID: 10
                    if (cellTagInfo.Length > 4 && cellTagInfo[4].Trim().Length > 0)
                    {
                        AddDelimiter(ref sbData);
                        sbData.Append(String.Format(UsedCultureInfo,
                            GetLookupString("SRCellPathInfo"),
                            GetScaledValue("1/1000", (cellTagInfo[4].Trim()))));
                    }

                    //Volume: 1000nl
                    if (cellTagInfo.Length > 5 && cellTagInfo[5].Trim().Length > 0)
                    {
                        AddDelimiter(ref sbData);
                        sbData.Append(String.Format(UsedCultureInfo,
                            GetLookupString("SRCellVolumeInfo"),
                            GetScaledValue("1/1000", (cellTagInfo[5].Trim()))));
                    }

                    //Max Pressure: 25 bar
                    if (bCellInfoWithPressure && cellTagInfo.Length > 6 && cellTagInfo[6].Trim().Length > 0)
                    {
                        AddDelimiter(ref sbData);
                        sbData.Append(String.Format(UsedCultureInfo,
                            GetLookupString("SRCellMaxPressureInfo"),
                            (cellTagInfo[6].Trim())));
                    }

                    if (sbData.Length > 0)
                    {
                        return String.Format(
                            GetLookupString("SRCellInfo"),
                            (sbData));
                    }
                }

                return GetLookupString("SRCellInfoNone");
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Returns the first string parameter of cell:name?, or an empty string when the command is
        /// rejected or the reply is "no info".
        /// </summary>
        private string GetConfigurationCellName(LC1100Module activeModule)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.CellName))
            {
                return string.Empty; //cell Info not available
            }
            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "cell:name?");
            if (reply.IsAcceptedCommand && (!reply.Reply.Trim().Equals("no info")))
            {
                return reply.GetStringParam(0).Trim();
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Module types containing 7123 take the separate cell:info? path; others map the numeric
        /// cell? reply 0 to 3 to resource texts and anything else to an empty string.
        /// </summary>
        private string GetConfigurationCellType(LC1100Module activeModule)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.CellType))
            {
                return string.Empty; //cell Info not available
            } if (activeModule.ModuleType.Contains("7123"))
            {
                return GetConfigurationCellTypeSolaris(activeModule);
            }

            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "cell?");
            if (!reply.IsAcceptedCommand)
                return string.Empty;

            // The first parameter is truncated to int, so 2.7 would map as 2.
            int nCelltype = (int)reply.GetDoubleParam(0);
            switch (nCelltype)
            {
                case 0: return GetLookupString("SRFLDCellType0");
                case 1: return GetLookupString("SRFLDCellType1");
                case 2: return GetLookupString("SRFLDCellType2");
                case 3: return GetLookupString("SRFLDCellType3");
            }
            // for other cell types (e.g. next gen) it returns nothing
            return string.Empty;
        }

        /// <summary>
        /// A rejected command falls back to the cell type 0 text.
        /// </summary>
        private string GetConfigurationCellTypeSolaris(LC1100Module activeModule)
        {
            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "cell:info?");

            if (!reply.IsAcceptedCommand)
                return GetLookupString("SRFLDCellType0");

            // get serial number, cell volume, max pressure from reply. Example reply:
            // "productnumber":"8017003.200ul","serialnumber":"Prototype: 304","pressurelimit":"1199","cellvolume":"200"},{"productnumber":"G7115-64012","serialnumber":"DEH3040001","deadVolume_uL":"94","productRevision":"B"
            Regex regex = new Regex(@"""(\w+)""\s*:\s*(""[^""]*""|\d+)");
            // Each match is a quoted key with a quoted or digit-only value, e.g.
            // "cellvolume":"200" gives cellvolume = 200 after the quotes are trimmed. Keys are
            // lower-cased and a repeated key overwrites the earlier value, so when the reply holds
            // several objects the last one's fields win.
            MatchCollection matches = regex.Matches(reply.Reply);
            Dictionary<string, string> replyAsDictionary = new Dictionary<string, string>();
            foreach (Match m in matches)
            {
                string key = m.Groups[1].Value.ToLower();
                string value = m.Groups[2].Value.Trim(new char[] { '"' });
                replyAsDictionary[key] = value;
            }

            // A missing cellvolume, or one equal to 0, gives the cell type 0 text.
            int nCelltype = replyAsDictionary.Where(kvp => kvp.Key == "cellvolume").Select(kvp => Int32.Parse(kvp.Value)).DefaultIfEmpty(0).FirstOrDefault();
            if (nCelltype == 0)
                return GetLookupString("SRFLDCellType0");

            // Missing fields fall back to the SRHeadTypeUnknown text before being formatted with
            // volume, product number, serial and pressure.
            string serialNumber = replyAsDictionary.Where(kvp => kvp.Key == "serialnumber").Select(kvp => kvp.Value).DefaultIfEmpty(GetLookupString("SRHeadTypeUnknown")).FirstOrDefault();
            string maxPressure = replyAsDictionary.Where(kvp => kvp.Key == "pressurelimit").Select(kvp => kvp.Value).DefaultIfEmpty(GetLookupString("SRHeadTypeUnknown")).FirstOrDefault();
            string productNumber = replyAsDictionary.Where(kvp => kvp.Key == "productnumber").Select(kvp => kvp.Value).DefaultIfEmpty(GetLookupString("SRHeadTypeUnknown")).FirstOrDefault();

            return string.Format(GetLookupString("SRFLDNextGenCellType"),
                nCelltype, productNumber, serialNumber, maxPressure );
        }

        /// <summary>
        /// For 7123 module types only field 0, stripped of quotes and spaces, is shown as the bulb
        /// name. Other types use the tag info and, when asked, the lifetime from field 4.
        /// GetConfiguration passes false for both flags, so no manufacturing date or lifetime
        /// appears there.
        /// </summary>
        private string GetConfigurationUVLampInfo(LC1100Module activeModule, bool bReportMfgDate, bool bReportLampLifetime)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.UVLampInfo))
            {
                return string.Empty; //UV Lamp info not available
            }

            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "lamp:info?");

            if (!reply.IsAcceptedCommand)
                return string.Empty;

            string[] uvLampInfo = reply.Reply.Split(new char[] { ',' });

            if (activeModule.ModuleType.Contains("7123"))
            {
                // An empty or "no info" field 0 is shown as the SRHeadTypeUnknown text.
                string bulbName = (uvLampInfo.Length >= 1 && uvLampInfo[0].Length >= 1 && !uvLampInfo[0].Trim().Equals("no info"))
                    ? uvLampInfo[0].Trim(new char[] { '"', ' ' })
                    : GetLookupString("SRHeadTypeUnknown");

                return String.Format(GetLookupString("SRFLDNextGenLamp"), bulbName);
            }

            if (uvLampInfo[0].Length > 0 && !uvLampInfo[0].Trim().Equals("no info"))
            {
                StringBuilder sbData = new StringBuilder(GetConfigurationTagInfo(uvLampInfo, bReportMfgDate));

                if (bReportLampLifetime && (uvLampInfo.Length > 4 && uvLampInfo[4].Trim().Length > 0))
                {
                    AddDelimiter(ref sbData);
                    sbData.Append(String.Format(GetLookupString("SRLampLifeInfo"), (uvLampInfo[4].Trim())));
                }

                if (sbData.Length > 0)
                {
                    return String.Format(GetLookupString("SRLampInfo"), (sbData));
                }
            }
            return GetLookupString("SRLampInfoNone");
        }

        /// <summary>
        /// Only lamp types 0, 3 and 4 have texts; other types and a rejected command give an empty
        /// string.
        /// </summary>
        private string GetConfigurationUVLampTypeInfo(LC1100Module activeModule)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.UVLampType))
            {
                return string.Empty; // UV Lamp type not available
            }

            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "ltag?");
            if (reply.IsAcceptedCommand)
            {
                int nLampType = (int)reply.GetDoubleParam(0);
                switch (nLampType)
                {
                    case 0: return GetLookupString("SRLampType0Info");
                    case 3: return GetLookupString("SRLampType3Info");
                    case 4: return GetLookupString("SRLampType4Info");
                    default: return string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The ID selects the commands: 1 or 2 use vlvN:dump? and VLVN:RN?; any other ID, including
        /// 0, uses vlvi:dump?, tries SFTT:RN? and then VLVI:RN? for the part number, and also sends
        /// VLVI:ID?.
        /// </summary>
        private string GetConfigurationValveInfo(LC1100Module activeModule, int nValveID)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.Valve) &&
                !activeModule.HasReportDetail(LCReportDetails.Valve1) &&
                !activeModule.HasReportDetail(LCReportDetails.Valve2))
            {
                return string.Empty; // Valve Info not available
            }

            LCReplyData reply = null;
            LCReplyData reply_nbr = null;
            LCReplyData reply_prd = null;

            switch (nValveID)
            {
                default:
                    {
                        reply = mIxteVexDevDrv.Send(activeModule, "vlvi:dump?");
                        if (reply.IsAcceptedCommand)
                        {
                            reply_nbr = mIxteVexDevDrv.Send(activeModule, "SFTT:RN?");
                            if (!reply_nbr.IsAcceptedCommand)
                            {
                                reply_nbr = mIxteVexDevDrv.Send(activeModule, "VLVI:RN?");
                            }
                            reply_prd = mIxteVexDevDrv.Send(activeModule, "VLVI:ID?");
                        }
                        break;
                    }
                case 1:
                case 2:
                    {
                        reply = mIxteVexDevDrv.Send(activeModule, "vlv" + nValveID.ToString() + ":dump?");
                        if (reply.IsAcceptedCommand)
                        {
                            reply_nbr = mIxteVexDevDrv.Send(activeModule, "VLV" + nValveID.ToString() + ":RN?");

                        }
                        break;
                    }
            }

            // The dump's first string parameter is comma separated: 0 part number, 1 serial, 3
            // ports, 4 positions, 5 max pressure; field 2 is not read.
            if (reply.IsAcceptedCommand)
            {
                string tmpString = reply.GetStringParam(0).Trim();

                if (tmpString.Length > 0)
                {
                    string[] sValveResults = tmpString.Split(new char[] { ',' });

                    if (sValveResults.Length > 5)
                    {
                        string sProdNo = sValveResults[0];
                        // An accepted, non-empty RN reply replaces the part number taken from the
                        // dump.
                        if (reply_nbr != null && reply_nbr.IsAcceptedCommand)
                        {
                            if (!string.IsNullOrEmpty(reply_nbr.Reply))
                            {
                                sProdNo = reply_nbr.Reply;
                            }
                        }

                        string sSerNo = sValveResults[1];
                        int nPorts = 0;
                        int nPositions = 0;
                        int nMaxPressure = 0;

                        int.TryParse(sValveResults[3], out nPorts);
                        int.TryParse(sValveResults[4], out nPositions);
                        int.TryParse(sValveResults[5], out nMaxPressure);

                        // Plausibility check: part number longer than 3 characters, a serial,
                        // ports and positions from 1 to 99, max pressure from 1 to 9999. Fields
                        // that fail TryParse stay 0 and fail the check; failing data gives the
                        // SRValveInfoNone text.
                        if ((sProdNo.Length > 3)
                        && (sSerNo.Length > 0)
                        && ((nPorts > 0) && (nPorts < 100))
                        && ((nPositions > 0) && (nPositions < 100))
                        && ((nMaxPressure > 0) && (nMaxPressure < 10000)))
                        {
                            // The token prefix is "Valve" for ID 0 and "Valve1" or "Valve2"
                            // otherwise, e.g. ID 2 with 6 ports adds "Valve2Ports:6".
                            string strValveName = string.Format("Valve{0}", nValveID > 0 ? nValveID.ToString() : string.Empty);
                            AddHWConfigToken(strValveName + @"PN:" + sProdNo);
                            AddHWConfigToken(strValveName + @"SN:" + sSerNo);
                            AddHWConfigToken(strValveName + @"Ports:" + nPorts.ToString());
                            AddHWConfigToken(strValveName + @"Positions:" + nPositions.ToString());
                            AddHWConfigToken(strValveName + @"MaxPressure:" + nMaxPressure.ToString());

                            return String.Format(GetLookupString(@"SRValveInfo2"), nPorts, nPositions, sProdNo, sSerNo, nMaxPressure);
                        }
                    }
                }
                return GetLookupString(@"SRValveInfoNone");
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// The same detail check serves both sides; bLeftColumn alone picks the lcol or rcol
        /// commands. The product reply must be accepted with CodeNumber 0; serial and injection
        /// count are added when their commands are accepted.
        /// </summary>
        private string GetConfigurationColumnInfo(LC1100Module activeModule, bool bLeftColumn)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.ColumnLeft) &&
                !activeModule.HasReportDetail(LCReportDetails.ColumnRight))
            {
                return string.Empty; // Column Info not available
            }

            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, bLeftColumn ? "lcol:prod?" : "rcol:prod?");
            if (reply.IsAcceptedCommand && (reply.CodeNumber == 0))
            {
                StringBuilder sbData = new StringBuilder();
                string strTmp = reply.GetStringParam(0).Trim();

                if (strTmp.Length > 0)
                {
                    sbData.Append(String.Format(GetLookupString("SRTagProdNo"), (strTmp)));
                }

                reply = mIxteVexDevDrv.Send(activeModule, bLeftColumn ? "lcol:ser?" : "rcol:ser?");
                if (reply.IsAcceptedCommand)
                {
                    strTmp = reply.GetStringParam(0).Trim();

                    if (strTmp.Length > 0)
                    {
                        AddDelimiter(ref sbData);
                        sbData.Append(String.Format(GetLookupString("SRTagSerial"), (strTmp)));
                    }
                }

                reply = mIxteVexDevDrv.Send(activeModule, bLeftColumn ? "lcol:inj?" : "rcol:inj?");
                if (reply.IsAcceptedCommand)
                {
                    // The injection count is a double turned into text, which is never empty, so
                    // an accepted inj? reply always adds an entry.
                    strTmp = reply.GetDoubleParam(0).ToString();
                    if (strTmp.Length > 0)
                    {
                        AddDelimiter(ref sbData);
                        sbData.Append(String.Format(GetLookupString("SRColumnNbInjections"), (strTmp)));
                    }
                }

                if (sbData.Length > 0)
                {
                    return String.Format(
                        bLeftColumn ? GetLookupString("SRLeftColumnInfo") : GetLookupString("SRRightColumnInfo"),
                        (sbData));
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the trimmed icc:ser? reply in the internal serial number text, or an empty
        /// string when rejected or blank.
        /// </summary>
        private string GetConfigurationInternalSN(LC1100Module activeModule)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.InternalSN))
            {
                return string.Empty; // SN not available
            }

            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "icc:ser?");
            if (reply.IsAcceptedCommand && !string.IsNullOrEmpty(reply.Reply.Trim()))
            {
                return string.Format(GetLookupString("SRModuleInternalSerialNumber"), reply.Reply.Trim());
            }

            return string.Empty;
        }

        /// <summary>
        /// Both values come from parameter 1 of their replies; both present give the combined text,
        /// one present gives its own text, none gives an empty string.
        /// </summary>
        private string GetConfigurationWPSSyringeTag(LC1100Module activeModule)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.WPSSyringe))
            {
                return string.Empty; // SN not available
            }

            // syringe size
            const int UnspecifiedParameter = 65535;
            // A reply value of exactly 65535 is treated the same as a rejected command.
            int syringeSize = UnspecifiedParameter;
            int maxPressure = UnspecifiedParameter;
            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "mtag:type? -2");
            if (reply.IsAcceptedCommand)
            {
                syringeSize = (int)reply.GetDoubleParam(1);
            }
            // syringe max pressure
            reply = mIxteVexDevDrv.Send(activeModule, "mtag:pres? -2");
            if (reply.IsAcceptedCommand)
            {
                maxPressure = (int)reply.GetDoubleParam(1);
            }

            if (syringeSize != UnspecifiedParameter && maxPressure != UnspecifiedParameter)
            {
                return string.Format(GetLookupString("SRTagSyringe"), syringeSize, maxPressure);
            }
            else
            {
                if (syringeSize != UnspecifiedParameter)
                {
                    return string.Format(GetLookupString("SRTagSyringeSize"), syringeSize);
                }
                if (maxPressure != UnspecifiedParameter)
                {
                    return string.Format(GetLookupString("SRTagSyringeMaxPres"), maxPressure);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// An accepted mprm? gives needle height and seat back from parameters 0 and 1. Otherwise a
        /// dynamic line is built from meter:cap? (two product numbers) and meter:type? (one), each
        /// translated through the ProductNumbers table or shown as SRUndefined when empty.
        /// </summary>
        private string GetConfigurationMeteringParam(LC1100Module activeModule)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.MeteringParam))
            {
                return string.Empty; // SN not available
            }

            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "mprm?");
            if (reply.IsAcceptedCommand)
            {
                double dNeedleHeigt = reply.GetDoubleParam(0);
                double dSeatBack = reply.GetDoubleParam(1);

                return String.Format(GetLookupString("SRMeteringParam"), dNeedleHeigt, dSeatBack);
            }
            else
            { // try dynamically
                // Reached only when mprm? is rejected.
                StringBuilder sbMPHData = new StringBuilder();

                reply = mIxteVexDevDrv.Send(activeModule, "meter:cap?");
                if (reply.IsAcceptedCommand)
                { // single line
                    sbMPHData.Append(string.IsNullOrEmpty(reply.GetStringParam(0)) ? GetLookupString(@"SRUndefined") : GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.ProductNumbers, reply.GetStringParam(0), ""));
                    AddDelimiter(ref sbMPHData);
                    sbMPHData.Append(string.IsNullOrEmpty(reply.GetStringParam(1)) ? GetLookupString(@"SRUndefined") : GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.ProductNumbers, reply.GetStringParam(1), ""));
                }

                reply = mIxteVexDevDrv.Send(activeModule, "meter:type?");
                if (reply.IsAcceptedCommand)
                { // another line
                    if (sbMPHData.Length > 0)
                    {
                        AddDelimiter(ref sbMPHData);
                    }
                    sbMPHData.Append(string.IsNullOrEmpty(reply.GetStringParam(0)) ? GetLookupString(@"SRUndefined") : GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.ProductNumbers, reply.GetStringParam(0), ""));
                }

                if (sbMPHData.Length > 0)
                {
                    return String.Format(GetLookupString("SRMeteringParamDynamic"), (sbMPHData.ToString()));
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Lists localized option names, leaving out THERMOSTAT options, which
        /// GetConfigurationExtendedOptionInfo reports. With no names, module types matching 3167,
        /// 7137B or 7167C anywhere in the type give an empty string and all others the
        /// SRMultisamplerStandard text.
        /// </summary>
        private string GetConfigurationMultisampler(LC1100Module activeModule)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.MultisamplerOptions))
            {
                return string.Empty; // Options not available
            }
            StringBuilder sbData = new StringBuilder();
            foreach (ModuleOption values in activeModule.ModuleOptionsContainer.Options)
            {
                if (!string.IsNullOrEmpty(values.LocalizedName))
                {
                    // ignore thermostat, as it will be reported afterwards.
                    if (values.ID.Contains("THERMOSTAT"))
                        continue;

                    AddDelimiter(ref sbData);
                    sbData.Append(values.LocalizedName);
                }
            }
            if (sbData.Length > 0)
            {
                return sbData.ToString();
            }

            // default values for these two
            if (new Regex(@"3167|7137B|7167C").IsMatch(activeModule.ModuleType))
                return string.Empty;
            return GetLookupString("SRMultisamplerStandard");
        }

        /// <summary>
        /// The default side is right; only the right side also adds head information from
        /// meter:head:right?, either as error text or as a translated product number. Module types
        /// matching the three patterns use the generic dynamic text instead of the side-specific
        /// one.
        /// </summary>
        private string GetConfigurationMeteringParamMultisampler(LC1100Module activeModule, bool left = false)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.MeteringParamMulti))
            {
                return string.Empty; // Head not available
            }

            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, left ? "meter:cap:left?" : "meter:cap:right?");
            if (reply.IsAcceptedCommand)
            {
                StringBuilder sbMPHData = new StringBuilder(GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.ProductNumbers, reply.GetStringParam(0), ""));
                AddDelimiter(ref sbMPHData);
                sbMPHData.Append(GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.ProductNumbers, reply.GetStringParam(1), ""));

                if (!left)
                {
                    reply = mIxteVexDevDrv.Send(activeModule, "meter:head:right?");

                    if (reply.IsAcceptedCommand)
                    {
                        string sHead = reply.GetStringParam(0);
                        string valveErrorInfo = GetConfigurationInjectionValveErrorInfo(sHead, @"SRAnalyticalHead", @"AnalyticalHead");
                        if (!string.IsNullOrEmpty(valveErrorInfo))
                        {
                            AddDelimiter(ref sbMPHData);
                            sbMPHData.Append(valveErrorInfo);
                        }
                        else if (!string.IsNullOrEmpty(sHead))
                        {
                            AddDelimiter(ref sbMPHData);
                            sbMPHData.Append(GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.ProductNumbers, sHead, ""));
                        }
                    }
                }

                if (sbMPHData.Length > 0)
                {
                    // default values for these two
                    if (new Regex(@"3167|7137B|7167C").IsMatch(activeModule.ModuleType))
                        return String.Format(GetLookupString("SRMeteringParamDynamic"), sbMPHData);

                    return String.Format(GetLookupString(left ? "SRMeteringParamMultisamplerLeft" : "SRMeteringParamMultisamplerRight"), (sbMPHData.ToString()));
                }
            }
            return string.Empty;
        }


        /// <summary>
        /// Returns error text when the reply contains "Error", otherwise the raw valve type with
        /// its ProductNumbers description.
        /// </summary>
        private string GetConfigurationInjectionValve(LC1100Module activeModule)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.InjectionValve))
            {
                return string.Empty; // Valve type not available
            }

            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "valve:type?");
            if (reply.IsAcceptedCommand)
            {
                string strData = reply.GetStringParam(0);
                string valveErrorInfo = GetConfigurationInjectionValveErrorInfo(strData, @"SRInjectionValve", @"ValveHead");
                if (!string.IsNullOrEmpty(valveErrorInfo))
                {
                    return valveErrorInfo;
                }
                if (!string.IsNullOrEmpty(strData))
                {
                    string strLocalizedData = GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.ProductNumbers, strData, "");
                    // An unknown type is retried with "G" in front, e.g. "1234" then "G1234"; if
                    // both are unknown the description stays empty.
                    if (string.IsNullOrEmpty(strLocalizedData))
                    {
                        strLocalizedData = GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.ProductNumbers, @"G" + strData, "");
                    }
                    return String.Format(GetLookupString("SRInjectionValve"), strData, strLocalizedData);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Input containing "Error" is an error report: the text after its first five characters is
        /// the valve part. E.g. "Error 1234" gives "1234" with the SRUnexpected text, and a bare
        /// "Error" gives SRUndefined with the SRUnknown text; messageIdentifier completes both
        /// resource names. Input without "Error" gives an empty string so callers continue with
        /// normal handling.
        /// </summary>
        private string GetConfigurationInjectionValveErrorInfo(string input, string formatIdentifier, string messageIdentifier)
        {
            if (input.Contains("Error"))
            {
                string strValve = input.Substring(5).Trim();
                if (strValve.Length > 0)
                {
                    return String.Format(GetLookupString(formatIdentifier), strValve, GetLookupString("SRUnexpected" + messageIdentifier));
                }
                else
                {
                    return String.Format(GetLookupString(formatIdentifier), GetLookupString(@"SRUndefined"), GetLookupString("SRUnknown" + messageIdentifier));
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Same pattern as GetConfigurationInjectionValve, using meter:head:left? and the
        /// SRFlushHead texts, without the retry with "G".
        /// </summary>
        private string GetConfigurationFlushPump(LC1100Module activeModule)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.FlushPump))
            {
                return string.Empty; // Valve type not available
            }

            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "meter:head:left?");
            if (reply.IsAcceptedCommand)
            {
                string strData = reply.GetStringParam(0);
                string valveErrorInfo = GetConfigurationInjectionValveErrorInfo(strData, @"SRFlushHead", @"FlushHead");
                if (!string.IsNullOrEmpty(valveErrorInfo))
                {
                    return valveErrorInfo;
                }
                if (!string.IsNullOrEmpty(strData))
                {
                    string strLocalizedData = GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.ProductNumbers, strData, "");
                    return String.Format(GetLookupString("SRFlushHead"), strData, strLocalizedData);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Only fraction collector modules. A recovery reply of 1 picks the recovery text and any
        /// other integer the fraction collector text; a cluster value below 0 is slave, above 0
        /// master, 0 none. A rejected or non-integer reply at either step gives an empty string.
        /// </summary>
        private string GetConfigurationAFCCluster(LC1100Module activeModule)
        {
            if (activeModule.HasAttribute(LCAttributes.ClassFractionCollector))
            {

                int nValue;

                string fracColOrRecovery = string.Empty;
                string fracColClusterType = string.Empty;

                // Get cluster mode
                LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "FRACCOL:RECOVERY?");
                if (reply.IsAcceptedCommand && Int32.TryParse(reply.Reply, out nValue))
                {
                    fracColOrRecovery = nValue == 1 ? GetLookupString(@"AFCClusterRecovery") : GetLookupString(@"AFCFraCol");

                    // Get Cluster type
                    reply = mIxteVexDevDrv.Send(activeModule, "ACT:FRACCOL:CLUSTER:ACTIVE?");
                    if (reply.IsAcceptedCommand && Int32.TryParse(reply.Reply, out nValue))
                    {
                        if (nValue < 0)
                        {
                            fracColClusterType = GetLookupString(@"AFCClusterSlave");
                        }
                        else if (nValue > 0)
                        {
                            fracColClusterType = GetLookupString(@"AFCClusterMaster");
                        }
                        else
                        {
                            fracColClusterType = GetLookupString(@"ACCClusterNone");
                        }
                        return string.Format(GetLookupString(@"AFCClustered"), fracColOrRecovery, fracColClusterType);
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// A rejected command is reported with the invalid text instead of being left out; an
        /// accepted but empty reply gives an empty string.
        /// </summary>
        private string GetConfigurationTubingKit(LC1100Module activeModule)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.TubingInfo))
            {
                return string.Empty; // Not available
            }

            // Get tubing kit information
            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "obfc:tubing?");
            if (reply.IsAcceptedCommand)
            {
                string strTubingNbr = reply.GetStringParam(0);
                if (!string.IsNullOrEmpty(strTubingNbr))
                {
                    string strLocalizedData = GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.ProductNumbers, strTubingNbr, "");
                    return string.Format(GetLookupString("SRTubingKitInfo"), strTubingNbr, strLocalizedData);
                }
            }
            else
            {
                return string.Format(GetLookupString("SRTubingKitInfo"), GetLookupString("SRTubingKitInfoInvalid"));
            }
            return string.Empty;
        }

        /// <summary>
        /// Both loop commands are always sent; the combined text is returned only if both are
        /// accepted.
        /// </summary>
        private string GetConfigurationLoop(LC1100Module activeModule)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.Loops))
            {
                return string.Empty; // Not available
            }

            // Grab loop info
            string analyticalSamplerLoop = string.Empty;
            string analyticalSamplerLoop_Localized = string.Empty;
            string prepFraCollLoop = string.Empty;
            string prepFraCollLoop_Localized = string.Empty;

            // Issue commands
            LCReplyData analyticalSamplerLoopInfo = mIxteVexDevDrv.Send(activeModule, "loop:ana?");
            LCReplyData prepFraCollLoopInfo = mIxteVexDevDrv.Send(activeModule, "loop:prep?");

            // Handle queries
            ExtractPartNumberAndName(ref analyticalSamplerLoop, ref analyticalSamplerLoop_Localized, analyticalSamplerLoopInfo);
            ExtractPartNumberAndName(ref prepFraCollLoop, ref prepFraCollLoop_Localized, prepFraCollLoopInfo);

            if (analyticalSamplerLoopInfo.IsAcceptedCommand && prepFraCollLoopInfo.IsAcceptedCommand)
            {
                return String.Format(GetLookupString(@"SRLoopCombinedFCAndSampler"), analyticalSamplerLoop, analyticalSamplerLoop_Localized,
                                                                                      prepFraCollLoop, prepFraCollLoop_Localized);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The ref strings stay untouched for a rejected reply. An empty part number gives
        /// SRUndefined, and a number unknown to the ProductNumbers table gives SRHeadTypeUnknown.
        /// </summary>
        private void ExtractPartNumberAndName(ref string number, ref string lookupName, LCReplyData lcReply)
        {
            // Sample result: "5062-8547"
            if (lcReply.IsAcceptedCommand)
            {
                number = lcReply.GetStringParam(0);
                if (!string.IsNullOrEmpty(number))
                {
                    lookupName = GetDevDrvLookupString(IxteVexDevDrv.LookupTypes.ProductNumbers, number, "");
                    if (string.IsNullOrEmpty(lookupName))
                    {
                        lookupName = GetLookupString(@"SRHeadTypeUnknown");
                    }
                }
                else
                {
                    lookupName = GetLookupString(@"SRUndefined");
                }
            }
        }

        /// <summary>
        /// The classic tray:type? query comes first; when it gives null or an empty string the
        /// ODF-based bed list is tried.
        /// </summary>
        private string GetConfigurationTrayType(LC1100Module activeModule)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.TrayType))
            {
                return string.Empty; // Valve type not available
            }

            var result = string.Empty;

            result = GetConfigurationTrayClassic(activeModule);
            if (string.IsNullOrEmpty(result))
            {
                result = GetConfigurationTrayODFBased(activeModule);
            }

            return result;
        }

        /// <summary>
        /// Asks for BED_LOCATIONS and formats trays 1 to 3 of the first data record through
        /// BedContainer. Any exception clears the collected text and yields an empty string.
        /// </summary>
        private string GetConfigurationTrayODFBased(LC1100Module activeModule)
        {
            StringBuilder sbData = new StringBuilder();

            try
            {
                // get Trays list
                LCReplyData reply = mIxteVexDevDrv.Send(activeModule, @"LIST 'BED_LOCATIONS'");
                if (reply.IsAcceptedCommand && reply.AdditionalLabDeviceData != null)
                {
                    LCListData odfTree = reply.AdditionalLabDeviceData as LCListData;

                    // get trays count
                    for (int i = 1; i <= 3; i++)
                    {
                        string sTray = BedContainer.GetBedTray(odfTree.Data[0], i).ToString(this, (mIxteVexDevDrv as IxteVexDevDrv));
                        if (!string.IsNullOrEmpty(sTray))
                        {
                            AddDelimiter(ref sbData);
                            sbData.Append(sTray);
                        }
                    }
                }
            }
            catch
            {
                sbData.Length = 0;
            }

            return sbData.ToString();
        }

        /// <summary>
        /// Only an accepted reply produces text; a rejected tray:type? gives an empty string, which
        /// sends GetConfigurationTrayType on to the ODF path.
        /// </summary>
        private string GetConfigurationTrayClassic(LC1100Module activeModule)
        {
            string resultString = "";

            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "tray:type?");

            if (reply.IsAcceptedCommand)
            {
                string[] trayTypes = reply.Reply.Split(new char[] { ',' });

                // Fields 0 and 1 are joined as "left|right", e.g. reply "2,3" gives "2|3" and the
                // SRTray23 text; a third field sends the reply to GetTrayArrangementForAfraco
                // instead.
                string types = trayTypes[0].Trim() + "|" + trayTypes[1].Trim();
                if (trayTypes.Length > 2) // TRAZ
                {
                    resultString = GetTrayArrangementForAfraco(activeModule, trayTypes);
                }
                else if (types.Contains("101") || types.Contains("102") || types.Contains("104") || types.Contains("107")) // Vial Sampler           
                {
                    // The vial check above is a substring test on the joined text. Each side's
                    // text is SRTray plus its code, with SRTrayNone when no such resource exists.
                    string leftTrayType = GetLookupString("SRTray" + trayTypes[0].Trim()) ?? GetLookupString("SRTrayNone");
                    string rightTrayType = GetLookupString("SRTray" + trayTypes[1].Trim()) ?? GetLookupString("SRTrayNone");
                    resultString = String.Format(GetLookupString("SRTraysVialsampler"), leftTrayType, rightTrayType);
                }
                else
                {
                    // Wellplate pairs also query the plate names for positions 1 and 2; unlisted
                    // pairs give the SRTrayUnknown text.
                    switch (types)
                    {
                        case "0|0":
                            resultString = GetLookupString("SRTrayNotInstalled");
                            break;
                        case "1|0":
                            resultString = GetLookupString("SRTray10");
                            break;
                        case "2|2":
                            resultString = GetLookupString("SRTray22");
                            break;
                        case "2|0":
                            resultString = GetLookupString("SRTray20");
                            break;
                        case "0|2":
                            resultString = GetLookupString("SRTray02");
                            break;
                        case "3|3":
                            resultString = GetLookupString("SRTray33");
                            break;
                        case "3|2":
                            resultString = GetLookupString("SRTray32");
                            break;
                        case "2|3":
                            resultString = GetLookupString("SRTray23");
                            break;
                        case "0|3":
                            resultString = GetLookupString("SRTray03");
                            break;
                        case "3|0":
                            resultString = GetLookupString("SRTray30");
                            break;
                        case "4|0":  // Wellplate
                        case "6|0":  // DeepWell96+24
                        case "12|0": // Uni-1/2/4/12
                        case "13|0": // Uni-12 + Left Wellplate or 24 Deep
                            resultString = string.Format(GetLookupString("SRTrayWellplates"), GetWellplateName(activeModule, 1), GetWellplateName(activeModule, 2));
                            break;
                        default:
                            resultString = GetLookupString("SRTrayUnknown");
                            break;
                    }
                }
            }
            return resultString;
        }

        /// <summary>
        /// Field 2 of the SETU? reply, with quotes removed, is the plate name; an empty name or a
        /// rejected command gives SRTrayNone.
        /// </summary>
        private string GetWellplateName(LC1100Module activeModule, int nPos)
        {
            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "SETU? 1," + nPos.ToString());
            if (reply.IsAcceptedCommand)
            {
                string[] strWPS = reply.Reply.Split(new char[] { ',' });
                strWPS[2] = strWPS[2].Replace("\"", "").Trim();

                if (strWPS[2].Length > 0)
                {
                    return (strWPS[2]);
                }
            }
            return GetLookupString("SRTrayNone");
        }

        /// <summary>
        /// Unparsable fields count as 0. Order: all zero, not installed; tray 1 from 7 to 10, that
        /// tray alone; 5, wellplate pairs for positions 1 and 2 left and 3 and 4 right; 1, tray 1
        /// plus tray 3 on the right when it is 2, 3, 14 or 15, else SRTray10; 4, 6, 12 or 13,
        /// wellplates plus the same optional right tray; 0, 2, 3, 14 or 15, left, middle and right
        /// names. Other values, such as 11, give an empty string.
        /// </summary>
        private string GetTrayArrangementForAfraco(LC1100Module activeModule, string[] trayTypes)
        {
            string resultString = "";

            int iTray1Index = 0;
            int iTray2Index = 0;
            int iTray3Index = 0;
            int.TryParse(trayTypes[0].Trim(), out iTray1Index);
            int.TryParse(trayTypes[1].Trim(), out iTray2Index);
            int.TryParse(trayTypes[2].Trim(), out iTray3Index);

            // no vial tray installed
            if (iTray1Index == 0 && iTray2Index == 0 && iTray3Index == 0)
            {
                resultString = GetLookupString("SRTrayNotInstalled");
            }
            // mobile phase vial
            else if (iTray1Index >= 7 && iTray1Index <= 10)
            {
                resultString = GetLookupString("SRTrazTrayStart") + GetLookupString(GetTrayResourceID(iTray1Index)) + GetLookupString("SRTrazTrayEnd");
            }
            // microtiter solvent module
            else if (iTray1Index == 5)
            {
                resultString = string.Format(GetLookupString("SRTrayWellplates"), GetWellplateName(activeModule, 1), GetWellplateName(activeModule, 2)) + @" "
                             + GetLookupString("SRTrazPosLeft") + @", "
                             + string.Format(GetLookupString("SRTrayWellplates"), GetWellplateName(activeModule, 3), GetWellplateName(activeModule, 4)) + @" "
                             + GetLookupString("SRTrazPosRight");
            }
            // 2/2 vial
            else if (iTray1Index == 1)
            {
                if (iTray3Index == 2 || iTray3Index == 3 || iTray3Index == 14 || iTray3Index == 15)
                {
                    resultString = GetLookupString("SRTrazTrayStart") + GetLookupString("SRTrazName01") + @" "
                                 + GetLookupString("SRTrazPosLeft") + @", "
                                 + GetLookupString(GetTrayResourceID(iTray3Index)) + @" "
                                 + GetLookupString("SRTrazPosRight") + GetLookupString("SRTrazTrayEnd");
                }
                else
                {
                    resultString = GetLookupString("SRTray10");
                }
            }
            // legacy tray handling
            else if (iTray1Index == 4 || iTray1Index == 6 || iTray1Index == 12 || iTray1Index == 13)
            {
                resultString = string.Format(GetLookupString("SRTrayWellplates"), GetWellplateName(activeModule, 1), GetWellplateName(activeModule, 2));
                if (iTray3Index == 2 || iTray3Index == 3 || iTray3Index == 14 || iTray3Index == 15)
                {
                    resultString += @" " + GetLookupString("SRTrazPosLeft") + @", ";
                    resultString += GetLookupString("SRTrazTrayStart") + GetLookupString(GetTrayResourceID(iTray3Index)) + GetLookupString("SRTrazTrayEnd") + @" ";
                    resultString += GetLookupString("SRTrazPosRight");
                }
            }
            else if (iTray1Index == 0 || iTray1Index == 2 || iTray1Index == 3 || iTray1Index == 14 || iTray1Index == 15)
            {
                // Example: "2,0,3" gives start text, SRTrazName02 left, SRTrazName00 middle,
                // SRTrazName03 right, end text.
                resultString = GetLookupString("SRTrazTrayStart");
                resultString += GetLookupString(GetTrayResourceID(iTray1Index)) + @" ";
                resultString += GetLookupString("SRTrazPosLeft") + @", ";
                resultString += GetLookupString(GetTrayResourceID(iTray2Index)) + @" ";
                resultString += GetLookupString("SRTrazPosMid") + @", ";
                resultString += GetLookupString(GetTrayResourceID(iTray3Index)) + @" ";
                resultString += GetLookupString("SRTrazPosRight") + GetLookupString("SRTrazTrayEnd");
            }

            return resultString;
        }

        /// <summary>
        /// Pads to two digits: 3 gives SRTrazName03, 14 gives SRTrazName14.
        /// </summary>
        private string GetTrayResourceID(int nTrayType)
        {
            if (nTrayType < 10) return ("SRTrazName0" + nTrayType.ToString());
            else return ("SRTrazName" + nTrayType.ToString());
        }

        /// <summary>
        /// Parameter 1 of the TONT counter reply is divided by 3600 with integer division, e.g.
        /// 7199 gives 1.
        /// </summary>
        private string GetConfigurationModuleLifetime(LC1100Module activeModule)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.Lifetime))
            {
                return string.Empty;
            }

            // Get "lifetime" counter
            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "act:cnt? \"TONT\"");
            if (reply.IsAcceptedCommand)
            {
                int nTmpAge = (int)reply.GetDoubleParam(1);
                return string.Format(GetLookupString("SRModuleLifetime"), (nTmpAge / 3600));
            }
            return string.Empty;
        }

        /// <summary>
        /// Both mix? and mixo? are sent before any check. mix? parameter 0 above 0 means installed
        /// and parameter 1 is the product number; mixo? gives the original product number
        /// (parameter 1) and serial (parameter 2). A rejected mixo? leaves the original equal to
        /// the current product number with no serial, so only the product number is returned.
        /// </summary>
        private string GetConfigurationPumpMixer(LC1100Module activeModule)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.Mixer))
            {
                return string.Empty;
            }

            // Get pump type data          
            LCReplyData mixDataResult = mIxteVexDevDrv.Send(activeModule, "mix?");
            LCReplyData origMixDataResult = mIxteVexDevDrv.Send(activeModule, "mixo?");
            if (!mixDataResult.IsAcceptedCommand) return string.Empty;

            bool bIsInstalled = (mixDataResult.GetDoubleParam(0) > 0);
            if (!bIsInstalled) { return ""; }            

            string strMixerProdNo = mixDataResult.GetStringParam(1).Trim();
            if (!string.IsNullOrEmpty(strMixerProdNo))
            {
                AddHWConfigToken(@"PumpMixer:" + strMixerProdNo);
            }

            string strMixerOrigProdNo = strMixerProdNo;
            string strMixerOrigSerialNo = "";
            
            if (origMixDataResult.IsAcceptedCommand)
            {
                strMixerOrigProdNo = origMixDataResult.GetStringParam(1).Trim();
                strMixerOrigSerialNo = origMixDataResult.GetStringParam(2).Trim();
            }
            if (!string.IsNullOrEmpty(strMixerOrigProdNo))
            {
                AddHWConfigToken(@"PumpMixerOrg:" + strMixerOrigProdNo);
                AddHWConfigToken(@"PumpMixerOrgPN:" + strMixerOrigSerialNo);
            }

            // Example: current "A", original "A", serial "S1" give "A" followed by the SRTagProdNo
            // text for S1 in brackets; current "A" and original "B" give "A" followed by the
            // SRMixerOrg text for B and S1.
            string strOrgProdNr = ((String.IsNullOrEmpty(strMixerOrigSerialNo) || (strMixerOrigProdNo != strMixerProdNo))
                                ? ""
                                : @" (" + string.Format(GetLookupString(@"SRTagProdNo"), strMixerOrigSerialNo) + @")");
            string strOrgMixer = ((strMixerProdNo == strMixerOrigProdNo)
                                ? ""
                                : @" " + string.Format(GetLookupString(@"SRMixerOrg"), strMixerOrigProdNo, strMixerOrigSerialNo));
            return strMixerProdNo + strOrgProdNr + strOrgMixer;
        }

        /// <summary>
        /// An accepted SYS:HTYPE? selects the tagged-head path; a rejected one falls back to the
        /// channel A drive and head tags, plus channel B when the HPBIN option exists.
        /// </summary>
        private string GetConfigurationPumpChannelHWSetup(LC1100Module activeModule)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.PumpChannelHWSetup))
            {
                return string.Empty; // LS/VialSampler Pumps Options not available
            }

            StringBuilder sbData = new StringBuilder();
            string strHWToken;

            // Check if it is a QSM then it has a special tag response
            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, @"SYS:HTYPE?");
            // Any "UNKNOWN" in the reply gives the unknown head text; PREP or ATOP in parameter 0,
            // in any case, give their head names formatted with parameters 1 and 3; other values
            // give an empty string.
            if (reply.IsAcceptedCommand)
            {
                // Only on error no qsm is installed 
                if (reply.Reply.Contains(@"UNKNOWN"))
                {
                    sbData.Append(string.Format(GetLookupString("SRHeadTypeInfoPrefix"), GetLookupString("SRHeadTypeUnknown")));
                    AddHWConfigToken(@"Heads:Unknown");
                }
                else
                {
                    string strHeadname = string.Empty;

                    // Check if preparative
                    if (reply.GetStringParam(0).ToUpper().Equals("PREP"))
                    {
                        strHeadname = Strings.SRHeadTypePrep;
                        AddHWConfigToken(@"Heads:Prep");
                    }

                    // Check if ATP
                    if (reply.GetStringParam(0).ToUpper().Equals("ATOP"))
                    {
                        strHeadname = Strings.SRHeadTypeAtp;
                        AddHWConfigToken(@"Heads:AtP");
                    }

                    if (!string.IsNullOrEmpty(strHeadname))
                    {
                        sbData.Append(string.Format(GetLookupString("SRHeadTypeInfo_NoPressure"), string.Format(GetLookupString("SRHeadTypeInfoPrefix"), strHeadname), reply.GetStringParam(1), reply.GetStringParam(3)));
                    }
                }
            }
            else
            {
                // Channel A reads the Motor0 and LHead tags; each channel's token is recorded only
                // when its text is non-empty.
                string strOutData = Get1290BinQuatPumpChannelHWSetup(activeModule, @"ChannelAHWSetup", @"Motor0", "LHead", @"ChannelA", out strHWToken);
                if (!string.IsNullOrEmpty(strOutData))
                {
                    sbData.Append(strOutData);
                    AddHWConfigToken(strHWToken);
                }

                if (activeModule.ModuleOptionsContainer.Contains(@"HPBIN"))
                {
                    strOutData = Get1290BinQuatPumpChannelHWSetup(activeModule, @"ChannelBHWSetup", @"Motor3", "RHead", @"ChannelB", out strHWToken);
                    if (!string.IsNullOrEmpty(strOutData))
                    {
                        if (!string.IsNullOrEmpty(sbData.ToString()))
                        {
                            sbData.Append(@", ");
                        }
                        sbData.Append(strOutData);
                        AddHWConfigToken(strHWToken);
                    }
                }
            }

            return sbData.ToString();
        }

        /// <summary>
        /// Only for modules with PumpChannelHWSetup whose type matches one of the six patterns.
        /// HPBIN picks the purge valve texts, otherwise the multi-purpose valve texts. A rejected
        /// tag query still returns text, with the unknown product number and an "Unknown" token.
        /// </summary>
        internal string GetConfigurationPumpPurgeValve(LC1100Module activeModule)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.PumpChannelHWSetup) ||
                !new Regex(@"4220|7120|7132|4204|7104|7131").IsMatch(activeModule.ModuleType))
            {
                return string.Empty;
            }

            // Purge valve information
            LCReplyData rplHardwareInfo = mIxteVexDevDrv.Send(activeModule, @"TAG:GET? 'Rheodyne','PN'");
            string strKeyPurgeValve = activeModule.ModuleOptionsContainer.Contains(@"HPBIN")
                ? @"SRPumpPurgeValvePN"
                : @"SRMultiPurposeValvePN";
            string sHwData = string.Format(GetLookupString(@"SRTagProdNo"), GetLookupString(@"SRHeadTypeUnknown"));
            if (rplHardwareInfo.IsAcceptedCommand)
            {
                // Parameter 3 of the TAG:GET? reply is the product number shown and recorded as a
                // token.
                string sPurgeProdNumber = rplHardwareInfo.GetStringParam(3);
                // The bio valve has the same hw token as the standard purge valve. To
                // differentiate them we need a different name / text token.
                if (sPurgeProdNumber.Equals(@"5067-6736") ||
                    sPurgeProdNumber.Equals(@"5067-6704"))
                {
                    strKeyPurgeValve = activeModule.ModuleOptionsContainer.Contains(@"HPBIN")
                        ? @"SRPumpPurgeValveBioPN"
                        : @"SRMultiPurposeValveBioPN";
                }
                sHwData = string.Format(GetLookupString(@"SRTagProdNo"), sPurgeProdNumber);
                AddHWConfigToken(@"PurgeValve:" + sPurgeProdNumber);
            }
            else
            {
                AddHWConfigToken(@"PurgeValve:Unknown");
            }
            return String.Format(GetLookupString(strKeyPurgeValve), sHwData);
        }

        /// <summary>
        /// act:caiv? parameters 0 and 1 are left and right, and only the value 1 counts as
        /// connected. With AIV2 both sides are reported, e.g. "1,1" gives both texts joined by ",
        /// "; without AIV2 only the left value is read.
        /// </summary>
        private string GetConfigurationPumpAIV(LC1100Module activeModule)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.AIV) &&
                !activeModule.HasReportDetail(LCReportDetails.AIV2))
            {
                return string.Empty;
            }

            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "act:caiv?");
            if (reply.IsAcceptedCommand)
            {
                int nAIVLeft = (int)reply.GetDoubleParam(0);
                int nAIVRight = (int)reply.GetDoubleParam(1);

                if (activeModule.HasReportDetail(LCReportDetails.AIV2))
                {
                    if (nAIVLeft == 1 && nAIVRight == 1)
                    {
                        AddHWConfigToken(@"LeftAIV");
                        AddHWConfigToken(@"RightAIV");
                        return GetLookupString(@"SRAIVLeftSideConnected") + @", " + GetLookupString(@"SRAIVRightSideConnected");
                    }
                    else if (nAIVLeft == 1)
                    {
                        AddHWConfigToken(@"LeftAIV");
                        return GetLookupString(@"SRAIVLeftSideConnected");
                    }
                    else if (nAIVRight == 1)
                    {
                        AddHWConfigToken(@"RightAIV");
                        return GetLookupString(@"SRAIVRightSideConnected");
                    }
                    return string.Empty;
                }
                else
                {
                    if (nAIVLeft == 1)
                    {
                        AddHWConfigToken(@"AIV");
                        return GetLookupString(@"SRAIVConnected");
                    }
                    return string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The meaning of MCGV:TYPE? parameter 0 depends on module type and firmware: types
        /// matching 7111 or 5654 with IsFWRevisionAtLeast(7, 33) use 0 and 1; types matching 7104,
        /// 7131 or 4204 with IsFWRevisionAtLeast(7, 34) use 1 and 2. Other combinations give an
        /// empty string.
        /// </summary>
        private string GetConfigurationPumpMCGV(LC1100Module activeModule)
        {
            if (!activeModule.HasReportDetail(LCReportDetails.Mcgv))
                return string.Empty;

            LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "MCGV:TYPE?");
            if (!reply.IsAcceptedCommand)
                return string.Empty;

            if (new Regex(@"7111|5654").IsMatch(activeModule.ModuleType) &&
                activeModule.IsFWRevisionAtLeast(7, 33))
            {
                switch ((int)reply.GetDoubleParam(0))
                {
                    case 0:
                        AddHWConfigToken(@"MCGV");
                        return GetLookupString("SRMcgv");
                    case 1:
                        AddHWConfigToken(@"xWing");
                        return GetLookupString("SRXWingMcgv");
                }
            }

            if (new Regex(@"7104|7131|4204").IsMatch(activeModule.ModuleType) &&
                activeModule.IsFWRevisionAtLeast(7, 34))
            {
                switch ((int)reply.GetDoubleParam(0))
                {
                    case 1:
                        AddHWConfigToken(@"MCGV");
                        return GetLookupString("SRMcgv");
                    case 2:
                        AddHWConfigToken(@"xWing");
                        return GetLookupString("SRXWingMcgv");
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Reported when the mode is enabled or the 2DLC option exists; the option picks the
        /// license text and the enabled state is inserted into it. A rejected enable query counts
        /// as disabled.
        /// </summary>
        private string GetConfiguration2DLcMode(LC1100Module activeModule)
        {
            if (new Regex(@"4220|7120|7132").IsMatch(activeModule.ModuleType) &&
                activeModule.IsFWRevisionAtLeast(7, 33))
            {
                LCReplyData reply = mIxteVexDevDrv.Send(activeModule, "P2DLC:ENABLE?");
                bool bModeEnabled = (reply.IsAcceptedCommand && (reply.GetDoubleParam(0) > 0));
                string sModeEnabled = (bModeEnabled ? GetLookupString("SROperationStateEnabled") : GetLookupString("SROperationStateDisabled"));

                bool bModecapable = (activeModule.ModuleOptionsContainer.Contains("2DLC"));
                if (bModeEnabled || bModecapable)
                {
                    return string.Format( bModecapable ? GetLookupString("SR2DLcLicenseInstalled") : GetLookupString("SR2DLcLicenseMissing"), sModeEnabled);
                }
            }
            return string.Empty;
        }

        ////////////////////////////////////////////////////////////////////////////////
        // configuration 
        ////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Collects the configuration entries of a module.
        /// </summary>
        private string[] GetConfiguration(LC1100Module activeModule, SRModule reportModule)
        {
            // DefaultList of entries
            List<string> list = new List<string>();

            // make configuration overview -- order in acc to overview
            if (activeModule.IsModuleTypeFaked)
            {
                // Entries are added in a fixed order: faked type, integral type, host details,
                // extended option info, simple options, system variables, class-specific hardware,
                // then companion information. Several steps also record hardware tokens.
                list.Add(string.Format(GetLookupString(@"SRModuleTypeFaked"),
                    activeModule.ModuleTypeOriginal));
                AddHWConfigToken(@"IsEmulatedModuleType");
            }
            if (!string.IsNullOrEmpty(activeModule.ModuleTypeIntegral) && (activeModule.ModuleType != activeModule.ModuleTypeIntegral))
            {
                list.Add(string.Format(GetLookupString(@"SRModuleTypeIntegral"),
                    activeModule.ModuleTypeIntegral));
                AddHWConfigToken(@"HasDifferentIntegralType");
            }
            if (!string.IsNullOrEmpty(activeModule.ModuleHostUniqueIdentifier) &&
                !string.IsNullOrEmpty(activeModule.ModuleHostRevision) &&
                !string.IsNullOrEmpty(activeModule.ModuleHostRevisionBuild))
            {
                list.Add(string.Format(GetLookupString(@"SRModuleHostDetails"),
                    activeModule.ModuleHostUniqueIdentifier,
                    activeModule.ModuleHostRevision,
                    activeModule.ModuleHostRevisionBuild));
                AddHWConfigToken(@"IsHostedModule");
            }

            // add extended option info to the beginning of the config list so they're moved to the top
            List<string> ignoreOptionIDs = null;
            // Options returned in ignoreOptionIDs are skipped in the simple option list below,
            // even when their extended text could not be built.
            List<string> extendedOptionInfo = GetConfigurationExtendedOptionInfo(activeModule, UseInvariantCulture, out ignoreOptionIDs);
            foreach (string extendedOption in extendedOptionInfo)
            {
                list.Add(extendedOption);
            }

            // now add all long-form strings from the option list
            if (!activeModule.HasReportDetail(LCReportDetails.DoNotReportSimpleOptions))
            {
                foreach (ModuleOption option in activeModule.ModuleOptionsContainer.Options)
                {
                    // Options flagged as module type are not listed; for an English culture the
                    // raw name is used, otherwise the localized name.
                    if (!option.IsModuleType &&
                        (ignoreOptionIDs == null || !ignoreOptionIDs.Contains(option.ID)))
                    {
                        string strType = UseInvariantCulture
                            ? option.Name
                            : option.LocalizedName;

                        if (!string.IsNullOrEmpty(strType))
                        {
                            list.Add(strType);
                        }
                    }
                }
            }

            if (reportModule.SysVars != null)
            {
                for (int i = 0; i < reportModule.SysVars.Length; i++)
                {
                    // System variables with an empty description, which LookupSetPoint gives for
                    // unknown keys, are left out.
                    if (reportModule.SysVars[i].Description.Length > 0)
                    {
                        // E.g. "Front Seal Wash" "50ml/min"
                        list.Add(reportModule.SysVars[i].Description + @" " + reportModule.SysVars[i].Setting);
                    }
                }
            }

            // DETECTOR
            if (activeModule.HasAttribute(LCAttributes.ClassDetector))
            {
                // Class attributes are tested in this order and only the first matching block
                // runs, so a module with several class attributes gets the hardware entries of the
                // first one only.
                AddListItem(list, GetConfigurationCellName(activeModule));
                AddListItem(list, GetConfigurationCellInfo(activeModule, false));
                AddListItem(list, GetConfigurationCellType(activeModule));
                AddListItem(list, GetConfigurationUVLampInfo(activeModule, false, false));
                AddListItem(list, GetConfigurationUVLampTypeInfo(activeModule));
            }
                // SAMPLER && FRACTION COLLECTOR
            else if (activeModule.HasAttribute(LCAttributes.ClassSampler | LCAttributes.ClassFractionCollector))
            {
                AddListItem(list, GetConfigurationTrayType(activeModule));
                AddListItem(list, GetConfigurationWPSSyringeTag(activeModule));
                AddListItem(list, GetConfigurationTubingKit(activeModule));
                AddListItem(list, GetConfigurationLoop(activeModule));

                // Metering only for non-multisampler sampler (e.g. G1329)
                AddListItem(list, GetConfigurationMeteringParam(activeModule));

                // Multisampler
                AddListItem(list, GetConfigurationMultisampler(activeModule));
                AddListItem(list, GetConfigurationMeteringParamMultisampler(activeModule));
                if (activeModule.ModuleOptionsContainer.Contains(@"DUAL_NEEDLE"))
                {
                    AddListItem(list, GetConfigurationMeteringParamMultisampler(activeModule, true));
                }

                AddListItem(list, GetConfigurationInjectionValve(activeModule));
                AddListItem(list, GetConfigurationFlushPump(activeModule));
                AddListItem(list, GetConfigurationAFCCluster(activeModule));
            }
                // COMPARTMENT
            else if (activeModule.HasAttribute(LCAttributes.ClassCompartment))
            {
                AddListItem(list, GetConfigurationColumnInfo(activeModule, true));
                AddListItem(list, GetConfigurationColumnInfo(activeModule, false));
                AddListItem(list, GetConfigurationValveInfo(activeModule, 0));
                AddListItem(list, GetConfigurationInternalSN(activeModule));
            }
                // PUMP
            else if (activeModule.HasAttribute(LCAttributes.ClassPump))
            {
                AddListItem(list, GetConfigurationPumpMixer(activeModule));
                AddListItem(list, GetConfigurationPumpAIV(activeModule));
                AddListItem(list, GetConfigurationPumpMCGV(activeModule));
                AddListItem(list, GetConfiguration2DLcMode(activeModule));
                // Exceptions from the channel setup and purge valve queries are swallowed so the
                // pump entries already added stay in place; a throw in the first skips the second.
                try
                { 
                    AddListItem(list, GetConfigurationPumpChannelHWSetup(activeModule));
                    AddListItem(list, GetConfigurationPumpPurgeValve(activeModule));
                }
                catch { }
            }
                // VALVE
            else if (activeModule.HasAttribute(LCAttributes.ClassValve))
            {
                AddListItem(list, GetConfigurationValveInfo(activeModule, 0));
            }
                // MISC
            else if (activeModule.HasAttribute(LCAttributes.ClassMisc))
            {
                // Valves 1 and 2 are queried only when ModuleOptions contains their names; valve 1
                // is listed first.
                if (activeModule.ModuleOptions.Contains(@"Valve1"))
                {
                    AddListItem(list, GetConfigurationValveInfo(activeModule, 1));
                }
                if (activeModule.ModuleOptions.Contains(@"Valve2"))
                {
                    AddListItem(list, GetConfigurationValveInfo(activeModule, 2));
                }
                AddListItem(list, GetConfigurationModuleLifetime(activeModule));
            }


            try
            { 
                // Companion information is added only for ModuleMode 1 or below; any exception
                // from it is swallowed.
                if (activeModule.ModuleMode <= 1)
                {
                    AddListItem(list, GetLCCompanionInformation(activeModule));
                }
            }
            catch (Exception)
            {
            }

            return list.ToArray();
        }

        /// <summary>
        /// The drive is LongLife when parameter 3 of the drive tag reply is "PP", otherwise
        /// Classic; the head is parameter 3 of the head PN tag, or the Classic text when rejected.
        /// </summary>
        private string Get1290BinQuatPumpChannelHWSetup(LC1100Module activeModule, string driveSetupString, string driveTag, string headTag, string tokenID, out string hwToken)
        {
            StringBuilder sbToken = new StringBuilder(tokenID);
            string driveData = GetLookupString(@"Classic");
            string strHeadInfo = driveData;
            hwToken = string.Empty;

            LCReplyData driveReply = mIxteVexDevDrv.Send(activeModule, @"TAG:GET? '" + driveTag + "','ST'");
            if (driveReply.IsAcceptedCommand && driveReply.GetStringParam(3).Equals(@"PP"))
            {
                driveData = GetLookupString(@"LongLife");
                sbToken.Append(@"Drive:LongLife");
            }
            else
            {
                sbToken.Append(@"Drive:Classic");
            }

            // Token example for channel A with a long-life drive and head "H1":
            // "ChannelADrive:LongLife,ChannelAHead:H1".
            sbToken.Append(@",").Append(tokenID).Append(@"Head:");
            driveReply = mIxteVexDevDrv.Send(activeModule, @"TAG:GET? '" + headTag + "','PN'");
            if (driveReply.IsAcceptedCommand)
            {
                strHeadInfo = driveReply.GetStringParam(3);
                sbToken.Append(driveReply.GetStringParam(3));
            }
            else
            {
                sbToken.Append(@"Classic");
            }
            hwToken = sbToken.ToString();

            return String.Format(GetLookupString(driveSetupString), driveData, strHeadInfo);
        }

        /// <summary>
        /// Null or empty results are dropped, so each helper signals "not applicable" by returning
        /// an empty string.
        /// </summary>
        private void AddListItem(List<string> list, string item)
        {
            if (!string.IsNullOrEmpty(item))
            {
                list.Add(item);
            }
        }

        /// <summary>
        /// Only for modules with the TargetFusion attribute and ModuleMode at most 1. With the
        /// LCCOMP option and IsFWRevisionAtLeast(7, 27), the state comes from dongle status
        /// parameter 1 (LOCAL or INSTALLING) or the trial query, and the firmware text is added
        /// even when unknown. Without that firmware only the plain license text is used. Without
        /// the option, an entry appears only when the companion firmware can be read.
        /// </summary>
        internal string GetLCCompanionInformation(LC1100Module activeModule)
        {
            // LC (DA) companion is offline part, so no reason to check for it when the LC is in online mode
            string lcCompanion = string.Empty;
            if (activeModule == null || !activeModule.HasAttribute(LCAttributes.TargetFusion) || activeModule.ModuleMode > 1)
            {
                return lcCompanion;
            }

            if (activeModule.ModuleOptionsContainer.Contains("LCCOMP")) // check on licensed flag
            {
                if (activeModule.IsFWRevisionAtLeast(7, 27))
                {
                    string strState = string.Empty;
                    LCReplyData dongleReply = mIxteVexDevDrv.Send(activeModule, @"DONGLE:STAT? 125");
                    if (dongleReply.IsAcceptedCommand && dongleReply.GetStringParam(1).Equals(@"LOCAL"))
                    {
                        strState = GetLookupString(@"SRLicenseActive");
                    }
                    else if (dongleReply.IsAcceptedCommand && dongleReply.GetStringParam(1).Equals(@"INSTALLING"))
                    {                   
                        strState = GetLookupString(@"SRLicenseInstalledafterReboot");
                    }
                    else
                    {
                        strState = GetLCCompanionTrialLicenseStatus(activeModule);
                    }

                    // Store firmware
                    string companionFW;
                    GetLCCompanionFWInfo(activeModule, out companionFW);
                    lcCompanion = string.Format(GetLookupString("SRLCCompanionLicenseWithFW"), strState, companionFW);
                }
                else
                {
                    // Just log DAC found.
                    lcCompanion = GetLookupString("SRLCCompanionLicense");
                }
            }
            else if (activeModule.IsFWRevisionAtLeast(7, 27)) // check for else of logical if
            { // if DAC is unlicensed:
                string strState = string.Empty;
                LCReplyData dongleReply = mIxteVexDevDrv.Send(activeModule, @"DONGLE:STAT? 125");
                if (dongleReply.IsAcceptedCommand && dongleReply.GetStringParam(1).Equals(@"INSTALLING"))
                {
                    strState = GetLookupString(@"SRLicenseInstalledafterReboot");
                }
                else
                {
                    strState = GetLCCompanionTrialLicenseStatus(activeModule);
                }

                // Store firmware
                string companionFW;

                if (GetLCCompanionFWInfo(activeModule, out companionFW))
                {
                    // only if LC companion firmware was available
                    lcCompanion = string.Format(GetLookupString("SRLCCompanionLicenseWithFW"), strState, companionFW);
                }
                // do not report unlicensed FW
            }
            return lcCompanion;
        }

        /// <summary>
        /// Needs both WREV? and WBLD? accepted and a revision reply without "0.0". The revision
        /// must be digits "major.minor" and the build digits in square brackets; leading zeros are
        /// stripped, e.g. "01.05" and "[0042]" give 1, 5 and 42. A part that does not match shows
        /// "?".
        /// </summary>
        private bool GetLCCompanionFWInfo(LC1100Module activeModule, out string fw)
        {
            LCReplyData companionRevisionReply = mIxteVexDevDrv.Send(activeModule, @"WREV?");
            LCReplyData companionBuildReply = mIxteVexDevDrv.Send(activeModule, @"WBLD?");

            if (companionRevisionReply.IsAcceptedCommand &&
                companionBuildReply.IsAcceptedCommand &&
                !companionRevisionReply.Reply.Contains(@"0.0"))
            {
                // Otherwise the text shows "?" for all three parts and false is returned, which
                // tells the unlicensed branch to leave the entry out.
                Match mRev = new Regex(@"^(?<major>\d+)\.(?<minor>\d+)$").Match(companionRevisionReply.Reply);
                Match mBld = new Regex(@"^\[(?<build>\d+)\]$").Match(companionBuildReply.Reply);
                fw = string.Format(GetLookupString("SRFWRevCompanion"),
                           mRev.Success ? mRev.Groups["major"].Value.TrimStart(new char[] { '0' }) : "?",
                           mRev.Success ? mRev.Groups["minor"].Value.TrimStart(new char[] { '0' }) : "?",
                           mBld.Success ? mBld.Groups["build"].Value.TrimStart(new char[] { '0' }) : "?");
                return true;
            }

            // return ?.?.? firmware
            fw = string.Format(GetLookupString("SRFWRevCompanion"), "?",
                                                                    "?",
                                                                    "?");
            return false;
        }

        /// <summary>
        /// Parameter 1 of the trial query: negative is inactive, 0 expired, a positive value the
        /// remaining days; a rejected or non-integer reply keeps the unknown text.
        /// </summary>
        private string GetLCCompanionTrialLicenseStatus(LC1100Module activeModule)
        {
            string trialStatus = GetLookupString(@"SRTrialStateUnknown");

            LCReplyData dongleReply = mIxteVexDevDrv.Send(activeModule, @"ACT:DONGLE:TRIAL? 125");
            int trialState;
            if (dongleReply.IsAcceptedCommand && Int32.TryParse(dongleReply.GetStringParam(1), out trialState))
            {
                if (trialState < 0)
                {
                    trialStatus = GetLookupString(@"SRTrialInactive");     // "Trial license inactive"; // should not be possible to be in this state after query
                }
                else if (trialState == 0)
                {
                    trialStatus = GetLookupString(@"SRTrialExpired");       // "Trial license expired";
                }
                else
                {
                    trialStatus = string.Format(GetLookupString(@"SRTrialRemaining"), trialState);  // "Trial license valid for {0} day(s)";
                }
            }
            return trialStatus;
        }

        // Get all info for the I/O settings
        private string[] GetConfigurationMIO(LC1100Module activeModule)
        {
            // Collects LAN entries through LCLanInfo and adds the cluster access point entry; a
            // failed LAN query leaves only the access point check.
            List<string> retConfig = new List<string>();

            LCLanInfo mio = new LCLanInfo(this.mIxteVexDevDrv as IxteVexDevDrv, activeModule);
            if (mio.QueryLCLanInfo()) // successful query
            {
                /*
                IPAddress: %1;
                Subnet Mask: %2;
                Default Gateway: %3;
                Physical Address(MAC): %4;
                Initialization Mode: %5;
                Hardware Type: %6;
                Firmware Version: %7
                */
                if (!string.IsNullOrEmpty(mio.InitMode) && !string.IsNullOrEmpty(mio.HWType) && !string.IsNullOrEmpty(mio.FWRev))
                {
                    // Three formats: the complete one when init mode, hardware type and firmware
                    // are all present; the one without init mode when init mode is missing;
                    // otherwise, with init mode but no hardware type or firmware, the one without
                    // them.
                    retConfig.Add(string.Format(GetLookupString("SRMIOSettingsComplete"), 
                                                new object[]{mio.IP, mio.SM, mio.GW, mio.MAC, mio.InitMode, mio.HWType, mio.FWRev}));
                }
                else if (string.IsNullOrEmpty(mio.InitMode))
                {
                    retConfig.Add(string.Format(GetLookupString("SRMIOSettingsWithoutInitMode"), 
                                                new object[]{mio.IP, mio.SM, mio.GW, mio.MAC, mio.HWType, mio.FWRev}));
                }
                else
                {
                    retConfig.Add(string.Format(GetLookupString("SRMIOSettingsWithoutHWAndFWInfo"), 
                                                new object[]{mio.IP, mio.SM, mio.GW, mio.MAC, mio.InitMode}));
                }

                // Controller Type
                if (!string.IsNullOrEmpty(mio.Controller))
                {
                    retConfig.Add(string.Format(GetLookupString("SRMIOSettingsController"), mio.Controller));
                }

                // Store the IP Address (but not the controller type because it cannot change)
                if (!string.IsNullOrEmpty(mio.IP))
                {
                    // The token keeps the text before the first space, e.g. "X Y" gives
                    // "IPAddress:X"; the literal "not specified" is recorded with a space after
                    // the colon.
                    if (mio.IP.Equals("not specified"))
                    {
                        AddHWConfigToken(@"IPAddress: not specified");
                    }
                    else
                    {
                        AddHWConfigToken(@"IPAddress:" + mio.IP.Split(new char[] { ' ' })[0]);
                    }
                }
            }

            // CAN bus access point
            if (activeModule.IsClusterAccessPoint && mIxteVexDevDrv.Modules.Count > 1)
            {
                // Reported only when the driver holds more than one module.
                AddHWConfigToken(@"IsClusterAccessPoint");
                retConfig.Add(GetLookupString("SRMIOInstrAccessPoint"));
            }

            return retConfig.ToArray();
        }

        private bool ParseConfigurationMIO(LC1100Module activeModule,
            ref string strTechology,
            ref string strIP,
            ref string strSM,
            ref string strGW,
            ref string strMAC,
            ref string strType,
            ref string strFW)
        {
            return false;
        }

        /// <summary>
        /// Only the THERMOSTAT option is handled. Its ID, and HEATED_THERMOSTAT when present, go
        /// into the ignore list before any query, and the heated name replaces the plain one. Part
        /// and serial replies are appended only when both are accepted and non-empty.
        /// </summary>
        private List<string> GetConfigurationExtendedOptionInfo(LC1100Module activeModule, bool useInvariantCulture, out List<string> ignoreOptionIDs)
        {    
            ignoreOptionIDs = new List<string>();
            List<string> returnList = new List<string>();
            
            // Get extended option information
            if (activeModule.ModuleOptions.Contains(@"THERMOSTAT"))
            {
                ModuleOption option = activeModule.ModuleOptionsContainer.GetOption(@"THERMOSTAT");
                ModuleOption extOption = activeModule.ModuleOptionsContainer.GetOption(@"HEATED_THERMOSTAT");

                StringBuilder sbOutData = new StringBuilder();
                ignoreOptionIDs.Add(option.ID);

                if (extOption != null)
                {
                    // replace option (THERMOSTAT) with extended version (HEATED_THERMOSTAT)
                    ignoreOptionIDs.Add(extOption.ID);
                    sbOutData.Append(useInvariantCulture ? extOption.Name : extOption.LocalizedName);
                }
                else
                {
                    sbOutData.Append(useInvariantCulture ? option.Name : option.LocalizedName);
                }

                Debug.WriteLine(">TERM <" + sbOutData);

                LCReplyData partNumberReply = mIxteVexDevDrv.Send(activeModule, "thrm:type?");
                LCReplyData serialNumberReply = mIxteVexDevDrv.Send(activeModule, "thrm:ser?");
                if (partNumberReply.IsAcceptedCommand && partNumberReply.Reply.Length > 0 &&
                    serialNumberReply.IsAcceptedCommand && serialNumberReply.Reply.Length > 0)
                {
                    // A reply whose first character code is above 127 is shown as SRUndefined
                    // instead of the raw text.
                    string strPrdNr = string.Format(GetLookupString(@"SRTagProdNo"), (partNumberReply.Reply[0] > (byte)0x7f ? GetLookupString(@"SRUndefined") : partNumberReply.Reply));
                    string strSn = string.Format(GetLookupString(@"SRTagSerial"), (serialNumberReply.Reply[0] > (byte)0x7f ? GetLookupString(@"SRUndefined") : serialNumberReply.Reply));
                    sbOutData.Append(string.Format(GetLookupString(@"SRTHRMInfo"), strPrdNr, strSn));

                    Debug.WriteLine(">INFO: " + sbOutData);

                    returnList.Add(sbOutData.ToString());
                }
            }

            return returnList;
        }

        ////////////////////////////////////////////////////////////////////////////////
        // internal helper functions
        ////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Returns a scaled value.
        /// </summary>
        /// <param name="scaling">The scaling used to scale the value</param>
        /// <param name="value">The value to scale</param>
        /// <returns>The scaled value as string</returns>
        private string GetScaledValue(string scaling, string value)
        {
            // Two scaling forms: "a/b" divides by b and ignores a, a plain number multiplies. The
            // value and divisor are parsed with the current culture, the plain factor with the
            // invariant culture; the result has two decimals in UsedCultureInfo. E.g. "1/100" and
            // "250" give 2.50, and "0.5" and "8" give 4.00, in an English culture.
            if (scaling.Length == 0)
            { // without scaling return value
                return value;
            }

            double val = Convert.ToDouble(value);
            double scaled_val;
            double scaling_val;

            if (scaling.Contains("/"))
            { // "real" division
                scaling_val = Convert.ToDouble(scaling.Substring(scaling.IndexOf("/") + 1));
                scaled_val = val / scaling_val;
            }
            else
            { // write scaling only as "multiplication factor" if there is no '/' -> e.g. Counter/100
                scaling_val = Convert.ToDouble(scaling, CultureInfo.InvariantCulture);
                scaled_val = val * scaling_val;
            }

            return scaled_val.ToString("0.00", this.UsedCultureInfo);
        }

        /// <summary>
        /// Returns a descaled value.
        /// </summary>
        /// <param name="scaling">The scaling of the value</param>
        /// <param name="value">The value to descale</param>
        /// <returns>The descaled value as string</returns>
        private string GetDeScaledValue(string scaling, string value)
        {
            // Inverse of GetScaledValue: "a/b" multiplies by b and a plain factor divides, with
            // all parsing in UsedCultureInfo; the result is rounded to a whole number with format
            // "0". E.g. "2.50" with "1/100" gives "250".
            if (scaling.Length == 0)
            { // without scaling return value
                return value;
            }

            double val = Convert.ToDouble(value, this.UsedCultureInfo);
            double scaled_val;
            double scaling_val;

            if (scaling.Contains("/"))
            { // "real" division
                scaling_val = Convert.ToDouble(scaling.Substring(scaling.IndexOf("/") + 1), this.UsedCultureInfo);
                scaled_val = val * scaling_val;
            }
            else
            { // write scaling only as "multiplication factor" if there is no '/'
                scaling_val = Convert.ToDouble(scaling, this.UsedCultureInfo);
                scaled_val = val / scaling_val;
            }

            return scaled_val.ToString("0");
        }

        /// <summary>
        /// Initialize a section in the filter list.
        /// </summary>
        /// <param name="filterName">The functional area of the filter in the XML</param>
        /// <param name="filterData">An XMLElement with filter values</param>
        private void InitSectionFilter(string filterName, List<FilterEntry> filterList, XmlElement filterData)
        {
            // Only direct child elements with the section's name are read. Empty inner text means
            // all modules; an Action other than OPEN, in any case, gives a closed entry. Each
            // element appends one entry after those already in the list.
            if (filterData != null)
            {
                FilterEntry entryElement;

                foreach (XmlElement filterItem in filterData.ChildNodes.OfType<XmlElement>())
                {
                    if (filterItem.Name.Equals(filterName))
                    {
                        entryElement = new FilterEntry();
                        if (filterItem.InnerText.Trim().Length > 0)
                        {
                            entryElement.mModules = filterItem.InnerText.Trim();
                        }
                        else
                        {
                            entryElement.mModules = @"*"; // if this is not set all modules will be important
                        }

                        foreach (XmlAttribute att in filterItem.Attributes)
                        {
                            switch (att.Name)
                            {
                                case @"Key":
                                    entryElement.mKey = att.Value.Trim();
                                    break;
                                case @"Action":
                                    if (att.Value.Trim().ToUpper().Equals(@"OPEN"))
                                    {
                                        entryElement.mStatus = FilterEntry.EntryStatus.OPEN;
                                    } else {
                                        entryElement.mStatus = FilterEntry.EntryStatus.CLOSED;
                                    }
                                    break;
                            }
                        }
                        filterList.Add(entryElement);
                    }
                }
            }
        }

        /// <summary>
        /// Checks the filterList for Values in the key.
        /// </summary>
        /// <param name="filterList">The filter list to check.</param>
        /// <param name="key">The key to check in the filter.</param>
        /// <returns></returns>
        private bool CheckFilter(List<FilterEntry> filterList, string key, LC1100Module activeModule)
        {
            // Every entry is checked in order, and each one matching both key and module sets the
            // result to its status, so the last match wins; with no match the result is false.
            // Example: the default open wildcard followed by a closed entry for key X gives false
            // for X and true for other keys.
            bool bRetVal = false;

            foreach (FilterEntry filterEntry in filterList)
            {
                bool keyCheck = false;
                bool modulesCheck = false;

                if (filterEntry.mKey.Equals("*") || filterEntry.mKey.Equals(key))
                { // check for key
                    keyCheck = true;
                }
                else { keyCheck = false; }

                // Module matching is a substring test on the entry's module text, so "ABC,DEF"
                // matches module type "DEF" and also "AB".
                if (filterEntry.mModules.Equals("*") || filterEntry.mModules.Contains(activeModule.ModuleType))
                { // check for modules
                    modulesCheck = true;
                }
                else { modulesCheck = false; }

                // A matching closed entry resets an earlier open result, which lets a closed entry
                // narrow the default wildcard.
                if (keyCheck && modulesCheck)
                {
                    if (filterEntry.mStatus == FilterEntry.EntryStatus.OPEN)
                    {
                        bRetVal = true;
                    }
                    else { bRetVal = false; }
                }
            }

            return bRetVal;
        }
    }
}
