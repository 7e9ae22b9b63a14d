using System;

namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// Built from one log line; the parse never throws for short or unknown lines, but a line that
    /// names a known type and severity with a malformed timestamp makes int.Parse or the DateTime
    /// constructor throw out of the constructor.
    /// </summary>
    internal class LicopPlaybackItem
    {
        private string mData;
        private bool mValid = false;
        private DateTime mTime;
        private LicopPlaybackItemType mType;
        private LicopPlaybackItemSeverity mSeverity;
        private string mModuleID;
        private string mSocketId;
        private string mChannelID;
        private bool mWaitForTrigger = false;
        private bool mTriggerReceived = false;
        private object mPayload;
        private LicopPlaybackItemCommunicationDirection mDirection = LicopPlaybackItemCommunicationDirection.None;

        //--------------------Constructors--------------------

        // Create a LicopHostViewer Playback Data Item by parsing a text data line.
        public LicopPlaybackItem(string Data)
        {
            // Every field is reset before parsing so an unparsed or invalid line leaves Unknown
            // type, Unknown severity, an empty module and channel, and a null payload.
            mData = Data;
            mValid = false;
            mTime = new DateTime(); // Unknown
            mType = LicopPlaybackItemType.Unknown;
            mSeverity = LicopPlaybackItemSeverity.Unknown;
            mDirection = LicopPlaybackItemCommunicationDirection.None;
            mModuleID = "";
            mChannelID = "";
            mWaitForTrigger = false;
            mTriggerReceived = false;
            mPayload = null;
            ParseData();
        }

        //--------------------Data Properties--------------------

        // The text line data from which this item will/was parsed.
        public string Data
        {
            get { return mData; }
            set { mData = value; } // Use this to specify data for a line protocol event.
        }

        // Whether or not this line is valid (it did parse to a known entry type).
        public bool Valid
        {
            get { return mValid; }
            set { mValid = value; }
        }

        // The date and time of this entry.
        public DateTime Time
        {
            get { return mTime; }
            set { mTime = value; }
        }

        // The type of event this entry describes.
        public LicopPlaybackItemType Type
        {
            get { return mType; }
            set { mType = value; }
        }

        // The severity of the event this entry describes.
        public LicopPlaybackItemSeverity Severity
        {
            get { return mSeverity; }
            set { mSeverity = value; }
        }

        protected LicopPlaybackItemCommunicationDirection CommunicationDirection
        {
            get { return mDirection; }
            set { mDirection = value; }
        }

        //--------------------Parsed and/or Derived Properties--------------------

        // For App Events: The ID of the module containing the channel this event refers to
        // for which data was sent to or received from.
        public string ModuleID
        {
            get { return mModuleID; }
            set { mModuleID = value; }
        }

        // For App Events: The ID of the channel for which data was sent to or received from.
        public string ChannelID
        {
            get { return mChannelID; }
            set { mChannelID = value; }
        }

        // For App Data: Whether or not this entry was at one time waiting for trigger data.
        public bool WaitForTrigger
        {
            get { return mWaitForTrigger; }
            set { mWaitForTrigger = value; }
        }

        // For App Data: Whether or not this enty received trigger data.
        public bool TriggerReceived
        {
            get { return mTriggerReceived; }
            set { mTriggerReceived = value; }
        }

        // For App or Line Protocol events, this will be the text or bytes (binary) payload received from/sent to
        // the IO/TX-Model during the event.
        public object Payload
        {
            get
            {
                // Callers always get a non-null object; an unset payload reads as an empty string
                // rather than null.
                if (mPayload == null) return "";
                else return mPayload;
            }
            set { mPayload = value; }
        }

        public string PayloadASCII
        {
            get
            {
                if (mPayload != null)
                {
                    if (mPayload is string)
                    {
                        // The payload is textual already, so no additional conversion is needed.
                        return (string)mPayload;
                    }
                    else if (mPayload is byte[])
                    {
                        // Convert the bytes payload directly into its equivalent text representation.
                        // (No translation or escaping of control characters will occur.)
                        var result = new System.Text.StringBuilder();

                        // Each byte maps straight to the char of the same code (0 to 255), so
                        // bytes above 127 come out as Latin-1 characters, not UTF-8.
                        foreach (var @byte in (byte[])mPayload)
                        {
                            result.Append((char)@byte);
                        }

                        return result.ToString();
                    }
                }

                return "";
            }
        }

        public byte[] PayloadBytes
        {
            get
            {
                // Text payloads from protocol lines return null here; only Appdata and Rawdata
                // payloads built by AddData are byte arrays.
                if (mPayload != null && mPayload is byte[])
                {
                    // The payload currently IS binary data, so return it as such (already binary).
                    return (byte[])mPayload;
                }
                else
                    return null;
            }
        }

        // For App or Line Protocol events, this will the socket id of the IO/TX-Model module the data was
        // sent to or received from.
        public string SocketId
        {
            get { return mSocketId; }
            set { mSocketId = value; }
        }

        public bool Send => CommunicationDirection == LicopPlaybackItemCommunicationDirection.Send;

        public bool Received => CommunicationDirection == LicopPlaybackItemCommunicationDirection.Received;

        //--------------------Conversion Methods--------------------

        // Assumes the Payload is textual, so returns it as such.
        public override string ToString()
        {
            return PayloadASCII;
        }

        //--------------------Protected Methods--------------------

        // Interpret the member-variable Data into its meaningful parts.
        private void ParseData()
        {
            // Lines shorter than 40 characters or starting with a tab are never parsed as entries;
            // tab-led lines are Rawdata hex continuations passed to AddData instead.
            if (!string.IsNullOrEmpty(mData) && mData.Length >= 40 && mData[0] != '\t')
            {
                //Parse the CSV fields
                string[] parts = mData.Split(',');

                //Need at least four fields
                if (parts.Length > 3)
                {
                    //Fifth field can be more comma separated, and is used as-is
                    if (parts[0].Length < 23) return;

                    // Matching is exact and case-sensitive after trimming; any other text leaves
                    // the type Unknown and the item invalid.
                    switch (parts[1].Trim())
                    {
                        case "Protocol":
                            mType = LicopPlaybackItemType.Protocol;
                            break;
                        case "Appdata":
                            mType = LicopPlaybackItemType.Appdata;
                            break;
                        case "Rawdata":
                            mType = LicopPlaybackItemType.Rawdata;
                            break;
                    }

                    switch (parts[2].Trim())
                    {
                        case "Information":
                            mSeverity = LicopPlaybackItemSeverity.Information;
                            break;
                        case "Warning":
                            mSeverity = LicopPlaybackItemSeverity.Warning;
                            break;
                        case "Error":
                            mSeverity = LicopPlaybackItemSeverity.Error;
                            break;
                        case "Verbose":
                            mSeverity = LicopPlaybackItemSeverity.Verbose;
                            break;
                    }

                    // Set validity.
                    mValid = mType != LicopPlaybackItemType.Unknown && mSeverity != LicopPlaybackItemSeverity.Unknown;

                    // Continue parsing entry fields.
                    if (mValid)
                    {
                        //field[0] is a date and time string: 'YYYY-MM-DDTHH:MM:SS.FFF'

                        mTime = new DateTime(
                            int.Parse(parts[0].Substring(0, 4)),
                            int.Parse(parts[0].Substring(5, 2)),
                            int.Parse(parts[0].Substring(8, 2)),
                            int.Parse(parts[0].Substring(11, 2)),
                            int.Parse(parts[0].Substring(14, 2)),
                            int.Parse(parts[0].Substring(17, 2)),
                            int.Parse(parts[0].Substring(20, 3)));

                        //field[3] and on are the data payload.
                        var payloadBuilder = new System.Text.StringBuilder(parts[3]);
                        if (parts.Length > 4)
                        {
                            for (int i = 4; i < parts.Length; i++)
                            {
                                payloadBuilder.Append(",").Append(parts[i]);
                            }
                        }
                        string payload = payloadBuilder.ToString();

                        if (mType == LicopPlaybackItemType.Protocol)
                        {
                            // Remove any leading and/or trailing whitespaces.
                            mPayload = payload.Trim();

                            // Parse the module ID, channel ID and socket ID from a line protocol event.
                            bool channelOpenedOrClosed = payload.IndexOf("Opened channel") >= 0 || payload.IndexOf("Closed channel") >= 0;

                            int moduleIDAndChannelIDAndSocketIDIndex = payload.IndexOf(" (0x");
                            if (channelOpenedOrClosed && moduleIDAndChannelIDAndSocketIDIndex > 0)
                            {
                                // The module ID is read as the 17 characters at offset 16 and the
                                // channel ID runs from offset 34 up to " (0x"; a marker before
                                // offset 34 makes Substring throw.
                                mModuleID = payload.Substring(16, 17);
                                mChannelID = payload.Substring(34, moduleIDAndChannelIDAndSocketIDIndex - 34);
                                // Six characters from the "0x" after the space and parenthesis, so
                                // the socket ID keeps its "0x" prefix.
                                this.SocketId = payload.Substring(moduleIDAndChannelIDAndSocketIDIndex + 2, 6);
                            }
                        }
                        else
                        {
                            // Parse the module ID, channel and socket info from an application event.
                            int moduleIDAndChannelIDIndex = payload.IndexOf(" (0x");
                            // App lines without " (0x" keep an empty module and channel, no
                            // direction and a null payload.
                            if (moduleIDAndChannelIDIndex != -1)
                            {
                                // The module ID is 17 characters at offset 5 and the channel ID
                                // runs from offset 23 to the marker; a marker before 23 or a
                                // payload shorter than 22 makes Substring throw.
                                mModuleID = payload.Substring(5, 17);
                                mChannelID = payload.Substring(23, moduleIDAndChannelIDIndex - 23);
                                this.SocketId = payload.Substring(moduleIDAndChannelIDIndex + 2, 6);

                                // Set only for an incoming line on channel IN, LI or DI.
                                mWaitForTrigger = payload[1] == '<' && (mChannelID == "IN" || mChannelID == "LI" || mChannelID == "DI");

                                // Only a leading space followed by an arrow sets a direction; any
                                // other prefix leaves it as None.
                                if (payload.StartsWith(" <--"))
                                {
                                    CommunicationDirection = LicopPlaybackItemCommunicationDirection.Received;
                                }
                                if (payload.StartsWith(" -->"))
                                {
                                    CommunicationDirection = LicopPlaybackItemCommunicationDirection.Send;
                                }

                                if (mType == LicopPlaybackItemType.Appdata)
                                {
                                    // Text starts 11 characters after the marker; a shorter
                                    // payload leaves the Appdata payload null.
                                    if (payload.Length < (moduleIDAndChannelIDIndex + 11)) return;

                                    string temp = payload.Substring(moduleIDAndChannelIDIndex + 11);
                                    AddData(temp);
                                }
                                else if (mType == LicopPlaybackItemType.Rawdata)
                                {
                                    //Raw data is not input on creation, only on AddData()
                                }
                            }
                        }
                    }
                }
            }
        }

        // Is this item appended data - not plausible if this is a protocol event.
        public void AddData(string Data)
        {
            // Appended data is ignored on an invalid item or when either string is empty.
            if (!string.IsNullOrEmpty(Data) && !string.IsNullOrEmpty(mData) && mValid)
            {
                System.Collections.Generic.List<byte> newData = new System.Collections.Generic.List<byte>();

                if (mType == LicopPlaybackItemType.Rawdata && Data[0] == '\t')
                {
                    // Assumes a tab followed by 16 two-character hex bytes split by single spaces
                    // (47 characters); shorter input makes Substring throw.
                    string[] bytes = Data.Substring(1, 47).Split(' ');

                    foreach (string strByte in bytes)
                    {
                        if (strByte == "??" || strByte.Length != 2)
                        {
                            // Reading stops at the first "??" or malformed token, so later bytes
                            // on the line are dropped.
                            break;
                        }
                        else
                        {
                            // Example: "3F" gives 3 * 16 + 15 = 63.
                            newData.Add((byte)((HexCharToNum(strByte[0]) * 16) +
                                (HexCharToNum(strByte[1]))));
                        }
                    }
                }
                else if (mType == LicopPlaybackItemType.Appdata)
                {
                    // Add a LF between data sent in separate lines.
                    if (mPayload != null)
                    {
                        // A line feed separates each appended Appdata line from the text already
                        // held.
                        newData.Add((byte)10);
                    }

                    // Each char is cut to its low byte, so characters above 255 lose data.
                    foreach (var @char in Data)
                    {
                        newData.Add((byte)@char);
                    }
                }


                // A text payload (protocol item) is never replaced, so appended data is dropped
                // for it.
                if (mPayload == null)
                {
                    // Already a byte array, so just save is as the payload.
                    mPayload = newData.ToArray();
                }
                else if (mPayload is byte[] existingData)
                {
                    // Update the existing payload.
                    var newDataList = new System.Collections.Generic.List<byte>(existingData);
                    newDataList.AddRange(newData);

                    mPayload = newDataList.ToArray();
                }
            }
        }

        // Convert a hexadecimal character into it's numeric equivalent.
        private static int HexCharToNum(char hexChar)
        {
            // Only digits and upper-case A-F are handled; lower-case letters give values above 15.
            if (hexChar >= 'A')
                return (int)(hexChar - 'A' + 10);
            else
                return (int)(hexChar - '0');
        }

        //--------------------Public Methods--------------------

        // Whether or not this item matches the given module and channel IDs.
        public bool IsMatch(string type, string serial, string channel)
        {
            // The module ID is compared as "type:serial", with exact, case-sensitive matching on
            // both fields.
            return this.ModuleID == type + ":" + serial && this.ChannelID == channel;
        }

        public bool IsMatch(LicopPlaybackChannel channel)
        {
            return IsMatch(channel.ModuleType, channel.ModuleSerial, channel.ChannelName);
        }
    }
}
