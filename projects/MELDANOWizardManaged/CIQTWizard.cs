/*
 * Reports whether a product described by an INI file is installed, by passing the file to a parser
 * and then returning the product name stored in a dictionary under that file's path. It returns
 * null when parsing fails or the name is empty. It also wraps registry helper calls, turning a
 * zero status into 1 and any other status into 0, and reads the Windows system root from the
 * registry.
 */
using System;
using System.Runtime.InteropServices;
using Agilent.IQ.MELDANOHelper;
using System.Collections.Generic;

namespace MELDANOWizardManaged
{
    public partial class CIQTWizard
    {
        /// <summary>
        /// Keyed by the INI path exactly as the caller passes it, and the default string comparer
        /// is case-sensitive, so differently spelled paths to one file are separate keys.
        /// </summary>
        private readonly Dictionary<string, CProduct> mapProducts = new Dictionary<string, CProduct>();

        private string m_wrkName;
        private string RefFile;
        private string DName;
        private string m_DName;
        private string m_RefFileName;
        private string m_ProductPath;
        private string m_ProductName;
        private CProduct m_CProduct;
        private string m_patchKeyRegPath;
        private string m_patchKeyValue;
        private string[] patchDetails;
        private string[] m_bstrPatchNames;
        private string mbstrPatchValueName;
        private int m_iNoOfPatches;

        /// <summary>
        /// checkForBaseRefFile goes to the parser unchanged; U1 marshalling passes the bool as a
        /// single byte to native callers.
        /// </summary>
        public string CheckIfProductInstalled(string iniFilePath, [MarshalAs(UnmanagedType.U1)] bool checkForBaseRefFile)
        {
            CProduct Product = null;

            if (ParseProductINIFile(iniFilePath, checkForBaseRefFile))
            {
                Product = new CProduct();

                // TryGetValue overwrites Product with the stored entry, or with null when the path
                // has no entry, so the object created above is replaced either way.
                mapProducts.TryGetValue(iniFilePath, out Product);
                
                // A null name and an empty name both give null, so callers get the same result for
                // both.
                if (!String.IsNullOrEmpty(Product.ProductName))
                {
                    return Product.ProductName;
                }
                else
                {
                    return null;
                }
            }
            
            return null;
        }

        /// <summary>
        /// Convenience overload that always asks for the base reference file check.
        /// </summary>
        public string CheckIfProductInstalled(string iniFilePath)
        {
            return CheckIfProductInstalled(iniFilePath, true);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool LaunchReports(string strReportPath)
        {
	        return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool GetieSetupPath(string cStr)
        {
	        return false;
        }

        /// <summary>
        /// m_wrkName is not assigned here, so it keeps its default of null.
        /// </summary>
        public CIQTWizard()
        {
            string empty = "";
            RefFile = empty;
            DName = empty;
            m_DName = empty;
            m_RefFileName = empty;
            m_ProductPath = empty;
            m_patchKeyValue = empty;
            m_patchKeyRegPath = empty;
            m_CProduct = null;
            patchDetails = null;
            m_bstrPatchNames = null;
            mbstrPatchValueName = null;
            m_ProductName = empty;
            m_iNoOfPatches = 0;
        }

        private void GetSectionInfo(string iniFilePath, string sectionName, string keyName, string defaultValue, string value)
        {
        }

        /// <summary>
        /// Converts the null-terminated buffer to a string and inverts the helper's status into a
        /// flag, e.g. status 0 gives 1 and status 2 gives 0.
        /// </summary>
        private unsafe int ProcessKey(char* regKeyPath)
        {
	        return Registry.CheckIfKeyPresent(new string(regKeyPath)) == 0 ? 1 : 0;
        }

        private unsafe int ProcessString(char* strRegKey, char* strKeyValueName)
        {
	        string text = "";
	        // The value read into text is discarded; only the status is used, mapped as in
	        // ProcessKey.
	        return Registry.GetStringValue(new string(strRegKey), new string(strKeyValueName), ref text) == 0 ? 1 : 0;
        }

        private unsafe int IsStringPresent(char* strRegKey, char* strValueName)
        {
	        string text = "";
	        return Registry.GetStringValue(new string(strRegKey), new string(strValueName), ref text) == 0 ? 1 : 0;
        }

        private unsafe int IsRegKeyPresent(char* lpKeyName)
        {
	        return Registry.CheckIfKeyPresent(new string(lpKeyName)) == 0 ? 1 : 0;
        }

        private int LaunchMELDANO(string strConfigID, string strRep)
        {
	        return 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private unsafe bool ModifyPatchKey(char* lpKeyName, char* lpStringName, char* lpKeyData, [MarshalAs(UnmanagedType.U1)] bool bAddEntry)
        {
	        return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool IsOSBeforeXP()
        {
	        return false;
        }

        private string SysGetOSPath()
        {
	        string text = "";
	        // The returned status is ignored; if the helper leaves text untouched, the empty
	        // string is returned.
	        Registry.GetStringValue("Software\\Microsoft\\Windows NT\\CurrentVersion", "SystemRoot", ref text);
	        return text;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool ReadPatchOrderFile(string bstrPatchOrderFileName)
        {
	        return true;
        }
    }
}
