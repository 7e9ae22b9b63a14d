using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.LcAddon.DiagInfoApp.Resources
{
    /// <summary>
    /// One diagnostic item of the catalog: a procedure (test, calibration or tool, run by the test
    /// runner from its plug-in assembly and class) or a command, button or other item of a module.
    /// </summary>
    public class CatalogProcedure
    {
        public string Id { get; internal set; }
        public string Name { get; internal set; }
        public string Description { get; internal set; }
        /// <summary>Test, Calibration or Tool; None for the items that are no procedure.</summary>
        public ProcedureTypes Type { get; internal set; }
        /// <summary>Command, Button or Other for the items that are no procedure.</summary>
        public string ItemKind { get; internal set; }
        public ProductLevelLDT Level { get; internal set; }
        /// <summary>A regular expression on "TYPE:SERIAL" of the modules the item is for.</summary>
        public string SupportedModules { get; internal set; }
        public string AssemblyName { get; internal set; }
        public string ClassName { get; internal set; }
        /// <summary>The plug-in's test set (a file beside its assembly) that holds the procedure.</summary>
        public string TestsetFile { get; internal set; }
        /// <summary>The ID of the procedure's entry (TEST) in that test set.</summary>
        public string TestsetEntry { get; internal set; }
        public string ApproximateTime { get; internal set; }
        public string HelpFile { get; internal set; }
        public string HelpId { get; internal set; }
        /// <summary>The first program revision that has the item; empty: every revision.</summary>
        public string Since { get; internal set; }

        public bool IsProcedure
        {
            get { return Type != ProcedureTypes.None; }
        }

        public bool IsForModuleType(string moduleType)
        {
            return Regex.IsMatch(moduleType + ":", SupportedModules);
        }
    }

    /// <summary>
    /// The catalog of the LC add-on's diagnostic items (ProcedureCatalog.xml, embedded in the
    /// add-on): the module groups (instrument types) with their module types, and the items.
    /// </summary>
    public class ProcedureCatalog
    {
        private static readonly Lazy<ProcedureCatalog> instance = new Lazy<ProcedureCatalog>(() =>
        {
            using (var stream = typeof(ProcedureCatalog).Assembly.GetManifestResourceStream("Agilent.InstrDiag.LcAddon.DiagInfoApp.Resources.ProcedureCatalog.xml"))
            {
                return new ProcedureCatalog(XDocument.Load(stream));
            }
        });

        public ProcedureCatalog(XDocument document)
        {
            Groups = document.Root.Elements("Group").Select(group =>
                new KeyValuePair<string, List<string>>((string)group.Attribute("Name"), group.Elements("Module").Select(m => (string)m.Attribute("Type")).ToList())).ToList();
            Items = document.Root.Elements("Item").Select(item =>
            {
                string kind = (string)item.Attribute("Kind") ?? "Test";
                ProcedureTypes type;
                return new CatalogProcedure
                {
                    Id = (string)item.Attribute("Id"),
                    Name = (string)item.Attribute("Name"),
                    Description = (string)item.Attribute("Description") ?? string.Empty,
                    Type = Enum.TryParse(kind, out type) ? type : ProcedureTypes.None,
                    ItemKind = kind,
                    Level = (ProductLevelLDT)Enum.Parse(typeof(ProductLevelLDT), (string)item.Attribute("Level") ?? "Lite"),
                    SupportedModules = (string)item.Attribute("Modules") ?? ".*",
                    AssemblyName = (string)item.Attribute("Assembly") ?? string.Empty,
                    ClassName = (string)item.Attribute("Class") ?? string.Empty,
                    TestsetFile = (string)item.Attribute("Testset") ?? string.Empty,
                    TestsetEntry = (string)item.Attribute("Entry") ?? string.Empty,
                    ApproximateTime = (string)item.Attribute("Time") ?? string.Empty,
                    HelpFile = (string)item.Attribute("HelpFile") ?? string.Empty,
                    HelpId = (string)item.Attribute("HelpId") ?? string.Empty,
                    Since = (string)item.Attribute("Since") ?? string.Empty
                };
            }).ToList();
        }

        public static ProcedureCatalog Instance
        {
            get { return instance.Value; }
        }

        /// <summary>
        /// The module groups in their order, each with its module types.
        /// </summary>
        public List<KeyValuePair<string, List<string>>> Groups { get; private set; }

        public List<CatalogProcedure> Items { get; private set; }

        /// <summary>
        /// The procedures (not the other items) for a module type.
        /// </summary>
        public IEnumerable<CatalogProcedure> GetProcedures(string moduleType)
        {
            return Items.Where(item => item.IsProcedure && item.IsForModuleType(moduleType));
        }

        public CatalogProcedure FindProcedure(string id)
        {
            return Items.FirstOrDefault(item => item.Id == id);
        }
    }
}
