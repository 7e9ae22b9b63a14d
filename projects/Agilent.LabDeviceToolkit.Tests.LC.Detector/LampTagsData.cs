/*
 * Wraps the lamp tag entries of an XML-backed test result. The internal constructor keeps one
 * TestXmlData and builds a result-value group and a step group over that same instance. Each
 * result property fetches from data.ResultValues the entry keyed by its own name on every access,
 * without caching.
 */
namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
	public class LampTagsData
	{
		readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
		
		public Agilent.LabDeviceToolkit.Tests.LC.Detector.LampTagsData.LampTagsResultValues ResultValues;
		public Agilent.LabDeviceToolkit.Tests.LC.Detector.LampTagsData.LampTagsSteps Steps;

		internal LampTagsData(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
		{
			// Set before the groups are built, because both group constructors receive this.data.
			this.data = data;
			this.ResultValues = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.LampTagsData.LampTagsResultValues(this.data);
			this.Steps = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.LampTagsData.LampTagsSteps(this.data);
		}
		
		/// <summary>
		/// The eleven keys here match the LampTag keys in the G4212A intensity data. Both classes
		/// return same-named entries from whichever store they wrap.
		/// </summary>
		public class LampTagsResultValues
		{
			readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
			
			internal LampTagsResultValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
			{
				this.data = data;
			}
			
			/// <summary>
			/// Each key string must match an entry name in the store exactly. The property name
			/// itself plays no part in the lookup.
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagMonitoring { get { return this.data.ResultValues["LampTagMonitoring"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagAvailable { get { return this.data.ResultValues["LampTagAvailable"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagProductNo { get { return this.data.ResultValues["LampTagProductNo"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagSerialNo { get { return this.data.ResultValues["LampTagSerialNo"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagProductionDate { get { return this.data.ResultValues["LampTagProductionDate"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagOperationalParameter { get { return this.data.ResultValues["LampTagOperationalParameter"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagMinLifetime { get { return this.data.ResultValues["LampTagMinLifetime"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagIgnitions { get { return this.data.ResultValues["LampTagIgnitions"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagBurnTime { get { return this.data.ResultValues["LampTagBurnTime"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagTestDate { get { return this.data.ResultValues["LampTagTestDate"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagTestValue { get { return this.data.ResultValues["LampTagTestValue"]; } }
			
		}
		
		/// <summary>
		/// Holds the shared store but defines no properties.
		/// </summary>
		public class LampTagsSteps
		{
			readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
			
			internal LampTagsSteps(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
			{
				this.data = data;
			}
			
		}
		
	}
	
}
