/*
 * Design-time designer for the imaging controls. It lets the base ControlDesigner build its lists
 * first, then removes the background image, IME, right-to-left, validation and Matrix properties
 * and two matching change events, so the designer's property grid does not offer them.
 */
namespace Dalledor.Imaging.Design
{
	using System.Collections;
	using System.ComponentModel;
	using System.Security.Permissions;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;

	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	internal sealed class ImageDesigner : ControlDesigner
	{
		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);

			properties.Remove("BackgroundImage");
			properties.Remove("BackgroundImageLayout");
			properties.Remove("ImeMode");
			properties.Remove("RightToLeft");
			properties.Remove("CausesValidation");
			properties.Remove("Matrix");

			var tabStopProp = (PropertyDescriptor)properties["TabStop"];
			var defaultAbbr = (DefaultValueAttribute)tabStopProp.Attributes[typeof(DefaultValueAttribute)];

		}

		protected override void PreFilterEvents(IDictionary events)
		{
			base.PreFilterEvents(events);

			events.Remove("RightToLeftChanged");
			events.Remove("CausesValidationChanged");
		}
	}
}
