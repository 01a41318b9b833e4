/*
 * Defines ModuleInitializerAttribute, which the C# compiler recognizes by name to run a marked
 * static method when the module loads.
 */
using System;

namespace System.Runtime.CompilerServices {
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    internal sealed class ModuleInitializerAttribute : Attribute {
        public ModuleInitializerAttribute() { }
    }
}
