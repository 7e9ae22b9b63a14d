using Agilent.LabDeviceToolkit.Common.Repo.Attributes;
using System.Runtime.CompilerServices;

namespace Agilent.LabDeviceToolkit.Common.Repo
{
    public abstract class TestInfoBase
    {
        /// <summary>
        /// The DLL path containing the LDT
        /// </summary>
        public string DllPath { get; internal set; }

        /// <summary>
        /// Simple type name without namespace, so two classes of the same name in different
        /// namespaces of one DLL cannot be told apart.
        /// </summary>
        public string ClassName { get; internal set; }
    }
}
