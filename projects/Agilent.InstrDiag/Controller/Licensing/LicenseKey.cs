using System;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;

namespace Agilent.InstrDiag.Controller.Licensing
{
    /// <summary>
    /// A licence key as the user enters it. The key's encoding and its check are not part of this
    /// program's sources, so no key can be verified here: every key is refused (KeyIsValid false,
    /// level and product unknown, no allowances), like a licence server that always refuses.
    /// The key text is kept (trimmed, upper case) so that stores can list and remove it.
    /// </summary>
    public class LicenseKey : ILicense
    {
        private readonly string text;

        public LicenseKey(string key)
        {
            text = (key ?? string.Empty).Trim().ToUpperInvariant();
        }

        public bool KeyIsValid => false;

        public ProductNumber KeyProdNumber => ProductNumber.Unknown;

        public ProductLevel KeyProdLevel => ProductLevel.Unknown;

        public int Allowances => 0;

        public DateTime ExpiryDate => DateTime.MinValue;

        public bool HasExpiryDate => false;

        public string Identifier => text;

        public ProductLevel ProductLevel => KeyProdLevel;

        public string Product => KeyProdNumber.ToString();

        public bool Removable => true;

        public bool Valid => KeyIsValid;

        public string LKToString()
        {
            return text;
        }

        public override bool Equals(object obj)
        {
            return obj is LicenseKey other && other.text == text;
        }

        public override int GetHashCode()
        {
            return text.GetHashCode();
        }
    }
}
