using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.LcAddon.DiagInfoApp.Resources;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.InstrDiag.LcAddon.DiagInfoApp
{
    /// <summary>
    /// The diagnostic catalog app's data: the module groups and, for a module type, a product
    /// level and a program revision, the diagnostic items of the catalog in groups (tests,
    /// calibrations, tools, commands, buttons, other), each group led by its header.
    /// </summary>
    internal class DataHandling
    {
        private readonly DiagInfo owner;
        private readonly ProcedureCatalog catalog;

        public DataHandling(DiagInfo owner)
            : this(owner, ProcedureCatalog.Instance)
        {
        }

        public DataHandling(DiagInfo owner, ProcedureCatalog catalog)
        {
            this.owner = owner;
            this.catalog = catalog;
            DeviceGroups = catalog.Groups.Select(group => group.Value).ToList();
        }

        /// <summary>
        /// The module types of each instrument type, in the order of the app's list of them.
        /// </summary>
        public List<List<string>> DeviceGroups { get; private set; }

        /// <summary>
        /// The driver's view of a module type (label name, picture).
        /// </summary>
        public LC1100Module GetLCModule(string moduleType)
        {
            return IxteVexModuleFactory.CreateModule(CultureInfo.CurrentUICulture, moduleType, string.Empty, string.Empty);
        }

        /// <summary>
        /// The items for the module type that the level (index of the app's level list) has: the
        /// items of that level and of the levels below it. When the app looks at an older program
        /// revision, items that came later are left out.
        /// </summary>
        public List<ModuleListItem> CalculateResult(string moduleType, int levelIndex, string laRevision)
        {
            ProductLevelLDT level = owner.Selection2ProductLevel(levelIndex);
            Version revision = owner.EnabledHistoricalData ? ParseRevision(laRevision) : null;
            List<CatalogProcedure> items = catalog.Items.FindAll(item => item.IsForModuleType(moduleType) && item.Level <= level &&
                (revision == null || string.IsNullOrEmpty(item.Since) || ParseRevision(item.Since) <= revision));

            List<ModuleListItem> result = new List<ModuleListItem>();
            AddGroup(result, items, ModuleListItem.ItemTypes.Procedure, "Test", Strings.DiagInfoGroupTests, level);
            AddGroup(result, items, ModuleListItem.ItemTypes.Procedure, "Calibration", Strings.DiagInfoGroupCalibrations, level);
            AddGroup(result, items, ModuleListItem.ItemTypes.Procedure, "Tool", Strings.DiagInfoGroupTools, level);
            AddGroup(result, items, ModuleListItem.ItemTypes.Command, "Command", Strings.DiagInfoGroupCommands, level);
            AddGroup(result, items, ModuleListItem.ItemTypes.Button, "Button", Strings.DiagInfoGroupButtons, level);
            AddGroup(result, items, ModuleListItem.ItemTypes.Other, "Other", Strings.DiagInfoGroupOther, level);
            return result;
        }

        private static void AddGroup(List<ModuleListItem> result, List<CatalogProcedure> items, ModuleListItem.ItemTypes itemType, string kind, string header, ProductLevelLDT level)
        {
            List<CatalogProcedure> group = items.FindAll(item => item.ItemKind == kind);
            if (group.Count == 0)
            {
                return;
            }

            result.Add(new ModuleListItem(itemType, header, ModuleListItem.DrawTypes.Header) { ProdLevel = level });
            foreach (CatalogProcedure item in group)
            {
                List<string> details = new List<string> { item.Name };
                if (!string.IsNullOrEmpty(item.Description))
                {
                    details.Add(item.Description);
                }
                if (!string.IsNullOrEmpty(item.ApproximateTime))
                {
                    details.Add(item.ApproximateTime);
                }
                result.Add(new ModuleListItem(itemType, item.Name, ModuleListItem.DrawTypes.Normal)
                {
                    ProdLevel = level,
                    Details = details.ToArray(),
                    HelpFile = item.HelpFile,
                    HelpID = item.HelpId,
                    BusinessObject = item
                });
            }
        }

        /// <summary>
        /// "2.23.704" as it is; an older revision such as "B.02.14.373" without its letter
        /// (2.14.373), so it sorts before the 2.15 ones. Null for text that is no revision.
        /// </summary>
        internal static Version ParseRevision(string revision)
        {
            if (string.IsNullOrEmpty(revision))
            {
                return null;
            }

            Version version;
            return Version.TryParse(Regex.Replace(revision.Trim(), @"^[A-Za-z]\.", string.Empty), out version) ? version : null;
        }
    }
}
