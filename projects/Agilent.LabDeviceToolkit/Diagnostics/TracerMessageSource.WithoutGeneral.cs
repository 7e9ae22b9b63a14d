/*
 * Names the three message sources that Tracer maps to filter types.
 */
namespace Agilent.LabDeviceToolkit.Diagnostics
{
	public enum TracerMessageSource
	{
		Communication,
		Framework,
		Plugins
	}
}
