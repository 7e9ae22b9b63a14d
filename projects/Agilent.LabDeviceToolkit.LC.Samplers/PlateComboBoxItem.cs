/*
 * Pairs a plate number with the text a combo box shows for it. ToString returns that text, so the
 * list displays it while callers read Plate from the selected item.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    internal class PlateComboBoxItem
    {
        #region Background fields
        private string _text;
        private int _plate;
        #endregion
        #region Public properties
        public int Plate
        {
            get
            {
                return _plate;
            }
            set
            {
                _plate = value;
            }
        }
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }
        #endregion
        #region Constructors
        public PlateComboBoxItem(string text, int plate)
        {
            _text = text;
            _plate = plate;
        }
        #endregion
        public override string ToString()
        {
            return _text;
        }


    }
}
