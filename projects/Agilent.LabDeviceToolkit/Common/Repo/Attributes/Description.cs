/*
 * Attribute holding one free-text description of a test class; at most one is allowed per class.
 */
using System;

namespace Agilent.LabDeviceToolkit.Common.Repo.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class Description : Attribute
    {
        public string Value { get; set; }

        public Description(string desc)
        {
            Value = desc;
        }
    }
}
