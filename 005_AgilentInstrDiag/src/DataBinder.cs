using System.Collections.Generic;
using System.ComponentModel;

namespace Agilent.InstrDiag
{
    /// <summary>
    /// Keeps the PropertyChanged subscriptions of a screen so that they can all be removed at
    /// once when the screen goes.
    /// </summary>
    public class DataBinder
    {
        private readonly List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>> bindings = new List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>>();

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

        public void ClearBindings()
        {
            foreach (KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler> binding in bindings)
            {
                binding.Key.PropertyChanged -= binding.Value;
            }
            bindings.Clear();
        }
    }
}
