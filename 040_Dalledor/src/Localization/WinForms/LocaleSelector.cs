/*
 * Fills a menu item with one entry per known locale, shows the current locale's icon and native
 * name on the parent item, and sets Locale.Current when an entry is clicked. As a locale observer,
 * it moves the check mark and updates the parent's text and image when the current locale changes.
 * It raises Stopped once the menu item is disposed.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms
{
	public sealed class LocaleSelector : ICurrentLocaleObserver
	{
		public event EventHandler Stopped;

		public static LocaleSelector Create(ToolStripMenuItem menuItem)
		{
			return new LocaleSelector(menuItem);
		}

		LocaleSelector(ToolStripMenuItem menuItem)
		{
			Verify.Argument.IsNotNull(menuItem, nameof(menuItem));

			MenuItem = menuItem;
			// The Tag keeps the selector reachable for as long as the menu item is.
			MenuItem.Tag = this;

			foreach (ILocale locale in Locales.Known)
			{
				ToolStripMenuItem menuItemLocale = GetItemForLocale(locale);

				if (locale == Locale.Current)
				{
					// Select menu item
					MenuItem.Image = menuItemLocale.Image;
					MenuItem.Text = menuItemLocale.Text;
				}

				MenuItem.DropDownItems.Add(menuItemLocale);
			}

			Locale.ObserveCurrentChanged(this);

			MenuItem.Disposed += OnMenuItemDisposed;
		}

		ToolStripMenuItem MenuItem
		{
			get;
		}

		void OnMenuItemDisposed(object sender, EventArgs e)
		{
			MenuItem.Disposed -= OnMenuItemDisposed;

			Stopped?.Invoke(this, EventArgs.Empty);
		}

		ToolStripMenuItem GetItemForLocale(ILocale locale)
		{
			// Create localized menu item
			System.Drawing.Image img = null;
			// A culture named "en-US" maps to the resource
			// "Dalledor.Localization.Icons.en-us-16.png"; a missing resource leaves the entry
			// without an image.
			using (Stream stream = typeof(LocaleSelector).Assembly.GetManifestResourceStream(
				$"Dalledor.Localization.Icons.{locale.Culture.Name.ToLower()}-16.png"))
			{
				if (stream != null)
				{
					using (var loaded = new System.Drawing.Bitmap(stream))
					{
						// GDI+ needs the source stream to stay open for a bitmap loaded from it,
						// so the image is copied before the stream closes.
						img = new System.Drawing.Bitmap(loaded);
					}
				}
			}

			return new ToolStripMenuItem(locale.Culture.NativeName, null, OnMenuItemClick)
			{
				Image = img,
				Tag = locale,
				Checked = Locale.Current == locale
			};
		}

		void OnMenuItemClick(object sender, EventArgs e)
		{
			ILocale locale = (ILocale)((ToolStripMenuItem)sender).Tag;

			if (locale != null)
			{
				Locale.Current = locale;
			}
		}

		void ICurrentLocaleObserver.NotifyChanged()
		{
			if (!MenuItem.IsDisposed)
			{
				foreach (ToolStripMenuItem item in MenuItem.DropDownItems.OfType<ToolStripMenuItem>())
				{
					if (item.Tag is ILocale locale)
					{
						if (locale == Locale.Current)
						{
							item.Checked = true;
							MenuItem.Image = item.Image;
							MenuItem.Text = item.Text;
						}
						else
						{
							item.Checked = false;
						}
					}
				}
			}
		}
	}
}
