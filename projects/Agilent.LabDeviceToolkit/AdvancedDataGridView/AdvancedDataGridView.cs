/*
 * Declares four event delegate signatures, one each for collapsing, collapsed, expanding and
 * expanded notifications, each passing a sender and its own argument class, plus two serializable
 * enums for CSV export settings.
 */
using System;
using System.Windows.Forms;

namespace AdvancedDataGridView
{
    public delegate void CollapsingEventHandler( object sender, CollapsingEventArgs e );
    public delegate void CollapsedEventHandler( object sender, CollapsedEventArgs e );
    public delegate void ExpandingEventHandler( object sender, ExpandingEventArgs e );
    public delegate void ExpandedEventHandler( object sender, ExpandedEventArgs e );
}

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// This enum is marked for XML serialization, which writes each member by its name, so renaming
    /// a member changes the stored text.
    /// </summary>
    [Serializable]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.2788.25655")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public enum CSV_ExportStoreConfigStoreMode
    {

        /// <remarks/>
        ExactMatch,

        /// <remarks/>
        Intelligent,

        /// <remarks/>
        StoreAnyway,
    }
    [Serializable]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.2788.25655")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]

    public enum CSVFilesTypeGeneratingMode
    {
        /// <summary>
        /// With no explicit values, Daily through Yearly are numbered 0 to 3 in declaration order.
        /// </summary>
        Daily,
        Weekly,
        Monthly,
        Yearly
    }
}
