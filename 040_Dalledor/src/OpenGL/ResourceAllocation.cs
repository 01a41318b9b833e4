namespace Dalledor.OpenGL
{
	/// <summary>
	/// When a <see cref="Resource{T}"/> frees what it allocated.
	/// </summary>
	public enum ResourceAllocation
	{
		/// <summary>Allocated for the first reference, freed when the last reference is released.</summary>
		Demand,
		/// <summary>Allocated for the first reference, kept until the resource is disposed.</summary>
		Lazy,
		/// <summary>Shared by every user of a render context: allocated once, kept until the resource is disposed.</summary>
		Share,
	}
}
