using System;
using System.IO;

namespace Agilent.LabDeviceToolkit.Security
{
    /// <summary>
    /// Tells what the current user may do with a file: read it, modify it, write its attributes.
    /// Each answer is found by trying the access (nothing in the file is changed).
    /// </summary>
    public class UserFileAccess
    {
        private readonly string _path;

        public UserFileAccess(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            _path = path;
        }

        public bool CanRead
        {
            get { return TryOpen(FileAccess.Read); }
        }

        public bool CanModify
        {
            get { return !new FileInfo(_path).IsReadOnly && TryOpen(FileAccess.ReadWrite); }
        }

        public bool CanWriteAttributes
        {
            get
            {
                try
                {
                    File.SetAttributes(_path, File.GetAttributes(_path));
                    return true;
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    return false;
                }
            }
        }

        private bool TryOpen(FileAccess access)
        {
            try
            {
                using (new FileStream(_path, FileMode.Open, access, FileShare.ReadWrite | FileShare.Delete))
                {
                    return true;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
