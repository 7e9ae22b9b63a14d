namespace Agilent.InstrDiag.Common
{
  /// <summary>
  /// An interface exposed to signal the ability of objects to "declare" what paths they 
  /// use for help.  This implements "help joining", where a method will try all available
  /// paths.
  /// </summary>
  public interface IOnlineHelpResolver
  {
    /// <summary>
    /// An array of paths relative to application startup where different help files are 
    /// expected to be locatable.
    /// </summary>
    string[] HelpSearchPaths
    {
      // OnlineHelp.ShowHelp tries these paths in order and stops at the first that finds a file.
      get;
    }
  }
}
