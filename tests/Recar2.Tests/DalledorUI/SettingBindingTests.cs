using System;
using Dalledor.Setup.Settings;
using Xunit;

namespace Recar2.Tests.DalledorUI
{
	// Job: settings of a settings page tied to each other by bindings (PushBinding, PullBinding):
	// a change of one setting is converted and written to the other.
	public class SettingBindingTests
	{
		private static IntegerSetting NewSetting(string name) => new IntegerSetting(name, name, "{0}", 0, 100, 10);

		[Fact]
		public void BindingsKeepFollowingAfterAConversionFails()
		{
			var pushed = NewSetting("Pushed");
			var pushing = NewSetting("Pushing");
			var pulled = NewSetting("Pulled");
			var pulling = NewSetting("Pulling");
			using (new PushBinding<int, int>(pushing, pushed, v => 100 / v))
			using (new PullBinding<int, int>(pulled, pulling, v => 100 / v))
			{
				Assert.Throws<DivideByZeroException>(() => pushing.Value = 0);
				Assert.Throws<DivideByZeroException>(() => pulling.Value = 0);

				pushing.Value = 4;
				pulling.Value = 5;
				Assert.Equal(25, pushed.Value);
				Assert.Equal(20, pulled.Value);
			}
		}
	}
}
