using System;

namespace Dalledor.Setup
{
	/// <summary>
	/// A control that edits a set of parameters inside a setup form. The form calls BeforeSetup
	/// and AfterSetup around its life, ControlShow and ControlHide as its page is shown and left,
	/// and Apply to store the edited values.
	/// </summary>
	public interface ISetupControl
	{
		/// <summary>
		/// Raised when the user changes a value.
		/// </summary>
		event EventHandler<ValueModifiedEventArg> Modified;

		bool IsModify { get; }

		bool SupportsSetDefaults { get; }

		void BeforeSetup();
		void AfterSetup();
		void ControlShow();
		void ControlHide();
		void UpdateControl();

		/// <summary>
		/// Stores the edited values; false keeps the form open.
		/// </summary>
		bool Apply();

		void SetDefaults();
	}

	/// <summary>
	/// Makes the setup control for an object.
	/// </summary>
	public interface ISetupControlProvider
	{
		ISetupControl CreateControl(object obj);
	}

	/// <summary>
	/// Makes the setup control for an object of a known type.
	/// </summary>
	public interface ISetupControlProvider<in T> : ISetupControlProvider
	{
		ISetupControl CreateControl(T obj);
	}
}
