/*
 * Wraps one TestXmlData instance in named, typed properties for a single test's data. The
 * constructor stores the instance and builds five section objects, each keeping the same
 * reference. Every section property then looks up a fixed string key, on each read, in the
 * matching collection of that instance (TestValues, Limits, ResultValues or Signals). Nothing is
 * cached in these wrappers, so a property returns whatever the collection holds at the time of the
 * call. The Steps section stores the reference without exposing any entry.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class QuickNoiseTestG1315CData
    {
        /// <summary>
        /// Same reference handed to every section; after construction the outer class does not read
        /// it again.
        /// </summary>
        private TestXmlData data;

        /// <summary>
        /// Public, writable fields: replacing one swaps only that section, and the remaining
        /// sections stay bound to the instance passed to the constructor.
        /// </summary>
        public QuickNoiseTestG1315CTestValues TestValues;

        public QuickNoiseTestG1315CLimits Limits;

        public QuickNoiseTestG1315CResultValues ResultValues;

        public QuickNoiseTestG1315CSignals Signals;

        public QuickNoiseTestG1315CSteps Steps;

        /// <summary>
        /// Internal, so only this assembly creates the wrapper. The argument is not checked for
        /// null, and a null only surfaces as an exception when a section property is first read.
        /// </summary>
        internal QuickNoiseTestG1315CData(TestXmlData data)
        {
            // Assigned first because each following line passes this.data on; with the order
            // reversed every section would receive null.
            this.data = data;
            this.TestValues = new QuickNoiseTestG1315CTestValues(this.data);
            this.Limits = new QuickNoiseTestG1315CLimits(this.data);
            this.ResultValues = new QuickNoiseTestG1315CResultValues(this.data);
            this.Signals = new QuickNoiseTestG1315CSignals(this.data);
            this.Steps = new QuickNoiseTestG1315CSteps(this.data);
        }

        public class QuickNoiseTestG1315CTestValues
        {
            private TestXmlData data;

            internal QuickNoiseTestG1315CTestValues(TestXmlData data)
            {
                this.data = data;
            }

            public DataTestValue UnattendedFlag
            {
                // The string literal, not the property name, selects the entry, so renaming the
                // property is harmless while editing the literal reads a different key.
                get { return this.data.TestValues["UnattendedFlag"]; }
            }
        }

        public class QuickNoiseTestG1315CLimits
        {
            private TestXmlData data;

            internal QuickNoiseTestG1315CLimits(TestXmlData data)
            {
                this.data = data;
            }

            public DataLimit NoiseTestLimit
            {
                get { return this.data.Limits["NoiseTestLimit"]; }
            }

            public DataLimit LampOnTimeLimit
            {
                get { return this.data.Limits["LampOnTimeLimit"]; }
            }
        }

        public class QuickNoiseTestG1315CResultValues
        {
            private TestXmlData data;

            internal QuickNoiseTestG1315CResultValues(TestXmlData data)
            {
                this.data = data;
            }

            public DataResultValue UVLampTotalTime
            {
                get { return this.data.ResultValues["UVLampTotalTime"]; }
            }

            public DataResultValue MaxUVLampTotalTime
            {
                get { return this.data.ResultValues["MaxUVLampTotalTime"]; }
            }

            public DataResultValue VisLampTotalTime
            {
                get { return this.data.ResultValues["VisLampTotalTime"]; }
            }

            public DataResultValue MaxVisLampTotalTime
            {
                get { return this.data.ResultValues["MaxVisLampTotalTime"]; }
            }

            public DataResultValue UVLampOnTime
            {
                get { return this.data.ResultValues["UVLampOnTime"]; }
            }

            public DataResultValue VisLampOnTime
            {
                get { return this.data.ResultValues["VisLampOnTime"]; }
            }

            public DataResultValue NoiseTest_UV_Signal_Noise
            {
                get { return this.data.ResultValues["NoiseTest_UV_Signal_Noise"]; }
            }

            public DataResultValue NoiseTest_Vis_Signal_Noise
            {
                get { return this.data.ResultValues["NoiseTest_Vis_Signal_Noise"]; }
            }

            public DataResultValue CellRemovedFlag
            {
                get { return this.data.ResultValues["CellRemovedFlag"]; }
            }
        }

        public class QuickNoiseTestG1315CSignals
        {
            private TestXmlData data;

            internal QuickNoiseTestG1315CSignals(TestXmlData data)
            {
                this.data = data;
            }

            public DataSignal NoiseTest_UV_Signal
            {
                get { return this.data.Signals["NoiseTest_UV_Signal"]; }
            }

            public DataSignal NoiseTest_Vis_Signal
            {
                get { return this.data.Signals["NoiseTest_Vis_Signal"]; }
            }
        }

        /// <summary>
        /// Keeps the shared reference but defines no properties, so it offers callers no entries.
        /// </summary>
        public class QuickNoiseTestG1315CSteps
        {
            private TestXmlData data;

            internal QuickNoiseTestG1315CSteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
