/*
 * Reads auto-referencing offset positions, diagnostic buffers and instrument metadata from the
 * sampler, and turns technician results into user-visible ones. InitAndReadAllOffsetPositions and
 * InitAndReadAdditionalOffsetPositions first build a dictionary of OffsetPosition entries keyed by
 * PositionNames. ReadOffsetPositionsFromDevice then fills each entry's X/Y/Z, either from a direct
 * position command or from the diagnostic buffer, depending on isStoreAutoreferencingData.
 * ReadBuffersAndEvaluate reads several buffers and then characterizes needle values;
 * ReadBufferValues parses raw diag records into per-row column dictionaries that GetBufferValue
 * queries. The flag isIncludeWashportInAutoreferencing is shared by building, reading and
 * validation, so all three treat the washport the same way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using Agilent.LabDeviceToolkit.LC.Samplers;
using Agilent.LabDeviceToolkit.UI;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Xml;


namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	#region HoudiniSampleHandlerFunctionTest
	/// <summary>Summary description for SampleHandlerFunctionTest.	
    /// This is the base class for working with the sample handler for the Houdini sampler. </summary>
	public partial class HoudiniSampleHandlerFunctionTest : HoudiniTestBase
	{
        #region Test related functions 

        /// <summary>
        /// Builds a display name for a drive from the resource key "SampleHandlerTestMotor" plus
        /// the number, e.g. driveNumber 3 gives key "SampleHandlerTestMotor3". The key is tried in
        /// the current UI culture first, then in en-US. If both lookups return null, the key itself
        /// is formatted with SampleHandlerTestDriveFormat, so the result is never null.
        /// </summary>
        string ConvertToDriveName(System.Resources.ResourceManager resourceManager, int driveNumber)
        {
            // A null manager falls back to the assembly's own string resources, so callers may
            // pass null.
            if (resourceManager == null)
            {
                resourceManager = LC.Samplers.Strings.ResourceManager;
            }
            string driveName = string.Empty;
            string resourceKey = "SampleHandlerTestMotor" + driveNumber;

            object tmp = resourceManager.GetObject(resourceKey, CultureInfo.CurrentUICulture);

            if (tmp == null)
            {
                tmp = resourceManager.GetObject(resourceKey, new CultureInfo("en-US"));
            }

            if (tmp != null)
            {
                driveName = Convert.ToString(tmp);
            }
            else
            {
                driveName = string.Format(LC.Samplers.Strings.SampleHandlerTestDriveFormat, resourceKey);
            }
            return driveName;
        }

        /// <summary>
        /// Fills the AutoRef export result values; the run date is taken from the current clock,
        /// while the start and stop arguments become the time stamps. Firmware revision and build
        /// are queried in every mode, but location, serial parts and MAC only in development mode.
        /// Returns the result of ReadMotorInformation only while robot metadata has not been
        /// collected yet; otherwise it returns true.
        /// </summary>
        private bool GetMetaDataForAutoRefExport(DateTime start, DateTime stop)
        {
            // Invariant culture with fixed patterns keeps the exported dates independent of the
            // PC's regional settings.
            ProcedureData.ResultValues.AutoRefRunDate.ValueStr = DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            ProcedureData.ResultValues.AutoRefStartTime.ValueStr = start.ToString("MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture);
            ProcedureData.ResultValues.AutoRefStopTime.ValueStr = stop.ToString("MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture);
          
            if (isDevelopmentMode)
            {
                // for saving in tuner, the SN of the pc is a better distinguish which unit this data is belonging to. instrument info will be the PC name.
                ProcedureData.ResultValues.AutoRefLocation.ValueStr = System.Environment.MachineName;
                // The reply is split by fixed positions: for a 10-character reply, origin gets
                // characters 0–1, prefix 2–4 and serial 5–9. Substring throws
                // ArgumentOutOfRangeException if the reply is shorter than 10 characters.
                string serialNumber = ICLSampler.SendCommand("SER?").Reply;
                ProcedureData.ResultValues.AutoRefSN.ValueStr = serialNumber;
                ProcedureData.ResultValues.AutoRefOrigin.ValueStr = serialNumber.Substring(0, 2);
                ProcedureData.ResultValues.AutoRefPrefix.ValueStr = serialNumber.Substring(2, 3);
                ProcedureData.ResultValues.AutoRefSerial.ValueStr = serialNumber.Substring(5, 5);
                ProcedureData.ResultValues.AutoRefMAC.ValueStr = ICLSampler.SendCommand("LAN:MAC?").Reply;
            }

            ProcedureData.ResultValues.AutoRefFWRev.ValueStr = ICLSampler.SendCommand("REV?").Reply;
            ProcedureData.ResultValues.AutoRefFWBuild.ValueStr = ICLSampler.SendCommand("BLDN?").Reply;

            if (!isRobotMetaDataCollected)
            {
                return ReadMotorInformation();
            }
            return true;
        }

        /// <summary>
        /// Sends DIAG:LIST with the quoted buffer name to the module under test and stores the
        /// buffer text in the named test result. The text is the first record's header line
        /// followed by each of its value lines, joined by newlines. Returns false if sending
        /// throws, the command is rejected, no data record exists, or the named value is not
        /// present; each of these cases leaves the result unchanged.
        /// </summary>
        private bool ReadDiagnosisBuffers(string bufferName, string namedValueName)
        {
            LCReplyData reply;

            try
            {
                reply = this.Instrument.SendCommand(this.ModuleUnderTest, "DIAG:LIST \"" + bufferName + "\"");
            }
            catch
            {
                // Any exception from sending is folded into the same error path as a rejected
                // reply, so the method reports false instead of throwing.
                reply = null;
            }

            if (reply == null || !reply.IsAcceptedCommand)
            {
                this.AddLogLine("Error by reading diagnostic buffer " + (reply != null ? reply.CodeDescription : string.Empty), LOG_CATEGORY.LogError);
                return false;
            }

            // Only the first diag record is used; any further records in the reply are ignored.
            LCDiagData diagDetails = reply.AdditionalLabDeviceData as LCDiagData;

            if (diagDetails == null || diagDetails.Data.Count < 1)
            {
                // no buffer, no measurement
                return false;
            }

            List<string> bufferLines = new List<string>();

            bufferLines.Add(diagDetails.Data[0].Info);

            foreach (string bufferValue in diagDetails.Data[0].Values)
            {
                bufferLines.Add(bufferValue);
            }

            // The lookup by name returns null for an unknown name, which is treated as failure.
            NAMEDVALUE resultValue = this.TestResult.NAMEDVALUES[namedValueName];
            if (resultValue == null)
            {
                return false;
            }

            resultValue.SET_VALUE = String.Join(Environment.NewLine, bufferLines.ToArray());

            resultValue.COMPLETETOSHOW = true;
            return true;
        }

        /// <summary>
        /// The dictionary is assigned before reading, so on a false return the caller still gets
        /// every entry, with only the positions read before the failure updated.
        /// </summary>
        private bool InitAndReadAllOffsetPositions(out Dictionary<PositionNames, OffsetPosition> offsets)
        {
            InitOffsetPositionsToAsk(ProcedureData, out offsets);
            return ReadOffsetPositionsFromDevice(ref offsets);
        }

        private bool InitAndReadAdditionalOffsetPositions(out Dictionary<PositionNames, OffsetPosition> offsets)
        {
            InitAdditionalOffsetPositionsToAsk(ProcedureData, out offsets);
            return ReadOffsetPositionsFromDevice(ref offsets);
        }

        /// <summary>
        /// Builds the full set of offset positions to query: reference pin, right needle, sixteen
        /// hotel positions (eight pairs), plus the left needle and washport when their conditions
        /// hold. Each key is added exactly once, since Dictionary.Add throws on a duplicate key.
        /// The integer and the "{0}" pattern are passed to CreateOffsetPosition for each entry.
        /// </summary>
        void InitOffsetPositionsToAsk(HoudiniSampleHandlerFunctionTestData ProcedureData, 
                                      out Dictionary<PositionNames, OffsetPosition> offsets)
        {
            offsets = new Dictionary<PositionNames, OffsetPosition>();

            offsets.Add(PositionNames.REF_PIN,
                OffsetPosition.CreateOffsetPosition(this.PluginData,
                    PositionNames.REF_PIN, 0, "Ref_pin_{0}"));

            ICL_Houdini houdiniSampler = this.ICLSampler;
            // Left needle parking exists only on an ICL_Houdini with the dual needle option; any other
            // sampler object leaves NEEDLE_1 out.
            if (houdiniSampler != null &&
                houdiniSampler.OptionType == HoudiniOption.DualNeedle)
            {
                // only available with the dual needle
                offsets.Add(PositionNames.NEEDLE_1,
                    OffsetPosition.CreateOffsetPosition(this.PluginData,
                        PositionNames.NEEDLE_1, 1, "Needle_park_offset_{0}_Left"));
            }

            offsets.Add(PositionNames.NEEDLE_2,
                OffsetPosition.CreateOffsetPosition(this.PluginData,
                    PositionNames.NEEDLE_2, 1, "Needle_park_offset_{0}_Right"));

            offsets.Add(PositionNames.HOTEL_1_1,
                OffsetPosition.CreateOffsetPosition(this.PluginData,
                    PositionNames.HOTEL_1_1, 2, "Hotel_offset_{0}_1_1"));
            offsets.Add(PositionNames.HOTEL_1_2,
                OffsetPosition.CreateOffsetPosition(this.PluginData,
                    PositionNames.HOTEL_1_2, 2, "Hotel_offset_{0}_1_2"));

            offsets.Add(PositionNames.HOTEL_2_1,
                OffsetPosition.CreateOffsetPosition(this.PluginData,
                    PositionNames.HOTEL_2_1, 2, "Hotel_offset_{0}_2_1"));
            offsets.Add(PositionNames.HOTEL_2_2,
                OffsetPosition.CreateOffsetPosition(this.PluginData,
                    PositionNames.HOTEL_2_2, 2, "Hotel_offset_{0}_2_2"));

            offsets.Add(PositionNames.HOTEL_3_1,
                OffsetPosition.CreateOffsetPosition(this.PluginData,
                    PositionNames.HOTEL_3_1, 2, "Hotel_offset_{0}_3_1"));
            offsets.Add(PositionNames.HOTEL_3_2,
                OffsetPosition.CreateOffsetPosition(this.PluginData,
                    PositionNames.HOTEL_3_2, 2, "Hotel_offset_{0}_3_2"));

            offsets.Add(PositionNames.HOTEL_4_1,
                OffsetPosition.CreateOffsetPosition(this.PluginData,
                    PositionNames.HOTEL_4_1, 2, "Hotel_offset_{0}_4_1"));
            offsets.Add(PositionNames.HOTEL_4_2,
                OffsetPosition.CreateOffsetPosition(this.PluginData,
                    PositionNames.HOTEL_4_2, 2, "Hotel_offset_{0}_4_2"));

            offsets.Add(PositionNames.HOTEL_5_1,
                OffsetPosition.CreateOffsetPosition(this.PluginData,
                    PositionNames.HOTEL_5_1, 2, "Hotel_offset_{0}_5_1"));
            offsets.Add(PositionNames.HOTEL_5_2,
                OffsetPosition.CreateOffsetPosition(this.PluginData,
                    PositionNames.HOTEL_5_2, 2, "Hotel_offset_{0}_5_2"));

            offsets.Add(PositionNames.HOTEL_6_1,
                OffsetPosition.CreateOffsetPosition(this.PluginData,
                    PositionNames.HOTEL_6_1, 2, "Hotel_offset_{0}_6_1"));
            offsets.Add(PositionNames.HOTEL_6_2,
                OffsetPosition.CreateOffsetPosition(this.PluginData,
                    PositionNames.HOTEL_6_2, 2, "Hotel_offset_{0}_6_2"));

            offsets.Add(PositionNames.HOTEL_7_1,
                OffsetPosition.CreateOffsetPosition(this.PluginData,
                    PositionNames.HOTEL_7_1, 2, "Hotel_offset_{0}_7_1"));
            offsets.Add(PositionNames.HOTEL_7_2,
                OffsetPosition.CreateOffsetPosition(this.PluginData,
                    PositionNames.HOTEL_7_2, 2, "Hotel_offset_{0}_7_2"));

            offsets.Add(PositionNames.HOTEL_8_1,
                OffsetPosition.CreateOffsetPosition(this.PluginData,
                    PositionNames.HOTEL_8_1, 2, "Hotel_offset_{0}_8_1"));
            offsets.Add(PositionNames.HOTEL_8_2,
                OffsetPosition.CreateOffsetPosition(this.PluginData,
                    PositionNames.HOTEL_8_2, 2, "Hotel_offset_{0}_8_2"));

            // The washport is added only when a module under test exists, its firmware revision
            // check with 7 and 31 passes, and washport auto-referencing is enabled; all three must
            // hold.
            if (ModuleUnderTest != null && ModuleUnderTest.IsFWRevisionAtLeast(7, 31) && isIncludeWashportInAutoreferencing)
            {
                offsets.Add(PositionNames.WASHPORT,
                    OffsetPosition.CreateOffsetPosition(this.PluginData,
                        PositionNames.WASHPORT, 0, "WashPort_{0}"));
            }
        }

        /// <summary>
        /// Builds the same reference pin, needle and hotel set as InitOffsetPositionsToAsk, but
        /// through the overload that also takes the test, an empty string and the " (before
        /// AutoRef)" suffix. The washport is never added here, whatever the washport flag says.
        /// </summary>
        void InitAdditionalOffsetPositionsToAsk(HoudiniSampleHandlerFunctionTestData ProcedureData,
                                                out Dictionary<PositionNames, OffsetPosition> offsets)
        {
            offsets = new Dictionary<PositionNames, OffsetPosition>();

            string suffix = " (before AutoRef)";

            offsets.Add(PositionNames.REF_PIN,
                OffsetPosition.CreateOffsetPosition(this, this.PluginData, string.Empty, suffix,
                    PositionNames.REF_PIN, 0, "Ref_pin_{0}"));

            ICL_Houdini houdiniSampler = this.ICLSampler;
            if (houdiniSampler != null &&
                houdiniSampler.OptionType == HoudiniOption.DualNeedle)
            {
                // only available with the dual needle
                offsets.Add(PositionNames.NEEDLE_1,
                    OffsetPosition.CreateOffsetPosition(this, this.PluginData, string.Empty, suffix,
                        PositionNames.NEEDLE_1, 1, "Needle_park_offset_{0}_Left"));
            }

            offsets.Add(PositionNames.NEEDLE_2,
                OffsetPosition.CreateOffsetPosition(this, this.PluginData, string.Empty, suffix,
                    PositionNames.NEEDLE_2, 1, "Needle_park_offset_{0}_Right"));

            offsets.Add(PositionNames.HOTEL_1_1,
                OffsetPosition.CreateOffsetPosition(this, this.PluginData, string.Empty, suffix,
                    PositionNames.HOTEL_1_1, 2, "Hotel_offset_{0}_1_1"));
            offsets.Add(PositionNames.HOTEL_1_2,
                OffsetPosition.CreateOffsetPosition(this, this.PluginData, string.Empty, suffix,
                    PositionNames.HOTEL_1_2, 2, "Hotel_offset_{0}_1_2"));

            offsets.Add(PositionNames.HOTEL_2_1,
                OffsetPosition.CreateOffsetPosition(this, this.PluginData, string.Empty, suffix,
                    PositionNames.HOTEL_2_1, 2, "Hotel_offset_{0}_2_1"));
            offsets.Add(PositionNames.HOTEL_2_2,
                OffsetPosition.CreateOffsetPosition(this, this.PluginData, string.Empty, suffix,
                    PositionNames.HOTEL_2_2, 2, "Hotel_offset_{0}_2_2"));

            offsets.Add(PositionNames.HOTEL_3_1,
                OffsetPosition.CreateOffsetPosition(this, this.PluginData, string.Empty, suffix,
                    PositionNames.HOTEL_3_1, 2, "Hotel_offset_{0}_3_1"));
            offsets.Add(PositionNames.HOTEL_3_2,
                OffsetPosition.CreateOffsetPosition(this, this.PluginData, string.Empty, suffix,
                    PositionNames.HOTEL_3_2, 2, "Hotel_offset_{0}_3_2"));

            offsets.Add(PositionNames.HOTEL_4_1,
                OffsetPosition.CreateOffsetPosition(this, this.PluginData, string.Empty, suffix,
                    PositionNames.HOTEL_4_1, 2, "Hotel_offset_{0}_4_1"));
            offsets.Add(PositionNames.HOTEL_4_2,
                OffsetPosition.CreateOffsetPosition(this, this.PluginData, string.Empty, suffix,
                    PositionNames.HOTEL_4_2, 2, "Hotel_offset_{0}_4_2"));

            offsets.Add(PositionNames.HOTEL_5_1,
                OffsetPosition.CreateOffsetPosition(this, this.PluginData, string.Empty, suffix,
                    PositionNames.HOTEL_5_1, 2, "Hotel_offset_{0}_5_1"));
            offsets.Add(PositionNames.HOTEL_5_2,
                OffsetPosition.CreateOffsetPosition(this, this.PluginData, string.Empty, suffix,
                    PositionNames.HOTEL_5_2, 2, "Hotel_offset_{0}_5_2"));

            offsets.Add(PositionNames.HOTEL_6_1,
                OffsetPosition.CreateOffsetPosition(this, this.PluginData, string.Empty, suffix,
                    PositionNames.HOTEL_6_1, 2, "Hotel_offset_{0}_6_1"));
            offsets.Add(PositionNames.HOTEL_6_2,
                OffsetPosition.CreateOffsetPosition(this, this.PluginData, string.Empty, suffix,
                    PositionNames.HOTEL_6_2, 2, "Hotel_offset_{0}_6_2"));

            offsets.Add(PositionNames.HOTEL_7_1,
                OffsetPosition.CreateOffsetPosition(this, this.PluginData, string.Empty, suffix,
                    PositionNames.HOTEL_7_1, 2, "Hotel_offset_{0}_7_1"));
            offsets.Add(PositionNames.HOTEL_7_2,
                OffsetPosition.CreateOffsetPosition(this, this.PluginData, string.Empty, suffix,
                    PositionNames.HOTEL_7_2, 2, "Hotel_offset_{0}_7_2"));

            offsets.Add(PositionNames.HOTEL_8_1,
                OffsetPosition.CreateOffsetPosition(this, this.PluginData, string.Empty, suffix,
                    PositionNames.HOTEL_8_1, 2, "Hotel_offset_{0}_8_1"));
            offsets.Add(PositionNames.HOTEL_8_2,
                OffsetPosition.CreateOffsetPosition(this, this.PluginData, string.Empty, suffix,
                    PositionNames.HOTEL_8_2, 2, "Hotel_offset_{0}_8_2"));
        }

        /// <summary>
        /// Checks every mandatory position against the dictionary. A missing key logs a warning and
        /// returns false at once. An invalid position only clears the flag, so all invalid
        /// positions are logged before the method returns. The washport is skipped when it is
        /// excluded from auto-referencing, which matches how it was built and read.
        /// </summary>
        private bool AllMandatoryReferencePointsExistingAndValid(Dictionary<PositionNames, OffsetPosition> offsets, bool isRefFrame)
        {
            bool allValid = true;

            foreach (PositionNames positionName in HoudiniSampleHandlerFunctionTest.AutoReferencingStuff.MandatoryOffsetpositions)
            {
                if (!isIncludeWashportInAutoreferencing && positionName == PositionNames.WASHPORT)
                {
                    // washport not part of setting, no checking
                    continue;
                }

                if (!offsets.ContainsKey(positionName))
                {
                    this.AddLogLine(string.Format("Mandatory reference point missing: {0}", positionName.ToString()), LOG_CATEGORY.LogWarning);
                    return false;
                }

                if (!offsets[positionName].PositionsValid())
                {
                    this.AddLogLine(string.Format("Invalid mandatory reference point: {0}", offsets[positionName].Name), LOG_CATEGORY.LogWarning);
                    allValid = false;
                }
            }

            return allValid;
        }

        /// <summary>
        /// create user results for your results (test results are invisible for users if they don't have technician level). 
        /// No action if the resource manager isn't prepared to give data for a specific value.
        /// </summary>
        public void CopyUserData()
        {
            // The count is taken once before the loop, so the user values that the helper adds to
            // the same collection don't raise the bound; only the entries present at the start are
            // visited.
            for (int i = 0, count = this.TestResult.NAMEDVALUES.Count(); i < count; i++)
            {
                CopyUserData(this.TestResult.NAMEDVALUES[i]);
            }
        }

        /// <summary>
        /// Adds one user-visible copy of a technician result when FindResultData knows its name.
        /// The copy uses the user name, the value converted by GetUserValue and the user unit, and
        /// it takes the original's validity and limits. Each limit gets a localized name and
        /// description from FindLimitData, falling back to the limit's own name and description
        /// when no user data exists. Null values, nameless values and unknown names are skipped
        /// silently.
        /// </summary>
        private void CopyUserData(NAMEDVALUE resultValue)
        {
            if (resultValue == null || string.IsNullOrEmpty(resultValue.NAME))
            {
                return;
            }

            UserResultOrLimitData resultData = FindResultData(resultValue.NAME);
            if (resultData == null)
            {
                return;
            }

            NAMEDVALUE userResultValue = this.TestResult.NAMEDVALUES.Add(resultData.UserName, resultData.GetUserValue(resultValue.NAMEDVALUE_VALUE), resultData.UserUnit);
            if (userResultValue == null)
            {
                return;
            }
            // Visibility level 0 lets every user level see the copied result, unlike the original
            // technician value.
            userResultValue.MIN_VISIBILITY_LEVEL = 0;

            userResultValue.ValidState = resultValue.ValidState;
            userResultValue.ISVALIDSpecified = resultValue.ISVALIDSpecified;
            userResultValue.LIMITS = resultValue.LIMITS;
            if (userResultValue.LIMITS != null)
            {
                UserResultOrLimitData limitData = null;
                string text;

                if (userResultValue.LIMITS.LIMITRANGE != null)
                {
                    for (int i = 0; i < userResultValue.LIMITS.LIMITRANGE.Length; i++)
                    {
                        limitData = FindLimitData(userResultValue.LIMITS.LIMITRANGE[i].NAME);

                        text = limitData == null ? userResultValue.LIMITS.LIMITRANGE[i].NAME : limitData.UserName;
                        userResultValue.LIMITS.LIMITRANGE[i].NAME_LOCALIZED = text;
                        // no detailed limits for users
                        userResultValue.LIMITS.LIMITRANGE[i].MIN_VISIBILITY_LEVEL = 10;

                        text = limitData == null ? userResultValue.LIMITS.LIMITRANGE[i].DESCRIPTION : limitData.UserDescription;
                        userResultValue.LIMITS.LIMITRANGE[i].DESCRIPTION_LOCALIZED = text;
                    }
                }

                if (userResultValue.LIMITS.LIMITRELATIVE != null)
                {
                    for (int i = 0; i < userResultValue.LIMITS.LIMITRELATIVE.Length; i++)
                    {
                        limitData = FindLimitData(userResultValue.LIMITS.LIMITRELATIVE[i].NAME);

                        text = limitData == null ? userResultValue.LIMITS.LIMITRELATIVE[i].NAME : limitData.UserName;
                        userResultValue.LIMITS.LIMITRELATIVE[i].NAME_LOCALIZED = text;
                        // no detailed limits for users
                        userResultValue.LIMITS.LIMITRELATIVE[i].MIN_VISIBILITY_LEVEL = 10;

                        text = limitData == null ? userResultValue.LIMITS.LIMITRELATIVE[i].DESCRIPTION : limitData.UserDescription;
                        userResultValue.LIMITS.LIMITRELATIVE[i].DESCRIPTION_LOCALIZED = text;
                    }
                }

                if (userResultValue.LIMITS.LIMITVALUE != null)
                {
                    for (int i = 0; i < userResultValue.LIMITS.LIMITVALUE.Length; i++)
                    {
                        limitData = FindLimitData(userResultValue.LIMITS.LIMITVALUE[i].NAME);

                        text = limitData == null ? userResultValue.LIMITS.LIMITVALUE[i].NAME : limitData.UserName;
                        userResultValue.LIMITS.LIMITVALUE[i].NAME_LOCALIZED = text;
                        // no detailed limits for users
                        userResultValue.LIMITS.LIMITVALUE[i].MIN_VISIBILITY_LEVEL = 10;

                        text = limitData == null ? userResultValue.LIMITS.LIMITVALUE[i].DESCRIPTION : limitData.UserDescription;
                        userResultValue.LIMITS.LIMITVALUE[i].DESCRIPTION_LOCALIZED = text;
                    }
                }
            }

            // Reached only when the add returned a value, so no result is flagged for display
            // without its validity and limits set.
            userResultValue.SHOWTOUSER = true;
        }

        /// <summary>
        /// Fills X/Y/Z of each entry. With isStoreAutoreferencingData the position is read by
        /// sending the entry's command and starting parameter; otherwise it is read from the diag
        /// buffer. The first failed read returns false at once, leaving earlier entries updated and
        /// later ones untouched. Only properties of the OffsetPosition objects change, so the
        /// dictionary itself isn't modified while it is enumerated.
        /// </summary>
        private bool ReadOffsetPositionsFromDevice(ref Dictionary<PositionNames, OffsetPosition> offsets)
        {
            foreach (KeyValuePair<PositionNames, OffsetPosition> keyPair in offsets)
            {
                if (!isIncludeWashportInAutoreferencing && keyPair.Key == PositionNames.WASHPORT)
                {
                    // washport not part of setting, no checking
                    continue;
                }

                double x, y, z;

                if (isStoreAutoreferencingData)
                {
                    if (!ReadXYZPosition(keyPair.Value.Command, keyPair.Value.StartWithParameter, out x, out y, out z))
                    {
                        return false;
                    }
                }
                else
                {
                    // Log in DIAG buffer -> if no option installed, every value is 0!
                    if (!ReadXYZPositionFromDiagBuffer(keyPair.Key, false, out x, out y, out z))
                    {
                        return false;
                    }
                }

                // An all-zero triple keeps the entry's previous values: (0, 0, 0) is skipped,
                // while (0, 0, 1.5) is stored, because a single non-zero axis is enough.
                if (x == 0 && y == 0 && z == 0)
                {
                    // used with badly supported hardware -> ignore the value
                    continue;
                }

                keyPair.Value.X.Value = x;
                keyPair.Value.Y.Value = y;
                keyPair.Value.Z.Value = z;
            }

            return true;
        }

        /// <summary>
        /// Needle characterization runs even when reading failed, using whatever done flags the
        /// read produced; the return value reflects only the reading.
        /// </summary>
        private bool ReadBuffersAndEvaluate(DateTime moduleTimeAtStart)
        {
            bool allOk;

            bool leftNeedleDone = false;
            bool rightNeedleDone = false;

            allOk = ReadBuffers(moduleTimeAtStart, out leftNeedleDone, out rightNeedleDone);

            CharakterizeNeedleValues(moduleTimeAtStart, leftNeedleDone, rightNeedleDone);

            return allOk;
        }

        /// <summary>
        /// The non-short-circuit &amp;= makes all four reads run even after one fails; the result
        /// is true only if every read returned true.
        /// </summary>
        private bool ReadBuffers(DateTime minimumTime, out bool leftNeedleDone, out bool rightNeedleDone)
        {
            bool allOk = true;

            leftNeedleDone = false;
            rightNeedleDone = false;

            allOk &= ReadNdleRepoBuffer(minimumTime, out leftNeedleDone, out rightNeedleDone);
            allOk &= ReadRefPinTouchBuffer(minimumTime);
            allOk &= ReadCADBasePoints();
            allOk &= ReadCounters();

            return allOk;
        }

        /// <summary>
        /// A rejected reply, or one without LCDiagData attached, gives an empty list. The cast on
        /// null selects the LCDiagData overload, which a bare null literal would leave ambiguous
        /// between the two overloads.
        /// </summary>
        List<Dictionary<string, string>> ReadBufferValues(LCReplyData reply)
        {
            if (!reply.IsAcceptedCommand || reply.AdditionalLabDeviceData == null || !(reply.AdditionalLabDeviceData is LCDiagData))
            {
                return ReadBufferValues((LCDiagData)null);
            }

            return ReadBufferValues(((LCDiagData)reply.AdditionalLabDeviceData));
        }

        /// <summary>
        /// Turns diag records into rows keyed by column name. Each record's Info is a
        /// comma-separated header whose names are trimmed. Each value line is split on commas and
        /// trimmed into a dictionary, and the rows of all records are appended to one list in
        /// order. Example: header "Time, X, Y" with line "12,0.5,1.0" gives {Time:"12", X:"0.5",
        /// Y:"1.0"}. A null argument gives an empty list.
        /// </summary>
        List<Dictionary<string, string>> ReadBufferValues(LCDiagData diagData)
        {
            List<Dictionary<string, string>> retVal = new List<Dictionary<string, string>>();

            if (diagData == null)
            {
                return retVal;
            }

            foreach (LCDiagDataRecord dataRecord in diagData.Data)
            {
                string[] columnNames = dataRecord.Info.Split(',');

                for (int columnCounter = 0; columnCounter < columnNames.Length; columnCounter++)
                {
                    columnNames[columnCounter] = columnNames[columnCounter].Trim();
                }

                foreach (string dataLine in dataRecord.Values)
                {
                    string[] valueParts = dataLine.Split(',');

                    // A line whose field count differs from the header, e.g. "12,0.5" under three
                    // columns, is dropped rather than mapped partially.
                    if (valueParts == null || valueParts.Length != columnNames.Length)
                    {
                        // info / values count mismatch, cannot trust
                        continue;
                    }

                    Dictionary<string, string> dataRow = new Dictionary<string, string>();
                    retVal.Add(dataRow);

                    for (int valueCounter = 0; valueCounter < valueParts.Length; valueCounter++)
                    {
                        // A duplicate column name in a header makes Dictionary.Add throw
                        // ArgumentException.
                        dataRow.Add(columnNames[valueCounter], valueParts[valueCounter].Trim());
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns null when the list is null, the row is past the end or the column is absent, so
        /// callers can test for null instead of catching exceptions. The row must be non-negative;
        /// only the upper bound is checked.
        /// </summary>
        static string GetBufferValue(List<Dictionary<string, string>> bufferValues, int row, string columnName)
        {
            if (bufferValues == null || row >= bufferValues.Count || !bufferValues[row].ContainsKey(columnName))
            {
                return null;
            }

            return bufferValues[row][columnName];
        }

        /// <summary>
        /// Sends the command to the sampler and parses three consecutive double parameters from the
        /// reply, e.g. startParameter 2 reads parameters 2, 3 and 4 as x, y and z. The outputs stay
        /// NaN when CheckReplyError rejects the reply. A parse failure logs the raw reply, aborts
        /// the whole test automation with an AbortedbyUser status and returns false. Any coordinate
        /// parsed before the failure keeps its value, while the later ones stay NaN.
        /// </summary>
        bool ReadXYZPosition(string command, int startParameter, out double x, out double y, out double z)
        {
            x = Double.NaN;
            y = Double.NaN;
            z = Double.NaN;

            LCReplyData reply = ICLSampler.SendCommand(command);

            if (!CheckReplyError(reply))
            {
                return false;
            }

            try
            {
                x = reply.GetDoubleParam(startParameter);
                y = reply.GetDoubleParam(startParameter + 1);
                z = reply.GetDoubleParam(startParameter + 2);
            }
            catch (Exception)
            {
                this.AddLogLine(string.Format("Error while getting x/y/z positions from reply '{0}'", reply.Reply), LOG_CATEGORY.LogError);

                // stop test to abort all processes
                this.TestAutomation.Abort(TESTSTATUS.AbortedbyUser);

                return false;
            }

            return true;
        }
        #endregion
    }

    #endregion


}
