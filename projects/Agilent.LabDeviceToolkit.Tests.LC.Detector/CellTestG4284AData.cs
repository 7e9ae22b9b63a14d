/*
 * Gives typed access to a cell test's stored data in a TestXmlData instance, through three groups
 * that share that one reference. Test values come from data.TestValues and result values from
 * data.ResultValues, each looked up by literal key on every read without caching. The groups only
 * store the reference, so the order they are built in does not matter.
 */
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Tests.LC.Detector.SignalDefinition;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class CellTestG4284AData
    {
        private TestXmlData data;

        public CellTestG4284ATestValues TestValues;
        public CellTestG4284AResultValues ResultValues;
        public CellTestG4284ASteps Steps;

        /// <summary>
        /// No null check. A null argument is stored and only fails when a group property reads
        /// through it.
        /// </summary>
        internal CellTestG4284AData(TestXmlData data)
        {
            this.data = data;

            // All three groups receive the same reference, so they see one set of data.
            TestValues = new CellTestG4284ATestValues(this.data);
            ResultValues = new CellTestG4284AResultValues(this.data);
            Steps = new CellTestG4284ASteps(this.data);
        }

        public class CellTestG4284ATestValues
        {
            private TestXmlData data;

            internal CellTestG4284ATestValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Looks up "UnattendedFlag" in data.TestValues on every read, so the result always
            /// comes from the shared data at that moment.
            /// </summary>
            public DataTestValue UnattendedFlag
            {
                get{return data.TestValues["UnattendedFlag"];}
            }
        }

        public class CellTestG4284AResultValues
        {
            private TestXmlData data;

            internal CellTestG4284AResultValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Each result getter uses a literal key that matches its property name. Changing the
            /// string, not the name, changes which entry is read.
            /// </summary>
            public DataResultValue UnfilteredSample
            {
                get{return data.ResultValues["UnfilteredSample"];}
            }

            public DataResultValue UnfilteredReference
            {
                get{return data.ResultValues["UnfilteredReference"];}
            }

            public DataResultValue CmdReply
            {
                get{return data.ResultValues["CmdReply"];}
            }

            public DataResultValue CellTestResult
            {
                get{return data.ResultValues["CellTestResult"];}
            }

            public DataResultValue ActLamp
            {
                get{return data.ResultValues["ActLamp"];}
            }

            public DataResultValue CellFlushedFlag
            {
                get{return data.ResultValues["CellFlushedFlag"];}
            }
        }

        public class CellTestG4284ASteps
        {
            private TestXmlData data;

            internal CellTestG4284ASteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
