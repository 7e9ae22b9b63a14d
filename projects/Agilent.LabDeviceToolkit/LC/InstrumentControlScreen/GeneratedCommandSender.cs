using System;
using System.Xml;
using System.Xml.Serialization;
using Agilent.LabDeviceToolkit.Common;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
	/// <summary>
    /// Specifies how a check evaluates the reply with the expected reply
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ZalraLio", "1.0.2788.25655")]
    [Serializable()]
    public enum CheckReplyAcceptedExpectedResult
    {
        
        /// <summary>
        /// A check passes if the reply string contains the expected reply text
        /// </summary>
        Accepted,
        
        /// <summary>
        /// The check passes if the reply string does not contain the expected reply text
        /// </summary>
        NotAccepted,
    }

	/// <summary>
    /// The possible visual styles of a multiple choice ctrl
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ZalraLio", "1.0.2788.25655")]
    [Serializable()]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public enum CommandMultipleChoiceStyle
    {
        
        /// <summary>
        /// Use a toggle button
        /// </summary>
        ToggleButton,

        /// <summary>
        /// Use a toggle button, surrounded by a border
        /// </summary>
        ToggleButtonWithBorder,

        /// <summary>
        /// Use a toggle button, stretched to cover the whole width
        /// </summary>
        ToggleButtonJustified,

        /// <summary>
        /// Use a toggle button, stretched to cover the whole width, surrounded by a border
        /// </summary>
        ToggleButtonJustifiedWithBorder,

        /// <summary>
        /// Use a radio button, with the radio button at the left of the text
        /// </summary>
        RadioButton,
        
        /// <summary>
        /// Use a radio button, with the radio button at the left of the text and surrounded by a border
        /// </summary>
        RadioButtonWithBorder,
        
        /// <summary>
        /// Use a dropdown list box
        /// </summary>
        DropDown,
        
        /// <summary>
        /// Use a dropdown list box surrounded by a border
        /// </summary>
        DropDownWithBorder,
    }

	/// <summary>
    /// Specifies how to compare two strings
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ZalraLio", "1.0.2788.25655")]
    [Serializable()]
    public enum ExpectedReplyAsStringComparison
    {
        
        /// <summary>
        /// The strings are compared, equal when both strings are the same ignoring character case
        /// </summary>
        ExactIgnoreCase,
        
        /// <summary>
        /// The strings are compared, equal when both strings are the same including character case
        /// </summary>
        Exact,
        
        /// <summary>
        /// The strings are compared, equal when the first string contains the second ignoring character case
        /// </summary>
        PartOfReplyIgnoreCase,
        
        /// <summary>
        /// The strings are compared, equal when the first string contains the second including character case
        /// </summary>
        PartOfReply,
        
        /// <summary>
        /// The second string contains a regular expression to be evaluated against the first string
        /// </summary>
        RegularExpression,
    }

	/// <summary>
    /// Describes the behavior of the flow-break for nested layouts
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ZalraLio", "1.0.2788.25655")]
    [Serializable()]
    public enum FlowBreakInner
    {
        
        /// <summary>
        /// Flow break automatically adopts to the layout it is nested into
        /// </summary>
        Automatic,
        
        /// <summary>
        /// No matter how a layout is nested, a flow-break always stops all subsequent items from being displayed on the current row.
        /// </summary>
        Off,
    }

	/// <summary>
    /// Describes the behavior of the flow-break for layouts, where an outer layout is interrupted by a layout having a higher priority
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ZalraLio", "1.0.2788.25655")]
    [Serializable()]
    public enum FlowBreakOuter
    {
        
        /// <summary>
        /// The flow-break behaves in the same way a no-priority flow-break would behave
        /// </summary>
        Automatic,
        
        /// <summary>
        /// The flow break is moved beyond the items of the layout having the higher priority
        /// </summary>
        AfterItem,
    }

	/// <summary>
    /// Possible values for BackColor property of a LcGroupTypeFrame
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ZalraLio", "1.0.2788.25655")]
    [Serializable()]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public enum GroupTypeBackColor
    {
        
        /// <summary>
        /// Transparent background
        /// </summary>
        Transparent,
        
        /// <summary>
        /// Background Dark
        /// </summary>
        Dark,
        
        /// <summary>
        /// Background Light
        /// </summary>
        Light,
    }

	/// <summary>
    /// Possible values for Border property of a LcGroupTypeFrame
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ZalraLio", "1.0.2788.25655")]
    [Serializable()]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public enum GroupTypeBorder
    {
        
        /// <summary>
        /// No border
        /// </summary>
        None,
        
        /// <summary>
        /// Flat border
        /// </summary>
        Flat,
        
        /// <summary>
        /// Sunken border
        /// </summary>
        Sunken,
        
        /// <summary>
        /// Raised border
        /// </summary>
        Raised,
    }

	/// <summary>
    /// Possible values for Style property of a LcGroupTypeFrame
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ZalraLio", "1.0.2788.25655")]
    [Serializable()]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public enum GroupTypeStyle
    {
        
        /// <summary>
        /// No frame at all
        /// </summary>
        None,
        
        /// <summary>
        /// With frame
        /// </summary>
        Frame,
        
        /// <summary>
        /// Dark background
        /// </summary>
        DarkBackgroud,
        
        /// <summary>
        /// Frame with dark background
        /// </summary>
        FrameAndDarkBackground,
    }

	/// <summary>
    /// Specifies how a number string gets compared to an expected sting
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ZalraLio", "1.0.2788.25655")]
    [Serializable()]
    public enum NumberToBeReplacedComparison
    {
        
        /// <summary>
        /// The numbers get compared, equal if the numbers are equal within the precision range
        /// </summary>
        Equal,
        
        /// <summary>
        /// The numbers get compared, equal if the first number is equal or greater than the second number 
        /// within the precision range
        /// </summary>
        EqualOrGreater,
        
        /// <summary>
        /// The numbers get compared, equal if the first number is equal or less than the second number 
        /// within the precision range
        /// </summary>
        EqualOrLess,
        
        /// <summary>
        /// The numbers get compared, equal if the first number is greater than the second number 
        /// within the precision range
        /// </summary>
        Greater,
        
        /// <summary>
        /// The numbers get compared, equal if the first number is less then the second number 
        /// within the precision range
        /// </summary>
        Less,
    }

	/// <summary>
    /// Can be used in place of a literal value
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ZalraLio", "1.0.2788.25655")]
    [Serializable()]
    public enum ProductLevelType
    {
        
        /// <summary>
        /// Basic product level
        /// </summary>
        Basic,
        /// <summary>
        /// Alias for the Full product level
        /// </summary>
        FULL = 1,
        
        /// <summary>
        /// Full product level
        /// </summary>
        Full = 2,
        
        /// <summary>
        /// Advanced product level
        /// </summary>
        Advanced,
        
        /// <summary>
        /// Customer Engineering product level
        /// </summary>
        CE = 4,
        
        /// <summary>
        /// Field Service Engineer product level
        /// </summary>
        FSE = 5,
        
        /// <summary>
        /// Instant Support product level
        /// </summary>
        IS = 6,
        
        /// <summary>
        /// Factory product level
        /// </summary>
        Factory = 7,
        
        /// <summary>
        /// Alias for the Developer product level
        /// </summary>
        DEV = 8,
        
        /// <summary>
        /// Developer product level
        /// </summary>
        Developer,
    }

	/// <summary>
    /// Specifies the update mode of a combobox
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ZalraLio", "1.0.2788.25655")]
    [Serializable()]
    public enum SizeMode
    {
        
        /// <summary>
        /// No modification happens
        /// </summary>
        Default,
        
        /// <summary>
        /// Resizes the width of the selection field to DropDown width
        /// </summary>
        DropDownWidth,
    }

	/// <summary>
    /// Specifies how to compare two strings
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ZalraLio", "1.0.2788.25655")]
    [Serializable()]
    public enum TextToBeReplacedComparison
    {
        
        /// <summary>
        /// The strings get compared, equal if both strings are equal including character case
        /// </summary>
        Equal,
        
        /// <summary>
        /// The strings get compared, equal if both strings are equal ignoring character case
        /// </summary>
        EqualIgnoreCase,
        
        /// <summary>
        /// The strings get compared, equal if the second string is contained in the first string including character case
        /// </summary>
        Contains,
        
        /// <summary>
        /// The strings get compared, equal if the second string is contained in the first string ignoring character case
        /// </summary>
        ContainsIgnoreCase,
    }

	/// <summary>
    /// Specifies whether an element has to be shown or hidden
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ZalraLio", "1.0.2788.25655")]
    [Serializable()]
    public enum VisibleMode
    {
        
        /// <summary>
        /// No matter at all if the element is being shown or hiden
        /// </summary>
        NoMatter,
        
        /// <summary>
        /// The element has to be shown at the layout
        /// </summary>
        Visible,
        
        /// <summary>
        /// The element has to be hiden at the layout
        /// </summary>
        Invisible,
    }

	/// <summary>
    /// Specifies the ability to respond to SendSetpoint events
    /// </summary>
    public interface IControlScreenControl
    {
        
        /// <summary>
        /// An event raised when a method has received a SendSetpoint command in the process of executing a flowchart
        /// The event args is a container for a value that is a requested setpoint from a command
        /// </summary>
        event EventHandler<SetpointEventArgs> SendSetpoint;
        
        /// <summary>
        /// An event raised when a QuerySetpoint has been issued
        /// </summary>
        event EventHandler<SetpointEventArgs> QuerySetpoint;
        
        /// <summary>
        /// A list of event codes that will update the control
        /// </summary>
        string UpdateEventCodes { get; set; }
        
        /// <summary>
        /// The query polling interval in milliseconds
        /// </summary>
        int PollingInterval { get; set; }
        
        /// <summary>
        /// Whether or not the control should be actively polling
        /// </summary>
        bool PollingEnabled { get; set; }
        
        /// <summary>
        /// Specifies a popup screen name that is shown before the main operation is done
        /// </summary>
        string PrePopup { get; }
        
        /// <summary>
        /// Specifies a popup screen name that is shown after all other actions are complete
        /// </summary>
        string PostPopup { get; }
        
        /// <summary>
        /// Specifies a popup screen name that is shown after all other actions are complete, if the operation succeeded
        /// </summary>
        string PostPopupIfNoError { get; }
        
        /// <summary>
        /// Specifies a popup screen name that is shown after all other actions are complete, if the operation failed
        /// </summary>
        string PostPopupIfError { get; }
        
        /// <summary>
        /// Performs a a set (Query and Update), keeping the command as seen on UI. Upon success, calls UpdateSetpointDisplays().
        /// </summary>
        void PerformQuerySetpoint();
    }

	/// <summary>
    /// Specifies the ability to respond to license queries
    /// </summary>
    public interface IControlScreenControlLicensing
    {
        
        /// <summary>
        /// Event that fires when the instruments product level is required
        /// </summary>
        event EventHandler<ProductLevelEventArgs> QueryProductLevel;
        
        /// <summary>
        /// Instruments product level
        /// </summary>
        string CurrentProductLevel { get; set; }
    }

	/// <summary>
    /// Specifies the ability to respond to events when the status of this object has changed
    /// </summary>
    public interface IControlScreenControlNotifyHasBeenUpdated
    {
        
        /// <summary>
        /// Event that is raised when the HasBeenUpdated query has been answered
        /// </summary>
        event EventHandler<EventArgs> HasBeenUpdatedChanged;
        
        /// <summary>
        /// Used to specify the status of a query for the update status of this object
        /// If true, an value has been received and used for updating this object
        /// </summary>
        bool HasBeenUpdated { get; set; }
    }

	/// <summary>
    /// Specifies a custom control
    /// </summary>
    public interface IControlScreenCustomControl : IControlScreenControl
    {
        
        /// <summary>
        /// The underlying instrument
        /// </summary>
        object Instrument { get; set; }
        
        /// <summary>
        /// Gets or sets the current item
        /// </summary>
        object Item { get; set; }
    }

	/// <summary>
    /// Specifies the capability of a control to translate a named value into something the <see cref="VisibleMode"/> and <see cref="EnableMode"/>
    /// logic can use
    /// </summary>
    public interface IControlScreenNamedValueProvider
    {
        
        /// <summary>
        /// Queries a control for the current value of a given named value the control provides
        /// </summary>
        /// <param name="instrument">the instrument</param>
        /// <param name="item">the context item; may be NULL</param>
        /// <param name="name">the name</param>
        /// <returns>Returns the value associated to the name or NULL when a named value with the given name could not be found</returns>
        string GetValue(object instrument, object item, string name);
    }

	/// <summary>
    /// Specifies the properties common to specialized controls that send commands to the instruments
    /// </summary>
    public interface IControlScreenStandardControl : IControlScreenControl
    {
        
        /// <summary>
        /// The string format
        /// </summary>
        string Format { get; set; }
        
        /// <summary>
        /// The instruction part of a command using the following syntax "Command;*#qualifier"
        /// </summary>
        string Instruction { get; set; }
        
        /// <summary>
        /// Specifies the command to be sent when the Query property of any control is called.
        /// </summary>
        string Query { get; set; }
        
        /// <summary>
        /// The screen title
        /// </summary>
        string Title { get; set; }
        
        /// <summary>
        /// Tooltip text
        /// </summary>
        string Tooltip { get; set; }
        
        /// <summary>
        /// The predefined setpoints typically specified in xml
        /// </summary>
        string Setpoints { get; set; }
    }

	/// <summary>
    /// Specifies the minimum interface that a control button has to provide for being used in a popup screen
    /// </summary>
    public interface ILcButtonCtrl
    {
        
        /// <summary>
        /// An event raised when a button is clicked  
        /// </summary>
        event EventHandler SendClicked;
        
        /// <summary>
        /// A string of completely formed instructions, augmented by Command Statements and Embedded Actions.
        /// Instructions follow this syntax.  [instruction ';' setpoint]
        /// If there is no setpoint required, just the instruction is used.  If completed, this string will
        /// be directly sent from the UI to SCM, as a command performed by the user, bypassing the program
        /// and/or service tool on the controller.
        /// </summary>
        string Instruction { get; }
        
        /// <summary>
        /// The instruction that is used to query for instrument meta-data. This creates a feedback
        /// display of the setpoint for this button. 
        /// String format: [instruction] + ' ' + *rcl + [qualifier] + CR
        /// None is '_'. Source is 'M' or number value for INPUT numbers greater than 10. For
        /// INPUT channel 10 or 11, you can use 'f' or 'r' (or 'F' or 'R')
        /// </summary>
        string Query { get; }
        
        /// <summary>
        /// A semi-colon-delimited string containing about the command.  Please refer to Naming Conventions.doc for specific formatting and automatically generated setpoints.  
        /// A command may contain zero to n number of setpoints.  If present, each is delimited by a semi-color.  The reply from the either the Query
        /// or command could default to something is an error occurs.  The SCM cannot always return the units and format of the reply.
        /// Then a setpoint // might be used to parse the reply.
        /// </summary>
        string SetPoints { get; }
        
        /// <summary>
        /// The screen title (over radio buttons)
        /// </summary>
        string Title { get; }
        
        /// <summary>
        /// If not 0, this button is equipped to act as member of an exclusive group-of-1.
        /// </summary>
        int GroupID { get; set; }
        
        /// <summary>
        /// A string containing compatible modules
        /// </summary>
        string ModulePattern { get; }
        
        /// <summary>
        /// A string containing compatible otypes
        /// </summary>
        string CheckOTYPE { get; }
        
        /// <summary>
        /// A string containing compatible options
        /// </summary>
        string CheckOPT { get; }
        
        /// <summary>
        /// A string containing the minimal firmware revision needed
        /// </summary>
        string CheckMinFW { get; }
        
        /// <summary>
        /// A string containing the maximum supported firmware revision
        /// </summary>
        string CheckMaxFW { get; }
        
        /// <summary>
        /// If False, the button POSTs the query command if active to reply.setpoint
        /// If True, the button captures the 'source' and POSTs the query result as 'target'.setpoint
        /// upon 'server event' 'resident' '$source'';''$event'
        /// Where $source is a modules minidescriptor identifier (m_md_ident) that is also the base name of the module's resident file (e.g. M600EEP_3456.hex) and $event is either 'query' or reply_seqnum'. reply_seqnum is a number hardcode in the query string 
        /// </summary>
        bool ResidentMode { get; }
        
        /// <summary>
        /// Is used from the Module- or Entire Instrument Description to query and automatically set the required 
        /// command or setpoints once at startup
        /// </summary>
        /// <param name="reply">the reply to the initial software query</param>
        void SetQueryReply(string reply);
    }

	/// <summary>
    /// Specifies the ability of a control to notify the application of commands
    /// it has sent to the instrument
    /// </summary>
    public interface INotifyCommandSent
    {
        
        /// <summary>
        /// An event raised when a control receives a SendSetpoint event and the control determines that 
        /// it generated the command
        /// The event args are a container for the origination, channel, transaction ID and command issued
        /// </summary>
        event EventHandler<SetpointEventArgs> CommandSent;
    }

	/// <summary>
    /// Specifies a method control to be used in the sendcmd screen
    /// </summary>
    public interface ISendCmdCtrl
    {
        
        /// <summary>
        ///  The instruction, e.g. "LOAD_CFG;" + "1.program"
        ///  Instructions follow this syntax.  [instruction ';' setpoint]
        /// If there is no setpoint required, just the instruction is used.  If completed, this string will
        /// be directly sent from the UI to SCM, as a command performed by the user, bypassing the program
        /// and/or service tool on the controller.
        /// </summary>
        string Instruction { get; }
        
        /// <summary>
        /// A semi-colon-delimited string containing about the command.  Please refer to Naming Conventions.doc for specific formatting and automatically generated setpoints.  
        /// A command may contain zero to n number of setpoints.  If present, each is delimited by a semi-color.  The reply from the either the Query
        /// or command could default to something is an error occurs.  The SCM cannot always return the units and format of the reply.
        /// Then a setpoint // might be used to parse the reply.
        /// </summary>
        string SetPoints { get; }
        
        /// <summary>
        /// The screen title
        /// </summary>
        string Title { get; }
    }
}
