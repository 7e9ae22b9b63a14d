using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.LcAddon.DiagInfoApp.Resources;

namespace Agilent.InstrDiag.LcAddon
{
    /// <summary>
    /// A procedure of the LC catalog as the program lists and runs it: the test runner loads the
    /// plug-in class from its assembly and runs it on the module.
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
        public ProcedureUI PluginUI { get { return ProcedureUI.Standard; } }
        /// <summary>The plug-in's file, which the add-on brings in its own folder.</summary>
        public string AssemblyName { get { return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(LcProcedure).Assembly.Location), procedure.AssemblyName); } }
        public string ClassName { get { return procedure.ClassName; } }
        public string HelpFilePath { get { return procedure.HelpFile; } }
        public string HelpId { get { return procedure.HelpId; } }
        public ProcedureTraceLevel TraceLevel { get { return ProcedureTraceLevel.Info; } }
        public object PrivateDataSection { get { return null; } }
        public object TestSpecificSection { get { return null; } }
        /// <summary>None: the runner builds a test set of this one procedure.</summary>
        public object Testset { get { return null; } }
        public ProcedureTypes Type { get { return procedure.Type; } }

        public override string ToString()
        {
            return Name;
        }
    }
}
