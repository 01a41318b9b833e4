/*
 * Writes a tech support report by opening one formatter over a writable stream and letting each
 * non-null part write into it, in the order the parts were given. The file extension creates any
 * missing directories and replaces an existing file before writing.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Dalledor.Framework;

namespace Dalledor.AppServices
{
	public class TechSupportReportBuilder : ITechSupportReportBuilder
	{
		public TechSupportReportBuilder(ITechSupportReportFormatterProvider formatterProvider, IEnumerable<ITechSupportReportPart> parts)
		{
			Verify.Argument.IsNotNull(formatterProvider, nameof(formatterProvider));
			Verify.Argument.IsNotNull(parts, nameof(parts));

			FormatterProvider = formatterProvider;
			// Null parts are dropped here, and the sequence is copied once, so later changes to
			// the source enumerable do not affect reports.
			Parts = parts.Where(p => p != null).ToArray();
		}

		[NotNull]
		private ITechSupportReportFormatterProvider FormatterProvider { get; }

		[NotNull]
		private IEnumerable<ITechSupportReportPart> Parts { get; }

		public void WriteTo(Stream stream)
		{
			Verify.Argument.IsNotNull(stream, nameof(stream));
			Verify.Argument.IsTrue(stream.CanWrite, nameof(stream), "Stream is not writable.");

			// The formatter is disposed even when a part throws, leaving a partial report in the
			// stream.
			using (var formatter = FormatterProvider.CreateFormatter(stream))
			{
				foreach (var part in Parts)
				{
					part.Write(formatter);
				}
			}
		}
	}

	public static class TechSupportReportBuilderExtensions
	{
		public static void WriteTo(this ITechSupportReportBuilder builder, string fileName)
		{
			Verify.Argument.IsNotNull(builder, nameof(builder));
			Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));

			// Creates missing directories
			var directoryName = Path.GetDirectoryName(fileName);
			// An empty directory name means a bare file name, which resolves against the current
			// directory, so there is nothing to create.
			if (!string.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}

			// Saves a file:
			using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				builder.WriteTo(stream);
			}
		}
	}
}
