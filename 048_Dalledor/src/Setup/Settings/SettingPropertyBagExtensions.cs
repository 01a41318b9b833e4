using Dalledor.Storage;
using Dalledor.Systems.Config;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// The property bag store of the older IGeneralSetting contract. The value goes through the
	/// setting's own store rules: a value equal to the default is not written, a name missing from
	/// the bag loads the default, and loading is not stopped by ReadOnly.
	/// </summary>
	public static class SettingPropertyBagExtensions
	{
		public static void SaveToConfig(this ISetting setting, PropertyBag pb)
		{
			Verify.Argument.IsNotNull(pb, "pb");

			var storage = new MemoryStorage();
			setting.SaveToConfig(new MemoryStorageWriter(storage));
			if (new MemoryStorageReader(storage).TryReadParameter(setting.ValueType, setting.Name, "Value", out object value))
				pb.SetValue(setting.ValueType, setting.Name, value);
		}

		public static void LoadFromConfig(this ISetting setting, PropertyBag pb)
		{
			Verify.Argument.IsNotNull(pb, "pb");

			var storage = new MemoryStorage();
			if (pb.ParameterExists(setting.Name))
				new MemoryStorageWriter(storage).WriteParameter(setting.Name, pb.GetValue(setting.Name));
			setting.LoadFromConfig(new MemoryStorageReader(storage));
		}
	}
}
