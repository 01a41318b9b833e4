using System;

namespace Recar2
{
	/// <summary>
	/// Атрибут меток времени компиляции и коммита сборки.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	internal sealed class AssemblyTimeStampAttribute : Attribute
	{
		/// <summary>
		/// Получить метку времени компиляции сборки.
		/// </summary>
		public DateTime? CompileTimeStamp { get; }

		/// <summary>
		/// Получить метку времени коммита сборки.
		/// </summary>
		public DateTime? CommitTimeStamp { get; }

		/// <summary>
		/// Создать экземпляр.
		/// </summary>
		public AssemblyTimeStampAttribute(DateTime compileTimeStamp, DateTime commitTimeStamp)
		{
			CompileTimeStamp = compileTimeStamp;
			CommitTimeStamp = commitTimeStamp;
		}

		/// <summary>
		/// Создать экземпляр.
		/// </summary>
		public AssemblyTimeStampAttribute(string compileDate, string commitDate)
		{
			// A string that fails to parse leaves the property null instead of throwing, so a bad
			// date never stops the attribute from being read. Parsing uses the current culture.
			CompileTimeStamp = DateTime.TryParse(compileDate, out DateTime dt) ? dt : (DateTime?)null;
			CommitTimeStamp = DateTime.TryParse(commitDate, out DateTime cdt) ? cdt : (DateTime?)null;
		}
	}
}
