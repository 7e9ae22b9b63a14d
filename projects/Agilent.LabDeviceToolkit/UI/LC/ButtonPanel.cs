/*
 * Builds and runs a WinForms panel of command controls for one LC instrument module. Command
 * definitions are collected with the Add methods and groups with AddGroup. SetFilter then builds
 * controls only for the definitions valid for the chosen module. It places each control in its
 * group, or in a Miscellaneous group when no group matches, and lays the groups out as nodes of a
 * collapsible tree. Controls raise events to query or send setpoints, and the panel forwards these
 * through the device driver to the filtered module, raising CommandSend with each send's reply.
 * Controls register update event codes in a shared, locked map, so event data from the driver,
 * possibly arriving on another thread, re-queries and briefly flashes the matching controls on the
 * UI thread.
 */
namespace Agilent.LabDeviceToolkit.UI.LC
{
   using System;
   using System.IO;
   using System.ComponentModel;
   using System.Drawing;
   using System.Windows.Forms;
   using System.Collections.Generic;
   using System.Threading;
   using System.Reflection;

   using Agilent.LabDeviceToolkit.IO;
   using Agilent.LabDeviceToolkit.Windows.Forms;
   using AGG = AgilentGraph;
   using Agilent.LabDeviceToolkit.Analysis;
   using System.Globalization;
   using Agilent.LabDeviceToolkit.LC.DataConfig;
   using Agilent.LabDeviceToolkit.LC;
   using Strings = Agilent.LabDeviceToolkit.LC.Strings;
   using CommandMultipleChoiceStyle = Agilent.LabDeviceToolkit.LC.InstrumentControlScreen.CommandMultipleChoiceStyle;
   using InstructionPopup = Agilent.LabDeviceToolkit.LC.InstrumentControlScreen.InstructionPopup;

   /// <summary>
   /// A user control whose only direct child is one tree, ctBtnGroups. The tree's top-level nodes
   /// are group headers, and each has a child node holding the group's controls. When the panel
   /// sits inside a tree node, its height follows the visible content.
   /// </summary>
   public class ButtonPanel : UserControl
   {
      /// <summary>
      /// Set once through DeviceDriver. Every query and send goes through it, and its DataReceived
      /// event drives the update-code refresh. Handlers return early while it is null.
      /// </summary>
      private IxteVexDevDrv mLCDriver = null;
      /// <summary>
      /// The module from the last SetFilter call with a non-null module; sends and queries from
      /// controls go to the driver module whose unique identifier matches it.
      /// </summary>
      private LC1100Module mModuleFilter = null;
      private CommandLine mCommandLine = null;
      /// <summary>
      /// Groups registered by AddGroup. They are searched by ID when placing controls and by
      /// ParentID when nesting. They persist across SetFilter calls; only their contents are
      /// cleared.
      /// </summary>
      private List<GroupControls> mButtonGroups;
      private List<CSButton> mButtons;           //All CS commands with Type == Button
      private List<CSControlCmd> mCmds;            //All CS commands with Type == ControlCmd
      private List<CSComplexCmd> mCmdsComplex;       //All CS commands with SubType == Complex
      private List<CSMultiChoiceCmd> mCmdsMulti;       //All CS commands with SubType == MultiState
      private List<CSCustomControlCmd> mCmdsCustom;      //All CS commands with SubType == CustomCtrl
      private List<ILcButtonCtrl> mCustomControls;   //All IControlScreenControl objects loaded from CS xml file
      private List<CSControlTextCmd> mCmdTexts;       //All CS commands with Type == ControlTextCmd
      /// <summary>
      /// Catch-all group for controls whose GroupID matches no registered group. It is not in
      /// mButtonGroups, so DisplayGroups adds it as its own tree node after the registered groups.
      /// </summary>
      private GroupControls mMisc;
      /// <summary>
      /// Holds the command line, which SetFilter adds when ShowCommandLine has been called.
      /// </summary>
      private GroupControls mCmdLine;
      private ImageList mIcons;


      /// <summary>
      /// Handed to licensed custom controls when they are built; changing it later does not reach
      /// controls that already exist.
      /// </summary>
      private string mCurrentProductLevel;
      private CustomUCTree ctBtnGroups;
      private ToolTip buttonTip;
      public event EventHandler<CommandSendEventArgs> CommandSend;
      public event EventHandler<ProductLevelEventArgs> QueryProductLevel;
      /// <summary>
      /// While true, controls are built without querying the instrument and polling is off. Queries
      /// answer empty, and driver data events do not refresh controls.
      /// </summary>
      private bool mSuppressSetpointQueries = false;
      /// <summary>
      /// When true, a query the instrument rejects is reported through CommandSend just like a sent
      /// command.
      /// </summary>
      private bool mShowQuerySetpointErrors = false;
      /// <summary>
      /// Maps each update event code to the controls to refresh when the driver reports event data
      /// with that code. It is locked because the driver may raise DataReceived on another thread.
      /// </summary>
      private Dictionary<string, List<IControlScreenControl>> mUpdateEvents = new Dictionary<string, List<IControlScreenControl>>();
      private IContainer components = null;

      /// <summary>
      /// Creates the empty definition lists and the two built-in groups; no command controls exist
      /// until SetFilter builds them.
      /// </summary>
      public ButtonPanel()
      {
         InitializeComponent();

         mCustomControls = new List<ILcButtonCtrl>();
         mButtonGroups = new List<GroupControls>();
         mButtons = new List<CSButton>();
         mCmds = new List<CSControlCmd>();
         mCmdsComplex = new List<CSComplexCmd>();
         mCmdsMulti = new List<CSMultiChoiceCmd>();
         mCmdsCustom = new List<CSCustomControlCmd>();
         mCmdTexts = new List<CSControlTextCmd>();

         mMisc = new GroupControls();
         mMisc.BackColor = Color.WhiteSmoke;
         // The built-in groups get priorities 100 and 101, and the command-line group also starts
         // collapsed.
         mMisc.Priority = 100;
         mMisc.Title = Strings.ControlScreenMiscellaneous;
         mCmdLine = new GroupControls();
         mCmdLine.BackColor = Color.WhiteSmoke;
         mCmdLine.Priority = 101;
         mCmdLine.Title = Strings.ControlScreenCommandLine;
         mCmdLine.InitialCollapse = true;

         mCurrentProductLevel = string.Empty;
      }

      public IxteVexDevDrv DeviceDriver
      {
         set
         {
            // Only the first assignment takes effect, so the DataReceived subscription is made
            // once and later values are ignored. A command line created earlier by ShowCommandLine
            // gets the same driver here; one created later takes it in ShowCommandLine.
            if (mLCDriver == null)
            {
               mLCDriver = value;
               mLCDriver.DataReceived += new EventHandler<ComponentDataEventArgs>(mLCDriver_DataReceived);
               if (mCommandLine != null)
               {
                  mCommandLine.DeviceDriver = value;
               }
            }
         }
      }

      public ImageList TreeImages
      {
         get { return ctBtnGroups.ImageList; }
         set { ctBtnGroups.ImageList = value; }
      }

      public bool HasButtons
      {
         get { return ctBtnGroups.Nodes.Count > 0; }
      }

      public bool SuppressSetpointQueries
      {
         get { return mSuppressSetpointQueries; }
         set
         {
            // Acts only on a real change. Turning suppression off gives each control found the
            // driver again, queries its setpoint and restarts polling for controls with a positive
            // PollingInterval. Turning it on only stops polling.
            if (value != mSuppressSetpointQueries)
            {
               SuspendLayout();
               mSuppressSetpointQueries = value;
               List<IControlScreenControl> controlScreenControls = new List<IControlScreenControl>();
               // Collects controls from the whole child hierarchy, including those held inside
               // groups and tree nodes.
               FindControlScreenControls(this, ref controlScreenControls);
               foreach (IControlScreenControl control in controlScreenControls)
               {
                  if (!mSuppressSetpointQueries)
                  {
                     SetDeviceDriver(control);
                     control.PerformQuerySetpoint();
                     control.PollingEnabled = control.PollingInterval > 0;
                  }
                  else
                     control.PollingEnabled = false;
               }
               ResumeLayout(true);
            }
         }
      }

      public bool ShowQuerySetpointErrors
      {
         get { return mShowQuerySetpointErrors; }
         set { mShowQuerySetpointErrors = value; }
      }

      public string CurrentProductLevel
      {
         get { return mCurrentProductLevel; }
         set { mCurrentProductLevel = value; }
      }

      protected override void Dispose(bool disposing)
      {
         // The tooltip is released whatever the value of disposing. The panel's handler is
         // detached from the driver so the driver no longer calls into a disposed panel. A new
         // delegate for the same method removes the earlier subscription because delegates compare
         // by target and method.
         buttonTip.RemoveAll();
         buttonTip.Dispose();
         if (mLCDriver != null)
         {
            mLCDriver.DataReceived -= new EventHandler<ComponentDataEventArgs>(mLCDriver_DataReceived);
         }
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      protected override void OnVisibleChanged(EventArgs e)
      {
         // Recomputes the panel's height from the tree on every visibility change, since shown and
         // hidden nodes change the total.
         tree_SizeChange(null, new EventArgs());
         base.OnVisibleChanged(e);
      }

      /// <summary>
      /// Stores a button-style control under a group ID and routes its SendClicked to
      /// control_SendClicked, which builds and sends the instruction.
      /// </summary>
      public void AddCustomControl(ILcButtonCtrl control, int groupID)
      {
         control.GroupID = groupID;
         control.SendClicked += new EventHandler(control_SendClicked);
         mCustomControls.Add(control);
      }

      /// <summary>How grave a notification of a control of this panel is.</summary>
      public enum NotificationLevel
      {
         ERROR,
      }

      /// <summary>Shows a notification of a control of this panel (such as the command line) to the user.</summary>
      public void OnNotification(NotificationLevel level, string message)
      {
         // The level's name becomes the caption, and the icon is the error icon whatever the
         // level.
         MessageBox.Show(this, message, level.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

      public void OnError(Exception ex)
      {
         // Shows only the exception's message, not its type or stack.
         OnNotification(NotificationLevel.ERROR, ex.Message);
      }

      /// <summary>
      /// Fills the setpoint values into an instruction as the panel's controls send it ("{0}"
      /// placeholders, "@" placeholders, or the values appended).
      /// </summary>
      public static string PreformatInstruction(string instruction, string setpointValues)
      {
         return new SetpointEventArgs(instruction, string.Empty, setpointValues).Instruction;
      }

      /// <summary>
      /// Creates a new command line on each call. The next SetFilter filters it to the module and
      /// adds it to the command-line group. Commands it sends are re-raised through this panel's
      /// CommandSend.
      /// </summary>
      public void ShowCommandLine()
      {
         mCommandLine = new CommandLine();
         mCommandLine.DeviceDriver = mLCDriver;
         mCommandLine.CommandSend += new EventHandler<CommandSendEventArgs>(mCommandLine_CommandSend);
      }

      public void AddGroup(string title, int id, int parentId, int priority, string validForModule)
      {
         // Same as the full overload with the group initially expanded.
         AddGroup(title, id, parentId, priority, validForModule, false);
      }

      /// <summary>
      /// Only records the group; it reaches the tree after SetFilter places at least one control in
      /// it. A ParentID above -1 makes it a subgroup nested in the group with that ID rather than a
      /// tree node of its own.
      /// </summary>
      public void AddGroup(string title, int id, int parentId, int priority, string validForModule, bool collapsed)
      {
         //Load a group into mButtonGroups.
         GroupControls newGroup = new GroupControls();
         newGroup.BackColor = Color.WhiteSmoke;
         newGroup.Title = title;
         newGroup.ID = id;
         newGroup.ParentID = parentId;
         newGroup.Priority = priority;
         newGroup.InitialCollapse = collapsed;
         mButtonGroups.Add(newGroup);
      }

      public void AddButton(CSButton btn)
      {
         // The Add methods only store definitions. The controls are built in SetFilter, and each
         // call of SetFilter rebuilds them from these lists.
         mButtons.Add(btn);
      }

      public void AddCtrlCmd(CSControlCmd cmd)
      {
         mCmds.Add(cmd);
      }

      public void AddCtrlCmdComplex(CSComplexCmd cmd)
      {
         mCmdsComplex.Add(cmd);
      }

      public void AddCtrlCmdMulti(CSMultiChoiceCmd cmd)
      {
         mCmdsMulti.Add(cmd);
      }

      public void AddCtrlCmdCustom(CSCustomControlCmd cmd)
      {
         mCmdsCustom.Add(cmd);
      }

      public void AddCtrlTextCmd(CSControlTextCmd cmd)
      {
         mCmdTexts.Add(cmd);
      }

      public void SetFilter(LC1100Module module)
      {
         // A null module leaves the current contents untouched.
         if (module == null)
         {
            return;
         }

         SuspendLayout();
         buttonTip.RemoveAll();
         // Tree nodes, tooltips, group contents and the update event codes of the removed controls
         // are cleared before rebuilding, so calling this again does not duplicate controls.
         ctBtnGroups.Clear();
         mMisc.ClearControls();
         lock (mUpdateEvents)
            mUpdateEvents.Clear();

         // Stored before building because addCmd_QuerySetpoint and the send handlers address
         // mModuleFilter when controls query or send.
         mModuleFilter = module;
         try
         {
            // Builders run in a fixed order, which is also the order controls appear within each
            // group. The order is buttons, simple commands, complex, custom, multi-choice, then
            // read-only values. Each builder skips definitions not valid for the module.
            foreach (GroupControls obj in mButtonGroups)
            {
               obj.ClearControls();
            }
            foreach (CSButton cmd in mButtons)
            {
               AddButtonToGroup(cmd, module);
            }
            foreach (CSControlCmd cmd in mCmds)
            {
               AddCmdToGroup(cmd, module);
            }
            foreach (CSComplexCmd cmd in mCmdsComplex)
            {
               AddCmdComplexToGroup(cmd, module);
            }
            foreach (CSCustomControlCmd cmd in mCmdsCustom)
            {
               AddCmdCustomToGroup(cmd, module);
            }
            foreach (CSMultiChoiceCmd cmd in mCmdsMulti)
            {
               AddCmdMultiToGroup(cmd, module);
            }
            foreach (CSControlTextCmd cmd in mCmdTexts)
            {
               AddReadOnlyValueToGroup(cmd, module);
            }
            if (mCommandLine != null)
            {
               mCommandLine.SetFilter(module);
               mCmdLine.AddControl(mCommandLine);
            }
            // Reached only when every builder completed.
            DisplayGroups();
         }
         catch (InstrumentInvalidException)
         {
         }

         // An InstrumentInvalidException from any builder abandons the rest of the build and skips
         // DisplayGroups, so the tree stays empty; layout resumes either way.
         ResumeLayout();
      }

      private void FindControlScreenControls(Control parent, ref List<IControlScreenControl> controlScreenControls)
      {
         // Depth-first search. It descends only into controls that are not themselves
         // IControlScreenControl, so a control-screen control nested inside another is not
         // collected.
         if (parent == null || controlScreenControls == null)
         {
            return;
         }
         foreach (Control control in parent.Controls)
         {
            if (control is IControlScreenControl)
               controlScreenControls.Add(control as IControlScreenControl);
            else
              FindControlScreenControls(control, ref controlScreenControls);
         }
      }

      /// <summary>
      /// Nothing is built when the button is not valid for the module.
      /// </summary>
      private void AddButtonToGroup(CSButton btn, LC1100Module module)
      {
         if (!btn.IsValidForModule(module))
         {
            return;
         }

         // A GroupID with no registered group sends the button to the Miscellaneous group.
         GroupControls group = mButtonGroups.Find(delegate(GroupControls retGroup) { return retGroup.ID == btn.GroupID; });

         Button newBtn = new Button();
         newBtn.TextAlign = ContentAlignment.MiddleCenter;
         newBtn.AutoSize = true;
         newBtn.FlatStyle = FlatStyle.System;
         newBtn.Text = btn.Title;
         // The CSButton is kept in Tag so Button_Click can read its instruction and popups from
         // the clicked button.
         newBtn.Tag = btn;
         newBtn.Click += new EventHandler(Button_Click);

         buttonTip.SetToolTip(newBtn, btn.Description);

         if (group != null)
         {
            group.AddControl(newBtn);
         }
         else
         {
            mMisc.AddControl(newBtn);
         }
      }

      /// <summary>
      /// Builds a simple numeric command control, wires its query, send and disposal events to this
      /// panel, and places it by GroupID.
      /// </summary>
      private void AddCmdToGroup(CSControlCmd cmd, LC1100Module module)
      {
         if (!cmd.IsValidForModule(module))
         {
            return;
         }

         NumericValue.RangeList ranges = new NumericValue.RangeList();
         // One whitelist range from MinVal to MaxVal bounds the values the control accepts.
         ranges.Add(new NumericValue.Range(cmd.XmlItem.MinVal, cmd.XmlItem.MaxVal, NumericValue.Range.RangeType.WhiteList));

         CmdSimpleCtrl addCmd = new CmdSimpleCtrl();
         addCmd.Title = cmd.Title;
         addCmd.ToolTip = cmd.Description;
         addCmd.SetBoxConfig(ranges, cmd.NumberReplacements);
         addCmd.Instruction = cmd.Instruction;
         addCmd.Query = cmd.XmlItem.Query;
         addCmd.Position = cmd.XmlItem.Position;
         addCmd.Format = cmd.XmlItem.Format;
         addCmd.UpdateEventCodes = cmd.XmlItem.UpdateEventCodes;
         addCmd.PollingInterval = cmd.XmlItem.PollingInterval;
         addCmd.PrePopup = cmd.XmlItem.Popup;
         addCmd.PostPopup = cmd.XmlItem.PostPopup;
         addCmd.QuerySetpoint += new EventHandler<SetpointEventArgs>(addCmd_QuerySetpoint);
         addCmd.SendSetpoint += new EventHandler<SetpointEventArgs>(addCmd_SendSetpoint);
         addCmd.Disposed += new EventHandler(addCmd_Disposed);
         SetModule(addCmd, module);

         // With queries allowed, the control reads its current setpoint from the instrument and
         // polls only when its interval is positive.
         if (!mSuppressSetpointQueries)
         {
            SetDeviceDriver(addCmd);
            addCmd.PerformQuerySetpoint();
            addCmd.PollingEnabled = addCmd.PollingInterval > 0;
         }
         else
         {
            // Without a query, a setpoint string is made that puts the initial value at the
            // control's Position in a comma list. Position 2 with InitVal 5 gives "0,0,5", and
            // Position 0 gives just "5".
            string spointVals = "";
            for (int i = 0; i < cmd.XmlItem.Position; ++i)
            {
               spointVals += "0,";
            }
            // Invariant culture keeps a decimal InitVal such as 1.5 written with a dot, whatever
            // the user's locale.
            addCmd.Setpoints = spointVals + Convert.ToString(cmd.XmlItem.InitVal, CultureInfo.InvariantCulture);
         }

         // Registered after setup so the control is refreshed when the driver reports any of its
         // codes.
         AddUpdateEventCodes(addCmd);

         GroupControls group = mButtonGroups.Find(delegate(GroupControls retGroup) { return retGroup.ID == cmd.GroupID; });
         if (group != null)
         {
            group.AddControl(addCmd);
         }
         else
         {
            mMisc.AddControl(addCmd);
         }
      }

      /// <summary>
      /// Returns an instance of the type whose name matches, ignoring case, the first
      /// space-separated word of objectName; the remaining words are property settings the caller
      /// applies. It returns null when libName is empty or the file is in neither directory. It
      /// also returns null when loading or type enumeration throws, or when no type matches.
      /// </summary>
      private object CreateCustomControl(string objectName, string libName)
      {
         // split the objectname into the object name, and parameters and their values
         string[] tempString = objectName.Split(' ');
         if (!string.IsNullOrEmpty(libName))
         {
            string path = null;
            // look for the library in the local directory.  if not there look in the entry assembly's directory
            if (File.Exists(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), libName)))
               path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), libName);
            else if (File.Exists(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), libName)))
               path = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), libName);
            if (path == null)
               return null;
            Assembly asm = null;
            try
            {
               asm = Assembly.LoadFrom(path);
               if (asm != null)
               {
                  Type[] types = asm.GetTypes();
                  string objName = tempString[0];
                  // search through the object looking for the correct object types
                  foreach (Type type in types)
                  {
                     // check for this object type
                     if (type.Name.Equals(objName, StringComparison.OrdinalIgnoreCase))
                     {
                        // The first matching type in the assembly's type order is created by its
                        // full name using its public parameterless constructor.
                        return asm.CreateInstance(type.UnderlyingSystemType.ToString());
                     }

                  }
               }
            }
            catch
            {
            }
         }
         return null;
      }

      /// <summary>
      /// Each parameter gets its own allowed range, replacements and format. Its initial setpoint
      /// is written in invariant culture, so 1.5 keeps a dot.
      /// </summary>
      private void AddCmdComplexToGroup(CSComplexCmd cmd, LC1100Module module)
      {
         if (!cmd.IsValidForModule(module))
         {
            return;
         }

         CmdComplexCtrl.ComplexParam[] cparams = new CmdComplexCtrl.ComplexParam[cmd.ParamList.Count];
         for (int i = 0; i < cmd.ParamList.Count; ++i)
         {
            CSComplexCmdParam param = cmd.ParamList[i];
            NumericValue.RangeList ranges = new NumericValue.RangeList();
            ranges.Add(new NumericValue.Range(param.MinVal, param.MaxVal, NumericValue.Range.RangeType.WhiteList));
            cparams[i] = new CmdComplexCtrl.ComplexParam();
            cparams[i].Title = param.Title;
            cparams[i].ShowParam = param.ShowParam;
            cparams[i].Ranges = ranges;
            cparams[i].Replacements = param.NumberReplacements;
            cparams[i].Format = param.Format;
            cparams[i].SetPoint = Convert.ToString(param.InitVal, CultureInfo.InvariantCulture);
         }
         // Looked up before the control is built because the error box for a failed custom control
         // also needs the group.
         GroupControls group = mButtonGroups.Find(delegate(GroupControls retGroup) { return retGroup.ID == cmd.GroupID; });

         CmdComplexCtrl addCmd;
         // A custom-control entry without an object name falls back to the standard complex
         // control.
         if (cmd.XmlItem.CustomControl == null || string.IsNullOrEmpty(cmd.XmlItem.CustomControl.ObjectName))
            addCmd = new CmdComplexCtrl();
         else
         {
            // The loaded object must be a CmdComplexCtrl; any other type gives null here and is
            // handled as a load failure.
            addCmd = CreateCustomControl(cmd.XmlItem.CustomControl.ObjectName, cmd.XmlItem.CustomControl.LibName) as CmdComplexCtrl;
            if(addCmd != null)
            { 
            // get each of the tag name value pairs
            string[] tempString = cmd.XmlItem.CustomControl.ObjectName.Split(' ');
            string[] parameters = null;
            // Words after the type name are Name=Value pairs applied by reflection. For example,
            // "MyCtrl Width=80 Label=A" sets Width to "80" and Label to "A". A word with no '=' or
            // with more than one is ignored.
            for (int x = 1; x < tempString.Length; x++)
            {
               // split the name from the value
               parameters = tempString[x].Split('=');
               if (parameters.Length == 2)
               {
                  // set the value on the object
                  Agilent.LabDeviceToolkit.UIControls2.Utilities.SetPropertyValue(addCmd, parameters[0], parameters[1]);
               }
            }
            }
            else
            {
               // On failure, a read-only multiline text box stating the error takes the control's
               // place in its group, and nothing else is built for this command.
               TextBox errLabel = new TextBox();
               errLabel.CreateControl();
               errLabel.Multiline = true;
               errLabel.ReadOnly = true;
               if (group != null)
               {
                  group.AddControl(errLabel);
                  errLabel.BackColor = group.BackColor;
               }
               else
               {
                  mMisc.AddControl(errLabel);
                  errLabel.BackColor = mMisc.BackColor;
               }
               errLabel.Text = string.Format(Strings.ControlScreenErrCouldNotLoadCustomControl, cmd.XmlItem.CustomControl.ObjectName);
               return;
            }
         }
         addCmd.NumberBoxMinWidth = 65;
         
         addCmd.Title = cmd.Title;
         addCmd.ToolTip = cmd.Description;
         addCmd.Instruction = cmd.Instruction;
         addCmd.Query = cmd.XmlItem.Query;
         addCmd.UpdateEventCodes = cmd.XmlItem.UpdateEventCodes;
         addCmd.SetParams(cparams);
         addCmd.PrePopup = cmd.XmlItem.Popup;
         addCmd.PostPopup = cmd.XmlItem.PostPopup;
         SetModule(addCmd, module);
         addCmd.QuerySetpoint += new EventHandler<SetpointEventArgs>(addCmd_QuerySetpoint);
         addCmd.SendSetpoint += new EventHandler<SetpointEventArgs>(addCmd_SendSetpoint);
         addCmd.Disposed += new EventHandler(addCmd_Disposed);
         // Complex controls are queried once when built; no polling is switched on for them here.
         if (!mSuppressSetpointQueries)
         {
            SetDeviceDriver(addCmd);
            addCmd.PerformQuerySetpoint();
         }

         AddUpdateEventCodes(addCmd);

         if (group != null)
         {
            group.AddControl(addCmd);
         }
         else
         {
            mMisc.AddControl(addCmd);
         }
      }

      /// <summary>
      /// Builds a choice control whose look comes from the configured style: radio or toggle
      /// buttons, left-aligned or justified, with either all four borders shown or none.
      /// </summary>
      private void AddCmdMultiToGroup(CSMultiChoiceCmd cmd, LC1100Module module)
      {
         if (!cmd.IsValidForModule(module))
         {
            return;
         }

         CmdSimpleState addCmd = new CmdSimpleState();
         addCmd.Title = cmd.Title;
         addCmd.ToolTip = cmd.Description;
         switch (cmd.XmlItem.Style)
         {
            case CommandMultipleChoiceStyle.RadioButton:
               addCmd.Appearance = Appearance.Normal;
               addCmd.ControlAlignment = CmdSimpleState.Alignment.Left;
               addCmd.SetBorderVisible(false, false, false, false);
               break;
            case CommandMultipleChoiceStyle.RadioButtonWithBorder:
               addCmd.Appearance = Appearance.Normal;
               addCmd.ControlAlignment = CmdSimpleState.Alignment.Left;
               addCmd.SetBorderVisible(true, true, true, true);
               break;
            case CommandMultipleChoiceStyle.ToggleButton:
               addCmd.Appearance = Appearance.Button;
               addCmd.ControlAlignment = CmdSimpleState.Alignment.Left;
               addCmd.SetBorderVisible(false, false, false, false);
               break;
            case CommandMultipleChoiceStyle.ToggleButtonWithBorder:
               addCmd.Appearance = Appearance.Button;
               addCmd.ControlAlignment = CmdSimpleState.Alignment.Left;
               addCmd.SetBorderVisible(true, true, true, true);
               break;
            case CommandMultipleChoiceStyle.ToggleButtonJustified:
               addCmd.Appearance = Appearance.Button;
               addCmd.ControlAlignment = CmdSimpleState.Alignment.Justified;
               addCmd.SetBorderVisible(false, false, false, false);
               break;
            case CommandMultipleChoiceStyle.ToggleButtonJustifiedWithBorder:
               addCmd.Appearance = Appearance.Button;
               addCmd.ControlAlignment = CmdSimpleState.Alignment.Justified;
               addCmd.SetBorderVisible(true, true, true, true);
               break;
         }
         // A style with no case in the switch keeps the control's default appearance.
         addCmd.SetBoxConfig(cmd.Items);
         addCmd.UpdateEventCodes = cmd.XmlItem.UpdateEventCodes;
         addCmd.PrePopup = cmd.XmlItem.Popup;
         addCmd.PostPopup = cmd.XmlItem.PostPopup;
         SetModule(addCmd, module);
         addCmd.QuerySetpoint += new EventHandler<SetpointEventArgs>(addCmd_QuerySetpoint);
         addCmd.SendSetpoint += new EventHandler<SetpointEventArgs>(addCmd_SendSetpoint);
         addCmd.Disposed += new EventHandler(addCmd_Disposed);
         if (!mSuppressSetpointQueries)
         {
            SetDeviceDriver(addCmd);
            addCmd.PerformQuerySetpoint();
         }

         AddUpdateEventCodes(addCmd);

         GroupControls group = mButtonGroups.Find(delegate(GroupControls retGroup) { return retGroup.ID == cmd.GroupID; });
         if (group != null)
         {
            group.AddControl(addCmd);
         }
         else
         {
            mMisc.AddControl(addCmd);
         }
      }

      /// <summary>
      /// Creates the control by reflection from the configured object and library name, then sets
      /// its title by reflection, so the type only needs a property named Title.
      /// </summary>
      private void AddCmdCustomToGroup(CSCustomControlCmd cmd, LC1100Module module)
      {
         if (!cmd.IsValidForModule(module))
         {
            return;
         }

         IControlScreenControl addCmd = CreateCustomControl(cmd.XmlItem.ObjectName, cmd.XmlItem.LibName) as IControlScreenControl;
         Agilent.LabDeviceToolkit.UIControls2.Utilities.SetPropertyValue(addCmd, "Title", cmd.Title);
         SetModule(addCmd, module);
         if (!mSuppressSetpointQueries)
         {
            SetDeviceDriver(addCmd);
         }
         if (addCmd != null)
         {
            // Commands the control sends by itself are forwarded through CommandSend via
            // addCmd_CommandSent.
            if (addCmd is INotifyCommandSent)
               (addCmd as INotifyCommandSent).CommandSent += new EventHandler<SetpointEventArgs>(addCmd_CommandSent);
            // Licensed controls get the panel's current product level, and their product-level
            // questions are forwarded through ButtonPanel_QueryProductLevel.
            if (addCmd is IControlScreenControlLicensing)
            {
               (addCmd as IControlScreenControlLicensing).QueryProductLevel += ButtonPanel_QueryProductLevel;
               (addCmd as IControlScreenControlLicensing).CurrentProductLevel = mCurrentProductLevel;
            }
            // Only a Control can be placed in a group, so an object that is not one gets no query
            // or send handlers and is not shown.
            if (addCmd is Control)
            {
               addCmd.QuerySetpoint += new EventHandler<SetpointEventArgs>(addCmd_QuerySetpoint);
               addCmd.SendSetpoint += new EventHandler<SetpointEventArgs>(addCmd_SendSetpoint);
               if (!mSuppressSetpointQueries)
               {
                  addCmd.PerformQuerySetpoint();
               }

               AddUpdateEventCodes(addCmd);

               GroupControls group = mButtonGroups.Find(delegate(GroupControls retGroup) { return retGroup.ID == cmd.GroupID; });
               if (group != null)
               {
                  group.AddControl(addCmd as Control);
               }
               else
               {
                  mMisc.AddControl(addCmd as Control);
               }
            }
         }
      }

      /// <summary>
      /// With no subscriber to QueryProductLevel, every product-level request is answered as
      /// applicable.
      /// </summary>
      void ButtonPanel_QueryProductLevel(object sender, ProductLevelEventArgs e)
      {
         if (QueryProductLevel != null)
            QueryProductLevel(sender, e);
         else
            e.IsApplicable = true;
      }

      /// <summary>
      /// Places a stored ILcButtonCtrl once ControlScreenConfigs.IsValidForModule accepts its
      /// settings for the module. It then hands the control the full reply of its query, fetched
      /// directly through the driver at position -1.
      /// </summary>
      private void AddCustomToGroup(ILcButtonCtrl ctrl, LC1100Module module)
      {
         //Check if this custom control is applicable for the current module.
         if (!ControlScreenConfigs.IsValidForModule(module, ctrl.ModulePattern, ctrl.ResidentMode, ctrl.CheckOTYPE, ctrl.CheckMinFW, ctrl.CheckMaxFW, ctrl.CheckOPT))
         {
            return;
         }

         ctrl.SetQueryReply(QuerySetPoint(ctrl.Query, module, -1));

         GroupControls group = mButtonGroups.Find(delegate(GroupControls retGroup) { return retGroup.ID == ctrl.GroupID; });
         if (group != null)
         {
            group.AddControl(ctrl as Control);
         }
         else
         {
            mMisc.AddControl(ctrl as Control);
         }
      }

      /// <summary>
      /// Builds a text control that shows a value taken from a query reply using Position and
      /// Pattern; it is wired for query and send but not polled.
      /// </summary>
      private void AddReadOnlyValueToGroup(CSControlTextCmd cmd, LC1100Module module)
      {
         if (!cmd.IsValidForModule(module))
         {
            return;
         }

         CmdSimpleTextCtrl addCmd = new CmdSimpleTextCtrl();
         addCmd.Title = cmd.Title;
         addCmd.ToolTip = cmd.Description;
         addCmd.Instruction = cmd.Instruction;
         addCmd.Query = cmd.XmlItem.Query;
         addCmd.Position = cmd.XmlItem.Position;
         addCmd.Pattern = cmd.XmlItem.Pattern;
         addCmd.UpdateEventCodes = cmd.XmlItem.UpdateEventCodes;
         addCmd.QuerySetpoint += new EventHandler<SetpointEventArgs>(addCmd_QuerySetpoint);
         addCmd.SendSetpoint += new EventHandler<SetpointEventArgs>(addCmd_SendSetpoint);
         SetModule(addCmd, module);
         if (!mSuppressSetpointQueries)
         {
            SetDeviceDriver(addCmd);
            addCmd.PerformQuerySetpoint();
         }
         else
         {
            // As in AddCmdToGroup, the placeholder comma list puts InitVal at Position, so
            // Position 1 and InitVal 3 give "0,3".
            string spointVals = "";
            for (int i = 0; i < cmd.XmlItem.Position; ++i)
            {
               spointVals += "0,";
            }
            addCmd.Setpoints = spointVals + Convert.ToString(cmd.XmlItem.InitVal, CultureInfo.InvariantCulture);
         }

         AddUpdateEventCodes(addCmd);

         GroupControls group = mButtonGroups.Find(delegate(GroupControls retGroup) { return retGroup.ID == cmd.GroupID; });
         if (group != null)
         {
            group.AddControl(addCmd);
         }
         else
         {
            mMisc.AddControl(addCmd);
         }
      }

      /// <summary>
      /// Only controls implementing IControlScreenCustomControl receive the driver; others reach
      /// the instrument only through the panel's events.
      /// </summary>
      private void SetDeviceDriver(IControlScreenControl control)
      {
         IControlScreenCustomControl ccs = control as IControlScreenCustomControl;
         if (ccs != null)
         {
            ccs.Instrument = mLCDriver;
         }
      }

      /// <summary>
      /// The same rule applies to the module: only IControlScreenCustomControl controls hold it.
      /// </summary>
      private void SetModule(IControlScreenControl control, LC1100Module module)
      {
         IControlScreenCustomControl ccs = control as IControlScreenCustomControl;
         if (ccs != null)
         {
            ccs.Item = module;
         }
      }

      /// <summary>
      /// Groups without controls are left out. Each top-level group becomes a header node with the
      /// group as its single child, in mButtonGroups order, followed by Miscellaneous and then the
      /// command line.
      /// </summary>
      private void DisplayGroups()
      {
         CustomUCTreeNode groupHead;

         //Go through the list of groups and add them into the control.
         foreach (GroupControls group in mButtonGroups)
         {
            if (group.NumControls > 0)
            {
               CustomUCTreeNode node;

               // A child group is wrapped in a SubGroup and added to its parent's controls instead
               // of getting a node. Because this adds a control to the parent, a parent listed
               // after its child counts it when its own NumControls is checked.
               if (group.ParentID > -1)
               {
                  GroupControls ret = mButtonGroups.Find(delegate(GroupControls retGroup) { return retGroup.ID == group.ParentID; });
                  SubGroup container = new SubGroup();
                  container.AddGroupCtrl(group);
                  ret.AddControl(container);
                  continue;
               }

               ButtonPanelGroupHead head = new ButtonPanelGroupHead();
               head.Title = group.Title;

               groupHead = new CustomUCTreeNode();
               groupHead.IsSelectable = false;
               groupHead.DisplayControl = head;
               groupHead.SeperatorColor = Color.Transparent;
               ctBtnGroups.AddNode(groupHead);

               node = new CustomUCTreeNode();
               node.IsSelectable = false;
               node.DisplayControl = group;
               node.SeperatorColor = Color.Transparent;
               groupHead.AddNode(node);

               if (group.InitialCollapse)
               {
                  groupHead.CollapseNode(true);
               }

               node.BackColor = ctBtnGroups.BackColor;
               groupHead.BackColor = ctBtnGroups.BackColor;

               // Group size changes and header expand or collapse both trigger tree_SizeChange, so
               // the panel keeps fitting its visible nodes.
               group.SizeChanged += new EventHandler(tree_SizeChange);
               groupHead.CheckedChanged += new EventHandler(tree_SizeChange);
            }
         }

         // Miscellaneous is shown whenever it has controls and always starts expanded.
         if (mMisc.NumControls > 0)
         {
            ButtonPanelGroupHead head = new ButtonPanelGroupHead();
            head.Title = mMisc.Title;

            CustomUCTreeNode groupNode = new CustomUCTreeNode();
            groupNode.IsSelectable = false;
            groupNode.DisplayControl = head;
            groupNode.SeperatorColor = Color.Transparent;
            ctBtnGroups.AddNode(groupNode);

            CustomUCTreeNode node = new CustomUCTreeNode();
            node.IsSelectable = false;
            node.DisplayControl = mMisc;
            node.SeperatorColor = Color.Transparent;
            groupNode.AddNode(node);

            node.BackColor = ctBtnGroups.BackColor;
            groupNode.BackColor = ctBtnGroups.BackColor;
         }

         if (mCmdLine.NumControls > 0)
         {
            ButtonPanelGroupHead head = new ButtonPanelGroupHead();
            head.Title = mCmdLine.Title;
            head.BackColor = mCmdLine.BackColor;

            groupHead = new CustomUCTreeNode();
            groupHead.IsSelectable = false;
            groupHead.DisplayControl = head;
            groupHead.SeperatorColor = Color.Transparent;
            // The header is collapsed before it joins the tree when InitialCollapse is set, which
            // the constructor does for this group.
            if (mCmdLine.InitialCollapse)
            {
               groupHead.CollapseNode(true);
            }
            ctBtnGroups.AddNode(groupHead);

            CustomUCTreeNode node = new CustomUCTreeNode();
            node.IsSelectable = false;
            node.DisplayControl = mCmdLine;
            node.SeperatorColor = Color.Transparent;
            groupHead.AddNode(node);
         }
      }

      /// <summary>
      /// Sends the query to the module through the driver and extracts a field from the reply, so a
      /// driver must already be set.
      /// </summary>
      private string QuerySetPoint(string queryStr, LC1100Module mod, int position)
      {
         return QuerySetPoint(mLCDriver.Send(mod, queryStr), position);
      }

      /// <summary>
      /// Returns the whole reply for position -1; otherwise it returns the comma-separated field at
      /// that zero-based position. For example, reply "1,2,3" at position 1 gives "2". A null
      /// reply, a rejected command or a position past the end, such as 5 here, gives an empty
      /// string.
      /// </summary>
      private string QuerySetPoint(LCReplyData repData, int position)
      {
         string status = "";
         if (repData != null)
         {
            try
            {
               if (repData.IsAcceptedCommand)
               {
                  if (position == -1)
                  {
                     return repData.Reply;
                  }
                  string[] queryResults = repData.Reply.Split(',');
                  if (queryResults.Length > position)
                  {
                     return queryResults[position];
                  }
               }
            }
            catch (ArgumentNullException)
            {
            }
         }
         return status;
      }

      /// <summary>
      /// Finds the driver's module with the given unique identifier. With no match nothing is sent,
      /// no event is raised and null is returned.
      /// </summary>
      private LCReplyData SendCmd(string modID, string cmd, string btnTitle)
      {
         LC1100Module module = mLCDriver.Modules.Find(delegate(LC1100Module retMod) { return retMod.ModuleUniqueIdentifier == modID; });
         if (module != null)
         {
            LCReplyData replyData = null;

            try
            {
               replyData = mLCDriver.Send(module, cmd);
            }
            catch (InstrumentInvalidException)
            {
               // An invalid instrument becomes a ReplyImpossible reply so CommandSend subscribers
               // still learn the outcome of the click.
               replyData = new LCReplyData();
               replyData.Type = LCReplyData.ReplyType.ReplyImpossible;
            }

            // Every send, accepted or rejected, is reported with the title as its user-facing
            // name.
            if (CommandSend != null)
            {
               CommandSend(this, new CommandSendEventArgs(replyData, btnTitle));
            }

            return replyData;
         }

         return null;
      }

      /// <summary>
      /// Codes are split on commas without trimming: "A1,B2" registers the control under A1 and B2,
      /// while "A1, B2" uses the key " B2". A code repeated in the string lists the control twice,
      /// so it is refreshed twice for each such event.
      /// </summary>
      private void AddUpdateEventCodes(IControlScreenControl control)
      {
         if (control == null || string.IsNullOrEmpty(control.UpdateEventCodes))
         {
            return;
         }

         string[] updateCodes = control.UpdateEventCodes.Split(',');
         lock (mUpdateEvents)
         foreach (string updateCode in updateCodes)
         {
            if (mUpdateEvents.ContainsKey(updateCode))
            {
               mUpdateEvents[updateCode].Add(control);
            }
            else
            {
               mUpdateEvents[updateCode] = new List<IControlScreenControl>();
               mUpdateEvents[updateCode].Add(control);
            }
         }
      }

      /// <summary>
      /// Removes one occurrence of the control for each listed code; lists that become empty stay
      /// in the map.
      /// </summary>
      private void RemoveUpdateEventCodes(IControlScreenControl control)
      {
         if (control == null || string.IsNullOrEmpty(control.UpdateEventCodes))
         {
            return;
         }
         string[] updateCodes = control.UpdateEventCodes.Split(',');
         lock (mUpdateEvents)
         foreach (string updateCode in updateCodes)
         {
            if (mUpdateEvents.ContainsKey(updateCode) && mUpdateEvents[updateCode].Contains(control))
            {
               mUpdateEvents[updateCode].Remove(control);
            }
         }
      }

      /// <summary>
      /// Shows the popup modally, reads the result, then disposes the popup before returning.
      /// </summary>
      private DialogResult ShowPopup(string msg, MessageBoxButtons buttons)
      {
         InstructionPopup popup = new InstructionPopup(msg);
         popup.Buttons = buttons;
         DialogResult res = popup.ShowDialog(this);
         popup.Dispose();
         return res;
      }

      /// <summary>
      /// Only replies of type LCReplyData are forwarded, and the sender passed on is the custom
      /// control rather than the panel.
      /// </summary>
      private void addCmd_CommandSent(object sender, SetpointEventArgs e)
      {
         if (CommandSend != null && e.ReplyData != null && e.ReplyData is LCReplyData)
         {
            CommandSend(sender, new CommandSendEventArgs(e.ReplyData as LCReplyData, e.InstructionUserFriendlyName));
         }
      }

      /// <summary>
      /// Handles a control's request to send. The pre-send popup can cancel it; otherwise the
      /// instruction goes to the filtered module. The reply is written back into the event
      /// arguments for the control to read once the event returns.
      /// </summary>
      private void addCmd_SendSetpoint(object sender, SetpointEventArgs e)
      {
         if (mLCDriver == null || !(sender is IControlScreenControl))
         {
            return;
         }

         IControlScreenControl control = sender as IControlScreenControl;
         if (!string.IsNullOrEmpty(control.PrePopup))
         {
            if (ShowPopup(control.PrePopup, MessageBoxButtons.OKCancel) == DialogResult.Cancel)
            {
               return;
            }
         }

         e.ReplyData = SendCmd(mModuleFilter.ModuleUniqueIdentifier, e.Instruction, e.InstructionUserFriendlyName);
         // The post-send popup shows only when a reply came back, so not when the filtered module
         // is missing from the driver.
         if (e.ReplyData != null)
         {
            if (!string.IsNullOrEmpty(control.PostPopup))
            {
               this.ShowPopup(control.PostPopup, MessageBoxButtons.OK);
            }
            // The cast holds because SendCmd returns only LCReplyData or null.
            e.Reply = ((LCReplyData)e.ReplyData).Reply;
         }
      }

      /// <summary>
      /// Answers a control's query synchronously by filling Reply and ReplyData. A missing driver,
      /// active suppression or a blank instruction yields an empty reply and null data.
      /// </summary>
      private void addCmd_QuerySetpoint(object sender, SetpointEventArgs e)
      {
         if (mLCDriver == null || mSuppressSetpointQueries || String.IsNullOrEmpty(e.Instruction.Trim()))
         {
            e.Reply = "";
            e.ReplyData = null;
            return;
         }
         LC1100Module module = mLCDriver.Modules.Find(delegate(LC1100Module retMod) { return retMod.ModuleUniqueIdentifier == mModuleFilter.ModuleUniqueIdentifier; });
         // An instruction of the form STM[name] is not sent. The name ("STM[Pump]" gives "Pump")
         // is matched exactly against the module's state machine list, and the matching entry's
         // Code becomes the reply. With no match ReplyData is null and Reply is left as it was.
         if (e.Instruction.StartsWith("STM["))
         {           
            string stateMachineName = e.Instruction.Replace("STM[", "").Replace("]", "");
 
            List<LCEventData> data = mLCDriver.GetStateMachineList(module);
            LCEventData eventData = data.Find(delegate(LCEventData retData) { return retData.StateMachine.Equals(stateMachineName); });
            e.ReplyData = eventData;
            if (eventData != null)
            {
               e.Reply = eventData.Code;
            }
         }
         else
         {
            // Other instructions go to the module as they are; a rejection is reported through
            // CommandSend only when ShowQuerySetpointErrors is set.
            LCReplyData data = mLCDriver.Send(module, e.Instruction);
            e.ReplyData = data;
            if (data != null)
            {
               e.Reply = data.Reply;
               if (mShowQuerySetpointErrors && !data.IsAcceptedCommand && CommandSend != null)
               {
                  CommandSend(this, new CommandSendEventArgs(data, e.InstructionUserFriendlyName));
               }
            }
         }
      }

      private void addCmd_Disposed(object sender, EventArgs e)
      {
         // Detaches the panel's handlers from the disposed control so the control no longer holds
         // a reference to the panel or calls into it. The sender must be a UserControl
         // implementing IControlScreenControl.
         IControlScreenControl control = sender as IControlScreenControl;
         control.QuerySetpoint -= new EventHandler<SetpointEventArgs>(addCmd_QuerySetpoint);
         control.SendSetpoint -= new EventHandler<SetpointEventArgs>(addCmd_SendSetpoint);
         if(control is IControlScreenControlLicensing)
            (control as IControlScreenControlLicensing).QueryProductLevel -= new EventHandler<ProductLevelEventArgs>(ButtonPanel_QueryProductLevel);
         (sender as UserControl).Disposed -= new EventHandler(addCmd_Disposed);
      }

      void mLCDriver_DataReceived(object sender, ComponentDataEventArgs e)
      {
         // Runs on whichever thread the driver raises it on.
         if (IsDisposed)
            return;

         // Data is acted on only while suppression is off and the data is LCEventData whose Code
         // has registered controls. The lock covers the lookup and the loop that queues the work.
         // The queued work runs later on the UI thread, after the lock is released.
         lock (mUpdateEvents)
         if (!mSuppressSetpointQueries && e.Data != null && e.Data is LCEventData && mUpdateEvents.ContainsKey(((LCEventData)e.Data).Code))
         {
            //This event handler is called by the LC driver. However, the LC driver could be running in a separate thread from the
            //user interface. Therefore calling an update method on a control could require the execution of a non-thread-safe 
            //method on a control. One way to resolve this error condition is to call the BeginInvoke() method on the control.  
            //However, in our situation there is a possibility that the control isn't visible at this time. This visibility causes
            //the control to not create an underlying window handle. So BeginInvoke() is not allowed to be called in this situation.
            //In this case the control must be made visible, or the handler must be created, before calling the BeginInvoke() method.
            if (IsHandleCreated == false)
            {
               try
               {
                  CreateControl();
               }
               catch { return; }
            }

            // While the loop holds the lock, AddUpdateEventCodes on the UI thread waits until
            // queuing finishes.
            foreach (IControlScreenControl control in mUpdateEvents[((LCEventData)e.Data).Code])
            {
               try
               {
                  if (control is Control && !(control as Control).IsDisposed)
                  {
                     // if the control isn't visible, even if it would have been updated, 
                     // calling begininvoke anyway will make it visible
                     // checking IsHandleCreated, doesn't appear to tell us wether the control is
                     // actually visible.  Checking this triggers an occasional 'InvalidOperation' exception.
                     // so blanket check and wrap this in a try catch

                     try
                     {
                        if ((control as Control).IsHandleCreated == false)
                        {
                           (control as Control).CreateControl();
                        }

                        // BeginInvoke is called on the panel, not on the control, so only the
                        // panel's handle is needed. The queued calls run in the order they were
                        // queued.
                        BeginInvoke((MethodInvoker)delegate()
                        {
                           control.PerformQuerySetpoint();
                        });
                        if (control is Control)
                        {
                           // bugid 436 workaround
                           // the correct fix, would be to reduce the number of time in a given time
                           // period that the event is thrown.  That would be easy to do iff the focus of this event
                           // was a CmdBase. (see doscan for example)
                           // however the focus here is any IControlScreenControl, which could be anything
                           // and is also of the 'event code setup' problem.
                           BeginInvoke((MethodInvoker)delegate()
                           {
                              if ((control as Control).IsHandleCreated == true) 
                              {
                                 // The flash runs twice. Each time, after 250 ms the colors are
                                 // swapped, with the background built from the text color at alpha
                                 // 8 (nearly transparent), and after another 250 ms they are
                                 // restored. In all this takes about one second, and DoEvents
                                 // repaints between steps because this runs on the UI thread.
                                 Color origColor = (control as Control).BackColor;
                                 Color origFontColor = (control as Control).ForeColor;
                                 for (int i = 0; i < 2; ++i)
                                 {
                                    System.Threading.Thread.Sleep(250);
                                    (control as Control).BackColor = Color.FromArgb(8, origFontColor);
                                    (control as Control).ForeColor = origColor;
                                    Application.DoEvents();
                                    System.Threading.Thread.Sleep(250);
                                    (control as Control).BackColor = origColor;
                                    (control as Control).ForeColor = origFontColor;
                                    Application.DoEvents();
                                 }
                              } 
                           });
                        }            
                     }
                     catch
                     {
                     }
                  }
               }
               catch 
               { 
                  // ANY failures I have seen have been threading issues, 
                  // this thread should never enter when the gui is not loaded.  
                  // This guard is to prevent the app from crashing on an 
                  // exception in a part of the code that is nice but not needed.
               }
            }
         }
      }

      /// <summary>
      /// Sends the CSButton's instruction unchanged to the filtered module, with the button's text
      /// as the user-facing name.
      /// </summary>
      private void Button_Click(object sender, EventArgs e)
      {
         if (mLCDriver == null)
         {
            return;
         }

         // The Tag was set to the CSButton in AddButtonToGroup, which is what links the click to
         // its definition.
         CSButton btn = (sender as Button).Tag as CSButton;
         string instruction = btn.Instruction;

         if (!string.IsNullOrEmpty(btn.XmlItem.Popup))
         {
            if (ShowPopup(btn.XmlItem.Popup, MessageBoxButtons.OKCancel) == DialogResult.Cancel)
            {
               return;
            }
         }

         SendCmd(mModuleFilter.ModuleUniqueIdentifier, instruction, (sender as Button).Text);

         // Unlike addCmd_SendSetpoint, the post-send popup shows whether or not a reply came back.
         if (!string.IsNullOrEmpty(btn.XmlItem.PostPopup))
         {
            ShowPopup(btn.XmlItem.PostPopup, MessageBoxButtons.OK);
         }
      }

      /// <summary>
      /// This event is managing the setpoint values on the ISendCmdCtrl. The Title is crafted to use the setpoint
      /// values. Instruction is not crafeted as it is updated initially on control creation.
      /// </summary>
      private void control_SendClicked(object sender, EventArgs e)
      {
         if (mLCDriver == null)
         {
            return;
         }

         string instruction = string.Empty;
         string setPoints = string.Empty;
         string userFriendlyName = string.Empty;
         if (sender is ISendCmdCtrl)
         {
            instruction = (sender as ISendCmdCtrl).Instruction;
            setPoints = (sender as ISendCmdCtrl).SetPoints;
            userFriendlyName = (sender as ISendCmdCtrl).Title;
         }
         else if (sender is ILcButtonCtrl)
         {
            instruction = (sender as ILcButtonCtrl).Instruction;
            setPoints = (sender as ILcButtonCtrl).SetPoints;
            userFriendlyName = (sender as ILcButtonCtrl).Title;
         }

         // Setpoints are split on commas and merged into the instruction. "SET {0},{1}" with
         // "5,10" gives "SET 5,10". "SET @" with "3" gives "SET 3". "SET" with "3" gives "SET 3",
         // and "SET" with "1,2" gives "SET 1,2".
         string[] setPoint = setPoints.Split(',');
         if (instruction.Contains("{")) //CmdComplexCtrl has support for parameter types other than IsStringOrIsNumeric, which does not support (append "}").
         {
            // string.Format throws FormatException when the instruction uses a placeholder index
            // beyond the number of setpoints.
            instruction = string.Format(instruction, setPoint);
         }
         else if (setPoint.Length == 1)
         {
            if (instruction.Contains("@"))
            {
               instruction = instruction.Replace("@", setPoint[0]); //legacy=programmed mode/alt. is newer
            }
            else
            {
               instruction = instruction + " " + setPoint[0];
            }
         }
         else
         {
            instruction = instruction + " " + setPoints;
         }

         SendCmd(mModuleFilter.ModuleUniqueIdentifier, instruction, userFriendlyName);
      }

      /// <summary>
      /// Re-raises command-line sends with the command line as the sender.
      /// </summary>
      private void mCommandLine_CommandSend(object sender, CommandSendEventArgs e)
      {
         if (CommandSend != null)
         {
            CommandSend(sender, e);
         }
      }

      private void tree_SizeChange(object sender, EventArgs e)
      {
         // Acts only when the panel's parent's parent is a CustomUCTreeNode.
         if (this.Parent != null && this.Parent.Parent != null && this.Parent.Parent is CustomUCTreeNode)
         {
            // The panel and its direct parent are sized to 8 plus the heights of all visible
            // top-level nodes and their visible children. Two visible headers of 20 with groups of
            // 100 and 50 give 8 + 20 + 100 + 20 + 50 = 198.
            int height = 8;

            foreach (CustomUCTreeNode node in ctBtnGroups.Nodes)
            {
               if (node.Visible)
               {
                  height += node.Height;

                  foreach (CustomUCTreeNode cNode in node.Nodes)
                  {
                     if (cNode.Visible)
                     {
                        height += cNode.Height;
                     }
                  }
               }
            }

            this.Parent.Height = height;
            this.Height = height;
         }
      }

      /// <summary>
      /// Designer setup: creates the tree and the tooltip container and applies the tree's layout
      /// values from the resources.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new Container();
         ComponentResourceManager resources = new ComponentResourceManager(typeof(ButtonPanel));
         this.ctBtnGroups = new CustomUCTree();
         this.buttonTip = new ToolTip(this.components);
         this.SuspendLayout();
         // 
         // ctBtnGroups
         // 
         resources.ApplyResources(this.ctBtnGroups, "ctBtnGroups");
         this.ctBtnGroups.BackColor = Color.WhiteSmoke;
         this.ctBtnGroups.BorderStyle = BorderStyle.FixedSingle;
         this.ctBtnGroups.DrawSubItemLine = true;
         this.ctBtnGroups.ImageList = null;
         this.ctBtnGroups.Name = "ctBtnGroups";
         this.ctBtnGroups.SelectionColor = Color.LightSteelBlue;
         this.ctBtnGroups.YOffset = 5;
         // 
         // ButtonPanel
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = AutoScaleMode.Font;
         this.Controls.Add(this.ctBtnGroups);
         this.Name = "ButtonPanel";
         this.ResumeLayout(false);
      }
   }
}
