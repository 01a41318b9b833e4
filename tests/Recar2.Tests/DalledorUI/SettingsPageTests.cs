using Dalledor.Setup;
using Dalledor.Setup.Controls;
using Dalledor.Setup.Settings;
using Dalledor.Storage;
using Xunit;

namespace Recar2.Tests.DalledorUI
{
	// Job: a settings page of the programs (SettingsSetupControl over the settings an algorithm
	// exposes): a value set in its editor is applied to the setting, stored and read back.
	public class SettingsPageTests
	{
		private static IntegerSetting NewThreshold() => new IntegerSetting("Threshold", "Threshold", "{0}", 0, 100, 10);

		[Fact]
		public void ValueSetInTheSetupControlIsStoredAndReadBack()
		{
			var setting = NewThreshold();
			using (var page = new SettingsSetupControl(new ISetting[] { setting }))
			{
				ISetupControl setup = page;
				setup.BeforeSetup();
				page.CreateControl();
				var editor = (TrackBarSettingControl<int>)page.GetParameterControl(setting);
				editor.Value = 42;
				Assert.True(setup.Apply());
				setup.AfterSetup();
			}
			Assert.Equal(42, setting.Value);

			var storage = new MemoryStorage();
			setting.SaveToConfig(new MemoryStorageWriter(storage));
			var restored = NewThreshold();
			restored.LoadFromConfig(new MemoryStorageReader(storage));

			Assert.Equal(42, restored.Value);
		}

		[Fact]
		public void DefaultValueIsNotStoredAndAMissingValueLoadsTheDefault()
		{
			var setting = NewThreshold();
			var storage = new MemoryStorage();
			setting.SaveToConfig(new MemoryStorageWriter(storage));

			var restored = NewThreshold();
			restored.Value = 77;
			restored.LoadFromConfig(new MemoryStorageReader(storage));

			Assert.Equal(10, restored.Value);
		}
	}
}
