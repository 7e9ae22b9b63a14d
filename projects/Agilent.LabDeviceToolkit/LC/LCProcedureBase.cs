using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Xml;
using MathNet.Numerics.LinearAlgebra;

namespace Agilent.LabDeviceToolkit.LC
{
	/// <summary>
	/// Base class for LC Procedure
	/// </summary>
	public class LCProcedureBase : LCBase
	{
		private string m_testSetResource;

		public LCProcedureBase()
		{
			// Only errors and warnings are traced unless a caller raises the level.
			EPTrace.EPTraceLevel = EPTraceLevels.Error | EPTraceLevels.Warning;
		}

		/// <summary>
		/// the script of the test set
		/// !!this property is valid only in a procedure!!
		/// </summary>
		protected internal string TestSetResource
		{
			set
			{
				m_testSetResource = value;
			}
			get
			{
				return m_testSetResource;
			}
		}

		/// <summary>
		/// gets the procedure execution step
		/// </summary>
		protected internal STEP[] ProcSteps
		{
			// Null when no procedure is loaded.
			get
			{
				if (this.Procedure != null)
				{
					return this.Procedure.Steps;
				}
				return null;
			}
		}

		/// <summary>
		/// gets the current procedure execution step index
		/// </summary>
		protected internal int CurrentProcStepIndex
		{
			get
			{
				if (this.Procedure != null)
				{
					return this.Procedure.CurrentStepIndex;
				}
				// -1 means no procedure is loaded.
				return -1;
			}
		}

		/// <summary>
		/// Order matters here. Tracing starts first so later steps are logged, and the script is
		/// copied before the base call so that the base sees the replaced values, limits and
		/// procedure.
		/// </summary>
		protected override void Automation_InitializingInternal(object sender, System.EventArgs e)
		{
			StartTracingToFile(); // Start the tracing to a file
			EPTrace.EventHandler(EPEvent.Automation);

			// Without TestXML and a script, the existing procedure is left unchanged.
			if (this.TestXML != null && this.m_testSetResource != null)
			{
				this.CopyProcedureFromTestSetResource();
			}
			base.Automation_InitializingInternal(sender, e);
		}

		private void StartTracingToFile()
		{
			// Name pattern is "<Name> (LCProcedureBase) yyyy-MM-dd_HH-mm-ss.fff.log". The
			// invariant culture keeps the digits and separators the same on every machine.
			string strTraceFileName = Name + " (LCProcedureBase) " + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss.fff", System.Globalization.CultureInfo.InvariantCulture) + ".log";


			// Slashes become "-", so the name never contains a backslash and the log directory is
			// always put in front. Characters not listed here, such as ':', are kept.
			strTraceFileName = strTraceFileName.Replace(@"\", "-");
			strTraceFileName = strTraceFileName.Replace("/", "-");
			strTraceFileName = strTraceFileName.Replace(">", "_");
			strTraceFileName = strTraceFileName.Replace("<", "_");
			strTraceFileName = strTraceFileName.Replace("?", "_");
			strTraceFileName = strTraceFileName.Replace("*", "_");
			strTraceFileName = strTraceFileName.Replace("|", "_");

			if (!strTraceFileName.Contains(@"\"))
				strTraceFileName = AutomationControl.LogDirectory.FullName + @"\" + strTraceFileName;
			// Opens in append mode, so a repeated name adds to the existing file. The writer
			// becomes the shared trace target.
			EPTrace.TraceStream = new System.IO.StreamWriter(strTraceFileName, true);
		}

		/// <summary>
		/// copies the procedure from the value of the property ITestAutomationToolkit.TestSetResource to the ITestAutomationToolkit.TestXML
		/// </summary>
		private void CopyProcedureFromTestSetResource()
		{
			// check out if there is STEP in the script
			TEST theTEST = this.GetTestXmlFromTestSetResource();
			if (theTEST != null)
			{
				// copy the VALUE
				VALUE[] valuesTmp = theTEST.VALUES;
				if (valuesTmp != null)
				{
					this.TestXML.VALUES = valuesTmp;
				}
				LIMITS limitsTmp = theTEST.LIMITS;
				if (limitsTmp != null)
				{
					this.TestXML.LIMITS = limitsTmp;
				}
				STEP[] elementTmp = theTEST.PROCEDURE;
				if (elementTmp != null)
				{
					this.TestXML.PROCEDURE = elementTmp;
					// A new TestProcedure is built only when steps were found, so Procedure is
					// replaced together with PROCEDURE.
					this.Procedure = new TestProcedure(elementTmp);
				}
			}
		}

		/// <summary>
		/// gets the PROCEDURE script of the specified TEST
		/// </summary>
		/// <returns></returns>
		private TEST GetTestXmlFromTestSetResource()
		{
			TESTSET testSet = null;
			StringReader strReader = new StringReader(m_testSetResource);
			// Any parse failure returns null, which makes the caller keep the current test.
			try
			{
				testSet = (TESTSET)new System.Xml.Serialization.XmlSerializer(typeof(TESTSET)).Deserialize(strReader);
			}
			catch
			{
				return null; // back to Nothing
			}
			if (testSet.Items != null)
			{
				// A single item is used without checking its ID or NAME. It comes back null when
				// that item isn't a TEST.
				if (testSet.Items.Length == 1)
				{
					TEST test = testSet.Items[0] as TEST;
					return test; // back to TEST
				}
				else
				{
					// With several items, the first TEST in script order whose ID, or failing that
					// whose NAME, equals TestXML's is used. An ID match on any item wins over a
					// NAME match on another.
					TEST nameMatch = null;
					for (int i = 0; i < testSet.Items.Length; i++)
					{
						TEST test = testSet.Items[i] as TEST;
						if (test != null)
						{
							// try to find out based on ID first
							if (test.ID == this.TestXML.ID)
							{
								return test; // back to TEST
							}
							else if (nameMatch == null && test.NAME == this.TestXML.NAME)
							{
								nameMatch = test;
							}
						}
					}
					if (nameMatch != null)
					{
						return nameMatch; // back to TEST
					}
				}
			}
			return null; // back to Nothing
		}
	}

}
