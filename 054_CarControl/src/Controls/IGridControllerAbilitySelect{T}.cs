/*
 * Typed selection: the selected row controller is exposed as T, covariantly.
 */
namespace CarControl.Controls
{
    public interface IGridControllerAbilitySelect<out T> : IGridControllerAbilitySelect where T : IRowController
    {
        T SelectedController { get; }
    }
}
