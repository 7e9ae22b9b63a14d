/*
 * Abstract LCBase subclass that adds four public string constants usable by derived and outside
 * code.
 */
using System.Xml.Serialization;


namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// represents a LC System.
    /// </summary>
    public abstract class AlpBase : LCBase
    {
        /// <summary>
        /// Const values are copied into callers at compile time, so changing one requires
        /// rebuilding dependent assemblies.
        /// </summary>
        public const string ROBOT = "ROB10A";
        public const string HVBOX = "HVO20A";
        public const string DETECTOR = "FLD40A";
        public const string PIPETTOR = "PIP30A";
    }
}
