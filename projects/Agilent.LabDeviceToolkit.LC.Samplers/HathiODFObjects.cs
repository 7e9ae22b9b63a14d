using System.Collections.Generic;
using System.Linq;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// The object definitions (ODF) of an open-bed sampler: its containers from the default and the
    /// user database, and the plates they define by name key.
    /// </summary>
    public class HathiODFObjects : OdfObjects
    {
        private List<CustomContainerData> containers;
        private Dictionary<string, CustomContainerDataPlate> plates;

        public HathiODFObjects(IxteVexDevDrv deviceDriver, LC1100Module module)
            : base(deviceDriver, module, "default")
        {
        }

        /// <summary>The containers the sampler knows (default and user defined).</summary>
        public List<CustomContainerData> ContainerDataDefaultAndUser
        {
            get
            {
                if (containers != null)
                    return containers;
                containers = new List<CustomContainerData>();
                foreach (string json in GetJSONObjects())
                {
                    List<OdfItem> items;
                    try
                    {
                        items = OdfItem.ParseODFString(json);
                    }
                    catch
                    {
                        continue;
                    }
                    CustomContainerData container = new CustomContainerData();
                    if (items.Count > 0 && container.ApplyOdfItems(items.ToArray()))
                        containers.Add(container);
                }
                return containers;
            }
        }

        /// <summary>The plate of each container that defines one, by the container's name key.</summary>
        public Dictionary<string, CustomContainerDataPlate> PlateData
        {
            get
            {
                if (plates != null)
                    return plates;
                plates = new Dictionary<string, CustomContainerDataPlate>();
                foreach (CustomContainerData container in ContainerDataDefaultAndUser)
                {
                    CustomContainerDataPlate plate = container.Locations.SelectMany(location => location.Plates).FirstOrDefault();
                    if (plate != null && !string.IsNullOrEmpty(container.ObjectNameKey) && !plates.ContainsKey(container.ObjectNameKey))
                        plates.Add(container.ObjectNameKey, plate);
                }
                return plates;
            }
        }
    }
}
