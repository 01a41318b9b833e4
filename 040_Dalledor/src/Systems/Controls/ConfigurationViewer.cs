/*
 * WinForms control that shows a configuration as a three-column ListView (name, type, value), with
 * one group per section. Setting Configuration fills the list and subscribes to section, parameter
 * and save events. The handlers keep the list in step, colour a changed value's row yellow, and
 * clear the colour when the configuration is saved. Rows and groups are found again through their
 * Tag, which holds the Parameter or Section they show. Each event handler re-posts itself to the
 * UI thread with BeginInvoke when raised elsewhere, so the list is touched only on its own thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Dalledor.Systems.Config;

namespace Dalledor.Systems.Controls
{
    /// <summary>
    /// Компонент, визуализирующий текущее состояние конфигурации.
    /// </summary>
    public class ConfigurationViewer : UserControl
    {
        #region Private Fields

        /// <summary>
        /// Maps the short System type names that TypeToString produces to C# keywords. Names not in
        /// the table are shown unchanged.
        /// </summary>
        private static readonly Dictionary<string, string> _csharpLookupTable = new Dictionary<string, string>()
        {
            { "String", "string" },
            { "Char", "char" },
            { "Byte", "byte" },
            { "SByte", "sbyte" },
            { "Int16", "short" },
            { "UInt16", "ushort" },
            { "Int32", "int" },
            { "UInt32", "uint" },
            { "Int64", "long" },
            { "UInt64", "ulong" },
            { "Decimal", "decimal" },
            { "Boolean", "bool" },
        };

        /// <summary>
        /// The configuration being shown. Null means nothing is attached and the list is empty.
        /// </summary>
        private Configuration _config;

        #endregion

        #region Designer Fields

        private IContainer components = null;
        private ListView _lstParameters;
        private ColumnHeader _colParam;
        private ColumnHeader _colType;
        private ColumnHeader _colValue;

        #endregion

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ConfigurationViewer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Просматриваемая конфигурация.
        /// </summary>
        public Configuration Configuration
        {
            get { return _config; }
            set
            {
                // Detaching first removes every handler and clears all rows and groups, so
                // switching configurations never mixes rows and the old configuration keeps no
                // references to this control.
                if (_config != null)
                    DetachFromConfiguration(_config);
                _config = value;
                if (_config != null)
                    AttachToConfiguration(_config);
            }
        }

        private static string ValueToString(object val)
        {
            if (val == null)
                return "null";

            // PropertyBag is tested before the general IEnumerable case so that bags show
            // Name=Value pairs instead of bare values.
            if (val as PropertyBag != null)
            {
                int length = 0;
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("{");
                var any = false;
                foreach (Parameter parameter in (PropertyBag)val)
                {
                    // At most ten entries are printed. An eleventh entry makes this append "...",
                    // so twelve ints give "{0, 1, 2, 3, 4, 5, 6, 7, 8, 9, ...}".
                    if (length > 9)
                    {
                        stringBuilder.Append("...");
                        // Clearing any keeps the ", " that comes before "...", so only a list that
                        // ended normally has its trailing separator trimmed.
                        any = false;
                        break;
                    }
                    stringBuilder.Append(parameter.Name);
                    stringBuilder.Append("=");
                    stringBuilder.Append(ValueToString(parameter.Value));
                    stringBuilder.Append(", ");
                    any = true;
                    ++length;
                }
                // Removes the last ", ", so an empty bag prints "{}" and a single entry prints
                // "{a=1}".
                if (any)
                    stringBuilder.Remove(stringBuilder.Length - 2, 2);
                stringBuilder.Append("}");
                return stringBuilder.ToString();
            }
            else if (val as IEnumerable != null && !(val is string))
            {
                int length = 0;
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("{");
                var any = false;
                foreach (object parameter in (IEnumerable)val)
                {
                    if (length > 9)
                    {
                        stringBuilder.Append("...");
                        any = false;
                        break;
                    }
                    stringBuilder.Append(ValueToString(parameter));
                    stringBuilder.Append(", ");
                    any = true;
                    ++length;
                }
                if (any)
                    stringBuilder.Remove(stringBuilder.Length - 2, 2);
                stringBuilder.Append("}");
                return stringBuilder.ToString();
            }

            // Strings reach this line because the branch above excludes them, even though they are
            // enumerable, so they print as text rather than as characters.
            return val.ToString();
        }

        private static string TypeToString(System.Type type)
        {
            // For closed generics, FullName includes the namespace and the assembly-qualified
            // argument list, which is why generic names are cut at the backtick.
            string name1 = type.FullName;
            if (type.IsGenericType)
            {
                StringBuilder stringBuilder = new StringBuilder();
                int length = name1.IndexOf('`');
                if (name1.StartsWith("System."))
                {
                    // Searching backwards from just before the backtick skips dots inside the
                    // argument list. "System.Collections.Generic.List`1[[...]]" first becomes
                    // "List`1[[...]]" and then "List".
                    int startIndex = name1.LastIndexOf('.', length - 1);
                    if (startIndex + 1 < name1.Length)
                        name1 = name1.Substring(startIndex + 1);
                    length = name1.IndexOf('`');
                }
                // Only generics from System lose their namespace; any other generic keeps its full
                // namespace before the '<'.
                stringBuilder.Append(name1.Substring(0, length));
                stringBuilder.Append('<');
                System.Type[] genericArguments = type.GetGenericArguments();
                for (int index = 0; index < genericArguments.Length; ++index)
                {
                    // Arguments are formatted recursively, so a Dictionary of String to List of
                    // Int32 reads "Dictionary<string, List<int>>".
                    stringBuilder.Append(TypeToString(genericArguments[index]));
                    if (index != genericArguments.Length - 1)
                        stringBuilder.Append(", ");
                }
                stringBuilder.Append('>');
                return stringBuilder.ToString();
            }
            if (name1.StartsWith("System."))
            {
                // For non-generic System types only the last segment is kept. "System.Int32"
                // becomes "Int32" and then "int" through the table, while "System.Int32[]" stays
                // "Int32[]" because arrays are not in the table.
                int startIndex = name1.LastIndexOf('.');
                if (startIndex + 1 < name1.Length)
                    name1 = name1.Substring(startIndex + 1);
            }
            string name2;
            if (_csharpLookupTable.TryGetValue(name1, out name2))
                return name2;
            return name1;
        }

        private static ListViewItem ParamToListViewItem(Parameter p)
        {
            // Tag links the row back to its Parameter, and GetItemByParam and OnValueChanged rely
            // on it.
            ListViewItem listViewItem = new ListViewItem(p.Name) { Tag = p };
            listViewItem.SubItems.Add(TypeToString(p.Type));
            listViewItem.SubItems.Add(ValueToString(p.Value));
            // Yellow marks a value changed since the last save, and OnSaved resets it.
            if (p.Modified)
                listViewItem.BackColor = Color.Yellow;
            return listViewItem;
        }

        private static ListViewGroup SectionToListViewGroup(Section s)
        {
            return new ListViewGroup(s.Name) { Tag = s };
        }

        private void AttachToConfiguration(Configuration cfg)
        {
            foreach (Section section in cfg)
            {
                section.ParamAdded += OnParamAdded;
                section.ParamRemoved += OnParamRemoved;
                ListViewGroup listViewGroup = SectionToListViewGroup(section);
                // Each row goes into both its group and the ListView's Items, because adding it to
                // the group's collection alone does not add it to the ListView.
                _lstParameters.Groups.Add(listViewGroup);
                foreach (Parameter parameter in section)
                {
                    parameter.ValueChanged += OnValueChanged;
                    ListViewItem listViewItem = ParamToListViewItem(parameter);
                    listViewGroup.Items.Add(listViewItem);
                    _lstParameters.Items.Add(listViewItem);
                }
            }
            // Only sections added after this point reach OnSectionAdded; the existing ones were
            // loaded above.
            cfg.SectionAdded += OnSectionAdded;
            cfg.SectionRemoved += OnSectionRemoved;
            cfg.Saved += OnSaved;
        }

        private void OnSaved(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                // BeginInvoke queues the same handler on the UI thread and returns at once. The
                // rerun takes the else branch.
                BeginInvoke(new EventHandler(OnSaved), sender, e);
            }
            else
            {
                foreach (ListViewItem listViewItem in _lstParameters.Items)
                    listViewItem.BackColor = _lstParameters.BackColor;
            }
        }

        /// <summary>
        /// Linear search by Tag reference. Returns null when no row shows p.
        /// </summary>
        private ListViewItem GetItemByParam(Parameter p)
        {
            foreach (ListViewItem listViewItem in _lstParameters.Items)
            {
                if (listViewItem.Tag == p)
                    return listViewItem;
            }
            return null;
        }

        private ListViewGroup GetGroupBySection(Section s)
        {
            foreach (ListViewGroup listViewGroup in _lstParameters.Groups)
            {
                if (listViewGroup.Tag == s)
                    return listViewGroup;
            }
            return null;
        }

        private void OnSectionAdded(object sender, SectionEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<SectionEventArgs>(OnSectionAdded), sender, e);
            }
            else
            {
                // Only the group is created here. Rows appear when OnParamAdded reports parameters
                // for this section.
                e.Section.ParamAdded += OnParamAdded;
                e.Section.ParamRemoved += OnParamRemoved;
                ListViewGroup listViewGroup = SectionToListViewGroup(e.Section);
                _lstParameters.Groups.Add(listViewGroup);
            }
        }

        private void OnSectionRemoved(object sender, SectionEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<SectionEventArgs>(OnSectionRemoved), sender, e);
            }
            else
            {
                e.Section.ParamAdded -= OnParamAdded;
                e.Section.ParamRemoved -= OnParamRemoved;
                _lstParameters.Groups.Remove(GetGroupBySection(e.Section));
            }
        }

        private void OnParamAdded(object sender, ParameterEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ParameterEventArgs>(OnParamAdded), sender, e);
            }
            else
            {
                e.Parameter.ValueChanged += OnValueChanged;
                ListViewItem listViewItem = ParamToListViewItem(e.Parameter);
                // sender must be the Section that raised ParamAdded. Its group is found by Tag, so
                // the section must already have a group from AttachToConfiguration or
                // OnSectionAdded.
                GetGroupBySection((Section)sender).Items.Add(listViewItem);
                _lstParameters.Items.Add(listViewItem);
            }
        }

        private void OnParamRemoved(object sender, ParameterEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ParameterEventArgs>(OnParamRemoved), sender, e);
            }
            else
            {
                // ValueChanged is detached first, so a later change to the removed parameter no
                // longer reaches the list.
                e.Parameter.ValueChanged -= OnValueChanged;
                _lstParameters.Items.Remove(GetItemByParam(e.Parameter));
            }
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(OnValueChanged), sender, e);
            }
            else
            {
                Parameter parameter = sender as Parameter;
                // The matching row is found by reference on Tag. SubItems[2] is the value column,
                // after name and type.
                foreach (ListViewItem listViewItem in _lstParameters.Items)
                {
                    if (listViewItem.Tag == parameter)
                    {
                        listViewItem.BackColor = Color.Yellow;
                        listViewItem.SubItems[2].Text = ValueToString(parameter.Value);
                        break;
                    }
                }
            }
        }

        private void DetachFromConfiguration(Configuration cfg)
        {
            foreach (Section section in cfg)
            {
                foreach (Parameter parameter in section)
                {
                    // Handlers come off every parameter and section before the list is cleared, so
                    // the old configuration keeps no references to this control.
                    parameter.ValueChanged -= OnValueChanged;
                }
                section.ParamAdded -= OnParamAdded;
                section.ParamRemoved -= OnParamRemoved;
            }
            cfg.SectionAdded -= OnSectionAdded;
            cfg.SectionRemoved -= OnSectionRemoved;
            cfg.Saved -= OnSaved;
            _lstParameters.Items.Clear();
            _lstParameters.Groups.Clear();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Setting Configuration to null runs DetachFromConfiguration, which drops all event
            // subscriptions before the control is released.
            if (disposing)
                Configuration = null;
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._lstParameters = new System.Windows.Forms.ListView();
            this._colParam = new System.Windows.Forms.ColumnHeader();
            this._colType = new System.Windows.Forms.ColumnHeader();
            this._colValue = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // _lstParameters
            // 
            this._lstParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lstParameters.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._colParam,
            this._colType,
            this._colValue});
            this._lstParameters.FullRowSelect = true;
            this._lstParameters.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._lstParameters.Location = new System.Drawing.Point(3, 3);
            this._lstParameters.Name = "_lstParameters";
            this._lstParameters.Size = new System.Drawing.Size(526, 336);
            this._lstParameters.TabIndex = 0;
            this._lstParameters.UseCompatibleStateImageBehavior = false;
            this._lstParameters.View = System.Windows.Forms.View.Details;
            // 
            // _colParam
            // 
            this._colParam.Text = "Параметр";
            this._colParam.Width = 120;
            // 
            // _colType
            // 
            this._colType.Text = "Тип";
            this._colType.Width = 200;
            // 
            // _colValue
            // 
            this._colValue.Text = "Значение";
            this._colValue.Width = 220;
            // 
            // ConfigurationViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._lstParameters);
            this.Name = "ConfigurationViewer";
            this.Size = new System.Drawing.Size(532, 342);
            this.ResumeLayout(false);
        }
    }
}
