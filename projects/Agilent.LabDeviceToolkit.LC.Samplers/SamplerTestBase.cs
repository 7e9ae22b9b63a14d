using System;
using System.Reflection;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Base of the step-by-step sampler tests (procedures defined in the test's XML). The test
    /// automation calls OnActivating, OnInitializing, OnTestStarted and OnTestFinished. A
    /// procedure exists from the start, so a test can listen to its steps in its constructor;
    /// when the test's XML brings the real steps, the listeners move over to them.
    /// </summary>
    public abstract class SamplerTestBase : LCProcedureBase
    {
        private TestProcedure listenedProcedure;

        protected SamplerTestBase()
        {
            IsTest = true;
            Procedure = listenedProcedure = new TestProcedure(new STEP[0]);
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "Procedure" && Procedure != null && Procedure != listenedProcedure)
                {
                    MoveListeners(listenedProcedure, Procedure);
                    listenedProcedure = Procedure;
                }
            };
            Automation.Activating += (sender, e) => OnActivating(sender, e);
            Automation.Initializing += (sender, e) => OnInitializing(sender, e);
            TestAutomation.Started += (sender, e) => OnTestStarted(sender, e);
            TestAutomation.Finished += (sender, e) => OnTestFinished(sender, e);
        }

        /// <summary>Hands the listeners of the procedure's events on to the new procedure.</summary>
        private static void MoveListeners(TestProcedure from, TestProcedure to)
        {
            if (from == null)
                return;
            foreach (FieldInfo field in typeof(TestProcedure).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (!typeof(Delegate).IsAssignableFrom(field.FieldType))
                    continue;
                Delegate listeners = (Delegate)field.GetValue(from);
                if (listeners == null)
                    continue;
                // The toolkit's own base subscribes to each new procedure itself.
                foreach (Delegate listener in listeners.GetInvocationList())
                    if (!listener.Method.DeclaringType.IsAssignableFrom(typeof(LdtBase)))
                        field.SetValue(to, Delegate.Combine((Delegate)field.GetValue(to), listener));
            }
        }

        protected virtual void OnActivating(object sender, EventArgs e)
        {
        }

        protected virtual void OnInitializing(object sender, EventArgs e)
        {
        }

        protected virtual void OnTestStarted(object sender, TestStartEventArgs e)
        {
        }

        protected virtual void OnTestFinished(object sender, TestFinishEventArgs e)
        {
        }
    }
}
