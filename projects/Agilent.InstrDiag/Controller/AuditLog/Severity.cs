/*
 * Ranks audit log entries from VERBOSE to IMPORTANT, valued 0 through 3.
 */
namespace Agilent.InstrDiag.Controller.AuditLog
{
    public enum Severity
    {
        VERBOSE,
        INFO,
        WARNING,
        IMPORTANT
    }
}
