/*
 * Carries a ChipCubeErrorEvent to OnError handlers, which read it through Error from inside this
 * assembly only.
 */
using System;

namespace Agilent.LabDeviceToolkit.LC.ChipCube
{
    public class ChipCubeErrorEventArgs : EventArgs
    {
        private ChipCubeErrorEvent mError;

        internal ChipCubeErrorEvent Error
        {
            get
            {
                return mError;
            }
        }

        public ChipCubeErrorEventArgs(ChipCubeErrorEvent error)
        {
            mError = error;
        }
    }
}
