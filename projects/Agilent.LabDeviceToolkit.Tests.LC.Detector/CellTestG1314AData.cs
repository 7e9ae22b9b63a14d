using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
	#region DataClasses

	///<summary>
	///Container class for G1314A Cell Test Test Data Definition
	///</summary>
	public class CellTestG1314AData
	{
		#region DataDefinition
		/// <summary>
		/// This container has no Limits or Signals group; pass or fail data is read from result
		/// values alone.
		/// </summary>
		private TestXmlData data;
		public CellTestG1314ATestValues TestValues;
		public CellTestG1314AResultValues ResultValues;
		public CellTestG1314ASteps Steps;
		/// <summary>
		/// Internal construction; all three groups share the passed-in TestXmlData.
		/// </summary>
		internal CellTestG1314AData(TestXmlData data)
		{
			this.data = data;
			TestValues = new CellTestG1314ATestValues(this.data);
			ResultValues = new CellTestG1314AResultValues(this.data);
			Steps = new CellTestG1314ASteps(this.data);
		}
		/// <summary>
		///  This class contains the data of the G1314A Cell Test TestValues
		/// </summary>
		public class CellTestG1314ATestValues
		{
		private TestXmlData data;
        internal CellTestG1314ATestValues(TestXmlData data)
        {
			this.data = data;
		}
		/// <summary>
		/// Name::UnattendedFlag
		/// </summary>
		public DataTestValue UnattendedFlag
		{
			get{
				return data.TestValues["UnattendedFlag"];
			}
		}
		}
		/// <summary>
		///  This class contains the data of the G1314A Cell Test ResultValues
		/// </summary>
		public class CellTestG1314AResultValues
		{
		private TestXmlData data;
        internal CellTestG1314AResultValues(TestXmlData data)
        {
			this.data = data;
		}
		/// <summary>
		/// Name::UnfilteredSample
		/// </summary>
		public DataResultValue UnfilteredSample
		{
			get{
				// Unfiltered readings are stored separately for sample and reference under their
				// own names.
				return data.ResultValues["UnfilteredSample"];
			}
		}
		/// <summary>
		/// Name::UnfilteredReference
		/// </summary>
		public DataResultValue UnfilteredReference
		{
			get{
				return data.ResultValues["UnfilteredReference"];
			}
		}
		/// <summary>
		/// Name::CmdReply
		/// </summary>
		public DataResultValue CmdReply
		{
			get{
				return data.ResultValues["CmdReply"];
			}
		}
		/// <summary>
		/// Name::CellTestResult
		/// </summary>
		public DataResultValue CellTestResult
		{
			get{
				// The test outcome is stored as a result entry alongside the raw command reply, so
				// each can be read on its own.
				return data.ResultValues["CellTestResult"];
			}
		}
		/// <summary>
		/// Name::ActLamp
		/// </summary>
		public DataResultValue ActLamp
		{
			get{
				return data.ResultValues["ActLamp"];
			}
		}
		/// <summary>
		/// Name::CellFlushedFlag
		/// </summary>
		public DataResultValue CellFlushedFlag
		{
			get{
				// CellFlushedFlag is the cell-state flag for this test, where the drift and noise
				// tests use a removed or inserted flag.
				return data.ResultValues["CellFlushedFlag"];
			}
		}
		}
		/// <summary>
		///  This class contains the data of the G1314A Cell Test Steps
		/// </summary>
		public class CellTestG1314ASteps
		{
		private TestXmlData data;
        internal CellTestG1314ASteps(TestXmlData data)
        {
			this.data = data;
		}
		}
		#endregion
}
#endregion
}
