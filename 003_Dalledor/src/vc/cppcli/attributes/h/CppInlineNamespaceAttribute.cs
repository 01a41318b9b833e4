/*
 * An assembly-level attribute that may be applied repeatedly; its constructor discards the given
 * name.
 */
using System;

namespace vc.cppcli.attributes.h
{
	[AttributeUsage( AttributeTargets.Assembly, AllowMultiple = true )]
	internal class CppInlineNamespaceAttribute : Attribute
	{
		public CppInlineNamespaceAttribute( string namespaceName )
		{
		}
	}
}
