using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.LcAddon
{
	/// <summary>
	/// This class gives access to a single instance of each firmware update
	/// trace file. The firmware update trace files exist as a singleton
	/// object. Each firmware update trace file has an associated identifier.
	/// When the TraceFile for a particular identifier is requested, the
	/// TraceFileProvider first checks to see if it has already given out an
	/// instance of that file. If an instance of the file has already been
	/// given out, a reference to that instance is provided. If an instance of
	/// the file has not already been given out, a new instance is created and
	/// is provided. Every instance of a firmware update trace file has an
	/// associated reference count to help manage when the trace file should
	/// be deleted.
	/// </summary>
	internal class FwUpdateTraceFileProvider
	{
		private static FwUpdateTraceFileProvider instance = null;

		private class FileEnvelope
		{
			/// <summary>
			/// The count starts at 1 for the caller that created the envelope. GetTraceFile only
			/// increments the count for an envelope that already exists.
			/// </summary>
			private int referenceCount = 1;
			private string identifier;
			private FwUpdateTraceFile fwUpdateTraceFile;
			private bool doArchive = false;

			public FileEnvelope(string identifier,
				FwUpdateTraceFile fwUpdateTraceFile)
			{
				this.identifier = identifier;
				this.fwUpdateTraceFile = fwUpdateTraceFile;
			}

			/// <summary>
			/// Indicates how many different callers have requested a
			/// reference to this envelope object.
			/// </summary>
			public int ReferenceCount
			{
				get
				{
					return this.referenceCount;
				}
				set
				{
					this.referenceCount = value;
				}
			}

			/// <summary>
			/// The string that identifies this envelope object's firmware
			/// update trace file.
			/// </summary>
			public string Identifier
			{
				get
				{
					return this.identifier;
				}
				set
				{
					this.identifier = value;
				}
			}

			/// <summary>
			/// A reference to the FwUpdateTraceFile associated with this
			/// envelope object.
			/// </summary>
			public FwUpdateTraceFile FwUpdateTraceFile
			{
				get
				{
					return this.fwUpdateTraceFile;
				}
				set
				{
					this.fwUpdateTraceFile = value;
				}
			}

			/// <summary>
			/// Used to determine if the file should be archived when all
			/// references are released. If any references are released and
			/// DoArchive is true, the file should be archived. If
			/// ReleaseTraceFile() is called with doArchive = true, this
			/// property can be set. Otherwise, DoArchive will remain false
			/// and the file will not be archived. This will prevent an error
			/// when attempting to archive files that were unable to be
			/// written to (due to permissions).
			/// </summary>
			public bool DoArchive
			{
				get
				{
					return this.doArchive;
				}
				set
				{
					this.doArchive = value;
				}
			}
		}

		// Collection of trace files given out. Indexed by identifier.
		private Dictionary<string, FileEnvelope> fwUpdateTraceFiles;

		// Used to ensure thread safety when accessing the fwUpdateTraceFiles
		// Dictionary.
		private object fwUpdateTraceFilesLock;

		// If a backup or archived file exists, the path that gets assigned
		// depends on the maximum number of allowed backups up to this
		// number.
		private int maximumNumberOfBackupFiles;

		/// <summary>
		/// Constructor
		/// </summary>
		public FwUpdateTraceFileProvider()
		{
			this.fwUpdateTraceFilesLock = new object();
			this.fwUpdateTraceFiles = new Dictionary<string, FileEnvelope>();
			// This limits the numbered backups per identifier to .0.log through .4.log. After
			// that, the oldest one is reused.
			this.maximumNumberOfBackupFiles = 5;
		}

		/// <summary>
		/// Provides access to a reference of a singleton instance of this
		/// FwUpdateTraceFileProvider.
		/// </summary>
		public static FwUpdateTraceFileProvider Instance
		{
			get
			{
				// The instance is created on first read.
				if (instance == null)
				{
					instance = new FwUpdateTraceFileProvider();
				}

				return instance;
			}
			internal set
			{
				// Any assigned value is ignored. An assignment only clears the singleton, so the
				// next read creates a fresh provider with an empty dictionary.
				instance = null;
			}
		}

		/// <summary>
		/// Given an identifier, either create a new instance of a trace file,
		/// or get a reference to an existing trace file.
		/// </summary>
		/// <param name="identifier">String that identifies this trace
		/// file.</param>
		/// <returns>Reference to the firmware update trace file.</returns>
		public FwUpdateTraceFile GetTraceFile(string identifier)
		{
			FileEnvelope fileEnvelope;

			// If the identifier already exists, increment the reference
			// count.
			if (this.fwUpdateTraceFiles.ContainsKey(identifier))
			{
				fileEnvelope = this.fwUpdateTraceFiles[identifier];
				fileEnvelope.ReferenceCount++;
			}
			else
			{
				// Given trace file does not already exist. Create a new
				// trace file, create the envelope object for it, add it to
				// the dictionary for this TraceFileProvider, and add a
				// reference to its createor.
				fileEnvelope = new FileEnvelope(identifier,
					this.CreateTraceFile(identifier));

				lock (this.fwUpdateTraceFilesLock)
				{
					this.fwUpdateTraceFiles.Add(identifier, fileEnvelope);
				}
			}

			// Assume this instance of the file should be archived if no more
			// reference exist.
			fileEnvelope.DoArchive = true;

			return fileEnvelope.FwUpdateTraceFile;
		}

		/// <summary>
		/// Called when a reference to a FwUpdateTraceFile is no longer being
		/// used. If given trace file does not exist in the
		/// FwUpdateTraceFileProvider's dictionary, simply return. If the given
		/// trace file exists in the FwUpdateTraceFileProvider's dictionary
		/// and only this reference exists, delete the trace file. If the
		/// given trace file exists in the FwUpdateTraceFileProvider's
		/// dictionary and additional references exist (or because of threading
		/// issues, additional reference soon <b>might</b> exist), decrement
		/// the reference count and return.
		/// </summary>
		/// <param name="traceFile">Reference to a firmware update trace
		/// file.</param>
		/// <param name="doArchive">If the file is deleted, should it be
		/// backed up or just deleted?</param>
		public void ReleaseTraceFile(FwUpdateTraceFile traceFile,
			bool doArchive)
		{
			string sTraceFileKeyName = string.Empty;
			DateTime dtNow;
			string sTraceFilePath;

			lock (this.fwUpdateTraceFilesLock)
			{
				// Determine if this file instance exists in the
				// FwUpdateTraceFileProvider's Dictionary. If it does, delete
				// the file. Otherwise, do nothing.
				foreach (FileEnvelope fileEnvelope
					in this.fwUpdateTraceFiles.Values)
				{
					// Entries are matched by the trace file object, not by the identifier. A file
					// that is not in the dictionary is ignored.
					if (fileEnvelope.FwUpdateTraceFile == traceFile)
					{
						fileEnvelope.ReferenceCount--;

						if (fileEnvelope.ReferenceCount == 0)
						{
							// Delete the file instance.
							sTraceFileKeyName = fileEnvelope.Identifier;

							// write the POST_DIAGNOSTICS-STOP entry into
							// the log-file
							dtNow = DateTime.Now;
							// The end banner uses the same five-column row format as the header
							// written in CreateTraceFile. All rows share one timestamp.
							traceFile.WriteLine(string.Format(
								"{0};{1};{2};{3};    {4}", dtNow.Ticks,
								dtNow.ToString(), "FwUpdateControl",
								TraceEventType.Information.ToString(),
								"   "));
							traceFile.WriteLine(string.Format(
								"{0};{1};{2};{3};    {4}", dtNow.Ticks,
								dtNow.ToString(), "FwUpdateControl",
								TraceEventType.Information.ToString(),
								"*****************************************"));
							traceFile.WriteLine(string.Format(
								"{0};{1};{2};{3};    {4}", dtNow.Ticks,
								dtNow.ToString(), "FwUpdateControl",
								TraceEventType.Information.ToString(),
								"****** TRACE END ****** TRACE END *******"));
							traceFile.WriteLine(string.Format(
								"{0};{1};{2};{3};    {4}", dtNow.Ticks,
								dtNow.ToString(), "FwUpdateControl",
								TraceEventType.Information.ToString(),
								"*****************************************"));

							// Close and dispose of the firmware-update
							// trace file so it can be archived.
							traceFile.Close();

							sTraceFilePath = traceFile.Path;
							try
							{
								// Exceptions from Dispose are swallowed so that deleting the file
								// and removing its entry still happen.
								traceFile.Dispose();
							}
							catch
							{
							}
							traceFile = null;

							// If caller requested that the trace file be
							// archived, do so.
							if (fileEnvelope.DoArchive)
							{
								// Leaving the flag set keeps the closed file on disk under its own
								// name. The next CreateTraceFile for the same identifier moves it
								// into a backup slot.
								break;
							}
							else
							{
								// Simply delete the file.
								try
								{
									File.Delete(sTraceFilePath);
								}
								catch (Exception ex)
								{
									FileLogger.Write(LogCategory.Infrastructure,
										LogLevel.Error, ex.Message);
								}
								break;
							}
						}
						else
						{
							// Decrement the reference count, and set the
							// caller's preference about keeping around the
							// trace file if no reference count for this
							// trace file exists.
							if (doArchive)
							{
								// If at least at least one caller ever asks
								// the trace file to be rechived, go ahead and
								// do it as long as nobody abusively asks for
								// it to be deleted.
								fileEnvelope.DoArchive = true;
							}
							break;
						}
					}
				}
			}

			// Determine if the caller was the last reference that needed this
			// file. If this is the case, remove the object from the
			// dictionary.
			if (!string.IsNullOrEmpty(sTraceFileKeyName))
			{
				// The count is read again before removal, since another caller may have acquired
				// the same identifier after the lock was released.
				if (this.fwUpdateTraceFiles[sTraceFileKeyName].ReferenceCount
					== 0)
				{
					lock (this.fwUpdateTraceFilesLock)
					{
						// Removing the entry lets a later GetTraceFile with this identifier create
						// a new file and rotate this one.
						this.fwUpdateTraceFiles.Remove(sTraceFileKeyName);
					}
				}
			}
		}

		/// <summary>
		/// Prevents invalid file system characters from being used in a given
		/// file name.
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <returns>File name with any invalid characters removed.</returns>
		private string RemoveInvalidFileNameChars(string fileName)
		{
			foreach (char s in Path.GetInvalidFileNameChars())
			{
				// Each invalid character is removed, so "a:b/c" becomes "abc". Identifiers that
				// differ only in such characters map to the same log file.
				fileName = fileName.Replace(s.ToString(), string.Empty);
			}

			return fileName;
		}

		/// <summary>
		/// Returns a path that is to be used for backing up an existing file.
		/// If it is possible, the path is based on the original file name. If
		/// that file name is unavailable, a different unique file name
		/// relative to the original file name is used. Finally, if unique file
		/// names cannot be obtained, the oldest file matching the file name
		/// pattern is picked for overwritting.
		/// </summary>
		/// <param name="fileName">Original file name.</param>
		/// <param name="maximumNumberOfBackups">The maximum number of
		/// allowed backups before the oldest backup file is overwritten.
		/// </param>
		/// <returns>Path to a file that can be used for backups.</returns>
		private string GetBackupFileName(string fileName,
			int maximumNumberOfBackups)
		{
			int index = 0;
			string format = "{0}.log";

			// Attempt to use the first backup file name, if it does not exist.
			string retValue = Path.ChangeExtension(fileName,
				string.Format(format, index));

			// If it already exists, attempt to use a similar file name which
			// is unique to the original file name.
			while (File.Exists(retValue))
			{
				index++;
				if (index < maximumNumberOfBackups)
				{
					retValue = Path.ChangeExtension(fileName,
						string.Format(format, index));
				}
				else
				{
					// Exhausted the amount of backup files to be created.
					// Find the oldest and overwrite it.
					retValue = string.Empty;

					// Find a list of backup file names.
					string[] backupFileNames = Directory.GetFiles(
						Path.GetDirectoryName(fileName),
						Path.GetFileNameWithoutExtension(fileName) +
						string.Format("." + format, '*'),
						SearchOption.TopDirectoryOnly);

					// Find the oldest file among those names.
					for (int i = 0; i < backupFileNames.Length; i++)
					{
						// The active log is excluded so that it is never picked as the slot to
						// overwrite.
						if (backupFileNames[i] != fileName)
						{
							if (string.IsNullOrEmpty(retValue))
							{
								retValue = backupFileNames[i];
							}
							else if (File.GetLastWriteTimeUtc(retValue) >
								File.GetLastWriteTimeUtc(backupFileNames[i]))
							{
								retValue = backupFileNames[i];
							}
						}
					}

					// The loop stops here whether or not a backup was found, because no further
					// numbered names are tried.
					break;
				}
			}

			return retValue;
		}

		/// <summary>
		/// Handles the creation of a single firmware update trace file for
		/// the given identifier.
		/// </summary>
		/// <param name="identifier">File identifier. It is incorporated
		/// into the trace file name so that trace files produced by various
		/// firmware update controls can be distingushed.
		/// </param>
		/// <returns>The newly created firmware update trace file.</returns>
		private FwUpdateTraceFile CreateTraceFile(string identifier)
		{
			FwUpdateTraceFile fwUpdateTraceFile;
			// An empty identifier produces "AgInstrDiag_FWUpdate_.log".
			string filePath = Path.Combine(AppSet.Settings.DumpPath,
				String.Format("AgInstrDiag_FWUpdate_{0}.log",
				this.RemoveInvalidFileNameChars(identifier)));
			bool bEnsureCreationOfNewFile;
			string backupFileName;

			// If an instance of this file already exists from a previous test
			// run, rename it so a new file can be created.
			if (File.Exists(filePath))
			{
				bEnsureCreationOfNewFile = true;
				backupFileName = this.GetBackupFileName(filePath,
					this.maximumNumberOfBackupFiles);

				// Attempt to delete the old backup file, if it exists.
				if (File.Exists(backupFileName))
				{
					try
					{
						File.Delete(backupFileName);
					}
					catch
					{
						// Could not delete backup file. Keep the existing
						// file in place.
						bEnsureCreationOfNewFile = false;
					}
				}

				if (bEnsureCreationOfNewFile)
				{
					try
					{
						File.Move(filePath, backupFileName);
					}
					catch
					{
						// Could not rename file. Use a temporary file
						// instead.
						filePath = Path.GetTempFileName();
					}
				}
			}

			// Create the trace file object with its full file path.
			fwUpdateTraceFile = new FwUpdateTraceFile(filePath);

			// write a 'post diagnostics' entry as the first line in the CSV
			// log-file
			DateTime dtNow = DateTime.Now;
			// The header names the five semicolon-separated columns. Every following row fills
			// them as ticks, local time, source, event type, and then the message after four
			// spaces.
			fwUpdateTraceFile.WriteLine(
				"Timestamp Ticks;Timestamp;Source;Event Type;Message");
			fwUpdateTraceFile.WriteLine(string.Format(
				"{0};{1};{2};{3};    {4}", dtNow.Ticks, dtNow.ToString(),
				"FwUpdateControl", TraceEventType.Information.ToString(),
				"   "));
			fwUpdateTraceFile.WriteLine(string.Format(
				"{0};{1};{2};{3};    {4}", dtNow.Ticks, dtNow.ToString(),
				"FwUpdateControl", TraceEventType.Information.ToString(),
				"*****************************************"));
			fwUpdateTraceFile.WriteLine(string.Format(
				"{0};{1};{2};{3};    {4}", dtNow.Ticks, dtNow.ToString(),
				"FwUpdateControl", TraceEventType.Information.ToString(),
				"***** TRACE START ***** TRACE START *****"));
			fwUpdateTraceFile.WriteLine(string.Format(
				"{0};{1};{2};{3};    {4}", dtNow.Ticks, dtNow.ToString(),
				"FwUpdateControl", TraceEventType.Information.ToString(),
				"*****************************************"));
			fwUpdateTraceFile.WriteLine(string.Format(
				"{0};{1};{2};{3};    {4}", dtNow.Ticks, dtNow.ToString(),
				"FwUpdateControl", TraceEventType.Information.ToString(),
				"   "));
			fwUpdateTraceFile.WriteLine(string.Format(
				"{0};{1};{2};{3};    {4}", dtNow.Ticks, dtNow.ToString(),
				"FwUpdateControl", TraceEventType.Information.ToString(),
				string.Format("LA Version: {0}", AppSet.Settings.AppVersion)));

			return fwUpdateTraceFile;
		}
	}
}
