/*
 * Constants and helpers for plotting CE and detector signals. It provides integer IDs taken from
 * ChannelId, multipliers that turn raw counts into display units, and detector channel IDs with
 * their localized names. It also holds module type strings, a colour per signal number, and a
 * Container that bundles one curve's points with its name, unit and colour. The class holds no
 * mutable static state: every static member is a constant, a read-only field or the pure function
 * GetColor.
 */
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
        /// Numbers are the monitor channel numbers with gaps (3 to 5, 7 to 10, 16 to 24 and 29 to
        /// 99 are unused), so channels cannot be walked as a contiguous range.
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
        /// Signal IDs of the CE module's signal monitor (the channels of ChannelId; the two
        /// auxiliary channels are graphed unscaled) and the resolution of one raw count.
        /// </summary>
        public const int HV_Voltage = (int)ChannelId.HighVoltageVoltage;
        public const int HV_Current = (int)ChannelId.HighVoltageCurrent;
        public const int HV_Power = (int)ChannelId.HighVoltagePower;
        public const int HV_Leak_Current = (int)ChannelId.HighVoltageLeakCurrent;
        public const int PressureInternal = (int)ChannelId.PressureInternal;
        public const int PressureVacuum = (int)ChannelId.PressureVacuum;
        public const int PressureReplenish = (int)ChannelId.PressureReplenish;
        public const int PressureInjection = (int)ChannelId.PressureInjection;
        public const int PressureAmbiente = (int)ChannelId.PressureExternal;
        public const int TemperatureCassette = (int)ChannelId.TemperatureCassette;
        public const int TemperaturePeltierCold = (int)ChannelId.TemperaturePeltierCold;
        public const int TemperaturePeltierHot = (int)ChannelId.TemperaturePeltierHot;
        /// <summary>
        /// These two IDs reuse the auxiliary channel numbers 28 and 100 under different names, so a
        /// change to either ChannelId member moves them too.
        /// </summary>
        public const int HV_Set_Polarity = (int)ChannelId.AuxilliaryPeltierPWND;
        public const int PumpIndicator = (int)ChannelId.AuxilliaryAnalogIn;

        /// <summary>
        /// A displayed value is the raw count times its factor; a raw voltage of 15000 gives 15000
        /// × 0.001 = 15 kV.
        /// </summary>
        public const double HV_VoltageResolution = 0.001;           // V -> kV
        public const double HV_CurrentResolution = 0.1;             // 0.1 uA
        public const double HV_PowerResolution = 0.001;             // mW -> W
        public const double HV_LeakCurrentResolution = 0.1;         // 0.1 uA
        public const double PressureInternalResolution = 0.001;     // mbar -> bar
        public const double PressureVacuumResolution = 0.001;
        public const double PressureFillReplenishResolution = 0.001;
        public const double PressureInjectionResolution = 0.001;
        public const double PressureAmbientResolution = 0.001;
        /// <summary>
        /// Temperatures use the same multiply rule: a raw reading of 2500 times 0.01 gives 25.00
        /// degC.
        /// </summary>
        public const double TemperatureCassetteScale = 0.01;        // 0.01 degC
        public const double TemperaturePeltierColdScale = 0.01;
        public const double TemperaturePeltierHotScale = 0.01;

        /// <summary>Signal IDs of the detector's eight signals A to H.</summary>
        public const int Wavelength_A = 0;
        public const int Wavelength_B = 1;
        public const int Wavelength_C = 2;
        public const int Wavelength_D = 3;
        public const int Wavelength_E = 4;
        public const int Wavelength_F = 5;
        public const int Wavelength_G = 6;
        public const int Wavelength_H = 7;

        /// <summary>
        /// Declared static readonly rather than const, so other assemblies read the string at run
        /// time instead of copying it in at build time.
        /// </summary>
        public static readonly string ModuleTypeIRP = "G7150A";
        public static readonly string ModuleTypeDetector = "G7151A";

        /// <summary>
        /// Entries follow Wavelength_A to Wavelength_H, so DetectorChannel[Wavelength_C] is the
        /// name of signal C; the strings are read from Resources once, when the class is first
        /// initialized.
        /// </summary>
        public static readonly string[] DetectorChannel = { Resources.Measure_Detector_Signal_A,
                                                       Resources.Measure_Detector_Signal_B,
                                                       Resources.Measure_Detector_Signal_C,
                                                       Resources.Measure_Detector_Signal_D,
                                                       Resources.Measure_Detector_Signal_E,
                                                       Resources.Measure_Detector_Signal_F,
                                                       Resources.Measure_Detector_Signal_G,
                                                       Resources.Measure_Detector_Signal_H };
        /// <summary>
        /// Colours repeat every 16 signal numbers because only the remainder of 16 is switched on:
        /// signal 17 gets the blue of signal 1 and signal 16 the colour of case 0.
        /// </summary>
        public static Color GetColor(int signalNumber)
        {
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
                // Case 14 returns a colour distinct from case 1 and the default, so these signals
                // are told apart by colour.
                case 14:
                    return Color.DarkOrange;
                case 15:
                    return Color.FromArgb(64, 128, 255);
                case 0:
                    return Color.FromArgb(64, 128, 128);
                // C# keeps the sign of the dividend, so only a negative signalNumber reaches this
                // branch, e.g. -3 % 16 = -3, and it gets the same blue as case 1.
                default:
                    return Color.FromArgb(0, 0, 255);
            }
        }

        /// <summary>
        /// Being a struct, a Container is copied on assignment, so changing SignalName or
        /// SignalColor on a copy leaves the original unchanged.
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
