/*
 * Gives typed access to the pump state result value and the pressure signal of an iso or
 * quaternary pump purge test held in one TestXmlData object. The outer class passes that object to
 * three nested wrappers, so they all share it. The properties look values up by key on each
 * access, so they always show the data's current contents.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.Pumps
{
    public class PurgePump_iso_quatData
    {
        private TestXmlData data;
        public PurgePump_iso_quatResultValues ResultValues;
        public PurgePump_iso_quatSignals Signals;
        public PurgePump_iso_quatSteps Steps;

        /// <summary>
        /// Internal, so only code in the same assembly can create this view. All three wrappers get
        /// the same data reference.
        /// </summary>
        internal PurgePump_iso_quatData(TestXmlData data)
        {
            this.data = data;
            ResultValues = new PurgePump_iso_quatResultValues(this.data);
            Signals = new PurgePump_iso_quatSignals(this.data);
            Steps = new PurgePump_iso_quatSteps(this.data);
        }

        public class PurgePump_iso_quatResultValues
        {
            private TestXmlData data;

            internal PurgePump_iso_quatResultValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Description: Pump state
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PUMPSTATE
            {
                // Looked up by the key "PUMPSTATE" every time it is read.
                get { return data.ResultValues["PUMPSTATE"]; }
            }
        }

        public class PurgePump_iso_quatSignals
        {
            private TestXmlData data;

            internal PurgePump_iso_quatSignals(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Description: Pump pressure signal
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataSignal Pressure
            {
                // Looked up by the key "Pressure" every time it is read.
                get { return data.Signals["Pressure"]; }
            }
        }

        /// <summary>
        /// Keeps the data reference but exposes no members.
        /// </summary>
        public class PurgePump_iso_quatSteps
        {
            private TestXmlData data;

            internal PurgePump_iso_quatSteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
