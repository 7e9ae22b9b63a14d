/*
 * Exposes one detector intensity test's XML-backed data through typed accessors in five groups:
 * test values, limits, result values, signals and steps. The outer constructor takes a single
 * TestXmlData and passes that same reference to each group object, so every group reads from one
 * shared store. Each property is a read-only getter that indexes one of the store's collections
 * with a string key equal to its own name. The lookup is repeated on every access and the entry is
 * not cached. Construction is internal, so code outside the assembly receives an instance instead
 * of building one.
 */
namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
	public class IntensityTestG4212AData
	{
		/// <summary>
		/// Kept only to hand on to the group objects; the outer class reads nothing from the store
		/// itself.
		/// </summary>
		readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
		
		/// <summary>
		/// The five group fields are public and assignable. The constructor sets each once to a
		/// wrapper over the same store this object holds.
		/// </summary>
		public Agilent.LabDeviceToolkit.Tests.LC.Detector.IntensityTestG4212AData.IntensityTestG4212ATestValues TestValues;
		public Agilent.LabDeviceToolkit.Tests.LC.Detector.IntensityTestG4212AData.IntensityTestG4212ALimits Limits;
		public Agilent.LabDeviceToolkit.Tests.LC.Detector.IntensityTestG4212AData.IntensityTestG4212AResultValues ResultValues;
		public Agilent.LabDeviceToolkit.Tests.LC.Detector.IntensityTestG4212AData.IntensityTestG4212ASignals Signals;
		public Agilent.LabDeviceToolkit.Tests.LC.Detector.IntensityTestG4212AData.IntensityTestG4212ASteps Steps;

		/// <summary>
		/// Neither this constructor nor any group constructor checks for null. A null store is
		/// accepted here and only fails, with a NullReferenceException, when a group property is
		/// first read.
		/// </summary>
		internal IntensityTestG4212AData(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
		{
			// This assignment must run before the group constructors below, which receive
			// this.data. If it ran after them, every group would be built around the field's
			// default of null.
			this.data = data;
			this.TestValues = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.IntensityTestG4212AData.IntensityTestG4212ATestValues(this.data);
			this.Limits = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.IntensityTestG4212AData.IntensityTestG4212ALimits(this.data);
			this.ResultValues = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.IntensityTestG4212AData.IntensityTestG4212AResultValues(this.data);
			this.Signals = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.IntensityTestG4212AData.IntensityTestG4212ASignals(this.data);
			this.Steps = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.IntensityTestG4212AData.IntensityTestG4212ASteps(this.data);
		}
		
		/// <summary>
		/// Wraps the store's TestValues collection and returns DataTestValue entries under four
		/// keys.
		/// </summary>
		public class IntensityTestG4212ATestValues
		{
			readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
			
			internal IntensityTestG4212ATestValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
			{
				this.data = data;
			}
			
			/// <summary>
			/// In this file every key string is identical to its property name. Renaming a property
			/// leaves the lookup unchanged, but editing the string changes which entry is fetched.
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataTestValue UnattendedFlag { get { return this.data.TestValues["UnattendedFlag"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataTestValue DummyCellProductNo { get { return this.data.TestValues["DummyCellProductNo"]; } }
			
			/// <summary>
			/// SupportedCellProductNoA and SupportedCellProductNoB are two independent entries,
			/// each fetched under its own key.
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataTestValue SupportedCellProductNoA { get { return this.data.TestValues["SupportedCellProductNoA"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataTestValue SupportedCellProductNoB { get { return this.data.TestValues["SupportedCellProductNoB"]; } }
			
		}
		
		/// <summary>
		/// Wraps the store's Limits collection as DataLimit entries. There are four Min limits and
		/// three Max limits, the same counts as the IntensityTestMin and IntensityTestMax result
		/// keys. A limit and a result share a name suffix, but no code here links or compares them.
		/// </summary>
		public class IntensityTestG4212ALimits
		{
			readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
			
			internal IntensityTestG4212ALimits(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
			{
				this.data = data;
			}
			
			/// <summary>
			/// Each access indexes data.Limits again, so two reads of one property return whatever
			/// the collection holds at each moment. What happens for an absent key depends on that
			/// collection's indexer.
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataLimit IntensityTestMin1Limit { get { return this.data.Limits["IntensityTestMin1Limit"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataLimit IntensityTestMin2Limit { get { return this.data.Limits["IntensityTestMin2Limit"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataLimit IntensityTestMin3Limit { get { return this.data.Limits["IntensityTestMin3Limit"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataLimit IntensityTestMin4Limit { get { return this.data.Limits["IntensityTestMin4Limit"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataLimit IntensityTestMax1Limit { get { return this.data.Limits["IntensityTestMax1Limit"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataLimit IntensityTestMax2Limit { get { return this.data.Limits["IntensityTestMax2Limit"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataLimit IntensityTestMax3Limit { get { return this.data.Limits["IntensityTestMax3Limit"]; } }
			
		}
		
		/// <summary>
		/// Wraps the store's ResultValues collection as DataResultValue entries. The collection
		/// holds integrals, min and max results, actual values and a reply, cell tag fields, and
		/// lamp tag fields. All of these are looked up by name in the same collection.
		/// </summary>
		public class IntensityTestG4212AResultValues
		{
			readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
			
			internal IntensityTestG4212AResultValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
			{
				this.data = data;
			}
			
			/// <summary>
			/// SpecIntegral and UVIntegral are fetched as separate entries; nothing in this class
			/// derives one from the other.
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue SpecIntegral { get { return this.data.ResultValues["SpecIntegral"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue UVIntegral { get { return this.data.ResultValues["UVIntegral"]; } }
			
			/// <summary>
			/// Min results run from 1 to 4 and Max results from 1 to 3, matching the limit keys
			/// above by name only.
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue IntensityTestMin1 { get { return this.data.ResultValues["IntensityTestMin1"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue IntensityTestMin2 { get { return this.data.ResultValues["IntensityTestMin2"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue IntensityTestMin3 { get { return this.data.ResultValues["IntensityTestMin3"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue IntensityTestMin4 { get { return this.data.ResultValues["IntensityTestMin4"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue IntensityTestMax1 { get { return this.data.ResultValues["IntensityTestMax1"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue IntensityTestMax2 { get { return this.data.ResultValues["IntensityTestMax2"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue IntensityTestMax3 { get { return this.data.ResultValues["IntensityTestMax3"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue ActVis { get { return this.data.ResultValues["ActVis"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue ActLamp { get { return this.data.ResultValues["ActLamp"]; } }
			
			/// <summary>
			/// The ActLamp and Reply keys also appear in the G4284A data class. Each instance reads
			/// them from its own store, so the two share entries only if they are built over the
			/// same TestXmlData.
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Reply { get { return this.data.ResultValues["Reply"]; } }
			
			/// <summary>
			/// The CellTag keys, together with CellName, are plain lookups. Their types and formats
			/// come from the store, not from this class.
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellInsertedFlag { get { return this.data.ResultValues["CellInsertedFlag"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagMonitoring { get { return this.data.ResultValues["CellTagMonitoring"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagAvailable { get { return this.data.ResultValues["CellTagAvailable"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagDescription { get { return this.data.ResultValues["CellTagDescription"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagProductNo { get { return this.data.ResultValues["CellTagProductNo"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagSerialNo { get { return this.data.ResultValues["CellTagSerialNo"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagProductionDate { get { return this.data.ResultValues["CellTagProductionDate"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagOperationalParameter { get { return this.data.ResultValues["CellTagOperationalParameter"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagPathLength { get { return this.data.ResultValues["CellTagPathLength"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagVolume { get { return this.data.ResultValues["CellTagVolume"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagMaxPressure { get { return this.data.ResultValues["CellTagMaxPressure"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagTestDate { get { return this.data.ResultValues["CellTagTestDate"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellName { get { return this.data.ResultValues["CellName"]; } }
			
			/// <summary>
			/// These LampTag keys are the same eleven names that LampTagsData exposes. Either class
			/// returns the same-named entries from whichever store it wraps.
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
			
			/// <summary>
			/// LampType and LampTypeReply are distinct keys. The reply is stored as its own entry
			/// and is not computed from LampType.
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampType { get { return this.data.ResultValues["LampType"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTypeReply { get { return this.data.ResultValues["LampTypeReply"]; } }
			
		}
		
		/// <summary>
		/// Wraps the store's Signals collection as DataSignal entries; the two spectra are fetched
		/// under separate keys.
		/// </summary>
		public class IntensityTestG4212ASignals
		{
			readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
			
			internal IntensityTestG4212ASignals(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
			{
				this.data = data;
			}
			
			/// <summary>
			/// This key string is spelled differently from the G4284A class's spectrum key. Each
			/// lookup matches only an entry stored under exactly its own spelling.
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataSignal InsityTestSpectrum { get { return this.data.Signals["InsityTestSpectrum"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataSignal InsityTestSpectrumFull { get { return this.data.Signals["InsityTestSpectrumFull"]; } }
			
		}
		
		/// <summary>
		/// Holds the shared store but exposes no properties. It only completes the five groups that
		/// the outer constructor builds.
		/// </summary>
		public class IntensityTestG4212ASteps
		{
			readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
			
			internal IntensityTestG4212ASteps(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
			{
				this.data = data;
			}
			
		}
		
	}
	
}
