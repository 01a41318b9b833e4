namespace Dalledor.Http
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;

	using Dalledor.Http.Content;
	using Dalledor.Http.Html;

	/// <summary>
	/// HTTP service builder interface.
	/// </summary>
	public interface IHttpServiceBuilder
	{
		/// <summary>
		/// Registers nav bar entry.
		/// </summary>
		/// <param name="entry">Nav bar entry.</param>
		/// <param name="order">Nav bar entry order.</param>
		/// <returns>This builder.</returns>
		IHttpServiceBuilder RegisterNavBarEntry(NavigationEntry entry, Int32 order = Int32.MaxValue);
		/// <summary>
		/// Registers global CSS.
		/// </summary>
		/// <param name="relativeUri">CSS relative URI.</param>
		/// <param name="order">CSS order.</param>
		/// <returns>This builder.</returns>
		IHttpServiceBuilder RegisterGlobalCss(String relativeUri, Int32 order);
		/// <summary>
		/// Registers global script.
		/// </summary>
		/// <param name="relativeUri">Script relative URI.</param>
		/// <param name="order">Script order.</param>
		/// <returns>This builder.</returns>
		IHttpServiceBuilder RegisterGlobalScript(String relativeUri, Int32 order);
		/// <summary>
		/// Registers HTTP handler for relative URI.
		/// </summary>
		/// <typeparam name="T">HTTP handler type.</typeparam>
		/// <param name="uri">Relative URI.</param>
		/// <returns>Builder.</returns>
		IHttpServiceBuilder RegisterHttpHandler<T>(String uri) where T : IHttpRequestHandler;
		/// <summary>
		/// Registers single navigation entry mapped to HTML page.
		/// </summary>
		/// <typeparam name="T">Request hanlder type.</typeparam>
		/// <param name="entry">Navigation entry.</param>
		/// <param name="order">Entry order.</param>
		/// <returns>This builder.</returns>
		IHttpServiceBuilder RegisterPage<T>(NavigationEntry entry, Int32 order = Int32.MaxValue) where T : IHttpRequestHandler;
		/// <summary>
		/// Registers navigation entries mapped to HTML pages.
		/// </summary>
		/// <typeparam name="T">Request handler type.</typeparam>
		/// <param name="entries">Entries.</param>
		/// <returns>This builder.</returns>
		IHttpServiceBuilder RegisterPages<T>(List<NavigationEntry> entries) where T : IHttpRequestHandler;
		/// <summary>
		/// Registers navigation entries mapped to HTML pages.
		/// </summary>
		/// <typeparam name="T">Request handler type.</typeparam>
		/// <param name="entries">Entries.</param>
		/// <param name="order">Entries order.</param>
		/// <returns>This builder.</returns>
		IHttpServiceBuilder RegisterPages<T>(List<NavigationEntry> entries, Int32 order) where T : IHttpRequestHandler;
		/// <summary>
		/// Sets default HTTP request handler.
		/// </summary>
		/// <typeparam name="T">HTTP request handler type.</typeparam>
		/// <returns>This builder.</returns>
		IHttpServiceBuilder RegisterDefaultHandler<T>() where T : IHttpRequestHandler;

		/// <summary>
		/// Begins mapping resources from assembly.
		/// </summary>
		/// <param name="resourcesAssembly">Resources assembly.
		/// If <c>NULL</c>, assembly of debug configuration is used.</param>
		/// <param name="resourcesRoot">Resources root namespace.
		/// If <c>NULL</c>, root namespace is set to concatenation of namespace of the the builder type and <c>Resources</c>.</param>
		/// <param name="configuration">Mapping configuration.</param>
		/// <returns>Resource mapper.</returns>
		IResourceMapper AssemblyResources(Assembly resourcesAssembly = null, String resourcesRoot = null, ContentMappingConfiguration configuration = null);
		/// <summary>
		/// Begins mapping static files.
		/// </summary>
		/// <param name="rootDirectory">Root directory path.
		/// If <c>NULL</c>, current application directory is used.</param>
		/// <param name="configuration">Mapping configuration.</param>
		/// <returns>File mapper.</returns>
		IFileMapper Files(String rootDirectory = null, ContentMappingConfiguration configuration = null);
		/// <summary>
		/// Begins mapping static resources bundle.
		/// </summary>
		/// <param name="configuration">Mapping configuration.</param>
		/// <returns>Bundle mapper.</returns>
		IBundleMapper Bundle(ContentMappingConfiguration configuration = null);
	}
}
