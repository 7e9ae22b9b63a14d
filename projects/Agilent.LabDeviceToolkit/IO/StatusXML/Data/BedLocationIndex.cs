/*
 * Column indexes into each row of a bed-location list record, passed as the parameter index to the
 * record's value getters in that column order.
 */
namespace Agilent.LabDeviceToolkit.IO.StatusXML.Data
{
    internal enum BedLocationIndex
    {
        Tray = 0,
        Rack = 1,
        IsAssociated = 2,
        PayLoadContainerNameKey = 3,
        DatabaseName = 4,
        ContainerNameKey = 5,
        NiceName = 6,
        SerialNumber = 7,
        IsLoadingLocation = 8,
        NameKeyPlateController = 9,
        Rotation = 10,
        NameKeyPlateActual = 11,
        IsWellplateMismatch = 12,
        LocationIndexBackRefToPayLoad = 13,
    }
}
