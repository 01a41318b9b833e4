/*
 * Base class that supplies toolbar items for filtering logs: subclasses expose their ToolStripItem
 * list through Items and build it with the static factory helpers here. Six helpers make
 * image-only toggle buttons, one per log level. Each starts checked and shows a 16 pixel icon from
 * the given LogViewIconSet, or from the default set when none is passed. Another helper makes a
 * setup button with an icon built from embedded PNGs in three sizes and with localized text.
 * Disposal follows the standard pattern, and subclasses override Dispose(bool) to release their
 * own resources.
 */
using Dalledor.Controls;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using System;
using System.Collections.Generic;
using System.Runtime.Versioning;
using System.Windows.Forms;
using static Dalledor.Diagnostics.Logs.LogViewToolStrip;

namespace Dalledor.Diagnostics.Logs {
    [SupportedOSPlatform("windows")]
    public abstract class FilterUIBase : IFilterUI, IDisposable {
        /// <summary>
        /// Shared by every button from CreateAdvancedFilterSetupButton; static property
        /// initializers run in the order written, before the first use of the class.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope($"Dalledor.Diagnostics.Logs.FilterUIBase");
        /// <summary>
        /// One icon resource for 16, 24 and 32 pixel images, which the setup button binds at size
        /// 16.
        /// </summary>
        private static IIconResource ConfigureIcon { get; } = MakeIconResource("config", 16, 24, 32);
        protected static ToolStripButton CreateAdvancedFilterSetupButton() {
            var button = new ToolStripButton {
                DisplayStyle = ToolStripItemDisplayStyle.Image,
                Text = "%SetupFilter%"
            };
            // The %SetupFilter% text is already set when Localize is applied below; with
            // image-only display, Text still serves as the button's automatic tooltip.
            button.BindIcon(ConfigureIcon, 16);
            button.Localize(LocalizationScope);
            return button;
        }

        /// <summary>
        /// The doubled braces keep a literal {0} in the interpolated name, so for name config the
        /// template is Dalledor.Logs.Appenders.LogViewAppender.Icons.config-{0}.png, passed along
        /// with the sizes; resources come from the assembly of LogViewToolStrip.
        /// </summary>
        static IIconResource MakeIconResource(string name, params int[] sizes)
            => new AssemblyEmbeddedResourceIcon(
                typeof(LogViewToolStrip).Assembly,
                $"Dalledor.Logs.Appenders.LogViewAppender.Icons.{name}-{{0}}.png",
                sizes
            );

        /// <summary>
        /// Every level button starts checked and flips its checked state on each click; its Text is
        /// hidden by the image-only style but still becomes the automatic tooltip.
        /// </summary>
        protected static ToolStripButton CreateFatalButton(LogViewIconSet iconSet = null) {
            var button = new ToolStripButton {
                Checked = true,
                CheckOnClick = true,
                CheckState = CheckState.Checked,
                DisplayStyle = ToolStripItemDisplayStyle.Image,
                Text = "Fatal"
            };
            // A null icon set falls back to LogViewIconSet.Default; each level factory below
            // repeats this pattern.
            button.BindIcon((iconSet ?? LogViewIconSet.Default).Fatal, 16);
            return button;
        }
        protected static ToolStripButton CreateErrorButton(LogViewIconSet iconSet = null) {
            var button = new ToolStripButton {
                Checked = true,
                CheckOnClick = true,
                CheckState = CheckState.Checked,
                DisplayStyle = ToolStripItemDisplayStyle.Image,
                Text = "Error"
            };
            button.BindIcon((iconSet ?? LogViewIconSet.Default).Error, 16);
            return button;
        }
        protected static ToolStripButton CreateWarningButton(LogViewIconSet iconSet = null) {
            var button = new ToolStripButton {
                Checked = true,
                CheckOnClick = true,
                CheckState = CheckState.Checked,
                DisplayStyle = ToolStripItemDisplayStyle.Image,
                Text = "Warning"
            };
            button.BindIcon((iconSet ?? LogViewIconSet.Default).Warning, 16);
            return button;
        }
        protected static ToolStripButton CreateInfoButton(LogViewIconSet iconSet = null) {
            var button = new ToolStripButton {
                Checked = true,
                CheckOnClick = true,
                CheckState = CheckState.Checked,
                DisplayStyle = ToolStripItemDisplayStyle.Image,
                Text = "Information"
            };
            button.BindIcon((iconSet ?? LogViewIconSet.Default).Info, 16);
            return button;
        }
        protected static ToolStripButton CreateDebugButton(LogViewIconSet iconSet = null) {
            var button = new ToolStripButton {
                Checked = true,
                CheckOnClick = true,
                CheckState = CheckState.Checked,
                DisplayStyle = ToolStripItemDisplayStyle.Image,
                Text = "Debug"
            };
            button.BindIcon((iconSet ?? LogViewIconSet.Default).Debug, 16);
            return button;
        }
        protected static ToolStripButton CreateTraceButton(LogViewIconSet iconSet = null) {
            var button = new ToolStripButton {
                Checked = true,
                CheckOnClick = true,
                CheckState = CheckState.Checked,
                DisplayStyle = ToolStripItemDisplayStyle.Image,
                Text = "Trace"
            };
            button.BindIcon((iconSet ?? LogViewIconSet.Default).Trace, 16);
            return button;
        }

        /// <summary>
        /// Items the subclass contributes; the base class never creates or disposes them itself.
        /// </summary>
        public abstract IReadOnlyList<ToolStripItem> Items { get; }
        protected FilterUIBase() {
        }
        /// <summary>
        /// Runs only if Dispose was never called, because Dispose suppresses finalization; passing
        /// false tells overrides not to touch other managed objects.
        /// </summary>
        ~FilterUIBase() {
            Dispose(false);
        }
        /// <summary>
        /// Empty hook: overrides free their own resources, and free managed ones only when
        /// disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
        }

        public bool IsDisposed { get; private set; }
        /// <summary>
        /// Repeated calls do nothing. IsDisposed is set only after Dispose(true) returns, so if an
        /// override throws, the object stays undisposed and its finalizer remains registered.
        /// </summary>
        public void Dispose() {
            if (!IsDisposed) {
                Dispose(true);
                GC.SuppressFinalize(this);
                IsDisposed = true;
            }
        }
    }
}
