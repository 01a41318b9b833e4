/*
 * Shows a five-step configuration wizard as a modal dialog. The constructor builds the steps
 * around one shared ConfigurationContext and activates the first step, and Next and Prev then move
 * through the step array by index. Every switch goes through the ActiveStep setter: it sends Leave
 * to the old step, docks the new step's view into the content panel, sends Enter to the new step,
 * then detaches the old view and updates the buttons. Moving forward and finishing wait on each
 * step's asynchronous CanNavigate answer, but moving back does not. Finish closes the dialog with
 * OK, and Cancel closes it with Cancel.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dalledor.Framework;
using Dalledor.GdiPlus;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;

namespace Dalledor.Video.IPConf
{
  internal class IPCameraConnectionWizard : Form
  {
    #region Resources

    #region NextButtonText

    private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Video.IPConf.IPCameraConnectionWizard");

    private static IStringSource NextButtonText { get; } = new LocalizedString(LocalizationScope + "Next");

    private static IStringSource FinishButtonText { get; } = new LocalizedString(LocalizationScope + "Finish");

    #endregion

    #endregion

    #region ActiveStep

    private IWizardStep _activeStep;

    /// <summary>
    /// Leave goes to the old step before the new step gets Enter, so anything a step writes to the
    /// shared context on Leave is already stored when the next step is entered.
    /// </summary>
    private IWizardStep ActiveStep
    {
      get { return _activeStep; }
      set
      {
        // Assigning the step that is already active does nothing, so no extra Leave/Enter pair is
        // raised.
        if (!ReferenceEquals(_activeStep, value))
        {
          Control currentStepView = null;
          if (_activeStep != null)
          {
            _activeStep.OnNavigation(WizardStepNavigation.Leave);
            currentStepView = _activeStep.View;
          }

          _activeStep = value;
          if (_activeStep != null)
          {
            _lblStepTitle.Text = value.Title.Value;
            _activeStep.View.Dock = DockStyle.Fill;
            _activeStep.View.Parent = _pnlContentHost;
            _activeStep.OnNavigation(WizardStepNavigation.Enter);
          }

          // This removes the old view from the content panel only. Its step still holds the view,
          // so it is re-attached with its state if that step becomes active again.
          if (currentStepView != null)
          {
            // ReSharper disable once AssignNullToNotNullAttribute
            currentStepView.Parent = null;
          }

          // With five steps, index 0 disables Prev and index 4 (4 >= 5 - 1) shows the Finish text.
          // A null step gives -1, which is neither first nor last.
          var currentStepIndex = Array.IndexOf(_steps, value);
          var isFirstStep = currentStepIndex == 0;
          var isLastStep = currentStepIndex >= (_steps.Length - 1);
          _btnPrev.Enabled = !isFirstStep;
          _btnNext.Text = isLastStep ? FinishButtonText.Value : NextButtonText.Value;
        }
      }
    }

    #endregion

    #region ctor()

    public IPCameraConnectionWizard(ConfigurationContext context)
    {
      Verify.Argument.IsNotNull(context, nameof(context));

      InitializeComponent();
      this.Localize(LocalizationScope);
      // This replaces the designer's 701×465 client size with 700×465 at default DPI, rescaled for
      // the current DPI.
      ClientSize = DpiConverter.DefaultToCurrent.Rescale(new System.Drawing.Size(700, 465));

      //set font
      Font = System.Drawing.SystemFonts.MessageBoxFont;
      _lblStepTitle.Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold);

      // The array order is the navigation order, and all steps share the same context instance.
      _steps = new IWizardStep[]
      {
        new AuthorizationStep(context),
        new SelectAddressStep(context),
        new SelectCameraModelStep(context),
        new SelectConnectionStringStep(context),
        new SelectCaptureMethodStep(context)
      };

      // Going through the setter sends Enter to step 0 and disables Prev. No Leave is raised
      // because no step was active yet.
      ActiveStep = _steps[0];
    }

    #endregion

    #region OnLoad

    /// <inheritdoc />
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // The size reached after loading, including DPI rescaling, becomes the minimum size.
      MinimumSize = Size;
    }

    #endregion

    #region Wizard navigation

    #region MovePrev()

    /// <summary>
    /// Going back asks no step through CanNavigate, but the setter still sends Leave to the current
    /// step. On step 0 nothing happens.
    /// </summary>
    private void MovePrev()
    {
      var currentStepIndex = Array.IndexOf(_steps, ActiveStep);
      var prevStepIndex = currentStepIndex - 1;
      if (prevStepIndex >= 0)
      {
        ActiveStep = _steps[prevStepIndex];
      }
    }

    #endregion

    #region MoveNextAsync()

    private async Task MoveNextAsync()
    {
      var currentStepIndex = Array.IndexOf(_steps, ActiveStep);
      var nextStepIndex = currentStepIndex + 1;
      if (nextStepIndex < _steps.Length)
      {
        var nextStep = _steps[nextStepIndex];

        // The current step must allow Leave, and only then is the next step asked whether it
        // allows Enter. If either answer is false, the wizard stays on the current step.
        if ((ActiveStep == null || await ActiveStep.CanNavigate(WizardStepNavigation.Leave)) && await nextStep.CanNavigate(WizardStepNavigation.Enter))
        {
          ActiveStep = nextStep;
        }
      }
      else
      {
        // On the last step Next acts as Finish. The step must allow Finish, then it gets a Finish
        // notification instead of Leave before the dialog closes with OK.
        if (ActiveStep != null && await ActiveStep.CanNavigate(WizardStepNavigation.Finish))
        {
          ActiveStep.OnNavigation(WizardStepNavigation.Finish);
          DialogResult = DialogResult.OK;
          Close();
        }
      }
    }

    #endregion

    #endregion

    #region Events handling

    #region _btnNext_Click()

    /// <summary>
    /// The handler is async void because it is an event handler, so the form waits for no result
    /// from MoveNextAsync.
    /// </summary>
    private async void _btnNext_Click(object sender, EventArgs e)
    {
      await MoveNextAsync();
    }

    #endregion

    #region _btnPrev_Click()

    private void _btnPrev_Click(object sender, EventArgs e)
    {
      MovePrev();
    }

    #endregion

    #region _btnCancel_Click()

    /// <summary>
    /// Cancelling sends no notification to any step. Escape also reaches this button because it is
    /// the form's CancelButton.
    /// </summary>
    private void _btnCancel_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    #endregion

    #endregion

    #region Fields

    /// <summary>
    /// Set once in the constructor. Steps are found in it by reference through Array.IndexOf.
    /// </summary>
    private readonly IWizardStep[] _steps;

    #endregion

    #region Dispose()

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    #endregion

    #region InitializeComponent

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this._pnlDialogButtons = new System.Windows.Forms.Panel();
      this._btnCancel = new System.Windows.Forms.Button();
      this._btnNext = new System.Windows.Forms.Button();
      this._btnPrev = new System.Windows.Forms.Button();
      this._pnlHeader = new System.Windows.Forms.Panel();
      this._lblStepTitle = new System.Windows.Forms.Label();
      this._pnlContentHost = new System.Windows.Forms.Panel();
      System.Windows.Forms.Panel _line0 = new System.Windows.Forms.Panel();
      System.Windows.Forms.Panel _line1 = new System.Windows.Forms.Panel();
      this._pnlDialogButtons.SuspendLayout();
      this._pnlHeader.SuspendLayout();
      this.SuspendLayout();
      // 
      // _line0
      // 
      _line0.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      _line0.BackColor = System.Drawing.SystemColors.ControlLight;
      _line0.Location = new System.Drawing.Point(0, 0);
      _line0.Name = "_line0";
      _line0.Size = new System.Drawing.Size(701, 1);
      _line0.TabIndex = 0;
      // 
      // _line1
      // 
      _line1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      _line1.BackColor = System.Drawing.SystemColors.ControlLight;
      _line1.Location = new System.Drawing.Point(0, 58);
      _line1.Name = "_line1";
      _line1.Size = new System.Drawing.Size(701, 1);
      _line1.TabIndex = 0;
      // 
      // _pnlDialogButtons
      // 
      this._pnlDialogButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._pnlDialogButtons.BackColor = System.Drawing.SystemColors.Control;
      this._pnlDialogButtons.Controls.Add(this._btnCancel);
      this._pnlDialogButtons.Controls.Add(this._btnNext);
      this._pnlDialogButtons.Controls.Add(this._btnPrev);
      this._pnlDialogButtons.Controls.Add(_line0);
      this._pnlDialogButtons.Location = new System.Drawing.Point(0, 425);
      this._pnlDialogButtons.Name = "_pnlDialogButtons";
      this._pnlDialogButtons.Size = new System.Drawing.Size(701, 40);
      this._pnlDialogButtons.TabIndex = 0;
      // 
      // _btnCancel
      // 
      this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this._btnCancel.Location = new System.Drawing.Point(618, 9);
      this._btnCancel.Name = "_btnCancel";
      this._btnCancel.Size = new System.Drawing.Size(75, 23);
      this._btnCancel.TabIndex = 3;
      this._btnCancel.Text = "%Cancel%";
      this._btnCancel.UseVisualStyleBackColor = true;
      this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
      // 
      // _btnNext
      // 
      this._btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._btnNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this._btnNext.Location = new System.Drawing.Point(496, 9);
      this._btnNext.Name = "_btnNext";
      this._btnNext.Size = new System.Drawing.Size(75, 23);
      this._btnNext.TabIndex = 2;
      this._btnNext.Text = "//Next//";
      this._btnNext.UseVisualStyleBackColor = true;
      this._btnNext.Click += new System.EventHandler(this._btnNext_Click);
      // 
      // _btnPrev
      // 
      this._btnPrev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._btnPrev.Enabled = false;
      this._btnPrev.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this._btnPrev.Location = new System.Drawing.Point(415, 9);
      this._btnPrev.Name = "_btnPrev";
      this._btnPrev.Size = new System.Drawing.Size(75, 23);
      this._btnPrev.TabIndex = 1;
      this._btnPrev.Text = "%Prev%";
      this._btnPrev.UseVisualStyleBackColor = true;
      this._btnPrev.Click += new System.EventHandler(this._btnPrev_Click);
      // 
      // _pnlHeader
      // 
      this._pnlHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._pnlHeader.BackColor = System.Drawing.SystemColors.Control;
      this._pnlHeader.Controls.Add(this._lblStepTitle);
      this._pnlHeader.Controls.Add(_line1);
      this._pnlHeader.Location = new System.Drawing.Point(0, 0);
      this._pnlHeader.Name = "_pnlHeader";
      this._pnlHeader.Size = new System.Drawing.Size(701, 59);
      this._pnlHeader.TabIndex = 1;
      // 
      // _lblStepTitle
      // 
      this._lblStepTitle.AutoSize = true;
      this._lblStepTitle.Location = new System.Drawing.Point(12, 16);
      this._lblStepTitle.Name = "_lblStepTitle";
      this._lblStepTitle.Size = new System.Drawing.Size(88, 13);
      this._lblStepTitle.TabIndex = 1;
      this._lblStepTitle.Text = "//STEP-TITLE//";
      // 
      // _pnlContentHost
      // 
      this._pnlContentHost.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._pnlContentHost.Location = new System.Drawing.Point(0, 59);
      this._pnlContentHost.Name = "_pnlContentHost";
      this._pnlContentHost.Padding = new System.Windows.Forms.Padding(5);
      this._pnlContentHost.Size = new System.Drawing.Size(701, 365);
      this._pnlContentHost.TabIndex = 2;
      // 
      // IPCameraConnectionWizard
      // 
      this.AcceptButton = this._btnNext;
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackColor = System.Drawing.SystemColors.Window;
      this.CancelButton = this._btnCancel;
      this.ClientSize = new System.Drawing.Size(701, 465);
      this.Controls.Add(this._pnlContentHost);
      this.Controls.Add(this._pnlHeader);
      this.Controls.Add(this._pnlDialogButtons);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "IPCameraConnectionWizard";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Text = "%Title%";
      this._pnlDialogButtons.ResumeLayout(false);
      this._pnlHeader.ResumeLayout(false);
      this._pnlHeader.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    #region Containers

    #region _components

    private IContainer components;

    #endregion

    #region _pnlDialogButtons

    private Panel _pnlDialogButtons;

    #endregion

    #region _btnNext

    private Button _btnNext;

    #endregion

    #region _btnPrev

    private Button _btnPrev;

    #endregion

    #region _pnlHeader

    private Panel _pnlHeader;

    #endregion

    #region _btnCancel;

    private Button _btnCancel;

    #endregion

    #region _lblStepTitle

    private Label _lblStepTitle;

    #endregion

    #region _pnlContentHost

    private Panel _pnlContentHost;

    #endregion

    #endregion
  }
}
