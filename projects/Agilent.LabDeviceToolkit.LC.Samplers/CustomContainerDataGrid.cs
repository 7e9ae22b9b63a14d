/*
 * Two data classes over CustomContainerDataBase in which every property passes its value straight
 * through: the getter calls GetPropertyValue and the setter calls SetPropertyValue with a string
 * key spelled like the property's name. The values themselves live in the base, keyed by those
 * strings. The grid has only int entries, including those whose names read as yes-or-no flags. The
 * reference mark has two int positions, a double radius and a read-only RadiusAverage taken from
 * that radius.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// A grid of wells of a custom plate, as the sampler's object definitions (ODF) give it: the
    /// ODF values by name (flags as 0 or 1), each read as unset until it was set.
    /// </summary>
    public class CustomContainerDataGrid : CustomContainerDataBase
    {
        public int Depth
        {
            // The base finds a value only by its key string, so the getter and setter of one
            // property must pass the same key and the same type argument.
            get { return GetPropertyValue<int>("Depth"); }
            set { SetPropertyValue<int>("Depth", value); }
        }

        public int Height
        {
            get { return GetPropertyValue<int>("Height"); }
            set { SetPropertyValue<int>("Height", value); }
        }

        public int DiameterX
        {
            get { return GetPropertyValue<int>("DiameterX"); }
            set { SetPropertyValue<int>("DiameterX", value); }
        }

        public int DiameterY
        {
            get { return GetPropertyValue<int>("DiameterY"); }
            set { SetPropertyValue<int>("DiameterY", value); }
        }

        public int DistanceX
        {
            get { return GetPropertyValue<int>("DistanceX"); }
            set { SetPropertyValue<int>("DistanceX", value); }
        }

        public int DistanceY
        {
            get { return GetPropertyValue<int>("DistanceY"); }
            set { SetPropertyValue<int>("DistanceY", value); }
        }

        public int GridType
        {
            get { return GetPropertyValue<int>("GridType"); }
            set { SetPropertyValue<int>("GridType", value); }
        }

        public int Index
        {
            get { return GetPropertyValue<int>("Index"); }
            set { SetPropertyValue<int>("Index", value); }
        }

        public int IndexAddressMeander
        {
            get { return GetPropertyValue<int>("IndexAddressMeander"); }
            set { SetPropertyValue<int>("IndexAddressMeander", value); }
        }

        public int IndexAddressOffset
        {
            get { return GetPropertyValue<int>("IndexAddressOffset"); }
            set { SetPropertyValue<int>("IndexAddressOffset", value); }
        }

        public int IndexAddressOrigin
        {
            get { return GetPropertyValue<int>("IndexAddressOrigin"); }
            set { SetPropertyValue<int>("IndexAddressOrigin", value); }
        }

        /// <summary>
        /// Typed int like the other flag-like entries, so callers test it against 0 and 1 rather
        /// than true and false.
        /// </summary>
        public int IndexAddressRunsFastInColumns
        {
            get { return GetPropertyValue<int>("IndexAddressRunsFastInColumns"); }
            set { SetPropertyValue<int>("IndexAddressRunsFastInColumns", value); }
        }

        public int IndexAddressStartIndex
        {
            get { return GetPropertyValue<int>("IndexAddressStartIndex"); }
            set { SetPropertyValue<int>("IndexAddressStartIndex", value); }
        }

        /// <summary>
        /// Another int flag: callers compare it with 1 for set and 0 for not set.
        /// </summary>
        public int IsIndexAddressGlobal
        {
            get { return GetPropertyValue<int>("IsIndexAddressGlobal"); }
            set { SetPropertyValue<int>("IsIndexAddressGlobal", value); }
        }

        public int IsIndexAddressed
        {
            get { return GetPropertyValue<int>("IsIndexAddressed"); }
            set { SetPropertyValue<int>("IsIndexAddressed", value); }
        }

        public int IsRectangular
        {
            get { return GetPropertyValue<int>("IsRectangular"); }
            set { SetPropertyValue<int>("IsRectangular", value); }
        }

        public int IsSealed
        {
            get { return GetPropertyValue<int>("IsSealed"); }
            set { SetPropertyValue<int>("IsSealed", value); }
        }

        /// <summary>
        /// The grid size comes from two separate int entries, NumberOfPointsX and NumberOfPointsY.
        /// </summary>
        public int NumberOfPointsX
        {
            get { return GetPropertyValue<int>("NumberOfPointsX"); }
            set { SetPropertyValue<int>("NumberOfPointsX", value); }
        }

        public int NumberOfPointsY
        {
            get { return GetPropertyValue<int>("NumberOfPointsY"); }
            set { SetPropertyValue<int>("NumberOfPointsY", value); }
        }

        public int OffsetShiftEvenRcX
        {
            get { return GetPropertyValue<int>("OffsetShiftEvenRcX"); }
            set { SetPropertyValue<int>("OffsetShiftEvenRcX", value); }
        }

        public int OffsetShiftEvenRcY
        {
            get { return GetPropertyValue<int>("OffsetShiftEvenRcY"); }
            set { SetPropertyValue<int>("OffsetShiftEvenRcY", value); }
        }

        public int OffsetX
        {
            get { return GetPropertyValue<int>("OffsetX"); }
            set { SetPropertyValue<int>("OffsetX", value); }
        }

        public int OffsetY
        {
            get { return GetPropertyValue<int>("OffsetY"); }
            set { SetPropertyValue<int>("OffsetY", value); }
        }

        public int Origin
        {
            get { return GetPropertyValue<int>("Origin"); }
            set { SetPropertyValue<int>("Origin", value); }
        }

        public int PusherTouch
        {
            get { return GetPropertyValue<int>("PusherTouch"); }
            set { SetPropertyValue<int>("PusherTouch", value); }
        }

        public int StartIndexX
        {
            get { return GetPropertyValue<int>("StartIndexX"); }
            set { SetPropertyValue<int>("StartIndexX", value); }
        }

        public int StartIndexY
        {
            get { return GetPropertyValue<int>("StartIndexY"); }
            set { SetPropertyValue<int>("StartIndexY", value); }
        }

        public int Volume
        {
            get { return GetPropertyValue<int>("Volume"); }
            set { SetPropertyValue<int>("Volume", value); }
        }

        public int WellBSF
        {
            get { return GetPropertyValue<int>("WellBSF"); }
            set { SetPropertyValue<int>("WellBSF", value); }
        }
    }

    /// <summary>A reference mark of a custom container: its position and radius.</summary>
    public class CustomContainerDataRefmark : CustomContainerDataBase
    {
        /// <summary>
        /// The positions are ints, while Radius below is a double.
        /// </summary>
        public int PosX
        {
            get { return GetPropertyValue<int>("PosX"); }
            set { SetPropertyValue<int>("PosX", value); }
        }

        public int PosY
        {
            get { return GetPropertyValue<int>("PosY"); }
            set { SetPropertyValue<int>("PosY", value); }
        }

        /// <summary>
        /// The only double entry of both classes, read and written with double as the type
        /// argument.
        /// </summary>
        public double Radius
        {
            get { return GetPropertyValue<double>("Radius"); }
            set { SetPropertyValue<double>("Radius", value); }
        }

        /// <summary>The radius the mark is drawn with.</summary>
        public double RadiusAverage
        {
            // Returns Radius unchanged, with no averaging of its own, and has no setter: setting
            // Radius to 2.5 makes RadiusAverage 2.5.
            get { return Radius; }
        }
    }
}
