/*
 * Holds a signal id and a scale that defaults to 1.0. Any Scale assignment, even of 1.0, sets
 * HasCustomScale, and Dummy returns a new instance with id 0.
 */
namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.FactoryTests.MCGVFunctionTest
{
    internal class SignalDetails
    {
        public int Id { get; set; }
        public double Scale
        {
            get => _scale;
            set
            {
                _scale = value;
                HasCustomScale = true;
            }
        }
        public bool HasCustomScale { get; private set; } = false;

        public static SignalDetails Dummy => new SignalDetails() { Id = 0 };
        private double _scale = 1.0;
    }
}
