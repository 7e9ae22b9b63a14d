/*
 * License key storage that lets callers add and remove individual keys.
 */
namespace Agilent.InstrDiag.Controller.Licensing
{
    public interface IManageableLicenseKeyStorage
    {
        void AddLicenseKey(LicenseKey licKey);
        void RemoveLicenseKey(LicenseKey licKey);
    }
}
