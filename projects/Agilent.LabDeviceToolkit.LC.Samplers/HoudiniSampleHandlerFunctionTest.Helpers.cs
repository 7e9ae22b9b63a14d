using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Xml;
using Math = System.Math;
using Convert = System.Convert;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
  public partial class HoudiniSampleHandlerFunctionTest : HoudiniTestBase
  {

    #region helper functions
    #region nested classes
    public class ExpectedEventresult
    {
      public DataResultValue Result { get; private set; }
      public int OccurencesToReceive { get; set; }
      public ExpectedEventresult(DataResultValue result, int occurencesToReceive)
      {
        Result = result;
        OccurencesToReceive = occurencesToReceive;
      }
    }


    #region bug 55740 - Add needle seat checks to friction test procedures
    internal class KnownErrorEvent
    {
      public int Code { get; set; }
      public string ResultID { get; set; }
      public int Parameter { get; set; }
      public int Priority { get; set; }
      public string Message { get; set; }
      public string ErrorDetails { get; set; }
      public TestPhaseType TestPhase { get; set; }
      public TESTSTATUS TestStatus { get; set; }
      public LCEventData EventData { get; set; }
      public bool HasOccurred { get { return EventData != null; } }

      public KnownErrorEvent(int code, int parameter, int priority, TestPhaseType testPhase, string message)
      {
        // Overloads taking a result ID store code -1, and overloads taking a code store an empty
        // ResultID, so exactly one of the two identifies the event.
        Initialize(code, string.Empty, parameter, priority, testPhase, message);
      }

      public KnownErrorEvent(int code, int parameter, int priority, TestPhaseType testPhase, params string[] messages)
      {
        Initialize(code, string.Empty, parameter, priority, testPhase, messages);
      }

      public KnownErrorEvent(string resultId, int parameter, int priority, TestPhaseType testPhase, string message)
      {
        Initialize(-1, resultId, parameter, priority, testPhase, message);
      }

      public KnownErrorEvent(string resultId, int parameter, int priority, string comment, TestPhaseType testPhase, string message)
      {
        Initialize(-1, resultId, parameter, priority, comment, testPhase, message);
      }

      public KnownErrorEvent(string resultId, int parameter, int priority, TestPhaseType testPhase, params string[] messages)
      {
        Initialize(-1, resultId, parameter, priority, testPhase, messages);
      }

      /// <summary>
      /// ErrorDetails is set after the shared Initialize, which does not touch it, so only this
      /// overload fills it.
      /// </summary>
      private void Initialize(int code, string resultID, int parameter, int priority, string errorDetails, TestPhaseType testPhase, params string[] messages)
      {
        Initialize(code, resultID, parameter, priority, testPhase, messages);
        ErrorDetails = errorDetails;
      }

      private void Initialize(int code, string resultID, int parameter, int priority, TestPhaseType testPhase, params string[] messages)
      {
        Code = code;
        ResultID = resultID;
        EventData = null;
        Parameter = parameter;
        Priority = priority;
        // Several messages are joined one per line. A null or empty array gives an empty message.
        Message = messages?.Length > 0 ? string.Join(Environment.NewLine, messages) : string.Empty;
        TestPhase = testPhase;
        // Every known event starts as FAIL, and it counts as occurred only once EventData is
        // assigned.
        TestStatus = TESTSTATUS.Failed;
      }

      /// <summary>
      /// If EventData is null then "MessageErrorEventNoHint" will be returned.
      /// </summary>
      /// <returns>If EventData is null then "MessageErrorEventNoHint" will be returned else formatted event description.</returns>
      public string GetFormattedEventDescription()
      {
        if (EventData != null)
        {
          return string.Format(Strings.FrictionTestInstrumentErrorOccured, Code, EventData.Param, EventData.CodeDescriptionLocalized);
        }
        else
        {
          return Strings.MessageErrorEventNoHint;
        }
      }

      public enum TestPhaseType
      {
        NotApplicable = 0,
        Init = 1,
        FrictionTest = 2,
        /// <summary>
        /// The values are powers of two, although the enum is not marked as flags.
        /// </summary>
        AutoReferencing = 4
      }
    }
    #endregion
    #region bug 56631 - Edit and Update Standard Friction Test Limits / UPdate User Values Procedure"
    /// <summary>
    /// A class representing a custom result or limit to display in "Friction Press" command instrument control tab
    /// for Agilent.LabDeviceToolkit.LC.Samplers.HoudiniSampleHandlerFunctionTest.FrictionTestSpecConf.xml or for
    /// Agilent.LabDeviceToolkit.LC.Samplers.HoudiniSampleHandlerFunctionTest.UpdateUserValues.xml.
    /// </summary>
    private class UserResultOrLimitData
    {
      private event EventHandler<StringEventArgs> ConvertToUserValue;

      public UserResultOrLimitData(string key, string userName, string userUnit)
        : this(key, userName, userUnit, string.Empty, null)
      {
      }

      public UserResultOrLimitData(string key, string userName, string userUnit, string userDescription, EventHandler<StringEventArgs> convertToUserValue)
      {
        Key = key;
        UserName = userName;
        UserUnit = userUnit;
        UserDescription = userDescription;
        ConvertToUserValue = convertToUserValue;
      }

      /// <summary>
      /// The Key identifying the user result or limit.
      /// </summary>
      public string Key { get; private set; }

      /// <summary>
      /// The user name of the result or limit.
      /// </summary>
      public string UserName { get; private set; }

      /// <summary>
      /// The user unit of the result or limit.
      /// </summary>
      public string UserUnit { get; private set; }

      /// <summary>
      /// The user description of the result or limit.
      /// </summary>
      public string UserDescription { get; private set; }

      /// <summary>
      /// Invokes the ConvertToUserValue event.
      /// </summary>
      /// <param name="value">The value to convert.</param>
      /// <returns>The converted value or the original one if the ConvertToUserValue is not set.</returns>
      public string GetUserValue(string value)
      {
        // Copying the delegate into a local means a concurrent unsubscribe cannot null it between
        // the check and the call. Handlers return their result by rewriting eventArgs.Text.
        var convert = ConvertToUserValue;
        if (convert != null)
        {
          var eventArgs = new StringEventArgs(value);
          convert(this, eventArgs);

          return eventArgs.Text;
        }
        else
          return value;
      }
    }
    #endregion
    /// <summary>
    /// Friction area between displacement values in Step1 / Step2.
    /// </summary>
    public class FrictionItem
    {
      /// <summary>
      /// Friction position item start sample number.
      /// </summary>
      public int StartIndexPos { get; set; }

      /// <summary>
      /// Friction position item stop sample number.
      /// </summary>
      public int StopIndexPos { get; set; }

      /// <summary>
      /// Friction current item start sample number.
      /// </summary>
      public int StartIndexCur { get; set; }

      /// <summary>
      /// Friction current item stop sample number.
      /// </summary>
      public int StopIndexCur { get; set; }

      /// <summary>
      /// Friction item name / key.
      /// </summary>
      public string Name { get; set; }

      /// <summary>
      /// Friction position item signal id.
      /// </summary>
      public string SigIdPos { get; set; }

      /// <summary>
      /// Friction current item signal id.
      /// </summary>
      public string SigIdCur { get; set; }

      /// <summary>
      /// Friction resultvalue id.
      /// </summary>
      public string ResValId { get; set; }

      public FrictionItem(string name, string sigIdPos, string sigIdCur, string resValId)
      {
        Name = name;
        SigIdPos = sigIdPos;
        SigIdCur = sigIdCur;
        ResValId = resValId;
        // -1 marks an index not found yet. Code that reads these indices must check for it.
        StartIndexPos = -1;
        StopIndexPos = -1;
        StartIndexCur = -1;
        StopIndexCur = -1;
      }
    }


    /// <summary>
    /// Find the neares position to the xSet
    /// </summary>
    public class NearestIndexItem
    {
      public double SetVal { get; set; }

      public double ActVal { get; set; }

      /// <summary>
      /// Positive when the actual value is below the set value.
      /// </summary>
      public double Offset { get { return SetVal - ActVal; } }

      public int Index { get; set; }

      public NearestIndexItem(int index, double setVal, double actVal)
      {
        Index = index;
        SetVal = setVal;
        ActVal = actVal;
      }
    }

    //Slice given by to sample numbers
    public class FrictionSlice
    {
      //start displacement value
      public double StartValue { get; set; }

      //corresponding start data sample number
      public int StartValueIdx { get; set; }

      //stop displacement value
      public double StopValue { get; set; }

      //corresponding stop data sample number
      public int StopValueIdx { get; set; }

      //length of friction slice defined by decreasing or increasing displacement value
      public double SliceLength { get { return StartValue - StopValue; } }

      //check whether the friction slice is valid (two found start/stop sample numbers)
      public bool IsValid { get { return (StartValueIdx != -1) && (StopValueIdx != -1) && (StartValueIdx != StopValueIdx); } }

      // Is the profile reversed or not
      public bool IsReversed { get; set; }

      public FrictionSlice()
      {
        StartValue = 0;
        StartValueIdx = -1;

        StopValue = 0;
        StopValueIdx = -1;

        IsReversed = false;
      }
    }

    /// <summary>
    /// Storage class for offset positions to use also with backwards compatibility.
    /// </summary>
    private partial class OffsetPosition
    {
      /// <summary>
      /// Position ID as enum value.
      /// </summary>
      public PositionNames Name { get; set; } = PositionNames.UNKNOWN;
      /// <summary>
      /// X offset data.
      /// </summary>
      public DataResultValue X { get; set; } = null;
      /// <summary>
      /// Y offset data.
      /// </summary>
      public DataResultValue Y { get; set; } = null;
      /// <summary>
      /// Z offset data.
      /// </summary>
      public DataResultValue Z { get; set; } = null;
      /// <summary>
      /// Command to use for updating the result value.
      /// </summary>
      public string Command { get; set; } = string.Empty;
      /// <summary>
      /// Index number of the first diagnostic buffer parameter to use for calulation after. Will be used for hotel/wash port updating.
      /// </summary>
      public int StartWithParameter { get; set; } = 0;

      /// <summary>
      /// Create a new offset position item for position without buffer data.
      /// </summary>
      /// <param name="name">PositionNames name</param>
      /// <param name="x">X result value</param>
      /// <param name="y">Y result value</param>
      /// <param name="z">Z result value</param>
      /// <param name="command">Command for update</param>
      public OffsetPosition(PositionNames name, DataResultValue x, DataResultValue y, DataResultValue z, string command) : this(name, x, y, z, command, 0)
      {
      }

      /// <summary>
      /// Create a new offset position item for position without buffer data.
      /// </summary>
      /// <param name="name">PositionNames name</param>
      /// <param name="x">X result value</param>
      /// <param name="y">Y result value</param>
      /// <param name="z">Z result value</param>
      /// <param name="command">Command for update</param>
      /// <param name="startWithParameter">First parameter for diagnostic buffer use</param>
      public OffsetPosition(PositionNames name, DataResultValue x, DataResultValue y, DataResultValue z, string command, int startWithParameter)
      {
        Name = name;
        Command = command;
        StartWithParameter = startWithParameter;
        X = x;
        Y = y;
        Z = z;
      }

      /// <summary>
      /// Check if the position values are acceptable for storing and for using in friction slices.
      /// </summary>
      /// <returns>False if one of the results are invalid, 0 or out of limits.</returns>
      public bool PositionsValid()
      {
        // The &= operator does not short-circuit, so all three axes are always checked. A null X,
        // Y or Z throws NullReferenceException rather than returning false.
        bool positionValid = true;
        positionValid &= ResultValueIsValid(X);
        positionValid &= ResultValueIsValid(Y);
        positionValid &= ResultValueIsValid(Z);
        return positionValid;
      }

      /// <summary>
      /// Check if the given result item is valid respectively within limits and valid.
      /// </summary>
      /// <param name="result">Data item to check.</param>
      /// <returns>False if the value is invalid, 0 or outside of limits, else true.</returns>
      static bool ResultValueIsValid(DataResultValue result)
      {
        // invalid null data?
        if (!result.TestXmlItem.ISVALIDSpecified)
          return false;
        // invalid with value 0?
        if (result.Value == 0)
          return false;
        // invalid outside limit range?
        if (!result.IsInLimitRange)
          return false;
        // valid!
        return true;
      }

      /// <summary>
      /// Creteas an offset position item using the given test xml data and does return an added or generic item.
      /// </summary>
      /// <param name="pluginData"></param>
      /// <param name="name"></param>
      /// <param name="param"></param>
      /// <param name="resultValueReplaceString"></param>
      /// <returns></returns>
      public static OffsetPosition CreateOffsetPosition(TestXmlData pluginData, PositionNames name, int param, string resultValueReplaceString)
      {
        // resultValueReplaceString must contain a {0} placeholder that becomes "X", "Y" and "Z".
        // The indexer lookup and the OffsetPositionCommands lookup throw if a key is missing.
        return new OffsetPosition(name,
                                                   pluginData.ResultValues[string.Format(resultValueReplaceString, "X")],
                                                   pluginData.ResultValues[string.Format(resultValueReplaceString, "Y")],
                                                   pluginData.ResultValues[string.Format(resultValueReplaceString, "Z")],
                                                   AutoReferencingStuff.OffsetPositionCommands[name], param);
      }

      /// <summary>
      /// Creates or returns an data item for the given X/Y/Z positions.
      /// </summary>
      /// <param name="test"></param>
      /// <param name="pluginData"></param>
      /// <param name="prefix"></param>
      /// <param name="postfix"></param>
      /// <param name="name"></param>
      /// <param name="param"></param>
      /// <param name="resultValueReplaceString"></param>
      /// <returns></returns>
      public static OffsetPosition CreateOffsetPosition(LCEnhanced test, TestXmlData pluginData, string prefix, string postfix, PositionNames name, int param, string resultValueReplaceString)
      {
        return new OffsetPosition(name,
                                                   GetOrCreateResultValue(test, pluginData, prefix, postfix, string.Format(resultValueReplaceString, "X")),
                                                   GetOrCreateResultValue(test, pluginData, prefix, postfix, string.Format(resultValueReplaceString, "Y")),
                                                   GetOrCreateResultValue(test, pluginData, prefix, postfix, string.Format(resultValueReplaceString, "Z")),
                                                   AutoReferencingStuff.OffsetPositionCommands[name], param);

      }

      /// <summary>The result value prefix + name + postfix, added to the test's data when the procedure does not define it.</summary>
      private static DataResultValue GetOrCreateResultValue(LCEnhanced test, TestXmlData pluginData, string prefix, string postfix, string name)
      {
        string id = prefix + name + postfix;
        DataResultValue value;
        if (!pluginData.ResultValues.TryGetValue(id, out value))
        {
          value = new DataResultValue(pluginData, new ResultValue { ID = id, Name = id }, test);
          pluginData.ResultValues.Add(id, value);
        }
        return value;
      }
    }
    #region nestedClasses
    private class AutoReferencingStuff
    {
      #region nestedClasses
      public class ExpectedEventresult
      {
        public DataResultValue Result { get; private set; }
        public int OccurencesToReceive { get; set; }
        public ExpectedEventresult(DataResultValue result, int occurencesToReceive)
        {
          Result = result;
          OccurencesToReceive = occurencesToReceive;
        }
      }
      #endregion

      internal static List<PositionNames> MandatoryOffsetpositions { get { return m_MandatoryOffsetpositions; } set { m_MandatoryOffsetpositions = value; } }
      /// <summary>
      /// Positions that must be present, namely the reference pin and needle 2.
      /// </summary>
      private static List<PositionNames> m_MandatoryOffsetpositions = new List<PositionNames>() { PositionNames.REF_PIN, PositionNames.NEEDLE_2 };

      /// <summary>
      /// Maps each position to its instrument query. Hotel keys are "floor,room", matching
      /// GetFloorAndRoom.
      /// </summary>
      internal static Dictionary<PositionNames, string> OffsetPositionCommands { get; private set; } = new Dictionary<PositionNames, string>

      {
                { PositionNames.REF_PIN, "HPS:GEO:OFFSET:LOBBY?" },
                { PositionNames.NEEDLE_1, "HPS:GEO:OFFSET:NEEDLE? 1" },
                { PositionNames.NEEDLE_2, "HPS:GEO:OFFSET:NEEDLE? 2" },
                { PositionNames.HOTEL_1_1, "HPS:GEO:OFFSET:HOTEL? 1,1" },
                { PositionNames.HOTEL_1_2, "HPS:GEO:OFFSET:HOTEL? 1,2" },
                { PositionNames.HOTEL_2_1, "HPS:GEO:OFFSET:HOTEL? 2,1" },
                { PositionNames.HOTEL_2_2, "HPS:GEO:OFFSET:HOTEL? 2,2" },
                { PositionNames.HOTEL_3_1, "HPS:GEO:OFFSET:HOTEL? 3,1" },
                { PositionNames.HOTEL_3_2, "HPS:GEO:OFFSET:HOTEL? 3,2" },
                { PositionNames.HOTEL_4_1, "HPS:GEO:OFFSET:HOTEL? 4,1" },
                { PositionNames.HOTEL_4_2, "HPS:GEO:OFFSET:HOTEL? 4,2" },
                { PositionNames.HOTEL_5_1, "HPS:GEO:OFFSET:HOTEL? 5,1" },
                { PositionNames.HOTEL_5_2, "HPS:GEO:OFFSET:HOTEL? 5,2" },
                { PositionNames.HOTEL_6_1, "HPS:GEO:OFFSET:HOTEL? 6,1" },
                { PositionNames.HOTEL_6_2, "HPS:GEO:OFFSET:HOTEL? 6,2" },
                { PositionNames.HOTEL_7_1, "HPS:GEO:OFFSET:HOTEL? 7,1" },
                { PositionNames.HOTEL_7_2, "HPS:GEO:OFFSET:HOTEL? 7,2" },
                { PositionNames.HOTEL_8_1, "HPS:GEO:OFFSET:HOTEL? 8,1" },
                { PositionNames.HOTEL_8_2, "HPS:GEO:OFFSET:HOTEL? 8,2" },
                { PositionNames.WASHPORT, "HPS:GEO:OFFSET:WASH?" }
            };
    }
    #endregion
    #endregion
    /// <summary>
    /// Read one set of positions from the diagnostic buffer.
    /// Contains hard coded values that should be outsourced to an additional function file or the xml file.
    /// </summary>
    /// <param name="name">The position name to look for specified via PositionNames enum.</param>
    /// <param name="x">Read values for x</param>
    /// <param name="y">Read values for y</param>
    /// <param name="z">Read values for z</param>
    /// <returns>True if the positions were read succesfully, otherwise false.</returns>
    private bool ReadXYZPositionFromDiagBuffer(PositionNames name, bool isUseStoredData, out double x, out double y, out double z)
    {
      // Outputs start as NaN, so a false return never hands back stale or zero coordinates.
      x = double.NaN; y = double.NaN; z = double.NaN;
      var bufferValues = GetCorrespondingBufferValues(name, isUseStoredData);
      // no values? return false
      if (bufferValues == null)
        return false;
      // values to read
      string strX = null, strY = null, strZ = null;

      switch (name)
      {
        case PositionNames.UNKNOWN:
          return false;
        case PositionNames.REF_PIN:
          // REF_PIN and WASHPORT take only the first buffer line. An empty buffer list throws
          // ArgumentOutOfRangeException, and a line without the key throws KeyNotFoundException.
          strX = bufferValues[0]["x-offset"];
          strY = bufferValues[0]["y-offset"];
          strZ = bufferValues[0]["z-offset"];
          break;

        case PositionNames.NEEDLE_1:
        case PositionNames.NEEDLE_2:
          var needleNumber = (name == PositionNames.NEEDLE_1) ? "1" : "2";
          // The first line whose "needle" field matches the text "1" or "2" wins. If no line
          // matches, the strings stay null and the method returns false.
          foreach (var line in bufferValues)
          {
            if (line["needle"] == needleNumber)
            {
              strX = line["x-offset"];
              strY = line["y-offset"];
              strZ = line["z-offset"];
              break;
            }
          }
          break;
        case PositionNames.WASHPORT:
          strX = bufferValues[0]["x-offset"];
          strY = bufferValues[0]["y-offset"];
          strZ = bufferValues[0]["z-offset"];
          break;
        default:
          // Any name that GetFloorAndRoom does not map leaves all three strings null, so the
          // method returns false below.
          int floor, room;
          if (GetFloorAndRoom(name, out floor, out room))
          {
            // A hotel slot that has no line in the buffer still counts as read and yields 0/0/0.
            // It does not return false, so callers cannot tell it apart from a taught zero offset.
            strX = "0.0";
            strY = "0.0";
            strZ = "0.0";
            // looking with the buffer items to get the correct one
            foreach ( var line in bufferValues)
            {
              if (line["floor"] == floor.ToString() && line["room"] == room.ToString())
              {
                strX = line["x-offset"];
                strY = line["y-offset"];
                strZ = line["z-offset"];
                break;
              }
            }
          }
          break;
      }

      // values to read missing? do return false without reading anything!
      if (string.IsNullOrEmpty(strX) || string.IsNullOrEmpty(strY) || string.IsNullOrEmpty(strZ))
        return false;

      // all data values present, converting now to double
      x = Convert.ToDouble(strX, CultureInfo.InvariantCulture);
      y = Convert.ToDouble(strY, CultureInfo.InvariantCulture);
      z = Convert.ToDouble(strZ, CultureInfo.InvariantCulture);
      // done with reading and converting!
      return true;
    }

    /// <summary>
    /// Gets the matching floor and room item numbers from a PositionNames item.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="floor"></param>
    /// <param name="room"></param>
    /// <returns>True if the value was converted succesfully to floor/room number, otherwise false.</returns>
    private bool GetFloorAndRoom(PositionNames name, out int floor, out int room)
    {
      switch (name)
      {
        case PositionNames.HOTEL_1_1:
          floor = 1;
          room = 1;
          break;
        case PositionNames.HOTEL_1_2:
          floor = 1;
          room = 2;
          break;
        case PositionNames.HOTEL_2_1:
          floor = 2;
          room = 1;
          break;
        case PositionNames.HOTEL_2_2:
          floor = 2;
          room = 2;
          break;
        case PositionNames.HOTEL_3_1:
          floor = 3;
          room = 1;
          break;
        case PositionNames.HOTEL_3_2:
          floor = 3;
          room = 2;
          break;
        case PositionNames.HOTEL_4_1:
          floor = 4;
          room = 1;
          break;
        case PositionNames.HOTEL_4_2:
          floor = 4;
          room = 2;
          break;
        case PositionNames.HOTEL_5_1:
          floor = 5;
          room = 1;
          break;
        case PositionNames.HOTEL_5_2:
          floor = 5;
          room = 2;
          break;
        case PositionNames.HOTEL_6_1:
          floor = 6;
          room = 1;
          break;
        case PositionNames.HOTEL_6_2:
          floor = 6;
          room = 2;
          break;
        case PositionNames.HOTEL_7_1:
          floor = 7;
          room = 1;
          break;
        case PositionNames.HOTEL_7_2:
          floor = 7;
          room = 2;
          break;
        case PositionNames.HOTEL_8_1:
          floor = 8;
          room = 1;
          break;
        case PositionNames.HOTEL_8_2:
          floor = 8;
          room = 2;
          break;
        // Returns false with floor 0 and room 0 for non-hotel names, and no hotel uses 0.
        default:
          floor = 0;
          room = 0;
          return false;
      }
      // correct floor and room value found!
      return true;
    }

    /// <summary>
    /// Get the right list of dictionaries depending of the wanted position.
    /// </summary>
    /// <param name="name">Want name to retrieve the values for.</param>
    /// <returns>The matching list of dictionaries containing the stored values or null if the stored values are not available.</returns>
    private List<Dictionary<string, string>> GetCorrespondingBufferValues(PositionNames name, bool isUseStoredData)
    {
      switch (name)
      {
        case PositionNames.UNKNOWN:
          return null;
        case PositionNames.REF_PIN:
          // Each buffer is fetched and parsed once, then cached in its field for every later call.
          // The isUseStoredData flag only chooses between the stored ("AR...") and the verify
          // ("ARV...") buffer on that first fetch. A later call with the other flag still gets the
          // cached data until the field is reset.
          if (arpinBufferValues == null)
          {
            LCDiagData diag;
            if (!GetDiagBuffer(isUseStoredData?"ARPIN":"ARVPIN", out diag))
              return null;
            arpinBufferValues = ReadBufferValues(diag);
          }
          return arpinBufferValues;
        case PositionNames.NEEDLE_1:
        case PositionNames.NEEDLE_2:
          if (arneedleBufferValues == null)
          {
            LCDiagData diag;
            if (!GetDiagBuffer(isUseStoredData?"ARNEEDLE":"ARVNEEDLE", out diag))
              return null;
            arneedleBufferValues = ReadBufferValues(diag);
          }
          return arneedleBufferValues;
        case PositionNames.WASHPORT:
          if (arwashportBufferValues == null)
          {
            LCDiagData diag;
            if (!GetDiagBuffer(isUseStoredData ? "ARWASH" : "ARVWASH", out diag))
              return null;
            arwashportBufferValues = ReadBufferValues(diag);
          }
          return arwashportBufferValues;
        // Every name not listed above is treated as a hotel position, so any new PositionNames
        // value lands here unless it is given its own case.
        default:
          if (arhotelBufferValues == null)
          {
            LCDiagData diag;
            if (!GetDiagBuffer(isUseStoredData ? "ARHOTEL" : "ARVHOTEL", out diag))
              return null;
            arhotelBufferValues = ReadBufferValues(diag);
          }
          return arhotelBufferValues;
      }
    }
    #endregion

    #region bug 50079 - friction test procedures
    /// <summary>
    /// Copies each usage counter's reply parameter 1 into its result as a string. The method always
    /// returns true, since no reply is checked here.
    /// </summary>
    private bool ReadCounters()
    {
      //Read linear acces position slope measurement A (BORG)
      ProcedureData.ResultValues.Cnt_A_meter.ValueStr = ICLSampler.SendCommand("ACT:CNT? \"ADISA\"").GetStringParam(1);

      //Read linear acces position slope measurement  B (HEIDENHAIN)
      ProcedureData.ResultValues.Cnt_B_meter.ValueStr = ICLSampler.SendCommand("ACT:CNT? \"ADISB\"").GetStringParam(1);

      //Read linear acces position counter of X-axis
      ProcedureData.ResultValues.Cnt_X_meter.ValueStr = ICLSampler.SendCommand("ACT:CNT? \"ADISX\"").GetStringParam(1);

      //Read linear acces position counter of Y-axis
      ProcedureData.ResultValues.Cnt_Y_meter.ValueStr = ICLSampler.SendCommand("ACT:CNT? \"ADISY\"").GetStringParam(1);

      //Read linear acces position counter of Z1-axis
      ProcedureData.ResultValues.Cnt_Z1_meter.ValueStr = ICLSampler.SendCommand("ACT:CNT? \"ADISZ1\"").GetStringParam(1);

      //Read linear acces position counter of Z2-axis
      ProcedureData.ResultValues.Cnt_Z2_meter.ValueStr = ICLSampler.SendCommand("ACT:CNT? \"ADISZ2\"").GetStringParam(1);

      //Read counter to verify usage of hotel
      ProcedureData.ResultValues.Cnt_hotel_access.ValueStr = ICLSampler.SendCommand("ACT:CNT? \"HPAC\"").GetStringParam(1);

      //Read counter of movements of seat needle_axis_left
      ProcedureData.ResultValues.Cnt_Needle_home_Left.ValueStr = ICLSampler.SendCommand("ACT:CNT? \"NCNT1\"").GetStringParam(1);

      //Read counter of movements of seat needle_axis_right
      ProcedureData.ResultValues.Cnt_Needle_home_Right.ValueStr = ICLSampler.SendCommand("ACT:CNT? \"NCNT2\"").GetStringParam(1);

      //Read counter of movements of seat needle_left_over_seat
      ProcedureData.ResultValues.Cnt_needle_seat_Left.ValueStr = ICLSampler.SendCommand("ACT:CNT? \"SCNT1\"").GetStringParam(1);

      //Read counter of movements of seat needle_right_over_seat
      ProcedureData.ResultValues.Cnt_needle_seat_Right.ValueStr = ICLSampler.SendCommand("ACT:CNT? \"SCNT2\"").GetStringParam(1);

      return true;
    }


    /// <summary>
    /// Reads the three design reference points (needle park, hotel, reference pin) into the
    /// CAD_base_point results.
    /// </summary>
    private bool ReadCADBasePoints()
    {
      double xCad, yCad, zCad;
      //Read REF_NEEDLE_HOLDER_PARK_LEFT
      if (!ReadXYZPosition("HPS:GEO:~ABS:POS? 'REF_NEEDLE_HOLDER_PARK_LEFT'", 1, out xCad, out yCad, out zCad))
      {
        return false;
      }
      ProcedureData.ResultValues.CAD_base_point_needle_park_X.Value = xCad;
      ProcedureData.ResultValues.CAD_base_point_needle_park_Y.Value = yCad;
      ProcedureData.ResultValues.CAD_base_point_needle_park_Z.Value = zCad;

      //Read REF_HOTEL
      if (!ReadXYZPosition("HPS:GEO:~ABS:POS? 'REF_HOTEL'", 1, out xCad, out yCad, out zCad))
      {
        return false;
      }
      ProcedureData.ResultValues.CAD_base_point_hotel_X.Value = xCad;
      ProcedureData.ResultValues.CAD_base_point_hotel_Y.Value = yCad;
      ProcedureData.ResultValues.CAD_base_point_hotel_Z.Value = zCad;

      //Read REF_PIN
      if (!ReadXYZPosition("HPS:GEO:~ABS:POS? 'REF_BASE_PIN_VIRT'", 1, out xCad, out yCad, out zCad))
      {
        return false;
      }
      ProcedureData.ResultValues.CAD_base_point_ref_pin_X.Value = xCad;
      ProcedureData.ResultValues.CAD_base_point_ref_pin_Y.Value = yCad;
      ProcedureData.ResultValues.CAD_base_point_ref_pin_Z.Value = zCad;

      return true;
    }

    /// <summary>
    /// Reads the reference-pin touch positions from the diagnostic buffer into the RPHP results. It
    /// returns false if the buffer cannot be fetched or any entry fails to parse.
    /// </summary>
    private bool ReadRefPinTouchBuffer(DateTime minimumTime)
    {
      // The buffer name follows isStoreAutoreferencingData: "TPPIN" when data is being stored,
      // "TPVPIN" otherwise. minimumTime is not used to filter the entries.
      string bufferName = isStoreAutoreferencingData ? @"TPPIN" : @"TPVPIN";
      LCDiagData diag;
      if (!GetDiagBuffer(bufferName, out diag))
        return false;

      try
      {
        foreach (string data in diag.Data[0].Values)
        {
          //get ref pin limits valid flag
          string valueReferencePinLimit = data.Split(',')[2].Trim();
          // Each buffer entry is comma separated. Field 1 holds the numeric position and field 2
          // holds the limit name. An entry with fewer than three fields, or with a non-numeric
          // value, falls into the catch below and fails the whole read. Results already assigned
          // from earlier entries are kept.
          string temp = data.Split(',')[1].Trim();
          double value = double.Parse(temp, CultureInfo.InvariantCulture);
          //Add to result
          if (valueReferencePinLimit.Equals("RP_POS_X_RIGHT"))
          {
            ProcedureData.ResultValues.RPHP_X_Right.Value = value;
          }
          else if (valueReferencePinLimit.Equals("RP_POS_X_LEFT"))
          {
            ProcedureData.ResultValues.RPHP_X_Left.Value = value;
          }
          else if (valueReferencePinLimit.Equals("RP_POS_Y_FRONT"))
          {
            ProcedureData.ResultValues.RPHP_Y_Front.Value = value;
          }
          else if (valueReferencePinLimit.Equals("RP_POS_Y_BACK"))
          {
            ProcedureData.ResultValues.RPHP_Y_Back.Value = value;
          }
          else if (valueReferencePinLimit.Equals("RP_POS_Y_BOTTOM"))
          {
          }
        }
      }
      catch (Exception)
      {
        AddLogLine(string.Format("Error while parsing {0}", bufferName), LOG_CATEGORY.LogError);
        return false;
      }
      return true;
    }
    #region bug 55740 - Add needle seat checks to friction test procedures
    /// <summary>
    /// Derives needle deadlock and friction from the measured park-station currents. It returns
    /// false if any derived value fails its IsValid check.
    /// </summary>
    private bool CharakterizeNeedleValues(DateTime moduleTimeAtStart, bool leftNeedleDone, bool rightNeedleDone)
    {
      bool valueValid = true;
      // Only needles that were actually run are computed and checked. With both flags false the
      // method returns true without touching any result. moduleTimeAtStart is not used here.
      if (leftNeedleDone)
      {
        // Deadlock is the size of the spring current, and friction is the block current minus the
        // signed spring current. For example, block 0.8 and spring -0.3 give deadlock 0.3 and
        // friction 1.1.
        ProcedureData.ResultValues.NeedleLeftDeadlock.Value = Math.Abs(ProcedureData.ResultValues.NHP_Z1_NeedleSpringCurrent_Left.Value);
        ProcedureData.ResultValues.NeedleLeftFriction.Value = (ProcedureData.ResultValues.NHP_Z1_BlockOnParkStationCurrent_Left.Value - ProcedureData.ResultValues.NHP_Z1_NeedleSpringCurrent_Left.Value);
        //Fill result data
        if (!ProcedureData.ResultValues.NeedleLeftDeadlock.IsValid || !ProcedureData.ResultValues.NeedleLeftFriction.IsValid)
        {
          valueValid = false;
        }
      }

      if (rightNeedleDone)
      {
        ProcedureData.ResultValues.NeedleRightDeadlock.Value = Math.Abs(ProcedureData.ResultValues.NHP_Z1_NeedleSpringCurrent_Right.Value);
        ProcedureData.ResultValues.NeedleRightFriction.Value = (ProcedureData.ResultValues.NHP_Z1_BlockOnParkStationCurrent_Right.Value - ProcedureData.ResultValues.NHP_Z1_NeedleSpringCurrent_Right.Value);

        //Fill result data
        if (!ProcedureData.ResultValues.NeedleRightDeadlock.IsValid || !ProcedureData.ResultValues.NeedleRightFriction.IsValid)
        {
          valueValid = false;
        }
      }

      return valueValid;
    }


    private DateTime GetModuleTime()
    {
      // Asks the module for its own clock, so time stamps compare against instrument time rather
      // than the PC clock.
      LCReplyData time = ICLSampler.SendCommand(@"TIME?");
      return time.GetDateTimeParam(0);
    }
    #endregion
    #endregion
  }
}
