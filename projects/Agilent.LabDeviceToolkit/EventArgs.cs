/*
 * Declares the EventArgs types that carry data for the toolkit's events: instruments, test sets,
 * test status, log lines, UI header settings, UI actions and named items. Most keep their data in
 * public writable fields set by the constructor. The UI action, debug UI and item types expose
 * read-only properties instead. Several types inherit so that, for example, a test start event
 * also carries the test ID and panel text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit
{
	public class InstrumentEnvironmentEventArgs : EventArgs
	{
		public CONNECTED_INSTRUMENT[]	ConnectedInstruments;

		public InstrumentEnvironmentEventArgs(CONNECTED_INSTRUMENT[] connectedInstruments)
		{
			ConnectedInstruments = connectedInstruments;
		}
	}

	public class InstrumentsEventArgs : EventArgs
	{
		public INSTRUMENT[]     Instruments;
		
		public InstrumentsEventArgs(INSTRUMENT[] instruments)
		{
			Instruments = instruments; 
		}
	}
	
	/// <summary>
	/// Inherits the Instruments field, so one argument carries both the test set and its
	/// instruments.
	/// </summary>
	public class ConfigurationEventArgs: InstrumentsEventArgs
	{
		public TESTSET		Testset;
		
		public ConfigurationEventArgs(TESTSET testSet, INSTRUMENT[] instrSet): base(instrSet)
		{
			Testset = testSet; 
		}
	}

	public class IsValidEventArgs : EventArgs
	{
		public bool IsValid;

		public IsValidEventArgs(bool isValid)
		{
			IsValid = isValid;
		}
	}
	
	public class StatusTextEventArgs : EventArgs
	{
		public string StatusText;
		
		public StatusTextEventArgs(string statusText)
		{
			StatusText = statusText;
		}
	}
	
	/// <summary>
	/// Base of the test-scoped arguments; TestActivate, TestStart, TestProperty and TestData all
	/// carry TestId through it.
	/// </summary>
	public class TestIDEventArgs: EventArgs
	{
		public int TestId;
		
		public TestIDEventArgs(int testId)
		{
			TestId = testId;
		}
	}
	
	public class TestActivateEventArgs: TestIDEventArgs
	{
		public string PanelText;
		public TestActivateEventArgs(int testId, string panelText) : base(testId)
		{
			PanelText = panelText;
		}
	}
	
	/// <summary>
	/// Adds the return mode to the ID and panel text inherited from TestActivateEventArgs.
	/// </summary>
	public class TestStartEventArgs: TestActivateEventArgs
	{
		public LdtBase.AutomationControl.ReturnModes ReturnMode;
		public TestStartEventArgs(int testId, string panelText, LdtBase.AutomationControl.ReturnModes returnMode) : base(testId, panelText)
		{
			ReturnMode = returnMode;
		}
	}
	
	public class TestStatusEventArgs: EventArgs
	{
		public TESTSTATUS	TestStatus;
		
		public TestStatusEventArgs(TESTSTATUS testStatus)
		{
			TestStatus = testStatus;
		}
	}

	public class TestPropertyEventArgs : TestIDEventArgs
	{
		public string PropertyName;
		public TestPropertyEventArgs(int id, string propertyName) : base(id)
		{
			PropertyName = propertyName;
		}
	}

	/// <summary>
	/// Header content for the UI; the gradient colors are meaningful only when ColorSpecified is
	/// true.
	/// </summary>
	public class GlobalUIHeaderEventArgs : EventArgs
	{
		public System.Drawing.Image	Icon;
		public string				Text;
		public Color				GradientBeginColor;
		public Color				GradientEndColor;

		/// <summary>
		/// Set only by the four-argument constructor; with the two-argument one the colors stay at
		/// default(Color), which is Color.Empty.
		/// </summary>
		private bool				colorSpecified	= false;

		public bool ColorSpecified
		{
			get{return colorSpecified;}
		}

		public GlobalUIHeaderEventArgs(System.Drawing.Image icon, string text)
		{
			Icon = icon;
			Text = text;
		}

		public GlobalUIHeaderEventArgs(	System.Drawing.Image icon, string text, 
										Color gradientBeginColor,
										Color gradientEndColor): this(icon, text)
		{
			GradientBeginColor = gradientBeginColor;
			GradientEndColor = gradientEndColor;
			colorSpecified = true;
		}
	}
	
	public class LogLineEventArgs : EventArgs 
	{
		public	string	Message;
		public	LOG_CATEGORY Category;
		
		public LogLineEventArgs(string message, LOG_CATEGORY category)
		{
			Message = message;
			Category = category;
		}
	}

	/// <summary>
	/// Adds the source that produced the line to the message and category of LogLineEventArgs.
	/// </summary>
	public class LogLineWithSourceEventArgs : LogLineEventArgs 
	{
		public	string	Source;

		public LogLineWithSourceEventArgs(string message, string source, LOG_CATEGORY category) : base(message, category)
		{
			Source = source;
		}
	}
	
	public class TestDataEventArgs : TestIDEventArgs
	{
		public	object		Data;
		public TestDataEventArgs(int testId, object data) : base(testId)
		{
			Data = data;
		}
	}

	public class DataEventArgs : EventArgs
	{
		public	object		Data;
		public DataEventArgs(object data)
		{
			Data = data;
		}
	}

	/// <summary>
	/// Aborted and AbortedByUser are separate flags, so a run can be aborted without the user
	/// causing it.
	/// </summary>
	public class ProcedureFinishEventArgs : EventArgs
	{
		public bool Aborted;
		public bool AbortedByUser;
		public ProcedureFinishEventArgs(bool aborted, bool abortedByUser)
		{
			Aborted = aborted;
			AbortedByUser = abortedByUser;
		}
	}

	/// <summary>
	/// Pairs the final test status with the same two abort flags that ProcedureFinishEventArgs
	/// uses.
	/// </summary>
	public class TestFinishEventArgs : TestStatusEventArgs
	{
		public bool Aborted;
		public bool AbortedByUser;
		public TestFinishEventArgs(TESTSTATUS testStatus, bool aborted, bool abortedByUser) : base(testStatus)
		{
			Aborted			= aborted;
			AbortedByUser	= abortedByUser;
		}
	}

	public class ProcedureStepConfirmationEventArgs : EventArgs
	{
		public bool NeedInputVerify;
		public string	UserInput;
		public ProcedureStepConfirmationEventArgs(bool needInputVerify, string userInput)
		{
			NeedInputVerify		= needInputVerify;
			UserInput			= userInput;
		}
	}

	public class AnotherTestStatusEventArgs : EventArgs
	{
	    public LdtBase	Test;
	    public TestAutomationState TestAutomationState;
	    public AnotherTestStatusEventArgs(LdtBase test, TestAutomationState testAutomationState) 
	    {
	        Test					= test;
	        this.TestAutomationState= testAutomationState;
	    }
    }

	/// <summary>
	/// Adds no members; it exists as a separate type with the same test and state data.
	/// </summary>
	public class TestStatusChangedEventArgs : AnotherTestStatusEventArgs 
	{
		public TestStatusChangedEventArgs(LdtBase test, TestAutomationState testAutomationState): base (test, testAutomationState) 
		{
		}
	}

	public class FileNameEventArgs : EventArgs
	{
		public string FileName;
		public FileNameEventArgs(string fileName)
		{
			FileName = fileName;
		}
	}

	/// <summary>
	/// Carries the command line for the reload and whether the current connection is kept across
	/// it.
	/// </summary>
	public class ReloadTestsetRequestEventArgs : EventArgs
	{
		public string CommandLineArgs;
		public bool KeepConnection;
		public ReloadTestsetRequestEventArgs(string commandLineArgs, bool keepConnection)
            {
            CommandLineArgs = commandLineArgs;
		KeepConnection = keepConnection;
		    }
		}

	public class LogEventArgs : EventArgs
	{
		public string Message;
		public Exception Exception;
		public LogEventArgs(string message, Exception e)
		{
			Message = message;
			Exception = e;
		}
	}

	//Event raised when an item is closed
	public class ItemClosedEventArgs : EventArgs
	{
		//Name of the item that got closed.
		private string	_Name;
		/// <summary>
		/// Unlike most of these arguments, the name can also be replaced after construction.
		/// </summary>
		public string ItemName
		{
			get { return _Name; }
			set { _Name = value; }
		}
		public ItemClosedEventArgs(string name)
		{
			_Name = name;
		}
	}

	/// <summary>
	/// Holds the action read-only; it can only be set through the constructor.
	/// </summary>
	public class LdtUIActionEventArgs : EventArgs
	{
		private LdtUIAction	_action = null;
		public LdtUIAction Action
		{
			get{return _action;}
		}

		public LdtUIActionEventArgs(LdtUIAction action)
		{
			_action  = action;
		}
	}

	/// <summary>
	/// The menu strip holding the available actions is exposed read-only.
	/// </summary>
	public class LdtUIActionListEventArgs : EventArgs
	{
		private MenuStrip	_menuItems = null;
		public MenuStrip Actions
		{
			get{return _menuItems;}
		}

		public LdtUIActionListEventArgs(MenuStrip menuItems)
		{
			_menuItems  = menuItems;
		}
	}

	public class LdtExternalDebugUIEventArgs : EventArgs
	{
		private ExternalUIBase	_DebugUI	= null;
		public ExternalUIBase DebugUI
		{
			get{return _DebugUI;}
		}

		public LdtExternalDebugUIEventArgs(ExternalUIBase debugUI)
		{
			_DebugUI = debugUI;
		}
	}

	/// <summary>
	/// Pairs any object with a name; both are read-only after construction.
	/// </summary>
	public class ItemEventArgs : EventArgs
	{
		private string mItemName;
		private object mItem;
		public ItemEventArgs(string itemName, object item)
		{
			mItem = item;
			mItemName = itemName;
		}

		public string ItemName
		{
			get{return mItemName;}
		}

		public object Item
		{
			get{return mItem;}
		}
	}
}
