/*
 * Event data that carries only the name of a state machine action.
 */
using System;

namespace Agilent.LabDeviceToolkit
{
    public class FSMActionEventArgs : EventArgs
    {
        public readonly string Name; 
        public FSMActionEventArgs(string name)
        {
            this.Name = name;
        }
    }
}
