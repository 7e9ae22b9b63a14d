/*
 * Attribute declaring one named, typed input of a test class, with an optional default value and a
 * Required flag set only as a named argument; a class may declare several.
 */
using System;

namespace Agilent.LabDeviceToolkit.Common.Repo.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class Parameter : Attribute
    {
        public object DefaultValue;

        public Parameter(string name, string description, Type dataType, object defaultValue = null)
        {
            Name = name;
            Description = description;
            DataType = dataType;
            DefaultValue = defaultValue;
        }

        public string Name { get; set; }

        public string Description { get; set; }

        public Type DataType { get; set; }

        public bool Required { get; set; }
    }
}
