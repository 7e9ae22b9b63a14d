/*
 * Declares BackgroundActivityStart, a parameterless delegate returning void, inside the
 * BackgroundActivity class, together with a method named testc.
 */
namespace Agilent.InstrDiag.Controller.Worker
{
    public class BackgroundActivity
    {
        public delegate void BackgroundActivityStart();
        public void testc(BackgroundActivityStart bla)
        {
            BackgroundActivityStart start = () => { };
        }
    }
}
