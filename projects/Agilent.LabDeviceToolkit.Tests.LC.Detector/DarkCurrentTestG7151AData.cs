/*
 * Gives callers named, typed access to the stored data of a dark-current test on a G7151A. The
 * constructor passes one TestXmlData to four nested accessors, for limits, result values, signals
 * and steps. Each accessor property then looks its entry up by a fixed string key in the matching
 * collection of that data. Nothing is cached, so every read is a fresh lookup against the data as
 * it stands at that moment.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class DarkCurrentTestG7151AData
    {
    	#region Data Definitions - AUTO GENERATED CODE - DO NOT MODIFY !!
        /// <summary>
        /// Only passed on to the accessors; this class reads nothing from it after construction.
        /// </summary>
        private TestXmlData data;
        
        public DarkCurrentTestG7151ALimits Limits;
        public DarkCurrentTestG7151AResultValues ResultValues;
        public DarkCurrentTestG7151ASignals Signals;
        public DarkCurrentTestG7151ASteps Steps;
        
        /// <summary>
        /// Internal, so only this assembly can build one. All four accessors receive the same data
        /// and none depends on another, so their creation order carries no meaning.
        /// </summary>
        internal DarkCurrentTestG7151AData(TestXmlData data)
        {
        	this.data = data;
        	
            Limits = new DarkCurrentTestG7151ALimits(this.data);
            ResultValues = new DarkCurrentTestG7151AResultValues(this.data);
            Signals = new DarkCurrentTestG7151ASignals(this.data);
            Steps = new DarkCurrentTestG7151ASteps(this.data);
        }

        public class DarkCurrentTestG7151ALimits
        {
            TestXmlData data;

			internal DarkCurrentTestG7151ALimits(TestXmlData data)
        	{
        		this.data = data;
        	}
			
            /// <summary>
            /// Every key string in this file equals its property name. Renaming a property does not
            /// change its key, so the two must be kept in step by hand.
            /// </summary>
            public DataLimit DarkCurrentTestLimit
            {
                get { return data.Limits["DarkCurrentTestLimit"]; }
            }
        }
        
        public class DarkCurrentTestG7151AResultValues
        {
            TestXmlData data;
			
			internal DarkCurrentTestG7151AResultValues(TestXmlData data)
        	{
        		this.data = data;
        	}
			
            /// <summary>
            /// These six statistics are separate stored entries; nothing here computes them, so
            /// each holds whatever the data source put under its key.
            /// </summary>
            public DataResultValue DarkCurrentAvg
            {
                get { return data.ResultValues["DarkCurrentAvg"]; }
            }
            public DataResultValue DarkCurrentMin
            {
                get { return data.ResultValues["DarkCurrentMin"]; }
            }
            public DataResultValue DarkCurrentMax
            {
                get { return data.ResultValues["DarkCurrentMax"]; }
            }
            public DataResultValue DarkCurrentSlope
            {
                get { return data.ResultValues["DarkCurrentSlope"]; }
            }
            public DataResultValue DarkCurrentIntercept
            {
                get { return data.ResultValues["DarkCurrentIntercept"]; }
            }
            public DataResultValue DarkCurrentMSE
            {
                get { return data.ResultValues["DarkCurrentMSE"]; }
            }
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
        
        public class DarkCurrentTestG7151ASignals
        {
            TestXmlData data;
			
			internal DarkCurrentTestG7151ASignals(TestXmlData data)
        	{
        		this.data = data;
        	}
			
            public DataSignal DarkCurrentSpectrum
            {
                get { return data.Signals["DarkCurrentSpectrum"]; }
            }
        }
        
        /// <summary>
        /// Keeps the data but exposes no property, so Steps gives no access to any step entry.
        /// </summary>
        public class DarkCurrentTestG7151ASteps
        {
            TestXmlData data;
			
			internal DarkCurrentTestG7151ASteps(TestXmlData data)
        	{
        		this.data = data;
        	}
			
        }
        #endregion 
    }
}
