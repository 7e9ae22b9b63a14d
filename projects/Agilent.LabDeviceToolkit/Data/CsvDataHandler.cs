using System;
using System.IO;

namespace Agilent.LabDeviceToolkit.Data
{
    [PlugInName("CSV")]
    [PlugInVersion(1, 6)]
    public class CsvDataHandler : IDataHandler, IDisposable
    {
        private FileStream _fileStream;
        private FileInfo _fileInfo;
        private string _header;
        private int _headerColumnCount;
        private bool _forceColumnMatching;

        /// <summary>
        /// The header used for all rows of data.
        /// </summary>
        public string Header
        {
            get
            {
                return _header;
            }
            set
            {
                if(_fileStream == null)
                {
                    throw new CsvFileAccessException(CsvResources.FileOpen);
                }

                if(value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // Setting the header to the text it already holds is allowed and changes nothing;
                // only a different value is rejected.
                if(_header != null && _header != value)
                {
                    throw new CsvHeaderAlreadySetException();
                }

                if(_header == value)
                {
                    return;
                }

                _header = value;
                // The header's column count is stored here and becomes the width that Write checks
                // against when ForceColumnMatching is on.
                _headerColumnCount = CsvRowFormatter.Parse(_header).Length;
                // The header is written as the first line of a file that has just been created.
                Write(_header);
            }
        }

        /// <summary>
        /// Gets the CSV file name.
        /// </summary>
        public string File
        {
            get
            {
                if (_fileInfo == null)
                    return null;

                return _fileInfo.FullName;
            }
        }

        /// <summary>
        /// Gets or sets whether the CSV file is forced to be exactly the same width all rows.
        /// </summary>
        /// <exception cref="CsvFileAccessException">The CSV file is not open.</exception>
        public bool ForceColumnMatching
        {
            get
            {
                if(_fileStream == null)
                {
                    throw new CsvFileAccessException(CsvResources.FileOpen);
                }

                return _forceColumnMatching;
            }
            set
            {
                if(_fileStream == null)
                {
                    throw new CsvFileAccessException(CsvResources.FileOpen);
                }

                _forceColumnMatching = value;
            }
        }

        /// <summary>
        /// Opens a CSV file for reading and writing.
        /// </summary>
        /// <param name="connectionString">File specification.</param>
        /// <param name="append">Specifies the read action should not destroy any existing data.</param>
        /// <exception cref="T:System.ArgumentNullException">The connectionString argument is null.</exception>
        /// <exception cref="T:System.IO.DirectoryNotFoundException">The specified path is invalid (for example, it is on an unmapped drive).</exception>
        /// <exception cref="T:System.ArgumentException">Connection string cannot be empty.</exception>
        /// <exception cref="T:System.IO.IOException">An I/O error occurred.-or-The stream is closed.</exception>
        /// <exception cref="T:System.NotSupportedException">The file mode is invalid.</exception>
        /// <exception cref="T:System.IO.FileNotFoundException">The file cannot be found.</exception>
        /// <exception cref="T:Agilent.LabDeviceToolkit.Data.CsvFileAccessException">A file is already open, or the file cannot be written.</exception>
        /// <exception cref="T:System.ArgumentOutOfRangeException">Thrown when the connection string contains characters that are not valid for this type.</exception>
        public void Open(string connectionString, bool append)
        {
            if(_fileStream != null)
            {
                throw new CsvFileAccessException(connectionString, CsvResources.FileOpen);
            }

            if(connectionString == null)
            {
                throw new ArgumentNullException("connectionString");
            }

            FileInfo info = new FileInfo(connectionString);
            FileStream tmpStream = null;

            // Only a non-empty file is opened in place; a missing or zero-length file falls
            // through to FileMode.Create, which truncates it even when append is true.
            if(append && info.Exists && info.Length > 0)
            {
                StreamReader reader = null;

                try
                {
                    tmpStream = new FileStream(connectionString, FileMode.Open, FileAccess.ReadWrite);
                    reader = new StreamReader(tmpStream);
                }
                catch(UnauthorizedAccessException)
                {
                    if(tmpStream != null)
                    {
                        tmpStream.Close();
                    }

                    reader = null;
                    throw new CsvFileAccessException(connectionString, CsvResources.FileCannotWrite);
                }
                catch (ArgumentOutOfRangeException exception)
                {
                    if (tmpStream != null)
                    {
                        tmpStream.Close();
                    }

                    reader = null;
                    throw new ArgumentOutOfRangeException(connectionString, exception.Message);
                }

                try
                {
                    // The first line of the existing file is taken as its header, so a file opened
                    // for appending is assumed to start with one.
                    _header = reader.ReadLine();
                }
                catch(IOException)
                {
                    if(tmpStream != null)
                    {
                        tmpStream.Close();
                    }
                    reader = null;
                    _header = null;
                    throw;
                }
                catch(OutOfMemoryException)
                {
                    if(tmpStream != null)
                    {
                        tmpStream.Close();
                    }
                    reader = null;
                    _header = null;
                    throw;
                }

                // The header is parsed before the position is reset, so the column count matches
                // the file's existing first line.
                _headerColumnCount = CsvRowFormatter.Parse(_header).Length;
                // Rewinding is required because the StreamReader has buffered past the first line,
                // and every later read starts from offset 0.
                tmpStream.Seek(0, SeekOrigin.Begin);
                // The fields are assigned only after every step has succeeded, so a failed Open
                // leaves the handler closed and Open can be called again.
                _fileInfo = info;
                _fileStream = tmpStream;
            }
            else
            {
                try
                {
                    tmpStream = new FileStream(connectionString, FileMode.Create, FileAccess.ReadWrite);
                }
                catch(UnauthorizedAccessException)
                {
                    if(tmpStream != null)
                    {
                        tmpStream.Close();
                    }
                    throw new CsvFileAccessException(connectionString, CsvResources.FileCannotWrite);
                }
                catch (ArgumentOutOfRangeException exception)
                {
                    if (tmpStream != null)
                    {
                        tmpStream.Close();
                    }
                    throw new ArgumentOutOfRangeException (connectionString, exception.Message);
                }
                // A newly created file has no header yet; Header must be set before any Read or
                // Write will succeed.
                _header = null;
                _fileInfo = info;
                _fileStream = tmpStream;
            }
        }

        /// <summary>
        /// Opens a CSV file for reading and writing, keeping any existing data.
        /// </summary>
        /// <param name="connectionString">File specification.</param>
        /// <exception cref="T:System.ArgumentNullException">The connectionString argument is null.</exception>
        /// <exception cref="T:System.IO.DirectoryNotFoundException">The specified path is invalid (for example, it is on an unmapped drive).</exception>
        /// <exception cref="T:System.ArgumentException">Connection string cannot be empty.</exception>
        /// <exception cref="T:System.IO.IOException">An I/O error occurred.-or-The stream is closed.</exception>
        /// <exception cref="T:System.NotSupportedException">The file mode is invalid.</exception>
        /// <exception cref="T:System.IO.FileNotFoundException">The file cannot be found.</exception>
        /// <exception cref="T:Agilent.LabDeviceToolkit.Data.CsvFileAccessException">A file is already open, or the file cannot be written.</exception>
        public void Open(string connectionString)
        {
            // Opening without an append flag keeps existing data by default.
            Open(connectionString, true);
        }

        /// <summary>
        /// Gets a value indicating whether the IO agent can read.
        /// </summary>
        public bool CanRead
        {
            get
            {
                if(_fileStream == null)
                {
                    return false;
                }

                return _fileStream.CanRead;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the IO agent can write.
        /// </summary>
        public bool CanWrite
        {
            get
            {
                if(_fileStream == null)
                {
                    return false;
                }

                return _fileStream.CanWrite;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the IO agent can seek.
        /// </summary>
        public bool CanSeek
        {
            get
            {
                // Seeking by row is not offered, which matches Seek always throwing.
                return false;
            }
        }

        /// <summary>
        /// Closes down the IO agent and releases any resources used.
        /// </summary>
        public void Close()
        {
            if(_fileStream != null)
            {
                _fileStream.Close();
            }

            _header = null;
            _fileStream = null;
            _fileInfo = null;
        }

        /// <summary>
        /// Flushes to CSV file.
        /// </summary>
        public void Flush()
        {
            // This throws when no file is open, because _fileStream is null then.
            _fileStream.Flush();
        }

        /// <summary>
        /// Reads a line from the CSV file data and splits it into separate columns.
        /// </summary>
        /// <param name="position">Line number to read.</param>
        /// <returns>Columns of the line.</returns>
        public string[] ReadAsColumns(int position)
        {
            // Position 0 returns the header row split into its columns.
            return CsvRowFormatter.Parse(Read(position));
        }

        /// <summary>
        /// Reads last rows from the CSV file data.
        /// </summary>
        /// <returns>Last row.</returns>
        /// <exception cref="CsvFileAccessException">The CSV file is not open.</exception>
        /// <exception cref="CsvHeaderNotSetException">The header is not set.</exception>
        /// <exception cref="CsvRowNotFoundException">No row could be read.</exception>
        public string Read()
        {
            if (_fileStream == null)
            {
                throw new CsvFileAccessException(CsvResources.FileNotOpen);
            }

            if (_header == null)
            {
                throw new CsvHeaderNotSetException();
            }

            // The whole file is scanned from the start each time, so the time this takes grows
            // with the number of rows.
            _fileStream.Seek(0, SeekOrigin.Begin);
            // The reader is left undisposed on purpose, because disposing it would also close the
            // shared _fileStream.
            StreamReader reader = new StreamReader(_fileStream);
            string row = null;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                row = line;
            }

            // The stream is rewound so that the next Read or Write starts again from a known
            // position.
            _fileStream.Seek(0, SeekOrigin.Begin);

            if (row == null)
                throw new CsvRowNotFoundException();

            return row;
        }

        /// <summary>
        /// Reads a line of data from the CSV file.
        /// </summary>
        /// <param name="position">The data is going to be read.</param>
        /// <returns>Data in specified position.</returns>
        /// <exception cref="CsvFileAccessException">The CSV file is not open.</exception>
        /// <exception cref="CsvHeaderNotSetException">The header is not set.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The position is negative.</exception>
        /// <exception cref="CsvRowNotFoundException">The row does not exist.</exception>
        public string Read(int position)
        {
            if(_fileStream == null)
            {
                throw new CsvFileAccessException(CsvResources.FileNotOpen);
            }

            if(_header == null)
            {
                throw new CsvHeaderNotSetException();
            }

            if(position < 0)
            {
                throw new ArgumentOutOfRangeException("position", CsvResources.PositionNotPositive);
            }

            // Row 0 is the header held in memory, so it is returned without touching the file.
            if(position == 0)
            {
                return _header;
            }

            _fileStream.Seek(0, SeekOrigin.Begin);
            StreamReader reader = new StreamReader(_fileStream);
            string row = reader.ReadLine();
            int index = 0;

            // Row n is reached after n ReadLine calls past the header; for example, position 2
            // skips the header and the first data row.
            while(row != null && index < position)
            {
                index++;
                row = reader.ReadLine();
            }

            _fileStream.Seek(0, SeekOrigin.Begin);

            if(row == null)
                throw new CsvRowNotFoundException();

            return row;
        }

        /// <summary>
        /// Seeks a row within the file data.
        /// </summary>
        /// <param name="position">Line number to seek to.</param>
        /// <exception cref="NotSupportedException">Thrown when seek functionality is not supported.</exception>
        public void Seek(int position)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes a set of data to the CSV file as columns.
        /// </summary>
        /// <param name="data">One or more values to output.</param>
        public void WriteAsColumns(params string[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            string rowData = CsvRowFormatter.Build(data);
            Write(rowData);
        }

        /// <summary>
        /// Writes a line of data to the opened file.
        /// </summary>
        /// <param name="data">Line of information to write.</param>
        /// <exception cref="CsvInvalidColumnCountException">The column count does not match the header.</exception>
        /// <exception cref="CsvFileAccessException">The CSV file is not open.</exception>
        /// <exception cref="CsvHeaderNotSetException">The header is not set.</exception>
        public void Write(string data)
        {
            if(data == null)
            {
                throw new ArgumentNullException("data");
            }

            // The width check runs before the open check, so the header count from the last Open
            // or Header set applies. Data that parses to no columns, such as an empty string,
            // counts as 0 columns.
            if (ForceColumnMatching && _headerColumnCount != CsvRowFormatter.Parse(data).Length)
            {
                throw new CsvInvalidColumnCountException();
            }

            if (_fileStream == null)
            {
                // This line is reached only after Close, which clears _fileInfo as well, so it
                // raises NullReferenceException instead of the intended error.
                throw new CsvFileAccessException(_fileInfo.FullName, CsvResources.FileNotOpen);
            }

            if (_header == null)
            {
                throw new CsvHeaderNotSetException();
            }

            // Each row is appended at the end of the file, whatever the current read position is.
            _fileStream.Seek(0, SeekOrigin.End);
            // The writer is only flushed and not disposed, because disposing it would close the
            // shared _fileStream.
            StreamWriter writer = new StreamWriter(_fileStream);
            writer.WriteLine(data);
            writer.Flush();
            // The stream is rewound after writing so that reads always start from the beginning.
            _fileStream.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// Dispose resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose resources.
        /// </summary>
        /// <param name="disposing">Dispose managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only managed cleanup runs here; there is no finalizer, so a handler that is never
            // disposed keeps its file open until the FileStream is collected.
            if(disposing && _fileStream != null)
            {
                _fileStream.Close();
                _fileStream = null;
                _fileInfo = null;
                _header = null;
            }
        }
    }
}
