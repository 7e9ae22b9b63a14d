namespace Agilent.Data
{
    // Element types of the data-source schema that DataSource, VirtualInstrument and Module refer
    // to. Nothing in the program reads their content, so they carry no members here.

    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class DSLocation
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class Location
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class Component
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class DataItem
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class Event
    {
    }
}
