/*
 * Groups the styles for a test result display: a header style, a signal plot style, a procedure
 * view style and a named-value view style, plus its own back color. The constructor creates each
 * nested style once and exposes it through a getter-only property, so nested styles are modified
 * in place. Only BackColor has a setter, and it reports a change through the inherited
 * RegisterUpdate.
 */
using System.Drawing;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    public class TestResultStyle : LdtStyleComponent
    {
        private TestResultHeaderStyle _header;
        private SignalPlotStyle _signalPlot;
        private ProcedureViewStyle _procedureView;
        private NamedValueViewStyle _namedValueView;
        private Color _backColor;

        public TestResultStyle()
        {
            _header = new TestResultHeaderStyle();
            // Starts transparent. Because Color equality includes how the color was created, a
            // FromArgb equivalent still counts as a change.
            _backColor = Color.Transparent;
            _signalPlot = new SignalPlotStyle();
            _procedureView = new ProcedureViewStyle();
            _namedValueView = new NamedValueViewStyle();
        }

        public TestResultHeaderStyle Header
        {
            get
            {
                return _header;
            }
        }

        public Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                if (value != _backColor)
                {
                    _backColor = value;
                    RegisterUpdate("BackColor");
                }
            }
        }

        public ProcedureViewStyle ProcedureView
        {
            get
            {
                return _procedureView;
            }
        }

        public NamedValueViewStyle NamedValueView
        {
            get
            {
                return _namedValueView;
            }
        }

        public SignalPlotStyle SignalPlot
        {
            get
            {
                return _signalPlot;
            }
        }
    }
}
