/*
 * Carries a ChipCubeStateEvent to OnStateChange handlers, which read it through State from inside
 * this assembly only.
 */
using System;

namespace Agilent.LabDeviceToolkit.LC.ChipCube
{
    public class ChipCubeStateEventArgs : EventArgs
    {
        private ChipCubeStateEvent mState;

        internal ChipCubeStateEvent State
        {
            get
            {
                return mState;
            }
        }

        public ChipCubeStateEventArgs(ChipCubeStateEvent state)
        {
            mState = state;
        }
    }
}
