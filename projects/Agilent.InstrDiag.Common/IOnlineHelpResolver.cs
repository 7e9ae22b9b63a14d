namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// interface for classes resolving online help links to actuell hhelp url's;
    /// </summary>
    public interface IOnlineHelpResolver
    {
        /// <summary>
        /// online help root Path
        /// </summary>
        string[] HelpSearchPaths { get; }
    }
}
