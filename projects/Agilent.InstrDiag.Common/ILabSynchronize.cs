using System;

namespace Agilent.InstrDiag.Common
{
  /// <summary>
  /// Copies a directory between the local disk and a network share, reporting progress and errors
  /// through events rather than return values.
  /// </summary>
  public interface ILabSynchronize
  {
    /// <summary>
    /// Event for progress and state information
    /// </summary>
    event EventHandler<ProgressEventArgs> SyncProgress;

    /// <summary>
    /// Event for error and warnngs
    /// </summary>

    event EventHandler<ErrorEventArgs> ErrorOccured;

    /// <summary>
    /// Upload one directory to a network share
    /// </summary>
    /// <param name="localPath">file or directory to upload</param>
    /// <param name="sharePath">uri to download</param>
    /// <remarks>only directories are now supported</remarks>
    void UploadToShare(string localPath, string sharePath);

    /// <summary>
    /// Download one directory from a network share
    /// </summary>
    /// <param name="localPath">file or directory to be copied</param>
    /// <param name="sharePath">uri to upload</param>
    /// <remarks>only directories are now supported</remarks>
    void DownloadFromShare(string localPath, string sharePath);
  }
}
