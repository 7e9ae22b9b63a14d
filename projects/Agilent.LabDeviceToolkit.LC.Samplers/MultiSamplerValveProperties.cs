using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// How a multisampler's injection valve is plumbed for the seat backflush: what ports 1, 4 and
    /// 6 are connected to, shown as the valve picture with a label at each port.
    /// </summary>
    public static class MultiSamplerValveProperties
    {
        public enum Style
        {
            /// <summary>Normal operation: pump at port 1, waste at port 4, column at port 6.</summary>
            Port1PumpPort4WastePort6Column,
            /// <summary>Pump at port 1, waste at port 4 and port 6 to waste.</summary>
            Port1PumpPort4WastePort6Waste,
            /// <summary>Backflush: pump at port 4, port 6 to waste.</summary>
            Port4PumpPort6Waste
        }

        /// <summary>Shows the valve picture of a style and names what each port is connected to.</summary>
        public static void ApplyStyle(Style style, PictureBox pictureBox, Label port1Label, Label port4Label, Label port6Label)
        {
            switch (style)
            {
                case Style.Port1PumpPort4WastePort6Column:
                    pictureBox.Image = Images.SBStandardConfiguration;
                    port1Label.Text = Strings.ValvePortPump;
                    port4Label.Text = Strings.ValvePortWaste;
                    port6Label.Text = Strings.ValvePortColumn;
                    break;
                case Style.Port1PumpPort4WastePort6Waste:
                    pictureBox.Image = Images.SBStandardConfigurationPort6AtWaste;
                    port1Label.Text = Strings.ValvePortPump;
                    port4Label.Text = Strings.ValvePortWaste;
                    port6Label.Text = Strings.ValvePortWaste;
                    break;
                case Style.Port4PumpPort6Waste:
                    pictureBox.Image = Images.SBSeatBackflushConfiguration;
                    port1Label.Text = string.Empty;
                    port4Label.Text = Strings.ValvePortPump;
                    port6Label.Text = Strings.ValvePortWaste;
                    break;
            }
        }
    }
}
