/*
 * Exposes a test class's Test, Description, Parameter and Change attribute values as ITestInfo
 * data, reading the Test values through the stored attribute instance a scanner fills in.
 */
using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.Common.Repo.Attributes;

namespace Agilent.LabDeviceToolkit.Common.Repo
{
    public class AttributedTestInfo : TestInfoBase, ITestInfo, ITestInfoChangelog
    {
        internal Test TestAttribute;
        internal Description TestDescriptionAttribute;

        public Guid UUID
        {
            // Guid.Parse throws when the attribute's UUID string is null or not a valid GUID.
            get { return Guid.Parse(TestAttribute.UUID); }
        }

        public uint Version
        {
            get { return TestAttribute.Version; }
        }

        public string Name
        {
            get { return TestAttribute.Name; }
        }

        public string Description
        {
            get { return TestDescriptionAttribute?.Value; }
        }

        public TimeSpan RunTime
        {
            get { return TestAttribute.Runtime; }
        }

        public IEnumerable<Parameter> Parameters { get; internal set; }

        public IEnumerable<Change> Changelog { get; internal set; }
    }
}
