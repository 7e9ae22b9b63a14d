/*
 * Holds one placement on a container. Its index, rotation and Z offset sit in the keyed store of
 * CustomContainerDataBase, alongside lists of the plates and plate loading locations that
 * CustomContainerData adds while parsing a LOCATIONS or PLATE node.
 */
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class CustomContainerDataLocation : CustomContainerDataBase
    {
        public CustomContainerDataLocation()
        {
            // Both lists start empty so the parsers can add to them directly.
            Plates = new List<CustomContainerDataPlate>();
            PlatesLoadingLocations = new List<CustomContainerDataPlateLoadingLocation>();
        }

        public int Index
        {
            get { return GetPropertyValue<int>("Index"); }
            set { SetPropertyValue<int>("Index", value); }
        }

        /// <summary>
        /// No key in CustomContainerData.CreateLocations sets OffsetX or OffsetY, so they read 0
        /// unless assigned elsewhere.
        /// </summary>
        public double OffsetX
        {
            get { return GetPropertyValue<double>("OffsetX"); }
            set { SetPropertyValue<double>("OffsetX", value); }
        }

        public double OffsetY
        {
            get { return GetPropertyValue<double>("OffsetY"); }
            set { SetPropertyValue<double>("OffsetY", value); }
        }

        public List<CustomContainerDataPlate> Plates { set; get; }
        public List<CustomContainerDataPlateLoadingLocation> PlatesLoadingLocations { set; get; }

        public int Rotation
        {
            get { return GetPropertyValue<int>("Rotation"); }
            set { SetPropertyValue<int>("Rotation", value); }
        }

        public int ZOffset
        {
            get { return GetPropertyValue<int>("ZOffset"); }
            set { SetPropertyValue<int>("ZOffset", value); }
        }
    }
}
