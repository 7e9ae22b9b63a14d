namespace Agilent.JALTERIX.GUI.ZedGraphWrapper
{
    /// <summary>
    /// The graph control under the name that the screens and reports use; all of its behaviour
    /// (curves, y-axis scale modes, zoom, pan, marking, context menu) is that of LanviMexControl.
    /// </summary>
    public class AgilentGraphControl : LanviMexControl
    {
    }
}
