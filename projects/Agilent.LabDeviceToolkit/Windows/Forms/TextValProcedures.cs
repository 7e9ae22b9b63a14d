using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.2788.25655")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public enum CSVFilesTypeAlignment
    {

        /// <remarks/>
        Rows,

        /// <remarks/>
        Columns,
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.2788.25655")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public enum DoubleValueTypeComparisionSign
    {

        /// <remarks/>
        IsEqual,

        /// <remarks/>
        IsGreater,

        /// <remarks/>
        IsLess,
    }

    public enum NumberComparison
    {
        Equal,          //are they equal?
        EqualOrGreater,
        EqualOrLess,
        Greater,
        Less,
    }

    public enum TextOrNumberReplacementItemToShow
    {
        Number,
        Text,
    }
}
