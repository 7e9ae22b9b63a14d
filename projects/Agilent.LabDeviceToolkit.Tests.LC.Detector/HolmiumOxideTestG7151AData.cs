/*
 * Maps the stored data of a holmium oxide test on a G7151A onto typed properties, each bound to
 * one fixed string key. A single TestXmlData is handed by the constructor to nested accessors for
 * limits, result values, signals and steps. Each getter indexes the matching collection of that
 * data on every call, so values always reflect the current data.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class HolmiumOxideTestG7151AData
    {
    	#region Data Definitions - AUTO GENERATED CODE - DO NOT MODIFY !!
        /// <summary>
        /// Used only to build the accessors; not read again by this class.
        /// </summary>
        private TestXmlData data;
        
        public HolmiumOxideTestG7151ALimits Limits;
        public HolmiumOxideTestG7151AResultValues ResultValues;
        public HolmiumOxideTestG7151ASignals Signals;
        public HolmiumOxideTestG7151ASteps Steps;
        
        /// <summary>
        /// Internal constructor; each accessor gets the same data, and the order in which they are
        /// created has no effect.
        /// </summary>
        internal HolmiumOxideTestG7151AData(TestXmlData data)
        {
        	this.data = data;
        	
            Limits = new HolmiumOxideTestG7151ALimits(this.data);
            ResultValues = new HolmiumOxideTestG7151AResultValues(this.data);
            Signals = new HolmiumOxideTestG7151ASignals(this.data);
            Steps = new HolmiumOxideTestG7151ASteps(this.data);
        }

        public class HolmiumOxideTestG7151ALimits
        {
            TestXmlData data;

			internal HolmiumOxideTestG7151ALimits(TestXmlData data)
        	{
        		this.data = data;
        	}
			
            /// <summary>
            /// Only one limit is exposed for this test, though there are four deviation results
            /// below; how that limit is applied to them is decided outside this file.
            /// </summary>
            public DataLimit HolmiumOxideTestLimit
            {
                get { return data.Limits["HolmiumOxideTestLimit"]; }
            }
        }
        
        public class HolmiumOxideTestG7151AResultValues
        {
            TestXmlData data;
			
			internal HolmiumOxideTestG7151AResultValues(TestXmlData data)
        	{
        		this.data = data;
        	}
			
            /// <summary>
            /// HolmiumDev1 to HolmiumDev4 are four distinct keys read separately; there is no
            /// indexed or collection form, so adding a fifth needs a new property.
            /// </summary>
            public DataResultValue HolmiumDev1
            {
                get { return data.ResultValues["HolmiumDev1"]; }
            }
            public DataResultValue HolmiumDev2
            {
                get { return data.ResultValues["HolmiumDev2"]; }
            }
            public DataResultValue HolmiumDev3
            {
                get { return data.ResultValues["HolmiumDev3"]; }
            }
            public DataResultValue HolmiumDev4
            {
                get { return data.ResultValues["HolmiumDev4"]; }
            }
            /// <summary>
            /// ActVis, ActLamp and Reply use the same keys in all three G7151A classes in this
            /// document, so shared code can read them from any of those tests.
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
        }
        
        public class HolmiumOxideTestG7151ASignals
        {
            TestXmlData data;
			
			internal HolmiumOxideTestG7151ASignals(TestXmlData data)
        	{
        		this.data = data;
        	}
			
            /// <summary>
            /// Five separate signals: one full spectrum plus four whose keys carry numeric suffixes
            /// as they stand. Each key matches its property name exactly.
            /// </summary>
            public DataSignal FilterTestSpectrum
            {
                get { return data.Signals["FilterTestSpectrum"]; }
            }
            public DataSignal Interpolated361
            {
                get { return data.Signals["Interpolated361"]; }
            }
            public DataSignal Interpolated418
            {
                get { return data.Signals["Interpolated418"]; }
            }
            public DataSignal Interpolated453
            {
                get { return data.Signals["Interpolated453"]; }
            }
            public DataSignal Interpolated536
            {
                get { return data.Signals["Interpolated536"]; }
            }
        }
        
        /// <summary>
        /// Holds the data but has no members, so Steps exposes nothing.
        /// </summary>
        public class HolmiumOxideTestG7151ASteps
        {
            TestXmlData data;
			
			internal HolmiumOxideTestG7151ASteps(TestXmlData data)
        	{
        		this.data = data;
        	}
			
        }
        #endregion 
    }
}
