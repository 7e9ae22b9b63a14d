/*
 * Holds the values read from an AFRACOTRAY node of a container description, kept in the keyed
 * store of CustomContainerDataBase. IsDefined starts false, and CustomContainerData.FillAfracoTray
 * sets it true when such a node is applied.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class CustomContainerAfracoTrayData : CustomContainerDataBase
    {
        public CustomContainerAfracoTrayData()
        {
            IsDefined = false;
        }

        public bool IsDefined { get; internal set; }

        public string Coding
        {
            get { return GetPropertyValue<string>("Coding"); }
            set { SetPropertyValue<string>("Coding", value); }
        }

        public int CodingBin
        {
            get { return GetPropertyValue<int>("CodingBin"); }
            set { SetPropertyValue<int>("CodingBin", value); }
        }

        public string Description
        {
            get { return GetPropertyValue<string>("Description"); }
            set { SetPropertyValue<string>("Description", value); }
        }

        public int HasTagNumber
        {
            // Stored under the key "HashTag", so GetIsSet and GetIsModified must be asked for that
            // name, not "HasTagNumber".
            get { return GetPropertyValue<int>("HashTag"); }
            set { SetPropertyValue<int>("HashTag", value); }
        }

    }
}
