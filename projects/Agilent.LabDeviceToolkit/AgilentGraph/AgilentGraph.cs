// The graph namespace that NumberBox (036) and ButtonPanel (020) import; they use no type of it.
// The graph control itself is 041's Agilent.JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl.
namespace AgilentGraph
{
}
