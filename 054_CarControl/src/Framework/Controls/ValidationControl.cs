/*
 * A small user control that shows, in the same spot, either a path validation error message or an
 * "open" link, depending on the last result passed to SetValidationResult. A click on the link is
 * passed on to the host as the LinkLabelLinkClicked event.
 */
using System;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;

namespace CarControl.Framework.Controls
{
  public partial class ValidationControl : UserControl
  {
    private static LocalizationScope LocalizationScope { get; } =
      new LocalizationScope("Automarshal.Framework.ValidationControl");

    public ValidationControl()
    {
      InitializeComponent();
      // Localizing runs after InitializeComponent, so the child labels already exist when their
      // placeholder texts are replaced.
      this.Localize(LocalizationScope);
    }

    private static readonly object LinkLabelLinkClickedEvent = new object();

    /// <summary>
    /// Handlers are stored in the control's Events list under the private key object above, not in
    /// a delegate field.
    /// </summary>
    public event EventHandler<LinkLabelLinkClickedEventArgs> LinkLabelLinkClicked
    {
      add { Events.AddHandler(LinkLabelLinkClickedEvent, value); }
      remove { Events.RemoveHandler(LinkLabelLinkClickedEvent, value); }
    }

    protected virtual void OnLinkLabelLinkClicked(LinkLabelLinkClickedEventArgs e)
    {
      ((EventHandler<LinkLabelLinkClickedEventArgs>)Events[LinkLabelLinkClickedEvent])?.Invoke(this, e);
    }

    /// <summary>
    /// A null result counts as invalid: the message text becomes null, the label is shown and the
    /// link is hidden.
    /// </summary>
    public void SetValidationResult(PathValidationResult result)
    {
      bool valid = result != null && result.IsValid;
      if (!valid)
        _lblMessage.Text = result?.ErrorMessage;

      _lblMessage.Visible = !valid;
      // Both labels sit at the same location, so exactly one of them is visible after this call.
      _linkLblOpen.Visible = valid;
    }

    private void _linkLblOpen_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      OnLinkLabelLinkClicked(e);
    }
  }
}
