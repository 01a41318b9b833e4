/*
 * Predicate over named parameters, returning a bool for each setting passed in.
 */
namespace Dalledor.Setup.Settings
{
	public interface ISettingFilter
	{
		bool Filter(INamedParameter setting);
	}
}
