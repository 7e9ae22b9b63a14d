/*
 * Draws a header strip whose look comes entirely from an LdtVisualStyle. The strip has a
 * background that a tint can overlay or replace, left-aligned text, an optional transition band
 * beneath it chosen by Mode, and an optional image. Height is always derived as the header height
 * (zero when the header is disabled) plus the transition height (zero when transitions are off).
 * The TransitionEnabled and HeaderEnabled setters, ApplyVisualStyle and style-change notifications
 * each recompute it. ApplyVisualStyle swaps the StyleChanged subscription, so style edits resize
 * and repaint the control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Drawing;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
  [DefaultProperty("Text")]
  public class LdtGlobalHeader : UserControl, ILdtVisualStyleSupport
  {
    private LdtVisualStyle _visualStyle;
    /// <summary>
    /// When non-null, this image replaces the style's header image in the Image getter and in
    /// painting.
    /// </summary>
    private Image _overridenImage;

    /// <summary>
    /// Null means the transition band follows the current transition style's Visible flag; a value
    /// set through TransitionEnabled overrides the style.
    /// </summary>
    private bool? _transitionEnabled;
    private bool _headerEnabled;
    private LdtGlobalHeaderMode _mode;

    private bool _tintEnabled;
    private Color _tintBeginColor;
    private Color _tintEndColor;

    /// <summary>
    /// ApplyVisualStyle needs _headerEnabled already true, because it sizes the control from that
    /// flag. For example, a header height of 40 and a visible transition of 8 give a height of 48.
    /// </summary>
    public LdtGlobalHeader()
    {
      _headerEnabled = true;
      ApplyVisualStyle(LdtClassicVisualStyleFactory.Create());
      DoubleBuffered = true;
      _tintEndColor = Color.Transparent;
      _tintBeginColor = Color.Transparent;
    }

    public bool TintEnabled
    {
      get { return _tintEnabled; }
      set
      {
        if (_tintEnabled != value)
        {
          _tintEnabled = value;
        }
      }
    }

    public Color TintBeginColor
    {
      get { return _tintBeginColor; }
      set
      {
        if (_tintBeginColor != value)
        {
          _tintBeginColor = value;
        }
      }
    }

    public Color TintEndColor
    {
      get { return _tintEndColor; }
      set
      {
        if (_tintEndColor != value)
        {
          _tintEndColor = value;
        }
      }
    }

    [Browsable(true)]
    [Category("Appearance")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public new string Text
    {
      get { return base.Text; }
      set { base.Text = value; }
    }

    [Browsable(true)]
    [Category("Appearance")]
    public LdtGlobalHeaderMode Mode
    {
      get { return _mode; }
      set { _mode = value; }
    }

    [Browsable(true)]
    [Category("Appearance")]
    public Image Image
    {
      get { return _overridenImage != null ? _overridenImage : _visualStyle.Header.Image; }
      set { _overridenImage = value; }
    }

    [Browsable(false)]
    public Size ImageSize => _visualStyle.Header.ImageSize;

    [Browsable(false)]
    public ImageLayout ImageLayout => _visualStyle.Header.ImageLayout;

    [Browsable(false)]
    public Point ImagePosition => _visualStyle.Header.ImagePosition;

    /// <summary>
    /// Exposes the style's renderer; OnPaint reads the style directly, so this value is
    /// informational only.
    /// </summary>
    public IBackgroundRenderer Background => _visualStyle.Header.BackgroundRenderer;

    public bool TransitionEnabled
    {
      get
      {
        // GetTransitionStyle yields null for modes outside Configuration, Test and Viewer.
        var transitionStyle = GetTransitionStyle();
        return _transitionEnabled.HasValue ? _transitionEnabled.Value : transitionStyle.Visible;
      }
      set
      {
        // The getter is read again on the next line, so the stored override decides whether the
        // transition height is added.
        _transitionEnabled = value;
        Height = (_headerEnabled ? _visualStyle.Header.Height : 0) +
                 (TransitionEnabled ? GetTransitionStyle().Height : 0);
      }
    }

    [Browsable(true)]
    [Category("Appearance")]
    [DefaultValue(true)]
    public bool HeaderEnabled
    {
      get { return _headerEnabled; }
      set
      {
        // With the header off and the transition on, the height drops to the transition height
        // alone, for example 8.
        _headerEnabled = value;
        Height = (_headerEnabled ? _visualStyle.Header.Height : 0) +
                 (TransitionEnabled ? GetTransitionStyle().Height : 0);
      }
    }

    /// <summary>
    /// This override and the three that follow ignore assignments and return empty values, because
    /// all colours and images come from the visual style.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override Color BackColor
    {
      get
      {
        return default(Color);
      }
      set
      {
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override Image BackgroundImage
    {
      get
      {
        return null;
      }
      set
      {
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override ImageLayout BackgroundImageLayout
    {
      get
      {
        return ImageLayout.None;
      }
      set
      {
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override Color ForeColor
    {
      get
      {
        return default(Color);
      }
      set
      {
      }
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      // Refresh repaints synchronously because the header/transition split depends on the whole
      // client height.
      Refresh();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      var transitionStyle = GetTransitionStyle();

      var headerRectangle = ClientRectangle;
      // The header occupies whatever is left above the transition band. For example, a client
      // height of 48 with a transition of 8 leaves a header of 40.
      headerRectangle.Height -= TransitionEnabled ? transitionStyle.Height : 0;

      var headerEmpty = headerRectangle.IsEmpty;

      if (!headerEmpty && _visualStyle.Header.BackgroundRenderer != null)
      {
        // The plain background is skipped only when tinting is on, the style allows it and the
        // tint does not eclipse. In that case the tint stands in for the background.
        if (!_tintEnabled || (_tintEnabled && !_visualStyle.Header.TintAllowed) ||
            (_tintEnabled && _visualStyle.Header.TintAllowed && _visualStyle.Header.TintEclipses))
        {
          _visualStyle.Header.BackgroundRenderer.Render(headerRectangle, e.ClipRectangle, 0, e.Graphics);
        }
      }

      if (!headerEmpty && _tintEnabled && _visualStyle.Header.TintAllowed && _visualStyle.Header.TintProvider != null)
      {
        // The provider builds a renderer from the two tint colours; its result is used without a
        // null check.
        var tintBackgroundRenderer =
          _visualStyle.Header.TintProvider(_tintBeginColor, _tintEndColor);
        tintBackgroundRenderer.Render(headerRectangle, e.ClipRectangle, 0, e.Graphics);
      }

      if (!headerEmpty)
      {
        var textRectangle = headerRectangle;
        // Only X moves; Y, width and height stay those of the header rectangle, and the text is
        // vertically centred within it.
        textRectangle.X = _visualStyle.Header.TextLeftPosition;
        var font = _visualStyle.Header.Font != null ? _visualStyle.Header.Font : SystemFonts.DefaultFont;
        var defaultForeColor = _visualStyle.Header.ForeColor;
        var foreColor = _visualStyle.Header.ForeColor;
        // Text is drawn only when a background renderer exists. The style's text renderer is used
        // if present, otherwise the shared standard renderer.
        if (_visualStyle.Header.BackgroundRenderer != null && _visualStyle.Header.TextRenderer != null)
        {
          _visualStyle.Header.TextRenderer.Render(textRectangle, Text, font, foreColor, ContentAlignment.MiddleLeft, e.Graphics);
        }
        else if (_visualStyle.Header.BackgroundRenderer != null)
        {
          StandardTextRenderer.Instance.Render(textRectangle, Text, font, foreColor, ContentAlignment.MiddleLeft, e.Graphics);
        }
      }

      if (TransitionEnabled)
      {
        // The offset passed to the renderers is where the band begins: 0 when no header area
        // remains, otherwise the header height.
        var lastBottom = headerEmpty ? 0 : headerRectangle.Height;
        var transitionRectangle = ClientRectangle;
        transitionRectangle.Height = TransitionEnabled ? transitionStyle.Height : 0;
        var location = headerRectangle.Location;
        // The band starts directly below the header, for example at y=40 with a height of 8.
        transitionRectangle.Location = new Point(location.X, headerRectangle.Height);

        // Both renderers receive the full client rectangle but are limited to this clip, so they
        // only touch the band.
        var effectiveClip = Rectangle.Intersect(transitionRectangle, e.ClipRectangle);
        var globalBackroundRenderer = new SolidColorBackgroundRenderer(_visualStyle.Global.BackColor);
        // The global back colour is laid down first, so a partly transparent transition renderer
        // shows it through.
        globalBackroundRenderer.Render(ClientRectangle, effectiveClip, lastBottom, e.Graphics);
        if (transitionStyle.Renderer != null)
        {
          transitionStyle.Renderer.Render(ClientRectangle, effectiveClip, lastBottom, e.Graphics);
        }
      }

      // Goes through the Image property so an overriding image takes precedence over the style's
      // image.
      var image = Image;
      if (image == null)
      {
        return;
      }

      switch (_visualStyle.Header.ImageLayout)
      {
        case ImageLayout.None:
          e.Graphics.DrawImageUnscaledAndClipped(
            image,
            new Rectangle(_visualStyle.Header.ImagePosition, _visualStyle.Header.ImageSize)
            );
          break;
        case ImageLayout.Stretch:
          e.Graphics.DrawImage(
            image,
            new Rectangle(_visualStyle.Header.ImagePosition, _visualStyle.Header.ImageSize)
            );
          break;
        case ImageLayout.Center:
          {
            // If the box is larger than the image, half the excess offsets the image. For example,
            // a 32x32 box and a 20x24 image give offsets 6 and 4 and a 20x24 target. If the image
            // is larger, the excess counts as 0 and the image is clipped to the box.
            var deltaWidth = _visualStyle.Header.ImageSize.Width - image.Width;
            var reducedWidth = deltaWidth <= 0 ? 0 : deltaWidth;
            var offsetx = reducedWidth > 0 ? reducedWidth / 2 : 0;

            var deltaHeight = _visualStyle.Header.ImageSize.Height - image.Height;
            var reducedHeight = deltaHeight <= 0 ? 0 : deltaHeight;
            var offsety = reducedHeight > 0 ? reducedHeight / 2 : 0;
            e.Graphics.DrawImageUnscaledAndClipped(
              image,
              new Rectangle(
                _visualStyle.Header.ImagePosition.X + offsetx,
                _visualStyle.Header.ImagePosition.Y + offsety,
                _visualStyle.Header.ImageSize.Width - reducedWidth,
                _visualStyle.Header.ImageSize.Height - reducedHeight
              ));
          }
          break;
        case ImageLayout.Tile:
          break;
      }
    }

    protected override void OnTextChanged(EventArgs e)
    {
      base.OnTextChanged(e);
      // Repaints immediately so the new text appears without waiting for a queued paint.
      Refresh();
    }

    private void OnThemeStyleChanged(object sender, StyleChangedEventArgs e)
    {
      // Height is recomputed only when the header style reports a Height change; visibility and
      // repaint follow any style change.
      if (e.StyleComponent is HeaderStyle && e.PropertyNames.Contains("Height"))
      {
        // Same size calculation as the other setters: header height plus transition height.
        Height = (_headerEnabled ? _visualStyle.Header.Height : 0) +
                 (TransitionEnabled ? GetTransitionStyle().Height : 0);
      }

      Visible = _visualStyle.Header.Visible;
      Refresh();
    }

    public LdtVisualStyle VisualStyle => _visualStyle;

    public void ApplyVisualStyle(LdtVisualStyle visualStyle)
    {
      if (visualStyle == null)
      {
        throw new ArgumentNullException("visualStyle");
      }

      // The old style is detached first so its later changes no longer resize or repaint this
      // control.
      if (_visualStyle != null)
      {
        _visualStyle.StyleChanged -= OnThemeStyleChanged;
      }

      _visualStyle = visualStyle;

      var transitionStyle = GetTransitionStyle();

      Height = (_headerEnabled ? _visualStyle.Header.Height : 0) +
      (TransitionEnabled ? transitionStyle.Height : 0);
      Visible = _visualStyle.Header.Visible;
      Refresh();

      // The handler reads the field when the control is disposed, so it detaches whichever style
      // is current at that time.
      Disposed += delegate
      {
        if (_visualStyle != null)
        {
          _visualStyle.StyleChanged -= OnThemeStyleChanged;
        }
      };

      // Subscribing last means no notification can arrive while the height and visibility are
      // still being set.
      _visualStyle.StyleChanged += OnThemeStyleChanged;
    }

    private HeaderTransitionStyle GetTransitionStyle()
    {
      // The transition band's style depends on the current Mode; any other mode value yields null.
      switch (_mode)
      {
        case LdtGlobalHeaderMode.Configuration:
          return _visualStyle.Header.ConfigurationTransition;
        case LdtGlobalHeaderMode.Test:
          return _visualStyle.Header.TestTransition;
        case LdtGlobalHeaderMode.Viewer:
          return _visualStyle.Header.ViewerTransition;
      }

      return null;
    }
  }
}
