namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// Used to specify what properties about each file we are checking for equivalance
    /// </summary>
    public enum FileCompareOption
    {
        /// <summary>
        /// The file name of both files must be the same
        /// </summary>
        FileName,

        /// <summary>
        /// The last write time of both files must be the same
        /// </summary>
        LastWriteTime,

        /// <summary>
        /// The creation time of both files must be the same
        /// </summary>
        CreationTime,

        /// <summary>
        /// The length of both files must be the same
        /// </summary>
        Length,
    }
}
