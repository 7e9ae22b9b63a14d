/*
 * Decodes scan monitor records on a Nucleus RD channel with the base class's helpers. The record
 * type is taken from the raw bytes first. A CompleteMonitorInfo record is copied and then its
 * start signal parameters are stored, and each ScanData record gets its signal id and the scan
 * flag before the stored parameters are restored and its contents copied. Any other record is only
 * copied.
 */
using Agilent.LabDeviceToolkit.Common;

namespace Agilent.LabDeviceToolkit.IO
{
   internal class LicopRDSCANMONChannel : LicopBaseNucleusRDChannel
   {
      /******************************************************************************
      *                              Constructors
      * ***************************************************************************/
      public LicopRDSCANMONChannel(ILicopChannel licopChannel, int nChannelID)
         : base(licopChannel, nChannelID)
      {
      }


      /******************************************************************************
      *                             Protected methods
      *******************************************************************************/
      protected override LCBaseData ProcessData(object oData)
      {
         // return instance
         LCSignalData signalData = new LCSignalData();

         // cast to expected type
         byte[] rawData = (byte[])oData;

         // parse rawdata
         LCSignalDataBase.RecordTypes recordType = GetRecordType(rawData);
         // Only CompleteMonitorInfo calls StoreDataStartSignalParams, and only ScanData calls
         // RestoreDataStartSignalParams.
         switch (recordType)
         {
            case LCSignalDataBase.RecordTypes.CompleteMonitorInfo:
               CopyLCSignalData(signalData, rawData);
               StoreDataStartSignalParams(signalData);
               break;

            case LCSignalDataBase.RecordTypes.ScanData:
               signalData.SignalID = GetSignalID(rawData);
               signalData.IsScanRelatedRecord = true;
               // RestoreDataStartSignalParams runs before CopyLCSignalData, so the record's own
               // copy is applied after the restored values.
               RestoreDataStartSignalParams(signalData);
               CopyLCSignalData(signalData, rawData);
               break;

            default:
               CopyLCSignalData(signalData, rawData);
               break;
         }

         return signalData;
      }
   }
}
