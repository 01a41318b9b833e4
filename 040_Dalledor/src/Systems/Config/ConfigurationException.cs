using System;
using System.Runtime.Serialization;

namespace Dalledor.Systems.Config
{
	///<summary>
	///</summary>
	[Serializable]
	public class ConfigurationException : Exception
	{
		///<summary>
		///</summary>
		public ConfigurationException() 
		{ }
		///<summary>
		///</summary>
		///<param name="message"></param>
		public ConfigurationException(String message) : base(message) 
		{ }
		///<summary>
		///</summary>
		///<param name="message"></param>
		///<param name="inner"></param>
		public ConfigurationException( String message, Exception inner) : base(message, inner) 
		{ }
		///<summary>
		///</summary>
		///<param name="info"></param>
		///<param name="context"></param>
		protected ConfigurationException(SerializationInfo info, StreamingContext context) : base(info, context) 
		{ }
	}
}
