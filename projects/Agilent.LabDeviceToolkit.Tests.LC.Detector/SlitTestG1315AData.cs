namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    using Agilent.LabDeviceToolkit.LC.Data;
    
    /// <summary>
    /// Provides data values for the G1315A slit test
    /// </summary>
	public class SlitTestG1315AData
	{
        #region private members

        /// <summary>
        /// The one TestXmlData instance shared with every nested accessor of the slit test.
        /// </summary>
        private TestXmlData data;

	    #endregion

        #region public properties

        /// <summary>
        /// Provides access to all parameters with type TestValue
        /// </summary>
        public SlitTestG1315ATestValues TestValues;

        /// <summary>
        /// Provides access to all parameters with type TestLimit
        /// </summary>
        public SlitTestG1315ALimits Limits;

        /// <summary>
        /// Provides access to all parameters with type ResultValue
        /// </summary>
        public SlitTestG1315AResultValues ResultValues;

        /// <summary>
        /// Provides access to all parameters with type Signal
        /// </summary>
        public SlitTestG1315ASignals Signals;

        /// <summary>
        /// Provides access to all parameters with type Step
        /// </summary>
        public SlitTestG1315ASteps Steps;
	    #endregion

	    #region methods
        /// <summary>
        /// Internal, so only code in this assembly builds this. It follows the same layout as the
        /// self test data, with a smaller set of keys.
        /// </summary>
        internal SlitTestG1315AData(TestXmlData data)
        {
            // This must be assigned before the nested accessors are created, because they receive
            // this.data.
            this.data = data;

            // All five groups share one reference. None of them copies values, so every read goes
            // to the stored data at call time.
            this.TestValues = new SlitTestG1315ATestValues(this.data);
            this.Limits = new SlitTestG1315ALimits(this.data);
            this.ResultValues = new SlitTestG1315AResultValues(this.data);
            this.Signals = new SlitTestG1315ASignals(this.data);
            this.Steps = new SlitTestG1315ASteps(this.data);
        }
	    #endregion
        /// <summary>
        /// Provides access to all TestValues for G1315A slit test
        /// </summary>
        public class SlitTestG1315ATestValues
        {
            #region private members
            
            /// <summary>
            /// The shared reference, used only to reach data.TestValues.
            /// </summary>
            private TestXmlData data;

            #endregion

            #region public properties

            /// <summary>
            /// Returns DataTestValue for TestValue 'UnattendedFlag'
            /// </summary>
            public DataTestValue UnattendedFlag
            {
                // Each getter indexes by its literal key on every call. The key must match the
                // stored entry exactly.
                get { return data.TestValues["UnattendedFlag"]; }
            }

            /// <summary>
            /// Returns DataTestValue for TestValue 'SlitTestFactor1'
            /// </summary>
            public DataTestValue SlitTestFactor1
            {
                // Factors 1 to 4 here have no A or B suffix. This slit test reads only one set.
                get { return data.TestValues["SlitTestFactor1"]; }
            }

            /// <summary>
            /// Returns DataTestValue for TestValue 'SlitTestFactor2'
            /// </summary>
            public DataTestValue SlitTestFactor2
            {
                get { return data.TestValues["SlitTestFactor2"]; }
            }

            /// <summary>
            /// Returns DataTestValue for TestValue 'SlitTestFactor3'
            /// </summary>
            public DataTestValue SlitTestFactor3
            {
                get { return data.TestValues["SlitTestFactor3"]; }
            }

            /// <summary>
            /// Returns DataTestValue for TestValue 'SlitTestFactor4'
            /// </summary>
            public DataTestValue SlitTestFactor4
            {
                get { return data.TestValues["SlitTestFactor4"]; }
            }
            #endregion

            #region methods
            /// <summary>
            /// Internal constructor. It stores the reference without checking it.
            /// </summary>
            internal SlitTestG1315ATestValues(TestXmlData data)
            {
                this.data = data;
            }
            #endregion
        }

        /// <summary>
        /// Provides access to all TestLimits for G1315A slit test
        /// </summary>
        public class SlitTestG1315ALimits
        {
            #region private members
            
            /// <summary>
            /// The shared reference, used only to reach data.Limits.
            /// </summary>
            private TestXmlData data;

            #endregion

            #region public properties

            /// <summary>
            /// Returns DataLimit for TestLimit 'SlitTestLimit'
            /// </summary>
            public DataLimit SlitTestLimit
            {
                // Only one limit key is read for this procedure.
                get { return data.Limits["SlitTestLimit"]; }
            }
            #endregion

            #region methods
            /// <summary>
            /// Internal constructor. It stores the reference without checking it.
            /// </summary>
            internal SlitTestG1315ALimits(TestXmlData data)
            {
                this.data = data;
            }
            #endregion
        }
        /// <summary>
        /// Provides access to all ResultValues for G1315A slit test
        /// </summary>
        public class SlitTestG1315AResultValues
        {
            #region private members
            
            /// <summary>
            /// The shared reference, used only to reach data.ResultValues.
            /// </summary>
            private TestXmlData data;

            #endregion

            #region public properties

            /// <summary>
            /// Returns DataResultValue for Variable 'SlitTestResult'
            /// </summary>
            public DataResultValue SlitTestResult
            {
                // The unnumbered result is a key separate from results 1 to 4, which match factors
                // 1 to 4.
                get { return data.ResultValues["SlitTestResult"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'SlitTestResult1'
            /// </summary>
            public DataResultValue SlitTestResult1
            {
                get { return data.ResultValues["SlitTestResult1"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'SlitTestResult2'
            /// </summary>
            public DataResultValue SlitTestResult2
            {
                get { return data.ResultValues["SlitTestResult2"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'SlitTestResult3'
            /// </summary>
            public DataResultValue SlitTestResult3
            {
                get { return data.ResultValues["SlitTestResult3"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'SlitTestResult4'
            /// </summary>
            public DataResultValue SlitTestResult4
            {
                get { return data.ResultValues["SlitTestResult4"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'ActVis'
            /// </summary>
            public DataResultValue ActVis
            {
                get { return data.ResultValues["ActVis"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'ActLamp'
            /// </summary>
            public DataResultValue ActLamp
            {
                get { return data.ResultValues["ActLamp"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'CellRemovedFlag'
            /// </summary>
            public DataResultValue CellRemovedFlag
            {
                // The key here is CellRemovedFlag, not the self test's CellInsertedFlag. The two
                // procedures use different keys.
                get { return data.ResultValues["CellRemovedFlag"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'Reply'
            /// </summary>
            public DataResultValue Reply
            {
                // The generic key Reply is matched literally within this procedure's data only.
                get { return data.ResultValues["Reply"]; }
            }
            #endregion

            #region methods
            /// <summary>
            /// Internal constructor. It stores the reference without checking it.
            /// </summary>
            internal SlitTestG1315AResultValues(TestXmlData data)
            {
                this.data = data;
            }
            #endregion
        }

        /// <summary>
        /// Provides access to all Signals for G1315A slit test
        /// </summary>
        public class SlitTestG1315ASignals
        {
            #region private members
            
            /// <summary>
            /// The shared reference, used only to reach data.Signals.
            /// </summary>
            private TestXmlData data;

            #endregion

            #region public properties

            /// <summary>
            /// Returns DataSignal for Signal 'SlitSignal300'
            /// </summary>
            public DataSignal SlitSignal300
            {
                // The same three slit signal keys as the self test, but read from this procedure's
                // own data.
                get { return data.Signals["SlitSignal300"]; }
            }

            /// <summary>
            /// Returns DataSignal for Signal 'SlitSignal600'
            /// </summary>
            public DataSignal SlitSignal600
            {
                get { return data.Signals["SlitSignal600"]; }
            }

            /// <summary>
            /// Returns DataSignal for Signal 'SlitSignal800'
            /// </summary>
            public DataSignal SlitSignal800
            {
                get { return data.Signals["SlitSignal800"]; }
            }
            #endregion

            #region methods
            /// <summary>
            /// Internal constructor. It stores the reference without checking it.
            /// </summary>
            internal SlitTestG1315ASignals(TestXmlData data)
            {
                this.data = data;
            }
            #endregion
        }

        /// <summary>
        /// Provides access to all Steps for G1315A slit test
        /// </summary>
        public class SlitTestG1315ASteps
        {
            #region private members
            /// <summary>
            /// Kept like the other groups, though this class exposes no getters.
            /// </summary>
            private TestXmlData data;
            #endregion

            #region methods
            /// <summary>
            /// Created so that Steps is never null after construction. It offers no members.
            /// </summary>
            internal SlitTestG1315ASteps(TestXmlData data)
            {
                this.data = data;
            }
            #endregion
        }
    }
}
