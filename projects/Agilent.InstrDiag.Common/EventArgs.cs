using System;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// Request of an app screen to the host (IAppScreen.CallbackEvent).
    /// </summary>
    public class AppCallEventArgs : EventArgs
    {
        public AppCallEventArgs(AppActions action, object parameter)
        {
            Action = action;
            Parameter = parameter;
        }

        public AppActions Action { get; private set; }

        public object Parameter { get; private set; }
    }

    /// <summary>
    /// Action of an add-on screen (IAddonScreen.PerformScreenAction).
    /// </summary>
    public class ScreenActionEventArgs : EventArgs
    {
        public ScreenActionEventArgs(ScreenActions action)
        {
            Action = action;
        }

        public ScreenActions Action { get; private set; }
    }

    /// <summary>
    /// Navigation enabled or disabled by an add-on screen, with an info text.
    /// </summary>
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(bool enabled, string info)
        {
            Enabled = enabled;
            Info = info;
        }

        public bool Enabled { get; private set; }

        public string Info { get; private set; }
    }

    /// <summary>
    /// A status text.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    /// <summary>
    /// A number, such as a progress in percent or a height in pixels.
    /// </summary>
    public class IntEventArgs : EventArgs
    {
        public IntEventArgs(int argument)
        {
            Argument = argument;
        }

        public int Argument { get; private set; }
    }

    /// <summary>
    /// An error or warning text with its exception, if any.
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(string message, Exception exception)
        {
            Message = message;
            Exception = exception;
        }

        public string Message { get; private set; }

        public Exception Exception { get; private set; }
    }

    /// <summary>
    /// Progress in percent with a state text.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int percent, string message)
        {
            Percent = percent;
            Message = message;
        }

        public int Percent { get; private set; }

        public string Message { get; private set; }
    }
}
