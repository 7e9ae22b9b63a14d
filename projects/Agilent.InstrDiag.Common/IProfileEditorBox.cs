/*
 * Declares one member, Close, which every implementer must provide.
 */
namespace Agilent.InstrDiag.Common
{
    public interface IProfileEditorBox
    {
        void Close();
    }
}
