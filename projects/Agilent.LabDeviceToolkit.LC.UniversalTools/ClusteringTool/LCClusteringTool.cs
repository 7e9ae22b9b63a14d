/*
 * Registers LCClusteringToolUI as the user control that the base tool shows for modules whose type
 * names match the given pattern.
 */
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Common;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ClusteringTool
{
	public class LCClusteringTool : LCToolBase
	{
		/// <summary>
		/// Creates a new LCClusteringTool.
		/// </summary>
		public LCClusteringTool() : base()
		{
			this.MapModuleTypeNamesToUserControl("[GK]", typeof(LCClusteringToolUI) );
		}
	}
}
