/*
 * BindTo wraps a scalable value in a DpiBoundValue whose DPI is read from the widget's DeviceDpi
 * each time it is requested. It throws ArgumentNullException for a null widget or value.
 */
using System;

using Dalledor.Layout;

namespace Dalledor.Widgets
{
	public static class ScalableExtensions
	{
		public static DpiBoundValue<T> BindTo<T>(this IScalable<T> scalable, Widget widget) => new WidgetBoundValue<T>(widget ?? throw new ArgumentNullException(nameof(widget)), scalable ?? throw new ArgumentNullException(nameof(scalable)));

		private sealed class WidgetBoundValue<T> : DpiBoundValue<T>
		{
			public WidgetBoundValue(Widget widget, IScalable<T> value)
				: base(value)
			{
				Widget = widget;
			}

			private Widget Widget { get; }

			protected override int Dpi => Widget.DeviceDpi;
		}
	}
}
