/*
 * Holds a directory path and a numbered display name; items start checked, and only the checked
 * state can change after construction.
 */
using System;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    class DirectoryItem
    {
        private string _DirectoryPath;
        private string _SymbolicName;
        private int _Number;
        private bool _itemChecked;

        public DirectoryItem(string path, string symbolicNameMask, int number)
        {
            _DirectoryPath = path;
            _SymbolicName = symbolicNameMask;
            _itemChecked = true;
            _Number = number;
        }

        public string DirectoryPath
        { 
            get { return _DirectoryPath; }
        }

        public string SymbolicName
        {
            // The mask is a composite format string filled with Number in the current UI culture:
            // mask Folder {0} with number 3 gives Folder 3, while a mask referring to {1} throws
            // FormatException.
            get { return String.Format(CultureInfo.CurrentUICulture, _SymbolicName, _Number); }
        }

        public int Number
        {
            get { return _Number; }
        }

        public bool ItemChecked
        {
            get { return _itemChecked; }
            set { _itemChecked = value; }
        }
        public override string ToString()
        {
            return String.Format(CultureInfo.CurrentUICulture, _SymbolicName, _Number) + " - " + _DirectoryPath;
        }
    }
}
