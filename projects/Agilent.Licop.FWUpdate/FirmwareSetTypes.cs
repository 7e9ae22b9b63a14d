// Serialization types of a firmware set description (the XML that FirmwareSetInformation reads):
// <Set MappingKind=".." Title=".."><Id/><Description/><Mappings><Mapping ModulePattern=".."
// FileNameMain=".." FileNameResident=".."><AdditionalFileMain FileName=".."/></Mapping></Mappings></Set>

/// <remarks/>
[global::System.SerializableAttribute()]
[global::System.Xml.Serialization.XmlRootAttribute("Set")]
public partial class SetType {

    /// <remarks/>
    public string Id { get; set; }

    /// <remarks/>
    public string Description { get; set; }

    /// <remarks/>
    [global::System.Xml.Serialization.XmlArrayItemAttribute("Mapping", IsNullable = false)]
    public MappingType[] Mappings { get; set; }

    /// <remarks/>
    [global::System.Xml.Serialization.XmlAttributeAttribute()]
    public MappingKindType MappingKind { get; set; }

    /// <remarks/>
    [global::System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool MappingKindSpecified { get; set; }

    /// <remarks/>
    [global::System.Xml.Serialization.XmlAttributeAttribute()]
    public string Title { get; set; }
}

/// <remarks/>
[global::System.SerializableAttribute()]
public partial class MappingType {

    /// <remarks/>
    [global::System.Xml.Serialization.XmlElementAttribute("AdditionalFileMain")]
    public MappingTypeAdditionalFileMain[] AdditionalFileMain { get; set; }

    /// <remarks/>
    [global::System.Xml.Serialization.XmlAttributeAttribute()]
    public string ModulePattern { get; set; }

    /// <remarks/>
    [global::System.Xml.Serialization.XmlAttributeAttribute()]
    public string FileNameMain { get; set; }

    /// <remarks/>
    [global::System.Xml.Serialization.XmlAttributeAttribute()]
    public string FileNameResident { get; set; }
}

/// <remarks/>
[global::System.SerializableAttribute()]
public partial class MappingTypeAdditionalFileMain {

    /// <remarks/>
    [global::System.Xml.Serialization.XmlAttributeAttribute()]
    public string FileName { get; set; }
}
