namespace Agilent.InstrDiag.Common
{
  /// <summary>
  /// Interface for checking whether procedure is of the passed type.
  /// </summary>
  public interface IProcedureType
  {
    /// <summary>
    /// Gets procedure type.
    /// </summary>
    ProcedureTypes ProcedureType { get; }
  }
}
