namespace Dalledor.Http.Content
{
	/// <summary>
	/// Defines cached content type.
	/// </summary>
	public enum ContentCacheType
	{
		/// <summary>
		/// Permanently cached content. Can never be flushed from the cache.
		/// </summary>
		Permanent,
		/// <summary>
		/// Lazily flushed cached content. Can be flushed from the cache by client request.
		/// </summary>
		Lazy,
		/// <summary>
		/// Garbage collected cached content. Can be flushed by the garbage collector if memory consumption is too high.
		/// </summary>
		GC,
	}
}
