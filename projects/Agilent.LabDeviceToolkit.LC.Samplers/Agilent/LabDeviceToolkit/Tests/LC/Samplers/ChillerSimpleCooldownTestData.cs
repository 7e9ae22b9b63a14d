/*
 * Gives typed, named access to one chiller cooldown test's data held in a TestXmlData: a limit,
 * result values and signals, each read by a fixed string key. The outer constructor hands the same
 * TestXmlData instance to three nested wrapper classes, so all of them read one shared store. It
 * then passes itself to LC_EnhancedProcedure.CheckGeneratedDataClass once every wrapper is in
 * place. Each property looks up its entry again on every read instead of caching it, so it
 * reflects the collection's current contents.
 */
using Agilent.LabDeviceToolkit.LC.Data;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Tests.LC.Samplers  
{
    public class ChillerSimpleCooldownTestData
    {
		private TestXmlData data;
		
        public ChillerSimpleCooldownTestLimits Limits;
        public ChillerSimpleCooldownTestResultValues ResultValues;
        public ChillerSimpleCooldownTestSignals Signals;
		
        /// <summary>
        /// Internal, so only code in the same assembly can build this wrapper around a TestXmlData.
        /// </summary>
        internal ChillerSimpleCooldownTestData(TestXmlData data)
        { 
            this.data = data;
            this.Limits = new ChillerSimpleCooldownTestLimits(this.data);
            this.ResultValues = new ChillerSimpleCooldownTestResultValues(this.data);
            this.Signals = new ChillerSimpleCooldownTestSignals(this.data);

			// Runs after all three assignments so the check receives an instance whose Limits,
			// ResultValues and Signals are already set; moving it earlier would pass those fields
			// as null.
			LC_EnhancedProcedure.CheckGeneratedDataClass(this);
        }

        public class ChillerSimpleCooldownTestLimits
        { 
            private TestXmlData data;

            internal ChillerSimpleCooldownTestLimits(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// The same key HeaterResistance is also used under ResultValues below; the two
            /// properties read different collections of the shared data and return separate
            /// objects.
            /// </summary>
            public DataLimit HeaterResistance { get { return this.data.Limits["HeaterResistance"]; } }
        }
        
        public class ChillerSimpleCooldownTestResultValues
        { 
            private TestXmlData data;

            internal ChillerSimpleCooldownTestResultValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// The property name and the key string are independent, so renaming a property leaves
            /// the entry it reads unchanged; the key must match the entry name in the ResultValues
            /// collection.
            /// </summary>
            public DataResultValue Status { get { return this.data.ResultValues["Status"]; } }
            public DataResultValue MaxTestDuration { get { return this.data.ResultValues["MaxTestDuration"]; } }
            public DataResultValue CondenserTargetTemperatureDifference { get { return this.data.ResultValues["CondenserTargetTemperatureDifference"]; } }
            public DataResultValue CondenserStartTemperature { get { return this.data.ResultValues["CondenserStartTemperature"]; } }
            public DataResultValue CondenserTargetTemperature { get { return this.data.ResultValues["CondenserTargetTemperature"]; } }
            public DataResultValue CondenserTargetTemperatureReachedTime { get { return this.data.ResultValues["CondenserTargetTemperatureReachedTime"]; } }
            public DataResultValue CoolerSerialNumber { get { return this.data.ResultValues["CoolerSerialNumber"]; } }
            public DataResultValue CoolerPartNumber { get { return this.data.ResultValues["CoolerPartNumber"]; } }
            public DataResultValue CoolerRevision { get { return this.data.ResultValues["CoolerRevision"]; } }
            public DataResultValue PT1000Temperature { get { return this.data.ResultValues["PT1000Temperature"]; } }
            public DataResultValue HeaterResistance { get { return this.data.ResultValues["HeaterResistance"]; } }
        }
        
        public class ChillerSimpleCooldownTestSignals
        { 
            private TestXmlData data;

            internal ChillerSimpleCooldownTestSignals(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Signal keys are not the result value keys: this class reads PT1000Temp, while
            /// ResultValues reads PT1000Temperature from a different collection.
            /// </summary>
            public DataSignal CondenserTemp { get { return this.data.Signals["CondenserTemp"]; } }
            public DataSignal PT1000Temp { get { return this.data.Signals["PT1000Temp"]; } }
            public DataSignal CompressorCurrent { get { return this.data.Signals["CompressorCurrent"]; } }
            public DataSignal TachoEvaporatorFan { get { return this.data.Signals["TachoEvaporatorFan"]; } }
            public DataSignal TachoCondenserFan { get { return this.data.Signals["TachoCondenserFan"]; } }
            public DataSignal EvaporatorSuperheatSensor { get { return this.data.Signals["EvaporatorSuperheatSensor"]; } }
            public DataSignal HeaterVoltage { get { return this.data.Signals["HeaterVoltage"]; } }
            public DataSignal HeaterCurrent { get { return this.data.Signals["HeaterCurrent"]; } }
        }
    }
}
