namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// Data that a reply carries beside its text (list, diagnosis or event data).
	/// </summary>
	public interface IAdditionalLabDeviceData
	{
	}
}
