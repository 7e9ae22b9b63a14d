/*
 * Maps each TESTSTATUS value to its display text, read from the Strings resources on every call.
 */
namespace Agilent.LabDeviceToolkit.Xml {
  public static class TestsetEnumConverter {
    public static string ToString(TESTSTATUS testStatus) {
      switch (testStatus) {
      case TESTSTATUS.NotSet:
        return Strings.NoResultsAvailable;
      case TESTSTATUS.Running:
        return Strings.Running;
      case TESTSTATUS.Passed:
        return Strings.Passed;
      case TESTSTATUS.Done:
        return Strings.Done;
      case TESTSTATUS.Failed:
        return Strings.Failed;
      case TESTSTATUS.AbortedbySystem:
        return Strings.AbortedBySystem;
      case TESTSTATUS.AbortedbyUser:
        return Strings.AbortedByUser;
      // Any value not listed above falls back to the same no-results text that NotSet returns.
      default:
        return Strings.NoResultsAvailable;
      }
    }
  }
}
