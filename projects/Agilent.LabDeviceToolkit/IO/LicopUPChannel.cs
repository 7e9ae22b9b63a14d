/*
 * Classifies each packet on a UP upload channel by a six-byte signature and the identifier byte
 * after it, then wraps its payload in the matching upload data type. A packet starting with the
 * signature is Config when the next byte is 0x01 and End when it is 0x03, and its payload is
 * whatever follows the identifier. A packet without the signature, or shorter than it, is Data and
 * is passed on whole. A signature followed by any other identifier is traced as an error and
 * yields null.
 */
using System;
using System.Linq;
using Agilent.LabDeviceToolkit.Common;

namespace Agilent.LabDeviceToolkit.IO
{
   internal class LicopUPChannel : LicopBaseChannel
   {
      internal enum TransferMode
      {
         Unknown = 0,
         Config = 1,
         Data = 2,
         End = 3
      }

      private const int TIMEOUT = 3000;
      /// <summary>
      /// Marker at the start of Config and End packets; Data packets are recognized by its absence.
      /// </summary>
      private readonly byte[] _signatureHeader = new byte[] { 0xA5, 0x5A, 0xA5, 0x5A, 0xA5, 0x5A };

      /******************************************************************************
      *                              Constructors
      * ***************************************************************************/
      public LicopUPChannel(ILicopChannel licopChannel, int nChannelID)
         : base(licopChannel, nChannelID, true)
      {
      }


      /******************************************************************************
      *                             Protected methods
      *******************************************************************************/
      protected override LCBaseData ProcessData(object oData)
      {
         // The mode decides both how much of the packet is payload and which type wraps it.
         var mode = GetPackageMode(oData);
         var packageData = GetPackageData(mode, oData);

         switch (mode)
         {
            case TransferMode.Config:
               var config = new LCUploadConfigData();
               config.Copy(packageData);
               CopyChannelInfo(config);
               return config;
            case TransferMode.Data:
               var data = new LCUploadData();
               data.Copy(packageData);
               CopyChannelInfo(data);
               return data;
            case TransferMode.End:
               var endpackage = new LCUploadEndData();
               endpackage.Copy(packageData);
               CopyChannelInfo(endpackage);
               return endpackage;
            default:
               // Reached only when a packet starts with the signature but has an unknown
               // identifier; the method then returns null.
               IxteVexDevDrv.mTracer.WriteError(
                   string.Format("{0} : Unknown TransferMode", ChannelFullName));
               break;
         }
         return null;
      }

      private TransferMode GetPackageMode(object oData)
      {
         var byteData = (byte[])oData;
         TransferMode mode = TransferMode.Unknown;

         // Shorter than the signature means it cannot carry the signature, so it is treated as
         // payload Data.
         if (byteData.Length < _signatureHeader.Length)
            return TransferMode.Data;

         // Example: A5 5A A5 5A A5 5A 01 is a Config packet, and the same six bytes followed by 03
         // are an End packet.
         if (byteData.Take(_signatureHeader.Length).SequenceEqual(_signatureHeader))
         {
            var identifier = byteData[_signatureHeader.Length];
            switch (identifier)
            {
               case 0x01: // Header
                  mode = TransferMode.Config;
                  break;
               case 0x03: // End of data
                  mode = TransferMode.End;
                  break;
               default:
                  break;
            }
         }
         else
         {
            mode = TransferMode.Data;
         }

         return mode;
      }

      private byte[] GetPackageData(TransferMode mode, object oData)
      {
         switch (mode)
         {
            case TransferMode.Data:
               return (byte[])oData;
            case TransferMode.Config:
            case TransferMode.End:
               // Drops the six signature bytes and the identifier. Example: a nine-byte End packet
               // yields a two-byte payload.
               return ((byte[])oData)
                   .Skip(_signatureHeader.Length + 1)
                   .ToArray();
            default:
               // Unknown mode has no payload, matching the null returned by ProcessData.
               return null;
         }
      }
   }
}
