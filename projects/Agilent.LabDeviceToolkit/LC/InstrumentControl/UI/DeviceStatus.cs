/*
 * Draws a bordered status box for one device, coloured from its Status and labelled with its
 * localized status text. Assigning Device moves the PropertyChanged subscription to the new device
 * and refreshes at once. Later changes to Status or StatusStringLocalized refresh the box again,
 * and Dispose drops the subscription.
 */
using Agilent.LabDeviceToolkit.IO;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using AgilPaintEventArgs = System.Windows.Forms.PaintEventArgs;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.UI
{
    public class DeviceStatus : UserControl
    {
        private ICL_BaseDevice device;
        /// <summary>
        /// Empty until a device is assigned; it keeps the last text if Device is later set to null.
        /// </summary>
        private String statusString = "";

        public DeviceStatus()
            : base()
        {
        }

        [Browsable(true)]
        public ICL_BaseDevice Device
        {
            get
            {
                return device;
            }
            set
            {
                // The old device is unsubscribed first, so its later changes no longer refresh
                // this control.
                if (device != null)
                {
                    device.PropertyChanged -= device_PropertyChanged;
                }

                device = value;
                // A null device keeps the current colour and text, and nothing is redrawn.
                if (value != null)
                {
                    device.PropertyChanged += device_PropertyChanged;
                    updateStatus();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Removing the handler stops the device's event from holding a reference to this
            // control after disposal.
            if (disposing && device != null)
            {
                device.PropertyChanged -= device_PropertyChanged;
            }
            base.Dispose(disposing);
        }

        protected override void OnPaint(AgilPaintEventArgs e)
        {
            ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, Color.Gray, ButtonBorderStyle.Solid);
            // The text is drawn at (1, 2) in the default font, inside the gray one-pixel border.
            e.Graphics.DrawString(statusString, Control.DefaultFont, Brushes.Black, new PointF(1, 2));
        }

        private void updateStatus()
        {
            // States not listed leave the colour unchanged; Error and Unknown both show red.
            switch (device.Status)
            {
                case LC1100ModuleState.Error:
                    BackColor = AgilentUIColor.StatusRed;
                    break;
                case LC1100ModuleState.Resident:
                    BackColor = AgilentUIColor.AgilentDarkGray;
                    break;
                case LC1100ModuleState.Idle:
                    BackColor = AgilentUIColor.StatusGreen;
                    break;
                case LC1100ModuleState.NotReady:
                    BackColor = AgilentUIColor.StatusYellow;
                    break;
                case LC1100ModuleState.Unknown:
                    BackColor = AgilentUIColor.StatusRed;
                    break;
                case LC1100ModuleState.Measurement:
                    BackColor = AgilentUIColor.StatusBlue;
                    break;
                case LC1100ModuleState.Test:
                    BackColor = AgilentUIColor.StatusMagenta;
                    break;
            }

            var newStatusString = device.StatusStringLocalized;
            // Repaints only when the text changed. A colour change repaints on its own through the
            // BackColor setter.
            if (statusString != newStatusString)
            {
                statusString = newStatusString;
                Invalidate();
            }
        }

        private void device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any other property are ignored.
            if (e.PropertyName == "Status" || e.PropertyName == "StatusStringLocalized")
            {
                updateStatus();
            }
        }
    }
}
