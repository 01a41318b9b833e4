/*
 * Shows a resolved form modally and disposes of it afterwards.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Dalledor;

namespace CarControl.Services
{
	public static class ViewResolverExtensions
	{
		[SuppressMessage("Microsoft.Design", "CA1062:Проверить аргументы или открытые методы", Justification = "<Ожидание>")]
		public static DialogResult ShowDialog<T>([NotNull] this IViewResolver viewResolver, [CanBeNull] IWin32Window owner = null) where T : Form
		{
		    // The using block disposes of the form after it closes, because a form shown with
		    // ShowDialog is not disposed automatically.
		    using (T view = viewResolver.Resolve<T>())
		    {
		        // Without an owner, WinForms uses the active window as the owner.
		        return owner != null ? view.ShowDialog(owner) : view.ShowDialog();
		    }
		}
	}
}
