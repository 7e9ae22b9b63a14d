/*
 * Runs an optical filter alignment on the detector in two steps: a prepare step that turns the
 * lamp on if it is off and waits for 20 minutes of lamp burn time, and an alignment step that
 * calls the device's alignment routine. Whatever the alignment's outcome, the second step reads a
 * fixed list of diagnostic buffers and flattens each into a string array keyed by buffer name. It
 * stores the result as one JSON named value on the test result and marks the test done. The
 * synchronous entry points block on their async counterparts.
 */
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector.Solaris
{
    public class SolarisFilterAlignmentTest : SolarisBaseTest
    {
        // LDT entry point for the Prepare step
        public void PrepareForOpticalFilterAlignment() => PrepareForOpticalFilterAlignmentInternal(CancellationToken).Wait();

        // Prepare steps for the optical filter alignment
        public async Task PrepareForOpticalFilterAlignmentInternal(CancellationToken cancellationToken)
        {
            await TurnLampOnIfOffAsync();
            await WaitForLampBurnTime(TimeSpan.FromMinutes(20));
        }

        // LDT entry point for the alignment step
        public void DoOpticalFilterAlignment() => DoOpticalFilterAlignmentInternal(CancellationToken).Wait();

        // Alignment procedure for the optical filter
        private async Task DoOpticalFilterAlignmentInternal(CancellationToken cancellationToken)
        {
            try
            {
                await Sol.OpticalFilter_PerformAlignmentAsync(CancellationToken);
            }
            finally
            {
                // This runs in the finally block, so the buffers are captured even when the
                // alignment throws; that exception still propagates after the status is set to
                // Done.
                string[] buffers = new[] 
                {
                    "OFIL_ALIGN",
                    "OFIL_ALIGN_OFFSETS",
                    "OFIL_LB_ALIGN",
                    "OFIL_OP_ALIGN_CHECK",
                    "OFIL_SCN_FINE_REF",
                    "OFIL_SCN_OFIL",
                    "OFIL_SCN_REF"
                };
                Dictionary<string, string[]> bufferValues = new Dictionary<string, string[]>();
                foreach (var buffer in buffers)
                {
                    // A buffer that cannot be read or converted is skipped, so the JSON holds keys
                    // only for buffers read successfully; if none succeed it serializes as {}.
                    try
                    {
                        var ofilBufferContent = await Sol.ReadBufferAsync(buffer);
                        // Only LCDiagDataRecord entries count, and the values of all such records
                        // are joined in order into one array.
                        bufferValues.Add(buffer, ofilBufferContent.Data.OfType<IO.LCDiagDataRecord>().SelectMany(ddr => ddr.Values).ToArray());
                    }
                    catch(Exception)
                    {
                    }
                }
                string bufferValuesJson = JsonConvert.SerializeObject(bufferValues);
                var nv = TestResult.NAMEDVALUES.Add("OpticalFilterAlignmentBuffers", bufferValuesJson, "json", DISPLAYLEVEL.Advanced, false);
                nv.MIN_VISIBILITY_LEVEL = 50;
                TestStatus = TESTSTATUS.Done;
            }
        }
    }
}
