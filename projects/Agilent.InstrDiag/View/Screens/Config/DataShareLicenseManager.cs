/*
 * Shows the devices tracked by the data-sharing controller in a grid and lets the user license or
 * release each one through its checkbox. Loading runs on a background task and marshals every
 * control change back with Invoke. Checkbox edits are committed on mouse-up so that
 * CellValueChanged writes the new status right away. Licensing is refused when the used tokens
 * would exceed the allowance. ConvertToDataTable turns any sequence into a DataTable, one column
 * per property.
 */
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.DBData;
using Agilent.InstrDiag.UIShared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Agilent.InstrDiag.View.Screens.Config
{
	using Strings = Agilent.InstrDiag.Resources.Strings;
	public partial class DataShareLicenseManager : UserControl
	{
		/// <summary>
		/// Filled by the load task and read by the grid handlers; null until loading finishes.
		/// </summary>
		List<Device> modules;

		// Stores our Datatable
		DataTable table = new DataTable();

		public DataShareLicenseManager()
		{
			InitializeComponent();

			this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
		}

		private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if (modules != null)
			{
				// Column 0 holds the device Id, which is used to find the matching device.
				if (e.RowIndex >= modules.Count)
					return;

				var id = (int)dataGridView.Rows[e.RowIndex].Cells[0].Value;
				var m = modules.Find(el => el.Id == id);

				if (m == null)
					return;

				// Only licensed_blocking rows get a colour; all other statuses keep the default
				// style.
				switch (m.LicenseStatus)
				{
					case DeviceLicenseStatus.licensed_blocking:
						e.CellStyle.BackColor = AgilentCIColor.LightPurple;
						break;
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			Task.Factory.StartNew(() =>
			{
				try
				{
					// When offline, a message label is added, and the finally block still hides
					// the loading icon.
					if (!DataSharingController.Instance.DataShareOnline)
					{
						this.Invoke(new Action(() =>
						{
							this.Controls.Add(new Label()
							{
								Text = "Can´t reach Datashare, please ensure you are connected to it!",
								AutoSize = true,
								Location = new Point(20, 20)
							});
						}));
						return;
					}

					modules = DataSharingController.Instance.ModuleTrackingDB.All.ToList();

					this.Invoke(new Action(() =>
					{
						foreach (Device m in modules)
						{
							// Values follow the column order set up in the designer; the checkbox
							// is ticked only for status licensed.
							dataGridView.Rows.Add(
								m.Id,
								m.LicenseStatus == DeviceLicenseStatus.licensed,
								m.AddonType,
								m.DeviceType,
								m.DeviceSerial,
								m.LastUpdateUTC.ToLocalTime(),
								m.LastUploaderHostname
								);
						}
					}));
				}
				catch (Exception) { }
				finally
				{
					try
					{
						this.Invoke(new Action(() =>
						{
							loadingIcon.Visible = false;
						}));
					}
					catch (Exception) { }
				}
			});
		}

		private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (dataGridView.Columns[e.ColumnIndex].Name == licensed.Name)
			{
				if (e.RowIndex < 0 || e.ColumnIndex < 0)
					return;

				var id = (int)dataGridView.Rows[e.RowIndex].Cells[0].Value;
				var m = modules.Find(el => el.Id == id);

				if (m == null)
					return;

				var newValue = (bool)dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;

				// Unticking sets the device to licensed_bonded rather than removing it.
				if (!newValue)
				{
					DataSharingController.Instance.ModuleTrackingDB.SetStatus(
						m.AddonType,
						m.DeviceType,
						m.DeviceSerial,
						DeviceLicenseStatus.licensed_bonded);
				}
				else
				{
					var totalNumberOfAvailableToken = DataSharingController.Instance.LicenseStorage.TotalAllowances;
					var currentlyUsedTokens = DataSharingController.Instance.ModuleTrackingDB.ManagedCount;

					// Needs a free token: with 5 allowed and 5 used, 5 < 6 blocks the change; with
					// 4 used, it proceeds.
					if (totalNumberOfAvailableToken < currentlyUsedTokens + 1)
					{
                        dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = false;
                        
                        MessageBox.Show(string.Format(Agilent.InstrDiag.Resources.Strings.ManageSharedLicensedLicenseCountExceeded, currentlyUsedTokens, totalNumberOfAvailableToken), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return;
					}

					DataSharingController.Instance.ModuleTrackingDB.SetStatus(
						m.AddonType,
						m.DeviceType,
						m.DeviceSerial,
						DeviceLicenseStatus.licensed);
				}
			}
		}

		private void dataGridView_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.ColumnIndex == licensed.Index)
			{
				if (e.RowIndex == -1)
					return;

				// Commits the checkbox edit at once, so CellValueChanged runs on the click instead
				// of when the cell loses focus.
				dataGridView.EndEdit();
			}
		}
	}

	/// <summary>
	/// The constructor ignores its data; ContainsListCollection returns true and GetList throws
	/// NotSupportedException.
	/// </summary>
	public class ModuleTrackingDataViewAdapter : IListSource
	{
		public ModuleTrackingDataViewAdapter(IEnumerable<Device> data)
		{

		}

		public bool ContainsListCollection
		{
			get { return true; }
		}

		public System.Collections.IList GetList()
		{
			throw new NotSupportedException();
		}
	}

	public static class DTExtensions
	{
		/// <summary>
		/// Columns come from the properties of the first item, with nullable types unwrapped. An
		/// empty sequence gives a table with no columns and no rows.
		/// </summary>
		public static DataTable ConvertToDataTable<T>(this IEnumerable<T> data)
		{
			List<object> l_Items = data.Cast<Object>().ToList();

			PropertyDescriptorCollection properties = null;

			DataTable table = new DataTable();

			if (l_Items != null && l_Items.Count > 0)
			{
				properties = TypeDescriptor.GetProperties(l_Items[0]);

				for (int i = 0; i < properties.Count; i++)
				{
					PropertyDescriptor prop = properties[i];
					table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
				}
			}

			// For each PropertyInfo in properties, add
			// the property type to datatable.

			if (properties != null)
			{
				// Now work on rows.
				object[] values = new object[properties.Count];

				foreach (T item in data)
				{
					for (int i = 0; i < values.Length; i++)
					{
						// Null property values are stored as DBNull, which is what DataTable uses
						// for missing values.
						values[i] = properties[i].GetValue(item) ?? DBNull.Value;
					}

					// Finally add value to datatable.
					table.Rows.Add(values);
				}
			}

			return table;
		}
	}
}
