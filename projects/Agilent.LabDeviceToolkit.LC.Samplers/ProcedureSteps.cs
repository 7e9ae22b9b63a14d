using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>Lists the steps of a sampler procedure with the state of each.</summary>
    public class SamplerProcedureView : UserControl
    {
        public enum ViewState
        {
            None,
            Processing,
            OK,
            Error
        }

        private readonly ListView list;

        public SamplerProcedureView()
        {
            list = new ListView { Dock = DockStyle.Fill, View = View.Details, HeaderStyle = ColumnHeaderStyle.None, FullRowSelect = true, BorderStyle = BorderStyle.None };
            list.Columns.Add(string.Empty, 300);
            list.Columns.Add(string.Empty, 90);
            Controls.Add(list);
        }

        public int AddStep(string text)
        {
            ListViewItem item = new ListViewItem(new[] { text, string.Empty });
            list.Items.Add(item);
            return item.Index;
        }

        public void SetText(int index, string text)
        {
            if (index >= 0 && index < list.Items.Count)
                list.Items[index].Text = text;
        }

        public void SetState(int index, ViewState state)
        {
            if (index < 0 || index >= list.Items.Count)
                return;
            ListViewItem item = list.Items[index];
            item.SubItems[1].Text = state == ViewState.None ? string.Empty : state.ToString();
            item.ForeColor = state == ViewState.Error ? Color.Red : ForeColor;
            item.Font = state == ViewState.Processing ? new Font(Font, FontStyle.Bold) : Font;
            item.EnsureVisible();
        }

        public void Clear()
        {
            list.Items.Clear();
        }
    }

    /// <summary>A step of a sampler procedure: a method of the tool that runs it and returns its state.</summary>
    public class ProcedureStep
    {
        private readonly object target;
        private readonly MethodInfo method;

        public ProcedureStep(object target, string methodName, string description)
        {
            this.target = target;
            Description = description;
            if (target != null)
                method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        }

        public string Description { get; set; }

        /// <summary>Ready, Processing while it runs, Error when it failed.</summary>
        public MethodStatus CurrentMethodStatus { get; set; } = MethodStatus.Ready;

        /// <summary>
        /// Runs the step's method; a step without one is done at once. A method that returns no
        /// state shows its state in the view itself: None.
        /// </summary>
        public virtual SamplerProcedureView.ViewState Run()
        {
            if (method == null)
                return SamplerProcedureView.ViewState.OK;
            object state = method.Invoke(target, null);
            return state == null ? SamplerProcedureView.ViewState.None : (SamplerProcedureView.ViewState)state;
        }
    }

    /// <summary>A step the operator does himself; the procedure stops there until he continues.</summary>
    public class ProcedureInteractiveStep : ProcedureStep
    {
        public ProcedureInteractiveStep(string description)
            : base(null, null, description)
        {
        }
    }

    /// <summary>
    /// The steps of a sampler procedure in their order, shown in a procedure view. InvokeNextStep
    /// runs the next step; a step may ask the procedure to wait (Wait) until an event lets it go
    /// on.
    /// </summary>
    public class ProcedureSteps
    {
        private readonly List<ProcedureStep> steps = new List<ProcedureStep>();
        private SamplerProcedureView procedureView;
        private int currentStepIndex = -1;

        public SamplerProcedureView ProcedureView
        {
            get { return procedureView; }
            set
            {
                procedureView = value;
                if (procedureView != null)
                {
                    procedureView.Clear();
                    foreach (ProcedureStep step in steps)
                        procedureView.AddStep(step.Description);
                }
            }
        }

        /// <summary>While set, the procedure does not go on to the next step by itself.</summary>
        public bool Wait { get; set; }

        public int Count { get { return steps.Count; } }

        public int CurrentStepIndex { get { return currentStepIndex; } }

        public ProcedureStep CurrentStep { get { return currentStepIndex >= 0 && currentStepIndex < steps.Count ? steps[currentStepIndex] : null; } }

        /// <summary>Adds a step that runs the named method of target; returns its index.</summary>
        public int Add(object target, string methodName, string description)
        {
            return Add(new ProcedureStep(target, methodName, description));
        }

        /// <summary>Adds a step the operator does; returns its index.</summary>
        public int AddInteractiveStep(string description)
        {
            return Add(new ProcedureInteractiveStep(description));
        }

        private int Add(ProcedureStep step)
        {
            steps.Add(step);
            if (procedureView != null)
                procedureView.AddStep(step.Description);
            return steps.Count - 1;
        }

        public void SetDescription(int index, string description)
        {
            if (index < 0 || index >= steps.Count)
                return;
            steps[index].Description = description;
            if (procedureView != null)
                procedureView.SetText(index, description);
        }

        /// <summary>Starts again before the first step.</summary>
        public void Restart()
        {
            Wait = false;
            for (int i = 0; i < steps.Count; i++)
            {
                steps[i].CurrentMethodStatus = MethodStatus.Ready;
                if (procedureView != null)
                    procedureView.SetState(i, SamplerProcedureView.ViewState.None);
            }
            currentStepIndex = -1;
        }

        /// <summary>
        /// Goes to the next step and runs it; an operator's step is only marked as the one to do.
        /// Returns the state of the step (a step may itself go on to the next one).
        /// </summary>
        public SamplerProcedureView.ViewState InvokeNextStep()
        {
            if (currentStepIndex >= steps.Count - 1)
                return SamplerProcedureView.ViewState.None;
            currentStepIndex++;
            int index = currentStepIndex;
            ProcedureStep step = steps[index];
            SetState(SamplerProcedureView.ViewState.Processing);
            if (step is ProcedureInteractiveStep)
                return SamplerProcedureView.ViewState.Processing;
            step.CurrentMethodStatus = MethodStatus.Processing;
            SamplerProcedureView.ViewState state = step.Run();
            step.CurrentMethodStatus = state == SamplerProcedureView.ViewState.Error ? MethodStatus.Error : MethodStatus.Ready;
            if (procedureView != null && state != SamplerProcedureView.ViewState.None)
                procedureView.SetState(index, state);
            return state;
        }

        /// <summary>
        /// Ends the operator's current step and runs the following steps until the next
        /// operator's step, an error, a step that asks to wait, or the end.
        /// </summary>
        public void RunToNextInteractiveStepOrError()
        {
            if (CurrentStep is ProcedureInteractiveStep)
                SetState(SamplerProcedureView.ViewState.OK);
            while (currentStepIndex < steps.Count - 1)
            {
                SamplerProcedureView.ViewState state = InvokeNextStep();
                if (state == SamplerProcedureView.ViewState.Error || CurrentStep is ProcedureInteractiveStep || Wait)
                    return;
            }
        }

        private void SetState(SamplerProcedureView.ViewState state)
        {
            if (procedureView != null)
                procedureView.SetState(currentStepIndex, state);
        }
    }
}
