using System;
using System.Linq;
using System.Text;
using System.Xml;

namespace Dalledor.Systems.Config
{
    /// <summary>
    /// Serialization context that reads and writes one configuration value as one XML node. The
    /// node may be detached from the document until a parent context appends it in EndWrite.
    /// </summary>
    public sealed class XMLSerializationContext: SerializationContext
    {
        private const string TYPE_STRING = "Type";
        private const string VALUE_STRING = "Value";

        /// <summary>
        /// WriteType starts as true in every constructor, so EndWrite writes the Type attribute
        /// unless the caller turns this off.
        /// </summary>
        public XMLSerializationContext(Configuration configuration, Type type, XmlDocument document, XmlNode node)
            : base(configuration, type)
        {
            XmlDocument = document;
            XmlNode = node;
            WriteType = true;
        }

        /// <summary>
        /// Resolves the type from its stored string form before the base constructor runs, using
        /// the same helper that reading the Type attribute uses.
        /// </summary>
        public XMLSerializationContext(Configuration configuration, string type, XmlDocument document, XmlNode node)
            : base(configuration, XMLFileStorage.GetTypeFromString(type))
        {
            XmlDocument = document;
            XmlNode = node;
            WriteType = true;
        }

        /// <summary>
        /// Used when reading. The node must already carry a Type attribute, because the base
        /// constructor needs the resolved type before this constructor body runs.
        /// </summary>
        public XMLSerializationContext(Configuration configuration, XmlDocument document, XmlNode node)
            : base(configuration, TypeFromNode(node))
        {
            XmlDocument = document;
            XmlNode = node;
            WriteType = true;
        }

        public XmlDocument XmlDocument
        {
            get;
        }

        public XmlNode XmlNode
        {
            get;
            set;
        }

        //Indicates whether type information should be automatically stored/loaded from the supplied XML node.
        public bool WriteType
        {
            get;
            set;
        }

        //Getting type from  specified node by reading it's TYPE_STRING attrubute
        private static System.Type TypeFromNode(XmlNode node)
        {
            // The attribute indexer returns null when the attribute is absent, so a node without a
            // Type attribute fails here with a null reference rather than an
            // XMLDeserializationException.
            return XMLFileStorage.GetTypeFromString(node.Attributes[TYPE_STRING].Value);
        }

        //It makes the string to be generic
        private static string UnwrapGenericTypeString(string str)
        {
            //Find the first generic '<' token.
            var first = str.IndexOf('<');
            var last = str.IndexOf('>');

            var strBuilder = new StringBuilder();

            strBuilder.Append(str, 0, first);

            strBuilder.Append("`[");

            strBuilder.Append("]");

            return first.ToString();
        }

        //Saves type to XML image
        private void TypeToNode(string attrName, Type type)
        {
            // Generic types get no attribute at all, so a reader must not expect attrName on nodes
            // written for generic types.
            if (!type.IsGenericType)
                StoreValueInAttribute(attrName, XMLFileStorage.WrapTypeName(type));
        }

        #region Context Modification Methods

        //If you want to store a serializable object you should firstly create a context for this object.
        //You must create such a context for your object by calling the following method. This method 
        //creates XML element inside the current node with a specified name and also creates XML document.
        /*after creating such a context you should serialize the parameters of your object by using 
         * parameters StoreValueInAttribute (single value) StoreValueInChildNodeAttribute (for arrays)
         * after serializing all parameters of the object you should invoke EndWrite method in order
         * to attach created xml document to XML document*/
        internal XMLSerializationContext BeginWrite(Type type, string nodeName, bool writeType)
        {
            // EncodeName escapes characters that are not allowed in XML names, so parameter names
            // such as "My Value" still give a valid element. The element is created but not
            // attached; it becomes part of the tree only when EndWrite is called on this parent
            // context.
            XmlElement node = XmlDocument.CreateElement(XmlConvert.EncodeName(nodeName));

            // The child shares this context's document, so nodes created through it can later be
            // appended under XmlNode without an import step.
            return new XMLSerializationContext(Configuration, type, XmlDocument, node) { WriteType = writeType };
        }

        //If you want to store a serializable object you should firstly create a context for this object.
        //You must create such a context for your object by calling the following method. This method 
        //creates XML element inside the current node with a specified name and also creates XML document.
        /*after creating such a context you should serialize the parameters of your object by using 
         * parameters StoreValueInAttribute (single value) StoreValueInChildNodeAttribute (for arrays)
         * after serializing all parameters of the object you should invoke EndWrite method in order
         * to attach created xml document to XML document*/
        internal XMLSerializationContext BeginWrite(Type type, string nodeName)
        {
            return BeginWrite(type, nodeName, true);
        }

        //If you want to store a serializable object you should firstly create a context for this object.
        //You must create such a context for your object by calling the following method. This method 
        //creates XML element inside the current node with a specified name and also creates XML document.
        /*after creating such a context you should serialize the parameters of your object by using 
         * parameters StoreValueInAttribute (single value) StoreValueInChildNodeAttribute (for arrays)
         * after serializing all parameters of the object you should invoke EndWrite method in order
         * to attach created xml document to XML document*/
        internal XMLSerializationContext BeginWrite(string type, string nodeName, bool writeType)
        {
            // Same as the Type overload, but the type string is stored as given through the string
            // constructor.
            XmlElement node = XmlDocument.CreateElement(XmlConvert.EncodeName(nodeName));

            return new XMLSerializationContext(Configuration, type, XmlDocument, node) { WriteType = writeType };
        }

        //If you want to store a serializable object you should firstly create a context for this object.
        //You must create such a context for your object by calling the following method. This method 
        //creates XML element inside the current node with a specified name and also creates XML document.
        /*after creating such a context you should serialize the parameters of your object by using 
         * parameters StoreValueInAttribute (single value) StoreValueInChildNodeAttribute (for arrays)
         * after serializing all parameters of the object you should invoke EndWrite method in order
         * to attach created xml document to XML document*/
        internal XMLSerializationContext BeginWrite(string type, string nodeName)
        {
            return BeginWrite(type, nodeName, true);
        }

        /// <summary>
        /// Attaches a child context created by BeginWrite. Each call appends the child again, so
        /// one child context should be ended once.
        /// </summary>
        internal void EndWrite(XMLSerializationContext context)
        {
            //We write the type here to ensure that it will not somehow get overwritten by the internals of the object.
            if (context.WriteType)
                context.StoreTypeInfo();
            // Appending happens after the child's Type attribute is stored.
            XmlNode.AppendChild(context.XmlNode);
        }

        //This method allows you to find out whether xml description of the serialized parameter has such an attribute
        internal bool HasAttribute(string attributeName)
        {
            // Returns false, without throwing, when the attribute is absent.
            return XmlNode.Attributes[attributeName] != null;
        }

        //This method allows you to find out whether xml description of the serialized parameter has such a 
        //child xml element with the specified name
        internal bool HasChild(string childName)
        {
            // Checks only for a direct child element with exactly this name. Names written through
            // BeginWrite were passed through EncodeName, so look them up by their encoded form.
            return XmlNode[childName] != null;
        }

        internal void StoreTypeInfo(string attributeName, Type type)
        {
            // Stores the type in its wrapped string form, which GetTypeFromString reads back when
            // loading.
            StoreValueInAttribute(attributeName, XMLFileStorage.WrapTypeName(type));
        }

        internal void StoreTypeInfo(string attributeName, string type)
        {
            StoreValueInAttribute(attributeName, type);
        }

        internal void StoreTypeInfo(string type)
        {
            StoreValueInAttribute(TYPE_STRING, type);
        }

        internal void StoreTypeInfo()
        {
            StoreValueInAttribute(TYPE_STRING, XMLFileStorage.WrapTypeName(Type));
        }

        //With the help of this method you can store single value in XML attribute with the specified name for xml
        //defenition of the serializable parameter
        internal void StoreValueInAttribute(string value)
        {
            StoreValueInAttribute(VALUE_STRING, value);
        }

        //With the help of this method you can store single value in XML attribute with the specified name for xml
        //defenition of the serializable parameter
        internal void StoreValueInAttribute(string name, string value)
        {
            // The attribute is created from the node's owner document, because XML attributes
            // cannot be moved between documents. Appending an attribute whose name is already
            // present replaces the old attribute, so the last value stored under a name wins.
            XmlAttribute attr = XmlNode.OwnerDocument.CreateAttribute(name);
            attr.Value = value;
            XmlNode.Attributes.Append(attr);
        }

        //With the help of this method you can load single value from XML attribute with the specified name from
        //xml defenition of the serializable parameter
        internal string LoadValueFromAttribute(string name)
        {
            // A missing attribute becomes an XMLDeserializationException that names both the node
            // and the attribute, not a null return.
            var xmlAttribute = XmlNode.Attributes[name];
            if (xmlAttribute == null)
                throw new XMLDeserializationException(string.Format("Node '{0}' is missing XML attribute '{1}'", XmlNode, name));

            return xmlAttribute.Value;
        }

        //With the help of this method you can load single value of string type from XML attribute from
        //xml defenition of the serializable parameter
        internal string LoadValueFromAttribute()
        {
            return LoadValueFromAttribute(VALUE_STRING);
        }

        //With the help of this method you can store single value as an attribute of the child xml node 
        //with the specified name. Unlike StoreValueInAttribute this method creates a child node for the xml node of
        //the serializable parameter and creates an attribute with the specified name for this creaed child xml node
        internal void StoreValueInChildNodeAttribute(string childNodeName, string attributeName, string value)
        {
            // Unlike BeginWrite, the child name is not passed through EncodeName, so it must
            // already be a valid XML name. Every call adds a new child, so storing twice under one
            // name gives two siblings.
            XmlElement node = XmlDocument.CreateElement(childNodeName);
            XmlAttribute attr = XmlDocument.CreateAttribute(attributeName);
            attr.Value = value;
            node.Attributes.Append(attr);

            XmlNode.AppendChild(node);
        }

        //With the help of this method you can store single value as an attribute of the child xml node 
        //with the specified name. Unlike StoreValueInAttribute this method creates a child node for the xml node of
        //the serializable parameter and creates an attribute with the specified name for this creaed child xml node
        internal void StoreValueInChildNodeAttribute(string childNodeName, string value)
        {
            StoreValueInChildNodeAttribute(childNodeName, VALUE_STRING, value);
        }

        //With the help of this method you can get value of an attributept of the child xml node 
        //with the specified name and the attribute with the specified name that is stored in xml
        //serialized data of a config parameter
        internal string LoadValueFromChildAttribute(string childNodeName, string attributeName)
        {
            // The element indexer returns only the first direct child with this name. Of several
            // siblings written under one name, only the first is read back.
            var node = XmlNode[childNodeName];
            if (node == null)
                throw new XMLDeserializationException(string.Format("Node '{0}' is missing XML child node '{1}'", XmlNode, childNodeName));

            // Checked separately so the error says whether the child node or its attribute is
            // missing.
            var xmlAttribute = node.Attributes[attributeName];
            if (xmlAttribute == null)
                throw new XMLDeserializationException(string.Format("Node '{0}' is missing XML attribute '{1}'", node, attributeName));

            return xmlAttribute.Value;
        }

        //With the help of this method you can get value of an attributept of the child xml node 
        //with the specified name and the attribute with the VALUE_NAME name that is stored in xml
        //serialized data of a config parameter
        internal string LoadValueFromChildAttribute(string childNodeName)
        {
            return LoadValueFromChildAttribute(childNodeName, VALUE_STRING);
        }
        #endregion
    }
}
