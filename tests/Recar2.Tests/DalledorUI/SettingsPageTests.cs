using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Dalledor.Controls;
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

		// The colour editor's button paints its swatch (GDI+ under mono, where gdi32 has no pens
		// or brushes) in the setting's colour.
		[Fact]
		public void ColorSettingPaintsItsColourInTheButton()
		{
			var setting = new ColorSetting("Marker", "Marker", Color.FromArgb(200, 30, 60));
			using (var form = new Form { ClientSize = new Size(400, 120) })
			using (var page = new SettingsSetupControl(new ISetting[] { setting }) { Dock = DockStyle.Fill })
			{
				form.Controls.Add(page);
				((ISetupControl)page).BeforeSetup();
				form.Show();
				Application.DoEvents();
				var button = page.GetParameterControl(setting).Controls.OfType<ColorButton>().Single();
				using (var bitmap = new Bitmap(button.Width, button.Height))
				{
					button.DrawToBitmap(bitmap, new Rectangle(Point.Empty, button.Size));
					Assert.Equal(setting.Value.ToArgb(), bitmap.GetPixel(button.Width / 3, button.Height / 2).ToArgb());
				}
			}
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

		// A setting made from metadata, as the setting attributes make them, shows its address.
		[Fact]
		public void AddressSettingFromMetadataFormatsItsValue()
		{
			var setting = new IPAddressSetting(new SettingMetadata<IPAddress> { Name = "Camera", DefaultValue = IPAddress.Loopback });
			Assert.Equal("127.0.0.1", setting.FormatValue(setting.Value));
		}

		// A radio-button editor shows the setting's value before any click, and reads it back.
		[Fact]
		public void RadioButtonEditorReadsTheSettingsValueBeforeAnyClick()
		{
			var setting = new EnumSetting<DayOfWeek>("Day", "Day", SettingCategory.Default, false, DayOfWeek.Wednesday);
			setting.SettingControlOptions = RadioButtonsControl<DayOfWeek>.CreateSettingControlOptions();
			using (var editor = new RadioButtonsControl<DayOfWeek> { Setting = setting })
			{
				Assert.Equal(DayOfWeek.Wednesday, editor.Value);
			}
		}

		// A radio-button editor lays out again the buttons it rebuilds when its valid values are updated.
		[Fact]
		public void RadioButtonEditorLaysOutItsButtonsAfterAnUpdate()
		{
			var setting = new EnumSetting<DayOfWeek>("Day", "Day", SettingCategory.Default, false, DayOfWeek.Wednesday);
			setting.SettingControlOptions = RadioButtonsControl<DayOfWeek>.CreateSettingControlOptions();
			using (var editor = new RadioButtonsControl<DayOfWeek> { Width = 400, Setting = setting })
			{
				setting.RaiseValidValuesUpdated();
				var buttons = editor.Controls.OfType<MultiControl<RadioButton>>().Single();
				Assert.NotEqual(buttons.GetControl(0).Bounds, buttons.GetControl(1).Bounds);
			}
		}

		// An editor whose options transform the setting's value restores the transformed value.
		[Fact]
		public void EditorRestoresItsSavedValueInControlForm()
		{
			var setting = new StringSetting("Name", "Name", SettingCategory.Default, false, "gate");
			var options = TextBoxSettingControl.CreateSettingControlOptions();
			options.SettingToControlTransform = (Func<string, string>)(v => v.ToUpperInvariant());
			setting.SettingControlOptions = options;
			using (var editor = new TextBoxSettingControl { Setting = setting })
			{
				editor.Value = "other";
				editor.LoadSavedValue();
				Assert.Equal("GATE", editor.Value);
			}
		}

		// A time-span editor follows a range moved wholly above its old maximum.
		[Fact]
		public void TimeSpanEditorTakesARangeAboveItsOldMaximum()
		{
			var setting = new TimeSpanSetting("Wait", "Wait", SettingCategory.Default, "{0}", TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(5));
			using (var editor = new TimeSpanSettingControl { Setting = setting })
			{
				setting.SetMinMax(TimeSpan.FromSeconds(20), TimeSpan.FromSeconds(30));
				Assert.Equal(TimeSpan.FromSeconds(20), editor.Value);
			}
		}
	}
}
