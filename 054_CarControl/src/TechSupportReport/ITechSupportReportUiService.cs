/*
 * Shows the save-report dialog; owner is optional.
 */
using System.Windows.Forms;

namespace CarControl.TechSupportReport
{
    public interface ITechSupportReportUiService
    {
        DialogResult ShowSaveReportDialog(IWin32Window owner = null);
    }
}
