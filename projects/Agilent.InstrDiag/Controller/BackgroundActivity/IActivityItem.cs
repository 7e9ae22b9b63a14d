/*
 * Contract for a GUID-identified background work item that reports progress and accepts abort
 * requests.
 */
namespace Agilent.InstrDiag.Controller.BackgroundActivity
{
    using System;

    public interface IActivityItem
    {
        System.Guid GUID { get; }

        event ProgressEventHandler OnProgress;

        void RequestAbort();
        bool WorkerFunction();
    }
}
