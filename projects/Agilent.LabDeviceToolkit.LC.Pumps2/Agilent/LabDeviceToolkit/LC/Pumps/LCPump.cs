using System.Resources;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Pumps
{
	/// <summary>
	/// Value paris for the server channels
	/// </summary>
	internal class ChannelQuat { public int ChannelA = 0; public int ChannelB = 1; public int ChannelC = 2; public int ChannelD = 3; }
	/// <summary>
	/// Value pairs for the server channels
	/// </summary>
	internal class ChannelSSV { public int ChannelA1 = 0; public int ChannelA2 = 1; public int ChannelB1 = 2; public int ChannelB2 = 3; }
	/// <summary>
	/// Value pairs for the server channels
	/// </summary>
	internal class ChannelNoSSV { public int ChannelA = 0; public int ChannelB = 1; }
}
