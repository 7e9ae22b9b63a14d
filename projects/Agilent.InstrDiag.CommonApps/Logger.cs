namespace Agilent.InstrDiag.CommonApps
{
    /// <summary>
    /// Receives the trace lines of the box-world game.
    /// </summary>
    public delegate void Logger(string log);
}
