/*
 * Exposes the stored data of an intensity test on a G7151A as typed properties, each reading one
 * fixed key from a shared TestXmlData. The constructor gives that same data to accessors for
 * limits, result values, signals and steps. Besides the intensity figures, the result values
 * include identification entries for the cell and the lamp. Every getter indexes the underlying
 * collection on each call, with no caching, so reads always see the data's current state. A
 * property can only resolve if the data holds an entry under that exact key, and each key here
 * equals its property name.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class IntensityTestG7151AData
    {
    	#region Data Definitions - AUTO GENERATED CODE - DO NOT MODIFY !!
        /// <summary>
        /// Kept just long enough to construct the accessors; this class does not read it later.
        /// </summary>
        private TestXmlData data;
        
        public IntensityTestG7151ALimits Limits;
        public IntensityTestG7151AResultValues ResultValues;
        public IntensityTestG7151ASignals Signals;
        public IntensityTestG7151ASteps Steps;
        
        /// <summary>
        /// Internal, so only this assembly creates instances. The four accessors share one data
        /// instance and are independent of one another, so reordering these lines changes nothing.
        /// </summary>
        internal IntensityTestG7151AData(TestXmlData data)
        {
        	this.data = data;
        	
            Limits = new IntensityTestG7151ALimits(this.data);
            ResultValues = new IntensityTestG7151AResultValues(this.data);
            Signals = new IntensityTestG7151ASignals(this.data);
            Steps = new IntensityTestG7151ASteps(this.data);
        }

        /// <summary>
        /// Six limits: Min1 to Min4, but only Max1 and Max3. Each one has a result value of the
        /// same base name in IntensityTestG7151AResultValues, so adding a limit usually means
        /// adding its matching result property too.
        /// </summary>
        public class IntensityTestG7151ALimits
        {
            TestXmlData data;

			internal IntensityTestG7151ALimits(TestXmlData data)
        	{
        		this.data = data;
        	}
			
            /// <summary>
            /// Key and property name are identical; a renamed property keeps its old key unless the
            /// string is edited as well.
            /// </summary>
            public DataLimit IntensityTestMin1Limit
            {
                get { return data.Limits["IntensityTestMin1Limit"]; }
            }
            public DataLimit IntensityTestMin2Limit
            {
                get { return data.Limits["IntensityTestMin2Limit"]; }
            }
            public DataLimit IntensityTestMin3Limit
            {
                get { return data.Limits["IntensityTestMin3Limit"]; }
            }
            public DataLimit IntensityTestMin4Limit
            {
                get { return data.Limits["IntensityTestMin4Limit"]; }
            }
            public DataLimit IntensityTestMax1Limit
            {
                get { return data.Limits["IntensityTestMax1Limit"]; }
            }
            public DataLimit IntensityTestMax3Limit
            {
                get { return data.Limits["IntensityTestMax3Limit"]; }
            }
        }
        
        public class IntensityTestG7151AResultValues
        {
            TestXmlData data;
			
			internal IntensityTestG7151AResultValues(TestXmlData data)
        	{
        		this.data = data;
        	}
			
            /// <summary>
            /// Two integral results stored as plain entries; nothing here calculates them from the
            /// spectra below.
            /// </summary>
            public DataResultValue SpecIntegral
            {
                get { return data.ResultValues["SpecIntegral"]; }
            }
            public DataResultValue UVIntegral
            {
                get { return data.ResultValues["UVIntegral"]; }
            }
            /// <summary>
            /// These six result keys mirror the six limit keys above minus the Limit suffix,
            /// including the same gaps at Max2 and Max4.
            /// </summary>
            public DataResultValue IntensityTestMin1
            {
                get { return data.ResultValues["IntensityTestMin1"]; }
            }
            public DataResultValue IntensityTestMin2
            {
                get { return data.ResultValues["IntensityTestMin2"]; }
            }
            public DataResultValue IntensityTestMin3
            {
                get { return data.ResultValues["IntensityTestMin3"]; }
            }
            public DataResultValue IntensityTestMin4
            {
                get { return data.ResultValues["IntensityTestMin4"]; }
            }
            public DataResultValue IntensityTestMax1
            {
                get { return data.ResultValues["IntensityTestMax1"]; }
            }
            public DataResultValue IntensityTestMax3
            {
                get { return data.ResultValues["IntensityTestMax3"]; }
            }
            /// <summary>
            /// ActVis, ActLamp and Reply use the same keys in the dark-current and holmium oxide
            /// classes of this document.
            /// </summary>
            public DataResultValue ActVis
            {
                get { return data.ResultValues["ActVis"]; }
            }
            public DataResultValue ActLamp
            {
                get { return data.ResultValues["ActLamp"]; }
            }
            public DataResultValue Reply
            {
                get { return data.ResultValues["Reply"]; }
            }
            /// <summary>
            /// CellInsertedFlag and the CellTag entries are read one key at a time. No object
            /// groups them, so code that needs the whole cell record reads each property in turn.
            /// </summary>
            public DataResultValue CellInsertedFlag
            {
                get { return data.ResultValues["CellInsertedFlag"]; }
            }
            public DataResultValue CellTagMonitoring
            {
                get { return data.ResultValues["CellTagMonitoring"]; }
            }
            public DataResultValue CellTagAvailable
            {
                get { return data.ResultValues["CellTagAvailable"]; }
            }
            /// <summary>
            /// CellTagDescription has no LampTag counterpart, while the lamp side adds lifetime,
            /// ignition, burn-time and test-value entries. The two tag groups are therefore not
            /// interchangeable.
            /// </summary>
            public DataResultValue CellTagDescription
            {
                get { return data.ResultValues["CellTagDescription"]; }
            }
            public DataResultValue CellTagProductNo
            {
                get { return data.ResultValues["CellTagProductNo"]; }
            }
            public DataResultValue CellTagSerialNo
            {
                get { return data.ResultValues["CellTagSerialNo"]; }
            }
            public DataResultValue CellTagProductionDate
            {
                get { return data.ResultValues["CellTagProductionDate"]; }
            }
            public DataResultValue CellTagOperationalParameter
            {
                get { return data.ResultValues["CellTagOperationalParameter"]; }
            }
            public DataResultValue CellTagPathLength
            {
                get { return data.ResultValues["CellTagPathLength"]; }
            }
            public DataResultValue CellTagVolume
            {
                get { return data.ResultValues["CellTagVolume"]; }
            }
            public DataResultValue CellTagMaxPressure
            {
                get { return data.ResultValues["CellTagMaxPressure"]; }
            }
            public DataResultValue CellTagTestDate
            {
                get { return data.ResultValues["CellTagTestDate"]; }
            }
            /// <summary>
            /// LampTag entries follow the same per-key pattern as the CellTag entries above, each a
            /// separate lookup in ResultValues.
            /// </summary>
            public DataResultValue LampTagMonitoring
            {
                get { return data.ResultValues["LampTagMonitoring"]; }
            }
            public DataResultValue LampTagAvailable
            {
                get { return data.ResultValues["LampTagAvailable"]; }
            }
            public DataResultValue LampTagProductNo
            {
                get { return data.ResultValues["LampTagProductNo"]; }
            }
            public DataResultValue LampTagSerialNo
            {
                get { return data.ResultValues["LampTagSerialNo"]; }
            }
            public DataResultValue LampTagProductionDate
            {
                get { return data.ResultValues["LampTagProductionDate"]; }
            }
            public DataResultValue LampTagOperationalParameter
            {
                get { return data.ResultValues["LampTagOperationalParameter"]; }
            }
            public DataResultValue LampTagMinLifetime
            {
                get { return data.ResultValues["LampTagMinLifetime"]; }
            }
            public DataResultValue LampTagIgnitions
            {
                get { return data.ResultValues["LampTagIgnitions"]; }
            }
            public DataResultValue LampTagBurnTime
            {
                get { return data.ResultValues["LampTagBurnTime"]; }
            }
            public DataResultValue LampTagTestDate
            {
                get { return data.ResultValues["LampTagTestDate"]; }
            }
            public DataResultValue LampTagTestValue
            {
                get { return data.ResultValues["LampTagTestValue"]; }
            }
            /// <summary>
            /// LampType and LampTypeReply are two separate entries; this class does not relate one
            /// to the other.
            /// </summary>
            public DataResultValue LampType
            {
                get { return data.ResultValues["LampType"]; }
            }
            public DataResultValue LampTypeReply
            {
                get { return data.ResultValues["LampTypeReply"]; }
            }
        }
        
        /// <summary>
        /// Two spectra under separate keys. The lookup succeeds only if the data stores them under
        /// exactly these spellings, which match the property names.
        /// </summary>
        public class IntensityTestG7151ASignals
        {
            TestXmlData data;
			
			internal IntensityTestG7151ASignals(TestXmlData data)
        	{
        		this.data = data;
        	}
			
            public DataSignal InsityTestSpectrum
            {
                get { return data.Signals["InsityTestSpectrum"]; }
            }
            /// <summary>
            /// A second spectrum under its own key; it is not derived from InsityTestSpectrum here.
            /// </summary>
            public DataSignal InsityTestSpectrumFull
            {
                get { return data.Signals["InsityTestSpectrumFull"]; }
            }
        }
        
        /// <summary>
        /// Stores the data but exposes no property, so Steps offers no step entries.
        /// </summary>
        public class IntensityTestG7151ASteps
        {
            TestXmlData data;
			
			internal IntensityTestG7151ASteps(TestXmlData data)
        	{
        		this.data = data;
        	}
			
        }
        #endregion 
    }
}
