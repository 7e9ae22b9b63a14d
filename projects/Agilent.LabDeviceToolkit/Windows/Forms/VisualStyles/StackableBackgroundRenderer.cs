/*
 * Combines several IBackgroundRenderer instances into one by calling each in turn over the same
 * area.
 */
using System.Drawing;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    public class StackableBackgroundRenderer : IBackgroundRenderer
    {
        private BackgroundRendererCollection _renderers;

        public StackableBackgroundRenderer()
        {
            _renderers = new BackgroundRendererCollection();
        }

        public BackgroundRendererCollection Renderers
        {
            get { return _renderers; }
        }

        #region IBackgroundRendered Members

        public void Render(Rectangle controlArea, Rectangle drawArea, int topOffset, Graphics surface)
        {
            // Renderers run in collection order, so later ones paint over earlier ones, and an
            // empty collection paints nothing.
            foreach (IBackgroundRenderer renderer in _renderers)
            {
                renderer.Render(controlArea, drawArea, topOffset, surface);
            }
        }

        #endregion
    }
}
