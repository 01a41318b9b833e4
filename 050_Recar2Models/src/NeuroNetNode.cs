using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Dalledor.NeuroNet;
using Dalledor.Verify;

namespace Recar2.Models
{
	/// <summary>
	/// Initialized neuro network node to build a tree of neuro networks.
	/// </summary>
	public sealed class NeuroNetNode: INeuroNetTreeNode, IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NeuroNetNode"/> class.
		/// </summary>
		/// <param name="neuroData">Neuro data.</param>
		/// <param name="children">Children.</param>
		public NeuroNetNode([NotNull] NeuroData<double> neuroData, [NotNull] IEnumerable<INeuroNetTreeNode> children)
		{
			Argument.IsNotNull(neuroData, "neuroData");
			Argument.IsNotNull(children, "children");

			NeuroData = neuroData;
			// Children are copied so later changes to the source sequence do not affect the node.
			Children = children.ToArray();
			// The supported set is the union of all children's symbols with duplicates removed,
			// computed once; the node itself adds none.
			SupportedSymbols = Children
				.SelectMany(c => c.SupportedSymbols)
				.Distinct()
				.ToArray();
		}

		/// <summary>
		/// Gets neuro network data.
		/// </summary>
		/// <value>
		/// <see cref="NeuroData" />.
		/// </value>
		[NotNull]
		public NeuroData<double> NeuroData { get; }

		/// <summary>
		/// Gets node children.
		/// </summary>
		/// <value>
		/// <see cref="IReadOnlyList{INeuroNetTreeNode}"/>
		/// </value>
		[NotNull]
		public IReadOnlyList<INeuroNetTreeNode> Children { get;}

		/// <summary>
		/// Gets symbols which can be recognized with child nodes.
		/// </summary>
		[NotNull]
		public IReadOnlyList<string> SupportedSymbols { get; }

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
			// Dispose is idempotent; children that are not IDisposable, such as output leaves, are
			// skipped.
			if (!IsDisposed)
			{
				foreach (var child in Children)
					(child as IDisposable)?.Dispose();
				// Children are released before this node's own network data.
				NeuroData.Dispose();
			    IsDisposed = true;
			}
		}
	}
}
