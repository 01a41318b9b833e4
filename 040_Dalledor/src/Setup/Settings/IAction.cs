/*
 * Named parameter that can be performed rather than holding a value.
 */
namespace Dalledor.Setup.Settings {
    public interface IAction: INamedParameter {
        void Perform();
    }
}
