using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Agilent.LabDeviceToolkit.LC.Pumps.Data
{

/// <remarks/>
[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.2788.25655")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
public partial class SolventCompressibility {
    
    private string solventNameField;
    
    private CompressTable compressTableField;
    
    private ThermalExpansion thermalExpansionField;
    
    private Context contextField;
    
    private int versionMajorField;
    
    private int versionMinorField;

    /// <remarks/>
    public SolventCompressibility() {
        this.versionMajorField = 1;
        this.versionMinorField = 0;
    }

    /// <remarks/>
    public string SolventName {
        get {
            return this.solventNameField;
        }
        set {
            this.solventNameField = value;
        }
    }
    
    /// <remarks/>
    public CompressTable CompressTable {
        get {
            return this.compressTableField;
        }
        set {
            this.compressTableField = value;
        }
    }
    
    /// <remarks/>
    public ThermalExpansion ThermalExpansion {
        get {
            return this.thermalExpansionField;
        }
        set {
            this.thermalExpansionField = value;
        }
    }
    
    /// <remarks/>
    public Context Context {
        get {
            return this.contextField;
        }
        set {
            this.contextField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(1)]
    public int VersionMajor {
        get {
            return this.versionMajorField;
        }
        set {
            this.versionMajorField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(0)]
    public int VersionMinor {
        get {
            return this.versionMinorField;
        }
        set {
            this.versionMinorField = value;
        }
    }

    public static SolventCompressibility DeserializeFromFile(string fileName)
    {
        XmlSerializer s = new XmlSerializer(typeof(SolventCompressibility));
        try
        {
            using (System.IO.StreamReader reader = new System.IO.StreamReader(fileName))
                return (SolventCompressibility)s.Deserialize(reader);
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.TraceError("Failed to read solvent file '{0}': {1}", fileName, ex);
            return null;
        }
    }
}

/// <remarks/>
[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.2788.25655")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class CompressTable {
    
    private int[] compressValueField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("CompressValue")]
    public int[] CompressValue {
        get {
            return this.compressValueField;
        }
        set {
            this.compressValueField = value;
        }
    }
}

/// <remarks/>
[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.2788.25655")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class Context {
    
    private string operatorNameField;
    
    private System.DateTime creationTimeField;
    
    private string commentField;
    
    private ContextModule moduleField;
    
    /// <remarks/>
    public string OperatorName {
        get {
            return this.operatorNameField;
        }
        set {
            this.operatorNameField = value;
        }
    }
    
    /// <remarks/>
    public System.DateTime CreationTime {
        get {
            return this.creationTimeField;
        }
        set {
            this.creationTimeField = value;
        }
    }
    
    /// <remarks/>
    public string Comment {
        get {
            return this.commentField;
        }
        set {
            this.commentField = value;
        }
    }
    
    /// <remarks/>
    public ContextModule Module {
        get {
            return this.moduleField;
        }
        set {
            this.moduleField = value;
        }
    }
}

/// <remarks/>
[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.2788.25655")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public partial class ContextModule {
    
    private string typeField;
    
    private string serialField;
    
    private string revisionField;
    
    /// <remarks/>
    public string Type {
        get {
            return this.typeField;
        }
        set {
            this.typeField = value;
        }
    }
    
    /// <remarks/>
    public string Serial {
        get {
            return this.serialField;
        }
        set {
            this.serialField = value;
        }
    }
    
    /// <remarks/>
    public string Revision {
        get {
            return this.revisionField;
        }
        set {
            this.revisionField = value;
        }
    }
}

/// <remarks/>
[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.2788.25655")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class ThermalExpansion {
    
    private float fROField;
    
    private int fDELField;
    
    private int fDRField;
    
    /// <remarks/>
    public float FRO {
        get {
            return this.fROField;
        }
        set {
            this.fROField = value;
        }
    }
    
    /// <remarks/>
    public int FDEL {
        get {
            return this.fDELField;
        }
        set {
            this.fDELField = value;
        }
    }
    
    /// <remarks/>
    public int FDR {
        get {
            return this.fDRField;
        }
        set {
            this.fDRField = value;
        }
    }
}
}
