using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// Waitbox to display a waiting form
    /// </summary>
    public partial class WaitBox : System.Windows.Forms.Form
    {
        /// <summary>
        /// WorkerThread to keep the modal form alive until event is retrieved by the GUI
        /// </summary>
        global::LabDeviceToolkit.LC.WorkerThreadBase _workerThread;

        /// <summary>
        /// Both _instrument and _module must be set before the form is shown, or neither the event
        /// subscription nor the timeout starts.
        /// </summary>
        LCBase.InstrumentControl _instrument = null;
        LC1100Module _module = null;
        /// <summary>
        /// Compared with CodeNumber of each incoming LCEventData; other codes keep the form open.
        /// </summary>
        Int32 _eventCode = 0;

        /// <summary>
        /// Instrument class with OnEvent event
        /// </summary>
        public LCBase.InstrumentControl Instrument
        {
            get
            {
                return _instrument;
            }
            set
            {
                _instrument = value;
            }
        }

        /// <summary>
        /// LC1100Module instance
        /// </summary>
        public LC1100Module Module
        {
            get
            {
                return _module;
            }
            set
            {
                _module = value;
            }
        }

        /// <summary>
        /// EventCode the instrument is waiting for
        /// </summary>
        public Int32 EventCode
        {
            get
            {
                return _eventCode;
            }
            set
            {
                _eventCode = value;
            }
        }

        /// <summary>
        /// returns or sets the currently set waiting timout. 1 or less cancels timeout internally
        /// </summary>
        public Int32 TimeOutMS
        {
            // Until set, the designer value of 1000000 ms applies, about 16.7 minutes.
            get { return timeoutTimer.Interval; }
            set
            {
                if (value < 1)
                {
                    // Int32.MaxValue marks "no timeout": the timer is then never started, and the
                    // getter returns Int32.MaxValue rather than the value set.
                    timeoutTimer.Interval = Int32.MaxValue; // no timeout
                }
                else
                {
                    timeoutTimer.Interval = value;
                }
            }
        }

        /// <summary>
        /// Sets or gets the flag to show/hide the Cancel Button
        /// </summary>
        public Boolean ShowCancelButton
        {
            get { return button1.Visible; }
            set { button1.Visible = value;}
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public WaitBox()
        {
            _workerThread = new global::LabDeviceToolkit.LC.WorkerThreadBase(this);
            _workerThread.OnDoWork += new EventHandler(_workerThread_OnDoWork);
            InitializeComponent();
            // Copied before TextChanged is hooked, so the resource text is not written back to the
            // box.
            Text = textBox1.Text;
            TextChanged += new EventHandler(WaitBox_TextChanged);
            // Esc takes the same path as the Cancel button.
            CancelButton = button1;
            VisibleChanged += new EventHandler(WaitBox_VisibleChanged);

        }

        /// <summary>
        /// keeps the text box in sync with property Text
        /// </summary>
        private void WaitBox_TextChanged(object sender, EventArgs e)
        {
            textBox1.Text = this.Text;
        }

        /// <summary>
        /// Resize Text box and prepare form when it's shown or reset work when form loses visibility
        /// </summary>
        private void WaitBox_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                int lengthInCharacters;
                int linesFilled;
                SizeF fittedSize;
                using (Graphics graphics = Graphics.FromHwnd(textBox1.Handle))
                {
                    fittedSize = graphics.MeasureString(Text, textBox1.Font, new Size(textBox1.Width, 200), StringFormat.GenericDefault, out lengthInCharacters, out linesFilled);
                }
                // Text is measured at the box width with at most 200 px height. For example, a
                // measured 31.2 px with a vertical margin of 6 gives 32 + 6 + 6 = 44 px. With a 23
                // px button the form is then 23 + 6 + 44 = 73 px high.
                textBox1.Size = new Size(textBox1.Width, (int)Math.Ceiling(fittedSize.Height) + textBox1.Margin.Vertical + 6);
                Height = button1.Height + 6 + textBox1.Height;
                Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles.CurrentVisualStyle.VisualStyle.ApplyVisualStyle(this);
                panel1.BackColor = Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles.CurrentVisualStyle.VisualStyle.Global.BackColor;
                textBox1.BackColor = panel1.BackColor;
                if (Owner != null)
                {
                    // Puts the dialog's top-left corner at the owner's centre.
                    this.Left = Owner.Left + (Owner.Width / 2);
                    this.Top = Owner.Top + (Owner.Height / 2);
                }
                _workerThread.Start();
                if (_instrument != null && _module != null)
                {
                    // Added on every show and removed only on OK or cancel.
                    _instrument.OnEvent += new EventHandler<ComponentDataEventArgs>(_instrument_OnEvent);
                    if (timeoutTimer.Interval != Int32.MaxValue)
                    {
                        timeoutTimer.Start();
                    }
                }
            }
            else
            {
                _workerThread.Abort();
            }
        }

        /// <summary>
        /// Keeps Thread alive
        /// </summary>
        void _workerThread_OnDoWork(object sender, EventArgs e)
        {
            while (true)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Handles Cancel button events.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => { button1_Click(sender, e); }));
                return;
            }
            
            _workerThread.Abort();
            timeoutTimer.Stop();
            if (_instrument != null)
            {
                // A new delegate for the same method and target removes the earlier subscription.
                _instrument.OnEvent -= new EventHandler<ComponentDataEventArgs>(_instrument_OnEvent);
            }
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Finish waiting for event in case it's been received
        /// </summary>
        void _instrument_OnEvent(object sender, ComponentDataEventArgs e)
        {
            if (InvokeRequired)
            {
                // Invoke blocks the raising thread until the event is handled on the UI thread.
                Invoke(new MethodInvoker(() => { _instrument_OnEvent(sender, e); }));
                return;
            }

            LCEventData eventData = e.Data as LCEventData;
            if (eventData != null && eventData.CodeNumber.Equals(_eventCode))
            {
                _workerThread.Abort();
                timeoutTimer.Stop();
                _instrument.OnEvent -= new EventHandler<ComponentDataEventArgs>(_instrument_OnEvent);
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// If timeout is reached: cancel the form gracefully, even if the Cancel button is hidden.
        /// </summary>
        private void timeoutTimer_Tick(object sender, EventArgs e)
        {
            // A timeout reuses the cancel path, so the result is Cancel, the same as a user
            // cancel.
            button1_Click(button1, EventArgs.Empty);
        }
    }
}
