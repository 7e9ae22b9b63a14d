/*
 * Wraps one TestXmlData in four typed views for this test: limits, result values, signals and
 * steps. Unlike the G1315A variant, it has no test-values section. The constructor passes the
 * single shared instance to each view. Every view property fetches its entry from the matching
 * section by a fixed string key at the moment it is read.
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
    public class HolmiumOxideTestG4284AData
    {
        private TestXmlData data;

        public HolmiumOxideTestG4284ALimits Limits;
        public HolmiumOxideTestG4284AResultValues ResultValues;
        public HolmiumOxideTestG4284ASignals Signals;
        public HolmiumOxideTestG4284ASteps Steps;

        #region ctor
        /// <summary>
        /// Builds the views in a fixed order, but none depends on another. All of them hold the
        /// same data reference, and the stored data is not checked for null.
        /// </summary>
        internal HolmiumOxideTestG4284AData(TestXmlData data)
            : base()
        {
            this.data = data;
            this.Limits = new HolmiumOxideTestG4284ALimits(this.data);
            this.ResultValues = new HolmiumOxideTestG4284AResultValues(this.data);
            this.Signals = new HolmiumOxideTestG4284ASignals(this.data);
            this.Steps = new HolmiumOxideTestG4284ASteps(this.data);
        }
        #endregion

        public class HolmiumOxideTestG4284ALimits
        {
            private TestXmlData data;

            internal HolmiumOxideTestG4284ALimits(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// The only limit here. Its key text is the same as the G1315A limit, so both wrappers
            /// read the same name, each from its own data.
            /// </summary>
            public DataLimit HolmiumOxideTestLimit { get { return this.data.Limits["HolmiumOxideTestLimit"]; } }
        }

        public class HolmiumOxideTestG4284AResultValues
        {
            private TestXmlData data;

            internal HolmiumOxideTestG4284AResultValues(TestXmlData data)
            {
                this.data = data;
            }
            public DataResultValue HolmiumDev1 { get { return this.data.ResultValues["HolmiumDev1"]; } }
            public DataResultValue HolmiumDev2 { get { return this.data.ResultValues["HolmiumDev2"]; } }
            public DataResultValue HolmiumDev3 { get { return this.data.ResultValues["HolmiumDev3"]; } }
            /// <summary>
            /// HolmiumTestResult is read from the ResultValues section like the deviations. Nothing
            /// here combines the deviations or checks them against the limit.
            /// </summary>
            public DataResultValue HolmiumTestResult { get { return this.data.ResultValues["HolmiumTestResult"]; } }
            public DataResultValue ActLamp { get { return this.data.ResultValues["ActLamp"]; } }
            public DataResultValue Reply { get { return this.data.ResultValues["Reply"]; } }
        }

        public class HolmiumOxideTestG4284ASignals
        {
            private TestXmlData data;

            internal HolmiumOxideTestG4284ASignals(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// The only signal for this test; the key and the property name are the same text.
            /// </summary>
            public DataSignal HolmiumTestSpectrum { get { return this.data.Signals["HolmiumTestSpectrum"]; } }
        }

        /// <summary>
        /// Keeps the data but exposes no members.
        /// </summary>
        public class HolmiumOxideTestG4284ASteps
        {
            private TestXmlData data;

            internal HolmiumOxideTestG4284ASteps(TestXmlData data)
            {
                this.data = data;
            }
        }

    }
}
