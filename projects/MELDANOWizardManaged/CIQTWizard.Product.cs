using System;
using System.Collections.Generic;
using System.IO;
using Agilent.IQ.MELDANOHelper;

namespace MELDANOWizardManaged
{
    /// <summary>
    /// Reads a product's config file (IQConfigFiles\config_&lt;product&gt;.ini):
    /// <code>
    /// [Product]
    /// Name=Product name
    /// ReferenceFile=base reference file, absolute or relative to the config file's folder
    /// RegistryKey=optional key under HKEY_LOCAL_MACHINE that the product's installer writes
    /// </code>
    /// </summary>
    public partial class CIQTWizard
    {
        /// <summary>What INI.ReadINISection gives for a missing file, section or key.</summary>
        private const string NotInstalled = "NotInstalled";

        /// <summary>
        /// Returns the reference files of the product that a config file describes, read anew, or
        /// null when the file names no installed product.
        /// </summary>
        public List<ReferenceFile> GetInstalledProductDetails(string iniFilePath)
        {
            if (!ParseProductINIFile(iniFilePath, false))
            {
                return null;
            }
            return mapProducts[iniFilePath].ProductInfo;
        }

        /// <summary>
        /// Parses a product's config file and keeps the product under the file's path. False when
        /// the file names no product, the product's registry key is absent, or, when asked, its base
        /// reference file is missing.
        /// </summary>
        private unsafe bool ParseProductINIFile(string iniFilePath, bool checkForBaseRefFile)
        {
            m_ProductName = INI.ReadINISection("Product", "Name", iniFilePath);
            if (m_ProductName == NotInstalled || m_ProductName.Length == 0)
            {
                return false;
            }

            string regKey = INI.ReadINISection("Product", "RegistryKey", iniFilePath);
            if (regKey != NotInstalled)
            {
                fixed (char* key = regKey)
                {
                    if (IsRegKeyPresent(key) == 0)
                    {
                        return false;
                    }
                }
            }

            m_CProduct = new CProduct();
            m_CProduct.ProductName = m_ProductName;
            m_RefFileName = INI.ReadINISection("Product", "ReferenceFile", iniFilePath);
            if (m_RefFileName != NotInstalled)
            {
                string folder = Path.GetDirectoryName(iniFilePath.Replace('\\', Path.DirectorySeparatorChar));
                m_RefFileName = Path.GetFullPath(Path.Combine(folder, m_RefFileName.Replace('\\', Path.DirectorySeparatorChar)));
                m_CProduct.AddRefFile(m_RefFileName, ReferenceFileType.Base, null, null);
            }
            if (checkForBaseRefFile && !File.Exists(m_CProduct.GetBaseReferenceFile()))
            {
                return false;
            }

            mapProducts[iniFilePath] = m_CProduct;
            return true;
        }
    }
}
