/*
 * Gives typed, named access to the sections of one TestXmlData: test values, limits, result
 * values, signals and steps. The outer constructor stores the data and hands that same instance to
 * each of five nested wrappers, so all of them share one store. Each wrapper property looks up its
 * entry by a fixed string key on every read, so nothing is cached here and each get is a fresh
 * lookup.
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
    public class HolmiumOxideTestG1315AData
    {
        /// <summary>
        /// Shared store, kept here only to pass to the nested wrappers, which do all the lookups.
        /// </summary>
        private TestXmlData data;

        /// <summary>
        /// These are public fields, not properties, so callers can replace a wrapper. The
        /// constructor sets all five, so none is null after it returns.
        /// </summary>
        public HolmiumOxideTestG1315ATestValues TestValues;
        public HolmiumOxideTestG1315ALimits Limits;
        public HolmiumOxideTestG1315AResultValues ResultValues;
        public HolmiumOxideTestG1315ASignals Signals;
        public HolmiumOxideTestG1315ASteps Steps;

        #region ctor
        /// <summary>
        /// Internal, so only code in this assembly can build it. There is no null check: a null
        /// data is stored as is, and the failure only shows up as a NullReferenceException on the
        /// first property read from a wrapper.
        /// </summary>
        internal HolmiumOxideTestG1315AData(TestXmlData data)
            : base()
        {
            this.data = data;
            this.TestValues = new HolmiumOxideTestG1315ATestValues(this.data);
            this.Limits = new HolmiumOxideTestG1315ALimits(this.data);
            this.ResultValues = new HolmiumOxideTestG1315AResultValues(this.data);
            this.Signals = new HolmiumOxideTestG1315ASignals(this.data);
            this.Steps = new HolmiumOxideTestG1315ASteps(this.data);
        }
        #endregion

        public class HolmiumOxideTestG1315ATestValues
        {
            private TestXmlData data;

            internal HolmiumOxideTestG1315ATestValues(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// The key is the same text as the property name, and the lookup runs on every get. For
            /// example, TestValues.UnattendedFlag reads data.TestValues["UnattendedFlag"] afresh
            /// each time. Renaming the property does not change the key.
            /// </summary>
            public DataTestValue UnattendedFlag { get { return this.data.TestValues["UnattendedFlag"]; } }
        }

        public class HolmiumOxideTestG1315ALimits
        {
            private TestXmlData data;

            internal HolmiumOxideTestG1315ALimits(TestXmlData data)
            {
                this.data = data;
            }
            public DataLimit HolmiumOxideTestLimit { get { return this.data.Limits["HolmiumOxideTestLimit"]; } }
        }

        public class HolmiumOxideTestG1315AResultValues
        {
            private TestXmlData data;

            internal HolmiumOxideTestG1315AResultValues(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// Four numbered deviation results, each read by its own key. The G4284A wrapper has
            /// only three of these.
            /// </summary>
            public DataResultValue HolmiumDev1 { get { return this.data.ResultValues["HolmiumDev1"]; } }
            public DataResultValue HolmiumDev2 { get { return this.data.ResultValues["HolmiumDev2"]; } }
            public DataResultValue HolmiumDev3 { get { return this.data.ResultValues["HolmiumDev3"]; } }
            public DataResultValue HolmiumDev4 { get { return this.data.ResultValues["HolmiumDev4"]; } }
            public DataResultValue ActVis { get { return this.data.ResultValues["ActVis"]; } }
            public DataResultValue ActLamp { get { return this.data.ResultValues["ActLamp"]; } }
            public DataResultValue CellRemovedFlag { get { return this.data.ResultValues["CellRemovedFlag"]; } }
            public DataResultValue Reply { get { return this.data.ResultValues["Reply"]; } }
        }

        public class HolmiumOxideTestG1315ASignals
        {
            private TestXmlData data;

            internal HolmiumOxideTestG1315ASignals(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// Besides the full spectrum, there are four signals with a number in their names. Each
            /// is read from the Signals section by the exact string shown.
            /// </summary>
            public DataSignal FilterTestSpectrum { get { return this.data.Signals["FilterTestSpectrum"]; } }
            public DataSignal Interpolated361 { get { return this.data.Signals["Interpolated361"]; } }
            public DataSignal Interpolated418 { get { return this.data.Signals["Interpolated418"]; } }
            public DataSignal Interpolated453 { get { return this.data.Signals["Interpolated453"]; } }
            public DataSignal Interpolated536 { get { return this.data.Signals["Interpolated536"]; } }
        }

        /// <summary>
        /// Keeps the shared data but exposes no members, so reading Steps gives an object with
        /// nothing on it.
        /// </summary>
        public class HolmiumOxideTestG1315ASteps
        {
            private TestXmlData data;

            internal HolmiumOxideTestG1315ASteps(TestXmlData data)
            {
                this.data = data;
            }
        }

    }
}
