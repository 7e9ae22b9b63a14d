/*
 * Supplies the Compact LC procedures' embedded resource manager and adds their string resource
 * manager to the front of the base class's list.
 */
using System.Collections.ObjectModel;
using System.Resources;
using Agilent.LabDeviceToolkit.Common;

namespace Agilent.LabDeviceToolkit.LC.CompactLC
{
    /// <summary>
    /// The base class for the Compact LC test procedures
    /// </summary>
    public class CompactLCBase : LCEnhancedTestProcedure
    {
        protected override ResourceManager EmbeddedResources
        {
            get { return Resources.ResourceManager; }
        }

        protected override Collection<ResourceManager> ResourceStringManagers
        {
            get
            {
                Collection<ResourceManager> strings = base.ResourceStringManagers;
                // Inserting at index 0 puts these strings ahead of every manager the base class
                // returned, rather than after them.
                strings.Insert(0, Strings.ResourceManager);
                return strings;
            }
        }
    }
}
