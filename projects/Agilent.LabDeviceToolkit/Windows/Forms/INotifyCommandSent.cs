/*
 * Lets a control raise an event after sending a command, passing setpoint arguments.
 */
using System;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public interface INotifyCommandSent
    {
         event EventHandler<SetpointEventArgs> CommandSent;
    }
}
