/*
 * Appends rendered events to one text file and rolls the file over by size. PreAppendCheck opens
 * the file lazily, seeding the writer's byte count with the file's existing length when appending.
 * Once the count reaches MaxFileSize, it closes the file, renames it with a timestamp, and deletes
 * the oldest backups beyond MaxFileCount before reopening. Failures while opening, renaming or
 * deleting are swallowed; a failed open returns false, so that event is dropped and the next event
 * tries again. Text is encoded in code page 1251.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Dalledor.Diagnostics;
using Dalledor.Diagnostics.Utility;
using Dalledor.Framework;

namespace Dalledor.Diagnostics.Logs;

public sealed class FileAppender : Appender
{
	static FileAppender()
	{
		// Code-page encodings such as 1251 are unavailable on .NET Core until this provider is
		// registered. The static constructor runs before any instance constructor calls
		// GetEncoding.
		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
	}

	public FileAppender(string filename) : base("")
	{
		this.Encoding = Encoding.GetEncoding(1251);
		this.Layout = new FileLayout();

		// Path.Combine returns filename unchanged when it is rooted. So the default constructor's
		// full executable path with a .log extension is used as is, while a relative name lands in
		// the startup directory.
		this._fullPath = Path.Combine(PathHelper.StartupPath, filename);
	}

	public FileAppender() : this(Path.ChangeExtension(PathHelper.ExecutablePath, "log"))
	{
	}

	protected override void Append(LogEvent logEvent)
	{
		this.Write(RenderLoggingEvent(logEvent));
	}
	protected override bool PreAppendCheck()
	{
		if (!base.PreAppendCheck())
		{
			return false;
		}

		// A MaxFileSize of 0 disables rollover. The size check runs before the event is written,
		// so a file can exceed the limit by its last event.
		if (_writer != null && MaxFileSize != 0 && _writer.Count >= MaxFileSize)
		{
			RollOverFile();
		}

		if (_writer == null)
		{
			long offset = 0;
			// Any failure here, including directory creation, is swallowed and returns false.
			// _writer stays null, so the next event retries the open.
			try
			{
				// _firstLogEvent is readonly and true, so the mode is Append when AppendToFile is
				// set and Create otherwise, including reopens after rollover.
				var mode = _firstLogEvent ? (AppendToFile ? FileMode.Append : FileMode.Create) : FileMode.Append;
				if (AppendToFile && File.Exists(_fullPath))
				{
					// Seeding Count with the existing length makes the limit cover earlier
					// content. For example, a 900-byte file with a 1000-byte limit rolls over once
					// 100 more bytes are written.
					offset = new FileInfo(_fullPath).Length;
				}

				FileNameGenerator.EnsurePathExists(_fullPath);

				FileStream fileStream = null;
				StreamWriter streamWriter = null;

				try
				{
					// FileShare.Read lets other processes read the log while it is being written.
					fileStream = new FileStream(_fullPath, mode, FileAccess.Write, FileShare.Read);
					streamWriter = new StreamWriter(fileStream, Encoding);
					_writer = new SafeTextWriter(streamWriter) { Count = offset };
				}
				catch
				{
					// Whatever was already created is disposed before the exception is rethrown to
					// the outer catch.
					streamWriter?.Dispose();
					fileStream?.Dispose();
					if (_writer != null)
					{
						_writer.Dispose();
						_writer = null;
					}
					throw;
				}

				// A header is written each time a file is opened, including after every rollover.
				WriteHeader();
			}
			catch
			{
				// ignore
				return false;
			}
		}

		return true;
	}

	private void RollOverFile()
	{
		// The file must be closed, which also writes the footer, before it can be renamed. The
		// rename happens before pruning so the new backup is counted.
		this.CloseFile();
		this.RenameAndDeleteFile();
		this.DeleteOldestFiles();
	}

	private void DeleteOldestFiles()
	{
		if (this.MaxFileCount != 0)
		{
			foreach (var filename in GetOldestFilenames())
			{
				try
				{
					File.Delete(filename);
				}
				catch
				{
				}
			}
		}
	}

	/// <summary>
	/// For "app.log" this gives "app.*.log", which matches the timestamped backups produced by
	/// GenerateBackupFullPath.
	/// </summary>
	private string GetOldFilesPattern() => string.Format(CultureInfo.InvariantCulture, @"{0}.*{1}", Path.GetFileNameWithoutExtension(_fullPath), Path.GetExtension(_fullPath));

	private IReadOnlyList<string> GetOldestFilenames()
	{
		var directory = Path.GetDirectoryName(_fullPath);
		var pattern = GetOldFilesPattern();
		var sortedFiles = Directory.GetFiles(directory, pattern);

		// When there are fewer backups than MaxFileCount, nothing is deleted. Otherwise count is
		// files − MaxFileCount + 1. For example, 5 backups with MaxFileCount 3 delete the 3
		// oldest, leaving 2 backups plus the new live file.
		if (sortedFiles.Length < MaxFileCount)
		{
			return Preallocated<string>.EmptyArray;
		}

		var times = new TimeFile[sortedFiles.Length];
		for (int i = 0; i < sortedFiles.Length; i++)
		{
			var time = File.GetLastWriteTime(sortedFiles[i]);
			times[i] = new TimeFile(sortedFiles[i], time);
		}

		// Sorting is ascending by last write time, so the oldest files come first.
		Array.Sort(times);

		var count = times.Length - MaxFileCount + 1;
		var result = new string[count];
		for (int i = 0; i < count; i++)
		{
			result[i] = times[i].Filename;
		}

		return result;
	}

	protected override void OnClose()
	{
		this.CloseFile();
	}

	private void Write(string text)
	{
		if (_writer == null)
		{
			return;
		}

		// Each write is flushed at once, so the file on disk keeps up with every event.
		_writer.Write(text);
		_writer.Flush();
	}

	private void WriteLine(string text)
	{
		if (_writer == null)
		{
			return;
		}

		_writer.WriteLine(text);
		_writer.Flush();
	}

	private void WriteHeader()
	{
		var header = this.Layout?.Header;
		if (header != null)
		{
			var text = string.Format(@"[{0:dd.MM.yyyy HH:mm:ss.fff}] {1}", DateTime.Now, header);
			this.WriteLine(text);
		}
	}

	private void WriteFooter()
	{
		var footer = Layout?.Footer;
		if (footer != null)
		{
			var text = string.Format(@"[{0:dd.MM.yyyy HH:mm:ss.fff}] {1}", DateTime.Now, footer);
			this.WriteLine(text);
		}
	}
	private void CloseFile()
	{
		// The footer goes out before closing. WriteLine does nothing when no file is open.
		this.WriteFooter();
		var writer = _writer;
		if (writer != null && !writer.Closed)
		{
			_writer.Dispose();
			_writer = null;
		}
	}

	private void RenameAndDeleteFile()
	{
		try
		{
			// Попробовать переименовать
			var destFile = GenerateBackupFullPath(DateTime.Now);
			// File.Move does not overwrite, so a backup with the same hundredth-of-a-second name
			// is removed first.
			if (File.Exists(destFile))
			{
				File.Delete(destFile);
			}
			File.Move(_fullPath, destFile);
		}
		catch
		{
		}
	}

	internal string GenerateBackupFullPath(DateTime dateTime)
	{
		var directory = Path.GetDirectoryName(_fullPath);
		if (directory == null)
		{
			directory = string.Empty;
		}

		var filenameWithoutExt = Path.GetFileNameWithoutExtension(_fullPath);
		var extension = Path.GetExtension(_fullPath);
		// The stamp has 16 digits, down to hundredths of a second, and is placed between the file
		// name and the extension.
		var s = $"{dateTime:yyyyMMddHHmmssff}";
		var backupFilename = filenameWithoutExt + "." + s + extension;

		return Path.Combine(directory, backupFilename);
	}

	#region [.public.]
	public Encoding Encoding { get; set; }

	public long MaxFileSize
	{
		get => _maxFileSize;
		set
		{
			// Negative values are rejected. Zero disables the limit, as does zero for
			// MaxFileCount, which turns off pruning.
			Verify.Argument.IsNotNegative(value, "value");
			_maxFileSize = value;
		}
	}

	public int MaxFileCount
	{
		get => _maxFileCount;
		set
		{
			Verify.Argument.IsNotNegative(value, "value");

			_maxFileCount = value;
		}
	}
	public bool AppendToFile
	{
		get;
		set;
	} = true;
	#endregion

	#region [Private]
	private readonly string _fullPath;
	private SafeTextWriter _writer;
	private long _maxFileSize;
	private int _maxFileCount;
	private readonly bool _firstLogEvent = true;

	private readonly struct TimeFile : IComparable<TimeFile>
	{
		public TimeFile(string filename, DateTime time)
		{
			this.Filename = filename;
			this.Time = time;
		}

		public string Filename { get; }
		public DateTime Time { get; }

		/// <summary>
		/// Backups are ordered by write time only; the name plays no part.
		/// </summary>
		public int CompareTo(TimeFile other) => this.Time.CompareTo(other.Time);
	}
	#endregion
}
