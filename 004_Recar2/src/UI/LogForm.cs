/*
 * Log window whose content and layout are all built by InitializeComponent.
 */
namespace Recar2.UI
{
    using System.Windows.Forms;

    using Dalledor.Diagnostics.Logs;

    sealed partial class LogForm : Form
    {
        public LogForm() => this.InitializeComponent();
    }
}
