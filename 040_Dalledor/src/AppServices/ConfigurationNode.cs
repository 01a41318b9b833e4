/*
 * Arranges configuration sections into a tree keyed by the parts of each section's name, then runs
 * defaults, loading and saving over that tree. BuildTree walks or creates one node for each
 * leading name part and attaches the configuration to the node for the last part, so intermediate
 * nodes may carry no configuration. Load and Save recurse through Children in insertion order and
 * map each child node to a child object of the storage, named after the node. A node's own
 * configuration reads and writes the same storage object that holds its children.
 */
using System;
using System.Collections.Generic;
using Dalledor.Diagnostics.Logs;
using Dalledor.Storage;

namespace Dalledor.AppServices
{
    internal class ConfigurationNode
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(ConfigurationNode));

        /// <summary>
        /// Finds a child's node by name; it is kept in step with _nodes, which keeps the children
        /// in the order they were added.
        /// </summary>
        private readonly Dictionary<string, ConfigurationNode> _lookup;
        private readonly List<ConfigurationNode> _nodes;

        public static ConfigurationNode CreateRoot()
        {
            return new ConfigurationNode(null, string.Empty);
        }

        public static ConfigurationNode BuildTree(IEnumerable<ISerializableConfiguration> configurations)
        {
            Verify.Argument.IsNotNull(configurations, nameof(configurations));

            var root = CreateRoot();
            foreach (var configuration in configurations)
                if (configuration != null)
                {
                    // Example: a configuration whose name parts are ["View", "Colors"] walks from
                    // root to "View", creating it if absent, and then gets a node "Colors" under
                    // it at Level 2.
                    var node = root;
                    var name = configuration.Name.Parts;
                    for (var i = 0; i < name.Count - 1; i++)
                        node = node.GetOrCreateChild(name[i]);
                    node.CreateChild(configuration);
                }
            return root;
        }

        public ConfigurationNode(ConfigurationNode parent, string name, ISerializableConfiguration configuration = null)
        {
            _lookup = new Dictionary<string, ConfigurationNode>();
            _nodes = new List<ConfigurationNode>();

            Parent = parent;
            Level = parent != null ? parent.Level + 1 : 0;
            Name = name;
            Configuration = configuration;
        }

        [CanBeNull]
        public ConfigurationNode Parent { get; }

        public int Level { get; }

        [NotNull]
        public string Name { get; }

        public bool IsRoot => Parent == null;

        public bool HasChildren => _nodes.Count != 0;

        [NotNull]
        public IReadOnlyList<ConfigurationNode> Children => _nodes;

        [CanBeNull]
        public ISerializableConfiguration Configuration { get; private set; }

        /// <summary>
        /// Intermediate nodes are created without a configuration; a later configuration with that
        /// full name can still fill one in through CreateChild.
        /// </summary>
        private ConfigurationNode GetOrCreateChild(string name)
        {
            if (!_lookup.TryGetValue(name, out var node))
            {
                node = new ConfigurationNode(this, name);
                _nodes.Add(node);
                _lookup.Add(name, node);
            }
            return node;
        }

        private ConfigurationNode CreateChild(ISerializableConfiguration configuration)
        {
            var name = configuration.Name.Parts[configuration.Name.Parts.Count - 1];
            // A node created earlier as an intermediate step takes its configuration here, while
            // registering two configurations with the same full name throws ArgumentException.
            if (_lookup.TryGetValue(name, out var node))
            {
                if (node.Configuration != null)
                    throw new ArgumentException($"Configuration @{configuration.Name.FullName} is already registered.", nameof(configuration));
                node.Configuration = configuration;
            }
            else
            {
                node = new ConfigurationNode(this, name, configuration);
                _lookup.Add(name, node);
                _nodes.Add(node);
            }
            return node;
        }

        /// <summary>
        /// Returns false instead of throwing when SetDefaults fails with a non-critical exception,
        /// so one broken section doesn't stop the rest; critical exceptions still propagate. Load
        /// passes log as false and writes one combined message itself.
        /// </summary>
        private static bool SetDefaultsSafe(ISerializableConfiguration configuration, bool log = true)
        {
            try
            {
                configuration.SetDefaults();
            }
            catch (Exception exception) when (!exception.IsCritical())
            {
                if (log)
                    Log.Error($"Configuration: failed to load defaults for section '{configuration.Name.FullName}'.", exception);
                return false;
            }
            return true;
        }

        public void SetDefaults()
        {
            // Children get their defaults before this node's own configuration.
            if (HasChildren)
                foreach (var child in Children)
                    child.SetDefaults();

            if (Configuration != null)
                SetDefaultsSafe(Configuration);
        }

        public void Load([NotNull] IObjectStorageReader reader)
        {
            Verify.Argument.IsNotNull(reader, nameof(reader));

            if (HasChildren)
                foreach (var child in Children)
                {
                    // A child with no matching storage object gets defaults for its whole subtree
                    // instead of being loaded.
                    var childStorage = reader.TryGetChildStorage(child.Name);
                    if (childStorage != null)
                        child.Load(childStorage);
                    else
                        child.SetDefaults();
                }

            if (Configuration != null)
            {
                // On a non-critical load failure the section falls back to defaults, and the log
                // message says whether that fallback worked too.
                try
                {
                    Configuration.Load(reader);
                }
                catch (Exception exception) when (!exception.IsCritical())
                {
                    if (SetDefaultsSafe(Configuration, false))
                        Log.Error($"Configuration: failed to load section '{Configuration.Name.FullName}', defaults loaded.", exception);
                    else
                        Log.Error($"Configuration: failed to load section '{Configuration.Name.FullName}', defaults also failed to load.", exception);
                }
            }
        }

        public void Save([NotNull] IObjectStorageWriter writer)
        {
            Verify.Argument.IsNotNull(writer, nameof(writer));

            if (HasChildren)
                foreach (var child in Children)
                {
                    // Each child is written into its own child object; the finally block closes it
                    // with EndChildObject even when the child's save throws.
                    var w = writer.BeginChildObject(child.Name);
                    try
                    {
                        child.Save(w);
                    }
                    finally
                    {
                        writer.EndChildObject(w);
                    }
                }

            // Written after the children, into the same writer that holds their child objects.
            Configuration?.Save(writer);
        }
    }
}
