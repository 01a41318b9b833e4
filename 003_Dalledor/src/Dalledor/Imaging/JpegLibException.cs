/*
 * A plain Exception subclass with the standard four constructors, including the protected
 * serialization one.
 */
using System;
using System.Runtime.Serialization;

using Dalledor.Primitives;

namespace Dalledor.Imaging
{
	[Serializable]
	public class JpegLibException : Exception
	{
		protected JpegLibException ( SerializationInfo info, StreamingContext context ) : base( info, context ) { }

		public JpegLibException ( String message, Exception inner ) : base( message, inner ) { }

		public JpegLibException ( String message ) : base( message ) { }

		public JpegLibException ( ) : base() { }
	}
}
