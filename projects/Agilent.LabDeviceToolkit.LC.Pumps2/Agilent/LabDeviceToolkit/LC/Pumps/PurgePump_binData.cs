/*
 * Gives typed access to the pump state result value and the pressure signal of a binary pump purge
 * test stored in one TestXmlData object. The constructor passes that single object to the
 * result-value, signal and step wrappers, so all three share it. Each property reads by key on
 * every get, with nothing cached.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.Pumps
{
    public class PurgePump_binData
    {
        private TestXmlData data;
        public PurgePump_binResultValues ResultValues;
        public PurgePump_binSignals Signals;
        public PurgePump_binSteps Steps;

        /// <summary>
        /// Internal constructor: only code in this assembly can build the view, and it supplies the
        /// data all wrappers share.
        /// </summary>
        internal PurgePump_binData(TestXmlData data)
        {
            this.data = data;
            ResultValues = new PurgePump_binResultValues(this.data);
            Signals = new PurgePump_binSignals(this.data);
            Steps = new PurgePump_binSteps(this.data);
        }

        public class PurgePump_binResultValues
        {
            private TestXmlData data;

            internal PurgePump_binResultValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Description: Pump state
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PUMPSTATE
            {
                // Reads the "PUMPSTATE" entry afresh on each access.
                get { return data.ResultValues["PUMPSTATE"]; }
            }
        }

        public class PurgePump_binSignals
        {
            private TestXmlData data;

            internal PurgePump_binSignals(TestXmlData data)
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

        public class PurgePump_binSteps
        {
            private TestXmlData data;

            internal PurgePump_binSteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
