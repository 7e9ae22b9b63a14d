using Agilent.LabDeviceToolkit.Common.Repo.Attributes;
using System;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.Common.Repo
{
    /// <summary>
    /// Interface ITestInfo is the basic test information.
    /// </summary>
    public interface ITestInfo
    {
        /// <summary>
        /// What is UUID of the ITestInfo.
        /// </summary>
        /// <value>Guid.</value>
        Guid UUID { get; }

        /// <summary>
        /// The version of test.
        /// </summary>
        /// <value>uint.</value>
        uint Version { get; }

        /// <summary>
        /// What is dll path of the ITestInfo.
        /// </summary>
        /// <value>string.</value>
        string DllPath { get; }

        /// <summary>
        /// What is class name path of the ITestInfo.
        /// </summary>
        /// <value>string.</value>
        string ClassName { get; }

        /// <summary>
        /// What is the name of the ITestInfo.
        /// </summary>
        /// <value>string.</value>
        string Name { get; }

        /// <summary>
        /// What is the description of the ITestInfo.
        /// </summary>
        /// <value>string.</value>
        string Description { get; }

        /// <summary>
        /// What is run time of this test.
        /// </summary>
        /// <value>TimeSpan.</value>
        TimeSpan RunTime { get; }

        /// <summary>
        /// What is parameters of this test.
        /// </summary>
        /// <value>IEnumerable&lt;Parameter&gt;.</value>
        IEnumerable<Parameter> Parameters { get; }
    }

    /// <summary>
    /// change log.
    /// </summary>
    /// <seealso cref="Agilent.LabDeviceToolkit.Common.Repo.ITestInfo" />
    public interface ITestInfoChangelog
    {
       /// <summary>
       /// Gets the log.
       /// </summary>
       /// <value>The log.</value>
        IEnumerable<Change> Changelog { get; }
    }
}
