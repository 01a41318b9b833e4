using Dalledor;
using Dalledor.Localization;



namespace CarControl.Framework
{
	/// <summary>
	/// Represents the result of a path validation operation.
	/// </summary>
	public class PathValidationResult
	{
		/// <summary>
		/// Creates an invalid file path validation result with the specified error message.
		/// </summary>
		/// <param name="errorMessage">Error message to be displayed when the path is invalid.</param>
		/// <returns>The path validation result.</returns>
		public static PathValidationResult InvalidFilePath (string errorMessage)
		{
			// A file-kind invalid result; the flag matters only for callers that read IsFilePath.
			return new PathValidationResult(false, true, new ConstantString(errorMessage));
		}

		/// <summary>
		/// Creates an invalid directory path validation result with the specified error message.
		/// </summary>
		/// <param name="errorMessage">Error message to be displayed when the path is invalid.</param>
		/// <returns>The path validation result.</returns>
		public static PathValidationResult InvalidDirectoryPath (string errorMessage)
		{
			return new PathValidationResult(false, false, new ConstantString(errorMessage));
		}

		/// <summary>
		/// Creates an invalid file path validation result with the specified error message.
		/// </summary>
		/// <param name="errorMessageSource">Error message source to be displayed when the path is invalid.</param>
		/// <returns>The path validation result.</returns>
		public static PathValidationResult InvalidFilePath (IStringSource errorMessageSource)
		{
			Verify.Argument.IsNotNull(errorMessageSource, nameof(errorMessageSource));

			return new PathValidationResult(false, true, errorMessageSource);
		}

		/// <summary>
		/// Creates an invalid directory path validation result with the specified error message.
		/// </summary>
		/// <param name="errorMessageSource">Error message source to be displayed when the path is invalid.</param>
		/// <returns>The path validation result.</returns>
		public static PathValidationResult InvalidDirectoryPath (IStringSource errorMessageSource)
		{
			Verify.Argument.IsNotNull(errorMessageSource, nameof(errorMessageSource));

			return new PathValidationResult(false, false, errorMessageSource);
		}


		/// <summary>
		/// Private so that results come only from the factories; valid results carry no message.
		/// </summary>
		private PathValidationResult (bool isValid, bool isFilePath, IStringSource errorMessageSource)
		{
			IsValid = isValid;
			IsFilePath = isFilePath;
			ErrorMessageSource = errorMessageSource;
		}


		/// <summary>
		/// Represents a valid file path validation result.
		/// </summary>
		public static PathValidationResult ValidFilePath { get; } = new PathValidationResult(true, true, null);

		/// <summary>
		/// Represents a valid directory path validation result.
		/// </summary>
		public static PathValidationResult ValidDirectoryPath { get; } = new PathValidationResult(true, false, null);


		// Gets a value indicating whether the path is valid.
		public bool IsValid { get; }

		// Gets a value indicating whether the path is a file path.
		public bool IsFilePath { get; }

		// Gets an error message indicating why the path validation failed, if applicable.
		public string ErrorMessage => ErrorMessageSource?.Value;

		/// <summary>
		/// Kept as a source and resolved on each read, so ErrorMessage follows the current locale.
		/// </summary>
		private IStringSource ErrorMessageSource { get; }
	}
}
