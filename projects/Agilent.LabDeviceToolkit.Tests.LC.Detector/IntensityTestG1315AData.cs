/*
 * Exposes five typed views over one TestXmlData for this intensity test: test values, limits,
 * result values, signals and steps. The constructor gives all five the same data reference. Each
 * property fetches its entry by a fixed string key from the matching section whenever it is read,
 * so nothing is cached. Limits and results both use numbered Min and Max keys, four Min and three
 * Max on each side. The two sets are listed side by side but never compared in this code.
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
    public class IntensityTestG1315AData
    {
        private TestXmlData data;

        public IntensityTestG1315ATestValues TestValues;
        public IntensityTestG1315ALimits Limits;
        public IntensityTestG1315AResultValues ResultValues;
        public IntensityTestG1315ASignals Signals;
        public IntensityTestG1315ASteps Steps;

        #region ctor
        /// <summary>
        /// Assigns all five public fields, so none is null after construction. A null data only
        /// surfaces on the first property read.
        /// </summary>
        internal IntensityTestG1315AData(TestXmlData data)
            : base()
        {
            this.data = data;
            this.TestValues = new IntensityTestG1315ATestValues(this.data);
            this.Limits = new IntensityTestG1315ALimits(this.data);
            this.ResultValues = new IntensityTestG1315AResultValues(this.data);
            this.Signals = new IntensityTestG1315ASignals(this.data);
            this.Steps = new IntensityTestG1315ASteps(this.data);
        }
        #endregion

        public class IntensityTestG1315ATestValues
        {
            private TestXmlData data;

            internal IntensityTestG1315ATestValues(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// Uses the same key as the G1315A holmium wrapper's UnattendedFlag. Each wrapper reads
            /// it from the data it was built with.
            /// </summary>
            public DataTestValue UnattendedFlag { get { return this.data.TestValues["UnattendedFlag"]; } }
        }

        public class IntensityTestG1315ALimits
        {
            private TestXmlData data;

            internal IntensityTestG1315ALimits(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// Seven limits: Min1 to Min4 and Max1 to Max3. There is no Max4 limit, which matches
            /// the three Max results below.
            /// </summary>
            public DataLimit IntensityTestMin1Limit { get { return this.data.Limits["IntensityTestMin1Limit"]; } }
            public DataLimit IntensityTestMin2Limit { get { return this.data.Limits["IntensityTestMin2Limit"]; } }
            public DataLimit IntensityTestMin3Limit { get { return this.data.Limits["IntensityTestMin3Limit"]; } }
            public DataLimit IntensityTestMin4Limit { get { return this.data.Limits["IntensityTestMin4Limit"]; } }
            public DataLimit IntensityTestMax1Limit { get { return this.data.Limits["IntensityTestMax1Limit"]; } }
            public DataLimit IntensityTestMax2Limit { get { return this.data.Limits["IntensityTestMax2Limit"]; } }
            public DataLimit IntensityTestMax3Limit { get { return this.data.Limits["IntensityTestMax3Limit"]; } }
        }

        public class IntensityTestG1315AResultValues
        {
            private TestXmlData data;

            internal IntensityTestG1315AResultValues(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// Two integral results come before the numbered values, and they have no limit entries
            /// in this class.
            /// </summary>
            public DataResultValue SpecIntegral { get { return this.data.ResultValues["SpecIntegral"]; } }
            public DataResultValue UVIntegral { get { return this.data.ResultValues["UVIntegral"]; } }
            /// <summary>
            /// The result keys mirror the limit keys without the Limit suffix; for example,
            /// IntensityTestMin3 pairs with IntensityTestMin3Limit.
            /// </summary>
            public DataResultValue IntensityTestMin1 { get { return this.data.ResultValues["IntensityTestMin1"]; } }
            public DataResultValue IntensityTestMin2 { get { return this.data.ResultValues["IntensityTestMin2"]; } }
            public DataResultValue IntensityTestMin3 { get { return this.data.ResultValues["IntensityTestMin3"]; } }
            public DataResultValue IntensityTestMin4 { get { return this.data.ResultValues["IntensityTestMin4"]; } }
            public DataResultValue IntensityTestMax1 { get { return this.data.ResultValues["IntensityTestMax1"]; } }
            public DataResultValue IntensityTestMax2 { get { return this.data.ResultValues["IntensityTestMax2"]; } }
            public DataResultValue IntensityTestMax3 { get { return this.data.ResultValues["IntensityTestMax3"]; } }
            public DataResultValue ActVis { get { return this.data.ResultValues["ActVis"]; } }
            public DataResultValue ActLamp { get { return this.data.ResultValues["ActLamp"]; } }
            public DataResultValue CellRemovedFlag { get { return this.data.ResultValues["CellRemovedFlag"]; } }
            public DataResultValue Reply { get { return this.data.ResultValues["Reply"]; } }
        }

        public class IntensityTestG1315ASignals
        {
            private TestXmlData data;

            internal IntensityTestG1315ASignals(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// The key is InsityTestSpectrum, the same text as the property name, and the G1321A
            /// wrapper uses the same key.
            /// </summary>
            public DataSignal InsityTestSpectrum { get { return this.data.Signals["InsityTestSpectrum"]; } }
        }

        /// <summary>
        /// Stores the data but defines no members.
        /// </summary>
        public class IntensityTestG1315ASteps
        {
            private TestXmlData data;

            internal IntensityTestG1315ASteps(TestXmlData data)
            {
                this.data = data;
            }
        }

    }
}
