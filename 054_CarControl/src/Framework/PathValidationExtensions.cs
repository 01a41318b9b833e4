using System;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Controls;

namespace CarControl.Framework
{
	/// <summary>
	/// Provides extension methods for enabling path validation on various controls.
	/// </summary>
	public static class PathValidationExtensions
	{
		/// <summary>
		/// Enables path validation for a <see cref="FileTextBox"/> and inserts validation result indicator.
		/// </summary>
		/// <param name="fileTextBox">The <see cref="FileTextBox"/> to enable path validation for.</param>
		/// <param name="flags">Path validation flags.</param>
		/// <returns>Path validation instance be disposed for detaching.</returns>
		public static IDisposable EnableValidation (this FileTextBox fileTextBox, PathValidationFlags flags)
		{
			// Disposing the returned validator removes the indicator and the handlers; it is also
			// disposed on its own when the box is disposed.
			Verify.Argument.IsNotNull(fileTextBox, nameof(fileTextBox));

			return new PathValidator(fileTextBox, flags);
		}

		/// <summary>
		/// Enables path validation for a <see cref="FolderTextBox"/> and inserts validation result indicator.
		/// </summary>
		/// <param name="folderTextBox">The <see cref="FolderTextBox"/> to enable path validation for.</param>
		/// <param name="flags">Path validation flags.</param>
		/// <returns>Path validation instance be disposed for detaching.</returns>
		public static IDisposable EnableValidation (this FolderTextBox folderTextBox, PathValidationFlags flags)
		{
			Verify.Argument.IsNotNull(folderTextBox, nameof(folderTextBox));

			// A folder box gets no default flags; pass DirectoryPath or every path is reported
			// invalid.
			return new PathValidator(folderTextBox, flags);
		}

		/// <summary>
		/// Enables path validation for a <see cref="TextBox"/> and inserts validation result indicator.
		/// </summary>
		/// <param name="textBox">The <see cref="TextBox"/> to enable path validation for.</param>
		/// <param name="flags">Path validation flags.</param>
		/// <returns>Path validation instance be disposed for detaching.</returns>
		public static IDisposable EnableValidation (this TextBox textBox, PathValidationFlags flags)
		{
			Verify.Argument.IsNotNull(textBox, nameof(textBox));

			// Throws when the text box is already disposed.
			return new PathValidator(textBox, flags);
		}
	}
}
