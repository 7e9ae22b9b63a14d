/*
 * Presents the limits, result values, signals and steps of one TestXmlData as typed properties for
 * this intensity test. The constructor shares a single data reference among the four nested views.
 * Each property does a keyed lookup in the matching section on every read. Min, average and max
 * results sit beside limits with matching names, but no pairing or comparison happens here.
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
    public class IntensityTestG1314AData
    {
        private TestXmlData data;

        public IntensityTestG1314ALimits Limits;
        public IntensityTestG1314AResultValues ResultValues;
        public IntensityTestG1314ASignals Signals;
        public IntensityTestG1314ASteps Steps;

        #region ctor
        /// <summary>
        /// Only code inside this assembly can build this. The data is stored without a null check.
        /// </summary>
        internal IntensityTestG1314AData(TestXmlData data)
            : base()
        {
            this.data = data;
            this.Limits = new IntensityTestG1314ALimits(this.data);
            this.ResultValues = new IntensityTestG1314AResultValues(this.data);
            this.Signals = new IntensityTestG1314ASignals(this.data);
            this.Steps = new IntensityTestG1314ASteps(this.data);
        }
        #endregion

        public class IntensityTestG1314ALimits
        {
            private TestXmlData data;

            internal IntensityTestG1314ALimits(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// Three limits keyed Min, Avg and Max. For example, IntensityTestAvgLimit reads
            /// data.Limits["IntensityTestAvgLimit"].
            /// </summary>
            public DataLimit IntensityTestMinLimit { get { return this.data.Limits["IntensityTestMinLimit"]; } }
            public DataLimit IntensityTestAvgLimit { get { return this.data.Limits["IntensityTestAvgLimit"]; } }
            public DataLimit IntensityTestMaxLimit { get { return this.data.Limits["IntensityTestMaxLimit"]; } }
        }

        public class IntensityTestG1314AResultValues
        {
            private TestXmlData data;

            internal IntensityTestG1314AResultValues(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// The result keys drop the Test and Limit words of the limit keys, so the key is
            /// IntensityMin, not IntensityTestMin.
            /// </summary>
            public DataResultValue IntensityMin { get { return this.data.ResultValues["IntensityMin"]; } }
            public DataResultValue IntensityAvg { get { return this.data.ResultValues["IntensityAvg"]; } }
            public DataResultValue IntensityMax { get { return this.data.ResultValues["IntensityMax"]; } }
            public DataResultValue ActLamp { get { return this.data.ResultValues["ActLamp"]; } }
            public DataResultValue Reply { get { return this.data.ResultValues["Reply"]; } }
        }

        public class IntensityTestG1314ASignals
        {
            private TestXmlData data;

            internal IntensityTestG1314ASignals(TestXmlData data)
            {
                this.data = data;
            }
            public DataSignal IntensityTestSpectrum { get { return this.data.Signals["IntensityTestSpectrum"]; } }
        }

        /// <summary>
        /// Carries the data but adds no properties.
        /// </summary>
        public class IntensityTestG1314ASteps
        {
            private TestXmlData data;

            internal IntensityTestG1314ASteps(TestXmlData data)
            {
                this.data = data;
            }
        }

    }
}
