using System.Collections.Generic;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Models
{
	/// <summary>
	/// Represents tree node which defines a neuro network's output.
	/// </summary>
	public sealed class NeuroNetOutputNode: INeuroNetTreeNode
	{
		/// <summary>
		/// A leaf recognizes exactly one symbol, which may be null since the constructor does not
		/// check it.
		/// </summary>
		private readonly string[] _supportedSymbols;

		/// <summary>
		/// Initializes a new instance of the <see cref="NeuroNetOutputNode"/> class.
		/// </summary>
		/// <param name="symbol">Symbol.</param>
		public NeuroNetOutputNode(string symbol)
		{
			Output = symbol;
			_supportedSymbols = new[] {symbol};
		}

		/// <summary>
		/// Gets the output.
		/// </summary>
		/// <value>
		/// The output.
		/// </value>
		public string Output { get; }

		/// <summary>
		/// Gets symbols which can be recognized with an instance implementing <see cref="INeuroNetTreeNode"/>.
		/// </summary>
		IReadOnlyList<string> INeuroNetTreeNode.SupportedSymbols => _supportedSymbols;

		/// <summary>
		/// Gets node children.
		/// </summary>
		/// <value>
		/// <see cref="IReadOnlyList{INeuroNetTreeNode}" />
		/// </value>
		IReadOnlyList<INeuroNetTreeNode> INeuroNetTreeNode.Children => Preallocated<INeuroNetTreeNode>.EmptyArray;
	}
}
