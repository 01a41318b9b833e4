using System;

namespace Dalledor.Systems.Config
{
	///<summary>
	///</summary>
	public sealed class SectionEventArgs : EventArgs
	{
		///<summary>
		///</summary>
		///<param name="section"></param>
		public SectionEventArgs(Section section)
		{
			// Stored as given; null is not rejected.
			Section = section;
		}

		///<summary>
		///</summary>
		public Section Section { get; }
	}
}
