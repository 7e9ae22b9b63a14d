using System;
using System.Linq;

namespace Agilent.InstrDiag.UI
{
	/// <summary>
	/// <see cref="ErrorWrapperException"/> equivalent originaly defined in
	/// Agilent.LabDevice.Common.Kernel.DeviceTestManagement.Implementation.ErrorHandling,
	/// but missing from the API.
	/// The LDT is not publishing any exceptions, therefore we create one
	/// to state the source of the exception corrently. (As of LDT 3.9.0.0 -
	/// Monday, December 12, 2016)
	/// </summary>
	public class LDTErrorWrapperException : Exception
	{
		/// <summary>
		/// Source is set so this exception names where it was produced.
		/// </summary>
		public LDTErrorWrapperException(string msg): base(msg) 
		{
			Source = "Agilent.InstrDiag.Generated";
		}
	}
}
