/*
 * Runs an interactive troubleshooting dialog. Symptoms and their chains of action steps are read
 * from the test's private XML data, the user walks the steps by answering OK or Next, and when the
 * test is released the answers are published as global information. It also binds the first free
 * pump and a supported detector from the instrument and opens a monitor channel on each, so that
 * live pressure, ripple and detector readings feed the dialog's graphs. The user can read and
 * write pump and detector settings through the dialog. Automation events drive the setup, the UI's
 * OnAction events come back here, and protocol events rebind the modules.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;

using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools
{
    /// <summary>
    /// Holds the symptom and action tables, the current position in the walk and the two bound
    /// modules in shared fields. mUI, which Automation_Initializing creates, must exist before any
    /// question or module method touches it.
    /// </summary>
    public class GuidedDiagnostic : LCBase, ICustomUI
    {
        private GuidedDiagnosticUI mUI;
        /// <summary>
        /// Symptoms in XML file order. The first one becomes the starting symptom, and their Text
        /// values fill the UI's symptom list, which is later matched back by exact text.
        /// </summary>
        private List<GuidedDiagSymptom> mAllSymptoms;
        /// <summary>
        /// Every loaded action. Steps refer to each other by ID, and GetAction returns the first
        /// entry whose ID matches.
        /// </summary>
        private List<GuidedDiagAction> mAllActions;
        /// <summary>
        /// Answered steps, oldest first. Each entry is the same object as in mAllActions with its
        /// Answer set, and Prev pops the last one so it is asked again.
        /// </summary>
        private List<GuidedDiagAction> mHistory;

        private int mnCurrentSymptomID;
        /// <summary>
        /// ID of the step shown now. mnCurrentActionMax is the symptom's NumberOfActions, which is
        /// passed to the UI as the total next to the step number.
        /// </summary>
        private int mnCurrentActionID;
        private int mnCurrentActionMax;

        /// <summary>
        /// A fixed en-US culture without user overrides, so numbers in device replies and commands
        /// always use a dot as decimal separator, whatever the PC's regional settings.
        /// </summary>
        private CultureInfo mCulture;


        /// <summary>
        /// The pump and detector bound by SetModules. Each is null when nothing is bound; when
        /// non-null, a monitor channel is open on that module.
        /// </summary>
        private LC1100Module mPump;
        private LC1100Module mDetector;

        /// <summary>
        /// Unique identifiers of the last pump and detector shown. They survive release, so
        /// rebinding the same module keeps its graph while a different module clears it.
        /// </summary>
        private string mPumpID;
        private string mDetectorID;
        


        #region Init

        public GuidedDiagnostic()
        {
            // The Activated handler and the UI callbacks use mUI, which only the Initializing
            // handler creates, so they rely on Initializing being raised first.
            Automation.Initializing += new EventHandler(Automation_Initializing);

            Automation.Activated += new EventHandler(Automation_Activated);

            Automation.Released += new EventHandler(Automation_Released);


            IsTest = false;

            mUI = null;
            mAllSymptoms = new List<GuidedDiagSymptom>();
            mAllActions = new List<GuidedDiagAction>();
            mHistory = new List<GuidedDiagAction>();
            mnCurrentSymptomID = 0;
            mnCurrentActionID = 0;
            mnCurrentActionMax = 0;
            mCulture = new CultureInfo("en-US", false);

            mPump = null;
            mDetector = null;
            mPumpID = "";
            mDetectorID = "";
        }

        void Automation_Initializing(object sender, EventArgs e)
        {
            // Both tables come from TestXML.PRIVATEDATA. Reading order does not matter, because
            // step IDs are only resolved later by GetAction.
            ReadSymptomsData();

            ReadActionsData();
            
            int i = 0;
            string[] SymptomList = new string[mAllSymptoms.Count];
            // Only the first symptom in file order seeds the current symptom, first step and step
            // count, matching index 0 selected in mUI.Init. If no symptom was loaded, the IDs stay
            // 0, and GetAction(0) finds nothing because loaded actions have IDs above 0, so the
            // first question shows the no-action error.
            foreach (GuidedDiagSymptom S in mAllSymptoms)
            {
                if (i == 0)
                {
                    mnCurrentSymptomID = S.ID;
                    mnCurrentActionID = S.FirstActionID;
                    mnCurrentActionMax = S.NumberOfActions;
                }

                SymptomList[i] = S.Text;

                i++;
            }

            mUI = new GuidedDiagnosticUI();

            mUI.OnAction += new GuidedDiagnosticUI.UIEventHandler(mControlUI_OnAction);

            mUI.Init(SymptomList, 0);


            // Live readings and protocol events are hooked only after mUI exists, because both
            // handlers write to it.
            OnActual += new EventHandler<ComponentDataEventArgs>(GuidedDiagnostic_OnActual);

            OnProtocolEvent += new EventHandler<ComponentDataEventArgs>(GuidedDiagnostic_OnProtocolEvent);
        }

        void Automation_Activated(object sender, EventArgs e)
        {
            // Passing false with None keeps the history and shows the step at mnCurrentActionID
            // without recording an answer.
            SetNewQuestion(false, GuidedDiagAction.AnswerType.None);

            // SetModules first releases any modules still bound, then searches the instrument
            // again.
            SetModules();
        }

        /// <summary>
        /// Publishes the walked path and stops monitoring. For example, two answered steps give
        /// blocks "1. &lt;text&gt;\r\n&gt;&gt;&gt; &lt;result&gt;" and "2. ...". The current
        /// symptom's text and a blank line are put in front, and the whole string is stored under
        /// "GuidedDiagHistory".
        /// </summary>
        void Automation_Released(object sender, EventArgs e)
        {
            string strHistory = "";

            int i = 1;
            foreach (GuidedDiagAction A in mHistory)
            {
                // Each entry shows the result text of the button that was pressed: ResultNext for
                // Next, ResultOK otherwise.
                string sResult = A.ResultOK;
                if (A.Answer == GuidedDiagAction.AnswerType.Next)
                {
                    sResult = A.ResultNext;
                }

                strHistory += i.ToString() + ". " + A.Text + "\r\n>>> " + sResult + "\r\n\r\n";
                i++;
            }

            // Nothing is published when no step was answered, or when no loaded symptom has the
            // current ID.
            if (strHistory.Length > 0)
            {
                foreach (GuidedDiagSymptom S in mAllSymptoms)
                {
                    if (S.ID == mnCurrentSymptomID)
                    {
                        strHistory = S.Text + "\r\n\r\n" + strHistory;
                        Automation.AddGlobalInformation("GuidedDiagHistory", strHistory);

                        break;
                    }
                }
            }


            // Runs whether or not history was published, stopping both monitors and closing their
            // channels.
            ReleasePump();
            ReleaseDetector();
        }


        #endregion


        #region Init from XML


        /// <summary>
        /// Returns null until Automation_Initializing has built the control.
        /// </summary>
        public UserControl CustomUI
        {
            get
            {
                return mUI;
            }
        }

        /// <summary>
        /// Builds one symptom per SYMPTOM element and skips all other elements, so ACTION elements
        /// are left for ReadActionsData. The inner text is the label, and ID, FirstActionID and
        /// NumberOfActions come from attributes, with unknown attributes ignored. Convert.ToInt32
        /// throws on a non-numeric attribute value.
        /// </summary>
        private void ReadSymptomsData()
        {
            // read symptoms from test XML
            if (TestXML.PRIVATEDATA != null)
            {
                foreach (XmlElement node in TestXML.PRIVATEDATA.Any)
                {
                    if (node.Name == "SYMPTOM")
                    {
                        GuidedDiagSymptom S = new GuidedDiagSymptom();

                        // The symptom text is kept untrimmed, and the UI selection is later
                        // compared with it by exact string equality.
                        S.Text = node.InnerText;
                        foreach (XmlAttribute attr in node.Attributes)
                        {
                            switch (attr.Name)
                            {
                                case "ID":
                                    S.ID = Convert.ToInt32(attr.Value);
                                    break;

                                case "FirstActionID":
                                    S.FirstActionID = Convert.ToInt32(attr.Value);
                                    break;

                                case "NumberOfActions":
                                    S.NumberOfActions = Convert.ToInt32(attr.Value);
                                    break;

                                default:
                                    break;
                            }

                        }

                        // Drops a symptom that has no text, or whose ID or first step is absent or
                        // not positive. NumberOfActions is not checked and stays 0 when absent.
                        if (S.Text.Length > 0 && S.ID > 0 && S.FirstActionID > 0)
                        {
                            mAllSymptoms.Add(S);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as ReadSymptomsData for ACTION elements. Texts are trimmed, and
        /// OKStep and NextStep hold the IDs of the steps that follow each answer.
        /// </summary>
        private void ReadActionsData()
        {
            // read actions from test XML
            if (TestXML.PRIVATEDATA != null)
            {
                foreach (XmlElement node in TestXML.PRIVATEDATA.Any)
                {
                    if (node.Name == "ACTION")
                    {
                        GuidedDiagAction A = new GuidedDiagAction();

                        A.Text = node.InnerText.Trim();
                        foreach (XmlAttribute attr in node.Attributes)
                        {
                            switch (attr.Name)
                            {
                                case "ID":
                                    A.ID = Convert.ToInt32(attr.Value);
                                    break;

                                case "Picture":
                                    A.PictureName = attr.Value.Trim();
                                    break;

                                case "ResultOK":
                                    A.ResultOK = attr.Value.Trim();
                                    break;

                                case "OKStep":
                                    A.OKStep = Convert.ToInt32(attr.Value);
                                    break;

                                case "ResultNext":
                                    A.ResultNext = attr.Value.Trim();
                                    break;

                                case "NextStep":
                                    A.NextStep = Convert.ToInt32(attr.Value);
                                    break;

                                default:
                                    break;
                            }

                        }

                        // An action needs text and a positive ID. Step IDs are not checked here,
                        // so a step that points to a missing ID only shows up when it is reached.
                        if (A.Text.Length > 0 && A.ID > 0)
                        {
                            mAllActions.Add(A);
                        }
                    }
                }
            }

        }

        #endregion


        /// <summary>
        /// Records the last answer, moves to the following step and redraws the question with the
        /// history text. Passing true for bFirstQuestion wipes the history for a new symptom and
        /// ignores LastAnswer. Passing None leaves the current step unchanged, which is how
        /// Activated and Prev redraw.
        /// </summary>
        private void SetNewQuestion(bool bFirstQuestion, GuidedDiagAction.AnswerType LastAnswer)
        {
            string strHistory = "";
            int nAct = 1;

            if (bFirstQuestion)
            {
                mHistory.Clear();
            }
            else
            {
                // Only an OK or Next press advances. The current action gets the answer, is
                // appended to the history, and its NextStep or OKStep becomes the new current ID.
                // If the current ID matches no action, nothing is recorded and the ID stays.
                if (LastAnswer != GuidedDiagAction.AnswerType.None)
                {
                    GuidedDiagAction ActPrev = GetAction(mnCurrentActionID);
                    if (ActPrev != null)
                    {
                        ActPrev.Answer = LastAnswer;
                        mHistory.Add(ActPrev);
                        if (LastAnswer == GuidedDiagAction.AnswerType.Next)
                        {
                            mnCurrentActionID = ActPrev.NextStep;
                        }
                        else
                        {
                            mnCurrentActionID = ActPrev.OKStep;
                        }
                    }
                }

                // nAct ends as the history count plus one and becomes the number of the step about
                // to be shown. For example, two answered steps give lines "1. ..." and "2. ..."
                // and nAct 3, while a first question gives nAct 1 and an empty history.
                foreach (GuidedDiagAction A in mHistory)
                {
                    string sResult = A.ResultOK;
                    if (A.Answer == GuidedDiagAction.AnswerType.Next)
                    {
                        sResult = A.ResultNext;
                    }

                    strHistory += nAct.ToString() + ". " + A.Text + " >>> " + sResult + "\r\n\r\n";
                    nAct++;
                }
            }

            GuidedDiagAction ActNew = GetAction(mnCurrentActionID);
            if (ActNew != null)
            {
                // Each button is enabled only when its target step ID is positive, so a step whose
                // OKStep attribute was absent (-1) cannot be left with OK.
                mUI.SetQuestion(ActNew.Text, ActNew.ResultOK, ActNew.ResultNext, ActNew.PictureName, strHistory, nAct, mnCurrentActionMax, (ActNew.OKStep > 0), (ActNew.NextStep > 0));
            }
            else
            {
                // When the current ID matches no action, the error text is shown with step counts
                // of 0 and both buttons disabled. The history is still displayed, and Prev can
                // step back.
                mUI.SetQuestion(Strings.GDErrorNoActionFound, "", "", "", strHistory, 0, 0, false, false);
            }
        }


        /// <summary>
        /// Searches linearly in load order. With duplicate IDs the first one wins, and null means
        /// no action has that ID.
        /// </summary>
        private GuidedDiagAction GetAction(int nID)
        {
            foreach (GuidedDiagAction A in mAllActions)
            {
                if (A.ID == nID)
                {
                    return A;
                }
            }

            return null;
        }


        /// <summary>
        /// Dispatches the UI's button presses. The question buttons go through SetNewQuestion. The
        /// pump and detector handlers use mPump or mDetector directly, so the matching module must
        /// be bound.
        /// </summary>
        void mControlUI_OnAction(object sender, GuidedDiagnosticUI.UIEventArgs args)
        {
            switch (args.Action)
            {
                case GuidedDiagnosticUI.UIEventArgs.UIAction.uiOK:
                    SetNewQuestion(false, GuidedDiagAction.AnswerType.OK);
                    break;

                case GuidedDiagnosticUI.UIEventArgs.UIAction.uiNext:
                    SetNewQuestion(false, GuidedDiagAction.AnswerType.Next);
                    break;

                case GuidedDiagnosticUI.UIEventArgs.UIAction.uiPrev:
                    // Prev pops the last answered step and makes it current again; with an empty
                    // history the current question is just redrawn. The popped action keeps its
                    // old Answer until it is answered again.
                    if (mHistory.Count > 0)
                    {
                        mnCurrentActionID = mHistory[mHistory.Count - 1].ID;
                        mHistory.RemoveAt(mHistory.Count - 1);
                    }
                    
                    SetNewQuestion(false, GuidedDiagAction.AnswerType.None);
                    break;

                case GuidedDiagnosticUI.UIEventArgs.UIAction.uiOtherSymptom:
                    // Every symptom is compared, so with duplicate texts the last match wins. With
                    // no match, the previous symptom's step and count stay, but the history is
                    // still cleared.
                    foreach (GuidedDiagSymptom S in mAllSymptoms)
                    {
                        if (S.Text == mUI.SelectedSymptom)
                        {
                            mnCurrentSymptomID = S.ID;
                            mnCurrentActionID = S.FirstActionID;
                            mnCurrentActionMax = S.NumberOfActions;
                        }
                    }
                    SetNewQuestion(true, GuidedDiagAction.AnswerType.None);
                    break;

                case GuidedDiagnosticUI.UIEventArgs.UIAction.uiUpdatePump:
                    UpdatePumpData();
                    break;

                case GuidedDiagnosticUI.UIEventArgs.UIAction.uiUpdateDetector:
                    UpdateDetectorData();
                    break;

                case GuidedDiagnosticUI.UIEventArgs.UIAction.uiBalanceDetector:
                    BalanceDetector();
                    break;

                default:
                    break;
            }
        }
        

        /// <summary>
        /// Receives monitor readings for any module and plots only those whose ModuleType equals
        /// that of the bound pump or detector. Pump readings supply the pressure and ripple values
        /// requested in SetPump.
        /// </summary>
        void GuidedDiagnostic_OnActual(object sender, ComponentDataEventArgs e)
        {
            LCActualsData actData = e.Data as LCActualsData;

            if (mPump != null && actData.ModuleType == mPump.ModuleType)
            {
                double dPressure = actData.GetActualDoubleParam("ACT:PRES", 0);
                double dPulse = actData.GetActualDoubleParam("ACT:RIPL", 0);

                mUI.AddPumpData(dPressure, dPulse);
            }

            if (mDetector != null && actData.ModuleType == mDetector.ModuleType)
            {
                // For G1314 types the monitor was started on ACT:VAL with index 1, and the value
                // is multiplied by 1000 before plotting, so 0.0125 becomes 12.5. Other detectors'
                // ACT:OUT value is plotted as read.
                if (actData.ModuleType.StartsWith("G1314"))
                {
                    double dMilliAbsorbance = actData.GetActualDoubleParam("ACT:VAL", 1);
                    dMilliAbsorbance *= 1000;
                    mUI.AddDetectorData(dMilliAbsorbance);
                }
                else
                {
                    double dMilliAbsorbance = actData.GetActualDoubleParam("ACT:OUT", 0);
                    mUI.AddDetectorData(dMilliAbsorbance);
                }
            }
        }

        /// <summary>
        /// Rebinds on every protocol event. Because both references are cleared first, the release
        /// calls inside SetModules find nothing bound and send no stop or close commands before the
        /// new search.
        /// </summary>
        void GuidedDiagnostic_OnProtocolEvent(object sender, ComponentDataEventArgs e)
        {
            mPump = null;
            mDetector = null;

            SetModules();
        }


        /// <summary>
        /// Scans Instrument.Modules in order and binds the first pump and the first detector of a
        /// supported type, skipping modules whose resident system is active. Once a slot is filled,
        /// later matches are ignored. Existing bindings are released first, so monitors and
        /// channels are reopened for the new pick.
        /// </summary>
        private void SetModules()
        {
            ReleasePump();
            ReleaseDetector();

            foreach (LC1100Module module in Instrument.Modules)
            {
                if (module.ModuleClassName == "Pump" && module.IsResidentSystemActive == false) 
                { 
                    if (mPump == null) SetPump(module);
                }

                if (module.ModuleClassName == "Detector" && module.IsResidentSystemActive == false)
                {
                    if (mDetector == null)
                    {
                        // Detectors whose type has any other prefix are never bound, so the
                        // detector panel stays disabled for them.
                        if ((module.ModuleType.StartsWith("G1315") ||
                            module.ModuleType.StartsWith("G1365") ||
                            module.ModuleType.StartsWith("G1314")) == true)
                        {
                            SetDetector(module);
                        }
                    }
                }
            }


            // When no pump or detector is found, the matching panel is disabled and its graph is
            // reset to the default caption and cleared. When one is found, SetPump or SetDetector
            // has already set the caption and contents.
            bool bOn = mPump != null;
            mUI.SetPumpEnabled(bOn);
            if (!bOn)
            {
                mUI.SetPumpGraphCaption(Strings.GDPumpGraphCaption);
                mUI.ClearPumpGraph();
            }


            bOn = mDetector != null;
            mUI.SetDetectorEnabled(bOn);
            if (!bOn)
            {
                mUI.SetDetectorGraphCaption(Strings.GDDetectorGraphCaption);
                mUI.ClearDetectorGraph();
            }
        }


        /// <summary>
        /// Binds the detector. It sets the caption from the localized name and unique ID, reads the
        /// current settings into the UI, then opens the "MO" channel and starts monitoring. The
        /// graph is cleared only when the unique ID differs from the remembered one, so a protocol
        /// event that rebinds the same detector keeps its plotted points.
        /// </summary>
        private void SetDetector(LC1100Module mod)
        {
            mDetector = mod;
            mUI.SetDetectorGraphCaption(mDetector.ModuleLongNameLocalized + " (" + mDetector.ModuleUniqueIdentifier + ")");
            if (mDetector.ModuleUniqueIdentifier != mDetectorID)
            {
                // new module
                mUI.ClearDetectorGraph();
                mDetectorID = mDetector.ModuleUniqueIdentifier;
            }

            UpdateDetectorUI();

            // The monitor query matches what GuidedDiagnostic_OnActual reads for each type:
            // ACT:VAL index 1 for G1314 types, ACT:OUT otherwise. For G1314 types only the first
            // signal field is editable, matching the single value that UpdateDetectorUI and
            // UpdateDetectorData use.
            Instrument.OpenChannel(mDetector, "MO");

            if (mod.ModuleType.StartsWith("G1314"))
            {
                Instrument.SendCommand(mDetector, "MONI:STRT 1, \"ACT:VAL? 1\"");
                mUI.EnableSignal(true, false, false, false);
            }
            else
            {
                Instrument.SendCommand(mDetector, "MONI:STRT 1, \"ACT:OUT?\"");
                mUI.EnableSignal(true, true, true, true);
            }  
        }


        /// <summary>
        /// Binds the pump the way SetDetector binds the detector. It also sets which composition
        /// fields, flow unit and solvent controls the UI offers, based on module type and options.
        /// </summary>
        private void SetPump(LC1100Module mod)
        {
            mPump = mod;
            mUI.SetPumpGraphCaption(mPump.ModuleLongNameLocalized + " (" + mPump.ModuleUniqueIdentifier + ")");
            if (mPump.ModuleUniqueIdentifier != mPumpID)
            {
                // new module
                mUI.ClearPumpGraph();
                mPumpID = mPump.ModuleUniqueIdentifier;
            }

            // The type prefix sets how many composition fields are editable. Any type that does
            // not start with one of these two prefixes gets the two-field layout.
            if (mPump.ModuleType.StartsWith("G1310"))
            {
                // iso
                mUI.EnableComposition(false, false, false, false);
            }
            else if (mPump.ModuleType.StartsWith("G1311"))
            {
                // quat
                mUI.EnableComposition(true, true, true, true);
            }
            else
            {
                // bin
                mUI.EnableComposition(true, true, false, false);
            }

            // Only these exact module types get the µl/min flow unit; every other type shows
            // ml/min.
            if (mPump.ModuleType == "G2225A" || mPump.ModuleType == "G2226A" || mPump.ModuleType == "G1376A" || mPump.ModuleType == "G1382A")
            {
                mUI.SetFlowUnit("µl/min");
            }
            else
            {
                mUI.SetFlowUnit("ml/min");
            }

            mUI.EnableSolvent(mPump.ModuleOptions.Contains("SSV"));

            // Current settings are read before monitoring starts. The monitor asks for pressure
            // and ripple, the two values GuidedDiagnostic_OnActual reads for the pump.
            UpdatePumpUI();

            Instrument.OpenChannel(mPump, "MO");
            Instrument.SendCommand(mPump, "MONI:STRT 1, \"ACT:PRES?;ACT:RIPL?\"");
        }


        /// <summary>
        /// Stops monitoring, closes the channel opened in SetPump and clears the reference. It does
        /// nothing when no pump is bound, so it may be called repeatedly.
        /// </summary>
        private void ReleasePump()
        {
            if (mPump != null)
            {
                Instrument.SendCommand(mPump, "MONI:STOP");
                Instrument.CloseChannel(mPump, "MO");

                mPump = null;
            }
        }

        /// <summary>
        /// Counterpart of ReleasePump for the channel opened in SetDetector.
        /// </summary>
        private void ReleaseDetector()
        {
            if (mDetector != null)
            {
                Instrument.SendCommand(mDetector, "MONI:STOP");
                Instrument.CloseChannel(mDetector, "MO");

                mDetector = null;
            }
        }


        /// <summary>
        /// Reads composition, flow, pump state and solvent valves from the bound pump into the UI,
        /// skipping any query whose reply is not a normal response. Numbers are parsed with the
        /// fixed culture, and double.Parse throws on text it cannot read.
        /// </summary>
        private void UpdatePumpUI()
        {
            // 1. update composition
            LCReplyData Reply = Instrument.SendCommand(mPump, "COMP?");
            if (Reply.Type == LCReplyData.ReplyType.NormalResponse)
            {
                double value;
                // The reply's three comma-separated values go to the second to fourth composition
                // fields, and the remainder to 100 goes to the first. This matches UpdatePumpData,
                // which sends only the second to fourth fields. A value of -1 shows as 0, and
                // fractions are truncated. For example, "20.0,30.0,-1" gives 20, 30 and 0 with a
                // remainder of 50, so SetComposition(50, 20, 30, 0) is called.
                string[] comp = Reply.Reply.Split(',');

                value = double.Parse(comp[0], mCulture);
                int nA = (int)value;
                nA = (nA == -1 ? 0 : nA);

                value = double.Parse(comp[1], mCulture);
                int nB = (int)value;
                nB = (nB == -1 ? 0 : nB);

                value = double.Parse(comp[2], mCulture);
                int nC = (int)value;
                nC = (nC == -1 ? 0 : nC);

                int nD = 100 - nA - nB - nC;


                mUI.SetComposition(nD, nA, nB, nC);
            }


            // 2. update flow
            Reply = Instrument.SendCommand(mPump, "FLOW?");
            if (Reply.Type == LCReplyData.ReplyType.NormalResponse)
            {
                double flow = double.Parse(Reply.Reply, mCulture);
                mUI.SetFlow(flow);
            }

            // 3. update pump state
            Reply = Instrument.SendCommand(mPump, "ACT:PUMP?");
            if (Reply.Type == LCReplyData.ReplyType.NormalResponse)
            {
                int nState = 0;
                // TryParse leaves 0 when the reply is not an integer, so an unreadable state shows
                // as 0.
                int.TryParse(Reply.Reply, out nState);
                mUI.SetPumpState(nState);
            }

            // 4. update solvent cycle valves
            Reply = Instrument.SendCommand(mPump, "SSVA?");
            // SSVB is only queried when SSVA answered normally, and the UI is updated only when
            // both replies are normal.
            if (Reply.Type == LCReplyData.ReplyType.NormalResponse)
            {
                int nSSVA = 0;
                int.TryParse(Reply.Reply, out nSSVA);

                Reply = Instrument.SendCommand(mPump, "SSVB?");
                if (Reply.Type == LCReplyData.ReplyType.NormalResponse)
                {
                    int nSSVB = 0;
                    int.TryParse(Reply.Reply, out nSSVB);
                    mUI.SetSolvent(nSSVA, nSSVB);
                }
            }

            // Turns the update control off once the UI holds the values just read from the device.
            mUI.SetPumpUpdateEnabled(false);
        }


        /// <summary>
        /// Reads signal settings and lamp state from the bound detector into the UI. For G1314
        /// types the SIG1 reply is a single value. Other types return four comma-separated values,
        /// and each one is truncated to int.
        /// </summary>
        private void UpdateDetectorUI()
        {
            // 1. update signal A
            LCReplyData Reply = Instrument.SendCommand(mDetector, "SIG1?");
            if (Reply.Type == LCReplyData.ReplyType.NormalResponse)
            {
                if (mDetector.ModuleType.StartsWith("G1314"))
                {
                    mUI.SetSignal((int)double.Parse(Reply.Reply, mCulture), 0, 0, 0);
                }
                else
                {
                    string[] sig = Reply.Reply.Split(',');

                    mUI.SetSignal((int)double.Parse(sig[0], mCulture), (int)double.Parse(sig[1], mCulture), (int)double.Parse(sig[2], mCulture), (int)double.Parse(sig[3], mCulture));
                }
            }


            // 2. update lamp state
            int nLampActual = 0;
            Reply = Instrument.SendCommand(mDetector, "ACT:LAMP?");
            // Any normal reply other than exactly "0" counts as on. For types other than G1314,
            // the lamp shows on only when both ACT:LAMP and ACT:VIS report on; lamp "1" with VIS
            // "0" shows off.
            if (Reply.Type == LCReplyData.ReplyType.NormalResponse) nLampActual = (Reply.Reply == "0" ? 0 : 1);

            int nVisActual = 0;
            Reply = Instrument.SendCommand(mDetector, "ACT:VIS?");
            if (Reply.Type == LCReplyData.ReplyType.NormalResponse) nVisActual = (Reply.Reply == "0" ? 0 : 1);
            
            if (mDetector.ModuleType.StartsWith("G1314"))
            {
                mUI.LampState = (nLampActual == 1);
            }
            else
            {
                mUI.LampState = (nLampActual == 1 && nVisActual == 1);
            }

            mUI.SetDetectorUpdateEnabled(false);
        }


        /// <summary>
        /// Writes the UI's pump settings in a fixed order: composition, flow, solvent valves when
        /// the SSV option is present, then pump state. At the first invalid input or non-normal
        /// reply it shows a message, reloads the UI from the device to discard the edits, and
        /// stops. Settings already sent are not undone, so a rejected flow leaves the new
        /// composition applied.
        /// </summary>
        private void UpdatePumpData()
        {
            int cA, cB, cC, cD;
            if (!mUI.GetComposition(out cA, out cB, out cC, out cD))
            {
                ShowMessageBox(Strings.GDMessageCompFormatError, UIMessageDialog.Icons.Information, UIMessageDialog.Buttons.Abort);
                UpdatePumpUI();
                return;
            }

            // The four fields must add up to exactly 100. For example, 50/30/20/0 passes, while
            // 50/30/20/10 (110) is rejected before anything is sent.
            if ((cA + cB + cC + cD) != 100)
            {
                ShowMessageBox(Strings.GDMessageWrongPercentage, UIMessageDialog.Icons.Information, UIMessageDialog.Buttons.Abort);
                UpdatePumpUI();
                return;
            }

            // The first field is not sent; UpdatePumpUI rebuilds it as 100 minus the three values
            // read back.
            LCReplyData Reply = Instrument.SendCommand(mPump, "COMP " + cB.ToString(mCulture) + "," + cC.ToString(mCulture) + "," + cD.ToString(mCulture));
            if (Reply.Type != LCReplyData.ReplyType.NormalResponse)
            {
                ShowMessageBox(Strings.GDMessageCompositionError, UIMessageDialog.Icons.Critical, UIMessageDialog.Buttons.Abort);
                UpdatePumpUI();
                return;
            }

            double dFlow;
            if (!mUI.GetFlow(out dFlow))
            {
                ShowMessageBox(Strings.GDMessageFlowFormatError, UIMessageDialog.Icons.Information, UIMessageDialog.Buttons.Abort);
                UpdatePumpUI();
                return;
            }


            Reply = Instrument.SendCommand(mPump, "FLOW " + dFlow.ToString(mCulture));
            if (Reply.Type != LCReplyData.ReplyType.NormalResponse)
            {
                ShowMessageBox(Strings.GDMessageFlowError, UIMessageDialog.Icons.Critical, UIMessageDialog.Buttons.Abort);
                UpdatePumpUI();
                return;
            }


            int nPumpState;
            if (mPump.ModuleOptions.Contains("SSV"))
            {
                int nSSVA, nSSVB;
                mUI.GetSolvent(out nSSVA, out nSSVB);

                Reply = Instrument.SendCommand(mPump, "SSVA " + nSSVA.ToString() + "; SSVB " + nSSVB.ToString());
                if (Reply.Type != LCReplyData.ReplyType.NormalResponse)
                {
                    ShowMessageBox(Strings.GDMessageSolventError, UIMessageDialog.Icons.Critical, UIMessageDialog.Buttons.Abort);
                    UpdatePumpUI();
                    return;
                }
            }


            // Pump state is sent last, after composition, flow and valves were accepted.
            mUI.GetPumpState(out nPumpState);

            Reply = Instrument.SendCommand(mPump, "PUMP " + nPumpState.ToString());
            if (Reply.Type != LCReplyData.ReplyType.NormalResponse)
            {
                ShowMessageBox(Strings.GDMessagePumpError, UIMessageDialog.Icons.Critical, UIMessageDialog.Buttons.Abort);
                UpdatePumpUI();
                return;
            }

            // Reloading after success shows the values the device now holds and turns the update
            // control off again.
            UpdatePumpUI();
        }

        /// <summary>
        /// Sends the UI's signal settings, then switches VIS and lamp to match the UI's LampState.
        /// Any failure shows a message, reloads the detector UI and stops. For G1314 types only the
        /// first signal value is sent.
        /// </summary>
        private void UpdateDetectorData()
        {
            int nSigA, nBW1, nRefW, nBW2;
            if (!mUI.GetSignal(out nSigA, out nBW1, out nRefW, out nBW2))
            {
                ShowMessageBox(Strings.GDMessageSigAFormatError, UIMessageDialog.Icons.Information, UIMessageDialog.Buttons.Abort);
                UpdateDetectorUI();
                return;
            }


            LCReplyData Reply = null;

            if (mDetector.ModuleType.StartsWith("G1314"))
            {
                Reply = Instrument.SendCommand(mDetector, "SIG1 " + nSigA.ToString(mCulture));
            }
            else
            {
                Reply = Instrument.SendCommand(mDetector, "SIG1 " + nSigA.ToString(mCulture) + "," + nBW1.ToString(mCulture) + "," + nRefW.ToString(mCulture) + "," + nBW2.ToString(mCulture));
            }

            if (Reply.Type != LCReplyData.ReplyType.NormalResponse)
            {
                ShowMessageBox(Strings.GDMessageSigAError, UIMessageDialog.Icons.Critical, UIMessageDialog.Buttons.Abort);
                UpdateDetectorUI();
                return;
            }


            // Current VIS and lamp states are read with int.Parse, which throws if a normal reply
            // is not an integer. A non-normal reply leaves 0, which counts as off.
            int nLampSet = mUI.LampState ? 1 : 0;
            int nVisCurr = 0;
            Reply = Instrument.SendCommand(mDetector, "ACT:VIS?");
            if (Reply.Type == LCReplyData.ReplyType.NormalResponse) nVisCurr = int.Parse(Reply.Reply, mCulture);

            int nLampCurr = 0;
            Reply = Instrument.SendCommand(mDetector, "ACT:LAMP?");
            if (Reply.Type == LCReplyData.ReplyType.NormalResponse) nLampCurr = int.Parse(Reply.Reply, mCulture);

            // Switching off turns VIS off before the lamp, and switching on turns VIS on before
            // the lamp; each is sent only if its current state differs, and G1314 types skip VIS.
            // Each command waits for its listed event codes with a timeout argument of 3000, and
            // any non-normal reply aborts the remaining steps.
            if (nLampSet == 0)
            {
                if (!mDetector.ModuleType.StartsWith("G1314"))
                {
                    if (nVisCurr != 0)
                    {
                        Reply = Instrument.SendAndWaitForEvent(mDetector, "VIS 0", 3000, true, new string[] { "1024" });
                        if (Reply.Type != LCReplyData.ReplyType.NormalResponse)
                        {
                            ShowMessageBox(Strings.GDMessageLampError, UIMessageDialog.Icons.Critical, UIMessageDialog.Buttons.Abort);
                            UpdateDetectorUI();
                            return;
                        }
                    }
                }

                if (nLampCurr != 0)
                {
                    Reply = Instrument.SendAndWaitForEvent(mDetector, "LAMP 0", 3000, true, new string[] { "7403" });
                    if (Reply.Type != LCReplyData.ReplyType.NormalResponse)
                    {
                        ShowMessageBox(Strings.GDMessageLampError, UIMessageDialog.Icons.Critical, UIMessageDialog.Buttons.Abort);
                        UpdateDetectorUI();
                        return;
                    }
                }
            }
            else
            {
                if (!mDetector.ModuleType.StartsWith("G1314"))
                {
                    if (nVisCurr == 0)
                    {
                        Reply = Instrument.SendAndWaitForEvent(mDetector, "VIS 1", 3000, false, new string[] { "1023" });
                        if (Reply.Type != LCReplyData.ReplyType.NormalResponse)
                        {
                            ShowMessageBox(Strings.GDMessageLampError, UIMessageDialog.Icons.Critical, UIMessageDialog.Buttons.Abort);
                            UpdateDetectorUI();
                            return;
                        }
                    }
                }

                if (nLampCurr == 0)
                {
                    Reply = Instrument.SendAndWaitForEvent(mDetector, "LAMP 1", 3000, false, new string[] { "7400", "7404" });
                    if (Reply.Type != LCReplyData.ReplyType.NormalResponse)
                    {
                        ShowMessageBox(Strings.GDMessageLampError, UIMessageDialog.Icons.Critical, UIMessageDialog.Buttons.Abort);
                        UpdateDetectorUI();
                        return;
                    }
                }
            }

            UpdateDetectorUI();
        }

        /// <summary>
        /// Returns at once when the "DetectorPrepare" state machine already reports event code
        /// 7200, the same code the PREP command waits for here with a timeout argument of 10000. On
        /// a non-normal reply the message adds the reply's code description. It uses mDetector
        /// directly, so a detector must be bound.
        /// </summary>
        private void BalanceDetector()
        {
            LCEventData Event = Instrument.LookupStateMachine(mDetector, "DetectorPrepare");
            if (Event != null && Event.CodeNumber == 7200)
            {
                // already balanced
                return;
            }

            LCReplyData Reply = Instrument.SendAndWaitForEvent(mDetector, "PREP", 10000, false, new string[] { "7200" });
            if (Reply.Type != LCReplyData.ReplyType.NormalResponse)
            {
                ShowMessageBox(Strings.GDMessageBalanceError + " " + Reply.CodeDescription, UIMessageDialog.Icons.Critical, UIMessageDialog.Buttons.Abort);
            }
        }
    }


    #region Some helper classes

    /// <summary>
    /// A selectable symptom: its label and the ID of the first step in its chain. The -1 defaults
    /// mark ID and first step as unset, and ReadSymptomsData rejects them through its checks for
    /// values above 0.
    /// </summary>
    internal class GuidedDiagSymptom
    {
        public int ID;
        public string Text;
        public int FirstActionID;
        public int NumberOfActions;

        public GuidedDiagSymptom()
        {
            ID = -1;
            Text = "";
            FirstActionID = -1;
            NumberOfActions = 0;
        }
    }

    /// <summary>
    /// One step of a walk: the text to show, an optional picture name, and for each of the two
    /// buttons a result text and the ID of the following step. A step value of -1 means none, so
    /// SetNewQuestion disables that button.
    /// </summary>
    internal class GuidedDiagAction
    {
        public int ID;
        public string Text;
        public string PictureName;
        public string ResultOK;
        public int OKStep;
        public string ResultNext;
        public int NextStep;

        /// <summary>
        /// The last answer given for this step. Because mHistory holds these same objects, a step
        /// visited twice in one walk shows its latest answer in both history lines.
        /// </summary>
        public AnswerType Answer;

        /// <summary>
        /// None means not answered. It is also the value SetNewQuestion takes to redraw without
        /// advancing.
        /// </summary>
        public enum AnswerType
        {
            None = 0,
            OK = 1,
            Next = 2,
        }

        public GuidedDiagAction()
        {
            ID = -1;
            Text = "";
            PictureName = "";
            ResultOK = "";
            OKStep = -1;
            ResultNext = "";
            NextStep = -1;

            Answer = AnswerType.None;
        }
    }

    #endregion
}
