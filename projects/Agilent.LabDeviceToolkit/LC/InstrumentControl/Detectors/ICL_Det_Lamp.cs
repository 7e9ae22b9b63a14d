using System;
using System.Globalization;
using System.Linq;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors
{
    /// <summary>
    /// Contains information about the lamp
    /// </summary>
    public class ICL_Det_Lamp
    {
        private ICL_BaseDevice _DeviceBase;

        /// <summary>
        /// Gets the Manufacturing date.
        /// </summary>
        /// <value>
        /// The Manufacturing date.
        /// </value>
        public DateTime ManufacturingDate { get; private set; } = DateTime.MinValue;

        /// <summary>
        /// Gets minimum lifetime in hours.
        /// </summary>
        /// <value>
        /// The Minimum lifetime in hours.
        /// </value>
        public int MinimumLifetimeInHours { get; private set; } = int.MinValue;

        /// <summary>
        /// Gets Number of ignitions.
        /// </summary>
        /// <value>
        /// The Number of ignitions.
        /// </value>
        public int NumberOfIgnitions { get; private set; } = int.MinValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="ICL_Det_Lamp" /> class.
        /// </summary>
        /// <param name="devBase">The devBase.</param>
        internal ICL_Det_Lamp(ICL_BaseDevice devBase)
        {
            _DeviceBase = devBase;
            // The raw content is thrown away; only the Available result is kept.
            Available = Read(out string content);
        }

        /// <summary>
        /// Gets a value indicating whether Lamp is available in the system
        /// </summary>
        public bool Available { get; private set; }

        /// <summary>
        /// Gets a value indicating whether lamp is online (communicates with the system)
        /// </summary>
        public bool Online { get; private set; }

        /// <summary>
        /// Gets part number of the lamp
        /// </summary>
        public string PartNumber { get; private set; }

        /// <summary>
        /// Gets Serial number of the lamp
        /// </summary>
        public string Serial { get; private set; }

        /// <summary>
        /// Gets the total time the detector lamp has been burned.
        /// </summary>
        /// <value>
        /// The total time the detector lamp has been burned.
        /// </value>
        public TimeSpan TotalOnTime
        {
            get
            {
                // Each read of this property sends LAMP:INFO? to the device and refreshes every
                // lamp property. TimeSpan.MinValue means the lamp is unavailable.
                if (!this.Read(out _))
                {
                    return TimeSpan.MinValue;
                }
                return TimeSpan.FromSeconds(_DeviceBase.GetDiagCounter("D_ON").Total);
            }
        }

        /// <summary>
        /// Gets the time the detector lamp has been on since the last reset.
        /// </summary>
        /// <value>
        /// The time the detector lamp has been on since the last reset.
        /// </value>
        public TimeSpan OnTime
        {
            get
            {
                if (!this.Read(out _))
                {
                    return TimeSpan.MinValue;
                }
                // Uses the erasable counter, so the value starts again from zero after a counter
                // reset, unlike TotalOnTime.
                return TimeSpan.FromSeconds(_DeviceBase.GetDiagCounter("D_ON").Erasible);
            }
        }


        /// <summary>
        /// Gets the last passed lamp test.
        /// </summary>
        /// <value>
        /// The last passed lamp test.
        /// </value>
        public DateTime LastPassedLampTest { get; private set; }

        /// <summary>
        /// Gets the last passed lamp test intensity.
        /// </summary>
        /// <value>
        /// The last passed lamp test intensity.
        /// </value>
        public int LastPassedLampTestIntensity { get; private set; }


        /// <summary>
        /// Method is currently depricated, does nothing and always returns true.
        /// </summary>
        /// <returns>
        /// true
        /// </returns>
        public bool DoSwitchLamp()
        {
            return true;
        }

        /// <summary>
        /// Obsolete; always returns an empty string.
        /// </summary>
        /// <returns>An empty string</returns>
        [Obsolete("Use the Properties!")]
        public string GetLampOnTime()
        {
            return string.Empty;
        }

        /// <summary>
        /// Read the lamp info from the instrument
        /// </summary>
        /// <returns>String containing the return content</returns>
        public string GetLampInfo()
        {
            if (!this.Read(out string content))
            {
                return string.Empty;
            }
            return content;
        }

        /// <summary>
        /// Read all lamp Info from instrument
        /// </summary>
        /// <returns></returns>
        public bool Update()
        {
            return this.Read(out _);
        }

        private bool Read(out string content)
        {
            LCReplyData reply = _DeviceBase.SendCommand("LAMP:INFO?");

            // Reply content is passed out even when parsing fails, so GetLampInfo can return it
            // only when parsing succeeds.
            content = reply.Reply;

            if (!this.Parse(reply))
            {
                PartNumber = null;
                Serial = null;
                // The counters are reset to 0 here, not to their int.MinValue starting values.
                // ManufacturingDate is reset to DateTime.MinValue.
                ManufacturingDate = DateTime.MinValue;
                MinimumLifetimeInHours = 0;
                NumberOfIgnitions = 0;
                LastPassedLampTest = DateTime.MinValue;
                LastPassedLampTestIntensity = 0;
            }
            return Available;
        }

        private bool Parse(LCReplyData reply)
        {
            if (!reply.IsAcceptedCommand)
            {
                Available = Online = false;
                return false;
            }

            string content = reply.Reply;
            // Reply code 603 means offline, as it does for the cell.
            Online = (reply.CodeNumber != 603);

            if (content.ToLower().Contains("no info"))
            {
                Available = false;
                return false;
            }

            try
            {
                string[] fields = content.Split(new char[] { ',' });
                // Unlike the cell, the fields are not trimmed, so padded numbers may fail to parse
                // and the lamp is then marked unavailable.
                PartNumber = fields[0];
                Serial = fields[1];
                ManufacturingDate = new DateTime(1970, 1, 1).AddSeconds(long.Parse(fields[2]));
                //fields[3] is reserved
                MinimumLifetimeInHours = int.Parse(fields[4], CultureInfo.InvariantCulture);
                NumberOfIgnitions = int.Parse(fields[5], CultureInfo.InvariantCulture);
                //fields[6] is reserved
                LastPassedLampTest = new DateTime(1970, 1, 1).AddSeconds(long.Parse(fields[7]));
                LastPassedLampTestIntensity = int.Parse(fields[8], CultureInfo.InvariantCulture);
                Available = true;
            }
            catch (Exception)
            {
                ICL_History.Instance.AddMessage(_DeviceBase.ModuleID, "Parsing Lamp:info content caused exception");
                Available = false;
            }
            return Available;
        }
    }
}
