/*
 * Builds and refills one in-memory DataSet that holds a status report: contact details, a report
 * header, PC details, application and add-on versions, the lab system, its instruments, their
 * modules, and each module's result and error log entries. The constructor creates the tables
 * once. CreateContactInfo fills the contact table by itself. CreateReport clears every other table
 * and fills it again, first through CreateReportInfo, CreatePcInfo and CreateLAInfo, then by
 * walking from the system to its instruments, modules and log entries. Rows are linked only by
 * copying a parent row's auto-incremented id into the child's matching column, so a parent row
 * must exist before its children. Every call returns the same DataSet instance, so a later
 * CreateReport overwrites what an earlier caller got back.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

using Agilent.InstrDiag.Resources;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.UIShared;

using System.Collections.ObjectModel;
using Agilent.LabDeviceToolkit.Common;
using System.Data;

using System.IO;
using Microsoft.Win32;

namespace Agilent.InstrDiag.UI
{
  using Strings = Agilent.InstrDiag.Resources.Strings;
  /// <summary>
  /// This class represents a DataSet for the status report.
  /// </summary>
  public class ReportDataCreator
  {
    #region members

    /// <summary>
    /// The one DataSet that every method works on. It is created in the constructor and handed out
    /// by reference from CreateReport, so callers see any later refill.
    /// </summary>
    private DataSet reportData;
    
    #endregion

    #region util methods

    /// <summary>
    /// Constructor
    /// </summary>
    public ReportDataCreator()
    {
      reportData = new DataSet();
      // An invariant locale makes the DataSet's string comparisons, sorting and filter expressions
      // independent of the user's culture. The date and time strings stored in rows are still
      // formatted with the current culture elsewhere.
      reportData.Locale = System.Globalization.CultureInfo.InvariantCulture;
      CreateDataSetTables(reportData);
    }

    /// <summary>
    /// Retreives the values and pass them for the contact infos.
    /// </summary>
    /// <param name="name">contact name</param>
    /// <param name="company">contact company</param>
    /// <param name="phone">contact phone</param>
    /// <param name="email">contact email</param>
    /// <param name="comment">contact Comment</param>
    public void CreateContactInfo(string name, string company, string phone, string email, string comment)
    {      
      // Keeps at most one contact row, because any earlier row is cleared first. CreateReport
      // never clears this table, so contact details set here survive later report refills,
      // whichever of the two is called first.
      DataTable contactTable = reportData.Tables["ContactInfo"];
      contactTable.Clear();
      DataRow contactDataRow = contactTable.NewRow();
      contactDataRow["Name"] = name;
      contactDataRow["ContactCompany"] = company;
      contactDataRow["ContactPhone"] = phone;
      contactDataRow["ContactEmail"] = email;
      contactDataRow["ContactComment"] = comment;
      contactTable.Rows.Add(contactDataRow);
    }

    /// <summary>
    /// Collects all the data for the status report dataset
    /// </summary>
    /// <param name="dataSource"></param>
    /// <param name="includeType"></param>
    /// <returns></returns>
    public DataSet CreateReport(IObserveData dataSource, string reportName, LogInfoIncludeType includeType, ILabSystem system = null)
    {
      //reset everything but not the contact info
      foreach (DataTable t in reportData.Tables)
      {
        // Contact info is left alone so it can be entered apart from report generation. Every
        // other table, including the module child tables, starts the report empty.
        if (t.TableName.Equals("ContactInfo") == false)
          t.Clear();
      }
      // fill in report infos:
      ILabSystem sys = system ?? dataSource.GetSelectedSystem();
      // sys must not be null. With no system passed in and none selected, reading its properties
      // in CreateReportInfo throws a NullReferenceException.
      CreateReportInfo(reportName, sys);

      // create pc info
      CreatePcInfo();

      // lab advisor & plugins info
      CreateLAInfo();

      // fill in the system of the status report:
      DataTable systemListTable = reportData.Tables["System"];
      systemListTable.Clear();
      // A report holds only one system row. Its System_Id is assigned automatically and copied
      // into each instrument row below.
      DataRow systemDataRow = systemListTable.NewRow();
      systemDataRow["Name"] = sys.SysName;
      systemListTable.Rows.Add(systemDataRow);

      // there may be multiple instruments, create a list of them:
      DataTable instrListTable = reportData.Tables["Instrument"];
      instrListTable.Clear();
      reportData.Tables["DRModule"].Clear(); // clear dr modules because they are bound to instruments
      foreach (ILabInstrument instr in sys.SysInstruments)
      {
        // Add an entry for the instrument with data ...
        DataRow instrDataRow = instrListTable.NewRow();
        instrDataRow["Name"] = instr.InstrName;
        instrDataRow["Address"] = instr.InstrAddress;
        instrDataRow["Type"] = instr.InstrType;
        // InstrStatusSince is shifted to local time and rendered with the thread's current
        // culture, so the stored text depends on the machine that generates the report.
        instrDataRow["LastDataUpdate"] = instr.InstrStatusSince.ToLocalTime().ToString();
        // Links the instrument to the system row through the copied auto-increment id. No
        // DataRelation is defined, so this matching value is the only link.
        instrDataRow["InstrSystem_Id"] = systemDataRow["System_Id"];
        instrListTable.Rows.Add(instrDataRow);

        // ... and add entries for the DRModules that belong to that instrument.
        DataTable drListTable = reportData.Tables["DRModule"];
        // Each module row is added before its log entries, so its DRModule_Id exists to be copied
        // into their rows.
        foreach (ILabDevice drModule in instr.InstrDevList)
        {
          // Joins the module's detail lines into one bulleted text, with a newline between items
          // but none after the last. For example, details "A" and "B" give "- A", a newline, then
          // "- B". A module with no details gets an empty string.
          string detailList = string.Empty;
          for (int i = 0; i < drModule.Details.Count; i++)
          {
            detailList = detailList + "- " + drModule.Details[i];
            if (i < (drModule.Details.Count - 1))
            {
              detailList += Environment.NewLine;
            }
          }
          
          DataRow drDataRow = drListTable.NewRow();
          drDataRow["ModuleType"] = drModule.Type;
          drDataRow["SerialNo"] = drModule.Serial;
          // Type and serial are joined with a colon, so type "X" and serial "123" give "X:123".
          drDataRow["UniqueId"] = (drModule.Type + ":" + drModule.Serial);
          drDataRow["Details"] = detailList;
          drDataRow["FWVersion"] = drModule.FwRevision;
          drDataRow["ModuleStatus"] = ResourceEnumConverter.ConvertToString(drModule.Status);
          // An empty or null name is stored as a single space rather than as an empty value.
          drDataRow["ModuleLongName"] = string.IsNullOrEmpty(drModule.Name) ? " " : drModule.Name;
          drDataRow["InstrumentName"] = instr.InstrName;
          // The counters start at zero so the int casts below can unbox them. Each log entry then
          // adds one to either SumResults or SumError.
          drDataRow["SumCounter"] = 0;
          drDataRow["SumError"] = 0;
          drDataRow["SumResults"] = 0;
          drDataRow["Instrument_Id"] = instrDataRow["Instrument_Id"];
          drListTable.Rows.Add(drDataRow);

          DataTable resultTable = reportData.Tables["Result"];
          DataTable errorTable = reportData.Tables["Error"];

          // The trimmed list comes back sorted newest first, so result and error rows are added in
          // that order.
          List<ILogResult> logList = TrimResults(drModule.Results, includeType);
          foreach(ILogResult logData in logList)
          {
            DataRow newDataRow;
            // Only entries whose LogType text equals the Result enum name go to the Result table.
            // Every other log type, whatever its value, goes to the Error table and is counted in
            // SumError.
            if (logData.LogType == ResultType.Result.ToString()) 
            {
              newDataRow = resultTable.NewRow();
              newDataRow["Title"] = logData.Title;
              // TimeStamp is rendered as it is with the current culture, without the local-time
              // conversion used for the instrument's LastDataUpdate.
              newDataRow["DateTime"] = Convert.ToString(logData.TimeStamp, CultureInfo.CurrentCulture);
              newDataRow["LogResult"] = logData.Result;

              newDataRow["Type"] = logData.LogType;
              newDataRow["DRModule_Id"] = drDataRow["DRModule_Id"];
              resultTable.Rows.Add(newDataRow);

              //result in sum results
              drDataRow["SumResults"] = (int) drDataRow["SumResults"] + 1;
            } else
            {
              newDataRow = errorTable.NewRow();
              newDataRow["Title"] = logData.Title;
              newDataRow["DateTime"] = Convert.ToString(logData.TimeStamp, CultureInfo.CurrentCulture);
              newDataRow["LogResult"] = logData.Result;

              newDataRow["Type"] = logData.LogType;
              newDataRow["DRModule_Id"] = drDataRow["DRModule_Id"];
              errorTable.Rows.Add(newDataRow);

              //result in sum errors
              drDataRow["SumError"] = (int) drDataRow["SumError"] + 1;
            }
          }
        }
      }
      // Returns the shared instance, not a copy.
      return reportData;
    }
    #endregion

    #region private methods

    /// <summary>
    /// Creates the tables of the report DataSet
    /// </summary>
    private void CreateDataSetTables(DataSet dataSet)
    {
      // contact info related:
      if (!dataSet.Tables.Contains("ContactInfo"))
      {
        // Each table is added only when the set has no table of that name, so tables that already
        // exist are kept unchanged. Every table ends in an auto-increment id column, which is the
        // key that child rows copy.
        DataTable contactTable = new DataTable("ContactInfo");
        contactTable.Columns.Add("ContactName", typeof (string));
        contactTable.Columns.Add("ContactCompany", typeof (string));
        contactTable.Columns.Add("ContactPhone", typeof (string));
        contactTable.Columns.Add("ContactEmail", typeof (string));
        contactTable.Columns.Add("ContactComment", typeof (string));
        contactTable.Columns.Add("Name", typeof(string));
        contactTable.Columns.Add("StatusReportData_Id", typeof(int));
        contactTable.Columns.Add("Contact_Id", typeof(int)).AutoIncrement = true;
        dataSet.Tables.Add(contactTable);
      }

      // pc info
      if (!dataSet.Tables.Contains("PCInfo"))
      {
        DataTable pcInfoTable = new DataTable("PCInfo");
        pcInfoTable.Columns.Add("PCName", typeof(string));
        pcInfoTable.Columns.Add("PCDiskSpaceC", typeof(string));
        pcInfoTable.Columns.Add("Name", typeof(string));
        pcInfoTable.Columns.Add("InstalledAgilentProgs", typeof(string));
        pcInfoTable.Columns.Add("StatusReportData_Id", typeof(int));
        pcInfoTable.Columns.Add("PCInfo_Id", typeof(int)).AutoIncrement = true;
        dataSet.Tables.Add(pcInfoTable);
      }

      // pc info subtables
      if (!dataSet.Tables.Contains("PCInstalledAgiProgs"))
      {
        // The program names found by CreatePcInfo are stored, joined, in the PCInfo row's
        // InstalledAgilentProgs column. CreatePcInfo only clears this table.
        DataTable pcInstalledAgiProgsTable = new DataTable("PCInstalledAgiProgs");
        pcInstalledAgiProgsTable.Columns.Add("PCInstalledAgiProgs_Column", typeof(string));
        pcInstalledAgiProgsTable.Columns.Add("Title", typeof(string));
        pcInstalledAgiProgsTable.Columns.Add("PCInfo_Id", typeof(int));
        pcInstalledAgiProgsTable.Columns.Add("PCInstalledAgiProgs_Id", typeof(int)).AutoIncrement = true;
        dataSet.Tables.Add(pcInstalledAgiProgsTable);
      }

      // lab advisor info:
      if (!dataSet.Tables.Contains("LAInfo"))
      {
        DataTable laInfoTable = new DataTable("LAInfo");
        laInfoTable.Columns.Add("LAVersion", typeof(string));
        laInfoTable.Columns.Add("StatusReportData_Id", typeof(int));
        laInfoTable.Columns.Add("LAInfo_Id", typeof(int)).AutoIncrement = true;
        dataSet.Tables.Add(laInfoTable);
      }

      // lab advisor addons info tables:
      if (!dataSet.Tables.Contains("LAInstalledAddons"))
      {
        DataTable laInstalledAddonsTable = new DataTable("LAInstalledAddons");
        laInstalledAddonsTable.Columns.Add("LAInstalledAddons_Column", typeof (string));
        laInstalledAddonsTable.Columns.Add("Name", typeof (string));
        laInstalledAddonsTable.Columns.Add("Folder", typeof (string));
        laInstalledAddonsTable.Columns.Add("Version", typeof (string));
        laInstalledAddonsTable.Columns.Add("Enabled", typeof(bool));
        laInstalledAddonsTable.Columns.Add("LAInfo_Id", typeof (int));
        laInstalledAddonsTable.Columns.Add("LAInstalledAddons_Id", typeof (int)).AutoIncrement = true;
        dataSet.Tables.Add(laInstalledAddonsTable);
      }

      // Report info
      if (!dataSet.Tables.Contains("ReportInfo"))
      {
        DataTable reportInfoTable = new DataTable("ReportInfo");
        reportInfoTable.Columns.Add("RepAdvisorVersion", typeof(string));
        reportInfoTable.Columns.Add("RepLastUpdateDate", typeof(string));
        // RepGenerationDate is stored as a DateTime, unlike the other date columns, which hold
        // preformatted strings.
        reportInfoTable.Columns.Add("RepGenerationDate", typeof(DateTime));
        reportInfoTable.Columns.Add("ReportName", typeof(string));
        reportInfoTable.Columns.Add("StatusReportData_Id", typeof(int));
        reportInfoTable.Columns.Add("DRData_Id", typeof(int));
        reportInfoTable.Columns.Add("ReportInfo_Id", typeof(int)).AutoIncrement = true;
        dataSet.Tables.Add(reportInfoTable);
      }

      // DRModule info tables
      if (!dataSet.Tables.Contains("Actual"))
      {
        // CreateReport clears this table and TimetableEntry but adds no rows to them. Both link to
        // a module through DRModule_Id, as Result and Error do.
        DataTable actualTable = new DataTable("Actual");
        actualTable.Columns.Add("Key", typeof(string));
        actualTable.Columns.Add("Value", typeof(string));
        actualTable.Columns.Add("Description", typeof(string));
        actualTable.Columns.Add("Setting", typeof(string));
        actualTable.Columns.Add("DRModule_Id", typeof(int));
        actualTable.Columns.Add("Actual_Id", typeof(int)).AutoIncrement = true;
        dataSet.Tables.Add(actualTable);
      }

      if (!dataSet.Tables.Contains("TimetableEntry"))
      {
        DataTable TimetableEntryTable = new DataTable("TimetableEntry");
        TimetableEntryTable.Columns.Add("Key", typeof(string));
        TimetableEntryTable.Columns.Add("Time", typeof(string));
        TimetableEntryTable.Columns.Add("Value", typeof(string));
        TimetableEntryTable.Columns.Add("Description", typeof(string));
        TimetableEntryTable.Columns.Add("DRModule_Id", typeof(int));
        TimetableEntryTable.Columns.Add("TimetableEntry_Id", typeof(int)).AutoIncrement = true;
        dataSet.Tables.Add(TimetableEntryTable);
      }

      if (!dataSet.Tables.Contains("Result"))
      {
        // Result and Error have identical columns, and CreateReport picks between them by LogType.
        DataTable resultTable = new DataTable("Result");
        resultTable.Columns.Add("Title", typeof(string));
        resultTable.Columns.Add("DateTime", typeof(string));
        resultTable.Columns.Add("LogResult", typeof(string));
        resultTable.Columns.Add("Type", typeof(string));
        resultTable.Columns.Add("DRModule_Id", typeof(int));
        resultTable.Columns.Add("Result_Id", typeof(int)).AutoIncrement = true;
        dataSet.Tables.Add(resultTable);
      }

      if (!dataSet.Tables.Contains("Error"))
      {
        DataTable errorTable = new DataTable("Error");
        errorTable.Columns.Add("Title", typeof(string));
        errorTable.Columns.Add("DateTime", typeof(string));
        errorTable.Columns.Add("LogResult", typeof(string));
        errorTable.Columns.Add("Type", typeof(string));
        errorTable.Columns.Add("DRModule_Id", typeof(int));
        errorTable.Columns.Add("Error_Id", typeof(int)).AutoIncrement = true;
        dataSet.Tables.Add(errorTable);
      }

      // Lab System and Instrument specific:
      if (!dataSet.Tables.Contains("System"))
      {
        DataTable systemTable = new DataTable("System");
        systemTable.Columns.Add("Name", typeof(string));
        systemTable.Columns.Add("System_Id", typeof(int)).AutoIncrement = true;
        dataSet.Tables.Add(systemTable);
      }

      if (!dataSet.Tables.Contains("Instrument"))
      {
        DataTable instrumentTable = new DataTable("Instrument");
        instrumentTable.Columns.Add("Type", typeof(string));
        instrumentTable.Columns.Add("Name", typeof(string));
        instrumentTable.Columns.Add("Address", typeof(string));
        instrumentTable.Columns.Add("LastDataUpdate", typeof(string));
        // Instrument_Id is the key copied into DRModule rows, and InstrSystem_Id holds the copied
        // System_Id.
        instrumentTable.Columns.Add("Instrument_Id", typeof(int)).AutoIncrement = true;
        instrumentTable.Columns.Add("InstrSystem_Id", typeof(int));
        dataSet.Tables.Add(instrumentTable);
      }

      if (!dataSet.Tables.Contains("DRModule"))
      {
        DataTable drModuleTable = new DataTable("DRModule");
        // module info:
        drModuleTable.Columns.Add("ModuleType", typeof (string));
        drModuleTable.Columns.Add("ModuleFakedType", typeof (string));
        drModuleTable.Columns.Add("SerialNo", typeof (string));
        drModuleTable.Columns.Add("UniqueId", typeof (string));
        drModuleTable.Columns.Add("FWVersion", typeof (string));
        drModuleTable.Columns.Add("ModuleStatus", typeof (string));
        drModuleTable.Columns.Add("Details", typeof (string));
        drModuleTable.Columns.Add("ModuleClassName", typeof (string));
        drModuleTable.Columns.Add("ModuleLongName", typeof (string));
        drModuleTable.Columns.Add("ModuleLabelName", typeof (string));
        drModuleTable.Columns.Add("InstrumentName", typeof (string));

        // instrument info: 
        drModuleTable.Columns.Add("Instrument_Id", typeof (int));

        drModuleTable.Columns.Add("SumResults", typeof (int));
        drModuleTable.Columns.Add("SumCounter", typeof (int));
        drModuleTable.Columns.Add("SumError", typeof (int));
        drModuleTable.Columns.Add("DRModule_Id", typeof (int)).AutoIncrement = true;
        dataSet.Tables.Add(drModuleTable);
      }
    }

    /// <summary>
    /// Add report info tags to the created raw data 
    /// </summary>
    private void CreateReportInfo(string reportName, ILabSystem sys)
    {
      // Writes exactly one header row, leaving RepAdvisorVersion and DRData_Id empty.
      // RepLastUpdateDate is the system's status time, converted to local time and formatted with
      // the current culture.
      DataTable reportInfotable = reportData.Tables["ReportInfo"];
      reportInfotable.Clear();
      DataRow reportInfoTableDataRow = reportInfotable.NewRow();     
      reportInfoTableDataRow["ReportName"] = reportName;
      reportInfoTableDataRow["RepLastUpdateDate"] = Convert.ToString(sys.SysStatusSince.ToLocalTime(), CultureInfo.CurrentCulture);
      // DateTime.Now is local time, which matches the local conversion applied to the last-update
      // date.
      reportInfoTableDataRow["RepGenerationDate"] = DateTime.Now;
      reportInfotable.Rows.Add(reportInfoTableDataRow);      
    }

    /// <summary>
    /// Add lab advisor and add-on info to the created raw data 
    /// </summary>
    private void CreateLAInfo()
    {
      DataTable LAInfoTable = reportData.Tables["LAInfo"];
      LAInfoTable.Clear();

      DataRow LAInfoDataRow = LAInfoTable.NewRow();
      // The version row is created here but is added to its table only at the end of the method,
      // after the add-on rows.
      LAInfoDataRow["LAVersion"] = AppSet.Settings.AppVersion; 

      // create installed plugins list:
      DataTable addOnsTable = reportData.Tables["LAInstalledAddons"];
      addOnsTable.Clear();
      foreach (var info in Controller.PluginController.Instance.Plugins)
      {
        // Graphics-extension plugins are skipped, so they neither appear in the report nor count
        // toward the empty check below.
        if (info.Type == Controller.PluginInfo.PluginType.GraphicsExtension)
          continue;

        DataRow addonDataRow;
        addonDataRow = addOnsTable.NewRow();
        // Enabled plugins keep an empty state text, so their name stands alone. The other listed
        // states map to a localized label appended in parentheses, so a disabled plugin "Foo"
        // becomes "Foo (label)". A state without a case also leaves the text empty.
        string stateString = "";
        switch (info.State)
        {
          case Controller.PluginInfo.PluginState.ENABLED:
            break;
          case Controller.PluginInfo.PluginState.DISABLED:
            stateString = Strings.AddonDisabled;
            break;
          case Controller.PluginInfo.PluginState.LOADFAILED:
            stateString = Strings.AddonLoadFailed;
            break;
          case Controller.PluginInfo.PluginState.TOBEENABLED:
            stateString = Strings.AddonToBeDisabled;
            break;
          case Controller.PluginInfo.PluginState.TOBEDISABLED:
            stateString = Strings.AddonToBeDisabled;
            break;
          case Controller.PluginInfo.PluginState.INCOMPATIBLE:
            stateString = Strings.AddonIncompatible;
            break;
        }
        addonDataRow["Name"] = info.Name + (!string.IsNullOrEmpty(stateString) ? " (" + stateString + ")" : "");
        addonDataRow["Version"] = info.Version.ToString();
        addonDataRow["Folder"] = info.Folder;
        addonDataRow["Enabled"] = true;
        addOnsTable.Rows.Add(addonDataRow);
      }
      // Reached when there are no plugins or all of them were graphics extensions. A single
      // placeholder row with only Name set is added so this section of the report is never empty.
      if (addOnsTable.Rows.Count == 0)
      {
        // none installed row
        DataRow addonDataRow = addOnsTable.NewRow();
        addonDataRow["Name"] = Strings.SystemReportInstalledAgilentSWNone;
        addOnsTable.Rows.Add(addonDataRow);
      }
      
      LAInfoTable.Rows.Add(LAInfoDataRow);
    }

    /// <summary>
    /// Add pc info related tags to the created raw data 
    /// </summary>
    private void CreatePcInfo()
    {
      DataTable pcInfoTable = reportData.Tables["PCInfo"];
      pcInfoTable.Clear();
      DataRow pcInfoTableDataRow = pcInfoTable.NewRow();
      pcInfoTableDataRow["Name"] = System.Environment.MachineName;

      // diskspace of the system drive (Mono names no system folder: there the root of the
      // temporary folder counts)
      string systemRoot = Path.GetPathRoot(string.IsNullOrEmpty(Environment.SystemDirectory) ? Path.GetTempPath() : Environment.SystemDirectory);
      // Only a ready drive is read, because AvailableFreeSpace throws an IOException on a drive
      // that is not ready. The match is an exact, case-sensitive comparison with the path root,
      // for example "C:\" against "C:\". If no drive matches, PCDiskSpaceC stays null.
      foreach (DriveInfo drive in DriveInfo.GetDrives())
      {
        if (drive.IsReady && drive.Name == systemRoot) // use drive with system folder
        {
          pcInfoTableDataRow["PCDiskSpaceC"] = CreateDriveAvailableFreeSpaceString(drive.Name, drive.AvailableFreeSpace);
          break;
        }
      }

      // 
      // find all installed Agilent programs
      //

      DataTable pcInstalledAgiProgsTable = reportData.Tables["PCInstalledAgiProgs"];
      pcInstalledAgiProgsTable.Clear();

      // Find them in the registry
      const string regKeyPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
      const string regKeyPath2 = "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall";

      // The first path is tried first. The Wow6432Node path is opened only when the first one
      // cannot be opened (OpenSubKey returned null), so at most one of the two is scanned.
      bool keyFoundX32 = false;
      var installedProgs = new List<string>();

      // Find in 32 bit registry
      using (RegistryKey keyBitSystem32 = Registry.LocalMachine.OpenSubKey(regKeyPath))
      {
        if (keyBitSystem32 != null)
        {
          keyFoundX32 = true;
          string[] keyNames = keyBitSystem32.GetSubKeyNames();
          foreach (string childKeyName in keyNames)
          {
            using (RegistryKey childKey = keyBitSystem32.OpenSubKey(childKeyName))
            {
              // Each uninstall entry is read inside its own try block. A failing entry, such as
              // one removed between listing and opening so that childKey is null, is skipped and
              // the scan goes on.
              try
              {
                object displayName = childKey.GetValue("DisplayName");
                // Keeps entries whose DisplayName contains the fixed vendor text, compared
                // case-sensitively. Entries without a DisplayName value return null and are
                // skipped, and duplicate names are kept.
                if (displayName != null && displayName.ToString().Contains("Agilent"))
                {
                  installedProgs.Add(displayName.ToString());
                }
              }
              catch (Exception)
              {
              }
            }
          }
        }
      }

      // Find in 64 bit registry
      if (!keyFoundX32)
      {
        using (RegistryKey keyBitSystem64 = Registry.LocalMachine.OpenSubKey(regKeyPath2))
        {
          if (keyBitSystem64 != null)
          {
            string[] keyNames = keyBitSystem64.GetSubKeyNames();
            foreach (string childKeyName in keyNames)
            {
              using (RegistryKey childKey = keyBitSystem64.OpenSubKey(childKeyName))
              {
                try
                {
                  // Applies the same per-entry reading and name match as the first scan.
                  object displayName = childKey.GetValue("DisplayName");
                  if (displayName != null && displayName.ToString().Contains("Agilent"))
                  {
                    installedProgs.Add(displayName.ToString());
                  }
                }
                catch (Exception)
                {
                }
              }
            }
          }
        }
      }

      // none found
      if (installedProgs.Count == 0)
      {
        // A placeholder name is used, so the joined column always holds text.
        installedProgs.Add(Strings.SystemReportInstalledAgilentSWNone);
      }
      
      // add the prog names to the dataset
      pcInfoTableDataRow["InstalledAgilentProgs"] = string.Join(", ", installedProgs.ToArray());

      // The name and disk-space columns may still be null at this point if no drive matched.
      pcInfoTable.Rows.Add(pcInfoTableDataRow);
    }
    
    
    /// <summary>
    /// Include <paremref name="includeType"/> is the logInfo paraemter to decide what to include in the result.
    /// </summary>
    /// <param name="logList"></param>
    /// <param name="includeType"></param>
    /// <returns></returns>
    private List<ILogResult> TrimResults(ReadOnlyCollection<ILogResult> logList, LogInfoIncludeType includeType)
    {
      // Builds the filtered list in one of two ways. The date modes only set a cutoff inside the
      // switch and filter after it, while the count mode and the all-data mode fill newList
      // directly inside the switch.
      List<ILogResult> newList = new List<ILogResult>();
      // cutting off the past?
      bool cutOffByDate = false;
      // DateTime.Now is local time, and TimeStamp values are compared with it as they are, without
      // checking their kind.
      DateTime limitDateTime = DateTime.Now;
      switch (includeType) // We generate the list, either by ...
      {
        case LogInfoIncludeType.Last24HoursOfData:
          // For example, at 10:00 today, entries from 10:00 yesterday onward are kept; the limit
          // itself is included by the >= comparison below.
          limitDateTime = limitDateTime.AddHours(-24);
          cutOffByDate = true;
          break;
        case LogInfoIncludeType.LastWeekOfData:
          limitDateTime = limitDateTime.AddDays(-7);
          cutOffByDate = true;
          break;
        case LogInfoIncludeType.LastMonthOfData:
          // AddMonths clamps to the last day of the target month, so 31 March gives 28 or 29
          // February.
          limitDateTime = limitDateTime.AddMonths(-1);
          cutOffByDate = true;
          break;
        case LogInfoIncludeType.Last10TestsOfModuleAndLast50LogEntries:
          var noOfTests = 10;
          var noOfResults = 50;
          var resString = ResultType.Result.ToString();
          var sortedList = new List<ILogResult>(logList);
          // Sort from last to current
          sortedList.Sort(delegate(ILogResult logResult1, ILogResult logResult2) { return logResult2.TimeStamp.CompareTo(logResult1.TimeStamp); });
          // Walks the sorted copy once, taking the first 10 entries of type Result and,
          // separately, the first 50 entries of any other type. For example, 15 results and 60
          // errors yield 10 + 50 = 60 entries. The two counters are independent, so many entries
          // of one kind never crowd out the other.
          for (int i = 0; i < logList.Count; i++)
          {
            if (sortedList[i].LogType.Equals(resString) && noOfTests > 0)
            {
              newList.Add(sortedList[i]);
              noOfTests--;
            }
            if (!sortedList[i].LogType.Equals(resString) && noOfResults > 0)
            {
              newList.Add(sortedList[i]);
              noOfResults--;
            }
          }
          break;
        case LogInfoIncludeType.AllData:
        // Any enum value without its own case falls through to here and keeps every entry.
        default:
          newList.AddRange(logList);
          break;
      }
      // Keeps entries that are not older than the limit, in their original order; the sort below
      // then puts them newest first.
      if (cutOffByDate)
      {
        // iterate over the log entries to create the date separated list
        for (int i = 0; i < logList.Count; i++)
        {
          // only add the latest entries:
          if (logList[i].TimeStamp >= limitDateTime)
          {
            // filter by date approach
            newList.Add(logList[i]);
          }
        }
      }
      // sort by date (last on top)
      newList.Sort(delegate(ILogResult logResult1, ILogResult logResult2) { return logResult2.TimeStamp.CompareTo(logResult1.TimeStamp); });

      // The list is returned newest first. List.Sort is not stable, so entries with identical
      // timestamps may come back in any order.
      return newList;
    }

    /// <summary>
    /// Creates the Disk Drive entry for the report
    /// </summary>
    /// <param name="drvName"></param>
    /// <param name="availableFreeSpace"></param>
    /// <returns></returns>
    private string CreateDriveAvailableFreeSpaceString(string drvName, long availableFreeSpace)
    {
      // Starts with whole kilobytes, because the long division drops the remainder, so 1,500 bytes
      // give 1. At least 1024^3 bytes switches to fractional gigabytes, and at least 1024^2 to
      // megabytes. For example, 5,368,709,120 bytes give 5 and 10,485,760 bytes give 10.
      double drvDiskSpaceValue = availableFreeSpace / 1024;
      string drvDiskSpaceUnit = Strings.SystemReportFreeDiskSpaceKB;
      if (availableFreeSpace >= Math.Pow(1024, 3))
      {
        drvDiskSpaceValue = availableFreeSpace / Math.Pow(1024, 3);
        drvDiskSpaceUnit = Strings.SystemReportFreeDiskSpaceGB;
      }
      else if (availableFreeSpace >= Math.Pow(1024, 2))
      {
        drvDiskSpaceValue = availableFreeSpace / Math.Pow(1024, 2);
        drvDiskSpaceUnit = Strings.SystemReportFreeDiskSpaceMB;
      }
      // The unit resource string is the format pattern itself, taking the drive name as {0} and
      // the value as {1}, and it is formatted with the UI culture.
      return string.Format(System.Globalization.CultureInfo.CurrentUICulture, drvDiskSpaceUnit, drvName, drvDiskSpaceValue);
    }



    #endregion


    #region enum

    /// <summary>
    /// Enum type to represent what data on the layer to print.
    /// </summary>
    public enum LogInfoIncludeType
    {
      /// <summary>
      /// 1. All data: No filtering.
      /// 2. Last 24 hours of data: Show logs only for last 24 hours for all modules from all the instruments.
      /// 3. Last week of data: Show logs only for last week for all modules from all the instruments.
      /// 4. Last month of data: Show logs only for last month for all modules from all the instruments.
      /// 5. Last ten tests of each module and the last 50 log entries.
      /// </summary>
      Last24HoursOfData,

      LastWeekOfData,

      LastMonthOfData,

      Last10TestsOfModuleAndLast50LogEntries,

      /// <summary>
      /// Last24HoursOfData is listed first, so it has the value 0 and is the default of an
      /// uninitialized value of this type. AllData is also the fallback in TrimResults.
      /// </summary>
      AllData
    }
    #endregion
  }

}
