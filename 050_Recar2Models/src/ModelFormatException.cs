/*
 * Signals a malformed or missing model description or resource. It offers the usual exception
 * constructors, including the serialization one that [Serializable] exceptions use.
 */
using System;
using System.Runtime.Serialization;

namespace Recar2.Models
{
	[Serializable]
	public class ModelFormatException : Exception
	{
		public ModelFormatException()
		{
		}

		public ModelFormatException(String message)
			: base(message)
		{
		}

		public ModelFormatException(String message, Exception inner)
			: base(message, inner)
		{
		}

		protected ModelFormatException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
