using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.UIShared;

namespace Agilent.InstrDiag.UIControls
{
    /// <summary>
    /// ProfileEditorBox implementation.<br/>
    /// Wrapper class for clients of <seealso cref="IProfileEditorBox"/>.<br/>
    /// Will just delegate to OverlayWindow controller such as <seealso cref="Close"/>.
    /// </summary>
    /// <inheritdoc/>
    public class ProfileEditorBox : IProfileEditorBox
    {
        private OverlayWindow olw;
        public ProfileEditorBox(OverlayWindow olw)
        {
            this.olw = olw;
        }
        /// <summary>
        /// Always closes the wrapped overlay through ForceClose, so an overlay must be given to the
        /// constructor.
        /// </summary>
        public void Close()
        {
            olw.ForceClose();
        }
    }
}
