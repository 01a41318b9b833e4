/*
 * Fills a menu item with one checkable entry per known locale and keeps it in step with
 * Locale.Current. The constructor builds the entries, copies the current locale's image and native
 * name onto the parent item, and registers the selector as a locale observer. Clicking an entry
 * assigns Locale.Current, and NotifyChanged moves the check mark and the parent's image and text
 * to the current locale. Disposing the menu item raises Stopped.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms
{
    public sealed class LocaleSelector : ICurrentLocaleObserver
    {
        public event EventHandler? Stopped;

        public static LocaleSelector Create(ToolStripMenuItem menuItem)
        {
            return new LocaleSelector(menuItem);
        }

        private LocaleSelector(ToolStripMenuItem menuItem)
        {
            Verify.Argument.IsNotNull(menuItem, nameof(menuItem));

            MenuItem = menuItem;
            // Storing the selector in Tag ties it to the menu item, which keeps it reachable for
            // as long as the item is.
            MenuItem.Tag = this;
            foreach (ILocale locale in Locales.Known)
            {
                ToolStripMenuItem item = GetItemForLocale(locale);

                // The parent item shows the current locale's image and name, so it reads as the
                // selected value.
                if (locale == Locale.Current)
                {
                    MenuItem.Image = item.Image;
                    MenuItem.Text = item.Text;
                }
                MenuItem.DropDownItems.Add(item);
            }
            Locale.ObserveCurrentChanged(this);
            MenuItem.Disposed += OnMenuItemDisposed;
        }

        private void OnMenuItemDisposed(object? sender, EventArgs e)
        {
            // The handler removes itself first, so Stopped is raised for the first disposal only.
            MenuItem.Disposed -= OnMenuItemDisposed;
            Stopped?.Invoke(this, EventArgs.Empty);
        }

        private ToolStripMenuItem MenuItem { get; }

        private static Image? GetLocaleImage(ILocale locale)
        {
            // PNGs not supported everywhere.
            if (!OperatingSystem.IsWindows())
            {
                return null;
            }

            // For example, culture "en-US" maps to "Dalledor.Icons.en-us-16.png". A missing
            // resource gives an item with no image.
            string resource = $"Dalledor.Icons.{locale.Culture.Name.ToLower()}-16.png";
            using Stream? imageStream = typeof(ICurrentLocaleObserver).Assembly.GetManifestResourceStream(resource);
            if (imageStream == null)
                return null;
            // A copy, as a bitmap needs its source stream open for its whole life.
            using var loaded = new Bitmap(imageStream);
            return new Bitmap(loaded);
        }

        private static ToolStripMenuItem GetItemForLocale(ILocale locale)
        {
            // The display text is the culture's native name; Tag carries the locale, so the click
            // handler and NotifyChanged can find it.
            return new ToolStripMenuItem(locale.Culture.NativeName, null, OnMenuItemClick)
            {
                Image = GetLocaleImage(locale),
                Tag = locale,
                Checked = Locale.Current == locale
            };
        }

        private static void OnMenuItemClick(object? sender, EventArgs e)
        {
            // Items without an ILocale tag are ignored.
            if (sender is not ToolStripItem { Tag: ILocale locale })
            {
                return;
            }
            Locale.Current = locale;
        }

        void ICurrentLocaleObserver.NotifyChanged()
        {
            // Nothing is touched once the menu item is disposed.
            if (MenuItem.IsDisposed)
            {
                return;
            }

            foreach (ToolStripItem dropDownItem in MenuItem.DropDownItems)
            {
                // Only entries that are menu items tagged with a locale are updated; an entry is
                // checked only if its locale is the current one, and that entry's image and text
                // are copied to the parent. Any other entries are left alone.
                if (dropDownItem is ToolStripMenuItem item && item.Tag is ILocale locale)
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
