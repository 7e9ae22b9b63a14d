namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// The states of a module's common state machines, as the driver last saw them in the
	/// module's state events; Unknown until a state event arrived.
	/// </summary>
	public class LC1100CommonStateMachines
	{
		public LC1100ErrorSTM ErrorSTM { get; set; } = LC1100ErrorSTM.Unknown;

		public LC1100ReadySTM ReadySTM { get; set; } = LC1100ReadySTM.Unknown;

		public LC1100TestSTM TestSTM { get; set; } = LC1100TestSTM.Unknown;

		public LC1100RunSTM RunSTM { get; set; } = LC1100RunSTM.Unknown;

		public LC1100AnalysisSTM AnalysisSTM { get; set; } = LC1100AnalysisSTM.Unknown;
	}
}
