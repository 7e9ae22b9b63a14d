/*
 * A dialog that shows log entries as a two-level tree: each top-level LogItem carries a style icon
 * and a hint, and its child nodes hold one line each of the item's detail text and per-line hints.
 * Callers add items through AddLogItem. The first item with a hint makes the hint area below the
 * tree visible and movable. Selecting a node shows its hint. The context menu copies one entry, or
 * all top-level entries, to the clipboard as formatted text.
 */
using System;
using System.Windows.Forms;

namespace Agilent.InstrDiag {

	public class LogForm : Form {
		private Panel panel1;
		private Label label1;
		private ContextMenuStrip contextMenuStrip;
		private ToolStripMenuItem copyToolStripMenuItem;
		private ToolStripMenuItem copyAllToolStripMenuItem;
		private ImageList images;
		private SplitContainer splitContainer;
		private TreeView treeView;
		private Panel panel2;
		private Button okButton;
		private TextBox tbHint;
		private Label label2;
		private System.ComponentModel.IContainer components = null;


		#region [LogItem]

		#region [LogItemStyle]
		public enum LogItemStyle {
			General,
			Information,
			Warning,
			Error
		}
		#endregion

		/// <summary>
		/// The style is stored in the node's image index, and the detail text is stored as child
		/// nodes rather than as a field.
		/// </summary>
		public class LogItem : TreeNode {
			private string subItemHint;
			private string hint = string.Empty;

			#region [ctor]

			public LogItem(LogItemStyle style, string text, string subItemText, string hint) {
				Initialize(style, text, subItemText, hint, string.Empty);
			}

			public LogItem(LogItemStyle style, string text, string subItemText, string hint, string subItemHint) {
				Initialize(style, text, subItemText, hint, subItemHint);
			}
			#endregion

			#region [methods]

			private void Initialize(LogItemStyle style, string text, string subItemText, string hint, string subItemHint) {
				this.Style = style;
				this.Text = text;
				// The hint is assigned before SubItemText because the SubItemText setter reads
				// subItemHint to give each new child its hint.
				this.subItemHint = subItemHint;
				this.SubItemText = subItemText;
				this.hint = hint;
			}

			#endregion

			#region [properties]

			public string Hint {
				get {
					return hint;
				}
				set {
					hint = value;
				}
			}

			public string SubItemHint {
				get {
					return subItemHint;
				}
				set {
					subItemHint = value;

					// Hint lines go to existing children by position; extra lines are dropped, and
					// children without a matching line keep their hints.
					if (!string.IsNullOrEmpty(value)) {
						string[] hints = value.Split('\n');

						for (int i = 0; i < hints.Length; i++) {
							if (base.Nodes.Count > i) {
								if (base.Nodes[i] is LogItem) {
									((LogItem)base.Nodes[i]).Hint = hints[i];
								}
							}
						}
					}
				}
			}

			public LogItemStyle Style {
				get {
					// The enum value doubles as the image index: Information 1, Warning 2 and
					// Error 3 match the image list's InformationBubble, Warning and Error icons,
					// while General is stored as -1.
					if (base.ImageIndex == -1) {
						return LogItemStyle.General;
					}
					else {
						return (LogItemStyle)base.ImageIndex;
					}
				}
				set {
					if (value == LogItemStyle.General) {
						base.ImageIndex = -1;
					}
					else {
						base.ImageIndex = (int)value;
					}
					base.SelectedImageIndex = base.ImageIndex;
				}
			}

			public string SubItemText {
				get {
					if (Nodes.Count > 0) {
						string subItemText = string.Empty;

						// Builds the text from the last child to the first by inserting at the
						// front. For children "a", "b", "c" the steps give "\nc", then "\nb\nc",
						// then "a\nb\nc".
						for (int i = (Nodes.Count - 1); i > -1; i--) {
							if (i > 0) {
								subItemText = subItemText.Insert(0, "\n" + Nodes[i].Text);
							}
							else {
								subItemText = subItemText.Insert(0, Nodes[i].Text);
							}
						}

						return subItemText;
					}

					return string.Empty;
				}
				// Replaces all children: each "\n"-separated line becomes one child with the blank
				// image at index 0, paired with the hint line at the same position. A null or
				// empty value leaves the item with no children.
				set {
					if (Nodes.Count > 0) {
						Nodes.Clear();
					}

					if (!string.IsNullOrEmpty(value)) {
						string[] subItemTexts = value.Split('\n');
						string[] hints;

						if (string.IsNullOrEmpty(subItemHint)) {
							hints = new string[0];
						}
						else {
							hints = subItemHint.Split('\n');
						}

						for (int i = 0; i < subItemTexts.Length; i++) {
							LogItem lem = new LogItem(LogItemStyle.General, subItemTexts[i], string.Empty, string.Empty);
							lem.ImageIndex = 0; // white
							lem.SelectedImageIndex = lem.ImageIndex;

							if (hints.Length > i) {
								lem.Hint = hints[i];
							}

							Nodes.Add(lem);
						}

						base.Collapse(false);
					}
				}
			}
			#endregion
		}
		#endregion

		public LogForm() {
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();
			// Giving the text box the panel's background makes the hint read like a label.
			tbHint.BackColor = panel2.BackColor;
			this.splitContainer.SplitterDistance = 252;
			this.splitContainer.IsSplitterFixed = true;
		}

		#region [methods]

		public LogItem AddLogItem(LogItemStyle style, string text, string subItemText, string hint, string subItemHint) {
			LogItem lem = new LogItem(style, text, subItemText, hint, subItemHint);
			return AddLogItem(lem);
		}

		public LogItem AddLogItem(LogItem item) {
			// A null item is ignored and returned unchanged. Nothing in this class hides the hint
			// area again after an item with a hint has shown it.
			if (item != null) {
				treeView.Nodes.Add(item);

				if (!string.IsNullOrEmpty(item.Hint)) {
					SetHintVisible(true);
				}
			}

			return item;
		}

		private void CopyNodeText(TreeNode node) {
			if (node == null) {
				return;
			}

			LogItem lem;

			// A selected child line resolves to its parent, so copying copies the whole entry.
			if (node.Level == 0) {
				lem = node as LogItem;
			}
			else {
				lem = node.Parent as LogItem;
			}

			if (lem != null) {
				string format;

				switch (lem.Style) {
					case LogItemStyle.Information:
						format = Strings.LogFormClipboardInformation;
						break;
					case LogItemStyle.Warning:
						format = Strings.LogFormClipboardWarning;
						break;
					case LogItemStyle.Error:
						format = Strings.LogFormClipboardError;
						break;
					default:
						format = Strings.LogFormClipboardDefault;
						break;
				}

				// Appends to the text already on the clipboard, so Copy All builds up every entry.
				// The detail lines are joined with a newline and a four-space indent. For example
				// "a\nb" becomes "a", newline, four spaces, then "b".
				Clipboard.SetText(Clipboard.GetText() + Environment.NewLine
					+ string.Format(format, lem.Text, lem.SubItemText.Replace("\n", Environment.NewLine + "    ")));
			}
		}

		private void SetHintVisible(bool visible) {
			// Returning early keeps the splitter position unchanged when the state would not
			// change.
			if (visible == tbHint.Visible) {
				return;
			}

			if (visible) {
				label2.Visible = true;
				tbHint.Visible = true;
				splitContainer.SplitterDistance = splitContainer.ClientSize.Height - 62; // 2 lines of size 30
				splitContainer.Panel2MinSize = 62;
			}
			else {
				label2.Visible = false;
				tbHint.Visible = false;
				splitContainer.SplitterDistance = splitContainer.ClientSize.Height - 35; // 1 line of size 30
				splitContainer.Panel2MinSize = 35;
			}

			// The splitter can be moved only while the hint area is shown.
			splitContainer.IsSplitterFixed = !visible;
		}
		#endregion

		#region [events]

		private void Copy_Click(object sender, EventArgs e) {
			// Clearing first makes a single copy replace the clipboard instead of appending to it.
			Clipboard.Clear();
			CopyNodeText(treeView.SelectedNode);
		}

		private void CopyAllTool_Click(object sender, EventArgs e) {
			Clipboard.Clear();

			foreach (TreeNode node in treeView.Nodes) {
				if (node.Level == 0) {
					CopyNodeText(node);
				}
			}
		}

		private void Ok_Click(object sender, System.EventArgs e) {
			Close();
		}

		private void TreeView_MouseDown(object sender, MouseEventArgs e) {
			// Selects the node under the pointer on any button, so a right-click copy acts on the
			// clicked node; clicking empty space selects nothing, and Copy then does nothing.
			treeView.SelectedNode = treeView.GetNodeAt(e.Location);
		}

		private void TreeView_AfterSelect(object sender, TreeViewEventArgs e) {
			if (e.Node == null) {
				return;
			}

			LogItem lem = e.Node as LogItem;

			if (lem != null) {
				tbHint.Text = lem.Hint;
			}
			else {
				tbHint.Text = string.Empty;
			}

			// The hint caption appears only when the selected node has hint text.
			label2.Visible = !string.IsNullOrEmpty(tbHint.Text);
		}

		private void LogForm_ResizeEnd(object sender, EventArgs e) {
			if (!tbHint.Visible) {
				// Keeps the bottom panel at its one-line height after a resize while the hint area
				// is hidden.
				splitContainer.SplitterDistance = splitContainer.ClientSize.Height - 35;
			}
		}
		#endregion

		#region ----- Generated -----

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if ( disposing && (components != null) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// The image list order must stay in step with LogItemStyle, because LogItem uses the enum
		/// value as the image index.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogForm));
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.copyAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.images = new System.Windows.Forms.ImageList(this.components);
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.treeView = new System.Windows.Forms.TreeView();
			this.panel2 = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.tbHint = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.contextMenuStrip.SuspendLayout();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.label1);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.copyAllToolStripMenuItem});
			this.contextMenuStrip.Name = "contextMenuStrip";
			resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
			// 
			// copyToolStripMenuItem
			// 
			this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
			resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
			this.copyToolStripMenuItem.Click += new System.EventHandler(this.Copy_Click);
			// 
			// copyAllToolStripMenuItem
			// 
			this.copyAllToolStripMenuItem.Name = "copyAllToolStripMenuItem";
			resources.ApplyResources(this.copyAllToolStripMenuItem, "copyAllToolStripMenuItem");
			this.copyAllToolStripMenuItem.Click += new System.EventHandler(this.CopyAllTool_Click);
			// 
			// images
			// 
			this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
			this.images.TransparentColor = System.Drawing.Color.White;
			this.images.Images.SetKeyName(0, "white.png");
			this.images.Images.SetKeyName(1, "InformationBubble.png");
			this.images.Images.SetKeyName(2, "Warning.png");
			this.images.Images.SetKeyName(3, "Error.png");
			this.images.Images.SetKeyName(4, "Information.png");
			this.images.Images.SetKeyName(5, "OK.png");
			// 
			// splitContainer
			// 
			resources.ApplyResources(this.splitContainer, "splitContainer");
			this.splitContainer.Name = "splitContainer";
			// 
			// splitContainer.Panel1
			// 
			this.splitContainer.Panel1.Controls.Add(this.treeView);
			// 
			// splitContainer.Panel2
			// 
			this.splitContainer.Panel2.Controls.Add(this.panel2);
			// 
			// treeView
			// 
			this.treeView.ContextMenuStrip = this.contextMenuStrip;
			resources.ApplyResources(this.treeView, "treeView");
			this.treeView.HideSelection = false;
			this.treeView.ImageList = this.images;
			this.treeView.Name = "treeView";
			this.treeView.ShowLines = false;
			this.treeView.ShowNodeToolTips = true;
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterSelect);
			this.treeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TreeView_MouseDown);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.label2);
			this.panel2.Controls.Add(this.tbHint);
			this.panel2.Controls.Add(this.okButton);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// tbHint
			// 
			resources.ApplyResources(this.tbHint, "tbHint");
			this.tbHint.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tbHint.Name = "tbHint";
			// 
			// okButton
			// 
			resources.ApplyResources(this.okButton, "okButton");
			this.okButton.Name = "okButton";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.Ok_Click);
			// 
			// LogForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer);
			this.Controls.Add(this.panel1);
			this.MinimizeBox = false;
			this.Name = "LogForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResizeEnd += new System.EventHandler(this.LogForm_ResizeEnd);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.contextMenuStrip.ResumeLayout(false);
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		#endregion
	} // class
} // namespace
