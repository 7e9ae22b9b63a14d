/*
 * Decodes signal monitor records on a Nucleus RD channel with the base class's helpers. A
 * CompleteMonitorInfo record is copied and then its start signal parameters are stored. Sample
 * monitor, data and DNM or IPG monitor info records get a signal id, are flagged as not scan
 * related, have the stored parameters restored and are then copied. Any other record is only
 * copied.
 */
using Agilent.LabDeviceToolkit.Common;

namespace Agilent.LabDeviceToolkit.IO
{
   internal class LicopRDSIGMONChannel : LicopBaseNucleusRDChannel
   {
      /******************************************************************************
      *                              Constructors
      * ***************************************************************************/
      public LicopRDSIGMONChannel(ILicopChannel licopChannel, int nChannelID)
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
         // Only CompleteMonitorInfo calls StoreDataStartSignalParams, and only the four signal
         // record types call RestoreDataStartSignalParams.
         switch (recordType)
         {
            case LCSignalDataBase.RecordTypes.CompleteMonitorInfo:
               CopyLCSignalData(signalData, rawData);
               StoreDataStartSignalParams(signalData);
               break;

            case LCSignalDataBase.RecordTypes.SampleMonitorData:
            case LCSignalDataBase.RecordTypes.Data:
            case LCSignalDataBase.RecordTypes.DataDNMMonitorInfo:
            case LCSignalDataBase.RecordTypes.DataIPGMonitorInfo:
               // The same steps, in the same order, for all four types: signal id, scan flag,
               // restore, then copy.
               signalData.SignalID = GetSignalID(rawData);
               signalData.IsScanRelatedRecord = false;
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
