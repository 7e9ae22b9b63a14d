/*
 * Presents the stored data of a quick noise test on a G1314A as typed properties keyed by fixed
 * strings. Unlike the G7151A classes, it has an extra accessor for test values, read from the
 * TestValues collection of the data. The constructor passes one TestXmlData to all five accessors,
 * and each getter looks up its key on every call without caching. The G1314D class in this
 * document uses exactly the same keys.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class QuickNoiseTestG1314AData
    {
    	#region Data Definitions - AUTO GENERATED CODE - DO NOT MODIFY !!
        /// <summary>
        /// Used only to construct the accessors; not read afterward.
        /// </summary>
        private TestXmlData data;
        
        public QuickNoiseTestG1314ATestValues TestValues;
        
        public QuickNoiseTestG1314ALimits Limits;
        public QuickNoiseTestG1314AResultValues ResultValues;
        public QuickNoiseTestG1314ASignals Signals;
        public QuickNoiseTestG1314ASteps Steps;
        
        /// <summary>
        /// Internal constructor. TestValues is created first, but none of the accessors depends on
        /// another, so the order has no effect.
        /// </summary>
        internal QuickNoiseTestG1314AData(TestXmlData data)
        {
        	this.data = data;
        	
        	TestValues = new QuickNoiseTestG1314ATestValues(this.data);
        	
            Limits = new QuickNoiseTestG1314ALimits(this.data);
            ResultValues = new QuickNoiseTestG1314AResultValues(this.data);
            Signals = new QuickNoiseTestG1314ASignals(this.data);
            Steps = new QuickNoiseTestG1314ASteps(this.data);
        }

        /// <summary>
        /// Reads from data.TestValues, a collection no other accessor in this class touches.
        /// </summary>
        public class QuickNoiseTestG1314ATestValues
        {
            TestXmlData data;

			internal QuickNoiseTestG1314ATestValues(TestXmlData data)
        	{
        		this.data = data;
        	}
			
			/// <summary>
			/// Returns a DataTestValue rather than a result value; the key matches the property
			/// name.
			/// </summary>
			public DataTestValue UnattendedFlag
            {
                get { return data.TestValues["UnattendedFlag"]; }
            }
        }
        
        public class QuickNoiseTestG1314ALimits
        {
            TestXmlData data;

			internal QuickNoiseTestG1314ALimits(TestXmlData data)
        	{
        		this.data = data;
        	}
			
            /// <summary>
            /// Two limits, one for noise and one for lamp on-time. Each key is the property name,
            /// and renaming one requires editing the string as well.
            /// </summary>
            public DataLimit NoiseTestLimit
            {
                get { return data.Limits["NoiseTestLimit"]; }
            }
            public DataLimit LampOnTimeLimit
            {
                get { return data.Limits["LampOnTimeLimit"]; }
            }
        }
        
        public class QuickNoiseTestG1314AResultValues
        {
            TestXmlData data;
			
			internal QuickNoiseTestG1314AResultValues(TestXmlData data)
        	{
        		this.data = data;
        	}
			
            /// <summary>
            /// Three lamp-time entries and one noise figure, each a stored value; nothing here
            /// compares them against the limits above.
            /// </summary>
            public DataResultValue UVLampTotalTime
            {
                get { return data.ResultValues["UVLampTotalTime"]; }
            }
            public DataResultValue MaxUVLampTotalTime
            {
                get { return data.ResultValues["MaxUVLampTotalTime"]; }
            }
            public DataResultValue UVLampOnTime
            {
                get { return data.ResultValues["UVLampOnTime"]; }
            }
            public DataResultValue NoiseTest_UV_Signal_Noise
            {
                get { return data.ResultValues["NoiseTest_UV_Signal_Noise"]; }
            }
        }
        
        public class QuickNoiseTestG1314ASignals
        {
            TestXmlData data;
			
			internal QuickNoiseTestG1314ASignals(TestXmlData data)
        	{
        		this.data = data;
        	}
			
            /// <summary>
            /// The only signal exposed; its key is NoiseTest_UV_Signal, with the result key
            /// NoiseTest_UV_Signal_Noise built on the same base name.
            /// </summary>
            public DataSignal NoiseTest_UV_Signal
            {
                get { return data.Signals["NoiseTest_UV_Signal"]; }
            }
        }
        
        /// <summary>
        /// Has a data reference but no members, so Steps exposes nothing.
        /// </summary>
        public class QuickNoiseTestG1314ASteps
        {
            TestXmlData data;
			
			internal QuickNoiseTestG1314ASteps(TestXmlData data)
        	{
        		this.data = data;
        	}
			
        }
        #endregion 
    }
}
