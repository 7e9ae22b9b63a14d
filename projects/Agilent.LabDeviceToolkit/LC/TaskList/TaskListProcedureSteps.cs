using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.TaskList
{
    /// <summary>
    /// Contains a collection of related steps for the task list used to guide the user
    /// through a procedure. This class provides a thin wrapper for the ProcedureView class,
    /// which handles all of the rendering aspects of the task list. This class maintains a
    /// collection of task list procedure step data, with each step data containing both the
    /// view related data for the task list <i>(label, hint, state)</i>, as well as additional
    /// data to drive the automation side of the procedure.
    /// </summary>
    public class TaskListProcedureSteps : INotifyPropertyChanged
    {
        #region Data Members

        // keep track of the added procedure steps
        private NotifyingList<TaskListProcedureStepData> steps;
        // the actual task list procedure view
        private ProcedureView procedureView;
        // keep track of what we are currently doing
        private TaskListProcedureStepData currentStep;

        #endregion

        #region Public Members

        /// <summary>
        /// TaskListProcedureSteps constructor. This constructor requires a reference
        /// to the ProcedureView control being initialized by this class.
        /// </summary>
        public TaskListProcedureSteps(ProcedureView procedureView)
        {
            this.steps = new NotifyingList<TaskListProcedureStepData>();
            // This must be subscribed before any step is added, so that the first added step
            // becomes the current step.
            this.steps.ItemAdded += new EventHandler<NotifyingListEventArgs>(steps_ItemAdded);
            this.steps.ItemRemoved += new EventHandler<NotifyingListEventArgs>(steps_ItemRemoved);
            this.procedureView = procedureView;
        }

        /// <summary>
        /// Provides a property to return the current task list procedure step.
        /// </summary>
        public TaskListProcedureStepData CurrentStep
        {
            get { return this.currentStep; }
        }

        /// <summary>
        /// Provides a property to return the index of the current step. Returns -1
        /// if there is no current step.
        /// </summary>
        public int CurrentStepIndex
        {
            get
            {
                if ((this.currentStep == null) || (this.steps.Count == 0))
                {
                    return (-1);
                }
                else
                    return (this.steps.IndexOf(this.currentStep));
            }
        }

        /// <summary>
        /// Return true if the step being actively displayed has a state of pending;
        /// otherwise, return false.
        /// </summary>
        public bool IsCurrentStepPending
        {
            get
            {
                if (this.currentStep == null)
                {
                    return (false);
                }
                else
                    return (this.currentStep.State == ProcedureView.ViewState.None);
            }
        }

        /// <summary>
        /// Return true if any step after the current step, or if there is no current
        /// step and they have at least one step, return true; otherwise, return false.
        /// </summary>
        public bool IsAnyStepPending
        {
            get
            {
                if (this.steps.Count == 0)
                {
                    return (false);
                }
                else
                    if (this.currentStep == null)
                {
                    return (true);
                }
                else
                        if(this.IsCurrentStepPending)
                {
                    return (true);
                }
                else
                {
                    // When the current step is no longer pending, any later step counts, whatever
                    // its state. With 3 steps and the current one at index 1, the result is true
                    // (1 < 2). At index 2, it is false.
                    int stepId = this.steps.IndexOf(this.currentStep);

                    return (stepId < (this.steps.Count - 1));
                }
            }
        }

        /// <summary>
        /// Returns the count of task list procedure steps.
        /// </summary>
        public int Count
        {
            get { return (this.steps.Count); }
        }

        /// <summary>
        /// Returns the task list procedure step designated by the specified key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public TaskListProcedureStepData this[int key]
        {
            get
            {
                // A key at or beyond Count yields null instead of throwing.
                if (this.steps.Count > key)
                {
                    return this.steps[key];
                }
                return null;
            }
        }

        /// <summary>
        /// Add a new task list procedure step.
        /// </summary>
        /// <param name="text">Text string to display in the task list window.</param>
        /// <param name="stepProcedure">Event handler to invoke when the user clicks on this step.</param>
        /// <returns></returns>
        public TaskListProcedureStepData AddStep(string text,
                        EventHandler<TaskListProcedureStepData.ProcedureEventArgs> stepProcedure)
        {
            return AddStep(text, string.Empty, stepProcedure);
        }

        /// <summary>
        /// Add a new task list procedure step.
        /// </summary>
        /// <param name="text">Text string to display in the task list window.</param>
        /// <param name="hint">Text string to display if the step <i>label</i> is clicked on by the user.</param>
        /// <param name="stepProcedure">Event handler to invoke when the user clicks on this step.</param>
        /// <returns></returns>
        public TaskListProcedureStepData AddStep(string text, string hint,
                        EventHandler<TaskListProcedureStepData.ProcedureEventArgs> stepProcedure)
        {
            // Without a view, no step is stored and callers get null.
            if (procedureView == null)
            {
                return (null);
            }

            TaskListProcedureStepData step  = new TaskListProcedureStepData(text, hint, stepProcedure);
            // This forwards each later State change of the step to the view row at step.Index.
            step.PropertyChanged += new PropertyChangedEventHandler(step_PropertyChanged);

            this.steps.Add(step);
            // Index is the position the view assigns. GetPendingSteps and GetStepsByCriteria order
            // steps by this value, not by list position. ItemAdded has already fired at this
            // point, so its handler must not rely on Index.
            step.Index = this.procedureView.AddStep(text);
            return (step);
        }

        /// <summary>
        /// Method to clear all of the task list procedure steps, and to clear the task list view.
        /// </summary>
        public void Clear()
        {
            foreach (var step in steps)
            {
                // Detaching prevents cleared steps from pushing state changes to the view. Removal
                // with a new delegate works because delegates compare by target and method.
                step.PropertyChanged -= new PropertyChangedEventHandler(step_PropertyChanged);
            }

            // This is reset so the ItemAdded handler makes the first step added after clearing the
            // current step.
            this.currentStep = null;
            this.steps.Clear();
            // The step list is cleared even when there is no view to clear.
            if (this.procedureView == null)
            {
                return;
            }
            this.procedureView.Clear();
        }

        /// <summary>
        /// Select the next procedure step. If there is no current procedure step this
        /// method will search for the first step with a pending status and make that
        /// the new current step. If the current step is not null, this method will
        /// select the next step after the current step.
        /// </summary>
        public void SelectNextStep()
        {
            if (this.currentStep == null)
            {
                // This may stay null when no step has state None.
                this.currentStep = GetNextStepUndone();
                return;
            }

            // find the existing procedure step; the next one that is not skipped
            // becomes the current step
            int i = this.steps.IndexOf(this.currentStep);
            // Skipped steps are passed over. With states [Done, Skipped, None] and the current
            // step at 0, the current step becomes index 2. Running past the last step leaves the
            // current step null.
            while (i < (this.steps.Count - 1))
            {
                i++;
                if (this.steps[i].State != ProcedureView.ViewState.Skipped)
                {
                    this.currentStep = this.steps[i];
                    return;
                }
            }

            // A null current step with steps still present makes IsAnyStepPending and
            // GetPendingSteps return true, and a later call here restarts from the first pending
            // step.
            this.currentStep = null;
        }

        /// <summary>
        /// Find the next task list procedure step with a procedure state of "pending".
        /// </summary>
        /// <returns></returns>
        private TaskListProcedureStepData GetNextStepUndone()
        {
            return (steps.Find(delegate(TaskListProcedureStepData temp)
            {
                return (temp.State == ProcedureView.ViewState.None);
            }));
        }

        /// <summary>
        /// This method will determine if a task list procedure step exists beyond the
        /// current step, other than a skipped step containing the specified label.
        /// If the label is null or empty, this method will simply determine if any
        /// step exists beyond the current step.
        /// </summary>
        /// <param name="label">Specfied procedure step label on which to search for.</param>
        /// <returns></returns>
        public bool GetPendingSteps(string label)
        {
            if (this.steps.Count == 0)
            {
                return (false);
            }

            TaskListProcedureStepData stepData = this.currentStep;
            if (stepData == null)
            {
                return (true);
            }
            else if (stepData.State == ProcedureView.ViewState.None)
            {
                return (true);
            }

            TaskListProcedureStepData item =
                steps.Find(delegate(TaskListProcedureStepData temp)
            {
                // A later step counts unless it carries the label and is Skipped. With label
                // "Purge" and later steps [Purge/Skipped, Flush/None], the Flush step matches, so
                // the result is true. With only [Purge/Skipped], it is false. With an empty label,
                // any later step matches.
                return ((stepData.Index < temp.Index) && // temp step is after the current step
                    ((string.IsNullOrEmpty(label) || !temp.Labels.Contains(label)) || // (label not specified) or (step lacks the label)
                    (temp.Labels.Contains(label) && (temp.State != ProcedureView.ViewState.Skipped))));
            });

            return (item != null);
        }

        /// <summary>
        /// This method will return a list of task list procedure step data,
        /// depending on the specified criteria.
        /// </summary>
        /// <param name="startIndex">Index of step from which to start the search.</param>
        /// <param name="label">Specified procedure step label on which to search for.</param>
        /// <param name="viewState">Specified procedure step view state.</param>
        /// <returns></returns>
        public List<TaskListProcedureStepData> GetStepsByCriteria(
                int startIndex, string label, ProcedureView.ViewState viewState)
        {
            TaskListProcedureStepData stepData = this.CurrentStep;
            if (stepData == null)
            {
                // With no current step, the result is empty even when startIndex is given.
                return (new List<TaskListProcedureStepData>());
            }

            // Unspecified matches steps in any state.
            if (viewState == ProcedureView.ViewState.Unspecified)
            {
                return (steps.FindAll(delegate(TaskListProcedureStepData temp)
                    {
                        // startIndex is exclusive; only steps whose view Index is greater are
                        // returned.
                        return ((temp.Index > startIndex) &&
                            temp.Labels.Contains(label));
                    }));
            }

            return (steps.FindAll(delegate(TaskListProcedureStepData temp)
            {
                return ((temp.Index > startIndex) &&
                    temp.Labels.Contains(label) &&
                    (temp.State == viewState));
            }));
        }

        /// <summary>
        /// Returns true if any step currently in the task list has the specified step
        /// label and it has been run. Returns false otherwise.
        /// </summary>
        /// <param name="label">Specified procedure step label on which to search for.</param>
        /// <returns></returns>
        public bool HasAnyStepWithLabelBeenPerformed(string label)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // "Performed" means the state is neither None (pending) nor Skipped.
                if (this[i].Labels.Contains(label) &&
                    (this[i].State != ProcedureView.ViewState.None) &&
                    (this[i].State != ProcedureView.ViewState.Skipped))
                    return (true);
            }
            return (false);
        }
        
        #endregion

        #region Private Members

        /// <summary>
        /// Step property changed event handler.
        /// </summary>
        private void step_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            TaskListProcedureStepData stepData = sender as TaskListProcedureStepData;
            if (stepData == null)
            {
                return;
            }

            // if they step state has been specified, then communicate it with the procedure view
            switch (e.PropertyName)
            {
                // The string must match the property name the step raises; other property changes
                // are not shown in the view.
                case "State":
                    SetProcedureViewStepState(stepData);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Configure the procedure view with the task list procedure step state.
        /// </summary>
        /// <param name="stepData">Task list procedure step containing the data to display.</param>
        private void SetProcedureViewStepState(TaskListProcedureStepData stepData)
        {
            this.procedureView.SetState(stepData.Index, stepData.State);
            // This is raised for a state change on any step, not only the current one.
            RaisePropertyChanged("CurrentStep");
        }

        // Event handler to handle when a step is removed. Use it to ensure
        // that the current step pointer is properly maintained.
        private void steps_ItemRemoved(object sender, EventArgs e)
        {
            // Removing the current step clears it rather than moving to a neighbour;
            // SelectNextStep then starts again from the first pending step.
            if ((this.currentStep != null) && (!this.steps.Contains(this.currentStep)))
            {
                this.currentStep = null;
            }
        }

        // Event handler to handle when a step is added to the task list procedure list.
        // If the procedure list is empty, this will save the reference to the first
        // step.
        private void steps_ItemAdded(object sender, NotifyingListEventArgs e)
        {
            if (this.currentStep == null)
            {
                // This also runs after SelectNextStep has run past the end, so the next step added
                // then becomes current.
                this.currentStep = e.Item as TaskListProcedureStepData;
            }
        }

        // Method to safely raise an event.
        private void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Public event notification for when a property has changed; used to notify
        /// a client when a procedure step state has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #endregion
    }

}
