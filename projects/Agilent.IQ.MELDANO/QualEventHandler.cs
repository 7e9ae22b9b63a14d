using Agilent.IQ.MELDANOHelper;
using System.ComponentModel;

namespace Agilent.IQ.MELDANO
{
    /// <summary>
    /// The percent complete, along with the current qualification step,
    /// is provided to the UpdateProgressLabel and UpdatePercentLabel methods
    /// through a ProgressChangedEventHandler delegate.
    /// </summary>
    public delegate void ProgressChangedEventHandler(ProgressChangedEventArgs e);


    /// <summary>
    /// Member names must match CompletionStatus members, ignoring case, because the completion
    /// handler converts between the two enums by name.
    /// </summary>
    enum QualificationStatus
    {
        /// <summary>
        /// NONE is never converted by name; the completion status then stays None.
        /// </summary>
        NONE,
        PASS, /// <summary>
        /// Qulification process failure.
        /// </summary>
        FAIL, /// <summary>
        /// Qualification aborted by user.
        /// </summary>
        ABORTED,/// <summary>
        /// Qualification has trapped exceptions but considered a success
        /// </summary>
        PASSWITHEXCEPTION
    }

    /// <summary>
    /// Status of completion of qualification process.
    /// </summary>
    public enum CompletionStatus
    {
        /// <summary>
        /// Qualification has been succeesfully complete. All files in the product passed
        /// The product qualification execution has completed and the report and log files
        /// are available at the locations specified below.
        /// Click OK to continue..
        /// </summary>
        Pass,
       /// <summary>
        /// Qualification has trapped exceptions but considered a success. There were one or more files with ‘warning’, but no file results were FAILED.
        /// </summary>
        PassWithException, /// <summary>
        /// Qulification process failure.
        /// One or more files in the product qualified failed do the file level checks for IQ. Qualification cannot continue..
        /// </summary>
        Fail, /// <summary>
        /// Qualification process was aboprted before the start.
        /// But there were no product qualifications since the file level check failed. 
        /// Qualification cannot continue..
        /// </summary>
        Aborted,/// <summary>
        /// Qualification aborted by user.
        /// Product qualification was not completed. Please look in the log files to determine why qualification was not completed
        /// Click OK to continue..
        /// </summary>
        UserAborted,/// <summary>
        ///  No Completion status
        /// </summary>
        None
    }
}
