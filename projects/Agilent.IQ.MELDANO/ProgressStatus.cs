using System;
using Agilent.IQ.MELDANOHelper;

namespace Agilent.IQ.MELDANO
{
    /// <summary>
    /// Progress status.
    /// </summary>
    enum ProgressStatus
    {
        /// <summary>
        /// The progress is not yet started.
        /// </summary>
        NotStarted = 0,
        /// <summary>
        /// The progress has been started.
        /// </summary>
        Started = 1,
        /// <summary>
        /// The progress is currently in progress.
        /// </summary>
        InProgress = 2,
        /// <summary>
        ///  The progress has completed.
        /// </summary>
        Finished = 3
    }
   



   

}
