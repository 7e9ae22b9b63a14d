/*
 * Gives typed access to the pump state result value and the pressure signal of a NanoCap pump
 * purge test, all held in one TestXmlData object. The outer class hands that same object to three
 * nested wrappers, so they all read the same data. Each property looks its value up by key on
 * every access instead of caching it.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.Pumps
{
    public class PurgePump_Nano_CapData
    {
        private TestXmlData data;
        public PurgePump_Nano_CapResultValues ResultValues;
        public PurgePump_Nano_CapSignals Signals;
        public PurgePump_Nano_CapSteps Steps;

        /// <summary>
        /// Internal, so only code in the same assembly can create this view. All three wrappers get
        /// the same data reference.
        /// </summary>
        internal PurgePump_Nano_CapData(TestXmlData data)
        {
            this.data = data;
            ResultValues = new PurgePump_Nano_CapResultValues(this.data);
            Signals = new PurgePump_Nano_CapSignals(this.data);
            Steps = new PurgePump_Nano_CapSteps(this.data);
        }

        public class PurgePump_Nano_CapResultValues
        {
            private TestXmlData data;

            internal PurgePump_Nano_CapResultValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Description: Pump state
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PUMPSTATE
            {
                // Read by the key "PUMPSTATE" on each get, so it shows what the shared data holds
                // at that moment.
                get { return data.ResultValues["PUMPSTATE"]; }
            }
        }

        public class PurgePump_Nano_CapSignals
        {
            private TestXmlData data;

            internal PurgePump_Nano_CapSignals(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Description: Pump pressure signal
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataSignal Pressure
            {
                get { return data.Signals["Pressure"]; }
            }
        }

        /// <summary>
        /// Keeps the data reference but exposes no members.
        /// </summary>
        public class PurgePump_Nano_CapSteps
        {
            private TestXmlData data;

            internal PurgePump_Nano_CapSteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
