using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CarControl.Framework.Controls;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Localization;



namespace CarControl.Framework
{
	/// <summary>
	/// Manages validation of paths and display of validation results for a control.
	/// </summary>
	internal class PathValidator : IDisposable
	{
		private static readonly ILog Log;

		private PathValidationResult _validationResult;

		private static LocalizationScope LocalizationScope { get; }


		/// <summary>
		/// Loads this assembly's locales once, before any message key below is resolved.
		/// </summary>
		static PathValidator ()
		{
			Log = LogManager.GetLog(typeof(PathValidator));
			LocalizationScope = new LocalizationScope("Automarshal.Framework.PathValidator");
			Locales.LoadFromAssembly(typeof(PathValidator).Assembly);
		}


		/// <summary>
		/// Gets the control being validated.
		/// </summary>
		protected Control Control { get; }

		/// <summary>
		/// Gets the text of the control being validated.
		/// </summary>
		protected virtual string Text => Control.Text;

		/// <summary>
		/// Gets or sets the validation result of the current path.
		/// </summary>
		protected PathValidationResult ValidationResult
		{
			get => _validationResult;
			private set
			{
				// Compares by reference; the shared valid instances keep the indicator from being
				// updated again while the path stays valid, but every invalid result is a new
				// object, so it always updates.
				if (_validationResult != value)
				{
					_validationResult = value;
					ValidationControl.SetValidationResult(value);
				}
			}
		}

		/// <summary>
		/// Gets validation control.
		/// </summary>
		protected ValidationControl ValidationControl { get; } = new ValidationControl();

		/// <summary>
		/// Gets the validation flags that define the validation type.
		/// </summary>
		protected PathValidationFlags Flags { get; }


		/// <summary>
		/// Initializes a new instance of the <see cref="PathValidator"/> class with the specified control, path type, and validation rules.
		/// </summary>
		/// <param name="control">The control to be validated.</param>
		/// <param name="flags">Path validation flags.</param>
		public PathValidator (Control control, PathValidationFlags flags)
		{
			Verify.Argument.IsNotNull(control, nameof(control));
			Verify.Argument.IsFalse(control.IsDisposed, nameof(control), "Control is disposed.");

			Control = control;
			Flags = flags;

			// These subscriptions keep the indicator below the control and under the same parent;
			// Dispose removes each of them.
			control.ParentChanged += OnValidationControlUpdateRequired;
			control.LocationChanged += OnValidationControlUpdateRequired;
			control.SizeChanged += OnValidationControlUpdateRequired;
			control.Disposed += OnControlDisposed;

			ValidationControl.LinkLabelLinkClicked += LinkLabelLinkClicked;

			// Must come before AttachToControl so the indicator is placed and parented before the
			// first result is set on it.
			UpdateControl();

			AttachToControl(control);
		}


		/// <summary>
		/// Attaches the validator to the specified control for path validation.
		/// </summary>
		/// <param name="control">The control to attach to.</param>
		protected virtual void AttachToControl (Control control)
		{
			// Validates the current text right away so the indicator is correct before the first
			// edit.
			ValidationResult = ValidatePath(control.Text);

			control.TextChanged += OnControlTextChanged;
		}

		/// <summary>
		/// Detaches the validator from the attached control.
		/// </summary>
		/// <param name="control">The control to detach from.</param>
		protected virtual void DetachFromControl (Control control)
		{
			control.TextChanged -= OnControlTextChanged;
		}

		/// <summary>
		/// Event handler for the text change event of the attached control.
		/// </summary>
		private void OnControlTextChanged (object sender, EventArgs e)
		{
			ValidationResult = ValidatePath(Control.Text);
		}

		/// <summary>
		/// Event handler for the disposed event of the attached control.
		/// </summary>
		private void OnControlDisposed (object sender, EventArgs e)
		{
			Dispose();
		}

		/// <summary>
		/// Validates if the given path is a valid partial path.
		/// </summary>
		/// <param name="path">The path to validate.</param>
		/// <param name="start">The start index to validate the path from.</param>
		/// <param name="end">The end index to validate the path to.</param>
		/// <returns>true if the partial path is valid; otherwise, false.</returns>
		private static bool ValidatePartialPath (string path, int start, int end)
		{
			var invalidPathChars = System.IO.Path.GetInvalidFileNameChars();

			var hasWhiteSpace = false;
			var firstCharacter = true;

			for (var i = start; i <= end; i++)
			{
				var c = path[i];

				// A separator at start is allowed so the root separator left by the caller passes;
				// repeated separators later fail.
				if (c == System.IO.Path.DirectorySeparatorChar || c == System.IO.Path.AltDirectorySeparatorChar)
				{
					if (i != start)
					{
						if (firstCharacter)
						{
							return false;
						}
						if (hasWhiteSpace)
						{
							return false;
						}
						firstCharacter = true;
					}
					continue;
				}
				// Uses file-name invalid characters, which include ':' and wildcards; separators
				// are handled above.
				var index = Array.IndexOf(invalidPathChars, c);
				if (index >= 0)
				{
					return false;
				}

				// Only the last character of a segment counts, so "a b\\" passes but "ab \\"
				// fails.
				hasWhiteSpace = char.IsWhiteSpace(c);

				if (firstCharacter)
				{
					if (hasWhiteSpace)
					{
						// Name cannot be start with white space
						return false;
					}
					firstCharacter = false;
				}
			}

			return true;
		}

		/// <summary>
		/// Validates if the given path is a valid absolute path.
		/// </summary>
		/// <param name="path">The path to validate.</param>
		/// <returns>true if the absolute path is valid; otherwise, false.</returns>
		private static bool IsValidAbsolutePath (string path)
		{
			// Leading and trailing whitespace is trimmed by index only; the full string is still
			// what is checked for existence.
			var start = -1;
			var end = -1;

			for (var i = 0; i < path.Length; i++)
			{
				if (char.IsWhiteSpace(path[i]))
				{
					continue;
				}
				start = i;
				break;
			}
			if (start == -1)
			{
				return false;
			}

			for (var i = path.Length - 1; i >= 0; i--)
			{
				if (char.IsWhiteSpace(path[i]))
				{
					continue;
				}
				end = i;
				break;
			}

			var length = end - start + 1;
			// Fewer than three non-space characters can't hold "C:\\" or "\\\\x", so the path is
			// rejected.
			if (length >= 3)
			{
				// Must start either with slash (UNC) or drive letter

				var c1 = path[start];
				var c2 = path[start + 1];
				var c3 = path[start + 2];

				if (c2 == System.IO.Path.VolumeSeparatorChar) // 'C:\'
				{
					// Only ASCII letters are accepted as drive letters.
					if (c1 < 'a' || c1 > 'z')
					{
						if (c1 < 'A' || c1 > 'Z')
						{
							return false;
						}
					}

					if (c3 != System.IO.Path.DirectorySeparatorChar && c3 != System.IO.Path.AltDirectorySeparatorChar)
					{
						return false;
					}
					// Skips "C:\\", so the rest is checked as segments; "C:\\" alone leaves start
					// past end and passes.
					start += 3;
					length -= 3;
				}
				else
				{
					if (c1 != System.IO.Path.DirectorySeparatorChar && c1 != System.IO.Path.AltDirectorySeparatorChar)
					{
						return false;
					}

					if (c2 != System.IO.Path.DirectorySeparatorChar && c2 != System.IO.Path.AltDirectorySeparatorChar)
					{
						return false;
					}
					// Skips the two leading separators of a UNC path such as "\\\\server\\share".
					start += 2;
					length += 2;
				}
			}
			else
			{
				return false;
			}

			if (!ValidatePartialPath(path, start, end))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Determines whether the path endswith with a separator character.
		/// </summary>
		/// <param name="path">The path to check.</param>
		/// <returns>true if the path endswith with a separator character; otherwise, false.</returns>
		private static bool EndsWithDirectorySeparatorChar (string path)
		{
			var end = -1;
			for (var i = path.Length - 1; i >= 0; i--)
			{
				if (char.IsWhiteSpace(path[i]))
				{
					continue;
				}
				end = i;
				break;
			}

			return end != -1 && (path[end] == System.IO.Path.DirectorySeparatorChar || path[end] == System.IO.Path.AltDirectorySeparatorChar);
		}

		/// <summary>
		/// Validates a path based on the specified flags.
		/// </summary>
		/// <param name="path">The path to validate.</param>
		/// <returns>Validation result.</returns>
		protected PathValidationResult ValidatePath (string path)
		{
			// Throws once disposed, so late TextChanged events must not arrive after Dispose.
			Verify.State.IsNotDisposed(this, IsDisposed);

			// FilePath wins when both kinds of flag are set.
			if ((Flags & PathValidationFlags.FilePath) == PathValidationFlags.FilePath)
			{
				if (string.IsNullOrWhiteSpace(path))
				{
					return PathValidationResult.InvalidFilePath(new LocalizedString(LocalizationScope + "FileIsEmpty"));
				}
				// A trailing separator names a directory, so it is rejected for files.
				if (!IsValidAbsolutePath(path) || EndsWithDirectorySeparatorChar(path))
				{
					return PathValidationResult.InvalidFilePath(new LocalizedString(LocalizationScope + "FileIsInvalid"));
				}
				if ((Flags & PathValidationFlags.MustExist) == PathValidationFlags.MustExist)
				{
					if (!File.Exists(path))
					{
						return PathValidationResult.InvalidFilePath(new LocalizedString(LocalizationScope + "FileDoesNotExist"));
					}
				}
				return PathValidationResult.ValidFilePath;
			}
			else if ((Flags & PathValidationFlags.DirectoryPath) == PathValidationFlags.DirectoryPath)
			{
				if (string.IsNullOrWhiteSpace(path))
				{
					// Directory failures are still built as file-kind results, so IsFilePath is
					// true for them.
					return PathValidationResult.InvalidFilePath(new LocalizedString(LocalizationScope + "DirectoryIsEmpty"));
				}
				if (!IsValidAbsolutePath(path))
				{
					return PathValidationResult.InvalidFilePath(new LocalizedString(LocalizationScope + "DirectoryIsInvalid"));
				}
				if ((Flags & PathValidationFlags.MustExist) == PathValidationFlags.MustExist)
				{
					if (!Directory.Exists(path))
					{
						return PathValidationResult.InvalidFilePath(new LocalizedString(LocalizationScope + "DirectoryDoesNotExist"));
					}
				}
				return PathValidationResult.ValidDirectoryPath;
			}
			// With no kind flag, every path is invalid, with an empty message.
			return PathValidationResult.InvalidFilePath("");
		}

		/// <summary>
		/// Gets the bounds of the diagnostic control used for displaying validation results.
		/// </summary>
		protected virtual Rectangle GetValidationControlBounds ()
		{
			// Puts the indicator directly under the control, with the same width and its own
			// height.
			var controlRect = Control.Bounds;
			controlRect.Y += controlRect.Height;
			controlRect.Height = ValidationControl.Height;

			return controlRect;
		}
		/// <summary>
		/// Updates the control position and size.
		/// </summary>
		protected void UpdateControl ()
		{
			Verify.State.IsNotDisposed(this, IsDisposed);

			ValidationControl.Bounds = GetValidationControlBounds();
			// Follows the control's parent so the indicator shows in the same container, with
			// coordinates matching Bounds.
			ValidationControl.Parent = Control.Parent;
		}
		private void OnValidationControlUpdateRequired (object sender, EventArgs e)
		{
			UpdateControl();
		}
		private void LinkLabelLinkClicked (object sender, EventArgs e)
		{
			// The link acts only while the path is valid.
			if (ValidationResult != null && ValidationResult.IsValid)
			{
				if ((Flags & PathValidationFlags.FilePath) == PathValidationFlags.FilePath)
				{
					// If the file's folder can't be opened, falls back to the nearest existing
					// ancestor directory.
					if (!Utility.OpenFileFolder(Text))
					{
						OpenExistingDirectory(Text);
					}
				}
				else if ((Flags & PathValidationFlags.DirectoryPath) == PathValidationFlags.DirectoryPath)
				{
					OpenExistingDirectory(Text);
				}
			}
		}


		private void OpenExistingDirectory (string path)
		{
			var originalPath = path;

			// Walks up the path; GetDirectoryName returns null at a root, which ends the loop.
			while (!string.IsNullOrWhiteSpace(path) && !Directory.Exists(path))
			{
				path = System.IO.Path.GetDirectoryName(path);
			}

			if (string.IsNullOrWhiteSpace(path) || !Directory.Exists(path))
			{
				MessageBox.Show(
					Control, 
					Locale.Current.GetString(LocalizationScope + "MsgPathNotFoundText"), 
					Locale.Current.GetString(LocalizationScope + "MsgPathNotFoundTitle"), 
					MessageBoxButtons.OK);
				return;
			}

			if (originalPath != path)
			{
				Log.Debug($"Path '{originalPath}' was not found, '{path}' will be opened instead.");
			}

			Utility.OpenFolder(path);
		}


		/// <summary>
		/// Gets a value indicating whether this object is disposed.
		/// </summary>
		public bool IsDisposed { get; private set; }

		/// <summary>
		/// Detaching comes before ValidationControl is disposed so no handler reaches a disposed
		/// indicator.
		/// </summary>
		protected virtual void Dispose (bool disposing)
		{
			if (disposing)
			{
				DetachFromControl(Control);

				Control.ParentChanged -= OnValidationControlUpdateRequired;
				Control.LocationChanged -= OnValidationControlUpdateRequired;
				Control.SizeChanged -= OnValidationControlUpdateRequired;
				Control.Disposed -= OnControlDisposed;

				ValidationControl.Dispose();
			}
		}
		/// <summary>
		/// Disposes this object.
		/// </summary>
		public void Dispose ()
		{
			if (!IsDisposed)
			{
				Dispose(true);
				// Set after Dispose(true), so a throw during cleanup allows a retry.
				IsDisposed = true;
			}
		}
	}
}
