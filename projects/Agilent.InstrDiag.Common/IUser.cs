using System.Collections.Generic;

namespace Agilent.InstrDiag.Common
{
  /// <summary>
  /// Valid operator who runs the software
  /// </summary>
  public interface IUser
  {
    /// <summary>
    /// Valid user identified by this string
    /// </summary>
    string UserUniqueIdentifier { get; }

    /// <summary>
    /// Full name of the user
    /// </summary>
    string DisplayName { get; }

    /// <summary>
    /// A user always has at least one group identifier, in the local SDLDE case always the REMOTE_DEVICE or LOCAL_DEVICE constants.
    /// </summary>
    IEnumerable<string> GroupIdentifiers { get; }
  }
}
