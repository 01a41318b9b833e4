using System;

namespace Dalledor.Systems.Config
{
	///<summary>
	///</summary>
	public sealed class ParameterEventArgs : EventArgs
	{
		///<summary>
		///</summary>
		///<param name="param"></param>
		public ParameterEventArgs(Parameter param)
		{
			// Stored as given; null is not rejected.
			Parameter = param;
		}

		///<summary>
		///</summary>
		public Parameter Parameter { get; }
	}
}
