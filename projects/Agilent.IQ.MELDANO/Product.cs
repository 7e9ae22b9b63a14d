using System;
using System.Collections.Generic;
using System.IO;

namespace Agilent.IQ.MELDANO
{
    /// <summary>
    /// Represents the important iformation about a product i.e the unique name and the config file path
    /// </summary>
    public class Product
    {

        private string pName;
        private string pFile;
        private String reportName;
        private string reportFolder;
        private ProductType type = ProductType.Old;

    
        internal enum ProductType { Old,New} ;

        private List<Agilent.IQ.MELDANOHelper.ReferenceFile> refFiles = new List<Agilent.IQ.MELDANOHelper.ReferenceFile>();

        internal List<Agilent.IQ.MELDANOHelper.ReferenceFile> ReferenceFiles
        {
            get {
                return refFiles;
            }
        }



        /// <summary>
        /// Product specific constructor
        /// </summary>
        /// <param name="productFile">Product Config file name with complete path</param>
        /// <param name="productName">Product name as read from the config file</param>
        private Product(string productFile, string productName)
        {
            pFile = productFile;
            pName = productName;
        }


        /// <summary>
        /// Public static method used to create a new instance of the product.
        /// The passed product name is looked up in the IQConfigFiles folder
        /// and it further parses the config file to find out the name of the product
        /// </summary>
        /// <param name="product">The product's config file</param>
        /// <returns>Product instance</returns>
        public static Product NewInstance(string product)
        {
            // The config file name is built from the product key, e.g. "ABC" becomes
            // IQConfigFiles\config_ABC.ini under the application base path.
            string checkFile = System.IO.Path.Combine(ProductHelper.AppBasePath, @"IQConfigFiles\config_" + product + ".ini");
            Product rProduct = null;
            // A product that is missing from its config file is only traced here, so the lookup
            // can fall back to the product folder.
            try
            {
                rProduct = NewInstanceFromConfig(checkFile);
            }
            catch (ProductNotFoundException ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
            //If the product in config file is not found go and try to find the product from
            //the IQ products folder.
            if (rProduct == null)
            {
                // The fallback expects a folder named after the same product key under IQProducts.
                string productFolder = System.IO.Path.Combine(ProductHelper.AppBasePath, @"IQProducts\" + product);
                if (Directory.Exists(productFolder))
                {
                    try
                    {
                        rProduct = NewInstanceFromFolder(productFolder);
                    }
                    catch (ProductNotFoundException ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex.Message);
                        throw new ProductNotFoundException(product, Properties.Resources.MissingProductBaseRefFile);
                    }
                }
                else
                {
                    throw new ProductNotFoundException(product, Properties.Resources.MissingProductDir);
                }
            }
            return rProduct;

        }

        /// <summary>
        /// Create a new product instance from product config file.
        /// </summary>
        /// <param name="productConfigFile">Product config file.</param>
        /// <returns>Product object</returns>
        internal static Product NewInstanceFromConfig(string productConfigFile)
        {
            Product rProduct = null;
            string productName;
            // productName is filled from the config file and becomes the product's Name.
            if (ProductHelper.ProductInstalled(productConfigFile,out productName))
            {
                rProduct = new Product(productConfigFile, productName);
                rProduct.type = ProductType.Old;
                rProduct.reportFolder = GetReportsFolder(rProduct);
            }
            else
            {
                // The exception carries the folder name derived from the config file, not the
                // config path itself.
                throw new ProductNotFoundException(ProductHelper.GetFolderNameBasedOnConfig(productConfigFile),Properties.Resources.MissingProductInConfig);
            }
            return rProduct;
        }

        
        /// <summary>
        /// Checks if the product is passed via a folder path and the folder contains the reference file
        /// </summary>
        /// <param name="productFolder">IQ Product folder.</param>
        /// <returns>Product object.</returns>
        internal static Product NewInstanceFromFolder(string productFolder)
        {
            Product rProduct = null;
            List<Agilent.IQ.MELDANOHelper.ReferenceFile> refFilesLocal = ProductHelper.GetReferenceFiles(productFolder, false);
            // One PDF is enough to accept the folder; the whole list, including non-PDF files, is
            // kept as the reference files.
            foreach (Agilent.IQ.MELDANOHelper.ReferenceFile reff in refFilesLocal)
            {
                if (reff.FileType == Agilent.IQ.MELDANOHelper.ReferenceFileType.Base)
                {
                    //we have got our reference file
                    rProduct = new Product(productFolder, Path.GetFileName(productFolder));
                    rProduct.refFiles = refFilesLocal;
                    rProduct.type = ProductType.New;
                    rProduct.reportFolder = GetReportsFolder(rProduct);
                    break;
                }
            }
            if (rProduct == null)
            {
                throw new ProductNotFoundException(productFolder, Properties.Resources.MissingProductBaseRefFile);
            }
            return rProduct;
        }

        /// <summary>
        /// Returns IQProducts\&lt;folder&gt;\Reports under the application base path, or an empty
        /// string for a null product.
        /// </summary>
        internal static string GetReportsFolder(Product pObj)
        {
 
            if (pObj != null)
            {
                string reportsFolder;
 
                    reportsFolder = System.IO.Path.Combine(ProductHelper.AppBasePath, @"IQProducts\");
                    // Config-based products take the folder name from the config file;
                    // folder-based products use their name, which is already the folder name.
                    if (pObj.type == ProductType.Old)
                    {
                        reportsFolder = System.IO.Path.Combine(reportsFolder, ProductHelper.GetFolderNameBasedOnConfig(pObj.pFile));
                    }
                    else
                    {
                        reportsFolder = System.IO.Path.Combine(reportsFolder, pObj.pName);
                    }
                    reportsFolder = System.IO.Path.Combine(reportsFolder, @"Reports");
                    return reportsFolder;


            }
            else
            {
                return string.Empty;
            }


        }



        #region public members

        /// <summary>
        /// Product name readonly property
        /// </summary>
        public string Name
        {
            get
            {
                return pName;
            }
        }

        /// <summary>
        /// Readonly property
        /// </summary>
        public string ReportLocation
        {
            get { return reportName; }
        }

        /// <summary>
        /// Gets the product report folder.
        /// The report folder is IQProducts\XXXX\Reports under the application base path.
        /// </summary>
        public string ReportFolder
        {
            get
            {
                return reportFolder;
            }
        }


        /// <summary>
        /// Starts the qualification of product to be tested.
        /// </summary>
        /// <param name="showOkFiles">true to include OK files in the summary page.</param>
        /// <returns>true if product qualification was started.</returns>
        public bool Qualify(bool showOkFiles)
        {
            // Config-based products read their reference files again on every run; folder-based
            // products reuse the list gathered when they were created.
            if (type == ProductType.Old)
            {
                refFiles = ProductHelper.GetReferenceFiles(pFile, true);
            }
            // The report is first written to the application base path as <name>_<UTC time>.html,
            // using the format yyyy.MM.dd.HH.mm.ss. The completion handler later moves it into the
            // Reports folder.
            reportName = System.IO.Path.Combine(ProductHelper.AppBasePath, pName + "_" + DateTime.UtcNow.ToString("yyyy.MM.dd.HH.mm.ss") + ".html");
            qualObject = null;
            // Each run gets a new invoker, so handlers from an earlier run are not called for this
            // one.
            qualObject = new MELDANOCoreInvoker(this, showOkFiles);
            qualObject.ProgressChangedEvent += new ProgressChangedEventHandler(qualObject_ProgressChangedEvent);
            qualObject.MELDANOQualificationCompletedEvent += new EventHandler<MELDANOQualificationCompletedEventArgs>(qualObject_MELDANOQualificationCompleted);
            qualObject.QualifyProductAsync();
            // Only starting the run is reported here; the result arrives through
            // QualificationCompleted.
            return true;
        }
        /// <summary>
        /// Aborts the qualification process
        /// </summary>
        public void AbortQualification()
        {
            // Call this only after Qualify has created the invoker.
            qualObject.CancelQualification();

        }

        #endregion
        #region ProgressHandling
        private MELDANOCoreInvoker qualObject;

        #region Private Variables
        private event EventHandler<IQProgressEventArgs> QualProgChanged;
        private event EventHandler<IQCompeletionEventArgs> QualCompleted;
        #endregion
        #region Public Interface
        /// <summary>
        /// Event for getting the progress of IQ process.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
        public event EventHandler<IQProgressEventArgs> QualificationProgressChanged
        {
            // Only one handler is kept: adding a handler replaces the one before it.
            add
            {
                QualProgChanged = null;
                 QualProgChanged = value;
            }
            // Removing clears the handler, whichever handler is passed.
            remove { QualProgChanged = null; }
        }
        /// <summary>
        /// Event which is raised during the completion of the IQ process.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
        public event EventHandler<IQCompeletionEventArgs> QualificationCompleted
        {
            // Only one handler is kept: adding a handler replaces the one before it.
            add
            {
                QualCompleted = null;
                QualCompleted = value;
            }
            // Removing clears the handler, whichever handler is passed.
            remove { QualCompleted = null; }
        }
        #endregion

        void qualObject_ProgressChangedEvent(System.ComponentModel.ProgressChangedEventArgs e)
        {
            // Here we catch the event  and raise our 'own' event.
            MELDANOInvokerProgressChangedEventArgs args = e as MELDANOInvokerProgressChangedEventArgs;
            
            if (e != null)
            {
                if (QualProgChanged != null)
                {
                    IQProgressEventArgs iqe = new IQProgressEventArgs(args.ProgressPercentage, args.QualificationStatus);
                    if (QualProgChanged != null)
                    {
                        QualProgChanged(this, iqe);
                    }
                }
            }
        }


        void qualObject_MELDANOQualificationCompleted(object sender, MELDANOQualificationCompletedEventArgs e)
        {
            
            // With no completion handler attached, the report is not moved and no status is
            // produced.
            if (QualCompleted != null && e != null)
            {
                IQ.MELDANO.CompletionStatus status = CompletionStatus.None;
               
                    //rename the report filename with proper file ext and date values.
                    if(!Directory.Exists(reportFolder))
                    {
                        Directory.CreateDirectory(reportFolder);
                    }
                    // The final name uses the fixed prefix IQReport and the UTC completion time,
                    // e.g. Reports\IQReport_<yyyy.MM.dd.HH.mm.ss>.html.
                    string tReportName = Path.Combine(reportFolder, "IQReport" + "_"
                        + System.DateTime.UtcNow.ToString("yyyy.MM.dd.HH.mm.ss") + ".html");
                    if (System.IO.File.Exists(reportName))
                    {
                        FileInfo info = new FileInfo(reportName);
                        // An empty report is deleted instead of moved.
                        if (info.Length == 0)
                            System.IO.File.Delete(reportName);
                        else
                            System.IO.File.Move(reportName, tReportName);
                    }
                    // ReportLocation points to the final path even when no report file was moved
                    // there.
                    reportName = tReportName;

                    // Cancellation takes priority over any status the invoker reports.
                    if (e.Cancelled)
                    {
                        status = CompletionStatus.UserAborted;
                    }
                    else if (e.MELDANOQualificationStatus != QualificationStatus.NONE)
                    {
                        // The name of a QualificationStatus member is mapped to the
                        // CompletionStatus member of the same name, ignoring case. For example,
                        // PASSWITHEXCEPTION becomes PassWithException. Renaming a member in either
                        // enum breaks this mapping.
                        status = (CompletionStatus)Enum.Parse(typeof(CompletionStatus), e.MELDANOQualificationStatus.ToString(), true);
                    }
                    string errorMessage = string.Empty;
                    if (e.Error != null)
                        errorMessage = e.Error.Message;
                    IQCompeletionEventArgs compEvent = new IQCompeletionEventArgs(status, errorMessage);
                    QualCompleted(this, compEvent);
            }
        }
        #endregion
    }

    /// <summary>
    /// IQ progress event args.
    /// </summary>
    public class IQProgressEventArgs : EventArgs
    {
        #region Private variables
        private int percentComplete;
        private string completeMessage;
        #endregion
        #region Public Interface

        internal IQProgressEventArgs(int completedPercent, String completionMessage)
        {
            percentComplete = completedPercent;
            completeMessage = completionMessage;
        }
        /// <summary>
        /// Gets the progress of IQ process in percentage.
        /// </summary>
        public int PercentComplete
        {
            get { return percentComplete; }
        }

        /// <summary>
        /// Gets the progress of IQ process in text.
        /// </summary>
        public string Message
        {
            get { return completeMessage; }
        }
        #endregion
    }
    /// <summary>
    /// Overriden for implementing event args for OOP.
    /// </summary>
    public class IQCompeletionEventArgs : EventArgs
    {
        #region Private variables
        private CompletionStatus status;
        private string completeMessage;
        #endregion
        #region Public Interface
        /// <summary>
        /// Constructor for the event args.
        /// </summary>
        /// <param name="completionStatus"></param>
        /// <param name="completionMessage"></param>
        public IQCompeletionEventArgs(CompletionStatus completionStatus, string completionMessage)
        {
            status = completionStatus;
            completeMessage = completionMessage;
        }
        /// <summary>
        /// Gets the status of IQ process.
        /// </summary>
        public CompletionStatus Status
        {
            get { return status; }
        }

        /// <summary>
        /// Get text string of the completion status of IQ process.
        /// </summary>
        public string Message
        {
            get { return completeMessage; }
        }
        #endregion
    }
}
