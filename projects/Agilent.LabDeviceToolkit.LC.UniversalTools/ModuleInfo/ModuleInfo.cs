using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.Text.RegularExpressions;
using Agilent.LabDeviceToolkit.Data;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Xml;


namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ModuleInfo
	{
		/// <summary>
		/// The code for the ModuleInfo custom test procedure.
		/// </summary>
		internal class ModuleInfo : LCEnhancedTestProcedure
		{
#region Constructors
#endregion
#region Public methods
			/// <summary>
			/// References the Module Info resource
			/// </summary>
			/// <value>The resource manager</value>
			protected override ResourceManager EmbeddedResources
			{
				get
				{
					return ModuleInfoRes.ResourceManager;
				}
			}
			/// <summary>
			/// Returns the resource manager Strings.
			/// </summary>
			protected override System.Collections.ObjectModel.Collection<ResourceManager> ResourceStringManagers
			{
				get
				{
					System.Collections.ObjectModel.Collection<ResourceManager> rsm = base.ResourceStringManagers;
					// Strings is inserted ahead of every manager the base class supplies.
					rsm.Insert(0, Strings.ResourceManager);
					return rsm;
				}
			}

			#region Basic Test
			/// <summary>
			/// Validates the module based on valid modules, and (if provided) the inverse of validation.
			/// </summary>
			/// <param name="value">test result value</param>
			/// <param name="validModules">regular expression comparison string for module names</param>
			/// <param name="inverse">whether or not the logic should be inversed</param>
			public void ValidateModule(DataResultValue value, string validModules, string inverse)
			{
				//NOTE: this is an attempt at generalizing a module test with inverse capabilities
				//(example one would test a module only if its not a specific type)
				//validity defaults to false
				Regex reValid = new Regex(validModules);
				// The pattern may match anywhere in the module type unless it is anchored. A null
				// or malformed validModules makes the Regex constructor throw.
				bool isValid = reValid.IsMatch(ModuleUnderTest.ModuleType);

				//if the module doesn't match any specific condition then we perform some more checks
				if (!isValid)
				{
					//determine the target based on getting the target from the module
					//if theres hasn't been one yet, create it
					if (String.IsNullOrEmpty(mTargetString))
					{
						// The target is queried at most once per instance. Later calls reuse the
						// cached reply or "Undefined".
						LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "TRGT?");
						//if the target cu is actually available
						if (reply.IsAcceptedCommand)
						{
							mTargetString = reply.Reply;
						}
						//if they send the target command and the module doesn't know what it means, thats if the 
						//module doesn't have a target cu.
						else
						{
							// A non-empty marker stops the query from being repeated and makes the
							// SLAVE and FUSION comparisons fail.
							mTargetString = "Undefined";
						}
					}

					//all these checks are based on a module not matching a condition
					isValid = reValid.IsMatch("Nucleus") & ModuleUnderTest.HasCU("RDSIGMON") & !mTargetString.Equals("SLAVE", StringComparison.InvariantCultureIgnoreCase);
					// Each family name is matched against the same pattern, so naming a family in
					// validModules opts it in. The non-short-circuit & still evaluates every
					// operand, including each HasCU query.
					isValid |= reValid.IsMatch("Fusion") & mTargetString.Equals("FUSION", StringComparison.InvariantCultureIgnoreCase);
					isValid |= reValid.IsMatch("Leonardo") & !ModuleUnderTest.HasCU("RDSIGMON");
					isValid |= reValid.IsMatch("CanSlaveLeo") & ModuleUnderTest.IsCANSlave;
					isValid |= reValid.IsMatch("CanSlaveNuc") & mTargetString.Equals("SLAVE", StringComparison.InvariantCultureIgnoreCase);
				}

				//inverse if necessary
				if (System.Convert.ToBoolean(inverse))
				{
					// Inversion happens before the resident-system check, so an active resident
					// system yields false even when inverse is "true".
					isValid = !isValid;
				}

				//if the resident system is active, the tests will never be valid
				if (ModuleUnderTest.IsResidentSystemActive)
				{
					isValid = false;
				}

				// Value is always 1. Only IsValid carries the outcome.
				value.Value = 1;
				value.IsValid = isValid;
			}
		#endregion

		#region Special Queries
			/// <summary>
			/// Looks up and populates the value Product Options
			/// </summary>
			public void OptionsRawLookup()
			{
				// The options entry is skipped only when ModuleOptions equals "Nucly" exactly,
				// compared case-sensitively.
				if (!ModuleUnderTest.ModuleOptions.Equals("Nucly"))
				{
					TestResult.NAMEDVALUES.Add(Strings.ModuleInfoRVProdOpt, ModuleUnderTest.ModuleOptions, "");
				}
			}

			/// <summary>
			/// Looks up and populates the NamedValues
			/// </summary>
			public void OptionsLookup()
			{
				string[] optionsDescriptions = this.Instrument.DeviceDriver.GetModuleConfigurationData(this.ModuleUnderTest, CultureInfo.CurrentUICulture);

				for (int i = 0; i < optionsDescriptions.Length; i++)
				{
					// The option number is 1-based. Three descriptions produce option indexes 1, 2
					// and 3.
					this.TestResult.NAMEDVALUES.Add(String.Format(Strings.ModuleInfoRVHWOpt, i+1), optionsDescriptions[i], "");
				}
			}

			/// <summary>
			/// Looks ups up the ERI class
			/// </summary>
			public void ERIClassLookup()
			{
				LCReplyData replyData = Instrument.SendCommand(this.ModuleUnderTest, "ERI:CLASS?");

				if (replyData.IsAcceptedCommand)
				{
					this.TestResult.NAMEDVALUES.Add(Strings.ModuleInfoERIClass, replyData.Reply, "");
				}
			}

			/// <summary>
			/// gets the various module serial numbers and/or board revisions for variable inclusion
			/// </summary>
			public String BoardRevision()
			{	
				if (this.ModuleUnderTest != null)
				{
					String hwDetails = "";

					// General board IDs go first, then specific ones, so the general fields always
					// lead the joined string.
					QueryBoardID(ref hwDetails, false);
					QueryBoardID(ref hwDetails, true);

					if (!String.IsNullOrEmpty(hwDetails))
					{
						return hwDetails;
					}
				}
				// This is returned when there is no module, or when neither query produced a TYPE,
				// SER or REV field.
				return Strings.ModuleInfoRVBoardRevError;
			}

			/// <summary>
			/// Queries the module clock and adds it next to the local time to the NamedValues
			/// </summary>
			public void QueryClock()
			{
				LCReplyData replyData = Instrument.SendCommand(this.ModuleUnderTest, "TIME?");

				if (replyData.IsAcceptedCommand)
				{
					// Argument 0 is the module clock and argument 1 is the local time at the
					// moment of the query.
					this.TestResult.NAMEDVALUES.Add(Strings.ModuleInfoClockTitle, String.Format(Strings.ModuleInfoClock, replyData.GetDateTimeParam(0), DateTime.Now), "");
				}
			}

			/// <summary>
			/// Queries the age of the pump drive(s)
			/// </summary>
			/// <param name="value">test result value</param>
			public void QueryPumpDriveAge(DataResultValue value)
			{
				// Only module types ending in "20A" are asked for the second drive, Motor3.
				bool hasSecondDrive = ModuleUnderTest.ModuleType.EndsWith("20A");
				LCReplyData replyData = Instrument.SendCommand(this.ModuleUnderTest, "TAG:GET? \"Motor0\",\"TI\"");

				if (replyData.IsAcceptedCommand)
				{
					int ageA = 0;
					int ageB = 0;
					// The cast applies before the division, so the integer result is truncated.
					// For example, 12345678.9 becomes 12345678 / 100000 = 123.
					ageA = (int)replyData.GetDoubleParam(3) / 100000;

					if (hasSecondDrive)
					{
						replyData = Instrument.SendCommand(this.ModuleUnderTest, "TAG:GET? \"Motor3\",\"TI\"");
						if (replyData.IsAcceptedCommand)
						{
							ageB = (int)replyData.GetDoubleParam(3) / 100000;
						}
					}

					// An age of 0 counts as no data. Without a drive A age, nothing is written
					// even if drive B reported one.
					if (ageB > 0 && ageA > 0)
					{
						value.ValueStr = "A: " + ageA.ToString() + ", B: " + ageB.ToString();
					}
					else if (ageA > 0)
					{
						if (hasSecondDrive)
						{
							value.ValueStr = "A: " + ageA.ToString();
						}
						else
						{
							// Single-drive modules get the bare number without the "A:" label.
							value.ValueStr = ageA.ToString();
						}
					}
				}
			}

			/// <summary>
			/// Queries for the board ID
			/// </summary>
			/// <param name="hwDetails">The hw details.</param>
			/// <param name="specific">if set to <c>true</c> [specific].</param>
			private void QueryBoardID(ref String hwDetails, Boolean specific)
			{
				// ~SBI? returns the specific board IDs and ~BID? returns the general ones.
				LCReplyData replyData = Instrument.SendCommand(this.ModuleUnderTest, specific ? "~SBI?" : "~BID?");

				if (replyData.IsAcceptedCommand)
				{
					string[] boardIds = replyData.Reply.Split(',');
					foreach (String id in boardIds)
					{
						String trimmedId = id.Trim();
						// Only comma-separated fields beginning with TYPE, SER or REV are kept.
						// The prefix test is case-sensitive.
						if (trimmedId.StartsWith("TYPE") || trimmedId.StartsWith("SER") || trimmedId.StartsWith("REV"))
						{
							//if another is already in the string, add a comma
							if (!String.IsNullOrEmpty(hwDetails))
							{
								hwDetails += ", ";
							}

							if (specific)
							{
								// The prefix is joined with no separator, so a field "REV..."
								// becomes "SpecificREV...".
								hwDetails += "Specific" + trimmedId;
							}
							else
							{
								hwDetails += trimmedId;
							}
						}
					}
				}
			}

			/// <summary>
			/// looks up the firmware error tables and the pump head exchange table strings from the culture specific resources
			/// </summary>
			public void FWErrorLookup()
			{
				// Each row is read at cells 1 and 2 for the error and the subsystem, and cell 3
				// receives the description. Every row therefore needs at least four cells.
				if (this.PluginData.Tables.Count > 0 && this.PluginData.Tables["DiagERR"] != null && this.PluginData.Tables["DiagERR"].TestXmlItem.ROWS != null)
				{
					string error;
					string subsystem;
					string description;
					for (int i = 0; i < this.PluginData.Tables["DiagERR"].TestXmlItem.ROWS.Length; i++)
					{
						error = this.PluginData.Tables["DiagERR"].TestXmlItem.ROWS[i].CELL[1].CELLVAL;
						subsystem = this.PluginData.Tables["DiagERR"].TestXmlItem.ROWS[i].CELL[2].CELLVAL;
						description = this.Instrument.LookupDescription(IxteVexDevDrv.LookupTypes.Events, error, subsystem);
						if (string.IsNullOrEmpty(description))
							description = Strings.ModuleInfoNoDescription;
						this.PluginData.Tables["DiagERR"].TestXmlItem.ROWS[i].CELL[3].SET_VALUE(description);
					}
				}
			}

			/// <summary>
			/// looks up the pump head exchange table strings from the culture specific resources
			/// </summary>
			public void PumpHeadExchangeLookup()
			{
				if (this.PluginData.Tables.Count > 0 && this.PluginData.Tables["DiagHCHG"] != null && this.PluginData.Tables["DiagHCHG"].TestXmlItem.ROWS != null)
				{
					string cellValue;
					string description;
					for (int i = 0; i < this.PluginData.Tables["DiagHCHG"].TestXmlItem.ROWS.Length; i++)
					{
						cellValue = this.PluginData.Tables["DiagHCHG"].TestXmlItem.ROWS[i].CELL[4].CELLVAL;
						// The resource key is "DiagHCHG" plus the trimmed cell text. When no
						// resource exists, the cell keeps its raw value. The cell is overwritten
						// in place, so a second run looks up the already translated text.
						description = Strings.ResourceManager.GetString("DiagHCHG" + cellValue.Trim());
						if (!string.IsNullOrEmpty(description))
						{
							this.PluginData.Tables["DiagHCHG"].TestXmlItem.ROWS[i].CELL[4].SET_VALUE(description);
						}
					}
				}
			}

			/// <summary>
			/// This method is used for the Log Book and for the Self Test panel.
			/// If you have a DiagDataLog and want to make your own additional table for it you need to add "["+ strBuffername +"] AS [" + value + "],"+ ' ' in addition to the normal statement.
			/// </summary>
			public void BufferDataAvailable(DataResultValue value, string strBuffername)
			{
				value.Value = 1;
				// Value is fixed at 1. Validity only says whether the named table exists and has
				// rows.
				value.IsValid = this.PluginData.Tables.Count > 0 && this.PluginData.Tables[strBuffername] != null && this.PluginData.Tables[strBuffername].TestXmlItem.ROWS != null;
			}

			#endregion
#endregion
#region Protected methods
#endregion
#region Private methods
			/// <summary>
			/// query the pump's nvram for the tuning device usage log.
			/// if the log exists, copy it into the signal provided
			/// </summary>
			/// <param name="signalLeft">left issue diagram signal container; can be null</param>
			/// <param name="signalRight">right issue diagram signal container; can be null</param>
			public void QueryTuningSignals(DataSignal signalLeft, DataSignal signalRight)
			{
				// Both containers are required. If either is null, nothing is queried or drawn.
				if (signalLeft == null || signalRight == null)
				{
					return;
				}

				// query left pump tuning buffer
				List<TuningData> listTuningValuesLeft = QueryTuningSignalFromPump("LTNG");

				// query right pump tuning buffer
				List<TuningData> listTuningValuesRight = QueryTuningSignalFromPump("RTNG");

				// The left buffer needs at least two points, because the timeline indexes its last
				// element and plots only lists longer than one. The right buffer may be null.
				if (listTuningValuesLeft == null || listTuningValuesLeft.Count < 2)
				{
					return;
				}

				// Gaps longer than 120 minutes are compressed. This call also mutates both lists.
				TuningTimeline.AddTuningDataToSignalPlots(listTuningValuesLeft, listTuningValuesRight, signalLeft, signalRight, true, 120);
			}

			/// <summary>
			/// queries a particular tuning buffer from the pump and returns the values in the buffer
			/// </summary>
			/// <param name="bufferID">tuning buffer to query</param>
			/// <returns>tuning buffer data sorted chronologically</returns>
			private List<TuningData> QueryTuningSignalFromPump(string bufferID)
			{
				// Firmware from 6.60 with the DI command unit is required. Otherwise null is
				// returned.
				if (ModuleUnderTest.IsFWRevisionAtLeast(6, 60) && ModuleUnderTest.HasCU("DI"))
				{
					LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "DIAG:LIST \"" + bufferID + "\"");
					if (reply.IsAcceptedCommand && reply.AdditionalLabDeviceData != null && reply.AdditionalLabDeviceData is Agilent.LabDeviceToolkit.IO.LCDiagData)
					{
						Agilent.LabDeviceToolkit.IO.LCDiagData diagData = (Agilent.LabDeviceToolkit.IO.LCDiagData)reply.AdditionalLabDeviceData;
						if (diagData.Data != null)
						{
							foreach (LCDiagDataRecord record in diagData.Data)
							{
								// Only the first record whose Item equals the buffer ID is used.
								// An empty record falls through to null.
								if (record.Item.Equals(bufferID) && record.Values.Count > 0)
								{
									List<TuningData> trend = new List<TuningData>();

									for(int i = 0; i < record.Values.Count; i++)
									{
										// The timestamp is parameter 0 plus parameter 1 in
										// milliseconds, and Y is parameter 2. Insert(0) reverses
										// the record order. TuningTimeline treats the last element
										// as the newest.
										trend.Insert(0, new TuningData(record.GetValueDateTimeParam(i, 0).AddMilliseconds(record.GetValueDoubleParam(i, 1)), record.GetValueDoubleParam(i, 2)));
									}

									return trend;
								}
							}
						}
					}
				}

				return null;
			}

			#region Member variables
			/// <summary>
			/// a private string of the conditions of the target on the module.
			/// </summary>
			private String mTargetString = String.Empty;
			#endregion
		
		#endregion
		}
	}
