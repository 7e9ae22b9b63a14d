/*
 * Offers typed access to the result values, signals and steps of one TestXmlData for this
 * intensity test. Unlike the other intensity wrappers, it has no limits or test-values section.
 * The constructor shares one data reference with the three nested views, and each property reads
 * its entry by string key on every access.
 */
using Agilent.LabDeviceToolkit.Common.Data;
using Agilent.LabDeviceToolkit.LC.Analysis;
using Agilent.LabDeviceToolkit.LC.Common;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.UI;
using Agilent.LabDeviceToolkit.LC.UI;
using Agilent.LabDeviceToolkit.UI.Misc;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class IntensityTestG1321AData
    {
        private TestXmlData data;

        public IntensityTestG1321AResultValues ResultValues;
        public IntensityTestG1321ASignals Signals;
        public IntensityTestG1321ASteps Steps;

        #region ctor
        /// <summary>
        /// Internal constructor. It stores the data without a null check and builds all three views
        /// from that one reference.
        /// </summary>
        internal IntensityTestG1321AData(TestXmlData data)
            : base()
        {
            this.data = data;
            this.ResultValues = new IntensityTestG1321AResultValues(this.data);
            this.Signals = new IntensityTestG1321ASignals(this.data);
            this.Steps = new IntensityTestG1321ASteps(this.data);
        }
        #endregion

        public class IntensityTestG1321AResultValues
        {
            private TestXmlData data;

            internal IntensityTestG1321AResultValues(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// Only three results, none of them numbered, and there are no limit entries to compare
            /// them with in this class.
            /// </summary>
            public DataResultValue ActVis { get { return this.data.ResultValues["ActVis"]; } }
            public DataResultValue ActLamp { get { return this.data.ResultValues["ActLamp"]; } }
            public DataResultValue Reply { get { return this.data.ResultValues["Reply"]; } }
        }

        public class IntensityTestG1321ASignals
        {
            private TestXmlData data;

            internal IntensityTestG1321ASignals(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// Same key text as the G1315A signal, but read from this instance's own data.
            /// </summary>
            public DataSignal InsityTestSpectrum { get { return this.data.Signals["InsityTestSpectrum"]; } }
        }

        /// <summary>
        /// Holds the data and has no members.
        /// </summary>
        public class IntensityTestG1321ASteps
        {
            private TestXmlData data;

            internal IntensityTestG1321ASteps(TestXmlData data)
            {
                this.data = data;
            }
        }

    }
}
