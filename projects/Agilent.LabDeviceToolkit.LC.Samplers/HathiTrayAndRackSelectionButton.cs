/*
 * A check box drawn as a push button that takes no focus and shows no focus cues, for picking
 * trays and racks. It holds a row, a column and an index, each -1 until code in the same assembly
 * assigns it, plus a unit location. ToString appends whether the button is visible.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class HathiTrayAndRackSelectionButton : CheckBox
    {
        public HathiTrayAndRackSelectionButton()
        {
            this.Appearance = Appearance.Button;
            this.TextAlign = ContentAlignment.MiddleCenter;
            this.Column = -1;
            this.Index = -1;
            this.Row = -1;
            SetStyle(ControlStyles.Selectable, false);
        }
        public int Column { get; internal set; }
        public int Index { get; internal set; }
        public int Row { get; internal set; }
        public HathiDevice.UnitLocation LocationData { get; internal set; }

        protected override bool ShowFocusCues
        {
            get
            {
                return false;
            }
        }

        public override string ToString()
        {
            return base.ToString() + string.Format(" Visible={0}", (this.Visible? "True" : "False"));
        }
    }
}
