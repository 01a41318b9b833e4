/*
 * Assembly-level attribute carrying one entity tag string, which AssemblyResourceContentSource
 * applies to every resource of that assembly.
 */
using System;

namespace Dalledor.Http.Content
{
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = false)]
    public sealed class AssemblyResourcesEtagAttribute : Attribute
    {
        public AssemblyResourcesEtagAttribute(string etag)
        {
            Etag = etag;
        }

        public string Etag { get; }
    }
}
