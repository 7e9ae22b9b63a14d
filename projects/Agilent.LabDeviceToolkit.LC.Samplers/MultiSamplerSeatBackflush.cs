namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	using Agilent.LabDeviceToolkit.LC.InstrumentControl;

	//-------------------------------------------------------------------------------------//
	
	/// <summary>
	/// This class implements a LC tool which controls our multi sampler's
	/// seat backflush.
	/// </summary>
	public class MultiSamplerSeatBackflush : LCToolBase
	{
		#region ctor
		/// <summary>
		/// Ctor
		/// </summary>
		public MultiSamplerSeatBackflush()
		{
			//
			// map the supported module types to the user control
			//
			MapModuleTypeNamesToUserControl("7167[AB]|5668|4767|7137A|3167", typeof(MultiSamplerSeatBackflushUI));
		} // ctor
		#endregion
	}
}
