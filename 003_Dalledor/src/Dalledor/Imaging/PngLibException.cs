/*
 * A plain Exception subclass with the standard four constructors, among them the protected one
 * that rebuilds the exception from serialized data.
 */
using System;
using System.Runtime.Serialization;

using Dalledor.Primitives;

namespace Dalledor.Imaging
{
	[Serializable]
	public class PngLibException : Exception
	{
		protected PngLibException ( SerializationInfo info, StreamingContext context ) : base( info, context ) { }

		public PngLibException ( String message, Exception inner ) : base( message, inner ) { }

		public PngLibException ( String message ) : base( message ) { }

		public PngLibException ( ) : base() { }
	}
}
