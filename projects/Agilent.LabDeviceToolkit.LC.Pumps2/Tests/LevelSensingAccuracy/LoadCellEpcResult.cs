/*
 * Groups the initial, change and delta result values for one load cell, read by name from parsed
 * test XML data. The factory builds each key from the cell's text form plus a fixed suffix. It
 * throws on the first missing key, so it never returns a partly filled result.
 */
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using System;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.LevelSensingAccuracy
{
    class LoadCellEpcResult
    {
        /// <summary>
        /// The values are set only in the constructor and can't change afterwards.
        /// </summary>
        internal DataResultValue Initial { get; }
        internal DataResultValue Change { get; }
        internal DataResultValue Delta { get; }

        public LoadCellEpcResult(DataResultValue initial, DataResultValue change, DataResultValue delta)
        {
            Initial = initial;
            Change = change;
            Delta = delta;
        }

        internal static LoadCellEpcResult CreateForCell(LoadCell cell, TestXmlData xmlData)
        {
            // The keys are prefixed with the cell's string form. For a cell that formats as "X",
            // the keys are "XInitialWeight", "XMeasuredChange" and "XMeasuredDelta".
            if (!xmlData.ResultValues.TryGetValue(string.Format("{0}InitialWeight", cell), out DataResultValue initial))
            {
                throw new Exception(String.Format("Result Value '{0}InitialWeight' missing in EPC results", cell));
            }

            if (!xmlData.ResultValues.TryGetValue(string.Format("{0}MeasuredChange", cell), out DataResultValue change))
            {
                throw new Exception(String.Format("Result Value '{0}MeasuredChange' missing in EPC results", cell));
            }

            if (!xmlData.ResultValues.TryGetValue(string.Format("{0}MeasuredDelta", cell), out DataResultValue delta))
            {
                throw new Exception(String.Format("Result Value '{0}MeasuredDelta' missing in EPC results", cell));
            }

            return new LoadCellEpcResult(initial, change, delta);
        }
    }
}
