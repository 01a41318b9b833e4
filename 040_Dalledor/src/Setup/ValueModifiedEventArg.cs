/*
 * EventArgs subclass with no members of its own; it carries no data.
 */
using System;

namespace Dalledor.Setup
{
    public class ValueModifiedEventArg : EventArgs
    {
        public ValueModifiedEventArg()
        {
        }
    }
}
