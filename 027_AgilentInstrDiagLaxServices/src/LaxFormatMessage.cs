namespace Agilent.InstrDiag.Lax.Services
{
    public enum LaxFormatMessageType
    {
        ERROR,
        WARN,
        NOTICE
    }

    /// <summary>
    /// One finding of PackageInfo.Validate: its weight and text.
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
