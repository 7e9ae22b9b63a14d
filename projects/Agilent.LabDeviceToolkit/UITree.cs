using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Drawing;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit
{
    internal partial class UITree : UserControl, ILdtVisualStyleSupport
    {
        /// <summary>
        /// Maps a test id to its tree node. AddTestNode throws if the same id is added twice, since
        /// Dictionary.Add rejects duplicate keys.
        /// </summary>
        private Dictionary<int, ExtendedTreeNode> _nodeLookup;
        private Dictionary<string, ExtendedTreeNode> _groupNodeLookup;
        private List<TreeNode> _defaultNodes;
        private ExtendedTreeNode _rootNode;
        private Dictionary<int, int[]> _testRequires;        // Key: TestId => int[] - Is an array of tests required by the given test.
        private Dictionary<int, List<int>> _testRequiredBy;  // Key: int - The id of a test that is required by one or more tests.  The List contains the Ids of the other tests that require that active id.
        /// <summary>
        /// Key is a required test; the list holds the tests that require it and ended with an error
        /// while checked. A key present here keeps UpdateTestNode from silently unchecking that
        /// node.
        /// </summary>
        private Dictionary<int, List<int>> _testRequiredByFailedTest;
        private LdtVisualStyle _visualStyle;
        private bool _nodeSelectionBySystem;
        /// <summary>
        /// Stays null between user actions. It is created by the outermost AfterCheck call of a
        /// dependency chain and shared by the nested calls that checking or unchecking other nodes
        /// sets off, so each linked test is set only once and cycles end.
        /// </summary>
        private List<int> visitedTests;

        public event EventHandler<TestIDEventArgs> ActivationChanged;

        public UITree()
        {
            InitializeComponent();

            _nodeLookup = new Dictionary<int, ExtendedTreeNode>();
            _groupNodeLookup = new Dictionary<string, ExtendedTreeNode>();
            _defaultNodes = new List<TreeNode>();
            _testRequires = new Dictionary<int, int[]>();
            _testRequiredBy = new Dictionary<int, List<int>>();
            _testRequiredByFailedTest = new Dictionary<int, List<int>>();

            InitializeTree();

            label1.Text = Strings.TreeNodeTestsAndTools;

            controlTree.AfterCheck += controlTree_AfterCheck;
            controlTree.AfterSelect += controlTree_AfterSelect;
            Resize += UITree_ResizeEventHandler;
            btnClear.Click += btnClear_ClickEventHandler;
            btnDefault.Click += btnDefault_ClickEventHandler;
            btnAll.Click += btnAll_ClickEventHandler;
        }

        /// <summary>
        /// Hides the base property so that the inner tree is enabled or disabled together with the
        /// control.
        /// </summary>
        public new bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                controlTree.Enabled = value;
                base.Enabled = value;
            }
        }

        /// <summary>
        /// Determines if the root node is supposed to be visible based upon the 
        /// Visual Style that is assigned to the control.
        /// </summary>
        /// <returns></returns>
        private bool IsRootVisible()
        {
            if (_visualStyle == null || _visualStyle.AutomationTree == null)
            {
                return true;
            }
            return _visualStyle.AutomationTree.TreeRootVisible;
        }

        /// <summary>
        /// Returns the collection of nodes based on if the root node
        /// is just considered a visual element.  If the root node is visible
        /// then that is the collection of nodes.  Otherwise the root is just 
        /// discarded and the tree's collection of root nodes is returned.
        /// </summary>
        /// <returns></returns>
        private TreeNodeCollection GetRootCollection()
        {
            if (IsRootVisible())
            {
                return _rootNode.Nodes;
            }
            
            return controlTree.Nodes;
        }

        public void AddTestNode(int testId, string testName, bool hasCheckBox, string groupName, bool isDefault)
        {
            AddTestNode(testId, testName, hasCheckBox, groupName, isDefault, testName);
        }

        /// <summary>
        /// A test whose group name is not yet registered is never added to the tree, although it is
        /// still entered in the lookup and, when it is a default, in the default list. Groups must
        /// be added before their tests.
        /// </summary>
        public void AddTestNode(int testId, string testName, bool hasCheckBox, string groupName, bool isDefault, string nodeText)
        {
            ExtendedTreeNode node = null;
            TreeNodeCollection collection = GetRootCollection();
            node = new ExtendedTreeNode(nodeText);
            node.Tag = testId;
            _nodeLookup.Add(testId, node);

            if (hasCheckBox)
            {
                if (isDefault)
                {
                    _defaultNodes.Add(node);
                    // Setting Checked here raises no dependency handling because the node is not
                    // in a tree yet; AfterCheck fires only for nodes attached to the view.
                    node.Checked = true;
                }
            }
            else
            {
                node.IsCheckVisible = false;
            }

            if (string.IsNullOrEmpty(groupName))
            {
                collection.Add(node);
            }
            else
            {
                if (_groupNodeLookup.ContainsKey(groupName))
                {
                    _groupNodeLookup[groupName].Nodes.Add(node);
                    
                    if(_groupNodeLookup[groupName].DefaultExpandState)
                    {
                        _groupNodeLookup[groupName].Expand();
                    }
                }
            }
        }

        public void AddTestNode(int testId, string testName, bool hasCheckBox, string groupName, bool isDefault, int[] requiredTests)
        {
            AddTestNode(testId, testName, hasCheckBox, groupName, isDefault, requiredTests, testName);
        }

        /// <summary>
        /// Also records the dependency in both directions. For example, test 7 requiring {3, 4}
        /// gives _testRequires[7] = {3, 4}, and 7 is appended to both _testRequiredBy[3] and
        /// _testRequiredBy[4].
        /// </summary>
        public void AddTestNode(int testId, string testName, bool hasCheckBox, string groupName, bool isDefault, int[] requiredTests, string nodeText)
        {
            AddTestNode(testId, testName, hasCheckBox, groupName, isDefault, nodeText);

            // With no required tests, nothing is recorded in either dependency map.
            if (requiredTests == null || requiredTests.Length == 0) { return; }

            _testRequires.Add(testId, requiredTests);

            for (int i = 0; i < requiredTests.Length; i++)
            {
                int requiredId = requiredTests[i];
                if (!_testRequiredBy.ContainsKey(requiredId))
                {
                    _testRequiredBy.Add(requiredId, new List<int>());
                }
                _testRequiredBy[requiredId].Add(testId);
            }
        }

        public void AddGroupNode(string groupName, bool expand)
        {
            AddGroupNode(groupName, expand, groupName);
        }

        public void AddGroupNode(string groupName, bool expand, string nodeText)
        {
            TreeNodeCollection collection = GetRootCollection();
			ExtendedTreeNode groupNode = new ExtendedTreeNode(nodeText);
            collection.Add(groupNode);
            // Uses the indexer, so adding the same group name again replaces the lookup entry. The
            // earlier group node stays in the tree.
            _groupNodeLookup[groupName] = groupNode;
            groupNode.DefaultExpandState = expand;
        }

        public void AddGroupNode(string groupName)
        {
            AddGroupNode(groupName, groupName);
        }

        public void AddGroupNode(string groupName, string nodeText)
        {
            AddGroupNode(groupName, false, nodeText);
        }

        public void RemoveAllNodes()
        {
            controlTree.Nodes.Clear();
            InitializeTree();
        }

        private void InitializeTree()
        {
            _groupNodeLookup.Clear();
            _testRequiredBy.Clear();
            _testRequiredByFailedTest.Clear();
            _nodeLookup.Clear();
            _defaultNodes.Clear();
            _testRequires.Clear();
            // A new root is built on every reset. When the root is hidden, it is kept only as a
            // holder and is not added to the tree.
            _rootNode = new ExtendedTreeNode(Strings.TreeNodeTestsAndTools);
            _rootNode.IsCheckVisible = false;
            _rootNode.ExpandAll();

            if (IsRootVisible())
            {
                controlTree.Nodes.Add(_rootNode);
            }
        }

        /// <summary>
        /// A node is checked only when the test is valid and the state is Checked. Any other case
        /// unchecks it without running the dependency cascade, unless another checked test that
        /// requires it has failed.
        /// </summary>
        public void UpdateTestNode(int testId, bool testValid, CheckState checkState, System.Drawing.Color textColor, UITreeIconTypes icon)
        {
            ExtendedTreeNode node = GetTreeNodeByTestId(testId);
            if (node == null) { return; }

            if (testValid && checkState == CheckState.Checked)
            {
                node.Checked = true;
            }
            else
            {
                if (!_testRequiredByFailedTest.ContainsKey(testId))
                {
                    // We want to set the checked state to false without hitting the controlTree_AfterCheck event handler.
                    controlTree.AfterCheck -= controlTree_AfterCheck;
                    node.Checked = false;
                    controlTree.AfterCheck += controlTree_AfterCheck;
                }
            }

            CheckOnFailDependencies(testId, checkState, icon);

            node.ForeColor = textColor;
            if (icon != UITreeIconTypes.Blank)
            {
                // Icons are taken from the image list by the enum value as an index, and only
                // while it holds exactly the five images set up by the designer.
                if (imagesTree.Images.Count == 5) // Default set of images in the control assumes 5 items when non-optional.
                {
                    node.RightImage = imagesTree.Images[(int)icon];
                }
            }
            else
            {
                node.RightImage = null;
            }
        }

        /// <summary>
        /// A checked test that ends in error is recorded against every test it requires. Any other
        /// outcome removes it from every list, and lists left empty are dropped.
        /// </summary>
        private void CheckOnFailDependencies(int testId, CheckState checkState, UITreeIconTypes icon)
        {
            if (icon == UITreeIconTypes.Error && checkState == CheckState.Checked)
            {
                if (_testRequires.ContainsKey(testId))
                {
                    foreach (int requiredTestId in _testRequires[testId])
                    {
                        if (!_testRequiredByFailedTest.ContainsKey(requiredTestId))
                        {
                            _testRequiredByFailedTest.Add(requiredTestId, new List<int>());
                        }
                        if (!_testRequiredByFailedTest[requiredTestId].Contains(testId))
                        {
                            _testRequiredByFailedTest[requiredTestId].Add(testId);
                        }
                    }
                }
            }
            else
            {
                // We don't want to modify the list while we're iterating it, so just create a list of what we want to remove first.
                List<int> failTestsToRemove = new List<int>();
                foreach (System.Collections.Generic.KeyValuePair<int, List<int>> failTests in _testRequiredByFailedTest)
                {
                    if (failTests.Value.Contains(testId))
                    {
                        failTests.Value.Remove(testId);
                    }
                    if (failTests.Value.Count < 1)
                    {
                        failTestsToRemove.Add(failTests.Key);
                    }
                }
                // Now remove the list values from the dictionary (has to be done in a different loop, or we'll get a collection modification exception).
                foreach (int key in failTestsToRemove)
                {
                    _testRequiredByFailedTest.Remove(key);
                }
            }
        }

        /// <summary>
        /// Given the testId, returns the ExtendedTreeNode stored in this control representing this test.  Null if not found.
        /// </summary>
        /// <param name="testId"></param>
        /// <returns></returns>
        private ExtendedTreeNode GetTreeNodeByTestId(int testId)
        {
            // Returns null both for an unknown id and for a stored null entry.
            if(!_nodeLookup.ContainsKey(testId))
            {
                return null;
            }

            ExtendedTreeNode node = _nodeLookup[testId];
            if (node == null) { return null; }

            return node;
        }

        public void SelectTestNode(int testId)
        {
            // The flag is set only while the selection is applied, so the next user selection
            // still raises the ActivationChanged event.
            ExtendedTreeNode node = GetTreeNodeByTestId(testId);
            if (node == null) { return; }
            _nodeSelectionBySystem = true;

            // Selection is applied with the control enabled for the moment and then set back to
            // its previous state.
            bool prevValue = Enabled;
            Enabled = true;
            controlTree.SelectedNode = node;
            _nodeSelectionBySystem = false;
            node.EnsureVisible();
            Enabled = prevValue;
        }

        public void SetCheckStateTestNode(int testId, CheckState state)
        {
            ExtendedTreeNode node = GetTreeNodeByTestId(testId);
            if (node == null) { return; }

            node.Checked = (state == CheckState.Checked);
        }

        /// <summary>
        /// Used internally for Save / Restore scenarios.  Indicates if a specific 
        /// node is checked or not based on its test ID.
        /// </summary>
        /// <param name="testId"></param>
        /// <returns></returns>
        public bool IsTestNodeChecked(int testId)
        {
            ExtendedTreeNode node = GetTreeNodeByTestId(testId);
            if (node == null) { return false; }
            return node.Checked;
        }

        /// <summary>
        /// Reads only the top level and one level below it; deeper nodes are never collected.
        /// Top-level nodes that have children are taken as groups, and only their direct children
        /// are read.
        /// </summary>
        public int[] GetSelectedTests()
        {
            List<int> selectedTests = new List<int>();

            // Resets the _testRequiredByFailedTest so that running the same tests after a previous run with passed/failed tests in tree produce identical results
            _testRequiredByFailedTest.Clear();

            foreach (ExtendedTreeNode rootNode in GetRootCollection())
            {
                if (rootNode.Nodes.Count != 0)
                {
                    // Need to check for sub-nodes
                    foreach (TreeNode instrumentNode in rootNode.Nodes)
                    {
                        if (instrumentNode.Checked)
                        {
                            selectedTests.Add((int)instrumentNode.Tag);
                        }
                    }
                }
                else
                {
                    // tree is a single level tree
                    if (rootNode.Checked && rootNode.Tag != null)
                    {
                        // Casts the Tag to int; a group with no tests, whose Tag is null, is skipped.
                        selectedTests.Add((int)rootNode.Tag);
                    }
                }
            }

            return selectedTests.ToArray();
        }

		private void btnAll_ClickEventHandler(object sender, EventArgs e)
        {
            controlTree.SetAllCheckStates(true);
        }

        private void btnClear_ClickEventHandler(object sender, EventArgs e)
        {
            controlTree.SetAllCheckStates(false);
        }

        private void btnDefault_ClickEventHandler(object sender, EventArgs e)
        {
            // Clearing first means that only the defaults end up checked. Each check still runs
            // AfterCheck and so pulls in the tests the defaults require.
            btnClear_ClickEventHandler(sender, e);

            foreach (TreeNode node in _defaultNodes)
            {
                ExtendedTreeNode extendedNode = (ExtendedTreeNode)node;
                extendedNode.Checked = true;
            }

            controlTree.Invalidate();
        }

        private void controlTree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            bool setTopLevel = false;

            ExtendedTreeNode node = (ExtendedTreeNode)e.Node;      // Need this here mainly so that we can check for a nonzero node.Nodes.count

            // Leaf nodes go through dependency handling. Nodes with children only pass the event
            // down to each child, since their own check state is not changed here.
            if (node.Nodes.Count == 0)
            {
                if (node.Tag == null) { return; }
                int testId;
                if (!int.TryParse(node.Tag.ToString(), out testId)) { return; }

                if (_testRequires.ContainsKey(testId) || _testRequiredBy.ContainsKey(testId))
                {
                    // Only the first call in a chain creates the visited list and clears it again
                    // at the end. Nested calls made by setting Checked below reuse that list.
                    if (visitedTests == null)
                    {
                        visitedTests = new List<int>();
                        setTopLevel = true;
                    }
                }

                if (e.Node.Checked)
                {
                    // Since we just checked this item, we need to make sure we either check any other tests that it "requires", and if they're already checked
                    //  because they're also required by this test, we don't want to go back up the list.
                    if (_testRequires.ContainsKey(testId))
                    {
                        foreach (int requiredTestId in _testRequires[testId])
                        {
                            // The visited check ends the recursion when dependencies form a loop.
                            // A test that is already visited is not set again in the same chain.
                            if (_nodeLookup.ContainsKey(requiredTestId) && ! visitedTests.Contains(requiredTestId))
                            {
                                visitedTests.Add(requiredTestId);
                                if (_nodeLookup.ContainsKey(requiredTestId))
                                {
                                    _nodeLookup[requiredTestId].Checked = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // if we unchecked this item, then there shouldn't be any other tests that are checked above it, we need to ensure that they get unchecked.
                    if (_testRequiredBy.ContainsKey(testId))
                    {
                        foreach (int dependantTestId in _testRequiredBy[testId])
                        {
                            if (!visitedTests.Contains(dependantTestId))
                            {
                                visitedTests.Add(dependantTestId);

                                if (_nodeLookup.ContainsKey(dependantTestId))
                                {
                                    _nodeLookup[dependantTestId].Checked = false;
                                }
                            }
                        }

                        if (setTopLevel)
                        {
                            visitedTests = null;
                        }
                    }
                }

                if (setTopLevel)
                {
                    visitedTests = null;
                }
            }
            else
            {
                // Since we're checking a top-level node (which does not have a test ID, and we'll end up terminating at that,
                //  we need to recursively descend.  All of the lower level tests will always have the same check state required.
                //  that way we won't recurse into the "if (_testRequires.ContainsKey(testId) || _testRequiredBy.ContainsKey(testId))" check.
                foreach (TreeNode childNode in node.Nodes)
                {
                    // Passes a null sender and calls the handler directly for each child with the
                    // child's current state; it does not set the child's Checked here.
                    controlTree_AfterCheck(null, new TreeViewEventArgs(childNode));
                }
            }
        }

        private void controlTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Raised only for selections the user makes. Selections made by SelectTestNode are
            // skipped, and the flag is reset afterwards.
            if (!_nodeSelectionBySystem && ActivationChanged != null && e.Node.Tag != null)
            {
                ActivationChanged(sender, new TestIDEventArgs((int)e.Node.Tag));
            }
            _nodeSelectionBySystem = false;
        }

        private void UITree_ResizeEventHandler(object sender, EventArgs e)
        {
            btnClear.Width = Convert.ToInt32(btnDefault.Width / 2);
        }

        /// <summary>
        /// Applies the visual style to the control.
        /// </summary>
        /// <param name="visualStyle">The visual style to apply.</param>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            if (visualStyle == null)
            {
                throw new ArgumentNullException("visualStyle");
            }

            _visualStyle = visualStyle;
            BackColor = _visualStyle.AutomationTree.BackColor;

            label1.Visible = _visualStyle.AutomationTree.Header.Enabled;
            label1.Height = _visualStyle.AutomationTree.Header.Height;
            label1.Font = _visualStyle.AutomationTree.Header.Font;
            label1.TextAlign = _visualStyle.AutomationTree.Header.TextAlignment;
            label1.TextRenderer = _visualStyle.AutomationTree.Header.TextRenderer;
            label1.BackgroundRenderer = _visualStyle.AutomationTree.Header.BackgroundRenderer;


            // Moves the existing nodes between the hidden-root layout and the visible-root layout
            // when a newly applied style changes whether the root is shown.
            bool treeContainsRootNode = controlTree.Nodes.Contains(_rootNode);

            if (IsRootVisible() && !treeContainsRootNode)
            {
                // Add nodes from tree control to the root node collection
                TreeNode[] treeNodes = new TreeNode[controlTree.Nodes.Count];
                controlTree.Nodes.CopyTo(treeNodes, 0);
                foreach (ExtendedTreeNode node in treeNodes)
                {
                    if (!_rootNode.Nodes.Contains(node))
                    {
                        node.Remove();
                        _rootNode.Nodes.Add(node);
                    }
                }

                // Remove existing node collection
                controlTree.Nodes.Clear();
                controlTree.Nodes.Add(_rootNode);
            }
            else if (!IsRootVisible() && treeContainsRootNode)
            {
                // Add nodes from the root node collecton to the tree control
                TreeNode[] rootNodes = new TreeNode[_rootNode.Nodes.Count];
                _rootNode.Nodes.CopyTo(rootNodes, 0);
                foreach (ExtendedTreeNode node in rootNodes)
                {
                    if (!controlTree.Nodes.Contains(node))
                    {
                        node.Remove();
                        controlTree.Nodes.Add(node);
                    }
                }

                // Remove the root node.
                controlTree.Nodes.Remove(_rootNode);
            }

            uxTreePanel.Padding = _visualStyle.AutomationTree.TreePadding;
            controlTree.BorderStyle = _visualStyle.AutomationTree.TreeBorderVisible ?
                BorderStyle.FixedSingle : BorderStyle.None;
            controlTree.BackColor = _visualStyle.AutomationTree.TreeBackColor;
        }

        public LdtVisualStyle VisualStyle
        {
            get { return _visualStyle; }
        }

        /// <summary>
        /// Marks a Test as the "Running Test" - for undelimited test run in UI.
        /// </summary>
        /// <param name="testId"></param>
        internal void MarkTestAsRunning(int testId)
        {
            // reset markedNode: test run is completed
            if (testId == -1)
            {
                controlTree.MarkedNode = null;
                return;
            }

            if (_nodeLookup.ContainsKey(testId) && _nodeLookup[testId] != null)
            {
                ExtendedTreeNode node = GetTreeNodeByTestId(testId);
                if (node == null) { return; }

                controlTree.MarkedNode = node;
            }
        }
    }
}
