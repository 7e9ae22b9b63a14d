/*
 * Keeps a combo box's text in a NumericValue, checks it against number ranges, and shows invalid
 * input with an ErrorProvider icon, hint and back color. Each text change passes through the
 * TextChanged handler into the NumericValue. Validation then runs right away or only on Leave,
 * depending on ValidateOnTextChange. The replacement list fills the drop-down items, and ReadOnly
 * is applied by sending EM_SETREADONLY to the native child windows once a handle exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	public class NumberComboBox : ComboBox
	{
		private ErrorProvider errorProvider;
		private NumericValue value;
		private string errorHint;
		/// <summary>
		/// Backs ValidateOnTextChange; when false, DoValidation waits for the Leave event.
		/// </summary>
		private bool validationDuringKeyUp;

		/// <summary>
		/// Transparent means SetBackColor borrows a color from the parent chain instead of painting
		/// one.
		/// </summary>
		private Color errorColor;
		private Color validColor;
		private ErrorIconPositionEnum errorIconPosition;
		private bool readOnly;

		public NumberComboBox()
		{
			errorHint = string.Empty;
			validationDuringKeyUp = true;
			errorIconPosition = ErrorIconPositionEnum.OutsideRight;
			readOnly = false;

			value = new NumericValue();
			errorProvider = new ErrorProvider();

			value.NumberReplacements.ContentChanged += NumberReplacements_ContentChanged;

			value.Culture = CultureInfo.CurrentCulture;

			errorColor = Color.Transparent;
			// Takes the default BackColor at construction, before any designer or parent color is
			// applied.
			validColor = BackColor;

			TextChanged += EnhancedComboBox_TextChanged;
			GotFocus += NumberComboBox_GotFocus;
			Leave += EnhancedComboBox_Leave;
			HandleCreated += NumberComboBox_HandleCreated;
			MouseClick += NumberComboBox_MouseClick;
		}

		
		public bool ReadOnly
		{
			get { return readOnly; }
			// Without a handle only the flag is stored; HandleCreated applies it to the native
			// control later.
			set { SetReadOnly(value); }
		}

		private void EnhancedComboBox_Leave(object sender, EventArgs e)
		{
			if (!validationDuringKeyUp)
			{
				DoValidation();
			}
		}

		[Category("RangeErrorHandling"), Description("BackColor in case of invalid value")]
		public Color ErrorColor
		{
			get { return errorColor; }
			set
			{
				errorColor = value;
				DoValidation();
			}
		}

		[Category("RangeErrorHandling"), Description("BackColor in case of valid value")]
		public Color ValidColor
		{
			get { return validColor; }
			set
			{
				validColor = value;
				if (IsValidNumber)
				{
					// Passing Parent means a Transparent ValidColor makes the box take Parent's
					// back color, e.g. white when Parent is white.
					SetBackColor(Parent, validColor);
				}
			}
		}

		[Category("RangeErrorHandling"), Description("Position of the error icon in case of invalid value")]
		public ErrorIconPositionEnum ErrorIconPosition
		{
			get { return errorIconPosition; }
			set
			{
				errorIconPosition = value;
				switch (errorIconPosition)
				{
					case ErrorIconPositionEnum.InsideRight:
						// A negative padding of the icon width plus one pixel pulls the icon back
						// over the control's right edge.
						errorProvider.SetIconPadding(this, -errorProvider.Icon.Width - 1);
						break;
					case ErrorIconPositionEnum.OutsideRight:
						errorProvider.SetIconPadding(this, 1);
						break;
				}
				if (validationDuringKeyUp)
				{
					DoValidation();
				}
			}
		}

		[Category("RangeCheck"), Description("Number styles used for validation")]
		public NumberStyles NumberStyles
		{
			get { return value.NumberStyles; }
			set { this.value.NumberStyles = value; }
		}

		[Category("RangeErrorHandling"), Description("The ErrorProvider object used in case of an invalid value")]
		public ErrorProvider ErrorProvider
		{
			get { return errorProvider; }
		}

		[
			Browsable(true),
			Editor("CollectionEditor", "UITypeEditor"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
			Description(
				"A list of pairs of numbers and strings that is used to replace specific number values or strings in user inputs"
				)
		]
		public TextReplacementList NumberReplacements
		{
			get { return value.NumberReplacements; }
		}

  [Bindable(true), Category("RangeCheck"), Description("True if the Text property represents a valid number")]
		public bool IsValidNumber
		{
			get { return value.Valid; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("RangeCheck"), DefaultValue(false), Description("List of valid number ranges")]
		public NumericValue.RangeList NumberRanges
		{
			get { return value.Ranges; }
		}

		[Category("RangeErrorHandling"), Description("Text that appears in the tooltip in case of an invalid value")]
		public string ErrorHint
		{
			get { return errorHint; }
			set { errorHint = value; }
		}

		[Category("RangeCheck"), Description("Content of the Text property, converted to number (NaN if invalid)")]
		public double Number
		{
			get { return value.ToDouble(); }
			set
			{
				// The setter checks the incoming number and does not write NaN as text.
				if (!double.IsNaN(value))
				{
					this.value.Text = value.ToString(CultureInfo.CurrentCulture);
				}
			}
		}

		[Category("RangeCheck"), Description("If true validation is done immediately each time the value of the Text property changes")]
		public bool ValidateOnTextChange
		{
			get { return validationDuringKeyUp; }
			set
			{
				validationDuringKeyUp = value;
				if (validationDuringKeyUp)
				{
					this.value.ValidationDisabled = false;
					// Pushes the current Text into the NumericValue so its validity matches text
					// typed while validation was off.
					this.value.Text = Text;
				}
				else
				{
					this.value.ValidationDisabled = true;
				}
			}
		}

		[Category("RangeCheck"), Browsable(false), Description("Object containing text and number, ranges, ...")]
		public NumericValue Value
		{
			get { return value; }
		}

		public bool DoValidation()
		{
			// An empty range list accepts any text, so no error is shown even when the
			// NumericValue is not valid.
			if (value.Valid || NumberRanges.Count == 0)
			{
				// When a replacement matched, value.Text holds the replaced form, which is written
				// back to the control.
				if (value.IsCurrentlyReplaced)
				{
					if (IsHandleCreated && !IsDisposed)
					{
						// Deferred with BeginInvoke because this can run inside TextChanged, and
						// setting Text there would re-enter the handler at once; BeginInvoke needs
						// a live handle.
						this.BeginInvoke(new MethodInvoker(() =>
						{
							try
							{
								Text = value.Text;
								// Puts the caret after the last character of the replaced text.
								SelectionStart = Math.Max(0, value.Text.Length);
							}
							catch (ArgumentOutOfRangeException)
							{
							}
						}));
					}
				}

				// An empty message removes the error icon.
				errorProvider.SetError(this, string.Empty);
				SetBackColor(this, validColor);

				return true;
			}
			else
			{
				errorProvider.SetError(this, GetErrorHint());
				SetBackColor(this, errorColor);

				return false;
			}
		}

		private string GetErrorHint()
		{
			if (!string.IsNullOrEmpty(errorHint))
			{
				return errorHint;
			}

			// Without an ErrorHint, the tooltip lists the valid ranges formatted for the UI
			// culture.
			return value.Ranges.ToString(CultureInfo.CurrentUICulture);
		}

		private void NumberComboBox_GotFocus(object sender, EventArgs e)
		{
			if (readOnly)
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
		}

		private void NumberComboBox_MouseClick(object sender, MouseEventArgs e)
		{
			if (readOnly)
			{
				// In read-only mode a click opens the list so an item can still be picked.
				DroppedDown = true;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
		}

		private void NumberComboBox_HandleCreated(object sender, EventArgs e)
		{
			SetReadOnly(readOnly);
		}

		private void NumberReplacements_ContentChanged(object sender, EventArgs e)
		{
			// Rebuilds the items from scratch; DropDownWidth only grows to fit the widest
			// single-line text and never shrinks.
			Items.Clear();
			foreach (TextOrNumberReplacement pair in value.NumberReplacements)
			{
				Items.Add(pair.Text);

				Size textSize = TextRenderer.MeasureText(pair.Text, Font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.SingleLine);
				if (DropDownWidth < textSize.Width)
				{
					DropDownWidth = textSize.Width;
				}
			}
		}

		private void EnhancedComboBox_TextChanged(object sender, EventArgs e)
		{
			// OriginalText is compared, so writing replaced text back in DoValidation does not
			// start another validation pass.
			if (value.OriginalText == Text)
			{
				// no text change; do nothing more, prevents recursive calling of DoValidation()
				return;
			}

			value.Text = Text;

			if (validationDuringKeyUp)
			{
				// With validation deferred, only Leave calls DoValidation, so the icon and color
				// stay as they were while typing.
				DoValidation();
			}
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			// Windows raises TextChanged with the chosen item's text before SelectedIndexChanged;
			// Mono raises none for a drop-down list, so the number takes the chosen item here.
			EnhancedComboBox_TextChanged(this, e);
			base.OnSelectedIndexChanged(e);
		}

		/// <summary>
		/// Walks up the parent chain while the color is Transparent, e.g. ValidColor Transparent
		/// with a white Parent sets BackColor to white; a null parent leaves the color unchanged.
		/// </summary>
		private void SetBackColor(Control parent, Color backColor)
		{
			if (backColor.Equals(Color.Transparent))
			{
				if (parent != null)
				{
					SetBackColor(parent.Parent, parent.BackColor);
				}
			}
			else
			{
				BackColor = backColor;
			}
		}

    #region SetReadOnly
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

    [DllImport("user32.dll")]
    internal static extern int EnumChildWindows(IntPtr hWndParent, EnumChildWindowsCallBack lpEnumFunc, IntPtr lParam);

    internal delegate bool EnumChildWindowsCallBack(IntPtr hwnd, IntPtr lParam);

    /// <summary>
    /// The Win32 edit-control message; a wParam of 1 sets read-only and 0 clears it.
    /// </summary>
    const int EM_SETREADONLY = 0xcf;

    /// <summary>
    /// Enumeration callback; returning true keeps EnumChildWindows visiting further child windows.
    /// </summary>
    bool EnumChildWindows(IntPtr hWnd, IntPtr lparam)
    {
      if (hWnd != IntPtr.Zero)
      {
        // Applies the current readOnly flag to each child window, such as the combo box's edit
        // part.
        SendMessage(hWnd, EM_SETREADONLY, (readOnly) ? new IntPtr(1) : IntPtr.Zero, IntPtr.Zero);
        Invalidate();
        return true;
      }
      return false;
    }

    void SetReadOnly(bool readOnly)
    {
      this.readOnly = readOnly;
      if (IsHandleCreated && !IsDisposed)
      {
        // The delegate is held in a local so it stays alive during the synchronous enumeration.
        EnumChildWindowsCallBack win = EnumChildWindows;
        NumberComboBox.EnumChildWindows(Handle, win, IntPtr.Zero);
      }
    }
    #endregion

		public enum ErrorIconPositionEnum
		{
			InsideRight,
			OutsideRight
		}

	}
}
