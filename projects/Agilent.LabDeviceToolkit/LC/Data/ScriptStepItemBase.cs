namespace Agilent.LabDeviceToolkit.LC.Data
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Globalization;
    using System.Xml.Serialization;

    using Agilent.LabDeviceToolkit.IO;
    using Agilent.LabDeviceToolkit.Xml;
    using Strings = Agilent.LabDeviceToolkit.LC.Strings;


    [Serializable]
    [XmlInclude(typeof(UserInteraction))]
    [XmlInclude(typeof(TestResult))]
    [XmlInclude(typeof(Group))]
    [XmlInclude(typeof(DataAcquisition))]
    [XmlInclude(typeof(CommentTrace))]
    [XmlInclude(typeof(MethodCall))]
    [XmlInclude(typeof(Events))]
    [XmlInclude(typeof(WaitFor))]
    [XmlInclude(typeof(Command))]
    [XmlInclude(typeof(Buffer))]
    [XmlInclude(typeof(Abort))]
    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [DesignerCategory("code")]
    public class ScriptStepItemBase
    {
        #region XML attributes

        /// <summary>
        /// Execution condition for this item.
        /// </summary>
        public Condition Condition { get; set; }

        /// <summary>
        /// Approximate time for this script item. This time is used merely for the progress indicator.
        /// </summary>
        [XmlAttribute]
        [DefaultValueAttribute(1)]
        public double ApproxTime { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        [XmlAttribute]
        public string Module { get; set; }
        
        #endregion //XML attributes

        /// <summary>
        /// Constructor.
        /// </summary>
        public ScriptStepItemBase()
        {
            this.ApproxTime = 1;
        }

        #region Helpers
        protected enum UseAutoIncrement
        {
            No,
            Yes,
        }

        private bool initialized = false;
        private EpcResources epcResources = null;
        private Script script = null;

        public void Init(EpcResources epcResources, Script script)
        {
            this.epcResources = epcResources;
            this.script = script;
            if (this.Condition != null)
            {
                this.Condition.Init(epcResources);
            }
            this.initialized = true;
        }

        protected EpcResources EpcResources
        {
            get { return epcResources; }
        }

        protected Script Script
        {
            get { return script; }
        }
        #endregion //Helpers

        private bool aborted;
        protected bool Aborted
        {
            get { return aborted; }
        }

        #region Execution flow
        public virtual void Run()
        {
            if (!this.initialized)
                throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrScriptStepNotInitialized");

            aborted = false;
        }

        public virtual void Abort()
        {
            aborted = true;
        }


        public virtual void Done()
        {
            Done(ApproxTime);
        }

        public virtual void Done(double elapsedTime)
        {
            if (this.EpcResources.EpcTestProc != null)
            {
                ProgressBar pb = this.EpcResources.EpcTestProc.ProgressBar;
                if (pb != null)
                {
                    if (pb.AutoIncrement != ProgressBar.AutoIncrementType.Disabled)
                        pb.FinishAutoIncrement();
                    else
                        pb.Value += elapsedTime;
                }
            }
        }

        /// <summary>
        /// A temporary stub for calculation the appropriate time, based on possible child nodes, until
        /// all nodes are properly implemented.
        /// </summary>
        /// <returns>Calculated approx time.</returns>
        public virtual double GetCalculatedApproxTime()
        {
            return ApproxTime;
        }


        #endregion //Execution flow

        #region Helpers
        protected virtual void Run(UseAutoIncrement useAutoIncrement)
        {
            if (useAutoIncrement == UseAutoIncrement.Yes)
            {
                LCEnhancedTestProcedure epcTest = this.EpcResources.EpcTest as LCEnhancedTestProcedure;
                if (epcTest != null)
                {
                    epcTest.ProgressBar.StartAutoIncrement(ApproxTime);
                }
            }
        }

        protected virtual bool IsConditionMet()
        {
            if (Condition == null)
                return true;
            bool b = Condition.IsValid();
            this.EpcResources.EpcTest.EPTrace.ScriptItemDetails(b ? "Condition met." : "Condition not met.");
            return b;
        }

        internal static void CheckForExpectedReply(LCReplyData reply, OnError onError)
        {
            if (onError != null)
            {
                bool b = false;
                if (onError.ExpectedReply != null)
                {
                    uint ui = System.Convert.ToUInt32(reply.Code, CultureInfo.InvariantCulture);
                    foreach (ExpectedReply expectedReply in onError.ExpectedReply)
                        if (expectedReply.No == ui)
                        {
                            b = true;
                            if (expectedReply.DialogInfo == null)
                            {
                                throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrExpectedErrorReply");
                            }
                            else
                            {
                                throw EnhancedLCPluginException.New(Strings.ResourceManager, expectedReply.DialogInfo);
                            }
                        }
                }
                if ((reply.IsAcceptedCommand == false) && !b)
                {
                    switch (onError.Action)
                    {
                        case OnErrorAction.InformUser:
                            System.Windows.Forms.MessageBox.Show(Strings.ErrExpectedErrorReply, Strings.Error, System.Windows.Forms.MessageBoxButtons.OK);
                            break;
                        case OnErrorAction.Ignore:
                            break;
                        case OnErrorAction.RestartTest:
                        case OnErrorAction.UseStandardError:
                        default:
                            throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrGenericReplyError", new object[] { reply.CodeDescription, reply.Code }, new object[] { reply.CodeDescriptionLocalized, reply.Code });
                    }
                }
            }
            else
            {
                if (reply.IsAcceptedCommand == false)
                {
                    throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrGenericReplyError", new object[] { reply.CodeDescription, reply.Code }, new object[] { reply.CodeDescriptionLocalized, reply.Code });
                }
            }
        }


        internal void ParseReply(LCReplyData reply, Parameter[] @params)
        {
            if (reply == null)
                return;
            string[] replyParts = reply.Reply.Split(',');
            foreach (Parameter p in @params)
            {
                epcResources.EpcTest.EPTrace.ScriptItemParameters(p);
                string replyPart = p.PositionSpecified ? replyParts[p.Position] : reply.UnParsed;
                this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Result: " + replyPart);
                if (p.Output != null)
                {
                    foreach (ParameterOutput o in p.Output)
                    {
                        this.EpcResources.EpcTest.EPTrace.ScriptItemParameters(o);
                        switch (o.Type)
                        {
                            case ParameterOutputType.ResultXML when this.EpcResources.EpcTest.PluginData.ResultValues.ContainsKey(o.ID) == true:
                                DataResultValue resultValue = this.EpcResources.EpcTest.PluginData.ResultValues[o.ID];
                                if (p.Factor != 1)
                                {
                                    resultValue.Value = System.Convert.ToDouble(replyPart, CultureInfo.InvariantCulture) * p.Factor;
                                }
                                else
                                {
                                    resultValue.ValueStr = replyPart;
                                }
                                break;
                            case ParameterOutputType.ResultXML:
                                throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlResultValueNotFound", new object[] { o.ID });
                        }
                    }
                }
            }
        }

        internal void ParseData(LCDiagDataRecord record, Parameter[] @params, bool reverseBuffer)
        {
            // table buffer
            var tableBuffer = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string[]>>();

            // x-axis buffer
            var xbuffer = new System.Collections.Generic.List<double>();

            // index in x-axis buffer
            var xindex = -1;

            foreach (Parameter p in @params)
            {
                this.EpcResources.EpcTest.EPTrace.ScriptItemParameters(p);

                // position of data in diag data record
                int position = p.PositionSpecified == true ? p.Position : 0;

                if (p.Output == null)
                    continue;

                foreach (ParameterOutput o in p.Output)
                {
                    this.EpcResources.EpcTest.EPTrace.ScriptItemParameters(o);
                    switch (o.Type)
                    {
                        case ParameterOutputType.ResultXML when this.EpcResources.EpcTest.PluginData.Signals.ContainsKey(o.ID) == true: //Signal
                            double[] yValues = Convert.StringListToDoubleArray(reverseBuffer, position, record.Values, p.Factor);
                            this.EpcResources.EpcTest.PluginData.Signals[o.ID].AddYValues(yValues);
                            this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Result: " + yValues.Length.ToString() + " values");
                            break;
                        case ParameterOutputType.ResultXML when this.EpcResources.EpcTest.PluginData.Tables.ContainsKey(o.ID) == true: //Table
                            if (p.PositionSpecified == false)
                            {
                                var values = Convert.StringListToStringArrays(reverseBuffer, record.Values);
                                this.EpcResources.EpcTest.PluginData.Tables[o.ID].AddValues(values);
                            }
                            else
                            {
                                xindex++;

                                string[] result = Convert.StringListToStringArray(reverseBuffer, position, record.Values, p.Factor);

                                if (tableBuffer.ContainsKey(o.ID))
                                {
                                    tableBuffer[o.ID].Add(result);
                                }
                                else
                                {
                                    var list = new System.Collections.Generic.List<string[]>();
                                    list.Add(result);
                                    tableBuffer.Add(o.ID, list);
                                }
                            }

                            this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Result: " + record.Values.Count.ToString() + " values");
                            break;
                        case ParameterOutputType.ResultXML when this.EpcResources.EpcTest.PluginData.ResultValues.ContainsKey(o.ID) == true:
                            string[] replyParts = record.Values[0].Split(',');
                            //reply has more than one item -> select specific
                            string replyPart = p.PositionSpecified == true ? replyParts[p.Position] : replyParts[0];
                            DataResultValue resultValue = this.EpcResources.EpcTest.PluginData.ResultValues[o.ID];
                            if (p.Factor != 1)
                                resultValue.Value = System.Convert.ToDouble(replyPart, CultureInfo.InvariantCulture) * p.Factor;
                            else
                                resultValue.ValueStr = replyPart;
                            this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Result: " + replyPart.ToString());
                            break;
                        case ParameterOutputType.ResultXML:
                            throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlSignalNotFound", new object[] { o.ID });
                        default:
                            break;
                    }
                }
            }

            foreach (var key in tableBuffer.Keys)
            {
                this.EpcResources.EpcTest.PluginData.Tables[key].AddValues(tableBuffer[key]);
            }
        }

        #endregion //Helpers
    }
}
