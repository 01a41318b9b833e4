/*
 * Carries the options used to build an editing control for a setting: the provider, buffering
 * mode, change watching, tool tip, image, the text shown for a null value and two untyped
 * transform delegates. The generic subclass adds a hook that applies these options to a control of
 * a given type.
 */
using System;
using System.Drawing;

using Dalledor.Localization;

namespace Dalledor.Setup.Settings
{
	public class SettingControlOptions
	{
		public SettingControlOptions(ISettingControlProvider settingControlProvider)
		{
			Verify.Argument.IsNotNull(settingControlProvider, nameof(settingControlProvider));

			SettingControlProvider = settingControlProvider;
			// The null-value text starts out as an empty constant string rather than null.
			NullValueStringSource = new ConstantString(string.Empty);
		}
		public ISettingControlProvider SettingControlProvider { get; }
		public ControlBufferMode BufferMode { get; set; }
		public bool WatchSettingChanges { get; set; }
		public string ToolTip { get; set; }
		public Image Image { get; set; }
		public string NullValueString
		{
			// Reads through NullValueStringSource, so assigning a different source changes this
			// text. It yields null when the source is set to null, and the setter always wraps a
			// fixed string.
			get { return NullValueStringSource?.Value; }
			set { NullValueStringSource = new ConstantString(value); }
		}
		public IStringSource NullValueStringSource { get; set; }
		public Delegate SettingToControlTransform { get; set; }
		public Delegate ControlToSettingTransform { get; set; }
	}
	public abstract class SettingControlOptionsEx<TControl> : SettingControlOptions
	{
		public abstract void ApplyTo(TControl control);

		protected SettingControlOptionsEx(ISettingControlProvider provider) : base(provider)
		{
		}
	}
}
