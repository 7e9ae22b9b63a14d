/*
 * Wraps one TestXmlData instance so that the entries this drift and noise test uses can be read as
 * typed properties instead of string-keyed lookups. The constructor creates one nested accessor
 * object per category, and all of them share the same data instance. Each accessor property looks
 * up its entry by a fixed key on every read and keeps no copy, so it always reflects the current
 * contents of the shared data.
 */
using Agilent.LabDeviceToolkit.LC.Common;
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class ASTMDriftNoiseTestG1314DData22
    {
        private TestXmlData data;

        public ASTMDriftNoiseTestG1314DTestValues TestValues;

        public ASTMDriftNoiseTestG1314DLimits Limits;

        public ASTMDriftNoiseTestG1314DResultValues ResultValues;

        public ASTMDriftNoiseTestG1314DSignals Signals;

        public ASTMDriftNoiseTestG1314DSteps Steps;

        /// <summary>
        /// Builds all five accessors at once, so every public field is set once construction
        /// finishes. Reads through any of them go to the same data object.
        /// </summary>
        internal ASTMDriftNoiseTestG1314DData22(TestXmlData data)
        {
            this.data = data;
            TestValues = new ASTMDriftNoiseTestG1314DTestValues(this.data);
            Limits = new ASTMDriftNoiseTestG1314DLimits(this.data);
            ResultValues = new ASTMDriftNoiseTestG1314DResultValues(this.data);
            Signals = new ASTMDriftNoiseTestG1314DSignals(this.data);
            Steps = new ASTMDriftNoiseTestG1314DSteps(this.data);
        }

        public class ASTMDriftNoiseTestG1314DTestValues
        {
            TestXmlData data;

            internal ASTMDriftNoiseTestG1314DTestValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Reads the entry from the TestValues collection under this fixed key on every access.
            /// Nothing is cached, so a later change to the data is seen on the next read.
            /// </summary>
            public DataTestValue UnattendedFlag => data.TestValues["UnattendedFlag"];
        }

        public class ASTMDriftNoiseTestG1314DLimits
        {
            TestXmlData data;

            internal ASTMDriftNoiseTestG1314DLimits(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// The three limits are fetched by key from the same Limits collection. Renaming a key
            /// in the data means changing the matching string here.
            /// </summary>
            public DataLimit NoiseTestLimit => data.Limits["NoiseTestLimit"];
            public DataLimit DriftTestLimit => data.Limits["DriftTestLimit"];
            public DataLimit LampOnTimeLimit => data.Limits["LampOnTimeLimit"];
        }

        public class ASTMDriftNoiseTestG1314DResultValues
        {
            TestXmlData data;

            internal ASTMDriftNoiseTestG1314DResultValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Each result value is read from ResultValues by a key spelled exactly like the
            /// property name.
            /// </summary>
            public DataResultValue UVLampTotalTime => data.ResultValues["UVLampTotalTime"];
            public DataResultValue MaxUVLampTotalTime => data.ResultValues["MaxUVLampTotalTime"];
            public DataResultValue UVLampOnTime => data.ResultValues["UVLampOnTime"];
            public DataResultValue NoiseTest_UV_Signal_Noise => data.ResultValues["NoiseTest_UV_Signal_Noise"];
            public DataResultValue NoiseTest_UV_Signal_Drift => data.ResultValues["NoiseTest_UV_Signal_Drift"];
        }

        public class ASTMDriftNoiseTestG1314DSignals
        {
            TestXmlData data;

            internal ASTMDriftNoiseTestG1314DSignals(TestXmlData data)
            {
                this.data = data;
            }

            public DataSignal NoiseTest_UV_Signal => data.Signals["NoiseTest_UV_Signal"];
        }

        /// <summary>
        /// Stores the data like the other accessors but exposes no step entries.
        /// </summary>
        public class ASTMDriftNoiseTestG1314DSteps
        {
            TestXmlData data;

            internal ASTMDriftNoiseTestG1314DSteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
