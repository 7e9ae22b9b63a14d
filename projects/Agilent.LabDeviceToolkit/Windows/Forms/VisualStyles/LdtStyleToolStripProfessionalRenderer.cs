/*
 * Paints tool strips from a ToolStripStyle: item text gets the style's color and font, and the
 * background gets a four-stop gradient. The constructor subscribes to StyleChanged and only
 * Dispose removes that subscription, so a renderer dropped without Dispose stays referenced by the
 * style.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles {
    internal class LdtStyleToolStripProfessionalRenderer : ToolStripProfessionalRenderer, IDisposable {
        ToolStripStyle _toolStripStyle;

        /// <summary>
        /// Unlike the color table, this reads RoundedEdges at once, so a null style throws here.
        /// </summary>
        public LdtStyleToolStripProfessionalRenderer(ToolStripStyle toolStripStyle) : base(new LdtStyleProfessionalColorTable(toolStripStyle)) {
            _toolStripStyle = toolStripStyle;
            RoundedEdges = _toolStripStyle.RoundedEdges;

            _toolStripStyle.StyleChanged += _toolStripStyle_StyleChanged;
        }

        private void _toolStripStyle_StyleChanged(object sender, StyleChangedEventArgs e) {
            // Only RoundedEdges is cached on the renderer; other properties are read at each
            // paint, so other names in the list need no action.
            if (e.PropertyNameList.Contains("RoundedEdges")) {
            	if (_toolStripStyle.RoundedEdges == true)
            		RoundedEdges = true;
            	else
            		RoundedEdges = false;
            }
        }

        /// <summary>
        /// Text color and font of the items.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e) {
            e.TextColor = _toolStripStyle.TextColor;
            e.TextFont = _toolStripStyle.TextFont;

            base.OnRenderItemText(e);
        }

        /// <summary>
        /// Painting the toolbar background with a gradient.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e) {
            // The orange and yellow passed here are replaced by InterpolationColors below.
            LinearGradientBrush gb = new LinearGradientBrush(e.AffectedBounds, Color.Orange, Color.Yellow, LinearGradientMode.Vertical);
            var colors = new Color[] {
                                _toolStripStyle.ToolStripGradientBegin,
                                _toolStripStyle.ToolStripGradientMiddle,
                                _toolStripStyle.ToolStripGradientMiddleEnd,
                                _toolStripStyle.ToolStripGradientEnd
                            };
            // Begin fades to middle over the top 40 percent, then switches hard to middle end
            // fading to end: on a 25 pixel strip the step is at 10 pixels.
            var pos = new float[] { 0.0f, 0.4f, 0.4f, 1.0f };

            ColorBlend cb = new ColorBlend(4);
            cb.Colors = colors;
            cb.Positions = pos;

            gb.InterpolationColors = cb;

            // Fills the whole clip area, while the gradient spans the strip bounds rather than
            // the region being repainted.
            e.Graphics.FillRectangle(gb, e.Graphics.ClipBounds);
            gb.Dispose();
        }

        public void Dispose() {
            _toolStripStyle.StyleChanged -= _toolStripStyle_StyleChanged;
        }
    }
}
