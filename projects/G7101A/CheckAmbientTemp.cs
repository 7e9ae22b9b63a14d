/*
 * Measures the ambient temperature once, from an external network sensor or from the module's own
 * sensor, and passes or fails the test against the AllowedAmbientTempRange limit. The constructor
 * hooks the finish and initialization events, and initialization subscribes Procedure_NextStep, so
 * step handling starts only after the automation has raised Initializing. On a pass the reading is
 * stored as the global AmbientTemperature entry, which CoolingCoolDownLabAdvisor casts to double
 * in its Initialize step. The external path opens a TCP connection, sends two text requests and
 * parses a fixed-length reply, with ReadFully collecting exact character counts.
 */
using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.Windows.Forms;
using G7101A.Resources;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.IO;
using System.Net.Sockets;
using System.IO;

namespace G7101A
{
    public class CheckAmbientTemp : G7101AFinalTestBaseClass
    {
        public CheckAmbientTemp()
        {
            IsTest = true;
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
            Automation.Initializing += new EventHandler(Automation_Initializing);
        }

        private void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
        }

        /// <summary>
        /// Left empty: the measurement runs from the procedure's step event, not from Start.
        /// </summary>
        protected override void Start()
        {
        }

        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            CalculateAndSetTestProgress(true);
        }

        private enum ProcedureSteps
        {
            CheckAmbientTemp = 0,
        }

        private void Procedure_NextStep()
        {
            // Progress is updated with false on each step and with true from the finish handler.
            CalculateAndSetTestProgress(false);

            // Only step index 0 is handled; any other index falls through to default and does
            // nothing.
            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.CheckAmbientTemp:

                    // The UseExternalTempSensor setting has its spaces removed and is upper-cased
                    // before the comparison, so "yes" or "Y E S" select the external sensor and
                    // any other text selects the internal one.
                    double ambTemp = 0.0;

                    //Is there an external ambient temp sensor that should be used?
                    if (Values["UseExternalTempSensor"].VALUEVAL.Replace(" ", "").ToUpper().Equals("YES"))
                    {
                        ambTemp = GetExtActAmbientTemp();

                        // GetExtActAmbientTemp returns -1.0 after it has already aborted the test
                        // on a failed connection, so the step stops here without recording
                        // anything.
                        if (ambTemp == -1.0)
                        {
                            return;
                        }

                        //Also get the internal sensor (just as information)
                        double ambTempInt;
                        // The internal sensor is read even on the external path; the first reply
                        // parameter is recorded for information and used for the difference below.
                        LCReplyData reply2 = Instrument.SendCommand(CEModule, "act:leak?");
                        ambTempInt = reply2.GetDoubleParam(0);

                        AddNamedValue(
                            string.Format("{0}(Internal)",Strings.MeasuredAmbientTemperature),
                            ConvertDoubleToString(ambTempInt),
                            Strings.DegreeCelsius, true);

                        //Calculate the difference in temperature between internal and external sensor
                        double tempDiff = ambTemp - ambTempInt;

                        // The difference is external minus internal, e.g. 23.0 external and 24.5
                        // internal records -1.5.
                        AddNamedValue("ExternalInternaltTempSensorDifference",
                            ConvertDoubleToString(tempDiff),
                            Strings.DegreeCelsius, true);
                    }
                    else
                    {
                        //Use internal ambient temp sensor
                        LCReplyData reply = Instrument.SendCommand(CEModule, "act:leak?");
                        ambTemp = reply.GetDoubleParam(0);
                    }

                    //Provide information for use by the next test
                    if (Limits.GetLimitRange("AllowedAmbientTempRange").CompareTo(ambTemp) == 0)
                    {
                        SetTestInformation(Strings.AmbientTempInLimit);

                        AddNamedValue(Strings.MeasuredAmbientTemperature,
                            ConvertDoubleToString(ambTemp),
                            Strings.DegreeCelsius, true, "ActAmbientTemp",
                            Limits.GetLimitRange("AllowedAmbientTempRange"));

                        // Written only on a pass; CoolingCoolDownLabAdvisor casts this entry to
                        // double, so the stored value must stay a double.
                        Automation.AddGlobalInformation("AmbientTemperature",
                            ambTemp);

                        TestAutomation.Finish(TESTSTATUS.Passed);

                    }
                    else
                    {
                        AddNamedValue(Strings.MeasuredAmbientTemperature,
                            ConvertDoubleToString(ambTemp),
                            Strings.DegreeCelsius, false, "ActAmbientTemp",
                            Limits.GetLimitRange("AllowedAmbientTempRange"));

                        AbortTest(Strings.AmbientTempOutsideLimit, TESTSTATUS.Failed);
                    }


                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// Connects to the host and port given by ExtTempSensorIP and ExtTempSensorPort. If the
        /// connection can't be made it aborts the test and returns -1.0. Read or parse errors after
        /// connecting are not caught here and propagate to Procedure_NextStep, while the finally
        /// block still closes the client.
        /// </summary>
        private double GetExtActAmbientTemp()
        {
            string extAmbTempSensorIP = Values["ExtTempSensorIP"].VALUEVAL;
            int port = ConvertStringToInteger(Values["ExtTempSensorPort"].VALUEVAL);

            TcpClient client;

            try
            {
                client = new TcpClient(extAmbTempSensorIP, port);
            }
            catch (Exception)
            {
                AbortTest(Strings.FailedGetAmbientFromExternalSensor, TESTSTATUS.AbortedbySystem);
                return -1.0;
            }

            try
            {
                NetworkStream networkStream = client.GetStream();
                StreamReader r = new StreamReader(networkStream);
                StreamWriter w = new StreamWriter(networkStream);
                // AutoFlush sends each request at once; without it the text would stay in the
                // writer's buffer and the following ReadFully would wait for a reply to a request
                // that was never sent.
                w.AutoFlush = true;
                char[] response = new char[100];

                // The single-character request is answered with two characters, which are read
                // only to consume them before the data request.
                w.Write("c");
                ReadFully(r, response, 2);

                // Both reads below write from index 0 of the 100-slot buffer, so the 35-character
                // read overwrites the one skipped character and slots 35 to 99 stay '\0'.
                w.WriteLine("getData -s=1");
                ReadFully(r, response, 1); //Skip LF
                ReadFully(r, response, 35); //Read response

                string dateStr = new string(response).Substring(0, 10);
                string timeStr = new string(response).Substring(11, 5);

                //Remove special chars
                for (int i = 0; i < response.Length; i++)
                {
                    // Characters above 255 become spaces before the split; the '\0' padding is
                    // left as it is.
                    if (response[i] > 255)
                        response[i] = ' ';
                }

                // Splitting on the tab-prefixed "S1:" marker and on "C", with empty pieces
                // removed, leaves the text before the marker as element 0 and the text up to the
                // next "C" as element 1. For a reply shaped like "<date> <time>\tS1:23.4C",
                // element 1 is "23.4". If a delimiter is missing, a different piece is taken or
                // the index throws.
                string tempAmbientStr = new string(response).Split(new string[] { "\tS1:", "C" }, StringSplitOptions.RemoveEmptyEntries)[1];

                double tempAmbient = ConvertStringToDouble(tempAmbientStr);

                r.Close();
                w.Close();
                networkStream.Close();
                client.Close();

                return tempAmbient;
            }
            finally
            {
                client.Close();
            }
        }

        /// <summary>
        /// StreamReader.Read may return fewer characters than requested, so the loop reads into
        /// buffer from offset total until count characters have arrived; e.g. a 35-character
        /// request answered as 20 and then 15 fills slots 0 to 34. A return of 0 means the stream
        /// ended and raises IOException instead of leaving the buffer partly filled. count must not
        /// exceed buffer.Length.
        /// </summary>
        private static void ReadFully(StreamReader reader, char[] buffer, int count)
        {
            int total = 0;
            while (total < count)
            {
                int n = reader.Read(buffer, total, count - total);
                if (n == 0)
                    throw new IOException("Connection closed before the reply was complete.");
                total += n;
            }
        }
    }
}
