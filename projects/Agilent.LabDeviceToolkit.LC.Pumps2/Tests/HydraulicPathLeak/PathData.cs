/*
 * Gathers leak test data for one sampler path: its result value, an outcome that starts as
 * Unknown, and two compression steps that stay null until filled.
 */
using System.IO;

using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.HydraulicPathLeak
{
    class PathData
    {
        public Path SamplerPath { get; set; }
        public DataResultValue ResultValue { get; set; }
        public PathResult Result { get; set; } = PathResult.Unknown;

        public CompressionStepData CompressStepOne { get; set; } = null;
        public CompressionStepData CompressStepTwo { get; set; } = null;

        /// <summary>
        /// Outside code must use the constructor that takes a path, so SamplerPath is always set
        /// there.
        /// </summary>
        private PathData() { }

        internal PathData(Path path)
        {
            SamplerPath = path;
        }        
    }
}
