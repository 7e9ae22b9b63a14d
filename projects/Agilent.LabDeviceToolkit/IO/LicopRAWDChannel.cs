/*
 * Decodes each raw binary packet into a signal record, with the handling chosen by its record
 * type. Start records copy the packet and then store their signal parameters for later records.
 * Data and stop records take the signal ID from the packet and restore the stored start parameters
 * before copying the packet contents. The scan-related flag separates scan records from plain
 * signal records. Unrecognised types are only copied.
 */
namespace Agilent.LabDeviceToolkit.IO
{
  internal class LicopRAWDChannel : LicopBaseNucleusRDChannel
  {
    public LicopRAWDChannel(ILicopChannel licopChannel, int nChannelID)
      : base(licopChannel, nChannelID)
    {
    }
    protected override LCBaseData ProcessData(object oData)
    {
      LCSignalData oSignalData = new LCSignalData();
      byte[] ReadData = (byte[])oData;
      switch (GetRecordType(ReadData))
      {
        case LCSignalDataBase.RecordTypes.SignalStart:
        case LCSignalDataBase.RecordTypes.ScanStart:
          CopyLCSignalData(oSignalData, ReadData);
          StoreDataStartSignalParams(oSignalData);
          break;
        case LCSignalDataBase.RecordTypes.SignalStop:
        case LCSignalDataBase.RecordTypes.Data:
        case LCSignalDataBase.RecordTypes.NonEquidistantData:
          oSignalData.SignalID = GetSignalID(ReadData);
          oSignalData.IsScanRelatedRecord = false;
          // Restoring happens before the copy, so the packet contents are applied after the stored
          // start parameters.
          RestoreDataStartSignalParams(oSignalData);
          CopyLCSignalData(oSignalData, ReadData);
          break;
        case LCSignalDataBase.RecordTypes.ScanStop:
        case LCSignalDataBase.RecordTypes.ScanData:
          oSignalData.SignalID = GetSignalID(ReadData);
          oSignalData.IsScanRelatedRecord = true;
          RestoreDataStartSignalParams(oSignalData);
          CopyLCSignalData(oSignalData, ReadData);
          break;
        default:
          CopyLCSignalData(oSignalData, ReadData);
          break;
      }
      return oSignalData;
    }
  }
}
