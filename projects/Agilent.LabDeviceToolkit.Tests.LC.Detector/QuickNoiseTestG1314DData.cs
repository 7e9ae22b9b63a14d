/*
 * Maps the stored data of a quick noise test on a G1314D to typed properties, each reading one
 * fixed string key. The constructor passes a single TestXmlData to five accessors: test values,
 * limits, result values, signals and steps. Each getter indexes its collection afresh on every
 * call, so nothing is cached. The key set is identical to the G1314A class in this document, so
 * data holding those keys resolves under either class.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class QuickNoiseTestG1314DData
    {
    	#region Data Definitions - AUTO GENERATED CODE - DO NOT MODIFY !!
        /// <summary>
        /// Only handed to the accessors; this class does not use it after construction.
        /// </summary>
        private TestXmlData data;
        
        public QuickNoiseTestG1314DTestValues TestValues;
        
        public QuickNoiseTestG1314DLimits Limits;
        public QuickNoiseTestG1314DResultValues ResultValues;
        public QuickNoiseTestG1314DSignals Signals;
        public QuickNoiseTestG1314DSteps Steps;
        
        /// <summary>
        /// Internal, so only this assembly can create it. All accessors share the same data and are
        /// independent, so their creation order is irrelevant.
        /// </summary>
        internal QuickNoiseTestG1314DData(TestXmlData data)
        {
        	this.data = data;
        	
        	TestValues = new QuickNoiseTestG1314DTestValues(this.data);
        	
            Limits = new QuickNoiseTestG1314DLimits(this.data);
            ResultValues = new QuickNoiseTestG1314DResultValues(this.data);
            Signals = new QuickNoiseTestG1314DSignals(this.data);
            Steps = new QuickNoiseTestG1314DSteps(this.data);
        }

        /// <summary>
        /// The sole accessor over data.TestValues; the others read limits, result values and
        /// signals.
        /// </summary>
        public class QuickNoiseTestG1314DTestValues
        {
            TestXmlData data;

			internal QuickNoiseTestG1314DTestValues(TestXmlData data)
        	{
        		this.data = data;
        	}
			
			/// <summary>
			/// Typed as DataTestValue. Its key equals the property name, so a rename needs a
			/// matching edit to the string.
			/// </summary>
			public DataTestValue UnattendedFlag
            {
                get { return data.TestValues["UnattendedFlag"]; }
            }
        }
        
        public class QuickNoiseTestG1314DLimits
        {
            TestXmlData data;

			internal QuickNoiseTestG1314DLimits(TestXmlData data)
        	{
        		this.data = data;
        	}
			
            /// <summary>
            /// The noise limit and the lamp on-time limit are separate keys; pairing each with a
            /// result value is left to the caller.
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
        
        public class QuickNoiseTestG1314DResultValues
        {
            TestXmlData data;
			
			internal QuickNoiseTestG1314DResultValues(TestXmlData data)
        	{
        		this.data = data;
        	}
			
            /// <summary>
            /// Lamp time figures and the noise value are independent lookups; this class performs
            /// no calculation or check on them.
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
        
        public class QuickNoiseTestG1314DSignals
        {
            TestXmlData data;
			
			internal QuickNoiseTestG1314DSignals(TestXmlData data)
        	{
        		this.data = data;
        	}
			
            /// <summary>
            /// One UV signal; the noise result above shares its base key name with a _Noise suffix.
            /// </summary>
            public DataSignal NoiseTest_UV_Signal
            {
                get { return data.Signals["NoiseTest_UV_Signal"]; }
            }
        }
        
        /// <summary>
        /// Stores the data but declares no properties, so Steps gives no access to step entries.
        /// </summary>
        public class QuickNoiseTestG1314DSteps
        {
            TestXmlData data;
			
			internal QuickNoiseTestG1314DSteps(TestXmlData data)
        	{
        		this.data = data;
        	}
			
        }
        #endregion 
    }
}
