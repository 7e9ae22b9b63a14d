/*
 * Declares device license statuses, numbered from 1, and license key actions.
 */
namespace Agilent.InstrDiag.DBData
{
    using SQLite;

    public enum DeviceLicenseStatus
    {
        Managed = 1,
        Removed = 2,
        MissingLicense = 3
    }

    /// <summary>
    /// Stored in SQLite by name rather than as integers.
    /// </summary>
    [StoreAsText]
    public enum LicenseKeyAction
    {
        Add,
        Remove
    }
}
