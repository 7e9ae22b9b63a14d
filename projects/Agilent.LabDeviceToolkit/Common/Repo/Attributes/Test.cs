/*
 * Attribute marking a class as a test, with its UUID as a string, version, name and expected
 * runtime.
 */
using System;

namespace Agilent.LabDeviceToolkit.Common.Repo.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class Test : Attribute
    {
        public string UUID { get; set; }

        public uint Version { get; set; }

        public string Name { get; set; }

        public TimeSpan Runtime { get; set; }
    }
}
