using System;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// A class indicating that bulk modifications to the components collection are about to begin.
	/// </summary>
	[Serializable()]
	public class ComponentsCollectionEventArgs : EventArgs
	{
		private IInstrument _instrument;

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentsCollectionEventArgs"/> class.
		/// </summary>
		/// <param name="instrument">The instrument whose collection is about to be modified.</param>
		public ComponentsCollectionEventArgs(IInstrument instrument)
		{
			// Only the constructor rejects null; the setter accepts any value, including null.
			if(instrument == null) { throw new ArgumentNullException("instrument"); }
			_instrument = instrument;
		}

		/// <summary>
		/// The instrument whose collection is about to be modified.
		/// </summary>
		public IInstrument Instrument
		{
			get { return _instrument; }
			set { _instrument = value; }
		}
	}
}
