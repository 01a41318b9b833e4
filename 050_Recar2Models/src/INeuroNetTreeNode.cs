using System.Collections.Generic;

namespace Recar2.Models
{
	/// <summary>
	/// Узел дерева нейросетей.
	/// </summary>
	public interface INeuroNetTreeNode
	{
		/// <summary>
		/// Поддерживаемые символы.
		/// </summary>
		IReadOnlyList<string> SupportedSymbols { get; }
		
		/// <summary>
		/// Дочерние узлы.
		/// </summary>
		IReadOnlyList<INeuroNetTreeNode> Children { get; }
	}
}
