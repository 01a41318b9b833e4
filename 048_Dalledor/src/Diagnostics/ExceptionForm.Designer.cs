using System.Diagnostics.CodeAnalysis;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;

namespace Dalledor.Diagnostics {
    partial class ExceptionForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private
        System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if ( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this._pnlBack = new System.Windows.Forms.Panel();
            this._pnlAdditionalInfoContent = new System.Windows.Forms.Panel();
            this._tabControl = new System.Windows.Forms.TabControl();
            this._pageStack = new System.Windows.Forms.TabPage();
            this._txtStack = new System.Windows.Forms.TextBox();
            this._pageException = new System.Windows.Forms.TabPage();
            this._pgridException = new System.Windows.Forms.PropertyGrid();
            this._exceptionType = new System.Windows.Forms.Label();
            this._pageInnerException = new System.Windows.Forms.TabPage();
            this._lnkInNewWindow = new System.Windows.Forms.LinkLabel();
            this._innerExceptionType = new System.Windows.Forms.Label();
            this._pgridInnerException = new System.Windows.Forms.PropertyGrid();
            this._pageAssemblies = new System.Windows.Forms.TabPage();
            this._txtAssemblies = new System.Windows.Forms.TextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this._pnlException = new System.Windows.Forms.Panel();
            this._picClock = new System.Windows.Forms.PictureBox();
            this._lblDateTime = new System.Windows.Forms.Label();
            this._picSendEmail = new System.Windows.Forms.PictureBox();
            this._picCopyToClipboard = new System.Windows.Forms.PictureBox();
            this._lnkSendEmail = new System.Windows.Forms.LinkLabel();
            this._lnkCopyToClipboard = new System.Windows.Forms.LinkLabel();
            this._picException = new System.Windows.Forms.PictureBox();
            this._picAdditionalInfoExpander = new System.Windows.Forms.PictureBox();
            this._btnClose = new System.Windows.Forms.Button();
            this._btnExit = new System.Windows.Forms.Button();
            this._pnlBack.SuspendLayout();
            this._pnlAdditionalInfoContent.SuspendLayout();
            this._tabControl.SuspendLayout();
            this._pageStack.SuspendLayout();
            this._pageException.SuspendLayout();
            this._pageInnerException.SuspendLayout();
            this._pageAssemblies.SuspendLayout();
            this._pnlException.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._picClock)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._picSendEmail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._picCopyToClipboard)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._picException)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._picAdditionalInfoExpander)).BeginInit();
            this.SuspendLayout();
            // 
            // _pnlBack
            // 
            this._pnlBack.Anchor = ( (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)) );
            this._pnlBack.BackColor = System.Drawing.SystemColors.Window;
            this._pnlBack.Controls.Add(this._pnlAdditionalInfoContent);
            this._pnlBack.Controls.Add(this.panel2);
            this._pnlBack.Controls.Add(this._pnlException);
            this._pnlBack.Location = new System.Drawing.Point( 0, 0 );
            this._pnlBack.Name = "_pnlBack";
            this._pnlBack.Size = new System.Drawing.Size( 510, 148 );
            this._pnlBack.TabIndex = 0;
            // 
            // _pnlAdditionalInfoContent
            // 
            this._pnlAdditionalInfoContent.Anchor = ( (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right) ) );
            this._pnlAdditionalInfoContent.Controls.Add(this._tabControl);
            this._pnlAdditionalInfoContent.Location = new System.Drawing.Point( 12, 139 );
            this._pnlAdditionalInfoContent.Name = "_pnlAdditionalInfoContent";
            this._pnlAdditionalInfoContent.Size = new System.Drawing.Size( 486, 250 );
            this._pnlAdditionalInfoContent.TabIndex = 3;
            this._pnlAdditionalInfoContent.Visible = false;
            // 
            // _tabControl
            // 
            this._tabControl.Anchor = ( (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)) );
            this._tabControl.Controls.Add(this._pageStack);
            this._tabControl.Controls.Add(this._pageException);
            this._tabControl.Controls.Add(this._pageInnerException);
            this._tabControl.Controls.Add(this._pageAssemblies);
            this._tabControl.Location = new System.Drawing.Point( 0, 4 );
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.Size = new System.Drawing.Size( 486, 246 );
            this._tabControl.TabIndex = 2;
            // 
            // _pageStack
            // 
            this._pageStack.Controls.Add(this._txtStack);
            this._pageStack.Location = new System.Drawing.Point( 4, 22 );
            this._pageStack.Name = "_pageStack";
            this._pageStack.Padding = new System.Windows.Forms.Padding( 3 );
            this._pageStack.Size = new System.Drawing.Size( 478, 220 );
            this._pageStack.TabIndex = 2;
            this._pageStack.Text = "%StackTrace%";
            this._pageStack.UseVisualStyleBackColor = true;
            // 
            // _txtStack
            // 
            this._txtStack.Anchor = ( (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)) );
            this._txtStack.BackColor = System.Drawing.SystemColors.Window;
            this._txtStack.Location = new System.Drawing.Point( 3, 3 );
            this._txtStack.Multiline = true;
            this._txtStack.Name = "_txtStack";
            this._txtStack.ReadOnly = true;
            this._txtStack.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._txtStack.Size = new System.Drawing.Size( 472, 214 );
            this._txtStack.TabIndex = 0;
            // 
            // _pageException
            // 
            this._pageException.Controls.Add(this._pgridException);
            this._pageException.Controls.Add(this._exceptionType);
            this._pageException.Location = new System.Drawing.Point( 4, 22 );
            this._pageException.Name = "_pageException";
            this._pageException.Padding = new System.Windows.Forms.Padding( 3 );
            this._pageException.Size = new System.Drawing.Size( 478, 220 );
            this._pageException.TabIndex = 0;
            this._pageException.Text = "%Exception%";
            this._pageException.UseVisualStyleBackColor = true;
            // 
            // _pgridException
            // 
            this._pgridException.Anchor = ( (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)) );
            this._pgridException.CategoryForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this._pgridException.HelpVisible = false;
            this._pgridException.Location = new System.Drawing.Point( 3, 20 );
            this._pgridException.Name = "_pgridException";
            this._pgridException.Size = new System.Drawing.Size( 472, 197 );
            this._pgridException.TabIndex = 0;
            this._pgridException.ToolbarVisible = false;
            // 
            // _exceptionType
            // 
            this._exceptionType.Anchor = ( (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right) ) );
            this._exceptionType.Location = new System.Drawing.Point( 3, 3 );
            this._exceptionType.Name = "_exceptionType";
            this._exceptionType.Size = new System.Drawing.Size( 472, 15 );
            this._exceptionType.TabIndex = 0;
            // 
            // _pageInnerException
            // 
            this._pageInnerException.Controls.Add(this._lnkInNewWindow);
            this._pageInnerException.Controls.Add(this._innerExceptionType);
            this._pageInnerException.Controls.Add(this._pgridInnerException);
            this._pageInnerException.Location = new System.Drawing.Point( 4, 22 );
            this._pageInnerException.Name = "_pageInnerException";
            this._pageInnerException.Padding = new System.Windows.Forms.Padding( 3 );
            this._pageInnerException.Size = new System.Drawing.Size( 478, 220 );
            this._pageInnerException.TabIndex = 1;
            this._pageInnerException.Text = "%InnerException%";
            this._pageInnerException.UseVisualStyleBackColor = true;
            // 
            // _lnkInNewWindow
            // 
            this._lnkInNewWindow.Anchor = ( (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)) );
            this._lnkInNewWindow.AutoSize = true;
            this._lnkInNewWindow.Location = new System.Drawing.Point( 4, 204 );
            this._lnkInNewWindow.Name = "_lnkInNewWindow";
            this._lnkInNewWindow.Size = new System.Drawing.Size( 81, 13 );
            this._lnkInNewWindow.TabIndex = 2;
            this._lnkInNewWindow.TabStop = true;
            this._lnkInNewWindow.Text = "%OpenInNewWindow%";
            this._lnkInNewWindow.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._lnkInNewWindow_LinkClicked);
            // 
            // _innerExceptionType
            // 
            this._innerExceptionType.Anchor = ( (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right) ) );
            this._innerExceptionType.Location = new System.Drawing.Point( 3, 3 );
            this._innerExceptionType.Name = "_innerExceptionType";
            this._innerExceptionType.Size = new System.Drawing.Size( 472, 15 );
            this._innerExceptionType.TabIndex = 0;
            // 
            // _pgridInnerException
            // 
            this._pgridInnerException.Anchor = ( (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)) );
            this._pgridInnerException.CategoryForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this._pgridInnerException.HelpVisible = false;
            this._pgridInnerException.Location = new System.Drawing.Point( 3, 20 );
            this._pgridInnerException.Name = "_pgridInnerException";
            this._pgridInnerException.Size = new System.Drawing.Size( 472, 183 );
            this._pgridInnerException.TabIndex = 1;
            this._pgridInnerException.ToolbarVisible = false;
            // 
            // _pageAssemblies
            // 
            this._pageAssemblies.Controls.Add(this._txtAssemblies);
            this._pageAssemblies.Location = new System.Drawing.Point( 4, 22 );
            this._pageAssemblies.Name = "_pageAssemblies";
            this._pageAssemblies.Padding = new System.Windows.Forms.Padding( 3 );
            this._pageAssemblies.Size = new System.Drawing.Size( 478, 220 );
            this._pageAssemblies.TabIndex = 3;
            this._pageAssemblies.Text = "%Assemblies%";
            this._pageAssemblies.UseVisualStyleBackColor = true;
            // 
            // _txtAssemblies
            // 
            this._txtAssemblies.Anchor = ( (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)) );
            this._txtAssemblies.BackColor = System.Drawing.SystemColors.Window;
            this._txtAssemblies.Location = new System.Drawing.Point( 3, 3 );
            this._txtAssemblies.Multiline = true;
            this._txtAssemblies.Name = "_txtAssemblies";
            this._txtAssemblies.ReadOnly = true;
            this._txtAssemblies.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._txtAssemblies.Size = new System.Drawing.Size( 472, 214 );
            this._txtAssemblies.TabIndex = 1;
            this._txtAssemblies.WordWrap = false;
            // 
            // panel2
            // 
            this.panel2.Anchor = ( (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right) );
            this.panel2.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panel2.Location = new System.Drawing.Point( 0, 147 );
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size( 510, 1 );
            this.panel2.TabIndex = 1;
            // 
            // _pnlException
            // 
            this._pnlException.Anchor = ( (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)) );
            this._pnlException.BackColor = System.Drawing.SystemColors.Window;
            this._pnlException.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._pnlException.Controls.Add(this._picClock);
            this._pnlException.Controls.Add(this._lblDateTime);
            this._pnlException.Controls.Add(this._picSendEmail);
            this._pnlException.Controls.Add(this._picCopyToClipboard);
            this._pnlException.Controls.Add(this._lnkSendEmail);
            this._pnlException.Controls.Add(this._lnkCopyToClipboard);
            this._pnlException.Controls.Add(this._picException);
            this._pnlException.Location = new System.Drawing.Point( 12, 12 );
            this._pnlException.Name = "_pnlException";
            this._pnlException.Size = new System.Drawing.Size( 486, 121 );
            this._pnlException.TabIndex = 0;
            // 
            // _picClock
            // 
            this._picClock.Anchor = ( (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)) );
            this._picClock.Location = new System.Drawing.Point( 24, 100 );
            this._picClock.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this._picClock.Name = "_picClock";
            this._picClock.Size = new System.Drawing.Size( 16, 16 );
            this._picClock.TabIndex = 7;
            this._picClock.TabStop = false;
            // 
            // _lblDateTime
            // 
            this._lblDateTime.Anchor = ( (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)) );
            this._lblDateTime.AutoSize = true;
            this._lblDateTime.Location = new System.Drawing.Point( 40, 102 );
            this._lblDateTime.Name = "_lblDateTime";
            this._lblDateTime.Size = new System.Drawing.Size( 76, 13 );
            this._lblDateTime.TabIndex = 6;
            this._lblDateTime.Text = "//timestamp//";
            // 
            // _picSendEmail
            // 
            this._picSendEmail.Anchor = ( (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)) );
            this._picSendEmail.Cursor = System.Windows.Forms.Cursors.Hand;
            this._picSendEmail.Location = new System.Drawing.Point( 204, 101 );
            this._picSendEmail.Name = "_picSendEmail";
            this._picSendEmail.Size = new System.Drawing.Size( 16, 16 );
            this._picSendEmail.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this._picSendEmail.TabIndex = 4;
            this._picSendEmail.TabStop = false;
            this._picSendEmail.Click += new System.EventHandler(this.pictureBox3_Click);
            // 
            // _picCopyToClipboard
            // 
            this._picCopyToClipboard.Anchor = ( (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)) );
            this._picCopyToClipboard.Cursor = System.Windows.Forms.Cursors.Hand;
            this._picCopyToClipboard.Location = new System.Drawing.Point( 342, 101 );
            this._picCopyToClipboard.Name = "_picCopyToClipboard";
            this._picCopyToClipboard.Size = new System.Drawing.Size( 16, 16 );
            this._picCopyToClipboard.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this._picCopyToClipboard.TabIndex = 4;
            this._picCopyToClipboard.TabStop = false;
            this._picCopyToClipboard.Click += new System.EventHandler(this.pictureBox2_Click);
            // 
            // _lnkSendEmail
            // 
            this._lnkSendEmail.Anchor = ( (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)) );
            this._lnkSendEmail.AutoSize = true;
            this._lnkSendEmail.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._lnkSendEmail.Location = new System.Drawing.Point( 220, 102 );
            this._lnkSendEmail.Name = "_lnkSendEmail";
            this._lnkSendEmail.Size = new System.Drawing.Size( 85, 13 );
            this._lnkSendEmail.TabIndex = 3;
            this._lnkSendEmail.TabStop = true;
            this._lnkSendEmail.Text = "%SendByMail%";
            this._lnkSendEmail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._lnkSendEmail.VisitedLinkColor = System.Drawing.Color.Blue;
            this._lnkSendEmail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // _lnkCopyToClipboard
            // 
            this._lnkCopyToClipboard.Anchor = ( (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)) );
            this._lnkCopyToClipboard.AutoSize = true;
            this._lnkCopyToClipboard.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._lnkCopyToClipboard.Location = new System.Drawing.Point( 358, 102 );
            this._lnkCopyToClipboard.Name = "_lnkCopyToClipboard";
            this._lnkCopyToClipboard.Size = new System.Drawing.Size( 113, 13 );
            this._lnkCopyToClipboard.TabIndex = 3;
            this._lnkCopyToClipboard.TabStop = true;
            this._lnkCopyToClipboard.Text = "%CopyToClipboard%";
            this._lnkCopyToClipboard.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._lnkCopyToClipboard.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // _picException
            // 
            this._picException.Anchor = ( (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Bottom)) );
            this._picException.BackColor = System.Drawing.Color.DarkOrange;
            this._picException.Location = new System.Drawing.Point( 0, 0 );
            this._picException.Name = "_picException";
            this._picException.Size = new System.Drawing.Size( 20, 120 );
            this._picException.TabIndex = 2;
            this._picException.TabStop = false;
            this._picException.Paint += new System.Windows.Forms.PaintEventHandler(this._picException_Paint);
            // 
            // _picAdditionalInfoExpander
            // 
            this._picAdditionalInfoExpander.Anchor = ( (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)) );
            this._picAdditionalInfoExpander.Cursor = System.Windows.Forms.Cursors.Hand;
            this._picAdditionalInfoExpander.Location = new System.Drawing.Point( 12, 161 );
            this._picAdditionalInfoExpander.Name = "_picAdditionalInfoExpander";
            this._picAdditionalInfoExpander.Size = new System.Drawing.Size( 206, 23 );
            this._picAdditionalInfoExpander.TabIndex = 4;
            this._picAdditionalInfoExpander.TabStop = false;
            this._picAdditionalInfoExpander.MouseClick += new System.Windows.Forms.MouseEventHandler(this._pnlAdditionalInfoExpander_MouseClick);
            this._picAdditionalInfoExpander.MouseEnter += new System.EventHandler(this._pnlAdditionalInfoExpander_MouseEnter);
            this._picAdditionalInfoExpander.MouseLeave += new System.EventHandler(this._pnlAdditionalInfoExpander_MouseLeave);
            // 
            // _btnClose
            // 
            this._btnClose.Anchor = ( (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)) );
            this._btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnClose.Location = new System.Drawing.Point( 423, 161 );
            this._btnClose.Name = "_btnClose";
            this._btnClose.Size = new System.Drawing.Size( 75, 23 );
            this._btnClose.TabIndex = 1;
            this._btnClose.Text = "%Close%";
            this._btnClose.UseVisualStyleBackColor = true;
            this._btnClose.Click += new System.EventHandler(this._btnClose_Click);
            // 
            // _btnExit
            // 
            this._btnExit.Anchor = ( (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)) );
            this._btnExit.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnExit.Location = new System.Drawing.Point( 267, 161 );
            this._btnExit.Name = "_btnExit";
            this._btnExit.Size = new System.Drawing.Size( 150, 23 );
            this._btnExit.TabIndex = 2;
            this._btnExit.Text = "%TerminateApplication%";
            this._btnExit.UseVisualStyleBackColor = true;
            this._btnExit.Click += new System.EventHandler(this._btnExit_Click);
            // 
            // ExceptionForm
            // 
            this.AcceptButton = this._btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this._btnClose;
            this.ClientSize = new System.Drawing.Size( 510, 196 );
            this.Controls.Add(this._picAdditionalInfoExpander);
            this.Controls.Add(this._btnExit);
            this.Controls.Add(this._btnClose);
            this.Controls.Add(this._pnlBack);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExceptionForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "//title//";
            this.Load += new System.EventHandler(this.OnFormLoad);
            this._pnlBack.ResumeLayout(false);
            this._pnlAdditionalInfoContent.ResumeLayout(false);
            this._tabControl.ResumeLayout(false);
            this._pageStack.ResumeLayout(false);
            this._pageStack.PerformLayout();
            this._pageException.ResumeLayout(false);
            this._pageInnerException.ResumeLayout(false);
            this._pageInnerException.PerformLayout();
            this._pageAssemblies.ResumeLayout(false);
            this._pageAssemblies.PerformLayout();
            this._pnlException.ResumeLayout(false);
            this._pnlException.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._picClock)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._picSendEmail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._picCopyToClipboard)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._picException)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._picAdditionalInfoExpander)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Panel _pnlBack;
        private System.Windows.Forms.Button _btnClose;
        private System.Windows.Forms.Panel _pnlException;
        private System.Windows.Forms.PictureBox _picException;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.LinkLabel _lnkCopyToClipboard;
        private System.Windows.Forms.LinkLabel _lnkSendEmail;
        private System.Windows.Forms.PictureBox _picCopyToClipboard;
        private System.Windows.Forms.PictureBox _picSendEmail;
        private System.Windows.Forms.Button _btnExit;
        private System.Windows.Forms.PictureBox _picAdditionalInfoExpander;
        private System.Windows.Forms.Panel _pnlAdditionalInfoContent;
        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.TabPage _pageException;
        private System.Windows.Forms.Label _exceptionType;
        private System.Windows.Forms.PropertyGrid _pgridException;
        private System.Windows.Forms.Label _innerExceptionType;
        private System.Windows.Forms.TabPage _pageInnerException;
        [SuppressMessage( "Microsoft.Reliability", "CA2213" )]
        private System.Windows.Forms.LinkLabel _lnkInNewWindow;
        private System.Windows.Forms.PropertyGrid _pgridInnerException;
        private System.Windows.Forms.TabPage _pageStack;
        private System.Windows.Forms.TextBox _txtStack;
        private System.Windows.Forms.TabPage _pageAssemblies;
        private System.Windows.Forms.TextBox _txtAssemblies;
        private System.Windows.Forms.Label _lblDateTime;
        private System.Windows.Forms.PictureBox _picClock;
    }
}
