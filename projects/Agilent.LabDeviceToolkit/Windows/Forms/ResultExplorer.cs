/*
 * Defines list-view sorting helpers and the event argument types passed around by the search code.
 * ColHeader keeps a sort direction per column. A SortWrapper pairs a ListViewItem with the column
 * to compare, and SortComparer orders wrappers by that sub-item's text. The DataEngine argument
 * classes carry start, per-file progress and finish data from DataEngine, and the ResultExplorer
 * ones carry progress-bar values and a list of results to show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using System.Xml.Schema;

using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    class ColHeader : ColumnHeader
    {
        public bool ascending;        // Used for sorting
        public ColHeader(string text,int width, HorizontalAlignment align, bool asc)
        {
            this.Text = text;
            this.Width = width;
            this.TextAlign = align;
            this.ascending = asc;
        }
    }

    class SortWrapper
    {
        internal ListViewItem sortItem;
        internal int sortColumn;

        public SortWrapper(ListViewItem Item, int iColumn)
        {
            // define the List item that is compared
            this.sortItem = Item;
            this.sortColumn = iColumn;
        }
        // Get method a List item sub item text, used for comparing.
        public String Text
        {
            // sortColumn must be lower than the item's sub-item count, or SubItems throws
            // ArgumentOutOfRangeException; column 0 is the item's own text.
            get { return sortItem.SubItems[sortColumn].Text; }
        }

        public class SortComparer : IComparer
        {
            private bool ascending = false;

            public SortComparer(bool asc)
            {
                this.ascending = asc;
            }

            // Test the equality of the sub items.
            public int Compare(object x, object y)
            {
                // Both arguments must be SortWrapper instances; anything else throws
                // InvalidCastException.
                SortWrapper wx = (SortWrapper)x;
                SortWrapper wy = (SortWrapper)y;

                string compareX = wx.sortItem.SubItems[wx.sortColumn].Text;
                string compareY = wy.sortItem.SubItems[wy.sortColumn].Text;

                //Compares two strings together, and based on sort will send an order value.
                return compareX.CompareTo(compareY) * (ascending ? 1 : -1);
            }
        }

    }
    #region Eventargs
    /// <summary>
    /// Carries no data; the Started event only signals that the worker has begun.
    /// </summary>
    class DataEngineStartedEventArgs : EventArgs
    {

        public DataEngineStartedEventArgs()
        {

        }

    }

    /// <summary>
    /// Built by DataEngine when the worker completes: Message is the error text, no items found, or
    /// empty; Aborted mirrors the worker's Cancelled flag; NumberOfFilesSearched counts all queued
    /// paths, even when the search stopped early.
    /// </summary>
    class DataEngineFinishedEventArgs : EventArgs
    {
        private TimeSpan _Duration;
        private int _NumberOfFilesSearched;
        private string _Message;
        private TESTSET _MatchingTestSet;
        private bool _Aborted;


        public DataEngineFinishedEventArgs(TimeSpan duration, int numberOfFilesSearched, string message, TESTSET matchingTestset, bool aborted)
        {
            _Duration = duration;
            _NumberOfFilesSearched = numberOfFilesSearched;
            _Message = message;
            _MatchingTestSet = matchingTestset;
            _Aborted = aborted;
        }
        public bool Aborted
        {
            get { return _Aborted; }
            set { _Aborted = value; }
        }


        public TESTSET MatchingTestset
        {
            get { return _MatchingTestSet; }
            set { _MatchingTestSet = value; }
        }


        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }


        public int NumberOfFilesSearched
        {
            get { return _NumberOfFilesSearched; }
            set { _NumberOfFilesSearched = value; }
        }

        public TimeSpan Duration
        {
            get { return _Duration; }
            set { _Duration = value; }
        }

    }

    class DataEngineCancelledEventArgs : EventArgs
    {

        public DataEngineCancelledEventArgs()
        {
 
        }
    }

    
    /// <summary>
    /// Raised once for each file that deserializes; Progress is the zero-based file index, so it
    /// reaches the file count minus one on the last file, and Message is empty unless that file
    /// matched.
    /// </summary>
    class DataEngineProgressEventArgs : EventArgs
    {
        private int _Progress;
        private TESTSET _CurrentTestSet;
        private string _CurrentPath;
        private string _Message;


        public DataEngineProgressEventArgs(int progress, TESTSET currentTestSet, string currentPath, string message)
        {
            _Progress = progress;
            _CurrentTestSet = currentTestSet;
            _CurrentPath = currentPath;
            _Message = message;
        }


        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }

        public string CurrentPath
        {
            get { return _CurrentPath; }
            set { _CurrentPath = value; }
        }


        public TESTSET CurrentTestSet
        {
            get { return _CurrentTestSet; }
            set { _CurrentTestSet = value; }
        }


        public int Progress
        {
            get { return _Progress; }
            set { _Progress = value; }
        }


    }

    public class ResultExplorerSearchProgressEventArgs : EventArgs
    {
        public enum SearchState
        {
            Start,
            Update,
            Finished
        }

        private int _ProgressMin;
        private int _ProgressMax;
        private int _ProgressValue;
        private string _Message;
        private SearchState _ProgressState;

        /// <summary>
        /// Stores the values as given; nothing checks that progressValue lies between progressMin
        /// and progressMax.
        /// </summary>
        public ResultExplorerSearchProgressEventArgs(SearchState state, int progressMin, int progressMax, int progressValue, string message)
        {
            _ProgressState = state;
            _ProgressMin = progressMin;
            _ProgressMax = progressMax;
            _ProgressValue = progressValue;
            _Message = message;
        }


        public SearchState ProgressState
        {
            get { return _ProgressState; }
            set { _ProgressState = value; }
        }


        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }


        public int ProgressValue
        {
            get { return _ProgressValue; }
            set { _ProgressValue = value; }
        }


        public int ProgressMax
        {
            get { return _ProgressMax; }
            set { _ProgressMax = value; }
        }


        public int ProgressMin
        {
            get { return _ProgressMin; }
            set { _ProgressMin = value; }
        }
    }

    public class ResultExplorerShowResultsEventArgs : EventArgs
    {
        private List<string> _ResultsToShow;

        /// <summary>
        /// Keeps the caller's list reference, so later changes to that list show through
        /// ResultsToShow.
        /// </summary>
        public ResultExplorerShowResultsEventArgs(List<string> results)
        {
            _ResultsToShow = results;
        }

        public List<string> ResultsToShow
        {
            get { return _ResultsToShow; }
            set { _ResultsToShow = value; }
        }
    }

    #endregion
}
