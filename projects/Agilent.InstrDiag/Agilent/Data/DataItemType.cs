/*
 * Lists the value kinds a data item can carry, with documentation warnings off for generated
 * members.
 */
#pragma warning disable 1591

namespace Agilent.Data {
    
    
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.SerializableAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    public enum DataItemType {
        
        /// <summary>
        /// The @ prefix lets the keywords double and string serve as member names.
        /// </summary>
        @double,
        
        @string,
        
        integer,
    }
}

#pragma warning restore 1591
