using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.InstrDiag
{
    /// <summary>
    /// Keeps the PropertyChanged subscriptions of a screen so that they can all be removed at
    /// once when the screen goes.
    /// </summary>
    public class DataBinder
    {
        private readonly List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>> bindings = new List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>>();
        private readonly List<Binding> controlBindings = new List<Binding>();

        /// <summary>
        /// Subscribes the handler to the source; a null source is ignored.
        /// </summary>
        public void AddBinding(PropertyChangedEventHandler handler, INotifyPropertyChanged source)
        {
            if (source == null)
            {
                return;
            }
            source.PropertyChanged += handler;
            bindings.Add(new KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>(source, handler));
        }

        /// <summary>
        /// Binds the control's property to the source's member (a control of a screen shows a
        /// value of the lab data and follows its changes).
        /// </summary>
        public void AddBinding(Control control, string propertyName, object source, string dataMember)
        {
            controlBindings.Add(control.DataBindings.Add(propertyName, source, dataMember));
        }

        public void ClearBindings()
        {
            foreach (Binding binding in controlBindings)
            {
                binding.Control.DataBindings.Remove(binding);
            }
            controlBindings.Clear();
            foreach (KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler> binding in bindings)
            {
                binding.Key.PropertyChanged -= binding.Value;
            }
            bindings.Clear();
        }
    }
}
