/*
 * Wraps a parameterless delegate as a setup action shown as a button, and runs the delegate
 * whenever Perform is called.
 */
using System.Windows.Forms;

namespace Dalledor.Setup.Settings
{
	public sealed class DelegateAction : BaseAction
	{
		private readonly MethodInvoker _actionDelegate;

		public DelegateAction(string name, string displayName, SettingCategory category, bool advanced, MethodInvoker actionDelegate) : base(name, displayName, category, advanced)
		{
			// Because null is rejected here, Perform needs no null check of its own.
			Verify.Argument.IsNotNull(actionDelegate, nameof(actionDelegate));

			_actionDelegate = actionDelegate;
		}

		public DelegateAction(string name, string displayName, SettingCategory category, MethodInvoker actionDelegate) : this(name, displayName, category, false, actionDelegate)
		{
		}

		public DelegateAction(string name, string displayName, MethodInvoker actionDelegate) : this(name, displayName, SettingCategory.Default, false, actionDelegate)
		{
		}

		protected override SettingControlOptions CreateDefaultSettingControlOptions() => Controls.ButtonActionControl.CreateSettingControlOptions();

		/// <summary>
		/// Runs synchronously on the calling thread, and any exception thrown by the delegate
		/// propagates to the caller.
		/// </summary>
		public override void Perform() => _actionDelegate();
	}
}
