/*
 * A modal dialog that edits a ConfigurableFilter in place along three axes: which loggers are
 * allowed, an optional start and end time, and which log levels are shown. The constructor copies
 * the filter into the controls while _updating is set, so their change events do not count as
 * edits. OnLoad fills the level list. After that, any user edit goes through Modify, which enables
 * Apply. Apply, reached from OK or Apply, writes every control back into the filter. The logger
 * tree is built from the log repository by splitting logger names on dots, and check marks are
 * kept consistent between parents and children.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.Versioning;
using System.Windows.Forms;

using Dalledor.Controls;
using Dalledor.Layout;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;

namespace Dalledor.Diagnostics.Logs
{
	[SupportedOSPlatform("windows")]
	internal class ConfigurableFilterForm : Form
	{
		/// <summary>
		/// The filter being edited; Apply writes straight into this instance rather than into a
		/// copy.
		/// </summary>
		private readonly ConfigurableFilter _logViewFilter;
		/// <summary>
		/// Logger names whose leaves start checked each time the tree is rebuilt.
		/// </summary>
		private string[] _selectedLoggers;
		/// <summary>
		/// True once the user has changed something since the last Apply or load; it gates both
		/// Apply and the OK button's write-back.
		/// </summary>
		private bool _modified;
		/// <summary>
		/// While true, Modify ignores change events raised by programmatic control updates.
		/// </summary>
		private bool _updating;

		private IContainer components;
		private TreeView _treeLoggers;
		private ImageList _images;
		private CheckBox _chkAllowAllLoggers;
		private Button _btnOK;
		private Button _btnCancel;
		private ToolStrip toolStrip1;
		private ToolStripButton _btnSelectAll;
		private ToolStripButton _btnSelectNone;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButton _btnExpandAll;
		private ToolStripButton _btnCollapseAll;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripTextBox _txtSearch;
		private ToolStripButton _btnSearch;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripButton _btnRefresh;
		private DateTimePicker _startDate;
		private DateTimePicker _endTime;
		private DateTimePicker _startTime;
		private CheckBox _chkEndsWith;
		private DateTimePicker _endDate;
		private CheckBox _chkStartsWith;
		private ListView _lstLevels;
		private ColumnHeader columnHeader1;
		private ImageList _imgLevels;
		private Button _btnApply;

		private static LocalizationScope LocalizationScope { get; } =
			new LocalizationScope("Dalledor.Diagnostics.Logs.ConfigurableFilterForm");

		public ConfigurableFilterForm(ConfigurableFilter filter)
		{
			Verify.Argument.IsNotNull(filter, nameof(filter));

			InitializeComponent();
			_btnSearch.BindIcon(ConfigurableFilterFormResources.Search);
			_btnSelectAll.BindIcon(ConfigurableFilterFormResources.Check);
			_btnSelectNone.BindIcon(ConfigurableFilterFormResources.Uncheck);
			_btnExpandAll.BindIcon(ConfigurableFilterFormResources.Expand);
			_btnCollapseAll.BindIcon(ConfigurableFilterFormResources.Collapse);

			_btnRefresh.BindIcon(ConfigurableFilterFormResources.Refresh);

			this.Localize(LocalizationScope);

			// Set before any control is touched, because the assignments below raise
			// CheckedChanged and ValueChanged.
			_updating = true;
			_logViewFilter = filter;
			_chkAllowAllLoggers.Checked = _logViewFilter.AllowAllLoggers;

			_images.Images.Add(ConfigurableFilterFormResources.NamespaceIcon);
			_images.Images.Add(ConfigurableFilterFormResources.ClassIcon);
			_treeLoggers.ImageList = _images;

			var now = DateTime.Now;
			// DateTimeOffset.MinValue stands for "no start bound", and MaxValue below for "no end
			// bound". When a bound is absent its checkbox stays clear and the pickers just show
			// the current time.
			if (_logViewFilter.MinDate != DateTimeOffset.MinValue)
			{
				_chkStartsWith.Checked = true;
				_startDate.Value = _logViewFilter.MinDate.Date;
				_startTime.Value = _logViewFilter.MinDate.DateTime;
			}
			else
			{
				_startDate.Value = now;
				_startTime.Value = now;
			}

			if (_logViewFilter.MaxDate != DateTimeOffset.MaxValue)
			{
				_chkEndsWith.Checked = true;
				_endDate.Value = _logViewFilter.MaxDate.Date;
				_endTime.Value = _logViewFilter.MaxDate.DateTime;
			}
			else
			{
				_endDate.Value = now;
				_endTime.Value = now;
			}

			_selectedLoggers = _logViewFilter.AllowedLoggers;
			BuildLoggerHierarchy();

			_updating = false;
		}

		/// <summary>
		/// Used only by OnLoad to size and pick the level icons.
		/// </summary>
		private new int DeviceDpi => ExceptionForm.DeviceDpiOf(this);

		protected override void OnLoad(EventArgs e)
		{
			_lstLevels.SmallImageList = null;
			_lstLevels.LargeImageList = null;
			_imgLevels.Images.Clear();
			// Icons are scaled from 16 pixels by the ratio of the device DPI to
			// DpiUtility.DefaultDpi, using integer arithmetic.
			_imgLevels.ImageSize = new Size(16 * DeviceDpi / DpiUtility.DefaultDpi, 16 * DeviceDpi / DpiUtility.DefaultDpi);
			_imgLevels.Images.Add(LogViewIconSet.Default.Fatal?.GetIcon(DeviceDpi));
			_imgLevels.Images.Add(LogViewIconSet.Default.Error?.GetIcon(DeviceDpi));
			_imgLevels.Images.Add(LogViewIconSet.Default.Warning?.GetIcon(DeviceDpi));
			_imgLevels.Images.Add(LogViewIconSet.Default.Info?.GetIcon(DeviceDpi));
			_imgLevels.Images.Add(LogViewIconSet.Default.Debug?.GetIcon(DeviceDpi));
			_imgLevels.Images.Add(LogViewIconSet.Default.Trace?.GetIcon(DeviceDpi));
			_lstLevels.SmallImageList = _imgLevels;
			_lstLevels.LargeImageList = _imgLevels;

			var filter = _logViewFilter;

			_lstLevels.BeginUpdate();
			_lstLevels.Items.Clear();
			// Item order and image indexes must stay in step with the Items[0..5] reads in Apply,
			// which map position to level.
			_lstLevels.Items.Add(new ListViewItem("Fatal", 0) { Checked = filter.Fatal });
			_lstLevels.Items.Add(new ListViewItem("Error", 1) { Checked = filter.Error });
			_lstLevels.Items.Add(new ListViewItem("Warning", 2) { Checked = filter.Warning });
			_lstLevels.Items.Add(new ListViewItem("Information", 3) { Checked = filter.Info });
			_lstLevels.Items.Add(new ListViewItem("Debug", 4) { Checked = filter.Debug });
			_lstLevels.Items.Add(new ListViewItem("Trace", 5) { Checked = filter.Trace });
			_lstLevels.EndUpdate();

			base.OnLoad(e);

			// Reset after the items are added, because setting Checked on them can raise ItemCheck
			// and so reach Modify.
			_modified = false;
			_btnApply.Enabled = false;
		}

		private static TreeNode LoggerToNode(ILogger logger, string text)
		{
			return new TreeNode(text, 1, 1) { Tag = logger };
		}

		private static TreeNode NamespaceToNode(string namespaceName)
		{
			return new TreeNode(namespaceName, 0, 0);
		}

		/// <summary>
		/// Rebuilds the whole tree from the repository, then restores check marks from
		/// _selectedLoggers and sorts it.
		/// </summary>
		private void BuildLoggerHierarchy()
		{
			_treeLoggers.BeginUpdate();
			_treeLoggers.Nodes.Clear();

			var repository = LogManager.GetRepository();

			try
			{
				// If any logger throws (for example an empty name gives no segments in AddLogger),
				// the loop stops there and the tree keeps whatever was added before.
				foreach (var logger in repository.GetLoggers())
				{
					AddLogger(logger);
				}
			}
			catch
			{
				// Nothing todo.
			}

			foreach (TreeNode node in _treeLoggers.Nodes)
			{
				// Check states are set before sorting; propagation only follows parent links, so
				// the order of siblings does not affect it.
				SetCheckStates(node);
				SortNode(node);
			}
			_treeLoggers.EndUpdate();
		}

		/// <summary>
		/// Reorders the children of the given node: branches first, then leaves, each group ordered
		/// by Text with culture-sensitive string.Compare. It recurses into every branch.
		/// </summary>
		private void SortNode(TreeNode node)
		{
			var nodes = new List<TreeNode>(node.Nodes.Count);
			var children = new List<TreeNode>(node.Nodes.Count);

			foreach (TreeNode item in node.Nodes)
			{
				if (item.Nodes.Count != 0)
				{
					nodes.Add(item);
					SortNode(item);
				}
				else
				{
					children.Add(item);
				}
			}

			Comparison<TreeNode> comparison = (TreeNode tn1, TreeNode tn2) => string.Compare(tn1.Text, tn2.Text);

			nodes.Sort(comparison);
			children.Sort(comparison);

			node.Nodes.Clear();
			foreach (var item in nodes)
				node.Nodes.Add(item);
			foreach (var item in children)
				node.Nodes.Add(item);
		}

		private void SetCheckStates(TreeNode node)
		{
			if (node.Nodes.Count == 0)
			{
				// A leaf is checked only if its logger's full name appears in _selectedLoggers;
				// the parent states are then derived upward.
				node.Checked = Array.IndexOf(_selectedLoggers, ((ILogger)node.Tag).Name) >= 0;
				OnNodeCheckStatusChanged(node);
				return;
			}

			foreach (TreeNode child in node.Nodes)
			{
				SetCheckStates(child);
			}
		}

		private string[] GetCheckStates()
		{
			var loggers = new List<string>();
			foreach (TreeNode node in _treeLoggers.Nodes)
			{
				GetCheckStates(node, loggers);
			}

			return loggers.ToArray();
		}

		/// <summary>
		/// Collects the full names of checked leaves only; the checked state of a branch is never
		/// saved itself.
		/// </summary>
		private void GetCheckStates(TreeNode node, List<string> loggers)
		{
			if (node.Nodes.Count == 0)
			{
				if (node.Checked)
					loggers.Add(((ILogger)node.Tag).Name);
			}
			else
			{
				foreach (TreeNode child in node.Nodes)
				{
					GetCheckStates(child, loggers);
				}
			}
		}

		/// <summary>
		/// Walks or creates one branch per namespace segment, matching existing branches by exact
		/// Text, then adds the last segment as a leaf that carries the logger in Tag. For example,
		/// "A.B.C" reuses or creates "A" and then "B", and adds leaf "C".
		/// </summary>
		private void AddLogger(ILogger logger)
		{
			var namespaces = GetNamespaces(logger.Name);
			var currentNodes = _treeLoggers.Nodes;

			for (var i = 0; i < namespaces.Length - 1; i++)
			{
				var node = currentNodes.Cast<TreeNode>().FirstOrDefault(node => node.Text == namespaces[i]);
				if (node == null)
				{
					node = NamespaceToNode(namespaces[i]);
					currentNodes.Add(node);
				}
				currentNodes = node.Nodes;
			}

			currentNodes.Add(LoggerToNode(logger, namespaces[namespaces.Length - 1]));
		}

		/// <summary>
		/// Dots after the first backtick are kept inside the last segment. Trace for
		/// "A.B.C`1[X.Y]": pos is 5; the dots at 1 and 3 raise count to 3; the next dot is at 9, so
		/// i becomes 10, which is past pos, and the loop ends. Split with a limit of 3 gives "A",
		/// "B" and "C`1[X.Y]". For "List`1" the first IndexOf returns -1, so i is 0 and count stays
		/// 1.
		/// </summary>
		private static string[] GetNamespaces(string loggerName)
		{
			var pos = loggerName.IndexOf('`');
			if (pos != -1)
			{
				var count = 1;
				var i = 0;

				while ((i = loggerName.IndexOf('.', i) + 1) < pos && i != 0)
				{
					count++;
				}

				return loggerName.Split(new[] { '.' }, count, StringSplitOptions.RemoveEmptyEntries);
			}

			return loggerName.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// Keeps ancestors consistent: a checked node may check its parent, an unchecked one clears
		/// every ancestor. For a branch, the new state is also pushed down to all descendants.
		/// </summary>
		private void OnNodeCheckStatusChanged(TreeNode node)
		{
			var state = node.Checked;
			if (node.Nodes.Count == 0)
			{
				if (state)
				{
					UpdateTreeCheck(node.Parent);
				}
				else
				{
					DropCheckOnTree(node.Parent);
				}

				return;
			}

			if (state)
			{
				UpdateTreeCheck(node.Parent);
			}
			else
			{
				DropCheckOnTree(node.Parent);
			}

			foreach (TreeNode child in node.Nodes)
			{
				SetTreeChecked(child, state);
			}
		}

		private void DropCheckOnTree(TreeNode start)
		{
			if (start == null)
				return;

			start.Checked = false;
			DropCheckOnTree(start.Parent);
		}

		/// <summary>
		/// If all children of start are checked, start is checked and the test repeats one level
		/// up. Otherwise start is left as it is and everything above it is cleared.
		/// </summary>
		private void UpdateTreeCheck(TreeNode start)
		{
			if (start == null)
				return;

			if (start.Nodes.Cast<TreeNode>().All(node => node.Checked))
			{
				start.Checked = true;
				UpdateTreeCheck(start.Parent);
				return;
			}

			DropCheckOnTree(start.Parent);
		}

		private void SetTreeChecked(TreeNode parent, bool check)
		{
			parent.Checked = check;
			foreach (TreeNode child in parent.Nodes)
			{
				SetTreeChecked(child, check);
			}
		}

		private DateTimeOffset GetMinDateTime()
		{
			if (!_chkStartsWith.Checked)
				return DateTimeOffset.MinValue;

			// Joins the date part of one picker with the time part of the other. Converting the
			// result to DateTimeOffset applies the local offset.
			return _startDate.Value.Date + _startTime.Value.TimeOfDay;
		}

		private DateTimeOffset GetMaxDateTime()
		{
			if (!_chkEndsWith.Checked)
				return DateTimeOffset.MaxValue;

			return _endDate.Value.Date + _endTime.Value.TimeOfDay;
		}

		private void Apply()
		{
			_logViewFilter.AllowAllLoggers = _chkAllowAllLoggers.Checked;
			_logViewFilter.AllowedLoggers = GetCheckStates();
			_logViewFilter.Fatal = _lstLevels.Items[0].Checked;
			_logViewFilter.Error = _lstLevels.Items[1].Checked;
			_logViewFilter.Warning = _lstLevels.Items[2].Checked;
			_logViewFilter.Info = _lstLevels.Items[3].Checked;
			_logViewFilter.Debug = _lstLevels.Items[4].Checked;
			_logViewFilter.Trace = _lstLevels.Items[5].Checked;
			_logViewFilter.MinDate = GetMinDateTime();
			_logViewFilter.MaxDate = GetMaxDateTime();
			_modified = false;
			_btnApply.Enabled = false;
		}

		private bool VerifyNode(TreeNode node, string text)
		{
			return node.Text.ToLower().Contains(text.ToLower());
		}

		/// <summary>
		/// Returns the next node in depth-first pre-order: first child, then next sibling, then the
		/// next sibling of the nearest ancestor that has one. After the last node it wraps to the
		/// first root.
		/// </summary>
		private static TreeNode MoveToNextNode(TreeNode node)
		{
			if (node.Nodes.Count > 0)
				return node.Nodes[0];

			if (node.NextNode != null)
				return node.NextNode;

			var parent = node.Parent;
			while (parent != null && parent.NextNode == null)
			{
				parent = parent.Parent;
			}

			if (parent != null)
				return parent.NextNode;

			return node.TreeView.Nodes[0];
		}

		/// <summary>
		/// Matches are case-insensitive substrings of Text. While typing (searchNext false) a
		/// matching current node is kept. Otherwise the scan starts after it, wraps around, and
		/// stops without changing the selection if it returns to the start.
		/// </summary>
		private void DoSearch(string text, bool searchNext)
		{
			if (_treeLoggers.Nodes.Count == 0)
				return;

			text = text.Trim();
			if (text == "")
				return;

			var startSelectedNode = (_treeLoggers.SelectedNode ?? _treeLoggers.Nodes[0]);
			if (!searchNext && VerifyNode(startSelectedNode, text))
				return;

			var node = MoveToNextNode(startSelectedNode);
			while (node != startSelectedNode)
			{
				if (node == null)
				{
					node = _treeLoggers.Nodes[0];
				}

				if (VerifyNode(node, text))
				{
					_treeLoggers.SelectedNode = node;
					node.EnsureVisible();
					break;
				}

				node = MoveToNextNode(node);
			}
		}

		/// <summary>
		/// Only the first edit changes state; later ones do nothing until Apply clears _modified
		/// again.
		/// </summary>
		private void Modify()
		{
			if (_updating)
				return;

			if (!_modified)
			{
				_modified = true;
				_btnApply.Enabled = true;
			}
		}

		private void _treeLoggers_AfterCheck(object sender, TreeViewEventArgs e)
		{
			// Programmatic Checked changes arrive with TreeViewAction.Unknown. Skipping them stops
			// the propagation methods, which set Checked themselves, from re-entering this
			// handler.
			if (e.Action != TreeViewAction.Unknown)
			{
				if (e.Node != null)
				{
					OnNodeCheckStatusChanged(e.Node);
					Modify();
				}
			}
		}

		private void _btnSelectAll_Click(object sender, EventArgs e)
		{
			foreach (TreeNode node in _treeLoggers.Nodes)
			{
				SetTreeChecked(node, true);
			}
			Modify();
		}

		private void _btnSelectNone_Click(object sender, EventArgs e)
		{
			foreach (TreeNode node in _treeLoggers.Nodes)
			{
				SetTreeChecked(node, false);
			}
			Modify();
		}

		private void _chkAllowAllLoggers_CheckedChanged(object sender, EventArgs e)
		{
			// When all loggers are allowed, the tree and its toolbar are disabled; their check
			// states are still kept and saved by Apply.
			_treeLoggers.Enabled = !_chkAllowAllLoggers.Checked;
			toolStrip1.Enabled = !_chkAllowAllLoggers.Checked;
			Modify();
		}

		private void _btnOK_Click(object sender, EventArgs e)
		{
			// The button's DialogResult closes the dialog either way; the filter is written back
			// only if something changed.
			if (_modified)
				Apply();
		}

		private void _btnExpandAll_Click(object sender, EventArgs e)
		{
			_treeLoggers.ExpandAll();
		}

		private void _btnCollapseAll_Click(object sender, EventArgs e)
		{
			_treeLoggers.CollapseAll();
		}

		private void _btnRefresh_Click(object sender, EventArgs e)
		{
			_updating = true;
			// The current check marks are captured first so that the rebuilt tree keeps them for
			// loggers that still exist.
			_selectedLoggers = GetCheckStates();
			BuildLoggerHierarchy();
			_updating = false;
		}

		private void _btnApply_Click(object sender, EventArgs e)
		{
			if (_modified)
				Apply();
		}

		private void _txtSearch_TextChanged(object sender, EventArgs e)
		{
			DoSearch(_txtSearch.Text, false);
		}

		private void _btnSearch_Click(object sender, EventArgs e)
		{
			DoSearch(_txtSearch.Text, true);
		}

		private void _chkStartsWith_CheckedChanged(object sender, EventArgs e)
		{
			_startDate.Enabled = _chkStartsWith.Checked;
			_startTime.Enabled = _chkStartsWith.Checked;
			Modify();
		}

		private void _chkEndsWith_CheckedChanged(object sender, EventArgs e)
		{
			_endDate.Enabled = _chkEndsWith.Checked;
			_endTime.Enabled = _chkEndsWith.Checked;
			Modify();
		}

		private void _lstLevels_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			Modify();
		}

		private void OnValueChanged(object sender, EventArgs e)
		{
			Modify();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Control texts in %...% form are set here, before the constructor calls Localize on the
		/// form. The date and time pickers start disabled and are enabled by their checkboxes.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			toolStrip1 = new ToolStrip();
			_btnSelectAll = new ToolStripButton();
			_btnSelectNone = new ToolStripButton();
			toolStripSeparator1 = new ToolStripSeparator();
			_btnExpandAll = new ToolStripButton();
			_btnCollapseAll = new ToolStripButton();
			toolStripSeparator3 = new ToolStripSeparator();
			_btnRefresh = new ToolStripButton();
			toolStripSeparator2 = new ToolStripSeparator();
			_txtSearch = new ToolStripTextBox();
			_btnSearch = new ToolStripButton();
			_chkAllowAllLoggers = new CheckBox();
			_treeLoggers = new TreeView();
			_endTime = new DateTimePicker();
			_startTime = new DateTimePicker();
			_chkEndsWith = new CheckBox();
			_endDate = new DateTimePicker();
			_chkStartsWith = new CheckBox();
			_startDate = new DateTimePicker();
			_lstLevels = new ListView();
			columnHeader1 = new ColumnHeader();
			_images = new ImageList(components);
			_btnOK = new Button();
			_btnCancel = new Button();
			_imgLevels = new ImageList(components);
			_btnApply = new Button();
			var groupBox1 = new GroupBox();
			var groupBox2 = new GroupBox();
			var groupBox3 = new GroupBox();
			groupBox1.SuspendLayout();
			toolStrip1.SuspendLayout();
			groupBox2.SuspendLayout();
			groupBox3.SuspendLayout();
			SuspendLayout();
			//
			// groupBox1
			//
			groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			groupBox1.Controls.Add(toolStrip1);
			groupBox1.Controls.Add(_chkAllowAllLoggers);
			groupBox1.Controls.Add(_treeLoggers);
			groupBox1.Location = new Point(6, 8);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new Size(288, 318);
			groupBox1.TabIndex = 1;
			groupBox1.TabStop = false;
			groupBox1.Text = "%ByMessageSource%";
			//
			// toolStrip1
			//
			toolStrip1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			toolStrip1.AutoSize = false;
			toolStrip1.Dock = DockStyle.None;
			toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
			toolStrip1.Items.AddRange(new ToolStripItem[]
			{
				_btnSelectAll,
				_btnSelectNone,
				toolStripSeparator1,
				_btnExpandAll,
				_btnCollapseAll,
				toolStripSeparator3,
				_btnRefresh,
				toolStripSeparator2,
				_txtSearch,
				_btnSearch,
			});
			toolStrip1.Location = new Point(6, 39);
			toolStrip1.Name = "toolStrip1";
			toolStrip1.Size = new Size(276, 25);
			toolStrip1.TabIndex = 1;
			toolStrip1.Text = "toolStrip1";
			//
			// _btnSelectAll
			//
			_btnSelectAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
			_btnSelectAll.ImageTransparentColor = Color.Magenta;
			_btnSelectAll.Name = "_btnSelectAll";
			_btnSelectAll.Size = new Size(23, 22);
			_btnSelectAll.Text = "%SelectAll%";
			_btnSelectAll.ToolTipText = "%SelectAllTip%";
			_btnSelectAll.Click += _btnSelectAll_Click;
			//
			// _btnSelectNone
			//
			_btnSelectNone.DisplayStyle = ToolStripItemDisplayStyle.Image;
			_btnSelectNone.ImageTransparentColor = Color.Magenta;
			_btnSelectNone.Name = "_btnSelectNone";
			_btnSelectNone.Size = new Size(23, 22);
			_btnSelectNone.Text = "%SelectNone%";
			_btnSelectNone.ToolTipText = "%SelectNoneTip%";
			_btnSelectNone.Click += _btnSelectNone_Click;
			//
			// toolStripSeparator1
			//
			toolStripSeparator1.Name = "toolStripSeparator1";
			toolStripSeparator1.Size = new Size(6, 25);
			//
			// _btnExpandAll
			//
			_btnExpandAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
			_btnExpandAll.ImageTransparentColor = Color.Magenta;
			_btnExpandAll.Name = "_btnExpandAll";
			_btnExpandAll.Size = new Size(23, 22);
			_btnExpandAll.Text = "%ExpandAll%";
			_btnExpandAll.ToolTipText = "%ExpandAllTip%";
			_btnExpandAll.Click += _btnExpandAll_Click;
			//
			// _btnCollapseAll
			//
			_btnCollapseAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
			_btnCollapseAll.ImageTransparentColor = Color.Magenta;
			_btnCollapseAll.Name = "_btnCollapseAll";
			_btnCollapseAll.Size = new Size(23, 22);
			_btnCollapseAll.Text = "%CollapseAll%";
			_btnCollapseAll.ToolTipText = "%CollapseAllTip%";
			_btnCollapseAll.Click += _btnCollapseAll_Click;
			//
			// toolStripSeparator3
			//
			toolStripSeparator3.Name = "toolStripSeparator3";
			toolStripSeparator3.Size = new Size(6, 25);
			//
			// _btnRefresh
			//
			_btnRefresh.DisplayStyle = ToolStripItemDisplayStyle.Image;
			_btnRefresh.ImageTransparentColor = Color.Magenta;
			_btnRefresh.Name = "_btnRefresh";
			_btnRefresh.Size = new Size(23, 22);
			_btnRefresh.Text = "%Refresh%";
			_btnRefresh.ToolTipText = "%RefreshTip%";
			_btnRefresh.Click += _btnRefresh_Click;
			//
			// toolStripSeparator2
			//
			toolStripSeparator2.Name = "toolStripSeparator2";
			toolStripSeparator2.Size = new Size(6, 25);
			//
			// _txtSearch
			//
			_txtSearch.Name = "_txtSearch";
			_txtSearch.Size = new Size(100, 25);
			_txtSearch.ToolTipText = "%SearchTip%";
			_txtSearch.TextChanged += _txtSearch_TextChanged;
			//
			// _btnSearch
			//
			_btnSearch.DisplayStyle = ToolStripItemDisplayStyle.Image;
			_btnSearch.ImageTransparentColor = Color.Magenta;
			_btnSearch.Name = "_btnSearch";
			_btnSearch.Size = new Size(23, 22);
			_btnSearch.Text = "%FindNext%";
			_btnSearch.ToolTipText = "%FindNextTip%";
			_btnSearch.Click += _btnSearch_Click;
			//
			// _chkAllowAllLoggers
			//
			_chkAllowAllLoggers.AutoSize = true;
			_chkAllowAllLoggers.FlatStyle = FlatStyle.System;
			_chkAllowAllLoggers.Location = new Point(6, 19);
			_chkAllowAllLoggers.Name = "_chkAllowAllLoggers";
			_chkAllowAllLoggers.Size = new Size(132, 18);
			_chkAllowAllLoggers.TabIndex = 0;
			_chkAllowAllLoggers.Text = "%AllowAllSources%";
			_chkAllowAllLoggers.UseVisualStyleBackColor = true;
			_chkAllowAllLoggers.CheckedChanged += _chkAllowAllLoggers_CheckedChanged;
			//
			// _treeLoggers
			//
			_treeLoggers.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			_treeLoggers.CheckBoxes = true;
			_treeLoggers.HideSelection = false;
			_treeLoggers.Location = new Point(6, 67);
			_treeLoggers.Name = "_treeLoggers";
			_treeLoggers.PathSeparator = ".";
			_treeLoggers.Size = new Size(276, 245);
			_treeLoggers.TabIndex = 2;
			_treeLoggers.AfterCheck += _treeLoggers_AfterCheck;
			//
			// groupBox2
			//
			groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			groupBox2.Controls.Add(_endTime);
			groupBox2.Controls.Add(_startTime);
			groupBox2.Controls.Add(_chkEndsWith);
			groupBox2.Controls.Add(_endDate);
			groupBox2.Controls.Add(_chkStartsWith);
			groupBox2.Controls.Add(_startDate);
			groupBox2.Location = new Point(300, 8);
			groupBox2.Name = "groupBox2";
			groupBox2.Size = new Size(247, 115);
			groupBox2.TabIndex = 4;
			groupBox2.TabStop = false;
			groupBox2.Text = "%ByDate%";
			//
			// _endTime
			//
			_endTime.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			_endTime.CustomFormat = "HH:mm:ss";
			_endTime.Enabled = false;
			_endTime.Format = DateTimePickerFormat.Custom;
			_endTime.Location = new Point(168, 87);
			_endTime.Name = "_endTime";
			_endTime.ShowUpDown = true;
			_endTime.Size = new Size(73, 22);
			_endTime.TabIndex = 8;
			_endTime.ValueChanged += OnValueChanged;
			//
			// _startTime
			//
			_startTime.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			_startTime.CustomFormat = "HH:mm:ss";
			_startTime.Enabled = false;
			_startTime.Format = DateTimePickerFormat.Custom;
			_startTime.Location = new Point(168, 40);
			_startTime.Name = "_startTime";
			_startTime.ShowUpDown = true;
			_startTime.Size = new Size(73, 22);
			_startTime.TabIndex = 5;
			_startTime.ValueChanged += OnValueChanged;
			//
			// _chkEndsWith
			//
			_chkEndsWith.AutoSize = true;
			_chkEndsWith.FlatStyle = FlatStyle.System;
			_chkEndsWith.Location = new Point(6, 66);
			_chkEndsWith.Name = "_chkEndsWith";
			_chkEndsWith.Size = new Size(112, 18);
			_chkEndsWith.TabIndex = 6;
			_chkEndsWith.Text = "%EndingWith%";
			_chkEndsWith.UseVisualStyleBackColor = true;
			_chkEndsWith.CheckedChanged += _chkEndsWith_CheckedChanged;
			//
			// _endDate
			//
			_endDate.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			_endDate.Enabled = false;
			_endDate.Location = new Point(6, 87);
			_endDate.Name = "_endDate";
			_endDate.Size = new Size(156, 22);
			_endDate.TabIndex = 7;
			_endDate.ValueChanged += OnValueChanged;
			//
			// _chkStartsWith
			//
			_chkStartsWith.AutoSize = true;
			_chkStartsWith.FlatStyle = FlatStyle.System;
			_chkStartsWith.Location = new Point(6, 19);
			_chkStartsWith.Name = "_chkStartsWith";
			_chkStartsWith.Size = new Size(116, 18);
			_chkStartsWith.TabIndex = 3;
			_chkStartsWith.Text = "%StartingWith%";
			_chkStartsWith.UseVisualStyleBackColor = true;
			_chkStartsWith.CheckedChanged += _chkStartsWith_CheckedChanged;
			//
			// _startDate
			//
			_startDate.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			_startDate.Enabled = false;
			_startDate.Location = new Point(6, 40);
			_startDate.Name = "_startDate";
			_startDate.Size = new Size(156, 22);
			_startDate.TabIndex = 4;
			_startDate.ValueChanged += OnValueChanged;
			//
			// groupBox3
			//
			groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			groupBox3.Controls.Add(_lstLevels);
			groupBox3.Location = new Point(300, 129);
			groupBox3.Name = "groupBox3";
			groupBox3.Size = new Size(247, 197);
			groupBox3.TabIndex = 5;
			groupBox3.TabStop = false;
			groupBox3.Text = "%ByLevel%";
			//
			// _lstLevels
			//
			_lstLevels.CheckBoxes = true;
			_lstLevels.Columns.AddRange(new ColumnHeader[] { columnHeader1 });
			_lstLevels.FullRowSelect = true;
			_lstLevels.HeaderStyle = ColumnHeaderStyle.None;
			_lstLevels.Location = new Point(6, 19);
			_lstLevels.Name = "_lstLevels";
			_lstLevels.Size = new Size(235, 172);
			_lstLevels.TabIndex = 9;
			_lstLevels.UseCompatibleStateImageBehavior = false;
			_lstLevels.View = View.Details;
			_lstLevels.ItemCheck += _lstLevels_ItemCheck;
			//
			// columnHeader1
			//
			columnHeader1.Width = 220;
			//
			// _images
			//
			_images.ColorDepth = ColorDepth.Depth32Bit;
			_images.ImageSize = new Size(16, 16);
			_images.TransparentColor = Color.Transparent;
			//
			// _btnOK
			//
			_btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			_btnOK.DialogResult = DialogResult.OK;
			_btnOK.FlatStyle = FlatStyle.System;
			_btnOK.Location = new Point(310, 332);
			_btnOK.Name = "_btnOK";
			_btnOK.Size = new Size(75, 23);
			_btnOK.TabIndex = 10;
			_btnOK.Text = "%OK%";
			_btnOK.UseVisualStyleBackColor = true;
			_btnOK.Click += _btnOK_Click;
			//
			// _btnCancel
			//
			_btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			_btnCancel.DialogResult = DialogResult.Cancel;
			_btnCancel.FlatStyle = FlatStyle.System;
			_btnCancel.Location = new Point(391, 332);
			_btnCancel.Name = "_btnCancel";
			_btnCancel.Size = new Size(75, 23);
			_btnCancel.TabIndex = 11;
			_btnCancel.Text = "%Cancel%";
			_btnCancel.UseVisualStyleBackColor = true;
			//
			// _imgLevels
			//
			_imgLevels.ColorDepth = ColorDepth.Depth32Bit;
			_imgLevels.ImageSize = new Size(16, 16);
			_imgLevels.TransparentColor = Color.Transparent;
			//
			// _btnApply
			//
			_btnApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			_btnApply.Enabled = false;
			_btnApply.FlatStyle = FlatStyle.System;
			_btnApply.Location = new Point(472, 332);
			_btnApply.Name = "_btnApply";
			_btnApply.Size = new Size(75, 23);
			_btnApply.TabIndex = 12;
			_btnApply.Text = "%Apply%";
			_btnApply.UseVisualStyleBackColor = true;
			_btnApply.Click += _btnApply_Click;
			//
			// ConfigurableFilterForm
			//
			AcceptButton = _btnOK;
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			CancelButton = _btnCancel;
			ClientSize = new Size(553, 362);
			Controls.Add(groupBox3);
			Controls.Add(groupBox2);
			Controls.Add(_btnApply);
			Controls.Add(_btnCancel);
			Controls.Add(_btnOK);
			Controls.Add(groupBox1);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ConfigurableFilterForm";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "%Title%";
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			toolStrip1.ResumeLayout(false);
			toolStrip1.PerformLayout();
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			groupBox3.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
