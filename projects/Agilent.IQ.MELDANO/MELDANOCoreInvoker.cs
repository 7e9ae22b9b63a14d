namespace Agilent.IQ.MELDANO
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using System.Threading;

    using Agilent.IQ.MELDANOHelper;
    using Agilent.IQ.MELDANO.Properties;
    using QuasaDex;

    /// <summary>
    /// MELDANOCoreInvoker
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1705:LongAcronymsShouldBePascalCased")]
    internal partial class MELDANOCoreInvoker
    {
        #region Events

        /// <summary>
        /// The event that is fired when any process in the MELDANO is completed
        /// </summary>
        public event ProgressChangedEventHandler ProgressChangedEvent;

        /// <summary>
        /// The event to be raised when the MELDANO process is completed
        /// </summary>
        public event EventHandler<MELDANOQualificationCompletedEventArgs> MELDANOQualificationCompletedEvent;

        #endregion Events

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the MELDANOCoreInvoker class
        /// </summary>
        /// <param name="product">product instance</param>
        public MELDANOCoreInvoker(Product product)
        {
            this.product = product;
            // The operation captures the creating thread's synchronization context. Progress and
            // completion posted through asyncOp therefore run on that thread, which is usually the
            // UI thread.
            this.asyncOp = AsyncOperationManager.CreateOperation(product);
            this.status = ProgressStatus.NotStarted;
            this.qualStatus = QualificationStatus.NONE;
            this.showOKFiles = true;
            // Both constructors must wire these callbacks before QualifyProductAsync is called,
            // because the worker and the posts depend on them.
            this.InitializeDelegates();
        }

        /// <summary>
        /// Initializes a new instance of the MELDANOCoreInvoker class
        /// </summary>
        /// <param name="product">product instance</param>
        /// <param name="showOKFiles">to supress PASS message in VERBOSE_SUCCINCT mode</param>
        public MELDANOCoreInvoker(Product product, bool showOKFiles)
        {
            this.product = product;
            this.asyncOp = AsyncOperationManager.CreateOperation(product);
            this.status = ProgressStatus.NotStarted;
            this.qualStatus = QualificationStatus.NONE;
            this.showOKFiles = showOKFiles;
            this.InitializeDelegates();
        }

        #endregion Constructors
        
        #region Methods

        #region Private Methods

        /// <summary>
        /// Initialize thread delegates
        /// </summary>
        private void InitializeDelegates()
        {
            this.onProgressReportDelegate = new SendOrPostCallback(this.ReportMELDANOProgress);
            this.onCompletedDelegate = new SendOrPostCallback(this.MELDANOQualificationCompleted);
            this.completionMethodDelegate = new SendOrPostCallback(this.MELDANOQualificationCompletionMethod);
        }

        /// <summary>
        /// To Qualify product asynchronously in a new thread
        /// </summary>
        /// <returns>true if successful</returns>        
        public bool QualifyProductAsync()
        {
            // The status change is locked because CancelQualification and the completion method
            // read and write it from other threads.
            lock (this)
            {
                this.status = ProgressStatus.Started;
            }

            this.meldanoWorkerDelegate = new MELDANOWorkerEventHandler(this.QualifyProduct);
            // BeginInvoke runs QualifyProduct on a thread-pool thread and returns at once. The
            // result is always true. Failures come back through the completion callback, not this
            // return value.
            this.meldanoWorkerDelegate.BeginInvoke(this.completionMethodDelegate, null, null);
            return true;
        }

        /// <summary>
        /// Function to handle Cancel button click in Progress Screen
        /// </summary>
        /// <returns>true if successufl, else throws exception</returns>
        public bool CancelQualification()
        {
            // Cancel takes effect only while the run is unfinished and no result (PASS, FAIL and
            // so on) has been recorded. Otherwise it is a silent no-op that still returns true.
            if (this.status != ProgressStatus.Finished && this.qualStatus == QualificationStatus.NONE)
            {
                lock (this)
                {
                    this.qualStatus = QualificationStatus.ABORTED;
                    // The core is told to abort before the UI is updated. This assumes meldanoCore has
                    // already been created.
                    this.meldanoCore.AbortQualification = true;

                    MELDANOInvokerProgressChangedEventArgs userAbortedException = new MELDANOInvokerProgressChangedEventArgs(Resources.UserAborted, this.progressOffset, this.asyncOp.UserSuppliedState);
                    // The event is raised directly, not posted, so handlers run on the caller's
                    // thread. If nothing has subscribed, this throws NullReferenceException.
                    this.ProgressChangedEvent(userAbortedException);

                    // The progress bar is filled to 100 with the aborted message. Finished is then
                    // set, so later progress callbacks are ignored.
                    this.CompleteQualification(Resources.UserAborted);
                    this.status = ProgressStatus.Finished;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Call MELDANO Core DLL to perform Qualification
        /// </summary>
        private void CallMELDANOCoreDll()
        {
            string main = string.Empty;
            int count = -1;

            // The names look swapped: ADD_ON files go into baseAddOns and SERVICE_PACK files into
            // addOns. The loops further down index them to match.
            Dictionary<int, ReferenceFile> baseAddOns = new Dictionary<int, ReferenceFile>();
            Dictionary<int, ReferenceFile> addOns = new Dictionary<int, ReferenceFile>();
            int patchFileId = 0;

            // Search for Base add ons or Add ons files to run as prerequisite tests
            foreach (ReferenceFile refFile in this.product.ReferenceFiles)
            {
                if (refFile.FileType == ReferenceFileType.AddOn)
                {
                    if (!File.Exists(refFile.FileName))
                    {
                        // Every referenced add-on or service pack file must exist before anything
                        // is sent to the core. The first missing one aborts the run.
                        throw new InvalidOperationException(Resources.MissingProductBaseRefFile + product.Name + " : " + refFile.FileName);
                    }
                    
                    // Id must be an integer string. When two files share an Id, the first in
                    // ReferenceFiles order is kept.
                    patchFileId = Convert.ToInt32(refFile.Id);
                    if (!baseAddOns.ContainsKey(patchFileId))
                    {
                        baseAddOns.Add(patchFileId, refFile);
                    }
                }

                if (refFile.FileType == ReferenceFileType.MandatoryPatch)
                {
                    if (!File.Exists(refFile.FileName))
                    {
                        throw new InvalidOperationException(Resources.MissingProductBaseRefFile + product.Name + " : " + refFile.FileName);
                    }

                    patchFileId = Convert.ToInt32(refFile.Id);
                    if (!addOns.ContainsKey(patchFileId))
                    {
                        addOns.Add(patchFileId, refFile);
                    }
                }
            }

            SortedDictionary<int, ReferenceFile> sortedBaseAddOns = null;
            if (null != baseAddOns)
            {
                sortedBaseAddOns = new SortedDictionary<int, ReferenceFile>(baseAddOns);
            }

            SortedDictionary<int, ReferenceFile> sortedAddOns = null;
            if (null != addOns)
            {
                sortedAddOns = new SortedDictionary<int, ReferenceFile>(addOns);
            }

            // Search for Main Reference File for the Product
            foreach (ReferenceFile refFile in this.product.ReferenceFiles)
            {
                if (refFile.FileType == ReferenceFileType.Base)
                {
                    if (!File.Exists(refFile.FileName))
                    {
                        throw new InvalidOperationException(Resources.MissingProductBaseRefFile + product.Name + " : " + refFile.FileName);
                    }
                    
                    main = refFile.FileName;
                    break;
                }
            }

            // Based on the search files, Update Core dll
            for (int i = 100; i >= 41; i--)
            {
                if (sortedBaseAddOns.ContainsKey(i))
                {
                    if (sortedBaseAddOns[i].FileType == ReferenceFileType.AddOn)
                    {
                        this.meldanoCore.AddPatchReferenceFile = sortedBaseAddOns[i].FileName;
                        this.meldanoCore.AddPatchDescription = sortedBaseAddOns[i].Description;
                        this.meldanoCore.AddPatchID = sortedBaseAddOns[i].Id;
                    }
                }
            }

            // Service packs are registered only for Ids 1 to 40, in ascending order and after all
            // add-ons. Any other Ids are not sent.
            for (int i = 1; i <= 40; i++)
            {
                if (sortedAddOns.ContainsKey(i))
                {
                    if (sortedAddOns[i].FileType == ReferenceFileType.MandatoryPatch)
                    {
                        this.meldanoCore.AddPatchReferenceFile = sortedAddOns[i].FileName;
                        this.meldanoCore.AddPatchDescription = sortedAddOns[i].Description;
                        this.meldanoCore.AddPatchID = sortedAddOns[i].Id;
                    }
                }
            }

            // This must be set before QualifyProduct, since it governs what the core writes during
            // the run.
            this.meldanoCore.PrintOKFiles = this.showOKFiles;

            // Only the first MAIN file is used. Without one, nothing is sent to the core and the
            // run fails with an exception.
            if (!string.IsNullOrEmpty(main))
            {
                // Start Qualification
                this.meldanoCore.QualifyProduct(main, this.product.ReportLocation, ref count);

                // Check if qualificaiton is not aborted
                if (this.qualStatus != QualificationStatus.ABORTED)
                {
                    MELDANOInvokerProgressChangedEventArgs postRunningEvalException = new MELDANOInvokerProgressChangedEventArgs(@"ID007", this.progressOffset, this.asyncOp.UserSuppliedState);
                    this.ProgressChangedEvent(postRunningEvalException);

                    MELDANOInvokerProgressChangedEventArgs reportStarted = new MELDANOInvokerProgressChangedEventArgs(Resources.ReportingStarted, this.progressOffset, this.asyncOp.UserSuppliedState);
                    this.ProgressChangedEvent(reportStarted);
                }

                // Generate Report
                this.meldanoCore.GenerateSingleReport();

                this.CompleteQualification(Resources.ReportGeneration);

                // Finish
                Thread.Sleep(500);
            }
            else
            {
                throw new InvalidOperationException(Resources.MissingProductBaseRefFile + product.Name);
            }
        }

        /// <summary>
        /// Report the progress of MELDANO 
        /// Updates status in the  Progress screen
        /// </summary>
        /// <param name="state">MELDANO progress changed event args</param>
        private void ReportMELDANOProgress(object state)
        {
            MELDANOInvokerProgressChangedEventArgs e = state as MELDANOInvokerProgressChangedEventArgs;
            if (this.ProgressChangedEvent != null)
            {
                // This is called through asyncOp.Post, so it runs on the captured context. The
                // null check covers the case where nobody has subscribed.
                this.ProgressChangedEvent(e);
            }
        }

        /// <summary>
        /// Report the completion of MELDANO
        /// </summary>
        /// <param name="operationState">args contaning operation status</param>
        private void MELDANOQualificationCompleted(object operationState)
        {
            MELDANOQualificationCompletedEventArgs e = operationState as MELDANOQualificationCompletedEventArgs;
            if (this.MELDANOQualificationCompletedEvent != null)
            {
                this.MELDANOQualificationCompletedEvent(this, e);
            }
        }

        /// <summary>
        /// Launch the completion method upon completion of MELDANO
        /// </summary>
        /// <param name="meldanoState">completion method</param>
        private void MELDANOQualificationCompletionMethod(object meldanoState)
        {
            MELDANOQualificationState eState = meldanoState as MELDANOQualificationState;
            AsyncOperation asyncOp = eState.asyncOp;
            Exception error = eState.ex;
            // This is passed as the Cancelled flag of the completion args and is always false
            // here. An abort is reported through qualStatus ABORTED instead.
            bool moveToFileScreen = false;
            QualificationStatus qualStatus = eState.qualStatus;

            lock (this)
            {
                // Finished is set before completion is posted, so late progress events from the
                // core are dropped.
                this.status = ProgressStatus.Finished;
            }

            // Construct the post completion result event argument
            MELDANOQualificationCompletedEventArgs e = new MELDANOQualificationCompletedEventArgs(
                qualStatus,
                error,
                moveToFileScreen,
                asyncOp.UserSuppliedState);

            // Call the user call back event helper
            asyncOp.PostOperationCompleted(this.onCompletedDelegate, e);
        }

        /// <summary>
        /// Event called after MELDANO qualification is done in the core dll
        /// </summary>
        private void MELDANOCoreInvoker_MELDANOCoreFinishedEvent()
        {
            string message = string.Empty;
            if (this.qualStatus == QualificationStatus.ABORTED)
            {
                message = Resources.CompletingTask;
                MELDANOInvokerProgressChangedEventArgs userAbortedException = new MELDANOInvokerProgressChangedEventArgs(message, this.progressOffset, this.asyncOp.UserSuppliedState);
                this.asyncOp.Post(this.onProgressReportDelegate, userAbortedException);
            }
            else
            {
                message = Resources.ReportGeneration;
                MELDANOInvokerProgressChangedEventArgs finishedException = new MELDANOInvokerProgressChangedEventArgs(message, this.progressOffset, this.asyncOp.UserSuppliedState);
                this.asyncOp.Post(this.onProgressReportDelegate, finishedException);   
            }
        }

        /// <summary>
        /// Event caller for MELDANO core to specify MELDANO status for progress screen
        /// </summary>
        /// <param name="__MIDL_0011">Status message</param>
        private void MELDANOCoreInvoker_MELDANOCoreSendProgressEvent(string __MIDL_0011)
        {
            // Core messages are either plain tokens or "RefAndSystemFiles,done,total". Each one
            // recognised moves progressOffset or sets qualStatus.
            string message = __MIDL_0011;

            MELDANOInvokerProgressChangedEventArgs ex;
            
            lock (this)
            {
                // Messages that arrive after finish or abort are ignored, so the bar does not move
                // back and the result is not overwritten.
                if (this.status != ProgressStatus.Finished && this.qualStatus != QualificationStatus.ABORTED)
                {
                    // The fixed steps ParsingXML, RegistryData, ClassIDData and IniFileData add 10
                    // each, but only on the first pass. After a patch pass sets reEntrantFlag, the
                    // core repeats them and they must not add again.
                    if (message.Equals("ParsingXML", StringComparison.InvariantCultureIgnoreCase) && !this.reEntrantFlag)
                    {
                        // Post Parsing XML 
                        this.progressOffset += 10;
                        ex = new MELDANOInvokerProgressChangedEventArgs(Resources.ParsingXML, this.progressOffset, this.asyncOp.UserSuppliedState);
                        this.asyncOp.Post(this.onProgressReportDelegate, ex);
                    }
                    
                    // Post Runninging Eval progress
                    if (message.StartsWith("RefAndSystemFiles", StringComparison.InvariantCultureIgnoreCase))
                    {
                        string[] resultSplit = message.Split(',');
                        if (resultSplit.Length != 3)
                        {
                            // No need to handle error, anyways we won't be updating progress bar again.
                            return;
                        }

                        int result;
                        int totalCount;
                        if (!int.TryParse(resultSplit[1], out result) || !int.TryParse(resultSplit[2], out totalCount))
                        {
                            return;
                        }

                        // Added because, we get the message multiple times, so we need to skip this offset the second time onwards.
                        string qualProgressMessage = string.Format(Resources.RefAndSystemFiles, result, totalCount);

                        // This maps file progress onto a 20-point span above the current offset.
                        // For example, 30 of 120 files gives 30*20/120 = 5. A totalCount of 0
                        // gives 0.
                        result = totalCount != 0 ? (result * 20) / totalCount : 0;
                        if (this.reEntrantFlag)
                        {
                            // On a repeated pass, the file count is shown in the message but the
                            // bar is held at the offset.
                            result = 0;
                        }

                        // progressOffset itself is not advanced here, so the next fixed step adds
                        // its 10 to the value from before this span.
                        MELDANOInvokerProgressChangedEventArgs runningEvalEx = new MELDANOInvokerProgressChangedEventArgs(qualProgressMessage, (this.progressOffset + result), this.asyncOp.UserSuppliedState);
                        this.asyncOp.Post(this.onProgressReportDelegate, runningEvalEx);
                    }

                    if (message.Equals("RegistryData", StringComparison.InvariantCultureIgnoreCase) && !this.reEntrantFlag)
                    {
                        // Post RegistryData progress
                        this.progressOffset += 10;
                        MELDANOInvokerProgressChangedEventArgs registryDataEx = new MELDANOInvokerProgressChangedEventArgs(Resources.RegistryData, this.progressOffset, this.asyncOp.UserSuppliedState);
                        this.asyncOp.Post(this.onProgressReportDelegate, registryDataEx);
                    }

                    if (message.Equals("ClassIDData", StringComparison.InvariantCultureIgnoreCase) && !this.reEntrantFlag)
                    {
                        // Post ClassIDData progress
                        this.progressOffset += 10;
                        MELDANOInvokerProgressChangedEventArgs classDataEx = new MELDANOInvokerProgressChangedEventArgs(Resources.ClassIDData, this.progressOffset, this.asyncOp.UserSuppliedState);
                        this.asyncOp.Post(this.onProgressReportDelegate, classDataEx);
                    }

                    if (message.Equals("IniFileData", StringComparison.InvariantCultureIgnoreCase) && !this.reEntrantFlag)
                    {
                        // Post IniFileData progress
                        this.progressOffset += 10;
                        MELDANOInvokerProgressChangedEventArgs iniDataEx = new MELDANOInvokerProgressChangedEventArgs(Resources.IniFileData, this.progressOffset, this.asyncOp.UserSuppliedState);
                        this.asyncOp.Post(this.onProgressReportDelegate, iniDataEx);
                    }

                    if (message.Equals("InvalidRefFilePath", StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.progressOffset += 5;
                        MELDANOInvokerProgressChangedEventArgs invalidRefFilePath = new MELDANOInvokerProgressChangedEventArgs(Resources.InvalidRefFilePath, this.progressOffset, this.asyncOp.UserSuppliedState);
                        this.asyncOp.Post(this.onProgressReportDelegate, invalidRefFilePath);
                    }

                    if (message.Equals("InvalidOutputFilePath", StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.progressOffset += 5;
                        MELDANOInvokerProgressChangedEventArgs invalidOutputPath = new MELDANOInvokerProgressChangedEventArgs(Resources.InvalidOutputFilePath, this.progressOffset, this.asyncOp.UserSuppliedState);
                        this.asyncOp.Post(this.onProgressReportDelegate, invalidOutputPath);
                    }

                    if (message.Equals("InvalidXMLFile", StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.progressOffset += 5;
                        MELDANOInvokerProgressChangedEventArgs invalidXmlFile = new MELDANOInvokerProgressChangedEventArgs(Resources.InvalidXMLFile, this.progressOffset, this.asyncOp.UserSuppliedState);
                        this.asyncOp.Post(this.onProgressReportDelegate, invalidXmlFile);
                    }

                    if (message.Contains("patch_"))
                    {
                        // A patch message is capped at 80, which leaves room for
                        // CompleteQualification to fill up to 100. It also marks every later pass
                        // as a repeat.
                        this.progressOffset = Math.Min(this.progressOffset + 5, 80);
                        MELDANOInvokerProgressChangedEventArgs patch = new MELDANOInvokerProgressChangedEventArgs(Resources.Patch, this.progressOffset, this.asyncOp.UserSuppliedState);
                        this.asyncOp.Post(this.onProgressReportDelegate, patch);                        
                        this.reEntrantFlag = true;
                    }

                    // The core's final verdict arrives as one of these tokens. The last one
                    // received wins, unless the run has already finished or been aborted.
                    if (message.Equals("PASS", StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.qualStatus = QualificationStatus.PASS;
                    }

                    if (message.Equals("FAIL", StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.qualStatus = QualificationStatus.FAIL;
                    }

                    if (message.Equals("PASS WITH EXCEPTION", StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.qualStatus = QualificationStatus.PASSWITHEXCEPTION;
                    }

                    if (message.Equals("Canceling task", StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.qualStatus = QualificationStatus.ABORTED;
                    }

                    if (message.Equals("hrReportGen", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // After an abort, the report-generation token is ignored.
                        if (this.qualStatus == QualificationStatus.ABORTED)
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Private function that completes the qualification thread
        /// </summary>
        /// <param name="message">message to indicate reason</param>
        private void CompleteQualification(string message)
        {
            lock (this)
            {
                if (this.status != ProgressStatus.Finished)
                {
                    // This steps the bar from the current offset to 100 with a 10 ms pause per
                    // step, for example about 0.4 s from 60. It raises events directly, so they
                    // run on the calling thread.
                    for (int i = this.progressOffset; i <= 100; i++)
                    {
                        // An abort flagged during the fill replaces the message for the remaining
                        // steps.
                        if (this.qualStatus == QualificationStatus.ABORTED)
                        {
                            message = Resources.UserAborted;
                        }

                        MELDANOInvokerProgressChangedEventArgs ex = new MELDANOInvokerProgressChangedEventArgs(message, i, this.asyncOp.UserSuppliedState);
                        this.ProgressChangedEvent(ex);
                        Thread.Sleep(10);
                    }

                    // The method runs at most once per run. A second call, whether from cancel or
                    // from the normal finish, finds Finished and does nothing.
                    this.status = ProgressStatus.Finished;
                }
            }
        }

        #endregion Private Methods

        #endregion Methods

        #region Nested Type : MELDANOWorkerEventHandler

        /// <summary>
        /// Thread worker delegate;
        /// </summary>
        /// <param name="completionMethodDelegate">Thread Completion method</param>
        private delegate void MELDANOWorkerEventHandler(SendOrPostCallback completionMethodDelegate);

        #endregion

        #region Members

        /// <summary>
        /// Thread complete delegate
        /// </summary>
        private SendOrPostCallback onProgressReportDelegate;

        /// <summary>
        /// a delegate that execute completion method
        /// </summary>
        private SendOrPostCallback onCompletedDelegate;
        
        /// <summary>
        /// completion method used with a new thread
        /// </summary>
        private SendOrPostCallback completionMethodDelegate;
        
        /// <summary>
        /// thread worker delegate to start production execution in a new thread
        /// </summary>   
        private MELDANOWorkerEventHandler meldanoWorkerDelegate;
        
        /// <summary>
        /// to allow state tracking in a thread
        /// </summary>
        private AsyncOperation asyncOp;

        /// <summary>
        /// product instance
        /// </summary>
        private Product product;

        /// <summary>
        /// To track the current progress
        /// </summary>
        private int progressOffset;

        /// <summary>
        /// To track the progress state
        /// </summary>
        private ProgressStatus status;

        /// <summary>
        /// To track the progress state of qualification
        /// </summary>
        private QualificationStatus qualStatus;
        
        /// <summary>
        /// MELDANO core dll
        /// </summary>
        private QuasaDex.MELDANOCheckClass meldanoCore;

        /// <summary>
        /// MELDANO core dll parameter
        /// </summary>
        private bool showOKFiles;

        /// <summary>
        /// Flag to track whether the qualification is being run after auto patch/add ons
        /// </summary>
        private bool reEntrantFlag;

        #endregion Members
    }

    /// <summary>
    /// Class that holds MELDANO request completion arguments using the MELDANOInvoker
    /// </summary>
    internal class MELDANOQualificationCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Member

        /// <summary>
        /// Qualification Status
        /// </summary>
        private QualificationStatus qualStatus;

        #endregion Member

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the MELDANOQualificationCompletedEventArgs class
        /// </summary>
        /// <param name="qualStatus">qualification status</param>
        /// <param name="e">Exception</param>
        /// <param name="canceled">If user cancelled</param>
        /// <param name="state">Userspecified state</param>
        internal MELDANOQualificationCompletedEventArgs(QualificationStatus qualStatus, Exception e, bool canceled, object state)
            : base(e, canceled, state)
        {
            this.qualStatus = qualStatus;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the Qualification status
        /// </summary>
        internal QualificationStatus MELDANOQualificationStatus
        {
            get
            {
                // This rethrows the stored error, wrapped in TargetInvocationException, before the
                // status is returned. A failed run cannot be read as having a status.
                this.RaiseExceptionIfNecessary();
                return this.qualStatus;
            }
        }

        #endregion Properties
    }

    /// <summary>
    /// Class that holds progress arguments using the MELDANOInvoker
    /// </summary>
    internal class MELDANOInvokerProgressChangedEventArgs : ProgressChangedEventArgs
    {
        #region Members

        /// <summary>
        /// Member variable that holds the qualification status
        /// </summary>
        private string qualificationStatus = "Started Qualification";

        #endregion Members

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the MELDANOInvokerProgressChangedEventArgs class
        /// </summary>
        /// <param name="qualificationStatus">status of qualification</param>
        /// <param name="progressPercentage">progress value</param>
        /// <param name="userToken">user token</param>
        internal MELDANOInvokerProgressChangedEventArgs(string qualificationStatus, int progressPercentage, object userToken)
            : base(progressPercentage, userToken)
        {
            this.qualificationStatus = qualificationStatus;
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets status string
        /// </summary>
        internal string QualificationStatus
        {
            get
            {
                return this.qualificationStatus;
            }
        }
        #endregion Properties
    }

    /// <summary>
    /// Class that wraps required states for the MELDANOInvoker
    /// </summary>
    internal class MELDANOQualificationState
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the MELDANOQualificationState class
        /// </summary>
        /// <param name="qualStatus">qualification status</param>
        /// <param name="ex">Exception</param>
        /// <param name="asyncOp">AsyncOperation object</param>
        internal MELDANOQualificationState(QualificationStatus qualStatus, Exception ex, AsyncOperation asyncOp)
        {
            this.ex = ex;
            this.asyncOp = asyncOp;
            this.qualStatus = qualStatus;
        }

        #endregion Constructors

        #region Members

        /// <summary>
        /// Asynhronous operation
        /// </summary>
        public AsyncOperation asyncOp;

        /// <summary>
        /// Exception object passed tot he called
        /// </summary>
        public Exception ex;

        /// <summary>
        /// Qualification status
        /// </summary>
        public QualificationStatus qualStatus;

        #endregion Members
    }
}
