/*
 * Builds a render context for a WinForms Control. The generic form's new Create returns the
 * concrete context type T.
 */
using System.Windows.Forms;

namespace Dalledor.Widgets {
    public interface IWidgetRenderContextFactory {
        IWidgetRenderContext Create(Control control);
    }

    public interface IWidgetRenderContextFactory<out T>: IWidgetRenderContextFactory
        where T: IWidgetRenderContext {

        new T Create(Control control);        
    }
}
