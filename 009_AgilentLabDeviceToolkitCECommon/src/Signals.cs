using Agilent.JALTERIX.GUI.ZedGraphWrapper;
using Agilent.JALTERIX.GUI;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;

namespace Agilent.LabDeviceToolkit.CE.Common
{
    public class Signals
    {
        /// <summary>
        /// Values are sparse, so they cannot be used as array indices or counted by range.
        /// </summary>
        public enum ChannelId
        {
            HighVoltageVoltage = 0,
            HighVoltageCurrent = 1,
            HighVoltagePower = 2,
            HighVoltageLeakCurrent = 6,
            PressureInternal = 11,
            PressureVacuum = 12,
            PressureReplenish = 13,
            PressureInjection = 14,
            PressureExternal = 15,
            TemperatureCassette = 25,
            TemperaturePeltierCold = 26,
            TemperaturePeltierHot = 27,
            AuxilliaryPeltierPWND = 28,
            AuxilliaryAnalogIn = 100
        }

        /// <summary>
        /// Module type strings compared against what the instrument reports, so they must match
        /// exactly.
        /// </summary>
        public static readonly string ModuleTypeIRP = "G7150A";
        public static readonly string ModuleTypeDetector = "G7151A";

        /// <summary>
        /// Eight localized names for detector signals A to H; an index outside 0 to 7 throws.
        /// </summary>
        public static readonly string[] DetectorChannel = { Resources.Measure_Detector_Signal_A,
                                                       Resources.Measure_Detector_Signal_B,
                                                       Resources.Measure_Detector_Signal_C,
                                                       Resources.Measure_Detector_Signal_D,
                                                       Resources.Measure_Detector_Signal_E,
                                                       Resources.Measure_Detector_Signal_F,
                                                       Resources.Measure_Detector_Signal_G,
                                                       Resources.Measure_Detector_Signal_H };
        public static Color GetColor(int signalNumber)
        {
            // Only signalNumber % 16 picks the colour, so signals 1 and 17 share one colour; a
            // negative number gives a negative remainder and falls to the default.
            switch (signalNumber % 16)
            {
                case 1:
                    return Color.FromArgb(0, 0, 255);	// Blue
                case 2:
                    return Color.FromArgb(255, 0, 0);    // Red
                case 3:
                    return Color.FromArgb(0, 128, 0);    // Green
                case 4:
                    return Color.FromArgb(255, 0, 255);	// Magenta
                case 5:
                    return Color.FromArgb(128, 128, 0);	// Olive 
                case 6:
                    return Color.FromArgb(128, 0, 128);	// Purple
                case 7:
                    return Color.FromArgb(0, 64, 0);    // Dark Green
                case 8:
                    return Color.FromArgb(128, 64, 0);	// Medium Brown
                case 9:
                    return Color.FromArgb(0, 196, 64);
                case 10:
                    return Color.FromArgb(0, 64, 128);
                case 11:
                    return Color.FromArgb(0, 0, 128);	// Dark Blue
                case 12:
                    return Color.FromArgb(191, 64, 0);
                case 13:
                    return Color.FromArgb(0, 191, 64);
                // Case 14 returns the same blue as case 1 and the default, so these signals are
                // not told apart by colour.
                case 14:
                    return Color.FromArgb(0, 0, 255);
                case 15:
                    return Color.FromArgb(64, 128, 255);
                case 0:
                    return Color.FromArgb(64, 128, 128);
                default:
                    return Color.FromArgb(0, 0, 255);
            }
        }

        /// <summary>
        /// A struct, so assigning it copies the fields, but Points is still a reference shared by
        /// every copy.
        /// </summary>
        public struct Container
        {
            public EnhFilteredPointList Points;
            public string SignalName;
            public string SignalUnit;
            public Color SignalColor;

            public Container(EnhFilteredPointList points, string signalName, string signalUnit, Color signalColor)
            {
                Points = points;
                SignalName = signalName;
                SignalUnit = signalUnit;
                SignalColor = signalColor;
            }
        }
    }
}
