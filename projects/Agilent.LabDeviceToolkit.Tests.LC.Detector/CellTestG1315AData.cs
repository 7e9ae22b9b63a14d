/*
 * Gives typed, named access to one cell test's limit, result values and spectrum signals, all
 * stored in a single TestXmlData instance. The outer constructor hands the same reference to each
 * group object it creates. Each group stores that reference and, on every property get, looks up
 * an entry by a fixed string key. Nothing is copied or cached, so a read returns whatever the
 * shared data holds at that moment. The groups only store the reference, so the order in which
 * they are built does not matter.
 */
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Tests.LC.Detector.SignalDefinition;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class CellTestG1315AData
    {
        /// <summary>
        /// Stored only so it can be passed to the groups; the outer class never reads from it
        /// itself.
        /// </summary>
        private TestXmlData data;

        public CellTestG1315ALimits Limits;
        public CellTestG1315AResultValues ResultValues;
        public CellTestG1315ASignalCollections SignalCollections;
        public CellTestG1315ASignals Signals;
        public CellTestG1315ASteps Steps;

        /// <summary>
        /// Internal, so only code in this assembly can create instances. The argument is not
        /// checked: a null is stored as is and only fails, with a NullReferenceException, when a
        /// group property first dereferences it.
        /// </summary>
        internal CellTestG1315AData(TestXmlData data)
        {
            this.data = data;

            // Every group gets this.data, so all five see the same underlying collections and no
            // group can drift out of step with another.
            Limits = new CellTestG1315ALimits(this.data);
            ResultValues = new CellTestG1315AResultValues(this.data);
            SignalCollections = new CellTestG1315ASignalCollections(this.data);
            Signals = new CellTestG1315ASignals(this.data);
            Steps = new CellTestG1315ASteps(this.data);
        }

        /// <summary>
        /// A thin wrapper over data.Limits that exposes one entry under a fixed key.
        /// </summary>
        public class CellTestG1315ALimits
        {
            private TestXmlData data;

            internal CellTestG1315ALimits(TestXmlData data)
            {
                this.data = data;
            }

            public DataLimit CellTestLimit
            {
                // The lookup uses the string literal, not the property name, so renaming the
                // property still reads the same entry, while editing the string changes which
                // limit is returned.
                get{return data.Limits["CellTestLimit"];}
            }
        }

        /// <summary>
        /// Each getter indexes data.ResultValues with its own literal key at read time. For
        /// example, reading NoiseFactor254 twice does two separate lookups of "NoiseFactor254".
        /// </summary>
        public class CellTestG1315AResultValues
        {
            private TestXmlData data;

            internal CellTestG1315AResultValues(TestXmlData data)
            {
                this.data = data;
            }

            public DataResultValue NoiseFactor254
            {
                get{return data.ResultValues["NoiseFactor254"];}
            }

            public DataResultValue NoiseFactor750
            {
                get{return data.ResultValues["NoiseFactor750"];}
            }

            public DataResultValue IntegralWithoutCell
            {
                get{return data.ResultValues["IntegralWithoutCell"];}
            }

            public DataResultValue IntegralWithCell
            {
                get{return data.ResultValues["IntegralWithCell"];}
            }

            public DataResultValue CellTestResult
            {
                get{return data.ResultValues["CellTestResult"];}
            }

            public DataResultValue ActVis
            {
                get{return data.ResultValues["ActVis"];}
            }

            public DataResultValue ActLamp
            {
                get{return data.ResultValues["ActLamp"];}
            }

            public DataResultValue ReplyWithoutCell
            {
                get{return data.ResultValues["ReplyWithoutCell"];}
            }

            public DataResultValue ReplyWithCell
            {
                get{return data.ResultValues["ReplyWithCell"];}
            }
        }

        /// <summary>
        /// Adds a level of nesting. SignalCollections.Signals.SpectrumWithCell and
        /// Signals.SpectrumWithCell both index data.Signals with the same key, "SpectrumWithCell",
        /// so they return the same entry.
        /// </summary>
        public class CellTestG1315ASignalCollections
        {
            private TestXmlData data;

            public CellTestG1315ASignalsSignals Signals;

            internal CellTestG1315ASignalCollections(TestXmlData data)
            {
                this.data = data;
                // Built straight away with the same reference, so the nested group is usable as
                // soon as the collection exists.
                Signals = new CellTestG1315ASignalsSignals(this.data);
            }

            public class CellTestG1315ASignalsSignals
            {
                private TestXmlData data;

                internal CellTestG1315ASignalsSignals(TestXmlData data)
                {
                    this.data = data;
                }

                public DataSignal SpectrumWithoutCell
                {
                    get{return data.Signals["SpectrumWithoutCell"];}
                }

                public DataSignal SpectrumWithCell
                {
                    get{return data.Signals["SpectrumWithCell"];}
                }
            }
        }

        /// <summary>
        /// Besides the two spectra, this group also exposes CellTestRatio, which the nested
        /// collection does not.
        /// </summary>
        public class CellTestG1315ASignals
        {
            private TestXmlData data;

            internal CellTestG1315ASignals(TestXmlData data)
            {
                this.data = data;
            }

            public DataSignal SpectrumWithoutCell
            {
                get{return data.Signals["SpectrumWithoutCell"];}
            }

            public DataSignal SpectrumWithCell
            {
                get{return data.Signals["SpectrumWithCell"];}
            }

            public DataSignal CellTestRatio
            {
                get{return data.Signals["CellTestRatio"];}
            }
        }

        public class CellTestG1315ASteps
        {
            private TestXmlData data;

            internal CellTestG1315ASteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
