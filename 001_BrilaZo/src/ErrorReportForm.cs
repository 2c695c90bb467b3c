/*
 * Shows an error report in a dialog, lets the user edit the recipient, subject, attachments,
 * comments and outgoing mail server settings, and sends it through a MailSender. The constructor
 * creates the MailSender, and the caller sets the mode, caption, localizer, resources and report
 * contents before the form loads. OnLoad applies culture resources, sets the title by mode, copies
 * the report into the controls and focuses the first empty field. Send checks the settings, copies
 * the controls back into the same report, calls Send, and closes only on success; otherwise it
 * shows the last error and stays open for another try.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;

/// <summary>
/// The form for reporting an error by email.
/// </summary>
public class ErrorReportForm : Form
{
    #region Protected methods

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // Only an explicit Dispose call releases the component container; a finalizer call goes
        // straight to the base class.
        if (disposing)
       {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Builds the layout: a top panel with the title, a bottom panel with the two buttons, and a
    /// filling tab control with the Report and Settings tabs. Send is the AcceptButton. Don't Send
    /// is the CancelButton and has DialogResult.Cancel, so Escape or a click on it ends a modal
    /// dialog without sending.
    /// </summary>
    private void InitializeComponent()
    {
        this.panelTop = new System.Windows.Forms.Panel();
        this.labelSubTitle = new System.Windows.Forms.Label();
        this.labelTitle = new System.Windows.Forms.Label();
        this.panelBottom = new System.Windows.Forms.Panel();
        this.buttonDoNotSend = new System.Windows.Forms.Button();
        this.buttonSend = new System.Windows.Forms.Button();
        this.panelMiddle = new System.Windows.Forms.Panel();
        this.tabControl = new System.Windows.Forms.TabControl();
        this.tabPageMessage = new System.Windows.Forms.TabPage();
        this.textBoxComments = new System.Windows.Forms.TextBox();
        this.labelComments = new System.Windows.Forms.Label();
        this.labelContent = new System.Windows.Forms.Label();
        this.textBoxContent = new System.Windows.Forms.TextBox();
        this.buttonRemoveAttachment = new System.Windows.Forms.Button();
        this.buttonAddAttachment = new System.Windows.Forms.Button();
        this.textBoxSubject = new System.Windows.Forms.TextBox();
        this.listViewAttachments = new System.Windows.Forms.ListView();
        this.labelAttachments = new System.Windows.Forms.Label();
        this.labelTo = new System.Windows.Forms.Label();
        this.textBoxTo = new System.Windows.Forms.TextBox();
        this.labelSubject = new System.Windows.Forms.Label();
        this.tabPageConnectionSettings = new System.Windows.Forms.TabPage();
        this.groupBoxSmtpServer = new System.Windows.Forms.GroupBox();
        this.checkBoxServerAuthentication = new System.Windows.Forms.CheckBox();
        this.textBoxSmtpPassword = new System.Windows.Forms.TextBox();
        this.labelSmtpPassword = new System.Windows.Forms.Label();
        this.textBoxSmtpServerHost = new System.Windows.Forms.TextBox();
        this.textBoxSmtpUsername = new System.Windows.Forms.TextBox();
        this.textBoxSmtpServerPort = new System.Windows.Forms.TextBox();
        this.labelSmtpUsername = new System.Windows.Forms.Label();
        this.labelSmtpServerPort = new System.Windows.Forms.Label();
        this.labelSmtpServerHost = new System.Windows.Forms.Label();
        this.textBoxFrom = new System.Windows.Forms.TextBox();
        this.labelFrom = new System.Windows.Forms.Label();
        this.panelTop.SuspendLayout();
        this.panelBottom.SuspendLayout();
        this.panelMiddle.SuspendLayout();
        this.tabControl.SuspendLayout();
        this.tabPageMessage.SuspendLayout();
        this.tabPageConnectionSettings.SuspendLayout();
        this.groupBoxSmtpServer.SuspendLayout();
        this.SuspendLayout();
        // 
        // panelTop
        // 
        this.panelTop.BackColor = System.Drawing.SystemColors.Window;
        this.panelTop.Controls.Add(this.labelSubTitle);
        this.panelTop.Controls.Add(this.labelTitle);
        this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
        this.panelTop.Location = new System.Drawing.Point(4, 4);
        this.panelTop.Name = "panelTop";
        this.panelTop.Size = new System.Drawing.Size(611, 65);
        this.panelTop.TabIndex = 0;
        // 
        // labelSubTitle
        // 
        this.labelSubTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.labelSubTitle.Location = new System.Drawing.Point(14, 27);
        this.labelSubTitle.Name = "labelSubTitle";
        this.labelSubTitle.Size = new System.Drawing.Size(583, 32);
        this.labelSubTitle.TabIndex = 1;
        this.labelSubTitle.Text = "To email the details about this error to BrilaZo, please use the Comments field to specify steps needed to reproduce the problem and click Send.";
        // 
        // labelTitle
        // 
        this.labelTitle.AutoSize = true;
        this.labelTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.labelTitle.Location = new System.Drawing.Point(5, 7);
        this.labelTitle.Name = "labelTitle";
        this.labelTitle.Size = new System.Drawing.Size(236, 14);
        this.labelTitle.TabIndex = 0;
        this.labelTitle.Text = "Unfortunately, an error has occurred.";
        // 
        // panelBottom
        // 
        this.panelBottom.Controls.Add(this.buttonDoNotSend);
        this.panelBottom.Controls.Add(this.buttonSend);
        this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.panelBottom.Location = new System.Drawing.Point(4, 494);
        this.panelBottom.Name = "panelBottom";
        this.panelBottom.Size = new System.Drawing.Size(611, 35);
        this.panelBottom.TabIndex = 2;
        // 
        // buttonDoNotSend
        // 
        this.buttonDoNotSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.buttonDoNotSend.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.buttonDoNotSend.Location = new System.Drawing.Point(489, 6);
        this.buttonDoNotSend.Name = "buttonDoNotSend";
        this.buttonDoNotSend.Size = new System.Drawing.Size(103, 23);
        this.buttonDoNotSend.TabIndex = 1;
        this.buttonDoNotSend.Text = "Don't Send";
        this.buttonDoNotSend.UseVisualStyleBackColor = true;
        this.buttonDoNotSend.Click += new System.EventHandler(this.buttonDoNotSend_Click);
        // 
        // buttonSend
        // 
        this.buttonSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.buttonSend.Location = new System.Drawing.Point(380, 6);
        this.buttonSend.Name = "buttonSend";
        this.buttonSend.Size = new System.Drawing.Size(103, 23);
        this.buttonSend.TabIndex = 0;
        this.buttonSend.Text = "&Send";
        this.buttonSend.UseVisualStyleBackColor = true;
        this.buttonSend.Click += new System.EventHandler(this.buttonSend_Click);
        // 
        // panelMiddle
        // 
        this.panelMiddle.Controls.Add(this.tabControl);
        this.panelMiddle.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panelMiddle.Location = new System.Drawing.Point(4, 69);
        this.panelMiddle.Name = "panelMiddle";
        this.panelMiddle.Padding = new System.Windows.Forms.Padding(4);
        this.panelMiddle.Size = new System.Drawing.Size(611, 425);
        this.panelMiddle.TabIndex = 1;
        // 
        // tabControl
        // 
        this.tabControl.Controls.Add(this.tabPageMessage);
        this.tabControl.Controls.Add(this.tabPageConnectionSettings);
        this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tabControl.Location = new System.Drawing.Point(4, 4);
        this.tabControl.Name = "tabControl";
        this.tabControl.SelectedIndex = 0;
        this.tabControl.Size = new System.Drawing.Size(603, 417);
        this.tabControl.TabIndex = 0;
        // 
        // tabPageMessage
        // 
        this.tabPageMessage.Controls.Add(this.textBoxComments);
        this.tabPageMessage.Controls.Add(this.labelComments);
        this.tabPageMessage.Controls.Add(this.labelContent);
        this.tabPageMessage.Controls.Add(this.textBoxContent);
        this.tabPageMessage.Controls.Add(this.buttonRemoveAttachment);
        this.tabPageMessage.Controls.Add(this.buttonAddAttachment);
        this.tabPageMessage.Controls.Add(this.textBoxSubject);
        this.tabPageMessage.Controls.Add(this.listViewAttachments);
        this.tabPageMessage.Controls.Add(this.labelAttachments);
        this.tabPageMessage.Controls.Add(this.labelTo);
        this.tabPageMessage.Controls.Add(this.textBoxTo);
        this.tabPageMessage.Controls.Add(this.labelSubject);
        this.tabPageMessage.Location = new System.Drawing.Point(4, 22);
        this.tabPageMessage.Name = "tabPageMessage";
        this.tabPageMessage.Padding = new System.Windows.Forms.Padding(3);
        this.tabPageMessage.Size = new System.Drawing.Size(595, 391);
        this.tabPageMessage.TabIndex = 0;
        this.tabPageMessage.Text = "Report";
        this.tabPageMessage.UseVisualStyleBackColor = true;
        // 
        // textBoxComments
        // 
        this.textBoxComments.AcceptsReturn = true;
        this.textBoxComments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.textBoxComments.Location = new System.Drawing.Point(101, 222);
        this.textBoxComments.Multiline = true;
        this.textBoxComments.Name = "textBoxComments";
        this.textBoxComments.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.textBoxComments.Size = new System.Drawing.Size(479, 156);
        this.textBoxComments.TabIndex = 11;
        // 
        // labelComments
        // 
        this.labelComments.AutoSize = true;
        this.labelComments.Location = new System.Drawing.Point(15, 225);
        this.labelComments.Name = "labelComments";
        this.labelComments.Size = new System.Drawing.Size(57, 13);
        this.labelComments.TabIndex = 10;
        this.labelComments.Text = "Co&mments";
        // 
        // labelContent
        // 
        this.labelContent.AutoSize = true;
        this.labelContent.Location = new System.Drawing.Point(15, 97);
        this.labelContent.Name = "labelContent";
        this.labelContent.Size = new System.Drawing.Size(46, 13);
        this.labelContent.TabIndex = 8;
        this.labelContent.Text = "&Content";
        // 
        // textBoxContent
        // 
        this.textBoxContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.textBoxContent.BackColor = System.Drawing.SystemColors.Info;
        this.textBoxContent.Location = new System.Drawing.Point(101, 94);
        this.textBoxContent.Multiline = true;
        this.textBoxContent.Name = "textBoxContent";
        this.textBoxContent.ReadOnly = true;
        this.textBoxContent.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.textBoxContent.Size = new System.Drawing.Size(479, 122);
        this.textBoxContent.TabIndex = 9;
        // 
        // buttonRemoveAttachment
        // 
        this.buttonRemoveAttachment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.buttonRemoveAttachment.Location = new System.Drawing.Point(557, 65);
        this.buttonRemoveAttachment.Name = "buttonRemoveAttachment";
        this.buttonRemoveAttachment.Size = new System.Drawing.Size(23, 23);
        this.buttonRemoveAttachment.TabIndex = 7;
        this.buttonRemoveAttachment.Text = "-";
        this.buttonRemoveAttachment.UseVisualStyleBackColor = true;
        this.buttonRemoveAttachment.Click += new System.EventHandler(this.buttonRemoveAttachment_Click);
        // 
        // buttonAddAttachment
        // 
        this.buttonAddAttachment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.buttonAddAttachment.Location = new System.Drawing.Point(532, 65);
        this.buttonAddAttachment.Name = "buttonAddAttachment";
        this.buttonAddAttachment.Size = new System.Drawing.Size(23, 23);
        this.buttonAddAttachment.TabIndex = 6;
        this.buttonAddAttachment.Text = "+";
        this.buttonAddAttachment.UseVisualStyleBackColor = true;
        this.buttonAddAttachment.Click += new System.EventHandler(this.buttonAddAttachment_Click);
        // 
        // textBoxSubject
        // 
        this.textBoxSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.textBoxSubject.Location = new System.Drawing.Point(101, 40);
        this.textBoxSubject.Name = "textBoxSubject";
        this.textBoxSubject.Size = new System.Drawing.Size(479, 21);
        this.textBoxSubject.TabIndex = 3;
        // 
        // listViewAttachments
        // 
        this.listViewAttachments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.listViewAttachments.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
        this.listViewAttachments.Location = new System.Drawing.Point(101, 67);
        this.listViewAttachments.Name = "listViewAttachments";
        this.listViewAttachments.Size = new System.Drawing.Size(426, 21);
        this.listViewAttachments.Sorting = System.Windows.Forms.SortOrder.Ascending;
        this.listViewAttachments.TabIndex = 5;
        this.listViewAttachments.UseCompatibleStateImageBehavior = false;
        this.listViewAttachments.View = System.Windows.Forms.View.List;
        // 
        // labelAttachments
        // 
        this.labelAttachments.AutoSize = true;
        this.labelAttachments.Location = new System.Drawing.Point(15, 70);
        this.labelAttachments.Name = "labelAttachments";
        this.labelAttachments.Size = new System.Drawing.Size(68, 13);
        this.labelAttachments.TabIndex = 4;
        this.labelAttachments.Text = "&Attachments";
        // 
        // labelTo
        // 
        this.labelTo.AutoSize = true;
        this.labelTo.Location = new System.Drawing.Point(15, 16);
        this.labelTo.Name = "labelTo";
        this.labelTo.Size = new System.Drawing.Size(44, 13);
        this.labelTo.TabIndex = 0;
        this.labelTo.Text = "Send &to";
        // 
        // textBoxTo
        // 
        this.textBoxTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.textBoxTo.Location = new System.Drawing.Point(101, 13);
        this.textBoxTo.Name = "textBoxTo";
        this.textBoxTo.Size = new System.Drawing.Size(479, 21);
        this.textBoxTo.TabIndex = 1;
        // 
        // labelSubject
        // 
        this.labelSubject.AutoSize = true;
        this.labelSubject.Location = new System.Drawing.Point(15, 43);
        this.labelSubject.Name = "labelSubject";
        this.labelSubject.Size = new System.Drawing.Size(43, 13);
        this.labelSubject.TabIndex = 2;
        this.labelSubject.Text = "S&ubject";
        // 
        // tabPageConnectionSettings
        // 
        this.tabPageConnectionSettings.Controls.Add(this.groupBoxSmtpServer);
        this.tabPageConnectionSettings.Controls.Add(this.textBoxFrom);
        this.tabPageConnectionSettings.Controls.Add(this.labelFrom);
        this.tabPageConnectionSettings.Location = new System.Drawing.Point(4, 22);
        this.tabPageConnectionSettings.Name = "tabPageConnectionSettings";
        this.tabPageConnectionSettings.Padding = new System.Windows.Forms.Padding(3);
        this.tabPageConnectionSettings.Size = new System.Drawing.Size(595, 391);
        this.tabPageConnectionSettings.TabIndex = 1;
        this.tabPageConnectionSettings.Text = "Settings";
        this.tabPageConnectionSettings.UseVisualStyleBackColor = true;
        // 
        // groupBoxSmtpServer
        // 
        this.groupBoxSmtpServer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.groupBoxSmtpServer.Controls.Add(this.checkBoxServerAuthentication);
        this.groupBoxSmtpServer.Controls.Add(this.textBoxSmtpPassword);
        this.groupBoxSmtpServer.Controls.Add(this.labelSmtpPassword);
        this.groupBoxSmtpServer.Controls.Add(this.textBoxSmtpServerHost);
        this.groupBoxSmtpServer.Controls.Add(this.textBoxSmtpUsername);
        this.groupBoxSmtpServer.Controls.Add(this.textBoxSmtpServerPort);
        this.groupBoxSmtpServer.Controls.Add(this.labelSmtpUsername);
        this.groupBoxSmtpServer.Controls.Add(this.labelSmtpServerPort);
        this.groupBoxSmtpServer.Controls.Add(this.labelSmtpServerHost);
        this.groupBoxSmtpServer.Location = new System.Drawing.Point(13, 65);
        this.groupBoxSmtpServer.Name = "groupBoxSmtpServer";
        this.groupBoxSmtpServer.Size = new System.Drawing.Size(568, 320);
        this.groupBoxSmtpServer.TabIndex = 2;
        this.groupBoxSmtpServer.TabStop = false;
        this.groupBoxSmtpServer.Text = "Outgoing (SMTP) Mail Server";
        // 
        // checkBoxServerAuthentication
        // 
        this.checkBoxServerAuthentication.AutoSize = true;
        this.checkBoxServerAuthentication.Location = new System.Drawing.Point(47, 101);
        this.checkBoxServerAuthentication.Name = "checkBoxServerAuthentication";
        this.checkBoxServerAuthentication.Size = new System.Drawing.Size(192, 17);
        this.checkBoxServerAuthentication.TabIndex = 4;
        this.checkBoxServerAuthentication.Text = "The server requires authentication";
        this.checkBoxServerAuthentication.UseVisualStyleBackColor = true;
        this.checkBoxServerAuthentication.CheckedChanged += new System.EventHandler(this.checkBoxServerAuthentication_CheckedChanged);
        // 
        // textBoxSmtpPassword
        // 
        this.textBoxSmtpPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.textBoxSmtpPassword.Location = new System.Drawing.Point(183, 151);
        this.textBoxSmtpPassword.Name = "textBoxSmtpPassword";
        this.textBoxSmtpPassword.Size = new System.Drawing.Size(154, 21);
        this.textBoxSmtpPassword.TabIndex = 8;
        this.textBoxSmtpPassword.UseSystemPasswordChar = true;
        // 
        // labelSmtpPassword
        // 
        this.labelSmtpPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.labelSmtpPassword.AutoSize = true;
        this.labelSmtpPassword.Location = new System.Drawing.Point(62, 154);
        this.labelSmtpPassword.Name = "labelSmtpPassword";
        this.labelSmtpPassword.Size = new System.Drawing.Size(53, 13);
        this.labelSmtpPassword.TabIndex = 7;
        this.labelSmtpPassword.Text = "Password";
        // 
        // textBoxSmtpServerHost
        // 
        this.textBoxSmtpServerHost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.textBoxSmtpServerHost.Location = new System.Drawing.Point(109, 66);
        this.textBoxSmtpServerHost.Name = "textBoxSmtpServerHost";
        this.textBoxSmtpServerHost.Size = new System.Drawing.Size(175, 21);
        this.textBoxSmtpServerHost.TabIndex = 1;
        // 
        // textBoxSmtpUsername
        // 
        this.textBoxSmtpUsername.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.textBoxSmtpUsername.Location = new System.Drawing.Point(183, 124);
        this.textBoxSmtpUsername.Name = "textBoxSmtpUsername";
        this.textBoxSmtpUsername.Size = new System.Drawing.Size(154, 21);
        this.textBoxSmtpUsername.TabIndex = 6;
        // 
        // textBoxSmtpServerPort
        // 
        this.textBoxSmtpServerPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.textBoxSmtpServerPort.Location = new System.Drawing.Point(475, 66);
        this.textBoxSmtpServerPort.Name = "textBoxSmtpServerPort";
        this.textBoxSmtpServerPort.Size = new System.Drawing.Size(50, 21);
        this.textBoxSmtpServerPort.TabIndex = 3;
        // 
        // labelSmtpUsername
        // 
        this.labelSmtpUsername.AutoSize = true;
        this.labelSmtpUsername.Location = new System.Drawing.Point(62, 127);
        this.labelSmtpUsername.Name = "labelSmtpUsername";
        this.labelSmtpUsername.Size = new System.Drawing.Size(55, 13);
        this.labelSmtpUsername.TabIndex = 5;
        this.labelSmtpUsername.Text = "Username";
        // 
        // labelSmtpServerPort
        // 
        this.labelSmtpServerPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.labelSmtpServerPort.AutoSize = true;
        this.labelSmtpServerPort.Location = new System.Drawing.Point(410, 69);
        this.labelSmtpServerPort.Name = "labelSmtpServerPort";
        this.labelSmtpServerPort.Size = new System.Drawing.Size(27, 13);
        this.labelSmtpServerPort.TabIndex = 2;
        this.labelSmtpServerPort.Text = "Port";
        // 
        // labelSmtpServerHost
        // 
        this.labelSmtpServerHost.AutoSize = true;
        this.labelSmtpServerHost.Location = new System.Drawing.Point(44, 69);
        this.labelSmtpServerHost.Name = "labelSmtpServerHost";
        this.labelSmtpServerHost.Size = new System.Drawing.Size(29, 13);
        this.labelSmtpServerHost.TabIndex = 0;
        this.labelSmtpServerHost.Text = "Host";
        // 
        // textBoxFrom
        // 
        this.textBoxFrom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.textBoxFrom.Location = new System.Drawing.Point(196, 20);
        this.textBoxFrom.Name = "textBoxFrom";
        this.textBoxFrom.Size = new System.Drawing.Size(342, 21);
        this.textBoxFrom.TabIndex = 1;
        // 
        // labelFrom
        // 
        this.labelFrom.AutoSize = true;
        this.labelFrom.Location = new System.Drawing.Point(33, 23);
        this.labelFrom.Name = "labelFrom";
        this.labelFrom.Size = new System.Drawing.Size(97, 13);
        this.labelFrom.TabIndex = 0;
        this.labelFrom.Text = "Your email address";
        // 
        // ErrorReportForm
        // 
        this.AcceptButton = this.buttonSend;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.buttonDoNotSend;
        this.ClientSize = new System.Drawing.Size(619, 533);
        this.Controls.Add(this.panelMiddle);
        this.Controls.Add(this.panelBottom);
        this.Controls.Add(this.panelTop);
        this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "ErrorReportForm";
        this.Padding = new System.Windows.Forms.Padding(4);
        this.Text = "Error Report";
        this.panelTop.ResumeLayout(false);
        this.panelTop.PerformLayout();
        this.panelBottom.ResumeLayout(false);
        this.panelMiddle.ResumeLayout(false);
        this.tabControl.ResumeLayout(false);
        this.tabPageMessage.ResumeLayout(false);
        this.tabPageMessage.PerformLayout();
        this.tabPageConnectionSettings.ResumeLayout(false);
        this.tabPageConnectionSettings.PerformLayout();
        this.groupBoxSmtpServer.ResumeLayout(false);
        this.groupBoxSmtpServer.PerformLayout();
        this.ResumeLayout(false);
    }

    #endregion

    #region Ctors and Dtor

    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    public ErrorReportForm()
    {
        // The report is readonly, so every caller of GetReport works on this one instance for the
        // whole life of the form.
        report = new MailSender();
        caption = String.Empty;
        // Error is the default mode, so the error title is used unless SetMode is called before
        // the form loads.
        mode = ReportMode.Error;

        // Required for Windows Form Designer support
        InitializeComponent();
    }

    #endregion

    #region Public accessors

    /// <summary>
    /// Gets the mode of this Error Report Form.
    /// </summary>
    public ReportMode GetMode()
    {
        return mode;
    }

    /// <summary>
    /// Sets the mode of this Error Report Form.
    /// </summary>
    public void SetMode(ReportMode value)
    {
        mode = value;
    }

    /// <summary>
    /// Gets the mail report that this form fills in and sends.
    /// </summary>
    public MailSender GetReport()
    {
        // Returns the live report. Values set on it before the form loads appear in the controls,
        // and after a send it holds what was copied from the controls.
        return report;
    }

    /// <summary>
    /// Gets the localizer used to load strings.
    /// </summary>
    public ResourceLocalizer GetLocalizer()
    {
        return localizer;
    }

    /// <summary>
    /// Sets the localizer used to load strings.
    /// </summary>
    public void SetLocalizer(ResourceLocalizer value)
    {
        localizer = value;
    }

    /// <summary>
    /// Gets the caption of message boxes shown by this window.
    /// </summary>
    public string GetCaption()
    {
        return caption;
    }

    /// <summary>
    /// Sets the caption of message boxes shown by this window.
    /// </summary>
    public void SetCaption(string value)
    {
        caption = value;
    }

    /// <summary>
    /// Gets the ResourceManager that the window
    /// should use to load strings.
    /// </summary>
    public ResourceManager GetResourceManager()
    {
        return resourceManager;
    }

    /// <summary>
    /// Sets the ResourceManager that the window
    /// should use to load strings.
    /// </summary>
    public void SetResourceManager(ResourceManager value)
    {
        resourceManager = value;
    }

    /// <summary>
    /// Gets the CultureInfo name, which is preferred
    /// over the current system culture.
    /// </summary>
    public string GetCultureName()
    {
        return cultureInfoName;
    }

    /// <summary>
    /// Sets the CultureInfo name, which is preferred
    /// over the current system culture.
    /// </summary>
    public void SetCultureName(string value)
    {
        cultureInfoName = value;
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// The order of steps matters: culture resources first, then the localized title, then data,
    /// then the enabled state, then focus.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        // If a culture name has been specified, use it
        if (resourceManager != null && cultureInfoName != null && cultureInfoName.Length > 0)
        {
            // Apply the culture's resources to the controls
            ControlResourceApplier resources = new ControlResourceApplier(
                this, resourceManager, new CultureInfo(cultureInfoName));
            // This runs before the title is set, so a title from the localizer replaces any title
            // text these resources put on the label.
            resources.ApplyResources();
        }

        // Set title text based on the type of report
        if (localizer != null)
        {
            // Any mode other than Error or Submit keeps the label's designer or resource text.
            if (mode == ReportMode.Error)
            {
                labelTitle.Text = localizer.GetString("ErrorReportForm.Title.Error");
            }
            else if (mode == ReportMode.Submit)
            {
                labelTitle.Text = localizer.GetString("ErrorReportForm.Title.Submit");
            }
        }

        // Fills the controls before the explicit CheckedChanged call below. If the box stays
        // unchecked, no event fires, and that call is what disables the username and password
        // boxes.
        PopulateControls();

        // Ensure that the controls are shown the way we want them to be shown
        checkBoxServerAuthentication_CheckedChanged(checkBoxServerAuthentication, EventArgs.Empty);

        // Focus to the appropriate field
        if (textBoxTo.Text.Length == 0)
        {
            // Focus goes to the first empty field in the order To, Subject, Comments. If all three
            // are filled, the default focus is kept.
            textBoxTo.Select();
        }
        else if (textBoxSubject.Text.Length == 0)
        {
            textBoxSubject.Select();
        }
        else if (textBoxComments.Text.Length == 0)
        {
            textBoxComments.Select();
        }
    }

    /// <summary>
    /// Helper method to export the form's resource strings to a file.
    /// </summary>
    [Conditional("DEBUG")]
    private void EnsureResourceStrings()
    {
        // The Conditional attribute removes calls to this method from non-DEBUG builds. Without a
        // resource manager, nothing is exported.
        if (resourceManager == null)
        {
            return;
        }

        ControlResourceApplier resources = new ControlResourceApplier(this, resourceManager);
        resources.ExportResourcesToFile();
    }

    #endregion

    #region Private methods & event handlers

    /// <summary>
    /// Populate the form controls with the data in the report.
    /// </summary>
    private void PopulateControls()
    {
        // Server settings
        if (report.SmtpSettings.Host != null)
        {
            textBoxSmtpServerHost.Text = report.SmtpSettings.Host;
        }

        // A port of zero or below leaves the port box empty.
        if (report.SmtpSettings.Port > 0)
        {
            textBoxSmtpServerPort.Text = report.SmtpSettings.Port.ToString();
        }

        // Authentication is shown as required only when a non-empty user name is stored. The
        // password is copied only in that case.
        if (report.SmtpSettings.UserName != null &&
            report.SmtpSettings.UserName.Length > 0)
        {
            checkBoxServerAuthentication.Checked = true;
            textBoxSmtpUsername.Text = report.SmtpSettings.UserName;

            if (report.SmtpSettings.Password != null)
            {
                textBoxSmtpPassword.Text = report.SmtpSettings.Password;
            }
        }

        if (report.MailHeaders.From != null)
        {
            textBoxFrom.Text = report.MailHeaders.From;
        }
        if (report.MailHeaders.To != null)
        {
            textBoxTo.Text = report.MailHeaders.To;
        }
        if (report.MailHeaders.Subject != null)
        {
            textBoxSubject.Text = report.MailHeaders.Subject;
        }
        if (report.BodyLines != null)
        {
            // The content box is read-only, so these lines can only come from the report.
            textBoxContent.Lines = report.BodyLines;
        }
    }

    /// <summary>
    /// Helper method to populate the report from
    /// the form controls on this form.
    /// </summary>
    private void PopulateErrorReportConfiguration()
    {
        // Server settings
        report.SmtpSettings.Host = textBoxSmtpServerHost.Text;
        // An empty or unparsable port leaves the report's earlier port. For example, "abc" makes
        // TryParse return false, so the 25 given as the start value never reaches the report.
        if (textBoxSmtpServerPort.Text.Length > 0)
        {
            int port = 25;
            if (Int32.TryParse(textBoxSmtpServerPort.Text, out port))
            {
                report.SmtpSettings.Port = port;
            }
        }

        // Credentials are kept only when the box is checked and a user name is given. Otherwise
        // both are set to empty strings, so unchecking the box clears any stored credentials.
        if (checkBoxServerAuthentication.Checked && textBoxSmtpUsername.Text.Length > 0)
        {
            report.SmtpSettings.UserName = textBoxSmtpUsername.Text;
            report.SmtpSettings.Password = textBoxSmtpPassword.Text;
        }
        else
        {
            report.SmtpSettings.UserName = String.Empty;
            report.SmtpSettings.Password = String.Empty;
        }

        // Mail message
        report.MailHeaders.From = textBoxFrom.Text;
        report.MailHeaders.To = textBoxTo.Text;
        report.MailHeaders.Subject = textBoxSubject.Text;

        // Entries whose Tag is not a string, or whose file no longer exists, are skipped without a
        // message.
        if (listViewAttachments.Items.Count > 0)
        {
            ArrayList filenames = new ArrayList(listViewAttachments.Items.Count);
            string filename;
            foreach (ListViewItem item in listViewAttachments.Items)
            {
                filename = item.Tag as string;
                if (filename != null && File.Exists(filename))
                {
                    filenames.Add(filename);
                }
            }
            if (filenames.Count > 0)
            {
                // ToArray with typeof(string) yields a typed string array instead of an object
                // array.
                report.AddAttachments((string[])filenames.ToArray(typeof(string)), true);
            }
        }

        // Add user comment to the body lines shown, not to those of an earlier try
        report.BodyLines = textBoxContent.Lines;
        // Empty comments add neither the "[User Comments]" heading nor any lines.
        if (textBoxComments.Text.Length > 0)
        {
            report.AddBodyLines("[User Comments]", textBoxComments.Lines);
        }
    }

    private void buttonSend_Click(object sender, System.EventArgs e)
    {
        // From, host and, when authentication is checked, the user name must be non-empty; the
        // port is not checked. On failure the Settings tab is selected, and a warning is shown
        // only if a localizer is set.
        if (textBoxFrom.Text.Length == 0 ||
            textBoxSmtpServerHost.Text.Length == 0 ||
            (checkBoxServerAuthentication.Checked && textBoxSmtpUsername.Text.Length == 0))
        {
            if (localizer != null)
            {
                MessageBox.Show(localizer.GetString("ErrorReport.InvalidConnectionSettings"),
                    caption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
            tabControl.SelectedTab = tabPageConnectionSettings;

            return;
        }
        PopulateErrorReportConfiguration();
        // Send reports failure through its return value. The text of LastError is placed into the
        // localized message, and the form stays open so the user can correct the settings and try
        // again.
        bool result = report.Send();

        // If sending failed
        if (!result)
        {
            if (localizer != null)
            {
                string msg = String.Format(
                    localizer.GetString("ErrorReport.SendingFailed.1"), report.LastError);
                MessageBox.Show(msg,
                    caption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
            return;
        }

        Close();
    }

    /// <summary>
    /// Closing is handled by the button's DialogResult.Cancel, not by this handler.
    /// </summary>
    private void buttonDoNotSend_Click(object sender, System.EventArgs e)
    {
    }

    private void buttonAddAttachment_Click(object sender, EventArgs e)
    {
        using (OpenFileDialog dialog = new OpenFileDialog())
        {
            dialog.Filter = "All files (*.*)|*.*";
            dialog.RestoreDirectory = true;
            dialog.CheckFileExists = true;
            dialog.Multiselect = true;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                bool add;
                string existing;
                ListViewItem item;
                // A chosen file is skipped if its full path matches an existing entry, ignoring
                // case. New items show only the file name and keep the full path in Tag, which is
                // later read when the report is filled.
                foreach (string f in dialog.FileNames)
                {
                    add = true;
                    foreach (ListViewItem it in listViewAttachments.Items)
                    {
                        existing = it.Tag as string;
                        if (existing != null && String.Compare(existing, f, true) == 0)
                        {
                            add = false;
                            break;
                        }
                    }

                    if (add)
                    {
                        item = new ListViewItem(Path.GetFileName(f));
                        item.Tag = f;
                        listViewAttachments.Items.Add(item);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes every selected entry. With nothing selected, the list does not change.
    /// </summary>
    private void buttonRemoveAttachment_Click(object sender, EventArgs e)
    {
        foreach (ListViewItem item in listViewAttachments.SelectedItems)
        {
            listViewAttachments.Items.Remove(item);
        }
    }

    private void checkBoxServerAuthentication_CheckedChanged(object sender, EventArgs e)
    {
        // The username and password boxes are enabled or disabled together, following the
        // checkbox.
        textBoxSmtpUsername.Enabled = textBoxSmtpPassword.Enabled = checkBoxServerAuthentication.Checked;
    }

    #endregion

    #region Public types

    /// <summary>
    /// Specifies the mode of an ErrorReportForm object.
    /// </summary>
    public enum ReportMode
    {
        /// <summary>
        /// ErrorReportForm is shown as an automatic error report,
        /// when triggered as a result of a crash.
        /// </summary>
        Error = 0,

        /// <summary>
        /// ErrorReportForm is shown for sending user report.
        /// </summary>
        Submit = 1
    }

    #endregion

    #region Member variables

    private IContainer components;
    private Panel panelTop;
    private Panel panelBottom;
    private Button buttonDoNotSend;
    private Button buttonSend;
    private Panel panelMiddle;
    private TabControl tabControl;
    private TabPage tabPageMessage;
    private TextBox textBoxComments;
    private Label labelComments;
    private Label labelContent;
    private TextBox textBoxContent;
    private Button buttonRemoveAttachment;
    private Button buttonAddAttachment;
    private TextBox textBoxSubject;
    private ListView listViewAttachments;
    private Label labelAttachments;
    private Label labelTo;
    private TextBox textBoxTo;
    private Label labelSubject;
    private TabPage tabPageConnectionSettings;
    private GroupBox groupBoxSmtpServer;
    private CheckBox checkBoxServerAuthentication;
    private TextBox textBoxSmtpPassword;
    private Label labelSmtpPassword;
    private TextBox textBoxSmtpServerHost;
    private TextBox textBoxSmtpUsername;
    private TextBox textBoxSmtpServerPort;
    private Label labelSmtpUsername;
    private Label labelSmtpServerPort;
    private Label labelSmtpServerHost;
    private TextBox textBoxFrom;
    private Label labelFrom;
    private Label labelTitle;
    private Label labelSubTitle;

    /// <summary>
    /// The single report that the form reads on load and writes on send.
    /// </summary>
    private readonly MailSender report;
    private ResourceLocalizer localizer;
    private string caption;
    private ResourceManager resourceManager;
    /// <summary>
    /// Used only when a resource manager is also set and the name is non-empty.
    /// </summary>
    private string cultureInfoName;
    /// <summary>
    /// Chooses the localized title key in OnLoad.
    /// </summary>
    private ReportMode mode;

    #endregion

} // ErrorReportForm
