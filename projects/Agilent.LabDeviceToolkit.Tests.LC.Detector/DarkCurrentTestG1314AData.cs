/*
 * Gives typed access to a dark current test's stored data: one test value, two maximum limits,
 * result values, and sample and reference signals. The outer constructor gives the same
 * TestXmlData reference to five groups. Each group reads its own collection (TestValues, Limits,
 * ResultValues or Signals) by literal key on every get, without caching. The groups only store the
 * reference, so their construction order does not matter.
 */
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Tests.LC.Detector.SignalDefinition;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class DarkCurrentTestG1314AData
    {
        private TestXmlData data;

        public DarkCurrentTestG1314ATestValues TestValues;
        public DarkCurrentTestG1314ALimits Limits;
        public DarkCurrentTestG1314AResultValues ResultValues;
        public DarkCurrentTestG1314ASignals Signals;
        public DarkCurrentTestG1314ASteps Steps;

        /// <summary>
        /// No null check. A null argument is stored and only fails when a group property first
        /// dereferences it.
        /// </summary>
        internal DarkCurrentTestG1314AData(TestXmlData data)
        {
            this.data = data;

            // Every group gets this.data, so all five read the same underlying collections.
            TestValues = new DarkCurrentTestG1314ATestValues(this.data);
            Limits = new DarkCurrentTestG1314ALimits(this.data);
            ResultValues = new DarkCurrentTestG1314AResultValues(this.data);
            Signals = new DarkCurrentTestG1314ASignals(this.data);
            Steps = new DarkCurrentTestG1314ASteps(this.data);
        }

        public class DarkCurrentTestG1314ATestValues
        {
            private TestXmlData data;

            internal DarkCurrentTestG1314ATestValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Reads "UnattendedFlag" from data.TestValues. This key is the same as in the G4284A
            /// cell test wrapper, but the lookup goes into whichever TestXmlData this instance was
            /// given.
            /// </summary>
            public DataTestValue UnattendedFlag
            {
                get{return data.TestValues["UnattendedFlag"];}
            }
        }

        public class DarkCurrentTestG1314ALimits
        {
            private TestXmlData data;

            internal DarkCurrentTestG1314ALimits(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// The two limits use separate keys, one for the sample side and one for the reference
            /// side. This group does no comparison of its own.
            /// </summary>
            public DataLimit SampleMaxLimit
            {
                get{return data.Limits["SampleMaxLimit"];}
            }

            public DataLimit ReferenceMaxLimit
            {
                get{return data.Limits["ReferenceMaxLimit"];}
            }
        }

        public class DarkCurrentTestG1314AResultValues
        {
            private TestXmlData data;

            internal DarkCurrentTestG1314AResultValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Here the key string includes the "_ResultValue" suffix, matching the property name
            /// exactly. Dropping the suffix from the string would look up a different entry.
            /// </summary>
            public DataResultValue SampleMax_ResultValue
            {
                get{return data.ResultValues["SampleMax_ResultValue"];}
            }

            public DataResultValue ReferenceMax_ResultValue
            {
                get{return data.ResultValues["ReferenceMax_ResultValue"];}
            }

            public DataResultValue ActLamp
            {
                get{return data.ResultValues["ActLamp"];}
            }

            /// <summary>
            /// Like every getter here, it returns whatever data.ResultValues holds under this key
            /// at the time of the call.
            /// </summary>
            public DataResultValue SwitchLampOnFlag
            {
                get{return data.ResultValues["SwitchLampOnFlag"];}
            }

            public DataResultValue DarkCurrentTestStatusAfter
            {
                get{return data.ResultValues["DarkCurrentTestStatusAfter"];}
            }
        }

        /// <summary>
        /// Reads data.Signals. The keys "Sample_Signal" and "Reference_Signal" keep their "_Signal"
        /// suffix, the same way the result keys keep "_ResultValue".
        /// </summary>
        public class DarkCurrentTestG1314ASignals
        {
            private TestXmlData data;

            internal DarkCurrentTestG1314ASignals(TestXmlData data)
            {
                this.data = data;
            }

            public DataSignal Sample_Signal
            {
                get{return data.Signals["Sample_Signal"];}
            }

            public DataSignal Reference_Signal
            {
                get{return data.Signals["Reference_Signal"];}
            }
        }

        public class DarkCurrentTestG1314ASteps
        {
            private TestXmlData data;

            internal DarkCurrentTestG1314ASteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
