/*
 * Event data holding a boolean that a handler can read and overwrite to report its answer.
 */
using System;

namespace Agilent.InstrDiag
{
	public class CanChangeEventArgs : EventArgs
	{
		private bool canChange;

		public bool CanChange
		{
			get { return canChange; }
			set { canChange = value; }
		}

		public CanChangeEventArgs(bool canChange)
		{
			this.canChange = canChange;
		}
    }
}
