using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools
{
	/// <summary>
	/// NumEditHelper.
	/// 
	/// NOT a Class inherited from "Control" (Text Box). But uses the "ErrorProvider".
	/// (possible errors: Parameter not set, or Parameter was set to invalid value.)
	/// This class provides the following functionality:
	///  - Initialization of value in TextBox         (call constructor)
	///  - Manual change of value in TextBox          (change property: TextBox.Text)
	///  - Error Processing in case TextBox was changed manually, and value is out of range (from constructor)
	/// </summary>
	internal class NumEditHelper
	{
		private TextBox mTbx;
		private ErrorProvider mErrProv;
		
		private double mMax, mMin, mValue;
		private string mFormatStr;
		
		/// <summary>
		/// .ctor
		/// </summary>
		/// <param name="tbx">the name of the textbox to edit</param>
		/// <param name="errProv">an Errorprovider (will initialize appropriately to display errors)</param>
		/// <param name="value">default/initial value of this item (inside tbx)</param>
		/// <param name="min">min value</param>
		/// <param name="max">max value</param>
		/// <param name="formatStr">a format string: number of digits after comma</param>
		public NumEditHelper(TextBox tbx, ErrorProvider errProv, double value, double min, double max, string formatStr)
		{
			mErrProv = errProv;
			mTbx = tbx;
			mMax = max;
			mMin = min;
			mFormatStr = formatStr;
			
			Value = value;
			mTbx.Text = value.ToString(mFormatStr);
			mTbx.Validating += new System.ComponentModel.CancelEventHandler(Validating);
			// A negative padding of one icon width draws the error icon inside the box's right
			// edge.
			mErrProv.SetIconPadding(mTbx, (-mErrProv.Icon.Width));
		}
		
		/// <summary>
		/// Uses for Textboxes which reside on Tabpages: You must call this function to un-register from validating events of this textbox
		/// when switching from one tabpage to another tabpage!"
		/// </summary>
		public void RemoveNumEditHelper()
		{
			// A new delegate instance still removes the handler, because delegates compare equal
			// by target and method.
			mTbx.Validating -= new System.ComponentModel.CancelEventHandler(Validating);
		}
		
		
		/// <summary>
		/// NOT public. Called automatically when user changes the Textbox manually.
		/// Use "Value" for checking a (numerically valid) value which is beyond the range of [min, max].
		/// </summary>
		private void Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Clear first so that a valid entry removes an earlier error.
			mErrProv.SetError(mTbx, "");
			
			double d;
			// given value was valid at all?
			if (double.TryParse(mTbx.Text, out d))
			{
				// check if it was in range
				if (d >= mMin && d <= mMax)
				{
					Value = d;
					mTbx.Text = Value.ToString(mFormatStr);
					return;
				}
			}
			
			// With format "F2", min 0 and max 10 this shows "Allowed range: 0.00...10.00".
			mErrProv.SetError(mTbx, string.Format("Allowed range: {0:" + mFormatStr + "}...{1:" + mFormatStr + "}", mMin, mMax));
			// Cancelling keeps focus in the box until a valid value is entered. Value keeps the
			// last accepted number.
			e.Cancel = true;
		}
		
		/// <summary>
		///         "mValue" as numeric representation of the value
		///        "mTbx.Text" contains an alphanumeric representation of the value in the TextBox
		///          (to be used usually by the application, for reading the value set by user and entering the value to test object)
		///
		///  NOTE: "mTbx.Text" is always changed as well when "mValue" is changed.
		///        But the reverse is NOT true (because TextBox finished validating event controls the validity of the value, and never the opposite)
		/// </summary>
		public double Value
		{
			get
			{
				return mValue;
			}
			
			set
			{
				mValue = value;
				mTbx.Text = mValue.ToString(mFormatStr);
			}
		}
	}
}
