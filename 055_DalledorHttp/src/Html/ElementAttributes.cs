/*
 * A string-keyed dictionary of object values that is marked serializable, with the protected
 * constructor the binary serialization pattern needs to rebuild an instance from stored data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dalledor.Http.Html
{
    [Serializable]
    public class ElementAttributes : Dictionary<string, object>
    {
        public ElementAttributes()
        {
        }

        protected ElementAttributes(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
