using System;

using Recar2.Algorithms;

using Dalledor;
using Dalledor.Verify;

namespace Recar2.Models
{
	/// <summary>
	/// Represents neuro network recognizer description.
	/// </summary>
	public sealed class NeuroNetRecognizerDefinition: IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NeuroNetRecognizerDefinition" /> class with a specified values.
		/// </summary>
		/// <param name="id">Model identifier.</param>
		/// <param name="root">Tree root node.</param>
		/// <param name="polarity">Polarity.</param>
		/// <param name="symbolWidth">Symbol width for neuro network input image.</param>
		/// <param name="symbolHeight">Symbol height for neuro network input image.</param>
		/// <param name="normalizationMethod">Transformation method for the neuro network.</param>
		/// <exception cref="ArgumentNullException"><paramref name="id" /> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentException"><paramref name="id" /> is empty or contains only white-space characters.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="root" /> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="normalizationMethod" /> is out of range.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="symbolWidth" /> or <paramref name="symbolHeight" /> is not greater than 0.</exception>
		public NeuroNetRecognizerDefinition([NotNull] string id, [NotNull] NeuroNetNode root, StencilPolarity polarity,
			int symbolWidth, int symbolHeight, int normalizationMethod)
		{
			Argument.IsNeitherNullNorWhitespace(id, "id");
			Argument.IsNotNull(root, "root");
			Argument.IsPositive(symbolWidth, "symbolWidth");
			Argument.IsPositive(symbolHeight, "symbolHeight");
			// Only normalization methods 1 and 2 are accepted; bounds are inclusive.
			Argument.IsInRange(1, normalizationMethod, 2, "normalizationMethod");

			// Polarity is stored unchecked, so an undefined enum value passes.
			Id = id;
			// The definition owns the root tree: disposing it disposes the whole tree.
			Root = root;
			Polarity = polarity;
			SymbolWidth = symbolWidth;
			SymbolHeight = symbolHeight;
			NormalizationMethod = normalizationMethod;
		}

		/// <summary>
		/// Gets a model identifier.
		/// </summary>
		[NotNull]
		public string Id { get; }
		
		/// <summary>
		/// Gets the symbol width for the neuro network input image.
		/// </summary>
		/// <value>
		/// The symbol width for the neuro network input image.
		/// </value>
		public int SymbolWidth { get; }

		/// <summary>
		/// Gets the symbol height for the neuro network input image.
		/// </summary>
		/// <value>
		/// The symbol height for the neuro network input image.
		/// </value>
		public int SymbolHeight { get; }

		/// <summary>
		/// Gets the recognition tree root node with neuro network data and links to tree leafs or nodes.
		/// </summary>
		/// <value>
		/// The <see cref="NeuroNetNode"/>.
		/// </value>
		public NeuroNetNode Root { get; }

		/// <summary>
		/// Gets the recognition polarity.
		/// </summary>
		/// <value>
		/// The <see cref="StencilPolarity"/>.
		/// </value>
		public StencilPolarity Polarity { get; }

		/// <summary>
		/// Gets the normalization method.
		/// </summary>
		/// <value>
		/// The normalization method.
		/// </value>
		public int NormalizationMethod { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is disposed.
		/// </summary>
		/// <value>
		/// <c>True</c> if this instance is disposed; otherwise false;
		/// </value>
		public bool IsDisposed { get; private set; }

		/// <summary>
		/// Releases the unmanaged resources used by this recognizer and optionally releases the managed resources.
		/// </summary>
		public void Dispose()
		{
			// Dispose is idempotent; the tree is released once even if called repeatedly.
			if (!IsDisposed)
			{
			    Root.Dispose();
			    IsDisposed = true;
			}
		}
	}
}
