/*
 * Holds one XML difference: the node kind, its path-style name, whether it was added, removed or
 * changed, and its old and new text. ToString renders it as a single diff-style line starting with
 * +, - or a space.
 */
using System;
using System.Linq;
using System.Text;
using Dalledor.XmlUtlity;

namespace Dalledor.XmlUtility
{
    public class XmlDiffChange
    {
        public XmlDiffChange(XmlObjectType objectType, string objectName, XmlDiffChangeType changeType, string oldValue, string newValue)
        {
            ObjectType = objectType;
            ObjectName = objectName;
            ChangeType = changeType;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public string ObjectName { get; }

        public XmlObjectType ObjectType { get; }

        public XmlDiffChangeType ChangeType { get; }

        public string OldValue { get; }

        public string NewValue { get; }

        public override string ToString()
        {
            var builder = new StringBuilder();
            switch (ChangeType)
            {
                case XmlDiffChangeType.Added:
                    builder.Append('+');
                    builder.Append(ObjectName);
                    // Values appear only for attributes, so an added element prints as +root->item
                    // while an attribute prints as +root->item.id: 7.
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
                    // A leading space keeps changed names in the same column as names after + or
                    // -.
                    builder.Append(' ');
					builder.Append(ObjectName);
					// Both values are printed, and a null adds nothing, giving for example "
					// root.id: 1 => 2".
					if (ObjectType == XmlObjectType.Attribute)
                    {
                        builder.Append(": ");
                        builder.Append(OldValue);
                        builder.Append(" => ");
                        builder.Append(NewValue);
                    }
                    break;
            }
            // Any ChangeType outside the three handled cases produces an empty string.
            return builder.ToString();
        }
    }
}
