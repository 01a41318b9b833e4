namespace Dalledor.Http.Html
{
	using System.IO;

	/// <summary>
	/// Navigation bar builder.
	/// </summary>
	public interface INavBarBuilder
	{
		/// <summary>
		/// Builds nav bar.
		/// </summary>
		/// <param name="relativeUri">Selected nav bar entry relative URI.</param>
		/// <param name="textWriter">Text writer.</param>
		void Build(string relativeUri, TextWriter textWriter);
	}
}
