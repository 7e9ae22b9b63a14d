using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    /// <summary>
    /// A named value of a module's control-screen configuration, taken from a query's reply or
    /// from a named-value provider (NamedValueMapping refers to it by name).
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    public class NamedValue
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlElement("ValueFromQueryResult", typeof(ValueFromQueryResult))]
        [XmlElement("ValueFromNamedValueProvider", typeof(ValueFromNamedValueProvider))]
        public object Item { get; set; }
    }
}
