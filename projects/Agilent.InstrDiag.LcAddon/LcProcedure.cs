using System.IO;
using System.Linq;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.LcAddon.DiagInfoApp.Resources;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.InstrDiag.LcAddon
{
    /// <summary>
    /// A procedure of the LC catalog as the program lists and runs it: the test runner loads the
    /// plug-in class from its assembly and runs it on the module, with the procedure's entry of
    /// the plug-in's test set (its values, limits, steps, private data and UI).
    /// </summary>
    internal class LcProcedure : ILDTPlugin
    {
        private readonly CatalogProcedure procedure;

        public LcProcedure(CatalogProcedure procedure, string grayOutReason)
        {
            this.procedure = procedure;
            GrayOutReason = grayOutReason ?? string.Empty;
        }

        public string Id { get { return procedure.Id; } }
        public string Name { get { return procedure.Name; } }
        /// <summary>Empty when the procedure can start; else why not.</summary>
        public string GrayOutReason { get; private set; }
        public string Description { get { return procedure.Description; } }
        public string ApproximateTime { get { return procedure.ApproximateTime; } }
        /// <summary>The UI that the procedure's entry names (a tool its own screen).</summary>
        public ProcedureUI PluginUI
        {
            get
            {
                TEST entry = LoadEntry();
                if (entry == null || entry.AUTOMATION == null || !entry.AUTOMATION.UI_TO_USESpecified)
                {
                    return ProcedureUI.Standard;
                }
                return entry.AUTOMATION.UI_TO_USE == UI_TO_USE.CustomUI ? ProcedureUI.Custom :
                       entry.AUTOMATION.UI_TO_USE == UI_TO_USE.StandardUI2 ? ProcedureUI.Avdvanced : ProcedureUI.Standard;
            }
        }
        /// <summary>The plug-in's file, which the add-on brings in its own folder.</summary>
        public string AssemblyName { get { return Path.Combine(AddonFolder, procedure.AssemblyName); } }
        public string ClassName { get { return procedure.ClassName; } }
        public string HelpFilePath { get { return procedure.HelpFile; } }
        public string HelpId { get { return procedure.HelpId; } }
        public ProcedureTraceLevel TraceLevel { get { return ProcedureTraceLevel.Info; } }
        public object PrivateDataSection { get { TEST entry = LoadEntry(); return entry == null ? null : entry.PRIVATEDATA; } }
        public object TestSpecificSection { get { TEST entry = LoadEntry(); return entry == null ? null : entry.TEST_SPECIFIC; } }

        /// <summary>
        /// A test set of the procedure's one entry, read anew (without results) from the
        /// plug-in's test set: shown without the tree, on the module chosen, its result saved
        /// after the run. None without an entry: the runner builds a test set of the procedure.
        /// </summary>
        public object Testset
        {
            get
            {
                TESTSET testSet = LoadTestset();
                TEST entry = FindEntry(testSet);
                if (entry == null)
                {
                    return null;
                }

                // The runner numbers its tests ("_1"); a test set may name its entries.
                entry.ID = "_1";
                entry.LIB.LIBNAME = AssemblyName;
                // A procedure definition that is a file beside the test set is named by its path.
                if (entry.TEST_SPECIFIC != null && entry.TEST_SPECIFIC.GENERAL != null && entry.TEST_SPECIFIC.GENERAL.ENHANCED_PROCEDURE != null)
                {
                    foreach (ENHANCED_PROCEDURE definition in entry.TEST_SPECIFIC.GENERAL.ENHANCED_PROCEDURE.Where(d => d.Items != null))
                    {
                        for (int i = 0; i < definition.Items.Length; i++)
                        {
                            string file = Path.Combine(AddonFolder, definition.Items[i] ?? string.Empty);
                            if (!string.IsNullOrEmpty(definition.Items[i]) && File.Exists(file))
                            {
                                definition.Items[i] = file;
                            }
                        }
                    }
                }

                testSet.Items = new object[] { entry };
                testSet.SHOWTREE = false;
                if (testSet.RESULT_LOG_CONFIGURATION == null)
                {
                    testSet.RESULT_LOG_CONFIGURATION = new RESULT_LOG_CONFIGURATION();
                    testSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_SAVEMODE = RESULT_LOG_SAVEMODE.RESULT_SAVEMODE_TESTRUN;
                }
                return testSet;
            }
        }
        public ProcedureTypes Type { get { return procedure.Type; } }

        private static string AddonFolder
        {
            get { return Path.GetDirectoryName(typeof(LcProcedure).Assembly.Location); }
        }

        private TESTSET LoadTestset()
        {
            string file = Path.Combine(AddonFolder, procedure.TestsetFile);
            return string.IsNullOrEmpty(procedure.TestsetFile) || !File.Exists(file) ? null : TESTSET.DeSerializeTestsetXML(file);
        }

        private TEST LoadEntry()
        {
            return FindEntry(LoadTestset());
        }

        /// <summary>
        /// The procedure's TEST, at the top of the test set or in one of its groups.
        /// </summary>
        private TEST FindEntry(TESTSET testSet)
        {
            if (testSet == null || testSet.Items == null)
            {
                return null;
            }
            return testSet.Items.OfType<TEST>().Concat(testSet.Items.OfType<TESTGROUP>().Where(g => g.TEST != null).SelectMany(g => g.TEST))
                          .FirstOrDefault(t => t.ID == procedure.TestsetEntry);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
