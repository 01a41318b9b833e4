namespace CarControl.Framework.Tags
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  using CarControl.Tags.Framework.Resources;

  using global::Dalledor;

  /// <summary>
  ///   Host control for tag source setup controls.
  /// </summary>
  /// <remarks>
  ///   This control is not localizable and has it's localizable strings written directly as strings rather than loaded from
  ///   a resource file.
  /// </remarks>
  public class TagSourceHostControl : UserControl
  {
    /// <summary>
    /// Supplies a fresh configuration from the current UI state each time a source is created.
    /// </summary>
    private readonly IConfigurableControl _configurableControl;

    private IDisposable _tagSourceToken;

    private IContainer components;

    private Label _lblTagSourceName;

    private PictureBox _pbTagIcon;

    /// <summary>
    ///   Initializes a new instance of the <see cref="TagSourceHostControl" /> class.
    /// </summary>
    /// <param name="configurableControl">
    ///   The configurable control.
    /// </param>
    /// <param name="tagSourceFactory">
    ///   The tag source factory.
    /// </param>
    public TagSourceHostControl([NotNull] IConfigurableControl configurableControl,
      [NotNull] ITagSourceFactory tagSourceFactory)
    {
      Verify.Argument.IsNotNull(tagSourceFactory, nameof(tagSourceFactory));
      Verify.Argument.IsNotNull(configurableControl, nameof(configurableControl));
      this._configurableControl = configurableControl;
      this.TagSourceFactory = tagSourceFactory;
      this.InitializeComponent();
      this.Font = SystemFonts.MessageBoxFont;

      // Falls back to the generic tag image when the factory has no icon.
      this._pbTagIcon.Image = tagSourceFactory.MenuIcon ?? TagsResources.ImgTag;
      this._lblTagSourceName.Text = this.TagSourceFactory.DisplayName.Value;
      // A setup control is placed below the header row, indented past the icon. With icon width 16
      // and label padding 0 the indent is 17, and the host grows by the control's height.
      if (configurableControl is Control control)
      {
        int originalSourceHeight = this.Height;
        int leftMargin = this._pbTagIcon.Width + 1 + this._lblTagSourceName.Padding.Left;
        this.Height += control.Height;
        control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        control.Width = this.Width - leftMargin;
        control.Left = leftMargin;
        control.Top = originalSourceHeight;
        control.Parent = this;
      }
    }

    /// <summary>
    ///   Gets the tag source configuration.
    /// </summary>
    [CanBeNull]
    private ITagSourceConfiguration Configuration
    {
      get
      {
        // Null when the control returns a configuration of another type; the factory then receives
        // null.
        ITagSourceConfiguration configuration = this._configurableControl.CreateConfiguration() as ITagSourceConfiguration;
        if (configuration is ITagSourceConfiguration result)
        {
          return result;
        }

        return null;
      }
    }

    /// <inheritdoc />
    [NotNull]
    private ITagSourceFactory TagSourceFactory { get; }

    /// <summary>
    ///   Creates a new <see cref="ITagSource" /> instance each time this method is called, based on the specified
    ///   configuration.
    /// </summary>
    public ITagSource CreateTagSource()
    {
      // Each call disposes the source created last time. Callers must not keep using an earlier
      // result.
      this._tagSourceToken?.Dispose();
      ITagSource tagSource = this.TagSourceFactory.Create(this.Configuration);
      this._tagSourceToken = tagSource as IDisposable;
      return tagSource;
    }

    /// <summary>
    ///   Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control" /> and its child controls and
    ///   optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">
    ///   true to release both managed and unmanaged resources; false to release only unmanaged resources.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    ///   The required method for Designer support. Do not modify the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this._lblTagSourceName = new Label();
      this._pbTagIcon = new PictureBox();
      ((ISupportInitialize)(this._pbTagIcon)).BeginInit();
      this.SuspendLayout();
      this._lblTagSourceName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this._lblTagSourceName.AutoEllipsis = true;
      this._lblTagSourceName.Location = new Point(17, 0);
      this._lblTagSourceName.Name = "_lblTagSourceName";
      this._lblTagSourceName.Size = new Size(259, 18);
      this._lblTagSourceName.TabIndex = 3;
      this._lblTagSourceName.Text = "//TAG_SOURCE_NAME//";
      this._lblTagSourceName.TextAlign = ContentAlignment.MiddleLeft;
      this._pbTagIcon.Location = new Point(1, 1);
      this._pbTagIcon.Name = "_pbTagIcon";
      this._pbTagIcon.Size = new Size(16, 16);
      this._pbTagIcon.TabIndex = 2;
      this._pbTagIcon.TabStop = false;
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this._lblTagSourceName);
      this.Controls.Add(this._pbTagIcon);
      this.Margin = new Padding(3, 3, 3, 6);
      this.Name = "TagSourceHostControl";
      this.Size = new Size(275, 18);
      ((ISupportInitialize)(this._pbTagIcon)).EndInit();
      this.ResumeLayout(false);
    }
  }
}
