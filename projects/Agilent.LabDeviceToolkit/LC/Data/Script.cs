using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Agilent.LabDeviceToolkit.LC.Data
{
    using Agilent.LabDeviceToolkit.IO;
    using Agilent.LabDeviceToolkit.Xml;

    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [DesignerCategory("code")]
    [XmlInclude(typeof(FinishScript))]
    [Serializable]
    public class Script
    {
        #region XML элементы

        private object[] itemsField;
        private string idField;
        private double approxTimeField;
        private bool approxTimeFieldSpecified;
        private ScriptTiming timingField;

        [XmlElement("Abort", typeof(Abort))]
        [XmlElement("Buffer", typeof(Buffer))]
        [XmlElement("Command", typeof(Command))]
        [XmlElement("CosyLists", typeof(CosyLists))]
        [XmlElement("DataAcquisition", typeof(DataAcquisition))]
        [XmlElement("Group", typeof(Group))]
        [XmlElement("MethodCall", typeof(MethodCall))]
        [XmlElement("TestResult", typeof(TestResult))]
        [XmlElement("Trace", typeof(CommentTrace))]
        [XmlElement("UserInteraction", typeof(UserInteraction))]
        [XmlElement("WaitFor", typeof(WaitFor))]
        public object[] Items
        {
            get { return this.itemsField; }
            set { this.itemsField = value; }
        }

        [XmlAttribute]
        public string ID
        {
            get { return this.idField; }
            set { this.idField = value; }
        }

        [XmlAttribute]
        public double ApproxTime
        {
            get { return this.approxTimeField; }
            set { this.approxTimeField = value; }
        }

        [XmlIgnore]
        public bool ApproxTimeSpecified
        {
            get { return this.approxTimeFieldSpecified; }
            set { this.approxTimeFieldSpecified = value; }
        }

        [XmlAttribute]
        [DefaultValueAttribute(ScriptTiming.AfterUserInteraction)]
        public ScriptTiming Timing
        {
            get { return this.timingField; }
            set { this.timingField = value; }
        }
        #endregion

        private bool initialized = false;
        private EpcResources epcResources = null;
        private Step step = null;

        private ScriptStepItemBase currentScriptStepItem;

        public event EventHandler<EventArgs> BeforeScriptItemRun;


        public Script()
        {
            this.timingField = ScriptTiming.AfterUserInteraction;
        }

        public bool Initialized
        {
            get { return this.initialized; }
        }

        public EpcResources EpcResources
        {
            get { return this.epcResources; }
        }

        public ScriptStepItemBase CurrentScriptStepItem
        {
            get { return currentScriptStepItem; }
        }

        public bool IsRunning
        {
            get
            {
                return currentScriptStepItem != null;
            }
        }

        public virtual void Init(EpcResources epcResources, Step step)
        {
            this.epcResources = epcResources;
            this.step = step;
            if (Items != null)
            {
                foreach (ScriptStepItemBase t in Items)
                {
                    t.Init(epcResources, this);
                }
            }
            aborted = false;
            this.initialized = true;
        }

        private bool aborted;
        public bool Aborted
        {
            get { return aborted; }
        }

        public virtual bool Run()
        {
            int currentIndex = 0;
            epcResources.CatchingEvents = true;
            epcResources.CurrentScript = this;

            aborted = false;
            try
            {
                if (Items != null)
                {
                    foreach (ScriptStepItemBase t in Items)
                    {
                        currentScriptStepItem = t;
                        epcResources.EpcTest.EPTrace.ScriptItem(currentIndex, Items.Length, EPCallState.Enter, t.GetType());

                        try
                        {
                            if (epcResources.EpcTest.TestAutomation.IsRunning && !Aborted)
                            {
                                if (BeforeScriptItemRun != null)
                                    BeforeScriptItemRun(this, new EventArgs());

                                t.Run();
                            }
                            else
                            {
                                epcResources.EpcTest.EPTrace.Warning("##### Script aborted at " + currentScriptStepItem.ToString() + " #####");
                            }
                        }
                        finally
                        {
                            epcResources.EpcTest.EPTrace.ScriptItem(currentIndex, Items.Length, EPCallState.Leave);
                        }
                        currentIndex++;
                    }
                }
            }
            finally
            {
                currentScriptStepItem = null;
            }
            return true;
        }

        public virtual void Abort()
        {
            aborted = true;
            if (CurrentScriptStepItem != null)
                CurrentScriptStepItem.Abort();
            return;
        }

    }
}
