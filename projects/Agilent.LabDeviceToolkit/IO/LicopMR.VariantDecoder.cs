/*
 * Decodes a compact, self-describing binary value format into JSON text. CreateStructure parses a
 * type-description tree once from a byte array: each node has a type byte, followed as needed by a
 * count, member names and child descriptions. ConvertDataToJSON then walks that tree against a
 * separate reader that holds the values, and emits JSON. Numbers are big-endian and strings are
 * zero-terminated. The *_CONST types carry their values inside the structure itself, so they are
 * converted to JSON during parsing, and the stored text is emitted unchanged for every data point.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.IO
{
  public class VariantStrucInfo
  {
    enum BinTypeID
    {
      BT_EMPTY = 0,
      BT_INT = 1,
      BT_UINT = 2,
      BT_FLOAT = 3,
      BT_STRING = 4,
      BT_VECTOR_HOMOGEN = 5, /* SIZE_t size, <item data><item data> ... <item data> */
      BT_VECTOR_HETEROGEN = 6, /* SIZE_t size, <item 1 data> <item 2 data> ... <item N data> */
      BT_OBJECT = 7, /* SIZE_t number, <name data><value data>...<name data><value data> (names are BT_STRING) */
      BT_OBJECT_CONST = 8,
      BT_VECTOR_HOMOGEN_CONST = 9,
      BT_VECTOR_HETEROGEN_CONST = 10
    };
    private BinTypeID mType;
    private string mConstValue;
    /// <summary>
    /// Item count for vectors and objects; all items of a homogeneous vector share the single
    /// description in mChilds[0].
    /// </summary>
    private uint mNumItems;
    private VariantStrucInfo[] mChilds;
    /// <summary>
    /// Member name when this node is an object member; otherwise empty.
    /// </summary>
    string mItemName = "";
    public static VariantStrucInfo CreateStructure(byte[] strucData, int offset)
    {
      VariantStrucInfo strucInfo = new VariantStrucInfo();

      // A read-only view of the bytes from offset to the end, from which the whole tree is parsed
      // recursively.
      MemoryStream ms = new MemoryStream(strucData, offset, strucData.Length - offset, false, false);
      BinaryReader reader = new BinaryReader(ms);
      strucInfo.ParseStructure(reader);
      return strucInfo;
    }

    public LCVariantDataPoint ConvertDataToJSON(BinaryReader reader)
    {
      LCVariantDataPoint dataPoint = new LCVariantDataPoint();
      // The first four bytes of each data point are read and dropped before the value itself.
      uint ids = ReadUInt32(reader);
      dataPoint.JSONString = ConvertToJSON(reader);
      return dataPoint;
    }

    private string ConvertToJSON(BinaryReader reader)
    {
      StringBuilder sb = new StringBuilder();
      switch (mType)
      {
        case BinTypeID.BT_EMPTY:
          sb.Append("null");
          break;
        case BinTypeID.BT_INT:
          sb.Append(ReadInt32(reader).ToString(CultureInfo.InvariantCulture));
          break;
        case BinTypeID.BT_UINT:
          sb.Append(ReadUInt32(reader).ToString(CultureInfo.InvariantCulture));
          break;
        case BinTypeID.BT_FLOAT:
          sb.Append(ReadFloat(reader).ToString(CultureInfo.InvariantCulture));
          break;
        case BinTypeID.BT_STRING:
          sb.Append("\"").Append(EscapeJson(ReadString(reader))).Append("\"");
          break;
        case BinTypeID.BT_VECTOR_HOMOGEN:
          sb.Append("[");
          // The one child description is reused mNumItems times, and each call consumes the next
          // value from reader.
          for (uint i = 0; i < mNumItems; i++)
          {
            if (i != 0)
              sb.Append(",");
            sb.Append(mChilds[0].ConvertToJSON(reader));
          }
          sb.Append("]");
          break;
        case BinTypeID.BT_VECTOR_HETEROGEN:
          sb.Append("[");
          for (uint i = 0; i < mNumItems; i++)
          {
            if (i != 0)
              sb.Append(",");
            sb.Append(mChilds[i].ConvertToJSON(reader));
          }
          sb.Append("]");
          break;
        case BinTypeID.BT_OBJECT:
          sb.Append("{");
          for (uint i = 0; i < mNumItems; i++)
          {
            if (i != 0)
              sb.Append(",");
            sb.Append("\"").Append(EscapeJson(mChilds[i].mItemName)).Append("\":");
            sb.Append(mChilds[i].ConvertToJSON(reader));
          }

          sb.Append("}");
          break;
        case BinTypeID.BT_OBJECT_CONST:
        case BinTypeID.BT_VECTOR_HOMOGEN_CONST:
        case BinTypeID.BT_VECTOR_HETEROGEN_CONST:
          // The stored text is emitted without reading anything from reader.
          sb.Append(mConstValue);
          break;
        default:
          break;
      }
      return sb.ToString();
    }

    private void ParseStructure(BinaryReader reader)
    {
      try
      {
        mChilds = new VariantStrucInfo[] { };
        mType = ReadType(reader);
        switch (mType)
        {
          case BinTypeID.BT_VECTOR_HOMOGEN:
            // The count is read directly, not through ReadItemCount, because only one child
            // description follows whatever the count is.
            mNumItems = ReadUInt32(reader);
            mChilds = new VariantStrucInfo[1];
            mChilds[0] = new VariantStrucInfo();
            mChilds[0].ParseStructure(reader);
            break;
          case BinTypeID.BT_VECTOR_HETEROGEN:
            mNumItems = ReadItemCount(reader);
            mChilds = new VariantStrucInfo[mNumItems];
            for (int i = 0; i < mChilds.Length; i++)
            {
              mChilds[i] = new VariantStrucInfo();
              mChilds[i].ParseStructure(reader);
            }
            break;
          case BinTypeID.BT_VECTOR_HOMOGEN_CONST:
            mNumItems = ReadUInt32(reader);
            mChilds = new VariantStrucInfo[1];
            mChilds[0] = new VariantStrucInfo();
            mChilds[0].ParseStructure(reader);
            // The type is switched to the non-constant form so that ConvertToJSON reads the values
            // that follow the description from this structure reader. It is then restored so that
            // later conversions return the stored text.
            mType = BinTypeID.BT_VECTOR_HOMOGEN;
            mConstValue = ConvertToJSON(reader);
            mType = BinTypeID.BT_VECTOR_HOMOGEN_CONST;
            break;
          case BinTypeID.BT_VECTOR_HETEROGEN_CONST:
            mNumItems = ReadItemCount(reader);
            mChilds = new VariantStrucInfo[mNumItems];
            for (int i = 0; i < mChilds.Length; i++)
            {
              mChilds[i] = new VariantStrucInfo();
              mChilds[i].ParseStructure(reader);
            }
            mType = BinTypeID.BT_VECTOR_HETEROGEN;
            mConstValue = ConvertToJSON(reader);
            mType = BinTypeID.BT_VECTOR_HETEROGEN_CONST;
            break;
          case BinTypeID.BT_OBJECT:
            mNumItems = ReadItemCount(reader);
            mChilds = new VariantStrucInfo[mNumItems];
            for (int i = 0; i < mChilds.Length; i++)
            {
              mChilds[i] = new VariantStrucInfo();
              mChilds[i].mItemName = ReadString(reader);
              mChilds[i].ParseStructure(reader);
            }
            break;
          case BinTypeID.BT_OBJECT_CONST:
            mNumItems = ReadItemCount(reader);
            mChilds = new VariantStrucInfo[mNumItems];
            for (int i = 0; i < mChilds.Length; i++)
            {
              mChilds[i] = new VariantStrucInfo();
              mChilds[i].mItemName = ReadString(reader);
              mChilds[i].ParseStructure(reader);
            }
            mType = BinTypeID.BT_OBJECT;
            mConstValue = ConvertToJSON(reader);
            mType = BinTypeID.BT_OBJECT_CONST;
            break;
          default:
            break;
        }
      }
      catch (Exception ex)
      {
        // throw; rethrows the original exception with its stack trace intact.
        string s = ex.Message;
        throw;
      }
    }
    /// <summary>
    /// Reverses the array in place and returns the same array, turning big-endian data into the
    /// order BitConverter expects on a little-endian host; for example 00 00 01 02 is read as 258.
    /// </summary>
    private byte[] RevertBytes(byte[] data)
    {
      for (int i = 0; i < data.Length / 2; i++)
      {
        byte temp = data[i];
        data[i] = data[data.Length - i - 1];
        data[data.Length - i - 1] = temp;
      }
      return data;
    }
    private uint ReadItemCount(BinaryReader reader)
    {
      uint count = ReadUInt32(reader);
      Stream stream = reader.BaseStream;
      // Each item needs at least one byte, so a larger count is rejected before arrays are
      // allocated; for example a count of 1000 with 12 bytes left throws InvalidDataException.
      if (count > stream.Length - stream.Position)
        throw new InvalidDataException("Item count exceeds the remaining structure data");
      return count;
    }
    private BinTypeID ReadType(BinaryReader reader)
    {
      return (BinTypeID)reader.ReadByte();
    }
    private double ReadFloat(BinaryReader reader)
    {
      // Floats are 8-byte doubles.
      return BitConverter.ToDouble(RevertBytes(reader.ReadBytes(8)), 0);
    }
    private uint ReadUInt32(BinaryReader reader)
    {
      return BitConverter.ToUInt32(RevertBytes(reader.ReadBytes(4)), 0);
    }
    private long ReadInt64(BinaryReader reader)
    {
      return BitConverter.ToInt64(RevertBytes(reader.ReadBytes(8)), 0);
    }
    private int ReadInt32(BinaryReader reader)
    {
      return BitConverter.ToInt32(RevertBytes(reader.ReadBytes(4)), 0);
    }
    private static string EscapeJson(string value)
    {
      StringBuilder sb = new StringBuilder();
      foreach (char c in value)
      {
        if (c == '"' || c == '\\')
          sb.Append('\\').Append(c);
        else if (c < 0x20)
          sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
        else
          sb.Append(c);
      }
      return sb.ToString();
    }
    private string ReadString(BinaryReader reader)
    {
      StringBuilder sb = new StringBuilder();
      // Characters are decoded with the reader's encoding, UTF-8 by default, until a zero
      // character is read. A missing terminator makes ReadChar throw at the end of the stream.
      for (char c = reader.ReadChar(); c != 0; c = reader.ReadChar())
      {
        sb.Append(c);
      }
      return sb.ToString();
    }
  }
}
