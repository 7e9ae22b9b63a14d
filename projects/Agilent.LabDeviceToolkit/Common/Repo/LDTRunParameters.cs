/*
 * Carries two string settings, TestSubjectAddress and TestSubjectSelector, for a test run.
 */
namespace Agilent.LabDeviceToolkit.Common.Repo
{
    public class LDTRunParameters
    {
        public string TestSubjectAddress { get; set; }

        public string TestSubjectSelector { get; set; }
    }
}
