using System;

namespace Agilent.IQ.MELDANOHelper
{
    /// <summary>
    /// File type enum identifying the reference file types
    /// </summary>
    public enum ReferenceFileType
    {
        /// <summary>
        /// Base version
        /// </summary>
        Base,
        /// <summary>
        /// Mandatory patch
        /// </summary>
        MandatoryPatch,
        /// <summary>
        /// Optional add-on
        /// </summary>
        AddOn
    }

    /// <summary>
    /// This class implements the code which is responsible
	/// for holding the reference file's certificate information.
    /// </summary>
    public class ReferenceFile 
    {

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <param name="fileType">File Type</param>
        /// <param name="id">ID</param>
        /// <param name="desc">Description</param>
        public ReferenceFile(string fileName, ReferenceFileType fileType,
            string id, string desc) : this(fileName, fileType)
        {
            // A patch id and description are set only through this overload. The single-argument
            // form leaves both null.
            this.patchId   = id;
            this.patchDesc = desc;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileName">File name</param>
		public ReferenceFile(string fileName) : this(fileName,
			ReferenceFileType.Base)
		{
		} 
		
		/// <summary>
		/// Private constructor to set the name and type
		/// </summary>
		/// <param name="fileName">File Name</param>
		/// <param name="fileType">FileType</param>
		private ReferenceFile(string fileName, ReferenceFileType fileType)
		{
			refFileName = fileName;
            this.fileType = fileType;
		} 

		/// <summary>
		/// Private Parameterless constructor
		/// </summary>
		private ReferenceFile() 
		{
            // private constructor to prevent user from calling it. 
            // So no code inside this method.
		}

		/// <summary>
		/// Property for getting the file name
		/// </summary>
		public string FileName 
		{
			get  
			{
				return refFileName;
			}
		}

		/// <summary>
		/// Property to get File Type
		/// </summary>
		public ReferenceFileType FileType 
		{
			get 
			{
				return this.fileType;
			}
		}

		/// <summary>
		/// Property to get patch id
		/// </summary>
		public string Id 
		{
			get  
			{
				return this.patchId;
			}
		}

		/// <summary>
		/// Property to get patch description
		/// </summary>
		public string Description 
		{
			get  
			{
				return this.patchDesc;
			}
		}

        /// <summary>
        /// None of these fields have setters, so an instance is fixed once it has been constructed.
        /// </summary>
        private string refFileName;
        private ReferenceFileType fileType;
        private string patchDesc;
        private string patchId;
	}
}
