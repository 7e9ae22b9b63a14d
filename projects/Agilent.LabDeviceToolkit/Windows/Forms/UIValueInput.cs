/*
 * A labelled text box collects one value and checks it against the rules held in an
 * InputValueDescription: optional minimum and maximum length and an optional regular expression.
 * The description object is shared with the caller, and every text change writes the typed text
 * into its Value, so the caller reads results straight from it. IsEnterValueValid runs the checks
 * in a fixed order and can paint the box with an error colour. Any later edit restores the normal
 * background.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
	public class InputValueDescription
	{
		private Regex mRegExpression;
		private string mValueName = "";
		/// <summary>
		/// A length limit of -1, the default, turns that check off, and so does any other negative
		/// value.
		/// </summary>
		private int mMinimumValueLength = -1;
		private int mMaximumValueLength = -1;
		private string mValue = "";

		#region Constructor

		public InputValueDescription(string valueName)
		{
			mValueName = valueName;
		}

		public InputValueDescription(string valueName, int minimumValueLength, int maximumValueLength)
		{
			mValueName = valueName;
			mMinimumValueLength = minimumValueLength;
			mMaximumValueLength = maximumValueLength;
		}

		public InputValueDescription(string valueName, Regex expectedValue)
		{
			mValueName = valueName;
			mRegExpression = expectedValue;
		}

		public InputValueDescription(string valueName, int minimumValueLength, int maximumValueLength, Regex expectedValue)
		{
			mValueName = valueName;
			mMinimumValueLength = minimumValueLength;
			mMaximumValueLength = maximumValueLength;
			mRegExpression = expectedValue;
		}

		public InputValueDescription(string valueName, string initialValue)
		{
			mValueName = valueName;
			mValue = initialValue;
		}

		public InputValueDescription(string valueName, int minimumValueLength, int maximumValueLength, string initialValue)
		{
			mValueName = valueName;
			mMinimumValueLength = minimumValueLength;
			mMaximumValueLength = maximumValueLength;
			mValue = initialValue;
		}

		public InputValueDescription(string valueName, Regex expectedValue, string initialValue)
		{
			mValueName = valueName;
			mRegExpression = expectedValue;
			mValue = initialValue;
		}

		public InputValueDescription(string valueName, int minimumValueLength, int maximumValueLength, Regex expectedValue, string initialValue)
		{
			mValueName = valueName;
			mMinimumValueLength = minimumValueLength;
			mMaximumValueLength = maximumValueLength;
			mRegExpression = expectedValue;
			mValue = initialValue;
		}

		#endregion	// Constructor

		#region Properties

		public Regex ExpectedValue
		{
			get { return mRegExpression; }
			set	{ mRegExpression = value; }
		}

		public int MinimumValueLength
		{
			get { return mMinimumValueLength; }
			set	{ mMinimumValueLength = value; }
		}

		public int MaximumValueLength
		{
			get { return mMaximumValueLength; }
			set { mMaximumValueLength = value; }
		}

		public string Value
		{
			get { return mValue; }
			set	{ mValue = value; }
		}

		public string Name
		{
			get { return mValueName; }
			set { mValueName = value; }
		}

		#endregion // Properties
	}

	public class UIValueInput : UserControl
	{
		private System.ComponentModel.IContainer components;
		internal Panel panelInput;
		internal Label labelInput;
		internal TextBox txtInput;

		#region Constructor

		public UIValueInput()
		{
			InitializeComponent();

			panelInput.Resize += new EventHandler(panelInput_Resize);
			txtInput.TextChanged += new EventHandler(txtInput_TextChanged);

			mEditErrorColor = Color.Red;
			mEditBackColor = Color.White;
		}

		#endregion	// Constructor

		#region Event Handler

		private void panelInput_Resize(Object sender, EventArgs e)
		{
			// Top padding centres the text box vertically; for example, a panel 34 high with a
			// text box 20 high gives padding 7.
			panelInput.Padding = new Padding(5, System.Convert.ToInt32((panelInput.Height - txtInput.Height) / 2), 5, 0);
		}

		/// <summary>
		/// Checks run in the order minimum length, maximum length, regular expression, and the
		/// first failure returns false. For example, with limits 3 and 5 the text "ab" fails the
		/// minimum and "abcdef" fails the maximum. IsMatch succeeds on a match anywhere in the text
		/// unless the pattern is anchored. A ValueDescription must be assigned before this is
		/// called.
		/// </summary>
		public bool IsEnterValueValid(bool setColor)
		{
			if (mValueDescription.MinimumValueLength > -1)
			{
				if (txtInput.Text.Length < mValueDescription.MinimumValueLength)
				{
					if (setColor)
					{
						txtInput.BackColor = mEditErrorColor;
					}
					return false;
				}
			}

			if (mValueDescription.MaximumValueLength > -1)
			{
				if (txtInput.Text.Length > mValueDescription.MaximumValueLength)
				{
					if (setColor)
					{
						txtInput.BackColor = mEditErrorColor;
					}
					return false;
				}
			}

			if (mValueDescription.ExpectedValue != null)
			{
				if (!mValueDescription.ExpectedValue.IsMatch(txtInput.Text))
				{
					if (setColor)
					{
						txtInput.BackColor = mEditErrorColor;
					}
					return false;
				}
			}

			return true;
		}

		private void txtInput_TextChanged(Object sender, EventArgs e)
		{
			// Any edit clears an earlier error colour and copies the text into the shared
			// description, so the description needs to be assigned before the user types.
			txtInput.BackColor = mEditBackColor;
			mValueDescription.Value = txtInput.Text;
		}

		#endregion

		#region Properties

		public InputValueDescription ValueDescription
		{
			get { return mValueDescription; }
			set	
			{
				// The field is assigned before the text is set, because setting Text raises
				// TextChanged, and that handler writes back into this description and resets the
				// background.
				mValueDescription = value;
				labelInput.Text = value.Name;
				txtInput.Text = value.Value;
			}
		}

		private InputValueDescription mValueDescription;

		public Color EditErrorColor
		{
			get { return mEditErrorColor; }
			set
			{
				// A box already showing the error colour is repainted in the new one, so the error
				// state stays visible after the change.
				if (txtInput.BackColor == mEditErrorColor)
				{
					txtInput.BackColor = value;
				}

				mEditErrorColor = value;
			}
		}
		private Color mEditErrorColor;

		public Color EditBackColor
		{
			get { return mEditBackColor; }
			set
			{
				// The normal background is applied at once only when the box is not in the error
				// state; otherwise it takes effect on the next edit.
				if (txtInput.BackColor != mEditErrorColor)
				{
					txtInput.BackColor = value;
				}

				mEditBackColor = value;
			}
		}
		private Color mEditBackColor;

		#endregion	// Properties

		#region Component Designer generated code

		[DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIValueInput));
			this.panelInput = new Panel();
			this.txtInput = new TextBox();
			this.labelInput = new Label();
			this.panelInput.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelInput
			// 
			this.panelInput.Controls.Add(this.txtInput);
			resources.ApplyResources(this.panelInput, "panelInput");
			this.panelInput.Name = "panelInput";
			// 
			// txtInput
			// 
			resources.ApplyResources(this.txtInput, "txtInput");
			this.txtInput.Name = "txtInput";
			// 
			// labelInput
			// 
			resources.ApplyResources(this.labelInput, "labelInput");
			this.labelInput.Name = "labelInput";
			// 
			// UIValueInput
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.labelInput);
			this.Controls.Add(this.panelInput);
			this.Name = "UIValueInput";
			this.panelInput.ResumeLayout(false);
			this.panelInput.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
