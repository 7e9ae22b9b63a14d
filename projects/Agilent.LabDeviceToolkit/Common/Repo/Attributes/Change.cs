/*
 * Attribute for one changelog entry, a version number and a message; a class may carry several,
 * one per change.
 */
using System;

namespace Agilent.LabDeviceToolkit.Common.Repo.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class Change : Attribute
    {
        public Change(int version, string message)
        {
            Version = version;
            Message = message;
        }

        public int Version { get; set; }

        public string Message { get; set; }
    }
}
