/*
 * Data-less marker attribute that can be applied only to properties.
 */
using System;

namespace Dalledor
{
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class RazorLayoutAttribute : Attribute
    {
    }
}
