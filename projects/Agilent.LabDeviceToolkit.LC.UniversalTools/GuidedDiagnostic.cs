/*
 * Runs a guided troubleshooting wizard and a small live monitor for one pump and one detector.
 * When the automation initializes, it reads SYMPTOM and ACTION elements from the test's private
 * XML data and builds the UI. The wizard then walks from action to action by the OKStep or
 * NextStep ids as the user answers, and keeps the answered actions as a history. On release it
 * saves that history as global information under the current symptom's text. In parallel,
 * SetModules picks a pump and a detector and opens a monitoring channel on each; OnActual feeds
 * their readings to the UI graphs, and UI commands write composition, flow, solvent, signal and
 * lamp settings back to the modules. Initializing must run before Activated or any UI event,
 * because mUI is created there.
 */
using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools
{
	/// <summary>
	/// The constructor only hooks the automation lifecycle; data loading, UI creation and module
	/// selection all happen later, in the Initializing and Activated handlers.
	/// </summary>
	public class GuidedDiagnostic : LCBase, ICustomUI
	{
		/// <summary>
		/// Stays null until Automation_Initializing runs, and every method that touches the UI
		/// relies on it being set by then.
		/// </summary>
		GuidedDiagnosticUI	mUI;

		/// <summary>
		/// Filled once from the XML; actions are then found by id through GetAction's linear
		/// search.
		/// </summary>
		List<GuidedDiagSymptom>	mAllSymptoms;
		List<GuidedDiagAction>	mAllActions;

		/// <summary>
		/// Holds the answered actions of the current symptom in order, and its last entry is the
		/// one Prev returns to. Entries are the same objects as in mAllActions, so the Answer is
		/// stored on the shared action.
		/// </summary>
		List<GuidedDiagAction>	mHistory;

		int		mnCurrentSymptomID;
		int		mnCurrentActionID;
		/// <summary>
		/// NumberOfActions of the current symptom, passed to the UI as the total step count.
		/// </summary>
		int		mnCurrentActionMax;

		CultureInfo		mCulture;

		/// <summary>
		/// Set by SetPump or SetDetector and null when no matching module exists; while non-null, a
		/// "MO" monitor channel is open on it.
		/// </summary>
		LC1100Module	mPump;
		LC1100Module	mDetector;

		/// <summary>
		/// Last module identifier shown, kept across releases so a graph is cleared only when a
		/// different module is picked.
		/// </summary>
		string		mPumpID;
		string		mDetectorID;

		public GuidedDiagnostic()
		{
			this.Automation.Initializing += new EventHandler(Automation_Initializing);
			this.Automation.Activated += new EventHandler(Automation_Activated);
			this.Automation.Released += new EventHandler(Automation_Released);

			this.IsTest = false;

			this.mUI = null;

			this.mAllSymptoms = new List<GuidedDiagSymptom>();
			this.mAllActions = new List<GuidedDiagAction>();

			this.mHistory = new List<GuidedDiagAction>();

			this.mnCurrentSymptomID = 0;
			this.mnCurrentActionID = 0;
			this.mnCurrentActionMax = 0;

			// Invariant en-US formatting is used both to parse module replies and to format
			// command numbers, so a '.' decimal separator is used whatever the user's locale.
			this.mCulture = new CultureInfo("en-US", false);

			this.mPump = null;
			this.mDetector = null;

			this.mPumpID = "";
			this.mDetectorID = "";
		}

		private void Automation_Initializing(object sender, EventArgs e)
		{
			// read the symptom data
			this.ReadSymptomsData();

			// read the action data
			this.ReadActionsData();

			// The first symptom read from the XML becomes the starting state, matching the UI's
			// preselected index 0. With no symptoms all ids stay 0, and because only actions with
			// ID > 0 are kept, GetAction(0) later returns null and the error text is shown.
			int i=0;
			string []symptoms = new string[this.mAllSymptoms.Count];

			foreach(GuidedDiagSymptom symptom in mAllSymptoms)
			{
				if (i==0)	// init with first symptom
				{
					this.mnCurrentSymptomID = symptom.ID;
					this.mnCurrentActionID = symptom.FirstActionID;
					this.mnCurrentActionMax = symptom.NumberOfActions;
				}

				symptoms[i] = symptom.Text;
				i++;
			}

			this.mUI = new GuidedDiagnosticUI();
			this.mUI.OnAction += new GuidedDiagnosticUI.UIEventHandler(mControlUI_OnAction);
            this.mUI.Init(symptoms, 0);

			// Module data handlers are attached only after mUI exists, because both write to it.
			this.OnActual += new EventHandler<ComponentDataEventArgs>(GuidedDiagnostic_OnActual);
			this.OnProtocolEvent += new EventHandler<ComponentDataEventArgs>(GuidedDiagnostic_OnProtocolEvent);
		}

		private void Automation_Activated(object sender, EventArgs e)
		{
			// Passing None redisplays the current action without recording an answer; the history
			// text is rebuilt from mHistory, so earlier answers survive a re-activation.
			this.SetNewQuestion(false, GuidedDiagAction.AnswerType.None);
			
			// determine the valid modules
			this.SetModules();
		}

		private void Automation_Released(object sender, EventArgs e)
		{
			// Builds the history as numbered lines with the chosen result on its own line, for
			// example "1. Check fitting\r\n>>> Leak found". The action's Answer decides whether
			// ResultOK or ResultNext is used.
			string strHistory="";
			int	nIndex = 1;

			string	strResult;

			foreach(GuidedDiagAction action in mHistory)
			{
				strResult = action.ResultOK;
				if (action.Answer == GuidedDiagAction.AnswerType.Next)
				{
					strResult = action.ResultNext;
				}
				strHistory += nIndex.ToString() + ". " + action.Text + "\r\n>>> " + strResult + "\r\n\r\n";
				nIndex++;
			}

			// Nothing is stored when no question was answered; otherwise the current symptom's
			// text is prefixed.
			if (strHistory.Length > 0)
			{
				foreach(GuidedDiagSymptom symptom in mAllSymptoms)
				{
					if (symptom.ID == this.mnCurrentSymptomID)
					{
						strHistory = symptom.Text + "\r\n\r\n" + strHistory;
						Automation.AddGlobalInformation("GuidedDiagHistory", strHistory);
						break;
					}
				}
			}

			// Stops both monitors and closes their channels.
			this.ReleasePump();
			this.ReleaseDetector();
		}

		#region ICustomUI Members

		public UserControl CustomUI
		{
			get 
			{ 
				return this.mUI; 
			}
		}

		#endregion
		/// <summary>
		/// Scans the private data for SYMPTOM elements. Convert.ToInt32 throws on a non-numeric
		/// attribute. A symptom is kept only with non-empty text and positive ID and FirstActionID;
		/// the -1 defaults reject elements that lack these attributes. NumberOfActions is optional
		/// and stays 0.
		/// </summary>
		void ReadSymptomsData()
		{
			if (this.TestXML.PRIVATEDATA!=null)
			{
				GuidedDiagSymptom newSymptom;

				foreach(XmlElement el in this.TestXML.PRIVATEDATA.Any)
				{
					if (el.Name == "SYMPTOM")
					{
						newSymptom = new GuidedDiagSymptom();

						newSymptom.Text = el.InnerText;
						foreach(XmlAttribute attr in el.Attributes)
						{
							switch (attr.Name)
							{
								case "ID":
									newSymptom.ID = Convert.ToInt32(attr.Value);
									break;
								case "FirstActionID":
									newSymptom.FirstActionID = Convert.ToInt32(attr.Value);
									break;
								case "NumberOfActions":
									newSymptom.NumberOfActions = Convert.ToInt32(attr.Value);
									break;
							}
						}

						// we must have found a different symptom if everything is ok
						if (newSymptom.Text.Length > 0 && newSymptom.ID > 0 && newSymptom.FirstActionID > 0)
						{
							mAllSymptoms.Add(newSymptom);
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads ACTION elements the same way, trimming the texts. A missing OKStep or NextStep
		/// stays -1, which later disables that answer button. An action needs non-empty text and ID
		/// &gt; 0; if ids are duplicated, GetAction returns the first.
		/// </summary>
		void ReadActionsData()
		{
			if (this.TestXML.PRIVATEDATA!=null)
			{
				GuidedDiagAction newAction;

				foreach(XmlElement el in this.TestXML.PRIVATEDATA.Any)
				{
					if (el.Name == "ACTION")
					{
						newAction = new GuidedDiagAction();

						newAction.Text = el.InnerText.Trim();
						foreach(XmlAttribute attr in el.Attributes)
						{
							switch (attr.Name)
							{
								case "ID":
									newAction.ID = Convert.ToInt32(attr.Value);
									break;
								case "Picture":
									newAction.PictureName = attr.Value.Trim();
									break;
								case "ResultOK":
									newAction.ResultOK = attr.Value.Trim();
									break;
								case "OKStep":
									newAction.OKStep = Convert.ToInt32(attr.Value);
									break;
								case "ResultNext":
									newAction.ResultNext = attr.Value.Trim();
									break;
								case "NextStep":
									newAction.NextStep = Convert.ToInt32(attr.Value);
									break;
							}
						}

						// we must have found a different action if everything is ok
						if (newAction.Text.Length > 0 && newAction.ID > 0)
						{
							mAllActions.Add(newAction);
						}
					}
				}
			}
		}

		/// <summary>
		/// Records the last answer, moves to the next action and redisplays. With bFirstQuestion
		/// the history is cleared and LastAnswer is ignored. Example: current action 5 with OKStep
		/// 7 and NextStep 9; OK adds action 5 with Answer OK to the history and makes 7 current.
		/// </summary>
		void SetNewQuestion(bool bFirstQuestion, GuidedDiagAction.AnswerType LastAnswer)
		{
			// get the history
			string	strHistory="";
			int		nIndex=1;

			if (bFirstQuestion)
			{
				this.mHistory.Clear();
			}
			else
			{
				// None is passed when only redisplaying (activation and Prev), so nothing is
				// appended and the current action is unchanged.
				if (LastAnswer != GuidedDiagAction.AnswerType.None)
				{
					GuidedDiagAction	action = GetAction(this.mnCurrentActionID);
					if (action != null)
					{
						action.Answer = LastAnswer;
						this.mHistory.Add(action);

						if (LastAnswer == GuidedDiagAction.AnswerType.Next)
						{
							this.mnCurrentActionID = action.NextStep;
						}
						else
						{
							this.mnCurrentActionID = action.OKStep;
						}
					}
				}

				string	strResult;

				// History lines are numbered from 1. Afterwards nIndex is the history count plus
				// one and serves as the step number: with two answered actions the question shows
				// as step 3.
				foreach(GuidedDiagAction action in mHistory)
				{
					strResult = action.ResultOK;
					if (action.Answer == GuidedDiagAction.AnswerType.Next)
					{
						strResult = action.ResultNext;
					}
					strHistory += nIndex.ToString() + ". " + action.Text + " >>> " + strResult + "\r\n\r\n";
					nIndex++;
				}
			}

			// get next action
			GuidedDiagAction	nextAction = GetAction(this.mnCurrentActionID);
			if (nextAction != null)
			{
				// Each answer button is enabled only when its follow-up step id is positive.
				this.mUI.SetQuestion(nextAction.Text, nextAction.ResultOK, nextAction.ResultNext, nextAction.PictureName, strHistory, nIndex, this.mnCurrentActionMax, (nextAction.OKStep > 0), (nextAction.NextStep > 0));
			}
			else
			{
				// Reached when the current id matches no action, for example a step pointing at a
				// missing id; the error text is shown with no buttons and step 0 of 0.
				this.mUI.SetQuestion(Strings.GDErrorNoActionFound, "", "", "", strHistory, 0, 0, false, false);
			}
		}

		/// <summary>
		/// Returns the first action with the given id, or null.
		/// </summary>
		GuidedDiagAction GetAction(int nID)
		{
			foreach (GuidedDiagAction action in this.mAllActions)
			{
				if (action.ID == nID)
				{
					return action;
				}
			}
			return null;
		}

		void mControlUI_OnAction(object sender, GuidedDiagnosticUI.UIEventArgs args)
		{
			switch (args.Action)
			{
				case GuidedDiagnosticUI.UIEventArgs.UIAction.uiOK:
					this.SetNewQuestion(false, GuidedDiagAction.AnswerType.OK);
					break;
				case GuidedDiagnosticUI.UIEventArgs.UIAction.uiNext:
					this.SetNewQuestion(false, GuidedDiagAction.AnswerType.Next);
					break;
				case GuidedDiagnosticUI.UIEventArgs.UIAction.uiPrev:
					// Prev pops the last answered action and makes it current again, so it is
					// asked anew; with an empty history the current question is just redisplayed.
					if (this.mHistory.Count > 0)
					{
						this.mnCurrentActionID = this.mHistory[this.mHistory.Count-1].ID;
						this.mHistory.RemoveAt(this.mHistory.Count-1);
					}
					this.SetNewQuestion(false, GuidedDiagAction.AnswerType.None);
					break;
				// Symptoms are matched by display text. The loop does not break, so with duplicate
				// texts the last match wins; if none matches, the state is unchanged but the
				// history is still cleared.
				case GuidedDiagnosticUI.UIEventArgs.UIAction.uiOtherSymptom:
					// look for the symptom
					foreach(GuidedDiagSymptom symptom in this.mAllSymptoms)
					{
						if (symptom.Text == this.mUI.SelectedSymptom)
						{
							this.mnCurrentSymptomID = symptom.ID;
							this.mnCurrentActionID = symptom.FirstActionID;
							this.mnCurrentActionMax = symptom.NumberOfActions;
						}
					}
					this.SetNewQuestion(true, GuidedDiagAction.AnswerType.None);
					break;
				case GuidedDiagnosticUI.UIEventArgs.UIAction.uiUpdatePump:
					this.UpdatePumpData();
					break;
				case GuidedDiagnosticUI.UIEventArgs.UIAction.uiUpdateDetector:
					this.UpdateDetectorData();
					break;
				case GuidedDiagnosticUI.UIEventArgs.UIAction.uiBalanceDetector:
					this.BalanceDetector();
					break;
			}
		}
		/// <summary>
		/// Readings are routed by comparing module types, not identifiers, to the selected pump and
		/// detector.
		/// </summary>
		private void GuidedDiagnostic_OnActual(object sender, ComponentDataEventArgs e)
		{
			LCActualsData actuals = e.Data as LCActualsData;

			// check pump
			if (this.mPump != null && actuals.ModuleType == this.mPump.ModuleType)
			{
				// read the pump data
				double dPressure = actuals.GetActualDoubleParam("ACT:PRES", 0);
				double dRipple = actuals.GetActualDoubleParam("ACT:RIPL", 0);
				this.mUI.AddPumpData(dPressure, dRipple);
			}

			// check detector
			if (this.mDetector != null && actuals.ModuleType == this.mDetector.ModuleType)
			{
				double dMilliAbsorbance;
				// For G1314 types the first ACT:VAL value is multiplied by 1000 (0.0025 becomes
				// 2.5); other detectors report ACT:OUT unchanged.
				if (actuals.ModuleType.StartsWith("G1314"))
				{
					dMilliAbsorbance = actuals.GetActualDoubleParam("ACT:VAL", 1);
					dMilliAbsorbance *= 1000;
					this.mUI.AddDetectorData(dMilliAbsorbance);
				}
				else
				{
					dMilliAbsorbance = actuals.GetActualDoubleParam("ACT:OUT", 0);
					this.mUI.AddDetectorData(dMilliAbsorbance);
				}
			}
		}

		/// <summary>
		/// Both references are cleared without sending MONI:STOP or closing channels, so the
		/// Release calls inside SetModules do nothing and selection starts fresh.
		/// </summary>
		private void GuidedDiagnostic_OnProtocolEvent(object sender, ComponentDataEventArgs e)
		{
			// all modules are off afterwards
			this.mPump = null;
			this.mDetector = null;

			// re-init the modules
			this.SetModules();
		}

		/// <summary>
		/// Releases the current modules, then takes the first pump and the first G1315, G1365 or
		/// G1314 detector whose resident system is not active; the order of Instrument.Modules
		/// decides ties. A missing module disables its UI section and resets its caption and graph.
		/// </summary>
		private void SetModules()
		{
			// release the old modules
			ReleasePump();
			ReleaseDetector();

			// check every module
			foreach(LC1100Module module in this.Instrument.Modules)
			{
				if (module.ModuleClassName == "Pump" && !module.IsResidentSystemActive)
				{
					if (this.mPump == null)
						this.SetPump(module);
				}
				if (module.ModuleClassName == "Detector" && !module.IsResidentSystemActive)
				{
					if (this.mDetector == null)
					{
						if (	module.ModuleType.StartsWith("G1315")	// DAD
							||	module.ModuleType.StartsWith("G1365")	// MWD
							||  module.ModuleType.StartsWith("G1314") )	// VW=G1314C
						{								
							this.SetDetector(module);
						}
					}
				}
			}

			bool	bEnabled = (this.mPump != null);
			this.mUI.SetPumpEnabled(bEnabled);
			if (!bEnabled)
			{
				this.mUI.SetPumpGraphCaption(Strings.GDPumpGraphCaption);
				this.mUI.ClearPumpGraph();
			}

			bEnabled = (this.mDetector != null);
			this.mUI.SetDetectorEnabled(bEnabled);
			if (!bEnabled)
			{
				this.mUI.SetDetectorGraphCaption(Strings.GDDetectorGraphCaption);
				this.mUI.ClearDetectorGraph();
			}
		}

		/// <summary>
		/// Shows the caption, clears the graph only for a different identifier, and loads the
		/// current settings. It then opens the "MO" channel and starts monitoring: G1314 polls
		/// ACT:VAL? 1 and enables only the first signal field, while other types poll ACT:OUT? and
		/// enable all four.
		/// </summary>
		private void SetDetector(LC1100Module mod)
		{
			this.mDetector = mod;

			this.mUI.SetDetectorGraphCaption(mDetector.ModuleLongNameLocalized + " (" + mDetector.ModuleUniqueIdentifier + ")");

			if (mDetector.ModuleUniqueIdentifier != this.mDetectorID)
			{
				this.mUI.ClearDetectorGraph();
				this.mDetectorID = mDetector.ModuleUniqueIdentifier;
			}

			// update the UI
			this.UpdateDetectorUI();

			// start monitor
			this.Instrument.OpenChannel(this.mDetector, "MO");
			if (mod.ModuleType.StartsWith("G1314"))
			{
				this.Instrument.SendCommand(this.mDetector, "MONI:STRT 1, \"ACT:VAL? 1\"");
				this.mUI.EnableSignal(true, false, false, false);
			}
			else
			{
				this.Instrument.SendCommand(this.mDetector, "MONI:STRT 1, \"ACT:OUT?\"");
				this.mUI.EnableSignal(true, true, true, true);
			}
		}

		/// <summary>
		/// Picks which composition channels are editable by type prefix (G1310 none, G1311 all
		/// four, others two), uses µl/min for the four listed types, and enables solvent selection
		/// when the options contain "SSV".
		/// </summary>
		private void SetPump(LC1100Module mod)
		{
			this.mPump = mod;

			this.mUI.SetPumpGraphCaption(mPump.ModuleLongNameLocalized + " (" + mPump.ModuleUniqueIdentifier + ")");

			if (mPump.ModuleUniqueIdentifier != this.mPumpID)
            {
				this.mUI.ClearPumpGraph();
                this.mPumpID = mPump.ModuleUniqueIdentifier;
            }

			// set composition dependend on pump type
			if (mPump.ModuleType.StartsWith("G1310"))	// pump is an ISO pump, no comp control
				this.mUI.EnableComposition(false, false, false, false);
			else if (mPump.ModuleType.StartsWith("G1311"))	// pump is just a quat pump, so only quat is allowed to change
				this.mUI.EnableComposition(true, true, true, true);
			else			// all others are 2-component, only A and B are allowed to change
				this.mUI.EnableComposition(true, true, false, false);

			// set flow unit dependent on pump type
			if (mPump.ModuleType == "G2225A" || mPump.ModuleType == "G2226A" || mPump.ModuleType == "G1376A" || mPump.ModuleType == "G1382A") // nanopump
				this.mUI.SetFlowUnit("µl/min");
			else
				this.mUI.SetFlowUnit("ml/min");

			this.mUI.EnableSolvent(this.mPump.ModuleOptions.Contains("SSV"));

			// update the UI
			this.UpdatePumpUI();

			// start monitor
			this.Instrument.OpenChannel(this.mPump, "MO");
			// Polls pressure and ripple, the two values OnActual reads back.
			this.Instrument.SendCommand(this.mPump, "MONI:STRT 1, \"ACT:PRES?;ACT:RIPL?\"");
		}

		/// <summary>
		/// Does nothing when no pump is held, so the other methods can call it repeatedly; the
		/// monitor is stopped before the channel closes.
		/// </summary>
		private void ReleasePump()
		{
			if (this.mPump != null)
			{
				this.Instrument.SendCommand(this.mPump, "MONI:STOP");
				this.Instrument.CloseChannel(this.mPump, "MO");
				this.mPump = null;
			}
		}

		private void ReleaseDetector()
		{
			if (this.mDetector != null)
			{
				this.Instrument.SendCommand(this.mDetector, "MONI:STOP");
				this.Instrument.CloseChannel(this.mDetector, "MO");
				this.mDetector = null;
			}
		}

		/// <summary>
		/// Reads the pump settings into the UI. The COMP? reply holds A,B,C; each value is parsed
		/// as a double and truncated, -1 becomes 0, and D is the remainder. Example: "30,20.5,-1"
		/// gives A 30, B 20, C 0, D 50, passed with D first.
		/// </summary>
		private void UpdatePumpUI()
		{
			LCReplyData	reply;

			reply = this.Instrument.SendCommand(mPump, "COMP?");
			if (reply.Type == LCReplyData.ReplyType.ReplyAccepted)
			{
				string[] sSplit = reply.Reply.Split(new char[]{','});
				int nCompA = (int)double.Parse(sSplit[0], mCulture);
				nCompA = (nCompA != -1 ? nCompA : 0);
				int nCompB = (int)double.Parse(sSplit[1], mCulture);
				nCompB = (nCompB != -1 ? nCompB : 0);
				int nCompC = (int)double.Parse(sSplit[2], mCulture);
				nCompC = (nCompC != -1 ? nCompC : 0);
				int nCompD = 100 - nCompA - nCompB - nCompC;
				this.mUI.SetComposition(nCompD, nCompA, nCompB, nCompC);
			}

			reply = this.Instrument.SendCommand(mPump, "FLOW?");
			if (reply.Type == LCReplyData.ReplyType.ReplyAccepted)
			{
				this.mUI.SetFlow(double.Parse(reply.Reply, mCulture));
			}

			reply = this.Instrument.SendCommand(mPump, "ACT:PUMP?");
			if (reply.Type == LCReplyData.ReplyType.ReplyAccepted)
			{                
                int nState;
                // TryParse leaves 0 when the reply is not an integer.
                int.TryParse(reply.Reply, out nState);
				this.mUI.SetPumpState(nState);
			}

			// SSVB is queried only if SSVA was accepted, and the solvent is shown only when both
			// replies are accepted.
			reply = this.Instrument.SendCommand(mPump, "SSVA?");
			if (reply.Type == LCReplyData.ReplyType.ReplyAccepted)
			{               
				int nSSVA;
                int.TryParse(reply.Reply, out nSSVA);
				reply = this.Instrument.SendCommand(mPump, "SSVB?");
				if (reply.Type == LCReplyData.ReplyType.ReplyAccepted)
				{
					int nSSVB;
                    int.TryParse(reply.Reply, out nSSVB);
					this.mUI.SetSolvent(nSSVA, nSSVB);
				}
			}

			// The settings just shown match the pump, so the update control is switched off.
			this.mUI.SetPumpUpdateEnabled(false);
		}


		/// <summary>
		/// SIG1? returns one value for G1314 types and four comma-separated values otherwise; each
		/// is truncated to an int.
		/// </summary>
		private void UpdateDetectorUI()
		{
			LCReplyData	reply;

			reply = this.Instrument.SendCommand(this.mDetector, "SIG1?");
			if (reply.Type == LCReplyData.ReplyType.ReplyAccepted)
			{
				if (mDetector.ModuleType.StartsWith("G1314"))
				{
					this.mUI.SetSignal((int)double.Parse(reply.Reply, mCulture), 0, 0, 0);
				}
				else
				{
					string[] sSplit = reply.Reply.Split(new char[]{','});
					this.mUI.SetSignal((int)double.Parse(sSplit[0], mCulture), (int)double.Parse(sSplit[1], mCulture), (int)double.Parse(sSplit[2], mCulture), (int)double.Parse(sSplit[3], mCulture));
				}
			}

			// Any accepted reply other than "0" counts as on. For non-G1314 types the UI lamp
			// shows on only when both LAMP and VIS are on.
			int	nLAMP = 0;
			reply = this.Instrument.SendCommand(this.mDetector, "ACT:LAMP?");
			if (reply.Type == LCReplyData.ReplyType.ReplyAccepted)
				nLAMP = ((reply.Reply == "0") ? 0 : 1);

			int	nVIS = 0;
			reply = this.Instrument.SendCommand(this.mDetector, "ACT:VIS?");
			if (reply.Type == LCReplyData.ReplyType.ReplyAccepted)
				nVIS = ((reply.Reply == "0") ? 0 : 1);

			if (mDetector.ModuleType.StartsWith("G1314"))
				this.mUI.LampState = (nLAMP == 1) ? true : false;
			else
				this.mUI.LampState = (nLAMP == 1 && nVIS == 1) ? true : false;

			this.mUI.SetDetectorUpdateEnabled(false);
		}

		/// <summary>
		/// Applies the UI values in the order composition, flow, solvent, pump state. The first bad
		/// input or rejected command shows a message, reloads the UI from the pump and stops;
		/// commands already accepted stay applied.
		/// </summary>
		private void UpdatePumpData()
		{
			// read values
			int comp_d, comp_a, comp_b, comp_c;

			if (!this.mUI.GetComposition(out comp_d, out comp_a, out comp_b, out comp_c))
			{
				this.ShowMessageBox(Strings.GDMessageCompFormatError, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);
				this.UpdatePumpUI();
				return;
			}

			// The four channels must total 100: 50+30+20+0 passes, while 50+30+20+10 is rejected.
			if ((comp_d+comp_a+comp_b+comp_c) != 100)
			{
				this.ShowMessageBox(Strings.GDMessageWrongPercentage, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);
				this.UpdatePumpUI();
				return;
			}

			LCReplyData	current;
			// Only A, B and C are sent; D is the remainder the pump derives.
			current = this.Instrument.SendCommand(mPump, "COMP " + comp_a.ToString(this.mCulture) + "," 
																 + comp_b.ToString(this.mCulture) + "," 
																 + comp_c.ToString(this.mCulture) );
			if (current.Type != LCReplyData.ReplyType.ReplyAccepted)
			{
				this.ShowMessageBox(Strings.GDMessageCompositionError, UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
				this.UpdatePumpUI();
				return;
			}

			double dFlow;
			if (!this.mUI.GetFlow(out dFlow))
			{
				this.ShowMessageBox(Strings.GDMessageFlowFormatError, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);
				this.UpdatePumpUI();
				return;
			}

			current = this.Instrument.SendCommand(mPump, "FLOW " + dFlow.ToString(this.mCulture) );
			if (current.Type != LCReplyData.ReplyType.ReplyAccepted)
			{
				this.ShowMessageBox(Strings.GDMessageFlowError, UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
				this.UpdatePumpUI();
				return;
			}

			// solvent
			if (mPump.ModuleOptions.Contains("SSV"))
			{
				int nSSVA, nSSVB;
				this.mUI.GetSolvent(out nSSVA, out nSSVB);
				// Both solvent valves are set in one command, separated by ';'.
				current = this.Instrument.SendCommand(mPump, "SSVA " + nSSVA.ToString() + "; SSVB " + nSSVB.ToString() );
				if (current.Type != LCReplyData.ReplyType.ReplyAccepted)
				{
					this.ShowMessageBox(Strings.GDMessageSolventError, UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
					this.UpdatePumpUI();
					return;
				}
			}

			// Turn ON/OFF the Pump
			int nPump;
			this.mUI.GetPumpState(out nPump);
			current = this.Instrument.SendCommand(mPump, "PUMP " + nPump.ToString() );
			if (current.Type != LCReplyData.ReplyType.ReplyAccepted)
			{
				this.ShowMessageBox(Strings.GDMessagePumpError, UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
				this.UpdatePumpUI();
				return;
			}

			// update UI
			this.UpdatePumpUI();
		}


        
		/// <summary>
		/// Writes the signal settings, then switches the lamps toward the UI's lamp state,
		/// refreshing the UI after any failure or at the end.
		/// </summary>
		private void UpdateDetectorData()
		{
			// read values
			int nSIGA, nSIGB, nREFA, nREFB;
			if (!this.mUI.GetSignal(out nSIGA, out nSIGB, out nREFA, out nREFB))
			{
				this.ShowMessageBox(Strings.GDMessageSigAFormatError, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);
				this.UpdateDetectorUI();
				return;
			}
            
			LCReplyData	current;
			if (mDetector.ModuleType.StartsWith("G1314"))	// VW
				current = this.Instrument.SendCommand(this.mDetector, "SIG1 " + nSIGA.ToString(this.mCulture) );
			else
				current = this.Instrument.SendCommand(this.mDetector, "SIG1 " + nSIGA.ToString(this.mCulture) + "," 
																		+ nSIGB.ToString(this.mCulture) + "," 
																		+ nREFA.ToString(this.mCulture) + "," 
																		+ nREFB.ToString(this.mCulture) );

			if (current.Type != LCReplyData.ReplyType.ReplyAccepted)
			{
				this.ShowMessageBox(Strings.GDMessageSigAError, UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
				this.UpdateDetectorUI();
				return;
			}

			// Turn ON/OFF the Lamps
			LCReplyData			reply;

			// The current VIS and LAMP states are read first so that only lamps needing a change
			// get a command.
			int nLAMP = (this.mUI.LampState) ? 1 : 0;

			int nVIS = 0;
			reply = this.Instrument.SendCommand(this.mDetector, "ACT:VIS?");
			if (reply.Type == LCReplyData.ReplyType.ReplyAccepted)
				nVIS = int.Parse(reply.Reply, mCulture);

			int nLAMP_Current = 0;
			reply = this.Instrument.SendCommand(this.mDetector, "ACT:LAMP?");
			if (reply.Type == LCReplyData.ReplyType.ReplyAccepted)
				nLAMP_Current = int.Parse(reply.Reply, mCulture);

			// Switching off handles VIS (non-G1314 types only) before the main lamp; each command
			// waits up to 3000 ms for its listed event, and a failure aborts the remaining steps.
			if (nLAMP == 0)
			{
				// switch off, first VIS, then UV

				// switch off VIS
				if (!mDetector.ModuleType.StartsWith("G1314"))	// DAD
				{
					if (nVIS != 0)
					{
						// wait a maximum of 3 seconds for the lamp to switch off
						reply = this.Instrument.SendAndWaitForEvent(this.mDetector, "VIS 0", 3000, true, "1024");
						if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
						{
							this.ShowMessageBox(Strings.GDMessageLampError, UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
							this.UpdateDetectorUI();
							return;
						}
					}
				}

				// switch off LAMP
				if (nLAMP_Current != 0)
				{
					// wait a maximum of 3 seconds for the lamp to switch off
					reply = this.Instrument.SendAndWaitForEvent(this.mDetector, "LAMP 0", 3000, true, "7403");
					if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
					{
						this.ShowMessageBox(Strings.GDMessageLampError, UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
						this.UpdateDetectorUI();
						return;
					}
				}
			}
			else
			{
				// switch on, first VIS, then UV

				// switch on VIS
				if (!mDetector.ModuleType.StartsWith("G1314"))	// DAD
				{
					// Switching on also starts with VIS on non-G1314 types.
					if (nVIS == 0)
					{
						// wait a maximum of 3 seconds for the lamp to switch on
						reply = this.Instrument.SendAndWaitForEvent(this.mDetector, "VIS 1", 3000, false, "1023");
						if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
						{
							this.ShowMessageBox(Strings.GDMessageLampError, UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
							this.UpdateDetectorUI();
							return;
						}
					}
				}

				// switch on LAMP
				if (nLAMP_Current == 0)
				{
					// wait a maximum of 3 seconds for the lamp to switch on
					reply = this.Instrument.SendAndWaitForEvent(this.mDetector, "LAMP 1", 3000, false, "7400", "7404");
					if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
					{
						this.ShowMessageBox(Strings.GDMessageLampError, UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
						this.UpdateDetectorUI();
						return;
					}
				}
            }
			
			this.UpdateDetectorUI();
		}

		/// <summary>
		/// Returns at once if the DetectorPrepare state machine already reports code 7200.
		/// Otherwise it sends PREP and waits up to 10000 ms for event 7200, and on failure adds the
		/// reply's code description to the message.
		/// </summary>
		private void BalanceDetector()
		{
			// check current state (might be busy already)
			LCEventData	es = this.Instrument.LookupStateMachine(this.mDetector, "DetectorPrepare");
			if (es != null && es.CodeNumber == 7200) // balancing is not finished
				return;

			// perform stop flow
			LCReplyData	reply = this.Instrument.SendAndWaitForEvent(this.mDetector, "PREP", 10000, false, "7200");
			if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
			{
				this.ShowMessageBox(Strings.GDMessageBalanceError + " " + reply.CodeDescription, UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
				return;
			}
		}
	}

	/// <summary>
	/// The -1 defaults mark a missing ID or FirstActionID, and ReadSymptomsData drops such
	/// symptoms.
	/// </summary>
	class GuidedDiagSymptom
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
	/// Step ids of -1 mean no follow-up for that answer; Answer is written when the action is
	/// answered and decides which result text the history shows.
	/// </summary>
	class GuidedDiagAction
	{
		public int ID;
		public string Text;
		public string PictureName;
		public string ResultOK;
		public int OKStep;
		public string ResultNext;
		public int NextStep;

		public AnswerType Answer;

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

		/// <summary>
		/// None marks an action that has no recorded answer.
		/// </summary>
		public enum AnswerType
		{
			None,
			OK,
			Next
		}
	}		
}
