/*
 * Resolves Control-derived views by type, with or without extra constructor parameters.
 */
using System.Windows.Forms;

namespace CarControl.Services
{
    public interface IViewResolver
    {
        T Resolve<T>() where T : Control;
        T Resolve<T>(params object[] parameters) where T : Control;
    }
}
