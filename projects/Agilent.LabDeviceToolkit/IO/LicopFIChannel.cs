/*
 * Implements file upload and download over a binary packet protocol with one-byte opcodes: 1 write
 * request, 2 read request, 3 data, 4 acknowledgement, 5 error and 6 version query. Both transfers
 * first check the device's protocol version. They then send a request holding the path as a
 * zero-terminated byte string and exchange numbered packets of up to mnBufferSize bytes, each with
 * a three-byte header of opcode, sequence high byte and sequence low byte. A packet shorter than
 * the buffer size ends the transfer. Every exchange holds the shared channel lock, and each failed
 * read or write is reported as Timeout.
 */
using System.Threading;

namespace Agilent.LabDeviceToolkit.IO
{
  internal class LicopFIChannel : LicopBaseChannel
  {
    public LicopFIChannel(ILicopChannel licopChannel, int nChannelID)
      : base(licopChannel, nChannelID, false)
    {
      // Twenty seconds per read or write. The buffer size includes the 3-byte header, so each
      // packet carries at most 4093 bytes of file data.
      mnTimeoutMS = 20000;
      mnBufferSize = 4096;
    }
    public IxteVexDevDrv.FileResult FileWrite(string strFilepath, System.IO.Stream stream)
    {
      lock (mLicopChannel)
      {
        IxteVexDevDrv.FileResult result = CheckProtocolMinimumVersion(1);
        if (result == IxteVexDevDrv.FileResult.OK)
        {
          // FIW- transfer request
          byte[] buffer = new byte[strFilepath.Length + 2];
          buffer[0] = 1; // FIW opcode
          for (int nIndex = 0; nIndex < strFilepath.Length; nIndex++)
          {
            buffer[nIndex + 1] = (byte)strFilepath[nIndex];
          }
          buffer[buffer.Length - 1] = 0; // end of string
          if (!WriteChannelBinary(buffer, mnTimeoutMS))
          {
            return IxteVexDevDrv.FileResult.Timeout;
          }
          byte[] readBuf = null;
          if (!ReadChannelBinary(out readBuf, mnTimeoutMS))
          {
            return IxteVexDevDrv.FileResult.Timeout;
          }
          // Error packets carry a 16-bit big-endian code in bytes 1 and 2. Any other reply is
          // taken as permission to send.
          if (readBuf[0] == 5)
          {
            // error code
            return LookupErrorCode(readBuf[1] * 256 + readBuf[2]);
          }

          // now write the data
          byte[] writeBuffer = new byte[mnBufferSize];
          ushort nSeqnum = 1;
          stream.Position = 0;
          do
          {
            // Example with 5000 bytes: the packet at position 0 is full, carrying 4093 bytes. At
            // position 4093 the test 4093 > 907 holds, so the last packet is 910 bytes and the
            // loop stops. A stream of exactly 4093 bytes ends with a 3-byte packet that carries no
            // data, and so does an empty stream.
            if (stream.Position > (stream.Length - (mnBufferSize - 3)))
            {
              // last packet is smaller
              writeBuffer = new byte[stream.Length - stream.Position + 3];
            }
            writeBuffer[0] = 3; // DATA
            writeBuffer[1] = (byte)((nSeqnum / 256) & 0xff); // seq number hi
            writeBuffer[2] = (byte)((nSeqnum % 256) & 0xff); // seq number low
            stream.Read(writeBuffer, 3, writeBuffer.Length - 3);
            if (!WriteChannelBinary(writeBuffer, mnTimeoutMS))
            {
              return IxteVexDevDrv.FileResult.Timeout;
            }

            // read answer
            readBuf = null;
            if (!ReadChannelBinary(out readBuf, mnTimeoutMS))
            {
              return IxteVexDevDrv.FileResult.Timeout;
            }
            // A reply with opcode 4 must echo the sequence number just sent; replies with other
            // opcodes besides 5 are accepted without checks.
            if (readBuf[0] == 5)
            {
              // error code
              return LookupErrorCode(readBuf[1] * 256 + readBuf[2]);
            }
            else if (readBuf[0] == 4)
            {
              // DTA -sent msg is aknowledgement
              if (readBuf[1] * 256 + readBuf[2] != nSeqnum)
              {
                return IxteVexDevDrv.FileResult.ERR_WRONG_SEQ_NO;
              }
            }
            // A 16-bit counter to match the two sequence bytes in the header.
            nSeqnum++;
          } while (writeBuffer.Length == mnBufferSize);
        }
        return result;
      }
    }

    public IxteVexDevDrv.FileResult FileRead(string strFilepath, System.IO.Stream stream)
    {
      lock (mLicopChannel)
      {
        // Clears the stream before anything is sent, so a failed transfer leaves only the data
        // received up to that point.
        stream.SetLength(0);
        IxteVexDevDrv.FileResult result = CheckProtocolMinimumVersion(1);
        if (result == IxteVexDevDrv.FileResult.OK)
        {
          // FIR- transfer request
          byte[] buffer = new byte[strFilepath.Length + 2];
          buffer[0] = 2; // FIR opcode
          for (int nIndex = 0; nIndex < strFilepath.Length; nIndex++)
          {
            buffer[nIndex + 1] = (byte)strFilepath[nIndex];
          }
          buffer[buffer.Length - 1] = 0; // end of string
          if (!WriteChannelBinary(buffer, mnTimeoutMS))
          {
            return IxteVexDevDrv.FileResult.Timeout;
          }
          byte[] readBuf = null;
          ushort nRecvNum = 1;
          do
          {
            readBuf = null;
            if (!ReadChannelBinary(out readBuf, mnTimeoutMS))
            {
              return IxteVexDevDrv.FileResult.Timeout;
            }
            if (readBuf == null)
            {
              return IxteVexDevDrv.FileResult.Unknown;
            }
            if (readBuf[0] == 5)
            {
              // error code
              return LookupErrorCode(readBuf[1] * 256 + readBuf[2]);
            }
            else if (readBuf[0] == 4)
            {
              // Only opcode-4 packets are checked against the expected sequence number. The bytes
              // from index 3 of every non-error packet are appended to the stream.
              if (readBuf[1] * 256 + readBuf[2] != nRecvNum)
              {
                return IxteVexDevDrv.FileResult.ERR_WRONG_SEQ_NO;
              }
            }
            stream.Write(readBuf, 3, readBuf.Length - 3);

            // Only full-size packets are acknowledged; a shorter packet ends the transfer without
            // an acknowledgement.
            if (readBuf.Length == mnBufferSize)
            {
              // acknowledge packet
              byte[] ackBuport = new byte[3];
              ackBuport[0] = 4; // ACK opcode
              ackBuport[1] = (byte)((nRecvNum / 256) & 0xff); // seq number hi
              ackBuport[2] = (byte)((nRecvNum % 256) & 0xff); // seq number low
              if (!WriteChannelBinary(ackBuport, mnTimeoutMS))
              {
                return IxteVexDevDrv.FileResult.Timeout;
              }
            }
            nRecvNum++;
          } while (readBuf.Length == mnBufferSize);
        }
        return result;
      }
    }

    /// <summary>
    /// Sends the same request packet that FileWrite and FileRead build, and returns OK for any
    /// reply that is not an error packet.
    /// </summary>
    private IxteVexDevDrv.FileResult RequestAccess(string strFilepath, bool bWrite)
    {
      byte[] buffer = new byte[strFilepath.Length + 2];
      buffer[0] = bWrite ? (byte)1 : (byte)2; // WRQ or RRQ opcode
      for (int i = 0; i < strFilepath.Length; i++)
      {
        buffer[i + 1] = (byte)strFilepath[i];
      }
      buffer[buffer.Length - 1] = 0; // end of string
      if (!WriteChannelBinary(buffer, mnTimeoutMS))
      {
        return IxteVexDevDrv.FileResult.Timeout;
      }
      // check if aknowledge or error
      byte[] readBuf = null;
      if (!ReadChannelBinary(out readBuf, mnTimeoutMS))
      {
        return IxteVexDevDrv.FileResult.Timeout;
      }
      if (readBuf[0] == 5)
      {
        // error code
        return LookupErrorCode(readBuf[1] * 256 + readBuf[2]);
      }
      else
        return IxteVexDevDrv.FileResult.OK;
    }

    /// <summary>
    /// Sends the one-byte version query and compares the big-endian value in reply bytes 1 and 2
    /// with the minimum. For example, bytes 0x00 0x02 give version 2, which passes a minimum of 1.
    /// Byte 0 of the reply is not examined.
    /// </summary>
    private IxteVexDevDrv.FileResult CheckProtocolMinimumVersion(int nMinVersion)
    {
      if (!WriteChannelBinary(new byte[] { 6 }, mnTimeoutMS))
      {
        return IxteVexDevDrv.FileResult.Timeout;
      }
      byte[] readBuf = null;
      if (!ReadChannelBinary(out readBuf, mnTimeoutMS))
      {
        return IxteVexDevDrv.FileResult.Timeout;
      }
      if (readBuf[1] * 256 + readBuf[2] >= nMinVersion)
      {
        return IxteVexDevDrv.FileResult.OK;
      }
      else
        return IxteVexDevDrv.FileResult.WrongVersion;
    }

    /// <summary>
    /// Maps device error codes 0 to 10 to FileResult values; code 0 means OK and any other value
    /// gives Unknown.
    /// </summary>
    private IxteVexDevDrv.FileResult LookupErrorCode(int nCode)
    {
      switch (nCode)
      {
        case 0: return IxteVexDevDrv.FileResult.OK;
        case 1: return IxteVexDevDrv.FileResult.ERR_WRITE_ERROR;
        case 2: return IxteVexDevDrv.FileResult.ERR_FILE_NOT_FOUND;
        case 3: return IxteVexDevDrv.FileResult.ERR_WRONG_SEQ_NO;
        case 4: return IxteVexDevDrv.FileResult.ERR_DATA_WO_WRQ;
        case 5: return IxteVexDevDrv.FileResult.ERR_ACK_WO_DATA;
        case 6: return IxteVexDevDrv.FileResult.ERR_UNKNOWN_OPCODE;
        case 7: return IxteVexDevDrv.FileResult.ERR_NOT_IMPLEMENTED_YET;
        case 8: return IxteVexDevDrv.FileResult.ERR_READ_ERROR;
        case 9: return IxteVexDevDrv.FileResult.ERR_SIZE_LIMIT;
        case 10: return IxteVexDevDrv.FileResult.ERR_PERMISSION_DENIED;
        default: return IxteVexDevDrv.FileResult.Unknown;
      }
    }
    private int mnTimeoutMS;
    private int mnBufferSize;

  }
}
