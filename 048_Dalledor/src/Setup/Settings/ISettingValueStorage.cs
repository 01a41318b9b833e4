/*
 * Value holder, untyped or typed; the generic Value hides the object property with new.
 */
namespace Dalledor.Setup.Settings
{
	public interface ISettingValueStorage
	{
		object Value { get; set; }
	}

	public interface ISettingValueStorage<T> : ISettingValueStorage
	{
		new T Value { get; set; }
	}
}
