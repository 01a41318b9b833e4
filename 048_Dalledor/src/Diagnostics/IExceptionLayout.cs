/*
 * Turns an exception, title, text, timestamp and assemblies info into one string.
 */
using System;

namespace Dalledor.Diagnostics
{
	public interface IExceptionLayout
	{
		string Render(Exception exc, string title, string text, DateTimeOffset timestamp, string assembliesInfo);
	}
}
