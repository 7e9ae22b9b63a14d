/*
 * Hosts a debugger panel for an enhanced LC procedure. On activation it takes a serialized copy of
 * the procedure, shows it in an XML grid checked against an embedded schema, and subscribes to the
 * procedure's test start and finish events, and to its script-item event when the procedure
 * supports one. Before each script item runs, the handler on the raising thread either blocks on
 * an AutoResetEvent until Next Step is pressed (step mode or a matching breakpoint) or just moves
 * the running-cursor icon. Breakpoints come from marking grid nodes and are kept as step and item
 * index pairs shared between the UI and test threads. Grid edits go back into the procedure
 * through Update Testdef or Start test, and grid updates from other threads are marshalled with
 * Invoke.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Serialization;

//LdtAssemblies
using Agilent.JALTERIX.Utilities.UI;
using Agilent.JALTERIX.Utilities.UI.Helpers;
using Agilent.LabDeviceToolkit.Windows.Forms;
using AdvancedDataGridView;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC.Data;

using Agilent.JALTERIX.Utilities;

//EPC_Debugging/UI

namespace Agilent.LabDeviceToolkit.LC.EPC_Debugging
{
    public partial class EPC_DebugUI : ExternalUIBase
    {
        #region Fieldmembers

        /// <summary>
        /// The live procedure: its events are subscribed on activation, its live data is copied
        /// into the grid copy, and UpdateEPC replaces its PluginDef.
        /// </summary>
        private LCEnhanced _EPC                                     = null;
        /// <summary>
        /// Detached copy made by a serialize and deserialize round trip. The grid always shows this
        /// copy, refreshed with live values from _EPC before each rebuild.
        /// </summary>
        private LC_EnhancedProcedure _EPC_ProcedureCopy             = null;
        ////store a copy of the EPC procedure, because if you 
        //apply Testdef changes with an unvalid Procedure,
        //you loose your procedure and have to restart the application
        private XmlDocument _Schema                                 = null;
        /// <summary>
        /// Embedded schema bytes: loaded into _Schema in the constructor and passed again to
        /// ReadAndValidateXML in UpdateEPC.
        /// </summary>
        private MemoryStream _SchemaStream                           = null;

        /// <summary>
        /// Script nodes found after each full grid reload; UpdateDataNode collapses their children
        /// after replacing the Data subtree.
        /// </summary>
        private List<TreeGridNode> _ScriptNodes                     = new List<TreeGridNode>();
        /// <summary>
        /// Created on first activation and closed in Dispose. The test thread waits on it in
        /// EPC_DebugUI_BeforeScriptItemRun and btnNextStep_Click sets it; being auto-reset, one Set
        /// releases one wait.
        /// </summary>
        private AutoResetEvent _RunNextScriptItem                   = null;
        /// <summary>
        /// Cursor entries collected by FindMarkedNodes before an item runs;
        /// SetCurrentScriptItemCursor clears their icons, restoring the red ball where a breakpoint
        /// matches.
        /// </summary>
        private List<CheckedNodeEntry> _TreeNodesToRemove           = new List<CheckedNodeEntry>();
        private List<CheckedNodeEntry> _TreeNodesBreakPoints        = new List<CheckedNodeEntry>();

        /// <summary>
        /// Mirrors the Step through items checkbox, which starts checked, so a new test pauses
        /// before every script item until it is unchecked.
        /// </summary>
        private bool _StepUse                                       = true;
        /// <summary>
        /// Breakpoints as (step index, script item index) pairs. Changed from the UI thread in
        /// xmlGridView1_AllowMarking and read on the test thread in
        /// EPC_DebugUI_BeforeScriptItemRun, which is why adds, removes and that read take the lock.
        /// </summary>
        private List<BreakPointInfo> _BreakPoints                   = new List<BreakPointInfo>();

        /// <summary>
        /// Trace configuration shown in the options grid. Built from the test set on first use and
        /// set back to null when validation or deserialization fails, so the next opening rebuilds
        /// it from the test set.
        /// </summary>
        private XmlDocument _LastTraceSetting                       = null;

        /// <summary>
        /// Only grid nodes whose name is one of these may become breakpoints; the comparison is
        /// ordinal, so case must match exactly.
        /// </summary>
        private string[] _AllowedMarkers                            = new string[]
        {  
            "Abort", 
            "Buffer", 
            "Command",
            "CosyLists", 
            "DataAcquisition", 
            "Group",
            "MethodCall", 
            "TestResult", 
            "Trace",
            "UserInteraction", 
            "WaitFor"                                              
        };

        /// <summary>
        /// Changed only through SetTeststatus. While it is Running, grid editing is refused and
        /// UpdateEPC does nothing.
        /// </summary>
        private TESTSTATUS _TestStatus                              = TESTSTATUS.NotSet;
        #endregion Fieldmembers

        #region C-tor

        /// <summary>
        /// Wires the host UI events and the grid's marking and editing hooks; procedure events are
        /// hooked later, in EPC_DebugUI_UI_Activated.
        /// </summary>
        public EPC_DebugUI(LCEnhanced epc)
        {
            InitializeComponent();

            this.UI_DataSourceSet               += new EventHandler<ExternalUIBase.DataEventArgs>(EPC_DebugUI_UI_DataSourceSet);
            this.UI_UserConfigSet               += new EventHandler<ExternalUIBase.ConfigEventArgs>(EPC_DebugUI_UI_UserConfigSet);
            this.UI_Activated                   += new EventHandler(EPC_DebugUI_UI_Activated);
            this.UI_Released                    += new EventHandler(EPC_DebugUI_UI_Released);

            this.UI_mTitle                      = "EPC Debug UI";
            this.UI_mToolTipText                = "EPC Debug UI for debugging an Enhanced procedure";

            _EPC                                = epc;
            xmlGridView1.AllowMarking           += new EventHandler<AllowMarkingEventArgs>(xmlGridView1_AllowMarking);
            xmlGridView1.AllowEditing           += new EventHandler<AllowEditingEventArgs>(xmlGridView1_AllowEditing);

            // The schema is kept both as a stream and as a document; the document feeds the grid
            // in UpdateDocument.
            _SchemaStream                       = new System.IO.MemoryStream(UTF8Encoding.UTF8.GetBytes(EpcResourceFiles.XmlSchema));
            _Schema                             = new XmlDocument();
            _Schema.Load(_SchemaStream);
        }

        #endregion C-tor

        #region Dtor

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The event is created lazily on activation, so it can still be null if the panel was
            // never activated.
            if (disposing && _RunNextScriptItem != null)
                _RunNextScriptItem.Close();

            base.Dispose(disposing);
        }

        #endregion Dtor

        #region EventHandler
        /// <summary>
        /// Raised before each script item of an LCEnhancedTestProcedure. It may block the raising
        /// thread on _RunNextScriptItem, so every grid update it makes goes through the
        /// Invoke-aware helpers.
        /// </summary>
        private void EPC_DebugUI_BeforeScriptItemRun(object sender, EventArgs e)
        {
            StepScript script = sender as StepScript;

            if (script != null)
            {
                #region look for current item index
                // Position of the current item in Items found by a linear scan; with Items [a, b,
                // c] and current item b, idx ends at 1.
                int idx = -1;
                foreach (object i in script.Items)
                {
                    idx++;
                    if (i.Equals(script.CurrentScriptStepItem))
                    {
                        break;
                    }
                }
                #endregion look for current item

                System.Diagnostics.Debug.WriteLine(String.Format("EPC_DebugUI -> BeforeScriptItemRun: StepIndex: {0}, curScriptItem: {1} ",
                    _EPC.CurrentProcStepIndex, idx));


                // Collects the current cursor entries first, so the cursor can be moved off them
                // below.
                FindMarkedNodes(script);

                // Step mode pauses on every item: the Data subtree is refreshed and the cursor
                // moved, Next Step is enabled, and this thread waits until btnNextStep_Click sets
                // the event.
                if (_StepUse == true)
                {
                    System.Diagnostics.Debug.WriteLine("EPC_DebugUI -> StepMode");

                    UpdateDataNode(script);
                    SetNextStepButtonEnable(true);
                    _RunNextScriptItem.WaitOne();
                }
                else if (_BreakPoints.Count > 0)
                {
                    // A breakpoint matches when both the procedure's current step index and this
                    // item's index equal a stored pair; for example, the pair (2, 0) pauses only
                    // before the first item of the third step.
                    bool needToBreak = false;

                    lock (_BreakPoints)
                    foreach (BreakPointInfo breakPointInfo in _BreakPoints)
                    {
                        if (_EPC.CurrentProcStepIndex == breakPointInfo.StepIndex
                           && breakPointInfo.ScriptItemIndex == (idx))
                        {
                            needToBreak = true;
                        }
                    }

                    if (needToBreak == true)
                    {
                        System.Diagnostics.Debug.WriteLine("EPC_DebugUI -> pause for break point");
                        UpdateDataNode(script);
                        SetNextStepButtonEnable(true);
                        _RunNextScriptItem.WaitOne();
                    }
                    else
                    {
                        // No pause: only the running cursor is moved to the current item.
                        System.Diagnostics.Debug.WriteLine("EPC_DebugUI -> Set next script item");
                        SetCurrentScriptItemCursor(script);
                    }

                }
                else
                {
                    System.Diagnostics.Debug.WriteLine("EPC_DebugUI -> Set next script item");
                    SetCurrentScriptItemCursor(script);
                }
            }
            // Reached after any wait or straight away, so Next Step is disabled while the item
            // executes.
            SetNextStepButtonEnable(false);
        }

        private delegate void SetNextStepButtonEnableCall(bool enable);

        /// <summary>
        /// Callable from any thread; Invoke blocks the caller until the UI thread has applied the
        /// state.
        /// </summary>
        private void SetNextStepButtonEnable(bool enable)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetNextStepButtonEnableCall(this.SetNextStepButtonEnable), new object[] { enable });
            }
            else
                btnNextStep.Enabled = enable;
        }

        /// <summary>
        /// Shows the final status and resets the buttons; SetRunState(false) also clears every
        /// cursor icon.
        /// </summary>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            SetTeststatus(e.TestStatus);
            SetRunState(false);
        }

        private void TestAutomation_Started(object sender, TestStartEventArgs e)
        {
            SetTeststatus(TESTSTATUS.Running);
            SetRunState(true);
        }

        /// <summary>
        /// The request is left unchanged unless a test is running, in which case editing is
        /// refused.
        /// </summary>
        private void xmlGridView1_AllowEditing(object sender, AllowEditingEventArgs e)
        {
            if (_TestStatus == TESTSTATUS.Running)
                e.AllowEditing = false;
        }

        /// <summary>
        /// A mark is refused unless the node's name is in _AllowedMarkers. Accepted marks add or
        /// remove a BreakPointInfo whose indices are computed from the grid tree, counted from the
        /// enclosing Steps node.
        /// </summary>
        private void xmlGridView1_AllowMarking(object sender, AllowMarkingEventArgs e)
        {
            if (Array.Find(_AllowedMarkers, delegate(string temp)
                {
                    return temp.Equals(this.xmlGridView1.GetName(e.MarkedNode), StringComparison.Ordinal);
                }) == null)
            {
                e.AllowMarking = false;
            }

            if (e.AllowMarking == true)
            {
                int stepIndex;
                int scriptItemIndex;
                // If the marked node is not an element item under a Step's Script, no pair is
                // stored, although the mark itself stays allowed.
                if (SearchBreakPointNode(GetStepsNode(e.MarkedNode), e.MarkedNode, out stepIndex, out scriptItemIndex))
                {
                    if (e.Adding == true)
                    {
                        // The computed indices are also handed back through the event args.
                        e.StepIndex = stepIndex;
                        e.ScriptItemIndex = scriptItemIndex;
                        lock (_BreakPoints)
                            _BreakPoints.Add(new BreakPointInfo(stepIndex, scriptItemIndex));
                    }
                    else
                    {
                        // Only the first pair with matching indices is removed.
                        BreakPointInfo breakPointToRemove = null;

                        foreach (BreakPointInfo breakPointInfo in _BreakPoints)
                        {
                            if (breakPointInfo.StepIndex == stepIndex
                                && breakPointInfo.ScriptItemIndex == scriptItemIndex)
                            {
                                breakPointToRemove = breakPointInfo;
                                break;
                            }
                        }

                        if (breakPointToRemove != null)
                        {
                            lock (_BreakPoints)
                                _BreakPoints.Remove(breakPointToRemove);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Undoes the subscriptions made in EPC_DebugUI_UI_Activated, so a released panel no longer
        /// reacts to script items or test start and finish.
        /// </summary>
        void EPC_DebugUI_UI_Released(object sender, EventArgs e)
        {
            if (this._EPC is LCEnhancedTestProcedure)
                ((LCEnhancedTestProcedure) this._EPC).BeforeScriptItemRun -= new EventHandler<EventArgs>(EPC_DebugUI_BeforeScriptItemRun);
            _EPC.TestAutomation.Started -= TestAutomation_Started;
            _EPC.TestAutomation.Finished -= TestAutomation_Finished;
        }

        /// <summary>
        /// Each activation subscribes again and rebuilds the grid from the current PluginDef, so
        /// activation and release must alternate or handlers would be attached twice.
        /// </summary>
        void EPC_DebugUI_UI_Activated(object sender, EventArgs e)
        {
            if (_RunNextScriptItem == null)
                _RunNextScriptItem = new System.Threading.AutoResetEvent(false);

            if (this._EPC is LCEnhancedTestProcedure)
            {
                ((LCEnhancedTestProcedure)this._EPC).BeforeScriptItemRun += new EventHandler<EventArgs>(EPC_DebugUI_BeforeScriptItemRun);
            }
            _EPC.TestAutomation.Started += TestAutomation_Started;
            _EPC.TestAutomation.Finished += TestAutomation_Finished;

            //store last data state to EPC_ProcedureCopy, because this is needed on serializing
            XmlDocument serializedDoc = SerializeEPC(_EPC.PluginDef);
            // The round trip through XmlSerializer produces a new procedure object, independent of
            // the live PluginDef.
            _EPC_ProcedureCopy = DeserializeEPC(serializedDoc);

            UpdateDocument(_EPC_ProcedureCopy);

            // Without a TestResult the previous status is kept; the buttons then follow whatever
            // status is current.
            if (_EPC.TestResult != null)
                SetTeststatus(_EPC.TestResult.TESTSTATUS);
            if (_TestStatus != TESTSTATUS.Running)
                SetRunState(false);
            else
                SetRunState(true);

            SetNextStepButtonEnable(false);
        }

        void EPC_DebugUI_UI_UserConfigSet(object sender, ExternalUIBase.ConfigEventArgs e)
        {
           
        }

        void EPC_DebugUI_UI_DataSourceSet(object sender, ExternalUIBase.DataEventArgs e)
        {

        }

        /// <summary>
        /// Passing false applies grid edits only when the grid reports changes.
        /// </summary>
        private void btnUpdateTestDefinition_Click(object sender, EventArgs e)
        {
            UpdateEPC(false);            
        }

        /// <summary>
        /// Releases the one BeforeScriptItemRun call waiting on the event, if any.
        /// </summary>
        private void btnNextStep_Click(object sender, EventArgs e)
        {           
            _RunNextScriptItem.Set();
        }


        /// <summary>
        /// The grid content is re-applied before starting even without edits; if that yields no
        /// procedure, the previous PluginDef stays and the test still starts.
        /// </summary>
        private void btnStartTest_Click(object sender, EventArgs e)
        {
            UpdateEPC(true);
            this._EPC.TestAutomation.Start();
            SetRunState(true);
            SetNextStepButtonEnable(false);            
        }

        /// <summary>
        /// Finish is called with AbortedbyUser, and the buttons are reset here without waiting for
        /// the Finished event.
        /// </summary>
        private void btnStopTest_Click(object sender, EventArgs e)
        {
            this._EPC.TestAutomation.Finish(TESTSTATUS.AbortedbyUser);
            SetRunState(false);
            SetNextStepButtonEnable(false);
        }
        /// <summary>
        /// Takes effect at the next script item, because EPC_DebugUI_BeforeScriptItemRun reads the
        /// flag each time.
        /// </summary>
        private void chkBoxStepMode_CheckedChanged(object sender, EventArgs e)
        {
            this._StepUse = chkBoxStepMode.Checked;
        }

        /// <summary>
        /// Saves the grid's XML as displayed, including edits not yet applied to the procedure.
        /// </summary>
        private void saveEPCToolStripMenuItem_Click(object sender, EventArgs e)
        {
            saveFileDialog1.Filter = "*.xml|*.xml";
            saveFileDialog1.DefaultExt = "*.xml|*.xml";
            if (DialogResult.OK == saveFileDialog1.ShowDialog(this))
            {
                xmlGridView1.XmlDocument.Save(saveFileDialog1.FileName);
            }
        }

        /// <summary>
        /// Edits the custom trace section in a modal grid. When OK is pressed on a modified grid,
        /// the document is validated against the dialog's schema and deserialized as
        /// TraceConfigsType, and only then sent to the procedure.
        /// </summary>
        private void setEPCTraceConfigToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OptionsForm form = new OptionsForm();
                       
            // The first opening copies the procedure's CUSTOM_TRACE; later openings reuse
            // _LastTraceSetting until a failure resets it.
            if (_LastTraceSetting == null)
            {
                _LastTraceSetting = new XmlDocument();
                _LastTraceSetting.PreserveWhitespace = false;
                _LastTraceSetting.LoadXml(_EPC.TestSetXML.TRACING.CUSTOM_TRACE.OuterXml);
            }

            form.XmlGrid.SuspendLayout();
            form.XmlGrid.SetXmlDocument(_LastTraceSetting, GetLdtTestsetSchemaDoc(), "TraceConfigs");
            // The main grid's helper is used to expand the nodes of the dialog's grid.
            xmlGridView1.ExpandNodes(form.XmlGrid.GridView.Nodes);
            form.XmlGrid.ResumeLayout();

            form.Text = "Set trace configuration";

            if (DialogResult.OK == form.ShowDialog())
            {
                if (form.XmlGrid.Modified)
                {
                    TraceConfigsType tConfigs = null;
                    // Validation uses the merged test-set schema held by the dialog, not the
                    // embedded EPC schema.
                    using (MemoryStream schemaStream = new MemoryStream(UTF8Encoding.UTF8.GetBytes(form.XmlGrid.XsdDocument.OuterXml)))
                    {
                        string docString = form.XmlGrid.XmlDocument.OuterXml;

                        MemoryStream gridDocStream = new MemoryStream(UTF8Encoding.UTF8.GetBytes(docString));

                        XmlRootAttribute root = new System.Xml.Serialization.XmlRootAttribute();
                        root.ElementName = "TraceConfigs";
                        root.IsNullable = false; //must be ! NULLABLE !! (or Validation error)
                        XmlSerializer serializer = new XmlSerializer(typeof(Agilent.LabDeviceToolkit.Xml.TraceConfigsType), root);

                        Agilent.LabDeviceToolkit.Xml.XMLReadWriteAndValidation validate = new Agilent.LabDeviceToolkit.Xml.XMLReadWriteAndValidation();
                        if (validate.ValidateXML(gridDocStream, schemaStream, true) == true)
                        {
                            //ValidateXML() move the stream to the end because the XML is read by XmlTextReader
                            //but you need the stream position at begin for XmlSerializer.Deserialize()
                            gridDocStream.Position = 0;

                            try
                            {
                                // Deserialization works as a second check; any exception shows its
                                // message and drops the cached setting, and
                                // SetEPTraceConfigDetails is then skipped.
                                tConfigs = (TraceConfigsType)serializer.Deserialize(gridDocStream);

                                _EPC.SetEPTraceConfigDetails(form.XmlGrid.XmlDocument.DocumentElement);
                            }
                            catch (System.Exception ex)
                            {
                                System.Windows.Forms.MessageBox.Show(ex.Message);
                                _LastTraceSetting = null;
                            }
                        }
                        else
                            _LastTraceSetting = null;
                    }                 
                }
            }
        }

        /// <summary>
        /// Opens a test-set file in a modal grid with the merged test-set schema, and writes it
        /// back to the same file only when OK is pressed and the grid was modified.
        /// </summary>
        private void loadTestsetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Filter and DefaultExt receive the same string through a chained assignment.
            openFileDialog1.Filter = openFileDialog1.DefaultExt = "*.xml|*.xml";
            openFileDialog1.InitialDirectory = LdtBase.AutomationControl.DefaultTestsDirectory.ToString();

            if (DialogResult.OK == openFileDialog1.ShowDialog(this))
            {
                OptionsForm form = new OptionsForm();
                
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.PreserveWhitespace = false;
                xmlDoc.Load(openFileDialog1.FileName);

                form.XmlGrid.SuspendLayout();
                form.XmlGrid.SetXmlDocument(xmlDoc, GetLdtTestsetSchemaDoc());
                xmlGridView1.ExpandNodes(form.XmlGrid.GridView.Nodes);
                form.XmlGrid.ResumeLayout();

                form.Text = "Inspect testset " + openFileDialog1.FileName;

                if (DialogResult.OK == form.ShowDialog())
                {
                    if (form.XmlGrid.Modified)
                    {
                        form.XmlGrid.XmlDocument.Save(openFileDialog1.FileName);
                    }
                }
            }        
        }

        #endregion EventHandler

        #region Helping methods
        /// <summary>
        /// Full reload without moving any cursor.
        /// </summary>
        void UpdateDocument(LC_EnhancedProcedure pluginDef)
        {
            UpdateDocument(pluginDef, null);
        }

        delegate void UpdateDocumentCall(LC_EnhancedProcedure pluginDef, StepScript sender);
      
        /// <summary>
        /// Rebuilds the whole grid from _EPC_ProcedureCopy. The grid's checked-node list is
        /// cleared, while _BreakPoints keeps its pairs.
        /// </summary>
        void UpdateDocument(LC_EnhancedProcedure pluginDef, StepScript script)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateDocumentCall(this.UpdateDocument), new object[] { pluginDef, script });
            }
            else
            {
                // Live values from _EPC are copied into the copy first, so the serialized document
                // shows current data.
                TestXmlData.CopyActDataToEPC(_EPC, _EPC_ProcedureCopy);

                xmlGridView1.CheckedNodes.Clear();
                xmlGridView1.SetXmlDocument(SerializeEPC(_EPC_ProcedureCopy), _Schema);

                // XPath //Script selects Script nodes at any depth; each is then expanded.
                _ScriptNodes = xmlGridView1.SelectNodes(xmlGridView1.GridView.Nodes[0], "//Script");

                foreach (TreeGridNode scriptNode in _ScriptNodes)
                    xmlGridView1.ExpandNode(scriptNode, false);

                if(script != null)
                    SetCurrentScriptItemCursor(script);
            }
        }
        
        delegate void UpdateDataNodeCall(StepScript script);

        /// <summary>
        /// Lighter refresh used while paused: only the Data subtree is replaced, leaving the rest
        /// of the tree and its marks in place.
        /// </summary>
        void UpdateDataNode(StepScript script)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateDataNodeCall(this.UpdateDataNode), new object[] { script });
            }
            else
            {
                TestXmlData.CopyActDataToEPC(_EPC, _EPC_ProcedureCopy);

                XmlDocument xmlDoc = SerializeEPC(_EPC_ProcedureCopy);

                // //Data selects the first Data element in document order.
                XmlNode newDataNode = xmlDoc.DocumentElement.SelectSingleNode("//Data");
                TreeGridNode dataNode = xmlGridView1.GetNamedNode("Data", xmlGridView1.GridView.Nodes[0]);
                List<string> expTreeNodes = new List<string>();
                xmlGridView1.GetExpandedTreeNodes(dataNode, ref expTreeNodes);
                expTreeNodes.Remove("Data");


                xmlGridView1.UpdateTreeNode(dataNode, newDataNode);
                dataNode = xmlGridView1.GetNamedNode("Data", xmlGridView1.GridView.Nodes[0]);

                foreach (TreeGridNode scriptNode in _ScriptNodes)
                    xmlGridView1.CollapseChildNodes(scriptNode);

                if (script != null)
                    SetCurrentScriptItemCursor(script);
            }
        }

        /// <summary>
        /// Reads the grid XML back into a procedure, validated against the embedded schema. Nothing
        /// happens while a test runs, or when ignoreModifyState is false and the grid has no
        /// changes.
        /// </summary>
        private void UpdateEPC(bool ignoreModifyState)
        {
            
            if ((ignoreModifyState || xmlGridView1.Modified) && _TestStatus != TESTSTATUS.Running)
            {
                LC_EnhancedProcedure serializedEPC = null;
                using (MemoryStream epcStream = new MemoryStream(UTF8Encoding.UTF8.GetBytes(xmlGridView1.XmlDocument.OuterXml)))
                {
                    Agilent.LabDeviceToolkit.Xml.XMLReadWriteAndValidation read = new Agilent.LabDeviceToolkit.Xml.XMLReadWriteAndValidation();
                    serializedEPC = (LC_EnhancedProcedure) read.ReadAndValidateXML(epcStream, _SchemaStream,
                                                                    typeof(LC_EnhancedProcedure), true);
                }
                
                // On success the result becomes the displayed copy and is set as the live
                // PluginDef.
                if (serializedEPC != null)
                {
                    _EPC_ProcedureCopy = serializedEPC;
                    _EPC.SetPluginDef(_EPC_ProcedureCopy);
                }
            }
        }
        
        delegate void SetCurrentScriptItemCursorCall(StepScript sender);

        /// <summary>
        /// Moves the running cursor: earlier cursor nodes are cleared, with the red ball restored
        /// where a breakpoint matches, and then the current item's node is marked.
        /// </summary>
        private void SetCurrentScriptItemCursor(StepScript sender)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetCurrentScriptItemCursorCall(this.SetCurrentScriptItemCursor), new object[] { sender });
            }
            else
            {
                System.Diagnostics.Debug.WriteLine("EPC_DebugUI -> SetCurrentScriptItemCursor");

                // FindIndex gives -1 when the current item is not in Items; FindActScriptItemNode
                // then finds no node and nothing is marked.
                int idx = Array.FindIndex(sender.Items, delegate(object temp)
                {
                    return temp.Equals(sender.CurrentScriptStepItem);                        
                });


                foreach (CheckedNodeEntry checkedNode in _TreeNodesToRemove)
                {
                    #region color breakPoints
                    BreakPointInfo breakpoint = null;
                    // A cleared node gets the red ball back only if its stored indices equal a
                    // breakpoint pair.
                    foreach (BreakPointInfo info in _BreakPoints)
                    {
                        if (checkedNode.StepIndex == info.StepIndex && checkedNode.ScriptItemIndex == info.ScriptItemIndex)
                            breakpoint = info;
                    }
                    #endregion

                    xmlGridView1.ClearIndicationNode(checkedNode.TreeGridNode);

                    if(breakpoint != null)
                        xmlGridView1.SetIndicationNode(checkedNode.TreeGridNode, EPC_DebugUIResource.RedBall16x16, CheckedNodeEntry.CheckedNodeType.BreakPoint, false, breakpoint.StepIndex, breakpoint.ScriptItemIndex);
                }

                // The search starts at the grid root and stops at the first Step node that
                // matches.
                MarkScriptItemNode(idx, sender.EpcResources.EpcTest.CurrentProcStepIndex,
                                    xmlGridView1.GridView.Nodes[0], CheckedNodeEntry.CheckedNodeType.Cursor, 
                                    EPC_DebugUIResource.running, true);
            }
        }

        /// <summary>
        /// Depth-first: the node itself is checked before its children, and the first hit ends the
        /// whole walk.
        /// </summary>
        private bool MarkScriptItemNode(int scriptItemIndex, int stepIndex, TreeGridNode node, CheckedNodeEntry.CheckedNodeType nodeType, Image imageToSet, bool scrollIntoView)
        {
            if(CheckForSearchedScriptItem(scriptItemIndex, stepIndex, node, nodeType, imageToSet, scrollIntoView))
                return true;

            if (node.HasChildren)
            {
                for (int i = 0; i < node.Nodes.Count; i++)
                {
                    if (MarkScriptItemNode(scriptItemIndex, stepIndex, node.Nodes[i], nodeType, imageToSet, scrollIntoView))
                        return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// A node matches when it is named Step, has an ID attribute equal to the ID of
        /// Steps[stepIndex] in the copy, and that step's Script has EpcResources. For example, with
        /// stepIndex 1 every Step node is compared with the second step's ID.
        /// </summary>
        private bool CheckForSearchedScriptItem(int scriptItemIndex, int stepIndex, TreeGridNode node, CheckedNodeEntry.CheckedNodeType nodeType, Image imageToSet, bool scrollIntoView)
        {
            if(xmlGridView1.GetName(node).Equals("Step"))
            {
                XmlNode xmlNode = xmlGridView1.GetXmlNode(node);
                if(xmlNode != null && xmlNode.Attributes.Count > 0)
                {
                    if(xmlNode.Attributes.GetNamedItem("ID") != null)
                    {
                        string stepID = xmlNode.Attributes.GetNamedItem("ID").Value;
                        Script script = _EPC_ProcedureCopy.Steps[stepIndex].Script;

                        if (script.EpcResources != null)
                        {
                            if (stepID == _EPC_ProcedureCopy.Steps[stepIndex].ID)
                            {
                                TreeGridNode scriptItemNode = FindActScriptItemNode(node, scriptItemIndex);
                                if (scriptItemNode != null)
                                {
                                    xmlGridView1.ExpandNode(scriptItemNode, true);

                                    #region color breakPoints
                                    bool hitBreakPoint = false;

                                    // When the current item also carries a breakpoint, it gets the
                                    // combined red ball and running icon instead of imageToSet.
                                    foreach (BreakPointInfo info in _BreakPoints)
                                    {
                                        if (info.StepIndex == stepIndex && info.ScriptItemIndex == scriptItemIndex)
                                        {
                                            hitBreakPoint = true;
                                            xmlGridView1.SetIndicationNode(scriptItemNode, EPC_DebugUIResource.RedBallOverlayRunning16x16, nodeType, scrollIntoView, stepIndex, scriptItemIndex);
                                        }
                                    }

                                    if (hitBreakPoint == false)
                                        xmlGridView1.SetIndicationNode(scriptItemNode, imageToSet, nodeType, scrollIntoView, stepIndex, scriptItemIndex);

                                    #endregion
                                    return true;
                                }
                            }
                        }
                        else
                            System.Diagnostics.Debug.WriteLine("EPC_DebugUI -> CheckForSearchedScriptItem: script.EpcResources = NULL!");
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Each Script child of the step counts its element items from zero, skipping non-element
        /// nodes such as comments; with children [comment, A, B], index 1 returns B.
        /// </summary>
        private TreeGridNode FindActScriptItemNode(TreeGridNode stepNode, int scriptItemIndex)
        {
            foreach(TreeGridNode node in stepNode.Nodes)
            {
                if ("Script" == xmlGridView1.GetName(node))
                {
                    xmlGridView1.CollapseChildNodes(node);

                    //count only active script items, not inactive instructions
                    int activeScriptItemIdx = 0;

                    for (int i = 0; i < node.Nodes.Count; i++)
                    {
                        if (xmlGridView1.GetXmlNode(node.Nodes[i]) is XmlElement)
                        {
                            if (scriptItemIndex == activeScriptItemIdx)
                            {
                                return  node.Nodes[i];
                            }
                            activeScriptItemIdx++;
                        }
                    }
                }
            }
            return null;
        }

        #region BreakPoint
        delegate bool FindMarkedNodesCall(StepScript sender);

        /// <summary>
        /// Snapshot of the grid's cursor entries, taken on the UI thread so
        /// SetCurrentScriptItemCursor can clear them later.
        /// </summary>
        private bool FindMarkedNodes(StepScript sender )
        {
            if (this.InvokeRequired)
            {
                return (bool)this.Invoke(new FindMarkedNodesCall(this.FindMarkedNodes), new object[] { sender });
            }

            _TreeNodesToRemove.Clear();
            bool found = false;
            _TreeNodesToRemove = xmlGridView1.CheckedNodes.FindAll(delegate(CheckedNodeEntry temp)
            {
                return (temp.NodeType == CheckedNodeEntry.CheckedNodeType.Cursor);
            });
           
            return found;
        }

        /// <summary>
        /// Step positions count only children named "Step". The item index restarts for each step
        /// and counts only element children of its Script nodes. Both stay -1 and the result is false when
        /// the node is not found.
        /// </summary>
        private bool SearchBreakPointNode(TreeGridNode stepsNode, TreeGridNode searchedNode, out int stepIndex, out int scriptItemIndex)
        {
            stepIndex = -1;
            scriptItemIndex = -1;

            foreach (TreeGridNode step in stepsNode.Nodes)
            {
                if (xmlGridView1.GetName(step).Equals("Step"))
                {
                    stepIndex++;
                    scriptItemIndex = -1;
                    foreach (TreeGridNode node in step.Nodes)
                    {
                        if (xmlGridView1.GetName(node).Equals("Script"))
                        {
                            foreach (TreeGridNode scriptItem in node.Nodes)
                            {
                                // Non-element children are skipped, matching the counting in
                                // FindActScriptItemNode, so stored indices find the same nodes
                                // again.
                                if (!(xmlGridView1.GetXmlNode(scriptItem) is XmlElement))
                                    continue;
                                scriptItemIndex++;
                                if (searchedNode.Equals(scriptItem))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Walks up to the nearest ancestor named Steps, starting with the node itself; if none
        /// exists, the root is returned and the search runs over its children.
        /// </summary>
        private TreeGridNode GetStepsNode(TreeGridNode breakPointNode)
        {
            TreeGridNode stepsNode = breakPointNode;

            while (stepsNode.Parent != null && "Steps" != xmlGridView1.GetName(stepsNode))
                stepsNode = stepsNode.Parent;


            return stepsNode;
        }
        #endregion BreakPoint

        #region EPC - serialization
        
        delegate void SetTeststatusCall(TESTSTATUS status);

        /// <summary>
        /// Keeps the field and the label in step; marshalled so test-thread callbacks can call it.
        /// </summary>
        private void SetTeststatus(TESTSTATUS status)
        { 
            if(this.InvokeRequired)
            {
                this.Invoke(new SetTeststatusCall(this.SetTeststatus), new object[] { status });
            }
            else
            {
                _TestStatus = status;
                lblTeststatus.Text = status.ToString();
            }
        }

        delegate void SetRunStateCall(bool run);

        /// <summary>
        /// Running disables definition updates, start and trace configuration and enables stop.
        /// Stopping does the reverse and clears every cursor icon so no running marker is left
        /// behind.
        /// </summary>
        private void SetRunState(bool run)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetRunStateCall(this.SetRunState), new object[] { run });
            }
            else if (run == true)
            {
                this.btnUpdateTestDefinition.Enabled = false;
                this.btnStartTest.Enabled = false;
                this.btnStopTest.Enabled = true;
                this.setEPCTraceConfigToolStripMenuItem.Enabled = false;
            }
            else
            {
                this.btnStopTest.Enabled = false;
                this.btnStartTest.Enabled = true;
                this.btnUpdateTestDefinition.Enabled = true;
                this.setEPCTraceConfigToolStripMenuItem.Enabled = true;

                List<CheckedNodeEntry> breakList = this.xmlGridView1.CheckedNodes.FindAll(delegate(CheckedNodeEntry temp)
                {
                    return (temp.NodeType == CheckedNodeEntry.CheckedNodeType.Cursor);
                });

                foreach (CheckedNodeEntry breakEntry in breakList)
                {
                    xmlGridView1.ClearIndicationNode(breakEntry.TreeGridNode);
                }
            }
        }

        /// <summary>
        /// Serializes into memory and loads the result as a document; the position reset is needed
        /// because Serialize leaves the stream at its end.
        /// </summary>
        private XmlDocument SerializeEPC(LC_EnhancedProcedure pluginDef)
        {
            XmlDocument doc = new XmlDocument();
            using (System.IO.MemoryStream m = new System.IO.MemoryStream())
            {
                XmlSerializer s = new XmlSerializer(typeof(LC_EnhancedProcedure));

                s.Serialize(m, pluginDef);

                m.Position = 0;
                doc.Load(m);
            }
            return doc;
              
        }

        /// <summary>
        /// Encodes the document's outer XML as UTF-8 and deserializes it into a new procedure
        /// object.
        /// </summary>
        private LC_EnhancedProcedure DeserializeEPC(XmlDocument doc)
        {
            LC_EnhancedProcedure epc = null;

            using (System.IO.MemoryStream xmlConfigStream = new System.IO.MemoryStream(UTF8Encoding.UTF8.GetBytes(doc.OuterXml)))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(LC_EnhancedProcedure));
                epc = (LC_EnhancedProcedure)serializer.Deserialize(xmlConfigStream);
            }
            return epc;
        }
        #endregion EPC - serialization

        /// <summary>
        /// Builds one schema document by merging the JALTERIX-specific schema into the test-set
        /// schema and dropping its include.
        /// </summary>
        private XmlDocument GetLdtTestsetSchemaDoc()
        {
            XmlDocument mainSchema = new XmlDocument();
            mainSchema.Load(Agilent.LabDeviceToolkit.Xml.TESTSET.GetTestsetSchema());
            XmlDocument jalterixSchema = new XmlDocument();
            jalterixSchema.Load(Agilent.LabDeviceToolkit.Xml.TESTSET.GetJalterixSpecificSchema());
            return AddIncludeSchema(mainSchema, jalterixSchema);

        }

        /// <summary>
        /// Imports every top-level child of the include schema into the main schema's root, then
        /// removes the first child named xs:include. The match is on that literal name, so the main
        /// schema must use the xs prefix.
        /// </summary>
        private XmlDocument AddIncludeSchema(XmlDocument mainSchema, XmlDocument includeSchema)
        {          
            //move all childnodes to TestSetSchema
            foreach (XmlNode jalterixNode in includeSchema.DocumentElement.ChildNodes)
                mainSchema.DocumentElement.AppendChild(mainSchema.ImportNode(jalterixNode, true));

            //find the xs:include element
            XmlNode jalterixIncludeNode = null;
            foreach (XmlNode node in mainSchema.DocumentElement.ChildNodes)
            {
                if (node.Name == "xs:include")
                {
                    jalterixIncludeNode = node;
                    break;
                }
            }

            //remove element node
            if (jalterixIncludeNode != null)
                mainSchema.DocumentElement.RemoveChild(jalterixIncludeNode);

            // The main schema document is changed in place and returned.
            return mainSchema;
        }

        #endregion Helping methods
    }
}
