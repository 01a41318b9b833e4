using FFmpeg;
using System;

namespace Dalledor.FFmpeg
{
	/// <summary>
	/// Information about the message that will be passed to Log callback.
	/// </summary>
	public readonly ref partial struct LogContext
	{
		#region Fields
		private readonly unsafe void* _avcl;
		private readonly Int32 _level;
		private readonly unsafe SByte* _fmt;
		private readonly unsafe SByte* _vl;
		#endregion
		#region Constructors

		/// <summary>
		/// Holds raw pointers passed to a log callback. Because this is a ref struct it cannot
		/// outlive the callback, and the pointers are valid only for its duration.
		/// </summary>
		internal unsafe LogContext(void* avcl, Int32 level, SByte* fmt, SByte* vl)
		{
			_avcl = avcl;
			_level = level;
			_fmt = fmt;
			_vl = vl;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Returns the metadata of the class that produced the message.
		/// </summary>
		/// <returns><see cref="Class"/> instance, which was used to produce the message.</returns>
		public unsafe Class GetClass()
		{
			if (_avcl == null)
				return null;

			// The first field of the logging object is read as a pointer to its class description.
			return Library.ClassesLookup.GetWrapper(*(AVClass**)_avcl);
		}

		/// <summary>
		/// Returns the options container containing a options which was applied by class, providing the message, or <see langword="null"/>, if class does not support options.
		/// </summary>
		/// <returns>The <see cref="IOptionsContainer"/> instance, representing a options apply source.</returns>
		public unsafe IOptionsContainer GetSource()
		{
			if (_avcl == null)
				return null;

			return new OptionsContainer(null, _avcl);
		}

		/// <summary>
		/// Returns <see cref="LogLevel"/> for the message.
		///</summary>
		/// <returns>Value of <see cref="LogLevel"/>.</returns>
		public LogLevel GetLevel()
		{
			Int32 level = _level;
			// Non-negative levels keep only the low 8 bits, which strips flag bits above them, so
			// 0x120 becomes 0x20. Negative levels pass through unchanged.
			if (level >= 0)
				level &= 0xFF;

			return (LogLevel)level;
		}

		/// <summary>
		/// Returns managed representation of log message.
		/// </summary>
		/// <returns>Log message string.</returns>
		public unsafe String GetMessage()
		{
			Int32 level = _level;
			if (level >= 0)
				level &= 0xFF;

			// The level is masked the same way as in GetLevel before the message is formatted.
			return GetLogMessage(_avcl, level, _fmt, _vl);
		}
		#endregion
	}
}
