/*
 * Carries the InstrumentType given to its constructor as a read-only payload for instrument add
 * and remove events.
 */
using System;

namespace Agilent.InstrDiag.Data
{
    public class InstrumentEventArgs : EventArgs
    {
        private InstrumentType instrument;

        public InstrumentEventArgs(InstrumentType instrument)
        {
            this.instrument = instrument;
        }

        public InstrumentType Instrument
        {
            get { return instrument; }
        }
    }
}
