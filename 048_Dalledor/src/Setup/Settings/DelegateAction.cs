using Dalledor.Setup.Controls;
using Dalledor.Verify;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Represents a user interface action based on specfied delegate
/// </summary>
public sealed class DelegateAction : BaseAction
{
    /// <summary>
    /// Called on every Perform with no arguments, so any state has to be captured by the delegate
    /// itself.
    /// </summary>
    readonly System.Windows.Forms.MethodInvoker _actionDelegate;
    /// <summary>
    /// Initializes a new instance of the <see cref="DelegateAction"/> class with given arguments and specified delegate as a action's body.
    /// </summary>
    /// <param name="name">Unique name of the action.</param>
    /// <param name="displayName">Text that contains a visual description of a action.</param>
    /// <param name="category">The category in which the action will be grouped.</param>
    /// <param name="advanced">Indicates whether the action is to be considered advanced.</param>
    /// <param name="actionDelegate">The delegate which will be invoked when <see cref="BaseAction.Perform"/> is called.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/>, <paramref name="category"/> or <paramref name="actionDelegate"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public DelegateAction(string name, string displayName, SettingCategory category, bool advanced, System.Windows.Forms.MethodInvoker actionDelegate) : base(name, displayName, category, advanced)
    {
        // Checked here so that Perform can call the delegate without a null test.
        Argument.IsNotNull(actionDelegate, nameof(actionDelegate));
        _actionDelegate = actionDelegate;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DelegateAction"/> class with given arguments and specified delegate as a action's body.
    /// </summary>
    /// <param name="name">Unique name of the action.</param>
    /// <param name="displayName">Text that contains a visual description of a action.</param>
    /// <param name="category">The category in which the action will be grouped.</param>
    /// <param name="actionDelegate">The delegate which will be invoked when <see cref="BaseAction.Perform"/> is called.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/>, <paramref name="category"/> or <paramref name="actionDelegate"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public DelegateAction(string name, string displayName, SettingCategory category, System.Windows.Forms.MethodInvoker actionDelegate) : this(name, displayName, category, false, actionDelegate)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DelegateAction"/> class with given arguments and specified delegate as a action's body.
    /// </summary>
    /// <param name="name">Unique name of the action.</param>
    /// <param name="displayName">Text that contains a visual description of a action.</param>
    /// <param name="actionDelegate">The delegate which will be invoked when <see cref="BaseAction.Perform"/> is called.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="actionDelegate"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public DelegateAction(string name, string displayName, System.Windows.Forms.MethodInvoker actionDelegate) : this(name, displayName, SettingCategory.Default, false, actionDelegate)
    {
    }

    /// <summary>
    /// Creates an instance of the default <see cref="SettingControlOptions"/> that describes an appearance of a visual component for this action.
    /// </summary>
    /// <returns>A new instance of the default <see cref="SettingControlOptions"/>.</returns>
    protected override SettingControlOptions CreateDefaultSettingControlOptions()
        => ButtonActionControl.CreateSettingControlOptions();

    /// <summary>
    /// Performs a setting action.
    /// </summary>
    public override void Perform()
    {
        // Exceptions from the delegate pass straight to the caller of Perform.
        _actionDelegate();
    }
}
