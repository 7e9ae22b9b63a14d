/*
 * Enumerations for graph scaling behavior and the global header's display modes.
 */
namespace Agilent.LabDeviceToolkit.Windows.Forms
{
	public enum GraphScaleMode
	{
		AutoScale,
		Fixed,
		ScrollingRange
	}

	public enum LdtGlobalHeaderMode
	{
		Configuration,
		Test,
		Viewer
	}
}
