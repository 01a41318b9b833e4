/*
 * Groups the bindings of one UI element and, as a locale observer, rewrites all of them when
 * NotifyChanged is called; once disposed, it ignores further notifications.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Localization.WinForms
{
	internal class ElementLocalization : ICurrentLocaleObserver, IDisposable
	{
		public event EventHandler Stopped;

		protected virtual void OnStopped(EventArgs e)
		{
			Stopped?.Invoke(this, e);
		}

		public ElementLocalization(IReadOnlyCollection<LocalizationBinding> bindings)
		{
			Verify.Argument.IsNotNull(bindings, nameof(bindings));

			Bindings = bindings;
		}

		public IReadOnlyCollection<LocalizationBinding> Bindings
		{
			get;
		}

		public bool IsDisposed
		{
			get;
			private set;
		}

		public void NotifyChanged()
		{
			if (!IsDisposed)
			{
				foreach (LocalizationBinding binding in Bindings)
				{
					binding.UpdateValue();
				}
			}
		}

		protected virtual void Dispose(Boolean disposing)
		{
		}

		/// <summary>
		/// Disposal runs only once, in this order: the subclass hook, then the flag, then Stopped,
		/// so Stopped handlers already see IsDisposed as true.
		/// </summary>
		public void Dispose()
		{
			if (!IsDisposed)
			{
				GC.SuppressFinalize(this);
				Dispose(true);
				IsDisposed = true;
				OnStopped(EventArgs.Empty);
			}
		}
	}
}
