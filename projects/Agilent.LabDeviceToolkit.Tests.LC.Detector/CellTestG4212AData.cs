/*
 * Wraps a cell test's stored data in a TestXmlData instance behind typed properties: test values,
 * two limits, a large set of result values, and spectrum signals. The outer constructor creates
 * six groups and gives each the same reference. Each group reads its entries by literal key on
 * every get, so values are never copied here and always reflect the shared data when read. None of
 * the groups depends on another, so the order they are created in does not matter.
 */
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Tests.LC.Detector.SignalDefinition;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class CellTestG4212AData
    {
        /// <summary>
        /// Held only to be passed to the groups; nothing in the outer class reads from it.
        /// </summary>
        private TestXmlData data;

        /// <summary>
        /// Public fields rather than properties, so callers reach each group directly, for example
        /// TestValues.DummyCellProductNo.
        /// </summary>
        public CellTestG4212ATestValues TestValues;
        public CellTestG4212ALimits Limits;
        public CellTestG4212AResultValues ResultValues;
        public CellTestG4212ASignalCollections SignalCollections;
        public CellTestG4212ASignals Signals;
        public CellTestG4212ASteps Steps;

        /// <summary>
        /// Internal constructor with no null check. A null argument shows up as a
        /// NullReferenceException at the first group property read, not here.
        /// </summary>
        internal CellTestG4212AData(TestXmlData data)
        {
            this.data = data;

            // Every group gets this.data, so a change made through the shared instance is visible
            // from all six at once.
            TestValues = new CellTestG4212ATestValues(this.data);
            Limits = new CellTestG4212ALimits(this.data);
            ResultValues = new CellTestG4212AResultValues(this.data);
            SignalCollections = new CellTestG4212ASignalCollections(this.data);
            Signals = new CellTestG4212ASignals(this.data);
            Steps = new CellTestG4212ASteps(this.data);
        }

        /// <summary>
        /// Reads from data.TestValues, a separate collection from ResultValues, and returns
        /// DataTestValue rather than DataResultValue.
        /// </summary>
        public class CellTestG4212ATestValues
        {
            private TestXmlData data;

            internal CellTestG4212ATestValues(TestXmlData data)
            {
                this.data = data;
            }

            public DataTestValue DummyCellProductNo
            {
                // As with every getter here, the key is the string literal, so it must match the
                // stored entry's name exactly. Renaming the property does not change the key.
                get{return data.TestValues["DummyCellProductNo"];}
            }

            public DataTestValue SupportedCellProductNoA
            {
                get{return data.TestValues["SupportedCellProductNoA"];}
            }

            public DataTestValue SupportedCellProductNoB
            {
                get{return data.TestValues["SupportedCellProductNoB"];}
            }
        }

        /// <summary>
        /// Two limits held under separate keys, "CellTestLimitA" and "CellTestLimitB". Each getter
        /// returns only its own entry, and nothing here picks between them.
        /// </summary>
        public class CellTestG4212ALimits
        {
            private TestXmlData data;

            internal CellTestG4212ALimits(TestXmlData data)
            {
                this.data = data;
            }

            public DataLimit CellTestLimitA
            {
                get{return data.Limits["CellTestLimitA"];}
            }

            public DataLimit CellTestLimitB
            {
                get{return data.Limits["CellTestLimitB"];}
            }
        }

        /// <summary>
        /// The largest group. Every getter indexes data.ResultValues with a key spelled the same as
        /// the property, so CellTagVolume, for example, reads "CellTagVolume". Adding an entry
        /// means adding a getter with a matching literal.
        /// </summary>
        public class CellTestG4212AResultValues
        {
            private TestXmlData data;

            internal CellTestG4212AResultValues(TestXmlData data)
            {
                this.data = data;
            }

            public DataResultValue NoiseFactor254
            {
                get{return data.ResultValues["NoiseFactor254"];}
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

            /// <summary>
            /// Like every getter in this group, it does a fresh lookup on each read and keeps no
            /// copy.
            /// </summary>
            public DataResultValue CellInsertedFlag
            {
                get{return data.ResultValues["CellInsertedFlag"];}
            }

            /// <summary>
            /// The properties prefixed CellTag read keys with the same prefix. Each one is an
            /// independent lookup, so reading one tag entry never loads or checks the others.
            /// </summary>
            public DataResultValue CellTagMonitoring
            {
                get{return data.ResultValues["CellTagMonitoring"];}
            }

            public DataResultValue CellTagAvailable
            {
                get{return data.ResultValues["CellTagAvailable"];}
            }

            public DataResultValue CellTagDescription
            {
                get{return data.ResultValues["CellTagDescription"];}
            }

            public DataResultValue CellTagProductNo
            {
                get{return data.ResultValues["CellTagProductNo"];}
            }

            public DataResultValue CellTagSerialNo
            {
                get{return data.ResultValues["CellTagSerialNo"];}
            }

            public DataResultValue CellTagProductionDate
            {
                get{return data.ResultValues["CellTagProductionDate"];}
            }

            public DataResultValue CellTagOperationalParameter
            {
                get{return data.ResultValues["CellTagOperationalParameter"];}
            }

            public DataResultValue CellTagPathLength
            {
                get{return data.ResultValues["CellTagPathLength"];}
            }

            public DataResultValue CellTagVolume
            {
                get{return data.ResultValues["CellTagVolume"];}
            }

            public DataResultValue CellTagMaxPressure
            {
                get{return data.ResultValues["CellTagMaxPressure"];}
            }

            public DataResultValue CellTagTestDate
            {
                get{return data.ResultValues["CellTagTestDate"];}
            }

            public DataResultValue CellName
            {
                get{return data.ResultValues["CellName"];}
            }

            /// <summary>
            /// The LampTag properties follow the same pattern as the CellTag ones, with one literal
            /// key per property.
            /// </summary>
            public DataResultValue LampTagMonitoring
            {
                get{return data.ResultValues["LampTagMonitoring"];}
            }

            public DataResultValue LampTagAvailable
            {
                get{return data.ResultValues["LampTagAvailable"];}
            }

            public DataResultValue LampTagProductNo
            {
                get{return data.ResultValues["LampTagProductNo"];}
            }

            public DataResultValue LampTagSerialNo
            {
                get{return data.ResultValues["LampTagSerialNo"];}
            }

            public DataResultValue LampTagProductionDate
            {
                get{return data.ResultValues["LampTagProductionDate"];}
            }

            public DataResultValue LampTagOperationalParameter
            {
                get{return data.ResultValues["LampTagOperationalParameter"];}
            }

            public DataResultValue LampTagMinLifetime
            {
                get{return data.ResultValues["LampTagMinLifetime"];}
            }

            public DataResultValue LampTagIgnitions
            {
                get{return data.ResultValues["LampTagIgnitions"];}
            }

            public DataResultValue LampTagBurnTime
            {
                get{return data.ResultValues["LampTagBurnTime"];}
            }

            public DataResultValue LampTagTestDate
            {
                get{return data.ResultValues["LampTagTestDate"];}
            }

            public DataResultValue LampTagTestValue
            {
                get{return data.ResultValues["LampTagTestValue"];}
            }

            /// <summary>
            /// LampType and LampTypeReply read two different keys, so each can hold its own value.
            /// </summary>
            public DataResultValue LampType
            {
                get{return data.ResultValues["LampType"];}
            }

            public DataResultValue LampTypeReply
            {
                get{return data.ResultValues["LampTypeReply"];}
            }
        }

        /// <summary>
        /// Nests a second signals group. Its SpectrumWithoutCell and SpectrumWithCell use the same
        /// keys as the top-level Signals group, so both paths return the same entries from
        /// data.Signals.
        /// </summary>
        public class CellTestG4212ASignalCollections
        {
            private TestXmlData data;

            public CellTestG4212ASignalsSignals Signals;

            internal CellTestG4212ASignalCollections(TestXmlData data)
            {
                this.data = data;
                // Created eagerly with the shared reference, so Signals is never left unassigned
                // after construction.
                Signals = new CellTestG4212ASignalsSignals(this.data);
            }

            public class CellTestG4212ASignalsSignals
            {
                private TestXmlData data;

                internal CellTestG4212ASignalsSignals(TestXmlData data)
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
        /// Also exposes CellTestRatio, which the nested collection under SignalCollections does
        /// not.
        /// </summary>
        public class CellTestG4212ASignals
        {
            private TestXmlData data;

            internal CellTestG4212ASignals(TestXmlData data)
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

        public class CellTestG4212ASteps
        {
            private TestXmlData data;

            internal CellTestG4212ASteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
