/*
 * Turns instrument control screen configuration XML into typed lists of button groups, buttons,
 * several kinds of commands, actuals, signals, state machines and named values, which the getters
 * expose. The stream entry point loads the document and picks a path by its root element. A
 * "ControlScreenConfigs" root is deserialized against a schema and handled by parallel workers.
 * Any other root is walked node by node in the legacy format. Both paths replace text IDs through
 * a locale-chosen string table and drop items whose product level the configured license does not
 * meet. The schema path can also skip modules whose pattern matches none of the required module
 * types, and GetOrderedItems later merges the parsed items into one display order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC.DataConfig;
using Agilent.LabDeviceToolkit.UI.LC;
using System.Threading.Tasks;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    /// <summary>
    /// Holds the parse results as instance state, so each instance is meant to read one
    /// configuration; reading again appends to the existing lists.
    /// </summary>
    public class ControlScreenParser
    {
        #region Public Types

        /// <summary>
        /// Values are compared numerically in IsSuffientProductLevel, so a higher value grants
        /// everything a lower one does; they are not combined as flags.
        /// </summary>
        public enum LicenseLevel
        {
            Basic = 1,
            Full = 2,
            FSE = 3,
            LDT = 4,
            Developer = 8,
        }

        /// <summary>
        /// Pairs a parsed screen item with its sort key and the XML object the key came from;
        /// AddOrderedItem builds these and GetOrderedItems returns them.
        /// </summary>
        public class OrderedItem
        {
            private int order = 0;
            private object item = null;
            private object xmlItem = null;

            public int Order { get { return order; } }
            public object Item { get { return item; } }
            public object XmlItem { get { return xmlItem; } }

            public OrderedItem(int order, object item, object xmlItem)
            {
                this.order = order;
                this.item = item;
                this.xmlItem = xmlItem;
            }

            /// <summary>
            /// CSStruct items print as their title in brackets, e.g. "[Pump]", which makes lists of
            /// ordered items readable in a debugger; anything else uses the default type name.
            /// </summary>
            public override String ToString()
            {
                if (item != null && item is CSStruct)
                    return "[" + ((CSStruct)item).Title + "]";
                else
                    return base.ToString();
            }
        }
        #endregion


        /// <summary>
        /// Maps string IDs to localized text; stays null until the schema path builds it, and
        /// LookupString then passes every string through unchanged.
        /// </summary>
        private Dictionary<string, string> mLookupStringTable = null;

        /// <summary>
        /// Overwritten by both constructors; IsSuffientProductLevel compares every item's required
        /// level against it.
        /// </summary>
        private LicenseLevel mLicenseLevel = LicenseLevel.LDT;
        /// <summary>
        /// Null means no module filtering; IsMatch treats it as "accept every module pattern".
        /// </summary>
        private List<string> mRequiredModuleTypes = null;

        /// <summary>
        /// Returns the embedded schema for control screen configuration files.
        /// </summary>
        /// <returns></returns>
        public static Stream GetControlScreenConfigXSD()
        {
             // GetManifestResourceStream returns null when the resource name is not found; the
             // caller owns the returned stream and must dispose it.
             return Assembly.GetExecutingAssembly().GetManifestResourceStream("Agilent.LabDeviceToolkit.LC.InstrumentControlScreen.Data.ControlScreenConfig_V2.xsd");
        }

        /// <summary>
        /// Accepts no module-type filter; an empty or null product level string becomes
        /// LicenseLevel.LDT through ParseLicenseLevel.
        /// </summary>
        public ControlScreenParser(String ProductLevel)
        {
            this.mLicenseLevel = ParseLicenseLevel(ProductLevel);
            this.mRequiredModuleTypes = null;  // All module types are taken
        }

        /// <summary>
        /// Filtering with required module types (for multi mainframe systems). Other modules are skipped.
        /// </summary>
        /// <param name=requiredModuleTypes>Array of required module types (model names).</param>
        public ControlScreenParser(String ProductLevel, String[] requiredModuleTypes)
        {
            this.mLicenseLevel = ParseLicenseLevel(ProductLevel);
            // The array is copied into a new list, so later changes to the caller's array have no
            // effect; a null array makes the List constructor throw, and an empty array rejects
            // every module with a non-empty pattern.
            this.mRequiredModuleTypes = new List<string>(requiredModuleTypes);
        }

        public bool ModuleGrid
        {
            get { return this.mModuleGrid; }
        }

        public bool CommandLine
        {
            get { return this.mCommandLine; }
        }

        /// <summary>
        /// Like the other getters, this hands out the internal collection itself, so a caller that
        /// modifies it changes the parser's state.
        /// </summary>
        public List<CSNamedValue> NamesValues
        {
            get { return this.mNamedValues; }
        }

        public Dictionary<Object, List<NamedValueMapping>> NamedValueMappings
        {
            get { return this.mNamedValueMappings; }
        }

        public List<GroupType> ButtonGroups
        {
            get { return this.mButtonGroups; }
        }

        public List<CSSignal> Signals
        {
            get { return this.mSignals; }
        }

        public List<CSStateMachine> StateMachines
        {
            get { return this.mSTMs; }
        }

        public List<CSActual> Actuals
        {
            get { return this.mActuals; }
        }

        public List<CSButton> Buttons
        {
            get { return this.mButtons; }
        }

        public List<CSControlCmd> Commands
        {
            get { return this.mCommands; }
        }

        public List<CSComplexCmd> CommandsComplex
        {
            get { return this.mComplexCmds; }
        }

        public List<CSMultiChoiceCmd> CommandsMultiChoice
        {
            get { return this.mMultiChoiceCmds; }
        }

        public List<CSCustomControlCmd> CommandsCustom
        {
            get { return this.mCustomControlCmds; }
        }

        public List<CSControlTextCmd> CommandsText
        {
            get { return this.mTextCommands; }
        }

        // ------------------------------------------------------------------------------------------------

        private bool mModuleGrid = false;
        private bool mCommandLine = false;

        /// <summary>
        /// Each of these lists is filled by exactly one worker per module in SetControlScreenData,
        /// so they are never written by two threads at once; only mNamedValueMappings is shared and
        /// therefore locked.
        /// </summary>
        private List<CSNamedValue> mNamedValues = new List<CSNamedValue>();
        private Dictionary<Object, List<NamedValueMapping>> mNamedValueMappings = new Dictionary<Object, List<NamedValueMapping>>();
        private List<GroupType> mButtonGroups = new List<GroupType>();
        private List<CSStateMachine> mSTMs = new List<CSStateMachine>();
        private List<CSSignal> mSignals = new List<CSSignal>();
        private List<CSActual> mActuals = new List<CSActual>();
        private List<CSButton> mButtons = new List<CSButton>();
        private List<CSControlCmd> mCommands = new List<CSControlCmd>();
        private List<CSComplexCmd> mComplexCmds = new List<CSComplexCmd>();
        private List<CSMultiChoiceCmd> mMultiChoiceCmds = new List<CSMultiChoiceCmd>();
        private List<CSCustomControlCmd> mCustomControlCmds = new List<CSCustomControlCmd>();
        private List<CSControlTextCmd> mTextCommands = new List<CSControlTextCmd>();

        /// <summary>
        /// Feeds the groups first, then buttons and each command kind, into one list sorted by
        /// group priority or GroupPos. Because insertion keeps equal keys in arrival order, a group
        /// and a command with the same key come out group first. Named values, actuals, signals and
        /// state machines are not fed in here.
        /// </summary>
        public List<OrderedItem> GetOrderedItems()
        {
            var list = new List<OrderedItem>();

            // Order is specified in the Windows control.

            foreach (GroupType item in this.mButtonGroups)
                this.AddOrderedItem(list, item);

            foreach (CSButton item in this.mButtons)
                this.AddOrderedItem(list, item);

            foreach (CSControlCmd item in this.mCommands)
                this.AddOrderedItem(list, item);

            foreach (var item in this.mComplexCmds)
                this.AddOrderedItem(list, item);

            foreach (var item in this.mMultiChoiceCmds)
                this.AddOrderedItem(list, item);

            foreach (var item in this.mCustomControlCmds)
                this.AddOrderedItem(list, item);

            foreach (var item in this.mTextCommands)
                this.AddOrderedItem(list, item);

            return list;
        }

        /// <summary>
        /// Inserts one item into an already sorted list, keeping it ascending by Order. Items
        /// without a position get Int32.MaxValue and sink to the end.
        /// </summary>
        private void AddOrderedItem(List<OrderedItem> orderedItems, object item)
        {
            // Named values carry no position and are never placed in the ordered list.
            if (item is NamedValue)
                return;

            // -1 marks "no position"; a GroupPos or Priority explicitly set to -1 is therefore
            // also treated as unpositioned.
            int order = -1;
            object xmlItem = null;

            // Groups are ordered by their Priority, while commands, actuals, state machines and
            // signals use GroupPos, so both keys share one numeric sequence.
            if (item is GroupType)
            {
                GroupType group = item as GroupType;

                xmlItem = item;

                if (group.PrioritySpecified)
                    order = group.Priority;
            }
            else
            {
                // Every command wrapper exposes its deserialized Command through XmlItem, and that
                // object holds the GroupPos used as the sort key.
                Command cmd = null;
                if (item is CSButton)
                    cmd = ((CSButton)item).XmlItem;
                else if (item is CSControlCmd)
                    cmd = ((CSControlCmd)item).XmlItem;
                else if (item is CSComplexCmd)
                    cmd = ((CSComplexCmd)item).XmlItem;
                else if (item is CSMultiChoiceCmd)
                    cmd = ((CSMultiChoiceCmd)item).XmlItem;
                else if (item is CSCustomControlCmd)
                    cmd = ((CSCustomControlCmd)item).XmlItem;
                else if (item is CSControlTextCmd)
                    cmd = ((CSControlTextCmd)item).XmlItem;

                // The Actual, StateMachine and Signal branches below run only when the item itself
                // is the deserialized XML type rather than one of the CS wrappers.
                if (cmd != null)
                {
                    if (cmd.GroupPosSpecified)
                        order = cmd.GroupPos;

                    xmlItem = cmd;
                }
                else if (item is Actual)
                {
                    Actual act = item as Actual;

                    if (act.GroupPosSpecified)
                        order = act.GroupPos;

                    xmlItem = item;
                }
                else if (item is StateMachine)
                {
                    StateMachine stm = item as StateMachine;

                    if (stm.GroupPosSpecified)
                        order = stm.GroupPos;

                    xmlItem = item;
                }
                else if (item is Signal)
                {
                    Signal signal = item as Signal;

                    if (signal.GroupPosSpecified)
                        order = signal.GroupPos;

                    xmlItem = item;
                }
            }

            // Unpositioned items are appended with Int32.MaxValue, so any positioned item inserted
            // later still lands in front of them.
            if (order == -1)
                orderedItems.Add(new OrderedItem(Int32.MaxValue, item, xmlItem));
            else if (orderedItems.Count == 0)
                orderedItems.Add(new OrderedItem(order, item, xmlItem));
            else
            {
                // Scans from the end for the last entry whose Order is not greater than the new
                // one and inserts right after it. For example, with orders [1, 3, Max] and a new
                // order of 2, the scan passes Max and 3, stops at 1, and inserts at index 1,
                // giving [1, 2, 3, Max].
                for (int i = orderedItems.Count - 1; i > -1; i--)
                {
                    if (orderedItems[i].Order <= order)
                    {
                        orderedItems.Insert(i + 1, new OrderedItem(order, item, xmlItem));
                        return;
                    }
                }

                // Reached when every existing entry has a larger Order, so the new item becomes
                // the first.
                orderedItems.Insert(0, new OrderedItem(order, item, xmlItem));
            }
        }

        #region Read Configuration Files
        /// <summary>
        /// Returns true on success. On any load, validation or parse error it returns false, and it
        /// shows the error text in a message box only when showError is set.
        /// </summary>
        public bool ReadXMLCommandSet(Stream xmlStream, Stream xsdStream, bool showError)
        {
            // The document is loaded only to inspect the root element name, which decides between
            // the schema path and the legacy path.
            XmlDocument doc = new XmlDocument();
            try { doc.Load(xmlStream); }
            catch (Exception ex)
            {
                if (showError) MessageBox.Show(String.Format(Strings.XmlParserErrorLoadingXML, ex.Message));
                return false;
            }

            // `doc.Load` has already consumed `xmlStream`; ReadAndValidateXML rewinds it before
            // reading.
            if (doc.DocumentElement.Name == "ControlScreenConfigs")
            {
                try
                {
                    XMLReadWriteAndValidation readWriteManager = new XMLReadWriteAndValidation();

                    // Deserializes into the generated ControlScreenConfigs type and validates it
                    // against the supplied schema; a validation error lands in the catch below and
                    // yields false.
                    ControlScreenConfigs data = (ControlScreenConfigs)readWriteManager.ReadAndValidateXML(xmlStream, xsdStream, typeof(ControlScreenConfigs), true);

                    return this.ReadXMLCommandSet(data, showError);
                }
                catch (Exception ex)
                {
                    if (showError) MessageBox.Show(String.Format(Strings.XmlParserErrorLoadingXML, ex.Message));

                    return false;
                }
            }
            else
            {
                try
                {
                    // Legacy files are parsed from the already-loaded DOM, so the stream is not
                    // read again on this path.
                    return this.ReadXMLCommandSet(doc.DocumentElement);
                }
                catch (Exception ex)
                {
                    if (showError) MessageBox.Show(String.Format(Strings.XmlParserErrorLoadingXML, ex.Message));

                    return false;
                }
            }
        }


        /// <summary>
        /// First parse
        /// </summary>
        /// <param name="ControlScreenConfigsData">Xml.ControlScreenConfigs</param>
        public bool ReadXMLCommandSet(ControlScreenConfigs ControlScreenConfigsData, bool showError)
        {
            // Parallel.Invoke reports worker exceptions together as one exception, which this
            // catch turns into a false result like any other error.
            try
            {
                // A null object or an empty config list gives false without showing a message,
                // even when showError is set.
                if (ControlScreenConfigsData == null || ControlScreenConfigsData.ControlScreenConfig.Count == 0) return false;

                // Only the first ControlScreenConfig is used; any further entries are ignored.
                ControlScreenConfigType localControlScreenConfigData = ControlScreenConfigsData.ControlScreenConfig[0];
                // The string table must exist before the workers start, because all of them call
                // LookupString while building items.
                this.mLookupStringTable = this.GenerateStringReplacementList(ControlScreenConfigsData, localControlScreenConfigData);

                // The caller's UI culture is captured once and assigned inside each worker, so
                // culture-dependent work on the pool threads matches the calling thread.
                var currentUICulture = CultureInfo.CurrentUICulture;

                // The three tasks write disjoint state: SetPanelsToShow only the two panel flags,
                // SetButtonGroups only mButtonGroups, and SetControlScreenData the item lists and
                // the locked mapping dictionary.
                System.Threading.Tasks.Parallel.Invoke(
                    () =>
                    {
                        System.Threading.Thread.CurrentThread.CurrentUICulture = currentUICulture;
                        this.SetPanelsToShow(localControlScreenConfigData.Panels);
                    },

                    () =>
                    {
                        System.Threading.Thread.CurrentThread.CurrentUICulture = currentUICulture;
                        this.SetButtonGroups(localControlScreenConfigData.Groups);
                    },

                    () =>
                    {
                        System.Threading.Thread.CurrentThread.CurrentUICulture = currentUICulture;
                        this.SetControlScreenData(localControlScreenConfigData.Modules);
                    }
                    );
            }
            catch (Exception ex)
            {
                if (showError) MessageBox.Show(String.Format(Strings.XmlParserErrorLoadingXML, ex.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// First parse
        /// </summary>
        /// <param name="root">Xml Element Node</param>
        public bool ReadXMLCommandSet(XmlElement root)
        {
            // Legacy files have no product levels; panel visibility comes straight from the Show
            // attributes.
            this.mCommandLine = false;

            var panelList = root.GetElementsByTagName("CommandLine");
            // The first CommandLine element whose Show attribute parses as a boolean decides the
            // flag. Unparseable values leave the flag false, since TryParse writes false on
            // failure.
            foreach (XmlNode panelTag in panelList)
            {
                XmlAttribute theAttr = panelTag.Attributes["Show"];
                if (Boolean.TryParse(theAttr.Value, out mCommandLine))
                    break;
            }

                // The module grid defaults to visible in legacy files, unlike the command line.
                this.mModuleGrid = true;

            // A ModuleGrid element with an unparseable Show value turns the default true into
            // false before the loop moves on.
            panelList = root.GetElementsByTagName("ModuleGrid");
            foreach (XmlNode panelTag in panelList)
            {
                XmlAttribute theAttr = panelTag.Attributes["Show"];
                if (Boolean.TryParse(theAttr.Value, out mModuleGrid))
                    break;
            }

            // Legacy files bypass IsMatch and the product-level check: every module in every
            // ModuleGroup is parsed regardless of the required module types.
            XmlNodeList moduleGroupList = root.GetElementsByTagName("ModuleGroup");

            foreach (XmlNode moduleGroupTag in moduleGroupList)
            {
                // We currently have only one head, support for multiheads needs more
                // work in the Windows display part.
                XmlNodeList moduleList = moduleGroupTag.SelectNodes("Module");

                foreach (XmlNode moduleTag in moduleList)
                {
                    // type-pattern (legacy, only the first module in moduleList would be handle in old software)
                    string modulePattern = moduleTag.Attributes.GetNamedItem("Pattern").Value;

                    // scan all commands for this module
                    XmlNodeList commandList = moduleTag.SelectNodes("Command");

                    // Each Command element becomes a CSControlCmd wrapping a CommandSimple. The
                    // element is dropped when InitVal, MinVal, MaxVal or any NumberToBeReplaced
                    // Number fails to parse.
                    foreach (XmlNode item in commandList)
                    {
                        // Only Description is localized in Button elements below; in Command
                        // elements the description is kept as written.
                        string description = "";

                        double initVal = 0.0;
                        double maxVal = 0.0;
                        double minVal = 0.0;
                        Boolean bOk = true;	// all attribute parsing must return a valid bool

                        int numParam = -1;

                        // scan attributes, requires Title, assumes Format="%d"
                        // -1 here means % not found in Format (can't use 0, may have % at start)
                        String Title = item.Attributes["Title"].Value;
                        // Title, Instruction and Format are read without a presence check, so a
                        // Command missing any of them raises an exception that the stream overload
                        // turns into a false result.
                        String Instruction = item.Attributes["Instruction"].Value;
                        String Format = item.Attributes["Format"].Value;


                        // polling of response
                        String UpdateEventCodes = "";
                        if (item.Attributes["UpdateEventCodes"] != null)
                        {
                            UpdateEventCodes = item.Attributes["UpdateEventCodes"].Value;
                        }

                        // PollingInterval falls back to 0 when the attribute is present but not an
                        // integer; GetAttributeIntParam also shows a message box in that case.
                        int PollingInterval = 0;
                        if (item.Attributes["PollingInterval"] != null)
                        {
                            if (!this.GetAttributeIntParam(item.Attributes["PollingInterval"], out PollingInterval))
                                PollingInterval = 0;
                        }

                        if (item.Attributes["Description"] != null)
                        {
                            description = item.Attributes["Description"].Value;
                        }

                        //specifying no query is indicated by passing in null (the empty string is need to turn off the query button)
                        String Query = CreateQueryInstruction(item.Attributes["Query"], Instruction);


                        // QueryRetValIndex becomes the command's Position: missing gives -1
                        // through the int.MinValue mapping below, and an unparseable value gives 0
                        // because TryParse writes 0 on failure.
                        this.GetAttributeIntParam(item.Attributes["QueryRetValIndex"], out numParam);

                        numParam = (numParam == int.MinValue) ? -1 : numParam;

                        // get initial value (boiler plate but supports original middle+span)
                        bOk &= this.GetAttributeDoubleParam(item.Attributes["InitVal"], out initVal);
                        // These attributes go through GetAttributeDoubleParam, which reads them
                        // without a null check, so InitVal, MinVal and MaxVal are required on
                        // every legacy command. They are parsed with the invariant culture, so
                        // "0.5" is accepted under any locale.
                        bOk &= this.GetAttributeDoubleParam(item.Attributes["MinVal"], out minVal);
                        bOk &= this.GetAttributeDoubleParam(item.Attributes["MaxVal"], out maxVal);

                        TextReplacementList numberReplacements = new TextReplacementList();
                        Double doubleValue;

                        // Each NumberToBeReplaced child maps a numeric reply to display text; its
                        // ReplaceBy attribute is looked up in the string table.
                        XmlNodeList testList = item.SelectNodes("NumberToBeReplaced");
                        if (testList != null)
                        {
                            foreach (XmlNode testTag in testList)
                            {
                                TextOrNumberReplacement number = new TextOrNumberReplacement();
                                number.ItemToShow = TextOrNumberReplacementItemToShow.Text;
                                // bOk accumulates across all children, so one bad Number rejects
                                // the whole command, not just that replacement.
                                bOk &= this.GetAttributeDoubleParam(testTag.Attributes["Number"], out doubleValue);
                                if (bOk)
                                    number.Number = doubleValue;
                                number.Text = LookupString(testTag.Attributes["ReplaceBy"].Value);
                                number.StringComparison = StringComparison.CurrentCultureIgnoreCase;

                                numberReplacements.Add(number);
                            }
                        }

                        // The command keeps Format, Instruction and Query as written; only Title
                        // is looked up in the string table.
                        if (bOk)
                        {
                            CommandSimple newCmd = new CommandSimple();
                            newCmd.UpdateEventCodes = UpdateEventCodes;
                            newCmd.MinVal = minVal;
                            newCmd.MaxVal = maxVal;
                            newCmd.Format = Format;
                            newCmd.Position = numParam;
                            newCmd.Query = Query;
                            newCmd.Title = LookupString(Title);
                            newCmd.Instruction = Instruction;
                            newCmd.Description = description;

                            CSControlCmd cmd = new CSControlCmd(newCmd);
                            cmd.ModulePattern = modulePattern;
                            cmd.NumberReplacements = numberReplacements;
                            mCommands.Add(cmd);
                        }
                    }

                    // Each legacy ButtonGroup gets a fresh group with the smallest positive ID not
                    // already used in mButtonGroups, and its buttons are tied to that ID.
                    XmlNodeList groupList = moduleTag.SelectNodes("ButtonGroup");
                    foreach (XmlNode groupTag in groupList)
                    {
                        // The scan restarts after each hit. For example, with existing IDs 1, 2
                        // and 4, it tries 1 then 2 and settles on 3.
                        int groupID = 1;
                        bool existed = false;
                        while (!existed)
                        {
                            existed = true;
                            foreach (GroupType item in mButtonGroups)
                            {
                                if (item.ID == groupID)
                                {
                                    groupID++;
                                    existed = false;
                                    break;
                                }
                            }
                        }
                        GroupType group = new GroupType();
                        group.ID = groupID;
                        // All legacy groups share priority 1, so in GetOrderedItems they keep the
                        // order in which they were added.
                        group.Priority = 1;
                        group.Title = LookupString(groupTag.Attributes["Title"].Value);
                        mButtonGroups.Add(group);

                        XmlNodeList buttonList = groupTag.SelectNodes("Button");
                        foreach (XmlNode buttonTag in buttonList)
                        {
                            // get additional attributes
                            String Description = "";
                            String checkOTYPE = "";
                            String checkOPT = "";
                            if (buttonTag.Attributes["Description"] != null)
                            {
                                Description = buttonTag.Attributes["Description"].Value;
                            }
                            if (buttonTag.Attributes["checkOTYPE"] != null)
                            {
                                checkOTYPE = buttonTag.Attributes["checkOTYPE"].Value;
                            }
                            if (buttonTag.Attributes["checkOPT"] != null)
                            {
                                checkOPT = buttonTag.Attributes["checkOPT"].Value;
                            }

                            // Legacy buttons have no firmware constraint, so checkMinFW is set
                            // empty; checkOTYPE and checkOPT default to empty when absent.
                            CommandButton newButton = new CommandButton();
                            newButton.GroupID = group.ID;
                            newButton.Title = LookupString(buttonTag.Attributes["Title"].Value);
                            newButton.Instruction = buttonTag.Attributes["Instruction"].Value;
                            newButton.Description = LookupString(Description);
                            newButton.checkOTYPE = checkOTYPE;
                            newButton.checkOPT = checkOPT;
                            newButton.checkMinFW = "";
                            CSButton cmdButton = new CSButton(newButton);
                            cmdButton.ModulePattern = modulePattern;

                            mButtons.Add(cmdButton);
                        }
                    } // buttons



                    // An Actual is kept only when its Position attribute is present and an
                    // integer; Title and Instruction are required.
                    XmlNodeList actualList = moduleTag.SelectNodes("Actual");
                    foreach (XmlNode actualTag in actualList)
                    {
                        String Title = actualTag.Attributes["Title"].Value;
                        String Instruction = actualTag.Attributes["Instruction"].Value;
                        int Position;
                        if (this.GetAttributeIntParam(actualTag.Attributes["Position"], out Position))
                        {
                            CSActual act = new CSActual();
                            act.Title = LookupString(Title);
                            act.ModulePattern = modulePattern;
                            act.Instruction = Instruction;
                            act.Position = Position;

                            XmlNodeList checkTagList = actualTag.SelectNodes("CheckReply");
                            if (checkTagList != null)
                            {
                                CheckReply checkReply;
                                foreach (XmlNode checkReplyTag in checkTagList)
                                {
                                    checkReply = new CheckReply();
                                    // The reply check content is taken from the first child node
                                    // of the CheckReply element.
                                    checkReply.Item = checkReplyTag.FirstChild;
                                    // A missing or invalid CheckReply Position falls back to 0.
                                    // This reuses the Position variable, which has already been
                                    // copied into the actual above.
                                    if (this.GetAttributeIntParam(checkReplyTag.Attributes["Position"], out Position))
                                    {
                                        checkReply.Position = Position;
                                    }
                                    else
                                    {
                                        checkReply.Position = 0;
                                    }
                                    // The query comes from the parent Actual's Query attribute, so
                                    // it must be present whenever the Actual has CheckReply
                                    // children.
                                    checkReply.Query = actualTag.Attributes["Query"].Value;

                                    act.CheckReplies.Add(checkReply);
                                }
                            }

                            mActuals.Add(act);
                        }
                    }


                    // Signals need Title, an integer Position and NumDataPoints, and a Scale
                    // double; Instruction is optional and defaults to empty.
                    XmlNodeList signalList = moduleTag.SelectNodes("Signal");
                    foreach (XmlNode signalTag in signalList)
                    {
                        String Title = signalTag.Attributes["Title"].Value;

                        // get optional attributes: Instruction, Scale
                        String Instruction = "";
                        if (signalTag.Attributes["Instruction"] != null)
                        {
                            Instruction = signalTag.Attributes["Instruction"].Value;
                        }

                        int Position, NumDataPoints;
                        double Scale;
                        Boolean bOk = true;
                        bOk &= this.GetAttributeIntParam(signalTag.Attributes["Position"], out Position);
                        bOk &= this.GetAttributeIntParam(signalTag.Attributes["NumDataPoints"], out NumDataPoints);
                        bOk &= this.GetAttributeDoubleParam(signalTag.Attributes["Scale"], out Scale);
                        // Any one of the three numeric attributes failing to parse drops the
                        // signal.
                        if (bOk)
                        {
                            CSSignal signal = new CSSignal();
                            signal.Title = LookupString(Title);
                            signal.ModulePattern = modulePattern;
                            signal.Instruction = Instruction;
                            signal.Position = Position;
                            signal.Scale = Scale;

                            mSignals.Add(signal);
                        }
                    }

                } // modules
            } // module groups

            return true;
        }
        #endregion

        /// <summary>
        /// Strips a trailing two-character "^C" marker, written as caret and C, and reports whether
        /// it was there. For example, "STRT^C" becomes "STRT" with true, while "STRT" stays
        /// unchanged with false.
        /// </summary>
        public static bool RemoveEndOfText(string instruction, out String instructionWithoutEOT)
        {
            const string EOTSTRING = "^C";
            if (instruction.EndsWith(EOTSTRING))
            {
                instructionWithoutEOT = instruction.Substring(0, instruction.Length - EOTSTRING.Length);
                return true;
            }

            instructionWithoutEOT = instruction;
            return false;
        }

        #region Private Parsing functions
        /// <summary>
        /// Only the panels named "ModuleGrid" and "CommandLine" are recognised; each is shown
        /// exactly when the license meets the panel's product level, and other names are ignored.
        /// </summary>
        private void SetPanelsToShow(List<PanelType> panels)
        {
            if (panels == null)
                return;

            foreach (PanelType item in panels)
                switch (item.Name)
                {
                    case "ModuleGrid":
                        this.mModuleGrid = this.IsSuffientProductLevel(item.ProductLevel);
                        break;
                    case "CommandLine":
                        this.mCommandLine = this.IsSuffientProductLevel(item.ProductLevel);
                        break;
                }
        }

        /// <summary>
        /// Adds the deserialized group objects themselves after localizing their titles in place,
        /// so their Priority values feed GetOrderedItems directly.
        /// </summary>
        private void SetButtonGroups(List<GroupType> buttonGroups)
        {

            if (buttonGroups == null)
                return;

            foreach (GroupType item in buttonGroups)
            {
                item.Title = LookupString(item.Title);
                this.mButtonGroups.Add(item);
            }

        }

        /// <summary>
        /// Modules are handled one after another. For each module that passes IsMatch, ten workers
        /// run at once, each filling its own list, so within a list items keep module order and XML
        /// order.
        /// </summary>
        private void SetControlScreenData(List<ControlScreenConfigTypeModules> modules)
        {
            foreach (ControlScreenConfigTypeModules module in modules)
            {
                foreach (ModuleType modTag in module.Module)
                {
                    // With required module types set, a module is skipped unless its Pattern regex
                    // matches at least one of them.
                    if (!IsMatch(modTag.Pattern))
                        continue;

                    var currentUICulture = CultureInfo.CurrentUICulture;

                    // Parallel.Invoke returns only after all ten workers finish, so the next
                    // module never overlaps with this one.
                    Parallel.Invoke(
                        () =>
                        {
                            System.Threading.Thread.CurrentThread.CurrentUICulture = currentUICulture;
                            this.AddNamedValues(modTag.NamedValues, modTag.Pattern);
                        },
                        () =>
                        {
                            System.Threading.Thread.CurrentThread.CurrentUICulture = currentUICulture;
                            this.AddButtons(modTag.CommandButton, modTag.Pattern);
                        },
                        () =>
                        {
                            System.Threading.Thread.CurrentThread.CurrentUICulture = currentUICulture;
                            this.AddSimpleCommands(modTag.CommandSimple, modTag.Pattern);
                        },
                        () =>
                        {
                            System.Threading.Thread.CurrentThread.CurrentUICulture = currentUICulture;
                            this.AddCustomControlCommands(modTag.CommandCustomControl, modTag.Pattern);
                        },
                        () =>
                        {
                            System.Threading.Thread.CurrentThread.CurrentUICulture = currentUICulture;
                            this.AddComplexCommands(modTag.CommandComplex, modTag.Pattern);
                        },
                        () =>
                        {
                            System.Threading.Thread.CurrentThread.CurrentUICulture = currentUICulture;
                            this.AddMultiChoiceCommands(modTag.CommandMultipleChoice, modTag.Pattern);
                        },
                        () =>
                        {
                            System.Threading.Thread.CurrentThread.CurrentUICulture = currentUICulture;
                            this.AddTextCommands(modTag.CommandSimpleText, modTag.Pattern);
                        },
                        () =>
                        {
                            System.Threading.Thread.CurrentThread.CurrentUICulture = currentUICulture;
                            this.AddActuals(modTag.Actual, modTag.Pattern);
                        },
                        () =>
                        {
                            System.Threading.Thread.CurrentThread.CurrentUICulture = currentUICulture;
                            this.AddStateMachines(modTag.StateMachine, modTag.Pattern);
                        },
                        () =>
                        {
                            System.Threading.Thread.CurrentThread.CurrentUICulture = currentUICulture;
                            this.AddSignals(modTag.Signal, modTag.Pattern);
                        }
                        );
                }
            }
        }

        private void AddNamedValueMappings(Object item, List<NamedValueMapping> mappings)
        {
            if (item == null || mappings == null)
                return;
            if (mappings.Count == 0)
                return;

            mNamedValueMappings.Add(item, mappings);
        }

        /// <summary>
        /// Only Command-derived items with a non-empty mapping list are recorded, keyed by the item
        /// object.
        /// </summary>
        private void AddNamedValueMappings(Object item)
        {
            Command cmd = item as Command;
            if (cmd != null && cmd.NamedValueMapping != null && cmd.NamedValueMapping.Count > 0)
            {
                // Six Add* workers run concurrently and all write into this one dictionary, so the
                // lock is required. Adding the same object twice would make Dictionary.Add throw.
                lock (this.mNamedValueMappings)
                {
                    this.mNamedValueMappings.Add(item, cmd.NamedValueMapping);
                }
            }
        }

        /// <summary>
        /// Named values are wrapped with their module pattern and skip the product-level filter
        /// that the other item kinds apply.
        /// </summary>
        private void AddNamedValues(List<NamedValue> namedValues, String modulePattern)
        {
            if (namedValues == null)
                return;

            foreach (var item in namedValues)
                this.mNamedValues.Add(new CSNamedValue(item, modulePattern));
        }

        /// <summary>
        /// Each button that meets the license level has its title, description and popup texts
        /// localized in place on the deserialized object before being wrapped in a CSButton.
        /// </summary>
        private void AddButtons(List<CommandButton> buttons, String modulePattern)
        {
            if (buttons == null)
                return;

            foreach (CommandButton buttonTag in buttons)
            {
                if (!this.IsSuffientProductLevel(buttonTag.ProductLevel))
                    continue;

                // LookupString returns text that is not a known ID unchanged, so literal titles
                // survive this step untouched.
                buttonTag.Title = LookupString(buttonTag.Title);
                buttonTag.Description = LookupString(buttonTag.Description);
                buttonTag.Popup = LookupString(buttonTag.Popup);
                buttonTag.PostPopup = LookupString(buttonTag.PostPopup);
                buttonTag.PostPopupIfNoError = LookupString(buttonTag.PostPopupIfNoError);
                buttonTag.PostPopupIfError = LookupString(buttonTag.PostPopupIfError);
                CSButton actualButton = new CSButton(buttonTag);
                actualButton.ModulePattern = modulePattern;

                mButtons.Add(actualButton);

                this.AddNamedValueMappings(buttonTag);
            }
        }

        /// <summary>
        /// Besides the command texts, each parameter's Name, its MeasureText when non-empty, and
        /// every NumberToBeReplaced ReplaceBy are localized before the command is wrapped.
        /// </summary>
        private void AddComplexCommands(List<CommandComplex> commands, String modulePattern)
        {
            if (commands == null)
                return;

            foreach (var tag in commands)
            {
                if (!this.IsSuffientProductLevel(tag.ProductLevel))
                    continue;

                tag.Title = LookupString(tag.Title);
                tag.Popup = LookupString(tag.Popup);
                tag.PostPopup = LookupString(tag.PostPopup);
                tag.PostPopupIfNoError = LookupString(tag.PostPopupIfNoError);
                tag.PostPopupIfError = LookupString(tag.PostPopupIfError);
                foreach (var param in tag.Parameters)
                {
                    param.Name = LookupString(param.Name);
                    if (!string.IsNullOrEmpty(param.MeasureText))
                    {
                        param.MeasureText = LookupString(param.MeasureText);
                    }

                    if (param.NumberToBeReplaced != null)
                    {
                        foreach (NumberToBeReplaced item in param.NumberToBeReplaced)
                        {
                            item.ReplaceBy = LookupString(item.ReplaceBy);
                        }
                    }
                }
                CSComplexCmd complexCmd = new CSComplexCmd(tag);
                complexCmd.ModulePattern = modulePattern;

                mComplexCmds.Add(complexCmd);

                this.AddNamedValueMappings(tag);
            }
        }

        /// <summary>
        /// Each choice item inherits the command-level popup texts when its own are empty. The
        /// command texts are localized first, so an inherited text is already translated and is not
        /// looked up a second time.
        /// </summary>
        private void AddMultiChoiceCommands(List<CommandMultipleChoice> commands, String modulePattern)
        {
            if (commands == null)
                return;

            foreach (CommandMultipleChoice tag in commands)
            {
                if (!this.IsSuffientProductLevel(tag.ProductLevel))
                    continue;

                tag.Title = LookupString(tag.Title);
                tag.Popup = LookupString(tag.Popup);
                tag.PostPopup = LookupString(tag.PostPopup);
                tag.PostPopupIfNoError = LookupString(tag.PostPopupIfNoError);
                tag.PostPopupIfError = LookupString(tag.PostPopupIfError);
                if (tag.Item != null)
                {
                    foreach (var item in tag.Item)
                    {
                        item.Text = LookupString(item.Text);
                        if (string.IsNullOrEmpty(item.Popup))
                            item.Popup = tag.Popup;
                        else
                            item.Popup = LookupString(item.Popup);

                        if (string.IsNullOrEmpty(item.PostPopup))
                            item.PostPopup = tag.PostPopup;
                        else
                            item.PostPopup = LookupString(item.PostPopup);

                        if (string.IsNullOrEmpty(item.PostPopupIfNoError))
                            item.PostPopupIfNoError = tag.PostPopupIfNoError;
                        else
                            item.PostPopupIfNoError = LookupString(item.PostPopupIfNoError);

                        if (string.IsNullOrEmpty(item.PostPopupIfError))
                            item.PostPopupIfError = tag.PostPopupIfError;
                        else
                            item.PostPopupIfError = LookupString(item.PostPopupIfError);
                    }
                }

                CSMultiChoiceCmd multiChoiceCmd = new CSMultiChoiceCmd(tag);
                multiChoiceCmd.ModulePattern = modulePattern;

                mMultiChoiceCmds.Add(multiChoiceCmd);

                this.AddNamedValueMappings(tag);
            }
        }

        /// <summary>
        /// Localizes the texts of each simple command and its NumberToBeReplaced entries in place,
        /// then wraps it in a CSControlCmd.
        /// </summary>
        private void AddSimpleCommands(List<CommandSimple> commands, String modulePattern)
        {
            if (commands == null)
                return;

            foreach (CommandSimple commandTag in commands)
            {
                if (!this.IsSuffientProductLevel(commandTag.ProductLevel))
                    continue;

                commandTag.Title = LookupString(commandTag.Title);
                commandTag.Popup = LookupString(commandTag.Popup);
                commandTag.PostPopup = LookupString(commandTag.PostPopup);
                commandTag.PostPopupIfNoError = LookupString(commandTag.PostPopupIfNoError);
                commandTag.PostPopupIfError = LookupString(commandTag.PostPopupIfError);

                if (commandTag.NumberToBeReplaced != null)
                {
                    foreach (NumberToBeReplaced ntTag in commandTag.NumberToBeReplaced)
                    {
                        ntTag.ReplaceBy = LookupString(ntTag.ReplaceBy);
                    }
                }

                CSControlCmd commandButton = new CSControlCmd(commandTag);
                commandButton.ModulePattern = modulePattern;

                mCommands.Add(commandButton);

                this.AddNamedValueMappings(commandTag);
            }
        }

        /// <summary>
        /// Only Title, Popup and each TextToBeReplaced ReplaceBy are localized for text commands.
        /// </summary>
        private void AddTextCommands(List<CommandSimpleText> commands, String modulePattern)
        {
            if (commands == null)
                return;

            foreach (CommandSimpleText tag in commands)
            {
                if (!this.IsSuffientProductLevel(tag.ProductLevel))
                    continue;

                tag.Title = LookupString(tag.Title);
                tag.Popup = LookupString(tag.Popup);

                foreach (TextToBeReplaced item in tag.TextToBeReplaced)
                {
                    item.ReplaceBy = LookupString(item.ReplaceBy);
                }

                CSControlTextCmd textCmd = new CSControlTextCmd(tag);
                textCmd.ModulePattern = modulePattern;

                mTextCommands.Add(textCmd);

                this.AddNamedValueMappings(tag);
            }
        }

        private void AddCustomControlCommands(List<CommandCustomControl> commands, String modulePattern)
        {
            if (commands == null)
                return;

            foreach (CommandCustomControl tag in commands)
            {
                if (!this.IsSuffientProductLevel(tag.ProductLevel))
                    continue;

                tag.Title = LookupString(tag.Title);

                CSCustomControlCmd customCmd = new CSCustomControlCmd(tag);
                customCmd.ModulePattern = modulePattern;
                // XmlItem is set to the deserialized tag, which AddOrderedItem reads to obtain the
                // command's GroupPos.
                customCmd.XmlItem = tag;

                mCustomControlCmds.Add(customCmd);

                this.AddNamedValueMappings(tag);
            }
        }

        /// <summary>
        /// Copies the filter fields and positions of each actual into a new CSActual rather than
        /// wrapping the XML object. The NumberToBeReplaced entries become a TextReplacementList
        /// with localized texts.
        /// </summary>
        private void AddActuals(List<Actual> actuals, String modulePattern)
        {
            if (actuals == null)
                return;

            foreach (Actual tag in actuals)
            {
                if (!this.IsSuffientProductLevel(tag.ProductLevel))
                    continue;

                // Actuals flagged DisplayAsSignal are never added here.
                if (tag.DisplayAsSignal)
                    continue;

                CSActual actual = new CSActual();
                actual.Title = LookupString(tag.Title);
                actual.ModulePattern = modulePattern;
                actual.GroupID = tag.GroupID;
                actual.GroupPos = tag.GroupPos;
                actual.Instruction = tag.Instruction;
                actual.Position = tag.Position;
                actual.CheckOTYPE = tag.checkOTYPE;
                actual.CheckOPT = tag.checkOPT;
                actual.CheckOPTMissing = tag.checkOPTMissing;
                actual.CheckMinFW = tag.checkMinFW;
                actual.CheckMaxFW = tag.checkMaxFW;
                actual.NumberReplacements = this.CreateReplacementList(tag.NumberToBeReplaced);
                actual.CheckReplies.AddRange(tag.CheckReply);

                mActuals.Add(actual);
            }
        }

        /// <summary>
        /// State machines are filtered by product level, their titles are localized, and they are
        /// wrapped in CSStateMachine.
        /// </summary>
        private void AddStateMachines(List<StateMachine> stms, String modulePattern)
        {
            if (stms == null)
                return;

            foreach (StateMachine tag in stms)
            {
                if (!this.IsSuffientProductLevel(tag.ProductLevel))
                    continue;

                tag.Title = LookupString(tag.Title);

                CSStateMachine stm = new CSStateMachine(tag);
                stm.ModulePattern = modulePattern;

                mSTMs.Add(stm);
            }
        }

        private void AddSignals(List<Signal> signals, String modulePattern)
        {
            if (signals == null)
                return;

            foreach (Signal tag in signals)
            {
                if (!this.IsSuffientProductLevel(tag.ProductLevel))
                    continue;

                // The signal is built from the tag, and then the title, placement and
                // firmware/option check fields are assigned explicitly, with the title replaced by
                // its localized text.
                CSSignal signal = new CSSignal(tag);
                signal.Title = LookupString(tag.Title);
                signal.ModulePattern = modulePattern;
                signal.Instruction = tag.Instruction;
                signal.Position = tag.Position;
                signal.Scale = tag.Scale;
                signal.GroupID = tag.GroupID;
                signal.GroupPos = tag.GroupPos;
                signal.CheckOTYPE = tag.checkOTYPE;
                signal.CheckOPTMissing = tag.checkOPTMissing;
                signal.CheckOPT = tag.checkOPT;
                signal.CheckMinFW = tag.checkMinFW;
                signal.CheckMaxFW = tag.checkMaxFW;
                signal.IsDataFromActual = !tag.DataFromActual;
                signal.CheckReplies.AddRange(tag.CheckReply);

                mSignals.Add(signal);
            }
        }

        /// <summary>
        /// Passes a missing Query attribute on as null, which the string overload then treats as
        /// "derive the query from the instruction".
        /// </summary>
        private String CreateQueryInstruction(XmlAttribute query, String instruction)
        {
            return CreateQueryInstruction(query != null ? query.Value : null, instruction);
        }

        /// <summary>
        /// Returns the explicit query when it is non-empty. Otherwise it builds one from the
        /// instruction: any trailing "^C" is dropped and "?" is appended.
        /// </summary>
        private String CreateQueryInstruction(String query, String instruction)
        {
            //specifying no query is indicated by passing in null (the empty string is need to turn off the query button)
            if (query != null && !String.IsNullOrEmpty(query)) return query;

            RemoveEndOfText(instruction, out instruction);
            if (instruction.Contains("@"))
            {
                // An instruction containing "@" is cut at the first space, so "SET@2 5" yields
                // "SET@2?". Without "@", the whole instruction is kept, so "TEMP" yields "TEMP?".
                String[] toks = instruction.Split(' ');

                return toks[0] + "?";
            }

            return instruction + "?";
        }

        /// <summary>
        /// Returns false both when the attribute is missing and when it is not an integer. Only a
        /// missing attribute sets int.MinValue, which callers use to tell absence apart; a parse
        /// failure leaves 0 and shows a message box.
        /// </summary>
        private bool GetAttributeIntParam(XmlAttribute attribute, out int val)
        {
            if (attribute == null)
            {
                val = int.MinValue;
                return false;
            }
            else if (!int.TryParse(attribute.Value, out val))
            {
                MessageBox.Show(String.Format("Testset read arrtribute error", attribute.Name, attribute.Value));

                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses with NumberStyles.Number under the invariant culture, so "1,000.5" reads as
        /// 1000.5 on every locale. The attribute is dereferenced directly, so it must not be null.
        /// </summary>
        private bool GetAttributeDoubleParam(XmlAttribute attribute, out double val)
        {
            if (!Double.TryParse(attribute.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out val))
            {
                MessageBox.Show(String.Format("Testset read arrtribute error", attribute.Name, attribute.Value));

                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the ID-to-text table from the locale-matched string set of the global configs,
        /// then overlays the first config's own set.
        /// </summary>
        private Dictionary<string, string> GenerateStringReplacementList(ControlScreenConfigs globalControlScreenConfigsData, ControlScreenConfigType localControlScreenConfigData)
        {
            Dictionary<string, string> stringList = new Dictionary<string, string>();

            if (globalControlScreenConfigsData != null && globalControlScreenConfigsData.Strings != null)
            {
                StringsLocale stringSet = this.FindStringReplacementList(globalControlScreenConfigsData.Strings);
                if (stringSet != null && stringSet.String != null)
                {
                    foreach (StringsLocaleString replaceItem in stringSet.String)
                    {
                        // Duplicate IDs inside the global set throw, which the caller turns into a
                        // false result.
                        if (stringList.ContainsKey(replaceItem.ID))
                        {
                            throw new Exception(string.Format("String already exists: ID=\"{0}\", Text=\"{1}\"", replaceItem.ID, replaceItem.Text));
                        }

                        stringList.Add(replaceItem.ID, replaceItem.Text);
                    }
                }
            }

            if (localControlScreenConfigData != null && localControlScreenConfigData.Strings != null)
            {
                StringsLocale stringSet = this.FindStringReplacementList(localControlScreenConfigData.Strings);
                if (stringSet != null && stringSet.String != null)
                {
                    // Local entries overwrite global ones with the same ID. For example, a global
                    // "T1" of "Pump" and a local "T1" of "Pompe" leave "Pompe".
                    stringList = this.MergeStringReplacementList(stringList, stringSet.String);
                }
            }

            // An empty table is returned as null, so LookupString passes every ID through
            // unchanged.
            if (stringList.Count > 0)
                return stringList;

            return null;
        }

        /// <summary>
        /// Chooses one string set by falling back from the most specific culture to the least
        /// specific. Only sets whose String list is non-null are considered, and the first match in
        /// list order wins at each step.
        /// </summary>
        private StringsLocale FindStringReplacementList(List<StringsLocale> stringReplacementLists)
        {
            if (stringReplacementLists == null || stringReplacementLists.Count == 0)
            {
                return null;
            }

            // First pass: a set whose Pattern equals the full UI culture name, such as "de-DE".
            foreach (StringsLocale item in stringReplacementLists)
            {
                if (item.String != null && item.Pattern == CultureInfo.CurrentUICulture.Name)
                {
                    return item;
                }
            }

            // Second pass: the two-letter language of the UI culture, so "de" serves "de-DE" and
            // "de-AT" when no exact set exists.
            foreach (StringsLocale item in stringReplacementLists)
            {
                if (item.String != null && item.Pattern == CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    return item;
                }
            }

            // Third and fourth passes match the invariant culture's name and its two-letter code;
            // the last pass takes a set with an empty Pattern.
            foreach (StringsLocale item in stringReplacementLists)
            {
                if (item.String != null && item.Pattern == CultureInfo.InvariantCulture.Name)
                {
                    return item;
                }
            }

            foreach (StringsLocale item in stringReplacementLists)
            {
                if (item.String != null && item.Pattern == CultureInfo.InvariantCulture.TwoLetterISOLanguageName)
                {
                    return item;
                }
            }

            foreach (StringsLocale item in stringReplacementLists)
            {
                if (item.String != null && item.Pattern == "")
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Writes into the master dictionary when one is given and returns that same instance, so
        /// the caller's table is modified rather than copied.
        /// </summary>
        private Dictionary<string, string> MergeStringReplacementList(Dictionary<string, string> masterStringList, List<StringsLocaleString> replacementSet)
        {
            Dictionary<string, string> stringList;
            if (masterStringList != null)
            {
                stringList = masterStringList;
            }
            else
            {
                stringList = new Dictionary<string, string>();
            }

            // Later entries overwrite earlier ones, including duplicates inside replacementSet
            // itself, so unlike the global set no ID clash throws here.
            if (replacementSet != null)
            {
                foreach (StringsLocaleString replaceItem in replacementSet)
                {
                    if (stringList.ContainsKey(replaceItem.ID))
                    {
                        stringList[replaceItem.ID] = replaceItem.Text;
                    }
                    else
                    {
                        stringList.Add(replaceItem.ID, replaceItem.Text);
                    }
                }
            }

            return stringList;
        }

        /// <summary>
        /// Inserts or overwrites a single entry, matching one step of MergeStringReplacementList.
        /// </summary>
        private void ReplaceInStringReplacementList(Dictionary<string, string> stringList, StringsLocaleString replace)
        {
            if (stringList.ContainsKey(replace.ID))
            {
                stringList[replace.ID] = replace.Text;
            }
            else
            {
                stringList.Add(replace.ID, replace.Text);
            }
        }

        /// <summary>
        /// Treats its argument as a possible ID: a known ID yields the table text, while anything
        /// else, including null and empty strings, comes back as given.
        /// </summary>
        private String LookupString(String strID)
        {
            if (!String.IsNullOrEmpty(strID) && this.mLookupStringTable != null)
            {
                if (this.mLookupStringTable.ContainsKey(strID))
                {
                    return this.mLookupStringTable[strID];
                }
            }

            return strID;
        }

        /// <summary>
        /// Pattern matching, checks if all required module types exist in modulePattern (true if no constraint)
        /// </summary>
        /// <param name="modulePattern"></param>
        /// <returns></returns>
        private bool IsMatch(string modulePattern)
        {
            // An empty pattern always matches, so modules without a Pattern are kept even when
            // required types are set.
            if (this.mRequiredModuleTypes == null || String.IsNullOrEmpty(modulePattern))
                return true;

            // The pattern is used as an unanchored regular expression, so "G13" matches a required
            // type "G1311A". An invalid pattern makes the Regex constructor throw.
            Regex r = new Regex(modulePattern);
            foreach (string reqType in this.mRequiredModuleTypes)
                if (r.IsMatch(reqType))
                    return true;

            return false; // none of required module types matched
        }

        /// <summary>
        /// Convert the license level from string to the enumeration "LicenseLevel"
        /// </summary>
        /// <param name=level></param>
        /// <returns></returns>
        public static LicenseLevel ParseLicenseLevel(String level)
        {
            // Absence of a level means LDT, the level that also serves as the field default.
            if (String.IsNullOrEmpty(level)) return LicenseLevel.LDT;

            // Matching is case-sensitive and covers only the spellings listed, so "full" is not
            // recognised.
            switch (level)
            {
                case "Basic":
                    return LicenseLevel.Basic;

                case "FULL":
                case "Full":
                case "Advanced":
                    return LicenseLevel.Full;

                case "CE":
                case "FSE":
                    return LicenseLevel.FSE;

                case "IS":
                case "Factory":
                    return LicenseLevel.LDT;

                case "DEV":
                case "Developer":
                    return LicenseLevel.Developer;
            }

            // Any unrecognised text falls back to Basic, the lowest level.
            return LicenseLevel.Basic;
        }

        /// <summary>
        /// Converts the enum to its name and applies the string rules below with this instance's
        /// license.
        /// </summary>
        public bool IsSuffientProductLevel(ProductLevelType productLevel)
        {
            return IsSuffientProductLevel(this.mLicenseLevel, productLevel.ToString());
        }

        public bool IsSuffientProductLevel(string productLevel)
        {
            return IsSuffientProductLevel(this.mLicenseLevel, productLevel);
        }

        /// <summary>
        /// A numeric productLevel is read as a bitmask. Developer needs 16 or more, LDT needs 8 or
        /// more, and FSE, Full and Basic each need their own bit: 4, 2 and 1. For example, "6" is
        /// accepted for FSE and Full but rejected for Basic and LDT.
        /// </summary>
        public static bool IsSuffientProductLevel(LicenseLevel licensedProductLevel, string productLevel)
        {
            var iProdLevel = 0;

            // The thresholds differ by level: "20" passes Developer and LDT, but for Full it
            // passes only because bit 2 is set.
            if (Int32.TryParse(productLevel, out iProdLevel))
            {
                if (licensedProductLevel == LicenseLevel.Developer)
                    return (iProdLevel >= 16);
                else if (licensedProductLevel == LicenseLevel.LDT)
                    return (iProdLevel >= 8);
                else if (licensedProductLevel == LicenseLevel.FSE)
                    return ((iProdLevel & 4) > 0);
                else if (licensedProductLevel == LicenseLevel.Full)
                    return ((iProdLevel & 2) > 0);
                else if (licensedProductLevel == LicenseLevel.Basic)
                    return ((iProdLevel & 1) > 0);
            }

            // Named levels go through ParseLicenseLevel and pass when they are at or below the
            // license. For example, "Full" (2) passes an FSE (3) license, an empty level (LDT, 4)
            // fails it, and unknown names count as Basic and pass every license.
            LicenseLevel productLevelInt = ParseLicenseLevel(productLevel);
            return (int)productLevelInt <= (int)licensedProductLevel;
        }


        /// <summary>
        /// Create ReplacementList (replaceble text with limits) from a list of number to be replacemen items (XML)
        /// </summary>
        /// <param name="replacements"></param>
        /// <returns></returns>
        private TextReplacementList CreateReplacementList(List<NumberToBeReplaced> replacements)
        {
            // Always returns a list, which is empty when replacements is null, so callers never
            // receive null.
            TextReplacementList replaceList = new TextReplacementList();
            if (replacements != null)
            {
                foreach (NumberToBeReplaced item in replacements)
                {
                    // Each entry keeps its numeric value and converted comparison type. Its
                    // display text is localized and later matched case-insensitively under the
                    // current culture.
                    NumberComparison comparisonType = ControlScreenConfigs.ConvertToNumberComparison(item.ComparisonType);
                    replaceList.Add(new TextOrNumberReplacement(item.Number,
                        LookupString(item.ReplaceBy),
                        StringComparison.CurrentCultureIgnoreCase,
                        comparisonType,
                        TextOrNumberReplacementItemToShow.Text));
                }
            }
            return replaceList;
        }
        #endregion
    }
}
