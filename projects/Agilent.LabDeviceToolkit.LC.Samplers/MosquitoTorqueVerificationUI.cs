/*
 * Control that runs a torque measurement on a module, shows the readings in a read-only grid and
 * records them as test results. On UI initialization it sets up the grid and switches the cooler
 * off if it was on. It then reads the board and vial temperatures and shows a hint when they fall
 * outside 16 to 30 °C. The start button switches between starting and aborting by swapping its
 * click handlers. When the measurement finishes, the control refills the data set, colours the
 * values against their limits, reads the temperatures again and rewrites the result table.
 * CanClose blocks closing while a measurement is running and turns the cooler back on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	/// <summary>
	/// Provides the UI for the "Mosquito_LC.MosquitoTorqueVerification" tool.
	/// </summary>
	public partial class MosquitoTorqueVerificationUI : 
		LCCustomUIBase,
		ITestClosing,
		Windows.Forms.VisualStyles.ILdtVisualStyleSupport
	{
		/// <summary>
		/// The minimum factory service level of the instrument to wich the
		/// torque limits become visible.
		/// </summary>
		private const int minLimitsVisibleLevel = 30;
		/// <summary>
		/// The minimum accepted recommended temperature.
		/// </summary>
		private const float minTemperature = 16f;
		/// <summary>
		/// The maximum accepted recommended temperature.
		/// </summary>
		private const float maxTemperature = 30f;

		/// <summary>
		/// Stays null until UIInitialized runs, which is why CanClose and UIReleasing check it for
		/// null.
		/// </summary>
		private MosquitoTransportTorqueValues torqueValues;
		private MosquitoTorqueValuesDataSet dataSet;
		private DateTime testStartTime;
		private bool showLimits;
		/// <summary>
		/// Set to true only when this control switched the thermostat power from 1 to 0. CanClose
		/// uses it to turn the power back on.
		/// </summary>
		private bool hasTurnedOffCooler;

		#region contructor and ui load and initialization

		/// <summary>
		/// Initializes a new instance of the MosquitoTorqueVerificationUI class.
		/// </summary>
		public MosquitoTorqueVerificationUI()
		{
			InitializeComponent();

			testStartTime = DateTime.Now;
			torqueValues = null;
			showLimits = false;
			hasTurnedOffCooler = false;
			dataSet = new MosquitoTorqueValuesDataSet();
			UIInitialized += (a, b) =>
				{
					// Must be set before InitializeGridView chooses the visible columns and before
					// CreateTestResultValues copies only those columns.
					showLimits = Test.CurrentProductLevel >= minLimitsVisibleLevel;
					HasTestResult = true;
					InitializeGridView();
					EnsureThatTestResultBlockExists();
					// Runs before any measurement, so the result block already holds the table
					// headers, with no rows, before Start is pressed.
					CreateTestResultValues();

					// The cooler is switched off before the temperatures are read, so the
					// before-measurement readings are taken with the cooler already off.
					hasTurnedOffCooler = TurnOffCooler();
					temperatureRangeLabel.Text = string.Format(Strings.FormatValueWithDegreeCelsiusMinMax, minTemperature, maxTemperature);
					// Both readings are also stored as result values. The vial reading is NaN when
					// the module has no thermostat option or the command is rejected, and in that
					// case the board temperature is shown instead.
					float boardTemp = ReadBoardTemperatureValue("BoardTemperatureBeforeMeasurement");
					float vialTemp = ReadVialTemperatureValue("VialTemperatureBeforeMeasurement");

					if (float.IsNaN(vialTemp))
					{
						recommendedTemperatureHeaderLabel.Text = Strings.MosquitoTorqueRecommendedEnvTemp;
						temperatureHeaderLabel.Text = Strings.MosquitoTorqueCurrentEnvTemp;
						temperatureLabel.Text = string.Format(Strings.FormatValueWithDegreeCelsius, boardTemp);
						// With a board temperature of 14.5 the hint is shown, because 14.5 is
						// below 16. At 25 it is hidden. A NaN reading makes both comparisons
						// false, so the hint stays hidden.
						hintPanel.Visible = boardTemp < minTemperature || boardTemp > maxTemperature;
					}
					else
					{
						recommendedTemperatureHeaderLabel.Text = Strings.MosquitoTorqueRecommendedVialTemp;
						temperatureHeaderLabel.Text = Strings.MosquitoTorqueCurrentVialTemp;
						temperatureLabel.Text = string.Format(Strings.FormatValueWithDegreeCelsius, vialTemp);
						hintPanel.Visible = vialTemp < minTemperature || vialTemp > maxTemperature;
					}

					torqueValues = new MosquitoTransportTorqueValues(Instrument.DeviceDriver, ModuleUnderTest);
					torqueValues.ReadValuesFinished += torqueValues_ReadValuesFinished;
					// The state text is set through Invoke so that the label changes on the UI
					// thread. The update is skipped when the handle does not exist yet or the
					// control has been disposed.
					torqueValues.StateChanged += (j, k) =>
						{
							if (IsHandleCreated && !IsDisposed)
							{
								Invoke(new MethodInvoker(() =>
									{
										statusLabel.Text = string.IsNullOrEmpty(torqueValues.State) ? string.Empty : string.Format(Strings.CurrentStep, torqueValues.State);
									}));
							}
						};

					MosquitoDevice device = new MosquitoDevice(Instrument.DeviceDriver, ModuleUnderTest);
					statusBox.DeviceDriver = Instrument.DeviceDriver;
					statusBox.Module = ModuleUnderTest;

					if (device.HasInternalError())
					{
						statusBox.BackColor = Color.Red;
						statusBox.Text = Strings.StatusInternalError;
					}

					startButton.Enabled = true;

					if (hasTurnedOffCooler)
					{
						MessageBox.Show(this, Strings.MosquitoTorqueCoolerTurnedOff, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
				};
			UIReleasing += (a, b) =>
				{
					if (torqueValues != null)
					{
						// Stops a running read when the control is released.
						torqueValues.AbortReadValues();
					}
				};
			// Only the start handler is attached here. Later the start and abort handlers replace
			// each other, so only one of them is attached at a time.
			startButton.Click += startButton_Click;
		}

		#endregion

		#region control user notification

		/// <summary>
		/// Raumt der Testsuite die Mglichkeit ein, den Nutzer zu fragen, ob das GUI geschlossen werden darf.
		/// </summary>
		/// <returns>False: Das GUI darf nicht geschlossen werden.
		/// True: GUI darf geschlossen werden.</returns>
		public bool CanClose()
		{
			// The measurement counts as running when it has state text, has not been aborted and
			// has no error message, and in that case closing is refused.
			if (torqueValues != null && !string.IsNullOrEmpty(torqueValues.State) && !torqueValues.IsAborted && string.IsNullOrEmpty(torqueValues.LastErrorMessage))
			{
				MessageBox.Show(this, Strings.TaskListUICantCloseNow, Test.TestXML.NameForLocalizedUI, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}

			if (hasTurnedOffCooler)
			{
				// The result of TurnOnCooler is not checked, so the close goes ahead either way.
				TurnOnCooler();
			}

			return true;
		}

		#endregion

		#region read torque values measurement

		/// <summary>
		/// ReadValuesFinished is called when the measurement has finished.
		/// </summary>
		/// <param name="sender">The instance of type MosquitoTransportTorqueValues that published this event.</param>
		/// <param name="e">Additional information about the event.</param>
		private void torqueValues_ReadValuesFinished(object sender, EventArgs e)
		{
			// When raised off the UI thread, the method calls itself again on the UI thread. If
			// the handle does not exist or the control is disposed, the results are not applied.
			if (InvokeRequired)
			{
				if (IsHandleCreated && !IsDisposed)
				{
					Invoke(new MethodInvoker(() => { torqueValues_ReadValuesFinished(sender, e); }));
				}

				return;
			}

			startButton.Enabled = true;
			// Together with the re-subscription at the end, this returns the button to its start
			// state, the reverse of startButton_Click.
			startButton.Click -= abortButton_Click;

			// If the measurement object is not valid, the table ends up empty and so does the
			// grid.
			dataSet.ApplyTorqueValues(torqueValues);

			// Runs after the table has been refilled, so the colouring applies to the bound rows
			// that now hold the new data.
			EvaluateData();
			ReadBoardTemperatureValue("BoardTemperatureAfterMeasurement");
			ReadVialTemperatureValue("VialTemperatureAfterMeasurement");
			CreateTestResultValues();

			if (this.torqueValues.IsAborted)
			{
				statusLabel.Text = Strings.Aborted;
			}
			else
			{
				// An error code above 0 shows the message together with its code. A code of -1
				// shows the message and turns the status box red as an internal error. Any other
				// code clears the status text.
				if (torqueValues.LastErrorCodeNumber > 0)
				{
					statusLabel.Text = string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.StatusErrorWithMessageAndErrorCode, torqueValues.LastErrorMessage, torqueValues.LastErrorCodeNumber.ToString());
				}
				else if (torqueValues.LastErrorCodeNumber == -1)
				{
					statusLabel.Text = torqueValues.LastErrorMessage;
					statusBox.BackColor = Color.Red;
					statusBox.Text = Strings.StatusInternalError;
				}
				else
				{
					statusLabel.Text = string.Empty;
				}
			}

			startButton.Text = Strings.Start;
			startButton.Click += startButton_Click;
		}

		/// <summary>
		/// Is called when the start button is pressed.
		/// </summary>
		/// <param name="sender">The instance of type Button that published this event.</param>
		/// <param name="e">Additional information about the event.</param>
		private void startButton_Click(object sender, EventArgs e)
		{
			// The start handler is removed before the abort handler is added, so the next click
			// aborts instead of starting a second read.
			startButton.Click -= startButton_Click;
			startButton.Text = Strings.Abort;
			startButton.Click += this.abortButton_Click;
			statusLabel.Text = Strings.Processing;

			torqueValues.StartReadValues();
		}

		/// <summary>
		/// Is called when the abort button is pressed.
		/// </summary>
		/// <param name="sender">The instance of type Button that published this event.</param>
		/// <param name="e">Additional information about the event.</param>
		private void abortButton_Click(object sender, EventArgs e)
		{
			// The button stays disabled until ReadValuesFinished enables it again, so a second
			// abort click cannot be sent.
			startButton.Enabled = false;
			torqueValues.AbortReadValues();
		}

		#endregion

		#region initialize, evaluate and apply datagridview

		/// <summary>
		/// Configures the grid view.
		/// </summary>
		private void InitializeGridView()
		{
			// This is necessary because the DataGridView sync the selection of row and
			// column headers and sets the selection.
			gridView.SelectionChanged += (a, b) =>
				{
					// Clears the selection whenever it changes, so no row or header ever appears
					// selected.
					gridView.ClearSelection();
				};

			DataTable dt = dataSet.TorqueValues;
			gridView.DataSource = dt;
			// The columns are rebuilt by hand for every table column. The limit columns are hidden
			// but still exist, so EvaluateData can read them by name.
			gridView.Columns.Clear();
			List<string> visibleColumnNames = showLimits
				? new List<string>(new string[] { "Axis", "Direction", "Value", "RecommendedValueRange" })
				: new List<string>(new string[] { "Axis", "Direction", "Value" });

			foreach (DataColumn dc in dt.Columns)
			{
				if (!gridView.Columns.Contains(dc.ColumnName))
				{
					DataGridViewColumn column = new DataGridViewTextBoxColumn();
					// Without showLimits only Axis, Direction and Value are visible. Name,
					// RecommendedValueRange and both factory limit columns are hidden.
					column.Visible = visibleColumnNames.Contains(dc.ColumnName);
					column.Name = dc.ColumnName;
					column.HeaderText = dc.Caption;
					column.DataPropertyName = dc.ColumnName;
					column.SortMode = DataGridViewColumnSortMode.NotSortable;
					gridView.Columns.Add(column);
				}
			}
		}

		/// <summary>
		/// Evaluates the values in the grid view.
		/// </summary>
		private void EvaluateData()
		{
			gridView.ClearSelection();

			// evaluate values
			foreach (DataGridViewRow r in gridView.Rows)
			{
				foreach (DataGridViewCell c in r.Cells)
				{
					c.Style.BackColor = Color.White;
				}

				if (!showLimits)
				{
					return;
				}

				int value;
				int lowerLimit;
				int upperLimit;

				// Convert.ToInt32 accepts the leading space that AddOrSetValue adds, so " 12"
				// reads as 12. With limits 20 to 120, a value of 130 turns light yellow and 50
				// turns light green.
				value = Convert.ToInt32(r.Cells["Value"].Value);
				lowerLimit = Convert.ToInt32(r.Cells["FactoryLowerLimit"].Value);
				upperLimit = Convert.ToInt32(r.Cells["FactoryUpperLimit"].Value);

				if (value < lowerLimit || value > upperLimit)
				{
					r.Cells["Value"].Style.BackColor = Color.LightYellow;

				}
				else
				{
					r.Cells["Value"].Style.BackColor = Color.LightGreen;
				}
			}
		}

		#endregion

		#region apply test results

		/// <summary>
		/// Applies results to LDT.
		/// </summary>
		private void CreateTestResultValues()
		{
			Xml.TESTSTATUS testState = Xml.TESTSTATUS.NotSet;
			Xml.TABLE table = null;
			List<string> columnHeaders = new List<string>();

			foreach (DataGridViewColumn col in gridView.Columns)
			{
				if (col.Visible)
				{
					columnHeaders.Add(col.HeaderText);
				}
			}

			// The header list holds only the header texts of the visible columns, in grid order.
			table = AddOrGetResultTable(Strings.TorqueValuesTableName, columnHeaders, Xml.DISPLAYLEVEL.Standard);

			// Clear all rows from the table.
			table.ROWS = new Xml.ROW[0];

			// Applies values of the grid view.
			List<string> values = new List<string>();

			// Each row adds only its visible cells, so its values line up with the headers of the
			// visible columns.
			foreach (DataGridViewRow r in gridView.Rows)
			{
				values.Clear();

				foreach (DataGridViewCell c in r.Cells)
				{
					if (gridView.Columns[c.ColumnIndex].Visible)
					{
						values.Add(Convert.ToString(c.Value));
					}
				}

				AddResultTableRow(table, values.ToArray());
			}

			if (torqueValues != null)
			{
				if (torqueValues.IsAborted == true)
				{
					Test.TestResult.SET_COMMENT = Strings.Aborted;
				}
				else
				{
					Test.TestResult.SET_COMMENT = statusLabel.Text;
				}
			}

			// testState is never changed from NotSet, so the torque limits do not decide a pass or
			// fail status here.
			Test.TestResult.SET_TESTSTATUS = testState;
			Test.TestResult.SET_STARTTIME = testStartTime;
			// The stop time is stamped on every call, so after a measurement it records when the
			// results were applied.
			Test.TestResult.SET_STOPTIME = DateTime.Now;

			UpdateLRSFile();
		}

		private bool TurnOffCooler()
		{
			// Abort if no instrument or no module.
			if (Instrument == null || ModuleUnderTest == null)
			{
				return false;
			}

			// Abort if not option.
			if (!ModuleUnderTest.ModuleOptions.Contains("THERMOSTAT") && !ModuleUnderTest.ModuleOptions.Contains("HEATED_THERMOSTAT"))
			{
				return false;
			}

			// The power is switched off only when the query is accepted and the reply is exactly
			// "1". The method returns true only if the off command is accepted, so CanClose
			// restores only a change that this control made.
			LCReplyData rd = Instrument.SendCommand(ModuleUnderTest, "THRM:PWR?");

			if (rd.IsAcceptedCommand && rd.Reply == "1")
			{
				rd = Instrument.SendCommand(ModuleUnderTest, "THRM:PWR 0");
				return rd.IsAcceptedCommand;
			}

			return false;
		}

		private bool TurnOnCooler()
		{
			// Abort if no instrument or no module.
			if (Instrument == null || ModuleUnderTest == null)
			{
				return false;
			}

			// Abort if not option.
			if (!ModuleUnderTest.ModuleOptions.Contains("THERMOSTAT") && !ModuleUnderTest.ModuleOptions.Contains("HEATED_THERMOSTAT"))
			{
				return false;
			}

			LCReplyData rd = Instrument.SendCommand(ModuleUnderTest, "THRM:PWR 1");
			return rd.IsAcceptedCommand;
		}

		private float ReadTemperatureValue(string command, string resultValueName)
		{
			// Abort if no instrument or no module.
			if (Instrument == null || ModuleUnderTest == null)
			{
				return float.NaN;
			}

			LCReplyData rd = Instrument.SendCommand(ModuleUnderTest, command);

			if (rd.IsAcceptedCommand)
			{
				float temperature;

				// Parsing uses the invariant culture, so a reply with a decimal point is read
				// correctly whatever the UI locale.
				if (float.TryParse(rd.Reply, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out temperature))
				{
					// When no resource exists for the key, the key itself is used as both the
					// localized and the invariant name.
					string localizedName = Strings.ResourceManager.GetString(resultValueName, System.Globalization.CultureInfo.CurrentUICulture);
					string invariantName = Strings.ResourceManager.GetString(resultValueName, System.Globalization.CultureInfo.InvariantCulture);

					if (string.IsNullOrEmpty(localizedName))
					{
						localizedName = resultValueName;
					}

					if (string.IsNullOrEmpty(invariantName))
					{
						invariantName = resultValueName;
					}

					// The stored value always has two decimals in invariant form, so 23.456
					// becomes "23.46". The localized copy uses the current culture, for example
					// "23,46".
					Xml.NAMEDVALUE result = AddOrSetResultValue(localizedName, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.00}", temperature), Strings.UnitDegreeCelsius, true);

					if (result != null)
					{
						result.MIN_VISIBILITY_LEVEL = (int)Xml.DISPLAYLEVEL.Advanced;
						result.MIN_VISIBILITY_LEVELSpecified = true;
						result.NAME_LOCALIZED = localizedName;
						result.SET_NAME = invariantName;
						result.NAMEDVALUE_VALUE_LOCALIZED = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:0.00}", temperature);
					}
				}

				return temperature;
			}
			
			return float.NaN;
		}

		private float ReadBoardTemperatureValue(string resultValueName)
		{
			return ReadTemperatureValue("ACT:BTMP?", resultValueName);
		}

		private float ReadVialTemperatureValue(string resultValueName)
		{
			// The vial temperature is read only on modules with a thermostat option. In every
			// other case the method returns NaN, and the initialization then shows the board
			// temperature instead.
			if (Instrument == null || ModuleUnderTest == null)
			{
				return float.NaN;
			}

			// Abort if not option.
			if (!ModuleUnderTest.ModuleOptions.Contains("THERMOSTAT") && !ModuleUnderTest.ModuleOptions.Contains("HEATED_THERMOSTAT"))
			{
				return float.NaN;
			}

			return ReadTemperatureValue("ACT:VTEMP?", resultValueName);
		}

		#endregion

		#region implement ILdtVisualStyleSupport

		/// <summary>
		/// Applies the passed visual style to the UI.
		/// </summary>
		/// <param name="visualStyle">The new visual style to apply.</param>
		public void ApplyVisualStyle(Windows.Forms.VisualStyles.LdtVisualStyle visualStyle)
		{
			mVisualStyle = visualStyle;

			if (mVisualStyle != null)
			{
				mVisualStyle.ApplyVisualStyle(this);

				// These colours are set after the style is applied, so they replace whatever the
				// style gave these labels. The hint labels take the hint panel's background, and
				// the temperature stays blue.
				hintLabel.BackColor = hintPanel.BackColor;
				temperatureHeaderLabel.BackColor = hintPanel.BackColor;
				recommendedTemperatureHeaderLabel.BackColor = hintPanel.BackColor;
				temperatureLabel.BackColor = hintPanel.BackColor;
				temperatureLabel.ForeColor = Color.Blue;
				temperatureRangeLabel.BackColor = hintPanel.BackColor;
			}
		}

		#endregion
	}
}
