using System;
using System.Globalization;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors
{
    /// <summary>
    /// Contains information about the cell in a module that has one
    /// </summary>
    public class ICL_Det_Cell
    {
        private ICL_BaseDevice _DeviceBase;

        /// <summary>
        /// Gets the manufacturing date.
        /// </summary>
        /// <value>
        /// The manufacturing date.
        /// </value>
        public DateTime ManufacturingDate { get; private set; } = DateTime.MinValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="ICL_Det_Cell"/> class.
        /// </summary>
        /// <param name="devBase">The devBase.</param>
        internal ICL_Det_Cell(ICL_BaseDevice devBase)
        {
            _DeviceBase = devBase;
            this.Update();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is available.
        /// </summary>
        /// <value>
        ///   <c>true</c> if available; otherwise, <c>false</c>.
        /// </value>
        public bool Available {get; private set;}

        /// <summary>
        /// Gets a value indicating whether this instance is online.
        /// </summary>
        /// <value>
        ///   <c>true</c> if online; otherwise, <c>false</c>.
        /// </value>
        public bool Online {get; private set;}

        /// <summary>
        /// Gets the part number.
        /// </summary>
        /// <value>
        /// The part number.
        /// </value>
        public string PartNumber { get; private set; }

        /// <summary>
        /// Gets the serial.
        /// </summary>
        /// <value>
        /// The serial.
        /// </value>
        public string Serial { get; private set; }

        /// <summary>
        /// Gets the length of the path.
        /// </summary>
        /// <value>
        /// The length of the path.
        /// </value>
        public double PathLength { get; private set; }

        /// <summary>
        /// Gets the actual length of the path.
        /// </summary>
        /// <value>
        /// The actual length of the path.
        /// </value>
        public double? ActualPathLength { get; private set; }

        /// <summary>
        /// Gets the input fiber diameter.
        /// </summary>
        /// <value>
        /// The input fiber diameter.
        /// </value>
        public double? InputFiberDiameter {get; private set;}

        /// <summary>
        /// Gets the output fiber diameter.
        /// </summary>
        /// <value>
        /// The output fiber diameter.
        /// </value>
        public double? OutputFiberDiameter {get; private set;}

        /// <summary>
        /// Gets the exposure time.
        /// </summary>
        /// <value>
        /// The exposure time.
        /// </value>
        public TimeSpan? ExposureTime {get; private set;}

        /// <summary>
        /// Gets the volume.
        /// </summary>
        /// <value>
        /// The volume.
        /// </value>
        public double Volume { get; private set; }

        /// <summary>
        /// Gets or sets the maximum pressure.
        /// </summary>
        /// <value>
        /// The maximum pressure.
        /// </value>
        public double MaxPressure { get; set; }

        /// <summary>
        /// Gets the last passed cell test.
        /// </summary>
        /// <value>
        /// The last passed cell test.
        /// </value>
        public DateTime LastPassedCellTest { get; private set; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; private set; }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        /// <returns></returns>
        public bool Update()
        {
            return this.Read();
        }

        /// <summary>
        /// Returns Available, so a cell that answered CELL:INFO? but failed to parse counts as
        /// unavailable even though the extra fields are never queried.
        /// </summary>
        private bool Read()
        {
            LCReplyData reply = _DeviceBase.SendCommand("CELL:INFO?");
            if (this.Parse(reply))
            {
                //Read extra Cell Info
                LCReplyData extReply = _DeviceBase.SendCommand("CELL:INFO1?");
                // The extended info is optional; a rejected command or a "no info" reply leaves
                // the nullable properties at their previous values.
                if (extReply.IsAcceptedCommand && !extReply.Reply.ToLower().Equals("no info"))
                {
                    this.ParseExtra(extReply.Reply);
                }

                LCReplyData nameReply = _DeviceBase.SendCommand("CELL:NAME?");
                if (nameReply.IsAcceptedCommand)
                {
                    // A "no info" name becomes an empty string, while a failed CELL:INFO? read
                    // sets Name to null, so callers can tell "no name" apart from "no cell data".
                    Name = (nameReply.Reply.ToLower().Equals("no info"))
                               ? string.Empty
                               : nameReply.Reply;
                }
            }
            else
            {
                // Resets every property so that stale values from an earlier successful read never
                // survive a failed one.
                PartNumber = null;
                Serial = null;
                ManufacturingDate = DateTime.MinValue;
                PathLength = 0;
                Volume = 0;
                MaxPressure = 0;
                LastPassedCellTest = default(DateTime);

                ActualPathLength = null;
                InputFiberDiameter = null;
                OutputFiberDiameter = null;
                ExposureTime = null;
                Name = null;
            }

            return this.Available;
        }

        private bool Parse(LCReplyData reply)
        {
            if (!reply.IsAcceptedCommand)
            {
                // A rejected command marks the cell both unavailable and offline; the properties
                // are then cleared by Read.
                Available = Online = false;
                return false;
            }

            string content = reply.Reply;
            // Reply code 603 marks the module as offline, but the reply may still carry content,
            // so parsing goes on.
            Online = (reply.CodeNumber != 603);

            // The match is case-insensitive and uses Contains, so any reply holding "no info"
            // anywhere is treated as no cell.
            if (content.ToLower().Contains("no info"))
            {
                Available = false;
                return false;
            }

            try
            {
                string[] fields = content.Split(new char[] {','});
                // With fewer than two fields the cell is marked unavailable and false is returned.
                if (fields.Length < 2)
                {
                    Available = false;
                    return false;
                }

                PartNumber = fields[0].Trim();
                Serial = fields[1].Trim();
                // Timestamps are seconds since 1970-01-01, e.g. 86400 gives 1970-01-02. A short
                // reply throws IndexOutOfRange here and is caught below.
                ManufacturingDate = new DateTime(1970, 1, 1).AddSeconds(long.Parse(fields[2].Trim()));
                // Field 3 is skipped. PathLength, Volume and MaxPressure are parsed as whole
                // numbers, so a reply such as "10.5" throws and the cell becomes unavailable.
                PathLength = int.Parse(fields[4].Trim(), CultureInfo.InvariantCulture);
                Volume = int.Parse(fields[5].Trim(), CultureInfo.InvariantCulture);
                MaxPressure = int.Parse(fields[6].Trim(), CultureInfo.InvariantCulture);
                LastPassedCellTest = new DateTime(1970, 1, 1).AddSeconds(long.Parse(fields[7].Trim()));
                Available = true;
            }
            catch (Exception)
            {
                ICL_History.Instance.AddMessage(_DeviceBase.ModuleID, "Parsing cell:info content caused exception");
                Available = false;
            }
            return this.Available;
        }

        private void ParseExtra(string data)
        {
            try
            {
                string[] fields = data.Split(new char[] {','});
                // The parsed value is thrown away; the call only makes the method fail when field
                // 0 is not an integer.
                int.Parse(fields[0].Trim());
                //fields[1] is reserved

                ActualPathLength = double.Parse(fields[2].Trim(), CultureInfo.InvariantCulture);
                InputFiberDiameter = double.Parse(fields[3].Trim(), CultureInfo.InvariantCulture);
                OutputFiberDiameter = double.Parse(fields[4].Trim(), CultureInfo.InvariantCulture);
                // Any parse failure leaves the properties set before it in place, e.g.
                // ActualPathLength may be updated while the fiber diameters keep older values.
                ExposureTime = TimeSpan.FromSeconds(long.Parse(fields[5].Trim()));
            }
            catch (Exception)
            {
                ICL_History.Instance.AddMessage(_DeviceBase.ModuleID, "Parsing cell:info1 content caused exception");
            }
        }

        /// <summary>
        /// Obsolete; always returns an empty string.
        /// </summary>
        /// <returns>An empty string</returns>
        [Obsolete("Use the properties to get the info")]
        public string GetCellInfo()
        {
            return string.Empty;
        }

        /// <summary>
        /// Obsolete; always returns an empty string.
        /// </summary>
        /// <returns>An empty string</returns>
        [Obsolete("Use the properties to get the info")]
        public string GetCellType()
        {
            return string.Empty;
        }
    }
}
