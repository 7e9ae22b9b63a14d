namespace Agilent.Licop
{
	/// <summary>
	/// Specifies the outcome of a wait on a <see cref="WaitQueue{T}"/>.
	/// </summary>
	internal enum WaitResult
	{
		/// <summary>
		/// An item was received.
		/// </summary>
		Success,

		/// <summary>
		/// The wait timed out.
		/// </summary>
		Timeout,

		/// <summary>
		/// The wait was aborted.
		/// </summary>
		Abort
	}
}
