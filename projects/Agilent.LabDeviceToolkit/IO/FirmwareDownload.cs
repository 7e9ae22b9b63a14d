/*
 * Keeps at most one firmware download task per module, in a dictionary keyed by module.
 * FirmwareFileDownload creates a task and registers it only after the task's asynchronous start
 * returns true. A task removes itself through FirmwareDownloadTaskRemove when its monitor thread
 * ends or when it is aborted. Dispose aborts every registered task and then clears the map.
 */
using System;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.IO
{
   internal class FirmwareDownload
   {
      /// <summary>
      /// Registered tasks by module; the ContainsKey check in FirmwareFileDownload keeps a second
      /// download for the same module from starting.
      /// </summary>
      private Dictionary<LC1100Module, FirmwareDownloadTask> mFirmwareDownloadTasks;

      public FirmwareDownload()
      {
         mFirmwareDownloadTasks = new Dictionary<LC1100Module, FirmwareDownloadTask>();
      }

      /// <summary>
      /// Returns false and starts nothing when the module is null, the file name is null or empty,
      /// or a task is already registered for the module; otherwise returns the task's start result.
      /// </summary>
      public bool FirmwareFileDownload(IxteVexDevDrv mLCDevDrv, LC1100Module Module, string strFirmwareFile)
      {
         if (null != Module && false == String.IsNullOrEmpty(strFirmwareFile) && false == mFirmwareDownloadTasks.ContainsKey(Module))
         {
            FirmwareDownloadTask firmwareDownloadTask = new FirmwareDownloadTask(this, mLCDevDrv, Module, strFirmwareFile);
            bool bResult = firmwareDownloadTask.StartDownloadAsync();
            if (true == bResult) { mFirmwareDownloadTasks.Add(Module, firmwareDownloadTask); }
            return bResult;
         }
         else
            return false;
      }

      /// <summary>
      /// Always returns true, whether or not a task was registered; the aborted task unregisters
      /// itself through FirmwareDownloadTaskRemove.
      /// </summary>
      public bool FirmwareFileDownloadAbort(LC1100Module Module)
      {
         if (null != Module && true == mFirmwareDownloadTasks.ContainsKey(Module))
         {
            mFirmwareDownloadTasks[Module].AbortDownload();
         }
         return (true);
      }

      public void Dispose()
      {
         // AbortDownload calls FirmwareDownloadTaskRemove, which changes this dictionary, so a
         // copy of the tasks is enumerated.
         foreach (FirmwareDownloadTask firmwareDownloadTask in new List<FirmwareDownloadTask>(mFirmwareDownloadTasks.Values)) { firmwareDownloadTask.AbortDownload(); }
         mFirmwareDownloadTasks.Clear();
      }

      /// <summary>
      /// Called back by tasks; a null or unregistered module is ignored, and the result is always
      /// true.
      /// </summary>
      public bool FirmwareDownloadTaskRemove(LC1100Module Module)
      {
         if (null != Module && true == mFirmwareDownloadTasks.ContainsKey(Module))
         {
            mFirmwareDownloadTasks.Remove(Module);
         }
         return (true);
      }
   }
}
