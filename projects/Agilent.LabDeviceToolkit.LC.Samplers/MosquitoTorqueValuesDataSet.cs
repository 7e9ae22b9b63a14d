/*
 * Keeps one table of torque readings, with one row per named measurement, and builds that table in
 * the constructor. ApplyTorqueValues empties the table and, when it gets a valid measurement
 * object, adds eight rows through AddOrSetValue. AddOrSetValue finds a row by name or appends a
 * new one, then writes the display text for the value and the range along with the raw integer
 * limits. The text columns are for display, and the integer limit columns keep the limits in
 * numeric form for comparison.
 */
using System;
using System.Data;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	public class MosquitoTorqueValuesDataSet : DataSet
	{
		public MosquitoTorqueValuesDataSet()
		{
			CreateTables();
		}

		public DataTable TorqueValues
		{
			get
			{
				return Tables["TorqueValues"];
			}
		}

		public void AddOrSetValue(string name, string axis, string direction, int value, int factoryLowerLimit, int factoryUpperLimit)
		{
			DataTable t = TorqueValues;
			// Single quotes in the name are doubled so that a name with an apostrophe stays a
			// valid filter literal. A null name is searched as ''. If several rows share a name,
			// only the first one is updated.
			DataRow[] rows = t.DefaultView.Table.Select(string.Format("[Name]='{0}'", (name ?? string.Empty).Replace("'", "''")));
			DataRow r = null;

			if (rows != null && rows.Length > 0)
			{
				r = rows[0];
			}

			if (r == null)
			{
				r = t.NewRow();
				r["Name"] = name;
				r["Axis"] = axis;
				r["Direction"] = direction;
				t.Rows.Add(r);
			}

			// A non-negative value gets a leading space so that it lines up with negative values
			// in the text column: 12 becomes " 12" and -12 stays "-12".
			string strValue = value < 0 ? value.ToString() : " " + value.ToString();
			r["Value"] = strValue;
			// Each limit is left-padded to three characters, so limits 5 and 120 give "  5 ...
			// 120". Wider numbers are not cut.
			r["RecommendedValueRange"] = string.Format("{0} ... {1}", factoryLowerLimit.ToString().PadLeft(3, ' '), factoryUpperLimit.ToString().PadLeft(3, ' '));

			r["FactoryLowerLimit"] = factoryLowerLimit;
			r["FactoryUpperLimit"] = factoryUpperLimit;
		}

		public void ApplyTorqueValues(MosquitoTransportTorqueValues values)
		{
			// The table is cleared first, so a null or invalid measurement leaves it empty instead
			// of showing the previous rows.
			TorqueValues.Clear();

			if (values != null && values.IsValid)
			{
				// The name given to each row is the same key used to look up its limit, so every
				// row carries its own limits.
				MosquitoTransportTorqueValues.Limit limit = values.Limits["X1"];
				AddOrSetValue("X1", Strings.AlsTorqueTableValXAxis, Strings.AlsTorqueTableValDirRight, values.X1, limit.Lower, limit.Upper);

				limit = values.Limits["X2"];
				AddOrSetValue("X2", Strings.AlsTorqueTableValXAxis, Strings.AlsTorqueTableValDirLeft, values.X2, limit.Lower, limit.Upper);

				limit = values.Limits["Z1"];
				AddOrSetValue("Z1", Strings.AlsTorqueTableValZAxis, Strings.AlsTorqueTableValDirDown, values.Z1, limit.Lower, limit.Upper);

				limit = values.Limits["Z2"];
				AddOrSetValue("Z2", Strings.AlsTorqueTableValZAxis, Strings.AlsTorqueTableValDirUp, values.Z2, limit.Lower, limit.Upper);

				limit = values.Limits["Theta1"];
				AddOrSetValue("Theta1", Strings.AlsTorqueTableValTheta, Strings.AlsTorqueTableValDirClockwise, values.Theta1, limit.Lower, limit.Upper);

				limit = values.Limits["Theta2"];
				AddOrSetValue("Theta2", Strings.AlsTorqueTableValTheta, Strings.AlsTorqueTableValDirCounterCW, values.Theta2, limit.Lower, limit.Upper);

				limit = values.Limits["Gripper1"];
				AddOrSetValue("Gripper1", Strings.AlsTorqueTableValGripper, Strings.AlsTorqueTableValDirOpen, values.Gripper1, limit.Lower, limit.Upper);

				limit = values.Limits["Gripper2"];
				AddOrSetValue("Gripper2", Strings.AlsTorqueTableValGripper, Strings.AlsTorqueTableValDirClose, values.Gripper2, limit.Lower, limit.Upper);
			}
		}

		private void CreateTables()
		{
			// Because of this guard, a second call does not add a duplicate table.
			if (!Tables.Contains("TorqueValues"))
			{
				DataTable t = new DataTable("TorqueValues");
				DataColumn c = t.Columns.Add("Name", typeof(string));
				c.Caption = Strings.ValueName;
				c = t.Columns.Add("Axis", typeof(string));
				c.Caption = Strings.AlsTorqueTableColAxis;
				c = t.Columns.Add("Direction", typeof(string));
				c.Caption = Strings.AlsTorqueTableColDirection;
				c = t.Columns.Add("Value", typeof(string));
				c.Caption = Strings.ValueValue;
				c = t.Columns.Add("RecommendedValueRange", typeof(string));
				c.Caption = Strings.RecommendedValueRange;
				c = t.Columns.Add("FactoryLowerLimit", typeof(int));
				c.Caption = Strings.LowerRecommendedValue;
				c = t.Columns.Add("FactoryUpperLimit", typeof(int));
				c.Caption = Strings.UpperRecommendedValue;

				Tables.Add(t);
			}
		}
	}
}
