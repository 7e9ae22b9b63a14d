/*
 * A WinForms control for a guided diagnostic that builds its whole layout in code and reports
 * every user action through the single OnAction event, leaving all device work to whoever handles
 * it. The handler's code fills and reads the fields through paired Set and Get methods, which
 * format and parse numbers with the invariant culture. Any edit in the pump or detector fields
 * re-enables that group's Update button until the handler disables it again. Pump and detector
 * readings go into rolling point lists with X in minutes since the last Clear call, and each added
 * point posts a redraw to the UI thread.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ZedGraph;
using Label = System.Windows.Forms.Label;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools
{
	/// <summary>
	/// The screen of GuidedDiagnostic: the symptom list, the current action with its picture, its
	/// two answers and the history; beside it the pump (composition, flow, solvent, on/off, pressure
	/// and ripple graph) and the detector (signal, lamp, balance, absorbance graph).
	/// </summary>
	public class GuidedDiagnosticUI : UserControl
	{
		/// <summary>
		/// Carries only which control was used. The control itself does nothing more with the
		/// action.
		/// </summary>
		public class UIEventArgs : EventArgs
		{
			public enum UIAction
			{
				uiOK,
				uiNext,
				uiPrev,
				uiOtherSymptom,
				uiUpdatePump,
				uiUpdateDetector,
				uiBalanceDetector
			}

			public UIEventArgs(UIAction action)
			{
				Action = action;
			}

			public UIAction Action { get; private set; }
		}

		public delegate void UIEventHandler(object sender, UIEventArgs args);

		/// <summary>
		/// Each of the seven UIAction values is raised from exactly one control event in the
		/// constructor.
		/// </summary>
		public event UIEventHandler OnAction;

		/// <summary>
		/// Using the invariant culture for both formatting and parsing makes the Set and Get
		/// methods agree on a "." decimal point whatever the user's locale is.
		/// </summary>
		private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

		/// <summary>
		/// DropDownList lets the user pick only the listed symptoms, never free text.
		/// </summary>
		private readonly ComboBox cbSymptom = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
		private readonly Label lblStep = new Label { Dock = DockStyle.Top, Height = 20 };
		private readonly TextBox txtQuestion = new TextBox { Dock = DockStyle.Top, Height = 60, Multiline = true, ReadOnly = true };
		private readonly PictureBox picture = new PictureBox { Dock = DockStyle.Top, Height = 120, SizeMode = PictureBoxSizeMode.Zoom };
		private readonly Button btnOK = new Button { Dock = DockStyle.Left, Width = 160 };
		private readonly Button btnNext = new Button { Dock = DockStyle.Left, Width = 160 };
		private readonly Button btnPrev = new Button { Text = "<", Dock = DockStyle.Left, Width = 40 };
		private readonly TextBox txtHistory = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };

		private readonly GroupBox grpPump = new GroupBox { Dock = DockStyle.Top, Height = 300 };
		private readonly TextBox[] txtComposition = new TextBox[4];
		private readonly TextBox txtFlow = new TextBox();
		private readonly Label lblFlowUnit = new Label();
		private readonly NumericUpDown numSolventA = new NumericUpDown { Minimum = 1, Maximum = 2 };
		private readonly NumericUpDown numSolventB = new NumericUpDown { Minimum = 1, Maximum = 2 };
		private readonly CheckBox chkPump = new CheckBox { Text = "On" };
		private readonly Button btnUpdatePump = new Button { Text = "Update" };
		private readonly ZedGraphControl graphPump = new ZedGraphControl();

		private readonly GroupBox grpDetector = new GroupBox { Dock = DockStyle.Fill };
		private readonly TextBox[] txtSignal = new TextBox[4];
		private readonly CheckBox chkLamp = new CheckBox { Text = "Lamp" };
		private readonly Button btnUpdateDetector = new Button { Text = "Update" };
		private readonly Button btnBalance = new Button { Text = "Balance" };
		private readonly ZedGraphControl graphDetector = new ZedGraphControl();

		/// <summary>
		/// Each list keeps at most 600 points. Once full, every new point drops the oldest one, so
		/// the graphs show a sliding window.
		/// </summary>
		private readonly RollingPointPairList pressure = new RollingPointPairList(600);
		private readonly RollingPointPairList ripple = new RollingPointPairList(600);
		private readonly RollingPointPairList absorbance = new RollingPointPairList(600);
		/// <summary>
		/// Time origin of the pump graph's X axis. It is reset only by ClearPumpGraph.
		/// </summary>
		private DateTime pumpStart = DateTime.Now;
		private DateTime detectorStart = DateTime.Now;

		public GuidedDiagnosticUI()
		{
			// question side
			Panel answers = new Panel { Dock = DockStyle.Top, Height = 30 };
			// Docked controls are laid out from the last added to the first, so btnPrev ends up
			// leftmost, followed by btnOK and then btnNext. The same rule puts cbSymptom at the
			// top of the question panel and lets txtHistory fill what remains.
			answers.Controls.Add(btnNext);
			answers.Controls.Add(btnOK);
			answers.Controls.Add(btnPrev);
			Panel question = new Panel { Dock = DockStyle.Fill };
			question.Controls.Add(txtHistory);
			question.Controls.Add(new Label { Text = Strings.GDHistory, Dock = DockStyle.Top, Height = 20 });
			question.Controls.Add(answers);
			question.Controls.Add(picture);
			question.Controls.Add(txtQuestion);
			question.Controls.Add(lblStep);
			question.Controls.Add(cbSymptom);
			btnOK.Click += (s, e) => RaiseAction(UIEventArgs.UIAction.uiOK);
			btnNext.Click += (s, e) => RaiseAction(UIEventArgs.UIAction.uiNext);
			btnPrev.Click += (s, e) => RaiseAction(UIEventArgs.UIAction.uiPrev);
			// SelectionChangeCommitted fires only on a user choice, so selecting through Init or
			// SelectedSymptom raises no uiOtherSymptom.
			cbSymptom.SelectionChangeCommitted += (s, e) => RaiseAction(UIEventArgs.UIAction.uiOtherSymptom);

			// pump
			FlowLayoutPanel pumpSettings = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 90 };
			// Index 0 is channel D, not A. EnableComposition, SetComposition and GetComposition
			// all use this same D, A, B, C order.
			string[] channels = { "D", "A", "B", "C" };
			for (int i = 0; i < 4; i++)
			{
				txtComposition[i] = new TextBox { Width = 40 };
				// TextChanged also fires when SetComposition changes the text, so filling the
				// fields from code enables the Update button too.
				txtComposition[i].TextChanged += (s, e) => btnUpdatePump.Enabled = true;
				pumpSettings.Controls.Add(new Label { Text = channels[i] + " %", AutoSize = true });
				pumpSettings.Controls.Add(txtComposition[i]);
			}
			pumpSettings.Controls.Add(txtFlow);
			pumpSettings.Controls.Add(lblFlowUnit);
			pumpSettings.Controls.Add(numSolventA);
			pumpSettings.Controls.Add(numSolventB);
			pumpSettings.Controls.Add(chkPump);
			pumpSettings.Controls.Add(btnUpdatePump);
			txtFlow.TextChanged += (s, e) => btnUpdatePump.Enabled = true;
			numSolventA.ValueChanged += (s, e) => btnUpdatePump.Enabled = true;
			numSolventB.ValueChanged += (s, e) => btnUpdatePump.Enabled = true;
			chkPump.CheckedChanged += (s, e) => btnUpdatePump.Enabled = true;
			btnUpdatePump.Click += (s, e) => RaiseAction(UIEventArgs.UIAction.uiUpdatePump);
			graphPump.Dock = DockStyle.Fill;
			graphPump.GraphPane.XAxis.Title.Text = Strings.GDPumpGraphXAxisCaption;
			graphPump.GraphPane.YAxis.Title.Text = Strings.GDPumpGraphYAxisCaption;
			graphPump.GraphPane.AddCurve("ACT:PRES", pressure, Color.Blue, SymbolType.None);
			graphPump.GraphPane.AddCurve("ACT:RIPL", ripple, Color.Red, SymbolType.None);
			grpPump.Controls.Add(graphPump);
			grpPump.Controls.Add(pumpSettings);

			// detector
			FlowLayoutPanel detectorSettings = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 60 };
			for (int i = 0; i < 4; i++)
			{
				txtSignal[i] = new TextBox { Width = 50 };
				txtSignal[i].TextChanged += (s, e) => btnUpdateDetector.Enabled = true;
				detectorSettings.Controls.Add(txtSignal[i]);
			}
			detectorSettings.Controls.Add(chkLamp);
			detectorSettings.Controls.Add(btnUpdateDetector);
			detectorSettings.Controls.Add(btnBalance);
			chkLamp.CheckedChanged += (s, e) => btnUpdateDetector.Enabled = true;
			btnUpdateDetector.Click += (s, e) => RaiseAction(UIEventArgs.UIAction.uiUpdateDetector);
			btnBalance.Click += (s, e) => RaiseAction(UIEventArgs.UIAction.uiBalanceDetector);
			graphDetector.Dock = DockStyle.Fill;
			graphDetector.GraphPane.XAxis.Title.Text = Strings.GDDetectorGraphXAxisCaption;
			graphDetector.GraphPane.YAxis.Title.Text = Strings.GDDetectorGraphYAxisCaption;
			graphDetector.GraphPane.AddCurve("mAU", absorbance, Color.Green, SymbolType.None);
			grpDetector.Controls.Add(graphDetector);
			grpDetector.Controls.Add(detectorSettings);

			Panel devices = new Panel { Dock = DockStyle.Right, Width = 420 };
			devices.Controls.Add(grpDetector);
			// grpPump is added last and so is docked at the top, while grpDetector fills the space
			// below it. Likewise devices is docked right before question fills the rest.
			devices.Controls.Add(grpPump);
			Controls.Add(question);
			Controls.Add(devices);
		}

		private void RaiseAction(UIEventArgs.UIAction action)
		{
			// With no handler attached, a click does nothing. The event is raised on the UI
			// thread, because every caller is a control event.
			if (OnAction != null)
				OnAction(this, new UIEventArgs(action));
		}

		#region question

		/// <summary>Lists the symptoms and selects the one at selectedIndex.</summary>
		public void Init(string[] symptoms, int selectedIndex)
		{
			// Clearing the items also clears the selection, so an out-of-range selectedIndex
			// leaves SelectedSymptom returning null.
			cbSymptom.Items.Clear();
			cbSymptom.Items.AddRange(symptoms);
			if (selectedIndex >= 0 && selectedIndex < symptoms.Length)
				cbSymptom.SelectedIndex = selectedIndex;
		}

		public string SelectedSymptom
		{
			get { return cbSymptom.SelectedItem as string; }
			set { cbSymptom.SelectedItem = value; }
		}

		/// <summary>
		/// Shows an action: its text, the answers' texts, its picture (an image of the resources),
		/// the history and step index of max; an answer without a following step is disabled.
		/// </summary>
		public void SetQuestion(string text, string resultOK, string resultNext, string pictureName, string history, int index, int max, bool okEnabled, bool nextEnabled)
		{
			txtQuestion.Text = text;
			btnOK.Text = resultOK;
			btnNext.Text = resultNext;
			btnOK.Enabled = okEnabled;
			btnNext.Enabled = nextEnabled;
			// An unknown resource name, or a resource that is not an Image, leaves the picture
			// empty rather than throwing.
			picture.Image = String.IsNullOrEmpty(pictureName) ? null : Resources.ResourceManager.GetObject(pictureName) as Image;
			txtHistory.Text = history;
			// For example, index 3 and max 7 show "3 / 7".
			lblStep.Text = index + " / " + max;
		}

		#endregion

		#region pump

		public void SetPumpEnabled(bool enabled)
		{
			grpPump.Enabled = enabled;
		}

		public void SetPumpGraphCaption(string caption)
		{
			grpPump.Text = caption;
			graphPump.GraphPane.Title.Text = caption;
		}

		public void ClearPumpGraph()
		{
			pressure.Clear();
			ripple.Clear();
			pumpStart = DateTime.Now;
			graphPump.Invalidate();
		}

		public void AddPumpData(double dPressure, double dRipple)
		{
			// Both curves share one X value. For example, a call 90 seconds after ClearPumpGraph
			// plots at 1.5 minutes.
			double t = (DateTime.Now - pumpStart).TotalMinutes;
			pressure.Add(t, dPressure);
			ripple.Add(t, dRipple);
			// The point is stored at once, but the redraw is posted with BeginInvoke, which does
			// not wait. Before the window handle exists, points are kept and first drawn on a
			// later call once the handle exists.
			if (IsHandleCreated)
				BeginInvoke(new MethodInvoker(() => { graphPump.AxisChange(); graphPump.Invalidate(); }));
		}

		/// <summary>Which composition channels (D, A, B, C) may be changed.</summary>
		public void EnableComposition(bool d, bool a, bool b, bool c)
		{
			txtComposition[0].Enabled = d;
			txtComposition[1].Enabled = a;
			txtComposition[2].Enabled = b;
			txtComposition[3].Enabled = c;
		}

		public void SetComposition(int d, int a, int b, int c)
		{
			txtComposition[0].Text = d.ToString(Invariant);
			txtComposition[1].Text = a.ToString(Invariant);
			txtComposition[2].Text = b.ToString(Invariant);
			txtComposition[3].Text = c.ToString(Invariant);
		}

		/// <summary>False when a channel's text is no whole number.</summary>
		public bool GetComposition(out int d, out int a, out int b, out int c)
		{
			bool ok = int.TryParse(txtComposition[0].Text, NumberStyles.Integer, Invariant, out d);
			// The non-short-circuit &= parses all four fields even after one fails. Each field
			// that fails yields 0 in its out value.
			ok &= int.TryParse(txtComposition[1].Text, NumberStyles.Integer, Invariant, out a);
			ok &= int.TryParse(txtComposition[2].Text, NumberStyles.Integer, Invariant, out b);
			ok &= int.TryParse(txtComposition[3].Text, NumberStyles.Integer, Invariant, out c);
			return ok;
		}

		public void SetFlowUnit(string unit)
		{
			lblFlowUnit.Text = unit;
		}

		public void SetFlow(double flow)
		{
			txtFlow.Text = flow.ToString(Invariant);
		}

		public bool GetFlow(out double flow)
		{
			// Float accepts a sign, a decimal point and an exponent but no thousands separator, so
			// "1,5" fails while "1.5" gives 1.5.
			return double.TryParse(txtFlow.Text, NumberStyles.Float, Invariant, out flow);
		}

		public void EnableSolvent(bool enabled)
		{
			numSolventA.Enabled = enabled;
			numSolventB.Enabled = enabled;
		}

		public void SetSolvent(int a, int b)
		{
			// NumericUpDown throws on a value outside its range, so the input is clamped to 1..2
			// first. For example, 0 becomes 1 and 5 becomes 2.
			numSolventA.Value = Math.Max(numSolventA.Minimum, Math.Min(numSolventA.Maximum, a));
			numSolventB.Value = Math.Max(numSolventB.Minimum, Math.Min(numSolventB.Maximum, b));
		}

		public void GetSolvent(out int a, out int b)
		{
			a = (int)numSolventA.Value;
			b = (int)numSolventB.Value;
		}

		/// <summary>The pump's state as ACT:PUMP? gives it; any state but 0 shows the pump on.</summary>
		public void SetPumpState(int state)
		{
			// SetPumpState is fed as the pump reports its state, while GetPumpState hands back
			// only 0 or 1, so a reported 2 returns as 1.
			chkPump.Checked = state != 0;
		}

		public void GetPumpState(out int state)
		{
			state = chkPump.Checked ? 1 : 0;
		}

		public void SetPumpUpdateEnabled(bool enabled)
		{
			btnUpdatePump.Enabled = enabled;
		}

		#endregion

		#region detector

		public void SetDetectorEnabled(bool enabled)
		{
			grpDetector.Enabled = enabled;
		}

		public void SetDetectorGraphCaption(string caption)
		{
			grpDetector.Text = caption;
			graphDetector.GraphPane.Title.Text = caption;
		}

		public void ClearDetectorGraph()
		{
			absorbance.Clear();
			detectorStart = DateTime.Now;
			graphDetector.Invalidate();
		}

		public void AddDetectorData(double milliAbsorbance)
		{
			// The X value is in minutes since detectorStart, measured the same way as on the pump
			// graph.
			absorbance.Add((DateTime.Now - detectorStart).TotalMinutes, milliAbsorbance);
			// The same rule as AddPumpData applies: the point is always stored, and it is redrawn
			// only once the handle exists.
			if (IsHandleCreated)
				BeginInvoke(new MethodInvoker(() => { graphDetector.AxisChange(); graphDetector.Invalidate(); }));
		}

		/// <summary>Which of signal wavelength, bandwidth, reference wavelength and bandwidth may be changed.</summary>
		public void EnableSignal(bool sigA, bool sigB, bool refA, bool refB)
		{
			// Indexes 0 to 3 are signal wavelength, signal bandwidth, reference wavelength and
			// reference bandwidth. SetSignal and GetSignal use the same order.
			txtSignal[0].Enabled = sigA;
			txtSignal[1].Enabled = sigB;
			txtSignal[2].Enabled = refA;
			txtSignal[3].Enabled = refB;
		}

		public void SetSignal(int sigA, int sigB, int refA, int refB)
		{
			txtSignal[0].Text = sigA.ToString(Invariant);
			txtSignal[1].Text = sigB.ToString(Invariant);
			txtSignal[2].Text = refA.ToString(Invariant);
			txtSignal[3].Text = refB.ToString(Invariant);
		}

		/// <summary>False when a field's text is no whole number.</summary>
		public bool GetSignal(out int sigA, out int sigB, out int refA, out int refB)
		{
			// Every field is parsed even after a failure. A field that fails yields 0.
			bool ok = int.TryParse(txtSignal[0].Text, NumberStyles.Integer, Invariant, out sigA);
			ok &= int.TryParse(txtSignal[1].Text, NumberStyles.Integer, Invariant, out sigB);
			ok &= int.TryParse(txtSignal[2].Text, NumberStyles.Integer, Invariant, out refA);
			ok &= int.TryParse(txtSignal[3].Text, NumberStyles.Integer, Invariant, out refB);
			return ok;
		}

		public bool LampState
		{
			get { return chkLamp.Checked; }
			set { chkLamp.Checked = value; }
		}

		public void SetDetectorUpdateEnabled(bool enabled)
		{
			// The Update button is enabled again by any edit of a signal field or the lamp box.
			btnUpdateDetector.Enabled = enabled;
		}

		#endregion
	}
}
