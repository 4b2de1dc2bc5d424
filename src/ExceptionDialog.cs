/*
 * Shows a caller's message and an exception in two read-only text boxes. The top box holds the
 * message and the outermost exception's type and text. The lower box holds the type, message and
 * stack trace of each exception down the inner-exception chain. InitializeComponent builds the
 * layout from resources before the constructor fills the boxes. The close button is both accept
 * and cancel button, and it gets focus on load.
 */
using System;
using System.Drawing;
using System.Text;
using System.Resources;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;

namespace Agilent.TMFramework.InternalUtils.WinForms
{


/// <summary>
/// A dialog box for display message of unhandled exceptions
/// </summary>
public class ExceptionDialog : System.Windows.Forms.Form
{

    #region Private Data

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    private System.Windows.Forms.TextBox m_stackTraceTextBox;
    private System.Windows.Forms.Label m_stackTraceLabel;
    private System.Windows.Forms.Button m_closeButton;
    private System.Windows.Forms.TextBox m_messageTextBox;
    private System.Windows.Forms.PictureBox m_pictureBox;
    #endregion

    #region Construction

    /// <summary>
    /// default constructor
    /// </summary>
    public ExceptionDialog(string message, Exception ex)
    {
        // This has to run first because it creates the controls that the later lines write to.
        InitializeComponent();

        // load the bitmap
        m_pictureBox.Image = SystemIcons.Exclamation.ToBitmap();

        // add the exception message to the display
        StringBuilder msgBuf = new StringBuilder();
        // A null or empty message adds no line, so the box then starts with the exception line.
        if ((message != null) && (message.Length > 0))
        {
            msgBuf.Append(message);
            msgBuf.Append("\n");
        }

        // With a null exception the top box holds only the message, and the trace box keeps its
        // resource text.
        if (ex != null)
            msgBuf.AppendFormat("{0}: {1}",ex.GetType().ToString(),ex.Message);
        // need to add the new line characters because the text boxes strip the newlines when being set
        string[] strLines = msgBuf.ToString().Split('\n');
        m_messageTextBox.Lines = strLines;

        if (ex != null)
        {
            // The buffer is emptied and reused for the trace text.
            msgBuf.Remove(0, msgBuf.Length);
            Exception e = ex;
            // An exception wrapping one inner exception gives two blocks, outer first, each
            // followed by a blank line.
            while (e != null)
            {
                msgBuf.AppendFormat("{0}: {1}\n", 
                    e.GetType().ToString(), e.Message);
                // For an exception that was never thrown, StackTrace can be null; Append then adds
                // nothing.
                msgBuf.Append(e.StackTrace);
                msgBuf.Append("\n\n");
                e = e.InnerException;
            }
            strLines = msgBuf.ToString().Split('\n');
            m_stackTraceTextBox.Lines = strLines;
        }
    }




    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        // Managed components are released only on explicit disposal, and base.Dispose runs either
        // way.
        if( disposing )
        {
            if(components != null)
                components.Dispose();
        }
        base.Dispose( disposing );
    }
		#endregion

    #region Designer Generated Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
    		ResourceManager resources = new ResourceManager(typeof(ExceptionDialog));
    		this.m_stackTraceLabel = new System.Windows.Forms.Label();
    		this.m_stackTraceTextBox = new System.Windows.Forms.TextBox();
    		this.m_closeButton = new System.Windows.Forms.Button();
    		this.m_pictureBox = new System.Windows.Forms.PictureBox();
    		this.m_messageTextBox = new System.Windows.Forms.TextBox();
    		this.SuspendLayout();
    		// 
    		// m_stackTraceLabel
    		// 
    		this.m_stackTraceLabel.AccessibleDescription = ((string)(resources.GetObject("m_stackTraceLabel.AccessibleDescription")));
    		this.m_stackTraceLabel.AccessibleName = ((string)(resources.GetObject("m_stackTraceLabel.AccessibleName")));
    		this.m_stackTraceLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_stackTraceLabel.Anchor")));
    		this.m_stackTraceLabel.AutoSize = ((bool)(resources.GetObject("m_stackTraceLabel.AutoSize")));
    		this.m_stackTraceLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_stackTraceLabel.Dock")));
    		this.m_stackTraceLabel.Enabled = ((bool)(resources.GetObject("m_stackTraceLabel.Enabled")));
    		this.m_stackTraceLabel.Font = ((System.Drawing.Font)(resources.GetObject("m_stackTraceLabel.Font")));
    		this.m_stackTraceLabel.Image = ((System.Drawing.Image)(resources.GetObject("m_stackTraceLabel.Image")));
    		this.m_stackTraceLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_stackTraceLabel.ImageAlign")));
    		this.m_stackTraceLabel.ImageIndex = ((int)(resources.GetObject("m_stackTraceLabel.ImageIndex")));
    		this.m_stackTraceLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_stackTraceLabel.ImeMode")));
    		this.m_stackTraceLabel.Location = ((System.Drawing.Point)(resources.GetObject("m_stackTraceLabel.Location")));
    		this.m_stackTraceLabel.Name = "m_stackTraceLabel";
    		this.m_stackTraceLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_stackTraceLabel.RightToLeft")));
    		this.m_stackTraceLabel.Size = ((System.Drawing.Size)(resources.GetObject("m_stackTraceLabel.Size")));
    		this.m_stackTraceLabel.TabIndex = ((int)(resources.GetObject("m_stackTraceLabel.TabIndex")));
    		this.m_stackTraceLabel.Text = resources.GetString("m_stackTraceLabel.Text");
    		this.m_stackTraceLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_stackTraceLabel.TextAlign")));
    		this.m_stackTraceLabel.Visible = ((bool)(resources.GetObject("m_stackTraceLabel.Visible")));
    		// 
    		// m_stackTraceTextBox
    		// 
    		this.m_stackTraceTextBox.AccessibleDescription = ((string)(resources.GetObject("m_stackTraceTextBox.AccessibleDescription")));
    		this.m_stackTraceTextBox.AccessibleName = ((string)(resources.GetObject("m_stackTraceTextBox.AccessibleName")));
    		this.m_stackTraceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_stackTraceTextBox.Anchor")));
    		this.m_stackTraceTextBox.AutoSize = ((bool)(resources.GetObject("m_stackTraceTextBox.AutoSize")));
    		this.m_stackTraceTextBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_stackTraceTextBox.BackgroundImage")));
    		this.m_stackTraceTextBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_stackTraceTextBox.Dock")));
    		this.m_stackTraceTextBox.Enabled = ((bool)(resources.GetObject("m_stackTraceTextBox.Enabled")));
    		this.m_stackTraceTextBox.Font = ((System.Drawing.Font)(resources.GetObject("m_stackTraceTextBox.Font")));
    		this.m_stackTraceTextBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_stackTraceTextBox.ImeMode")));
    		this.m_stackTraceTextBox.Location = ((System.Drawing.Point)(resources.GetObject("m_stackTraceTextBox.Location")));
    		this.m_stackTraceTextBox.MaxLength = ((int)(resources.GetObject("m_stackTraceTextBox.MaxLength")));
    		this.m_stackTraceTextBox.Multiline = ((bool)(resources.GetObject("m_stackTraceTextBox.Multiline")));
    		this.m_stackTraceTextBox.Name = "m_stackTraceTextBox";
    		this.m_stackTraceTextBox.PasswordChar = ((char)(resources.GetObject("m_stackTraceTextBox.PasswordChar")));
    		this.m_stackTraceTextBox.ReadOnly = true;
    		this.m_stackTraceTextBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_stackTraceTextBox.RightToLeft")));
    		this.m_stackTraceTextBox.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("m_stackTraceTextBox.ScrollBars")));
    		this.m_stackTraceTextBox.Size = ((System.Drawing.Size)(resources.GetObject("m_stackTraceTextBox.Size")));
    		this.m_stackTraceTextBox.TabIndex = ((int)(resources.GetObject("m_stackTraceTextBox.TabIndex")));
    		this.m_stackTraceTextBox.Text = resources.GetString("m_stackTraceTextBox.Text");
    		this.m_stackTraceTextBox.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_stackTraceTextBox.TextAlign")));
    		this.m_stackTraceTextBox.Visible = ((bool)(resources.GetObject("m_stackTraceTextBox.Visible")));
    		this.m_stackTraceTextBox.WordWrap = ((bool)(resources.GetObject("m_stackTraceTextBox.WordWrap")));
    		// 
    		// m_closeButton
    		// 
    		this.m_closeButton.AccessibleDescription = ((string)(resources.GetObject("m_closeButton.AccessibleDescription")));
    		this.m_closeButton.AccessibleName = ((string)(resources.GetObject("m_closeButton.AccessibleName")));
    		this.m_closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_closeButton.Anchor")));
    		this.m_closeButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_closeButton.BackgroundImage")));
    		this.m_closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
    		this.m_closeButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_closeButton.Dock")));
    		this.m_closeButton.Enabled = ((bool)(resources.GetObject("m_closeButton.Enabled")));
    		this.m_closeButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_closeButton.FlatStyle")));
    		this.m_closeButton.Font = ((System.Drawing.Font)(resources.GetObject("m_closeButton.Font")));
    		this.m_closeButton.Image = ((System.Drawing.Image)(resources.GetObject("m_closeButton.Image")));
    		this.m_closeButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_closeButton.ImageAlign")));
    		this.m_closeButton.ImageIndex = ((int)(resources.GetObject("m_closeButton.ImageIndex")));
    		this.m_closeButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_closeButton.ImeMode")));
    		this.m_closeButton.Location = ((System.Drawing.Point)(resources.GetObject("m_closeButton.Location")));
    		this.m_closeButton.Name = "m_closeButton";
    		this.m_closeButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_closeButton.RightToLeft")));
    		this.m_closeButton.Size = ((System.Drawing.Size)(resources.GetObject("m_closeButton.Size")));
    		this.m_closeButton.TabIndex = ((int)(resources.GetObject("m_closeButton.TabIndex")));
    		this.m_closeButton.Text = resources.GetString("m_closeButton.Text");
    		this.m_closeButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_closeButton.TextAlign")));
    		this.m_closeButton.Visible = ((bool)(resources.GetObject("m_closeButton.Visible")));
    		// 
    		// m_pictureBox
    		// 
    		this.m_pictureBox.AccessibleDescription = ((string)(resources.GetObject("m_pictureBox.AccessibleDescription")));
    		this.m_pictureBox.AccessibleName = ((string)(resources.GetObject("m_pictureBox.AccessibleName")));
    		this.m_pictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_pictureBox.Anchor")));
    		this.m_pictureBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_pictureBox.BackgroundImage")));
    		this.m_pictureBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_pictureBox.Dock")));
    		this.m_pictureBox.Enabled = ((bool)(resources.GetObject("m_pictureBox.Enabled")));
    		this.m_pictureBox.Font = ((System.Drawing.Font)(resources.GetObject("m_pictureBox.Font")));
    		this.m_pictureBox.Image = ((System.Drawing.Image)(resources.GetObject("m_pictureBox.Image")));
    		this.m_pictureBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_pictureBox.ImeMode")));
    		this.m_pictureBox.Location = ((System.Drawing.Point)(resources.GetObject("m_pictureBox.Location")));
    		this.m_pictureBox.Name = "m_pictureBox";
    		this.m_pictureBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_pictureBox.RightToLeft")));
    		this.m_pictureBox.Size = ((System.Drawing.Size)(resources.GetObject("m_pictureBox.Size")));
    		this.m_pictureBox.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("m_pictureBox.SizeMode")));
    		this.m_pictureBox.TabIndex = ((int)(resources.GetObject("m_pictureBox.TabIndex")));
    		this.m_pictureBox.TabStop = false;
    		this.m_pictureBox.Text = resources.GetString("m_pictureBox.Text");
    		this.m_pictureBox.Visible = ((bool)(resources.GetObject("m_pictureBox.Visible")));
    		// 
    		// m_messageTextBox
    		// 
    		this.m_messageTextBox.AccessibleDescription = ((string)(resources.GetObject("m_messageTextBox.AccessibleDescription")));
    		this.m_messageTextBox.AccessibleName = ((string)(resources.GetObject("m_messageTextBox.AccessibleName")));
    		this.m_messageTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_messageTextBox.Anchor")));
    		this.m_messageTextBox.AutoSize = ((bool)(resources.GetObject("m_messageTextBox.AutoSize")));
    		this.m_messageTextBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_messageTextBox.BackgroundImage")));
    		this.m_messageTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
    		this.m_messageTextBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_messageTextBox.Dock")));
    		this.m_messageTextBox.Enabled = ((bool)(resources.GetObject("m_messageTextBox.Enabled")));
    		this.m_messageTextBox.Font = ((System.Drawing.Font)(resources.GetObject("m_messageTextBox.Font")));
    		this.m_messageTextBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_messageTextBox.ImeMode")));
    		this.m_messageTextBox.Location = ((System.Drawing.Point)(resources.GetObject("m_messageTextBox.Location")));
    		this.m_messageTextBox.MaxLength = ((int)(resources.GetObject("m_messageTextBox.MaxLength")));
    		this.m_messageTextBox.Multiline = ((bool)(resources.GetObject("m_messageTextBox.Multiline")));
    		this.m_messageTextBox.Name = "m_messageTextBox";
    		this.m_messageTextBox.PasswordChar = ((char)(resources.GetObject("m_messageTextBox.PasswordChar")));
    		this.m_messageTextBox.ReadOnly = true;
    		this.m_messageTextBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_messageTextBox.RightToLeft")));
    		this.m_messageTextBox.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("m_messageTextBox.ScrollBars")));
    		this.m_messageTextBox.Size = ((System.Drawing.Size)(resources.GetObject("m_messageTextBox.Size")));
    		this.m_messageTextBox.TabIndex = ((int)(resources.GetObject("m_messageTextBox.TabIndex")));
    		this.m_messageTextBox.Text = resources.GetString("m_messageTextBox.Text");
    		this.m_messageTextBox.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_messageTextBox.TextAlign")));
    		this.m_messageTextBox.Visible = ((bool)(resources.GetObject("m_messageTextBox.Visible")));
    		this.m_messageTextBox.WordWrap = ((bool)(resources.GetObject("m_messageTextBox.WordWrap")));
    		// 
    		// ExceptionDialog
    		// 
    		this.AcceptButton = this.m_closeButton;
    		this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
    		this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
    		this.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("$this.Anchor")));
    		this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
    		this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
    		this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
    		this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
    		this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
    		this.CancelButton = this.m_closeButton;
    		this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
    		this.Controls.AddRange(new System.Windows.Forms.Control[] {
    		                                                              this.m_messageTextBox,
    		                                                              this.m_closeButton,
    		                                                              this.m_stackTraceLabel,
    		                                                              this.m_stackTraceTextBox,
    		                                                              this.m_pictureBox});
    		this.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("$this.Dock")));
    		this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
    		this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
    		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
    		this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
    		this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
    		this.MaximizeBox = false;
    		this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
    		this.MinimizeBox = false;
    		this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
    		this.Name = "ExceptionDialog";
    		this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
    		this.ShowInTaskbar = false;
    		this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
    		this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
    		this.Text = resources.GetString("$this.Text");
    		this.Visible = ((bool)(resources.GetObject("$this.Visible")));
    		this.Load += new System.EventHandler(this.ExceptionDialog_Load);
    		this.ResumeLayout(false);
		}
		#endregion

    #region Event Handlers

      /// <summary>
      /// handles the form loaded event by setting the focus to the Close button
      /// because it's the default button for this dialog
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
    private void ExceptionDialog_Load(object sender, EventArgs e)
    {
        //set input focus to close buttont
        m_closeButton.Focus();
    }

        /// <summary>
        /// Breaks into the debugger
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
    private void DebugButton_Click(object sender, EventArgs e)
    {
        // break into debugger...note: attaching to process may be a little slow because the debugger needs to
        //                             load the .pdb files or something
        Debugger.Break();
    }
    #endregion
}
}
