/*
 * Declares internal delegate types for plain calls, run-mode and view-mode initialization with
 * test data and results, and comment and approximate-time change notifications.
 */
namespace Agilent.LabDeviceToolkit.Xml
{
    #region thread safe delegates (not for public use)
    internal class ThreadSafeDelegates
    {
        internal delegate void SimpleCall();
        /// <summary>
        /// Differs from InitializeCallRunMode2 only by the TestProcedure parameter.
        /// </summary>
        internal delegate void InitializeCallRunMode(TEST testXML, TESTRESULT testResults, TestProcedure testProcedure);
        internal delegate void InitializeCallRunMode2(TEST testXML, TESTRESULT testResults);
        internal delegate void InitializeCallViewMode2(TEST testXML, RESULT testResults);
        internal delegate void TestCommentChangedCall(string newComment, string oldComment);
        internal delegate void TestApproximateTimeChangedCall(string newTime);
    }
    #endregion
}
