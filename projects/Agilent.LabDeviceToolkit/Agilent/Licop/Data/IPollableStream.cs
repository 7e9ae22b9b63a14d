using System.IO;

namespace Agilent.Licop.Data
{
    /// <summary>
    /// A utility class to be used by LICOP to allow IO with .NET Stream objects
    /// and make them polling capable ( e.g. have a Stream be usable with multiple channels )
    /// </summary>
    public abstract class IPollableStream : Stream
    {
        /// <summary>
        /// Returns true when data is ready to read within timeout milliseconds.
        /// </summary>
        public abstract bool Poll(int timeout);
    }
}
