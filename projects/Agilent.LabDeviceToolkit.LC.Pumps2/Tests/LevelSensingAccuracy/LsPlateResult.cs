/*
 * Holds one load cell's result values and its two subscribed signals, and reads the latest weight
 * from the load-cell signal while marking that point on its plot.
 */
using System.Linq;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using Agilent.LabDeviceToolkit.LC.Pumps2.Extensions;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.LevelSensingAccuracy
{
    internal class LsPlateResult
    {
        public LsPlateResult(LoadCell cell, LoadCellEpcResult epcResults)
        {
            Cell = cell;
            Results = epcResults;
        }

        public LoadCell Cell { get; }

        internal LevelSensingSignal SignalLoadCell { get; set; }

        internal LevelSensingSignal SignalAdc { get; set; }

        internal LoadCellEpcResult Results { get; }

        public double GetWeight(Position position)
        {
            // Returns the last Y value and puts an Initial or Final marker at its index, colored
            // by the position's number; this needs SignalLoadCell to be set and at least one data
            // point.
            var values = SignalLoadCell.SignalEpc.GetSignalDataY();
            SignalLoadCell.SignalEpc.AddXMarkerToIndex((int)position == (int)Position.Initial
                ? Strings.LoadCellResult_GetWeight_Initial
                : Strings.LoadCellResult_GetWeight_Final, Helper.GetColor((int)position), values.Length - 1);
            return values.Last();
        }
    }
}
