/*
 * Declares an internal class whose only member is an empty public constructor.
 */
namespace Agilent.InstrDiag.View.Screens
{
    class AppScreen
    {
        public AppScreen()
        {
        }
    }
}
