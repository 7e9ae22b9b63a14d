using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
	#region DataClasses

	///<summary>
	///Container class for Cell Tags Test Test Data Definition
	///</summary>
	public class CellTagsData
	{
		#region DataDefinition
		/// <summary>
		/// This container has no TestValues, Limits or Signals; it exposes only result values and
		/// steps.
		/// </summary>
		private TestXmlData data;
		public CellTagsResultValues ResultValues;
		public CellTagsSteps Steps;
		/// <summary>
		/// Internal so only this assembly creates it. Both groups wrap the same TestXmlData passed
		/// in here.
		/// </summary>
		internal CellTagsData(TestXmlData data)
		{
			this.data = data;
			ResultValues = new CellTagsResultValues(this.data);
			Steps = new CellTagsSteps(this.data);
		}
		/// <summary>
		///  This class contains the data of the Cell Tags Test ResultValues
		/// </summary>
		public class CellTagsResultValues
		{
		private TestXmlData data;
        internal CellTagsResultValues(TestXmlData data)
        {
			this.data = data;
		}
		/// <summary>
		/// Name::CellTagMonitoring
		/// </summary>
		public DataResultValue CellTagMonitoring
		{
			get{
				// Each access looks the name up again in ResultValues, so the value returned
				// reflects the data at the time of the call.
				return data.ResultValues["CellTagMonitoring"];
			}
		}
		/// <summary>
		/// Name::CellTagAvailable
		/// </summary>
		public DataResultValue CellTagAvailable
		{
			get{
				// These entry names match the CellTag results of the G4212A drift and noise test,
				// so both tests use the same keys.
				return data.ResultValues["CellTagAvailable"];
			}
		}
		/// <summary>
		/// Name::CellTagDescription
		/// </summary>
		public DataResultValue CellTagDescription
		{
			get{
				return data.ResultValues["CellTagDescription"];
			}
		}
		/// <summary>
		/// Name::CellTagProductNo
		/// </summary>
		public DataResultValue CellTagProductNo
		{
			get{
				return data.ResultValues["CellTagProductNo"];
			}
		}
		/// <summary>
		/// Name::CellTagSerialNo
		/// </summary>
		public DataResultValue CellTagSerialNo
		{
			get{
				return data.ResultValues["CellTagSerialNo"];
			}
		}
		/// <summary>
		/// Name::CellTagProductionDate
		/// </summary>
		public DataResultValue CellTagProductionDate
		{
			get{
				return data.ResultValues["CellTagProductionDate"];
			}
		}
		/// <summary>
		/// Name::CellTagOperationalParameter
		/// </summary>
		public DataResultValue CellTagOperationalParameter
		{
			get{
				return data.ResultValues["CellTagOperationalParameter"];
			}
		}
		/// <summary>
		/// Name::CellTagPathLength
		/// </summary>
		public DataResultValue CellTagPathLength
		{
			get{
				return data.ResultValues["CellTagPathLength"];
			}
		}
		/// <summary>
		/// Name::CellTagVolume
		/// </summary>
		public DataResultValue CellTagVolume
		{
			get{
				return data.ResultValues["CellTagVolume"];
			}
		}
		/// <summary>
		/// Name::CellTagMaxPressure
		/// </summary>
		public DataResultValue CellTagMaxPressure
		{
			get{
				return data.ResultValues["CellTagMaxPressure"];
			}
		}
		/// <summary>
		/// Name::CellTagTestDate
		/// </summary>
		public DataResultValue CellTagTestDate
		{
			get{
				return data.ResultValues["CellTagTestDate"];
			}
		}
		/// <summary>
		/// Name::CellName
		/// </summary>
		public DataResultValue CellName
		{
			get{
				// CellName has no CellTag prefix, but it is listed with the tag results in both
				// this test and the G4212A test.
				return data.ResultValues["CellName"];
			}
		}
		}
		/// <summary>
		///  This class contains the data of the Cell Tags Test Steps
		/// </summary>
		public class CellTagsSteps
		{
		private TestXmlData data;
        internal CellTagsSteps(TestXmlData data)
        {
			// Steps exposes nothing beyond holding the data.
			this.data = data;
		}
		}
		#endregion
}
#endregion
}
