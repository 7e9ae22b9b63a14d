/*
 * Holds the single MaxHeight value that CustomContainerData.CreatePlateLoadingLocation reads from
 * a "maxheight" key, kept in the keyed store of CustomContainerDataBase.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class CustomContainerDataPlateLoadingLocation : CustomContainerDataBase
    {
        public CustomContainerDataPlateLoadingLocation()
        {
        }

        public int MaxHeight
        {
            get { return GetPropertyValue<int>("MaxHeight"); }
            set { SetPropertyValue<int>("MaxHeight", value); }
        }
    }
}
