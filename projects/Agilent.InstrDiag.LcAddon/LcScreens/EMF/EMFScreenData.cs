/*
 * Supplies sample screen data for the designer. EMFScreenData only holds a device list, and the
 * subclass fills it in its constructor with four sample devices.
 */
using Agilent.InstrDiag.LcAddon.Properties;
using System.Collections.Generic;

namespace Agilent.InstrDiag.LcAddon.LcScreens.EMF
{
    /// <summary>
    /// Only the first device has an image. The others leave Img null, which
    /// BitmapToBitmapSourceConverter passes through as null.
    /// </summary>
    public class EMFScreenDesignTimeData : EMFScreenData
    {
        public EMFScreenDesignTimeData() : base()
        {
            // The second and fourth devices are identical. The third repeats them and adds eleven
            // more entries, for thirteen in total, so the sample includes a list much longer than
            // the rest.
            Devices = new List<EMFDevice>(
                new[]
                {
                new EMFDevice()
                {
                    // Several entries use Percent = -1, which IntToVisibilityConverter turns into
                    // Hidden, so the sample shows rows both with and without a percentage.
                    Type = "G7121B",
                    Name = "Infinity II Spectra FLD",
                    Img = LcResources.InstrumentControl_32,
                    Serial = "DE12345678",
                    Firmware = "D.07.20 [0137]",
                    EMFs = new List<EMFValue>(new[] {
                        new EMFValue(){ Title="Runtime", Value="120 Hours", Percent=30},
                        new EMFValue(){ Title="Number of lamp ignitions", Value="3658 Ignitions", Percent=80}
                    })
                },
                new EMFDevice()
                {
                    Type = "G1312B",
                    Name = "Binary Rapid Resolution Pump",
                    Serial = "MY87654321",
                    Firmware = "A.06.50 [001]",
                    EMFs = new List<EMFValue>(new[] {
                        new EMFValue(){ Title="Pumped volume", Value="99.4 L", Percent=100},
                        new EMFValue(){ Title="Number of resets", Value="13337 Resets", Percent=-1}
                    })
                },
                new EMFDevice()
                {
                    Type = "G1312B",
                    Name = "Binary Rapid Resolution Pump",
                    Serial = "MY87654321",
                    Firmware = "A.06.50 [001]",
                    EMFs = new List<EMFValue>(new[] {
                        new EMFValue(){ Title="Pumped volume", Value="99.4 L", Percent=100},
                        new EMFValue(){ Title="Number of resets", Value="13337 Resets", Percent=-1},

                        new EMFValue(){ Title="Another Value", Value="100%", Percent=-1},
                        new EMFValue(){ Title="Another Value", Value="100%", Percent=-1},
                        new EMFValue(){ Title="Another Value", Value="100%", Percent=-1},
                        new EMFValue(){ Title="Another Value", Value="100%", Percent=-1},
                        new EMFValue(){ Title="Another Value", Value="100%", Percent=-1},
                        new EMFValue(){ Title="Another Value", Value="100%", Percent=-1},
                        new EMFValue(){ Title="Another Value", Value="100%", Percent=-1},
                        new EMFValue(){ Title="Another Value", Value="100%", Percent=-1},
                        new EMFValue(){ Title="Another Value", Value="100%", Percent=-1},
                        new EMFValue(){ Title="Another Value", Value="100%", Percent=-1},
                        new EMFValue(){ Title="Another Value", Value="100%", Percent=-1}
                    })
                },
                new EMFDevice()
                {
                    Type = "G1312B",
                    Name = "Binary Rapid Resolution Pump",
                    Serial = "MY87654321",
                    Firmware = "A.06.50 [001]",
                    EMFs = new List<EMFValue>(new[] {
                        new EMFValue(){ Title="Pumped volume", Value="99.4 L", Percent=100},
                        new EMFValue(){ Title="Number of resets", Value="13337 Resets", Percent=-1}
                    })
                }
                });
        }
    }

    public class EMFScreenData
    {
        /// <summary>
        /// The setter is public, so the designer subclass or any other caller can replace the whole
        /// list. When nothing assigns it, it stays null.
        /// </summary>
        public List<EMFDevice> Devices { get; set; }
    }
}
