namespace Dalledor.Http.Html
{
	/// <summary>
	/// HTML end element style.
	/// </summary>
	public enum HtmlEndElementStyle
	{
		/// <summary>
		/// Default writing style. Equal to PartialIfNoContent for all basic elements.
		/// </summary>
		Default,
		/// <summary>
		/// Full element writing, i.e. WriteStartElement + WriteContent + WriteEndElement. 
		/// </summary>
		Full,
		/// <summary>
		/// WriteStartElement + WriteContent if content is not null + WriteEndElement if content is not null.
		/// </summary>
		PartialIfNoContent,
		/// <summary>
		/// WriteStartElement only. No end element and no content are written.
		/// </summary>
		None,
	}
}
