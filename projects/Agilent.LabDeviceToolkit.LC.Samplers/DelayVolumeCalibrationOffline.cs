/*
 * Recomputes a delay volume calibration from a saved LRS result file instead of a live run.
 * LoadLRSFile deserializes the test set and takes the last result of each DelayVolumeCalibration
 * test. From the stored configuration and named values it rebuilds the module under test, pump,
 * detector, flow rate and tubing diameter into inherited fields. CalculateDelayVolumeOffline then
 * measures the peak distance between the two stored signals and lets the confirmation step turn it
 * into a volume; seven new named values and a comment are appended to that result, and optionally
 * one CSV row. The steps share state only through inherited fields (TestXML, TestSetXML,
 * mDetector, mAfraco, mDelayVolumeInformation, mDiameter), so LoadLRSFile must set them before the
 * calculation methods run.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.UIControls2;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// This is the class that recalculates the delay volume offline based on LRS files.
    /// </summary>
    public class DelayVolumeCalibrationOffline : DelayVolumeCalibration
    {
		/// <summary>
		/// Constructing the object opens a file picker at once. On OK the chosen file is processed
		/// with dialogs enabled and no CSV output; on cancel nothing is loaded and the object keeps
		/// its base state.
		/// </summary>
		public DelayVolumeCalibrationOffline()
		{
            OpenFileDialog fileDlg = new OpenFileDialog()
            {
                Filter = @"LRS files (*.lrs)|*.lrs|All files (*.*)|*.*",
                Title = "Select LRS file for offline delay volume calibration"
            };
            
            if (fileDlg.ShowDialog() == DialogResult.OK) {
                LoadLRSFile(fileDlg.FileName, false, string.Empty);
            }
            
		}

		/// <summary>
		/// Any automated run started on this object is finished at once with a Failed status,
		/// because the offline path does all its work in LoadLRSFile.
		/// </summary>
		protected override void TestAutomation_Started(object sender, TestStartEventArgs e)
		{
			// It must be called otherwise the application hangs after analysis is finished.
			TestAutomation.Finish(TESTSTATUS.Failed);
		}

		/// <summary>
		/// The override has an empty body, so nothing happens when a run finishes.
		/// </summary>
		protected override void TestAutomation_Finished(object sender, TestFinishEventArgs e)
		{
        }

        /// <summary>
        /// Processes one LRS file. suppressDialogs routes load errors to the console and is passed
        /// on to the confirmation step; a non-empty csvFileName receives one appended row per
        /// recalculated test. The recalculated values are written into the deserialized result
        /// objects.
        /// </summary>
        public void LoadLRSFile(string fileName, bool suppressDialogs, string csvFileName) {
            // load  lrs file
            TESTSET testSetXml;
            try
            {
                testSetXml = TESTSET.DeSerializeTestsetXML( fileName );
            }
            catch (Exception e)
            {
                // A load failure marks the test result as failed and stops before any field is
                // set. The message goes to the console when dialogs are suppressed, otherwise to a
                // message box.
                if (suppressDialogs)
                {
                    Console.WriteLine(e.Message);
                }
                else
                {
                    MessageBox.Show(e.Message);
                }
                SetTestResult(false);
                return;
            }

            // Set TestSetXml property of DelayVolumeCalibration
            Utilities.SetPropertyValue(this, "TestSetXML", testSetXml);

            // A test set without tests ends here with only TestSetXML assigned.
            if (testSetXml.Tests != null)
            {
              foreach (var testXml in testSetXml.Tests)
              {
                    // Only tests whose library object name is exactly DelayVolumeCalibration are
                    // recalculated. When several match, each is processed in turn and the shared
                    // fields hold the values of the latest one.
                    if (testXml.LIB.OBJECTNAME == "DelayVolumeCalibration")
                    {
                        // The module under test
                        Utilities.SetPropertyValue(this, "TestXML", testXml);

                        // Retrieving flow rate
                        RESULT resultXml = null;
                        if (testXml.RESULTS != null && testXml.RESULTS.Length != 0)
                        {
                            // The last RESULTS entry is the run that gets recalculated. An absent
                            // or empty array leaves resultXml null, which skips both the setup and
                            // the calculation for this test.
                            resultXml = testXml.RESULTS[testXml.RESULTS.Length - 1];
                        }

                        if (resultXml != null)
                        {
                            // The module under test
                            ModuleUnderTest = CreateModuleInstance(resultXml.CONFIGURATION_UNDER_TEST.ToString());

                            // Module options and the device wrapper are set up only when the file
                            // records test environments. Without them the else branch breaks out
                            // of the loop over all tests, so neither this test nor any later one
                            // is recalculated.
                            if (testSetXml.TESTENVIRONMENTS != null)
                            {
                                //we need to set the module options for diagnostic feature usage
                                //loop over all test environments
                                foreach (var testenvironment in testSetXml.TESTENVIRONMENTS)
                                {
                                    //loop about all instruments
                                    foreach (CONNECTED_INSTRUMENT instrument in testenvironment.CONNECTED_INSTRUMENTS)
                                    {
                                        //find the instruemnt with type and serial number that matches
                                        foreach (CONFIGURATION configuration in instrument.CONFIGURATIONS)
                                        {
                                            // A configuration matches only when both its product
                                            // name and its serial equal those parsed from
                                            // CONFIGURATION_UNDER_TEST. For example, "ABC:123"
                                            // matches product ABC with serial 123.
                                            if (configuration.PRODUCTNAME == ModuleUnderTest.ModuleType && configuration.SERIALNUMBER == ModuleUnderTest.ModuleSerial)
                                            {
                                                //find the module options
                                                foreach (OPTION option in configuration.OPTIONS)
                                                {
                                                    // Only the first option named exactly "Module
                                                    // options" in each matching configuration is used.
                                                    // The break leaves just the OPTIONS loop, so a later
                                                    // matching configuration can overwrite the field
                                                    // again. The value "A, B" is stored as "A,B".
                                                    if (option.OPTION_NAME == "Module options")
                                                    {
                                                        //set internal value
                                                        SetFieldValue(ModuleUnderTest, "mstrModuleOptions", option.OPTION_VALUE.Replace( ", ", ",") ); //delete leading space in module options: "OFF, CTPU, CPPU"
                                                        break;
                                                    }
                                                }
                                            }
                                        }//instrument finished
                                    }
                                }//testenvironment finished
                                // The wrapper is built without a driver; the cast picks the
                                // constructor overload for the null argument. Later it supplies
                                // the detector's delay volume information, and its Version selects
                                // the peak slope mode.
                                mAfraco = new AfracoDevice((IxteVexDevDrv)null, ModuleUnderTest);
                            }
                            else
                            {
                                break;
                            }

                            // The tubing diameter is reset to this default for every recalculated
                            // test. Only a parseable "Tubing inner diameter" named value replaces
                            // it.
                            mDiameter = 0.25;
                            if (resultXml.NAMEDVALUES != null)
                            {
                                foreach (NAMEDVALUE namedValue in resultXml.NAMEDVALUES)
                                {
                                    // Named values other than these four exact names are ignored.
                                    // A repeated name overwrites the value set by its earlier
                                    // occurrence.
                                    switch (namedValue.NAME)
                                    {
                                        case "Pump":
                                            // Set the pump
                                            mPump = CreateModuleInstance(namedValue.NAMEDVALUE_VALUE);
                                            break;

                                        case "Detector":
                                            // Set the detector
                                            mDetector = CreateModuleInstance(namedValue.NAMEDVALUE_VALUE);
                                            mDetectorType = DetermineDetectorType(mDetector);

                                            // Get the required information
                                            mDelayVolumeInformation = mAfraco.GetDelayVolumeInformation(mDetector.ModuleUniqueIdentifier);
                                            if(mDelayVolumeInformation == null)
                                            {
                                                mDelayVolumeInformation = new DelayVolumeInformation(mDetector.ModuleUniqueIdentifier);
                                            }
                                            break;

                                        case "Pump flow rate":
                                            string pumpFlow = namedValue.NAMEDVALUE_VALUE;
                                            if (!string.IsNullOrEmpty(pumpFlow))
                                            {
                                                // remove everything after space, convert comma to decimal point and convert value
                                                pumpFlow = pumpFlow.Split(' ')[0].Replace(',', '.');
                                                mPumpFlow = Convert.ToDouble(pumpFlow, CultureInfo.InvariantCulture);
                                            }
                                            break;
                                        
                                        case "Tubing inner diameter":
                                            string diameter = namedValue.NAMEDVALUE_VALUE;
                                            if (!string.IsNullOrEmpty(diameter))
                                            {
                                                // remove everything after space, convert comma to decimal point and convert value
                                                diameter = diameter.Split(' ')[0].Replace(',', '.');
                                                // This uses the same parsing as the flow rate, so
                                                // "0,17 x" gives 0.17. An empty value keeps the 0.25
                                                // default.
                                                mDiameter = Convert.ToDouble(diameter, CultureInfo.InvariantCulture);
                                            }
                                            break;
                                    }
                                }
                            }
                        }

                        // Calculate the new delay volume
                        if( mDetector != null && resultXml != null && resultXml.NAMEDVALUES != null ){
                            // The calculation needs a detector and stored named values.
                            // CalculateDelayVolumeOffline fills every out value below and passes
                            // suppressDialogs on to the confirmation step.
                            string comment;
                            string detectorPeakTime;
                            string delaySensorPeakTime;
                            string internalVolume;
                            string volumeBetweenDetectorAndDelaySensor;
                            string additionalInternalVolume;
                            DelayVolumeCalibration.PeakTimeSearchMode peakTimeSearchMode;
                            DelayVolumeCalibrationConfirmationDialog.ModifiedType modifiedType;
                            // On failure the returned volume is int.MinValue and comment holds the
                            // reason. The named values are still appended with whatever strings
                            // were produced, and int.MinValue is formatted like any other number.
                            int delayVolume = CalculateDelayVolumeOffline(suppressDialogs, out comment, out detectorPeakTime, out delaySensorPeakTime, out internalVolume, out additionalInternalVolume, out volumeBetweenDetectorAndDelaySensor, out peakTimeSearchMode, out modifiedType);
                            
                            //Add namedvalues to results
                            int originalCount = resultXml.NAMEDVALUES.Length; 
                            // Seven slots are filled below. Slot 3 stays blank when neither
                            // internal volume string is set. It remains a default NAMEDVALUE
                            // object in the result.
                            int namedValuesToAdd = 7;
                            // NAMEDVALUES is a fixed-length array, so it is rebuilt larger while
                            // the original entries keep their positions. Example: 12 stored values
                            // give a 19-slot array, with the new entries at indexes 12 to 18.
                            NAMEDVALUE[] allNamedValues = (NAMEDVALUE[])Array.CreateInstance(typeof(NAMEDVALUE), originalCount + namedValuesToAdd);
                            Array.Copy(resultXml.NAMEDVALUES, allNamedValues, originalCount);
                            for (int i = originalCount; i < originalCount + namedValuesToAdd; i++ )
                            {
                                // Each new slot gets its own object so that InitializeNamedValue
                                // can set its fields.
                                allNamedValues[i] = new NAMEDVALUE();
                            }

                            // Slot layout: +0 detector peak time, +1 delay sensor peak time, +2
                            // volume between detector and sensor, +3 internal or additional
                            // internal volume, +4 new delay volume, +5 tubing diameter, +6
                            // modified-by-user flag. Every slot gets an empty unit, so any unit
                            // text stays inside the value string.
                            InitializeNamedValue(allNamedValues[originalCount], "(Recalculated) "+Strings.DVCResValDetectorPeakTime, detectorPeakTime, string.Empty);
                            InitializeNamedValue(allNamedValues[originalCount + 1], "(Recalculated) "+Strings.DVCResValDelaySensorPeakTime, delaySensorPeakTime, string.Empty);
                            InitializeNamedValue(allNamedValues[originalCount + 2], "(Recalculated) "+Strings.DVCResValVolumeBetweenDetectorAndDelaySensor, volumeBetweenDetectorAndDelaySensor, string.Empty);
                            // A successful calculation sets at most one of the two internal volume
                            // strings. A negative internal volume is reported as additional,
                            // otherwise as internal; internalVolume is checked first.
                            if (String.IsNullOrEmpty(internalVolume))
                            {
                                if (!String.IsNullOrEmpty(additionalInternalVolume))
                                {
                                    InitializeNamedValue(allNamedValues[originalCount + 3], "(Recalculated) "+Strings.DVCResValAdditionalInternalVolume, additionalInternalVolume, string.Empty);
                                }
                            }
                            else
                            {   
                                InitializeNamedValue(allNamedValues[originalCount + 3], "(Recalculated) "+Strings.DVCResValInternalVolume, internalVolume, string.Empty);
                            }
                            string delayVolumeString;
                            // Example: a volume of 245 with the unit text u gives "245 u". Without
                            // delay volume information only the number is written.
                            if (mDelayVolumeInformation != null)
                            {
                                delayVolumeString = string.Format(CultureInfo.CurrentCulture, "{0} {1}", delayVolume, mDelayVolumeInformation.DelayVolume.Unit);
                            }
                            else
                            {
                                delayVolumeString = delayVolume.ToString();
                            }
                            InitializeNamedValue(allNamedValues[originalCount + 4], "(Recalculated) "+Strings.DVCResValNewDelayVolume, delayVolumeString, string.Empty);
                            // The diameter is formatted with the current culture, so the text may
                            // contain a decimal comma. GetValue turns that comma into a dot for
                            // the CSV.
                            InitializeNamedValue(allNamedValues[originalCount + 5], "(Recalculated) "+Strings.DVCResValTubingInnerDiameter,  string.Format(CultureInfo.CurrentCulture, Strings.FormatDiameterInMillimeter,mDiameter), string.Empty);                                            
                            // Any ModifiedType other than NotModified is recorded as Yes. Unlike
                            // the other six entries, this one carries no "(Recalculated)" prefix.
                            if (modifiedType == DelayVolumeCalibrationConfirmationDialog.ModifiedType.NotModified)
                            {
                                InitializeNamedValue(allNamedValues[originalCount + 6], Strings.DVCResValModifiedByUser,  Strings.No, string.Empty);                                           
                            }
                            else
                            {
                                InitializeNamedValue(allNamedValues[originalCount + 6], Strings.DVCResValModifiedByUser, Strings.Yes, string.Empty);                                            
                            }
               

                            // Replacing the array and the comment updates the deserialized result
                            // object in place. This method does not write the LRS file back.
                            resultXml.NAMEDVALUES = allNamedValues;
                            resultXml.COMMENT = comment;

                            //Add results to csv
                            if (allNamedValues != null && !String.IsNullOrEmpty(csvFileName))
                            {
                                // CSV output is optional. The empty catch discards any exception
                                // raised while building or writing the row, and resultXml already
                                // holds the new values at that point.
                                try
                                {
                                    // This array fixes the column order. ModuleUnderTest,
                                    // TestStatus and LRSFileName are filled directly. Every other
                                    // header is looked up as a named value name, placing each
                                    // stored value next to its "(Recalculated)" counterpart. A
                                    // column stays empty when no named value carries exactly that
                                    // text, for example when the Strings resources differ from
                                    // these literals.
                                    string[] csvHeaders = new string[] { "ModuleUnderTest",
                                                                         "TestStatus",
                                                                         "Found peak slope in detector signal at",
                                                                         "(Recalculated) Found peak slope in detector signal at",
                                                                         "Found peak slope in delay sensor signal at",
                                                                         "(Recalculated) Found peak slope in delay sensor signal at",
                                                                         "Volume between detector flow cell and delay sensor",
                                                                         "(Recalculated) Volume between detector flow cell and delay sensor",
                                                                         "New delay volume",
                                                                         "(Recalculated) New delay volume",
                                                                         "LRSFileName"};
                                    // Existence is checked before the append-mode StreamWriter
                                    // creates the file, so the header is written only for a new
                                    // file. Repeated runs append further rows under the same
                                    // header.
                                    bool printHeader = !File.Exists(csvFileName);
                                    using (TextWriter writer = new StreamWriter(csvFileName, true))
                                    {
                                        if (writer != null)
                                        {
                                            if (printHeader)
                                            {
                                               // Fields are separated by semicolons, with no
                                               // separator after the last field.
                                               for (int i = 0; i < csvHeaders.Length;i++ )
                                               {
                                                   writer.Write(csvHeaders[i]);
                                                   if (i < csvHeaders.Length - 1)
                                                   {
                                                       writer.Write(";");
                                                   }
                                               }
                                               writer.Write(Environment.NewLine);
                                            }
                                            for (int i = 0; i < csvHeaders.Length; i++) //get values from lrs file and save into csv
                                            {
                                                switch (csvHeaders[i])
                                                {
                                                    case "ModuleUnderTest":
                                                        // ModuleUnderTest was assigned when resultXml was
                                                        // non-null, which this block requires.
                                                        writer.Write(ModuleUnderTest.ModuleUniqueIdentifier);
                                                        break;
                                                    case "TestStatus":
                                                        writer.Write(resultXml != null ? resultXml.TESTSTATUS.ToString() : string.Empty);
                                                        break;
                                                    case "LRSFileName":
                                                        writer.Write(fileName);
                                                        break;
                                                    default:
                                                    writer.Write(GetValue(allNamedValues, csvHeaders[i]));
                                                    break;
                                                }
                                                if (i < csvHeaders.Length - 1)
                                                {
                                                    writer.Write(";");
                                                }
                                            }
                                            // Each processed test adds exactly one line.
                                            writer.Write(Environment.NewLine);
                                        }
                                    }
                                }
                                catch 
                                {
                                }
                            }//csv block ended
                        }//delay volume calculation block ended
                    }
                }//test calculation block ended
            }//loop all tests block ended
        }//load lrs file block ended

        /// <summary>
        /// Returns the first named value whose NAME matches exactly, formatted as value, space,
        /// unit, with decimal commas turned into dots. Example: "0,5" with unit "x" gives "0.5 x".
        /// An empty unit leaves a trailing space. An empty array or no match gives an empty string.
        /// </summary>
        private string GetValue(NAMEDVALUE[] namedValues, string name)
        {
            if( namedValues == null || namedValues.Length == 0)
            {
                return string.Empty;
            }
            else
            {
                for (int i = 0; i < namedValues.Length; i++)
                {
                    if (namedValues[i].NAME == name)
                    {
                        return string.Format("{0} {1}" ,namedValues[i].NAMEDVALUE_VALUE.Replace(',', '.') , namedValues[i].NAMEDVALUE_UNIT);  //2,06 µl      
                    }
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Writes an instance field, public or not, looked up by name on the target's runtime type.
        /// It returns false for a null target, a missing field, or a SetValue exception such as a
        /// type mismatch. The caller above ignores the result.
        /// </summary>
        private bool SetFieldValue(object target, string fieldName, object value)
        {
            if (null == target)
            {
                return false;
            }
            FieldInfo fi = target.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (null != fi)
            {
                try
                {
                    fi.SetValue(target, value);
                    return true;
                }
                catch
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Returns an LC1100 module instance from an uniqueIdentifier like 'G1311B:DE10818500'
        /// </summary>
        /// <param name="uniqueIdentifer"></param>
        /// <returns></returns>
        private LC1100Module CreateModuleInstance(string uniqueIdentifer)
        {
            // Yields null when the identifier does not split into exactly a type and a serial, or
            // when the type part is empty; an empty serial still creates a module. Example: "X:1"
            // gives type X and serial 1, while "X:1:2" gives null.
            string type;
            string serialNumber;
            SplitUniqueIdentifier(uniqueIdentifer, out type, out serialNumber);

            if (string.IsNullOrEmpty(type))
            {
                return null;
            }

            return new LC1100Module(type, serialNumber);
        }

        /// <summary>
        /// Splits on every colon and accepts exactly two parts; any other count yields two empty
        /// strings. The parts are not trimmed, so "X : 1" keeps its spaces.
        /// </summary>
        private void SplitUniqueIdentifier(string uniqueIdentifier, out string type, out string serialNumber )
        {
            string[] items = uniqueIdentifier.Split(':'); //G1311B : DE10818500
            if (items != null && items.Length == 2)
            {
                type = items[0];
                serialNumber = items[1];
            }
            else
            {
                type = string.Empty;
                serialNumber = string.Empty;
            }
        }

        /// <summary>
        /// Marks the named value as valid, shown to the user at standard display level and complete
        /// to show, and sets its name, value and unit.
        /// </summary>
        private void InitializeNamedValue(NAMEDVALUE namedValue, string name, string value, string unit)
        {
            namedValue.SET_NAME = name;
            namedValue.SET_VALUE = value;
            namedValue.SET_UNIT = unit;
            namedValue.SET_ISVALID = true;
            namedValue.SET_DISPLAYLEVEL = DISPLAYLEVEL.Standard;
            namedValue.SHOWTOUSER = true;
            namedValue.COMPLETETOSHOW = true;
        }

		/// <summary>
		/// Calculates the peak distance of the signals.
		/// </summary>
		/// <param name="comment"></param>
		/// <param name="detectorPeakTime"></param>
		/// <param name="delaySensorPeakTime"></param>
		/// <param name="peakTimeSearchMode"></param>
		/// <returns></returns>
		private double CalculatePeakDistanceOffline(out string comment, out string detectorPeakTime, out string delaySensorPeakTime, out PeakTimeSearchMode peakTimeSearchMode)
		{
			// The "?.??" placeholders stay in the time strings whenever a peak time cannot be
			// determined. peakTimeSearchMode is set to Undefined and not changed later in this
			// method.
			comment = string.Empty;
			detectorPeakTime = "?.??";
			delaySensorPeakTime = "?.??";
			peakTimeSearchMode = PeakTimeSearchMode.Undefined;

            // The method works on TestXML, which LoadLRSFile set for the current test. Without
            // results it returns NaN and leaves the comment empty.
            if(TestXML == null ||TestXML.RESULTS == null || TestXML.RESULTS.Length == 0)
            {
                return double.NaN;
            }
			
            double detectorPeakTimeDouble = double.NaN;
			double delayPeakTimeDouble = double.NaN;

            SIGNAL mResultSignalXmlDetector = null;
			SignalUtilities.PeakSlopeTimes mDetectorPeakTimes = null;
			bool deviceResFound = false;

			SignalUtilities.PeakSlopeTimes mDelayPeakTimes = null;
			bool delayResFound = false;

            // Uses the same last result that LoadLRSFile filled, so its signals and named values
            // belong to the same run.
            RESULT resultXml = TestXML.RESULTS[TestXML.RESULTS.Length - 1];

            // By default the first signal is the detector and the second the delay sensor. Both
            // indexes are reassigned below when exactly two signals exist.
            int detectorSignalIndex = 0;
            int delaySignalIndex = 1;
          
            // The candidate delay sensor names are a fixed literal, the current resource text, and
            // the resource text for each culture recorded in the test environments. A file saved
            // under another language is still recognized this way.
            List<string> delaySignalNames = new List<string> { "Delay Sensor Signal" };
            if (!delaySignalNames.Contains(Strings.SignalName_DelaySensor))
            {
                delaySignalNames.Add(Strings.SignalName_DelaySensor);
            }
            if (TestSetXML != null && TestSetXML.TESTENVIRONMENTS != null)
            {
                for (int i = 0; i < TestSetXML.TESTENVIRONMENTS.Length; i++)
                {
                    TESTENVIRONMENT testEnvironment =  TestSetXML.TESTENVIRONMENTS[i];
                    if (testEnvironment == null || string.IsNullOrEmpty(testEnvironment.CULTURE))
                    {
                        continue;
                    }
                    // A culture name that CultureInfo rejects throws, and the empty catch skips it
                    // without changing the list.
                    try{
                        CultureInfo testEnvironmentCulture = new CultureInfo(testEnvironment.CULTURE);
                        string delayEnvironmentSignalName = Strings.ResourceManager.GetString("SignalName_DelaySensor", testEnvironmentCulture);
                        if (!string.IsNullOrEmpty(delayEnvironmentSignalName) && !delaySignalNames.Contains(delayEnvironmentSignalName))
                        {
                            delaySignalNames.Add(delayEnvironmentSignalName);
                        }
                    }
                    catch{}
                }
            }

            // Roles are assigned only for exactly two signals: a signal whose name is in the list
            // becomes the delay signal, the other the detector signal. With any other count no
            // detector peak is searched, so deviceResFound stays false.
            if (resultXml.SIGNALS != null && resultXml.SIGNALS.Length == 2)
            {
                for (int i = 0; i < resultXml.SIGNALS.Length; i++)
                {
                    if (delaySignalNames.Contains(resultXml.SIGNALS[i].NAME))
                    {
                        delaySignalIndex = i;
                    }
                    else {
                        detectorSignalIndex = i;
                    }
                }                        
                mResultSignalXmlDetector = resultXml.SIGNALS[detectorSignalIndex];

                // The signal data must be deserialized before the peak search. RID detector
                // signals first pass through InvertRIDSignalYValuesIfRequired.
                mResultSignalXmlDetector.DeserializeSignalData();

                if (mDetectorType == DetectorType.RID)
                {
                    InvertRIDSignalYValuesIfRequired(mResultSignalXmlDetector);
                }
                // FindHighestPeak reports success and supplies the maximum, half-of-maximum and
                // left inflection times of the highest peak.
                deviceResFound = FindHighestPeak(mResultSignalXmlDetector, out mDetectorPeakTimes);

            }

            SIGNAL mResultSignalXmlDelay = null;            
            if (resultXml.SIGNALS != null && resultXml.SIGNALS.Length == 2)
            {
                mResultSignalXmlDelay = resultXml.SIGNALS[delaySignalIndex];
                mResultSignalXmlDelay.DeserializeSignalData();
            }

            // This search runs even when the signal count was not two. The false detector flag
            // still blocks the time selection in that case.
            delayResFound = FindHighestPeak(mResultSignalXmlDelay, out mDelayPeakTimes);


            // Peaks found, get their x values
			if (deviceResFound && delayResFound)
			{                
				// determine desired calculation mode
				switch (mAfraco != null ? mAfraco.Version : AfracoVersion.Unknown)
				{
                    // These four versions call GetPeakSlopeType with true; every other version,
                    // and Unknown when no wrapper exists, use false. In both branches the slope
                    // type picks the same kind of time from both signals, so the difference
                    // compares like with like. A slope type outside the three cases leaves both
                    // times NaN.
                    case AfracoVersion.Hathi:
                    case AfracoVersion.FractionBox:
                    case AfracoVersion.CellariusPreparative:
                    case AfracoVersion.CellariusAnalytical:
                        {
                            switch (SignalUtilities.GetPeakSlopeType(mDetectorPeakTimes, mDelayPeakTimes, true))
                            {
                                case SignalUtilities.PeakSlopeType.HalfOfMaximum:
                                    detectorPeakTimeDouble = mDetectorPeakTimes.HalfOfMaximumTime;
                                    delayPeakTimeDouble = mDelayPeakTimes.HalfOfMaximumTime;
                                    break;
                                case SignalUtilities.PeakSlopeType.LeftInflectionPoint:
                                    detectorPeakTimeDouble = mDetectorPeakTimes.LeftInflectionTime;
                                    delayPeakTimeDouble = mDelayPeakTimes.LeftInflectionTime;
                                    break;
                                case SignalUtilities.PeakSlopeType.Maximum:
                                    detectorPeakTimeDouble = mDetectorPeakTimes.MaximumTime;
                                    delayPeakTimeDouble = mDelayPeakTimes.MaximumTime;
                                    break;
                            }
                            break;
                        }
                    default:
                        {
                            switch (SignalUtilities.GetPeakSlopeType(mDetectorPeakTimes, mDelayPeakTimes, false))
                            {
                                case SignalUtilities.PeakSlopeType.HalfOfMaximum:
                                    detectorPeakTimeDouble = mDetectorPeakTimes.HalfOfMaximumTime;
                                    delayPeakTimeDouble = mDelayPeakTimes.HalfOfMaximumTime;
                                    break;
                                case SignalUtilities.PeakSlopeType.LeftInflectionPoint:
                                    detectorPeakTimeDouble = mDetectorPeakTimes.LeftInflectionTime;
                                    delayPeakTimeDouble = mDelayPeakTimes.LeftInflectionTime;
                                    break;
                                case SignalUtilities.PeakSlopeType.Maximum:
                                    detectorPeakTimeDouble = mDetectorPeakTimes.MaximumTime;
                                    delayPeakTimeDouble = mDelayPeakTimes.MaximumTime;
                                    break;
                            }
                            break;
                        }
                }
			}

            if (!double.IsNaN(detectorPeakTimeDouble))
			{
                // The detector time string and its markers are produced whenever a detector time
                // exists, even if no delay time was found.
                detectorPeakTime = string.Format(CultureInfo.CurrentCulture,
                    Strings.ResultValueSeconds, detectorPeakTimeDouble);

                //Add signal markers to detector 
                if (mResultSignalXmlDetector != null)
                {
                    // The markers are added to the deserialized signal objects: one at the raw
                    // maximum and one at the chosen slope time, in two colors.
                    mResultSignalXmlDetector.AddSignalMarkerX("(Recalculated) Peak Maximum", mDetectorPeakTimes.MaximumTime, Color.Aquamarine);
                    mResultSignalXmlDetector.AddSignalMarkerX("(Recalculated) " + Strings.DVCSignalMarkerPeakSlope, detectorPeakTimeDouble, Color.Orchid);
                }
            }
            if (!double.IsNaN(delayPeakTimeDouble))
			{
                //Add signal markers to delay signal
                if (mResultSignalXmlDelay != null)
                {
                    mResultSignalXmlDelay.AddSignalMarkerX("(Recalculated) Peak Maximum", mDelayPeakTimes.MaximumTime, Color.Aquamarine);
                    mResultSignalXmlDelay.AddSignalMarkerX("(Recalculated) " + Strings.DVCSignalMarkerPeakSlope, delayPeakTimeDouble, Color.Orchid);
                }
                delaySensorPeakTime = string.Format(CultureInfo.CurrentCulture, Strings.ResultValueSeconds, delayPeakTimeDouble);
				
				// Peak times == NAN means in detection mode "4 of 5", one of the peaks was not found
                if (!double.IsNaN(detectorPeakTimeDouble))
				{
                    // The distance is the delay sensor time minus the detector time. Example: a
                    // detector time of 12.4 and a sensor time of 15.1 give 2.7. A zero or negative
                    // distance means the sensor peak did not come later, and it is rejected with
                    // its own comment.
                    double retVal = delayPeakTimeDouble - detectorPeakTimeDouble;
					if (retVal > 0.0)
						return retVal;
					else
						comment = Strings.TestCommentFailedDetermineDelayVolumeDelaySensorPeakBeforeDetectorPeak;
				}
			}
		
			// Every other failure path, including missing peaks, falls back to the peak-not-found
			// comment and returns NaN.
			if (string.IsNullOrEmpty(comment))
			{
				comment = Strings.TestCommentFailedDetermineDelayVolumePeakNotFound;
			}

			return double.NaN;
		}

		/// <summary>
		/// Calculates the new delay volume. (OFFLINE)
		/// </summary>
		/// <returns></returns>
		private int CalculateDelayVolumeOffline(bool suppressDialogs, out string comment, out string detectorPeakTime, out string delaySensorPeakTime, out string internalVolume, out string additionalInternalVolume, out string volumeBetweenDetectorAndDelaySensor, out PeakTimeSearchMode peakTimeSearchMode, out DelayVolumeCalibrationConfirmationDialog.ModifiedType modifiedByUser)
		{
			// The out values start empty. CalculatePeakDistanceOffline then overwrites the comment
			// and both time strings.
			comment = string.Empty;
			detectorPeakTime = string.Empty;
			delaySensorPeakTime = string.Empty;
			internalVolume = string.Empty;
            additionalInternalVolume= string.Empty;
			volumeBetweenDetectorAndDelaySensor = string.Empty;
			modifiedByUser = DelayVolumeCalibrationConfirmationDialog.ModifiedType.NotModified;

			double distance = CalculatePeakDistanceOffline(out comment, out detectorPeakTime, out delaySensorPeakTime, out peakTimeSearchMode);
			// NaN fails this comparison, so every failure from the distance step skips the
			// confirmation step.
			if (distance > 0.0)
			{
				double dialogInternalVolume;
				double dialogVolumeBetweenDetectorAndDelaySensor;
				double detectorPeakTimeUpdated;
				double delaySensorPeakTimeUpdated;
				double volumeBetweenDetectorAndDelaySensorVolume;
				double delayVolume;
				double previewDelayVolume;
				List<string> modifiedValues;

                // The unit text comes from the detector's delay volume information and is empty
                // when none is set.
                string unit = mDelayVolumeInformation != null ? mDelayVolumeInformation.DelayVolume.Unit :string.Empty;

                // The internal volume comes from the base class. Its sign decides below whether it
                // is reported as internal or additional internal volume.
                int previewInternalVolume = GetInternalVolume();
                
				// The confirmation step turns the distance into the final delay volume and reports
				// whether values were changed. Only DialogResult.OK accepts the result.
				if (ShowConfirmationDialog(suppressDialogs, distance, previewInternalVolume,
				unit,
				out dialogInternalVolume,
				out dialogVolumeBetweenDetectorAndDelaySensor,
				out detectorPeakTimeUpdated,
				out delaySensorPeakTimeUpdated,
				out volumeBetweenDetectorAndDelaySensorVolume,
				out delayVolume,
				out previewDelayVolume,
				out modifiedByUser,
                out modifiedValues) == DialogResult.OK)
				{
					// A NaN preview volume sets the peak-detection-failed comment. Otherwise the
					// volume between detector and sensor is rounded to a whole number; for
					// example, 123.6 with unit u gives "124 u".
					if(double.IsNaN(previewDelayVolume))
					{
						comment = Strings.TestCommentPeakDetectionFailed;
					}
					else{	
						volumeBetweenDetectorAndDelaySensor = string.Format(CultureInfo.CurrentCulture,
							"{0:0} {1}", volumeBetweenDetectorAndDelaySensorVolume, unit);
					}                    
                    
                    // A negative internal volume is reported with its sign flipped as additional
                    // internal volume, so -5 gives 5. Zero or a positive value goes to
                    // internalVolume.
                    if (previewInternalVolume < 0)
                    {
                        additionalInternalVolume = string.Format(CultureInfo.CurrentCulture,
                              Strings.DVCResValFormatInternalVolume, (-1) * previewInternalVolume);   
                    }
                    else
                    {
                        internalVolume = string.Format(CultureInfo.CurrentCulture,
                            Strings.DVCResValFormatInternalVolume, previewInternalVolume);                        
                    }

					// The time strings are replaced by the updated times from the dialog only when
					// something was changed there.
					if (modifiedByUser != DelayVolumeCalibrationConfirmationDialog.ModifiedType.NotModified)
					{
						detectorPeakTime = string.Format(CultureInfo.CurrentCulture,
							Strings.ResultValueSeconds, detectorPeakTimeUpdated);

						delaySensorPeakTime = string.Format(CultureInfo.CurrentCulture,
							Strings.ResultValueSeconds, delaySensorPeakTimeUpdated);
					}
					
					// Convert.ToInt32 rounds halves to even: 245.5 gives 246 and 244.5 gives 244.
					return Convert.ToInt32(delayVolume);
				}
				else{
					// Cancel, or any other non-OK result, is treated as a failed peak detection.
					comment = Strings.TestCommentPeakDetectionFailed;
				}
			}
			// The fallback comment covers the paths where no step set one. int.MinValue tells
			// LoadLRSFile that no volume was determined.
			if (string.IsNullOrEmpty(comment))
			{
				comment = Strings.TestCommentFailedDetermineDelayVolumeDelaySensorPeakBeforeDetectorPeak;
			}
			return int.MinValue;
		}

        /// <summary>
        /// Returns the base class's internal volume unchanged.
        /// </summary>
        private int GetInternalVolumeOffline()
        {
            return GetInternalVolume();
        }
    }
}
