using System;

namespace Dalledor.NeuroNet
{
	/// <summary>
	/// Флаги создания нейронной сети.
	/// </summary>
	[Flags]
	public enum NeuroNetCreationFlags : int
	{
		None = 0,
		/// <summary>
		/// Flag values are single bits. Any further flag must take 2, 4 and so on, so combinations
		/// stay distinct.
		/// </summary>
		ForceNoSSE2 = 1,
	}
}
