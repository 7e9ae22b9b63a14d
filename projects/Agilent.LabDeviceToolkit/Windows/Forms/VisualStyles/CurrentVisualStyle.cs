/*
 * Keeps one process-wide current visual style in a single instance that is created eagerly and
 * starts from the classic factory's output. Assigning the static VisualStyle property swaps the
 * style and raises PropertyChanged on that instance. Listeners therefore subscribe through
 * Instance, not through the static property.
 */
namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    using System.ComponentModel;

    public class CurrentVisualStyle : INotifyPropertyChanged
    {
        private LdtVisualStyle _visualStyle;

        public static LdtVisualStyle VisualStyle
        {
            get { return _singletonobject._visualStyle; }
            set {
                // Null and the same reference are ignored and raise no event. A different object
                // with identical settings still raises it.
                if (value != null && !object.ReferenceEquals(value, _singletonobject._visualStyle)) {
                    _singletonobject._visualStyle = value;

                    if (_singletonobject.PropertyChanged != null)
                    { _singletonobject.PropertyChanged(_singletonobject, new PropertyChangedEventArgs("VisualStyle")); }
                }
            }
        }

        private CurrentVisualStyle()
{
            this._visualStyle = LdtClassicVisualStyleFactory.Create();
        }

        public static CurrentVisualStyle Instance
        {
            get
            {
                return _singletonobject;
            }
        }
        private static CurrentVisualStyle _singletonobject = new CurrentVisualStyle();

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
      
        #endregion
    }


}
