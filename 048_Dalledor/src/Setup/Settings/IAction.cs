/*
 * Named parameter that also runs an operation when Perform is called.
 */
namespace Dalledor.Setup.Settings
{
	public interface IAction : INamedParameter
	{
		void Perform();
	}
}
