using System.Text;

namespace Dalledor.XmlUtlity
{
    /// <summary>
    /// Represents a state change detected by an <see cref="XmlDiff"/> utility.
    /// </summary>
    public class XmlDiffChange
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XmlDiffChange"/> class.
        /// </summary>
        /// <param name="objectType">The type of object changed.</param>
        /// <param name="objectName">The full name of the changed object.</param>
        /// <param name="changeType">The change type.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        public XmlDiffChange(XmlObjectType objectType, string objectName, XmlDiffChangeType changeType, string oldValue, string newValue)
        {
            ObjectType = objectType;
            ObjectName = objectName;
            ChangeType = changeType;
            OldValue   = oldValue;
            NewValue   = newValue;
        }

        /// <summary>
        /// Gets the full name of the changed XML object.
        /// </summary>
        public string ObjectName { get; }

        /// <summary>
        /// Gets the type of XML object changed.
        /// </summary>
        public XmlObjectType ObjectType { get; }

        /// <summary>
        /// Gets the change type.
        /// </summary>
        public XmlDiffChangeType ChangeType { get; }

        /// <summary>
        /// Gets the old value if the attribute was changed that was replaced.
        /// </summary>
        public string OldValue { get; }

        /// <summary>
        /// Gets the new value if the attribute was changed that was assigned.
        /// </summary>
        public string NewValue { get; }

        /// <summary>
        /// Returns a <see cref="string"/> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="string"/> that represents this instance.</returns>
        public override string ToString()
        {
            // The first character marks the kind: '+' added, '-' removed, ' ' changed, e.g. "
            // root.id: 1 => 2".
            StringBuilder builder = new StringBuilder();
            switch (ChangeType)
            {
                case XmlDiffChangeType.Added:
                    builder.Append('+');
                    builder.Append(ObjectName);
                    // Element changes carry no values, so only attributes print a value.
                    if (ObjectType == XmlObjectType.Attribute && NewValue != null)
                    {
                        builder.Append(": ");
                        builder.Append(NewValue);
                    }
                    break;
                case XmlDiffChangeType.Removed:
                    builder.Append('-');
                    builder.Append(ObjectName);
                    if (ObjectType == XmlObjectType.Attribute && OldValue != null)
                    {
                        builder.Append(": ");
                        builder.Append(OldValue);
                    }
                    break;
                case XmlDiffChangeType.Changed:
                    builder.Append(' ');
                    builder.Append(ObjectName);
                    // A change here has both values set by XmlDiff; a null value appends nothing.
                    if (ObjectType == XmlObjectType.Attribute)
                    {
                        builder.Append(": ");
                        builder.Append(OldValue);
                        builder.Append(" => ");
                        builder.Append(NewValue);
                    }
                    break;
            }
            return builder.ToString();
        }
    }
}
