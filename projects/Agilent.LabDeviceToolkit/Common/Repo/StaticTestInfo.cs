using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.Common.Repo.Attributes;

namespace Agilent.LabDeviceToolkit.Common.Repo
{
    /// <summary>
    /// Use causes a compiler warning, yet Scanner still creates it for test classes without a Test
    /// attribute when IncludeNoneAttributedTests is set.
    /// </summary>
    [Obsolete("Dont use it!")]
    public class StaticTestInfo : TestInfoBase, ITestInfo
    {
        public Guid UUID { get; internal set; }

        public uint Version { get; internal set; }

        public string Name { get; internal set; }

        public string Description { get; internal set; }

        public TimeSpan RunTime { get; internal set; }

        public IEnumerable<Parameter> Parameters { get; internal set; }
    }
}
