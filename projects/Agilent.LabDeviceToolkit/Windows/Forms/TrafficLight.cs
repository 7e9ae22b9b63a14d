/*
 * A user control whose only setup is designer initialization: name, font scaling and a 58 by 233
 * size.
 */
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public partial class TrafficLight : UserControl
    {
        public TrafficLight()
        {
            InitializeComponent();
        }
    }
}
