namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
}
