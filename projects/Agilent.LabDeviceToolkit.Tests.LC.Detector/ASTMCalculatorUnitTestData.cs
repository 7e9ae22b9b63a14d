// This file is auto-generated.  Do not edit it.
// Generated at 6/26/2018 4:28:53 PM
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
				public class ASTMCalculatorUnitTestData
	{

		private TestXmlData data;
		public ASTMCalculatorUnitTestResultValues ResultValues;
		public ASTMCalculatorUnitTestSignals Signals;
		public ASTMCalculatorUnitTestTables Tables;
		public ASTMCalculatorUnitTestSteps Steps;
	
		internal ASTMCalculatorUnitTestData(TestXmlData data)
		{
			this.data = data;
			ResultValues = new ASTMCalculatorUnitTestResultValues(this.data);
			Signals = new ASTMCalculatorUnitTestSignals(this.data);
			Tables = new ASTMCalculatorUnitTestTables(this.data);
			Steps = new ASTMCalculatorUnitTestSteps(this.data);
		}
		public class ASTMCalculatorUnitTestResultValues
		{
			private TestXmlData data;
			internal ASTMCalculatorUnitTestResultValues(TestXmlData data)
			{
				this.data = data;
			}
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue AnalysisDataWindowA { get {return data.ResultValues["AnalysisDataWindowA"];} }
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue TimeIntervalA { get {return data.ResultValues["TimeIntervalA"];} }
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue DriftDataWindowSizeA { get {return data.ResultValues["DriftDataWindowSizeA"];} }
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NoiseDataWindowSizeA { get {return data.ResultValues["NoiseDataWindowSizeA"];} }
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue AnalysisDataWindowB { get {return data.ResultValues["AnalysisDataWindowB"];} }
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue TimeIntervalB { get {return data.ResultValues["TimeIntervalB"];} }
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue DriftDataWindowSizeB { get {return data.ResultValues["DriftDataWindowSizeB"];} }
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NoiseDataWindowSizeB { get {return data.ResultValues["NoiseDataWindowSizeB"];} }
		}

		public class ASTMCalculatorUnitTestSignals
		{
			private TestXmlData data;
			internal ASTMCalculatorUnitTestSignals(TestXmlData data)
			{
				this.data = data;
			}
			public Agilent.LabDeviceToolkit.LC.Data.DataSignal Signal { get {return data.Signals["Signal"];} }
		}

		public class ASTMCalculatorUnitTestTables
		{
			private TestXmlData data;
			internal ASTMCalculatorUnitTestTables(TestXmlData data)
			{
				this.data = data;
			}
			public Agilent.LabDeviceToolkit.LC.Data.DataTable ResultTable1 { get {return data.Tables["ResultTable1"];} }
			public Agilent.LabDeviceToolkit.LC.Data.DataTable ResultTable2 { get {return data.Tables["ResultTable2"];} }
		}

		public class ASTMCalculatorUnitTestSteps
		{
			private TestXmlData data;
			internal ASTMCalculatorUnitTestSteps(TestXmlData data)
			{
				this.data = data;
			}
		}

	}
}
