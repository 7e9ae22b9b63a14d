namespace Agilent.InstrDiag.Lax.Services
{
    /// <summary>
    /// Severity of a <see cref="LaxFormatMessage"/>.
    /// </summary>
    public enum LaxFormatMessageType
    {
        NOTICE,
        WARN,
        ERROR
    }

    /// <summary>
    /// One finding of <see cref="PackageInfo.Validate"/>: what is improper in a package.
    /// </summary>
    public class LaxFormatMessage
    {
        public LaxFormatMessage(LaxFormatMessageType type, string message)
        {
            Type = type;
            Message = message;
        }

        public LaxFormatMessageType Type { get; private set; }

        public string Message { get; private set; }
    }
}
