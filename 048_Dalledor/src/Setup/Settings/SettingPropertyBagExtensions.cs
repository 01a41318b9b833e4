using Dalledor.Systems.Config;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// The property bag store of the older IGeneralSetting contract: a value equal to the default
	/// is not written, and a name missing from the bag loads the default.
	/// </summary>
	public static class SettingPropertyBagExtensions
	{
		public static void SaveToConfig(this ISetting setting, PropertyBag pb)
		{
			Verify.Argument.IsNotNull(pb, "pb");

			object value = setting.GetValue();
			if (!Equals(value, setting.GetDefaultValue()))
				pb.SetValue(setting.ValueType, setting.Name, value);
		}

		public static void LoadFromConfig(this ISetting setting, PropertyBag pb)
		{
			Verify.Argument.IsNotNull(pb, "pb");

			setting.SetValue(pb.GetValue(setting.Name, setting.GetDefaultValue()));
		}
	}
}
