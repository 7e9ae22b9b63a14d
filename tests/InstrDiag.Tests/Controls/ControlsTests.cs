/*
 * xUnit tests that drive the toolkit's Windows Forms controls and dialogs inside a live message
 * loop and check their values, layout and events. Non-modal controls are put on a shown form by
 * Host and disposed with it at the end of each using block. Modal dialogs are driven by ShowModal
 * or by an inline timer: because the timer ticks inside the dialog's own modal loop, a test can
 * act while ShowDialog blocks. All walks the control tree, so inner controls can be found by type
 * without knowing their fields. Most checks follow one assignment or click, relying on
 * ValidateOnTextChange, synchronous layout or a pumped message queue for the effect to be visible
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AdvancedDataGridView;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using Xunit;

namespace InstrDiag.Tests.Controls
{
    /// <summary>
    /// Sharing the ControlsCollection collection with the other control test classes makes xUnit
    /// run their tests one after another instead of in parallel, so their forms, timers and
    /// open-form lookups don't overlap.
    /// </summary>
    [Collection(ControlsCollection.Name)]
    public class ControlsTests
    {
        /// <summary>
        /// Puts the controls on a 500x400 client area and shows the form, so handles exist and
        /// layout runs as it would in an application. The caller owns the returned form; disposing
        /// it disposes the hosted controls too.
        /// </summary>
        private static Form Host(params Control[] controls)
        {
            var form = new Form { ClientSize = new Size(500, 400) };
            form.Controls.AddRange(controls);
            form.Show();
            return form;
        }

        /// <summary>
        /// Shows the dialog modally and runs the steps, one a timer tick, while it is open.
        /// </summary>
        private static DialogResult ShowModal(Form dialog, params Action[] steps)
        {
            // Index of the next step. A tick that finds the dialog not yet visible returns early
            // without using up a step.
            int next = 0;
            // A Windows Forms timer raises Tick on the UI thread, so its ticks are pumped by the
            // modal loop that ShowDialog starts. Each step therefore runs after the messages
            // queued by the previous one have been handled.
            var timer = new Timer { Interval = 30 };
            timer.Tick += (s, e) =>
            {
                if (!dialog.Visible)
                    return;
                // After the last step the timer only stops. If no step closed the dialog,
                // ShowDialog keeps blocking, so the last step must end it, for example by clicking
                // Ok or setting DialogResult.
                if (next < steps.Length)
                    steps[next++]();
                else
                    timer.Stop();
            };
            // Started before ShowDialog, because that call does not return until the dialog
            // closes.
            timer.Start();
            var result = dialog.ShowDialog();
            timer.Dispose();
            return result;
        }

        /// <summary>
        /// Depth-first, each control before its descendants, over every control below parent, with
        /// parent itself excluded. A match's own children are searched too, so nested controls of
        /// the same type are all yielded.
        /// </summary>
        private static IEnumerable<T> All<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T match)
                    yield return match;
                foreach (var inner in All<T>(child))
                    yield return inner;
            }
        }

        [Fact]
        public void NumericTextBox_ChecksRangesRefusesOutOfRangeAndTakesReplacements()
        {
            // The invariant culture makes "42.5" parse with a dot on any machine locale.
            // ValidateOnTextChange makes each Text assignment validate at once, so each assert can
            // follow its assignment directly.
            var box = new NumericTextBox { Culture = CultureInfo.InvariantCulture, ValidateOnTextChange = true, ErrorColor = Color.Red };
            using (Host(box))
            {
                // Only 0 to 100 is allowed; the error text is expected to show this range as "[0;
                // 100]".
                box.NumberRanges.Add(new NumericValue.Range(0, 100, NumericValue.Range.RangeType.WhiteList));
                // The text "Max", matched ignoring case, stands for -1. That number lies outside
                // the whitelist, yet the replacement is expected to validate.
                box.TextOrNumberReplacements.Add(new TextOrNumberReplacement(-1, "Max", StringComparison.CurrentCultureIgnoreCase, TextOrNumberReplacementItemToShow.Text));
                var results = new List<bool>();
                // Records each validation outcome. The three Text assignments before the blacklist
                // must give exactly three events: true, false, true.
                box.ValidationDone += (s, e) => results.Add(e.IsValidNumber);

                box.Text = "42.5";
                Assert.True(box.IsValidNumber);
                Assert.Equal(42.5, box.Number);

                // 150 fails the range. Number becomes NaN, the back colour becomes ErrorColor, and
                // the error provider carries the message.
                box.Text = "150";
                Assert.False(box.IsValidNumber);
                Assert.True(double.IsNaN(box.Number));
                Assert.Equal(Color.Red, box.BackColor);
                Assert.Contains("[0; 100]", box.ErrorProvider.GetError(box));

                // Lower-case input still matches "Max" because the comparison ignores case. It
                // yields -1.
                box.Text = "max";
                Assert.True(box.IsValidNumber);
                Assert.Equal(-1.0, box.Number);
                // the replacement is shown once the box loses the focus; while focused it keeps the typed text
                Assert.True(box.Value.IsCurrentlyReplaced);
                Assert.Equal("Max", box.Value.Text);
                Assert.Equal(new[] { true, false, true }, results);

                // a refused range inside the allowed one
                box.NumberRanges.Add(new NumericValue.Range(10, 20, NumericValue.Range.RangeType.BlackList));
                // 15 lies both in the whitelist 0 to 100 and in the blacklist 10 to 20, and it is
                // refused. So a blacklist range is expected to win over a whitelist one.
                box.Text = "15";
                Assert.False(box.IsValidNumber);
                // Setting Number writes its text back and validates it. With the invariant culture
                // the text is "25", which is inside 0 to 100 and outside 10 to 20.
                box.Number = 25;
                Assert.True(box.IsValidNumber);
                Assert.Equal("25", box.Text);
            }
        }

        [Fact]
        public void NumberBox_SwitchesToAComboBoxForReplacementsAndChecksItsRange()
        {
            var numberBox = new NumberBox();
            using (Host(numberBox))
            {
                // The settings are made after hosting, and the range is added to Value. The
                // asserts below expect both to still apply after the inner editor is swapped.
                numberBox.Culture = CultureInfo.InvariantCulture;
                numberBox.ValidateOnTextChange = true;
                numberBox.Value.Ranges.Add(new NumericValue.Range(1, 5));
                // Without replacements the box holds exactly one NumericTextBox.
                Assert.Single(All<NumericTextBox>(numberBox));

                // Adding a replacement is expected to swap the text box for a single
                // NumericComboBox whose items include "Off".
                numberBox.TextOrNumberReplacements.Add(new TextOrNumberReplacement(0, "Off", StringComparison.CurrentCultureIgnoreCase, TextOrNumberReplacementItemToShow.Text));
                var combo = Assert.Single(All<NumericComboBox>(numberBox));
                Assert.Empty(All<NumericTextBox>(numberBox));
                Assert.Contains("Off", combo.Items.Cast<object>().Select(i => i.ToString()));

                numberBox.Text = "3";
                Assert.True(numberBox.IsValidNumber);
                Assert.Equal(3.0, numberBox.Number);
                // 9 is outside 1 to 5 and is refused, even though the editor changed after the
                // range was added.
                numberBox.Text = "9";
                Assert.False(numberBox.IsValidNumber);
                // Entering the replacement text validates to its number 0, although 0 is outside 1
                // to 5.
                numberBox.Text = "Off";
                Assert.True(numberBox.IsValidNumber);
                Assert.Equal(0.0, numberBox.Number);
            }
        }

        [Fact]
        public void NumberBox_RaisesTextChangedOnceForEachEdit()
        {
            var numberBox = new NumberBox();
            using (Host(numberBox))
            {
                // Counts TextChanged events. One Text assignment must give exactly one event; 2
                // would mean the edit was reported twice.
                int raised = 0;
                numberBox.TextChanged += (s, e) => raised++;
                numberBox.Text = "3";
                Assert.Equal(1, raised);
            }
        }

        [Fact]
        public void NumberBox_ShowsAReplyInScientificNotationInItsFormat()
        {
            var numberBox = new NumberBox();
            using (Host(numberBox))
            {
                // SetValue gets a reply in scientific notation and a format string. 1.5E+2 is 150,
                // and the expected text is 150.0 formatted with "0.0" in the current culture, such
                // as "150.0" or "150,0".
                numberBox.SetValue("1.5E+2", "0.0");
                Assert.Equal(150.0.ToString("0.0"), numberBox.Text);
            }
        }

        [Fact]
        public void LdtTestHeader_FollowsOnlyTheResultsItWasLastInitializedWith()
        {
            var header = new LdtTestHeader();
            using (Host(header))
            {
                // Builds a fresh minimal result on each call: a test with a library name and one
                // empty RESULT slot. The two results below are therefore distinct objects.
                Func<TESTRESULT> results = () => new TESTRESULT(new TEST { LIB = new LIB { LIBNAME = "NoTests.dll" }, RESULTS = new RESULT[1] });
                TESTRESULT earlier = results(), selected = results();
                // The header is initialized twice. Only the second result, selected, should drive
                // its labels afterwards.
                header.Initialize(null, earlier);
                header.Initialize(null, selected);
                // The snapshot is taken after a change to selected, so it holds what the header
                // shows for the result it follows.
                selected.SET_TESTSTATUS = TESTSTATUS.Passed;
                string[] shown = All<LdtKeyValueLabel>(header).Select(l => l.ValueText).ToArray();

                // Changing the earlier result must leave every label value exactly as in the
                // snapshot.
                earlier.SET_TESTSTATUS = TESTSTATUS.Failed;
                Assert.Equal(shown, All<LdtKeyValueLabel>(header).Select(l => l.ValueText).ToArray());
            }
        }

        [Fact]
        public void ExplorerBar_CollapsesAndExpandsAsRequestedAfterLoad()
        {
            var bar = new ExplorerBar();
            using (Host(bar))
            {
                // Once the bar is shown, collapsing must shrink it to its head height, and
                // expanding must restore ExpBar_ExpandedHeight.
                bar.ExpBar_Collapsed = true;
                Assert.True(bar.ExpBar_Collapsed);
                Assert.Equal(bar.ExpBar_HeadHeight, bar.Height);

                bar.ExpBar_Collapsed = false;
                Assert.False(bar.ExpBar_Collapsed);
                Assert.Equal(bar.ExpBar_ExpandedHeight, bar.Height);
            }
        }

        [Fact]
        public void TreeGridView_ShowsTheRowsOfExpandedNodesOnly()
        {
            var grid = new TreeGridView { Dock = DockStyle.Fill };
            // The first column is the tree column; Names reads cell 0 of each row, which holds the
            // node's first value.
            grid.Columns.Add(new TreeGridColumn { Name = "Name" });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Value" });
            using (Host(grid))
            {
                // Nodes.Add takes the cell values in column order, here a name and a value.
                var pump = grid.Nodes.Add("Pump", "on");
                var flow = pump.Nodes.Add("Flow", "1.0");
                pump.Nodes.Add("Pressure", "400");
                flow.Nodes.Add("Unit", "ml/min");
                var detector = grid.Nodes.Add("Detector", "off");
                // New nodes start collapsed, so only the two top-level nodes have rows.
                Assert.Equal(new[] { "Pump", "Detector" }, Names(grid));

                Assert.True(pump.Expand());
                // Expand returns true when the node expanded. Its children's rows are inserted
                // right after it and before Detector.
                Assert.Equal(new[] { "Pump", "Flow", "Pressure", "Detector" }, Names(grid));
                flow.Expand();
                // Unit goes between Flow and Pressure, so rows stay in depth-first order.
                Assert.Equal(new[] { "Pump", "Flow", "Unit", "Pressure", "Detector" }, Names(grid));
                // Level counts from 1 at the top: Pump is 1, Flow is 2, Unit is 3.
                Assert.Equal(3, flow.Nodes[0].Level);

                // collapsing hides all rows below, expanding again shows the expanded child's too
                pump.Collapse();
                Assert.Equal(new[] { "Pump", "Detector" }, Names(grid));
                // Cancels expansion for Detector only. Its Expand then returns false, and Lamp
                // gets no row.
                grid.NodeExpanding += (s, e) => e.Cancel = e.Node == detector;
                detector.Nodes.Add("Lamp", "on");
                Assert.False(detector.Expand());
                // AllLevels expands Pump and every node below it. With Detector's expansion
                // cancelled, the rows equal the fully expanded list shown earlier.
                pump.Expand(TreeGridView.ExpandCollapseKind.AllLevels);
                Assert.Equal(new[] { "Pump", "Flow", "Unit", "Pressure", "Detector" }, Names(grid));

                // Removing Flow must drop its row and Unit's row, make Pressure Pump's first
                // child, keep row 0 mapped to Pump, and clear Flow's Parent.
                pump.Nodes.Remove(flow);
                Assert.Equal(new[] { "Pump", "Pressure", "Detector" }, Names(grid));
                Assert.Equal(pump, grid.GetNodeForRow(0));
                Assert.Equal("Pressure", pump.Nodes[0].Cells[0].Value);
                Assert.Null(flow.Parent);
            }
        }

        /// <summary>
        /// Reads the tree-column value of each grid row in display order. Only visible nodes have
        /// rows.
        /// </summary>
        private static string[] Names(TreeGridView grid)
        {
            return grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value).ToArray();
        }

        [Fact]
        public void CustomUCTree_RaisesCheckAndSelectionEvents()
        {
            // YOffset 5 is where stacking begins. Pump's Top is expected at 5 plus the system
            // node's height, so nodes follow each other with no gap.
            var tree = new CustomUCTree { Dock = DockStyle.Fill, YOffset = 5 };
            using (Host(tree))
            {
                var system = new CustomUCTreeNode { Name = "LC1", DisplayControl = new Label { Text = "LC system", Height = 30 } };
                tree.AddNode(system);
                var pump = new CustomUCTreeNode { Name = "pump", DisplayControl = new Label { Text = "Pump", Height = 40 } };
                // Not selectable: a later SelectNode on it must leave the selection on pump.
                var sampler = new CustomUCTreeNode { Name = "sampler", IsSelectable = false, DisplayControl = new Label { Text = "Sampler", Height = 40 } };
                system.AddNode(pump);
                system.AddNode(sampler);
                var checkedChanges = 0;
                var selectionChanges = 0;
                system.CheckedChanged += (s, e) => checkedChanges++;
                tree.SelectionChanged += (s, e) => selectionChanges++;

                // Find searches by name through the levels. With a level argument it only finds
                // nodes at that level, so sampler, a child, is found at 1 but not at 0.
                Assert.Same(pump, tree.Find("pump"));
                Assert.Same(sampler, tree.Find("sampler", 1));
                Assert.Null(tree.Find("sampler", 0));
                Assert.Equal(5 + system.Height, pump.Top);
                Assert.Equal(pump.Bottom, sampler.Top);

                // the expand box collapses the node: the child rows are hidden
                var expander = system.Controls.OfType<CheckBox>().Single();
                Assert.True(expander.Visible);
                // Unchecking it collapses the node, hides the children and raises CheckedChanged
                // once.
                expander.Checked = false;
                Assert.True(system.Collapsed);
                Assert.False(pump.Visible);
                Assert.Equal(1, checkedChanges);
                // ExpandNode(false) makes pump visible again, and the count stays at 1, so this
                // path raises no CheckedChanged.
                system.ExpandNode(false);
                Assert.True(pump.Visible);
                Assert.Equal(1, checkedChanges);

                // selection by click on the display control; a node that is not selectable keeps it
                pump.SelectNode();
                Assert.Same(pump, tree.SelectedNode);
                Assert.True(pump.IsSelected);
                // sampler is not selectable, so the selection and the change count stay as they
                // were.
                sampler.SelectNode();
                Assert.Same(pump, tree.SelectedNode);
                Assert.Equal(1, selectionChanges);

                // Removing the selected node clears the selection and counts as a second change;
                // one child remains.
                system.RemoveNode("pump");
                Assert.Null(tree.SelectedNode);
                Assert.Equal(2, selectionChanges);
                Assert.Single(system.Nodes);
            }
        }

        [Fact]
        public void CustomUCTree_RowsEndAtTheVerticalScrollBar()
        {
            var tree = new CustomUCTree { Dock = DockStyle.Fill };
            using (Host(tree))
            {
                // 20 rows of 40 px give 800 px, twice the 400 px client height of the host, so the
                // rows overflow. Layout is suspended while they are added and runs on
                // ResumeLayout.
                tree.SuspendLayout();
                for (int i = 0; i < 20; i++)
                {
                    tree.AddNode(new CustomUCTreeNode { Name = "LC" + i, DisplayControl = new Label { Text = "LC" + i, Height = 40 } });
                }
                tree.ResumeLayout();

                // the rows overflow the tree: the bar shows and the rows end where it begins
                Assert.True(tree.VerticalScroll.Visible);
                Assert.False(tree.HorizontalScroll.Visible);
                // Every node must be exactly as wide as the display rectangle, and no horizontal
                // bar may appear.
                Assert.All(tree.Nodes, node => Assert.Equal(tree.DisplayRectangle.Width, node.Width));
            }
        }

        [Fact]
        public void UIMessageDialog_KeepsItselfOpenUntilTheValueInputIsValid()
        {
            var dialog = new UIMessageDialog();
            dialog.SetText("Enter the serial number");
            dialog.SetButtons(UIMessageDialog.Buttons.OkCancel);
            // The pattern requires two capital letters followed by one or more digits. "12345"
            // fails it, and "DE123" passes.
            dialog.AddInputBox(new InputValueDescription("Serial", 3, 10, new Regex("^[A-Z]{2}[0-9]+$")));
            // Set by the first step and read by the second; both steps run on the UI thread inside
            // ShowModal.
            TextBox input = null;
            Color refusedColor = Color.Empty;

            var result = ShowModal(dialog,
                () =>
                {
                    // The input's TextBox is the single TextBox inside the single UIValueInput.
                    input = All<TextBox>(All<UIValueInput>(dialog).Single()).Single();
                    input.Text = "12345";
                    // An Ok click with invalid text is expected to keep the dialog open and colour
                    // the box red.
                    OkButton(dialog).PerformClick();
                },
                () =>
                {
                    // The dialog is still open. The refused colour is captured now, before valid
                    // text is entered.
                    Assert.True(dialog.Visible);
                    refusedColor = input.BackColor;
                    input.Text = "DE123";
                    // This click must close the dialog with OK, which ends ShowModal.
                    OkButton(dialog).PerformClick();
                });

            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(Color.Red, refusedColor);
            Assert.Equal("DE123", dialog.GetInputValue().Value);
        }

        /// <summary>
        /// Only visible buttons count, and exactly one visible button captioned "Ok" must exist.
        /// </summary>
        private static Button OkButton(Form dialog)
        {
            return All<Button>(dialog).Single(b => b.Visible && b.Text == "Ok");
        }

        [Fact]
        public void UIChecklistMessageBox_EnablesOkWhenEveryBoxIsChecked()
        {
            var box = UIChecklistMessageBox.CreateInLDTStyle();
            box.Text = "Before you start";
            box.Note = "Check the following";
            var first = box.AddCheckBox("Solvent bottles are filled");
            // The trailing line break is expected to be trimmed from the caption.
            var second = box.AddCheckBox("Waste is empty\r\n");
            // An empty caption adds no box and returns null.
            Assert.Null(box.AddCheckBox(""));
            var states = new List<bool>();

            // Each step records whether Ok is enabled, then checks the next box: false with none
            // checked, false with one, true with both. The last step clicks Ok to close the box.
            var result = ShowModal(box,
                () => { states.Add(box.OkButton.Enabled); first.Checked = true; },
                () => { states.Add(box.OkButton.Enabled); second.Checked = true; },
                () => { states.Add(box.OkButton.Enabled); box.OkButton.PerformClick(); });

            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(new[] { false, false, true }, states);
            Assert.Equal("Waste is empty", second.Text);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void UIChecklistMessageBox_ShowChecklistMessageBoxShowsSkipOnlyWhenAsked(bool showSkip)
        {
            var skipButtons = new List<Button>();
            // The box is created inside the static ShowChecklistMessageBox, so the timer looks it
            // up among Application.OpenForms.
            var timer = new Timer { Interval = 30 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.OfType<UIChecklistMessageBox>().FirstOrDefault(f => f.Visible);
                if (box == null)
                    return;
                // Stopped first so the handler acts only once; the click below closes the modal
                // box.
                timer.Stop();
                skipButtons.AddRange(All<Button>(box).Where(b => b.Visible && b.Text == "Skip"));
                if (skipButtons.Count > 0)
                    skipButtons[0].PerformClick();
                else
                {
                    // Without Skip, the single checkbox is checked so that Ok is enabled, and Ok
                    // then closes the box.
                    All<CheckBox>(box).Single().Checked = true;
                    box.OkButton.PerformClick();
                }
            };
            timer.Start();

            // Blocks until the box closes; the timer ticks run inside its modal loop.
            var result = UIChecklistMessageBox.ShowChecklistMessageBox("Flush flow sensor", "Check", 500, showSkip, new[] { "Connect the flush line" });
            timer.Dispose();

            // Skip must be visible only when showSkip is true, and clicking it returns Ignore.
            Assert.Equal(showSkip ? 1 : 0, skipButtons.Count);
            Assert.Equal(showSkip ? DialogResult.Ignore : DialogResult.OK, result);
        }

        [Fact]
        public void UIChecklistMessageBox_ShowsNoteBoxAndOkOneBelowTheOtherInsideTheBox()
        {
            var box = UIChecklistMessageBox.CreateInLDTStyle();
            box.Note = "Error";
            // A long caption together with CheckBoxMinWidth 500 gives a large checkbox, which the
            // layout must still fit between the note and Ok.
            box.CheckBoxMinWidth = 500;
            var item = box.AddCheckBox("Insert a pressure test chip and connect the nano pump to the Chip Cube, then confirm.");
            Rectangle note = Rectangle.Empty, check = Rectangle.Empty, ok = Rectangle.Empty, client = Rectangle.Empty;
            // Maps a control's location to the box's client coordinates through screen
            // coordinates. This works for controls nested in panels at any depth.
            Func<Control, Rectangle> inBox = c => new Rectangle(box.PointToClient(c.PointToScreen(Point.Empty)), c.Size);

            // Rectangles are read while the box is shown and laid out. Checking the box enables
            // Ok, so the click can close it.
            ShowModal(box, () =>
            {
                note = inBox(All<Label>(box).Single(l => l.Text == "Error"));
                check = inBox(item);
                ok = inBox(box.OkButton);
                client = box.ClientRectangle;
                item.Checked = true;
                box.OkButton.PerformClick();
            });

            // Note, checkbox and Ok must stack downward without overlapping, and the checkbox and
            // Ok must lie inside the client area. The rectangles go into the failure message.
            Assert.True(note.Bottom <= check.Top && check.Bottom <= ok.Top, note + " " + check + " " + ok);
            Assert.True(client.Contains(check) && client.Contains(ok), client + " " + check + " " + ok);
        }

        [Fact]
        public void UICustomInputBox_ShowsNoteRowsAndButtonsInsideTheBox()
        {
            var box = UICustomInputBox.CreateInLDTStyle();
            box.Note = "Enter the temperatures measured";
            box.AddTextBox("Left", "\u00b0C", "30");
            Rectangle note = Rectangle.Empty, row = Rectangle.Empty, ok = Rectangle.Empty, client = Rectangle.Empty;
            Func<Control, Rectangle> inBox = c => new Rectangle(box.PointToClient(c.PointToScreen(Point.Empty)), c.Size);

            ShowModal(box, () =>
            {
                note = inBox(All<Label>(box).Single(l => l.Text == box.Note));
                row = inBox(box.TextBoxes[0]);
                ok = inBox(box.AcceptButton as Button);
                client = box.ClientRectangle;
                // Setting DialogResult closes the modal box and ends ShowModal.
                box.DialogResult = DialogResult.OK;
            });

            Assert.True(note.Bottom <= row.Top && row.Bottom <= ok.Top, note + " " + row + " " + ok);
            Assert.True(client.Contains(note) && client.Contains(row) && client.Contains(ok), client + " " + note + " " + ok);
        }

        [Fact]
        public void GlobalMouseEvents_WatchesAnAreaAwayFromTheCursor()
        {
            // The type is reached by name through reflection, from the assembly that holds
            // DropDownEditControlBase.
            var type = typeof(DropDownEditControlBase).Assembly.GetType("Agilent.LabDeviceToolkit.Windows.Forms.GlobalMouseEvents");
            var p = Cursor.Position;
            // The watched 50x50 area starts 10 px right of and below the cursor, so the cursor
            // lies outside it and IsInScreenArea must be false.
            var events = Activator.CreateInstance(type, new Rectangle(p.X + 10, p.Y + 10, 50, 50));
            Assert.False((bool)type.GetProperty("IsInScreenArea").GetValue(events));
        }

        [Fact]
        public void UICustomMessageBox_HoldsCallerControlsAndSkips()
        {
            var box = new UICustomMessageBox { Text = "Module", Note = "Select the module", SkipButtonVisible = true };
            // Sized to the current width of the customizable area.
            var info = new TextBox { Width = box.CustomizableAreaCurrentSize.Width };
            // Both AddControl overloads must accept non-negative indexes and return true; a
            // negative index must be refused with false.
            Assert.True(box.AddControl(0, info));
            Assert.True(box.AddControl(1, 0, new Label { Text = "Prompt" }));
            Assert.False(box.AddControl(-1, new Label()));

            // Clicking Skip closes the box with Ignore.
            var result = ShowModal(box, () => All<Button>(box).Single(b => b.Text == "Skip").PerformClick());

            Assert.Equal(DialogResult.Ignore, result);
            // After the box closes, the caller's control is still hosted in it.
            Assert.Same(box, info.FindForm());
        }

        [Fact]
        public void ModuleSelectionBox_ReusedWithANewListTakesTheModuleChosenInIt()
        {
            var second = new List<LC1100Module> { new LC1100Module("G1311C", "DEAAB00002"), new LC1100Module("G1312B", "DEAAB00003") };
            // Built with one module and then given the second list before it is shown. The choice
            // must come from the newer list.
            using (var box = new ModuleSelectionBox { Modules = new List<LC1100Module> { new LC1100Module("G1315D", "DEAAB00001") } })
            using (var timer = new Timer { Interval = 30 })
            {
                box.Modules = second;
                timer.Tick += (s, e) =>
                {
                    // The selection dialog is looked up as a visible UICustomMessageBox among the
                    // open forms.
                    Form dialog = Application.OpenForms.OfType<UICustomMessageBox>().FirstOrDefault(f => f.Visible);
                    if (dialog == null)
                        return;
                    timer.Stop();
                    // Selects the second module's identifier in the combo, then clicks the button
                    // named OkButton.
                    All<ComboBox>(dialog).Single().SelectedItem = second[1].ModuleUniqueIdentifier;
                    All<Button>(dialog).Single(b => b.Name == "OkButton").PerformClick();
                };
                timer.Start();

                Assert.Equal(DialogResult.OK, box.ShowDialog());
                // SelectedModule must be the very object in the second list that carries the
                // chosen identifier.
                Assert.Same(second[1], box.SelectedModule);
            }
        }

        [Fact]
        public void UIXMLNamedValueView_ShownKeepsItsTagColumnHiddenAndItsNamesWide()
        {
            var view = new Agilent.LabDeviceToolkit.Xml.UIXMLNamedValueView { Dock = DockStyle.Fill };
            using (Host(view))
            {
                view.NamedValueAdded(new Agilent.LabDeviceToolkit.Xml.NAMEDVALUE { NAME = "Ambient pressure", NAMEDVALUE_VALUE = "740", NAMEDVALUE_UNIT = "Torr" });
                // Pumps pending messages so the grid reflects the add before it is inspected.
                Application.DoEvents();
                var grid = All<DataGridView>(view).Single();
                Assert.Equal(1, grid.Rows.Count);
                // Column 2 must stay hidden, column 0 must be at least 150 px wide, and column 1
                // must fill the remaining width.
                Assert.False(grid.Columns[2].Visible);
                Assert.True(grid.Columns[0].Width >= 150);
                Assert.Equal(DataGridViewAutoSizeColumnMode.Fill, grid.Columns[1].AutoSizeMode);
            }
        }

        [Fact]
        public void UIXMLNamedValueView_AChangedValueKeepsEachOfItsLimitsOnItsOwnRow()
        {
            var view = new Agilent.LabDeviceToolkit.Xml.UIXMLNamedValueView { Dock = DockStyle.Fill };
            using (Host(view))
            {
                // A value of 1.0 with two limits, Min 0.5 and Max 1.5. The grid is expected to
                // show three rows: the value and one row per limit.
                var flow = new Agilent.LabDeviceToolkit.Xml.NAMEDVALUE { NAME = "Flow", NAMEDVALUE_VALUE = "1.0", NAMEDVALUE_UNIT = "mL/min",
                    LIMITS = new Agilent.LabDeviceToolkit.Xml.LIMITS { LIMITVALUE = new[] {
                        new Agilent.LabDeviceToolkit.Xml.LIMITVALUE { NAME = "Min", LIMITVAL = 0.5 }, new Agilent.LabDeviceToolkit.Xml.LIMITVALUE { NAME = "Max", LIMITVAL = 1.5 } } } };
                view.NamedValueAdded(flow);
                var grid = All<DataGridView>(view).Single();
                // Reads column 1 of every row as text.
                Func<string[]> shown = () => grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value.ToString()).ToArray();
                string[] before = shown();
                // Only the value changes. Row 0 must show new text, while both limit rows keep
                // exactly their earlier texts.
                flow.NAMEDVALUE_VALUE = "1.2";
                view.NamedValueChanged(flow);
                Application.DoEvents();
                string[] after = shown();
                Assert.Equal(3, after.Length);
                Assert.NotEqual(before[0], after[0]);
                Assert.Equal(before.Skip(1), after.Skip(1));
            }
        }

        [Fact]
        public void UIXMLLimitView_StacksItsGridsAndScrollsToTheLastLimit()
        {
            var view = new Agilent.LabDeviceToolkit.Xml.UIXMLLimitView { Dock = DockStyle.Fill };
            using (Host(view))
            {
                // Twenty limit values and one limit range. The view is expected to show two grids
                // with its single Panel between them.
                var test = new Agilent.LabDeviceToolkit.Xml.TEST { LIMITS = new Agilent.LabDeviceToolkit.Xml.LIMITS {
                    LIMITVALUE = Enumerable.Range(1, 20).Select(i => new Agilent.LabDeviceToolkit.Xml.LIMITVALUE { NAME = "Limit " + i, LIMITVAL = i }).ToArray(),
                    LIMITRANGE = new[] { new Agilent.LabDeviceToolkit.Xml.LIMITRANGE { NAME = "Range", LOWERLIMIT = -1, UPPERLIMIT = 1 } } } };
                view.Initialize(test, null, false, null);
                Application.DoEvents();
                var grids = All<DataGridView>(view).OrderBy(g => g.Top).ToArray();
                var spacer = All<Panel>(view).Single();
                // the spacer lies between the grids, and the view scrolls to the bottom of the second
                Assert.True(grids[0].Bottom <= spacer.Top && spacer.Bottom <= grids[1].Top, grids[0].Bounds + " " + spacer.Bounds + " " + grids[1].Bounds);
                // The display rectangle must reach at least to the bottom of the lower grid, so
                // that grid can be scrolled fully into view.
                Assert.True(view.DisplayRectangle.Bottom >= grids[1].Bottom, view.DisplayRectangle + " " + grids[1].Bounds);
            }
        }

        [Fact]
        public void HelpItemsFlowPanel_GivesAPortraitPictureTheHeightOfItsAspectRatio()
        {
            using (var panel = new Agilent.LabDeviceToolkit.LC.HelpItemsFlowPanel { PictureBoxBorderStyle = BorderStyle.None })
            using (var image = new Bitmap(300, 600))
            {
                // the default width of 400 and a height from the image: 300x600 gives 400x800
                var item = panel.AddItem(1, string.Empty, image, string.Empty);
                Assert.Equal(800, item.Picture.Height);
            }
        }
    }
}
