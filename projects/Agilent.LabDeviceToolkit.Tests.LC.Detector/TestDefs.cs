namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    /// <summary>
    /// The detector tests' procedure definitions (LC_EnhancedProcedure XML), one string a test,
    /// named as the test set's EPC_RESOURCE names them (TestDefs.resx).
    /// </summary>
    internal class TestDefs
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Agilent.LabDeviceToolkit.Tests.LC.Detector.TestDefs", typeof(TestDefs).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
