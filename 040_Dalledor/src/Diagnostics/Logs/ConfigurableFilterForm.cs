/*
 * Lets the user edit a ConfigurableFilter in a dialog. The constructor copies the filter's allowed
 * loggers, five level flags and optional date bounds into the controls, and Apply writes them all
 * back. Loggers from the log repository appear as a tree split on dots, with namespace nodes
 * inside and logger leaves at the ends. Checking a node updates ancestors whose children are all
 * checked, and a namespace also pushes its state down to its descendants. Every user edit goes
 * through Modify, which enables the Apply button unless the _updating flag marks a fill from code.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Dalledor.Localization.WinForms;

namespace Dalledor.Diagnostics.Logs
{
    internal partial class ConfigurableFilterForm : Form
    {
        /// <summary>
        /// Filter being edited; changes reach it only through Apply, which runs from the OK and
        /// Apply buttons.
        /// </summary>
        private ConfigurableFilter _logViewFilter;
        /// <summary>
        /// Logger names whose leaves get checked when the tree is built; taken from the filter at
        /// construction and from the current tree on refresh.
        /// </summary>
        private string[] _selectedLoggers;
        /// <summary>
        /// True once the user changed something since load or the last Apply; gates both Apply
        /// calls and the Apply button.
        /// </summary>
        private bool _modified;
        /// <summary>
        /// Set while controls are filled from code so their change events do not call Modify.
        /// </summary>
        private bool _updating;

        /// <summary>
        /// Создает новый экземпляр <see cref="ConfigurableFilterForm"/>.
        /// </summary>
        /// <param name="filter">
        /// <see cref="ConfigurableFilter" />, содержащий настройки фильтра.
        /// </param>
        public ConfigurableFilterForm(ConfigurableFilter filter)
        {
            Verify.Argument.IsNotNull(filter, nameof(filter));

            InitializeComponent();
            this.Font = SystemFonts.MessageBoxFont;
            this.Localize(LocalizationScope);
            // Set before any control value is assigned, since the checkbox, level list and date
            // pickers raise change events that would otherwise mark the form modified.
            _updating = true;
            _logViewFilter = filter;
            _chkAllowAllLoggers.Checked = _logViewFilter.AllowAllLoggers;
            _images.Images.Add(Properties.Resources._namespace);
            _images.Images.Add(Properties.Resources._class);
            _treeLoggers.ImageList = _images;
            _imgLevels.Images.Add(Properties.Resources.fatal);
            _imgLevels.Images.Add(Properties.Resources.error);
            _imgLevels.Images.Add(Properties.Resources.warning);
            _imgLevels.Images.Add(Properties.Resources.info);
            _imgLevels.Images.Add(Properties.Resources.debug);
            _lstLevels.SmallImageList = _imgLevels;
            _lstLevels.BeginUpdate();
            // Items go in as Fatal, Error, Warning, Information, Debug, matching the image order
            // above; Apply reads them back by index 0 to 4, so all three orders must stay in step.
            _lstLevels.Items.Add(new ListViewItem("Fatal", 0) { Checked = filter.Fatal });
            _lstLevels.Items.Add(new ListViewItem("Error", 1) { Checked = filter.Error });
            _lstLevels.Items.Add(new ListViewItem("Warning", 2) { Checked = filter.Warning });
            _lstLevels.Items.Add(new ListViewItem("Information", 3) { Checked = filter.Info });
            _lstLevels.Items.Add(new ListViewItem("Debug", 4) { Checked = filter.Debug });
            _lstLevels.EndUpdate();
            DateTime now = DateTime.Now;
            // DateTime.MinValue means no lower bound; otherwise the date picker takes the date
            // part and the time picker shows the time of day of the same value.
            if (_logViewFilter.MinDate != DateTime.MinValue)
            {
                _chkStartsWith.Checked = true;
                _startDate.Value = _logViewFilter.MinDate.Date;
                _startTime.Value = _logViewFilter.MinDate;
            }
            else
            {
                // With no bound the pickers still get the current moment, so checking the box
                // starts from now.
                _startDate.Value = now;
                _startTime.Value = now;
            }
            if (_logViewFilter.MaxDate != DateTime.MaxValue)
            {
                _chkEndsWith.Checked = true;
                _endDate.Value = _logViewFilter.MaxDate.Date;
                _endTime.Value = _logViewFilter.MaxDate;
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

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Cleared again at load, so the dialog always opens with Apply disabled whatever
            // events ran before.
            _modified = false;
            _btnApply.Enabled = false;
        }

        private static TreeNode LoggerToNode(ILogger logger)
        {
            return LoggerToNode(logger, logger.Name);
        }

        private static TreeNode LoggerToNode(ILogger logger, string text)
        {
            // Image 1 marks a logger; the logger is kept in Tag, which SetCheckStates and
            // GetCheckStates cast back to ILogger.
            return new TreeNode(text, 1, 1)
            {
                Tag = logger
            };
        }

        private static TreeNode NamespaceToNode(string namespaceName)
        {
            return new TreeNode(namespaceName, 0, 0);
        }

        /// <summary>
        /// Rebuilds the tree from the repository, then checks leaves from _selectedLoggers and
        /// sorts. Any exception while listing or adding loggers is swallowed, leaving the loggers
        /// added before it in the tree.
        /// </summary>
        private void BuildLoggerHierarchy()
        {
            _treeLoggers.BeginUpdate();
            _treeLoggers.Nodes.Clear();
            IRepository repository = LogManager.GetRepository();
            try
            {
                foreach (ILogger logger in repository.GetLoggers())
                {
                    AddLogger(logger);
                }
            }
            catch
            {
                // Игнорим.
            }
            // Only the children of roots are sorted; the roots keep the order in which their first
            // logger arrived.
            foreach (TreeNode node in _treeLoggers.Nodes)
            {
                SetCheckStates(node);
                SortNode(node);
            }
            _treeLoggers.EndUpdate();
        }

        /// <summary>
        /// Puts nodes with children first and leaves after, each group ordered by culture-sensitive
        /// string.Compare on Text, recursing into each child that has children; e.g. children b, a
        /// and Z (with children) end up Z, a, b.
        /// </summary>
        private void SortNode(TreeNode node)
        {
            List<TreeNode> namespaceNodes = new List<TreeNode>(node.Nodes.Count);
            List<TreeNode> loggerNodes = new List<TreeNode>(node.Nodes.Count);
            foreach (TreeNode child in node.Nodes)
            {
                if (child.Nodes.Count != 0)
                {
                    namespaceNodes.Add(child);
                    SortNode(child);
                }
                else
                {
                    loggerNodes.Add(child);
                }
            }
            Comparison<TreeNode> comparer = delegate (TreeNode tn1, TreeNode tn2)
            {
                return string.Compare(tn1.Text, tn2.Text);
            };
            namespaceNodes.Sort(comparer);
            loggerNodes.Sort(comparer);
            // TreeNodeCollection has no sort of its own, so the children are cleared and added
            // back in order.
            node.Nodes.Clear();
            foreach (TreeNode child in namespaceNodes)
            {
                node.Nodes.Add(child);
            }
            foreach (TreeNode child in loggerNodes)
            {
                node.Nodes.Add(child);
            }
        }

        /// <summary>
        /// Leaves are checked by exact name match, and each leaf then updates its ancestors, so a
        /// namespace becomes checked once all its children are.
        /// </summary>
        private void SetCheckStates(TreeNode node)
        {
            if (node.Nodes.Count == 0)
            {
                node.Checked = Array.IndexOf(_selectedLoggers, ((ILogger)node.Tag).Name) >= 0;
                OnNodeCheckStatusChanged(node);
            }
            else
            {
                foreach (TreeNode child in node.Nodes)
                {
                    SetCheckStates(child);
                }
            }
        }

        /// <summary>
        /// Collects names of checked leaves only; namespace checks are not stored and are derived
        /// again on rebuild.
        /// </summary>
        private string[] GetCheckStates()
        {
            var loggers = new List<string>();
            foreach (TreeNode node in _treeLoggers.Nodes)
            {
                GetCheckStates(node, loggers);
            }
            return loggers.ToArray();
        }

        private void GetCheckStates(TreeNode node, List<string> loggers)
        {
            if (node.Nodes.Count == 0)
            {
                if (node.Checked)
                {
                    loggers.Add(((ILogger)node.Tag).Name);
                }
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
        /// Finds or creates one namespace node per segment but the last, matching sibling Text
        /// exactly, and adds the last segment as the leaf; e.g. A.B.C gives namespace A, child
        /// namespace B and leaf C tagged with the logger.
        /// </summary>
        private void AddLogger(ILogger logger)
        {
            string[] namespaces = GetNamespaces(logger.Name);
            TreeNodeCollection list = _treeLoggers.Nodes;
            for (int i = 0; i < (namespaces.Length - 1); i++)
            {
                TreeNode node = list.Cast<TreeNode>().FirstOrDefault(total => total.Text == namespaces[i]);
                if (node == null)
                {
                    node = NamespaceToNode(namespaces[i]);
                    list.Add(node);
                }
                list = node.Nodes;
            }
            list.Add(LoggerToNode(logger, namespaces[namespaces.Length - 1]));
        }

        /// <summary>
        /// Splits on dots. With a backtick, the split is capped at the number of segments before
        /// it, so dots inside generic arguments stay in the last segment: for A.B`1[[C.D]] the dot
        /// ending at 2 lies before the backtick at 3, count becomes 2, the dot ending at 9 stops
        /// the loop, giving A and B`1[[C.D]].
        /// </summary>
        private static string[] GetNamespaces(string loggerName)
        {
            int backTickIndex = loggerName.IndexOf('`');
            if (backTickIndex != -1)
            {
                // Специальная обработка generic типов.
                int count = 1;
                int index = 0;
                int i;
                for (; ;)
                {
                    // IndexOf gives -1 when no dot is left, which makes i and index 0 and ends the
                    // loop.
                    i = loggerName.IndexOf('.', index) + 1;
                    index = i;
                    if ((i >= backTickIndex) || (index == 0))
                        break;
                    count++;
                }
                return loggerName.Split(new char[1] { '.' }, count, StringSplitOptions.RemoveEmptyEntries);
            }
            return loggerName.Split(new char[1] { '.' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// A checked node may complete its parent, an unchecked one clears every ancestor; a
        /// namespace node also copies its state to all its descendants.
        /// </summary>
        private void OnNodeCheckStatusChanged(TreeNode node)
        {
            bool ticked = node.Checked;
            if (node.Nodes.Count == 0)
            {
                if (ticked)
                {
                    UpdateTreeCheck(node.Parent);
                }
                else
                {
                    DropCheckOnTree(node.Parent);
                }
            }
            else
            {
                if (ticked)
                {
                    UpdateTreeCheck(node.Parent);
                }
                else
                {
                    DropCheckOnTree(node.Parent);
                }
                foreach (TreeNode child in node.Nodes)
                {
                    SetTreeChecked(child, ticked);
                }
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
        /// Checks start when all its children are checked and goes on upward; otherwise clears the
        /// checks above start, leaving start itself as it is.
        /// </summary>
        private void UpdateTreeCheck(TreeNode start)
        {
            if (start == null)
                return;
            if (start.Nodes.Cast<TreeNode>().All(node => node.Checked))
            {
                start.Checked = true;
                UpdateTreeCheck(start.Parent);
            }
            else
            {
                DropCheckOnTree(start.Parent);
            }
        }

        private void SetTreeChecked(TreeNode parent, bool check)
        {
            // Setting Checked from code raises AfterCheck with TreeViewAction.Unknown, which
            // _treeLoggers_AfterCheck skips, so this recursion does not re-enter propagation.
            parent.Checked = check;
            foreach (TreeNode child in parent.Nodes)
            {
                SetTreeChecked(child, check);
            }
        }

        private DateTime GetMinDateTime()
        {
            // Joins the date of one picker with the time of the other: the chosen day plus a time
            // picker at 14:30:00 gives that day at 14:30:00.
            if (_chkStartsWith.Checked)
                return _startDate.Value.Date + _startTime.Value.TimeOfDay;
            return DateTime.MinValue;
        }

        private DateTime GetMaxDateTime()
        {
            if (_chkEndsWith.Checked)
                return _endDate.Value.Date + _endTime.Value.TimeOfDay;
            return DateTime.MaxValue;
        }

        /// <summary>
        /// Copies every control into the filter, not only the changed ones, then clears the
        /// modified state.
        /// </summary>
        private void Apply()
        {
            _logViewFilter.AllowAllLoggers = _chkAllowAllLoggers.Checked;
            _logViewFilter.AllowedLoggers = GetCheckStates();
            _logViewFilter.Fatal = _lstLevels.Items[0].Checked;
            _logViewFilter.Error = _lstLevels.Items[1].Checked;
            _logViewFilter.Warning = _lstLevels.Items[2].Checked;
            _logViewFilter.Info = _lstLevels.Items[3].Checked;
            _logViewFilter.Debug = _lstLevels.Items[4].Checked;
            _logViewFilter.MinDate = GetMinDateTime();
            _logViewFilter.MaxDate = GetMaxDateTime();
            _modified = false;
            _btnApply.Enabled = false;
        }

        private bool VerifyNode(TreeNode node, string text)
        {
            // Case-insensitive substring test, lowering both sides with the current culture.
            return node.Text.ToLower().Contains(text.ToLower());
        }

        /// <summary>
        /// Pre-order successor: first child, else next sibling, else the next sibling of the
        /// nearest ancestor that has one; after the last node it wraps to the first root.
        /// </summary>
        private static TreeNode MoveToNextNode(TreeNode node)
        {
            if (node.Nodes.Count != 0)
                return node.Nodes[0];
            if (node.NextNode != null)
                return node.NextNode;
            TreeNode nextNode = node.Parent;
            while ((nextNode != null) && (nextNode.NextNode == null))
            {
                nextNode = nextNode.Parent;
            }
            if (nextNode != null)
                return nextNode.NextNode;
            return node.TreeView.Nodes[0];
        }

        /// <summary>
        /// While typing, a selected node that already matches is kept; the find button always moves
        /// on. The loop walks the tree once from the node after the start, wrapping, and stops on
        /// the first match or on reaching the start again, so with no other match the selection
        /// stays.
        /// </summary>
        private void DoSearch(string text, bool searchNext)
        {

            if (_treeLoggers.Nodes.Count == 0)
                return;
            text = text.Trim();
            if (text == "")
                return;
            TreeNode startPoint = _treeLoggers.SelectedNode ?? _treeLoggers.Nodes[0];
            if (!searchNext && VerifyNode(startPoint, text))
                return;
            for (TreeNode newNode = MoveToNextNode(startPoint); newNode != startPoint; newNode = MoveToNextNode(newNode))
            {
                if (newNode == null)
                    newNode = _treeLoggers.Nodes[0];
                if (VerifyNode(newNode, text))
                {
                    _treeLoggers.SelectedNode = newNode;
                    newNode.EnsureVisible();
                    break;
                }
            }
        }

        /// <summary>
        /// Only the first change after load or Apply enables the button; later calls do nothing.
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
            // Only mouse or keyboard changes propagate and mark the form modified; checks set from
            // code arrive as Unknown and are ignored.
            if (e.Action != TreeViewAction.Unknown)
            {
                OnNodeCheckStatusChanged(e.Node);
                Modify();
            }
        }

        private void _btnSelectAll_Click(object sender, EventArgs e)
        {
            // These checks are set from code and skipped by the AfterCheck handler, so Modify is
            // called here.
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
            // Tree checks are kept while disabled and are still written by Apply.
            _treeLoggers.Enabled = !_chkAllowAllLoggers.Checked;
            toolStrip1.Enabled = !_chkAllowAllLoggers.Checked;
            Modify();
        }

        /// <summary>
        /// The button's DialogResult is OK, so the form closes after this handler; changes are
        /// applied only if any are pending.
        /// </summary>
        private void _btnOK_Click(object sender, EventArgs e)
        {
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
            // Current unapplied checks become the selection for the rebuilt tree, so newly created
            // loggers appear without losing the user's choices; _updating keeps the rebuild from
            // counting as a change.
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

        /// <summary>
        /// ItemCheck fires before the new state is stored; only the modified flag is needed here,
        /// as Apply reads the states later.
        /// </summary>
        private void _lstLevels_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            Modify();
        }

        /// <summary>
        /// Shared by all four date and time pickers.
        /// </summary>
        void OnValueChanged(object sender, EventArgs e)
        {
            Modify();
        }
    }
}
