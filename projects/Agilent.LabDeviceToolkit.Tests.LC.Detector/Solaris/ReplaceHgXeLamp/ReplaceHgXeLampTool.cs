using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector.Solaris.ReplaceHgXeLamp
{
    /// <summary>
    /// Outside the designer, tab headers shrink to one pixel high and fixed size. In the designer
    /// they stay visible so pages can be edited.
    /// </summary>
    internal class HiddenTabControl : TabControl
    {
        private bool isInDesignMode;

        public HiddenTabControl()
        {
            isInDesignMode = IsInDesignMode();
            if (!isInDesignMode)
            {
                Multiline = false;
                ItemSize = new Size(0, 1);
                SizeMode = TabSizeMode.Fixed;
            }
        }

        protected override void WndProc(ref Message m)
        {
            // This one message is answered with 1 and not passed to the base class; all others are
            // handled normally.
            if (!isInDesignMode && m.Msg == 0x1328 && !isInDesignMode)
            {
                // Disable features of this class by subverting some windows messages.
                m.Result = new IntPtr(1);
            }
            else
            {
                base.WndProc(ref m);
            }
        }
        public bool IsInDesignMode()
        {
            return (LicenseManager.UsageMode == LicenseUsageMode.Designtime) //This is .net 2.0 way and will not work correctly in TestRunner
                   || (this.Site != null && this.Site.DesignMode);          //This is the only way to correctly check design mode in TestRunner
        }
    }

    public class ReplaceHgXeLampTool : LCToolBase
    {
        public ReplaceHgXeLampTool()
            : base()
        {
            // Only module type names that match this pattern get the lamp replacement UI.
            MapModuleTypeNamesToUserControl("7123[AB]", typeof(ReplaceHgXeLampUI));
        }
    }
}
