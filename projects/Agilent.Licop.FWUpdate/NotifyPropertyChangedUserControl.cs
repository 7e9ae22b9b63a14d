/*
 * Gives controls two services: a process-wide register of notification messages, and a UserControl
 * base that raises PropertyChanged and runs work off the UI thread. NotificationMessages is a
 * singleton. Each message is stored under a key built from the sender's hash code followed by the
 * message text, so the same text from the same sender shares one entry. Show, remove and clear all
 * go through that dictionary, and their subscribers are invoked synchronously on the calling
 * thread. NotifyPropertyChangedUserControl captures the synchronization context at construction.
 * It uses that context both to deliver PropertyChanged and to create a window handle, so that
 * RunAsynchronous can marshal its callback back with Invoke.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;


namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// Only the static Instance exists, because the constructor is private, so every caller shares
    /// one message dictionary and one set of event subscribers.
    /// </summary>
    internal class NotificationMessages
    {
        public event EventHandler<NotificationMessageEventArgs> ShowNotificationMessage;
        public event EventHandler<NotificationMessageEventArgs> RemoveNotificationMessage;

        private static readonly NotificationMessages instance = new NotificationMessages();
        /// <summary>
        /// Maps sender hash code + message text to the arguments already shown, so a repeated show
        /// reuses that entry and a remove can find what to hand the RemoveNotificationMessage
        /// subscribers.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, NotificationMessageEventArgs> notificationMessages;

        private NotificationMessages()
        {
            this.notificationMessages = new System.Collections.Generic.Dictionary<string, NotificationMessageEventArgs>();
        }

        internal static NotificationMessages Instance
        {
            get { return instance; }
        }

        public void RaiseShowNotificationEvent(object sender, string message, NotificationMessageEventArgs.SeverityType severity, int timeout)
        {
            this.RaiseShowNotificationEvent(sender, message, severity, timeout, null, (System.Collections.Generic.Dictionary<string, MethodInvoker>)null);
        }

        /// <summary>
        /// A single button is wrapped into a one-entry action dictionary. If the text is empty or
        /// the handler is null, no buttons are attached at all.
        /// </summary>
        public void RaiseShowNotificationEvent(object sender, string message, NotificationMessageEventArgs.SeverityType severity, int timeout, string buttonText, MethodInvoker onButtonClick)
        {
            if (string.IsNullOrEmpty(buttonText) || onButtonClick == null)
            {
                this.RaiseShowNotificationEvent(sender, message, severity, timeout, null, (System.Collections.Generic.Dictionary<string, MethodInvoker>)null);
            }
            else
            {
                var buttonActions = new System.Collections.Generic.Dictionary<string, MethodInvoker>();
                buttonActions.Add(buttonText, onButtonClick);
                this.RaiseShowNotificationEvent(sender, message, severity, timeout, null, buttonActions);
            }
        }

        public void RaiseShowNotificationEvent(object sender, string message, NotificationMessageEventArgs.SeverityType severity, int timeout, EventHandler onClose, string buttonText, MethodInvoker onButtonClick)
        {
            if (string.IsNullOrEmpty(buttonText) || onButtonClick == null)
            {
                this.RaiseShowNotificationEvent(sender, message, severity, timeout, onClose, null);
            }
            else
            {
                var buttonActions = new System.Collections.Generic.Dictionary<string, MethodInvoker>();
                buttonActions.Add(buttonText, onButtonClick);
                this.RaiseShowNotificationEvent(sender, message, severity, timeout, onClose, buttonActions);
            }
        }

        /// <summary>
        /// If nobody listens to ShowNotificationMessage, the call returns without storing anything,
        /// so a later remove for the same message finds no entry and does nothing.
        /// </summary>
        public void RaiseShowNotificationEvent(object sender, string message, NotificationMessageEventArgs.SeverityType severity, int timeout, EventHandler onClose, System.Collections.Generic.Dictionary<string, MethodInvoker> actions)
        {
            if (sender == null) return;

            EventHandler<NotificationMessageEventArgs> eventHandler = ShowNotificationMessage;
            if (eventHandler != null)
            {
                NotificationMessageEventArgs eventArgs;

                // Example: a sender hashing to 42 and the message "Done" give the key "42Done",
                // which ClearNotifications later splits back into the prefix "42" and the message
                // "Done".
                string key = sender.GetHashCode().ToString() + message;

                // For a repeat, the stored arguments are kept and the new severity, timeout and
                // actions are not applied. Subscribers first get a remove and then a show, which
                // lets the display replace the old entry.
                if (notificationMessages.ContainsKey(key))
                {
                    eventArgs = notificationMessages[key];

                    EventHandler<NotificationMessageEventArgs> removeHandler = this.RemoveNotificationMessage;
                    if (removeHandler != null)
                    {
                        this.RaiseEvent(() => { removeHandler.Invoke(sender, notificationMessages[key]); });
                    }
                }
                else
                {
                    if (actions == null || actions.Count == 0)
                    {
                        eventArgs = new NotificationMessageEventArgs(message, severity, timeout);
                    }
                    else
                    {
                        eventArgs = new NotificationMessageEventArgs(message, severity, timeout, actions);
                    }
                    notificationMessages.Add(key, eventArgs);
                }

                // A non-null onClose replaces the one on the arguments, including reused
                // arguments. A null onClose leaves any earlier handler in place.
                if (onClose != null)
                {
                    eventArgs.OnClose = onClose;
                }

                this.RaiseEvent(() => { eventHandler.Invoke(sender, eventArgs); });
            }
        }

        /// <summary>
        /// Missing keys and null senders are ignored, so removing a message twice, or one that was
        /// never shown, is harmless.
        /// </summary>
        public void RaiseRemoveNotificationEvent(object sender, string message)
        {
            if (sender == null) return;

            string key = sender.GetHashCode().ToString() + message;

            if (!notificationMessages.ContainsKey(key)) { return; }


            EventHandler<NotificationMessageEventArgs> eventHandler = this.RemoveNotificationMessage;

            if (eventHandler != null)
            {
                // The subscribers run before the entry is deleted, so they still receive the same
                // arguments object that the show event passed.
                this.RaiseEvent(() => { eventHandler.Invoke(sender, notificationMessages[key]); });
            }

            notificationMessages.Remove(key);
        }

        /// <summary>
        /// Removes every message stored for this sender, each with its own remove event, by
        /// matching on the hash-code prefix of the key.
        /// </summary>
        public void ClearNotifications(object sender)
        {
            if (sender == null) return;
            string prefix = sender.GetHashCode().ToString();
            // The keys are copied first, because RaiseRemoveNotificationEvent deletes from the
            // dictionary and changing a Dictionary while enumerating it throws.
            System.Collections.Generic.List<string> keys = new System.Collections.Generic.List<string>(notificationMessages.Keys);
            foreach (string key in keys)
            {
                if (key.StartsWith(prefix, StringComparison.Ordinal))
                {
                    this.RaiseRemoveNotificationEvent(sender, key.Substring(prefix.Length));
                }
            }
        }

        /// <summary>
        /// Invokes the delegate directly on the current thread, so a subscriber's exception
        /// propagates to whoever raised the notification.
        /// </summary>
        private void RaiseEvent(System.Windows.Forms.MethodInvoker eventHandler)
        {
                eventHandler.Invoke();
        }

    }

    /// <summary>
    /// A base for user controls that report property changes and start background work. It relies
    /// on the synchronization context captured when it is constructed.
    /// </summary>
    public class NotifyPropertyChangedUserControl : UserControl
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected System.Threading.SynchronizationContext synchronizationContext;

        private System.ComponentModel.IContainer components = null;

        public NotifyPropertyChangedUserControl()
        {
            this.InitializeComponent();

            // Captured after InitializeComponent on the constructing thread. If that thread has no
            // context, this is null, and handlers are then called directly on whatever thread
            // raises the change.
            this.synchronizationContext = System.Threading.SynchronizationContext.Current;
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            this.RaisePropertyChanged(propertyName, true);
        }
        /// <summary>
        /// With usePost true (the default overload), the handler is queued on the captured context
        /// and this call returns at once. With false, Send blocks until the handler has run on that
        /// thread.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName, bool usePost)
        {
            PropertyChangedEventHandler propertyChangedHandler = this.PropertyChanged;
            if (propertyChangedHandler != null)
            {
                if (synchronizationContext == null)
                {
                    try
                    {
                        propertyChangedHandler.Invoke(this, new PropertyChangedEventArgs(propertyName));
                    }
                    catch (Exception ex)
                    {
                        FirmwareDownloadUtilities.TraceDispatcher.SendTraceMessage(this.Name, ex.ToString(), TraceEventType.Error, TraceLevel.Error);
                    }
                }
                else
                {
                    try
                    {
                        // The catch around Post covers only what Post itself throws. A posted
                        // handler runs later on the context's thread, outside this try.
                        if (usePost)
                            synchronizationContext.Post((a) =>
                            {
                                propertyChangedHandler.Invoke(this, new PropertyChangedEventArgs(propertyName));
                            }, null);
                        else
                            synchronizationContext.Send((a) =>
                            {
                                propertyChangedHandler.Invoke(this, new PropertyChangedEventArgs(propertyName));
                            }, null);

                    }
                    catch (Exception ex)
                    {
                        FirmwareDownloadUtilities.TraceDispatcher.SendTraceMessage(this.Name, ex.ToString(), TraceEventType.Error, TraceLevel.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Runs action and then callback on a new thread. Each exception is logged and not
        /// rethrown. The callback is marshaled to the control's thread and only runs if the control
        /// has a live handle at that point.
        /// </summary>
        protected void RunAsynchronous(Action action, Action callback)
        {
            System.Threading.Thread thread;
            // A Thread created this way is a foreground thread by default, so it keeps the process
            // running until action and the callback have finished.
            thread = new System.Threading.Thread(new System.Threading.ThreadStart(delegate ()
            {
                if (action != null)
                {
                    try
                    {
                        action.Invoke();
                    }
                    catch (Exception ex)
                    {
                        FirmwareDownloadUtilities.TraceDispatcher.SendTraceMessage(this.Name, ex.ToString(), TraceEventType.Error, TraceLevel.Error);
                    }
                }

                if (callback != null)
                {
                    try
                    {
                        // A handle is forced so that Invoke has a window to marshal to. A failure
                        // here is ignored, and the check below decides. The handle is created on
                        // the thread of the captured context.
                        if (!this.IsHandleCreated && !this.IsDisposed && this.synchronizationContext != null)
                        {
                            this.synchronizationContext.Send((a) => { if (!this.IsHandleCreated && !this.IsDisposed) this.CreateHandle(); }, null);
                        }
                    }
                    catch { }

                    // If no handle could be made, for example because there is no captured context
                    // or the control is already disposed, the callback is skipped without notice.
                    if (this.IsHandleCreated && !this.IsDisposed)
                    {
                        try
                        {
                            // Invoke blocks this worker thread until the callback has finished on
                            // the UI thread.
                            this.Invoke((Delegate)new System.Windows.Forms.MethodInvoker(() =>
                            {
                                callback.Invoke();
                            }));
                        }
                        catch (Exception ex)
                        {
                            FirmwareDownloadUtilities.TraceDispatcher.SendTraceMessage(this.Name, ex.ToString(), TraceEventType.Error, TraceLevel.Error);
                        }
                    }
                }
            }));
            thread.Start();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds the designer-created container, which is disposed only on an
            // explicit Dispose and not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
        #endregion

    }

}
