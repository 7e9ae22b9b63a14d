#pragma warning disable SA1507

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Callers reach a value in two steps, group then property. For example, instance.Limits.MaxCur
    /// goes through the Limits field to the limits group, whose getter evaluates
    /// data.Limits["MaxCur"] and returns the entry it finds.
    /// </summary>
    public class HoudiniSampleHandlerFunctionTestData
    {
        /// <summary>
        /// Kept so the constructor can pass it to the groups; no member of the outer class reads it
        /// after construction, because every lookup runs through the groups' own data fields.
        /// </summary>
        private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

        /// <summary>
        /// The four groups are plain public fields, not properties. The constructor fills all four,
        /// but any caller can assign a different object later, and reads through that field then
        /// use whatever was put there.
        /// </summary>
        public HoudiniSampleHandlerFunctionTestData.HoudiniSampleHandlerFunctionTestTestValues TestValues;

        /// <summary>
        /// Group over data.Limits; every property on it returns a DataLimit.
        /// </summary>
        public HoudiniSampleHandlerFunctionTestData.HoudiniSampleHandlerFunctionTestLimits Limits;

        /// <summary>
        /// Group over data.ResultValues; every property on it returns a DataResultValue.
        /// </summary>
        public HoudiniSampleHandlerFunctionTestData.HoudiniSampleHandlerFunctionTestResultValues ResultValues;

        /// <summary>
        /// Group over data.Signals; every property on it returns a DataSignal.
        /// </summary>
        public HoudiniSampleHandlerFunctionTestData.HoudiniSampleHandlerFunctionTestSignals Signals;

        /// <summary>
        /// Only code with internal access can create this object, so outside the assembly an
        /// instance has to come from elsewhere in the toolkit. The argument is not checked for null
        /// here; a null would be stored in all five data fields and would only show up when a
        /// getter first indexes it.
        /// </summary>
        internal HoudiniSampleHandlerFunctionTestData(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
        {
            // This assignment must come before the group constructors, because they are given
            // this.data rather than the parameter. Moving it below them would hand each group the
            // field's default value instead of the record.
            this.data = data;
            // The groups are built in the order test values, limits, result values, signals. None
            // of them reads another, so this order matters only in that all four must exist before
            // the check call below.
            TestValues = new HoudiniSampleHandlerFunctionTestData.HoudiniSampleHandlerFunctionTestTestValues(this.data);
            Limits = new HoudiniSampleHandlerFunctionTestData.HoudiniSampleHandlerFunctionTestLimits(this.data);
            ResultValues = new HoudiniSampleHandlerFunctionTestData.HoudiniSampleHandlerFunctionTestResultValues(this.data);
            Signals = new HoudiniSampleHandlerFunctionTestData.HoudiniSampleHandlerFunctionTestSignals(this.data);
            // Runs last, after all four group fields are assigned, so anything it looks at on this
            // instance sees complete groups. It receives the outer object itself, not the data
            // argument.
            Agilent.LabDeviceToolkit.LC.Data.LC_EnhancedProcedure.CheckGeneratedDataClass(this);
        }

        /// <summary>
        /// Read-only view over data.TestValues with five properties, each returning a
        /// DataTestValue. The class holds no state besides its data field and does no conversion on
        /// the entries it returns.
        /// </summary>
        public class HoudiniSampleHandlerFunctionTestTestValues
        {
            /// <summary>
            /// Set once by the constructor and read by each getter. It is private but not readonly,
            /// and nothing in this class changes it after construction.
            /// </summary>
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            /// <summary>
            /// Internal, like the outer constructor, so outside the assembly this group is only
            /// reachable through an outer instance's TestValues field.
            /// </summary>
            internal HoudiniSampleHandlerFunctionTestTestValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// The getter indexes data.TestValues with the literal "KeepAwayFromLimit" on every
            /// read. If the collection's entry changes between two reads, the second read returns
            /// the new entry, since no copy is kept here.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue KeepAwayFromLimit
            {
                get { return data.TestValues["KeepAwayFromLimit"]; }
            }

            /// <summary>
            /// Same pattern with the key "ExportEncoderLog". This class does not connect it to
            /// EncoderLogExportPath below; each of the two is looked up on its own.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue ExportEncoderLog
            {
                get { return data.TestValues["ExportEncoderLog"]; }
            }

            /// <summary>
            /// Key "EncoderLogExportPath". The DataTestValue comes back as stored, so any path
            /// handling is left to the caller.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue EncoderLogExportPath
            {
                get { return data.TestValues["EncoderLogExportPath"]; }
            }

            /// <summary>
            /// Key "TimeoutInSec". The entry is returned as a DataTestValue, so reading it as a
            /// number and applying the unit in the name happen wherever the value is used.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue TimeoutInSec
            {
                get { return data.TestValues["TimeoutInSec"]; }
            }

            /// <summary>
            /// Key "RefFrameHotel", the last of the five test value keys; adding a sixth means
            /// adding both a property here and an entry under the same name in the data.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue RefFrameHotel
            {
                get { return data.TestValues["RefFrameHotel"]; }
            }
        }

        /// <summary>
        /// View over data.Limits with eleven properties, each returning a DataLimit found by a key
        /// equal to the property name. Like the other groups, it keeps no values of its own.
        /// </summary>
        public class HoudiniSampleHandlerFunctionTestLimits
        {
            /// <summary>
            /// Holds the record passed in by the outer constructor; every getter in this group
            /// indexes its Limits collection.
            /// </summary>
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            /// <summary>
            /// Internal, so this group is only reachable through an outer instance's Limits field.
            /// </summary>
            internal HoudiniSampleHandlerFunctionTestLimits(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Reading MaxCur evaluates data.Limits["MaxCur"] at that moment, so two reads perform
            /// two lookups and return whatever the collection holds each time.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataLimit MaxCur
            {
                get { return data.Limits["MaxCur"]; }
            }

            /// <summary>
            /// X_MinRange through Z2_MinRange form a set of four, one for each of the axis names X,
            /// Y, Z1 and Z2. ResultValues has X_MoveRange through Z2_MoveRange with the same axis
            /// names, but nothing in this class compares the two sets.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataLimit X_MinRange
            {
                get { return data.Limits["X_MinRange"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataLimit Y_MinRange
            {
                get { return data.Limits["Y_MinRange"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataLimit Z1_MinRange
            {
                get { return data.Limits["Z1_MinRange"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataLimit Z2_MinRange
            {
                get { return data.Limits["Z2_MinRange"]; }
            }

            /// <summary>
            /// The property name and the key string are two separate texts on each member. Renaming
            /// OffsetLimit or NeedleParkOffsetLimit in one place leaves the other unchanged, and
            /// the getter then looks up a different name.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataLimit OffsetLimit
            {
                get { return data.Limits["OffsetLimit"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataLimit NeedleParkOffsetLimit
            {
                get { return data.Limits["NeedleParkOffsetLimit"]; }
            }

            /// <summary>
            /// Key "RefPinZLimit". ResultValues exposes Ref_pin_Z and CAD_base_point_ref_pin_Z, but
            /// no getter here relates this limit to either of them.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataLimit RefPinZLimit
            {
                get { return data.Limits["RefPinZLimit"]; }
            }

            /// <summary>
            /// Typed DataLimit because it lives in data.Limits. This group gives every entry the
            /// same type whatever its name suggests, so callers read it through the DataLimit API
            /// like the others.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataLimit ReferencingDone
            {
                get { return data.Limits["ReferencingDone"]; }
            }

            /// <summary>
            /// DeadlockLimit and FrictionLimit end the group. ResultValues holds
            /// NeedleLeftDeadlock, NeedleLeftFriction and their right-hand counterparts, and any
            /// check of those values against these limits is not made in this class.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataLimit DeadlockLimit
            {
                get { return data.Limits["DeadlockLimit"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataLimit FrictionLimit
            {
                get { return data.Limits["FrictionLimit"]; }
            }
        }

        /// <summary>
        /// The largest group: every property indexes data.ResultValues by its own name and returns
        /// a DataResultValue. Most properties form families that differ only in an axis, index or
        /// side in the name. Because each key is a separate literal, extending a family means
        /// writing another property and making sure the data has an entry with that exact name.
        /// </summary>
        public class HoudiniSampleHandlerFunctionTestResultValues
        {
            /// <summary>
            /// Holds the record passed in by the outer constructor; each getter below indexes its
            /// ResultValues collection.
            /// </summary>
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            /// <summary>
            /// Internal, so this group is only reachable through an outer instance's ResultValues
            /// field.
            /// </summary>
            internal HoudiniSampleHandlerFunctionTestResultValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Key "WellKnownErrorHint". The getter returns the stored entry object as it is, so
            /// its content depends on whatever filled data.ResultValues.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue WellKnownErrorHint
            {
                get { return data.ResultValues["WellKnownErrorHint"]; }
            }

            /// <summary>
            /// Four EvaluationResult keys come first, one each for AutoRef, Friction, DriveRange
            /// and DriveEncoders. Four EvaluationState keys with the same suffixes follow, so a
            /// caller pairing a result with its state must use the matching suffix on both.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue EvaluationResultAutoRef
            {
                get { return data.ResultValues["EvaluationResultAutoRef"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue EvaluationResultFriction
            {
                get { return data.ResultValues["EvaluationResultFriction"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue EvaluationResultDriveRange
            {
                get { return data.ResultValues["EvaluationResultDriveRange"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue EvaluationResultDriveEncoders
            {
                get { return data.ResultValues["EvaluationResultDriveEncoders"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue EvaluationStateAutoRef
            {
                get { return data.ResultValues["EvaluationStateAutoRef"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue EvaluationStateFriction
            {
                get { return data.ResultValues["EvaluationStateFriction"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue EvaluationStateDriveRange
            {
                get { return data.ResultValues["EvaluationStateDriveRange"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue EvaluationStateDriveEncoders
            {
                get { return data.ResultValues["EvaluationStateDriveEncoders"]; }
            }

            /// <summary>
            /// StoreAutoRef and IncludeWashPortInAutoRef are read from ResultValues rather than
            /// TestValues, so they come back as DataResultValue like every other member of this
            /// class.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue StoreAutoRef
            {
                get { return data.ResultValues["StoreAutoRef"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue IncludeWashPortInAutoRef
            {
                get { return data.ResultValues["IncludeWashPortInAutoRef"]; }
            }

            /// <summary>
            /// ExecutionEnvironment, EnvironmentTemperature and HotelTemperature are single,
            /// unrelated keys. No getter converts units or formats the temperature entries.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue ExecutionEnvironment
            {
                get { return data.ResultValues["ExecutionEnvironment"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue EnvironmentTemperature
            {
                get { return data.ResultValues["EnvironmentTemperature"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue HotelTemperature
            {
                get { return data.ResultValues["HotelTemperature"]; }
            }

            /// <summary>
            /// Eight keys are built from axis Z1 or Z2, direction Down or Up, and suffix Both or
            /// Single. For example, Z2_UpSingle looks up "Z2_UpSingle". The Both set lists Z1 then
            /// Z2 going down, then Z1 then Z2 going up, and the Single set repeats that order.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Z1_DownBoth
            {
                get { return data.ResultValues["Z1_DownBoth"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Z2_DownBoth
            {
                get { return data.ResultValues["Z2_DownBoth"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Z1_UpBoth
            {
                get { return data.ResultValues["Z1_UpBoth"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Z2_UpBoth
            {
                get { return data.ResultValues["Z2_UpBoth"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Z1_DownSingle
            {
                get { return data.ResultValues["Z1_DownSingle"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Z2_DownSingle
            {
                get { return data.ResultValues["Z2_DownSingle"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Z1_UpSingle
            {
                get { return data.ResultValues["Z1_UpSingle"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Z2_UpSingle
            {
                get { return data.ResultValues["Z2_UpSingle"]; }
            }

            /// <summary>
            /// Four Single keys for axes A and B: A pairs with Front and Back, and B pairs with
            /// Left and Right. The listing order is A_FrontSingle, B_LeftSingle, A_BackSingle,
            /// B_RightSingle.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue A_FrontSingle
            {
                get { return data.ResultValues["A_FrontSingle"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue B_LeftSingle
            {
                get { return data.ResultValues["B_LeftSingle"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue A_BackSingle
            {
                get { return data.ResultValues["A_BackSingle"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue B_RightSingle
            {
                get { return data.ResultValues["B_RightSingle"]; }
            }

            /// <summary>
            /// Move range keys for X, Y, Z1 and Z2, the same axis names as the MinRange limits.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue X_MoveRange
            {
                get { return data.ResultValues["X_MoveRange"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Y_MoveRange
            {
                get { return data.ResultValues["Y_MoveRange"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Z1_MoveRange
            {
                get { return data.ResultValues["Z1_MoveRange"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Z2_MoveRange
            {
                get { return data.ResultValues["Z2_MoveRange"]; }
            }

            /// <summary>
            /// Date, StartTime, ModuleSerial, Origin, Prefix, Serial, FWRev and FWBuild are plain
            /// keys with no index or side. The AutoRef-prefixed keys further down are separate
            /// entries, not aliases of these.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Date
            {
                get { return data.ResultValues["Date"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue StartTime
            {
                get { return data.ResultValues["StartTime"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue ModuleSerial
            {
                get { return data.ResultValues["ModuleSerial"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Origin
            {
                get { return data.ResultValues["Origin"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Prefix
            {
                get { return data.ResultValues["Prefix"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Serial
            {
                get { return data.ResultValues["Serial"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue FWRev
            {
                get { return data.ResultValues["FWRev"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue FWBuild
            {
                get { return data.ResultValues["FWBuild"]; }
            }

            /// <summary>
            /// RobotAssySerial and RobotAssySerialOriginal are two distinct keys; reading one never
            /// falls back to the other if its entry is missing or empty.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue RobotAssySerial
            {
                get { return data.ResultValues["RobotAssySerial"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue RobotAssySerialOriginal
            {
                get { return data.ResultValues["RobotAssySerialOriginal"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue RobotBeltRevision
            {
                get { return data.ResultValues["RobotBeltRevision"]; }
            }

            /// <summary>
            /// DriveSerial, DriveCalib and DriveType each come as four properties indexed 0 to 3,
            /// with the digit carried into the key. For example, DriveCalib2 reads "DriveCalib2".
            /// Supporting a fifth index needs a new property in each of the three sets.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue DriveSerial0
            {
                get { return data.ResultValues["DriveSerial0"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue DriveSerial1
            {
                get { return data.ResultValues["DriveSerial1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue DriveSerial2
            {
                get { return data.ResultValues["DriveSerial2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue DriveSerial3
            {
                get { return data.ResultValues["DriveSerial3"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue DriveCalib0
            {
                get { return data.ResultValues["DriveCalib0"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue DriveCalib1
            {
                get { return data.ResultValues["DriveCalib1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue DriveCalib2
            {
                get { return data.ResultValues["DriveCalib2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue DriveCalib3
            {
                get { return data.ResultValues["DriveCalib3"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue DriveType0
            {
                get { return data.ResultValues["DriveType0"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue DriveType1
            {
                get { return data.ResultValues["DriveType1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue DriveType2
            {
                get { return data.ResultValues["DriveType2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue DriveType3
            {
                get { return data.ResultValues["DriveType3"]; }
            }

            /// <summary>
            /// The sensor keys are numbered 1 and 2, unlike the drive sets, which start at 0:
            /// TempSensor1, TempSensor2, HumiditySensor1 and HumiditySensor2, followed by the
            /// unnumbered AmbientTemperature.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue TempSensor1
            {
                get { return data.ResultValues["TempSensor1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue TempSensor2
            {
                get { return data.ResultValues["TempSensor2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue HumiditySensor1
            {
                get { return data.ResultValues["HumiditySensor1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue HumiditySensor2
            {
                get { return data.ResultValues["HumiditySensor2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue AmbientTemperature
            {
                get { return data.ResultValues["AmbientTemperature"]; }
            }

            /// <summary>
            /// Deadlock and friction values for each side are listed as the Left pair, then the
            /// Right pair. Each one is its own key, with nothing combined across sides.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NeedleLeftDeadlock
            {
                get { return data.ResultValues["NeedleLeftDeadlock"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NeedleLeftFriction
            {
                get { return data.ResultValues["NeedleLeftFriction"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NeedleRightDeadlock
            {
                get { return data.ResultValues["NeedleRightDeadlock"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NeedleRightFriction
            {
                get { return data.ResultValues["NeedleRightFriction"]; }
            }

            /// <summary>
            /// Six Needle_park_offset keys: X, Y and Z for Left, then the same three axes for
            /// Right. The casing is kept exactly as in the key strings, with capital axis letters
            /// and side names.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Needle_park_offset_X_Left
            {
                get { return data.ResultValues["Needle_park_offset_X_Left"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Needle_park_offset_Y_Left
            {
                get { return data.ResultValues["Needle_park_offset_Y_Left"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Needle_park_offset_Z_Left
            {
                get { return data.ResultValues["Needle_park_offset_Z_Left"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Needle_park_offset_X_Right
            {
                get { return data.ResultValues["Needle_park_offset_X_Right"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Needle_park_offset_Y_Right
            {
                get { return data.ResultValues["Needle_park_offset_Y_Right"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Needle_park_offset_Z_Right
            {
                get { return data.ResultValues["Needle_park_offset_Z_Right"]; }
            }

            /// <summary>
            /// Forty-eight Hotel_offset keys follow in three blocks of sixteen, X then Y then Z.
            /// Within a block, the first number runs 1 to 8 and, for each, the second runs 1 to 2,
            /// so a property's place is 2 × (first − 1) + second. For example, Hotel_offset_X_5_2
            /// is 2 × 4 + 2 = 10th in the X block.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_X_1_1
            {
                get { return data.ResultValues["Hotel_offset_X_1_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_X_1_2
            {
                get { return data.ResultValues["Hotel_offset_X_1_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_X_2_1
            {
                get { return data.ResultValues["Hotel_offset_X_2_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_X_2_2
            {
                get { return data.ResultValues["Hotel_offset_X_2_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_X_3_1
            {
                get { return data.ResultValues["Hotel_offset_X_3_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_X_3_2
            {
                get { return data.ResultValues["Hotel_offset_X_3_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_X_4_1
            {
                get { return data.ResultValues["Hotel_offset_X_4_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_X_4_2
            {
                get { return data.ResultValues["Hotel_offset_X_4_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_X_5_1
            {
                get { return data.ResultValues["Hotel_offset_X_5_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_X_5_2
            {
                get { return data.ResultValues["Hotel_offset_X_5_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_X_6_1
            {
                get { return data.ResultValues["Hotel_offset_X_6_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_X_6_2
            {
                get { return data.ResultValues["Hotel_offset_X_6_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_X_7_1
            {
                get { return data.ResultValues["Hotel_offset_X_7_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_X_7_2
            {
                get { return data.ResultValues["Hotel_offset_X_7_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_X_8_1
            {
                get { return data.ResultValues["Hotel_offset_X_8_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_X_8_2
            {
                get { return data.ResultValues["Hotel_offset_X_8_2"]; }
            }

            /// <summary>
            /// The Y block uses the same 1 to 8 by 1 to 2 order as the X block, so
            /// Hotel_offset_Y_1_1 is the seventeenth hotel offset overall.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Y_1_1
            {
                get { return data.ResultValues["Hotel_offset_Y_1_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Y_1_2
            {
                get { return data.ResultValues["Hotel_offset_Y_1_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Y_2_1
            {
                get { return data.ResultValues["Hotel_offset_Y_2_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Y_2_2
            {
                get { return data.ResultValues["Hotel_offset_Y_2_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Y_3_1
            {
                get { return data.ResultValues["Hotel_offset_Y_3_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Y_3_2
            {
                get { return data.ResultValues["Hotel_offset_Y_3_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Y_4_1
            {
                get { return data.ResultValues["Hotel_offset_Y_4_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Y_4_2
            {
                get { return data.ResultValues["Hotel_offset_Y_4_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Y_5_1
            {
                get { return data.ResultValues["Hotel_offset_Y_5_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Y_5_2
            {
                get { return data.ResultValues["Hotel_offset_Y_5_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Y_6_1
            {
                get { return data.ResultValues["Hotel_offset_Y_6_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Y_6_2
            {
                get { return data.ResultValues["Hotel_offset_Y_6_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Y_7_1
            {
                get { return data.ResultValues["Hotel_offset_Y_7_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Y_7_2
            {
                get { return data.ResultValues["Hotel_offset_Y_7_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Y_8_1
            {
                get { return data.ResultValues["Hotel_offset_Y_8_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Y_8_2
            {
                get { return data.ResultValues["Hotel_offset_Y_8_2"]; }
            }

            /// <summary>
            /// The Z block ends the hotel offsets with Hotel_offset_Z_8_2, the forty-eighth; no
            /// getter groups them into an array, so indexing by number has to be done by the caller
            /// building the name.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Z_1_1
            {
                get { return data.ResultValues["Hotel_offset_Z_1_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Z_1_2
            {
                get { return data.ResultValues["Hotel_offset_Z_1_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Z_2_1
            {
                get { return data.ResultValues["Hotel_offset_Z_2_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Z_2_2
            {
                get { return data.ResultValues["Hotel_offset_Z_2_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Z_3_1
            {
                get { return data.ResultValues["Hotel_offset_Z_3_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Z_3_2
            {
                get { return data.ResultValues["Hotel_offset_Z_3_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Z_4_1
            {
                get { return data.ResultValues["Hotel_offset_Z_4_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Z_4_2
            {
                get { return data.ResultValues["Hotel_offset_Z_4_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Z_5_1
            {
                get { return data.ResultValues["Hotel_offset_Z_5_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Z_5_2
            {
                get { return data.ResultValues["Hotel_offset_Z_5_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Z_6_1
            {
                get { return data.ResultValues["Hotel_offset_Z_6_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Z_6_2
            {
                get { return data.ResultValues["Hotel_offset_Z_6_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Z_7_1
            {
                get { return data.ResultValues["Hotel_offset_Z_7_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Z_7_2
            {
                get { return data.ResultValues["Hotel_offset_Z_7_2"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Z_8_1
            {
                get { return data.ResultValues["Hotel_offset_Z_8_1"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Hotel_offset_Z_8_2
            {
                get { return data.ResultValues["Hotel_offset_Z_8_2"]; }
            }

            /// <summary>
            /// Ref_pin_X, Ref_pin_Y and Ref_pin_Z, followed by WashPort_X, WashPort_Y and
            /// WashPort_Z, are coordinate triples stored as one key per axis.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Ref_pin_X
            {
                get { return data.ResultValues["Ref_pin_X"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Ref_pin_Y
            {
                get { return data.ResultValues["Ref_pin_Y"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Ref_pin_Z
            {
                get { return data.ResultValues["Ref_pin_Z"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue WashPort_X
            {
                get { return data.ResultValues["WashPort_X"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue WashPort_Y
            {
                get { return data.ResultValues["WashPort_Y"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue WashPort_Z
            {
                get { return data.ResultValues["WashPort_Z"]; }
            }

            /// <summary>
            /// AR_WASH_VALIDATE is written in upper case in both the property name and the key,
            /// unlike its neighbours, and is looked up with that spelling.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue AR_WASH_VALIDATE
            {
                get { return data.ResultValues["AR_WASH_VALIDATE"]; }
            }

            /// <summary>
            /// Twelve NHP keys for Left. Several come in pairs where the second inserts Current,
            /// such as NHP_Z1_NeedleSpring_Left and NHP_Z1_NeedleSpringCurrent_Left, and each half
            /// of a pair is a separate entry. The Right block below mirrors this one in the same
            /// order.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z1_NeedleFetched_Left
            {
                get { return data.ResultValues["NHP_Z1_NeedleFetched_Left"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z2_NeedleFetched_Left
            {
                get { return data.ResultValues["NHP_Z2_NeedleFetched_Left"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z2_UpperBlock_Left
            {
                get { return data.ResultValues["NHP_Z2_UpperBlock_Left"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z2_LowerBlock_Left
            {
                get { return data.ResultValues["NHP_Z2_LowerBlock_Left"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z1_NeedleTouchSeat_Left
            {
                get { return data.ResultValues["NHP_Z1_NeedleTouchSeat_Left"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z1_NeedleTouchSeatCurrent_Left
            {
                get { return data.ResultValues["NHP_Z1_NeedleTouchSeatCurrent_Left"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z1_NeedleSpring_Left
            {
                get { return data.ResultValues["NHP_Z1_NeedleSpring_Left"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z1_NeedleSpringCurrent_Left
            {
                get { return data.ResultValues["NHP_Z1_NeedleSpringCurrent_Left"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z1_BlockOnParkStation_Left
            {
                get { return data.ResultValues["NHP_Z1_BlockOnParkStation_Left"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z1_BlockOnParkStationCurrent_Left
            {
                get { return data.ResultValues["NHP_Z1_BlockOnParkStationCurrent_Left"]; }
            }

            /// <summary>
            /// This pair repeats the BlockOnParkStation pair with _5A inserted before the side. The
            /// name is used as it stands, and its entries are distinct from the pair without it.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z1_BlockOnParkStation_5A_Left
            {
                get { return data.ResultValues["NHP_Z1_BlockOnParkStation_5A_Left"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z1_BlockOnParkStationCurrent_5A_Left
            {
                get { return data.ResultValues["NHP_Z1_BlockOnParkStationCurrent_5A_Left"]; }
            }

            /// <summary>
            /// Twelve NHP keys for Right, in the same order as the Left block, with only the suffix
            /// changed from _Left to _Right.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z1_NeedleFetched_Right
            {
                get { return data.ResultValues["NHP_Z1_NeedleFetched_Right"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z2_NeedleFetched_Right
            {
                get { return data.ResultValues["NHP_Z2_NeedleFetched_Right"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z2_UpperBlock_Right
            {
                get { return data.ResultValues["NHP_Z2_UpperBlock_Right"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z2_LowerBlock_Right
            {
                get { return data.ResultValues["NHP_Z2_LowerBlock_Right"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z1_NeedleTouchSeat_Right
            {
                get { return data.ResultValues["NHP_Z1_NeedleTouchSeat_Right"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z1_NeedleTouchSeatCurrent_Right
            {
                get { return data.ResultValues["NHP_Z1_NeedleTouchSeatCurrent_Right"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z1_NeedleSpring_Right
            {
                get { return data.ResultValues["NHP_Z1_NeedleSpring_Right"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z1_NeedleSpringCurrent_Right
            {
                get { return data.ResultValues["NHP_Z1_NeedleSpringCurrent_Right"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z1_BlockOnParkStation_Right
            {
                get { return data.ResultValues["NHP_Z1_BlockOnParkStation_Right"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z1_BlockOnParkStationCurrent_Right
            {
                get { return data.ResultValues["NHP_Z1_BlockOnParkStationCurrent_Right"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z1_BlockOnParkStation_5A_Right
            {
                get { return data.ResultValues["NHP_Z1_BlockOnParkStation_5A_Right"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NHP_Z1_BlockOnParkStationCurrent_5A_Right
            {
                get { return data.ResultValues["NHP_Z1_BlockOnParkStationCurrent_5A_Right"]; }
            }

            /// <summary>
            /// RPHP keys: X for Left and Right, then Y for Front and Back, each a separate lookup.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue RPHP_X_Left
            {
                get { return data.ResultValues["RPHP_X_Left"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue RPHP_X_Right
            {
                get { return data.ResultValues["RPHP_X_Right"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue RPHP_Y_Front
            {
                get { return data.ResultValues["RPHP_Y_Front"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue RPHP_Y_Back
            {
                get { return data.ResultValues["RPHP_Y_Back"]; }
            }

            /// <summary>
            /// Three Info_*_AR_written keys, one each for hotel, needle park and ref pin, the same
            /// three targets that the CAD_base_point keys below cover.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Info_Hotel_AR_written
            {
                get { return data.ResultValues["Info_Hotel_AR_written"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Info_Needle_park_AR_written
            {
                get { return data.ResultValues["Info_Needle_park_AR_written"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Info_Ref_pin_AR_written
            {
                get { return data.ResultValues["Info_Ref_pin_AR_written"]; }
            }

            /// <summary>
            /// Nine CAD_base_point keys: needle_park, hotel and ref_pin, each with X, Y and Z,
            /// listed target by target.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CAD_base_point_needle_park_X
            {
                get { return data.ResultValues["CAD_base_point_needle_park_X"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CAD_base_point_needle_park_Y
            {
                get { return data.ResultValues["CAD_base_point_needle_park_Y"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CAD_base_point_needle_park_Z
            {
                get { return data.ResultValues["CAD_base_point_needle_park_Z"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CAD_base_point_hotel_X
            {
                get { return data.ResultValues["CAD_base_point_hotel_X"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CAD_base_point_hotel_Y
            {
                get { return data.ResultValues["CAD_base_point_hotel_Y"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CAD_base_point_hotel_Z
            {
                get { return data.ResultValues["CAD_base_point_hotel_Z"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CAD_base_point_ref_pin_X
            {
                get { return data.ResultValues["CAD_base_point_ref_pin_X"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CAD_base_point_ref_pin_Y
            {
                get { return data.ResultValues["CAD_base_point_ref_pin_Y"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CAD_base_point_ref_pin_Z
            {
                get { return data.ResultValues["CAD_base_point_ref_pin_Z"]; }
            }

            /// <summary>
            /// Eleven Cnt_ keys: meter counts for A, B, X, Y, Z1 and Z2, then hotel_access, then
            /// Needle_home and needle_seat for Left and Right. The case of "needle" differs between
            /// those last two pairs, and the keys keep it as written.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Cnt_A_meter
            {
                get { return data.ResultValues["Cnt_A_meter"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Cnt_B_meter
            {
                get { return data.ResultValues["Cnt_B_meter"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Cnt_X_meter
            {
                get { return data.ResultValues["Cnt_X_meter"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Cnt_Y_meter
            {
                get { return data.ResultValues["Cnt_Y_meter"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Cnt_Z1_meter
            {
                get { return data.ResultValues["Cnt_Z1_meter"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Cnt_Z2_meter
            {
                get { return data.ResultValues["Cnt_Z2_meter"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Cnt_hotel_access
            {
                get { return data.ResultValues["Cnt_hotel_access"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Cnt_Needle_home_Left
            {
                get { return data.ResultValues["Cnt_Needle_home_Left"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Cnt_Needle_home_Right
            {
                get { return data.ResultValues["Cnt_Needle_home_Right"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Cnt_needle_seat_Left
            {
                get { return data.ResultValues["Cnt_needle_seat_Left"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Cnt_needle_seat_Right
            {
                get { return data.ResultValues["Cnt_needle_seat_Right"]; }
            }

            /// <summary>
            /// Eleven AutoRef keys, from AutoRefRunDate to AutoRefMAC. AutoRefSerial and AutoRefSN
            /// are separate entries, and none of these reads the unprefixed Serial, FWRev or
            /// FWBuild above.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue AutoRefRunDate
            {
                get { return data.ResultValues["AutoRefRunDate"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue AutoRefStartTime
            {
                get { return data.ResultValues["AutoRefStartTime"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue AutoRefStopTime
            {
                get { return data.ResultValues["AutoRefStopTime"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue AutoRefLocation
            {
                get { return data.ResultValues["AutoRefLocation"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue AutoRefOrigin
            {
                get { return data.ResultValues["AutoRefOrigin"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue AutoRefPrefix
            {
                get { return data.ResultValues["AutoRefPrefix"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue AutoRefSerial
            {
                get { return data.ResultValues["AutoRefSerial"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue AutoRefSN
            {
                get { return data.ResultValues["AutoRefSN"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue AutoRefFWRev
            {
                get { return data.ResultValues["AutoRefFWRev"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue AutoRefFWBuild
            {
                get { return data.ResultValues["AutoRefFWBuild"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue AutoRefMAC
            {
                get { return data.ResultValues["AutoRefMAC"]; }
            }

            /// <summary>
            /// Encoder keys for motors A, B, Z1 and Z2. These are the same four names used for the
            /// current signals in the Signals group, with no X or Y motor here.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Motor_A_Encoder
            {
                get { return data.ResultValues["Motor_A_Encoder"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Motor_B_Encoder
            {
                get { return data.ResultValues["Motor_B_Encoder"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Motor_Z1_Encoder
            {
                get { return data.ResultValues["Motor_Z1_Encoder"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Motor_Z2_Encoder
            {
                get { return data.ResultValues["Motor_Z2_Encoder"]; }
            }

            /// <summary>
            /// ERR2_BeforeRun, ERR2_AfterRun and IsERR2Changed are three independent lookups. No
            /// getter works out IsERR2Changed from the other two, so it reflects only what was
            /// stored under its own key.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue ERR2_BeforeRun
            {
                get { return data.ResultValues["ERR2_BeforeRun"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue ERR2_AfterRun
            {
                get { return data.ResultValues["ERR2_AfterRun"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue IsERR2Changed
            {
                get { return data.ResultValues["IsERR2Changed"]; }
            }

            /// <summary>
            /// The NotReady keys follow the same pattern as the ERR2 keys: before, after and a
            /// changed flag, each read from the data as stored.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NotReadyBeforeRun
            {
                get { return data.ResultValues["NotReadyBeforeRun"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NotReadyAfterRun
            {
                get { return data.ResultValues["NotReadyAfterRun"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue IsNotReadyChanged
            {
                get { return data.ResultValues["IsNotReadyChanged"]; }
            }
        }

        /// <summary>
        /// View over data.Signals with fourteen properties, each returning a DataSignal by a key
        /// equal to its name. It has the same constructor pattern and lack of caching as the other
        /// three groups.
        /// </summary>
        public class HoudiniSampleHandlerFunctionTestSignals
        {
            /// <summary>
            /// Holds the record passed in by the outer constructor; each getter below indexes its
            /// Signals collection.
            /// </summary>
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            /// <summary>
            /// Internal, so this group is only reachable through an outer instance's Signals field.
            /// </summary>
            internal HoudiniSampleHandlerFunctionTestSignals(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Position signals for X, Y, Z1 and Z2, one key per axis.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataSignal X_Pos
            {
                get { return data.Signals["X_Pos"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataSignal Y_Pos
            {
                get { return data.Signals["Y_Pos"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataSignal Z1_Pos
            {
                get { return data.Signals["Z1_Pos"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataSignal Z2_Pos
            {
                get { return data.Signals["Z2_Pos"]; }
            }

            /// <summary>
            /// Current signals for A, B, Z1 and Z2, each followed by a _Filtered counterpart under
            /// its own key. No filtering happens here; the getter returns whichever entry the key
            /// names.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataSignal A_Cur
            {
                get { return data.Signals["A_Cur"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataSignal A_Cur_Filtered
            {
                get { return data.Signals["A_Cur_Filtered"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataSignal B_Cur
            {
                get { return data.Signals["B_Cur"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataSignal B_Cur_Filtered
            {
                get { return data.Signals["B_Cur_Filtered"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataSignal Z1_Cur
            {
                get { return data.Signals["Z1_Cur"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataSignal Z1_Cur_Filtered
            {
                get { return data.Signals["Z1_Cur_Filtered"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataSignal Z2_Cur
            {
                get { return data.Signals["Z2_Cur"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataSignal Z2_Cur_Filtered
            {
                get { return data.Signals["Z2_Cur_Filtered"]; }
            }

            /// <summary>
            /// UpperHotelSensor and LowerHotelSensor close the group. Like every getter in this
            /// class, each one performs one indexer call on data.Signals per read.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataSignal UpperHotelSensor
            {
                get { return data.Signals["UpperHotelSensor"]; }
            }

            public Agilent.LabDeviceToolkit.LC.Data.DataSignal LowerHotelSensor
            {
                get { return data.Signals["LowerHotelSensor"]; }
            }
        }
    }
}
