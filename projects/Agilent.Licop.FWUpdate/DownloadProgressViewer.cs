/*
 * Shows one device's firmware update state as a status image, a progress bar and a message, drawn
 * from up to four download tasks (main, resident, boot-main and specific). Assigning a task
 * property swaps the control's change handlers onto that task and redraws at once. Later step
 * changes on a task, and progress changes on its last download progress, lead back to
 * ShowDownloadProgress. That method decides which task's step to show and sets the image, text,
 * bar and tooltip for it. A second tooltip, kept apart from the progress tooltip, lists log
 * entries for the main task's serial and refreshes when the shared update log gains an entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Agilent.Licop.FWUpdate
{
  public partial class DownloadProgressViewer : UserControl
  {
    /// <summary>
    /// Each task field is only written through its property setter, so the field and the handlers
    /// subscribed on its object stay in step.
    /// </summary>
    private FirmwareDownloadTaskData taskDataMain;
    private FirmwareDownloadTaskData taskDataResident;
    private FirmwareDownloadTaskData taskDataBootMain;
    private FirmwareDownloadTaskData taskDataSpecific;
    /// <summary>
    /// Text shown when no task is active; when it is not empty, ResetUserInterface also shows the
    /// info bubble image.
    /// </summary>
    private string idleMessage;

    /// <summary>
    /// Separate from the designer's progress toolTip, so the many toolTip.RemoveAll calls in
    /// ShowDownloadProgress never clear the log text, and UpdateLog's RemoveAll never clears the
    /// progress text.
    /// </summary>
    private ToolTip logToolTip;

    public DownloadProgressViewer()
    {
      InitializeComponent();
      GraphicUtilities.SetAutoScaleModeDPI(this);

      idleMessage = string.Empty;

      // With no task assigned the control starts blank: no image, no bar.
      this.StatusImage.Image = null;
      SetProgressBarVisible(false);
      this.taskDataMain = null;
      this.taskDataResident = null;
      this.taskDataBootMain = null;
      this.taskDataSpecific = null;

      // message ToolTip
      logToolTip = new ToolTip();
      logToolTip.ToolTipTitle = Strings.FWUpdateLogToolTipTitle;
      // AutoPopDelay is in milliseconds, so the log list stays up for 30 seconds.
      logToolTip.AutoPopDelay = 30000;
      logToolTip.ShowAlways = true;

      // The parent is not known yet during construction, so the label's background is matched
      // later, when the control is added to one.
      this.ParentChanged += DownloadProgressViewer_ParentChanged;
      this.Resize += (a, d) => DoResize();
      // Called once here so the label is placed before the first Resize event fires.
      DoResize();

      // The log is a shared singleton, so this subscription outlives the control unless Dispose
      // removes it.
      FirmwareUpdateLog.Instance.LogItemAdded += FirmwareUpdateLog_LogItemAdded;
    }
    /// <summary>
    /// The log may raise this event from any thread; only entries whose subject equals the main
    /// task's serial rebuild the log tooltip.
    /// </summary>
    private void FirmwareUpdateLog_LogItemAdded(object sender, FirmwareUpdateLog.LogItemEventArgs e)
    {
        try
        {
          // Invoke needs a window handle, so events that arrive before the handle exists or after
          // disposal are dropped. Any exception from Invoke, such as when the handle is destroyed
          // between this check and the call, is discarded by the empty catch and does not reach
          // the code that raised the event.
          if (this.IsHandleCreated && !this.IsDisposed)
            // ensure updating ui happens in main thread 
            Invoke(
              (MethodInvoker)delegate
              {
                // The serial is read on the UI thread inside the delegate, so it matches the task
                // assigned at the moment the delegate runs.
                string subject = (this.taskDataMain == null) ? string.Empty : this.taskDataMain.Serial;
                if (e.Subject == subject)
                  UpdateLog(subject);

              });
        }
        catch { }
    }
    /// <summary>
    /// Setting each task to null removes this control's handlers from the task objects. Without
    /// that, the tasks would keep the disposed control alive and call into it. The LogItemAdded
    /// handler is removed here as well.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // remove event handlers
      try { FirmwareUpdateLog.Instance.LogItemAdded -= FirmwareUpdateLog_LogItemAdded; }
      catch { }
      // Each setter call unsubscribes from the old task and redraws through
      // ShowDownloadProgress(null), so the tasks no longer reference this control.
      try { TaskDataBootMain = null; }
      catch { }
      try { TaskDataMain = null; }
      catch { }
      try { TaskDataResident = null; }
      catch { }
      try { TaskDataSpecific = null; }
      catch { }

      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    /// <summary>
    /// Uses the main task's serial as subject, or an empty string when no main task is set.
    /// </summary>
    public void UpdateLog()
    {
      string subject = (this.taskDataMain == null) ? string.Empty : this.taskDataMain.Serial;
      UpdateLog(subject);
    }
    /// <summary>
    /// Rebuilds the log tooltip from entries filed under the given subject or under "Supervisor".
    /// </summary>
    public void UpdateLog(string subject)
    {
      // Cleared first, so if no entries match, any earlier log text is gone and nothing is shown.
      logToolTip.RemoveAll();

      // check if we have a message ... update tooltip
      List<FirmwareUpdateLog.FirmwareUpdateLogItem> messages = FirmwareUpdateLog.Instance.FindItems(new[] { subject, "Supervisor" });
      // Lines are joined with newlines and each reads "time<tab>message", for example "10:15:02
      // AM<tab>Download started".
      if (messages.Count > 0)
      {
        string text = string.Empty;
        for (int i = 0; i < messages.Count; i++)
        {
          if (i > 0)
            text += Environment.NewLine;
          FirmwareUpdateLog.FirmwareUpdateLogItem message = messages[i];
          text += string.Format("{0}\t{1}", message.TimeStamp.ToLongTimeString(), message.Message);
        }

        // While the control is hidden the text goes on the parent instead, so hovering over the
        // spot still shows the log; with no parent nothing is attached.
        if (Visible)
          logToolTip.SetToolTip(MessageText, text);
        else
        {
          if (Parent != null)
            logToolTip.SetToolTip(Parent, text);
        }
      }
    }
    /// <summary>
    /// Pins the flow panel (image and bar) at x = 1 and lets the label fill the rest of the width.
    /// Example: client width 400 and panel right edge 41 give label Left 41 and Width 359.
    /// </summary>
    private void DoResize()
    {
      this.flowLayoutPanel1.Left = 1;
      this.MessageText.Left = this.flowLayoutPanel1.Right;
      this.MessageText.Width = this.ClientRectangle.Width - this.MessageText.Left;
    }
    #region Parent BackColor for Text
    /// <summary>
    /// A transparent parent color is not copied, so the label keeps its own background in that
    /// case.
    /// </summary>
    private void DownloadProgressViewer_ParentChanged(object sender, EventArgs e)
    {
      if (this.Parent != null && this.Parent.BackColor != Color.Transparent)
        this.MessageText.BackColor = this.Parent.BackColor;
    }
    #endregion
    /// <summary>
    /// Setting the same object again returns early, which prevents a second subscription to the
    /// same events. The old task is unsubscribed before the field changes, and LastDownloadProgress
    /// must not be null on any task assigned here. Setting null redraws to the idle look.
    /// </summary>
    public FirmwareDownloadTaskData TaskDataMain
    {
      get { return taskDataMain; }
      set
      {
        if (taskDataMain == value) return;

        if (taskDataMain != null)
        {
          taskDataMain.LastDownloadProgress.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(LastDownloadProgressMain_PropertyChanged);
          taskDataMain.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(taskData_PropertyChanged);
        }

        taskDataMain = value;

        if (taskDataMain != null)
        {
          taskDataMain.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(taskData_PropertyChanged);
          taskDataMain.LastDownloadProgress.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(LastDownloadProgressMain_PropertyChanged);
        }

        // Redraws right away, because no property-changed event fires for the state the task is
        // already in.
        ShowDownloadProgress(taskDataMain);
      }
    }
    /// <summary>
    /// Same swap-and-redraw pattern as TaskDataMain, with progress changes routed to
    /// LastDownloadProgressResident_PropertyChanged.
    /// </summary>
    public FirmwareDownloadTaskData TaskDataResident
    {
      get { return taskDataResident; }
      set
      {
        if (taskDataResident == value) return;

        if (taskDataResident != null)
        {
          taskDataResident.LastDownloadProgress.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(LastDownloadProgressResident_PropertyChanged);
          taskDataResident.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(taskData_PropertyChanged);
        }

        taskDataResident = value;

        if (taskDataResident != null)
        {
          taskDataResident.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(taskData_PropertyChanged);
          taskDataResident.LastDownloadProgress.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(LastDownloadProgressResident_PropertyChanged);
        }

        ShowDownloadProgress(taskDataResident);
      }
    }
    /// <summary>
    /// Same pattern as the other task properties; progress changes on this task's
    /// LastDownloadProgress go to LastDownloadProgressResident_PropertyChanged.
    /// </summary>
    public FirmwareDownloadTaskData TaskDataBootMain
    {
      get { return taskDataBootMain; }
      set
      {
        if (taskDataBootMain == value) return;

        if (taskDataBootMain != null)
        {
          taskDataBootMain.LastDownloadProgress.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(LastDownloadProgressResident_PropertyChanged);
          taskDataBootMain.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(taskData_PropertyChanged);
        }

        taskDataBootMain = value;

        if (taskDataBootMain != null)
        {
          taskDataBootMain.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(taskData_PropertyChanged);
          taskDataBootMain.LastDownloadProgress.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(LastDownloadProgressResident_PropertyChanged);
        }

        ShowDownloadProgress(taskDataBootMain);
      }
    }
    /// <summary>
    /// Same pattern as TaskDataMain, with progress changes routed to
    /// LastDownloadProgressSpecific_PropertyChanged.
    /// </summary>
    public FirmwareDownloadTaskData TaskDataSpecific
    {
      get { return taskDataSpecific; }
      set
      {
        if (taskDataSpecific == value) return;

        if (taskDataSpecific != null)
        {
          taskDataSpecific.LastDownloadProgress.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(LastDownloadProgressSpecific_PropertyChanged);
          taskDataSpecific.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(taskData_PropertyChanged);
        }

        taskDataSpecific = value;

        if (taskDataSpecific != null)
        {
          taskDataSpecific.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(taskData_PropertyChanged);
          taskDataSpecific.LastDownloadProgress.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(LastDownloadProgressSpecific_PropertyChanged);
        }

        ShowDownloadProgress(taskDataSpecific);
      }
    }
    /// <summary>
    /// Only read by ResetUserInterface and the Pending/Started case, so a new value shows only at
    /// the next reset.
    /// </summary>
    public string IdleMessage
    {
      get { return idleMessage; }
      set { idleMessage = value; }
    }
    public int StatusImageOpacity
    {
      get { return this.StatusImage.Opacity; }
      set { this.StatusImage.Opacity = value; }
    }
    public bool StatusImageGreyScale
    {
      get { return StatusImage.GreyScale; }
      set { StatusImage.GreyScale = value; }
    }
    /// <summary>
    /// Returns the control to its idle look: no pulsing or greyscale, no bar and no progress
    /// tooltip, with the idle message as text. The log tooltip is left in place.
    /// </summary>
    public void ResetUserInterface()
    {
      StatusImage.Pulsing = false;
      StatusImage.GreyScale = false;
      this.StatusImage.Image = null;
      // The info image only appears together with a non-empty idle message; an empty one leaves
      // the image blank.
      if (!string.IsNullOrEmpty(IdleMessage))
        StatusImage.Image = Resources.Resources.infoBubble32x32;
      SetProgressBarVisible(false);
      MessageText.Text = idleMessage;
      toolTip.RemoveAll();
    }
    /// <summary>
    /// Clears only the "waiting" look that the Finished case sets while another task is still
    /// Pending; other messages and images stay.
    /// </summary>
    public void EnsureOfflineApperance()
    {
      if (this.MessageText.Text == Strings.FWUpdateWaiting)
        this.MessageText.Text = string.Empty;
      // Images are compared by the hash of their PNG encoding, so the test is on pixel content
      // rather than on the Bitmap reference.
      if(GetBitmapHash(this.StatusImage.Image as Bitmap) == GetBitmapHash(Resources.Resources.DownloadPaused))
        this.StatusImage.Image = null;
    }

    /// <summary>
    /// Returns the Base64 MD5 of the bitmap saved as PNG, or an empty string for a null bitmap
    /// instead of throwing.
    /// </summary>
    private static string GetBitmapHash(Bitmap bmp)
    {
      if (bmp == null)
        return string.Empty;
      using (MemoryStream stream = new MemoryStream())
      using (MD5 hash = MD5.Create())
      {
        // The PNG is written to memory only; ToArray hashes the whole buffer no matter where the
        // stream position ends up.
        bmp.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
        byte[] md5hash = hash.ComputeHash(stream.ToArray());
        return Convert.ToBase64String(md5hash);
      }
    }
    /// <summary>
    /// Shared by all four tasks; sender names the task whose step changed, and ShowDownloadProgress
    /// identifies it by comparing it with the fields.
    /// </summary>
    void taskData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "CurrentUpdateStep")
        ShowDownloadProgress(sender as FirmwareDownloadTaskData);
    }
    /// <summary>
    /// Reacts only to percent, state and message changes; other property names leave the display
    /// unchanged.
    /// </summary>
    private void LastDownloadProgressMain_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if(e.PropertyName == "ProgressPercentValue" || e.PropertyName == "DownloadState" || e.PropertyName == "Message")
        ShowDownloadProgress(taskDataMain);
    }
    private void LastDownloadProgressSpecific_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "ProgressPercentValue" || e.PropertyName == "DownloadState" || e.PropertyName == "Message")
        ShowDownloadProgress(taskDataSpecific);
    }
    private void LastDownloadProgressResident_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "ProgressPercentValue" || e.PropertyName == "DownloadState" || e.PropertyName == "Message")
        ShowDownloadProgress(taskDataResident);
    }

    /// <summary>
    /// The single place that shows or hides the bar. The download cases below read
    /// ProgressBar.Visible afterwards to decide whether a progress tooltip is set.
    /// </summary>
    private void SetProgressBarVisible(bool visible)
    {
      this.ProgressBar.Visible = visible;
    }
    /// <summary>
    /// A null task resets the UI. Otherwise the method first picks which task's step and error
    /// message to show, then draws that step. A task may defer to another task's more advanced
    /// step, or not draw at all.
    /// </summary>
    private void ShowDownloadProgress(FirmwareDownloadTaskData taskData)
    {
      if (taskData == null)
      {
        ResetUserInterface();
        return;
      }

      // Progress values used below always come from the task passed in, even when the step itself
      // is taken from another task.
      Agilent.Licop.FWUpdate.DownloadProgressEventArgs lastDownloadprogress = taskData.LastDownloadProgress;

      FirmwareUpdateStepType currentUpdateStep;

      string errorMessage = string.Empty;
      if (taskData == this.taskDataMain)
      {
        // While the specific task (kind SpecificAfterMain, with files) is Started or downloading,
        // and main is outside its own download and reboot steps, main does not draw at all, so the
        // specific task's display is not overwritten.
        if(taskData.CurrentUpdateStep != FirmwareUpdateStepType.DownloadMain &&
           taskData.CurrentUpdateStep != FirmwareUpdateStepType.RebootMain &&
           taskData.CurrentUpdateStep != FirmwareUpdateStepType.RebootMainBeforeDownloadResident &&
           taskData.CurrentUpdateStep != FirmwareUpdateStepType.RebootResidentBeforeDownloadMain &&
           taskData.CurrentUpdateStep != FirmwareUpdateStepType.RebootMainSkipped &&
           this.taskDataSpecific != null &&
           this.taskDataSpecific.DownloadKind == FirmwareDownloadKind.SpecificAfterMain &&
           this.taskDataSpecific.FirmwareFileNames.Count > 0 &&
           ((this.taskDataSpecific.CurrentUpdateStep == FirmwareUpdateStepType.DownloadSpecific) ||
            (this.taskDataSpecific.CurrentUpdateStep == FirmwareUpdateStepType.Started)))
        {
          return;
        }
        // Steps are compared by the enum's numeric order. If main has not reached DownloadResident
        // and resident is further on, the resident step is shown. Example: main Pending and
        // resident at DownloadResident show the resident download.
        if (this.taskDataResident != null && 
            taskData.CurrentUpdateStep < FirmwareUpdateStepType.DownloadResident &&
            this.taskDataResident.CurrentUpdateStep > taskData.CurrentUpdateStep)
        {
          currentUpdateStep = taskDataResident.CurrentUpdateStep;
          errorMessage = this.taskDataResident.ErrorMessage;
        }
        else
        {
          currentUpdateStep = taskDataMain.CurrentUpdateStep;
          errorMessage = this.taskDataMain.ErrorMessage;
        }
      }
      else if (taskData == this.taskDataResident)
      {
        // Mirror of the main-task rule: a resident task that has not reached DownloadResident
        // shows main's step whenever main is further on.
        if (this.taskDataMain != null && 
            taskData.CurrentUpdateStep < FirmwareUpdateStepType.DownloadResident &&
            this.taskDataMain.CurrentUpdateStep > taskData.CurrentUpdateStep)
        {
          currentUpdateStep = taskDataMain.CurrentUpdateStep;
          errorMessage = this.taskDataMain.ErrorMessage;
        }
        else
        {
          currentUpdateStep = taskDataResident.CurrentUpdateStep;
          errorMessage = this.taskDataResident.ErrorMessage;
        }
      }
      else if (taskData == this.taskDataBootMain)
      {
        // In Pending, Finished or FinishedWithError the boot-main task shows main's state, or else
        // resident's, through a recursive call. Only when neither task exists does it draw its own
        // step.
        if ((taskData.CurrentUpdateStep == FirmwareUpdateStepType.Pending || taskData.CurrentUpdateStep == FirmwareUpdateStepType.Finished) || taskData.CurrentUpdateStep == FirmwareUpdateStepType.FinishedWithError)
        {
          if (this.taskDataMain != null)
          {
            ShowDownloadProgress(this.taskDataMain);
            return;
          }
          if (this.taskDataResident != null)
          {
            ShowDownloadProgress(this.taskDataResident);
            return;
          }
        }
        // Reached when boot-main is in another step, or when neither main nor resident is set.
        currentUpdateStep = taskData.CurrentUpdateStep;
        errorMessage = taskData.ErrorMessage;
      }
      else if (taskData == this.taskDataSpecific)
      {
        // The specific task defers to the resident task by the same ordering rule that main uses.
        if (this.taskDataResident != null &&
            taskData.CurrentUpdateStep < FirmwareUpdateStepType.DownloadResident &&
            this.taskDataResident.CurrentUpdateStep > taskData.CurrentUpdateStep)
        {
          currentUpdateStep = taskDataResident.CurrentUpdateStep;
          errorMessage = this.taskDataResident.ErrorMessage;
        }
        else
        {
          currentUpdateStep = taskDataSpecific.CurrentUpdateStep;
          errorMessage = this.taskDataSpecific.ErrorMessage;
        }
      }
      else 
      {
        // A task not held in any of the four fields is drawn from its own step and error.
        currentUpdateStep = taskData.CurrentUpdateStep;
        errorMessage = taskData.ErrorMessage;
      }

      switch (currentUpdateStep)
      {
        // Nothing to download looks the same as idle.
        case FirmwareUpdateStepType.NothingToDo:
          ResetUserInterface();
          break;
        // Reset first; the pending image and text are added only when there is no idle message and
        // main or resident has at least one firmware file. The specific task's files are not
        // counted. A non-empty idle message is left as Reset shows it.
        case FirmwareUpdateStepType.Pending:
        case FirmwareUpdateStepType.Started:
          // by default firmware download is triggered
          // if there is nothing to be downloaded, dont' scare user with Download Pending...
          ResetUserInterface();
          if (string.IsNullOrEmpty(idleMessage))
          {
            bool donotdisplay = (this.taskDataMain == null || this.taskDataMain.FirmwareFileNames.Count == 0) && (this.taskDataResident == null || this.taskDataResident.FirmwareFileNames.Count == 0);
            if (donotdisplay)
            { }
            else
            {
              this.StatusImage.Image = Resources.Resources.DownloadPending;
              MessageText.Text = Strings.FWDownloadPending;
            }
          }
          break;
        case FirmwareUpdateStepType.DownloadResident:
          // "Done" needs both 100 percent and the FinishedProcedure state; at 100 percent in any
          // other state the running look stays.
          if (lastDownloadprogress.ProgressPercentValue < 100 || lastDownloadprogress.DownloadState != DownloadProgressEventArgs.LCDownloadState.FinishedProcedure)
          {
            this.StatusImage.Image = Resources.Resources.DownloadResident;
            MessageText.Text = Strings.FWDownloadResident;
          }
          else
          {
            this.StatusImage.Image = Resources.Resources.DownloadResidentDone;
            MessageText.Text = Strings.FWDownloadResidentDone;
          }
          StatusImage.Opacity = 255;
          StatusImage.GreyScale = false;
          // Pulses below 100 percent; the bar appears once progress exceeds 0.
          StatusImage.Pulsing = (lastDownloadprogress.ProgressPercentValue < 100);
          SetProgressBarVisible((lastDownloadprogress.ProgressPercentValue > 0));
          ProgressBar.Value = lastDownloadprogress.ProgressPercentValue;
          if (this.ProgressBar.Visible)
          {
            // A zero remaining time gives only the percent, such as "57 %". Otherwise the
            // localized format gets the percent and the time as hh:mm:ss, such as 00:02:05.
            string tooltip =
            (lastDownloadprogress.ProgressTime.LeftOver == new TimeSpan(0, 0, 0))
            ? string.Format("{0} %", lastDownloadprogress.ProgressPercentValue)
            : string.Format(Strings.FileDownloadProgressTooltip, lastDownloadprogress.ProgressPercentValue,
                  string.Format("{0:hh\\:mm\\:ss}", lastDownloadprogress.ProgressTime.LeftOver));
            toolTip.SetToolTip(this.StatusImage, tooltip);
            toolTip.SetToolTip(this.ProgressBar, tooltip);
          }
          else
          {
            toolTip.RemoveAll();
          }
          break;
        // Reboot steps pulse the image at full opacity and drop the bar and progress tooltip.
        case FirmwareUpdateStepType.RebootResident:
        case FirmwareUpdateStepType.RebootResidentBeforeDownloadMain:
          StatusImage.Image = Resources.Resources.RebootResident;
          // Only the variant that comes before the main download writes a log entry; the entry is
          // added every time this case runs.
          if (currentUpdateStep == FirmwareUpdateStepType.RebootResidentBeforeDownloadMain)
            FirmwareUpdateLog.Instance.Add(TraceLevel.Info, taskData.Serial, Strings.FWDownloadBootResident);
          MessageText.Text = Strings.FWDownloadBootResident;
          StatusImage.Opacity = 255;
          StatusImage.GreyScale = false;
          StatusImage.Pulsing = true;
          SetProgressBarVisible(false);
          toolTip.RemoveAll();
          break;
        // A skipped reboot is drawn greyed at opacity 128 without pulsing and is logged each time
        // this case runs.
        case FirmwareUpdateStepType.RebootResidentSkipped:
          StatusImage.Image = Resources.Resources.RebootResident;
          FirmwareUpdateLog.Instance.Add(TraceLevel.Info, taskData.Serial, Strings.FWDownloadBootResidentSkipped);
          MessageText.Text = Strings.FWDownloadBootResidentSkipped;
          StatusImage.Opacity = 128;
          StatusImage.Pulsing = false;
          StatusImage.GreyScale = true;
          SetProgressBarVisible(false);
          toolTip.RemoveAll();
          break;
        // Same drawing as DownloadResident, with the main download image and texts.
        case FirmwareUpdateStepType.DownloadMain:
          if (lastDownloadprogress.ProgressPercentValue < 100 || lastDownloadprogress.DownloadState != DownloadProgressEventArgs.LCDownloadState.FinishedProcedure)
          {
            this.StatusImage.Image = Resources.Resources.DownloadMain;
            MessageText.Text = Strings.FWDownloadMain;
          }
          else
          {
            this.StatusImage.Image = Resources.Resources.DownloadMainDone;
            MessageText.Text = Strings.FWDownloadMainDone;
          }
          StatusImage.Opacity = 255;
          StatusImage.GreyScale = false;
          StatusImage.Pulsing = (lastDownloadprogress.ProgressPercentValue < 100);
          SetProgressBarVisible((lastDownloadprogress.ProgressPercentValue > 0));
          ProgressBar.Value = lastDownloadprogress.ProgressPercentValue;
          if (this.ProgressBar.Visible)
          {
            string tooltip = 
            (lastDownloadprogress.ProgressTime.LeftOver == new TimeSpan(0,0,0)) 
            ? string.Format("{0} %", lastDownloadprogress.ProgressPercentValue)
            : string.Format(Strings.FileDownloadProgressTooltip,  lastDownloadprogress.ProgressPercentValue,
                  string.Format("{0:hh\\:mm\\:ss}", lastDownloadprogress.ProgressTime.LeftOver));
            toolTip.SetToolTip(this.StatusImage, tooltip);
            toolTip.SetToolTip(this.ProgressBar, tooltip);
          }
          else
          {
            toolTip.RemoveAll();
          }
          break;
        // Reuses the main download images with the specific texts.
        case FirmwareUpdateStepType.DownloadSpecific:
          // With no module information, or when no specific update is required and no files are
          // listed, the method returns and leaves whatever was drawn before; the ProgressBar.Value
          // assignment below is then not reached.
          if (taskData.ModuleInformation == null || 
              taskData.ModuleInformation.IsSpecificVersionUpdateRequired == false && taskData.FirmwareFileNames.Count == 0)
            return;
          if (lastDownloadprogress.ProgressPercentValue < 100 || lastDownloadprogress.DownloadState != DownloadProgressEventArgs.LCDownloadState.FinishedProcedure)
          {
            this.StatusImage.Image = Resources.Resources.DownloadMain;
            MessageText.Text = Strings.FWDownloadSpecific;
          }
          else
          {
            this.StatusImage.Image = Resources.Resources.DownloadMainDone;
            MessageText.Text = Strings.FWDownloadSpecificDone;
          }
          StatusImage.Opacity = 255;
          StatusImage.GreyScale = false;
          StatusImage.Pulsing = (lastDownloadprogress.ProgressPercentValue < 100);
          SetProgressBarVisible((lastDownloadprogress.ProgressPercentValue > 0));
          ProgressBar.Value = lastDownloadprogress.ProgressPercentValue;
          if (this.ProgressBar.Visible)
          {
            string tooltip =
            (lastDownloadprogress.ProgressTime.LeftOver == new TimeSpan(0, 0, 0))
            ? string.Format("{0} %", lastDownloadprogress.ProgressPercentValue)
            : string.Format(Strings.FileDownloadProgressTooltip, lastDownloadprogress.ProgressPercentValue,
                  string.Format("{0:hh\\:mm\\:ss}", lastDownloadprogress.ProgressTime.LeftOver));
            toolTip.SetToolTip(this.StatusImage, tooltip);
            toolTip.SetToolTip(this.ProgressBar, tooltip);
          }
          else
          {
            toolTip.RemoveAll();
          }
          break;
        // Same as the resident reboot cases, with the main reboot image and text; only the "before
        // resident" variant is logged.
        case FirmwareUpdateStepType.RebootMainBeforeDownloadResident:
        case FirmwareUpdateStepType.RebootMain:
          StatusImage.Image = Resources.Resources.RebootMain;
          if (currentUpdateStep == FirmwareUpdateStepType.RebootMainBeforeDownloadResident)
            FirmwareUpdateLog.Instance.Add(TraceLevel.Info, taskData.Serial, Strings.FWDownloadBootMain);
          MessageText.Text = Strings.FWDownloadBootMain;
          StatusImage.Opacity = 255;
          StatusImage.GreyScale = false;
          StatusImage.Pulsing = true;
          SetProgressBarVisible(false);
          toolTip.RemoveAll();
          break;
        // Greyed display for a skipped main reboot, logged each time this case runs.
        case FirmwareUpdateStepType.RebootMainSkipped:
          StatusImage.Image = Resources.Resources.RebootMain;
          FirmwareUpdateLog.Instance.Add(TraceLevel.Info, taskData.Serial, Strings.FWDownloadBootMainSkipped);
          MessageText.Text = Strings.FWDownloadBootMainSkipped;
          StatusImage.Opacity = 128;
          StatusImage.Pulsing = false;
          StatusImage.GreyScale = true;
          SetProgressBarVisible(false);
          toolTip.RemoveAll();
          break;
        // The message and image depend on the task's kind and on whether the other task still has
        // work to do.
        case FirmwareUpdateStepType.Finished:
          StatusImage.Pulsing = false;
          StatusImage.GreyScale = false;
          SetProgressBarVisible(false);
          if (taskData != null)
          {
            // A finished boot-into-main is logged and leaves the control blank, not showing a
            // success message.
            if (taskData.DownloadKind == FirmwareDownloadKind.BootIntoMain)
            {
              FirmwareUpdateLog.Instance.Add(TraceLevel.Info, taskData.Serial, Strings.FWUpdateLogFinishedReboot);
              MessageText.Text = string.Empty;
              this.StatusImage.Image = null;
            }
            else
            {
              // While resident is still Pending or Started, main or specific shows "main done"
              // instead of the overall finished state.
              if (taskData == taskDataMain || taskData == this.taskDataSpecific)
              {
                if (this.taskDataResident != null &&
                    ((this.taskDataResident.CurrentUpdateStep == FirmwareUpdateStepType.Pending) ||
                     (this.taskDataResident.CurrentUpdateStep == FirmwareUpdateStepType.Started)))
                {
                  MessageText.Text = Strings.FWDownloadMainDone;
                  this.StatusImage.Image = Resources.Resources.DownloadMainDone;
                }
                else
                {
                  MessageText.Text = Strings.FWDownloadFinished;
                  this.StatusImage.Image = Resources.Resources.SuccessfullyFinished;
                }
              }
              else if (taskData == this.taskDataResident)
              {
                if (this.taskDataMain != null &&
                    ((this.taskDataMain.CurrentUpdateStep == FirmwareUpdateStepType.Pending) ||
                     (this.taskDataMain.CurrentUpdateStep == FirmwareUpdateStepType.Started)))
                {
                  MessageText.Text = Strings.FWDownloadResidentDone;
                  this.StatusImage.Image = Resources.Resources.DownloadResidentDone;
                }
                else
                {
                  MessageText.Text = Strings.FWDownloadFinished;
                  this.StatusImage.Image = Resources.Resources.SuccessfullyFinished;
                }
              }

              // Applied after the choice above and overrides it: if the other task is exactly
              // Pending, the paused image and "waiting" text are shown. Example: main Finished
              // with resident Pending gives waiting; resident Started keeps "main done".
              if (taskData == this.taskDataMain || taskData == this.taskDataSpecific)
              {
                if  (this.taskDataResident != null &&
                     this.taskDataResident.CurrentUpdateStep == FirmwareUpdateStepType.Pending)
                {
                  StatusImage.Image = Resources.Resources.DownloadPaused;
                  MessageText.Text = Strings.FWUpdateWaiting;
                }
              }
              else if (taskData == this.taskDataResident)
              {
                // A finished resident shows waiting when main or specific is still Pending.
                if ((this.taskDataMain != null &&
                     this.taskDataMain.CurrentUpdateStep == FirmwareUpdateStepType.Pending) || 
                    (this.taskDataSpecific != null &&
                    this.taskDataSpecific.CurrentUpdateStep == FirmwareUpdateStepType.Pending)
                   )
                {
                  StatusImage.Image = Resources.Resources.DownloadPaused;
                  MessageText.Text = Strings.FWUpdateWaiting;
                }
              }
            }
          }
          toolTip.RemoveAll();
          break;
        // The error message from the task chosen above is used, falling back to a generic text
        // when it is empty.
        case FirmwareUpdateStepType.FinishedWithError:
          if (!string.IsNullOrEmpty(errorMessage))
          {
            MessageText.Text = errorMessage;
          }
          else
          {
            MessageText.Text = Strings.FWDownloadFinishedWithError;
          }
          StatusImage.Pulsing = false;
          StatusImage.GreyScale = false;
          SetProgressBarVisible(false);
          this.StatusImage.Image = Resources.Resources.FinishedWithError;
          toolTip.RemoveAll();
          break;
        // A lost connection uses the same error image as a failed update, with its own text.
        case FirmwareUpdateStepType.ConnectionLost:
          MessageText.Text = Strings.ConnectionLost;
          StatusImage.Pulsing = false;
          StatusImage.GreyScale = false;
          SetProgressBarVisible(false);
          this.StatusImage.Image = Resources.Resources.FinishedWithError;
          toolTip.RemoveAll();
          break;
        // Reset clears the bar and tooltip; the info image is then set even when the idle message
        // is empty.
        case FirmwareUpdateStepType.DeviceNotUpdatable:
          ResetUserInterface();
          this.StatusImage.Image = Resources.Resources.infoBubble32x32;
          // Missing module information counts as "cannot be updated"; otherwise IsNotUpdateable
          // chooses between the two texts.
          if (taskData.ModuleInformation == null || taskData.ModuleInformation.IsNotUpdateable)
              MessageText.Text = Strings.FWDownloadDeviceCantBeUpdated;
          else
            MessageText.Text = Strings.FWDownloadDeviceUpdateNotAllowed;
          break;
        // Steps without a case leave the display unchanged.
        default:
          break;
      }
    }
  }
}
