/*
 * Builds the configuration objects behind an LC instrument control screen: buttons, single-line
 * and multi-line value controls, complex commands, multiple-choice commands, custom controls,
 * signal and actual plots, and state machines. Most of these wrap an item read from the screen
 * configuration (CSStruct<T>) and copy its grouping, texts and module checks into the shared
 * CSStruct fields each time that item is set. CSStruct then decides whether an item applies to a
 * module: first by the static checks in ControlScreenConfigs.IsValidForModule, then by options the
 * module must lack, then by sending check queries through the driver and testing each reply. The
 * plot classes carry a point list and must override Clone before it is used.
 */
using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using ControlScreenConfigs = Agilent.LabDeviceToolkit.LC.DataConfig.ControlScreenConfigs;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Agilent.LabDeviceToolkit.UI.LC
{
	/// <summary>
	/// Base for every screen item: holds its layout position, display texts and the strings used to
	/// decide which modules it is shown for. The check strings are handed unchanged to
	/// ControlScreenConfigs.IsValidForModule, which decides how they are read.
	/// </summary>
	public class CSStruct
	{
		#region declaration
		protected int mGroupID;
		protected int mGroupPos;
		protected string mTitle = string.Empty;
		protected string mToolTipText = string.Empty;
		protected string mInstruction = string.Empty;
		protected string mDesc = string.Empty;
		/// <summary>
		/// Defaults to an empty string, but the derived Initialize methods copy the check strings
		/// straight from the configuration item, so these may become null when the item leaves them
		/// out.
		/// </summary>
		protected string mModulePattern = string.Empty;
		protected string mCheckOTYPE = string.Empty;
		protected string mCheckOPT = string.Empty;
		protected string mCheckMinFW = string.Empty;
		protected string mCheckMaxFW = string.Empty;
		/// <summary>
		/// Passed to the static module check along with the other check fields; derived classes
		/// copy it from the configuration item.
		/// </summary>
		protected bool mResidentMode = false;
		#endregion
		#region properties
		public CSStruct()
		{
		}

		/// <summary>
		/// the command button, control are arranged by their parent group
		/// </summary>
		public int GroupID
		{
			get { return mGroupID; }
			set { mGroupID = value; }
		}
		/// <summary>
		/// the positing of commands, and control within a group 
		/// </summary>
		public int GroupPos
		{
			get { return mGroupPos; }
			set { mGroupPos = value; }
		}
		public string Title
		{
			get
			{
				return mTitle;
			}
			set
			{
				mTitle = value;
			}
		}
		public string ToolTipText
		{
			get
			{
				return mToolTipText;
			}
			set
			{
				mToolTipText = value;
			}
		}
		public string Instruction
		{
			get
			{
				return mInstruction;
			}
			set
			{
				mInstruction = value;
			}
		}
		public string Description
		{
			get
			{
				return mDesc;
			}
			set
			{
				mDesc = value;
			}
		}
		public string ModulePattern
		{
			get
			{
				return mModulePattern;
			}
			set
			{
				mModulePattern = value;
			}
		}
		public string CheckOTYPE
		{
			get
			{
				return mCheckOTYPE;
			}
			set
			{
				mCheckOTYPE = value;
			}
		}
		public string CheckOPT
		{
			get
			{
				return mCheckOPT;
			}
			set
			{
				mCheckOPT = value;
			}
		}
		public string CheckMinFW
		{
			get
			{
				return mCheckMinFW;
			}
			set
			{
				mCheckMinFW = value;
			}
		}
		public string CheckMaxFW
		{
			get
			{
				return mCheckMaxFW;
			}
			set
			{
				mCheckMaxFW = value;
			}
		}
		public bool ResidentMode
		{
			get
			{
				return mResidentMode;
			}
			set
			{
				mResidentMode = value;
			}
		}
		#endregion

        /// <summary>
        /// Static check only: nothing is sent to the instrument, and the result depends entirely on
        /// the module and the check strings stored here.
        /// </summary>
        public bool IsValidForModule(LC1100Module module)
        {
            return ControlScreenConfigs.IsValidForModule(module, mModulePattern, mResidentMode,
                mCheckOTYPE, mCheckMinFW, mCheckMaxFW, mCheckOPT);
        }

        /// <summary>
        /// Comma-separated option names; an empty value or null skips the option exclusion test
        /// entirely.
        /// </summary>
        private string mCheckOPTMissing = string.Empty;
        /// <summary>
        /// Readonly and exposed only through a getter, so callers add checks to this same list
        /// instead of replacing it; CSSignal.Clone copies it by AddRange.
        /// </summary>
        private readonly List<CheckReply> mCheckReplies = new List<CheckReply>();

        /// <summary>Comma separated options of which the module must have none.</summary>
        public string CheckOPTMissing
        {
            get { return mCheckOPTMissing; }
            set { mCheckOPTMissing = value; }
        }

        /// <summary>Queries whose replies must be as expected for the item to be shown.</summary>
        public List<CheckReply> CheckReplies
        {
            get { return mCheckReplies; }
        }

        /// <summary>
        /// Uses this item's own CheckReplies; the three-argument overload lets a caller supply a
        /// different list instead.
        /// </summary>
        public bool IsValidForModule(IxteVexDevDrv driver, LC1100Module module)
        {
            return IsValidForModule(driver, module, mCheckReplies);
        }

        /// <summary>
        /// Valid as IsValidForModule(module) says, if the module has none of CheckOPTMissing and
        /// the module answers each check query as the check expects.
        /// </summary>
        public bool IsValidForModule(IxteVexDevDrv driver, LC1100Module module, List<CheckReply> checkReplies)
        {
            // The cheap static check runs first, so modules that fail it are never sent a query.
            if (!IsValidForModule(module))
                return false;
            if (!string.IsNullOrEmpty(mCheckOPTMissing))
            {
                // Each listed option and each module option are compared after Trim, so "A, B"
                // excludes a module whose options include "B ".
                foreach (string opt in mCheckOPTMissing.Split(','))
                {
                    if (Array.Exists(module.ModuleOptionsList, modOption => modOption.Trim() == opt.Trim()))
                        return false;
                }
            }
            // A null list counts as no reply checks. The loop stops at the first failing check, so
            // later queries are not sent.
            if (checkReplies != null)
            {
                foreach (CheckReply check in checkReplies)
                {
                    if (!IsReplyAsExpected(driver, module, check))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sends the check's query; the reply (or its field at Position, counted from 0) must be
        /// accepted or not, a number that compares as given, or a matching text.
        /// </summary>
        private static bool IsReplyAsExpected(IxteVexDevDrv driver, LC1100Module module, CheckReply check)
        {
            LCReplyData reply;
            try
            {
                // Sends the query to the instrument; an InstrumentInvalidException makes the check
                // fail, while any other exception from Send reaches the caller.
                reply = driver.Send(module, check.Query);
            }
            catch (InstrumentInvalidException)
            {
                return false;
            }
            // An acceptance check looks only at whether the command was accepted. For example, an
            // expected result other than Accepted passes exactly when the instrument rejects the
            // query.
            CheckReplyAccepted accepted = check.Item as CheckReplyAccepted;
            if (accepted != null)
                return reply.IsAcceptedCommand == (accepted.ExpectedResult == CheckReplyAcceptedExpectedResult.Accepted);
            // Every value check needs an accepted command; a rejected query fails before its reply
            // text is inspected.
            if (!reply.IsAcceptedCommand)
                return false;
            // A null reply is read as empty text, so the string comparisons below never see null.
            string value = reply.Reply ?? string.Empty;
            // A negative Position tests the whole reply. Otherwise the reply is split on commas
            // and indexed from 0: for "12, 3.5,ON", Position 1 gives " 3.5", which is trimmed to
            // "3.5", and Position 3 fails because there are only three fields.
            if (check.Position >= 0)
            {
                string[] fields = value.Split(',');
                if (fields.Length <= check.Position)
                    return false;
                value = fields[check.Position];
            }
            value = value.Trim();
            // The text must parse as a number in the invariant culture (a point as decimal
            // separator). The comparison is done by a TextOrNumberReplacement built with no
            // replacement text, used only for MatchesNumber. Text that does not parse fails the
            // check.
            ExpectedReplyAsNumber number = check.Item as ExpectedReplyAsNumber;
            if (number != null)
            {
                double replyNumber;
                return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out replyNumber)
                    && new TextOrNumberReplacement(number.Number, null, StringComparison.Ordinal,
                        ControlScreenConfigs.ConvertToNumberComparison(number.ComparisonType), TextOrNumberReplacementItemToShow.Number).MatchesNumber(replyNumber);
            }
            ExpectedReplyAsString text = check.Item as ExpectedReplyAsString;
            if (text != null)
            {
                // Exact is an ordinal, case-sensitive test. The regular-expression case matches
                // anywhere in the value unless the pattern is anchored. A comparison type not
                // listed here falls through to true.
                switch (text.ComparisonType)
                {
                    case ExpectedReplyAsStringComparison.Exact:
                        return value == text.Value;
                    case ExpectedReplyAsStringComparison.ExactIgnoreCase:
                        return string.Equals(value, text.Value, StringComparison.OrdinalIgnoreCase);
                    case ExpectedReplyAsStringComparison.PartOfReply:
                        return value.Contains(text.Value);
                    case ExpectedReplyAsStringComparison.PartOfReplyIgnoreCase:
                        return value.IndexOf(text.Value, StringComparison.OrdinalIgnoreCase) >= 0;
                    case ExpectedReplyAsStringComparison.RegularExpression:
                        return Regex.IsMatch(value, text.Value);
                }
            }
            // Reached when the item is neither a number nor a text expectation, or is null; an
            // accepted command is then enough.
            return true;
        }

	}// CSStruct

	/// <summary>
	/// Couples a screen item with the configuration object it was read from. Both the constructor
	/// that takes an item and the XmlItem setter run Initialize, so the copied base fields follow
	/// the item.
	/// </summary>
	public class CSStruct<T> : CSStruct
	{
		#region declaration
		/// <summary>
		/// The parameterless constructors of derived classes assign this field directly, which
		/// skips Initialize and leaves the copied fields at their defaults.
		/// </summary>
		protected T mXmlItem;
		#endregion
		#region properties
		public CSStruct()
		{
		}

		public CSStruct(T xmlItem)
		{
			mXmlItem = xmlItem;
			// Runs the derived override from inside the base constructor. Derived field
			// initializers have already run by then, so values set in Initialize (such as number
			// replacement lists) are not overwritten, but derived constructor bodies run only
			// afterwards.
			Initialize(xmlItem);
		}

		public T XmlItem
		{
			get
			{
				return mXmlItem;
			}
			set
			{
				mXmlItem = value;
				// Assigning a new item copies its fields again. Assigning null stores null, but
				// the derived overrides skip their copying, so the previously copied values stay.
				Initialize(value);
			}
		}
		#endregion

		#region esblished virtual function
		/// <summary>
		/// Empty hook. Every derived override calls it first and then copies fields only when the
		/// item is not null.
		/// </summary>
		protected virtual void Initialize(T xmlItem)
		{
		}
		#endregion

        /// <summary>
        /// Turns configured number-to-text substitutions into a TextReplacementList. The result is
        /// never null; a null input gives an empty list.
        /// </summary>
        protected TextReplacementList CreateReplacementList(System.Collections.Generic.List<NumberToBeReplaced> replacements)
        {
            TextReplacementList list = new TextReplacementList();
            if (replacements != null)
            {
                foreach (NumberToBeReplaced nr in replacements)
                {
                    // Starts as Equal, so a comparison type not matched below is treated as Equal.
                    NumberComparison comp = NumberComparison.Equal;
                    switch (nr.ComparisonType)
                    {
                        case NumberToBeReplacedComparison.Equal:
                            comp = NumberComparison.Equal;
                            break;
                        case NumberToBeReplacedComparison.EqualOrGreater:
                            comp = NumberComparison.EqualOrGreater;
                            break;
                        case NumberToBeReplacedComparison.EqualOrLess:
                            comp = NumberComparison.EqualOrLess;
                            break;
                        case NumberToBeReplacedComparison.Greater:
                            comp = NumberComparison.Greater;
                            break;
                        case NumberToBeReplacedComparison.Less:
                            comp = NumberComparison.Less;
                            break;
                    }
                    // Each entry shows text and compares with CurrentCultureIgnoreCase. For
                    // example, Number 0, ReplaceBy "Off" and Equal make the value 0 display as
                    // "Off".
                    list.Add(new TextOrNumberReplacement(nr.Number, nr.ReplaceBy, StringComparison.CurrentCultureIgnoreCase,
                        comp, TextOrNumberReplacementItemToShow.Text));
                }
            }
            return list;
        }
	}//CSStruct<T>

	/// <summary>
	/// button configs, standard button with instruction text
	/// </summary>	
	public class CSButton : CSStruct<CommandButton>
	{
		#region declaration
		#endregion
		#region properties
		public CSButton()
		{
			// Gives the button an empty configuration item without running Initialize.
			mXmlItem = new CommandButton();
		}

		public CSButton(CommandButton xmlItem)
			: base(xmlItem)
		{
		}
		#endregion

		#region overriden function
		/// <summary>
		/// Copies the button's layout, checks and texts from its configuration item.
		/// </summary>
		protected override void Initialize(CommandButton xmlItem)
		{
			base.Initialize(xmlItem);
			if (xmlItem != null)
			{
				GroupID = xmlItem.GroupID;
				GroupPos = xmlItem.GroupPos;

				CheckOTYPE = xmlItem.checkOTYPE;
				CheckOPT = xmlItem.checkOPT;
				CheckMinFW = xmlItem.checkMinFW;
				CheckMaxFW = xmlItem.checkMaxFW;

				ResidentMode = xmlItem.ResidentMode;

				Description = xmlItem.Description;
				Title = xmlItem.Title;
				Instruction = xmlItem.Instruction;

                // The existing comment refers to this flag; the value is also copied
                // unconditionally just above.
                if (xmlItem.ResidentModeSpecified)
                {//resident mode, means button is always visible.
                    this.ResidentMode = xmlItem.ResidentMode;
                }
			}
		}
		#endregion
	}//CSButton

	/// <summary>
	/// the config for the single line control configuration, like the setting for the flow, temperature, etc
	/// </summary>
	public class CSControlCmd : CSStruct<CommandSimple>
	{
		#region delcaration
		/// <summary>
		/// Replaced with a list built from the item's NumberToBeReplaced entries whenever
		/// Initialize runs with an item.
		/// </summary>
		private TextReplacementList mNumberReplacements = new TextReplacementList();
		#endregion
		#region property
		public CSControlCmd()
		{
			// Empty configuration item; Initialize does not run, so the base fields keep their
			// defaults.
			mXmlItem = new CommandSimple();
		}

		public CSControlCmd(CommandSimple xmlItem)
			: base(xmlItem)
		{
		}

		#endregion
		#region overriden fucntion
		protected override void Initialize(CommandSimple xmlItem)
		{
			base.Initialize(xmlItem);
			if (xmlItem != null)
			{
				GroupID = xmlItem.GroupID;
				GroupPos = xmlItem.GroupPos;
				CheckOTYPE = xmlItem.checkOTYPE;
				CheckOPT = xmlItem.checkOPT;
				CheckMinFW = xmlItem.checkMinFW;
				CheckMaxFW = xmlItem.checkMaxFW;
				ResidentMode = xmlItem.ResidentMode;
				Description = xmlItem.Description;
				Title = xmlItem.Title;
				Instruction = xmlItem.Instruction;
                if (xmlItem.ResidentModeSpecified)
                {//resident mode, means button is always visible.
                    this.ResidentMode = xmlItem.ResidentMode;
                }
				// Rebuilt on every Initialize, so setting XmlItem again drops the previous
				// substitutions.
				mNumberReplacements = CreateReplacementList(xmlItem.NumberToBeReplaced);
			}
		}
		public string Query
		{
			get
			{
				// Reads and writes go straight to the configuration item, so changes are seen by
				// anything else holding that item. Without an item, reads give "" and writes are
				// ignored.
				if (mXmlItem != null)
				{
					return mXmlItem.Query;
				}
				else return "";
			}
			set
			{
				if (mXmlItem != null)
				{
					mXmlItem.Query = value;
				}
			}
		}
		public int Position
		{
			get
			{
				// Returns 0 unless PositionSpecified is set. The setter writes only Position, so
				// the getter keeps returning 0 until PositionSpecified is true.
				if (mXmlItem != null && XmlItem.PositionSpecified)
				{
					return mXmlItem.Position;
				}
				else return 0;
			}
			set
			{
				if (mXmlItem != null)
				{
					mXmlItem.Position = value;
				}
			}
		}
		public double Maximum
		{
			get
			{
				// Without an item the range opens to the full double range: MaxValue here and
				// MinValue for Minimum.
				if (mXmlItem != null)
				{
					return mXmlItem.MaxVal;
				}
				else return double.MaxValue;
			}
			set
			{
				if (mXmlItem != null)
				{
					mXmlItem.MaxVal = value;
				}
			}
		}
		public double Minimum
		{
			get
			{
				if (mXmlItem != null)
				{
					return mXmlItem.MinVal;
				}
				else return double.MinValue;
			}
			set
			{
				if (mXmlItem != null)
				{
					mXmlItem.MinVal = value;
				}
			}
		}
		public double TextBoxInitialValue
		{
			get
			{
				if (mXmlItem != null)
				{
					// Numeric starting value for the input box; 0.0 when there is no item.
					return mXmlItem.InitVal;
				}
				else return 0.0;
			}
			set
			{
				if (mXmlItem != null)
				{
					mXmlItem.InitVal = value;
				}
			}
		}
		/// <summary>
		/// string format for the numeric format, used to set the UpDown property
		/// </summary>
		public string Format
		{
			get
			{
				if (mXmlItem != null)
				{
					return mXmlItem.Format;
				}
				else return "";
			}
			set
			{
				if (mXmlItem != null)
				{
					mXmlItem.Format = value;
				}
			}
		}
		public string ButtonText
		{
			// Always empty; the setter discards whatever it is given.
			get
			{
				return "";
			}
			set { }
		}
		public TextReplacementList NumberReplacements
		{
			get
			{
				// The field is never null unless null is assigned here.
				return mNumberReplacements;
			}
			set
			{
				mNumberReplacements = value;
			}
		}
		#endregion
	}//CSControlCmd

	/// <summary>
	/// the config for the complex control configuration, like method download, get the filename, etc
	/// </summary>
	public class CSComplexCmd : CSStruct<CommandComplex>
	{
		#region delcaration
		/// <summary>
		/// Stays null until the first AddParam, so ParamList returns null for a command without
		/// parameters.
		/// </summary>
		private System.Collections.Generic.List<CSComplexCmdParam> mParams;		
		#endregion
		#region property
		public CSComplexCmd()
		{
			mXmlItem = new CommandComplex();
		}

		public CSComplexCmd(CommandComplex xmlItem)
			: base(xmlItem)
		{
		}

		#endregion

		#region overriden function
		/// <summary>
		/// Copies the common fields, then rebuilds the parameter list and, if needed, the custom
		/// control description.
		/// </summary>
		protected override void Initialize(CommandComplex xmlItem)
		{
			base.Initialize(xmlItem);
			if (xmlItem != null)
			{
				GroupID = xmlItem.GroupID;
				GroupPos = xmlItem.GroupPos;
				CheckOTYPE = xmlItem.checkOTYPE;
				CheckOPT = xmlItem.checkOPT;
				CheckMinFW = xmlItem.checkMinFW;
				CheckMaxFW = xmlItem.checkMaxFW;
				ResidentMode = xmlItem.ResidentMode;
				Description = xmlItem.Description;
				Title = xmlItem.Title;
				Instruction = xmlItem.Instruction;
                if (xmlItem.ResidentModeSpecified)
                {//resident mode, means button is always visible.
                    this.ResidentMode = xmlItem.ResidentMode;
                }
				// mParams is reset here before AddParam appends, so assigning XmlItem again
				// replaces the old parameters. With no Parameters, ParamList is null.
				mParams = null;
				if (xmlItem.Parameters != null)
				{
					// Parameters are added in the order they appear in the configuration, each
					// with its own substitution list.
					foreach (CommandComplexParameter param in xmlItem.Parameters)
					{
						CSComplexCmdParam csParam = new CSComplexCmdParam();
						csParam.Title = param.Name;
						csParam.ShowParam = param.ShowControl;
						csParam.Format = param.Format;
						csParam.Position = param.Position;
						csParam.InitVal = param.InitVal ;
						csParam.MinVal= param.MinVal ;
						csParam.MaxVal = param.MaxVal ;
						csParam.NumberReplacements = CreateReplacementList(param.NumberToBeReplaced);
						csParam.Format = param.Format;
						AddParam(csParam);
					}
				}

				// A non-empty CustomControl1 name replaces any CustomControl already on the
				// configuration item. It becomes the object name, and the library name is set to
				// the file name of the assembly that contains CmdComplexCtrl.
				if (!string.IsNullOrEmpty(xmlItem.CustomControl1))
				{
					xmlItem.CustomControl = new CustomControl();
					xmlItem.CustomControl.ObjectName = xmlItem.CustomControl1;
					{
						// Any failure while finding the assembly file is ignored, and LibName is
						// then left unset.
						try
						{
							xmlItem.CustomControl.LibName = System.IO.Path.GetFileName(
								typeof(Windows.Forms.CmdComplexCtrl).Assembly.ManifestModule.FullyQualifiedName);
						} catch{}
					}
				}

			}
		}

		/// <summary>
		/// add a new parameter
		/// </summary>
		/// <param name="param"></param>
		public void AddParam(CSComplexCmdParam param)
		{
			// Creates the list on first use; every later call appends to it.
			if (mParams == null)
			{
				mParams = new List<CSComplexCmdParam>();
			}
			mParams.Add(param);
		}
		public string Query
		{
			get
			{
				if (mXmlItem != null)
				{
					return mXmlItem.Query;
				}
				else return "";
			}
			set
			{
				if (mXmlItem != null)
				{
					mXmlItem.Query = value;
				}
			}
		}
		public string ButtonText
		{
			get
			{
				return "";
			}
			set { }
		}
		public string CustomControlObjectName
		{
			get
			{
				// Reads give "" when there is no custom control, and the setter cannot create one.
				if (mXmlItem != null && mXmlItem.CustomControl != null)
				{
					return mXmlItem.CustomControl.ObjectName;
				}
				else return "";
			}
			set
			{
				if (mXmlItem != null && mXmlItem.CustomControl != null)
				{
					mXmlItem.CustomControl.ObjectName = value;
				}
			}
		}
		public string CustomControlLibName
		{
			get
			{
				if (mXmlItem != null && mXmlItem.CustomControl != null)
				{
					return mXmlItem.CustomControl.LibName;
				}
				else return "";
			}
			set
			{
				if (mXmlItem != null && mXmlItem.CustomControl != null)
				{
					mXmlItem.CustomControl.LibName = value;
				}
			}
		}
		public System.Collections.Generic.List<CSComplexCmdParam> ParamList
		{
			get
			{
				// May be null (see mParams); callers must check before iterating.
				return mParams;
			}
			set
			{
				mParams = value;
			}
		}
		#endregion
	}//CSComplexCmd

	/// <summary>
	/// the config for the multiple choice configuration, like pump mode, on/off control etc
	/// </summary>
	public class CSMultiChoiceCmd : CSStruct<CommandMultipleChoice>
	{
		#region delcaration
		/// <summary>
		/// One entry per configured choice; rebuilt on every Initialize.
		/// </summary>
		private List<CmdSimpleState.StateParam> mItems;
		#endregion
		#region property
		public CSMultiChoiceCmd()
		{
			mXmlItem = new CommandMultipleChoice();
		}

		public CSMultiChoiceCmd(CommandMultipleChoice xmlItem)
			: base(xmlItem)
		{
		}
		#endregion
		#region protected overridefunction
		protected override void Initialize(CommandMultipleChoice xmlItem)
		{
			base.Initialize(xmlItem);
			if (xmlItem != null)
			{
				GroupID = xmlItem.GroupID;
				GroupPos = xmlItem.GroupPos;
				CheckOTYPE = xmlItem.checkOTYPE;
				CheckOPT = xmlItem.checkOPT;
				CheckMinFW = xmlItem.checkMinFW;
				CheckMaxFW = xmlItem.checkMaxFW;
				ResidentMode = xmlItem.ResidentMode;
				Description = xmlItem.Description;
				Title = xmlItem.Title;
				// Set to null because each choice has its own Instruction below.
				Instruction = null;
                if (xmlItem.ResidentModeSpecified)
                {//resident mode, means button is always visible.
                    this.ResidentMode = xmlItem.ResidentMode;
                }
				mItems = new List<CmdSimpleState.StateParam>();
				// Walks the configured choices in order and copies each choice's text, value,
				// query and popups into a StateParam.
				foreach (CommandMultipleChoiceItem item in xmlItem.Item)
				{
					CmdSimpleState.StateParam csItem = new CmdSimpleState.StateParam();
					csItem.Text = item.Text;
					csItem.Value = item.Value;
					// NaN marks a choice whose instruction value is not specified.
					csItem.InstructionValue = item.InstructionValueSpecified ? item.InstructionValue : double.NaN;
					csItem.Instruction = item.Instruction;
					csItem.Query = item.Query;
					// An unspecified position becomes 0, the same default the single-value
					// commands use.
					csItem.Position = item.PositionSpecified ? item.Position : 0;
					csItem.PrePopup = item.Popup;
					csItem.PostPopup = item.PostPopup ;
					mItems.Add(csItem);
				}
			}
		}
		#endregion

		#region query property
		public string Query
		{
			get
			{
				// Always empty, and the setter does nothing, because queries belong to the
				// individual choices in Items.
				return string.Empty;
			}
			set
			{
			}
		}
		public int Position
		{
			get
			{
				// Always 0 for the same reason: positions are kept per choice.
				return 0;
			}
			set
			{
			}
		}

		public List<CmdSimpleState.StateParam> Items
		{
			get { return mItems; }
			set { mItems = value; }
		}
		#endregion
	}//CSMultiChoiceCmd

	/// <summary>
	/// the config for the custom controlconfiguration, the control is fully custom
	/// </summary>
	public class CSCustomControlCmd : CSStruct<CommandCustomControl>
	{
		#region declaration
		#endregion
		#region property
		public CSCustomControlCmd()
		{
			mXmlItem = new CommandCustomControl();
		}

		public CSCustomControlCmd(CommandCustomControl xmlItem)
			: base(xmlItem)
		{
		}
		#endregion

		#region overriden function
		/// <summary>
		/// Copies fewer fields than the other commands: no Instruction, and ResidentMode only when
		/// the item marks it as specified.
		/// </summary>
		protected override void  Initialize(CommandCustomControl xmlItem)
		{
			base.Initialize(xmlItem);
			if (xmlItem != null)
			{
				GroupID = xmlItem.GroupID;
				GroupPos = xmlItem.GroupPos;
				Description = xmlItem.Description;
				Title = xmlItem.Title;
				CheckOTYPE = xmlItem.checkOTYPE;
				CheckOPT = xmlItem.checkOPT;
				CheckMinFW = xmlItem.checkMinFW;
				CheckMaxFW = xmlItem.checkMaxFW;
                if (xmlItem.ResidentModeSpecified)
                {//resident mode, means button is always visible.
                    this.ResidentMode = xmlItem.ResidentMode;
                }
			}
		}
		#endregion
	}//CSCustomControlCmd

    /// <summary>
    /// the config for the multiple line text control configuration, used for instruction
    /// </summary>
    public class CSControlTextCmd : CSStruct<CommandSimpleText>
    {
        #region delcaration
        /// <summary>
        /// Initialize does not fill this list, so it stays empty unless assigned through
        /// NumberReplacements.
        /// </summary>
        private TextReplacementList mNumberReplacements = new TextReplacementList();
        #endregion
        #region property
        public CSControlTextCmd()
        {
            mXmlItem = new CommandSimpleText();
        }

        public CSControlTextCmd(CommandSimpleText xmlItem)
            : base(xmlItem)
        {
        }

        #endregion
        #region overriden fucntion
        protected override void Initialize(CommandSimpleText xmlItem)
        {
            // Copies the same common fields as CSControlCmd, with no number substitutions.
            base.Initialize(xmlItem);
            if (xmlItem != null)
            {
                GroupID = xmlItem.GroupID;
                GroupPos = xmlItem.GroupPos;
                CheckOTYPE = xmlItem.checkOTYPE;
                CheckOPT = xmlItem.checkOPT;
                CheckMinFW = xmlItem.checkMinFW;
                CheckMaxFW = xmlItem.checkMaxFW;
                ResidentMode = xmlItem.ResidentMode;
                Description = xmlItem.Description;
                Title = xmlItem.Title;
                Instruction = xmlItem.Instruction;
                if (xmlItem.ResidentModeSpecified)
                {//resident mode, means button is always visible.
                    this.ResidentMode = xmlItem.ResidentMode;
                }
            }
        }
        public string Query
        {
            get
            {
                if (mXmlItem != null)
                {
                    return mXmlItem.Query;
                }
                else return "";
            }
            set
            {
                if (mXmlItem != null)
                {
                    mXmlItem.Query = value;
                }
            }
        }
        public int Position
        {
            get
            {
                // Same rule as CSControlCmd.Position: 0 until PositionSpecified is true.
                if (mXmlItem != null && XmlItem.PositionSpecified)
                {
                    return mXmlItem.Position;
                }
                else return 0;
            }
            set
            {
                if (mXmlItem != null)
                {
                    mXmlItem.Position = value;
                }
            }
        }
        public string TextBoxInitialValue
        {
            // Text starting value for the box, unlike the numeric one in CSControlCmd; "" when
            // there is no item.
            get
            {
                if (mXmlItem != null)
                {
                    return mXmlItem.InitVal;
                }
                else return "";
            }
            set
            {
                if (mXmlItem != null)
                {
                    mXmlItem.InitVal = value;
                }
            }
        }
        public string Pattern
        {
            // Forwarded to the configuration item; "" when there is none.
            get
            {
                if (mXmlItem != null)
                {
                    return mXmlItem.Pattern;
                }
                else return "";
            }
            set
            {
                if (mXmlItem != null)
                {
                    mXmlItem.Pattern = value;
                }
            }
        }
        public TextReplacementList NumberReplacements
        {
            get
            {
                return mNumberReplacements;
            }
            set
            {
                mNumberReplacements = value;
            }
        }
        #endregion
    }//CSControlTextCmd

    /// <summary>
    /// all the parameters for the command
    /// </summary>
    public class CSComplexCmdParam
    {
        /// <summary>
        /// Plain value holder that CSComplexCmd.Initialize fills from one configured parameter.
        /// </summary>
        private string mTitle;
        private bool mShowParam;
        private string mFormat;
        private int mPosition;
        private double mInitVal;
        private double mMin;
        private double mMax;
        /// <summary>
        /// Filled by CreateReplacementList during Initialize, so it is non-null there; a
        /// CSComplexCmdParam built elsewhere starts with null.
        /// </summary>
        private TextReplacementList mNumberReplacements;
        public string Title
        {
            get { return mTitle; }
            set { mTitle = value; }
        }
        public bool ShowParam
        {
            get { return mShowParam; }
            set { mShowParam = value; }
        }
        public string Format
        {
            get { return mFormat; }
            set { mFormat = value; }
        }
        public int Position
        {
            get { return mPosition; }
            set { mPosition = value; }
        }
        public double InitVal
        {
            get { return mInitVal; }
            set { mInitVal = value; }
        }
        public double MinVal
        {
            get { return mMin; }
            set { mMin = value; }
        }
        public double MaxVal
        {
            get { return mMax; }
            set { mMax = value; }
        }
        public TextReplacementList NumberReplacements
        {
            get { return mNumberReplacements; }
            set { mNumberReplacements = value; }
        }
    }//CSComplexCmdParam

    /// <summary>
    /// the args for the command, used in some events upon send command
    /// </summary>
    public class CommandSendEventArgs : EventArgs
    {
        /// <summary>
        /// Both values are set once in the constructor and are read-only afterwards.
        /// </summary>
        private LCReplyData mRepData;
        private string mButtonName;

        public CommandSendEventArgs(LCReplyData repData, string buttonName)
        {
            mRepData = repData;
            mButtonName = buttonName;
        }

        public LCReplyData ReplyData
        {
            get { return mRepData; }
        }

        public string ButtonName
        {
            get { return mButtonName; }
        }
    }

    /// <summary>
    /// the base class for all state machine, signal and simulated plot
    /// </summary>
    public class CSPlotBase : CSStruct
    {
        #region local declarations
		/// <summary>
		/// Shared by signal and actual plots; unlike the command classes, these are not tied to a
		/// configuration item through CSStruct&lt;T&gt;.
		/// </summary>
		protected int mPosition;
        protected string mModuleID;
        /// <summary>
        /// Each instance starts with a new, empty point list, so a clone made with a fresh
        /// constructor starts without data.
        /// </summary>
        protected Agilent.JALTERIX.GUI.ZedGraphWrapper.EnhFilteredPointList mSignal;
        protected double mXOffset;
        protected double mScale;
        /// <summary>
        /// False in the base class; CSSignal sets it to true and CSActual.Clone sets it to false.
        /// </summary>
        protected bool isSignal = false;
        #endregion
        #region constructor
        public CSPlotBase()
        {
            mSignal = new Agilent.JALTERIX.GUI.ZedGraphWrapper.EnhFilteredPointList();
        }
        #endregion
        #region public properties
		public int Position
		{
			get { return mPosition; }
			set { mPosition = value; }
		}
        public string ModuleID
        {
            get { return mModuleID; }
            set { mModuleID = value; }
        }
        public Agilent.JALTERIX.GUI.ZedGraphWrapper.EnhFilteredPointList Signal
        {
            get { return mSignal; }
            set { mSignal = value; }
        }
        public double XOffset
        {
            get { return mXOffset; }
            set { mXOffset = value; }
        }
        public double Scale
        {
            get { return mScale; }
            set { mScale = value; }
        }
        #endregion
        #region derived class should override
        /// <summary>
        /// Throws unless a derived class overrides it; CSSignal and CSActual do.
        /// </summary>
        public virtual CSPlotBase Clone()
        {
            throw new Exception("Clone need to be implemented");
        }
        public override string ToString()
        {
            // Gives "Title - ModuleID", for example "Pressure - Pump1".
            return this.mTitle + " - " + this.mModuleID;
        }
        #endregion
    }//CSPlotBase

    /// <summary>
    /// the signal config
    /// </summary>
    public class CSSignal : CSPlotBase
    {
        #region local declarations
        private bool isSelected;
        #endregion
        #region constructor
        public CSSignal()
        {
            // Runs before the constructor that takes an item, so every CSSignal starts with
            // IsSignal true.
            isSignal = true;
        }

        public CSSignal(Signal xmlItem)
            : this()
        {
            // Sets this class's own XmlItem property, which only stores the reference and copies
            // no fields into the base.
            XmlItem = xmlItem;
        }
        #endregion
        #region public properties
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }
        public bool IsSignal
        {
            // IsSignal and IsDataFromActual read and write the same field, so setting either one
            // changes both.
            get { return isSignal; }
            set { isSignal = value; }
        }

        /// <summary>The configuration's name for IsSignal: raw data (true), not an actual value.</summary>
        public bool IsDataFromActual
        {
            get { return isSignal; }
            set { isSignal = value; }
        }

        /// <summary>The signal's entry in the configuration.</summary>
        public Signal XmlItem { get; set; }
        #endregion
        #region public overriden method
        public override CSPlotBase Clone()
        {
            // The new item shares the same XmlItem and CheckReply objects as this one, but its
            // CheckReplies list is a separate list and its Signal is a new, empty point list.
            CSSignal newItem = new CSSignal();

            newItem.Title = this.mTitle;
            newItem.Instruction = this.mInstruction;
            newItem.Position = this.mPosition;
            newItem.ModuleID = this.mModuleID;
            newItem.ModulePattern = this.mModulePattern;
            newItem.CheckOTYPE = this.mCheckOTYPE;
            newItem.CheckOPT = this.mCheckOPT;
            newItem.CheckMinFW = this.mCheckMinFW;
            newItem.CheckMaxFW = this.mCheckMaxFW;
            newItem.XOffset = this.mXOffset;
            newItem.Scale = this.mScale;
            newItem.IsSelected = this.isSelected;
            newItem.IsSignal = this.isSignal;
            newItem.XmlItem = this.XmlItem;
            newItem.CheckOPTMissing = this.CheckOPTMissing;
            newItem.CheckReplies.AddRange(this.CheckReplies);
			return newItem;
        }
        #endregion
    }//CSSignal
	//
	//===============================================================================================
	//
	/// <summary>
	/// the actual plot, which is used to plot the simulated data
	/// </summary>
	public class CSActual : CSPlotBase
	{
        #region local declarations
        /// <summary>
        /// A clone gets its own list holding the same entries, so adding to or removing from one
        /// list leaves the other unchanged.
        /// </summary>
        private TextReplacementList mNumberReplacements = new TextReplacementList();
        #endregion
        #region public properties
        public TextReplacementList NumberReplacements
        {
            get
            {
                return mNumberReplacements;
            }
            set
            {
                mNumberReplacements = value;
            }
        }
        #endregion

        #region public override method
        public override CSPlotBase Clone()
        {
            // Copies the title, checks and scaling into a new instance, whose Signal is a new,
            // empty point list.
            CSActual newItem = new CSActual();

            newItem.Title = this.mTitle;
            newItem.Instruction = this.mInstruction;
            newItem.Position = this.mPosition;
            newItem.ModuleID = this.mModuleID;
            newItem.ModulePattern = this.mModulePattern;
            newItem.CheckOTYPE = this.mCheckOTYPE;
            newItem.CheckMinFW = this.mCheckMinFW;
            newItem.CheckMaxFW = this.mCheckMaxFW;
            newItem.CheckOPT = this.mCheckOPT;
            newItem.XOffset = this.mXOffset;
            newItem.Scale = this.mScale;
            // Set explicitly so the copy is always marked as not being a signal.
            newItem.isSignal = false;

			// Copies the entries into a new container instead of sharing this instance's list.
			TextReplacementList newReplacements =new TextReplacementList();
			newReplacements.AddRange(this.mNumberReplacements.ToArray());			
			newItem.NumberReplacements = newReplacements ;

            return newItem;
        }
        #endregion
	}//CSActual

    //=====================================================================================
    /// <summary>
    /// the state machine config
    /// </summary>
    public class CSStateMachine : CSStruct<StateMachine> 
    {
        #region local declarations
        /// <summary>
        /// Copied from the configuration item's ID during Initialize and used by ToString.
        /// </summary>
        protected string mID;
        protected string mModuleID;
        #endregion
        //-------------------------------------------
        #region constructor
        public CSStateMachine()
        {
            // Empty configuration item; Initialize does not run, so ID stays null.
            mXmlItem = new StateMachine();
        }

        public CSStateMachine(StateMachine xmlItem)
            : base(xmlItem )
        {
        }
        #endregion
        //--------------------------------------------
        #region public properties
        public virtual string ID
        {
            get { return mID; }
            set { mID = value; }
        }
        public string ModuleID
        {
            get { return mModuleID; }
            set { mModuleID = value; }
        }
        #endregion
        #region overriden function
        protected override void Initialize(StateMachine xmlItem)
        {
            // Copies only grouping, checks, title and ID; Instruction and ResidentMode are not
            // taken from the item.
            base.Initialize(xmlItem);
            if (xmlItem != null)
            {
                GroupID = xmlItem.GroupID;
                GroupPos = xmlItem.GroupPos;
                CheckOTYPE = xmlItem.checkOTYPE;
                CheckOPT = xmlItem.checkOPT;
                CheckMinFW = xmlItem.checkMinFW;
                CheckMaxFW = xmlItem.checkMaxFW;
                Title = xmlItem.Title;
                this.mID = xmlItem.ID;
            }
        }
        #endregion
        #region derived class should implement
        /// <summary>
        /// derived class should override this method
        /// </summary>
        /// <returns></returns>
        public virtual CSStateMachine Clone()
        {
            // Throws unless a derived class overrides it.
            throw new Exception("Clone need to be implemented");
        }

        public override string ToString()
        {
            // Gives "ID - ModuleID", for example "SM1 - Pump1"; either part is empty when it is
            // null.
            return this.mID + " - " + this.mModuleID;
        }
        #endregion
    }//CSStateMachine

}//namespace
