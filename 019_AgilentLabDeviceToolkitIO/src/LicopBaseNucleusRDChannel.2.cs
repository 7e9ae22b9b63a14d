namespace Agilent.LabDeviceToolkit.IO
{
}
