/*
 * Describes one event a wait is looking for: an event number, an optional parameter and a module
 * prefix. A parameter of -1 means any parameter, which both the single-argument constructor and
 * ToString treat as not specified. SendAndWait matches a received event when the number is equal,
 * the parameter is -1 or equal, and the event's module identifier starts with Module, so the
 * default empty Module matches events from any module.
 */
using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.Data
{
    class EventSearchItem
    {
        #region Member Variables
        private int _EventNo;
        private int _EventParam;
        private string _Module;


        #endregion Member Variables

        #region Constructors
        public EventSearchItem(int eventNo)
        {
            _EventNo = eventNo;
            // -1 marks the parameter as not specified, so the match ignores the event's parameter.
            _EventParam = -1;
            _Module = string.Empty;
        }

        public EventSearchItem(int eventNo, int eventParam)
        {
            _EventNo = eventNo;
            _EventParam = eventParam;
            _Module = string.Empty;
        }

        public EventSearchItem(int eventNo, int eventParam, string module)
        {
            _EventNo = eventNo;
            _EventParam = eventParam;
            _Module = module;
        }

        #endregion Constructors

        #region Properties
        public string Module
        {
            get { return _Module; }
            set { _Module = value; }
        }

        public int EventParam
        {
            get { return _EventParam; }
            set { _EventParam = value; }
        }

        public int EventNo
        {
            get { return _EventNo; }
            set { _EventNo = value; }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Gives "12, 3" for event 12 with parameter 3 and just "12" when the parameter is -1, in
        /// invariant culture for trace output.
        /// </summary>
        public override string ToString()
        {
            string param = _EventParam != -1 ? ", " + _EventParam.ToString(CultureInfo.InvariantCulture) : string.Empty;
            return _EventNo.ToString(CultureInfo.InvariantCulture) + param;
        }
        #endregion Methods  
    }
}
