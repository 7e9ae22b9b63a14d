using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Xml.Serialization;

// The enhanced-procedure classes that the rest of LC.Data refers to: steps, step scripts and the
// Data section's value, limit, signal and table definitions, in the style of the generated ones.
namespace Agilent.LabDeviceToolkit.LC.Data
{
    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [Serializable]
    [DesignerCategory("code")]
    public class Head
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Version { get; set; }

        public string Description { get; set; }
    }

    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [Serializable]
    [DesignerCategory("code")]
    public class ResourceType
    {
        public string ResourceName { get; set; }
    }

    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [Serializable]
    [DesignerCategory("code")]
    public class Inc_DataType
    {
        [XmlAttribute]
        public string ID { get; set; }
    }

    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [Serializable]
    [DesignerCategory("code")]
    public class Inc_StepsType
    {
        [XmlAttribute]
        public string ID { get; set; }
    }

    /// <summary>A step of the procedure: the user interaction it asks for and its script.</summary>
    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [Serializable]
    [DesignerCategory("code")]
    public class Step
    {
        [XmlAttribute]
        public string ID { get; set; }

        public string Name { get; set; }

        public Interaction Interaction { get; set; }

        public StepScript Script { get; set; }

        public void Init(EpcResources epcResources)
        {
            if (Script != null)
                Script.Init(epcResources, this);
        }

        /// <summary>The step's approximate time in seconds (its script's ApproxTime, else 0).</summary>
        public double UpdateApproxTime() => Script != null && Script.ApproxTimeSpecified ? Script.ApproxTime : 0.0;
    }

    /// <summary>What the user is asked at a step; the answer goes to result value ResultValueID.</summary>
    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [Serializable]
    [DesignerCategory("code")]
    public class Interaction
    {
        [XmlAttribute]
        public StepInteraction Value { get; set; }

        [XmlAttribute]
        public string ResultValueID { get; set; }
    }

    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [Serializable]
    [DesignerCategory("code")]
    public class StepScript : Script
    {
    }

    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [Serializable]
    [DesignerCategory("code")]
    [XmlInclude(typeof(NamedStringType))]
    [XmlInclude(typeof(Table))]
    [XmlInclude(typeof(Signal))]
    [XmlInclude(typeof(SignalCollection))]
    [XmlInclude(typeof(LimitBase))]
    public class NamedBaseType
    {
        [XmlAttribute]
        public string ID { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        public string ExtendedInfo { get; set; }
    }

    /// <summary>A value as text (Val), with the data type and format it is shown in.</summary>
    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [Serializable]
    [DesignerCategory("code")]
    public class StringValueType
    {
        [XmlAttribute]
        [DefaultValue(StringValueTypeDataType.Default)]
        public StringValueTypeDataType DataType { get; set; }

        [XmlAttribute]
        public string Format { get; set; }

        [XmlText]
        public string Val { get; set; }
    }

    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [Serializable]
    [DesignerCategory("code")]
    public class ResultValue : NamedStringType
    {
        public ResultValue()
        {
            ShowToUserWhen = ShowToUserWhen.Assigned;
            DisplayLevel = DisplayLevel.All;
        }

        [DefaultValue(ShowToUserWhen.Assigned)]
        public ShowToUserWhen ShowToUserWhen { get; set; }

        [DefaultValue(DisplayLevel.All)]
        public DisplayLevel DisplayLevel { get; set; }

        public string Unit { get; set; }

        /// <summary>The ID of the limit the value is checked against, if any.</summary>
        public string LimitID { get; set; }

        public uint ResultGroupId { get; set; }

        [DefaultValue(0)]
        public int MinVisibilityLevel { get; set; }
    }

    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [Serializable]
    [DesignerCategory("code")]
    public class Column : NamedStringType
    {
    }

    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [Serializable]
    [DesignerCategory("code")]
    public class Table : NamedBaseType
    {
        public Table()
        {
            ShowToUserWhen = ShowToUserWhen.Assigned;
            DisplayLevel = DisplayLevel.All;
        }

        [XmlArrayItem(IsNullable = false)]
        public Column[] Columns { get; set; }

        [DefaultValue(ShowToUserWhen.Assigned)]
        public ShowToUserWhen ShowToUserWhen { get; set; }

        [DefaultValue(DisplayLevel.All)]
        public DisplayLevel DisplayLevel { get; set; }

        [DefaultValue(0)]
        public int MinVisibilityLevel { get; set; }
    }

    /// <summary>A signal axis: its name and the time unit of its values.</summary>
    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [Serializable]
    [DesignerCategory("code")]
    public class Axis
    {
        public Axis()
        {
            Unit = AxisUnit.Minutes;
        }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        [DefaultValue(AxisUnit.Minutes)]
        public AxisUnit Unit { get; set; }

        /// <summary>Converts a time in seconds into this axis' unit.</summary>
        public double ConvertSecondsIntoUnit(double seconds)
        {
            switch (Unit)
            {
                case AxisUnit.Centuries: return seconds / (100 * 365.25 * 86400);
                case AxisUnit.Decades: return seconds / (10 * 365.25 * 86400);
                case AxisUnit.Years: return seconds / (365.25 * 86400);
                case AxisUnit.Months: return seconds / (365.25 / 12 * 86400);
                case AxisUnit.Weeks: return seconds / (7 * 86400);
                case AxisUnit.Days: return seconds / 86400;
                case AxisUnit.Hours: return seconds / 3600;
                case AxisUnit.Minutes: return seconds / 60;
                case AxisUnit.Milliseconds: return seconds * 1e3;
                case AxisUnit.Microseconds: return seconds * 1e6;
                case AxisUnit.Nanoseconds: return seconds * 1e9;
                default: return seconds;
            }
        }
    }

    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [Serializable]
    [DesignerCategory("code")]
    public class Signal : NamedBaseType
    {
        public Signal()
        {
            DisplayLevel = DisplayLevel.All;
        }

        public Axis X_Axis { get; set; }

        public Axis Y_Axis { get; set; }

        /// <summary>The colour as 0xRRGGBB.</summary>
        public int SignalColor { get; set; }

        public double Start_X { get; set; }

        [XmlIgnore]
        public bool Start_XSpecified { get; set; }

        public double End_X { get; set; }

        [XmlIgnore]
        public bool End_XSpecified { get; set; }

        public double Step_X { get; set; }

        [XmlIgnore]
        public bool Step_XSpecified { get; set; }

        /// <summary>Preset points, as written by SIGNAL (doubles, base64).</summary>
        [XmlElement(DataType = "base64Binary")]
        public byte[] SignalData_X { get; set; }

        [XmlElement(DataType = "base64Binary")]
        public byte[] SignalData_Y { get; set; }

        [DefaultValue(DisplayLevel.All)]
        public DisplayLevel DisplayLevel { get; set; }

        [DefaultValue(0)]
        public int MinVisibilityLevel { get; set; }

        public uint ResultGroupId { get; set; }
    }

    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [Serializable]
    [DesignerCategory("code")]
    public class SignalCollection : NamedBaseType
    {
        [XmlArrayItem(IsNullable = false)]
        public Signal[] Signals { get; set; }
    }

    /// <summary>
    /// A limit of the procedure. Its value lives in the test's LIMITS (LIMITVALUE, LIMITRANGE,
    /// LIMITRELATIVE) under the same ID; Type says which one.
    /// </summary>
    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [Serializable]
    [DesignerCategory("code")]
    [XmlInclude(typeof(Limit))]
    public class LimitBase : NamedBaseType
    {
        [XmlAttribute]
        [DefaultValue(LimitType.LimitValue)]
        public LimitType Type { get; set; } = LimitType.LimitValue;
    }

    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [Serializable]
    [DesignerCategory("code")]
    public class Limit : LimitBase
    {
        public string Unit { get; set; }

        public string Format { get; set; }
    }
}

namespace Agilent.LabDeviceToolkit.LC.Data
{
    using System.Collections.Generic;
    using Agilent.LabDeviceToolkit.IO;

    /// <summary>The outcome of a send-and-wait: the events received, a timeout, an abort.</summary>
    public class SendAndWaitParameter
    {
        public bool TimeoutOccured { get; set; }

        public bool Aborted { get; set; }

        public List<LCEventData> ReceivedEvents { get; } = new List<LCEventData>();
    }
}
