using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.TaskList;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>A step of a multisampler maintenance procedure; a maintenance step may be skipped by the operator.</summary>
    public class HoudiniProcedureStepData : TaskListProcedureStepData
    {
        public HoudiniProcedureStepData(string text, string hint, bool isMaintenanceStep, EventHandler<ProcedureEventArgs> stepProcedure)
            : base(text, hint, stepProcedure)
        {
            IsMaintenanceStep = isMaintenanceStep;
        }

        /// <summary>Whether the step is a part the operator changes (and may leave out).</summary>
        public bool IsMaintenanceStep { get; private set; }
    }

    /// <summary>
    /// The steps of a multisampler maintenance procedure, shown in a procedure view: the current
    /// step, which steps are pending and which have labels (e.g. "CanBeSkipped").
    /// </summary>
    public class HoudiniProcedureSteps : INotifyPropertyChanged
    {
        private readonly List<HoudiniProcedureStepData> steps = new List<HoudiniProcedureStepData>();
        private readonly ProcedureView procedureView;
        private HoudiniProcedureStepData currentStep;

        public HoudiniProcedureSteps(ProcedureView procedureView)
        {
            this.procedureView = procedureView;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public HoudiniProcedureStepData CurrentStep { get { return currentStep; } }

        public int Count { get { return steps.Count; } }

        public HoudiniProcedureStepData this[int index]
        {
            get { return index >= 0 && index < steps.Count ? steps[index] : null; }
        }

        public HoudiniProcedureStepData AddStep(string text, string hint, EventHandler<TaskListProcedureStepData.ProcedureEventArgs> stepProcedure)
        {
            return AddStep(text, hint, false, string.Empty, stepProcedure);
        }

        /// <summary>Adds a maintenance step with a label, e.g. "CanBeSkipped".</summary>
        public HoudiniProcedureStepData AddMaintenanceStep(string text, bool isMaintenanceStep, string label, EventHandler<TaskListProcedureStepData.ProcedureEventArgs> stepProcedure)
        {
            return AddStep(text, string.Empty, isMaintenanceStep, label, stepProcedure);
        }

        public HoudiniProcedureStepData AddStep(string text, string hint, bool isMaintenanceStep, string label, EventHandler<TaskListProcedureStepData.ProcedureEventArgs> stepProcedure)
        {
            HoudiniProcedureStepData step = new HoudiniProcedureStepData(text, hint, isMaintenanceStep, stepProcedure);
            if (!string.IsNullOrEmpty(label))
                step.Labels.Add(label);
            step.PropertyChanged += Step_PropertyChanged;
            steps.Add(step);
            step.Index = procedureView != null ? procedureView.AddStep(text) : steps.Count - 1;
            if (currentStep == null)
                currentStep = step;
            return step;
        }

        public void Clear()
        {
            foreach (HoudiniProcedureStepData step in steps)
                step.PropertyChanged -= Step_PropertyChanged;
            steps.Clear();
            currentStep = null;
            if (procedureView != null)
                procedureView.Clear();
        }

        /// <summary>Makes the next step that is not skipped the current step (the first pending one when there is none).</summary>
        public void SelectNextStep()
        {
            if (currentStep == null)
            {
                currentStep = steps.FirstOrDefault(step => step.State == ProcedureView.ViewState.None);
                return;
            }
            int index = steps.IndexOf(currentStep);
            currentStep = steps.Skip(index + 1).FirstOrDefault(step => step.State != ProcedureView.ViewState.Skipped);
        }

        /// <summary>
        /// Whether a step is still to be done: the current one, or a later one unless it has the
        /// label and was skipped.
        /// </summary>
        public bool IsAnyStepPending(string label)
        {
            if (steps.Count == 0)
                return false;
            if (currentStep == null || currentStep.State == ProcedureView.ViewState.None)
                return true;
            return steps.Any(step => step.Index > currentStep.Index
                && (string.IsNullOrEmpty(label) || !step.Labels.Contains(label) || step.State != ProcedureView.ViewState.Skipped));
        }

        /// <summary>The steps after startIndex with the label and in the state (Unspecified: any state).</summary>
        public List<TaskListProcedureStepData> GetStepsByCriteria(int startIndex, string label, ProcedureView.ViewState viewState)
        {
            if (currentStep == null)
                return new List<TaskListProcedureStepData>();
            return steps.Where(step => step.Index > startIndex && step.Labels.Contains(label)
                && (viewState == ProcedureView.ViewState.Unspecified || step.State == viewState)).Cast<TaskListProcedureStepData>().ToList();
        }

        /// <summary>Whether a step with the label has run (is neither pending nor skipped).</summary>
        public bool HasAnyStepWithLabelBeenPerformed(string label)
        {
            return steps.Any(step => step.Labels.Contains(label) && step.State != ProcedureView.ViewState.None && step.State != ProcedureView.ViewState.Skipped);
        }

        private void Step_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            HoudiniProcedureStepData step = sender as HoudiniProcedureStepData;
            if (step == null || e.PropertyName != "State")
                return;
            if (procedureView != null)
                procedureView.SetState(step.Index, step.State);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CurrentStep"));
        }
    }

    /// <summary>
    /// Lists the steps still to come with a check box each; the steps the operator unchecks are
    /// skipped when he confirms.
    /// </summary>
    public class ProcedureStepsEditorDialog : Form
    {
        private readonly Label hintLabel;
        private readonly CheckedListBox stepList;
        private readonly List<TaskListProcedureStepData> steps;

        public ProcedureStepsEditorDialog(List<TaskListProcedureStepData> steps)
        {
            this.steps = steps;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 300);
            hintLabel = new Label { Dock = DockStyle.Top, Height = 40 };
            stepList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            foreach (TaskListProcedureStepData step in steps)
                stepList.Items.Add(step.Text, step.State != ProcedureView.ViewState.Skipped);
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button cancel = new Button { Text = Strings.Cancel, DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = Strings.Ok, DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(stepList);
            Controls.Add(hintLabel);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string Caption
        {
            get { return Text; }
            set { Text = value; }
        }

        public string Hint
        {
            get { return hintLabel.Text; }
            set { hintLabel.Text = value; }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                for (int i = 0; i < steps.Count; i++)
                {
                    if (!stepList.GetItemChecked(i))
                        steps[i].State = ProcedureView.ViewState.Skipped;
                    else if (steps[i].State == ProcedureView.ViewState.Skipped)
                        steps[i].State = ProcedureView.ViewState.None;
                }
            }
            base.OnFormClosed(e);
        }
    }
}
