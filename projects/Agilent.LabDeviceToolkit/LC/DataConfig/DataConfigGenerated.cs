namespace Agilent.LabDeviceToolkit.LC.DataConfig
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    public enum GroupTypeStyle
    {
        
        /// <remarks/>
        None,
        
        /// <remarks/>
        Frame,
        
        /// <remarks/>
        DarkBackgroud,
        
        /// <remarks/>
        FrameAndDarkBackground,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    public enum CommandMultipleChoiceStyle
    {
        
        /// <remarks/>
        ToggleButton,
        
        /// <remarks/>
        ToggleButtonWithBorder,
        
        /// <remarks/>
        ToggleButtonJustified,
        
        /// <remarks/>
        ToggleButtonJustifiedWithBorder,
        
        /// <remarks/>
        RadioButton,
        
        /// <remarks/>
        RadioButtonWithBorder,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    public enum NumberToBeReplacedComparison
    {
        
        /// <remarks/>
        Equal,
        
        /// <remarks/>
        EqualOrGreater,
        
        /// <remarks/>
        EqualOrLess,
        
        /// <remarks/>
        Greater,
        
        /// <remarks/>
        Less,
    }
}
