/*
 * Hosts a setup dialog for image transforms. The setup view in the right panel and the preview
 * view in the left panel both work against one DeferredParametersSource that wraps the caller's
 * source. When that wrapper raises ParametersChanged, the dialog is marked modified, which enables
 * the Apply button. Apply, and OK through Apply, call the wrapper's Apply and set
 * ParametersWereUpdated. Cancel only closes the dialog.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using Dalledor.AppServices;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;

namespace Dalledor.IPL
{
    public partial class ImageTransformSetupForm : Form
    {
        public ImageTransformSetupForm(ImageTransformSetupContext context, IParametersSource<ImageTransformParameters> parametersSource)
        {
            Verify.Argument.IsNotNull(context, nameof(context));
            Verify.Argument.IsNotNull(parametersSource, nameof(parametersSource));

            InitializeComponent();
            // Both child views get this wrapper instead of the caller's source. The only call that
            // reaches the caller's source from here is ParametersSource.Apply.
            ParametersSource = new DeferredParametersSource<ImageTransformParameters>(parametersSource);

            Font = SystemFonts.MessageBoxFont;
            this.Localize(LocalizationScope);

            var parameters = parametersSource.Parameters;

            _setup = new ImageTransformSetupView(context, ParametersSource) { Dock = DockStyle.Fill, Parent = _pnlSetup };
            _preview = new ImageTransformPreviewView(context, ParametersSource) { Dock = DockStyle.Fill, Parent = _pnlPreviewHost };

            // This subscription is made last, so a ParametersChanged raised while the views are
            // being built does not mark the dialog modified.
            ParametersSource.ParametersChanged += OnParametersChanged;
        }

        [NotNull]
        private DeferredParametersSource<ImageTransformParameters> ParametersSource { get; }

        private readonly ImageTransformPreviewView _preview;
        private readonly ImageTransformSetupView _setup;

        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.IPL.ImageTransformSetupForm");
        private bool _isModified;
        public bool IsModified
        {
            get { return _isModified; }
            // Acts only when the value changes. This keeps the Apply button's Enabled state equal
            // to the flag; the designer also starts that button disabled, which matches the
            // initial false.
            private set
            {
                if (_isModified != value)
                {
                    _isModified = value;
                    _btnApply.Enabled = value;
                }
            }
        }

        public bool ParametersWereUpdated { get; private set; }

        protected override void OnShown(EventArgs e)
        {
            // Takes the size at first show as the minimum, so the user can enlarge the dialog but
            // not shrink it below that size.
            this.MinimumSize = this.Size;

            base.OnShown(e);
        }

        private void OnParametersChanged(object sender, EventArgs e)
        {
            IsModified = true;
        }

        /// <summary>
        /// Does nothing when nothing has changed since the last apply. Pressing OK without edits
        /// therefore leaves ParametersWereUpdated false.
        /// </summary>
        private void Apply()
        {
            if (IsModified)
            {
                ParametersSource.Apply();
                ParametersWereUpdated = true;
                IsModified = false;
            }
        }

        /// <summary>
        /// Apply runs before Close, so the changes are pushed before the form closes; the designer
        /// also gives this button DialogResult.OK.
        /// </summary>
        private void _btnOK_Click(object sender, EventArgs e)
        {
            Apply();
            this.Close();
        }

        private void _btnApply_Click(object sender, EventArgs e)
        {
            Apply();
        }

        private void _btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
