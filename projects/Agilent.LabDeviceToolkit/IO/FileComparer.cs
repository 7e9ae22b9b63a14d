using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// Compares files by the selected <see cref="FileCompareOption"/>.
    /// </summary>
    public class FileComparer : IComparer<FileInfo>, IComparer
    {
        #region Private Member Fields

        private FileCompareOption _compareByOption;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FileComparer"/> class.
        /// </summary>
        public FileComparer()
            : this (FileCompareOption.FileName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileComparer"/> class.
        /// </summary>
        public FileComparer(FileCompareOption compareByOption)
        {
            _compareByOption = compareByOption;
        }

        #endregion

        #region IComparer Members

        int IComparer.Compare(  object x, object  y )
        {
            FileInfo xFile = x as FileInfo;
            FileInfo yFile = y as FileInfo;

            return Compare(xFile, yFile);
        }

        #endregion

        #region IComparer<FileInfo> Members

        /// <summary>
        /// Compares two <see cref="FileInfo"/> objects.
        /// </summary>
        /// <param name="x">The first file for comparison</param>
        /// <param name="y">The second file for comparison</param>
        /// <returns></returns>
        public int Compare(FileInfo x, FileInfo y)
        {
            // Two null files count as equal. A null file sorts before any
            // non-null file.
            if (x == null && y == null)
                return 0;

            if (x == null)
                return -1;

            if (y == null)
                return 1;

            switch (_compareByOption)
            {
                case FileCompareOption.FileName:
                    // Compares names with the current culture and case sensitivity.
                    return string.Compare(x.Name, y.Name);
                case FileCompareOption.LastWriteTime:
                    return DateTime.Compare(x.LastWriteTime, y.LastWriteTime);
                case FileCompareOption.CreationTime:
                    return DateTime.Compare(x.CreationTime, y.CreationTime);
                case FileCompareOption.Length:
                    // Length reads the file from disk and throws for a file that does not exist.
                    return x.Length.CompareTo(y.Length);
                default:
                    // Options that are not handled make all files compare as equal.
                    return 0;
            }
        }

        #endregion
    }
}
