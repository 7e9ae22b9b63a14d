using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using SIGNAL=Agilent.LabDeviceToolkit.Xml.SIGNAL;
using System.Drawing;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.Analysis;

namespace Agilent.LabDeviceToolkit.LC.CompactLC
{
    public class CommonProcs : LCBase
    {
        static public LC1100Module FindModule(InstrumentControl inst, string ModuleRegEx)
        {
            LC1100Module module = null;
            module = inst.Modules.Find(
                delegate(LC1100Module temp)
                {
                    // A module matches when its type contains a match for the pattern anywhere;
                    // the first match in the list is returned, or null when none matches.
                    System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex (ModuleRegEx);
 					return reg.IsMatch(temp.ModuleType);
                });
            return module;
        }

        static public void ErrorAction(LCBase test, TESTSTATUS stat, string Msg)
        {
            // The comment is set before aborting so it is recorded with the aborted result.
            test.TestResult.SET_COMMENT = Msg;
            test.TestAutomation.Abort(stat);
        }
    }

    public class SignalSlice
    {
        public string Prefix;
        public int StartIndex;
        public int StopIndex;
        public string CollectionName;
        public string SliceName;
        public string UpperLimitName;
        public string LowerLimitName;
        public string LinFitName;
        public double[] SliceData;
        public double[] UpperLimitData = null;
        public double[] LowerLimitData = null;
        public double[] LinFitData;
        public double MinOffset;
        public double MaxOffset;
        public SIGNAL SliceSignal;
        public SIGNAL LinFitSignal;
        public SIGNAL UpperLimitSignal;
        public SIGNAL LowerLimitSignal;
        public double Intercept;
        public double MSE;
        public double Slope;
        public bool WithInLimit;

        /**
         * \class SignalSlice - extracts a part of a given datapoint collection without limits
         * 
         * Extracts a part of a given data point collection. 
         * 
         * \param startIndex - start index
         * \param stopIndex - stop index (index is excluded)
         * \param datapoints - the collection of data points to slice from
         */
        public SignalSlice(int startIndex, int stopIndex, double[] dataPoints)
        {
            StartIndex = startIndex;
            StopIndex = stopIndex;
            List<double> tmp = new List<double>();
            // StopIndex is exclusive; both indices must lie within dataPoints or the loop throws.
            for (int i = startIndex; i < stopIndex; i++) tmp.Add(dataPoints[i]);
            SliceData = tmp.ToArray();
            double[] xVals = new double[SliceData.Length];
            // X values are the positions 0..n-1 within the slice, so Intercept is the fitted value
            // at the slice start, not at StartIndex.
            for (int i = 0; i < SliceData.Length; i++) xVals[i] = i;
            LinFitData = Math.LinFit(xVals, SliceData, out Slope, out Intercept, out MSE);
            // Without a limit no band is computed, so the limit arrays stay null and the slice
            // counts as within limit.
            WithInLimit = true;
        }

        /**
         * \class SignalSlice - extracts a part of a given datapoint collection with limits
         * 
         * Extracts a part of a given data point collection. 
         * 
         * \param startIndex - start index
         * \param stopIndex - stop index (index is excluded)
         * \param datapoints - the collection of data points to slice from
         * \param limit - a specific limit which is to be sized
         */
        public SignalSlice(int startIndex, int stopIndex, double[] dataPoints, double limit)
        {
            StartIndex = startIndex;
            StopIndex = stopIndex;
            List<double> tmp = new List<double>();
            for (int i = startIndex; i < stopIndex; i++) tmp.Add(dataPoints[i]);
            SliceData = tmp.ToArray();
            double[] xVals = new double[SliceData.Length];
            for (int i = 0; i < SliceData.Length; i++) xVals[i] = i;
            LinFitData = Math.LinFit(xVals, SliceData, out Slope, out Intercept, out MSE);
            WithInLimit = PressureSliceLimitCalc(limit);
        }

        /**
         * \fn bool PressureSliceLimitCalc(double limit)
         * 
         * \brief calcualtes the limits of a slice
         * 
         * this routine will calculate the limits of the pressure slice with the given limit percentage. If a value is out
         * of the given limit the routine will return false.
         * 
         * \param limit percenteage as double
         * \returns true if all values are in the limit otherwise false
         */
        private bool PressureSliceLimitCalc(double limit)
        {
            LowerLimitData = new double[SliceData.Length];
            UpperLimitData = new double[SliceData.Length];
            // The band is half the percentage on each side of the mean; e.g. slice mean 200 and
            // limit 2 gives 200/100*2/2 = 2, so plus or minus 2.
            double searchLimit = Math.Mean(SliceData) / 100 * limit/2;

            bool erg = true;
            // The band is centred on the mean of the fit line, while its width comes from the mean
            // of the raw slice.
            double mean = Math.Mean(LinFitData);
            MinOffset = 0;
            MaxOffset = 0;
            
            // Every point is checked, so the result is false if any single point lies outside the
            // band.
            for (int i = 0; i < LinFitData.Length; i++)
            {
                if (SliceData[i] > mean + searchLimit || SliceData[i] < mean - searchLimit) erg = false;

                // The else makes a point that sets a new minimum offset unable to also set the
                // maximum; both offsets start at zero, so they never have the wrong sign.
                if (SliceData[i] - LinFitData[i] < MinOffset)
                    MinOffset = SliceData[i] - LinFitData[i];
                else 
                if (SliceData[i]-LinFitData[i] > MaxOffset)
                    MaxOffset = SliceData[i] - LinFitData[i];

                LowerLimitData[i] = mean - searchLimit;
                UpperLimitData[i] = mean + searchLimit;
            }
            return erg;
        }
        
        /**
         * \fn void ShowSignalCollection(LCBase myTest, string prefix)
         * 
         * \brief Shows the signals of pressure slice on signal window
         *
         * This routine will show the signals of a pressure slice by using the corresponding Add-methods of 
         * the SignalAdd-class
         * 
         * \param myTest - a reference to a test object (this)
         * \param prefix - a prefix string for naming the signals in the signal window. Note that for each
         *  pressure determination the prefix should be different otherwise the different p-slices will 
         *  be added to the existing one.
         */        
        public void ShowSignalCollection(LCBase myTest, string prefix)
        {
            Prefix = prefix;
            CollectionName = string.Format(Strings.SigCollectionFrame, prefix, "");
            SliceName = string.Format(Strings.SigCollectionFrame, prefix, Strings.SigSlice);
            LinFitName = string.Format(Strings.SigCollectionFrame,prefix,Strings.SigLinFit);
            UpperLimitName = string.Format( Strings.SigCollectionFrame, prefix,Strings.SigUpperLimit);
            LowerLimitName = string.Format( Strings.SigCollectionFrame, prefix,Strings.SigLowerLimit);

            // A repeated prefix reuses the same collection name, so each slice needs its own
            // prefix.
            myTest.TestResult.SIGNALCOLLECTIONS.Add(CollectionName, Strings.SigCollectionUnitCounts, Strings.SigAxisNamePressureBar);
            SliceSignal = myTest.TestResult.SIGNALCOLLECTIONS[CollectionName].AddSignal(SliceName, Color.Blue);
            SliceSignal.AddDataPointsY(SliceData);
            LinFitSignal = myTest.TestResult.SIGNALCOLLECTIONS[CollectionName].AddSignal(LinFitName, Color.Green);
            LinFitSignal.AddDataPointsY(LinFitData);
            // Limit signals are only added when the slice was built with a limit.
            if (UpperLimitData != null && LowerLimitData != null)
            {
                UpperLimitSignal = myTest.TestResult.SIGNALCOLLECTIONS[CollectionName].AddSignal(UpperLimitName, Color.Red);
                UpperLimitSignal.AddDataPointsY(UpperLimitData);
                LowerLimitSignal = myTest.TestResult.SIGNALCOLLECTIONS[CollectionName].AddSignal(LowerLimitName, Color.Red);
                LowerLimitSignal.AddDataPointsY(LowerLimitData);
            }
        }
    }

}
