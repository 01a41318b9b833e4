using System.Windows.Forms.Design;

namespace Dalledor.Controls.Design
{
	/// <summary>
	/// The designer that the forms designer uses for the log view.
	/// </summary>
	internal class LogViewDesigner : ControlDesigner
	{
	}
}
