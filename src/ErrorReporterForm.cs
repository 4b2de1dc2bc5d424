/*
 * Shows an ErrorReporter's source, contact information and report text in a resizable dialog, and
 * writes the user's edits back to the reporter before anything is viewed or sent. The constructor
 * fills the boxes from the reporter. The View and Send handlers both call UpdateReporter first, so
 * the generated report and the upload include what was typed. Send tests the connection, then
 * uploads, and shows each step in the status label. After one successful send, the Send button is
 * disabled and Enter goes to Close.
 */
namespace Agilent.TMFramework.InternalUtils.WinForms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Dialog through which the user adds contact and additional information to an
	/// ErrorReporter's report, views the full report and sends it.
	/// </summary>
	public class ErrorReporterForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label m_sourceHdrLabel;
		private System.Windows.Forms.TextBox m_sourceTextBox;
		private System.Windows.Forms.Label m_contactLabel;
		private System.Windows.Forms.TextBox m_contactTextBox;
		private System.Windows.Forms.Label m_additionalLabel;
		private System.Windows.Forms.TextBox m_additionalTextBox;
		private System.Windows.Forms.Label m_statusLabel;
		private System.Windows.Forms.Button m_viewButton;
		private System.Windows.Forms.Button m_sendButton;
		private System.Windows.Forms.Button m_closeButton;
		private ErrorReporter m_errorReporter;

		public ErrorReporterForm(ErrorReporter errorReporter)
		{
			if (errorReporter == null)
			{
				throw new ArgumentNullException("errorReporter");
			}
			InitializeComponent();

			m_errorReporter = errorReporter;
			m_sourceTextBox.Text = errorReporter.ErrorSource;
			m_contactTextBox.Text = errorReporter.ContactInformation;
			// The additional box starts from ErrorReport and UpdateReporter writes it back to the
			// same property, so the user edits the report text itself rather than a separate note.
			m_additionalTextBox.Text = errorReporter.ErrorReport;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.m_sourceHdrLabel = new System.Windows.Forms.Label();
			this.m_sourceTextBox = new System.Windows.Forms.TextBox();
			this.m_contactLabel = new System.Windows.Forms.Label();
			this.m_contactTextBox = new System.Windows.Forms.TextBox();
			this.m_additionalLabel = new System.Windows.Forms.Label();
			this.m_additionalTextBox = new System.Windows.Forms.TextBox();
			this.m_statusLabel = new System.Windows.Forms.Label();
			this.m_viewButton = new System.Windows.Forms.Button();
			this.m_sendButton = new System.Windows.Forms.Button();
			this.m_closeButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_sourceHdrLabel
			// 
			this.m_sourceHdrLabel.Location = new System.Drawing.Point(8, 8);
			this.m_sourceHdrLabel.Name = "m_sourceHdrLabel";
			this.m_sourceHdrLabel.Size = new System.Drawing.Size(400, 16);
			this.m_sourceHdrLabel.TabIndex = 0;
			this.m_sourceHdrLabel.Text = "An error occurred in:";
			// 
			// m_sourceTextBox
			// 
			this.m_sourceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_sourceTextBox.Location = new System.Drawing.Point(8, 26);
			this.m_sourceTextBox.Name = "m_sourceTextBox";
			this.m_sourceTextBox.ReadOnly = true;
			this.m_sourceTextBox.Size = new System.Drawing.Size(448, 20);
			this.m_sourceTextBox.TabIndex = 1;
			this.m_sourceTextBox.TabStop = false;
			// 
			// m_contactLabel
			// 
			this.m_contactLabel.Location = new System.Drawing.Point(8, 56);
			this.m_contactLabel.Name = "m_contactLabel";
			this.m_contactLabel.Size = new System.Drawing.Size(400, 16);
			this.m_contactLabel.TabIndex = 2;
			this.m_contactLabel.Text = "Your contact information (optional):";
			// 
			// m_contactTextBox
			// 
			this.m_contactTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_contactTextBox.Location = new System.Drawing.Point(8, 74);
			this.m_contactTextBox.Multiline = true;
			this.m_contactTextBox.Name = "m_contactTextBox";
			this.m_contactTextBox.Size = new System.Drawing.Size(448, 48);
			this.m_contactTextBox.TabIndex = 3;
			// 
			// m_additionalLabel
			// 
			this.m_additionalLabel.Location = new System.Drawing.Point(8, 132);
			this.m_additionalLabel.Name = "m_additionalLabel";
			this.m_additionalLabel.Size = new System.Drawing.Size(400, 16);
			this.m_additionalLabel.TabIndex = 4;
			this.m_additionalLabel.Text = "What were you doing when the error occurred?";
			// 
			// m_additionalTextBox
			// 
			this.m_additionalTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_additionalTextBox.Location = new System.Drawing.Point(8, 150);
			this.m_additionalTextBox.Multiline = true;
			this.m_additionalTextBox.Name = "m_additionalTextBox";
			this.m_additionalTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.m_additionalTextBox.Size = new System.Drawing.Size(448, 110);
			this.m_additionalTextBox.TabIndex = 5;
			// 
			// m_statusLabel
			// 
			this.m_statusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_statusLabel.Location = new System.Drawing.Point(8, 268);
			this.m_statusLabel.Name = "m_statusLabel";
			this.m_statusLabel.Size = new System.Drawing.Size(448, 32);
			this.m_statusLabel.TabIndex = 6;
			// 
			// m_viewButton
			// 
			this.m_viewButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_viewButton.Location = new System.Drawing.Point(8, 308);
			this.m_viewButton.Name = "m_viewButton";
			this.m_viewButton.Size = new System.Drawing.Size(100, 23);
			this.m_viewButton.TabIndex = 7;
			this.m_viewButton.Text = "&View Report...";
			this.m_viewButton.Click += new System.EventHandler(this.ViewButton_Click);
			// 
			// m_sendButton
			// 
			this.m_sendButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_sendButton.Location = new System.Drawing.Point(300, 308);
			this.m_sendButton.Name = "m_sendButton";
			this.m_sendButton.Size = new System.Drawing.Size(75, 23);
			this.m_sendButton.TabIndex = 8;
			this.m_sendButton.Text = "&Send";
			this.m_sendButton.Click += new System.EventHandler(this.SendButton_Click);
			// 
			// m_closeButton
			// 
			this.m_closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_closeButton.Location = new System.Drawing.Point(381, 308);
			this.m_closeButton.Name = "m_closeButton";
			this.m_closeButton.Size = new System.Drawing.Size(75, 23);
			this.m_closeButton.TabIndex = 9;
			this.m_closeButton.Text = "&Close";
			// 
			// ErrorReporterForm
			// 
			this.AcceptButton = this.m_sendButton;
			this.CancelButton = this.m_closeButton;
			this.ClientSize = new System.Drawing.Size(464, 339);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.m_closeButton,
																		  this.m_sendButton,
																		  this.m_viewButton,
																		  this.m_statusLabel,
																		  this.m_additionalTextBox,
																		  this.m_additionalLabel,
																		  this.m_contactTextBox,
																		  this.m_contactLabel,
																		  this.m_sourceTextBox,
																		  this.m_sourceHdrLabel});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(400, 300);
			this.Name = "ErrorReporterForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Error Report";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Copies what the user typed into the reporter.
		/// </summary>
		private void UpdateReporter()
		{
			m_errorReporter.ContactInformation = m_contactTextBox.Text;
			m_errorReporter.ErrorReport = m_additionalTextBox.Text;
		}

		private void SetStatus(string status)
		{
			m_statusLabel.Text = status;
			// Refresh repaints at once because SendButton_Click runs on the UI thread and blocks
			// the message loop during the network calls; without it only the last status would
			// ever be painted.
			m_statusLabel.Refresh();
		}

		private void ViewButton_Click(object sender, EventArgs e)
		{
			UpdateReporter();
			using (ErrorReportContentsForm contentsForm = new ErrorReportContentsForm(m_errorReporter.GenerateFullErrorReport()))
			{
				contentsForm.ShowDialog(this);
			}
		}

		private void SendButton_Click(object sender, EventArgs e)
		{
			UpdateReporter();
			Cursor = Cursors.WaitCursor;
			try
			{
				SetStatus(ResMgr.ErrorConnectionStatus);
				if (!m_errorReporter.TestConnectionToDestinationUrl())
				{
					// When the connection test fails nothing is sent and Send stays enabled, so
					// the user can try again; the finally block still restores the cursor.
					SetStatus(ResMgr.ErrorConnectionFailed + Environment.NewLine + ResMgr.ErrorReportFailed);
					return;
				}

				SetStatus(ResMgr.ErrorUploadStatus);
				// If SendReport throws, the label keeps the upload status and the exception leaves
				// the handler after the finally block resets the cursor.
				m_errorReporter.SendReport();
				SetStatus(ResMgr.ErrorReportSuccess);
				// A report is sent once; Close is what is left.
				m_sendButton.Enabled = false;
				AcceptButton = m_closeButton;
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}
	}
}
