using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    /// <summary>
    /// Class to hold all values of a Degasser Test acquired with AcqLib.
    /// </summary>
    public class DegasserTestData
    {
        /// <summary>
        /// One shared data object backs all four accessor groups, so they always read from the same
        /// test run.
        /// </summary>
        private TestXmlData data;

        /// <summary>
        /// Gets the TestValues.
        /// </summary>
        /// <value>The TestValues.</value>
        public class DegasserTestTestValues
        {
            /// <summary>
            /// Every property below looks its value up by key on each access instead of caching it;
            /// a key missing from the data shows up on access, not at construction.
            /// </summary>
            private TestXmlData data;

            /// <summary>
            /// Gets TestValue Evacuation Eval Window.
            /// </summary>
            /// <value>The TestValue.</value>
            public DataTestValue EvacuationEvalWindow { get { return this.data.TestValues["EvacuationEvalWindow"]; } }

            /// <summary>
            /// Gets TestValue Pressure Drop Eval Window.
            /// </summary>
            /// <value>The TestValue.</value>
            public DataTestValue PressureDropEvalWindow { get { return this.data.TestValues["PressureDropEvalWindow"]; } }

            internal DegasserTestTestValues(TestXmlData data)
            {
                this.data = data;
            }

        }
        /// <summary>
        /// Gets an instance of <see cref="DegasserTestTestValues"/>.
        /// </summary>
        /// <value>The TestValues.</value>
        public DegasserTestTestValues TestValues;

        /// <summary>
        /// Gets the Limits.
        /// </summary>
        /// <value>The Limits.</value>
        public class DegasserTestLimits
        {
            /// <summary>
            /// Holds a reference to the shared data, not a copy, so later changes to the data are
            /// visible through these limits.
            /// </summary>
            private TestXmlData data;

            /// <summary>
            /// Gets Limit Initial Pressure Minimum.
            /// </summary>
            /// <value>The Limit.</value>
            public DataLimit InitialPressureMinimum { get { return this.data.Limits["InitialPressureMinimum"]; } }

            /// <summary>
            /// Gets Limit Evacuation Eval Timeout.
            /// </summary>
            /// <value>The Limit.</value>
            public DataLimit EvacuationEvalTimeout { get { return this.data.Limits["EvacuationEvalTimeout"]; } }

            /// <summary>
            /// Gets Limit Evacuation Eval Max Pressure.
            /// </summary>
            /// <value>The Limit.</value>
            public DataLimit EvacuationEvalMaxPressure { get { return this.data.Limits["EvacuationEvalMaxPressure"]; } }

            /// <summary>
            /// Gets Limit Evacuation Eval Max Slope.
            /// </summary>
            /// <value>The Limit.</value>
            public DataLimit EvacuationEvalMaxSlope { get { return this.data.Limits["EvacuationEvalMaxSlope"]; } }

            /// <summary>
            /// Gets Limit Pressure Drop Limit.
            /// </summary>
            /// <value>The Limit.</value>
            public DataLimit PressureDropLimit { get { return this.data.Limits["PressureDropLimit"]; } }

            /// <summary>
            /// Gets Limit Leak Rate 2 Chambers Limit.
            /// </summary>
            /// <value>The Limit.</value>
            public DataLimit LeakRate2ChambersLimit { get { return this.data.Limits["LeakRate2ChambersLimit"]; } }

            /// <summary>
            /// Gets Limit Leak Rate 4 Chambers Limit.
            /// </summary>
            /// <value>The Limit.</value>
            public DataLimit LeakRate4ChambersLimit { get { return this.data.Limits["LeakRate4ChambersLimit"]; } }

            internal DegasserTestLimits(TestXmlData data)
            {
                this.data = data;
            }

        }
        /// <summary>
        /// Gets an instance of <see cref="DegasserTestLimits"/>.
        /// </summary>
        /// <value>The Limits.</value>
        public DegasserTestLimits Limits;

        /// <summary>
        /// Gets the Result Values.
        /// </summary>
        /// <value>The Result Value.</value>
        public class DegasserTestResultValues
        {
            /// <summary>
            /// Each property name matches its lookup key, except where the summary groups a result
            /// under a test phase such as Pressure Drop.
            /// </summary>
            private TestXmlData data;

            /// <summary>
            /// Gets Result Evacuation Evacuation Start Pressure.
            /// </summary>
            /// <value>The ResultValue.</value>
            public DataResultValue EvacuationStartPressure { get { return this.data.ResultValues["EvacuationStartPressure"]; } }

            /// <summary>
            /// Gets Result Evacuation Evacuation Eval Slope.
            /// </summary>
            /// <value>The ResultValue.</value>
            public DataResultValue EvacuationEvalSlope { get { return this.data.ResultValues["EvacuationEvalSlope"]; } }

            /// <summary>
            /// Gets Result Pressure Drop Average Pressure.
            /// </summary>
            /// <value>The Result Value.</value>
            public DataResultValue AveragePressure { get { return this.data.ResultValues["AveragePressure"]; } }

            /// <summary>
            /// Gets Result Pressure Drop.
            /// </summary>
            /// <value>The Result Value.</value>
            public DataResultValue PressureDrop { get { return this.data.ResultValues["PressureDrop"]; } }

            /// <summary>
            /// Gets Result Leak Rate.
            /// </summary>
            /// <value>The Result Value.</value>
            public DataResultValue LeakRate { get { return this.data.ResultValues["LeakRate"]; } }

            /// <summary>
            /// Gets Result Time Till Stable.
            /// </summary>
            /// <value>The Result Value.</value>
            public DataResultValue TimeTillStable { get { return this.data.ResultValues["TimeTillStable"]; } }

            /// <summary>
            /// Gets Result ModuleType.
            /// </summary>
            /// <value>The Result Value.</value>
            public DataResultValue ModuleType { get { return this.data.ResultValues["ModuleType"]; } }

            internal DegasserTestResultValues(TestXmlData data)
            {
                this.data = data;
            }

        }
        /// <summary>
        /// Gets an instance of <see cref="DegasserTestResultValues"/>.
        /// </summary>
        /// <value>The Result Values.</value>
        public DegasserTestResultValues ResultValues;

        /// <summary>
        /// Gets the signals.
        /// </summary>
        /// <value>The signals.</value>
        public class DegasserTestSignals
        {
            /// <summary>
            /// Pressure and PressureRAWD are separate signals under separate keys; neither is
            /// derived from the other here.
            /// </summary>
            private TestXmlData data;

            /// <summary>
            /// Gets the pressure signal.
            /// </summary>
            /// <value>The signal.</value>
            public DataSignal Pressure { get { return this.data.Signals["Pressure"]; } }

            /// <summary>
            /// Gets the raw pressure signal.
            /// </summary>
            /// <value>The signal.</value>
            public DataSignal PressureRAWD { get { return this.data.Signals["PressureRAWD"]; } }

            internal DegasserTestSignals(TestXmlData data)
            {
                this.data = data;
            }
        }
        /// <summary>
        /// Gets an instance of <see cref="DegasserTestSignals"/>.
        /// </summary>
        /// <value>The Signals.</value>
        public DegasserTestSignals Signals;
        
        internal DegasserTestData(TestXmlData data)
        {
            this.data = data;

            // The four groups must exist before the check below, since they are public fields that
            // are null until set.
            this.TestValues = new DegasserTestTestValues(this.data);
            this.Limits = new DegasserTestLimits(this.data);
            this.ResultValues = new DegasserTestResultValues(this.data);
            this.Signals = new DegasserTestSignals(this.data);

            // Runs last so the check sees a fully built object with every group in place.
            LC_EnhancedProcedure.CheckGeneratedDataClass(this);

        }
        
    }

}
