/*
 * Hides the background image, IME, right-to-left, validation and Matrix properties, plus the
 * right-to-left and validation change events, from the design-time property and event lists.
 */
using System.Collections;
using System.Security.Permissions;
using System.Windows.Forms.Design;

namespace Dalledor.Imaging.Design
{
	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	sealed class ImageDesigner : ControlDesigner
	{
		protected override void PreFilterProperties(IDictionary properties)
		{
			// The base filter runs first so the dictionary is filled before these entries are
			// taken out.
			base.PreFilterProperties(properties);

			properties.Remove("BackgroundImage");
			properties.Remove("BackgroundImageLayout");
			properties.Remove("ImeMode");
			properties.Remove("RightToLeft");
			properties.Remove("CausesValidation");
			properties.Remove("Matrix");
		}

		protected override void PreFilterEvents(IDictionary events)
		{
			base.PreFilterEvents(events);

			events.Remove("RightToLeftChanged");
			events.Remove("CausesValidationChanged");
		}
	}
}
