/*
 * Holds the two fixed segment programs of the test, one per flow setting. It exposes the program
 * chosen by FlowConfiguration as segments, as device time-table commands and as readable text.
 * Both programs run the same nine segments in the same order. Single-channel 100% steps and
 * two-channel 50/50 steps come between four-channel 25% mixes, which open the program, sit in the
 * middle and close it. The 3.5 ml/min program compresses the schedule so it ends at 13.1 min
 * instead of 21.1. The derived lists are rebuilt from the static segment lists on every property
 * read.
 */
using Agilent.LabDeviceToolkit.LC.LocalizedStrings;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.FactoryTests.MCGVFunctionTest
{
    public class SegmentConfiguration
    {
        public enum FlowConfigurations
        {
            _1_5mlMin,
            _3_5mlMin
        }

        /// <summary>
        /// Changing this after construction changes which program every Active* property returns on
        /// its next read.
        /// </summary>
        public FlowConfigurations FlowConfiguration { get; set; }

        public SegmentConfiguration(FlowConfigurations config)
        {
            this.FlowConfiguration = config;
        }

        /// <summary>
        /// _1_5mlMin maps to 1.5, and any other value maps to 3.5.
        /// </summary>
        public double Flow => FlowConfiguration == FlowConfigurations._1_5mlMin ? 1.5 : 3.5;

        /// <summary>
        /// Returns the shared static list itself, not a copy, so a change made through it is seen
        /// by every SegmentConfiguration with the same flow setting.
        /// </summary>
        public List<Segment> ActiveConfiguration
        {
            get
            {
                return FlowConfiguration == FlowConfigurations._1_5mlMin ? Segments1_5mlMin : Segments3_5mlMin;
            }
        }
        /// <summary>
        /// Concatenates two commands per segment in program order, so either program yields 18
        /// commands. The first two for 1.5 ml/min are "AT:COMP 0.00,25,25,25" and "AT:COMP
        /// 1.00,25,25,25".
        /// </summary>
        public List<string> ActiveConfigurationTimeTable
        {
            get
            {
                var timeTable = new List<string>();
                ActiveConfiguration.ForEach(c => timeTable.AddRange(c.GetTimeTableCommands()));
                return timeTable;
            }
        }
        /// <summary>
        /// Keeps the same order and count as the command list, but each line also shows channel A,
        /// for example "Composition Change: 1.01min: 99,1,0,0" for H1.
        /// </summary>
        public List<string> ActiveConfigurationTimeTableUserFriendly
        {
            get
            {
                var timeTable = new List<string>();
                ActiveConfiguration.ForEach(c => timeTable.AddRange(c.GetTimeTableUserFriendly()));
                return timeTable;
            }
        }
        /// <summary>
        /// Gives the end time of the last segment: 21.1 for 1.5 ml/min and 13.1 for 3.5 ml/min.
        /// </summary>
        public double ActiveConfigurationLastTimeTableEntryTimeMinutes => ActiveConfiguration.Last().TimeTableEnd;

        /// <summary>
        /// At 1.5 ml/min each segment starts 0.01 min after the previous one ends and lasts about
        /// 2.5 min. Evaluation runs 0.1 min past the table end, except for M2, where both end at
        /// 21.1. Single-channel segments carry TargetValue 49, and the others keep 0. The 100%
        /// steps move the main share around the channels in turn: H1 leaves 99 on A, H2 puts 99 on
        /// B, H3 puts 99 on C and H4 puts 99 on D.
        /// </summary>
        public static readonly List<Segment> Segments1_5mlMin = new List<Segment>()
        {
            new Segment{
                // M0 sets B, C and D to 25, which leaves A at 25, so all four channels deliver
                // equal shares.
                SegmentId = SegmentId.M0,
                Description = Strings.SegmentConfiguration_Segments1_5mlMin_Four_channels___25__each___zero_level__plateau_,
                SegmentType = SegmentType._25_25_25_Percent,
                TimeTableStart = 0.00,
                TimeTableEnd = 1,
                EvaluationEnd = 1.1,
                CompositionB = 25,
                CompositionC = 25,
                CompositionD = 25,
                Color = System.Drawing.Color.CornflowerBlue
            },
            new Segment{
                SegmentId = SegmentId.H1,
                Description = Strings.SegmentConfiguration_Segments1_5mlMin_Channel_A_B__99__water_1__water_0_1__acetone,
                SegmentType = SegmentType._100_Percent,
                TimeTableStart = 1.01,
                TimeTableEnd = 3.50,
                EvaluationEnd = 3.60,
                CompositionB = 1,
                CompositionC = 0,
                CompositionD = 0,
                TargetValue=49,
                Color = System.Drawing.Color.IndianRed
            },
            new Segment{
                SegmentId = SegmentId.h1,
                Description = Strings.SegmentConfiguration_Segments1_5mlMin_Channel_A_B__50__water_50__water_0_1__acetone,
                SegmentType = SegmentType._50_50_Percent,
                TimeTableStart = 3.51,
                TimeTableEnd = 6.00,
                EvaluationEnd = 6.10,
                CompositionB = 50,
                CompositionC = 0,
                CompositionD = 0,
                Color = System.Drawing.Color.DarkKhaki
            },
            new Segment{
                SegmentId = SegmentId.H2,
                Description = Strings.SegmentConfiguration_Segments1_5mlMin_Channels_B_C__99__water_0_1__acetone_1__water,
                SegmentType = SegmentType._100_Percent,
                TimeTableStart = 6.01,
                TimeTableEnd = 8.5,
                EvaluationEnd = 8.6,
                CompositionB = 99,
                CompositionC = 1,
                CompositionD = 0,
                TargetValue=49,
               Color = System.Drawing.Color.MediumPurple
            },
            new Segment{
                SegmentId = SegmentId.M1,
                Description = Strings.SegmentConfiguration_Segments1_5mlMin_Four_channels___25__each,
                SegmentType = SegmentType._25_25_25_Percent,
                TimeTableStart = 8.51,
                TimeTableEnd = 11,
                EvaluationEnd = 11.1,
                CompositionB = 25,
                CompositionC = 25,
                CompositionD = 25,
                Color = System.Drawing.Color.DarkSeaGreen
            },
            new Segment{
                SegmentId = SegmentId.H3,
                Description = Strings.SegmentConfiguration_Segments1_5mlMin_Channels_C_D__99__water_1__water_0_1__acetone,
                SegmentType = SegmentType._100_Percent,
                TimeTableStart = 11.01,
                TimeTableEnd = 13.5,
                EvaluationEnd = 13.6,
                CompositionB = 0,
                CompositionC = 99,
                CompositionD = 1,
                TargetValue=49,
                Color = System.Drawing.Color.Wheat
            },
            new Segment{
                SegmentId = SegmentId.h2,
                Description = Strings.SegmentConfiguration_Segments1_5mlMin_Channels_C_D__50__water_50__water_0_1__acetone,
                SegmentType = SegmentType._50_50_Percent,
                TimeTableStart = 13.51,
                TimeTableEnd = 16.00,
                EvaluationEnd = 16.10,
                CompositionB = 0,
                CompositionC = 50,
                CompositionD = 50,
                Color = System.Drawing.Color.DarkTurquoise
            },
            new Segment{
                SegmentId = SegmentId.H4,
                Description = Strings.SegmentConfiguration_Segments1_5mlMin_Channels_D_A__99__water_0_1__acetone_1__water,
                SegmentType = SegmentType._100_Percent,
                TimeTableStart = 16.01,
                TimeTableEnd = 18.5,
                EvaluationEnd = 18.6,
                CompositionB = 0,
                CompositionC = 0,
                CompositionD = 99,
                TargetValue=49,
                Color = System.Drawing.Color.Chocolate
            },
            new Segment{
                SegmentId = SegmentId.M2,
                Description = Strings.SegmentConfiguration_Segments1_5mlMin_Four_channels___25__each,
                SegmentType = SegmentType._25_25_25_Percent,
                TimeTableStart = 18.51,
                TimeTableEnd = 21.1,
                EvaluationEnd = 21.1,
                CompositionB = 25,
                CompositionC = 25,
                CompositionD = 25,
                Color = System.Drawing.Color.Lavender
            },
        };


        /// <summary>
        /// Repeats the same segments, types, targets, descriptions and colors as the 1.5 ml/min
        /// program. Here each segment lasts about 1.5 min, and evaluation does not run past the
        /// table end.
        /// </summary>
        public static readonly List<Segment> Segments3_5mlMin = new List<Segment>()
        {
            new Segment{
                // Starts at 0.00 like the slower program; only the times differ, for example M0
                // ends at 1 and H1 runs from 1.01 to 2.5.
                SegmentId = SegmentId.M0,
                Description = Strings.SegmentConfiguration_Segments1_5mlMin_Four_channels___25__each___zero_level__plateau_,
                SegmentType = SegmentType._25_25_25_Percent,
                TimeTableStart = 0.00,
                TimeTableEnd = 1,
                EvaluationEnd = 1,
                CompositionB = 25,
                CompositionC = 25,
                CompositionD = 25,
                Color = System.Drawing.Color.CornflowerBlue
            },
            new Segment{
                SegmentId = SegmentId.H1,
                Description =Strings.SegmentConfiguration_Segments1_5mlMin_Channel_A_B__99__water_1__water_0_1__acetone,
                SegmentType = SegmentType._100_Percent,
                TimeTableStart = 1.01,
                TimeTableEnd = 2.5,
                EvaluationEnd = 2.5,
                CompositionB = 1,
                CompositionC = 0,
                CompositionD = 0,
                TargetValue=49,
                Color = System.Drawing.Color.IndianRed
            },
            new Segment{
                SegmentId = SegmentId.h1,
                Description = Strings.SegmentConfiguration_Segments1_5mlMin_Channel_A_B__50__water_50__water_0_1__acetone,
                SegmentType = SegmentType._50_50_Percent,
                TimeTableStart = 2.51,
                TimeTableEnd = 4,
                EvaluationEnd = 4,
                CompositionB = 50,
                CompositionC = 0,
                CompositionD = 0,
                Color = System.Drawing.Color.DarkKhaki
            },
            new Segment{
                SegmentId = SegmentId.H2,
                Description = Strings.SegmentConfiguration_Segments1_5mlMin_Channels_B_C__99__water_0_1__acetone_1__water,
                SegmentType = SegmentType._100_Percent,
                TimeTableStart = 4.01,
                TimeTableEnd = 5.50,
                EvaluationEnd = 5.50,
                CompositionB = 99,
                CompositionC = 1,
                CompositionD = 0,
                TargetValue=49,
               Color = System.Drawing.Color.MediumPurple
            },
            new Segment{
                SegmentId = SegmentId.M1,
                Description = Strings.SegmentConfiguration_Segments1_5mlMin_Four_channels___25__each,
                SegmentType = SegmentType._25_25_25_Percent,
                TimeTableStart = 5.51,
                TimeTableEnd = 7,
                EvaluationEnd = 7,
                CompositionB = 25,
                CompositionC = 25,
                CompositionD = 25,
                Color = System.Drawing.Color.DarkSeaGreen
            },
            new Segment{
                SegmentId = SegmentId.H3,
                Description = Strings.SegmentConfiguration_Segments1_5mlMin_Channels_C_D__99__water_1__water_0_1__acetone,
                SegmentType = SegmentType._100_Percent,
                TimeTableStart = 7.01,
                TimeTableEnd = 8.5,
                EvaluationEnd = 8.5,
                CompositionB = 0,
                CompositionC = 99,
                CompositionD = 1,
                TargetValue=49,
                Color = System.Drawing.Color.Wheat
            },
            new Segment{
                SegmentId = SegmentId.h2,
                Description = Strings.SegmentConfiguration_Segments1_5mlMin_Channels_C_D__50__water_50__water_0_1__acetone,
                SegmentType = SegmentType._50_50_Percent,
                TimeTableStart = 8.51,
                TimeTableEnd = 10,
                EvaluationEnd = 10,
                CompositionB = 0,
                CompositionC = 50,
                CompositionD = 50,
                Color = System.Drawing.Color.DarkTurquoise
            },
            new Segment{
                SegmentId = SegmentId.H4,
                Description = Strings.SegmentConfiguration_Segments1_5mlMin_Channels_D_A__99__water_0_1__acetone_1__water,
                SegmentType = SegmentType._100_Percent,
                TimeTableStart = 10.01,
                TimeTableEnd = 11.50,
                EvaluationEnd = 11.50,
                CompositionB = 0,
                CompositionC = 0,
                CompositionD = 99,
                TargetValue=49,
                Color = System.Drawing.Color.Chocolate
            },
            new Segment{
                SegmentId = SegmentId.M2,
                Description = Strings.SegmentConfiguration_Segments1_5mlMin_Four_channels___25__each,
                SegmentType = SegmentType._25_25_25_Percent,
                TimeTableStart = 11.51,
                TimeTableEnd = 13.1,
                EvaluationEnd = 13,
                CompositionB = 25,
                CompositionC = 25,
                CompositionD = 25,
                Color = System.Drawing.Color.Lavender
            },
        };
    }
}
