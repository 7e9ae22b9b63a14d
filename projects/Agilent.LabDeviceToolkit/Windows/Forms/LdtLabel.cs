/*
 * A label whose painting is delegated to pluggable background and text renderers. When none is
 * assigned, it falls back to a solid fill in BackColor and the shared standard text renderer.
 */
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
  public class LdtLabel : Label
  {
    private IBackgroundRenderer _backgroundRenderer;
    private ITextRenderer _textRenderer;

    public LdtLabel()
    {
    }

    public IBackgroundRenderer BackgroundRenderer
    {
      get { return _backgroundRenderer; }
      set { _backgroundRenderer = value; }
    }

    public ITextRenderer TextRenderer
    {
      get { return _textRenderer; }
      set { _textRenderer = value; }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      var textRenderer = GetTextRenderer();
      // base.OnPaint is not called, so the renderer alone draws the text, using the label's own
      // font, colour and alignment.
      textRenderer.Render(ClientRectangle, Text, Font, ForeColor, TextAlign, e.Graphics);
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
      base.OnPaintBackground(e);
      var backgroundRenderer = GetBackgroundRenderer();
      // Runs after the base background painting, so the renderer paints over it.
      backgroundRenderer.Render(ClientRectangle, e.ClipRectangle, 0, e.Graphics);
    }

    private IBackgroundRenderer GetBackgroundRenderer()
    {
      // A new solid renderer is built on each call, so it always reflects the current BackColor.
      return _backgroundRenderer != null ?
          _backgroundRenderer :
          new SolidColorBackgroundRenderer(BackColor);
    }

    private ITextRenderer GetTextRenderer()
    {
      return _textRenderer != null ?
        _textRenderer :
        StandardTextRenderer.Instance;
    }
  }
}
