using System;
using System.Timers;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// Tracks progress between Min and Max and reports it to the parent's trace and test result.
    /// Min is never assigned, so it stays 0.
    /// </summary>
    public class ProgressBar
    {
        private LCBase m_parentPlugin;
        
        private double m_value;
        private double m_min;
        private double m_max;
        private bool m_isVisible;
        private AutoIncrementType m_autoIncrement = AutoIncrementType.Disabled;
        private double m_autoIncrementMax;
        private Timer m_timer;
        private bool m_initialized;
        private readonly object m_autoIncrementLock = new object();

        public enum AutoIncrementType
        {
            Disabled,
            Running,
            Elapsed,
        }

        public ProgressBar()
        {
            // The field is set directly, so Initialized stays false until Max is assigned through
            // the property.
            m_max = 1;
        }

        public ProgressBar(LCBase parentPlugin): this()
        {
            m_parentPlugin = parentPlugin;

        }

        public ProgressBar(double max)
            : this()
        {
            Max = max;
        }

        public ProgressBar(LCBase parentPlugin, double max): this(parentPlugin)
        {
            Max = max;
        }

        public double Value
        {
            get 
            {
                return m_value;
            }

            set
            {
                // The trace is written only on an actual change and only with a parent. The test
                // result is updated only once the bar is visible.
                if (m_value != value && m_parentPlugin != null)
                {
                    m_parentPlugin.EPTrace.Progress(value, m_max);
                }

                // Visible can only become true with a parent, and that parent must be an LdtBase
                // for the cast below. Values are truncated to int, so 49.9 shows as 49.
                m_value = value;
                if (this.m_isVisible)
                {
                    ((LdtBase)m_parentPlugin).TestResult.SET_PROGRESS((int)m_value, (int)m_max, (int)m_min);
                }
            }
        }

        public double RelativeValue
        {
            get
            {
                if (m_max != m_min)
                {
                    // Example: Min 0, Max 200, Value 50 gives 0.25. The result is not clamped, so
                    // a Value above Max gives more than 1.
                    return (m_value - m_min) / (m_max-m_min);
                }
                else
                {
                    return 0;
                }
            }
        }

        public double Min
        {
            get { return m_min; }
        }

        public double Max
        {
            get
            {
                return m_max;
            }
            set
            {
                m_max = value;
                m_initialized = true;
            }
        }

        public bool Visible
        {
            set
            {
                if (m_parentPlugin != null)
                {
                    // Visibility can only be switched on. Setting false, or having no parent,
                    // changes nothing.
                    if (value)
                    {
                        m_isVisible = true;
                        ((LdtBase)m_parentPlugin).TestResult.SET_PROGRESS((int)m_value, (int)m_max, (int)m_min);
                    }
                }
            }
            get
            {
                return m_isVisible;
            }
        }

        /// <summary>
        /// Gets the Auto Increment State of the last StartAutoIncrement() Call
        /// </summary>
        public AutoIncrementType AutoIncrement
        {
            get
            {
                return m_autoIncrement;
            }
        }

        /// <summary>
        /// Gets whether the Progress has been initialized after instantiation with 'Max'
        /// </summary>
        /// <returns>'false' unless 'Max' has been set.</returns>
        public bool Initialized 
        { 
            get
            {
                return m_initialized;
            }
        }

        /// <summary>
        /// Starts the internal timer to increment the progress (and hence the Value) every second,
        /// up to an approximate time.  Stops counting once the value has passed approxTime.
        /// </summary>
        /// <param name="approxTime"></param>
        public void StartAutoIncrement(double approxTime)
        {
            // The timer is created once and reused. System.Timers.Timer raises Elapsed on a
            // thread-pool thread, so Value and trace updates run off the caller's thread.
            if(m_timer == null)
            {
                 m_timer = new Timer();
                 m_timer.Elapsed += new ElapsedEventHandler(this.ElapsedEventHandler);
                 m_timer.Interval = 1000.0; // ms
            }
            m_autoIncrement = AutoIncrementType.Running;
            // The target is relative to the current value. Example: Value 10 and approxTime 30
            // give target 40. The handler increments to 41 and stops on the next tick.
            m_autoIncrementMax = this.m_value + approxTime;
            m_timer.Start();
        } // StartAutoIncrement


        /// <summary>
        /// Stops the auto increment timer.
        /// Sets the value to the start value plus the approxTime passed to StartAtuoIncrement.
        /// </summary>
        public void FinishAutoIncrement()
        {
            // Also runs after the Elapsed state. The value is set to the target, which can raise
            // it or lower it (41 back to 40).
            lock (m_autoIncrementLock)
            {
            if (m_autoIncrement != AutoIncrementType.Disabled)
            {
                if (m_timer != null)
                {
                    m_timer.Stop();
                }
                m_autoIncrement = AutoIncrementType.Disabled;
                this.Value = m_autoIncrementMax;
            }
            }
        } // FinishAutoIncrement

        /// <summary>
        /// Stops the auto increment timer.
        /// </summary>
        public void AbortAutoIncrement()
        {
            lock (m_autoIncrementLock)
            {
            if (m_timer != null)
            {
                m_timer.Stop();
            }
            m_autoIncrement = AutoIncrementType.Disabled;
            }
        } // AbortAutoIncrement

        /// <summary>
        /// Stops the auto increment timer.
        /// Sets the value to Max.
        /// </summary>
        public void Finish()
        {
            this.FinishAutoIncrement();
            // Max overwrites the auto-increment target set just before.
            this.Value = this.Max;
        } // Finish

        /// <summary>
        /// Stops the auto increment timer.
        /// Sets the value to Max.
        /// </summary>
        public void Abort()
        {
            this.AbortAutoIncrement();
            // Like Finish, the value ends at Max. The only difference is that the auto-increment
            // target is skipped.
            this.Value = this.Max;
        } // Abort.
            


        private void ElapsedEventHandler(object sender, ElapsedEventArgs e)
        {
            lock (m_autoIncrementLock)
            {
            if (this.m_autoIncrement != AutoIncrementType.Running)
            {
                return;
            }
            if (this.m_value > this.m_autoIncrementMax)
            {
                m_timer.Stop();
                this.m_autoIncrement = AutoIncrementType.Elapsed;
            }
            else
            {
                this.Value++;
            }
            }
        } // ElapsedEventHandler
    }
}
