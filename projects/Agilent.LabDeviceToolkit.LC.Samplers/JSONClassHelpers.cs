/*
 * Declares the property attributes that OdfRackItemBase reads by reflection when it checks limits
 * and optionality and when it builds JSON text. OptionalAttribute lets an unset rack property be
 * left out, and LimitAttribute carries a numeric range. The JSON attributes give the key a
 * property is written under: a single value, one slot of an int or double array, or a nested
 * object or list. Each can be applied once per property.
 */
using System;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    internal sealed class OptionalAttribute : Attribute
    {
        public OptionalAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    internal sealed class LimitAttribute : Attribute
    {
        private double lowerLimit;
        private double upperLimit;

        public LimitAttribute(double lowerLimit, double upperLimit)
        {
            this.lowerLimit = lowerLimit;
            this.upperLimit = upperLimit;
        }

        public double LowerLimit
        {
            get { return this.lowerLimit; }
        }

        public double UpperLimit
        {
            get { return this.upperLimit; }
        }
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    internal sealed class JSONSimpleValueAttribute : Attribute
    {
        private string jsonName;
        public JSONSimpleValueAttribute(string jsonName)
        {
            this.jsonName = jsonName;
        }

        public string JsonName
        {
            get { return this.jsonName; }
        }
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    internal sealed class JSONIntArrayAttribute : Attribute
    {
        public string JsonName { get; private set; }
        public int Position { get; private set; }

        public JSONIntArrayAttribute(string jsonName, int position)
        {
            JsonName = jsonName;
            Position = position;
        }
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    internal sealed class JSONDoubleArrayAttribute : Attribute
    {
        public string JsonName { get; private set; }
        public int Position { get; private set; }

        public JSONDoubleArrayAttribute(string jsonName, int position)
        {
            JsonName = jsonName;
            Position = position;
        }
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    internal sealed class JSONObjectAttribute : Attribute
    {
        private string jsonName;
        public JSONObjectAttribute(string jsonName)
        {
            this.jsonName = jsonName;
        }

        public string JsonName
        {
            get { return this.jsonName;}
        }
    }
}
