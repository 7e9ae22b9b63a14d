namespace Agilent.IQ.MELDANO
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Xml;

    using System.Diagnostics.CodeAnalysis;

    using Agilent.IQ.MELDANO.Properties;
    using Agilent.IQ.MELDANOHelper;
    using MELDANOWizardManaged;

    /// <summary>
    /// ProductHelper class has functions relevant to Product manipulations
    /// </summary>
    public static class ProductHelper
    {
        /// <summary>
        /// Gets all products which were successfully installed on this machine 
        /// </summary>
        /// <returns>Array of Product objects which were successfully installed</returns>
        /// <exception cref="ProductNotFoundException">If no products were found, exception is thrown</exception>
        public static Product[] GetInstalledProducts()
        {
            // Products come from two sources, legacy config files first and then product folders.
            // A product folder already claimed by a config file is skipped, so no product is added
            // twice.
            Trace.WriteLine("In get products installed");
            List<Product> productList = new List<Product>();
            List<string> folderList = new List<string>();
            Product product = null;

            Trace.WriteLine("Ref Files - Old Process");

            // Check all files in IQConfigFiles directory and create products accordingly
            foreach (string file in Directory.GetFiles(Path.Combine(AppBasePath, @"IQConfigFiles")))
            {
                try
                {
                    // A config whose product is not installed throws ProductNotFoundException. The
                    // exception is only traced, so a single missing product does not stop the scan
                    // of the others.
                    product = Product.NewInstanceFromConfig(file);
                    productList.Add(product);
                    // This records the product folder that the config maps to, which lets the
                    // folder pass below recognise it. It runs only when the product was created
                    // without throwing.
                    folderList.Add(GetFolderNameBasedOnConfig(file));
                }
                catch (ProductNotFoundException pnfe)
                {
                    Trace.WriteLine(pnfe.Message);
                }
            }

            Trace.WriteLine("Ref Files - New Process");

            // Check all the folders in IQProducts directory and create products accordingly
            foreach (string folderName in Directory.GetDirectories(Path.Combine(AppBasePath, @"IQProducts")))
            {
                // The comparison is by exact string. GetFolderNameBasedOnConfig and
                // Directory.GetDirectories have to yield the same spelling of the path, or the
                // product is listed twice.
                if (!folderList.Contains(folderName))
                {
                    try
                    {
                        product = Product.NewInstanceFromFolder(folderName);
                        // NewInstanceFromFolder may return null instead of throwing, so both
                        // outcomes are treated as "not a product".
                        if (product != null)
                        {
                            productList.Add(product);
                        }
                    }
                    catch (ProductNotFoundException pnfe)
                    {
                        Trace.WriteLine(pnfe.Message);
                    }
                }
            }

            // If no products were found, throw exception
            if (productList == null || productList.Count == 0)
            {
                // An empty result is an error and not an empty array, so callers never get zero
                // products.
                throw new ProductNotFoundException(string.Empty, Resources.NoProductInstalled);
            }

            return productList.ToArray();
        }

        /// <summary>
        /// Helper function - Detect if product was installed on this machine
        /// </summary>
        /// <param name="productFile">Config file for the product</param>
        /// <param name="productName">actual product name </param>
        /// <returns>True if product was installed on this machine, false otherwise</returns>
        internal static bool ProductInstalled(string productFile, out string productName)
        {
            productName = string.Empty;
            // The file name given is taken relative to the IQConfigFiles directory under the
            // application base path.
            string file = Path.Combine(AppBasePath, @"IQConfigFiles");
            file = Path.Combine(file, productFile);
            productName = wizard.CheckIfProductInstalled(file);
            // An empty or null name from the wizard means the product is not installed.
            if (string.IsNullOrEmpty(productName))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Helper function - DetectAdds the Reference Files paths to this product by iterating 
        /// through the product directory 
        /// </summary>
        /// <param name="product">produt name</param>
        /// <param name="isOldProduct">IF product is released old product</param>
        /// <returns>Reference file list</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.Int32.Parse(System.String)")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.Int32.ToString")]
        [SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", MessageId = "System.String.ToLower")]
        internal static List<ReferenceFile> GetReferenceFiles(string product, bool isOldProduct)
        {
            // Main files go into refFiles in the order they are found. Service packs and add-ons
            // are held in patchFiles, keyed by numeric Id, and appended at the end in ascending Id
            // order.
            List<ReferenceFile> refFiles = new List<ReferenceFile>();
            SortedDictionary<int, ReferenceFile> patchFiles = new SortedDictionary<int, ReferenceFile>();

            if (isOldProduct)
            {
                // For a legacy product, the wizard supplies reference files directly and null
                // entries are dropped. The config name is then turned into the product folder path
                // so that folder can also be scanned.
                List<ReferenceFile> refFileList = wizard.GetInstalledProductDetails(product);

                if (null != refFileList && refFileList.Count > 0)
                {
                    for (int i = 0; i < refFileList.Count; i++)
                    {
                        if (refFileList[i] != null)
                        {
                            refFiles.Add(refFileList[i]);
                        }
                    }
                }

                product = GetFolderNameBasedOnConfig(product);
            }

            XmlDocument doc = new XmlDocument();
            // A null resolver stops loaded files from pulling in external DTDs or entities.
            doc.XmlResolver = null;
            
            // For each file in product directory - including add-on products
            if (Directory.Exists(product))
            {
                // One XmlDocument is reused for every file. If a load fails, the loop moves on to
                // the next file and does not use the old contents.
                foreach (string file in Directory.GetFiles(product))
                {
                    // Load the temp file and read the file type
                    // If main file, store it in searc file location
                    //// else get the PATCH ID and store it in a dictionary. Sort it based on the ID and iterate through it to give the patch search file path

                    // http://msdn2.microsoft.com/en-us/library/5l5y2b58.aspx
                    try
                    {
                        doc.Load(file);
                    }
                    catch (XmlException xe)
                    {
                        Trace.WriteLine("The document could not be loaded successfully." + xe.Message);
                        continue;
                    }

                    // Load the temp file and read the file type  
                    // If main file, store it in file location list
                    // else get the PATCH ID and store it in a dictionary. Sort it based on the ID and iterate through it to give the patch file path
                    if (doc != null)
                    {
                        if (doc.DocumentElement != null)
                        {
                            try
                            {
                                // A file counts as MAIN if it has any element named after the enum
                                // in upper case. It is checked before the PATCH types, so a file
                                // matching both is treated as MAIN.
                                if (doc.SelectSingleNode("//" + ReferenceFileType.Base.ToString().ToUpper()) != null)
                                {
                                    refFiles.Add(new ReferenceFile(Path.GetFullPath(file)));
                                }
                                else if (doc.SelectSingleNode("//PATCH[@Type='" + ReferenceFileType.MandatoryPatch.ToString().ToLower() + "']" + "[@Id][@Descriptor]") != null)
                                {
                                    // The Type value is the enum name in lower case, and a node
                                    // must also carry Id and Descriptor. The same XPath is
                                    // evaluated a second time here to read the node.
                                    XmlNode node = doc.SelectSingleNode("//PATCH[@Type='" + ReferenceFileType.MandatoryPatch.ToString().ToLower() + "']" + "[@Id][@Descriptor]");
                                    ReferenceFile refPatchFile = new ReferenceFile(Path.GetFullPath(file), ReferenceFileType.MandatoryPatch, node.Attributes["Id"].Value, node.Attributes["Descriptor"].Value);
                                    // Id must parse as an int, or a FormatException escapes
                                    // because only XPathException is caught. A duplicate Id across
                                    // files throws ArgumentException from Add.
                                    patchFiles.Add(int.Parse(node.Attributes["Id"].Value), refPatchFile);
                                }
                                else if (doc.SelectSingleNode("//PATCH[@Type='" + ReferenceFileType.AddOn.ToString().ToLower() + "']" + "[@Id][@Descriptor]") != null)
                                {
                                    XmlNode node = doc.SelectSingleNode("//PATCH[@Type='" + ReferenceFileType.AddOn.ToString().ToLower() + "']" + "[@Id][@Descriptor]");
                                    ReferenceFile refPatchFile = new ReferenceFile(Path.GetFullPath(file), ReferenceFileType.AddOn, node.Attributes["Id"].Value, node.Attributes["Descriptor"].Value);
                                    // Service packs and add-ons share one Id key space, so a
                                    // service pack and an add-on with the same Id collide in this
                                    // dictionary.
                                    patchFiles.Add(int.Parse(node.Attributes["Id"].Value), refPatchFile);
                                }
                            }
                            catch (System.Xml.XPath.XPathException xpe)
                            {
                                Trace.WriteLine("Not a valid xpath: " + xpe.Message);
                            }
                        }
                    }
                }
            }
            
            // Check Add ons 
            string AddOnsFolder = Path.Combine(AppBasePath, @"AddOns");
            // Add-ons listed in AddOns.xml are optional. The step runs only when that file exists,
            // and a malformed file is traced without failing the product.
            if (File.Exists(Path.Combine(AddOnsFolder, @"AddOns.xml")))
            {
                XmlDocument addOnDoc = new XmlDocument();
                addOnDoc.XmlResolver = null;
                try
                {
                    addOnDoc.Load(Path.Combine(AddOnsFolder, @"AddOns.xml"));
                    if (addOnDoc != null)
                    {
                        if (addOnDoc.DocumentElement != null)
                        {
                            XmlNodeList nodeList = null;                            
                            // This matches entries whose product name equals the last path segment
                            // of the product folder and that have an addon_id child. The AddOn
                            // parent must carry both configFile and referenceFile.
                            nodeList = addOnDoc.SelectNodes(".//AddOn[@configFile][@referenceFile]/product[@name='" + System.IO.Path.GetFileName(product) + "'][addon_id]");

                            // For each node in node list, check if the file exists and is installed
                            // If it is installed, add reference file to the list
                            foreach (XmlNode node in nodeList)
                            {
                                XmlNode nAddOn = node.ParentNode;
                                string strProductDependancy = Path.Combine(Path.Combine(AddOnsFolder, @"ConfigFiles"), nAddOn.Attributes["configFile"].Value);
                                if (File.Exists(strProductDependancy))
                                {
                                    // An add-on counts only when its own product, described by its
                                    // config file, is reported as installed.
                                    if (!string.IsNullOrEmpty(wizard.CheckIfProductInstalled(strProductDependancy, false)))
                                    {
                                        strProductDependancy = Path.Combine(Path.Combine(AddOnsFolder, @"ReferenceFiles"), nAddOn.Attributes["referenceFile"].Value);
                                        int addonID;
                                        // An addon_id that cannot be parsed leaves the value at 0,
                                        // and 0 is rejected just below. So 0 is never a valid
                                        // add-on id.
                                        int.TryParse(node.SelectSingleNode(@"addon_id").InnerText, out addonID);
                                        if (addonID != 0 && File.Exists(strProductDependancy))
                                        {
                                            ReferenceFile refPatchFile = new ReferenceFile(strProductDependancy, ReferenceFileType.AddOn, addonID.ToString(), nAddOn.InnerText);
                                            // An Id already found in the product folder wins over
                                            // the same Id from AddOns.xml.
                                            if (!patchFiles.ContainsKey(addonID))
                                            {
                                                patchFiles.Add(addonID, refPatchFile);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (XmlException xmle)
                {
                    Trace.WriteLine(@"Invalid AddOns.xml");
                    Trace.WriteLine(xmle.Message + xmle.StackTrace);
                }
            }

            // SortedDictionary enumerates by ascending Id. For example, Ids 42, 3 and 41 are
            // appended in the order 3, 41, 42, after all MAIN files.
            foreach (ReferenceFile file in patchFiles.Values)
            {
                refFiles.Add(file);
            }

            return refFiles;
        }
        
        /// <summary>
        /// Helper function - Get Product path based on config file name
        /// </summary>
        /// <param name="configFile">config file</param>
        /// <returns>product path</returns>
        internal static string GetFolderNameBasedOnConfig(string configFile)
        {
            string folderName = Path.GetFileNameWithoutExtension(configFile);
            // This assumes the config file name begins with a 7-character prefix. Names shorter
            // than 7 characters throw ArgumentOutOfRangeException.
            folderName = folderName.Remove(0, 7); // removing the prefix at the start
            folderName = Path.Combine(Path.Combine(AppBasePath, @"IQProducts"), folderName);
            return folderName;
        }
        
        #region Members

        /// <summary>
        /// Application base directory path
        /// </summary>
        internal static string AppBasePath = Path.GetDirectoryName(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory));

        /// <summary>
        /// CIQTWizard library reference
        /// </summary>
        private static CIQTWizard wizard = new CIQTWizard();

        #endregion Members
    }
}
