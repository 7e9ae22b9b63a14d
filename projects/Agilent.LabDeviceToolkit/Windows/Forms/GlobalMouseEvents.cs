using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Monitors the mouse messages of the application through a message filter.
    /// </summary>
    internal class GlobalMouseEvents : IMessageFilter, IDisposable
    {
        /// <summary>
        /// Occurs when the mouse moves.
        /// </summary>
        public event EventHandler<MouseEventArgsEx> MouseMove;

        /// <summary>
        /// Occurs when the mouse enters the screen area.
        /// </summary>
        public event EventHandler<MouseEventArgsEx> MouseEnter;

        /// <summary>
        /// Occurs when the mouse leaves the screen area.
        /// </summary>
        /// <seealso cref="IsInScreenArea"/> 
        /// <seealso cref="ScreenArea"/>
        public event EventHandler<MouseEventArgsEx> MouseLeave;

        /// <summary>
        /// Occurs when a mouse button is pressed in the client area of a window.
        /// </summary>
        public event EventHandler<MouseEventArgsEx> MouseClick;

        /// <summary>
        /// Occurs when a mouse button is pressed in the non-client area of a window.
        /// </summary>
        public event EventHandler<MouseEventArgsEx> NCMouseClick;

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalMouseEvents"/> class with an empty screen area rectangle.
        /// </summary>
        /// <seealso cref="ScreenArea"/>
        public GlobalMouseEvents()
        {
            // With an empty main area, only ExtraScreenAreas can count as inside. Starting in the
            // "inside" state means the first move outside raises MouseLeave, with no MouseEnter
            // before it.
            this.screenArea = Rectangle.Empty;
            this.previousIsInScreenArea = true;
            this.Initialize();
        }

        public GlobalMouseEvents(System.Drawing.Rectangle screenArea)
        {
            this.screenArea = screenArea;
            this.Initialize();
            // Seeds the previous state from the cursor, so no enter or leave event fires for the
            // state the monitor starts in.
            this.previousIsInScreenArea = this.IsInScreenArea;
        }

        /// <summary>
        /// Gets or sets the screen area. If the mouse leaves this area, the MouseLeave event is raised.
        /// </summary>
        public System.Drawing.Rectangle ScreenArea
        {
            get
            {
                return this.screenArea;
            }
            set
            {
                // Assigning an equal rectangle does nothing. A different one re-checks the cursor
                // at once and can raise MouseEnter or MouseLeave immediately, even while the
                // monitor is not started.
                if (this.screenArea.Equals(value))
                {
                    return;
                }
                this.screenArea = value;
                var mousePosition = Cursor.Position;
                this.SendEnterLeaveEvents(new MouseEventArgsEx(MouseButtons.None, 0, mousePosition.X, mousePosition.Y, 0, this.GetIsInScreenArea(mousePosition)));
            }
        }

        public List<OwnedRectangle> ExtraScreenAreas
        {
            get;
            private set;
        }

        public bool IsInScreenArea
        {
            get
            {
                // Reads the live cursor position, not the position from the last filtered message.
                return this.GetIsInScreenArea(Cursor.Position);
            }
        }

        public bool IsStarted
        {
            get;
            private set;
        }

        private Rectangle screenArea;

        private bool previousIsInScreenArea;

        private void Initialize()
        {
            this.ExtraScreenAreas = new List<OwnedRectangle>();
            this.IsStarted = false;
        }

        public void Dispose()
        {
            this.Stop();
        }

        public void Start()
        {
            this.IsStarted = true;
            Application.AddMessageFilter(this);
        }

        public void Stop()
        {
            Application.RemoveMessageFilter(this);
            this.IsStarted = false;
        }

        public bool PreFilterMessage(ref Message m)
        {
            // While not started, messages are ignored even if the filter is still registered.
            if (!this.IsStarted)
            {
                return false;
            }

            // The position comes from Cursor.Position, not from the message, so client and
            // non-client messages both report screen coordinates.
            Point mousePosition = Cursor.Position;
            MouseEventArgsEx e;

            switch (m.Msg)
            {
                // WM_NCMOUSEMOVE/WM_MOUSEMOVE
                case 0xA0:
                case 0x0200:
                    // Client and non-client moves are treated alike. Both raise MouseMove and can
                    // raise enter or leave. Clicks is always 0.
                    e = new MouseEventArgsEx(User32Helpers.GetButton(m.WParam.ToInt32()), 0, mousePosition.X, mousePosition.Y, 0, this.GetIsInScreenArea(mousePosition));
                    this.SendEvents(e);
                    break;
                // WM_NCLBUTTONDOWN
                case 0xA1: // left button
                    // The method returns false, so the message is still dispatched to its window.
                    m.Result = IntPtr.Zero;
                    e = new MouseEventArgsEx(MouseButtons.Left, 0, mousePosition.X, mousePosition.Y, 0, this.GetIsInScreenArea(mousePosition));
                    this.SendNCMouseClickEvent(e);
                    break;
                // WM_NCMBUTTONDOWN
                case 0xA7: // middle button
                    m.Result = IntPtr.Zero;
                    e = new MouseEventArgsEx(MouseButtons.Middle, 0, mousePosition.X, mousePosition.Y, 0, this.GetIsInScreenArea(mousePosition));
                    this.SendNCMouseClickEvent(e);
                    break;
                // WM_NCRBUTTONDOWN
                case 0xA4: // right button
                    m.Result = IntPtr.Zero;
                    e = new MouseEventArgsEx(MouseButtons.Right, 0, mousePosition.X, mousePosition.Y, 0, this.GetIsInScreenArea(mousePosition));
                    this.SendNCMouseClickEvent(e);
                    break;

                // WM_LBUTTONDOWN
                // WM_RBUTTONDOWN
                // WM_MBUTTONDOWN
                case 0x0201:
                case 0x0204:
                case 0x0207:
                    m.Result = IntPtr.Zero;
                    e = new MouseEventArgsEx(User32Helpers.GetButton(m.WParam.ToInt32()), 0, mousePosition.X, mousePosition.Y, 0, this.GetIsInScreenArea(mousePosition));
                    this.SendMouseClickEvent(e);
                    break;
            }

            // Always false: the filter only observes and never consumes a message.
            return false;
        }

        private void SendEvents(MouseEventArgsEx e)
        {
            // Copying the handler to a local means a subscriber removed between the null check and
            // the call cannot cause a null invocation.
            var h = MouseMove;
            if (h != null)
            {
                // sending events for each subscriber
                // might be a problem if some event subscriber is slow - all others will wait.
                h(this, e);
            }

            // Enter and leave are raised only after all MouseMove handlers have run.
            this.SendEnterLeaveEvents(e);
        }

        private void SendMouseClickEvent(MouseEventArgsEx e)
        {
            var h = MouseClick;
            if (h != null)
            {
                // sending events for each subscriber
                // might be a problem if some event subscriber is slow - all others will wait.
                h(this, e);
            }
        }

        private void SendNCMouseClickEvent(MouseEventArgsEx e)
        {
            var h = NCMouseClick;
            if (h != null)
            {
                // sending events for each subscriber
                // might be a problem if some event subscriber is slow - all others will wait.
                h(this, e);
            }
        }

        private void SendEnterLeaveEvents(MouseEventArgsEx e)
        {
            // Events fire only when the state changes. Repeated moves that stay inside, or stay
            // outside, raise nothing.
            if (e.IsInScreenArea == this.previousIsInScreenArea)
            {
                return;
            }

            // The new state is stored before the handlers run. A handler that reassigns ScreenArea
            // therefore compares against the new state and cannot raise the same transition again.
            this.previousIsInScreenArea = e.IsInScreenArea;

            EventHandler<MouseEventArgsEx> h;
            if (e.IsInScreenArea)
            {
                h = this.MouseEnter;
            }
            else
            {
                h = this.MouseLeave;
            }

            if (h != null)
            {
                // sending events for each subscriber
                // might be a problem if some event subscriber is slow - all others will wait.
                h(this, e);
            }
        }

        private bool GetIsInScreenArea(Point mouseLocation)
        {
            // An empty main rectangle is skipped. Rectangle.Contains excludes the right and bottom
            // edges. Example: (0,0,100,50) contains (99,49) but not (100,10).
            if ((this.screenArea != Rectangle.Empty) &&
                this.screenArea.Contains(mouseLocation))
            {
                return true;
            }

            else if (this.ExtraScreenAreas.Count > 0)
            {
                // The first extra area that contains the point wins. Owner and OwnerRectangle play
                // no part in the test.
                foreach (OwnedRectangle extraScreenArea in this.ExtraScreenAreas)
                {
                    if (extraScreenArea.Rectangle.Contains(mouseLocation))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool RectangleContains(Rectangle rectangle, Point location)
        {
            // Checks if the rect exists and if the Point is inside the rect.
            return (location.IsEmpty) ? false : location.X >= rectangle.X && location.X <= rectangle.X + rectangle.Width && location.Y >= rectangle.Y && !(location.Y > rectangle.Y + rectangle.Height);
        }

        /// <summary>
        /// IsInScreenArea holds the state computed when the event was built, not when a handler
        /// reads it.
        /// </summary>
        public class MouseEventArgsEx : MouseEventArgs
        {
            public bool IsInScreenArea
            {
                get;
                private set;
            }

            public MouseEventArgsEx(MouseButtons button, int clicks, int x, int y, int delta, bool isInArea)
                : base(button, clicks, x, y, delta)
            {
                this.IsInScreenArea = isInArea;
            }
        }

        /// <summary>
        /// Only Rectangle is used for hit-testing. Owner and OwnerRectangle are carried along for
        /// subscribers.
        /// </summary>
        public class OwnedRectangle
        {
            public Object Owner { get; set; }

            public Rectangle OwnerRectangle { get; set; }

            public Rectangle Rectangle { get; set; }

            public OwnedRectangle(object owner, Rectangle ownerRectangle, Rectangle rectangle)
            {
                this.Owner = owner;
                this.OwnerRectangle = ownerRectangle;
                this.Rectangle = rectangle;
            }
        }
    }
}
