/*
 * Gives typed access to the pump state result value and the pressure signal of a prep pump purge
 * test stored in one TestXmlData object. The constructor gives the same object to the
 * result-value, signal and step wrappers, so they read shared data. Each property performs a key
 * lookup on every get rather than storing a copy.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.Pumps
{
    public class PurgePump_prepData
    {
        private TestXmlData data;
        public PurgePump_prepResultValues ResultValues;
        public PurgePump_prepSignals Signals;
        public PurgePump_prepSteps Steps;

        /// <summary>
        /// Internal constructor: only code in this assembly can create the view, and the data it
        /// supplies is shared by all three wrappers.
        /// </summary>
        internal PurgePump_prepData(TestXmlData data)
        {
            this.data = data;
            ResultValues = new PurgePump_prepResultValues(this.data);
            Signals = new PurgePump_prepSignals(this.data);
            Steps = new PurgePump_prepSteps(this.data);
        }

        public class PurgePump_prepResultValues
        {
            private TestXmlData data;

            internal PurgePump_prepResultValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Description: Pump state
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PUMPSTATE
            {
                // Reads the "PUMPSTATE" entry from the shared data on each access.
                get { return data.ResultValues["PUMPSTATE"]; }
            }
        }

        public class PurgePump_prepSignals
        {
            private TestXmlData data;

            internal PurgePump_prepSignals(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Description: Pump pressure signal
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataSignal Pressure
            {
                // Reads the "Pressure" signal from the shared data on each access.
                get { return data.Signals["Pressure"]; }
            }
        }

        public class PurgePump_prepSteps
        {
            private TestXmlData data;

            internal PurgePump_prepSteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
