/*
 * Wraps one module's ODF object data and caches both the raw item dictionary and a list of
 * container definitions built from JSON strings. ContainerData parses each string into OdfItem
 * entries and turns them into CustomContainerData. Find searches that list by name key.
 */
using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.UIControls2;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class CellariusODFObjects : OdfObjects
    {
        private List<CustomContainerData> containers;
        private Dictionary<string, List<OdfItem>> cachedOdfItems;

        public CellariusODFObjects(IxteVexDevDrv deviceDriver, LC1100Module module)
            : base(deviceDriver, module, "default")
        {
            this.cachedOdfItems = null;
        }

        /// <summary>
        /// Fetches from the base class again whenever the cached dictionary is null or empty, so an
        /// empty result is never kept.
        /// </summary>
        public Dictionary<string, List<OdfItem>> GetObjects()
        {
            if (this.cachedOdfItems is null || this.cachedOdfItems.Count == 0)
            {
                this.cachedOdfItems = base.GetObjects();
            }

            return this.cachedOdfItems;
        }

        /// <summary>
        /// Gets the container data parsed from the odf JSON strings
        /// </summary>
        /// <returns>List of CustomContainerData</returns>
        public List<CustomContainerData> ContainerData
        {
            get
            {
                // The list is built once and then reused, even when it came out empty.
                if (this.containers != null)
                {
                    return this.containers;
                }

                this.containers = new List<CustomContainerData>();

                List<string> containerItems = this.GetJSONObjects();
                List<OdfItem> odfItems;
                CustomContainerData item;
                foreach (string s in containerItems)
                {
                    try
                    {
                        odfItems = OdfItem.ParseODFString(s);
                    }
                    catch
                    {
                        // A string that fails to parse is skipped instead of aborting the whole
                        // list.
                        continue;
                    }

                    if (odfItems.Count > 0)
                    {
                        item = new CustomContainerData();

                        // A container is kept only if ApplyOdfItems accepts its items; a parse
                        // that yields no items is ignored.
                        if (item.ApplyOdfItems(odfItems.ToArray()))
                        {
                            this.containers.Add(item);
                        }
                    }
                }

                return this.containers;
            }
        }

        /// <summary>
        /// Find method for CellariusODFObjects
        /// </summary>
        /// <param name="nameKey">Key to search</param>
        /// <returns>The CustomContainerData with nameKey if found; a null object is returned if nameKey is not found</returns>
        public CustomContainerData Find(string nameKey)
        {
            // A null or empty key returns null without building the container list.
            if (string.IsNullOrEmpty(nameKey))
            {
                return null;
            }

            // Lowercases both sides, so "Plate96" matches "PLATE96". Entries with no name key
            // never match, the first match wins, and null comes back when nothing matches.
            return this.ContainerData.Find(temp => !string.IsNullOrEmpty(temp.ObjectNameKey) && temp.ObjectNameKey.ToLower() == nameKey.ToLower());
        }
    }
}
