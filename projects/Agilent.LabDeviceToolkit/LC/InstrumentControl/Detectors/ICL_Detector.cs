using System;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.Data;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors
{
    /// <summary>
    /// Represents an LC Detector. It's the generic Base Class for subclasses for DAD and FLD.
    /// </summary>
    [ReflectionModule2ClassMapping("[GK]1314|[GK]1315|[GK]1321|[GK]7121|[GK]1365|[GK]1362|[GK]4212|[GK]428[45]|G1103[AB]|G7151|[GK]7114|[GK]7115|[GK]7117|[GK]7162|[GK]7165")]
    public class ICL_Detector : ICL_BaseDevice
    {
        /// <summary>
        /// Represents an event that signals the remaining Wait Lamp On Time.
        /// </summary>
        public event EventHandler<TimeSpan> WaitLampOnTimeRemaining;

        /// <summary>
        /// Lamp and Cell are queried from the device during construction, so creating a detector
        /// sends LAMP:INFO? and the CELL commands straight away.
        /// </summary>
        internal ICL_Detector(IIxteVexDevDrv devDrv, LC1100Module mod)
            : base(devDrv, mod)
        {
            Lamp = new ICL_Det_Lamp(this);
            Cell = new ICL_Det_Cell(this);
        }

        /// <summary>
        ///  Access the available Lamp Commands and Information
        /// </summary>
        public ICL_Det_Lamp Lamp {get; private set;}

        /// <summary>
        /// Access the available Cell Commands and Information
        /// </summary>
        public ICL_Det_Cell Cell { get;  private set; }

        /// <summary>
        /// Turns the lamp on
        /// </summary>
        /// <returns>
        /// true on success or if lamp is already on
        /// false if switch command was not accepted
        /// </returns>
        public override bool SwitchOn()
        {
            //Check if the device uses UVLamp otherwise skip adding the on command
            LCEventData cntl = DevDrv.LookupStateMachine(LcModule, "UVLamp");
            // A module without a UVLamp state machine cannot be switched on, so the base SwitchOn
            // is never called for it.
            if (cntl == null)
            {
                return false;
            }

            bool ret = base.SwitchOn();

            //If the switch succeeded and the lamp is not already on (state 7404), start the lamp.
            if (ret && cntl.CodeNumber != 7404)
            {
                LCReplyData reply = SendCommand("LAMP 1");

                return ret && reply.IsAcceptedCommand; //previous values(Ret from SwitchOn and the result of the reply) are needed.
            }
            else //at this time --> (ret == false or lamp already on)
            {
                return ret;
            }
        }
        /// <summary>
        /// Turns the lamp off
        /// </summary>
        /// <returns></returns>
        public override bool SwitchOff()
        {
            bool ret =  base.SwitchOff();

            // LAMP 0 is sent even when the base SwitchOff fails, so the lamp is always asked to
            // turn off.
            LCReplyData reply = SendCommand("LAMP 0");

            return ret && reply.IsAcceptedCommand;
        }

        /// <summary>
        /// Makes the Device ready.
        /// override ICL_BaseDevice.DoMakeReady
        /// </summary>
        /// <returns></returns>
        public override bool DoMakeReady()
        {
            // SwitchOn runs first and the base make-ready runs even if it failed; &= combines both
            // results so either failure is reported.
            bool ret = SwitchOn();

            ret &= base.DoMakeReady();

            if (ret)
            {
                // Waits for lamp-on state 7404, with 30 passed as the limit to
                // WaitForDefinedState.
                return WaitForDefinedState(7404, 30);

            }
            return ret;
        }

        /// <summary>
        /// Wait for Detector to be able to out maximum stability
        /// </summary>
        /// <param name="minLampOnTime">Minimum time at which lamp should be on</param>
        /// <param name="token">Token to cancel waiting operation</param>
        /// <returns>
        /// true on success
        /// false on cancellation
        /// </returns>
        public virtual bool WaitLampOnTime(TimeSpan minLampOnTime, CancellationToken token)
        {
            if (minLampOnTime.TotalMilliseconds < 0)
            {
                throw new ArgumentOutOfRangeException("minLampOnTime", "Can’t time travel! Wait Time must be positive!");
            }
            // MaxValue stands for "counter unreadable", so a lamp whose counter failed counts as
            // already past the limit and does not add any waiting time.
            TimeSpan uvOn = TimeSpan.MaxValue;
            TimeSpan visOn = TimeSpan.MaxValue;
            ICL_DiagCounterReply uvDc = GetDiagCounter("D_ON");
            ICL_DiagCounterReply visDc = GetDiagCounter("V_ON");
            if (uvDc.Succeeded)
            {
                uvOn = TimeSpan.FromSeconds(uvDc.Erasible);
            }
            if (visDc.Succeeded)
            {
                visOn = TimeSpan.FromSeconds(visDc.Erasible);
            }

            //no need to wait if times are already way over limit
            if (uvOn > minLampOnTime && visOn > minLampOnTime)
            {
                ICL_History.Instance.AddMessage(ModuleID, $"UvOn and VisOn times already met returning! UV: {uvOn} VIS: {visOn}");
                return true;
            }

            //Time to wait is minLampOnTime - min(uvOn, visOn);
            TimeSpan waitUv = minLampOnTime - uvOn;
            TimeSpan waitVis = minLampOnTime - visOn;

            // The longer of the two remaining waits wins. Example: minimum 30 min, UV on 10 min,
            // VIS on 25 min gives waits of 20 and 5 min, so it waits 20 min.
            TimeSpan waitTime = waitUv > waitVis ? waitUv : waitVis;

            // With both counters failed, both waits are huge negative values and never trip this
            // check; only a positive wait over two hours throws.
            if (waitTime.TotalHours > 2)
            {
                throw new InvalidOperationException("Wait time implausible (more than two hours)");
            }

            //Wait if necessary
            if (waitTime.TotalSeconds > 0)
            {
                ICL_History.Instance.AddMessage(ModuleID, $"Waiting for {waitTime} for lamps to be stable!");
                DateTime endTime = DateTime.UtcNow + waitTime;
                // Polls once per second, raising the remaining-time event and checking
                // cancellation, so a cancel can take up to about one second to be noticed.
                while ((endTime - DateTime.UtcNow).TotalSeconds > 0)
                {
                    WaitLampOnTimeRemaining?.Invoke(this, endTime - DateTime.UtcNow);
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(1));
                    if (token.IsCancellationRequested)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Wait for Detector to reach state ready
        /// </summary>
        /// <param name="timeout">Maximum amount of time to wait for ready</param>
        public void WaitForReadyState(TimeSpan timeout)
        {
            DateTime startTime = DateTime.UtcNow;
            while (true)
            {
                // State code 109 is Ready for the "Ready" state machine.
                if (LookupStateMachine("Ready").CodeNumber == 109)
                {
                    break;
                }

                var dict = this.DevDrv.GetModuleNotReadyList(LcModule, System.Globalization.CultureInfo.InvariantCulture);

                //If Cell or Lamp Tag is missing ignore device!
                //this is necessary as they have a warning attribute at this Event, which is filtered by GetModuleNotReadyList
                //and the Tag Events already have warning Qualities and are included in the result
                bool ignore2Off = true;
                foreach (string str in dict.Values)
                {
                    // Only entries beginning with "cell tag" or "lamp tag" (any case) can be
                    // ignored; any other reason keeps the loop waiting.
                    if (!(str.ToLowerInvariant().StartsWith("cell tag") || str.ToLowerInvariant().StartsWith("lamp tag")))
                    {
                        ignore2Off = false;
                        break; //Cell or Lamp Tag are not (the) reason! Succeeded even false
                    }
                }

                if (ignore2Off)
                {
                    ICL_History.Instance.AddMessage(ModuleID, "Ignoring Cell or Lamp Tag in WaitForReadyState()");
                    break;
                }
                // On timeout the loop just ends; the method gives no sign of whether Ready was
                // reached.
                if((DateTime.UtcNow - startTime).TotalSeconds > timeout.TotalSeconds)
                {
                    break;
                }
                System.Threading.Thread.Sleep(250);
            }
        }


        /// <summary>
        /// Initiates a scan.
        /// </summary>
        /// <param name="data">The scan data.</param>
        /// <returns></returns>
        [Obsolete("Use ICL_ReplyLoad<SpectrumData> PerformScan() instead!")]
        public ICL_Reply PerformScan(out double[] data)
        {
            data = null;
            var returnData = this.PerformScan();

            // Uses the implicit success conversion of ICL_ReplyLoad; on failure data stays null.
            if (returnData)
            {
                data = returnData.ReturnValue.Data;
            }

            return returnData;
        }


        /// <summary>
        /// Initiates an intensity test.
        /// </summary>
        /// <param name="data">device state msg</param>
        /// <returns></returns>
        [Obsolete("Use ICL_ReplyLoad<SpectrumData> PerformLampIntensityTest() instead!")]
        public ICL_Reply PerformIntensityTest(out double[] data)
        {
            data = null;
            ICL_ReplyLoad<SpectrumData> lampIntRet = this.PerformLampIntensityTest();
            if (lampIntRet)
            {
                data = lampIntRet.ReturnValue.Data;
            }

            return lampIntRet;
        }



        /// <summary>
        /// Initiates an lamp intensity test.
        /// </summary>
        /// <returns>
        /// </returns>
        public virtual ICL_ReplyLoad<SpectrumData> PerformLampIntensityTest()
        {
            throw new NotSupportedException("PerformLampIntensityTest not (yet?) supported by this type of detector!");
        }



        /// <summary>
        /// Initiates a scan.
        /// </summary>
        /// <returns></returns>
        public virtual ICL_ReplyLoad<SpectrumData> PerformScan()
        {
            throw new NotSupportedException("PerformScan not (yet?) supported by this type of detector!");
        }

        /// <summary>
        /// Initiates a balance.
        /// </summary>
        /// <returns></returns>
        public ICL_Reply Balance()
        {
            // Waits up to 120 s (120000 ms) for event 7200 or 7090 after "prep".
            return this.SendAndWaitForEvent("prep", true, new string[] { "7200", "7090" } , 120000);
        }


        /// <summary>
        /// Sets the time constant, Peakwidth filter, PKWD - the 'SetPeakwidth' method
        ///  should now be used whenever possible
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// true on success, false on failure
        /// </returns>
        public bool SetPkwd(int value)
        {
            // int.MinValue is taken as a failed query, so it is never a valid current value.
            int currPkwd = SendCommand<int>("pkwd?", 0);
            if (currPkwd == int.MinValue)
            {
                return false;
            }

            // The command is skipped when the value is already set, which avoids waiting up to 60
            // s for an event that may never come.
            if (currPkwd != value)
            {
                LCReplyData reply = SendCommand("pkwd " + value);
                if (!reply.IsAcceptedCommand)
                {
                    return false;
                }

                string[] codes = { "07200", "01177", "07090" };
                // A null event means none of the codes arrived within 60 s.
                LCEventData ev = WaitForEvent(true, codes, TimeSpan.FromMilliseconds(60000));

                if (ev == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Changes the Peakwidth filter, PKWD.
        /// </summary>
        /// <param name="response">
        /// The time in seconds for the filter response with respect to a Gaussian chromatographic peak.
        /// </param>
        /// <returns>
        /// true on success, false on failure
        /// </returns>
        public bool SetPeakwidth(PeakwidthResponseTimes response)
        {
            int peakwidthIntegerCode = this.GetPKWDIntegerCodeForResponseTime(response);
            return this.SetPkwd(peakwidthIntegerCode);
        }

        /// <summary>
        /// Converts the response time defined as a PeakwidthResponseTimes enum into the
        /// equivalent integer code required to be sent to the hardware with the pkwd? command.
        /// </summary>
        /// <param name="response">The required response time for the detector.</param>
        /// <returns>An integer representing the response time.</returns>
        protected virtual int GetPKWDIntegerCodeForResponseTime(PeakwidthResponseTimes response)
        {
            // Each step up doubles the response time and adds 1 to the code: Eight is 7, One is 4,
            // OneHundredTwentyEighth is -3. Sixteen is not mapped here and throws.
            switch (response)
            {
                case PeakwidthResponseTimes.Eight:
                    return 7;
                case PeakwidthResponseTimes.Four:
                    return 6;
                case PeakwidthResponseTimes.Two:
                    return 5;
                case PeakwidthResponseTimes.One:
                    return 4;
                case PeakwidthResponseTimes.OneHalf:
                    return 3;
                case PeakwidthResponseTimes.OneQuarter:
                    return 2;
                case PeakwidthResponseTimes.OneEighth:
                    return 1;
                case PeakwidthResponseTimes.OneSixteenth:
                    return 0;
                case PeakwidthResponseTimes.OneThirtySecond:
                    return -1;
                case PeakwidthResponseTimes.OneSixtyFourth:
                    return -2;
                case PeakwidthResponseTimes.OneHundredTwentyEighth:
                    return -3;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
