/*
 * Keeps one shared set of ODF data per module revision, so each revision builds its
 * CellariusODFObjects and container list once and later callers reuse them. Both dictionaries use
 * the same key, built from the module's identifier, firmware revision and build. GetContainerData
 * fills the container cache and reuses or adds the matching objects entry. GetODFObjects fills
 * only the objects cache.
 */
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.UIControls2;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    internal sealed class CellariusOdfDataCache
    {
        /// <summary>
        /// This shared instance, reached through Instance, holds both dictionaries for as long as
        /// the type is loaded.
        /// </summary>
        private static readonly CellariusOdfDataCache instance = new CellariusOdfDataCache();
        private Dictionary<string, List<CustomContainerData>> containerDataCache;
        private Dictionary<string, CellariusODFObjects> odfObjectsCache;

        public CellariusOdfDataCache()
        {
            containerDataCache = new Dictionary<string, List<CustomContainerData>>();
            odfObjectsCache = new Dictionary<string, CellariusODFObjects>();
        }

        public static CellariusOdfDataCache Instance
        {
            get { return instance; }
        }

        public List<CustomContainerData> GetContainerData(IxteVexDevDrv deviceDriver, LC1100Module module)
        {
            List<CustomContainerData> containerData = new List<CustomContainerData>();

            if (deviceDriver is null || module is null)
            {
                // Missing inputs give a fresh empty list that is not cached.
                return containerData;
            }

            string key = CompileKey(module);
            if (containerDataCache.ContainsKey(key))
            {
                return containerDataCache[key];
            }

            CellariusODFObjects odfObjects = null;
            if (odfObjectsCache.ContainsKey(key))
            {
                odfObjects = odfObjectsCache[key];
            }
            else
            {
                odfObjects = new CellariusODFObjects(deviceDriver, module);
            }

            // ContainerData is built here on first use. Because the property keeps its list, the
            // cached entry and the returned list are the same instance.
            containerDataCache.Add(key, odfObjects.ContainerData);
            if (!odfObjectsCache.ContainsKey(key))
            {
                odfObjectsCache.Add(key, odfObjects);
            }

            return odfObjects.ContainerData;
        }

        public CellariusODFObjects GetODFObjects(IxteVexDevDrv deviceDriver, LC1100Module module)
        {
            if (deviceDriver is null || module is null)
            {
                // Missing inputs give a new, uncached instance built with a null driver and
                // module.
                return new CellariusODFObjects(null, null);
            }

            string key = CompileKey(module);
            if (odfObjectsCache.ContainsKey(key))
            {
                return odfObjectsCache[key];
            }

            CellariusODFObjects odfObjects = new CellariusODFObjects(deviceDriver, module);
            odfObjectsCache.Add(key, odfObjects);

            return odfObjects;
        }

        private string CompileKey(LC1100Module module)
        {
            if (module is null)
            {
                return string.Empty;
            }

            // Plain concatenation: identifier "M1", revision "A.01" and build "5" give the key
            // "M1A.015".
            return module.ModuleUniqueIdentifier + module.ModuleFWRevision + module.ModuleFWRevisionBuild;
        }
    }
}
