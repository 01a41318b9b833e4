using System;

namespace Dalledor.Systems.Config
{
	/// <summary>
	/// A named section of a <see cref="Configuration"/>: a set of parameters whose changes mark the
	/// configuration as modified and trigger its save check.
	/// </summary>
	public sealed class Section : BaseParameterProvider
	{
		/// <summary>
		/// Initializes a new section of <paramref name="configuration"/>.
		/// </summary>
		/// <param name="configuration">The configuration that owns the section.</param>
		/// <param name="name">The section name.</param>
		public Section(Configuration configuration, string name) : base(configuration, true)
		{
			Verify.Argument.IsNotNull(name, "name");

			Name = name;
		}

		/// <summary>
		/// Gets the section name.
		/// </summary>
		public string Name { get; }

		/// <inheritdoc />
		public override string ToString() => Name;
	}
}
