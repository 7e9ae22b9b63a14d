using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.UI;
using Agilent.LabDeviceToolkit.Xml;
using System.Runtime.Remoting;

namespace Agilent.LabDeviceToolkit.LC
{
	using System.Collections.Generic;

	using Agilent.LabDeviceToolkit.Xml;

	public class LCToolBase : LCBase, ICustomUI, ICustomActionItems, ICustomToolStrip, ITestClosing
	{
		private const int OCPY_FLAG_STARTS = 0x800; // ocpyAlgorithmStarts

		protected LCCustomUIBase mUI;
		protected SortedDictionary<string, Type> mFromModuleToUIMap;	// "G1120A|G1310A|G1316A" to "typeof(LC1200SingleQuad)"
		protected string mSupportedModuleType;

		public LCToolBase()
			: base()
		{
			mFromModuleToUIMap = new SortedDictionary<string, Type>();
			mSupportedModuleType = "";

			Automation.Initializing				+= new EventHandler(InternalOnInitializing);
			Automation.Activating				+= new EventHandler(InternalOnActivating);
			Automation.Activated				+= new EventHandler(OnActivated);
			Automation.Released					+= new EventHandler(OnReleased);
			Automation.Releasing				+= new EventHandler(InternalOnReleasing);
			TestAutomation.Starting				+= new EventHandler<TestStartEventArgs>(OnTestStarting);
			TestAutomation.Started				+= new EventHandler<TestStartEventArgs>(OnTestStarted);
			TestAutomation.Finished				+= new EventHandler<TestFinishEventArgs>(OnTestFinished);
		}

		/// <summary>
		/// Disposal is marshalled onto the thread that owns the control, as Windows Forms requires.
		/// </summary>
		private void LCToolDispose()
		{
			if (mUI.InvokeRequired)
			{
				mUI.Invoke(new MethodInvoker(LCToolDispose));
			}
			else
			{
				mUI.Dispose();
				mUI = null;
			}
		}

		/// <summary>
		/// Takes the module type (e.g. G1312A) of a LCModule. Looks up the control to represent this module. Returns the control or null.
		/// </summary>
		/// <param name="moduleTypeName">Such as G1312A</param>
		/// <returns>A UI or null</returns>
		public LCCustomUIBase CreateUserControlByModuleTypeName(string moduleTypeName)
		{
			if (moduleTypeName == null)
			{
				if (mFromModuleToUIMap.ContainsKey(""))
				{
					System.Reflection.Assembly assembly = mFromModuleToUIMap[""].Assembly;
					return assembly.CreateInstance(mFromModuleToUIMap[""].FullName) as LCCustomUIBase;
				}
				return null;
			}

			if (mFromModuleToUIMap.ContainsKey(moduleTypeName))
			{
				System.Reflection.Assembly assembly = mFromModuleToUIMap[moduleTypeName].Assembly;
				return assembly.CreateInstance(mFromModuleToUIMap[moduleTypeName].FullName) as LCCustomUIBase;
			}

			// Keys are also tried as regular expressions, but only after an exact match fails.
			// SortedDictionary enumerates keys in sorted order, so when several patterns match,
			// the first in sort order wins, not the first registered.
			foreach (string regex in mFromModuleToUIMap.Keys)
			{
				Regex rx = new Regex(regex);
				if (rx.IsMatch(moduleTypeName))
				{
					System.Reflection.Assembly assembly = mFromModuleToUIMap[regex].Assembly;
					return assembly.CreateInstance(mFromModuleToUIMap[regex].FullName) as LCCustomUIBase;
				}
			}
			// No exact key and no pattern matched, so this module type has no screen and the tool
			// refuses it rather than returning null.
			throw EnhancedLCPluginException.New(Strings.ResourceManager, "ExceptionModuleNotSupported", ModuleUnderTest == null ? "<Undefined Module Under Test>" : ModuleUnderTest.ModuleType);
		}

		/// <summary>
		/// Runs on every activation, so the UI is initialized again each time the tool is
		/// activated.
		/// </summary>
		private void InternalOnActivating(object sender, EventArgs e)
		{
			if (mUI != null)
			{
				mUI.Initialize(this);
			}
			OnActivating(sender, e);
		}

		protected virtual void OnActivating(object sender, EventArgs e)
		{
		}

		protected virtual void OnActivated(object sender, EventArgs e)
		{
		}

		private void InternalOnInitializing(object sender, EventArgs e)
		{
			// SupportedModuleType is set before the derived OnInitializing runs, so overrides
			// already see it. When the string is empty or null, any earlier value is left
			// unchanged.
			string supportedModuleTypes = GetSupportedModuleTypeString();
			if (!string.IsNullOrEmpty(supportedModuleTypes))
			{
				SupportedModuleType = new Regex(supportedModuleTypes);
			}

			OnInitializing(sender, e);
		}

		protected virtual void OnInitializing(object sender, EventArgs e)
		{
		}

		protected virtual void OnInitialized(object sender, EventArgs e)
		{
		}

		private void InternalOnReleasing(object sender, EventArgs e)
		{
			// When InstrumentLocked is true, the locks are deliberately left in place on close.
			// Only an unflagged UI has its module locks released here.
			OnReleasing(sender, e);
			if (mUI != null)
			{
				if (!mUI.InstrumentLocked)
				{
					// The instrument is NOT locked by this control. Release all locks.
					ReleaseModuleLocks();
				}
				mUI.PerformUIReleasing(this, e);
				mUI.PerformUIReleased(this, e);
				// Must come last, because the releasing and released calls above still use mUI,
				// and LCToolDispose sets it to null.
				LCToolDispose();
			}
		}

		protected virtual void OnReleasing(object sender, EventArgs e)
		{
		}

		protected virtual void OnReleased(object sender, EventArgs e)
		{
		}

		protected virtual void OnTestStarted(object sender, TestStartEventArgs e)
		{
		}

		protected virtual void OnTestStarting(object sender, TestStartEventArgs e)
		{
		}

		protected virtual void OnTestFinished(object sender, TestFinishEventArgs e)
		{
		}

		protected void MapModuleTypeNamesToUserControl(string moduleTypeNames, Type typeOfUserControl)
		{
			// Note: 
			// The first key passed in is used if the instrument contains no module
			// (thus there is no type to check against)

			if (string.IsNullOrEmpty(moduleTypeNames))
			{
				// Cannot look up null. Is this a test for a turned off LC system?
				mFromModuleToUIMap.Clear();
				// An empty module list wipes every earlier mapping and leaves only the "" key.
				// That key is what GetUI looks up when there is no module under test, and it also
				// makes GetSupportedModuleTypeString return null.
				mFromModuleToUIMap.Add("", typeOfUserControl);
			}
			else
			{
				foreach (string moduleTypeName in moduleTypeNames.Split('|'))
				{
					// A type name that is already mapped keeps its first control, so a later call
					// cannot override it.
					if (!mFromModuleToUIMap.ContainsKey(moduleTypeName))
					{
						mFromModuleToUIMap.Add(moduleTypeName, typeOfUserControl);
					}
				}
			}
		}
		protected string GetSupportedModuleTypeString()
		{
			// A SUPPORTED_MODULES value in the test XML takes precedence over the keys mapped in
			// code.
			if (TestXML != null && TestXML.TEST_SPECIFIC != null && TestXML.TEST_SPECIFIC.GENERAL != null && !string.IsNullOrEmpty(TestXML.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES))
			{
				return TestXML.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES;
			}
			else if (mFromModuleToUIMap == null)
			{
				return null;
			}
			else if (mFromModuleToUIMap.Keys.Count == 0 || mFromModuleToUIMap.ContainsKey(""))
			{
				return null;
			}
			else
			{
				// Joins the keys into one alternation pattern. For example, keys G1310A and G1312A
				// give "(G1310A|G1312A)".
				int count = 0;
				StringBuilder sb = new StringBuilder();
				sb.Append("(");
				foreach (string moduleType in mFromModuleToUIMap.Keys)
				{
					sb.Append(moduleType);
					count++;
					if (count < mFromModuleToUIMap.Keys.Count)
					{
						sb.Append("|");
					}
				}
				sb.Append(")");
				return sb.ToString();
			}
		}

		public bool BitmaskContainsCode(LC1100Module filteredByModule, Agilent.LabDeviceToolkit.Xml.ModuleLock[] moduleLocks, int code)
		{
			if (moduleLocks == null)	// no locks required
			{
				return false;
			}

			foreach (Agilent.LabDeviceToolkit.Xml.ModuleLock locks in moduleLocks)
			{
				// Without an instrument there are no modules to filter, so any lock entry whose
				// bitmask holds the code counts, whatever its module mask.
				if (Instrument == null)
				{
					// all modules
					if (new LCBase.ModuleLock(null, locks.BITMASK).BitMaskContainsCode(code))
					{
						return true;
					}
				}
				else
				{
					if (filteredByModule != null)
					{
						// Is this module filtered by this module mask?
						if (IsModuleInModuleMask(filteredByModule, locks.MODULE_MASK, locks.MODULE_TYPE))
						{
							// The module is inside of the list of modules as required by the XML
							// Do the bitmask values contain the locking code that we are looking for?
							if (new LCBase.ModuleLock(null, locks.BITMASK).BitMaskContainsCode(code))
							{
								return true;
							}
						}
					}
					else
					{
						// Run through all modules, as defined by the XML file
						foreach (LC1100Module module in Instrument.Modules)
						{
							// Is this module filtered by this module mask?
							if (IsModuleInModuleMask(module, locks.MODULE_MASK, locks.MODULE_TYPE))
							{
								// The module is inside of the list of modules as required by the XML
								// Do the bitmask values contain the locking code that we are looking for?
								if (new LCBase.ModuleLock(null, locks.BITMASK).BitMaskContainsCode(code))
								{
									return true;
								}
							}
						}

					}
				}
			}
			return false;
		}

		public bool IsModuleInModuleMask(LC1100Module module, ModuleLockClass moduleMask, string moduleType)
		{
			if (module == null)
			{
				return false;
			}
			else if (Regex.IsMatch(module.ModuleType, MODULES_WITHOUT_OCPY))
			{
				return false;
			}

			switch (moduleMask)
			{
				case ModuleLockClass.ALL:
					return true;

				case ModuleLockClass.MODULE_UNDER_TEST:
					// CURRENT_MODULE and OTHER_MODULES compare against ModuleUnderTest; with none
					// set, no module is current and every module is other.
					if (ModuleUnderTest != null && module.ModuleUniqueIdentifier == ModuleUnderTest.ModuleUniqueIdentifier)
					{
						return true;
					}
					break;

				case ModuleLockClass.OTHER_MODULES:
					// using 'not equals' to ensure that other modules get deactivated
					if (ModuleUnderTest == null || module.ModuleUniqueIdentifier != ModuleUnderTest.ModuleUniqueIdentifier)
					{
						return true;
					}
					break;

				// The type comparison ignores case.
				case ModuleLockClass.MODULE_TYPE:
					if (module.ModuleType.Equals(moduleType, StringComparison.OrdinalIgnoreCase))
					{
						return true;
					}
					break;
			}
			// if it has not been selected, exit
			return false;
		}

		public ModuleState GetRequiredModuleState(LC1100Module module, ModuleState[] moduleStates)
		{
			if (moduleStates == null)
			{
				return null;
			}
			// States are checked in order, and the first whose mask covers the module is returned.
			// Null means no required state applies.
			foreach (ModuleState state in moduleStates)
			{
				if (IsModuleInModuleMask(module, state.MODULE_MASK, state.MODULE_TYPE))
				{
					return state;
				}
			}
			return null;
		}


		#region ICustomUI Members

        UserControl ICustomUI.CustomUI
		{
			get 
			{
				return GetUI();
			}
		}

		private UserControl GetUI()
		{
			if (mUI == null)
			{
				if (ModuleUnderTest == null)
				{
					mUI = CreateUserControlByModuleTypeName("");
				}
				else
				{
					mUI = CreateUserControlByModuleTypeName(ModuleUnderTest.ModuleType);
				}

				if (mUI != null)
				{
					mUI.TestResultCreated += new EventHandler(mUI_TestResultCreated);

					if (TestXML != null && TestXML.TEST_SPECIFIC != null && TestXML.TEST_SPECIFIC.GENERAL != null)
					{
						// Setting the InstrumentLocked property in the mUI to true
						// controls the number of InterfaceErrorExceptions displayed
						// to the user. 
						// If this test will EXPLICITLY lock the instrument, we can
						// safely set this to true. For any other test, setting this to 
						// true will NOT release the lock when the LC Test 
						// Plugin is closed.
						string LockSuccess = LockModules(TestXML.TEST_SPECIFIC.GENERAL.REQUIRED_LOCKS);

						mUI.Initialize(this);
						if (!string.IsNullOrEmpty(LockSuccess))
						{
							mUI.InstrumentLocked = true;
						}
						else
						{
							if (!string.IsNullOrEmpty(CheckForRequiredStates(TestXML.TEST_SPECIFIC.GENERAL.REQUIRED_STATES)))
							{
								mUI.InstrumentLocked = true;
							}
						}

						// Check if the ocpy algorithm is locked, if the CAN msg used to lock it is inside of llmAnalysis (flag: 0x800)
						if (BitmaskContainsCode(ModuleUnderTest, TestXML.TEST_SPECIFIC.GENERAL.REQUIRED_LOCKS, OCPY_FLAG_STARTS))
						{
							mUI.AutoLockIfAnalysisStarts = false;
						}
						else
						{
							ModuleState state = GetRequiredModuleState(ModuleUnderTest, TestXML.TEST_SPECIFIC.GENERAL.REQUIRED_STATES);
							if (state != null && state.NO_ANALYSIS)
							{
								mUI.AutoLockIfAnalysisStarts = false;
							}
						}
					}
					else
					{
						mUI.Initialize(this);
					}

				}
			}

			return mUI;
		}

		private void mUI_TestResultCreated(object sender, EventArgs e)
		{
		}
		#endregion

		#region ICustomActionItems Members
		private NotifyingList<LdtUIAction> mActionList = null;

		public NotifyingList<LdtUIAction> CustomActionItems
		{
			get
			{
				// Only a non-null list is cached. While no UI can be created, each call tries
				// GetUI again.
				if (mActionList != null)
				{
					return mActionList;
				}
				if (mUI == null)
				{
					GetUI();
				}
				if (mUI == null)
				{
					return null;
				}
				mActionList = mUI.ActionItems;
				return mActionList;
			}
		}
		#endregion

		#region ICustomToolStrip Members
		private MenuStrip mCustomToolStrip = null;
		private bool mIsCustomToolStripSet = false;

		public ToolStrip CustomToolStrip
		{
			get 
			{
				// The flag caches the result even when the menu is null, so MenuForUIApplication
				// is read once after a UI exists.
				if (mIsCustomToolStripSet)
				{
					return mCustomToolStrip;
				}

				if (mUI == null)
				{
					GetUI();
				}
				if (mUI == null)
				{
					return null;
				}
				mCustomToolStrip = mUI.MenuForUIApplication;
				mIsCustomToolStripSet = true;
				return mCustomToolStrip;
			}
		}
		#endregion
		#region ITestClosing Members

		public bool CanClose()
		{
			if (mUI != null)
			{
				if (mUI is ITestClosing)
				{
					try
					{
						return ((ITestClosing)mUI).CanClose();
					}
					catch (InstrumentInvalidException)
					{
						return true;
					}
					catch (ArgumentNullException)
					{
						return true;
					}
				}
				else
				{
					return true;
				}
			}
			else
			{
				// With no UI there is nothing to ask, so closing is allowed.
				return true;
			}
		}
		#endregion
	}
}
