using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Agilent.LabDeviceToolkit.LC.TaskList
{
    /// <summary>
    /// One step of a task list procedure: its text and hint for the view, its state, labels that
    /// group steps, and the procedure that InvokeProcedure runs.
    /// </summary>
    public class TaskListProcedureStepData : INotifyPropertyChanged
    {
        /// <summary>Handed to a step's procedure: the step it runs for.</summary>
        public class ProcedureEventArgs : EventArgs
        {
            public ProcedureEventArgs(TaskListProcedureStepData stepData)
            {
                StepData = stepData;
            }

            public TaskListProcedureStepData StepData { get; }
        }

        private readonly EventHandler<ProcedureEventArgs> stepProcedure;
        private ProcedureView.ViewState state = ProcedureView.ViewState.None;

        public TaskListProcedureStepData(string text, string hint, EventHandler<ProcedureEventArgs> stepProcedure)
        {
            Text = text;
            Hint = hint;
            this.stepProcedure = stepProcedure;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The row of the step in the procedure view.</summary>
        public int Index { get; set; }

        public string Text { get; set; }

        public string Hint { get; set; }

        public string ErrorMessage { get; set; }

        public List<string> Labels { get; } = new List<string>();

        /// <summary>Set when the step finished such that the user may run it again.</summary>
        public bool AllowedRepetitions { get; set; }

        public ProcedureView.ViewState State
        {
            get { return state; }
            set
            {
                if (state == value)
                    return;
                state = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("State"));
            }
        }

        /// <summary>Runs the step's procedure (nothing when it has none).</summary>
        public void InvokeProcedure()
        {
            stepProcedure?.Invoke(this, new ProcedureEventArgs(this));
        }
    }
}
