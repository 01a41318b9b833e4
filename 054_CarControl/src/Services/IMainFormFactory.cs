/*
 * Creates the application's main form.
 */
using System.Windows.Forms;

namespace CarControl.Services
{
    public interface IMainFormFactory
    {
        Form CreateMainForm();
    }
}
