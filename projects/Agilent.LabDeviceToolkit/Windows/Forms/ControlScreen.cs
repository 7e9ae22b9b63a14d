/*
 * Declares one delegate for state-change notifications that carry plain EventArgs.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Reflection.Emit;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public delegate void StateChangedEventHandler(object sender, EventArgs e);
}
