using System.Collections.Generic;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// An addon that lists its trace configurations and writes its trace files into a chosen
    /// directory.
    /// </summary>
    public interface ITraceFileProvider
    {
        /// <summary>
        /// Used to display and obtain configuration infromation from the user
        /// </summary>
        List<ITraceFileConfiguration> TraceFileConfigurations { get; }
        /// <summary>
        /// Takes the target directory as argument to export the data to this directory
        /// </summary>
        /// <param name="targetDirectory"> Directory where the user wants to save his  trace files 
        /// ex: c:\\trcae  </param>
        void DoProvideTraceFiles(string targetDirectory);
    }
}
