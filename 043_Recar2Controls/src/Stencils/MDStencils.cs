/*
 * Registers seven factories under string keys. Each factory builds new MdStencilParameters with a
 * flag type and a segment list, and returns a new MdStencilImpl. The first four use the
 * coat-of-arms flag type and the last three use the flag type. The layouts differ only in segment
 * count, type and length.
 */
using Dalledor;

// ReSharper disable once CheckNamespace
namespace Recar2.Controls.Stencils;

internal static class MdStencils
{
	public static void Register(IStencilsRepositoryBuilder builder)
	{
		// A null builder is rejected before anything is registered.
		Verify.Argument.IsNotNull(builder);

		builder.RegisterStencil(() =>
			{
				// The segment lengths add up to the plate's length, here 2 + 2 + 3 = 7 characters.
				var parameters = new MdStencilParameters
				{
					FlagType = MdFlagType.IsMdCoatOfArms,
					Segments = new[]
					{
						new PlateSegment(2, 'X'),
						new PlateSegment(2, 'X'),
						new PlateSegment(3, '9'),
					},
				};

				return new MdStencilImpl(parameters);
			},
			"MD_N01_aaaa000");

		builder.RegisterStencil(() =>
			{
				// Letters and digits switch order here, so a digit run sits between two letter
				// runs.
				var parameters = new MdStencilParameters
				{
					FlagType = MdFlagType.IsMdCoatOfArms,
					Segments = new[]
					{
						new PlateSegment(1, 'X'),
						new PlateSegment(3, '9'),
						new PlateSegment(2, 'X'),
					},
				};

				return new MdStencilImpl(parameters);
			},
			"MD_N02_a000aa");

		builder.RegisterStencil(() =>
			{
				var parameters = new MdStencilParameters
				{
					FlagType = MdFlagType.IsMdCoatOfArms,
					Segments = new[]
					{
						new PlateSegment(1, 'X'),
						new PlateSegment(2, 'X'),
						new PlateSegment(3, '9'),
					},
				};

				return new MdStencilImpl(parameters);
			},
			"MD_N03_aaa000");

		builder.RegisterStencil(() =>
			{
				var parameters = new MdStencilParameters
				{
					FlagType = MdFlagType.IsMdCoatOfArms,
					Segments = new[]
					{
						new PlateSegment(1, 'X'),
						new PlateSegment(2, 'X'),
						new PlateSegment(2, '9'),
					},
				};

				return new MdStencilImpl(parameters);
			},
			"MD_N04_aaa00");

		// From here on the flag type changes, and each layout has only two segments, a letter run
		// then a digit run.
		builder.RegisterStencil(() =>
			{
				var parameters = new MdStencilParameters
				{
					FlagType = MdFlagType.IsMdFlag,
					Segments = new[]
					{
						new PlateSegment(3, 'X'),
						new PlateSegment(3, '9'),
					},
				};

				return new MdStencilImpl(parameters);
			},
			"MD_N05_aaa000");

		builder.RegisterStencil(() =>
			{
				var parameters = new MdStencilParameters
				{
					FlagType = MdFlagType.IsMdFlag,
					Segments = new[]
					{
						new PlateSegment(3, 'X'),
						new PlateSegment(2, '9'),
					},
				};

				return new MdStencilImpl(parameters);
			},
			"MD_N06_aaa00");

		builder.RegisterStencil(() =>
			{
				var parameters = new MdStencilParameters
				{
					FlagType = MdFlagType.IsMdFlag,
					Segments = new[]
					{
						new PlateSegment(3, 'X'),
						new PlateSegment(1, '9'),
					},
				};

				// This is the shortest layout, at four characters.
				return new MdStencilImpl(parameters);
			},
			"MD_N07_aaa0");
	}
}
